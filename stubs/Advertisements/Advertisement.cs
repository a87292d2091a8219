// Stands in for the Unity Ads service (namespace UnityEngine.Advertisements): a plain ads service
// whose ad always plays to the end, a frame after Show. AdsStandIn.Shows counts the ads shown, for tests.
using System;

namespace UnityEngine.Advertisements
{
    public enum ShowResult { Failed, Skipped, Finished }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback { get; set; }
    }

    public static class Advertisement
    {
        public static bool isInitialized { get; private set; }

        public static void Initialize(string gameId, bool testMode = false)
        {
            isInitialized = true;
        }

        public static bool IsReady(string placementId = null)
        {
            return isInitialized;
        }

        public static void Show(ShowOptions showOptions)
        {
            Show(null, showOptions);
        }

        /// <summary>
        /// Plays the ad for a frame, then the callback gets Finished, or Failed before Initialize.
        /// </summary>
        public static void Show(string placementId = null, ShowOptions showOptions = null)
        {
            Engine.NextFrame(() =>
            {
                ShowResult result = ShowResult.Failed;
                if (isInitialized)
                {
                    AdsStandIn.Shows++;
                    result = ShowResult.Finished;
                }
                if (showOptions != null && showOptions.resultCallback != null)
                    showOptions.resultCallback(result);
            });
        }
    }

    /// <summary>Test hook: the number of ads played to the end.</summary>
    public static class AdsStandIn
    {
        public static int Shows;
    }
}
