// Helper for the service-package stand-ins (Unity IAP, the ad networks, Remote Config; not a Unity
// API): runs an SDK's answer on the next frame of EngineLoop, as those SDKs answer asynchronously.
// An exception in the answer is logged and the frame goes on, as in Unity.
using System;

namespace UnityEngine
{
    internal static class NextFrame
    {
        internal static void Run(Action answer)
        {
            Action once = null;
            once = () =>
            {
                EngineLoop.Updated -= once;
                try { answer(); }
                catch (Exception e) { EngineLoop.ReportException(e); }
            };
            EngineLoop.Updated += once;
        }
    }
}
