// Stand-in for UnityEngine's LayerMask (Unity is not here): a bit mask that converts to and from
// int; layer names come from LayerMask.layerNames, a 32-entry table the host fills (index =
// layer). Unity's built-in layers are there from the start.
namespace UnityEngine
{
    public struct LayerMask
    {
        int mask;

        public static string[] layerNames =
        {
            "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI", null, null,
            null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null,
            null, null, null, null, null, null, null, null
        };

        public static implicit operator int(LayerMask m) => m.mask;
        public static implicit operator LayerMask(int i) => new LayerMask { mask = i };

        public static int NameToLayer(string layerName)
        {
            for (int i = 0; i < layerNames.Length; i++)
                if (!string.IsNullOrEmpty(layerNames[i]) && layerNames[i] == layerName) return i;
            return -1;
        }
    }
}
