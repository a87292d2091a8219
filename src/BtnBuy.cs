/*
 * Buy button that labels itself with the localized Buy word and calls Item.Buy when clicked;
 * IsDefault reports true.
 */
using UnityEngine;
using UnityEngine.UI;

public class BtnBuy : BtnButton
{
    public override void StartEx(SfItem item) {
        base.StartEx(item);

        AddText(() => WelteDor.RDStringWord.GetAt(WelteDor.StringWord.Buy).ToString());
        
        Button btn = transform.GetComponent<Button>();
        btn.onClick.AddListener(() => Item.Buy());
    }

    public override bool IsDefault { get { return true; } }
}
