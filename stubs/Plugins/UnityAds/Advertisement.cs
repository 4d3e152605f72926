// Stands in for Unity Ads 2.x (UnityEngine.Advertisements). After Initialize every placement is
// ready; Show plays the video through and reports its result on the next frame: Finished, or the
// result a test sets in NextResult (back to Finished when the host starts a fresh player). Shows are
// recorded in AdCalls.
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
        public static ShowResult NextResult = ShowResult.Finished;

        static Advertisement()
        {
            EngineHost.ResetHooks += () =>
            {
                NextResult = ShowResult.Finished;
                isInitialized = false;
                debugMode = false;
            };
        }

        public static bool isInitialized { get; private set; }

        public static bool debugMode { get; set; }

        public static void Initialize(string gameId, bool testMode)
        {
            isInitialized = true;
        }

        public static bool IsReady(string placementId)
        {
            return isInitialized;
        }

        public static void Show(string placementId, ShowOptions showOptions)
        {
            AdCalls.Calls.Add("unity video shown");
            ShowResult result = isInitialized ? NextResult : ShowResult.Failed;
            if (showOptions != null && showOptions.resultCallback != null)
            {
                Action<ShowResult> callback = showOptions.resultCallback;
                PluginFrame.Next(() => callback(result));
            }
        }
    }
}
