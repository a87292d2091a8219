/*
 * Item holding a cooldown drop rate, saved and loaded under the "CooldownDropRate" JSON key. The
 * rate is copied from its RDIDecCooldownTime data only on use. Until then it holds the loaded
 * value or zero.
 */
using System;
using System.Text;
using SimpleJSON;

public class SfIDecCooldownTime : SfItem {
	#region Functions

	public SfIDecCooldownTime(WelteDor.RDItem data)
		: base(data) {
		CooldownDropRate = 0;
	}

	public SfIDecCooldownTime(WelteDor.RDItem data, JSONClass json)
		: base(data, json) {
		if (json != null) {
			JSONData jsonData = json["CooldownDropRate"] as JSONData;
			CooldownDropRate = (jsonData != null) ? jsonData.AsFloat : 0;
		}
		else {
			CooldownDropRate = 0;
		}
	}

	public override JSONClass Serialize(JSONClass json) {
		base.Serialize(json);
		json.Add("CooldownDropRate", new JSONData(CooldownDropRate));
		return json;
	}

	public override void Deserialize(JSONClass json) {
		base.Deserialize(json);
		if (json != null) {
			JSONData jsonData = json["CooldownDropRate"] as JSONData;
			CooldownDropRate = (jsonData != null) ? jsonData.AsFloat : 0;
		}
		else {
			CooldownDropRate = 0;
		}
	}

	protected override void OnUse() {
		base.OnUse();

		WelteDor.RDIDecCooldownTime itemData = Data as WelteDor.RDIDecCooldownTime;
		// Copied after base.OnUse, so code run by the base handler still sees the previous rate.
		CooldownDropRate = itemData.DropRate;
	}

	/// <summary>
	/// A single-level item with no chain shows only its name. Otherwise the text is the Level word, then
	/// the level (at least 1), then the name. An empty name falls back to the index.
	/// </summary>
	public override string GetText(ItemTextStyle style) {
		string name = Data.Name;
		if (string.IsNullOrEmpty(name)) {
			name = Data.Index.ToString();
		}

		// This branch covers an item that is its own base, cannot level and has no next item.
		// Otherwise level 0 shows as "Level 1 name", with the Level word first.
		if (Data.BaseItem == Data && Data.MaxLevel == Data.InitLevel && Data.NextItem == null) {
			return name;
		}
		else {
			int level = Level;
			if (level <= 0) {
				level = 1;
			}

			StringBuilder sb = new StringBuilder();
			sb.Append(WelteDor.SfRsdData<WelteDor.RDStringWord>.GetAt((int)WelteDor.StringWord.Level).ToString());
			sb.Append(' ');
			sb.Append(level);
			sb.Append(' ');
			sb.Append(name);
			return sb.ToString();
		}
	}
	#endregion

	#region Properties

	#endregion

}
