// Stand-in for the AppLovin Unity plugin (not here): its events reach the listener GameObject named
// in SetUnityAdListener as SendMessage("onAppLovinEventReceived", event). PreloadInterstitial makes an
// interstitial ready on the next frame ("LOADEDINTER"); LoadRewardedInterstitial makes a rewarded
// video ready on the next frame ("LOADEDREWARDED"). ShowInterstitial plays at once ("DISPLAYEDINTER",
// "HIDDENINTER"); ShowRewardedInterstitial plays at once as a completed view ("REWARDAPPROVEDINFO",
// "HIDDENREWARDED"); either must be loaded again.
using UnityEngine;

public static class AppLovin
{
    static string listenerName;
    static bool interstitialReady, rewardedReady;

    public static void SetSdkKey(string sdkKey) { }
    public static void InitializeSdk() { }
    public static void SetUnityAdListener(string gameObjectName) { listenerName = gameObjectName; }

    public static bool HasPreloadedInterstitial() { return interstitialReady; }
    public static bool IsIncentInterstitialReady() { return rewardedReady; }

    public static void PreloadInterstitial()
    {
        NextFrame.Run(() => { if (!interstitialReady) { interstitialReady = true; Send("LOADEDINTER"); } });
    }

    public static void LoadRewardedInterstitial()
    {
        NextFrame.Run(() => { if (!rewardedReady) { rewardedReady = true; Send("LOADEDREWARDED"); } });
    }

    public static void ShowInterstitial()
    {
        if (!interstitialReady) return;
        interstitialReady = false;
        Send("DISPLAYEDINTER");
        Send("HIDDENINTER");
    }

    public static void ShowRewardedInterstitial()
    {
        if (!rewardedReady) return;
        rewardedReady = false;
        Send("REWARDAPPROVEDINFO");
        Send("HIDDENREWARDED");
    }

    static void Send(string ev)
    {
        GameObject listener = listenerName == null ? null : GameObject.Find(listenerName);
        if (listener != null) listener.SendMessage("onAppLovinEventReceived", ev);
    }
}
