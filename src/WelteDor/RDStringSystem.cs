/*
 * String table row type inheriting RDStrings unchanged; its attributes name StringSystem as the
 * default.
 */
namespace WelteDor
{
	[RsdTable(RsdTableFormat.Server | RsdTableFormat.Client, 1, 65535, 999), RsdDefault(typeof(StringSystem))]
	public class RDStringSystem : RDStrings
	{
	}
}
