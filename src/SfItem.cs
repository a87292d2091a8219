using UnityEngine;
using System;
using System.Text;
using System.Collections.Generic;
using System.Reflection;
using SimpleJSON;
using WelteDor;
#if RSD_IGAWORKS_ADBRIX
using IgaworksUnityAOS;
#endif // RSD_IGAWORKS_ADBRIX

public class SfItem : IDisposable
{
    public enum ItemState
    {
        None = 0,
        InCooldown = 1,
        InUse = 2,
    }

    public enum ItemTextStyle
    {
        IvItem = 1,
    }

    public event Action<SfItem> onLvup;
    public event Action<SfItem> onEnchant;
    public event Action<SfItem> onUse;
    public event Action<SfItem> onFinish;
    public event Action<SfItem> onBuy;

    public RDItem Data = null;
    protected static bool isUseOverlap = false;
    private static StringBuilder strBuilder = new StringBuilder();
    private float elapsedTime = 0f;
    private float castingTime = 0f;
    private float _Duration;
    public string itemId = null;
    public int Level = 0;
    public int UseCount = 0;
    public int EnchantStep;
    protected int itemMask = 1;
    public float attackSpeedDelta = 1f;
    protected static float CooldownDropRate = 0f;

    public SfItem(RDItem data)
    {
        Data = data;
        Level = -2;
        UseCount = 0;
        EnchantStep = 0;
        this.State = ItemState.None;
        this.elapsedTime = 0f;
        this.castingTime = 0f;
        this.IsUseLocked = false;
        this.IsDispose = false;
        itemId = string.Format("I{0}", data.BaseItem.Index);
    }

    public SfItem(RDItem data, JSONClass json)
    {
        this.Data = data;
        itemId = string.Format("I{0}", data.BaseItem.Index);
        this.IsUseLocked = false;
        this.IsDispose = false;

        if (json != null)
        {
            Level = (json["Level"] as JSONData) != null ? (json["Level"] as JSONData).AsInt : -1;
            UseCount = (json["UseCount"] as JSONData) != null ? (json["UseCount"] as JSONData).AsInt : 0;
            EnchantStep = (json["EnchantStep"] as JSONData) != null ? (json["EnchantStep"] as JSONData).AsInt : 0;
            this.State = (ItemState)((json["state"] as JSONData) != null ? (json["state"] as JSONData).AsInt : 0);
            Duration = ((json["duration"] as JSONData) != null ? (json["duration"] as JSONData).AsFloat : Data.Duration);
            elapsedTime = (json["elapsedTime"] as JSONData) != null ? (json["elapsedTime"] as JSONData).AsFloat : 0f;
            castingTime = (json["castingTime"] as JSONData) != null ? (json["castingTime"] as JSONData).AsFloat : 0f;
        }
        else
        {
            Level = -1;
            UseCount = 0;
            EnchantStep = 0;
            this.State = ItemState.None;
            Duration = Data.Duration;
            elapsedTime = 0f;
            castingTime = 0f;
        }

        if (this.State != ItemState.None)
        {
            MainApp.onTimer += OnIdle;
        }
    }

    public void RemoveEvent(string eventName, Type reflectedType)
    {
        var type = GetType();
        do
        {
            var tEventField = type.GetField(eventName, BindingFlags.DeclaredOnly | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
            if (null != tEventField)
            {
                var tDelegate = tEventField.GetValue(this) as Delegate;
                if (null != tDelegate)
                {
                    var tDelegates = tDelegate.GetInvocationList();
                    for (int i = 0, size = tDelegates.Length; i < size; i++)
                    {
                        var delegator = tDelegates[i];
                        Type tType = delegator.Method.ReflectedType;
                        do
                        {
                            if (tType.Equals(reflectedType))
                            {
                                tDelegate = Delegate.Remove(tDelegate, delegator);
                                tEventField.SetValue(this, tDelegate);
                                break;
                            }
                            tType = tType.ReflectedType;
                        } while (null != tType);
                    }
                }
                break;
            }
            type = type.BaseType;
        } while (null != type);
    }

    public virtual void Initialize()
    {
    }

    public virtual JSONClass Serialize(JSONClass json)
    {
        json["index"] = new JSONData(Data.Index);
        json["Level"] = new JSONData(Level);
        json["UseCount"] = new JSONData(UseCount);
        json["EnchantStep"] = new JSONData(EnchantStep);
        json["state"] = new JSONData((int)this.State);
        json["duration"] = new JSONData(Duration);
        json["elapsedTime"] = new JSONData(elapsedTime);
        json["castingTime"] = new JSONData(castingTime);

        return json;
    }

    public virtual void Deserialize(JSONClass json)
    {
        if (this.State != ItemState.None)
        {
            MainApp.onTimer -= OnIdle;
        }

        float duration;
        if (json != null)
        {
            Level = (json["Level"] as JSONData) != null ? (json["Level"] as JSONData).AsInt : -1;
            UseCount = (json["UseCount"] as JSONData) != null ? (json["UseCount"] as JSONData).AsInt : 0;
            EnchantStep = (json["EnchantStep"] as JSONData) != null ? (json["EnchantStep"] as JSONData).AsInt : 0;
            this.State = (ItemState)((json["state"] as JSONData) != null ? (json["state"] as JSONData).AsInt : 0);
            duration = (json["duration"] as JSONData) != null ? (json["duration"] as JSONData).AsFloat : Data.Duration;
            elapsedTime = (json["elapsedTime"] as JSONData) != null ? (json["elapsedTime"] as JSONData).AsFloat : 0f;
            castingTime = (json["castingTime"] as JSONData) != null ? (json["castingTime"] as JSONData).AsFloat : 0f;
        }
        else
        {
            Level = -1;
            UseCount = 0;
            EnchantStep = 0;
            this.State = ItemState.None;
            duration = Data.Duration;
            elapsedTime = 0f;
            castingTime = 0f;
        }

        if (this.State != ItemState.None)
        {
            MainApp.onTimer += OnIdle;

            if (State == ItemState.InUse)
            {
                OnUse();
                Duration = duration;
            }
        }
    }

    public bool IsDispose { get; private set; }

    public virtual void Dispose()
    {
        IsDispose = true;

        if (State == ItemState.InUse)
        {
            OnFinish();
        }

        if (State == ItemState.InCooldown)
        {
            OnIdle(CooldownTime);
        }
    }

    public ItemState State { get; private set; }
    public bool IsLocked
    {
        get
        {
            return Level < 0;
        }
    }
    public bool IsUseLocked { get; set; }
    public float EnchantGage
    {
        get
        {
            return (float)EnchantStep / Data.EnchantCycle;
        }
    }
    public float CooldownTime
    {
        get
        {
            float tCooldownTime = Data.CooldownTime;
            return tCooldownTime - (tCooldownTime * CooldownDropRate);
        }
    }
    public float Duration
    {
        get
        {
            return _Duration;
        }
        protected set
        {
            _Duration = value;
        }
    }
    public float ElapsedTime
    {
        get
        {
            return elapsedTime;
        }
    }
    public float AttackSpeed {
        get {
            return Data.AttackSpeed * attackSpeedDelta;
        }
    }
    public void OnIdle(float deltaTime)
    {
        if ((MainApp.timerMask & (1 << itemMask)) != 0)
        {
            if (this.State == ItemState.InUse)
            {
                elapsedTime += deltaTime;
                float atkSpeed = this.AttackSpeed;
                if (atkSpeed > 0f)
                {
                    castingTime += deltaTime;

                    while (atkSpeed <= castingTime)
                    {
                        castingTime -= atkSpeed;
                        OnAttack();
                    }
                }

                if (Data.Duration > 0f)
                {
                    if (Duration <= elapsedTime)
                    {
                        Finish();
                    }
                }
            }
            else if (this.State == ItemState.InCooldown)
            {
                elapsedTime += deltaTime;

                if (CooldownTime <= elapsedTime)
                {
                    this.State = ItemState.None;
                }
            }

            if (this.State == ItemState.None)
            {
                MainApp.onTimer -= OnIdle;
                elapsedTime = 0f;
                castingTime = 0f;
            }
        }
    }

    public virtual int GetAmount()
    {
        return 1;
    }

    protected virtual void OnUnlock()
    {
        if (null != onLvup)
        {
            onLvup(this);
        }
    }

    protected virtual void OnLvup()
    {
        if (Data.LvTracking > 0 && Level % Data.LvTracking == 0)
        {
            strBuilder.Length = 0;
            strBuilder.Append(itemId);
            strBuilder.Append('_');
            strBuilder.Append(Level);
#if RSD_IGAWORKS_ADBRIX
            IgaworksUnityPluginAOS.Adbrix.setCustomCohort(IgaworksUnityPluginAOS.CohortVariable.COHORT_1, strBuilder.ToString());
#endif // RSD_IGAWORKS_ADBRIX
        }

        if (null != onLvup)
        {
            onLvup(this);
        }
    }

    protected virtual void OnUse()
    {
        if (this.State == ItemState.None)
        {
            if (Data.Duration != 0f)
            {
                MainApp.onTimer += OnIdle;
                this.State = ItemState.InUse;
                Duration = Data.Duration;
            }
            else
            {
                if (this.AttackSpeed == 0f)
                {
                    OnAttack();
                }

                if (CooldownTime > 0f)
                {
                    MainApp.onTimer += OnIdle;
                    this.State = ItemState.InCooldown;
                }
            }

            ++UseCount;

            if (null != onUse)
            {
                onUse(this);
            }
        }
        else if (this.State == ItemState.InUse && Data.Duration > 0f)
        {
            Duration += Data.Duration;
        }
    }

    protected virtual void OnBuy()
    {
        if (null != onBuy)
        {
            onBuy(this);
        }
    }

    protected virtual void OnFinish()
    {
        if (this.State == ItemState.InUse)
        {
            if (null != onFinish)
            {
                onFinish(this);
            }

            this.State = CooldownTime > 0f ? ItemState.InCooldown : ItemState.None;

            elapsedTime = 0f;
            castingTime = 0f;
        }
    }

    protected virtual void OnAttack()
    {
    }

    protected virtual void OnEnchant()
    {
        if (null != onEnchant)
        {
            onEnchant(this);
        }
    }

    public virtual RetCode ResetCooldownAndDuration()
    {
        Finish();

        MainApp.onTimer -= OnIdle;
        this.State = ItemState.None;
        elapsedTime = 0f;
        castingTime = 0f;
        return RetCode.Success;
    }

    public virtual RetCode Unlock()
    {
        if (Level > 0)
        {
            return RetCode.Unlocked;
        }

        Level = Data.InitLevel;
        EnchantStep = 1;

        OnUnlock();

        if (Data.Passive)
        {
            Use();
        }

        return RetCode.Success;
    }

    public virtual RetCode UnlockByVitality()
    {
        return RetCode.NotDefined;
    }

    public virtual RetCode UnlockByGameMoney()
    {
        if (Data.PriceType.Index == (int)ItemPrice.Jewel) // 젬
        {
            int price = Data.Price;
            if (GameMoney.Jewel < price)
            {
                return RetCode.JewelNotEnough;
            }

            var result = Unlock();
            if (result != RetCode.Success)
            {
                return result;
            }

            GameMoney.Jewel -= price;
        }
        else if (Data.PriceType.Index == (int)ItemPrice.Gold) // 코인
        {
            int price = Data.Price;
            if (GameMoney.Gold < price)
            {
                return RetCode.GoldNotEnough;
            }

            var result = Unlock();
            if (result != RetCode.Success)
            {
                return result;
            }

            GameMoney.Gold -= price;
        }

        return RetCode.Success;
    }

    public virtual RetCode Lvup()
    {
        return Lvup(1);
    }

    public virtual RetCode Lvup(int lvup)
    {
        if (Level <= 0)
        {
            return RetCode.CannotLvup;
        }

        if ((this.State != ItemState.None) && (!Data.InUseLvup))
        {
            return RetCode.InUse;
        }

        if (Level >= Data.MaxLevel && Data.NextItem == null)
        {
            return RetCode.CannotLvupMaxLevel;
        }

        ItemState stateForUse = this.State;

        if (stateForUse == ItemState.InUse)
        {
            OnFinish();
            MainApp.onTimer -= OnIdle;
            this.State = ItemState.None;
        }

        // Each pass gains one level; the loop stops at the last level.
        for (int i = 0; i < lvup; ++i)
        {
            if (Level >= Data.MaxLevel)
            {
                if (Data.NextItem == null)
                {
                    break;
                }

                Data = Data.NextItem;
                Level = Data.InitLevel;
                EnchantStep = 1;
            }
            else
            {
                ++Level;
            }

            if (Data.EnchantCycle > 0)
            {
                ++EnchantStep;
            }

            OnLvup();

            if (IsableEnchant() == RetCode.Success)
            {
                Enchant();
            }
        }

        if (stateForUse == ItemState.InUse)
        {
            // The item is used again at its new level, without the level-up that follows a use.
            isUseOverlap = false;
            OnUse();
        }

        return RetCode.Success;
    }

    public virtual RetCode LvupByVitality()
    {
        return RetCode.NotDefined;
    }

    public virtual RetCode LvupByGameMoney()
    {
        if (Data.PriceType.Index == (int)ItemPrice.Jewel) // 젬
        {
            int price = Data.Price;
            if (GameMoney.Jewel < price)
            {
                return RetCode.JewelNotEnough;
            }

            var result = Lvup();
            if (result != RetCode.Success)
            {
                return result;
            }

            GameMoney.Jewel -= price;
        }
        else if (Data.PriceType.Index == (int)ItemPrice.Gold) // 코인
        {
            int price = Data.Price;
            if (GameMoney.Gold < price)
            {
                return RetCode.GoldNotEnough;
            }

            var result = Lvup();
            if (result != RetCode.Success)
            {
                return result;
            }

            GameMoney.Gold -= price;
        }

        return RetCode.Success;
    }

    public RetCode IsableEnchant()
    {
        if (Data.EnchantCycle <= 0)
        {
            return RetCode.CannotEnchant;
        }

        if (EnchantStep < Data.EnchantCycle)
        {
            return RetCode.EnchantStepNotEnough;
        }

        return RetCode.Success;
    }

    public RetCode Enchant()
    {
        if (Data.EnchantCycle <= 0)
        {
            return RetCode.CannotEnchant;
        }

        if (EnchantStep < Data.EnchantCycle)
        {
            return RetCode.EnchantStepNotEnough;
        }

        EnchantStep -= Data.EnchantCycle;

        OnEnchant();
        return RetCode.Success;
    }

    public virtual RetCode Use()
    {
        if ((Level <= 0) || (IsUseLocked == true))
        {
            return RetCode.Unlocked;
        }

        isUseOverlap = false;
        if (this.State != ItemState.None)
        {
            if (this.State == ItemState.InCooldown)
            {
                return RetCode.InCooldown;
            }
            else if (Data.UseOverlap == false)
            {
                return RetCode.InUse;
            }

            isUseOverlap = true;
        }

        OnUse();

        if (Data.LvupAfterUse)
        {
            Lvup();
        }

        return RetCode.Success;
    }

    public virtual RetCode Use(Action<RetCode> result)
    {
        RetCode ret = Use();
        if (null != result)
        {
            result(ret);
        }
        return ret;
    }

    public virtual RetCode UseByVitality()
    {
        return RetCode.NotDefined;
    }

    public virtual RetCode UseByGameMoney()
    {
        if (Data.PriceType.Index == (int)ItemPrice.Jewel) // 젬
        {
            int price = Data.Price;
            if (GameMoney.Jewel < price)
            {
                return RetCode.JewelNotEnough;
            }

            var result = Use();
            if (result != RetCode.Success)
            {
                return result;
            }

            GameMoney.Jewel -= price;
        }
        else if (Data.PriceType.Index == (int)ItemPrice.Gold) // 코인
        {
            int price = Data.Price;
            if (GameMoney.Gold < price)
            {
                return RetCode.GoldNotEnough;
            }

            var result = Use();
            if (result != RetCode.Success)
            {
                return result;
            }

            GameMoney.Gold -= price;
        }

        return RetCode.Success;
    }

    public virtual RetCode Buy()
    {
        OnBuy();
        return RetCode.Success;
    }

    public virtual RetCode BuyByVitality()
    {
        return RetCode.NotDefined;
    }

    public virtual RetCode BuyByGameMoney()
    {
        if (Data.PriceType.Index == (int)ItemPrice.Jewel) // 젬
        {
            int price = Data.Price;
            if (GameMoney.Jewel < price)
            {
                return RetCode.JewelNotEnough;
            }

            var result = Buy();
            if (result != RetCode.Success)
            {
                return result;
            }

            GameMoney.Jewel -= price;
        }
        else if (Data.PriceType.Index == (int)ItemPrice.Gold) // 코인
        {
            int price = Data.Price;
            if (GameMoney.Gold < price)
            {
                return RetCode.GoldNotEnough;
            }

            var result = Buy();
            if (result != RetCode.Success)
            {
                return result;
            }

            GameMoney.Gold -= price;
        }

        return RetCode.Success;
    }

    public virtual RetCode BuyByCash()
    {
        return RetCode.NotDefined;
    }

    public virtual RetCode Finish()
    {
        OnFinish();
        return RetCode.Success;
    }

    public string GetIcon()
    {
        return Data.Icon;
    }

    public virtual double GetVitalityForUnlock()
    {
        return 0d;
    }

    public virtual double GetVitalityForLvup()
    {
        return 0d;
    }

    public virtual double GetVitalityForLvup(ref int lvup)
    {
        return 0d;
    }

    public virtual double GetVitalityForBuy()
    {
        return Double.MaxValue;
    }

    public virtual double GetVitalityForUse()
    {
        return 0d;
    }

    public virtual string GetText(ItemTextStyle style)
    {
        string txt = Data.Name;
        if (string.IsNullOrEmpty(txt))
        {
            txt = Data.Index.ToString();
        }
        return txt;
    }

    public virtual string GetText2(ItemTextStyle style)
    {
        string txt = Data.Desc;
        int pos = txt.IndexOf('\t');
        if (pos != -1)
        {
            txt = txt.Substring(0, pos);
        }

        return txt;
    }

    public virtual string GetText3()
    {
        string txt = Data.Desc;
        int pos = txt.IndexOf('\t');
        if (pos != -1)
        {
            txt = txt.Substring(pos + 1);
        }

        return txt;
    }

    public virtual void PrintButton(GameObject btn, ButtonStyle style)
    {
    }

    public virtual string GetButtonText(ButtonStyle style)
    {
        switch (style)
        {
            case ButtonStyle.Unlock:
            case ButtonStyle.UnlockByAds:
            case ButtonStyle.Lvup:
            case ButtonStyle.LvupByAds:
            case ButtonStyle.Buy:
            case ButtonStyle.BuyByAds:
                return SfRsdData<RDButtonStyle>.GetAt((int)style).Name;

            case ButtonStyle.UnlockByVitality:
            case ButtonStyle.LvupByVitality:
            case ButtonStyle.BuyByVitality:
                return SfRsdData<RDButtonStyle>.GetAt((int)style).Name;
            case ButtonStyle.UnlockByGameMoney:
            case ButtonStyle.LvupByGameMoney:
            case ButtonStyle.BuyByGameMoney:
                StringBuilder builder = new StringBuilder();
                builder.Append(SfRsdData<RDButtonStyle>.GetAt((int)style).Name);
                builder.Append('\n');
                builder.Append(Data.PriceType.Name);
                builder.Append(' ');
                builder.Append(Data.Price.ToString());
                return builder.ToString();

            default:
                return SfRsdData<RDButtonStyle>.GetAt((int)style).Name;
        }
    }

    public virtual string GetTipText()
    {
        return string.Empty;
    }

    public RetCode Click(ButtonStyle style)
    {
        switch (style)
        {
            case ButtonStyle.Unlock:
                return Unlock();
            case ButtonStyle.UnlockByVitality:
                return UnlockByVitality();
            case ButtonStyle.UnlockByGameMoney:
                return UnlockByGameMoney();
            case ButtonStyle.Lvup:
                return Lvup();
            case ButtonStyle.LvupByVitality:
                return LvupByVitality();
            case ButtonStyle.LvupByGameMoney:
                return LvupByGameMoney();
            case ButtonStyle.Use:
                return Use();
            case ButtonStyle.UseByVitality:
                return UseByVitality();
            case ButtonStyle.UseByGameMoney:
                return UseByGameMoney();
            case ButtonStyle.Buy:
                return Buy();
            case ButtonStyle.BuyByVitality:
                return BuyByVitality();
            case ButtonStyle.BuyByGameMoney:
                return BuyByGameMoney();
            case ButtonStyle.BuyByCash:
                return BuyByCash();
        }

        return RetCode.NotDefined;
    }
}
