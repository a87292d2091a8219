/*
 * Quest table row holding a GPGSID string. The lookup walks the rows from the head and returns the
 * first whose ID compares equal, or null.
 */
namespace WelteDor
{
	[RsdTable(RsdTableFormat.Server | RsdTableFormat.Client, 1, 65535, 999)]
	public class RDQLeaderboard : RDQuest
	{
		public string GPGSID;

		public static RDQLeaderboard GetByGOGSID(string id)
		{
			int i = SfRsdData<RDQLeaderboard>.GetHeadPosition();
			while (i > 0)
			{
				RDQLeaderboard next = SfRsdData<RDQLeaderboard>.GetNext(ref i);
				if (string.Compare(next.GPGSID, id) == 0)
				{
					return next;
				}
			}
			return null;
		}
	}
}
