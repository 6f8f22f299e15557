// Stand-in for the Unity 4 component shortcuts (Unity is not here): component.rigidbody, .collider,
// .renderer, .animation, .audio, .light, .camera and the ones the scripts use on GameObject, each the
// GetComponent of that type.
namespace UnityEngine
{
    public partial class Component
    {
        public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
        public Collider collider { get { return GetComponent<Collider>(); } }
        public Renderer renderer { get { return GetComponent<Renderer>(); } }
        public Animation animation { get { return GetComponent<Animation>(); } }
        public AudioSource audio { get { return GetComponent<AudioSource>(); } }
        public Light light { get { return GetComponent<Light>(); } }
        public Camera camera { get { return GetComponent<Camera>(); } }
    }

    public sealed partial class GameObject
    {
        public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
        public Collider collider { get { return GetComponent<Collider>(); } }
        public Renderer renderer { get { return GetComponent<Renderer>(); } }
        public Animation animation { get { return GetComponent<Animation>(); } }
    }
}
