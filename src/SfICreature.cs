/*
 * Tracks creature items, each with an owned Amount and an active share InActivitys. Static totals
 * are TotalAmount over all creatures, InActivityCreatureAmount over active ones, and
 * MaxActivityCreatureAmount, the cap summed from unlocked environments. Loading runs
 * BeforeDeserialize, then each creature's Deserialize, then AfterDeserialize, which rebuilds the
 * cap. Buy checks limits and calls base.Buy. On success it may free an active slot, then either
 * raises onCreation or calls OnCreation directly. OnCreation updates the counts and applies the
 * productivity bonuses.
 */
using UnityEngine;
using System;
using SimpleJSON;
using System.Text;

public class SfICreature : SfItem {
	/// <summary>
	/// While true, Buy refuses with NotDefined before any check or cost.
	/// </summary>
	public static bool blockingCreation = false;
	#region Functions

	public SfICreature(WelteDor.RDItem data)
		: base(data) {
		Amount = 0;
		InActivitys = 0;
	}

	public SfICreature(WelteDor.RDItem data, JSONClass json)
		: base(data, json) {
		if (json != null) {
			JSONData jsonData = json["Amount"] as JSONData;
			Amount = (jsonData != null) ? jsonData.AsInt : 0;
			jsonData = json["InActivitys"] as JSONData;
			InActivitys = (jsonData != null) ? jsonData.AsInt : 0;
			// Only this loading path adds to TotalAmount. The InActivitys setter has already added
			// to the active total through its delta.
			TotalAmount += Amount;
		}
		else {
			Amount = 0;
			InActivitys = 0;
		}
	}

	// 현재 전체 숫자.
	private int _InActivitys;

	public static int MaxActivityCreatureAmount {
		get;
		private set;
	}

	public static int InActivityCreatureAmount {
		get;
		private set;
	}

	public static void BeforeDeserialize() {
		InActivityCreatureAmount = 0;
	}

	/// <summary>
	/// Needs the environments already created, since it finds them through SfItemFactory. Each
	/// locked environment subscribes to onLvup, so its amount joins the cap later.
	/// </summary>
	public static void AfterDeserialize() {
		int activityAmount = 0;
		int rdPosition = WelteDor.SfRsdData<WelteDor.RDIEnvironment>.GetHeadPosition();
		while (rdPosition > 0) {
			SfIEnvironment itemObject = SfItemFactory.Find(WelteDor.SfRsdData<WelteDor.RDIEnvironment>.GetNext(ref rdPosition)) as SfIEnvironment;
			if (itemObject != null) {
				if (itemObject.IsLocked) {
					itemObject.onLvup += OnUnlockEnvironment;
				}
				else {
					activityAmount += (itemObject.Data as WelteDor.RDIEnvironment).CreatureActivityAmount;
				}
			}
		}
		MaxActivityCreatureAmount = activityAmount;
	}

	private static void OnUnlockEnvironment(SfItem item) {
		// Unsubscribes first, so each environment adds its amount to the cap once.
		item.onLvup -= OnUnlockEnvironment;
		MaxActivityCreatureAmount += (item.Data as WelteDor.RDIEnvironment).CreatureActivityAmount;
	}

	public override JSONClass Serialize(JSONClass json) {
		base.Serialize(json);
		json.Add("Amount", new JSONData(Amount));
		json.Add("InActivitys", new JSONData(InActivitys));
		return json;
	}

	public override void Deserialize(JSONClass json) {
		base.Deserialize(json);
		// Removes the old Amount before reading and adds the new one after, so reloading an
		// existing creature leaves TotalAmount correct.
		TotalAmount -= Amount;
		if (json != null) {
			JSONData jsonData = json["Amount"] as JSONData;
			Amount = (jsonData != null) ? jsonData.AsInt : 0;
			jsonData = json["InActivitys"] as JSONData;
			InActivitys = (jsonData != null) ? jsonData.AsInt : 0;
		}
		else {
			Amount = 0;
			InActivitys = 0;
		}
		TotalAmount += Amount;
	}

	public override void Dispose() {
		base.Dispose();
		TotalAmount -= Amount;
	}

	public event Action<SfICreature, int> onChangeInActivity;

	public int InActivitys {
		get {
			return _InActivitys;
		}

		private set {
			// Going from 2 to 5 adds 3 to InActivityCreatureAmount and passes 3 to listeners. A
			// decrease passes a negative delta.
			int delta = value - _InActivitys;
			InActivityCreatureAmount += delta;
			_InActivitys = value;
			if (onChangeInActivity != null) {
				onChangeInActivity(this, delta);
			}
		}
	}

	// 전체 숫자.
	public static int TotalAmount;

	private int _Amount;
	public event Action<SfICreature> onCreation;

	public event Action<SfICreature, int> onChangeAmount;

	public int Amount {
		get {
			return _Amount;
		}

		private set {
			int delta = value - _Amount;
			_Amount = value;
			if (onChangeAmount != null) {
				onChangeAmount(this, delta);
			}
		}
	}

	public override WelteDor.RetCode Buy() {
		if (blockingCreation) {
			return WelteDor.RetCode.NotDefined;
		}
		WelteDor.RDICreature itemData = Data as WelteDor.RDICreature;
		if (Amount >= itemData.MaxAmount) {
			return WelteDor.RetCode.MaxAmountAlready;
		}
		WelteDor.RetCode retCode = base.Buy();
		if (retCode == WelteDor.RetCode.Success) {
			// When the active cap is full, one active creature is put back first, because
			// OnCreation adds the new one as active.
			if (MaxActivityCreatureAmount <= InActivityCreatureAmount) {
				PutInOne(this);
			}
			// A subscriber replaces the direct OnCreation call, so counts and bonuses apply only
			// if it calls OnCreation itself.
			if (onCreation != null) {
				onCreation(this);
			}
			else {
				OnCreation();
			}
		}
		return retCode;
	}

	public override WelteDor.RetCode BuyByVitality() {
		// The cost is computed from TotalAmount before the buy. It is deducted only after Buy
		// succeeds, so a refused buy costs nothing.
		double creationVitality = GetVitalityForBuy();
		if (creationVitality > Vitalitys.Vitality) {
			return WelteDor.RetCode.VitalityNotEnough;
		}

		WelteDor.RetCode retCode = Buy();
		if (retCode != WelteDor.RetCode.Success) {
			return retCode;
		}

		Vitalitys.Vitality -= creationVitality;
		return WelteDor.RetCode.Success;
	}

	public override WelteDor.RetCode Use() {
		return Buy();
	}

	/// <summary>
	/// Left empty so the base purchase path does nothing here. OnCreation calls base.OnBuy after
	/// the counts change.
	/// </summary>
	protected override void OnBuy() {
	}

	public void OnCreation() {
		WelteDor.RDICreature itemData = Data as WelteDor.RDICreature;
		SfIEnvironment.IncManualProductivityByRate(itemData.CreationBonus);
		SfIEnvironment.IncAutoProductivityByRate(itemData.CreationBonus);
		TotalAmount++;
		Amount++;
		InActivitys++;
		base.OnBuy();
	}

	protected override void OnUse() {
		base.OnUse();
	}

	public override double GetVitalityForBuy() {
		WelteDor.RDFurmulaConst coefficient = (Data as WelteDor.RDICreature).CreateCostConst;
		// Cost is a times b to the power TotalAmount. With a "10", b 1.5 and 2 creatures, the cost
		// is 22.5.
		return MyUtils.StringToDouble(coefficient.a) * Math.Pow(coefficient.b, TotalAmount);
	}

	public bool Takeout(int count) {
		// Clamps to creatures not yet active: Amount 5, 3 active, request 4 becomes 2. The request
		// is then refused whole if it would pass the global cap.
		if (InActivitys + count > Amount) {
			count = Amount - InActivitys;
		}
		if (InActivityCreatureAmount + count > MaxActivityCreatureAmount) {
			return false;
		}
		InActivitys += count;
		return true;
	}

	public bool PutIn(int count) {
		// A negative or oversized count puts every active creature back. The method always returns
		// true.
		if (count < 0 || count > InActivitys) {
			count = InActivitys;
		}
		InActivitys -= count;
		return true;
	}

	/// <summary>
	/// Makes one creature inactive: the first other creature type, in data order, that has any
	/// active. Falls back to the excepted creature.
	/// </summary>
	private static void PutInOne(SfICreature except) {
		int rdPosition = WelteDor.SfRsdData<WelteDor.RDICreature>.GetHeadPosition();
		while (rdPosition > 0) {
			WelteDor.RDICreature rdCreature = WelteDor.SfRsdData<WelteDor.RDICreature>.GetNext(ref rdPosition);
			if (rdCreature.BaseItem.Index != except.Data.BaseItem.Index) {
				SfICreature itemObject = SfItemFactory.Find(rdCreature) as SfICreature;
				if (itemObject != null && itemObject.InActivitys > 0) {
					itemObject.InActivitys--;
					return;
				}
			}
		}
		if (except.InActivitys > 0) {
			except.InActivitys--;
		}
	}

	public override string GetTipText() {
		// An owned creature shows its count followed by the Having word. An unowned one shows the
		// New word.
		if (Amount > 0) {
			StringBuilder sb = new StringBuilder();
			sb.Append(Amount);
			sb.Append(' ');
			sb.Append(WelteDor.SfRsdData<WelteDor.RDStringWord>.GetAt((int)WelteDor.StringWord.Having).ToString());
			return sb.ToString();
		}
		return WelteDor.SfRsdData<WelteDor.RDStringWord>.GetAt((int)WelteDor.StringWord.New).ToString();
	}
	#endregion

	#region Properties

	#endregion

}
