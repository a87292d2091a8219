/*
 * Counts how often the photo item has been shared, per item and as a static total across items,
 * and raises onShare on each update. The first constructed instance becomes Instance until it is
 * disposed.
 */
using System;
using WelteDor;
using SimpleJSON;

public class SfITakingPhoto : SfItem
{
    public static SfITakingPhoto Instance;

    public static int totalShareCount;
    int shareCount;

    public SfITakingPhoto(RDItem data) : base(data) {
        if (Instance == null) Instance = this;
    }

    public SfITakingPhoto(RDItem data, JSONClass json) : base(data, json) {
        if (Instance == null) Instance = this;
        
        if (json != null) {
            JSONData value;
            value = json["ShareCount"] as JSONData;
            ShareCount = value != null ? value.AsInt : 0;
        } else {
            ShareCount = 0;
        }
    }

    public event Action<SfITakingPhoto> onShare;

    public override void Dispose() {
        base.Dispose();
        if (Instance == this) Instance = null;
    }

    /// <summary>
    /// Call before loading saved items, since the total is rebuilt from the differences each loaded
    /// ShareCount adds.
    /// </summary>
    public static void BeforeDeserialize() {
        totalShareCount = 0;
    }

    public override JSONClass Serialize(JSONClass json) {
        base.Serialize(json);
        
        json["ShareCount"] = new JSONData(ShareCount);
        return json;
    }

    public override void Deserialize(JSONClass json) {
        base.Deserialize(json);
        
        if (json != null) {
            JSONData value;
            value = json["ShareCount"] as JSONData;
            ShareCount = value != null ? value.AsInt : 0;
        } else {
            ShareCount = 0;
        }
    }

    public int ShareCount
    {
        get { return shareCount; }
        set {
            // Adds only the change to the total, e.g. going from 3 to 5 adds 2; the event fires
            // even when the value is unchanged.
            totalShareCount += value - shareCount;
            shareCount = value;
            OnShare();
        }
    }
    protected void OnShare() {
        if (null != onShare) onShare(this);
    }
}
