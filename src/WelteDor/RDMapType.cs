namespace WelteDor
{
	/// <summary>
	/// Map kinds (MapType); availableTable is set by MakeCategory.
	/// </summary>
	[RsdTable(RsdTableFormat.System, 1, 65535, 999), RsdDefault(typeof(MapType))]
	public class RDMapType : SfEnumData
	{
		[System.NonSerialized] public SfRsdTable availableTable;
	}
}
