/*
 * Points gravity at the world origin with strength 9.81, along the line through Main.ct's
 * position.
 */
using UnityEngine;

public class GravityForce : MonoBehaviour
{
  public static void UpdateGravity()
  {
    Vector3 up = Main.ct.position.normalized;
    Vector3 newGravity = 9.81f * up;
    Physics.gravity = -newGravity;
  }
}
