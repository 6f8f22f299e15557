/*
 * On start, the explosion plays its sound and damages each collider in its radius except those on
 * the weapon and bullet layers, with damage falling off linearly with distance. It may attach a
 * fire effect to the nearest hit surface and shakes the camera if the player is inside the radius.
 * The object destroys itself after nine seconds.
 */
using UnityEngine;

public class Explosion : MonoBehaviour
{
  public bool UsesVerySmallFire;
  public AudioClip ExplosionSound;
  public float explosionRadius = 5;
  private float explosionRadiusSqr;
  private float explosionTimeout = 9;
  private AudioSource _soundComponent;
  private string FireName = "Fire";
  private Transform t;

  public void InitSound()
  {
    _soundComponent = (AudioSource)gameObject.AddComponent("AudioSource");
    _soundComponent.playOnAwake = false;
    _soundComponent.volume = Main.SoundEffectsVolume;
    _soundComponent.clip = ExplosionSound;
    _soundComponent.rolloffMode = AudioRolloffMode.Linear;
    Helpers.PlaySoundWithRandomPitch(_soundComponent);
  }

  private void Start()
  {
    explosionRadiusSqr = explosionRadius * explosionRadius;       
    // Example: with ExplosionWaveK 2 and radius 5, power is 2 and baseDamage is 10. A collider
    // whose bounds are 2.5 away then gets 10 * (1 - 0.5) = 5.
    float power = (Main.ExplosionWaveK * Main.ExplosionWaveK) * 0.5f;  
    
    t = transform;
    InitSound();

    float baseDamage = power * explosionRadius;

    Vector3 explosionPos = t.position;
    // The mask selects every layer except WeaponLayer and BulletLayer.
    Collider[] colliders = Physics.OverlapSphere(explosionPos, explosionRadius, ~(1 << Layers.WeaponLayer | 1 << Layers.BulletLayer));

    float minDist = float.PositiveInfinity;
    int minColliderId = 0;

    for (int i = 0; i < colliders.Length; i ++)
    {      
      Collider col = colliders[i];
      // Distance is measured to the nearest point on the collider's bounds, so a collider
      // containing the center gets distance 0 and full damage.
      Vector3 closestPoint = col.ClosestPointOnBounds(explosionPos);
      float distance = Vector3.Distance(closestPoint, explosionPos);
      if (distance < minDist)
      {
        minDist = distance;
        minColliderId = i;
      }      
      float damagePercentage = 1 - Mathf.Clamp01(distance / explosionRadius);
      float damage = damagePercentage * baseDamage;
      col.SendMessageUpwards("ApplyDamage", damage, SendMessageOptions.DontRequireReceiver);
    }

    if (colliders.Length > 0)
    {
      // At most one fire is added per explosion object, found by its child name.
      if (t.FindChild(FireName) == null)
      {
        Vector3 explosionPos2 = t.position;   
        Ray ray = new Ray();
        ray.origin = explosionPos2;
        // The ray goes from the center toward the nearest collider's transform position, up to
        // twice the radius, to find a surface point for the fire. If the ray misses, no fire is
        // made.
        ray.direction = (colliders[minColliderId].transform.position - explosionPos2).normalized;
        RaycastHit hitInfo = new RaycastHit();
        if (colliders[minColliderId].Raycast(ray, out hitInfo, explosionRadius * 2))
        {      
          Transform fireTransform = (Instantiate(UsesVerySmallFire ? Main.VerySmallFirePrefab : Main.SmallFirePrefab) as GameObject).transform;
          fireTransform.name = FireName;
          fireTransform.position = hitInfo.point;  
          fireTransform.parent = t;
          fireTransform.up = hitInfo.normal; 
        }
      }
    }

    if ((Main.t.position - explosionPos).sqrMagnitude < explosionRadiusSqr)
    {
      CameraShake.ExplosionK = 1.0f;
    }

    Destroy(gameObject, explosionTimeout);    
  }
}
