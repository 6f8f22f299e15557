// Stand-in for Virtual Controls Suite's VCTouchController (the package is not here): Instance holds
// the live touches, mirrored each frame (after Update, before LateUpdate) from Input.touches into
// VCTouchWrapper objects kept per finger. A finger gone from Input.touches turns Ended and leaves the list.
using System.Collections.Generic;
using UnityEngine;

public class VCTouchController
{
    static VCTouchController instance;
    public static VCTouchController Instance
    {
        get
        {
            if (instance == null) { instance = new VCTouchController(); EngineLoop.Updated += instance.Mirror; }
            return instance;
        }
    }

    public List<VCTouchWrapper> touches = new List<VCTouchWrapper>();

    void Mirror()
    {
        var seen = new List<VCTouchWrapper>();
        foreach (Touch touch in Input.touches)
        {
            VCTouchWrapper w = touches.Find(x => x.fingerId == touch.fingerId);
            if (w == null) touches.Add(w = new VCTouchWrapper(touch)); else w.Set(touch);
            seen.Add(w);
        }
        foreach (VCTouchWrapper w in touches.ToArray())
            if (!seen.Contains(w)) { w.phase = TouchPhase.Ended; touches.Remove(w); }
    }
}
