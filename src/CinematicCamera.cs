/*
 * Resets the scene to a starting view. It places the "Helicopter" object on the terrain 15 units
 * along the player's facing and makes it kinematic. It returns the camera to the player's head
 * height, resets the pivot's up axis, and starts a 1.5 second fade-in. Init caches the helicopter
 * transform and rigidbody only once.
 */
using UnityEngine;

public class CinematicCamera : MonoBehaviour
{
	private static Transform lt;
	private static Rigidbody ltr;

	private static Transform mt;

	private static Transform e;

	public static void Init()
	{
		if (!lt)
		{
			lt = GameObject.Find("Helicopter").transform;
		}
		if (!ltr)
		{
			ltr = lt.rigidbody;
		}

		FadeScreen.FadeNextValue = 0f;
		FadeScreen.CurrentFadeTimePeriod = 1.5f;

		SetTrToBasePosition ();
	}

	public static void SetTrToBasePosition()
	{
		TerrainHit.SetTransformOnTerrain(lt, new Vector3(0, 0, Settings.worldRadius) + CharacterLook.LookY.rotation * new Vector3(0f, 0f, 15f), 1.5f);
		lt.localRotation *= Quaternion.Euler(0f, 180f, -90f);
		ltr.isKinematic = true;
		ltr.useGravity = true;
		ltr.drag = 2f;
		ltr.freezeRotation = true;

		Main.ct.position = Main.t.position;
		Main.ct.localPosition = new Vector3 (0, CameraControl.CameraHeight, 0);
		Main.ct.localRotation = Quaternion.identity;

		// Up is set to +z, matching the base point at (0, 0, worldRadius) used for the helicopter.
		Main.CharacterPositionPivotBase.up = new Vector3(0f, 0f, 1f);
	}
}
