/*
 * Stops any object tagged checkTag that enters or hits this object, using that object's
 * VehicleScript.
 */
using UnityEngine;

public class TrainEndScript : MonoBehaviour
{
	public string		checkTag;

	void Start ()
	{
	}
	
	void OnTriggerEnter(Collider other)
	{
		if(other.gameObject.CompareTag(checkTag))
		{
			// Objects tagged checkTag must carry a VehicleScript, or this call fails.
			other.gameObject.GetComponent<VehicleScript>().Stop();
		}
	}
	
	void OnCollisionEnter(Collision other)
	{
		if(other.gameObject.CompareTag(checkTag))
		{
			Debug.Break();
			other.gameObject.GetComponent<VehicleScript>().Stop();
		}
	}
}
