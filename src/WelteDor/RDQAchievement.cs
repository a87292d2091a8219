/*
 * Quest table row holding a GPGSID string. The lookup walks the rows from the head and returns the
 * first whose ID compares equal, or null.
 */
namespace WelteDor
{
	[RsdTable(RsdTableFormat.Server | RsdTableFormat.Client, 1, 65535, 999)]
	public class RDQAchievement : RDQuest
	{
		public string GPGSID;

		public static RDQAchievement GetByGOGSID(string id)
		{
			int i = SfRsdData<RDQAchievement>.GetHeadPosition();
			while (i > 0)
			{
				RDQAchievement next = SfRsdData<RDQAchievement>.GetNext(ref i);
				if (string.Compare(next.GPGSID, id) == 0)
				{
					return next;
				}
			}
			return null;
		}
	}
}
