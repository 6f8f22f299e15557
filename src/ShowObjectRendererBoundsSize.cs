/*
 * Combines renderer bounds into one box. The array overload seeds the result with the first
 * renderer's bounds and grows it with Encapsulate, and the Transform overload gathers renderers
 * from the object and its children. An empty array yields a zero-size box at the origin.
 */
using UnityEngine;

[ExecuteInEditMode]
public class ShowObjectRendererBoundsSize : MonoBehaviour
{
    public Vector3 ObjectRendererBoundsSize;

    public static Bounds GetSummaryBoundsOfAllObjectRenderers(Renderer[] gRenderers)
    {
        bool first = true;
        Bounds result = new Bounds();

        foreach (Renderer r in gRenderers)
        {
            Bounds b = r.bounds;
            if (first)
            {
                first = false;
                result = b;
            }
            else
            {
                result.Encapsulate(b);

            }
        }
        return result;
    }

    public static Bounds GetSummaryBoundsOfAllObjectRenderers(Transform t)
    {
        Renderer[] gRenderers = t.GetComponentsInChildren<Renderer>();
        return GetSummaryBoundsOfAllObjectRenderers(gRenderers);
    }
    void Update() {
    }
}
