/*
 * Sets objects on fire when particles hit them. A SmallFire prefab is placed where a ray from the
 * character toward the object meets its collider, parented to it and named Fire, so further hits
 * skip the object until the fire is destroyed after 11 seconds.
 */
using UnityEngine;

public class ParticleCollisionUpdate : MonoBehaviour
{
    string FireName = "Fire";
    void OnParticleCollision(GameObject o)
    {
        Transform t = o.transform;

        if (!t.FindChild(FireName))
        {

            Vector3 tp = t.position;
            Collider c = t.collider;

            Vector3 p = Main.t.position;

            Ray r = new Ray();
            r.origin = p;
            r.direction = (tp - p).normalized;

            RaycastHit hit = new RaycastHit();

            // No fire appears if that hit point is more than 5 units from the character.
            if (c.Raycast(r, out hit, 5f))
            {
                Transform fireT = (Instantiate(Main.SmallFirePrefab) as GameObject).transform;

                fireT.name = FireName;
                fireT.position = hit.point;
                fireT.parent = t;

                fireT.up = Vector3.forward;

                Destroy(fireT.gameObject, 11f);
            }
        }
    }
}
