/*
 * Holds global vitality and two production rates, manual and automatic, each scaled by a buff.
 * Taps add the buffed rate, optionally times a factor, to Vitality, and setting a rate or buff
 * notifies listeners with the buffed value. Initialize clears all listeners, hooks the idle check
 * to MainApp's timer and zeroes rates and buffs. Serialize and Deserialize carry only Vitality
 * through the save JSON.
 */
using System;
using SimpleJSON;
using UnityEngine;

public static class Vitalitys {
    private static double  _Vitality = 0;
    private static double _lastCheckVitality = -1;
    public static double Vitality {
        get {
            return _Vitality;
        }
        // Setting Vitality raises no event; listeners learn of changes through OnIdle.
        set {
            _Vitality = value;
        }
    }

    /// <summary>
    /// Buffs are fractions added on top of the base rate: a rate of 10 with buff 0.5 gives 15.
    /// </summary>
    private static double _ManualProductivity = 0;
    private static double _AutoProductivity = 0;
    private static double _ManualProductivityBuff = 0;
    private static double _AutoProductivityBuff = 0;

    public static event Action<double> onChangedVitality;
    public static event Action<double> onChangedManualProductivity;
    public static event Action<double> onAutoProduction;
    public static event Action<double> onChangedAutoProductivity;
    
    public static double ManualProductivity {
        get {
            return _ManualProductivity;
        }
        set {
            _ManualProductivity = value;
            if (onChangedManualProductivity != null) {
                // Listeners get the buffed rate, not the base value just set.
                onChangedManualProductivity(_ManualProductivity + (_ManualProductivity * _ManualProductivityBuff));
            }
        }
    }
    public static double AutoProductivity {
        get {
            return _AutoProductivity;
        }
        set {
            _AutoProductivity = value;
            if (onChangedAutoProductivity != null) {
                onChangedAutoProductivity(_AutoProductivity + (_AutoProductivity * _AutoProductivityBuff));
            }
        }
    }

    /// <summary>
    /// Read-only buffed rates, the same sums the change events report.
    /// </summary>
    public static double RealManualProductivity {
        get {
            return _ManualProductivity + (_ManualProductivity * _ManualProductivityBuff);
        }
    }
    public static double RealAutoProductivity {
        get {
            return _AutoProductivity + (_AutoProductivity * _AutoProductivityBuff);
        }
    }

    public static double ManualProductivityBuff {
        get {
            return _ManualProductivityBuff;
        }
        set {
            _ManualProductivityBuff = value;
            if (onChangedManualProductivity != null) {
                onChangedManualProductivity(_ManualProductivity + (_ManualProductivity * _ManualProductivityBuff));
            }
        }
    }
    public static double AutoProductivityBuff {
        get {
            return _AutoProductivityBuff;
        }
        set {
            _AutoProductivityBuff = value;
            if (onChangedAutoProductivity != null) {
                onChangedAutoProductivity(_AutoProductivity + (_AutoProductivity * _AutoProductivityBuff));
            }
        }
    }

    /// <summary>
    /// Amount added by the latest manual tap.
    /// </summary>
    public static double lastManualProductivity { get; private set; }
    public static void ManualTap() {
        lastManualProductivity = _ManualProductivity + (_ManualProductivity * _ManualProductivityBuff);
        Vitality += lastManualProductivity;
    }
    public static void ManualTap(float rate) {
        // rate scales the whole buffed amount: base 10, buff 0.5 and rate 2 add 30.
        lastManualProductivity = (_ManualProductivity + (_ManualProductivity * _ManualProductivityBuff)) * rate;
        Vitality += lastManualProductivity;
    }

    public static double lastAutoProductivity { get; private set; }
    public static void AutoTap() {
        lastAutoProductivity = _AutoProductivity + (_AutoProductivity * _AutoProductivityBuff);
        // The production event fires before Vitality is increased.
        if (onAutoProduction != null) {
            onAutoProduction(lastAutoProductivity);
        }
        Vitality += lastAutoProductivity;
    }
    public static void AutoTap(float rate) {
        lastAutoProductivity = (_AutoProductivity + (_AutoProductivity * _AutoProductivityBuff)) * rate;
        if (onAutoProduction != null) {
            onAutoProduction(lastAutoProductivity);
        }
        Vitality += lastAutoProductivity;
    }

    public static void Initialize() {
        if (onChangedVitality != null) {
            // Handlers are removed using a copy of the invocation list, which leaves each event
            // empty.
            Delegate[] invocations = onChangedVitality.GetInvocationList();
            foreach (Action<double> handler in invocations) {
                onChangedVitality -= handler;
            }
        }
        if (onChangedManualProductivity != null) {
            Delegate[] invocations = onChangedManualProductivity.GetInvocationList();
            foreach (Action<double> handler in invocations) {
                onChangedManualProductivity -= handler;
            }
        }
        if (onChangedAutoProductivity != null) {
            Delegate[] invocations = onChangedAutoProductivity.GetInvocationList();
            foreach (Action<double> handler in invocations) {
                onChangedAutoProductivity -= handler;
            }
        }
        if (onAutoProduction != null) {
            Delegate[] invocations = onAutoProduction.GetInvocationList();
            foreach (Action<double> handler in invocations) {
                onAutoProduction -= handler;
            }
        }
        MainApp.onTimer += OnIdle;
        // Rates are reset through the properties, whose events now have no listeners, while buffs
        // are set on the fields directly. Vitality itself is left as it is.
        ManualProductivity = 0;
        AutoProductivity = 0;
        _ManualProductivityBuff = 0;
        _AutoProductivityBuff = 0;
    }

    public static JSONClass Serialize(JSONClass json) {
        // Only Vitality is written; rates and buffs are not saved.
        json["Vitality"] = new JSONData(Vitality);
        return json;
    }
    public static void Deserialize(JSONClass json) {
        if (json != null) {
            var jdVal = json["Vitality"] as JSONData;
            // A missing or non-value key, or a null object, sets Vitality to 0.
            Vitality = (jdVal != null) ? jdVal.AsDouble : 0;
        }
        else {
            Vitality = 0;
        }
    }

    /// <summary>
    /// Runs on each MainApp timer tick and passes the current value to onChangedVitality listeners
    /// when it differs from _lastCheckVitality.
    /// </summary>
    private static void OnIdle(float deltatime) {
        if (_Vitality != _lastCheckVitality) {
            if (onChangedVitality != null) {
                onChangedVitality(_Vitality);
            }
        }
    }
}
