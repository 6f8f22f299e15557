/*
 * The game's shared small helpers: frame timers, change detection, easing that lands exactly on its
 * target (callers compare the result with ==), shuffled index lists, nearest and nearby positions,
 * the interface plane mesh and its facing, colour and bounds utilities, sounds with a random pitch,
 * and the curves the vegetation builder bends its meshes with.
 */
using UnityEngine;
using System.Collections.Generic;

public static class Helpers
{
    /// <summary>
    /// Adds this frame's time; once the period is reached it returns true and the timer restarts at
    /// exactly 0 (LodUpdate tests Main.LodsUpdateTime == 0 for that frame).
    /// </summary>
    public static bool TimerUpdated(ref float time, float period)
    {
        time += Time.deltaTime;
        if (time >= period)
        {
            time = 0;
            return true;
        }
        return false;
    }

    /// <summary>
    /// True when current differs from last, which then takes current.
    /// </summary>
    public static bool LastNotEqualCurrent<T>(ref T last, T current)
    {
        if (EqualityComparer<T>.Default.Equals(last, current))
            return false;
        last = current;
        return true;
    }

    public static float SlowlySetBase(float value, float target, float step)
    {
        return Mathf.Abs(target - value) <= step ? target : value + Mathf.Sign(target - value) * step;
    }

    /// <summary>
    /// Steps along the straight line to the target, so all components arrive together.
    /// </summary>
    public static Vector3 SlowlySetDiagonally(Vector3 value, Vector3 target, float step)
    {
        Vector3 d = target - value;
        float m = d.magnitude;
        return m <= step ? target : value + d / m * step;
    }

    /// <summary>
    /// A point on an ellipse with the given half-axes; t counts whole turns.
    /// </summary>
    public static Vector2 GetCosSinWave(Vector2 amplitude, float t)
    {
        float a = t * 2f * Mathf.PI;
        return new Vector2(Mathf.Cos(a) * amplitude.x, Mathf.Sin(a) * amplitude.y);
    }

    /// <summary>
    /// The numbers 0..n-1 in random order (empty for 0).
    /// </summary>
    public static List<int> GenerateRandomNumbersList(int n)
    {
        List<int> l = new List<int>();
        for (int i = 0; i < n; i++)
            l.Add(i);
        for (int i = n - 1; i > 0; i--)
        {
            int j = Random.Range(0, i + 1);
            int x = l[i];
            l[i] = l[j];
            l[j] = x;
        }
        return l;
    }

    /// <summary>
    /// Index of the position nearest to p, or -1 for an empty list.
    /// </summary>
    public static int FindNearestPositionFromList(List<Vector3> l, Vector3 p)
    {
        int n = -1;
        float d = float.PositiveInfinity;
        for (int i = 0; i < l.Count; i++)
        {
            float di = (l[i] - p).sqrMagnitude;
            if (di < d)
            {
                d = di;
                n = i;
            }
        }
        return n;
    }

    /// <summary>
    /// Index of the first position closer to p than the square root of dSqr, or -1.
    /// </summary>
    public static int PositionNearPosition(List<Vector3> l, Vector3 p, float dSqr)
    {
        for (int i = 0; i < l.Count; i++)
            if ((l[i] - p).sqrMagnitude < dSqr)
                return i;
        return -1;
    }

    /// <summary>
    /// Screen width over height: a viewport square of width s is s * this high.
    /// </summary>
    public static float GetResolutionAspect()
    {
        return (float)Screen.width / Screen.height;
    }

    /// <summary>
    /// A width by length grid in the XZ plane, centred on the origin and facing down, its texture's
    /// u running along -X and v along +Z: rotated by Euler(-90, 0, 180), as Interface does, it faces
    /// a camera looking along +Z and its texture reads left to right.
    /// </summary>
    public static Mesh InstantiatePlaneMesh(float width, float length, int xSegments, int zSegments, bool twoSided)
    {
        Vector3[] v = new Vector3[(xSegments + 1) * (zSegments + 1)];
        Vector2[] uv = new Vector2[v.Length];
        for (int z = 0, i = 0; z <= zSegments; z++)
            for (int x = 0; x <= xSegments; x++, i++)
            {
                uv[i] = new Vector2((float)x / xSegments, (float)z / zSegments);
                v[i] = new Vector3((0.5f - uv[i].x) * width, 0, (uv[i].y - 0.5f) * length);
            }
        List<int> tr = new List<int>();
        for (int z = 0; z < zSegments; z++)
            for (int x = 0; x < xSegments; x++)
            {
                int a = z * (xSegments + 1) + x, b = a + xSegments + 1;
                tr.AddRange(new int[] { a, b, a + 1, b, b + 1, a + 1 });
            }
        if (twoSided)
            for (int i = 0, n = tr.Count; i < n; i += 3)
                tr.AddRange(new int[] { tr[i], tr[i + 2], tr[i + 1] });
        Mesh m = new Mesh();
        m.vertices = v;
        m.uv = uv;
        m.triangles = tr.ToArray();
        m.RecalculateNormals();
        m.RecalculateBounds();
        return m;
    }

    public static void RotateMesh(Mesh m, Quaternion q)
    {
        Vector3[] v = m.vertices;
        for (int i = 0; i < v.Length; i++)
            v[i] = q * v[i];
        m.vertices = v;
        m.RecalculateNormals();
        m.RecalculateBounds();
    }

    public static int GetLayerCullingMask(string layerName)
    {
        return 1 << LayerMask.NameToLayer(layerName);
    }

    public static Color ChangeColorAlpha(Color c, float a)
    {
        return new Color(c.r, c.g, c.b, a);
    }

    public static Vector3[] GetBoundsCorners(Bounds b)
    {
        Vector3 n = b.min, x = b.max;
        return new Vector3[]
        {
            new Vector3(n.x, n.y, n.z), new Vector3(x.x, n.y, n.z), new Vector3(n.x, x.y, n.z), new Vector3(x.x, x.y, n.z),
            new Vector3(n.x, n.y, x.z), new Vector3(x.x, n.y, x.z), new Vector3(n.x, x.y, x.z), new Vector3(x.x, x.y, x.z)
        };
    }

    /// <summary>
    /// Turns t as the camera is turned, so a plane seen by it always shows the same face.
    /// </summary>
    public static void LookAtCameraWithConstantView(Transform t, Camera c)
    {
        t.rotation = c.transform.rotation;
    }

    /// <summary>
    /// Every period, measures whether a has come within the square root of dSqr of b; true only on
    /// the check where that turns from far to near.
    /// </summary>
    public static bool IsTransformBecomedNearTransform(Transform a, Transform b, float dSqr, ref float time, float period, ref bool lastNear, bool near)
    {
        if (!TimerUpdated(ref time, period))
            return false;
        near = (a.position - b.position).sqrMagnitude < dSqr;
        return LastNotEqualCurrent(ref lastNear, near) && near;
    }

    public static void PlaySoundWithRandomPitch(AudioSource s)
    {
        s.pitch = Random.Range(0.9f, 1.1f);
        s.Play();
    }

    /// <summary>
    /// k * x^power: 0 at x = 0 and k at x = 1; a negative k bends the other way.
    /// </summary>
    public static float Interpolation(float x, float k, int power)
    {
        return k * (float)System.Math.Pow(x, power);
    }

    /// <summary>
    /// A random value in range.x..range.y, drawn more often near the two ends than in the middle.
    /// </summary>
    public static float GetRandomKInterpolatedEdged(Vector2 range)
    {
        float t = Random.Range(-1f, 1f);
        float edged = Mathf.Sign(t) * (1f - Interpolation(1f - Mathf.Abs(t), 1f, 2));
        return Mathf.Lerp(range.x, range.y, (edged + 1f) * 0.5f);
    }
}
