// Stand-in for Unity Ads (UnityEngine.Advertisements): always ready, and a shown video plays to
// its end; prints one "ad: …" line for what the phone would show.
using System;

namespace UnityEngine.Advertisements
{
    public enum ShowResult { Failed, Skipped, Finished }
    public class ShowOptions { public Action<ShowResult> resultCallback; }

    public static class Advertisement
    {
        public static bool isInitialized { get { return true; } }
        public static bool IsReady() { return true; }
        public static bool IsReady(string placementId) { return true; }
        public static void Show() { Console.WriteLine("ad: unity video shown"); }
        public static void Show(string placementId, ShowOptions options)
        {
            Console.WriteLine(placementId == "rewardedVideo" ? "ad: rewarded video finished" : "ad: unity video shown");
            options?.resultCallback?.Invoke(ShowResult.Finished);
        }
    }
}
