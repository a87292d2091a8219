using System;
using System.Reflection;

namespace WelteDor
{
	/// <summary>
	/// Mission kinds (MissionType), like RDItemType: Script is the mission class, availableTable
	/// the mission table (LvupOfEnvironment, SharePhoto, CatchDarkness, CatchElf and
	/// CheckAttendance share RDMEtc by naming it in the data).
	/// </summary>
	[RsdTable(RsdTableFormat.System|RsdTableFormat.Server|RsdTableFormat.Client, 1, 65535, 999), RsdDefault(typeof(MissionType))]
	public class RDMissionType : SfEnumData
	{
		public String Script;
		public SfRsdTable availableTable;

		public override bool Valid(ref object value, FieldInfo f)
		{
			if (base.Valid(ref value, f))
				return true;

			// An empty cell keeps the table MakeCategory set.
			if (f.Name == "availableTable")
			{
				if (value == null)
					value = this.availableTable;
				return true;
			}

			return false;
		}
	}
}
