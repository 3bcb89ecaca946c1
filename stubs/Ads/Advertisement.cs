// Plain stand-in for Unity Ads: an ad is always ready, and showing one reports its result through
// the callback on a later frame. The result is Finished unless GAME_AD_RESULT (Finished, Skipped,
// Failed, or NotReady for an ad that is never ready) or a test's own call chooses another.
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
        public Action<ShowResult> resultCallback { get; set; }
    }

    public static class Advertisement
    {
        private static string Setting
        {
            get { return Environment.GetEnvironmentVariable("GAME_AD_RESULT") ?? string.Empty; }
        }

        /// <summary>A test may choose the result of the next ads; null follows GAME_AD_RESULT.</summary>
        public static string testResult { get; set; }

        private static string Chosen
        {
            get { return testResult ?? Setting; }
        }

        public static bool IsReady()
        {
            return Chosen != "NotReady";
        }

        public static void Show(string placementId, ShowOptions options)
        {
            ShowResult result;
            if (!Enum.TryParse(Chosen, out result)) result = ShowResult.Finished;
            Debug.Log("Ad shown: " + placementId + " -> " + result);
            if (options != null && options.resultCallback != null)
            {
                Action<ShowResult> callback = options.resultCallback;
                MainThread.Post(() => callback(result));
            }
        }
    }
}
