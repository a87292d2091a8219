/*
 * Holds the player's jewel and gold counts as static values and raises a change event on every
 * assignment, even when the value is unchanged. Initialize detaches every listener. Serialize
 * writes both counts under "jewel" and "gold", and Deserialize reads them back.
 */
using SimpleJSON;
using System;
using UnityEngine;

public static class GameMoney 
{
    static int _Jewel = 0;
    static int _Gold = 0;
    public static event Action<int> onChangedJewel = null;
    public static event Action<int> onChangedGold = null;

    public static int   Jewel   { get { return _Jewel;      } set { _Jewel = value; if (onChangedJewel != null) onChangedJewel(_Jewel); } }

    public static int   Gold    { get { return _Gold;       } set { _Gold = value; if (onChangedGold != null) onChangedGold(_Gold); } }

    public static void Initialize()
    {
        if (onChangedJewel != null)
            foreach (Delegate d in onChangedJewel.GetInvocationList()) onChangedJewel -= d as Action<int>;
        if (onChangedGold != null)
            foreach (Delegate d in onChangedGold.GetInvocationList()) onChangedGold -= d as Action<int>;
    }

    public static JSONClass Serialize(JSONClass json)
    {
        json["jewel"] = new JSONData(Jewel);
        json["gold"] = new JSONData(Gold);
        return json;
    }

    public static void Deserialize(JSONClass json)
    {
        if (json != null)
        {
            var jdata = json["jewel"] as JSONData;
            // A missing or non-data entry sets that count to 0; a null object sets both counts to
            // 0.
            Jewel = (jdata != null) ? jdata.AsInt : 0;
            jdata = json["gold"] as JSONData;
            Gold = (jdata != null) ? jdata.AsInt : 0;
        }
        else
        {
            Jewel = 0;
            Gold = 0; 
        }
    }
}
