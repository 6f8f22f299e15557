/*
 * Records the layer of the most recent collision, or -1 before the first collision and after any
 * contact ends.
 */
using UnityEngine;

public class CharacterCollisionUpdate : MonoBehaviour
{
    public int Collided { get; set; }

    void OnCollisionEnter(Collision collision)
    {
        Collided = collision.collider.gameObject.layer;
    }

    void OnCollisionExit()
    {
        Collided = -1;
    }

    void Start()
    {
        Collided = -1;
    }
}
