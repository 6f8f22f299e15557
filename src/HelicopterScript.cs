/*
 * Lifts an object once activated and hands it to a path mover: Activate frees vertical motion,
 * FixedUpdate pushes it up while canFly is set, and above a height of 10 Update freezes it and
 * calls hoMove.StartMove when present. Landed either drops it as a loose body or explodes it and
 * destroys it half a second later.
 */
using UnityEngine;
using System.Collections;

public class HelicopterScript : MonoBehaviour {
	public GameObject explosion;
	public GameObject[] particles;
	public Animator[] propellers;
	private bool isActivated, canFly;
	
	void Start() {
		isActivated = false;
		canFly = false;
	}
	
	void Update() {
		if(canFly) {
			if(transform.position.y > 10.0f) {
				canFly = false;

				rigidbody.velocity = Vector3.zero;
				rigidbody.isKinematic = true;
				rigidbody.constraints = RigidbodyConstraints.FreezeAll;

				if(gameObject.GetComponent<hoMove>()) {
					gameObject.GetComponent<hoMove>().StartMove();
				}
			}
		}
	}
	
	void FixedUpdate() {
		if(canFly) {
			rigidbody.AddForce(Vector3.up * 2000);
		}
	}

	void OnCollisionEnter(Collision other) {
		if(other.gameObject.tag == "Player") {
			GoatController.SharedController().Hit(gameObject);
		}
	}
	
	public void Landed() {
		if(!explosion) {
			rigidbody.isKinematic = false;
			rigidbody.constraints = RigidbodyConstraints.None;
			rigidbody.mass = 1;

			// particles and propellers share one index, so propellers needs at least as many
			// entries.
			for(int i = 0; i < particles.Length; i++) {
				particles[i].SetActive(false);
				propellers[i].enabled = false;
			}
		} else {
			Explode();
		}
	}
	
	public void Explode() {
		if(explosion) {
			explosion.SetActive(true);
			SoundManager.SharedController().PlayExplosionSound();
			// Detaching keeps the explosion alive after DestroyPlane removes this object.
			explosion.transform.parent = transform.parent;

			StartCoroutine(DestroyPlane());
		}
	}

	IEnumerator DestroyPlane() {
		yield return new WaitForSeconds(0.5f);
		Destroy(this.gameObject);
	}
	
	public void Activate() {
		if(!isActivated) {
			rigidbody.isKinematic = false;
			rigidbody.constraints = RigidbodyConstraints.FreezePositionX | RigidbodyConstraints.FreezePositionZ | RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationY | RigidbodyConstraints.FreezeRotationZ;
			isActivated = true;
			canFly = true;
			for(int i = 0; i < particles.Length; i++) {
				particles[i].SetActive(true);
				propellers[i].enabled = true;
			}

			if(gameObject.GetComponent<AudioSource>()) {
				gameObject.GetComponent<AudioSource>().Play();
			}
		}
	}
}
