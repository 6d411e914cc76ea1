// Stand-in for Unity Ads (UnityEngine.Advertisements): a test network, ready once initialized; a shown video finishes at once.
using System;

namespace UnityEngine.Advertisements
{
    public enum ShowResult
    {
        Failed,
        Skipped,
        Finished
    }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback;
    }

    public static class Advertisement
    {
        // Set only by tests: loads fail (IsReady false, Show reports Failed) / a shown video is skipped.
        public static bool testFailLoads;
        public static bool testSkip;

        public static bool isInitialized { get; private set; }

        public static void Initialize(string gameId, bool testMode)
        {
            isInitialized = true;
        }

        public static bool IsReady(string placementId)
        {
            return isInitialized && !testFailLoads;
        }

        public static void Show(string placementId, ShowOptions options)
        {
            ShowResult result = !IsReady(placementId) ? ShowResult.Failed : testSkip ? ShowResult.Skipped : ShowResult.Finished;
            if (options != null && options.resultCallback != null)
                options.resultCallback(result);
        }
    }
}
