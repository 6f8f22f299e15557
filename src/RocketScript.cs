/*
 * Launches a rocket straight up once, then deletes it above a height of 100.
 */
using UnityEngine;

public class RocketScript : MonoBehaviour {
	
	public GameObject particle;

	private bool isActivated;

	// Use this for initialization
	void Start () {
		this.isActivated = false;
	}
	
	void FixedUpdate ()
	{
		if (this.isActivated) {
			// A constant upward push of 1400 each physics step; the constraints set in Activate
			// keep the rocket from drifting sideways or turning.
			this.rigidbody.AddForce (Vector3.up * 1400);
		}
	}

	void Update(){
		if (this.isActivated) {
			if(this.transform.position.y > 100f){
				Destroy(this.gameObject);
			}
		}
	}
	
	public void Activate(){
		// Repeated calls are ignored once the rocket is active.
		if (!this.isActivated) {
			this.isActivated = true;
			this.particle.SetActive (true);
			this.rigidbody.isKinematic = false;
			this.rigidbody.constraints = RigidbodyConstraints.FreezePositionX | RigidbodyConstraints.FreezePositionZ | RigidbodyConstraints.FreezeRotation;
			if(this.gameObject.GetComponent<AudioSource>()){
				this.gameObject.GetComponent<AudioSource>().Play();
			}
		}
	}
}
