/*
 * Runs a daily attendance reward whose last claim time is kept in server DateTime ticks. OnAttack
 * sets IsRewarded once a full rewardDistance has passed since the last claim. Reward grants the
 * next entry of a cycling reward list, raises the count, records the time and clears the flag.
 * Instance tracks the newest object, and totalAttendanceCount sums counts across objects.
 * BeforeDeserialize must reset that sum before loading.
 */
using UnityEngine;
using System;
using SimpleJSON;

public class SfICheckAttendance : SfItem {
	#region Static

	/// <summary>
	/// Each constructor sets this. Dispose clears it only if it still points at the disposed
	/// object, so a newer instance keeps its slot.
	/// </summary>
	public static SfICheckAttendance Instance = null;

	#endregion
	
	#region Variables

	#endregion

	#region Functions

	public SfICheckAttendance(WelteDor.RDItem data)
		: base(data) {
		Instance = this;
	}

	public SfICheckAttendance(WelteDor.RDItem data, JSONClass json)
		: base(data, json) {
		Instance = this;
	}

	public override void Dispose() {
		base.Dispose();
		if (Instance == this) {
			Instance = null;
		}
	}

	public event Action<SfICheckAttendance> onAttendance;

	public event Action<SfItem> onNotifyRewarded;

	public bool IsRewarded {
		get {
			return isRewarded;
		}

		protected set {
			if (isRewarded != value) {
				isRewarded = value;
				if (onNotifyRewarded != null) {
					onNotifyRewarded(this);
				}
			}
		}
	}

	public long lastAttandanceTicks;
	private bool isRewarded = false;

	public static int totalAttendanceCount;

	private int attendanceCount;

	/// <summary>
	/// One day in 100-nanosecond DateTime ticks.
	/// </summary>
	public long rewardDistance = TimeSpan.TicksPerDay;

	protected override void OnAttack() {
		base.OnAttack();
		if (GARDETRAApplication.internetReachability) {
			long dateTicks = GARDETRAApplication.ServerDateTime.Ticks;
			// The seed runs only when server time is known (positive) and no claim was ever
			// recorded.
			if (dateTicks > 0 && lastAttandanceTicks == 0) {
				// With rewardDistance of one day, the last claim is placed one day minus 300
				// seconds ago, so the check below passes 300 seconds from now.
				lastAttandanceTicks = dateTicks - (rewardDistance - 300 * TimeSpan.TicksPerSecond);
			}
			if (dateTicks >= lastAttandanceTicks + rewardDistance) {
				IsRewarded = true;
			}
		}
	}

	public static void BeforeDeserialize() {
		totalAttendanceCount = 0;
	}

	public override JSONClass Serialize(JSONClass json) {
		base.Serialize(json);
		json.Add("attendanceCount", new JSONData(attendanceCount));
		json.Add("lastAttandanceTicks", new JSONData(lastAttandanceTicks));
		return json;
	}

	public override void Deserialize(JSONClass json) {
		base.Deserialize(json);
		if(json != null) {
			JSONData jsonData = json["attendanceCount"] as JSONData;
			AttendanceCount = (jsonData != null) ? jsonData.AsInt : 0;
			jsonData = json["lastAttandanceTicks"] as JSONData;
			lastAttandanceTicks = (jsonData != null) ? jsonData.AsLong : 0;
		}
		else {
			AttendanceCount = 0;
			lastAttandanceTicks = 0;
		}
	}

	public int AttendanceCount {
		get {
			return attendanceCount;
		}

		set {
			// Adds only the difference to the static total, e.g. going 3 to 4 adds 1. onAttendance
			// fires on every set, even an unchanged value.
			totalAttendanceCount += value - attendanceCount;
			attendanceCount = value;
			OnAttendance();
		}
	}

	public WelteDor.RetCode Reward() {
		WelteDor.RDICheckAttendance itemData = Data as WelteDor.RDICheckAttendance;
		// Returns NotDefined for an empty reward list, or when less than rewardDistance has passed
		// since the last claim.
		if (itemData.Reward.Count <= 0)
			return WelteDor.RetCode.NotDefined;

		long dateTicks = GARDETRAApplication.ServerDateTime.Ticks;
		if (dateTicks < lastAttandanceTicks + rewardDistance)
			return WelteDor.RetCode.NotDefined;

		// Cycles the rewards. With 7 rewards and attendanceCount 9, index 2 is granted.
		int rewardIndex = attendanceCount % itemData.Reward.Count;
		using (var item = SfItemFactory.Create(itemData.Reward[rewardIndex])) {
			item.Unlock();
			item.Use();
		}

		AttendanceCount++;
		lastAttandanceTicks = dateTicks;
		IsRewarded = false;
		return WelteDor.RetCode.Success;
	}

	protected void OnAttendance() {
		if (onAttendance != null) {
			onAttendance(this);
		}
	}
	#endregion

	#region Properties

	#endregion
}
