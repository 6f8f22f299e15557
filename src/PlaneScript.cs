/*
 * Flies a plane along its hoMove path and resets it after the player knocks it. A hit stops the
 * path, turns on gravity and collisions, pushes the plane away from the goat, and after five
 * seconds puts it back at its start and flies it again. Explode, which a hydrant calls, removes
 * the plane for good.
 */
using UnityEngine;
using System.Collections;

public class PlaneScript : MonoBehaviour
{
	public GameObject explosion;
	bool isBeingHit = false;
	bool isExploding = false;
	Vector3 explosionPosition;
	Vector3 startingPosition;
	float force;
	float startingAngleY;

	void Start ()
	{
		startingPosition = transform.position;
		startingAngleY = transform.eulerAngles.y;
		StartCoroutine (this.StartPlane (1f));
	}
	
	void FixedUpdate ()
	{
		if (isExploding && this.rigidbody) {
			this.rigidbody.AddExplosionForce (force, explosionPosition, 10f);
		}
	}

	bool canCheckForHit = true;
	
	void OnTriggerEnter (Collider other)
	{
		if (other.gameObject.CompareTag ("Player") && canCheckForHit) {
			canCheckForHit = false;
			GoatController.SharedController ().Hit (this.gameObject);
			this.isBeingHit = true;
			if (this.gameObject.GetComponent<hoMove>()) {
				this.gameObject.GetComponent<hoMove> ().Stop ();
				this.collider.isTrigger = false;
				this.rigidbody.useGravity = true;
			}
			// The push uses force 150 within radius 10 around the goat's position, for two
			// seconds.
			this.AddExplosionForce (other.transform.position);
			StartCoroutine (this.Reset ());
		}
	}

	IEnumerator StartPlane (float delay)
	{
		yield return new WaitForSeconds (delay);
		if (!this.isBeingHit) {
			if (this.gameObject.GetComponent<hoMove>()) {
				this.gameObject.GetComponent<hoMove> ().StartMove ();
				this.PlaySound ();
			}
		}
	}

	void PlaySound ()
	{
		if (this.gameObject.GetComponent<AudioSource> ()) {
			this.gameObject.GetComponent<AudioSource> ().Play ();
		}
	}
	
	void AddExplosionForce (Vector3 pos)
	{
		this.force = 150f;
		this.isExploding = true;
		this.explosionPosition = pos;
		StartCoroutine (this.ToggleExplosion ());
	}
	
	IEnumerator Reset ()
	{
		yield return new WaitForSeconds (5f);
		// Only the yaw is restored; pitch and roll are zeroed.
		transform.position = this.startingPosition;
		this.isBeingHit = false;
		this.canCheckForHit = true;
		this.isExploding = false;
		this.rigidbody.useGravity = false;
		this.collider.isTrigger = true;
		this.transform.eulerAngles = new Vector3(0,this.startingAngleY,0);
		// The near-zero delay restarts the flight on the next wait, since isBeingHit is already
		// false.
		StartCoroutine (this.StartPlane (0.001f));
	}
	
	IEnumerator ToggleExplosion ()
	{
		yield return new WaitForSeconds (2f);
		this.isExploding = false;
	}
	
	IEnumerator ToggleHit ()
	{
		yield return new WaitForSeconds (1f);
		this.canCheckForHit = true;
	}
	
	public void Explode ()
	{
		if (this.explosion) {
			this.explosion.SetActive (true);
			SoundManager.SharedController ().PlayExplosionSound ();
			// Reparenting keeps the explosion alive when the plane is destroyed half a second
			// later.
			explosion.transform.parent = this.transform.parent;
			StartCoroutine (this.DestroyPlane ());
		}
	}
	
	IEnumerator DestroyPlane ()
	{
		yield return new WaitForSeconds (0.5f);
		Destroy (this.gameObject);

	}
}
