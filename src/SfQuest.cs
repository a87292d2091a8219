/*
 * Base quest that owns an SfMission built from its RDQuest data. It forwards the mission's
 * completion and state-change events to its own onCompleted and onChangedState, and gives out the
 * quest reward once. Initialize and OnLvup both unhook and dispose any old mission before building
 * a fresh one. A mission that is already complete fires completion immediately instead of being
 * hooked. IsRewarded is kept in JSON and cleared on level-up, so each level can be rewarded again.
 */
using System;
using SimpleJSON;

using WelteDor;
using GARDETRAQuest;

using GARDETRAItem;
using GARDETRAMission;

public class SfQuest : SfItem
{
	public bool IsRewarded
	{
		get;
		set;
	}

	/// <summary>
	/// A quest without a mission counts as complete. Subclasses add their own conditions.
	/// </summary>
	public virtual bool IsCompleted
	{
		get
		{
			if (Mission == null) return true;
			else return Mission.IsCompleted();
		}
	}

	public SfQuest(RDItem data) : base(data)
	{
	}

	public SfQuest(RDItem data, JSONClass json) : base(data, json)
	{
		if (json != null)
		{
			JSONData j = json["IsRewarded"] as JSONData;
			IsRewarded = (j != null) ? j.AsBool : false;
		}
		else
		{
			IsRewarded = false;
		}
	}

	public override void Dispose()
	{
		base.Dispose();
		if (Mission != null)
		{
			// Removing a freshly made delegate works because delegates compare equal by target and
			// method.
			Mission.onCompleted -= new Action<SfMission>(OnMissionCompleted);
			Mission.onChangedState -= OnMissionChangedState;
			Mission.Dispose();
			Mission = null;
		}
	}

	public override void Initialize()
	{
		base.Initialize();
		if (Mission != null)
		{
			Mission.onCompleted -= new Action<SfMission>(OnMissionCompleted);
			Mission.onChangedState -= OnMissionChangedState;
			Mission.Dispose();
		}
 
		RDQuest Data = this.Data as RDQuest;
		Mission = SfMission.Create(Data.Mission);
		if (!Mission.IsCompleted())
		{
			Mission.onCompleted += new Action<SfMission>(OnMissionCompleted);
			Mission.onChangedState += OnMissionChangedState;
		}
		else
		{
			// An already completed mission will never raise onCompleted, so completion is reported
			// here instead.
			OnMissionCompleted(Mission);
		}
	}

	public override JSONClass Serialize(JSONClass json)
	{
		base.Serialize(json);
		json["IsRewarded"] = new JSONData(IsRewarded);
		return json;
	}

	public override void Deserialize(JSONClass json)
	{
		base.Deserialize(json);

		// Handlers are removed but Mission is kept. Only Initialize and OnLvup subscribe again.
		if (Mission != null)
		{
			Mission.onCompleted -= new Action<SfMission>(OnMissionCompleted);
			Mission.onChangedState -= OnMissionChangedState;
		}

		if (json != null)
		{
			JSONData j = json["IsRewarded"] as JSONData;
			IsRewarded = (j != null) ? j.AsBool : false;
		}
		else
		{
			IsRewarded = false;
		}
	}

	public int GetPercentages()
	{
		if (Mission == null)
		{
			return 0;
		}
		return Mission.GetPercentages();
	}

	private void OnMissionChangedState(SfMission m)
	{
		if (onChangedState != null)
		{
			onChangedState(this);
		}
	}

	protected void OnMissionCompleted(SfMission m)
	{
		if (m != null)
		{
			// The handler removes itself so each mission reports completion once. onChangedState
			// stays hooked.
			m.onCompleted -= new Action<SfMission>(OnMissionCompleted);
		}

		// Subclass handling runs before outside listeners hear of completion.
		OnCompleted();
		
		if (onCompleted != null)
		{
			onCompleted(this);
		}
	}

	protected override void OnLvup()
	{
		if (Mission != null)
		{
			Mission.onCompleted -= new Action<SfMission>(OnMissionCompleted);
			Mission.onChangedState -= OnMissionChangedState;
			Mission.Dispose();
		}

		RDQuest Data = this.Data as RDQuest;
		Mission = SfMission.Create(Data.Mission);
		if (!Mission.IsCompleted())
		{
			Mission.onCompleted += new Action<SfMission>(OnMissionCompleted);
			Mission.onChangedState += OnMissionChangedState;
		}
		else
		{
			OnMissionCompleted(Mission);
		}

		// The new mission exists before base.OnLvup runs. IsRewarded is cleared last.
		base.OnLvup();

		IsRewarded = false;
	}

	protected virtual void OnCompleted()
	{
	}

	/// <summary>
	/// Returns RewardAlready on a second call. Otherwise the reward item is created, unlocked and
	/// used, and disposed unless its data is static. The quest is marked rewarded even when there
	/// is no reward or the factory gives null.
	/// </summary>
	public RetCode Reward()
	{
		if (IsRewarded) return RetCode.RewardAlready;

		RDQuest Data = this.Data as RDQuest;

		if (Data.Reward != null)
		{
			SfItem i = SfItemFactory.Create(Data.Reward);
			if (i != null)
			{
				i.Unlock();
				i.Use();

				if (!i.Data.IsStatic)
				{
					i.Dispose();
				}
			}
		}

		IsRewarded = true;

		OnRewarded();

		return RetCode.Success;
	}

	public SfMission Mission;
	public Action<SfQuest> onCompleted;
	public Action<SfQuest> onRewarded;
	public Action<SfQuest> onChangedState;

	protected virtual void OnRewarded()
	{
		if (onRewarded != null)
		{
			onRewarded(this);
		}
	}
}
