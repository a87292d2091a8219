using System;

namespace WelteDor
{
	/// <summary>
	/// Index of all tables: one row per table, named after its class, from the RsdTable enum.
	/// TargetFile names another file that holds the table; empty means the main data file.
	/// </summary>
	[RsdTable(RsdTableFormat.System, 0, 65535, 999), RsdDefault(typeof(RsdTable))]
	public class RDTables : SfEnumData
	{
		public String TargetFile;
	}
}
