/*
 * Looks up rows by StringWord value. It returns either the row's current-language text, or the
 * row's Desc used as a format string for the given arguments.
 */
namespace WelteDor
{
	[RsdTable(RsdTableFormat.Server | RsdTableFormat.Client, 1, 65535, 999), RsdDefault(typeof(StringWord))]
	public class RDStringWord : RDStrings
	{
		public static string GetAt(StringWord format)
		{
			return SfRsdData<RDStringWord>.GetAt((int)format).ToString();
		}

		public static string FormatMessage(StringWord format, params object[] args)
		{
			RDStringWord word = SfRsdData<RDStringWord>.GetAt((int)format);
			return string.Format(word.Desc, args);
		}
	}
}
