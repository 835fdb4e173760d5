// Stand-in for Unity Ads (UnityEngine.Monetization): the placement is ready once initialized and an ad ends at once; not the real SDK.
using System;

namespace UnityEngine.Monetization
{
    public enum ShowResult { Finished, Skipped, Failed }

    public class ShowAdCallbacks
    {
        public Action<ShowResult> finishCallback;
    }

    public class PlacementContent
    {
        public string placementId { get; private set; }

        internal PlacementContent(string placementId)
        {
            this.placementId = placementId;
        }
    }

    public class ShowAdPlacementContent : PlacementContent
    {
        internal ShowAdPlacementContent(string placementId) : base(placementId)
        {
        }

        // No video plays: the ad ends at once with StandInAds.Result.
        public void Show(ShowAdCallbacks callbacks)
        {
            ShowResult result = StandInAds.Result;
            Debug.Log("Ads: " + placementId + " shown, " + result);
            if (callbacks != null && callbacks.finishCallback != null)
                callbacks.finishCallback(result);
        }
    }

    public static class Monetization
    {
        public static bool isSupported { get { return true; } }

        public static void Initialize(string gameId, bool testMode)
        {
            if (!StandInAds.initialized)
                Debug.Log("Ads: initialized");
            StandInAds.initialized = true;
        }

        public static bool IsReady(string placementId)
        {
            return StandInAds.initialized;
        }

        // As the service does, gives no content for a placement that is not ready.
        public static PlacementContent GetPlacementContent(string placementId)
        {
            return IsReady(placementId) ? new ShowAdPlacementContent(placementId) : null;
        }
    }

    // The ad service's side of the stand-in.
    public static class StandInAds
    {
        internal static bool initialized;

        // Test-only: how the next ads end (Finished unless a test sets another result).
        public static ShowResult Result = ShowResult.Finished;

        // Test-only: the service as a new process finds it: not initialized, ads end Finished.
        public static void ResetStandIn()
        {
            initialized = false;
            Result = ShowResult.Finished;
        }
    }
}
