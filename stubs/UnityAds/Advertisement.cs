// Stand-in for Unity Ads' UnityEngine.Advertisements (the SDK is not here): a placement becomes
// ready on the next frame after Load (listeners get OnUnityAdsReady); Show plays it at once as a
// completed view (OnUnityAdsDidStart, then OnUnityAdsDidFinish with ShowResult.Finished) and it must
// be loaded again. Showing a placement that is not ready does nothing.
using System.Collections.Generic;

namespace UnityEngine.Advertisements
{
    public enum ShowResult { Failed, Skipped, Finished }

    public interface IUnityAdsListener
    {
        void OnUnityAdsReady(string placementId);
        void OnUnityAdsDidError(string message);
        void OnUnityAdsDidStart(string placementId);
        void OnUnityAdsDidFinish(string placementId, ShowResult showResult);
    }

    public static class Advertisement
    {
        static readonly List<IUnityAdsListener> listeners = new List<IUnityAdsListener>();
        static readonly HashSet<string> ready = new HashSet<string>();

        public static void AddListener(IUnityAdsListener listener) { listeners.Add(listener); }

        public static void Initialize(string gameId, bool testMode) { }

        public static bool IsReady(string placementId) { return ready.Contains(placementId); }

        public static void Load(string placementId)
        {
            NextFrame.Run(() =>
            {
                if (!ready.Add(placementId)) return;
                foreach (var l in listeners.ToArray()) l.OnUnityAdsReady(placementId);
            });
        }

        public static void Show(string placementId)
        {
            if (!ready.Remove(placementId)) return;
            foreach (var l in listeners.ToArray()) l.OnUnityAdsDidStart(placementId);
            foreach (var l in listeners.ToArray()) l.OnUnityAdsDidFinish(placementId, ShowResult.Finished);
        }
    }
}
