// A plain stand-in for the Unity Ads service (UnityEngine.Advertisements): no ad is fetched or shown.
// An ad is ready once initialized while the phone's network answers, and each ad shown reports
// Result (watched to the end unless set otherwise) on a later frame.
using System;

namespace UnityEngine.Advertisements
{
    public enum ShowResult { Skipped, Finished }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback;
    }

    public static class Advertisement
    {
        /// <summary>What the next ad shown reports.</summary>
        public static ShowResult Result = ShowResult.Finished;
        public static bool isInitialized { get; private set; }

        public static void Initialize(string gameId) { isInitialized = true; }
        public static bool IsReady() => isInitialized && Application.internetReachability != NetworkReachability.NotReachable;
        public static void Show(string zoneId) => Show(zoneId, null);

        public static void Show(string zoneId, ShowOptions options)
        {
            Debug.Log("Ad shown in zone " + zoneId);
            ShowResult result = Result;
            Host.Later(0f, () => options?.resultCallback?.Invoke(result), true);
        }

        internal static void Reset()
        {
            Result = ShowResult.Finished;
            isInitialized = false;
        }
    }
}
