/*
 * An SfQuest kind that adds nothing; both constructors pass straight to SfQuest.
 */
using SimpleJSON;

using WelteDor;
using GARDETRAQuest;

using GARDETRAItem;
using GARDETRAMission;

public class SfQAchievement : SfQuest
{
	public SfQAchievement(RDItem data) : base(data)
	{
	}

	public SfQAchievement(RDItem data, JSONClass json) : base(data, json)
	{
	}
}
