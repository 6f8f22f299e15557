/*
 * Draws a red label with frame rate and graphics memory in debug builds only, and disables itself
 * in other builds.
 */
using UnityEngine;


public class FPSDisplay : MonoBehaviour
{
	float deltaTime = 0.0f;

	private void OnEnable()
	{
		if (!Debug.isDebugBuild)
		{
			this.enabled = false;
		}
	}

	void Update()
	{
		if (Debug.isDebugBuild)
			deltaTime += (Time.unscaledDeltaTime - deltaTime) * 0.1f;
	}

	void OnGUI()
	{
		if (Debug.isDebugBuild)
		{
			int w = Screen.width, h = Screen.height;

			GUIStyle style = new GUIStyle();

			Rect rect = new Rect(0, 0, w, h * 4 / 100);
			style.alignment = TextAnchor.UpperLeft;
			// Font size and label height are both 4% of screen height, for example 43 pixels at
			// 1080.
			style.fontSize = h * 4 / 100;
			style.normal.textColor = Color.red;
			float fps = 1.0f / deltaTime;

			int mem = SystemInfo.graphicsMemorySize;

			string text = string.Format("________{0:0.0} (fps) graphicsMemory= {1} MB", fps, mem);
			GUI.Label(rect, text, style);
		}
	}
}
