/*
 * Base for tutorial steps. It renders a step's JSON into a UIMultiText as a series of pages, and
 * Finish doubles as the page advance: each call shows the next page, and only after the last page
 * does it raise onFinish to the owning TuTutorial. WriteTo also swaps the background sprite for
 * each step and remembers the original, so steps without "bg" restore it.
 */
using UnityEngine;
using UnityEngine.UI;
using SimpleJSON;

public class TuTutorialAction : MonoBehaviour
{
    public UnityEngine.Events.UnityAction<TuTutorialAction> onFinish;

    /// <summary>
    /// Background restored whenever a step's JSON has no "bg".
    /// </summary>
    private Sprite originalBg;

    struct Content
    {
        public Sprite icon;
        public string text;
    }
    UIMultiText Contents;
    /// <summary>
    /// Pages of the current step. WriteTo shows index 0, and contentTextIndex points at the next
    /// page to show.
    /// </summary>
    Content[] contentTexts;
    int contentTextIndex;

    public  virtual void StartEx(SfQTutorial item)
    {
        var image = transform.GetComponent<Image>();
        if(image != null)
        {
            originalBg = image.sprite;
        }
    }

    protected void WriteTo(UIMultiText contents, string jsonText)
    {
        // The popups never call StartEx, so the first step written keeps the popup's own background.
        if(Contents == null && transform.GetComponent<Image>() != null)
            originalBg = transform.GetComponent<Image>().sprite;
        Contents = contents;
        // Reset so a step without content keeps no pages from the previous step, and Finish goes
        // straight to onFinish.
        contentTexts = null;
        var json = JSON.Parse(jsonText) as JSONClass;
        if(json != null)
        {
            var image = transform.GetComponent<Image>();
            if(image != null)
            {
                var node = json["bg"];
                // The named sprite is used when "bg" is present, and the remembered original
                // otherwise.
                image.sprite = node != null ? GARDETRAResources.GetSprite(node.Value) : originalBg;
            }

            var content = json["content"];
            if(content != null)
            {
                // Three shapes are accepted: a plain string, an object with icon "i" and text "t",
                // or an array mixing both. For example, ["a", {"t":"b"}] gives two pages.
                if(content as JSONData != null)
                {
                    contentTexts = new Content[1];
                    var data = content as JSONData;
                    contentTexts[0].icon = null;
                    contentTexts[0].text = WelteDor.RDStrings.ToString(data.Value);
                }
                else if(content as JSONClass != null)
                {
                    contentTexts = new Content[1];
                    var data = content as JSONClass;
                    var node = data["i"] as JSONData;
                    contentTexts[0].icon = node != null ? GARDETRAResources.GetSprite(node.Value) : null;
                    node = data["t"] as JSONData;
                    contentTexts[0].text = node != null ? WelteDor.RDStrings.ToString(node.Value) : string.Empty;
                }
                else if(content as JSONArray != null)
                {
                    var data = content as JSONArray;
                    if(data.Count > 0)
                    {
                        // An empty array leaves contentTexts null, so nothing is shown and Finish
                        // ends the step at once.
                        contentTexts = new Content[data.Count];
                    }
                    for(int n = 0;n < data.Count;n++)
                    {
                        var node = data[n] as JSONClass;
                        if(node != null)
                        {
                            var node2 = node["i"] as JSONData;
                            contentTexts[n].icon = node2 != null ? GARDETRAResources.GetSprite(node2.Value) : null;
                            node2 = node["t"] as JSONData;
                            contentTexts[n].text = node2 != null ? WelteDor.RDStrings.ToString(node2.Value) : string.Empty;
                        }
                        else
                        {
                            // Entries that are neither objects nor strings stay as pages with null
                            // icon and text.
                            var node2 = data[n] as JSONData;
                            if(node2 != null)
                            {
                                contentTexts[n].icon = null;
                                contentTexts[n].text = WelteDor.RDStrings.ToString(node2.Value);
                            }
                        }
                    }
                }
            }
        }
        // Expects a child named "Ok". Its label is passed as a delegate that returns the localized
        // Next word, not as a fixed string.
        var bt = transform.Find("Ok").GetComponent<UIButton>();
        if(bt != null)
            bt.SetText( () => { return WelteDor.RDStringWord.GetAt(WelteDor.StringWord.Next); });


        if(contentTexts != null)
        {
            // Only the first page is added, and later pages replace slot 0 through Finish.
            contents.Add(contentTexts[0].icon, contentTexts[0].text);
            contentTextIndex = 1;
        }
    }

    public void Finish()
    {
        // With three pages, the first Finish shows page 2, the second shows page 3 and the third
        // raises onFinish.
        if(contentTexts != null && contentTexts.Length > contentTextIndex)
        {
            Contents.Set(0, contentTexts[contentTextIndex].icon, contentTexts[contentTextIndex].text);
            contentTextIndex++;
        }
        else if(onFinish != null)
        {
            // Passes itself so the owner can tell which action ended.
            onFinish(this);
        }
    }

}
