/*
 * Main menu screen: starts the app's services (Initializor), shows the saved high score, signs in
 * to game services while keeping the leaderboard and achievement buttons hidden, and sends each
 * button to its scene after a click sound. Missions and maps lead to the same location-select
 * scene and differ only in the IsMissonsGame flag they set first. The remove-ads button shows a
 * loading panel and starts a purchase; the result handler, subscribed in Start and removed in
 * OnDestroy, turns ads off on success and always hides the panel.
 */
using UnityEngine;
using UnityEngine.UI;

public class MainMenu : KTMenu
{
    #region Variables
    [SerializeField]
    private Button leaderboardsButton = null;
    [SerializeField]
    private Button achievementsButton = null;
    [SerializeField]
    private Button moreFunBitton = null;

    [SerializeField]
    private Text highScoreText = null;
    #endregion

    #region Default Methods
    private void Start()
    {
        Initializor.Initialize();
        moreFunBitton.gameObject.SetActive(true);

        GameServices.Authenticate(false);
        leaderboardsButton.gameObject.SetActive(false);
        achievementsButton.gameObject.SetActive(false);

        highScoreText.text = "High Score: " + KTUtils.GetHighScore();

        IAPController.SharedController().OnPurchaseComplete += MainMenu_OnPurchaseComplete;
    }

    private void OnDestroy()
    {
        IAPController.SharedController().OnPurchaseComplete -= MainMenu_OnPurchaseComplete;
    }
    #endregion

    #region Private Methods
    private void MainMenu_OnPurchaseComplete(bool success, string productId, string error)
    {
        // Restore reports arrive with an empty product id, so here they only hide the panel.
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

        // Back on the main menu quits the app.
        Application.Quit();
    }

    public void OnLeaderboardsPressed()
    {
        SoundManager.PlayButtonSound();
        GameServices.ShowLeaderboards();
    }

    public void OnAchievementsPressed()
    {
        SoundManager.PlayButtonSound();
        GameServices.ShowAchievements();
    }

    public void OnMoreFunPressed()
    {
        SoundManager.PlayButtonSound();
        IXTADOR.SceneSwitching.SceneSwitcher.LoadScene("MoreFunScene", false);
    }

    public void OnMissionsPressed()
    {
        SoundManager.PlayButtonSound();
        KTUtils.IsMissonsGame = true;
        IXTADOR.SceneSwitching.SceneSwitcher.LoadScene("EnvironmentSelectScene", false);
    }

    public void OnMapsPressed()
    {
        SoundManager.PlayButtonSound();
        KTUtils.IsMissonsGame = false;
        IXTADOR.SceneSwitching.SceneSwitcher.LoadScene("EnvironmentSelectScene", false);
    }

    public void OnRemoveAdsPressed()
    {
        SoundManager.PlayButtonSound();
        KTLoadingPanel.Show();
        IAPController.SharedController().PurchaseProduct("RemoveAds");
    }
    #endregion
}
