/*
 * A shot from WeaponScript, which sets damage on each spawned copy. Every fixed step it looks
 * ahead along its path by the distance it flies in that step: what it hits receives "ApplyDamage"
 * with the damage (CreatureUpdate takes it), the impact effect for the surface's layer is left at
 * the hit point, and the bullet is gone; otherwise it flies on. After lifeTime it is removed.
 */
using UnityEngine;

public class Bullet : MonoBehaviour
{
    public float damage;
    public float speed = 300f;
    public float lifeTime = 2f;
    float lifeTimeTime;
    Transform t;

    void Start()
    {
        t = transform;
    }

    void FixedUpdate()
    {
        if (Helpers.TimerUpdated(ref lifeTimeTime, lifeTime))
        {
            Destroy(gameObject);
            return;
        }

        float step = speed * Time.deltaTime;
        RaycastHit hit = new RaycastHit();
        if (Physics.Raycast(t.position, t.forward, out hit, step, Main.BulletsAndProjectilesRaycastLayers))
        {
            hit.collider.SendMessageUpwards("ApplyDamage", damage, SendMessageOptions.DontRequireReceiver);
            GameObject impact = GetImpact(hit.collider.gameObject.layer);
            if (impact)
            {
                Destroy(Instantiate(impact, hit.point, Quaternion.LookRotation(-t.forward)), 2f);
            }
            enabled = false; // the object goes at the end of the frame; no second hit before then
            Destroy(gameObject);
        }
        else
        {
            t.position += t.forward * step;
        }
    }

    static GameObject GetImpact(int layer)
    {
        if (layer == Layers.WoodLayer)
            return Main.WoodImpact;
        if (layer == Layers.StoneLayer || layer == Layers.RocksLayer)
            return Main.StoneImpact;
        if (layer == Layers.MetalLayer)
            return Main.MetalImpact;
        return layer == Layers.CreatureLayer ? null : Main.DirtImpact;
    }
}
