/*
 * A catchable elf that any single hit catches. OnUse sets current and maximum HP to 1. Hit then
 * zeroes HP, raises CatchCount and fires onCatch, and later hits are ignored until the next use.
 * totalCatchCount sums counts across objects and is reset by BeforeDeserialize before loading.
 * Deserialize sets counts without firing onCatch.
 */
using System;
using SimpleJSON;

public class SfIElf : SfItem {
	#region Static

	public static int totalCatchCount;

	#endregion

	#region Functions

	public SfIElf(WelteDor.RDItem data)
		: base(data) {
		itemMask = 2;
	}

	public SfIElf(WelteDor.RDItem data, JSONClass json)
		: base(data, json) {
		itemMask = 2;
		if (json != null) {
			JSONData jsonData = json["CatchCount"] as JSONData;
			// Goes through the setter, which adds the loaded count to totalCatchCount.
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
		// Applies only the difference, e.g. replacing 4 with 6 adds 2, so reloading does not
		// double-count.
		totalCatchCount += value - catchCount;
		catchCount = value;
	}

	public event Action<SfIElf> onCatch;

	public int CatchCount {
		get {
			return catchCount;
		}

		set {
			LoadCatchCount(value);
			OnCatch();
		}
	}

	public SfItem[] Rewards {
		get {
			WelteDor.RDIElf itemData = Data as WelteDor.RDIElf;
			WelteDor.RDRandomBoxItem rewards = itemData.Rewards;
			if (rewards != null) {
				SfItem[] sfItems = new SfItem[rewards.Item.Count];
				for (int i = 0; i < sfItems.Length; i++) {
					// Builds new SfItem objects on every read, one per reward entry. Returns an
					// empty array when there is no reward box.
					sfItems[i] = SfItemFactory.Create(rewards.Item[i]);
				}
				return sfItems;
			}
			return new SfItem[0];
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

	public void Hit() {
		if (CurHP <= 0) {
			return;
		}

		CurHP = 0;
		CatchCount++;
	}

	protected override void OnUse() {
		MaxHP = CurHP = 1;

		base.OnUse();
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
