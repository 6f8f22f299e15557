/*
 * Triggers the assigned ToExplode once, on the first collision its Collideable reports;
 * hasExploded guards against the repeats that every later player contact would send.
 */
using UnityEngine;


[RequireComponent(typeof(Collideable))]
public class Exploder : KTMonoBehaviour
{
    [SerializeField] private ToExplode toExplodeObj;

    private bool hasExploded;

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
        if (!hasExploded)
        {
            hasExploded = true;
            toExplodeObj.Explode();
        }
    }
}
