/*
 * Each time the object is enabled, schedules its destruction destroyDelay seconds later.
 */
using UnityEngine;


public class DestroyAfter : KTMonoBehaviour
{
	[SerializeField] private float destroyDelay = 6f;

	private void OnEnable()
	{
		Destroy(gameObject, destroyDelay);
	}
}
