/*
 * Extras screen: builds promo buttons from the serialized PromoInfo list and offers privacy
 * policy, review and restore-purchases links. Restore shows the loading panel. The purchase
 * handler subscribed in Start hides that panel on any result and turns ads off when a RemoveAds
 * success arrives, which a restore can also deliver.
 */
using UnityEngine;

public class MoreFunMenu : KTMenu
{
    #region Variables
    [SerializeField]
    private PromoButton promoButtonPrefab = null;

    [SerializeField]
    private PromoInfo[] info = null;

    [SerializeField]
    private Transform buttonsParentTransform = null;
    #endregion

#region Default Methods
    private void Start()
    {
        bool isiOS = true;

        // The flag is cleared before the loop, so every link is the Android store base URL
        // followed by the package name, and iOSAppId goes unread.
        isiOS = false;

        for (int i = 0; i < info.Length; i++)
        {
            PromoInfo promoInfo = info[i];
            PromoButton promoButton = Instantiate(promoButtonPrefab, buttonsParentTransform);
            promoButton.transform.localScale = promoButtonPrefab.transform.localScale;

            string url = isiOS ? string.Format("https://itunes.apple.com/us/app/goat-commando-3d/id{0}?mt=8", promoInfo.iOSAppId) : KTUtils.GetAndroidBaseURL + promoInfo.googlePackageName;

            promoButton.Init(promoInfo.sprite, url);
        }

        IAPController.SharedController().OnPurchaseComplete += MoreFunMenu_OnPurchaseComplete;
    }

    private void OnDestroy()
    {
        IAPController.SharedController().OnPurchaseComplete -= MoreFunMenu_OnPurchaseComplete;
    }
    #endregion

    #region Private Methods
    private void MoreFunMenu_OnPurchaseComplete(bool success, string productId, string error)
    {
        if (productId.Equals("RemoveAds") && success)
        {
            AdsManager.RemovedAds();
        }
        KTLoadingPanel.Hide();
    }
    #endregion

    #region Public Methods
    public override void OnBackAction()
    {
        SoundManager.PlayButtonSound();
        IXTADOR.SceneSwitching.SceneSwitcher.LoadScene("MainMenuScene", false);
    }

    public void OnPrivacyPolicyPressed()
    {
        // The address comes from remote config, so it can change without an app update.
        Application.OpenURL(RemoteConfigManager.PrivacyPolicyURL);
    }

    public void OnRestorePressed()
    {
        SoundManager.PlayButtonSound();
        KTLoadingPanel.Show();
        // Each restore path in Purchaser ends in an OnPurchaseComplete report, which the handler
        // above uses to hide the panel.
        IAPController.SharedController().RestorePurchases();
    }

    public void OnWriteReviewPressed()
    {
        Application.OpenURL(KTUtils.GetRateURL);
    }
    #endregion
}

[System.Serializable]
public class PromoInfo
{
    public Sprite sprite = null;
    public string iOSAppId = "";
    public string googlePackageName = "";
}
