// Stand-in for Unity Ads (UnityEngine.Advertisements), written for this project's build: no network;
// a placement with a name is ready, and a shown video is Finished unless a test sets the next result.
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
        // Stand-in API: the result of the next shown video (then Finished again), and the count of shown ads.
        public static ShowResult NextResult = ShowResult.Finished;
        public static int ShownCount;

        public static bool IsReady(string placementId) { return !string.IsNullOrEmpty(placementId); }

        public static void Show() { ShownCount++; }

        public static void Show(string placementId, ShowOptions showOptions)
        {
            ShownCount++;
            ShowResult result = NextResult;
            NextResult = ShowResult.Finished;
            showOptions?.resultCallback?.Invoke(result);
        }
    }
}
