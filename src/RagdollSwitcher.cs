using UnityEngine;

public class RagdollSwitcher : KTMonoBehaviour
{
    public void EnableRagdoll(bool enable)
    {
        Rigidbody[] ragKnobsTemp = gameObject.GetComponentsInChildren<Rigidbody>();
        Collider[] colliders = gameObject.GetComponentsInChildren<Collider>();

        for (int i = 0; i < colliders.Length; i++)
        {
            colliders[i].enabled = enable;
        }

        for (int i = 0; i < ragKnobsTemp.Length; i++)
        {
            ragKnobsTemp[i].isKinematic = !enable;

            if (enable)
            {
                ragKnobsTemp[i].WakeUp();
            }
        }
    }
}
