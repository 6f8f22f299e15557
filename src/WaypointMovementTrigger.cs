/*
 * Passes its own collision on to the linked spline-following object, which starts moving only if
 * set up for an external start.
 */
using UnityEngine;

[RequireComponent(typeof(Collideable))]
public class WaypointMovementTrigger : KTMonoBehaviour
{
    [SerializeField] private WaypointFollowingCollideable toTriggerCollideable;

    void Start()
    {
        GetComponent<Collideable>().OnCollided += OnCollided;
    }

    void OnDestroy()
    {
        GetComponent<Collideable>().OnCollided -= OnCollided;
    }

    void OnCollided()
    {
        toTriggerCollideable.StartMovementExternal();
    }
}
