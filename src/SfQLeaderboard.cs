/*
 * An SfQuest whose GetProgress reports the progress of its current Mission, which must be
 * non-null.
 */
using SimpleJSON;

using WelteDor;
using GARDETRAQuest;
using GARDETRAMission;

using GARDETRAItem;

public class SfQLeaderboard : SfQuest
{
	public SfQLeaderboard(RDItem data) : base(data)
	{
	}
	
	public SfQLeaderboard(RDItem data, JSONClass json) : base(data, json)
	{
	}

	public int GetProgress()
	{
		return Mission.GetProgress();
	}
}
