/*
 * Resets the scene to a starting view. It places the "Helicopter" object on the terrain 15 units
 * along the player's facing and makes it kinematic. It returns the camera to the player's head
 * height, resets the pivot's up axis, and starts a 1.5 second fade-in. Init caches the helicopter
 * transform and rigidbody only once.
 */
using UnityEngine;

public class CinematicCamera : MonoBehaviour
{
	private static Transform helicopter;
	private static Rigidbody helicopterRigidbody;

	private static Transform mt;

	private static Transform e;

	public static void Init()
	{
		if (!helicopter)
		{
			helicopter = GameObject.Find("Helicopter").transform;
		}
		if (!helicopterRigidbody)
		{
			helicopterRigidbody = helicopter.rigidbody;
		}

		FadeScreen.FadeNextValue = 0f;
		FadeScreen.CurrentFadeTimePeriod = 1.5f;

		SetTrToBasePosition ();
	}

	public static void SetTrToBasePosition()
	{
		TerrainHit.SetTransformOnTerrain(helicopter, new Vector3(0, 0, Settings.worldRadius) + CharacterLook.LookY.rotation * new Vector3(0f, 0f, 15f), 1.5f);
		helicopter.localRotation *= Quaternion.Euler(0f, 180f, -90f);
		helicopterRigidbody.isKinematic = true;
		helicopterRigidbody.useGravity = true;
		helicopterRigidbody.drag = 2f;
		helicopterRigidbody.freezeRotation = true;

		Main.ct.position = Main.t.position;
		Main.ct.localPosition = new Vector3 (0, CameraControl.CameraHeight, 0);
		Main.ct.localRotation = Quaternion.identity;

		// Up is set to +z, matching the base point at (0, 0, worldRadius) used for the helicopter.
		Main.CharacterPositionPivotBase.up = new Vector3(0f, 0f, 1f);
	}
}
