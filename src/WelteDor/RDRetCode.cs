/*
 * Return-code string rows with a required severity. FormatMessage looks up a code's Desc and fills
 * its placeholders from a semicolon-separated argument string.
 */
using System;
namespace WelteDor
{
	[RsdTable(RsdTableFormat.System | RsdTableFormat.Server | RsdTableFormat.Client, 1, 65535, 999, minIndex = 0), RsdDefault(typeof(RetCode))]
	public class RDRetCode : RDStrings
	{
		[RsdField(RsdFieldFormat.NotNull, null, null, 0)]
		public RDMessageSeverity Severity;

		public override string ToString()
		{
			return this.desc;
		}

		public static string FormatMessage(int nFormat, string args)
		{
			RDRetCode retCode = SfRsdData<RDRetCode>.GetAt(nFormat);
			if (retCode != null)
			{
				if (string.IsNullOrEmpty(args))
				{
					return retCode.Desc;
				}
				string[] values = args.Split(new char[]
				{
					';'
				});
				// After formatting, "&#59" becomes ";" and "&#38" becomes "&", so arguments can
				// carry semicolons. For example, with args "a;b&#59c" and the format "{0}-{1}",
				// the result is "a-b;c".
				string text = string.Format(retCode.Desc, values);
				if (text.IndexOf('&') != -1)
				{
					text = text.Replace("&#59", ";");
				}
				if (text.IndexOf('&') != -1)
				{
					text = text.Replace("&#38", "&");
				}
				return text;
			}
			// An unknown code gives an empty string.
			return string.Empty;
		}
	}
}
