/*
 * Sets up the mission-select screen from KTUtils state: each lock icon is shown for a locked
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
			if (KTUtils.IsMissionUnlocked(KTUtils.IsNightTime, i + 2, KTUtils.EnvironmentNumber)) {
				lb.SetActive(false);
			} else {
				lb.SetActive(true);
			}
		}
		for (int i = 0; i < tickButtons.Length; i++) {
			GameObject lb = tickButtons [i];
			if (KTUtils.IsMissionUnlocked(KTUtils.IsNightTime, i + 2, KTUtils.EnvironmentNumber)) {
				lb.SetActive(true);

			} else {
				lb.SetActive(false);
			}
		}
		int levelNumber = 0;
		// Environment 1 checks location 2 and environment 2 location 3, the location its mission 8
		// unlocks; any other environment checks 0.
		if (KTUtils.EnvironmentNumber == 1) {
			levelNumber = 2;
		} else if (KTUtils.EnvironmentNumber == 2) {
			levelNumber = 3;
		}
		// Together with the day-mission flag, this shows the last tick whether or not the loop
		// above lit it.
		if (KTUtils.IsMissionUnlocked(false, 8, KTUtils.EnvironmentNumber) && KTUtils.IsEnvironmentUnlocked(levelNumber, KTUtils.IsMissonsGame) && !KTUtils.IsNightTime) {
			tickButtons[tickButtons.Length - 1].SetActive(true);
		}
	}
}
