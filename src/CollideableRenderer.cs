/*
 * Relays Unity's visibility messages for the renderer on this GameObject to events; Collideable
 * adds it at runtime and subscribes, and OnDestroy clears all subscribers.
 */
using UnityEngine;


public class CollideableRenderer : KTMonoBehaviour
{
    public delegate void VisibilityToggleDelegate();
    public event VisibilityToggleDelegate OnRendererBecameVisible;
    public event VisibilityToggleDelegate OnRendererBecameInVisible;
    private void OnDestroy()
    {
        OnRendererBecameVisible = null;
        OnRendererBecameInVisible = null;
    }

    private void OnBecameVisible()
    {
        if (OnRendererBecameVisible != null)
        {
            OnRendererBecameVisible();
        }
    }

    private void OnBecameInvisible()
    {
        if (OnRendererBecameInVisible != null)
        {
            OnRendererBecameInVisible();
        }
    }
}
