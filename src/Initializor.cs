/*
 * Runs one-time startup by asking RemoteConfigManager to initialize and passing it a callback that
 * feeds the configured ad-network IDs, priorities and test-mode flag into AdsManager.Initialize.
 * The in-app purchase controller is started right after RemoteConfigManager.Initialize returns and
 * does not wait for that callback.
 */
using UnityEngine;

public static class Initializor
{
    private static bool isInitialized;

    public static void Initialize()
    {
        if (!isInitialized)
        {
            // The flag is set before any work starts, so repeated calls return at once; it is
            // never reset.
            isInitialized = true;

            RemoteConfigManager.Initialize(() => {

                // The arguments follow AdsManager.Initialize's parameter order: interstitial
                // priorities for Unity Ads, Vungle, AppLovin and AdColony, then rewarded
                // priorities in the same order. ApplovinAppId serves as the SDK key. The final
                // false turns off the launch interstitial, so CheckToShowStartingAd never shows
                // one.
                AdsManager.Initialize(true,
                                      RemoteConfigManager.AdColonyAppId,
                                      RemoteConfigManager.AdColonyInterstitialId,
                                      RemoteConfigManager.AdColonyRewardedVideoId,
                                      RemoteConfigManager.UnityAdsAppId,
                                      RemoteConfigManager.UnityAdsInterstitialId,
                                      RemoteConfigManager.UnityAdsRewardedVideoId,
                                      RemoteConfigManager.VungleAppId,
                                      RemoteConfigManager.VungleInterstitialId,
                                      RemoteConfigManager.VungleRewardedVideoId,
                                      RemoteConfigManager.ApplovinAppId,
                                      RemoteConfigManager.UnityAdsInterstitialPriority,
                                      RemoteConfigManager.VungleInterstitialPriority,
                                      RemoteConfigManager.ApplovinInterstitialPriority,
                                      RemoteConfigManager.AdColonyInterstitialPriority,
                                      RemoteConfigManager.UnityAdsRewardedVideoPriority,
                                      RemoteConfigManager.VungleRewardedVideoPriority,
                                      RemoteConfigManager.ApplovinRewardedVideoPriority,
                                      RemoteConfigManager.AdColonyRewardedVideoPriority,
                                      RemoteConfigManager.IsUnityAdsTestMode,
                                      false);
            });

            // in app initialization
            IAPController.SharedController().Init();
        }
    }
}
