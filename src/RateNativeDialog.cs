/*
 * Counts app launches in PlayerPrefs and shows a native rate prompt on listed launches or every
 * Nth launch, until the user accepts it. The check runs at most once per session and only when the
 * network is reachable; offline launches are not counted. Accepting the prompt stores the rated
 * flag and opens the rating link. The prompt is recognised by its tag among the shared alert
 * view's alerts.
 */
using System.Linq;
using UnityEngine;

public class RateNativeDialog : MonoBehaviour
{
    [SerializeField] private int[] appLaunchesToShowReview;
    [SerializeField] private int reviewEveryAppLaunch;
    [SerializeField] private string rateTitle;
    [SerializeField] [Multiline] private string rateMessage;
    [SerializeField] private string rateButtonTitle;
    [SerializeField] private string rateRejectButtonTitle;
     
    //LOCAL PLAYER PREFS
    const string appLaunchKey = "KT_App_Launch_Count";
    const string hasRateKey = "KT_Has_Rated_App";

    const int reviewTag = 888;

    /// <summary>
    /// Static, so it survives scene loads.
    /// </summary>
    static bool hasCheckedForPrompt;

    //lifecycle methods
    void Start()
    {
        if (!hasCheckedForPrompt)
        {
            // Subscribed before the reachability test, so an offline start still listens and a
            // later start retries the check.
            KTAlertView.sharedInstance.AlertViewReturned += AlertViewClicked;
            if (Application.internetReachability != NetworkReachability.NotReachable)
            {
                UpdateAppLaunchCount();
                CheckForPrompt();
                hasCheckedForPrompt = true;
            }
        }
    }

    void OnDestroy()
    {
        KTAlertView.sharedInstance.AlertViewReturned -= AlertViewClicked;
    }

    //Alert view delegate fired when alert view is dismissed
    void AlertViewClicked(int alertTag, int clickedIndex)
    {
        if (alertTag == reviewTag)
        {
            switch (clickedIndex)
            {
                case -1: //Accept
                    PersistAppRated();
                    Application.OpenURL(KTUtils.GetRateURL);
                    break;
                default:
                    break;
            }
        }
    }

    //PLAYER PREF HELPER METHODS
    void UpdateAppLaunchCount()
    {
        PlayerPrefs.SetInt(appLaunchKey, GetAppLaunchCount() + 1);
        PlayerPrefs.Save();
    }

    int GetAppLaunchCount()
    {
        return PlayerPrefs.GetInt(appLaunchKey, 0);
    }

    bool HasRatedApp()
    {
        // Only the key's presence matters, not its stored value.
        return PlayerPrefs.HasKey(hasRateKey);
    }

    void PersistAppRated()
    {
        PlayerPrefs.SetInt(hasRateKey, 1);
        PlayerPrefs.Save();
    }

    //LOGIC
    void CheckForPrompt()
    {
        if (!HasRatedApp())
        {
            int appLaunchCount = GetAppLaunchCount();

            if (appLaunchesToShowReview.Contains(appLaunchCount))
            {
                ShowReviewPrompt();
            }
            else
            {
                // For example, with a list of {3, 7} and every 10, the prompt shows on launches 3,
                // 7, 10, 20, 30 and so on.
                if (appLaunchCount % reviewEveryAppLaunch == 0)
                {
                    ShowReviewPrompt();
                }
            }
        }
    }

    //DIALOG
    void ShowReviewPrompt()
    {
        KTAlertView.sharedInstance.ShowAlertViewCSAndroid(rateTitle, rateMessage, rateRejectButtonTitle, rateButtonTitle, reviewTag);
    }
}
