using System;
using UnityEngine;
using UnityEngine.Advertisements;

/// <summary>
/// The game's wrapper over the ads service: Init once at start, Show plays a rewarded video and
/// hands its result to the caller.
/// </summary>
public static class InterAds
{
    const string placementId = "rewardedVideo";

    public static void Init()
    {
        if (!Advertisement.isInitialized)
            Advertisement.Initialize(Application.identifier);
    }

    public static void Show(Action<ShowResult> onResult)
    {
        Advertisement.Show(placementId, new ShowOptions { resultCallback = onResult });
    }
}
