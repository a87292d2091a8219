/*
 * Item that boosts vitality productivity when used. A timed item adds its Rate to the Manual
 * and/or Auto buff in Vitalitys on use and subtracts it again on finish; a permanent one instead
 * scales the productivity of every unlocked environment item once.
 */
using System;
using System.Text;
using WelteDor;
using SimpleJSON;
using UnityEngine;

public class SfIIncVitalityProductivity : SfItem
{
    public SfIIncVitalityProductivity(RDItem data) : base(data) { }
    public SfIIncVitalityProductivity(RDItem data, JSONClass json) : base(data, json) { }

    public override void Deserialize(JSONClass json)
    {
        base.Deserialize(json);
    }

    protected override void OnUse()
    {
        RDIIncVitalityProductivity data = Data as RDIIncVitalityProductivity;

        // When isUseOverlap is set no boost is applied, but base.OnUse still runs.
        if (isUseOverlap == false)
        {
            if (data.Forever == false)
            {
                if (data.Target.Has((int)ProductivityMethod.Manual))
                {
                    Vitalitys.ManualProductivityBuff += data.Rate;
                }
                if (data.Target.Has((int)ProductivityMethod.Auto))
                {
                    Vitalitys.AutoProductivityBuff += data.Rate;
                }
            }
            else
            {
                // The permanent boost goes to both manual and auto environments regardless of
                // Target, e.g. Rate 0.2 turns productivity 50 into 60, and OnFinish does not undo
                // it.
                SfIEnvironment.IncManualProductivityByRate(data.Rate);
                SfIEnvironment.IncAutoProductivityByRate(data.Rate);
            }
        }
        
        base.OnUse();
    }
    protected override void OnFinish()
    {
        // The buff is removed only while the item is in use, so a finish in any other state
        // neither subtracts it nor calls the base hook.
        if (State == ItemState.InUse)
        {
            RDIIncVitalityProductivity data = Data as RDIIncVitalityProductivity;

            if (data.Forever == false)
            {
                if (data.Target.Has((int)ProductivityMethod.Manual))
                {
                    Vitalitys.ManualProductivityBuff -= data.Rate;
                }
                if (data.Target.Has((int)ProductivityMethod.Auto))
                {
                    Vitalitys.AutoProductivityBuff -= data.Rate;
                }
            }
            base.OnFinish();
        }
    }

    public override string GetText(ItemTextStyle style)
    {
        string str;

        str = Data.Name;
        if (string.IsNullOrEmpty(str))
        {
            str = Data.Index.ToString();
        }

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
