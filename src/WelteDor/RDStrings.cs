/*
 * Base row for localised string tables. Each row holds one string per language slot, and the
 * shared static Code picks which slot ToString returns.
 */
using System;
namespace WelteDor
{
	[RsdTable(RsdTableFormat.None, 1, 65535, 999, sortingLayer = 9)]
	public class RDStrings : SfRsdData
	{
		[RsdField(RsdFieldFormat.None, null, null, 16)]
		public string[] String;

		[NonSerialized]
		public static int Code = (int)Def.DefaultLanguageCode;

		public override string ToString()
		{
			if (this.String != null && this.String.Length > RDStrings.Code)
			{
				string text = this.String[RDStrings.Code];
				if (!string.IsNullOrEmpty(text))
				{
					return text;
				}
			}
			// An out-of-range Code, a missing array or an empty entry falls back to the row's
			// name.
			return base.name;
		}

		/// <summary>
		/// Splits an alias such as "Table#Key" at its first '#' to find the table and then the row.
		/// A missing '#', table or row yields an empty string.
		/// </summary>
		public static string ToString(string alias)
		{
			int sep = alias.IndexOf('#');
			if (sep != -1)
			{
				SfRsdTable table = SfRsdTable.GetTable(alias.Substring(0, sep));
				if (table != null)
				{
					SfRsdData row = table.GetAt(alias.Substring(sep + 1));
					if (row != null)
					{
						return row.ToString();
					}
				}
			}
			return string.Empty;
		}
	}
}
