/*
 * Drives one location button: Init sets its picture and high score, then wires a click that either
 * opens the next scene for an unlocked location or offers a rewarded ad through the shared alert
 * view. Every button listens to every alert result and acts only on the tag built from its own
 * location number. A watched ad unlocks the location, refreshes this button and raises
 * OnRewardedVideoShown so the owning menu can refresh the rest. Init must run before clicks or
 * UpdateStatus, since both read environmentNumber.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Button))]
[RequireComponent(typeof(Image))]
public class EnvironmentButton : KTMonoBehaviour
{
    #region Variables
    [SerializeField]
    private Text highScoreText = null;

    [SerializeField]
    private Image unlockInfoImage = null;

    private int environmentNumber = 0;

    /// <summary>
    /// Raised only after a successful rewarded ad has unlocked this location.
    /// </summary>
    public System.Action OnRewardedVideoShown = null;

    #endregion

    #region Default Methods
    private void OnDestroy()
    {
        KTAlertView.sharedInstance.AlertViewReturned -= SharedInstance_AlertViewReturned;
        this.GetComponent<Button>().onClick.RemoveAllListeners();
        OnRewardedVideoShown = null;
    }
    #endregion

    #region Private Methods
    private void SharedInstance_AlertViewReturned(int alertTag, int clickedIndex)
    {
        // The tag is 121 plus the location number, so location 3 answers only to tag 124;
        // clickedIndex 0 is the first button, "Yes".
        if(alertTag == (121 + environmentNumber))
        {
            if(clickedIndex == 0)
            {
                ShowRewardedVideoAd();
            }
        }
    }

    private  void ShowRewardedVideoAd()
    {
        AdsManager.ShowRewardedVideo((bool success) =>
        {
            if (success)
            {
                KTUtils.UnlockEnvironment(environmentNumber, KTUtils.IsMissonsGame);
                UpdateStatus();
                OnRewardedVideoShown?.Invoke();
            }
        });
    }
    #endregion

    #region Public Methods
    public void Init(Sprite sprite, int environmentNumber)
    {
        GetComponent<Image>().sprite = sprite;
        // Location numbers of 0 or below leave the button disabled, and the click handler checks
        // the same bound.
        GetComponent<Button>().interactable = environmentNumber > 0;
        highScoreText.gameObject.SetActive(!KTUtils.IsMissonsGame);

        highScoreText.text = "High Score: " + KTUtils.GetEnvironmentHighestScore(environmentNumber);
        this.environmentNumber = environmentNumber;
        KTAlertView.sharedInstance.AlertViewReturned += SharedInstance_AlertViewReturned;

        UpdateStatus();
        GetComponent<Button>().onClick.AddListener(() =>
        {
            // Removed ads count as unlocking every location.
            if (KTUtils.IsEnvironmentUnlocked(environmentNumber, KTUtils.IsMissonsGame) || AdsManager.AreAdsRemoved())
            {
                if (environmentNumber > 0)
                {
                    SoundManager.PlayButtonSound();
                    KTUtils.EnvironmentNumber = environmentNumber;

                    // Missions mode goes straight to mission select in daytime; maps mode lets the
                    // player pick day or night first.
                    if(KTUtils.IsMissonsGame)
                    {
                        KTUtils.IsNightTime = false;
                        IXTADOR.SceneSwitching.SceneSwitcher.LoadScene("MissionSelectScene", false);
                    }
                    else
                    {
                        IXTADOR.SceneSwitching.SceneSwitcher.LoadScene("DayNightSelectionScene", false);
                    }
                }
            }
            else
            {
                if (AdsManager.IsRewardedVideoAvailable())
                {
                    int alertTag = 121 + environmentNumber;
                    KTAlertView.sharedInstance.ShowAlertViewCSAndroid("Do you want to watch an Ad to unlock this location ?", new string[] { "Yes", "No" }, alertTag);
                }
                else
                {
                    // Tag -1 never equals 121 plus a location number above zero, so dismissing
                    // this alert triggers nothing.
                    KTAlertView.sharedInstance.ShowAlertViewCSAndroid("Sorry, No Rewarded Ad available right now. Try again later.",new string[] { "Ok" },-1);
                }
            }
        });
    }

    public void UpdateStatus()
    {
        // When unlocked, the high score shows (outside missions mode) and the lock overlay hides;
        // when locked, it is the reverse.
        bool isUnlocked = (KTUtils.IsEnvironmentUnlocked(environmentNumber, KTUtils.IsMissonsGame) || AdsManager.AreAdsRemoved());
        unlockInfoImage.gameObject.SetActive(!isUnlocked);
        highScoreText.gameObject.SetActive(isUnlocked && !KTUtils.IsMissonsGame);
    }
    #endregion
}
