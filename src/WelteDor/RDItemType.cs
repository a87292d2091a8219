using System;
using System.Reflection;

namespace WelteDor
{
	/// <summary>
	/// Item kinds (ItemType). Script is the class made for the kind's items; availableTable is the
	/// item table the kind belongs to. MakeCategory sets it for the table named after the kind; a
	/// table name in the data lets a kind share another kind's table (CouponForGold in RDICoupon).
	/// </summary>
	[RsdTable(RsdTableFormat.System|RsdTableFormat.Server|RsdTableFormat.Client, 1, 65535, 999), RsdDefault(typeof(ItemType))]
	public class RDItemType : SfEnumData
	{
		public String Script;
		public String NotifyScript;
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
