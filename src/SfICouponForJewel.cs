/*
 * Coupon that adds its data Value to GameMoney.Jewel on purchase and again on use, crediting
 * before the base handler runs. GetAmount reports that same Value.
 */
using SimpleJSON;

public class SfICouponForJewel : SfICoupon {
	#region Functions

	public SfICouponForJewel(WelteDor.RDItem data)
		: base(data) {
	}

	public SfICouponForJewel(WelteDor.RDItem data, JSONClass json)
		: base(data, json) {
	}

	public override int GetAmount() {
		WelteDor.RDICoupon itemData = Data as WelteDor.RDICoupon;
		return itemData.Value;
	}

	protected override void OnBuy() {
		WelteDor.RDICoupon itemData = Data as WelteDor.RDICoupon;
		GameMoney.Jewel += itemData.Value;
		base.OnBuy();
	}

	protected override void OnUse() {
		WelteDor.RDICoupon itemData = Data as WelteDor.RDICoupon;
		GameMoney.Jewel += itemData.Value;
		base.OnUse();
	}
	#endregion

	#region Properties

	#endregion

}
