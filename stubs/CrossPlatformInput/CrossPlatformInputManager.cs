// Stand-in for Standard Assets' CrossPlatformInputManager (not here): axes come from Input's axes,
// which the host sets.
namespace UnityStandardAssets.CrossPlatformInput
{
    public static class CrossPlatformInputManager
    {
        public static float GetAxis(string name) { return UnityEngine.Input.GetAxis(name); }
    }
}
