/*
 * Steps from p across the curved world by BatchWidth per grid cell: first |xm| steps along one
 * tangent, then |zm| steps along another. The local up is recomputed from the current point at
 * each step.
 */
using UnityEngine;

public class BatchesHelpers : MonoBehaviour
{
    public static Vector3 GetBatchPosition(Vector3 p, float BatchWidth, int xm, int zm)
    {
        Vector3 bp = p;
        float dx = Mathf.Sign(xm);
        float dz = Mathf.Sign(zm);
        int xma = Mathf.Abs(xm);
        int zma = Mathf.Abs(zm);
        for (int i = 0; i < xma; i++)
        {
            Vector3 up = bp.normalized;
            Vector3 cv = Vector3.Cross(Vector3.right, up);
            Vector3 cvBitangent = Vector3.Cross(cv, up);
                // The result drifts off the sphere, and the caller normalises it.
                bp += dx*BatchWidth * cvBitangent;
        }
        for (int i = 0; i < zma; i++)
        {
            Vector3 up = bp.normalized;
            Vector3 cv = Vector3.Cross(Vector3.right, up);
                bp += dz * BatchWidth * cv;
        }
        return bp;
    }
}
