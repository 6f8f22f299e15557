/*
 * Switches ragdoll physics on or off for the rigidbodies and colliders on this object and its
 * children.
 */
using UnityEngine;

public class RagdollSwitcher : KTMonoBehaviour
{
    public void EnableRagdoll(bool enable)
    {
        Rigidbody[] rigidbodies = gameObject.GetComponentsInChildren<Rigidbody>();
        Collider[] colliders = gameObject.GetComponentsInChildren<Collider>();

        for (int i = 0; i < colliders.Length; i++)
        {
            colliders[i].enabled = enable;
        }

        for (int i = 0; i < rigidbodies.Length; i++)
        {
            rigidbodies[i].isKinematic = !enable;

            if (enable)
            {
                // Woken so the newly dynamic bodies start simulating at once.
                rigidbodies[i].WakeUp();
            }
        }
    }
}
