/*
 * Declares SfRsdConvert, a class with no members, in the WelteDor namespace.
 */
using SimpleJSON;

#pragma warning disable 0219
#pragma warning disable 0414

namespace WelteDor
{
	class SfRsdConvert
	{
	}
}
