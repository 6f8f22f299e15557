// Stand-in for UnityEngine.Component, Behaviour and MonoBehaviour (Unity is not here): the script
// lifecycle called by reflection as Unity calls it (Awake, OnEnable, Start, FixedUpdate, Update,
// LateUpdate, OnGUI, OnDisable, OnDestroy), Invoke and coroutines run by EngineLoop, messages.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public partial class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }

        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
        public T[] GetComponents<T>() { return gameObject.GetComponents<T>(); }
        public T GetComponentInChildren<T>() { return gameObject.GetComponentInChildren<T>(); }
        public T[] GetComponentsInChildren<T>() { return gameObject.GetComponentsInChildren<T>(); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return gameObject.GetComponentsInChildren<T>(includeInactive); }
        public bool CompareTag(string tag) { return gameObject.CompareTag(tag); }

        public void SendMessage(string methodName) { gameObject.SendMessage(methodName); }
        public void SendMessage(string methodName, object value) { gameObject.SendMessage(methodName, value); }
        public void SendMessage(string methodName, object value, SendMessageOptions options) { gameObject.SendMessage(methodName, value, options); }
        public void SendMessageUpwards(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) { gameObject.SendMessageUpwards(methodName, value, options); }

        internal override void DestroyNow()
        {
            if (destroyed) return;
            if (this is Transform) { gameObject.DestroyNow(); return; }
            if (this is MonoBehaviour mb)
            {
                if (gameObject.IsLive) mb.Deactivate();
                mb.Destroyed();
            }
            gameObject.components.Remove(this);
            base.DestroyNow();
        }
    }

    public class Behaviour : Component
    {
        internal bool enabledValue = true;
        public virtual bool enabled
        {
            get { return enabledValue; }
            set
            {
                if (enabledValue == value) return;
                enabledValue = value;
                if (this is MonoBehaviour mb && gameObject != null && gameObject.IsLive)
                {
                    if (value) mb.Activate(); else mb.Deactivate();
                }
            }
        }
        public bool isActiveAndEnabled { get { return enabledValue && gameObject.activeInHierarchy; } }
    }

    public class MonoBehaviour : Behaviour
    {
        static readonly Dictionary<(Type, string), MethodInfo> methodCache = new Dictionary<(Type, string), MethodInfo>();

        internal bool awoken, started, onEnabled;

        internal static MethodInfo FindMethod(Type type, string name)
        {
            if (methodCache.TryGetValue((type, name), out MethodInfo found)) return found;
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (m.Name == name && m.GetParameters().Length <= 1 && (found == null || m.GetParameters().Length > 0)) found = m;
                if (found != null) break;
            }
            return methodCache[(type, name)] = found;
        }

        // Calls a message method by name; true when this script has one.
        internal bool Receive(string methodName, object value)
        {
            MethodInfo m = FindMethod(GetType(), methodName);
            if (m == null || destroyed) return false;
            try
            {
                object result = m.Invoke(this, m.GetParameters().Length == 0 ? null : new[] { value });
                if (result is IEnumerator routine) StartCoroutine(routine);
            }
            catch (TargetInvocationException e)
            {
                EngineLoop.ReportException(e.InnerException);
            }
            return true;
        }

        internal void Activate()
        {
            if (!awoken)
            {
                awoken = true;
                Receive("Awake", null);
                EngineLoop.behaviours.Add(this);
            }
            if (enabledValue && !onEnabled && gameObject.IsLive && !destroyed)
            {
                onEnabled = true;
                Receive("OnEnable", null);
            }
        }

        internal void Deactivate()
        {
            if (!onEnabled) return;
            onEnabled = false;
            Receive("OnDisable", null);
            if (!gameObject.activeInHierarchy) StopAllCoroutines();
        }

        internal void Destroyed()
        {
            StopAllCoroutines();
            CancelInvoke();
            // Once only: a script may Destroy itself again from its OnDestroy, which Unity ignores.
            if (awoken) { awoken = false; Receive("OnDestroy", null); }
            EngineLoop.behaviours.Remove(this);
        }

        // ---- Invoke ----
        public void Invoke(string methodName, float time) { EngineLoop.AddInvoke(this, methodName, time, -1f); }
        public void InvokeRepeating(string methodName, float time, float repeatRate) { EngineLoop.AddInvoke(this, methodName, time, repeatRate); }
        public void CancelInvoke() { EngineLoop.invokes.RemoveAll(i => i.target == this); }
        public void CancelInvoke(string methodName) { EngineLoop.invokes.RemoveAll(i => i.target == this && i.method == methodName); }

        // ---- coroutines ----
        public Coroutine StartCoroutine(IEnumerator routine) { return StartCoroutine(routine, null); }
        public Coroutine StartCoroutine(string methodName, object value)
        {
            // The method is always called with one argument, so a coroutine method that takes no
            // parameter makes Invoke throw a parameter-count exception in this stub, and a name
            // with no method gives a null reference; Unity starts a parameterless coroutine by
            // name and logs an error for a missing one.
            return StartCoroutine((IEnumerator)FindMethod(GetType(), methodName).Invoke(this, new[] { value }), methodName);
        }
        Coroutine StartCoroutine(IEnumerator routine, string methodName)
        {
            var co = new Coroutine(this, routine, methodName);
            EngineLoop.coroutines.Add(co);
            co.Step();
            return co;
        }
        public void StopCoroutine(string methodName) { EngineLoop.coroutines.FindAll(c => c.owner == this && c.methodName == methodName).ForEach(c => c.Stop()); }
        public void StopAllCoroutines() { EngineLoop.coroutines.FindAll(c => c.owner == this).ForEach(c => c.Stop()); }

        public static void print(object message) { Debug.Log(message); }
    }
}
