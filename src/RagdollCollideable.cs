/*
 * Starts with the ragdoll off and switches it on at the first collision its Collideable reports.
 * After that, the ragdoll follows the Collideable's rigidbody events: on when physics wakes, off
 * when the body settles kinematic. Before the first collision those events are ignored.
 */
using UnityEngine;

[RequireComponent(typeof(Collideable))]
public class RagdollCollideable : KTMonoBehaviour
{
    [SerializeField] private RagdollSwitcher ragdollSwitcher;

    /// <summary>
    /// Set by the first collision and never cleared, so every later rigidbody event drives the
    /// ragdoll.
    /// </summary>
    private bool hasGoneRagdoll;

    private void Start()
    {
        ragdollSwitcher.EnableRagdoll(false);

        var collideable = GetComponent<Collideable>();
        collideable.OnCollided += OnCollided;
        collideable.OnEnableRigidbody += OnEnableRigidbody;
        collideable.OnDisableRigidbody += OnDisableRigidbody;
    }

	private void OnDestroy()
	{
        var collideable = GetComponent<Collideable>();

        if (collideable)
        {
            collideable.OnCollided -= OnCollided;
            collideable.OnEnableRigidbody -= OnEnableRigidbody;
            collideable.OnDisableRigidbody -= OnDisableRigidbody;
        }
    }

	private void OnCollided()
	{
        hasGoneRagdoll = true;
        ragdollSwitcher.EnableRagdoll(true);
    }

    private void OnEnableRigidbody()
	{
        if (hasGoneRagdoll)
        {
            ragdollSwitcher.EnableRagdoll(true);
        }
    }

    private void OnDisableRigidbody()
    {
        if (hasGoneRagdoll)
        {
            ragdollSwitcher.EnableRagdoll(false);
        }
    }
}
