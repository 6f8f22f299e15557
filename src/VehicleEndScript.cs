/*
 * Ends hoMove-driven vehicles that enter this trigger: it stops and removes their mover, lets them
 * fall under physics, then destroys them one second later.
 */
using UnityEngine;
using System.Collections;

public class VehicleEndScript : MonoBehaviour
{
	void Start ()
	{
	}
	
	void OnTriggerEnter(Collider other)
	{
		if(other.gameObject.GetComponent<hoMove>())
		{
			other.gameObject.GetComponent<hoMove>().Stop();
			
			Destroy(other.gameObject.GetComponent<hoMove>());
			other.gameObject.collider.isTrigger = false;
			other.gameObject.rigidbody.useGravity = true;
			StartCoroutine(RemoveTruck(other.gameObject));
		}
	}
	
	IEnumerator RemoveTruck(GameObject obj)
	{
		yield return new WaitForSeconds(1);
		Destroy(obj);
	}
}
