/*
 * Gives props a reaction to the player: reporting the hit, unfreezing, dropping off a path,
 * spraying water or vanishing, then either staying inert or rearming. Collision and trigger hits
 * run the same steps, and an external explosion call pushes the body for two seconds.
 */
using UnityEngine;
using System.Collections;

public class ObjectScript : MonoBehaviour
{
	bool isExploding = false;
	Vector3 explosionPosition;
	float force;
	/// <summary>
	/// This holds the Audience child's renderer, not this object's own.
	/// </summary>
	private Renderer audienceRenderer;

	void Start ()
	{
		if (this.animation) {
			if (transform.FindChild ("Audience")) {
				audienceRenderer = transform.FindChild ("Audience").renderer;
			}
		}
		hoMove currentMoveScript = this.gameObject.GetComponent<hoMove> ();
		if (currentMoveScript) {
			// A path-following prop would otherwise fall off its path, so gravity stays off until
			// a hit removes the mover.
			this.rigidbody.useGravity = false;
		}
		if (gameObject.name.Contains ("tree") || gameObject.name.Contains ("Tree") || gameObject.name.Contains ("wall") || gameObject.name.Contains ("Wall") || gameObject.name.Contains ("Pipe")) {
			if (this.rigidbody) {
				// Trees, walls and pipes stay fixed until they are hit.
				this.rigidbody.constraints = RigidbodyConstraints.FreezePosition | RigidbodyConstraints.FreezeRotation;
			}
		}
	}
	void FixedUpdate ()
	{
		if (isExploding && this.rigidbody) {
			this.rigidbody.AddExplosionForce (force, explosionPosition, 20f);
		}
	}

	bool canCheckForHit = true;
	
	void OnCollisionEnter (Collision other)
	{
		if (other.gameObject.CompareTag ("Player") && canCheckForHit) {
			canCheckForHit = false;
			GoatController.SharedController ().Hit (this.gameObject);
			if (this.rigidbody) {
				// Only the exact frozen pair set in Start is released; any other constraints are
				// kept.
				if (this.rigidbody.constraints == (RigidbodyConstraints.FreezePosition | RigidbodyConstraints.FreezeRotation)) {
					this.rigidbody.constraints = RigidbodyConstraints.None;
				}
			}
			hoMove currentMoveScript = this.gameObject.GetComponent<hoMove> ();
			if (currentMoveScript) {
				currentMoveScript.Stop ();
				this.rigidbody.useGravity = true;
				this.collider.isTrigger = false;
				Destroy (currentMoveScript);
			}
			if (transform.name == "Hydrant") {
				// Renaming stops a second hit from replaying the water effect.
				transform.name = "Hydrant1";
				SoundManager.SharedController ().PlayWaterClip ();
				if (transform.GetChild (0)) {
					transform.GetChild (0).gameObject.SetActive (true);
					StartCoroutine (this.HideWater (transform.GetChild (0).gameObject));
				}
			} else if (transform.name.Contains ("Carrot")) {
				// Destroy takes effect at the end of the frame, so the steps below still run.
				Destroy (this.gameObject);
			}
			if (this.animation) {
				Destroy (this.gameObject.GetComponent<BoxCollider> ());
				this.animation.Stop ();
			} else if(this.gameObject.GetComponent<Animator>()) {
				Destroy(this.gameObject.GetComponent<BoxCollider> ());
				Destroy(this.gameObject.GetComponent<Animator>());
			} else {
				// Plain props rearm after one second, while animated ones keep canCheckForHit
				// false and report only one hit.
				StartCoroutine (this.ToggleHit ());
			}
		}
	}
	
	void OnTriggerEnter (Collider other)
	{
		if (other.gameObject.CompareTag ("Player") && canCheckForHit) {
			canCheckForHit = false;
			GoatController.SharedController ().Hit (this.gameObject);
			hoMove currentMoveScript = this.gameObject.GetComponent<hoMove> ();
			if (currentMoveScript) {
				currentMoveScript.Stop ();
				this.rigidbody.useGravity = true;
				this.collider.isTrigger = false;
				Destroy (currentMoveScript);
			}
			if (transform.name == "Hydrant") {
				transform.name = "Hydrant1";
				SoundManager.SharedController ().PlayWaterClip ();
				
				if (transform.GetChild (0)) {
					transform.GetChild (0).gameObject.SetActive (true);
					StartCoroutine (this.HideWater (transform.GetChild (0).gameObject));
				}
			} else if (transform.name.Contains ("Carrot")) {
				Destroy (this.gameObject);
			}
			if (this.animation) {
				Destroy (this.gameObject.GetComponent<BoxCollider> ());
				this.animation.Stop ();
			} else if(this.gameObject.GetComponent<Animator>()) {
				Destroy(this.gameObject.GetComponent<BoxCollider> ());
				Destroy(this.gameObject.GetComponent<Animator>());
			} else {
				// Rearming after one second lets a plain prop count again, at most once per
				// second.
				StartCoroutine (this.ToggleHit ());
			}
		}
	}

	IEnumerator HideWater (GameObject obj)
	{
		// The water child is removed 3.5 seconds after it is shown.
		yield return new WaitForSeconds (3.5f);
		Destroy (obj);
	}
	
	void AddRigidbody (Collision other)
	{
		if (!this.gameObject.GetComponent <Rigidbody> ()) {
			Rigidbody newRigid = this.gameObject.AddComponent<Rigidbody> ();
			newRigid.useGravity = true;
		}
	}
	
	void AddExplosionForce (Vector3 pos)
	{
		if (this.animation) {
			Destroy (this.gameObject.GetComponent<BoxCollider> ());
			this.animation.Stop ();
		} else if(this.gameObject.GetComponent<Animator>()) {
			this.collider.isTrigger = true;
			Destroy(this.gameObject.GetComponent<Animator>());
		}
		if (this.gameObject.GetComponent<hoMove>()) {
			Destroy (this.gameObject.GetComponent<hoMove> ());
		}
		// The force is 3000 within radius 20, applied in FixedUpdate until ToggleExplosion clears
		// the flag after two seconds.
		this.force = 3000f;
		this.isExploding = true;
		this.explosionPosition = pos;
		StartCoroutine (this.ToggleExplosion ());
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
}
