/*
 * Fires its linked plane, helicopter or rocket the first time the player collides with it, and
 * never again.
 */
using UnityEngine;

public class HydrantScript : MonoBehaviour {
	
	public PlaneScript plane;
	public HelicopterScript copter;
	public RocketScript rocket;
	
	private bool hasExploded;

	void OnCollisionEnter (Collision other)
	{
		if (other.gameObject.CompareTag ("Player") && !hasExploded) {
			hasExploded = true;
			// Only the first assigned target is triggered, checked in the order plane, copter,
			// rocket.
			if (plane) {
				this.plane.Explode ();
			} else if (copter) {
				this.copter.Activate ();
			} else if (rocket) {
				this.rocket.Activate ();
			}
		}
	}
}
