/*
 * When the main menu opens, it resets the round choices in KTUtils and hides the game-centre,
 * achievements and restore buttons on Android.
 */
using UnityEngine;

public class MainMenuScript : MonoBehaviour {
	public GameObject lockButton;
	public GameObject gameCenterButton;
	public GameObject achivementsButton;
	public GameObject restoreButton;
	
	public UIImageButton dynamiteButton;
	public UIImageButton timeButton;
	// Use this for initialization
	void Start () {
		KTUtils.Reset ();
		if (Application.platform == RuntimePlatform.Android) {
			this.gameCenterButton.SetActive(false);
			this.achivementsButton.SetActive(false);
			this.restoreButton.SetActive(false);
		}
		if (KTUtils.isProVersion) {
		}
	}
}
