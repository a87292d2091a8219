/*
 * Each constructed instance replaces Instance, and Dispose clears it only if it is still the
 * current one.
 */
using System;
using WelteDor;
using SimpleJSON;

public class SfIWatchAds : SfItem
{
    public static SfIWatchAds Instance;

    public SfIWatchAds(RDItem data) : base(data) {
        Instance = this;
    }

    public SfIWatchAds(RDItem data, JSONClass json) : base(data, json) {
        Instance = this;
    }

    public override void Dispose() {
        base.Dispose();
        if (Instance == this) Instance = null;
    }

    public override JSONClass Serialize(JSONClass json)
    {
        base.Serialize(json);
        return json;
    }

    public override void Deserialize(JSONClass json)
    {
        base.Deserialize(json);
    }


    /// <summary>
    /// Reports CannotUse through the callback when there is no internet reachability or no instance
    /// is registered.
    /// </summary>
    public static void Use(Action<RetCode> result) {
        if (!GARDETRAApplication.internetReachability || Instance == null)
        {
            result(RetCode.CannotUse);
        }
    }
}
