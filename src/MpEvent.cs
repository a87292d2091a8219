/*
 * Turns the shared popup into an image-only notice. It hides the caption and the second content
 * row, shows the "Dummy" sprite 580 wide in row 0 and offers a single OK on button 0. OnDestroy
 * puts the icon width back to 120.
 */
using UnityEngine;
using WelteDor;
using UnityEngine.UI;

class MpEvent : MsgPopup.Handler
{
	public override void Show(object[] args)
	{
		MsgPopup mpopup = transform.GetComponent<MsgPopup>();

		// not use caption
		mpopup.Caption.gameObject.SetActive(false);

		// not use contents.ects[1]
		mpopup.Contents.GetChild(0).gameObject.SetActive(true);
		mpopup.Contents.GetChild(1).gameObject.SetActive(false);

		mpopup.Contents.GetChild(0).GetComponent<UIIconText>().childAlignment = TextAnchor.MiddleCenter;
		mpopup.Contents.GetChild(0).GetComponent<UIIconText>().SetText(GARDETRAResources.GetSprite("Dummy"));
		// This width overrides the icon's layout size; OnDestroy restores it.
		mpopup.Contents.GetChild(0).GetComponent<UIIconText>().icon.GetComponent<LayoutElement>().preferredWidth = 580f;

		// 버튼
		mpopup.Buttons.gameObject.SetActive(true);
		mpopup.Buttons.GetChild(0).gameObject.SetActive(true);
		mpopup.Buttons.GetChild(1).gameObject.SetActive(false);
		mpopup.Buttons.GetChild(0).GetComponent<UIButton>().text.text = RDStringWord.GetAt(StringWord.Ok).ToString();

		mpopup.Resizing();
	}

	void OnDestroy()
	{
		MsgPopup mpopup = transform.GetComponent<MsgPopup>();
		// Returns the icon width changed in Show to 120.
		mpopup.Contents.GetChild(0).GetComponent<UIIconText>().icon.GetComponent<LayoutElement>().preferredWidth = 120f;
	}
}
