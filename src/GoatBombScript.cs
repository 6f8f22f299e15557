/*
 * Counts a placed bomb down and makes it explode. GameController instantiates it, calls Set to
 * show 5 on the shared counting label, and then invokes StartCount every second. At zero the
 * effect is shown, nearby objects are pushed one second later, and the bomb destroys itself at 1.5
 * seconds, unlocking bomb placement again.
 */
using UnityEngine;
using System.Collections;

public class GoatBombScript : MonoBehaviour 
{
	[HideInInspector] public UILabel counterLabel;

	public GameObject effect;

	int counter = 0;

	// Use this for initialization
	public void Set () 
	{
		counter = 5;
		counterLabel = GameController.SharedController().countingLabel;
		counterLabel.text = string.Empty + counter;

		effect.SetActive(false);
	}

	void StartCount()
	{
		counter--;
		counterLabel.text =  string.Empty + counter;
		SoundManager.SharedController().PlayCountDownSound();
		// Starting at 5 with one tick per second after a 1-second delay, the count reaches zero
		// about five seconds after placement.
		if(counter == 0)
		{
			counterLabel.text = string.Empty;
			CancelInvoke("StartCount");
			// Reparented so the effect survives when this object is destroyed at 1.5 seconds; the
			// round's controller, which outlives this object, runs its removal at 2.5.
			effect.transform.parent = transform.parent;
			effect.SetActive(true);
			StartCoroutine(RemoveObject(1.5f));
			GameController.SharedController().StartCoroutine(EndExplosion(2.5f));
			StartCoroutine(StartExplosion());
		}
	}
	IEnumerator StartExplosion()
	{
		yield return new WaitForSeconds(1.0f);
		SoundManager.SharedController().PlayExplosionSound();
		ExplosionDamage(this.collider.bounds.center, 20.0f);
	}

	private void ExplosionDamage(Vector3 center, float radius)
	{
		Collider[] hitColliders = Physics.OverlapSphere(center, radius);
		
		for (int i = 0; i < hitColliders.Length; i++) 
		{
			// Force goes only to objects with ObjectScript or HumanScript within 20 units, not to
			// the bomb itself or to terrain. Each one gets AddExplosionForce with the bomb's
			// position.
			if(hitColliders[i].gameObject != this.gameObject && hitColliders[i].tag != "TerrainTag")
			{
				if((hitColliders[i].gameObject.GetComponent<ObjectScript>()) || hitColliders[i].gameObject.GetComponent<HumanScript>())
				{
					hitColliders[i].SendMessage("AddExplosionForce", transform.position, SendMessageOptions.DontRequireReceiver);
				}
			}
		}
	}

	IEnumerator RemoveObject(float delay)
	{
		yield return new WaitForSeconds(delay);
		GameController.SharedController().TogglePlaceBomb();
		Destroy(this.gameObject);
	}

	IEnumerator EndExplosion(float delay)
	{
		yield return new WaitForSeconds(delay);
		Destroy(effect);
	}
}
