/*
 * On purchase, builds the item named in its data through SfItemFactory, then unlocks and uses it
 * before base handling. A null entry or failed creation grants nothing.
 */
using SimpleJSON;

public class SfICouponForItem : SfItem {
	#region Functions

	public SfICouponForItem(WelteDor.RDItem data)
		: base(data) {
	}

	public SfICouponForItem(WelteDor.RDItem data, JSONClass json)
		: base(data, json) {
	}

	protected override void OnBuy() {
		WelteDor.RDICouponForItem itemData = Data as WelteDor.RDICouponForItem;
		if (itemData.Item != null) {
			SfItem item = SfItemFactory.Create(itemData.Item);
			if (item != null) { item.Unlock(); item.Use(); }
		}
		base.OnBuy();
	}
	#endregion

	#region Properties

	#endregion

}
