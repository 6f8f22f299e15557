/*
 * Explodes only once. It shows the effect and moves it to the parent so the effect outlives this
 * object, which is destroyed after destroyDelay.
 */
using UnityEngine;

public class ToExplode : KTMonoBehaviour
{
    [SerializeField] private float destroyDelay = 3.0f;
    [SerializeField] private GameObject explosionEffect;
    bool hasExploded;

    public void Explode()
    {
        if (!hasExploded)
        {
            hasExploded = true;
            explosionEffect.SetActive(true);
            explosionEffect.transform.SetParent(transform.parent);
            Destroy(gameObject, destroyDelay);
        }
    }
}
