/*
 * Buy button paid with in-game currency: its enabled state follows the balance against the price,
 * and a click spends the currency.
 */
using UnityEngine;
using UnityEngine.UI;

public class BtnBuyByGameMoney : BtnButton
{
    public override void StartEx(SfItem item) {
        base.StartEx(item);
        
        AddText(() => WelteDor.RDStringWord.GetAt(WelteDor.StringWord.Buy).ToString());
        
        EnableByGameMoney();

        button.onClick.AddListener(() => Item.BuyByGameMoney());
    }
}
