/*
 * Coupon that adds its data Value to GameMoney.Gold on purchase and again on use, crediting before
 * the base handler runs. GetAmount reports that same Value.
 */
using SimpleJSON;

public class SfICouponForGold : SfICoupon {
	#region Functions

	public SfICouponForGold(WelteDor.RDItem data)
		: base(data) {
	}

	public SfICouponForGold(WelteDor.RDItem data, JSONClass json)
		: base(data, json) {
	}

	public override int GetAmount() {
		WelteDor.RDICoupon itemData = Data as WelteDor.RDICoupon;
		return itemData.Value;
	}

	protected override void OnBuy() {
		WelteDor.RDICoupon itemData = Data as WelteDor.RDICoupon;
		GameMoney.Gold += itemData.Value;
		base.OnBuy();
	}

	protected override void OnUse() {
		WelteDor.RDICoupon itemData = Data as WelteDor.RDICoupon;
		GameMoney.Gold += itemData.Value;
		base.OnUse();
	}
	#endregion

	#region Properties

	#endregion

}
