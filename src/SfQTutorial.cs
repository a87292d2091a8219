/*
 * A quest that steps through the element list of its RDQTutorial data, keeping its place in
 * curEltIndex. MoveNext advances the index and calls Lvup once the list is exhausted, and OnLvup
 * resets the index to 0. IsCompleted stays false until every element is passed, and Finish jumps
 * straight to the end. The index is saved under "curEltIndex" in JSON and clamped to at least 0 on
 * load.
 */
using System;
using SimpleJSON;

using WelteDor;
using GARDETRAQuest;
using GARDETRAMission;

using GARDETRAItem;

public class SfQTutorial : SfQuest
{
	public SfQTutorial(RDItem data) : base(data)
	{
	}

	/// <summary>
	/// A missing key, a null json or a negative saved value all give index 0.
	/// </summary>
	public SfQTutorial(RDItem data, JSONClass json) : base(data, json)
	{
		if (json != null)
		{
			JSONData j = json["curEltIndex"] as JSONData;
			curEltIndex = (j != null) ? j.AsInt : 0;
		}
		else
		{
			curEltIndex = 0;
		}

		if (curEltIndex < 0)
		{
			curEltIndex = 0;
		}
	}

	public override JSONClass Serialize(JSONClass json)
	{
		base.Serialize(json);

		json["curEltIndex"] = new JSONData(curEltIndex);
		return json;
	}

	public override void Deserialize(JSONClass json)
	{
		base.Deserialize(json);
		
		if (json != null)
		{
			JSONData j = json["curEltIndex"] as JSONData;
			curEltIndex = (j != null) ? j.AsInt : 0;
		}
		else
		{
			curEltIndex = 0;
		}

		if (curEltIndex < 0)
		{
			curEltIndex = 0;
		}
	}

	protected override void OnLvup()
	{
		base.OnLvup();

		curEltIndex = 0;
	}

	/// <summary>
	/// With 3 elements, index 2 gives false. Index 3 defers to the mission check in SfQuest.
	/// </summary>
	public override bool IsCompleted
	{
		get
		{
			RDQTutorial Data = this.Data as RDQTutorial;
			if (Data.Element != null)
			{
				if (curEltIndex < Data.Element.Count)
				{
					return false;
				}
			}

			return base.IsCompleted;
		}
	}

	/// <summary>
	/// Current is safe only while this is true, since Current indexes the list without a bounds
	/// check.
	/// </summary>
	public bool HasElement
	{
		get
		{
			RDQTutorial Data = this.Data as RDQTutorial;
			if (Data.Element == null)
			{
				return false;
			}
			else
			{
				if (curEltIndex >= Data.Element.Count)
				{
					return false;
				}
			}

			return true;
		}
	}

	public bool MoveNext()
	{
		RDQTutorial Data = this.Data as RDQTutorial;
		if (Data.Element == null)
		{
			return false;
		}

		// With 3 elements, index 2 becomes 3 and triggers Lvup. A failing Lvup returns false and
		// leaves the index past the end.
		++curEltIndex;
		if (curEltIndex >= Data.Element.Count)
		{
			if (Lvup() != RetCode.Success)
			{
				return false;
			}
		}
		
		return true;
	}

	public RDQTutorialElement Current
	{
		get
		{
			RDQTutorial Data = this.Data as RDQTutorial;
			return Data.Element[curEltIndex];
		}
	}

	/// <summary>
	/// Skips the base mission logic and sets the index to Count, which makes HasElement false and
	/// lets IsCompleted fall through to the mission.
	/// </summary>
	public override RetCode Finish()
	{
		RDQTutorial Data = this.Data as RDQTutorial;
		if (Data.Element != null)
		{
			curEltIndex = Data.Element.Count;
		}

		return RetCode.Success;
	}

	private int curEltIndex;
}
