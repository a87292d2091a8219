/*
 * Item that makes one vitality tap per attack, manual or auto by its data Method, and counts its
 * taps. The first manual and first auto instance are held in static slots, which Dispose clears
 * only for the disposed item; later instances of the same kind leave the slot alone.
 */
using System;
using System.Text;
using WelteDor;
using SimpleJSON;

public class SfITap : SfItem
{
    public static SfITap Manual = null;
    public static SfITap Auto;

    public SfITap(RDItem data) : base(data) {
        RDITap edata  = data as RDITap;
        if (edata.Method.Index == (int)ProductivityMethod.Manual) {
            if (Manual==null)
                Manual = this;
        } else if (edata.Method.Index == (int)ProductivityMethod.Auto) {
            if (Auto == null)
                Auto = this;
        }
    }

    public SfITap(RDItem data, JSONClass json) : base(data, json){
        RDITap edata = data as RDITap;
        if (edata.Method.Index == (int)ProductivityMethod.Manual) {
            if (Manual == null)
                Manual = this;
        } else if (edata.Method.Index == (int)ProductivityMethod.Auto) {
            if (Auto == null)
                Auto = this;
        }
    }

    public override void Dispose() {
        base.Dispose();
        if (Manual == this) Manual = null;
        if (Auto == this) Auto = null;
    }

    int _TapCount;
    public event Action<int> onTap;

    /// <summary>
    /// Only OnAttack changes the count, raising onTap with the new total each time.
    /// </summary>
    public int TapCount {
        get { return _TapCount; }
        private set {
            _TapCount = value;
            if (onTap != null)
                onTap(value);
        }
    }

    protected override void OnAttack()
    {
        RDITap data = Data as RDITap;

        // Any Method other than Manual goes to the auto tap, while the constructors fill only the
        // exact Manual or Auto slot.
        if (data.Method.Index == (int)ProductivityMethod.Manual)
        {
            Vitalitys.ManualTap();
        }
        else
        {
            Vitalitys.AutoTap();
        }

        TapCount++;
    }

    public override string GetText(ItemTextStyle style)
    {
        string str;

        str = Data.Name;
        if (string.IsNullOrEmpty(str))
        {
            str = Data.Index.ToString();
        }

        // Single-level items show only their name; others show the level word, a level of at least
        // 1 and the name.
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
