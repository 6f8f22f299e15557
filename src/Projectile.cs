/*
 * Drives a fired projectile in the physics step. With a nonzero destroyDelay it acts as a fuse and
 * explodes after that time. Otherwise it raycasts 5 units ahead each step and, on a hit, explodes
 * snapped to the hit point and parented to what it struck. In either case it is removed without
 * exploding once timeOut of 10 seconds passes.
 */
using UnityEngine;


[RequireComponent(typeof(Rigidbody))]
public class Projectile : MonoBehaviour
{

    float timeOut = 10f;
    public GameObject explosion;
    public float destroyDelay;
    float destroyDelayTime;
    float timeOutTime;
    Transform t;

    void Start()
    {
        t = transform;
    }
    void FixedUpdate()
    {
        if (!Helpers.TimerUpdated(ref timeOutTime, timeOut))
        {
            if (destroyDelay != 0)
            {
                if (Helpers.TimerUpdated(ref destroyDelayTime, destroyDelay))
                {
                    Explode();
                }
            }
            else
            {
                RaycastHit hit = new RaycastHit();
                if (Physics.Raycast(t.position, t.forward, out hit, 5f, Main.BulletsAndProjectilesRaycastLayers))
                {
                    t.position = hit.point;
                    Explode(hit.collider.transform);
                }
            }
        }
        else
        {
            Destroy(gameObject);
        }
    }

    void Explode(Transform parent = null)
    {
        Transform explosionTransform = (Instantiate(explosion, t.position, t.rotation) as GameObject).transform;
        if (parent)
        {
            explosionTransform.parent = parent;
        }
        Destroy(gameObject);
    }
}
