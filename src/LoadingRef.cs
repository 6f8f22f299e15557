/*
 * Sets up the mission-select screen from Controller state: each lock icon is shown for a locked
 * mission and each tick icon for an unlocked one.
 */
using UnityEngine;

public class LoadingRef : MonoBehaviour {
	
	public GameObject loadingRef;
	public GameObject normalRef;
	public GameObject[] lockButtons;
	public GameObject[] tickButtons;

	// Use this for initialization
	void Start () {
		if (lockButtons == null)
			return;
		for (int i = 0; i < lockButtons.Length; i++) {
			GameObject lb = lockButtons [i];
			// Array index 0 maps to mission 2, so index i checks mission i + 2.
			if (Controller.SharedController().IsMissionUnlocked(Controller.SharedController().isDayMission,i + 2)) {
				lb.SetActive(false);
			} else {
				lb.SetActive(true);
			}
		}
		for (int i = 0; i < tickButtons.Length; i++) {
			GameObject lb = tickButtons [i];
			if (Controller.SharedController().IsMissionUnlocked(Controller.SharedController().isDayMission,i + 2)) {
				lb.SetActive(true);

			} else {
				lb.SetActive(false);
			}
		}
		int levelNumber = 0;
		// Environment 1 maps to level 2 and environment 2 to level 3; any other environment checks
		// level 0.
		if (Controller.SharedController().environmentNumber == 1) {
			levelNumber = 2;
		} else if (Controller.SharedController().environmentNumber == 2) {
			levelNumber = 3;
		}
		// Together with the day-mission flag, this shows the last tick whether or not the loop
		// above lit it.
		if (Controller.SharedController().IsMissionUnlocked(true,8) && Controller.SharedController().IsLevelUnlocked(levelNumber) && Controller.SharedController().isDayMission) {
			tickButtons[tickButtons.Length - 1].SetActive(true);
		}
	}
}
