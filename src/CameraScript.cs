/*
 * The gameplay camera's part the round reads: while startingRotation is set the goat ignores the
 * joystick, and when the goat becomes a ragdoll the camera, already detached from it, turns to the
 * ragdoll.
 */
using UnityEngine;

public class CameraScript : MonoBehaviour
{
	public bool startingRotation;

	public void SetupForRagdoll(Transform ragdoll)
	{
		transform.LookAt(ragdoll);
	}
}
