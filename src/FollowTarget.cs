/*
 * Keeps the offset to targetObj captured in Start and, after all Update calls each frame, faces
 * the target and moves to the target's position plus that offset.
 */
using UnityEngine;


public class FollowTarget : KTMonoBehaviour
{
	public GameObject targetObj;

	private Transform myTransform;
	private Vector3 offset;

	private void Start()
	{
		myTransform = transform;
		offset = myTransform.position - targetObj.transform.position;
	}

	private void LateUpdate()
	{
		myTransform.LookAt(targetObj.transform);

		myTransform.position = targetObj.transform.position + offset;
	}
}
