/*
 * Builds the location-select screen from the serialized EnvironmentInfo list, spawning one
 * EnvironmentButton per entry under the parent and listening for ad unlocks so every button's lock
 * state can be refreshed; back returns to the main menu.
 */
using UnityEngine;

public class EnvironmentSelectMenu : KTMenu
{
    #region Variables
    [SerializeField]
    private EnvironmentButton environmentButtonPrefab = null;

    [SerializeField]
    private EnvironmentInfo[] info = null;

    [SerializeField]
    private Transform environmentButtonsParent = null;
    #endregion

    #region Default Methods
    private void Start()
    {
        for (int i = 0; i < info.Length; i++)
        {
            EnvironmentInfo environmentInfo = info[i];
            EnvironmentButton environmentButton = Instantiate(environmentButtonPrefab, environmentButtonsParent);
            environmentButton.transform.localScale = environmentButtonPrefab.transform.localScale;
            environmentButton.Init(environmentInfo.sprite, environmentInfo.environmentNumber);
            environmentButton.OnRewardedVideoShown += OnRewardedVideoShown;
        }
    }
    #endregion

    #region Private Methods
    private void OnRewardedVideoShown()
    {
        // Reads the lock state again on every button under the parent, not only on the one whose
        // ad finished.
        foreach(EnvironmentButton eachButton in environmentButtonsParent.GetComponentsInChildren<EnvironmentButton>())
        {
            eachButton.UpdateStatus();
        }
    }
    #endregion

    #region Public Methods
    public override void OnBackAction()
    {
        SoundManager.PlayButtonSound();
        IXTADOR.SceneSwitching.SceneSwitcher.LoadScene("MainMenuScene", false);
    }
    #endregion
}

[System.Serializable]
public class EnvironmentInfo
{
    public Sprite sprite = null;
    /// <summary>
    /// Location number handed to the button; 0 or below gives a disabled button.
    /// </summary>
    public int environmentNumber = 0;
}
