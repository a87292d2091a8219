/*
 * String table row type that inherits all its behaviour from RDStrings unchanged.
 */
namespace WelteDor
{
	[RsdTable(RsdTableFormat.Server | RsdTableFormat.Client, 1, 65535, 999)]
	public class RDStringCommon : RDStrings
	{
	}
}
