/*
 * Buy button paid for by watching an ad. It shows the Buy and LookingAds labels, and a click acts
 * only while online and enabled.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Advertisements;

public class BtnBuyByAds : BtnButton
{
    public override void StartEx(SfItem item) {
        base.StartEx(item);
        
        AddText(() => WelteDor.RDStringWord.GetAt(WelteDor.StringWord.Buy).ToString());
        AddText(() => WelteDor.RDStringWord.GetAt(WelteDor.StringWord.LookingAds).ToString());

        button.onClick.AddListener(() => {
            if (GARDETRAApplication.internetReachability) {
                if (Enabled) {
                    // Only a Finished result records the ad use and buys the item; a skipped or
                    // failed ad changes nothing.
                    InterAds.Show((ShowResult result) => {
                        if (result == ShowResult.Finished) {
                            if (SfIWatchAds.Instance != null) {
                                SfIWatchAds.Instance.Use();
                            }
                            Item.Buy();
                        }
                    });
                }
            }
            else {
                // An offline click shows a retry-connection popup with a single OK button and buys
                // nothing.
                MsgPopup.Show(
                    null,
                    WelteDor.RDStringWord.GetAt(WelteDor.StringWord.MpRetryConnection).ToString(),
                    WelteDor.SfRsdData<WelteDor.RDMsgPopupButtons>.GetAt((int)WelteDor.MsgPopupButtons.Ok)
                );
            }
        });
    }
    
    private void Update() {
    }
}
