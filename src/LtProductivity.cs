/*
 * Shows an environment item's productivity text with a manual or automatic tap icon. Item must be
 * an environment item, since Start and OnDestroy cast its data and itself to the environment
 * types. The icon stays hidden until the item is unlocked.
 */
using System;
using WelteDor;
using UnityEngine;
using UnityEngine.UI;

public class LtProductivity : LtText
{
    Image icon;
    Text text;
    
    void Start()
    {
        Transform content = transform.Find("Content");
        icon = content.GetComponentInChildren<Image>();
        text = content.GetComponentInChildren<Text>();

        RDIEnvironment rdEnv = Item.Data as RDIEnvironment;
        icon.sprite = rdEnv.Method.Index == (int)ProductivityMethod.Manual ? GARDETRAResources.ManualTap : GARDETRAResources.AutoTap;
        icon.gameObject.SetActive(false);

        Item.onLvup += OnItemUnlock;
        Item.onEnchant += OnItemUnlock;
        ( Item as SfIEnvironment ).onChangeProductivity += OnChangeProductivity;

        RefleshText();
    }

    void OnDestroy()
    {
        if ( Item != null )
        {
            Item.onLvup -= OnItemUnlock;
            Item.onEnchant -= OnItemUnlock;
            ( Item as SfIEnvironment ).onChangeProductivity -= OnChangeProductivity;
        }
    }

    public void RefleshText()
    {
        OnItemUnlock(Item);
    }

    /// <summary>
    /// Runs on level-up and enchant; once the item is unlocked the icon is shown and never hidden
    /// again. The null checks let RefleshText be called before Start has found the components.
    /// </summary>
    private void OnItemUnlock(SfItem item)
    {
        if ( icon != null && !item.IsLocked )
        {
            icon.gameObject.SetActive(true);
        }

        if ( text != null )
        {
            text.text = Item.GetText2(SfItem.ItemTextStyle.IvItem);
        }
    }

    /// <summary>
    /// The new value is not used; the text is regenerated from Item.
    /// </summary>
    private void OnChangeProductivity(double value)
    {
        if ( text != null )
        {
            text.text = Item.GetText2(SfItem.ItemTextStyle.IvItem);
        }
    }
}
