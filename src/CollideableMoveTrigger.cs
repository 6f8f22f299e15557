/*
 * When its Collideable reports a collision, starts the assigned CollideableMoveVertical; Move
 * ignores repeat calls, so later contacts change nothing.
 */
using UnityEngine;


[RequireComponent(typeof(Collideable))]
public class CollideableMoveTrigger : KTMonoBehaviour
{
	[SerializeField] private CollideableMoveVertical collideableMoveObj;

	private void Start()
	{
		GetComponent<Collideable>().OnCollided += OnCollided;
	}

	private void OnDestroy()
	{
		GetComponent<Collideable>().OnCollided -= OnCollided;
	}

	private void OnCollided()
	{
		collideableMoveObj.Move();
	}
}
