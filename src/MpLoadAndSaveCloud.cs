/*
 * Runs the base handler's Show, then left-aligns both content rows.
 */
using UnityEngine;
using UnityEngine.UI;
using WelteDor;

class MpLoadAndSaveCloud : MsgPopup.Handler
{
	public override void Show(object[] args)
	{
		base.Show(args);

		MsgPopup mpopup = transform.GetComponent<MsgPopup>();
		// Applied after base.Show so that these alignments win over whatever the base set.
		mpopup.Contents.GetChild(0).GetComponent<UIIconText>().childAlignment = TextAnchor.MiddleLeft;
		mpopup.Contents.GetChild(1).GetComponent<UIIconText>().childAlignment = TextAnchor.MiddleLeft;
	}
}
