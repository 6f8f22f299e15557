using System;
using Unity.RemoteConfig;
using UnityEngine;


public partial class RemoteConfigManager : AdNetworkKeys
{
	public static string AdColonyAppId		{	get;	private set;	}
	public static string AdColonyInterstitialId		{	get;	private set;	}
	public static string AdColonyRewardedVideoId		{	get;	private set;	}

	public static string UnityAdsAppId		{	get;	private set;	}
	public static string UnityAdsInterstitialId		{	get;	private set;	}
	public static string UnityAdsRewardedVideoId		{	get;	private set;	}

	public static string VungleAppId		{	get;	private set;	}
	public static string VungleInterstitialId		{	get;	private set;	}
	public static string VungleRewardedVideoId		{	get;	private set;	}

	public static string ApplovinAppId		{	get;	private set;	}

	public static string PrivacyPolicyURL		{	get;	private set;	}

	public static int UnityAdsInterstitialPriority		{	get;	private set;	} = 1000;
	public static int VungleInterstitialPriority		{	get;	private set;	} = 750;
	public static int ApplovinInterstitialPriority		{	get;	private set;	} = 500;
	public static int AdColonyInterstitialPriority		{	get;	private set;	} = 250;

	public static int UnityAdsRewardedVideoPriority		{	get;	private set;	} = 1000;
	public static int VungleRewardedVideoPriority		{	get;	private set;	} = 750;
	public static int ApplovinRewardedVideoPriority		{	get;	private set;	} = 500;
	public static int AdColonyRewardedVideoPriority		{	get;	private set;	} = 250;

	public static bool IsUnityAdsTestMode					{	get;	private set;	} = false;

	// Default values used when a key is missing from the remote settings
	private const string defaultAdColonyAppId			= "YOUR_ADCOLONY_APP_ID";
	private const string defaultAdColonyInterstitialId	= "YOUR_ADCOLONY_INTERSTITIAL_ID";
	private const string defaultAdColonyRewardedVideoId	= "YOUR_ADCOLONY_REWARDED_VIDEO_ID";

	private const string defaultUnityAdsAppId			= "YOUR_UNITY_ADS_APP_ID";
	private const string defaultUnityAdsInterstitialId	= "YOUR_UNITY_ADS_INTERSTITIAL_ID";
	private const string defaultUnityAdsRewardedVideoId	= "YOUR_UNITY_ADS_REWARDED_VIDEO_ID";

	private const string defaultVungleAppId				= "YOUR_VUNGLE_APP_ID";
	private const string defaultVungleInterstitialId	= "YOUR_VUNGLE_INTERSTITIAL_ID";
	private const string defaultVungleRewardedVideoId	= "YOUR_VUNGLE_REWARDED_VIDEO_ID";

	private const string defaultApplovinSDKKey			= "YOUR_APPLOVIN_SDK_KEY";

	private static bool isInitialized = false;

	private bool hasCalledCallback;
	private static Action CompletionCallback;

	private void Awake()
	{
		ConfigManager.FetchConfigs<UserAttributes, AppAttributes>(new UserAttributes(), new AppAttributes());
		ConfigManager.FetchCompleted += ConfigManager_FetchCompleted;
	}

	private void OnDestroy()
	{
		ConfigManager.FetchCompleted -= ConfigManager_FetchCompleted;
		CompletionCallback = null;
    }

	private void ConfigManager_FetchCompleted(ConfigResponse configResponse)
	{
		// A later fetch with no keys keeps the values already filled; the first one fills the
		// defaults, so the caller waiting on init resumes even offline.
		if (ConfigManager.appConfig.GetKeys().Length == 0 && hasCalledCallback)
        {
			return;
		}
		hasCalledCallback = true;

		switch (configResponse.requestOrigin)
		{
			case ConfigOrigin.Default:
				{
					Debug.Log("RemoteConfig - No settings loaded this session; using default values.");
					break;
				}
			case ConfigOrigin.Cached:
				{
					Debug.Log("RemoteConfig - No settings loaded this session; using cached values from a previous session.");
					break;
				}
			case ConfigOrigin.Remote:
				{
					Debug.Log("RemoteConfig - New settings loaded this session; update values accordingly.");
					break;
				}
		}

		PopulateValues();

		if (CompletionCallback != null)
		{
			CompletionCallback();
			CompletionCallback = null;
		}
	}

	private void PopulateValues()
	{
		AdColonyAppId = GetAppId(adColonyId, defaultAdColonyAppId);
		AdColonyInterstitialId = GetInterstitialId(adColonyId, defaultAdColonyInterstitialId);
		AdColonyRewardedVideoId = GetRewardedVideoId(adColonyId, defaultAdColonyRewardedVideoId);

		UnityAdsAppId = GetAppId(unityAdsId, defaultUnityAdsAppId);
		UnityAdsInterstitialId = GetInterstitialId(unityAdsId, defaultUnityAdsInterstitialId);
		UnityAdsRewardedVideoId = GetRewardedVideoId(unityAdsId, defaultUnityAdsRewardedVideoId);

		VungleAppId = GetAppId(vungleId, defaultVungleAppId);
		VungleInterstitialId = GetInterstitialId(vungleId, defaultVungleInterstitialId);
		VungleRewardedVideoId = GetRewardedVideoId(vungleId, defaultVungleRewardedVideoId);

		ApplovinAppId = GetAppId(applovinId, defaultApplovinSDKKey);

		UnityAdsInterstitialPriority = GetInterstitialPriority(unityAdsId, 1000);
		VungleInterstitialPriority = GetInterstitialPriority(vungleId, 750);
		ApplovinInterstitialPriority = GetInterstitialPriority(applovinId, 500);
		AdColonyInterstitialPriority = GetInterstitialPriority(adColonyId, 250);

		UnityAdsRewardedVideoPriority = GetRewardedVideoPriority(unityAdsId, 1000);
		VungleRewardedVideoPriority = GetRewardedVideoPriority(vungleId, 750);
		ApplovinRewardedVideoPriority = GetRewardedVideoPriority(applovinId, 500);
		AdColonyRewardedVideoPriority = GetRewardedVideoPriority(adColonyId, 250);

		IsUnityAdsTestMode = ConfigManager.appConfig.GetBool("UnityAds_TestMode", false);

		PrivacyPolicyURL = ConfigManager.appConfig.GetString("Privacy_Policy_URL", "https://privacy-policy.example/home");
	}

	private string GetPlatformKey()
	{
#if UNITY_IOS
		return "iOS";
#else
		return "Android";
#endif
	}

	private string GetAppId(string adNetworkName, string defaultValue)
	{
		return GetStringKey(adNetworkName, "AppId", defaultValue);
	}

	private string GetInterstitialId(string adNetworkName, string defaultValue)
    {
		return GetStringKey(adNetworkName, "Interstitial_Id", defaultValue);
	}

	private string GetRewardedVideoId(string adNetworkName, string defaultValue)
	{
		return GetStringKey(adNetworkName, "RewardedVideo_Id", defaultValue);
	}

	private string GetStringKey(string firstKey, string lastKey, string defaultValue)
    {
		return ConfigManager.appConfig.GetString(string.Format("{0}_{1}_{2}", firstKey, GetPlatformKey(), lastKey), defaultValue);
	}

	private int GetInterstitialPriority(string adNetworkName, int defaultValue)
	{
		var pf = "";
#if UNITY_IOS
		pf = "_iOS";
#endif
		return ConfigManager.appConfig.GetInt(string.Format("{0}_{1}_{2}{3}", adNetworkName, "Interstitial", "Priority", pf), defaultValue);
	}

	private int GetRewardedVideoPriority(string adNetworkName, int defaultValue)
	{
		var pf = "";
#if UNITY_IOS
		pf = "_iOS";
#endif
		return ConfigManager.appConfig.GetInt(string.Format("{0}_{1}_{2}{3}", adNetworkName, "RewardedVideo", "Priority", pf), defaultValue);
	}

	public static void Initialize(Action CompletionCallback)
	{
		if (!isInitialized)
		{
			isInitialized = true;

			RemoteConfigManager.CompletionCallback = CompletionCallback;

			var instance = new GameObject("RemoteConfigManager");
			instance.AddComponent<RemoteConfigManager>();
            DontDestroyOnLoad(instance);
		}
    }
}
