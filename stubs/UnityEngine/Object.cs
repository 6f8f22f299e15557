// Stand-in for UnityEngine.Object and the script attributes (Unity is not here): the destroyed-object
// "== null" rule, Instantiate cloning whole hierarchies with their serialized fields, delayed Destroy,
// DontDestroyOnLoad and FindObject(s)OfType over the live scene.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Class)] public class ExecuteInEditMode : Attribute { }
    /// <summary>
    /// Only the parameterless constructor exists here; Unity's Multiline also takes a line count.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)] public class Multiline : Attribute { public Multiline() { } }
    /// <summary>
    /// The bounds are dropped here, while Unity's RangeAttribute keeps them in its min and max
    /// fields.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)] public class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }

    /// <summary>
    /// Only the one-type constructor and a single type field exist here; Unity's RequireComponent
    /// also accepts two or three types.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute
    {
        public Type type;
        public RequireComponent(Type type) { this.type = type; }
    }

    public class Object
    {
        static int nextId = 1;
        readonly int instanceId = nextId++;
        internal bool destroyed;
        string objectName = "";

        public virtual string name { get { return objectName; } set { objectName = value; } }

        public int GetInstanceID() { return instanceId; }
        public override int GetHashCode() { return instanceId; }
        public override bool Equals(object other) { return other is Object o ? this == o : false; }
        public override string ToString() { return name + " (" + GetType().Name + ")"; }

        static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }
        public static bool operator ==(Object a, Object b)
        {
            if (IsNull(a) || IsNull(b)) return IsNull(a) && IsNull(b);
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return !IsNull(o); }

        // ---- Destroy ----
        public static void Destroy(Object obj) { Destroy(obj, 0f); }
        public static void Destroy(Object obj, float t)
        {
            if (IsNull(obj)) return;
            EngineLoop.ScheduleDestroy(obj, t);
        }

        internal virtual void DestroyNow() { destroyed = true; }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go != null) go.transform.root.gameObject.dontDestroyOnLoad = true;
        }

        // ---- Find ----
        public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
        public static Object FindObjectOfType(Type type)
        {
            Object[] all = FindObjectsOfType(type);
            return all.Length > 0 ? all[0] : null;
        }
        public static T[] FindObjectsOfType<T>() where T : Object { return Array.ConvertAll(FindObjectsOfType(typeof(T)), o => (T)o); }
        public static Object[] FindObjectsOfType(Type type)
        {
            var found = new List<Object>();
            foreach (GameObject go in GameObject.sceneObjects.ToArray())
            {
                if (!go.activeInHierarchy) continue;
                if (type.IsInstanceOfType(go)) found.Add(go);
                foreach (Component c in go.components)
                    if (type.IsInstanceOfType(c) && (!(c is Behaviour b) || b.enabled)) found.Add(c);
            }
            return found.ToArray();
        }

        // ---- Instantiate ----
        public static Object Instantiate(Object original) { return Instantiate(original, null, false); }
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            Object clone = Instantiate(original, null, false);
            Transform t = TransformOf(clone);
            t.position = position;
            t.rotation = rotation;
            return clone;
        }
        public static Object Instantiate(Object original, Transform parent) { return Instantiate(original, parent, false); }
        public static Object Instantiate(Object original, Transform parent, bool instantiateInWorldSpace)
        {
            if (IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            if (!(original is GameObject) && !(original is Component))
            {
                // The clone gets every instance field that is neither static nor readonly, private
                // ones included. Unity copies only the asset's serialized fields.
                var asset = (Object)CloneFields(original, new Dictionary<object, object>(), true);
                asset.name = original.name + "(Clone)";
                return asset;
            }

            GameObject source = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<object, object>();
            GameObject copy = CloneHierarchy(source, map);
            foreach (var pair in map)
                if (pair.Key is Component c && !(c is Transform))
                    CopyFields(c, (Component)pair.Value, map, c.GetType().Assembly == typeof(Object).Assembly);
            copy.name = source.name + "(Clone)";
            if (parent != null) copy.transform.SetParent(parent, instantiateInWorldSpace);
            foreach (object o in map.Values) if (o is GameObject g) g.isAsset = false;
            copy.Awaken();
            return original is GameObject ? copy : (Object)map[original];
        }
        public static T Instantiate<T>(T original) where T : Object { return (T)Instantiate((Object)original); }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return (T)Instantiate((Object)original, position, rotation); }
        public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)Instantiate((Object)original, parent, false); }

        static Transform TransformOf(Object o) { return o as Transform ?? (o as GameObject)?.transform ?? ((Component)o).transform; }

        static GameObject CloneHierarchy(GameObject source, Dictionary<object, object> map)
        {
            var copy = new GameObject(source.name, false);
            map[source] = copy;
            copy.tag = source.tag;
            copy.layer = source.layer;
            copy.activeSelfValue = source.activeSelf;
            Transform st = source.transform, ct = copy.transform;
            ct.localPosition = st.localPosition;
            ct.localRotation = st.localRotation;
            ct.localScale = st.localScale;
            map[st] = ct;
            foreach (Component c in source.components)
            {
                if (c is Transform) continue;
                var cc = (Component)Activator.CreateInstance(c.GetType(), true);
                if (c is Behaviour b) ((Behaviour)cc).enabledValue = b.enabledValue;
                copy.Attach(cc);
                map[c] = cc;
            }
            foreach (Transform child in st.children.ToArray())
                CloneHierarchy(child.gameObject, map).transform.SetParent(ct, false);
            return copy;
        }

        static bool IsSerialized(FieldInfo f, bool allFields)
        {
            if (f.IsStatic || f.IsInitOnly || f.IsNotSerialized) return false;
            return allFields || f.IsPublic || f.IsDefined(typeof(SerializeField), true);
        }

        static IEnumerable<FieldInfo> Fields(Type type)
        {
            for (Type t = type; t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    yield return f;
        }

        static void CopyFields(object from, object to, Dictionary<object, object> map, bool allFields)
        {
            foreach (FieldInfo f in Fields(from.GetType()))
                if (IsSerialized(f, allFields) && !typeof(Delegate).IsAssignableFrom(f.FieldType))
                    f.SetValue(to, CopyValue(f.GetValue(from), map, allFields));
        }

        // References to objects inside the cloned hierarchy point at their copies; other Objects are
        // shared; plain serializable values (arrays, lists, [Serializable] classes) are copied.
        static object CopyValue(object value, Dictionary<object, object> map, bool allFields)
        {
            // A null field stays null in the copy. Unity's serializer instead gives null arrays,
            // lists and serializable class fields new empty values in a clone.
            if (value == null || value is string || value.GetType().IsPrimitive || value.GetType().IsEnum) return value;
            if (value is Object o) return map.TryGetValue(o, out object mapped) ? mapped : o;
            if (value is Array array)
            {
                Array copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++) copy.SetValue(CopyValue(array.GetValue(i), map, allFields), i);
                return copy;
            }
            if (value is IList list && value.GetType().IsGenericType)
            {
                var copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in list) copy.Add(CopyValue(item, map, allFields));
                return copy;
            }
            // A type marked serializable that Unity does not serialize, such as Dictionary, is
            // still copied field by field here, while Unity leaves it out of the clone.
            if (value.GetType().IsValueType || value.GetType().IsSerializable) return CloneFields(value, map, allFields);
            return value;
        }

        static object CloneFields(object value, Dictionary<object, object> map, bool allFields)
        {
            // Primitives and the engine's own structs (vectors, colours ...) are copied by value as they are.
            if (value.GetType().IsPrimitive || value.GetType().IsValueType && value.GetType().Assembly == typeof(Object).Assembly) return value;
            object copy = value.GetType().IsValueType ? value : Activator.CreateInstance(value.GetType(), true);
            foreach (FieldInfo f in Fields(value.GetType()))
                if (!f.IsStatic && !f.IsInitOnly) f.SetValue(copy, CopyValue(f.GetValue(value), map, allFields));
            return copy;
        }
    }
}
