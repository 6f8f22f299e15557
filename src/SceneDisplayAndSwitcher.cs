/*
 * Debug overlay that shows a label for the current scene, with buttons that load the scenes at
 * build indices PreviousScene and NextScene.
 */
using UnityEngine;

public class SceneDisplayAndSwitcher : MonoBehaviour {
	public string SceneDisplayName = "Scene01";
	public int PreviousScene;
	public int NextScene = 2;

	void OnGUI() {
		GUI.Box (new Rect (10, 10, 200, 75), "Current Scene:\n" + SceneDisplayName);
		if (GUI.Button (new Rect (20, 55, 80, 20), "Previous")) {
			Application.LoadLevel(PreviousScene);
		}
		if (GUI.Button (new Rect (120, 55, 80, 20), "Next")) {
			Application.LoadLevel(NextScene);
		}
	}
}
