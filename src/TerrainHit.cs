/*
 * Treats the terrain as a sphere of radius worldRadius centered at the origin. Positions are p's
 * direction scaled to the radius plus an offset, and rotations turn up to point outward along that
 * direction.
 */
using UnityEngine;

public class TerrainHit : MonoBehaviour
{
    public static Quaternion GetRotationOnTerrain(Vector3 p)
    {
        return Quaternion.FromToRotation(Vector3.up, p.normalized);
    }
    public static Vector3 GetPositionOnTerrain(Vector3 p, float OffsetY = 0)
    {
        Vector3 n = p.normalized;

        // Only p's direction matters: (0, 0, 1) with offset 2 gives (0, 0, 9002).
        return n * Settings.worldRadius + n * OffsetY;
    }
    public static void SetTransformOnTerrain(Transform t, Vector3 p, float AddHeight = 0)
    {
        t.position = GetPositionOnTerrain(p, AddHeight);

        t.rotation = GetRotationOnTerrain(p);
    }
}
