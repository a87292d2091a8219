/*
 * Using this item walks every quick-skill slot and resets the cooldown and duration of each slot's
 * item, except slots holding this item itself.
 */
using System;
using WelteDor;
using SimpleJSON;
using UnityEngine;

public class SfISkillRecharge : SfItem
{
    public SfISkillRecharge(RDItem data) : base(data) { }
    public SfISkillRecharge(RDItem data, JSONClass json) : base(data, json) { }

    protected override void OnUse()
    {
        int position = SfRsdData<RDIvQuickSkill>.GetHeadPosition();
        // The walk goes on while GetNext keeps the cursor above zero.
        while (position > 0)
        {
            RDIvQuickSkill qs = SfRsdData<RDIvQuickSkill>.GetNext(ref position);
            if (qs.Item.Index != Data.Index)
            {
                SfItem item = SfItemFactory.Find(qs.Item);
                if (item != null)
                {
                    item.ResetCooldownAndDuration();
                }
            }
        }
        
        base.OnUse();
    }
}
