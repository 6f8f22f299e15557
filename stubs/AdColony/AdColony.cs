// Stand-in for the AdColony Unity SDK (not here): Configure answers on the next frame with
// OnConfigurationCompleted (one zone per id); RequestInterstitialAd answers on the next frame with
// OnRequestInterstitial and a ready ad for that zone; ShowAd plays it at once as a completed view,
// raising OnRewardGranted(zoneId, true, zone name, 1).
using System;
using System.Collections.Generic;
using System.Linq;

namespace AdColony
{
    public class AppOptions { }

    public class Zone { }

    public class InterstitialAd
    {
        public string ZoneId { get; }
        internal InterstitialAd(string zoneId) { ZoneId = zoneId; }
    }

    public static class Ads
    {
        public static event Action<List<Zone>> OnConfigurationCompleted;
        public static event Action<InterstitialAd> OnRequestInterstitial;
        public static event Action<InterstitialAd> OnExpiring;
        public static event Action<string, bool, string, int> OnRewardGranted;

        public static void Configure(string appId, AppOptions appOptions, params string[] zoneIds)
        {
            var zones = zoneIds.Select(z => new Zone()).ToList();
            UnityEngine.NextFrame.Run(() => OnConfigurationCompleted?.Invoke(zones));
        }

        public static void RequestInterstitialAd(string zoneId)
        {
            UnityEngine.NextFrame.Run(() => OnRequestInterstitial?.Invoke(new InterstitialAd(zoneId)));
        }

        public static void ShowAd(InterstitialAd ad)
        {
            OnRewardGranted?.Invoke(ad.ZoneId, true, ad.ZoneId, 1);
        }
    }
}
