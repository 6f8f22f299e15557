/*
 * Builds one DayNightButton for each configured entry, in array order, under a parent transform.
 * The back action goes to the environment selection scene.
 */
using UnityEngine;

public class DayNightSelectionMenu : KTMenu
{
    [SerializeField] private DayNightButton dayNightButtonPrefab;
    [SerializeField] private DayNightInfo[] dayNightInfo;
    [SerializeField] private Transform buttonsParentTransform;
    void Start()
    {
        for (int i = 0; i < dayNightInfo.Length; i++)
        {
            DayNightInfo currentInfo = dayNightInfo[i];
            DayNightButton dayNightButton = Instantiate(dayNightButtonPrefab, buttonsParentTransform);
            dayNightButton.transform.localScale = dayNightButtonPrefab.transform.localScale;
            // The button's click listener captures this entry's flag, so each button selects its
            // own time of day.
            dayNightButton.Init(currentInfo.sprite, currentInfo.isNight);
        }
    }

    public override void OnBackAction()
    {
        SoundManager.PlayButtonSound();
        IXTADOR.SceneSwitching.SceneSwitcher.LoadScene("EnvironmentSelectScene");
    }
}
