/*
 * Wraps four ad SDKs (AdColony, Unity Ads, Vungle and AppLovin) behind one static,
 * priority-ordered interface for interstitials and rewarded videos. The static Initialize builds a
 * single persistent GameObject, stores the IDs and priorities, registers each SDK's callbacks and
 * starts loading ads. After that, SDK events keep each network's cache refilled through
 * CacheInterstitial and CacheRewardedVideo. ShowInterstitial and ShowRewardedVideo sort adsData by
 * priority and show the first network that reports an ad ready. A rewarded result reaches the
 * caller through the stored RewardedVideoCallback, and a PlayerPrefs key records that ads were
 * removed.
 */
using UnityEngine;
using UnityEngine.Advertisements;
using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Receives Unity Ads events through IUnityAdsListener once InitializeAdNetworks registers it with
/// Advertisement.AddListener.
/// </summary>
public class AdsManager : AdNetworkKeys, IUnityAdsListener
{
    /// <summary>
    /// One network's entry in adsData: its two priorities and the four delegates that check for and
    /// show its ads. A negative priority leaves the network out of that format's search entirely.
    /// </summary>
    private class AdsData
    {
        public string AdNetworkKey { get; private set; }
        public int InterstitialPriority { get; private set; }
        public int RewardedVideoPriority { get; private set; }
        public AdInteractionDelegate IsRewardedVideoAdAvailable { get; private set; }
        public AdInteractionDelegate IsInterstitialAdAvailable { get; private set; }
        public AdInteractionDelegate ShowInterstitialAd { get; private set; }
        public AdInteractionDelegate ShowRewardedVideoAd { get; private set; }

        /// <summary>
        /// Mind the argument order: rewarded availability, show interstitial, show rewarded, then
        /// interstitial availability, which differs from the property order above.
        /// </summary>
        public AdsData(string adNetworkKey, int interstitialPriority, int rewardedVideoPriority,
            AdInteractionDelegate IsRewardedVideoAvailableCallback, AdInteractionDelegate ShowInterstitialCallback, AdInteractionDelegate ShowRewardedVideoCallback, AdInteractionDelegate IsInterstitialAvailableCallback)
        {
            AdNetworkKey = adNetworkKey;
            InterstitialPriority = interstitialPriority;
            RewardedVideoPriority = rewardedVideoPriority;

            IsRewardedVideoAdAvailable = IsRewardedVideoAvailableCallback;
            ShowInterstitialAd = ShowInterstitialCallback;
            ShowRewardedVideoAd = ShowRewardedVideoCallback;
            IsInterstitialAdAvailable = IsInterstitialAvailableCallback;
        }
    }

    /// <summary>
    /// The one live manager. It is null until Initialize runs with canShowAds true, and while it is
    /// null the show and availability methods return false.
    /// </summary>
    private static AdsManager instance;
    /// <summary>
    /// Set by ShowRewardedVideo just before an ad is shown and invoked by the finishing network's
    /// event with whether the reward was earned. It is not cleared after use; it is only replaced
    /// by the next ShowRewardedVideo or cleared in OnDestroy.
    /// </summary>
    private Action<bool> RewardedVideoCallback;

    private string adColonyAppid;
    private string    adColonyInterstitialId;
    private string    adColonyRewardedVideoId;

    private string    unityAdsAppid;
    private string    unityAdsInterstitialId;
    private string    unityAdsRewardedVideoId;

    private string    vungleAppId;
    private string vungleInterstitialId;
    private string vungleRewardedVideoId;

    private string applovinSdkKey;

    private int unityAdsInterstitialPriority;
    private int unityAdsRewardedVideoPriority;
    private int vungleInterstitialPriority;
    private int vungleRewardedVideoPriority;
    private int applovinInterstitialPriority;
    private int applovinRewardedVideoPriority;
    private int adColonyInterstitialPriority;
    private int adColonyRewardedVideoPriority;

    private bool isUnityAdsTestMode;

    private List<AdsData> adsData = new List<AdsData>();
    /// <summary>
    /// Fetched AdColony ads, set by Ads_OnRequestInterstitial and cleared by Ads_OnExpiring. Null
    /// means none is held, which is what both the availability checks and the cache methods test.
    /// </summary>
    private AdColony.InterstitialAd    adColonyInterstitial;
    private AdColony.InterstitialAd    adColonyRewardedVideo;

    /// <summary>
    /// Copied from AreAdsRemoved in Initialize and RemovedAds; while true, ShowInterstitial and
    /// CheckToShowStartingAd show nothing.
    /// </summary>
    private bool areAdsRemoved;
    /// <summary>
    /// When true, the first interstitial that becomes ready is shown; CheckToShowStartingAd clears
    /// it only after a show succeeds.
    /// </summary>
    private bool showAdOnLaunch;
    /// <summary>
    /// Only the presence of this PlayerPrefs key matters; AreAdsRemoved ignores the stored value.
    /// </summary>
    private const string adsRemovedKey = "KT_Are_Ads_Removed";

    private void OnDestroy()
    {
        // The AdColony and Vungle events are static, so without these removals they would keep
        // referencing and calling this destroyed component.
        AdColony.Ads.OnRequestInterstitial        -= Ads_OnRequestInterstitial;
        AdColony.Ads.OnExpiring                   -= Ads_OnExpiring;
        AdColony.Ads.OnRewardGranted              -= Ads_OnRewardGranted;
        AdColony.Ads.OnConfigurationCompleted     -= Ads_OnConfigurationCompleted;

        Vungle.onInitializeEvent -= Vungle_onInitializeEvent;
        Vungle.onAdStartedEvent -= Vungle_onAdStartedEvent;
        Vungle.adPlayableEvent -= Vungle_adPlayableEvent;   // if you dont have cached ad this event will be listened after ad is cached and playble
        Vungle.onAdFinishedEvent -= Vungle_onAdFinishedEvent;

        RewardedVideoCallback = null;
    }

    void OnApplicationPause(bool pauseStatus)
    {
        // Unity calls this on pause and on resume. Vungle is told of both, and on resume both
        // caches are refilled for any network lacking a ready ad.
        if (pauseStatus)
            Vungle.onPause();
        else
        {
            Vungle.onResume();

            CacheInterstitial();
            CacheRewardedVideo();
        }
    }

    /// <summary>
    /// Fills adsData in the order AdColony, Unity Ads, Vungle, AppLovin, which also breaks priority
    /// ties, because OrderByDescending keeps equal items in list order. It then configures each SDK
    /// and hooks its events. The fields read here must already be set by Initialize.
    /// </summary>
    private void InitializeAdNetworks()
    {
        adsData.Add(new AdsData(adColonyId, adColonyInterstitialPriority, adColonyRewardedVideoPriority, IsAdColonyRewardedVideoAvailable, ShowAdColonyInterstitial, ShowAdColonyRewardedVideo, IsAdColonyInterstitialAvailable));
        adsData.Add(new AdsData(unityAdsId, unityAdsInterstitialPriority, unityAdsRewardedVideoPriority, IsUnityAdsRewardedVideoAvailable, ShowUnityAdsInterstitial, ShowUnityAdsRewardedVideo, IsUnityAdsInterstitialAvailable));
        adsData.Add(new AdsData(vungleId, vungleInterstitialPriority, vungleRewardedVideoPriority, IsVungleRewardedVideoAvailable, ShowVungleInterstitial, ShowVungleRewardedVideo, IsVungleInterstitialAvailable));
        adsData.Add(new AdsData(applovinId, applovinInterstitialPriority, applovinRewardedVideoPriority, IsApplovinRewardedVideoAvailable, ShowApplovinInterstitial, ShowApplovinRewardedVideo, IsApplovinInterstitialAvailable));

        // Must Configure adcolony before checking for ads and shit :D
        string[] zoneIds = { adColonyInterstitialId, adColonyRewardedVideoId };

        AdColony.Ads.Configure(adColonyAppid, null, zoneIds);
        // Once configuration completes, Ads_OnConfigurationCompleted calls both cache methods so
        // the two zones are requested.
        AdColony.Ads.OnConfigurationCompleted      += Ads_OnConfigurationCompleted;
        AdColony.Ads.OnRequestInterstitial         += Ads_OnRequestInterstitial;
        AdColony.Ads.OnExpiring                    += Ads_OnExpiring;
        AdColony.Ads.OnRewardGranted               += Ads_OnRewardGranted;


        // Applovin
        AppLovin.SetSdkKey(applovinSdkKey);
        AppLovin.InitializeSdk();

        // Passes this GameObject's name ("AdsManager") so the AppLovin plugin can deliver its
        // string events to onAppLovinEventReceived.
        AppLovin.SetUnityAdListener(gameObject.name);

        // Unity Ads
        Advertisement.AddListener(this);
        Advertisement.Initialize(unityAdsAppid, isUnityAdsTestMode);


        // Vungle
        Vungle.init(vungleAppId);

        Vungle.onInitializeEvent += Vungle_onInitializeEvent;
        Vungle.onAdStartedEvent += Vungle_onAdStartedEvent;
        Vungle.adPlayableEvent += Vungle_adPlayableEvent;       // if you dont have cached ad this event will be listened after ad is cached and playble
        Vungle.onAdFinishedEvent += Vungle_onAdFinishedEvent;

        print("AdsManager - UnityAds TestMode= " + isUnityAdsTestMode);
    }

    void Vungle_adPlayableEvent(string placementID, bool adPlayable)
    {
        // Any playable Vungle placement, interstitial or rewarded, retries the launch
        // interstitial; adPlayable itself is not checked.
        print("Vungle - Ad Playable " + adPlayable + " placementId= " + placementID);
        CheckToShowStartingAd();
    }

    void Vungle_onAdFinishedEvent(string placementId, AdFinishedEventArgs args)
    {
        print("Vungle - Ad Finished placementId= " + placementId);
        // Only the interstitial and rewarded placement IDs are handled. For the rewarded
        // placement, IsCompletedView decides the reward before the slot is reloaded.
        if (placementId == vungleInterstitialId)
            CacheInterstitial();
        else if (placementId == vungleRewardedVideoId)
        {
            RewardedVideoCallback?.Invoke(args.IsCompletedView);
            CacheRewardedVideo();
        }
    }

    void Vungle_onAdStartedEvent(string placementId)
    {
        print("Vungle - Ad Started placementId= " + placementId);
    }

    void Vungle_onInitializeEvent()
    {
        print("Vungle - Initialized");

        // Requests both formats once Vungle reports that it is initialized.
        CacheRewardedVideo();
        CacheInterstitial();
    }

    void Ads_OnConfigurationCompleted(List<AdColony.Zone> zonesList)
    {
        print("AdColony - Configuration Completed list count= " + zonesList.Count);

        CacheInterstitial();
        CacheRewardedVideo();
    }

    void Ads_OnExpiring(AdColony.InterstitialAd ad)
    {
        print("AdColony - Ad expiring " + ad.ZoneId);

        // The held ad is dropped before caching because CacheInterstitial and CacheRewardedVideo
        // request a new AdColony ad only while the field is null.
        if (ad.ZoneId == adColonyInterstitialId)
        {
            adColonyInterstitial = null;
            CacheInterstitial();
        }
        else if (ad.ZoneId == adColonyRewardedVideoId)
        {
            adColonyRewardedVideo = null;
            CacheRewardedVideo();
        }
    }

    void Ads_OnRequestInterstitial(AdColony.InterstitialAd ad)
    {
        print("AdColony - Ad fetched " + ad.ZoneId);

        // Stores a fetched ad by its zone, and only an interstitial arrival retries the launch ad.
        // Ads for any other zone are ignored.
        if (ad.ZoneId == adColonyInterstitialId)
        {
            adColonyInterstitial = ad;
            CheckToShowStartingAd();
        }
        else if (ad.ZoneId == adColonyRewardedVideoId)
            adColonyRewardedVideo = ad;
    }

    void Ads_OnRewardGranted(string zoneId, bool success, string zoneName, int amount)
    {
        print("AdColony - give award "+ zoneId + " success= " + success);

        // Forwards AdColony's success flag to the caller, then requests another rewarded ad;
        // zoneId is not checked.
        RewardedVideoCallback?.Invoke(success);
        CacheRewardedVideo();
    }

    // Unity Ad shit
    #region Unity Interface functions
    public void OnUnityAdsReady(string placementId)
    {
        // Fires for any placement, so a ready rewarded placement also triggers the launch-ad
        // check, which then searches by interstitial priority.
        print("Unity Ads - " + placementId + " is Ready");
        CheckToShowStartingAd();
    }

    public void OnUnityAdsDidError(string message)
    {
        print("Unity Ads - error message= " + message);
        CacheRewardedVideo();
    }

    public void OnUnityAdsDidStart(string placementId)
    {
        print("Unity Ads - did start " + placementId);
    }

    public void OnUnityAdsDidFinish(string placementId, ShowResult showResult)
    {
        print("Unity Ads - did finish " + placementId + " callback= " + RewardedVideoCallback);

        // Only the rewarded placement reports a result to RewardedVideoCallback; the interstitial
        // placement just reloads.
        if (placementId == unityAdsRewardedVideoId)
            HandleUnityShowResult(showResult);
        else if (placementId == unityAdsInterstitialId)
            CacheInterstitial();
    }
    #endregion

    private void HandleUnityShowResult(ShowResult result)
    {
        // Only Finished grants the reward, while Failed and Skipped both report false. In every
        // case the rewarded cache is refilled after the callback.
        switch (result)
        {
            case ShowResult.Failed:
                RewardedVideoCallback?.Invoke(false);
                break;

            case ShowResult.Finished:
                RewardedVideoCallback?.Invoke(true);
                break;

            case ShowResult.Skipped:
                RewardedVideoCallback?.Invoke(false);
                break;
        }

        CacheRewardedVideo();
    }


    // Applovin ad shit
    void onAppLovinEventReceived(string ev)
    {
        // Events are matched by substring in this order and the first matching branch wins.
        // LOADINTERFAILED needs an exact match, and unmatched events are ignored. On the rewarded
        // path the callback is invoked only with true, on REWARDAPPROVEDINFO.
        if (ev.Contains("DISPLAYEDINTER"))
        {
            print("Applovin - Ad Shown");
        }
        else if (ev.Contains("HIDDENINTER"))
        {
            print("Applovin - Ad Hidden");

            CacheInterstitial();
        }
        else if (ev.Contains("LOADEDINTER"))
        {
            print("Applovin - Ad Loaded");

            CheckToShowStartingAd();
        }
        else if (ev.Equals("LOADINTERFAILED"))
        {
            print("Applovin - Ad Failed to Load");

            CacheInterstitial();
        }
        else if (ev.Contains("REWARDAPPROVEDINFO"))
        {
            print("Applovin - Rewarded Video success");

            RewardedVideoCallback?.Invoke(true);
        }
        else if (ev.Contains("LOADEDREWARDED"))
        {
            print("Applovin - Rewarded Video Loaded");
        }
        else if (ev.Contains("LOADREWARDEDFAILED"))
        {
            print("Applovin - Rewarded Video Failed to Load");

            CacheRewardedVideo();
        }
        else if (ev.Contains("HIDDENREWARDED"))
        {
            print("Applovin - Rewarded Video Hidden");

            CacheRewardedVideo();
        }
    }

    private void CheckToShowStartingAd()
    {
        // Called each time some network reports an ad ready. Because showAdOnLaunch stays true
        // until ShowInterstitial actually shows one, later ready events try again.
        if (!areAdsRemoved && showAdOnLaunch)
        {
            print("Show Starting Ad");

            if(ShowInterstitial())
                showAdOnLaunch = false;
        }
    }

    private void CacheInterstitial()
    {
        // Adcolony
        if (adColonyInterstitial == null)
            AdColony.Ads.RequestInterstitialAd(adColonyInterstitialId);

        // Applovin
        if (!AppLovin.HasPreloadedInterstitial())
            AppLovin.PreloadInterstitial();

        // Unity
        if (!Advertisement.IsReady(unityAdsInterstitialId))
            Advertisement.Load(unityAdsInterstitialId);

        // Vungle
        if (!Vungle.isAdvertAvailable(vungleInterstitialId))
            Vungle.loadAd(vungleInterstitialId);
    }

    private void CacheRewardedVideo()
    {
        // AdColony serves rewarded videos through the same interstitial request, using the
        // rewarded zone. The fetched ad lands in adColonyRewardedVideo through
        // Ads_OnRequestInterstitial.
        if (adColonyRewardedVideo == null)
            AdColony.Ads.RequestInterstitialAd(adColonyRewardedVideoId);

        // Applovin
        if (!AppLovin.IsIncentInterstitialReady())
            AppLovin.LoadRewardedInterstitial();

        // Unity
        if (!Advertisement.IsReady(unityAdsRewardedVideoId))
            Advertisement.Load(unityAdsRewardedVideoId);

        // Vungle
        if (!Vungle.isAdvertAvailable(vungleRewardedVideoId))
            Vungle.loadAd(vungleRewardedVideoId);
    }

    #region Different Ad Network Interface Methods
    /// <summary>
    /// Each network has an Is*Available check and a Show* method, both wired into adsData. A Show*
    /// call returns true once it has asked the SDK to play. When nothing is ready, it refills every
    /// network for that format and returns false.
    /// </summary>
    private bool IsAdColonyInterstitialAvailable()
    {
        return adColonyInterstitial != null;
    }

    private bool ShowAdColonyInterstitial()
    {
        if (IsAdColonyInterstitialAvailable())
        {
            AdColony.Ads.ShowAd(adColonyInterstitial);

            return true;
        }
        else
        {
            CacheInterstitial();
        }

        return false;
    }

    private bool IsAdColonyRewardedVideoAvailable()
    {
        return adColonyRewardedVideo != null;
    }

    private bool ShowAdColonyRewardedVideo()
    {
        if (IsAdColonyRewardedVideoAvailable())
        {
            AdColony.Ads.ShowAd(adColonyRewardedVideo);

            return true;
        }
        else
        {
            CacheRewardedVideo();
        }

        return false;
    }

    private bool IsUnityAdsInterstitialAvailable()
    {
        return Advertisement.IsReady(unityAdsInterstitialId);
    }

    private bool ShowUnityAdsInterstitial()
    {
        if (IsUnityAdsInterstitialAvailable())
        {
            Advertisement.Show(unityAdsInterstitialId);

            return true;
        }
        else
        {
            CacheInterstitial();
        }

        return false;
    }

    private bool IsUnityAdsRewardedVideoAvailable()
    {
        return Advertisement.IsReady(unityAdsRewardedVideoId);
    }

    private bool ShowUnityAdsRewardedVideo()
    {
        if (IsUnityAdsRewardedVideoAvailable())
        {
            Advertisement.Show(unityAdsRewardedVideoId);

            return true;
        }
        else
        {
            CacheRewardedVideo();
        }

        return false;
    }

    private bool IsApplovinInterstitialAvailable()
    {
        return AppLovin.HasPreloadedInterstitial();
    }

    private bool ShowApplovinInterstitial()
    {
        if (IsApplovinInterstitialAvailable())
        {
            AppLovin.ShowInterstitial();

            return true;
        }
        else
        {
            CacheInterstitial();
        }

        return false;
    }

    private bool IsApplovinRewardedVideoAvailable()
    {
        return AppLovin.IsIncentInterstitialReady();
    }

    private bool ShowApplovinRewardedVideo()
    {
        if (IsApplovinRewardedVideoAvailable())
        {
            AppLovin.ShowRewardedInterstitial();

            return true;
        }
        else
        {
            CacheRewardedVideo();
        }

        return false;
    }

    private bool IsVungleInterstitialAvailable()
    {
        return Vungle.isAdvertAvailable(vungleInterstitialId);
    }

    private bool ShowVungleInterstitial()
    {
        if (IsVungleInterstitialAvailable())
        {
            Vungle.playAd(vungleInterstitialId);

            return true;
        }
        else
        {
            CacheInterstitial();
        }

        return false;
    }

    private bool IsVungleRewardedVideoAvailable()
    {
        return Vungle.isAdvertAvailable(vungleRewardedVideoId);
    }

    private bool ShowVungleRewardedVideo()
    {
        if (IsVungleRewardedVideoAvailable())
        {
            Vungle.playAd(vungleRewardedVideoId);

            return true;
        }
        else
        {
            CacheRewardedVideo();
        }

        return false;
    }
    #endregion

    public static void Initialize(bool canShowAds, string adColonyAppId, string adColonyInterstitialId, string adColonyRewardedVideoId, string unityAdsAppId, string unityAdsInterstitialId, string unityAdsRewardedVideoId, string vungleAppId, string vungleInterstitialId, string vungleRewardedVideoId, string applovinSDKKey, int unityAdsInterstitialPriority, int vungleInterstitialPriority,int applovinInterstitialPriority, int adColonyInterstitialPriority, int unityAdsRewardedVideoPriority, int vungleRewardedVideoPriority, int applovinRewardedVideoPriority, int adColonyRewardedVideoPriority, bool isUnityAdsTestMode, bool showAdOnLaunch)
    {
        // Does nothing when canShowAds is false or a manager already exists, so only the first
        // successful call's arguments count. If ads were removed, it still creates the GameObject
        // and sets instance, but returns before storing IDs or starting any SDK. That leaves
        // adsData empty, so every show and availability call returns false.
        if (!canShowAds)
            return;

        if (instance == null)
        {
            GameObject go = new GameObject("AdsManager");
            instance = go.AddComponent<AdsManager>();

            instance.areAdsRemoved = AreAdsRemoved();
            if (instance.areAdsRemoved)
                return;

            instance.adColonyAppid = adColonyAppId;

            instance.adColonyInterstitialId = adColonyInterstitialId;
            instance.adColonyRewardedVideoId    = adColonyRewardedVideoId;

            instance.unityAdsAppid      = unityAdsAppId;
            instance.unityAdsInterstitialId  = unityAdsInterstitialId;
            instance.unityAdsRewardedVideoId  = unityAdsRewardedVideoId;

            instance.vungleAppId        = vungleAppId;
            instance.vungleInterstitialId    = vungleInterstitialId;
            instance.vungleRewardedVideoId    = vungleRewardedVideoId;

            instance.applovinSdkKey = applovinSDKKey;

            instance.unityAdsInterstitialPriority = unityAdsInterstitialPriority;
            instance.unityAdsRewardedVideoPriority = unityAdsRewardedVideoPriority;
            instance.vungleInterstitialPriority = vungleInterstitialPriority;
            instance.vungleRewardedVideoPriority = vungleRewardedVideoPriority;
            instance.applovinInterstitialPriority = applovinInterstitialPriority;
            instance.applovinRewardedVideoPriority = applovinRewardedVideoPriority;
            instance.adColonyInterstitialPriority = adColonyInterstitialPriority;
            instance.adColonyRewardedVideoPriority = adColonyRewardedVideoPriority;
            instance.isUnityAdsTestMode = isUnityAdsTestMode;
            instance.showAdOnLaunch = showAdOnLaunch;

            // Keeps the manager and its SDK callbacks alive across scene loads. All the fields
            // above must be set before InitializeAdNetworks reads them.
            DontDestroyOnLoad(go);

            instance.InitializeAdNetworks();

            // Starts loading both formats at once; the SDK ready callbacks repeat these requests
            // later.
            instance.CacheInterstitial();
            instance.CacheRewardedVideo();
        }
    }

    public static bool ShowInterstitial()
    {
        if (instance == null || (instance != null && instance.areAdsRemoved))
            return false;

        // Sorts by interstitial priority, highest first, and drops negatives. For example,
        // AdColony 2, Unity Ads 3, Vungle 2 and AppLovin -1 give Unity Ads, AdColony, Vungle: the
        // tie keeps adsData order and AppLovin is never tried.
        var orderedData = instance.adsData.OrderByDescending(d => d.InterstitialPriority).Where(d => d.InterstitialPriority >= 0).ToList();

        bool adShown = false;

        for (int i = 0; i < orderedData.Count; i++)
        {
            if (orderedData[i].IsInterstitialAdAvailable())
            {
                adShown = true;
                // Returns true for the first network whose check passes; the show delegate's own
                // return value is not used.
                orderedData[i].ShowInterstitialAd();
                break;
            }
        }

        return adShown;
    }

    public static bool ShowRewardedVideo(Action<bool> Callback)
    {
        if (instance == null)
            return false;

        // Callback is stored only when some network has a rewarded ad. A false return therefore
        // leaves the previous callback in place, and the new one is never called.
        if (IsRewardedVideoAvailable())
        {
            instance.RewardedVideoCallback = Callback;

            // Uses the same ordering and negative-priority filter as ShowInterstitial, but by
            // RewardedVideoPriority.
            var orderedData = instance.adsData.OrderByDescending(d => d.RewardedVideoPriority).Where(d => d.RewardedVideoPriority >= 0).ToList();

            bool adShown = false;

            for (int i = 0; i < orderedData.Count; i++)
            {
                if (orderedData[i].IsRewardedVideoAdAvailable())
                {
                    adShown = true;
                    orderedData[i].ShowRewardedVideoAd();
                    break;
                }
            }

            return adShown;
        }

        return false;
    }

    public static bool IsRewardedVideoAvailable()
    {
        if (instance == null)
            return false;

        // A network with a negative rewarded priority never counts as available, even if its SDK
        // holds an ad.
        var orderedData = instance.adsData.OrderByDescending(d => d.RewardedVideoPriority).Where(d => d.RewardedVideoPriority >= 0).ToList();

        bool available = false;

        for (int i = 0; i < orderedData.Count; i++)
        {
            if (orderedData[i].IsRewardedVideoAdAvailable())
            {
                available = true;
                break;
            }
        }

        return available;
    }

    public static void RemovedAds()
    {
        // Persists the removal and flushes PlayerPrefs, then updates a live manager so that
        // ShowInterstitial stops showing ads at once.
        PlayerPrefs.SetInt(adsRemovedKey, 1212);
        PlayerPrefs.Save();
        if (instance != null)
            instance.areAdsRemoved = AreAdsRemoved();
    }

    public static bool AreAdsRemoved()
    {
        return PlayerPrefs.HasKey(adsRemovedKey);
    }

    /// <summary>
    /// Signature shared by the per-network check and show methods stored in AdsData.
    /// </summary>
    private delegate bool AdInteractionDelegate();
}
