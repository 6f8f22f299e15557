using UnityEngine;

public class GravityForce : MonoBehaviour
{
  public static void UpdateGravity()
  {
    Vector3 planetCenter = Main.ct.position.normalized;
    Vector3 newGravity = 9.81f * planetCenter;
    Physics.gravity = -newGravity;
  }
}
