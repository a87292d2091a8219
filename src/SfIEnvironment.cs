/*
 * Models vitality-producing items of the Manual or Auto productivity method and keeps the shared
 * Vitalitys totals in step with each item's productivity. Constructors put each instance in the
 * static Manual or Auto list by its data's Method, and Dispose takes it out, so the static Inc
 * methods reach every live item of one kind. Every productivity change goes through the
 * Productivity setter, which pushes only the difference into the matching Vitalitys total and
 * raises onChangeProductivity. Unlock, level-up and enchant hooks set or grow productivity, and
 * the cost methods price unlocks and single or batched level-ups.
 */
using System;
using System.Collections.Generic;
using System.Text;
using WelteDor;
using SimpleJSON;
using UnityEngine;

public class SfIEnvironment : SfItem
{
    /// <summary>
    /// Live items whose data Method is Manual; an item whose Method is neither Manual nor Auto
    /// joins neither list.
    /// </summary>
    public static List<SfIEnvironment> Manual = new List<SfIEnvironment>();
    public static List<SfIEnvironment> Auto = new List<SfIEnvironment>();

    private double LvupProductivity { get; set; }

    private double _Productivity;

    public event Action<double> onChangeProductivity;

    public SfIEnvironment(RDItem data) : base(data)
    {
        RDIEnvironment edata = data as RDIEnvironment;
        if (edata.Method.Index == (int)ProductivityMethod.Manual)
        {
            Manual.Add(this);
        }
        else if (edata.Method.Index == (int)ProductivityMethod.Auto)
        {
            Auto.Add(this);
        }
        Productivity = 0;
    }

    public SfIEnvironment(RDItem data, JSONClass json) : base(data, json)
    {
        RDIEnvironment edata = data as RDIEnvironment;
        if (edata.Method.Index == (int)ProductivityMethod.Manual)
        {
            Manual.Add(this);
        }
        else if (edata.Method.Index == (int)ProductivityMethod.Auto)
        {
            Auto.Add(this);
        }

        if (json != null)
        {
            JSONData value;
            value = json["Productivity"] as JSONData;
            // Loading through the setter adds the saved value to the Vitalitys total, so restoring
            // items rebuilds the aggregate.
            Productivity = value != null ? value.AsDouble : 0;
            value = json["LvupProductivity"] as JSONData;
            LvupProductivity = value != null ? value.AsDouble : 0;
        }
        else
        {
            Productivity = 0;
        }
    }

    public override void Dispose()
    {
        base.Dispose();
        RDIEnvironment edata = Data as RDIEnvironment;
        if (edata.Method.Index == (int)ProductivityMethod.Manual)
        {
            Manual.Remove(this);
        }
        else if (edata.Method.Index == (int)ProductivityMethod.Auto)
        {
            Auto.Remove(this);
        }
    }

    public override JSONClass Serialize(JSONClass json)
    {
        base.Serialize(json);

        json["Productivity"] = new JSONData(Productivity);
        json["LvupProductivity"] = new JSONData(LvupProductivity);
        return json;
    }

    public override void Deserialize(JSONClass json)
    {
        base.Deserialize(json);

        if (json != null)
        {
            JSONData value;
            value = json["Productivity"] as JSONData;
            // The setter applies only the difference from the current value, so reloading an
            // existing item keeps the Vitalitys total consistent; with null JSON only productivity
            // is zeroed and LvupProductivity keeps its value.
            Productivity = value != null ? value.AsDouble : 0;
            value = json["LvupProductivity"] as JSONData;
            LvupProductivity = value != null ? value.AsDouble : 0;
        }
        else
        {
            Productivity = 0;
        }
    }

    public static void IncManualProductivity(double value)
    {
        Manual.ForEach(item =>
        {
            if (!item.IsLocked)
                item.Productivity += value;
        });
    }
    public static void IncManualProductivityByRate(float rate)
    {
        Manual.ForEach(item =>
        {
            // Grows by a fraction of the current value: rate 0.1 on productivity 50 gives 55.
            if (!item.IsLocked)
                item.Productivity += item.Productivity * rate;
        });
    }
    public static void IncAutoProductivity(double value)
    {
        Auto.ForEach(item =>
        {
            if (!item.IsLocked)
                item.Productivity += value;
        });
    }
    public static void IncAutoProductivityByRate(float rate)
    {
        Auto.ForEach(item =>
        {
            if (!item.IsLocked)
                item.Productivity += item.Productivity * rate;
        });
    }

    public double Productivity
    {
        get { return _Productivity; }
        set
        {
            // A zero difference changes nothing and raises no event, so assigning the same value
            // is a no-op.
            double delta = value - this._Productivity;
            if (delta != 0)
            {
                _Productivity = value;
                RDIEnvironment data = Data as RDIEnvironment;
                // Any Method other than Manual is counted in the Auto total, while the
                // constructors register only exact Manual or Auto items.
                if (data.Method.Index == (int)ProductivityMethod.Manual)
                {
                    Vitalitys.ManualProductivity += delta;
                }
                else
                {
                    Vitalitys.AutoProductivity += delta;
                }
                if (null != onChangeProductivity)
                {
                    onChangeProductivity(value);
                }
            }
        }
    }

    protected override void OnUnlock()
    {
        RDIEnvironment data = Data as RDIEnvironment;
        // Unlock replaces productivity with the data's starting value before the base hook runs,
        // and the setter moves the difference into the Vitalitys total.
        Productivity = MyUtils.StringToDouble(data.InitProductivity);
        LvupProductivity = MyUtils.StringToDouble(data.LvupProductivity);
        base.OnUnlock();
    }
    protected override void OnLvup()
    {
        Productivity += LvupProductivity;
        base.OnLvup();
    }
    protected override void OnEnchant()
    {
        RDIEnvironment data = Data as RDIEnvironment;
        // Both values grow by the same rate: EnchantRate 0.5 turns productivity 10 into 15 and a
        // level-up gain of 2 into 3.
        Productivity += Productivity * data.EnchantRate;
        LvupProductivity += LvupProductivity * data.EnchantRate;
        base.OnEnchant();
    }

    public override RetCode UnlockByVitality()
    {
        double cost = GetVitalityForUnlock();

        // Cost is checked before Unlock and deducted only after it succeeds, so a failed unlock
        // leaves vitality untouched.
        if (cost > Vitalitys.Vitality)
            return RetCode.VitalityNotEnough;

        RetCode ret = Unlock();
        if (ret != RetCode.Success)
            return ret;

        Vitalitys.Vitality -= cost;

        return RetCode.Success;
    }
    public override RetCode LvupByVitality()
    {
        double cost = GetVitalityForLvup();

        if (cost > Vitalitys.Vitality)
            return RetCode.VitalityNotEnough;

        RetCode ret = Lvup();
        if (ret != RetCode.Success)
            return ret;

        Vitalitys.Vitality -= cost;

        return RetCode.Success;
    }

    public override double GetVitalityForUnlock()
    {
        RDIEnvironment data = Data as RDIEnvironment;
        return MyUtils.StringToDouble(data.LvupCostConst.a);
    }
    public override double GetVitalityForLvup()
    {
        RDIEnvironment data = Data as RDIEnvironment;
        double a = MyUtils.StringToDouble(data.LvupCostConst.a);
        double growth = Math.Pow(data.LvupCostConst.b, Level);
        // Cost grows geometrically with level: a of 10 and b of 1.5 at level 2 give 10 × 2.25 =
        // 22.5.
        return a * growth;
    }
    /// <summary>
    /// Prices a batch of level-ups. If lvup is not -1 and matches an LvupScale entry, that entry's
    /// rate times the current single-level cost is returned; otherwise the affordable level count
    /// is chosen greedily and written back into lvup.
    /// </summary>
    public override double GetVitalityForLvup(ref int lvup)
    {
        RDIEnvironment data = Data as RDIEnvironment;
        double a = MyUtils.StringToDouble(data.LvupCostConst.a);
        double b = data.LvupCostConst.b;
        double growth = Math.Pow(b, Level);
        double cost = a * growth;

        if (lvup != -1)
        {
            for (int i = 0; i < data.LvupScaleRate.Length; i++)
            {
                if (lvup == data.LvupScale[i])
                {
                    return data.LvupScaleRate[i] * cost;
                }
            }
        }

        int[] scales = data.LvupScale;
        double available = Vitalitys.Vitality;

        double total = 0;
        // Starts from the last step size and falls back to earlier ones when a step is
        // unaffordable; the loop ends after 100 tries or once every size is dropped.
        int iScale = data.LvupScaleRate.Length - 1;
        int reachedLevel = Level;

        for (int i = 0; i < 100; i++)
        {
            // Each step costs its rate times the single-level cost at the level reached so far.
            // Example: a 10, b 2, Level 0, scales {1,5}, rates {1,6}, vitality 30: the 5-step
            // costs 60 and is dropped, then two 1-steps cost 10 and 20, giving lvup 2 and total
            // 30.
            double stepTotal = data.LvupScaleRate[iScale] * cost + total;
            if (stepTotal <= available)
            {
                reachedLevel += scales[iScale];
                growth = Math.Pow(b, reachedLevel);
                cost = a * growth;
                total = stepTotal;
            }
            else
            {
                --iScale;
            }

            if (iScale < 0)
                break;
        }
        lvup = reachedLevel - Level;

        // When nothing is affordable the caller still gets the price of one level, with lvup set
        // to 1.
        if (lvup == 0)
        {
            total = a * Math.Pow(b, Level);
            lvup = 1;
        }

        return total;
    }

    public override string GetText(ItemTextStyle style)
    {
        string str;

        str = Data.Name;
        if (string.IsNullOrEmpty(str))
        {
            str = Data.Index.ToString();
        }

        // An item that is its own base, starts at its max level and has no next item has a single
        // level, so only its name is shown.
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
    public override string GetText2(ItemTextStyle style)
    {
        if (IsLocked)
        {
            string c = Data.Desc;
            int i = c.IndexOf('\t');
            if (i != -1)
                c = c.Substring(0, i);
            return c;
        }

        RDIEnvironment edata = Data as RDIEnvironment;
        StringBuilder ret = new StringBuilder();
        
        // Before the first level, the raw InitProductivity text from the data is shown instead of
        // the current value.
        ret.Append(Level > 0 ? MyUtils.DoubleToString(Productivity) : edata.InitProductivity);
        ret.Append(' ');
        ret.Append(SfRsdData<RDStringWord>.GetAt((int)StringWord.Vitality).ToString());
        ret.Append('/');
        ret.Append(SfRsdData<RDStringWord>.GetAt(edata.Method.Index == (int)ProductivityMethod.Manual ? (int)StringWord.Tap : (int)StringWord.Sec).ToString());

        return ret.ToString();
    }

    public override string GetButtonText(ButtonStyle style)
    {
        if (style == ButtonStyle.LvupByVitality)
        {
            StringBuilder ret = new StringBuilder();

            ret.Append('+');
            ret.Append(MyUtils.DoubleToString(LvupProductivity));
            ret.Append(SfRsdData<RDStringWord>.GetAt((int)StringWord.Vitality).ToString());

            return ret.ToString();
        }

        return base.GetButtonText(style);
    }
}
