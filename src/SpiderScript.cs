/*
 * Walks a spider forward, and on touching the player plays an attack, reports the hit and resumes
 * walking three seconds later.
 */
using UnityEngine;
using System.Collections;

public class SpiderScript : MonoBehaviour {
	bool isHit = false;

	// Use this for initialization
	void Start () {
		this.isHit = false;
	}
	
	// Update is called once per frame
	void Update () {
		if (!this.isHit) {
			// The spider moves at 4 units per second, every frame unless it is hit.
			transform.Translate (-transform.forward * Time.deltaTime * 4);
		}
	}

	void OnCollisionEnter(Collision other){
		if (other.gameObject.tag == "Player") {
			this.isHit = true;
			this.animation.Stop ();
			this.animation.Play ("attack");
			StartCoroutine (this.ToggleHit ());
			GoatController.SharedController ().Hit (this.gameObject);
		}
	}

	IEnumerator ToggleHit(){
		// Each new collision starts another timer, so the first one to finish resumes walking.
		yield return new WaitForSeconds (3f);
		this.isHit = false;
		this.animation.Play ("walk");
	}
}
