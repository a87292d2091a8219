/*
 * Fills the shared popup for levelling up an item. The caption holds the item name plus the
 * level-up word. Row 0 shows the item's second text. Row 1 shows the next level's description in
 * aqua, up to its first tab. Cancel and Lvup buttons are shown. Lvup is clickable only when the
 * balance in the item's price currency covers the price. OnDestroy re-enables the button and hides
 * the down arrow.
 */
using UnityEngine;
using WelteDor;
using UnityEngine.UI;
using System.Text;

class MpLvupSkill : MsgPopup.Handler
{
	public override void Show(object[] args)
	{
		MsgPopup mpopup = transform.GetComponent<MsgPopup>();

		mpopup.Contents.GetChild(0).gameObject.SetActive(true);
		mpopup.Contents.GetChild(0).GetComponent<UIIconText>().childAlignment = TextAnchor.MiddleCenter;
		mpopup.Contents.GetChild(1).gameObject.SetActive(true);
		mpopup.Contents.GetChild(1).GetComponent<UIIconText>().childAlignment = TextAnchor.MiddleCenter;

		SfItem item = null;
		// If several SfItems are passed, the last one sets the caption and rows and is the one
		// priced below.
		for (int i = 0; i < args.Length; i++)
		{
			if (args[i] is SfItem argItem)
			{
				item = argItem;
                string name = item.Data.Name + " " + SfRsdData<RDStringWord>.GetAt((int)StringWord.Lvup).ToString();
				mpopup.Caption.gameObject.SetActive(true);
				mpopup.Caption.GetComponent<UILabel>().text.text = name;

				mpopup.Contents.GetChild(0).GetComponent<UIIconText>().SetText(item.GetText2(SfItem.ItemTextStyle.IvItem));
				if (item.Data.NextItem != null)
				{
					StringBuilder sb = new StringBuilder();
					sb.Append("<color=aqua>");
					string desc = item.Data.NextItem.Desc;
					// Only the text before the first tab is shown. For example, "Attack +5\tmore"
					// shows as "Attack +5".
					int tabPos = desc.IndexOf('\t');
					if (tabPos != -1)
						sb.Append(desc.Substring(0, tabPos));
					else
						sb.Append(desc);
					sb.Append("</color>");
					mpopup.Contents.GetChild(1).GetComponent<UIIconText>().SetText(sb.ToString());
				}
			}
		}

		mpopup.Caption.gameObject.SetActive(true);

		mpopup.Buttons.gameObject.SetActive(true);
		mpopup.Buttons.GetChild(0).gameObject.SetActive(true);
		mpopup.Buttons.GetChild(1).gameObject.SetActive(true);

		if (mpopup.DownArrow != null)
			mpopup.DownArrow.gameObject.SetActive(true);

		mpopup.Buttons.GetChild(0).GetComponent<UIButton>().text.text = RDStringWord.GetAt(StringWord.Cancel).ToString();
        mpopup.Buttons.GetChild(1).GetComponent<UIButton>().text.text = RDStringWord.GetAt(StringWord.Lvup).ToString();
		// With no item, or a price type other than Jewel or Gold, the level-up button stays
		// disabled.
		bool available = false;
		if (item != null)
		{
			if (item.Data.PriceType.Index == (int)ItemPrice.Jewel)
				available = item.Data.Price <= GameMoney.Jewel ? true : false;
			else if (item.Data.PriceType.Index == (int)ItemPrice.Gold)
				available = item.Data.Price <= GameMoney.Gold ? true : false;
		}
		mpopup.Buttons.GetChild(1).GetComponent<UIButton>().interactable = available;

		mpopup.Resizing();
	}

	void OnDestroy()
	{
		MsgPopup mpopup = transform.GetComponent<MsgPopup>();
		// Show may leave the button disabled, so it is re-enabled here before the next popup.
		mpopup.Buttons.GetChild(1).GetComponent<UIButton>().interactable = true;
		if (mpopup.DownArrow != null)
			mpopup.DownArrow.gameObject.SetActive(false);
	}
}
