/*
 * Shows an item's level-dependent text. Awake hides the content's image and text, and Start, which
 * needs Item assigned, subscribes to level-ups, fills the text and only then shows it.
 */
using UnityEngine;
using WelteDor;
using UnityEngine.UI;

public class LtGeneral : LtText
{
    Text text;

    void Awake()
    {
        Transform content = transform.Find("Content");
        content.GetComponentInChildren<Image>(true).gameObject.SetActive(false);
        text = content.GetComponentInChildren<Text>();
        text.gameObject.SetActive(false);
    }

    void Start()
    {
        Item.onLvup += OnChangeText;
        RefleshText();
        text.gameObject.SetActive(true);
    }

    void OnDestroy()
    {
        if (Item != null)
            Item.onLvup -= OnChangeText;
    }

    public void RefleshText()
    {
        OnChangeText(Item);
    }

    /// <summary>
    /// The parameter is ignored; the text is always built from Item.
    /// </summary>
    void OnChangeText(SfItem item)
    {
        text.text = Item.GetText2(SfItem.ItemTextStyle.IvItem);
    }
}
