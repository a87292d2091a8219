/*
 * A catchable darkness item with hit points. OnUse sets HP to combined manual and auto
 * productivity times the next cycling HPDelta multiplier. It also locks manual tapping and sets
 * auto attack speed delta to 2. OnFinish restores those only while the item is InUse. Each Hit
 * deals the productivity sum; the hit that zeroes HP raises CatchCount and onCatch.
 * totalCatchCount sums counts across objects and is reset by BeforeDeserialize.
 */
using UnityEngine;
using System;
using SimpleJSON;

public class SfIDarkness : SfItem {
	#region Static

	public static int totalCatchCount;

	#endregion

	#region Functions

	public SfIDarkness(WelteDor.RDItem data)
		: base(data) {
		itemMask = 2;
	}

	public SfIDarkness(WelteDor.RDItem data, JSONClass json)
		: base(data, json) {
		itemMask = 2;
		if (json != null) {
			JSONData jsonData = json["CatchCount"] as JSONData;
			// Goes through the setter, which also adds the loaded count to totalCatchCount.
			CatchCount = (jsonData != null) ? jsonData.AsInt : 0;
		}
		else {
			CatchCount = 0;
		}
	}

	private int catchCount;

	public static void BeforeDeserialize() {
		totalCatchCount = 0;
	}

	public override JSONClass Serialize(JSONClass json) {
		base.Serialize(json);
		json.Add("CatchCount", new JSONData(CatchCount));
		return json;
	}

	public override void Deserialize(JSONClass json) {
		base.Deserialize(json);
		if (json != null) {
			JSONData jsonData = json["CatchCount"] as JSONData;
			LoadCatchCount((jsonData != null) ? jsonData.AsInt : 0);
		}
		else {
			LoadCatchCount(0);
		}
	}

	/// <summary>
	/// Sets the count without raising onCatch, as a count read from a save is no catch.
	/// </summary>
	void LoadCatchCount(int value) {
		totalCatchCount += value - catchCount;
		catchCount = value;
	}

	public event Action<SfIDarkness> onCatch;

	public int CatchCount {
		get {
			return catchCount;
		}

		set {
			LoadCatchCount(value);
			OnCatch();
		}
	}

	public double MaxHP {
		get;
		private set;
	}

	public double CurHP {
		get;
		private set;
	}

	public SfItem[] Rewards {
		get {
			WelteDor.RDIDarkness itemData = Data as WelteDor.RDIDarkness;
			WelteDor.RDRandomBoxItem rewards = itemData.Rewards;
			if (rewards != null) {
				// Builds new SfItem objects on every read, one per reward entry. Returns an empty
				// array when there is no reward box.
				SfItem[] sfItems = new SfItem[rewards.Item.Count];
				for (int i = 0; i < sfItems.Length; i++) {
					sfItems[i] = SfItemFactory.Create(rewards.Item[i]);
				}
				return sfItems;
			}
			return new SfItem[0];
		}
	}

	int hpDeltaIndex;

	public void Hit() {
		// Once HP reaches zero, further hits are ignored until OnUse sets HP again.
		if (CurHP <= 0) {
			return;
		}

		// With manual 3 and auto 7, damage is 10. 25 HP goes 15, 5, then 0 with a catch on the
		// third hit.
		double damage = Vitalitys.ManualProductivity + Vitalitys.AutoProductivity;
		if (CurHP > damage) {
			CurHP -= damage;
		}
		else {
			CurHP = 0;
			CatchCount++;
		}
	}

	protected override void OnUse() {
		if (SfITap.Manual != null) {
			SfITap.Manual.IsUseLocked = true;
		}
		if (SfITap.Auto != null) {
			SfITap.Auto.attackSpeedDelta = 2.0f;
		}

		WelteDor.RDIDarkness itemData = Data as WelteDor.RDIDarkness;
		if (itemData.HPDelta.Length > 0) {
			double hp = (Vitalitys.ManualProductivity + Vitalitys.AutoProductivity) * itemData.HPDelta[hpDeltaIndex];
			CurHP = hp;
			MaxHP = hp;

			// Advances the multiplier index, so three entries are used in the order 0, 1, 2, 0.
			hpDeltaIndex = ((hpDeltaIndex += 1) % itemData.HPDelta.Length);
		}
		else {
			// With no multipliers defined, HP is 100 times the combined productivity.
			double hp = (Vitalitys.ManualProductivity + Vitalitys.AutoProductivity) * 100;
			CurHP = hp;
			MaxHP = hp;
		}

		base.OnUse();
	}

	protected override void OnFinish() {
		// Tap settings and base finishing run only when the item is currently in use.
		if (State == ItemState.InUse) {
			if (SfITap.Manual != null) {
				SfITap.Manual.IsUseLocked = false;
			}
			if (SfITap.Auto != null) {
				SfITap.Auto.attackSpeedDelta = 1.0f;
			}
			base.OnFinish();
		}
	}

	protected void OnCatch() {
		if (onCatch != null) {
			onCatch(this);
		}
	}
	#endregion

	#region Properties

	#endregion

}
