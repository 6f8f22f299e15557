/*
 * Starts the Heyzap SDK and preloads the default video ad. When UpdateAds is called each frame, it
 * checks about every AdTimePeriod seconds until a video is available, then shows it, requests the
 * next one and sets AdShown, after which it does nothing more.
 */
using UnityEngine;

public class Ads : MonoBehaviour
{
	public static bool AdShown;
    public static float AdTimePeriod=0.5f;
    public static float AdTime;

    public static void InstantiateAds()
    {               
        HeyzapAds.start("YOUR_HEYZAP_PUBLISHER_ID", HeyzapAds.FLAG_NO_OPTIONS);
        HZVideoAd.fetch("default");
    }

    public static void UpdateAds()
    {
        if (AdShown==false)
        {
            AdTime += Time.deltaTime;
            if (AdTime == 0 || AdTime >= AdTimePeriod)
            {
                AdTime = 0;
                if (HZVideoAd.isAvailable("default"))
                {
                    HZVideoAd.show("default");
                    HZVideoAd.fetch("default");
                    AdShown = true;
                }
            }
        }        
    }    
}
