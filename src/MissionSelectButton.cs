/*
 * One mission button: shows the mission icon and target count, shows a tick when the following
 * mission is unlocked, and starts gameplay for this mission only when it is unlocked.
 */
using UnityEngine;
using UnityEngine.UI;
[RequireComponent(typeof(Button))]
public class MissionSelectButton : KTMonoBehaviour
{
    #region Variables
    [SerializeField]
    private Image tickImage = null;

    [SerializeField]
    private Image iconImage = null;

    [SerializeField]
    private Text counterText = null;
    #endregion

    #region Default Methods
    private void OnDestroy()
    {
        GetComponent<Button>().onClick.RemoveAllListeners();
    }
    #endregion

    #region Public Methods
    public void Init(Sprite sprite, int missionNumber, int environmentNumber, int targetCount)
    {
        iconImage.sprite = sprite;
        counterText.text = targetCount.ToString();

        // Unlock state is read once here, so a locked button stays silent on click until Init runs
        // again.
        bool isUnlocked = KTUtils.IsMissionUnlocked(KTUtils.IsNightTime, missionNumber, environmentNumber);
        // A tick means the next mission is open: mission 2 ticks once mission 3 is unlocked, for
        // the current day or night setting.
        bool showTick = KTUtils.IsMissionUnlocked(KTUtils.IsNightTime, missionNumber + 1, environmentNumber);

        tickImage.gameObject.SetActive(showTick);

        GetComponent<Button>().onClick.RemoveAllListeners();
        GetComponent<Button>().onClick.AddListener(() =>
        {
            if (isUnlocked)
            {
                SoundManager.PlayButtonSound();
                KTUtils.MissionNumber = missionNumber;

                IXTADOR.SceneSwitching.SceneSwitcher.LoadScene("GamePlayScene", true);
            }
        });
    }
    #endregion
}
