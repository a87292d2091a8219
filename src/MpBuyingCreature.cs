/*
 * Fills a shared message popup for a newly created creature, using the last SfItem found in args.
 * Row 0 shows the item's icon. Row 1 shows two centered text lines: the plain item text, then the
 * second text in aqua. The caption shows the creation title, and only the right-hand OK button is
 * visible.
 */
using UnityEngine;
using System.Text;
using WelteDor;
using UnityEngine.UI;

class MpBuyingCreature : MsgPopup.Handler
{
	public override void Show(object[] args)
	{
		MsgPopup mpopup = transform.GetComponent<MsgPopup>();

		mpopup.Contents.GetChild(0).gameObject.SetActive(true);
		mpopup.Contents.GetChild(0).GetComponent<UIIconText>().childAlignment = TextAnchor.MiddleCenter;
		mpopup.Contents.GetChild(1).gameObject.SetActive(true);
		mpopup.Contents.GetChild(1).GetComponent<UIIconText>().childAlignment = TextAnchor.MiddleCenter;

		// Every SfItem in args overwrites both rows, so only the last one remains on screen.
		for (int i = 0; i < args.Length; i++)
		{
			SfItem item = args[i] as SfItem;
			if (item != null)
			{
				mpopup.Contents.GetChild(0).GetComponent<UIIconText>().SetText(GARDETRAResources.GetSprite(item.Data.Icon));
				StringBuilder sb = new StringBuilder();
				sb.AppendLine(item.GetText(SfItem.ItemTextStyle.IvItem));
				sb.Append("<color=aqua>");
				sb.Append(item.GetText2(SfItem.ItemTextStyle.IvItem));
				sb.Append("</color>");
				mpopup.Contents.GetChild(1).GetComponent<UIIconText>().SetText(sb.ToString());
				mpopup.Contents.GetChild(1).GetComponent<UIIconText>().text.alignment = TextAnchor.MiddleCenter;
			}
		}


		mpopup.Caption.gameObject.SetActive(true);
		mpopup.Caption.GetComponent<UILabel>().text.text = RDStringWord.GetAt(StringWord.CreationNewCreature);

		mpopup.Buttons.gameObject.SetActive(true);
		mpopup.Buttons.GetChild(1).gameObject.SetActive(true);
		// Button 0 is hidden so the popup offers the single OK at index 1.
		mpopup.Buttons.GetChild(0).gameObject.SetActive(false);
		mpopup.Buttons.GetChild(1).GetComponent<UIButton>().text.text = RDStringWord.GetAt(StringWord.Ok).ToString();

		// Resizing runs after all rows and buttons are set, so the layout measures the final
		// content.
		mpopup.Resizing();
	}

	void OnDestroy()
	{
		MsgPopup mpopup = transform.GetComponent<MsgPopup>();
		// Puts back the row 1 text alignment that Show changed to centered.
		mpopup.Contents.GetChild(1).GetComponent<UIIconText>().text.alignment = TextAnchor.MiddleLeft;
	}
}
