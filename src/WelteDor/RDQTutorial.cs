/*
 * Quest table row whose only data is a list of tutorial elements.
 */
using System.Collections.Generic;
namespace WelteDor
{
	[RsdTable(RsdTableFormat.Server | RsdTableFormat.Client, 1, 65535, 999)]
	public class RDQTutorial : RDQuest
	{
		public List<RDQTutorialElement> Element;
	}
}
