/*
 * Table row type with no members of its own, declared with the Inactivate table format.
 */
namespace WelteDor
{
	[RsdTable(RsdTableFormat.Inactivate, 1, 65535, 999, sortingLayer = 1)]
	public class RDSystem : SfRsdData
	{
	}
}
