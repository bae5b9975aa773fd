// Stand-in for the Unity Ads service (UnityEngine.Advertisements): no ad network here. An ad is ready
// and is watched to the end, shown as one printed line; the environment variable ADS set to none,
// skipped or failed makes it not ready, or end that way.
using System;

namespace UnityEngine.Advertisements
{
    public enum ShowResult { Failed, Skipped, Finished }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback;
    }

    public static class Advertisement
    {
        static string Mode => Environment.GetEnvironmentVariable("ADS");

        public static bool IsReady(string placementId = null) => Mode != "none";

        public static void Show(string placementId = null, ShowOptions showOptions = null)
        {
            ShowResult result = Mode == "skipped" ? ShowResult.Skipped : Mode == "failed" ? ShowResult.Failed : ShowResult.Finished;
            Console.WriteLine($"ad: {placementId ?? "interstitial"} {result}");
            showOptions?.resultCallback?.Invoke(result);
        }
    }
}
