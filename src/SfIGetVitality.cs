/*
 * Item whose attack hook credits vitality through Vitalitys using its data Rate, once for each
 * targeted method; its text shows the level and name.
 */
using System;
using System.Text;
using WelteDor;
using SimpleJSON;
using UnityEngine;

public class SfIGetVitality : SfItem
{
    public SfIGetVitality(RDItem data) : base(data) { }
    public SfIGetVitality(RDItem data, JSONClass json) : base(data, json) { }

    protected override void OnAttack()
    {
        RDIGetVitality data = Data as RDIGetVitality;

        // The two checks are independent, so an item targeting both methods triggers a manual and
        // an auto tap on one attack.
        if (data.Target.Has((int)ProductivityMethod.Manual))
        {
            Vitalitys.ManualTap(data.Rate);
        }
        if (data.Target.Has((int)ProductivityMethod.Auto))
        {
            Vitalitys.AutoTap(data.Rate);
        }

        base.OnAttack();
    }

    public override string GetText(ItemTextStyle style)
    {
        string str;

        str = Data.Name;
        if (string.IsNullOrEmpty(str))
        {
            str = Data.Index.ToString();
        }

        // Single-level items show only their name; others get the level word and a level of at
        // least 1 before the name.
        if (Data.BaseItem == Data && Data.MaxLevel == Data.InitLevel && Data.NextItem == null)
        {
            return str;
        }

        int lv = Level;
        if (lv <= 0)
            lv = 1;
        
        StringBuilder ret = new StringBuilder();

        ret.Append(SfRsdData<RDStringWord>.GetAt((int)StringWord.Level).ToString());
        ret.Append(' ');
        ret.Append(lv);
        ret.Append(' ');
        ret.Append(str);

        return ret.ToString();
    }
}
