/*
 * Coupon item that adds nothing to SfItem beyond passing both constructors through.
 */
using SimpleJSON;

public class SfICoupon : SfItem {
	#region Functions

	public SfICoupon(WelteDor.RDItem data)
		: base(data) {
	}

	public SfICoupon(WelteDor.RDItem data, JSONClass json)
		: base(data, json) {
	}
	#endregion

	#region Properties

	#endregion

}
