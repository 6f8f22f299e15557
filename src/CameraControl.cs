/*
 * Configures the main camera once: solid sky-blue clear, 40° field of view, a far plane at the
 * world's diameter, and eye height from the character height.
 */
using UnityEngine;

public class CameraControl : MonoBehaviour
{
    public static float CameraHeight =Main.CharacterHeight*0.948f;

    public static void SetupCamera()
    {               
		// Renders every layer except the interface and weapon layers.
		Camera.main.cullingMask = ~((1 << Layers.InterfaceLayer) | (1 << Layers.WeaponLayer));
		Camera.main.backgroundColor = new Color(175.0f / 255.0f, 215.0f / 255.0f, 1.0f, 0);
        Camera.main.clearFlags=CameraClearFlags.SolidColor;
        Camera.main.fieldOfView = 40;
		Camera.main.nearClipPlane = 0.2f;
        Camera.main.farClipPlane = Settings.worldRadius*2;
        Camera.main.transform.localPosition=new Vector3(0, CameraHeight, 0);
    }
}
