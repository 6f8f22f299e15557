// Stand-in for the Vungle Unity SDK (not here): init raises onInitializeEvent on the next frame;
// loadAd makes the placement available on the next frame (adPlayableEvent(id, true)); playAd plays it
// at once as a completed view (onAdStartedEvent, then onAdFinishedEvent with IsCompletedView true)
// and it must be loaded again. onPause/onResume do nothing here.
using System;
using System.Collections.Generic;

public class AdFinishedEventArgs
{
    public bool IsCompletedView { get; internal set; }
}

public static class Vungle
{
    static readonly HashSet<string> available = new HashSet<string>();

    public static event Action onInitializeEvent;
    public static event Action<string> onAdStartedEvent;
    public static event Action<string, bool> adPlayableEvent;
    public static event Action<string, AdFinishedEventArgs> onAdFinishedEvent;

    public static void init(string appId) { UnityEngine.NextFrame.Run(() => onInitializeEvent?.Invoke()); }

    public static void onPause() { }
    public static void onResume() { }

    public static bool isAdvertAvailable(string placementId) { return available.Contains(placementId); }

    public static void loadAd(string placementId)
    {
        UnityEngine.NextFrame.Run(() =>
        {
            if (available.Add(placementId)) adPlayableEvent?.Invoke(placementId, true);
        });
    }

    public static void playAd(string placementId)
    {
        if (!available.Remove(placementId)) return;
        onAdStartedEvent?.Invoke(placementId);
        onAdFinishedEvent?.Invoke(placementId, new AdFinishedEventArgs { IsCompletedView = true });
    }
}
