// Stand-in for UnityEngine.GameObject (Unity is not here): components, activation with the
// MonoBehaviour lifecycle, tags and layers, Find, SendMessage/SendMessageUpwards.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Builds scene objects that keep their components in a list and join a static scene list
    /// unless made while assets are built. An object is live only when it is no asset and it and
    /// all its parents are active. Changes to that state, through SetActive, AddComponent or
    /// DestroyNow, activate or deactivate the behaviours of its hierarchy. Find, tag lookups and
    /// messages work over these lists.
    /// </summary>
    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

    public sealed partial class GameObject : Object
    {
        // Objects of the loaded scenes (assets in the Resources table are not among them).
        internal static readonly List<GameObject> sceneObjects = new List<GameObject>();
        // Set while the host builds assets (prefabs): such objects get no lifecycle calls.
        internal static bool buildingAssets;

        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelfValue = true;
        internal bool dontDestroyOnLoad;
        internal bool isAsset;
        readonly Transform transformValue;

        /// <summary>
        /// Any string can be assigned here, while Unity throws when the tag is not defined in the
        /// Tag Manager.
        /// </summary>
        public string tag = "Untagged";
        public int layer;

        public GameObject(string name) : this(name, true) { }
        public GameObject(string name, params Type[] components) : this(name, true)
        {
            foreach (Type t in components) AddComponent(t);
        }

        internal GameObject(string name, bool live)
        {
            this.name = name;
            isAsset = buildingAssets || !live;
            if (!buildingAssets) sceneObjects.Add(this);
            transformValue = new Transform();
            Attach(transformValue);
        }

        public Transform transform { get { return transformValue; } }
        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return activeSelfValue; } }
        public bool activeInHierarchy
        {
            get
            {
                for (Transform t = transformValue; t != null; t = t.parent)
                    if (!t.gameObject.activeSelfValue) return false;
                return !destroyed;
            }
        }
        internal bool IsLive { get { return !isAsset && activeInHierarchy; } }

        internal void Attach(Component c)
        {
            c.gameObject = this;
            c.name = name;
            components.Add(c);
        }

        public override string name
        {
            get { return base.name; }
            set { base.name = value; foreach (Component c in components) c.name = value; }
        }

        // ---- components ----
        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type type)
        {
            foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (req.type != null && GetComponent(req.type) == null && !req.type.IsAbstract) AddComponent(req.type);
            var c = (Component)Activator.CreateInstance(type, true);
            Attach(c);
            if (IsLive && c is MonoBehaviour mb) mb.Activate();
            return c;
        }
        public Component AddComponent(string className)
        {
            Type type = FindType(className);
            return type == null ? null : AddComponent(type);
        }

        internal static Type FindType(string className)
        {
            foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type t = a.GetType(className) ?? a.GetType("UnityEngine." + className);
                if (t != null && typeof(Component).IsAssignableFrom(t)) return t;
            }
            return null;
        }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
        public Component GetComponent(Type type) { return components.FirstOrDefault(c => type.IsInstanceOfType(c) && !c.destroyed); }
        public T[] GetComponents<T>() { return components.Where(c => c is T && !c.destroyed).Cast<T>().ToArray(); }
        public Component[] GetComponents(Type type) { return components.Where(c => type.IsInstanceOfType(c) && !c.destroyed).ToArray(); }

        public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }
        public T GetComponentInChildren<T>(bool includeInactive) { return GetComponentsInChildren<T>(includeInactive).FirstOrDefault(); }
        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return GetComponentsInChildren(typeof(T), includeInactive).Cast<T>().ToArray(); }
        public Component[] GetComponentsInChildren(Type type, bool includeInactive = false)
        {
            var found = new List<Component>();
            CollectInChildren(type, includeInactive, found);
            return found.ToArray();
        }
        void CollectInChildren(Type type, bool includeInactive, List<Component> found)
        {
            if (!includeInactive && !activeInHierarchy) return;
            found.AddRange(GetComponents(type));
            foreach (Transform child in transformValue.children) child.gameObject.CollectInChildren(type, includeInactive, found);
        }
        /// <summary>
        /// This walks every parent whether it is active or not, while Unity's GetComponentInParent
        /// skips inactive objects by default.
        /// </summary>
        public T GetComponentInParent<T>()
        {
            for (Transform t = transformValue; t != null; t = t.parent)
            {
                T c = t.gameObject.GetComponent<T>();
                if (c != null) return c;
            }
            return default(T);
        }

        // ---- activation ----
        public void SetActive(bool value)
        {
            if (value == activeSelfValue) return;
            bool wasLive = IsLive;
            activeSelfValue = value;
            if (!wasLive && IsLive) Awaken();
            else if (wasLive && !IsLive) Deactivate();
        }

        // Awake/OnEnable for every behaviour that has just become live in this hierarchy.
        internal void Awaken()
        {
            if (!IsLive) return;
            foreach (MonoBehaviour mb in GetComponentsInChildren<MonoBehaviour>(false)) mb.Activate();
        }

        void Deactivate()
        {
            foreach (MonoBehaviour mb in GetComponentsInChildren<MonoBehaviour>(true)) mb.Deactivate();
        }

        public bool CompareTag(string tag) { return this.tag == tag; }

        // ---- find ----
        public static GameObject Find(string name)
        {
            if (name.Contains("/"))
            {
                string[] parts = name.Trim('/').Split(new[] { '/' }, 2);
                foreach (GameObject root in Roots())
                    if (root.name == parts[0] && root.activeInHierarchy)
                    {
                        Transform t = parts.Length == 1 ? root.transform : root.transform.Find(parts[1]);
                        if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
                    }
                return null;
            }
            return sceneObjects.FirstOrDefault(g => !g.isAsset && g.name == name && g.activeInHierarchy);
        }
        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            return sceneObjects.Where(g => !g.isAsset && g.tag == tag && g.activeInHierarchy).ToArray();
        }
        internal static IEnumerable<GameObject> Roots() { return sceneObjects.Where(g => !g.isAsset && g.transform.parent == null).ToArray(); }

        // ---- messages ----
        public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }
        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            bool received = false;
            foreach (MonoBehaviour mb in GetComponents<MonoBehaviour>())
                received |= mb.Receive(methodName, value);
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }
        /// <summary>
        /// The options argument is ignored and each level is sent without requiring a receiver, so
        /// nothing is logged when no script answers, while Unity logs an error under
        /// RequireReceiver.
        /// </summary>
        public void SendMessageUpwards(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            for (Transform t = transformValue; t != null; t = t.parent)
                t.gameObject.SendMessage(methodName, value, SendMessageOptions.DontRequireReceiver);
        }

        internal override void DestroyNow()
        {
            if (destroyed) return;
            foreach (Transform child in transformValue.children.ToArray()) child.gameObject.DestroyNow();
            if (IsLive) Deactivate();
            // Every script's OnDestroy runs while its siblings can still be reached, as in Unity.
            foreach (Component c in components.ToArray())
                if (c is MonoBehaviour mb) mb.Destroyed();
            foreach (Component c in components.ToArray()) c.destroyed = true;
            transformValue.SetParent(null, false);
            sceneObjects.Remove(this);
            base.DestroyNow();
        }
    }
}
