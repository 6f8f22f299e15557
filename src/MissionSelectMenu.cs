/*
 * Lists the missions of the chosen location by spawning a MissionSelectButton per MissionInfo and
 * numbering them from 1 in array order; back goes to location select in missions mode and to
 * day/night selection otherwise.
 */
using UnityEngine;

public class MissionSelectMenu : KTMenu
{
    #region Variables
    [SerializeField]
    private MissionSelectButton missionSelectButtonPrefab = null;

    [SerializeField]
    private Transform buttonsParentTransform = null;

    [SerializeField]
    private MissionsData missionsData = null;
    #endregion

    #region Default Methods
    private void Start()
    {
        // Falls back to location 1 when the stored number is 0 or below.
        if(KTUtils.EnvironmentNumber <= 0)
        {
            KTUtils.EnvironmentNumber = 1;
        }

        MissionInfo[] missions = missionsData.GetMissions(KTUtils.EnvironmentNumber);

        for (int i = 0; i < missions.Length; i++)
        {
            MissionInfo missionInfo = missions[i];
            MissionSelectButton missionButton = Instantiate(missionSelectButtonPrefab, buttonsParentTransform);
            missionButton.transform.localScale = missionSelectButtonPrefab.transform.localScale;
            // Index 0 becomes mission 1, the numbering that KTUtils.IsMissionUnlocked receives.
            missionButton.Init(missionInfo.iconSprite, i+1, KTUtils.EnvironmentNumber, missionInfo.targetHitCount);
        }
    }
    #endregion

    #region Public Methods
    public override void OnBackAction()
    {
        SoundManager.PlayButtonSound();

        if(KTUtils.IsMissonsGame)
        {
            IXTADOR.SceneSwitching.SceneSwitcher.LoadScene("EnvironmentSelectScene", false);
        }
        else
        {
            IXTADOR.SceneSwitching.SceneSwitcher.LoadScene("DayNightSelectionScene", false);
        }
        
    }
    #endregion
}
