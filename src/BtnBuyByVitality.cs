/*
 * Buy button paid with vitality. It shows the current vitality cost and is enabled only while the
 * player's vitality reaches that cost. The cost is recomputed whenever a relevant item is bought,
 * and OnDestroy drops the vitality and purchase subscriptions made in StartEx.
 */
using UnityEngine;
using UnityEngine.UI;

public class BtnBuyByVitality : BtnButton
{
    private UnityEngine.UI.Text needVitalityText;
    
    public override void StartEx(SfItem item) {
        base.StartEx(item);

        Vitalitys.onChangedVitality += new System.Action<double>(OnChangedVitality);
        // This runs before any cost is computed, so it compares against needVitality's default of
        // 0; OnBuyItem below sets the real state.
        OnChangedVitality(Vitalitys.Vitality);

        AddText(() => WelteDor.RDStringWord.GetAt(WelteDor.StringWord.Buy).ToString());
        needVitalityText = AddText(GARDETRAResources.Vitality, string.Empty);
        
        // For creatures, every creature item found gets the handler, so buying any creature
        // refreshes this cost. GetNext advances pos, and a value of 0 ends the walk.
        if (Item.Data is WelteDor.RDICreature) { // creatureだったら特別
            var pos = WelteDor.SfRsdData<WelteDor.RDICreature>.GetHeadPosition();
            while (pos > 0) {
                var creature = WelteDor.SfRsdData<WelteDor.RDICreature>.GetNext(ref pos);
                var creatureItem = SfItemFactory.Find(creature);
                if (creatureItem != null) {
                    creatureItem.onBuy += OnBuyItem;
                }
            }
            OnBuyItem(item);
        }
        else {
            Item.onBuy += OnBuyItem;
            OnBuyItem(item);
        }

        button.onClick.AddListener(() => Item.BuyByVitality());
    }

    private void OnDestroy() {
        Vitalitys.onChangedVitality -= new System.Action<double>(OnChangedVitality);

        // Leaves the onBuy events subscribed in StartEx.
        if (Item == null) {
            // Item is null if StartEx never ran, so there is nothing to unsubscribe.
            return;
        }
        if (Item.Data is WelteDor.RDICreature) {
            var pos = WelteDor.SfRsdData<WelteDor.RDICreature>.GetHeadPosition();
            while (pos > 0) {
                var creatureItem = SfItemFactory.Find(WelteDor.SfRsdData<WelteDor.RDICreature>.GetNext(ref pos));
                if (creatureItem != null) {
                    creatureItem.onBuy -= OnBuyItem;
                }
            }
        }
        else {
            Item.onBuy -= OnBuyItem;
        }
    }
    
    private void OnChangedVitality(double value) {
        // With a cost of 5, vitality 4.9 disables the button and 5.0 enables it.
        Enabled = value >= needVitality ? true : false;
    }

    private double needVitality;

    private void OnBuyItem(SfItem item) {
        // Whichever item was bought, the cost is this button's own item's.
        needVitality = Item.GetVitalityForBuy();
        needVitalityText.text = MyUtils.DoubleToString(needVitality);
        // The cost changed but vitality did not, so the state is re-checked at once.
        OnChangedVitality(Vitalitys.Vitality);
    }
}
