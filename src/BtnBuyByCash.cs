/*
 * Real-money buy button. It labels itself with Buy and the store's localized price for the item's
 * product ID, and a click starts a store purchase.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Purchasing;

public class BtnBuyByCash : BtnButton
{
    public override void StartEx(SfItem item) {
        base.StartEx(item);
        
        AddText(() => WelteDor.RDStringWord.GetAt(WelteDor.StringWord.Buy).ToString());
        AddText(() => GARDETRAInAppPurchaser.GeLocalPrice(Item.Data.productID));
        Debug.Log("---------> id length" + (Item.Data.productID != null ? Item.Data.productID.Length : 0));

        button.onClick.AddListener(() => {
            // An empty product ID makes the click do nothing, and the item is granted only when
            // the store reports Success.
            if (!string.IsNullOrEmpty(Item.Data.productID))
            {
                GARDETRAInAppPurchaser.BuyProduct(Item.Data.productID, (id, result) => 
                {
                    Debug.Log("------>result" + result);
                    if (result == PurchaseResult.Success)
                    {
                        Item.Buy();
                    }
                });
            }
        });
    }
}
