// Stand-in for Unity Ads (UnityEngine.Advertisements): every placement is ready, and a video shown
// plays to its end; it prints what it was asked.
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
        public static bool IsReady(string placementId) { return true; }

        public static void Show(string placementId, ShowOptions options = null)
        {
            Debug.Log("Unity Ads: " + placementId + " shown and finished");
            options?.resultCallback?.Invoke(ShowResult.Finished);
        }
    }
}
