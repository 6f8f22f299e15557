/*
 * Holds a vehicle still for startTime seconds, then drives it at a fixed speed until it is stopped
 * or the player touches it. A touch reports the hit and turns the vehicle into a loose physics
 * body.
 */
using UnityEngine;
using System.Collections;

public class VehicleScript : MonoBehaviour
{
	public int			startTime;
	
	/// <summary>
	/// Starts true so the vehicle stays put until MoveTrain releases it.
	/// </summary>
	bool				shouldStop = true;
	bool				canCheckForHit = true;
	/// <summary>
	/// Set by Stop, so a vehicle stopped before its start time never starts.
	/// </summary>
	bool				isBeingHit = false;
	
	void Start ()
	{
		StartCoroutine(MoveTrain());
	}
	
	void FixedUpdate()
	{
		// Velocity is overwritten every physics step at 30 units/s along the local -X axis, so
		// collisions cannot slow a moving vehicle.
		if(!shouldStop)
			rigidbody.velocity = transform.TransformDirection(Vector3.left) * 30;
	}
	
	IEnumerator MoveTrain()
	{
		yield return new WaitForSeconds(startTime);
		
		if(!isBeingHit)
		{
			shouldStop = false;
			
			if(gameObject.GetComponent<AudioSource>())
			{
				gameObject.GetComponent<AudioSource>().Play();
			}
		}
	}
	
	public void Stop()
	{
		isBeingHit = true;
		shouldStop = true;
		rigidbody.velocity = Vector3.zero;
		
		collider.isTrigger = false;
		rigidbody.useGravity = true;
		// Clearing all constraints frees every position and rotation axis, so the vehicle can
		// tumble.
		rigidbody.constraints = 0;
	}
	
	void OnCollisionEnter(Collision other)
	{
		if(other.gameObject.CompareTag("Player") && canCheckForHit)
		{
			canCheckForHit = false;
			GoatController.SharedController().Hit(gameObject);
			
			if(gameObject.GetComponent<hoMove>())
			{
				gameObject.GetComponent<hoMove>().Stop();
				rigidbody.useGravity = true;
				collider.isTrigger = false;
				Destroy(gameObject.GetComponent<hoMove>());
			}
			
			Stop();
			
			// Animated vehicles are switched back to a trigger after Stop made them solid.
			if(animation)
			{
				collider.isTrigger = true;
				animation.Stop();
			}
			else if(gameObject.GetComponent<Animator>())
			{
				collider.isTrigger = true;
				Destroy(gameObject.GetComponent<Animator>());
			}
			

			StartCoroutine(ToggleHit());
		}
	}
	
	void OnTriggerEnter(Collider other)
	{
		if(other.gameObject.CompareTag("Player") && canCheckForHit)
		{
			canCheckForHit = false;
			GoatController.SharedController().Hit(gameObject);
			
			if(gameObject.GetComponent<hoMove>())
			{
				gameObject.GetComponent<hoMove>().Stop();
				rigidbody.useGravity = true;
				collider.isTrigger = false;
				Destroy(gameObject.GetComponent<hoMove>());
			}
			
			Stop();
			
			if(animation)
			{
				collider.isTrigger = true;
				animation.Stop();
			}
			else if(gameObject.GetComponent<Animator>())
			{
				collider.isTrigger = true;
				Destroy(gameObject.GetComponent<Animator>());
			}
			

			StartCoroutine(ToggleHit());
		}
	}
	
	/// <summary>
	/// canCheckForHit blocks repeat Hit reports for one second after each hit.
	/// </summary>
	IEnumerator ToggleHit()
	{
		yield return new WaitForSeconds(1);
		canCheckForHit = true;
	}
}
