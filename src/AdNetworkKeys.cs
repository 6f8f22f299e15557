/*
 * Base of AdsManager and RemoteConfigManager: the ad networks' names, which begin their
 * remote-config keys (e.g. "UnityAds_Android_AppId", "UnityAds_Interstitial_Priority").
 */
using UnityEngine;

public class AdNetworkKeys : MonoBehaviour
{
    protected const string adColonyId = "AdColony";
    protected const string unityAdsId = "UnityAds";
    protected const string vungleId = "Vungle";
    protected const string applovinId = "Applovin";
}
