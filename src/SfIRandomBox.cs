/*
 * Using the box creates one item per entry of its data's item list through the factory, then
 * unlocks and uses each at once, before the box's own base use hook runs.
 */
using WelteDor;
using SimpleJSON;
using UnityEngine;

public class SfIRandomBox : SfItem
{
    public SfIRandomBox(RDItem data) : base(data) { }
    public SfIRandomBox(RDItem data, JSONClass json) : base(data, json) { }

    public override JSONClass Serialize(JSONClass json)
    {
        base.Serialize(json);
        return json;
    }

    public override void Deserialize(JSONClass json)
    {
        base.Deserialize(json);
    }

    protected override void OnUse()
    {
        RDIRandomBox data = Data as RDIRandomBox;
        RDRandomBoxItem irandom = data.Items;
        if (null != irandom)
        {
            SfItem[] item = new SfItem[irandom.Item.Count];

            for (int i = 0; i < item.Length; ++i)
            {
                item[i] = SfItemFactory.Create(irandom.Item[i]);

                // Entries for which the factory returns null are skipped.
                if (item[i] != null)
                {
                    item[i].Unlock();
                    item[i].Use();
                }
            }
        }
        base.OnUse();
    }
}
