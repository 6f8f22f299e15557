// Stand-in for UnityEngine's Animator and legacy Animation (Unity is not here): nothing is animated.
// An Animator keeps its parameters (a trigger stays set, as no state machine consumes it); an
// Animation keeps named states (AddClip), and Play / CrossFade / Stop say which one is playing.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum WrapMode { Once = 1, Loop = 2 }

    public class AnimationClip : Object
    {
        /// <summary>Seconds; settable here so the host can make clips (Unity derives it from the curves).</summary>
        public float length { get; set; }
    }

    public class Animator : Behaviour
    {
        // Parameters are runtime state: a copy starts without them, as in Unity.
        [NonSerialized] Dictionary<string, float> floats = new Dictionary<string, float>();
        [NonSerialized] Dictionary<string, bool> bools = new Dictionary<string, bool>();

        public void SetFloat(string name, float value) { floats[name] = value; }
        public float GetFloat(string name) { return floats.TryGetValue(name, out float v) ? v : 0f; }
        public void SetBool(string name, bool value) { bools[name] = value; }
        public bool GetBool(string name) { return bools.TryGetValue(name, out bool v) && v; }
        public void SetTrigger(string name) { bools[name] = true; }
    }

    [Serializable]
    public class AnimationState
    {
        public string name { get; internal set; }
        public AnimationClip clip { get; internal set; }
        public bool enabled { get; set; }
    }

    public class Animation : Behaviour, IEnumerable
    {
        List<AnimationState> states = new List<AnimationState>();

        public AnimationClip clip { get; set; }
        public WrapMode wrapMode { get; set; }
        public AnimationState this[string name] { get { return states.Find(s => s.name == name); } }

        public void AddClip(AnimationClip clip, string newName)
        {
            states.RemoveAll(s => s.name == newName);
            states.Add(new AnimationState { name = newName, clip = clip });
        }
        public AnimationClip GetClip(string name) { return this[name]?.clip; }
        public bool IsPlaying(string name) { return this[name]?.enabled == true; }

        public bool Play(string animation)
        {
            AnimationState state = this[animation];
            if (state == null)
            {
                Debug.LogWarning("The animation state " + animation + " could not be played because it couldn't be found!");
                return false;
            }
            Stop();
            state.enabled = true;
            return true;
        }
        public void CrossFade(string animation, float fadeLength) { Play(animation); }
        public void Stop() { states.ForEach(s => s.enabled = false); }

        public IEnumerator GetEnumerator() { return states.ToArray().GetEnumerator(); }
    }
}
