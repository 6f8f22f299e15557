// Stand-in for Unity's player loop (Unity is not here): the host calls EngineLoop.Tick once per frame.
// It advances Time, runs fixed steps (FixedUpdate, then the physics stand-in), Start before a script's
// first FixedUpdate or Update, Update, Invoke, coroutines, LateUpdate, OnGUI, end-of-frame coroutines and delayed
// destroys. Also Time and the yield instructions.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float realtimeSinceStartup { get; internal set; }
        public static float timeScale { get; set; } = 1f;
        public static int frameCount { get; internal set; }
    }

    public class YieldInstruction { }

    public class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class WaitForSecondsRealtime : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSecondsRealtime(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        internal readonly string methodName; // set only when started by name, as StopCoroutine(string) needs
        readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        Func<bool> waitUntil;
        internal bool atEndOfFrame;
        internal bool done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            this.owner = owner;
            this.methodName = methodName;
            stack.Push(routine);
        }

        internal void Stop() { done = true; EngineLoop.coroutines.Remove(this); }

        internal bool Ready { get { return !done && (waitUntil == null || waitUntil()); } }

        // Runs the routine up to its next yield and decides when it may go on.
        internal void Step()
        {
            waitUntil = null;
            atEndOfFrame = false;
            while (stack.Count > 0 && !done)
            {
                IEnumerator top = stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { EngineLoop.ReportException(e); more = false; stack.Clear(); }
                if (!more) { if (stack.Count > 0) stack.Pop(); continue; }
                object y = top.Current;
                if (y is IEnumerator nested) { stack.Push(nested); continue; }
                int frame = Time.frameCount;
                float until = Time.time, realUntil = Time.realtimeSinceStartup;
                switch (y)
                {
                    case WaitForSeconds w: until += w.seconds; waitUntil = () => Time.time >= until - 1e-5f; break;
                    case WaitForSecondsRealtime w: realUntil += w.seconds; waitUntil = () => Time.realtimeSinceStartup >= realUntil - 1e-5f; break;
                    case WaitForEndOfFrame _: atEndOfFrame = true; break;
                    case Coroutine c: waitUntil = () => c.done; break;
                    case AsyncOperation op: waitUntil = () => op.isDone; break;
                    default: waitUntil = () => Time.frameCount > frame; break;
                }
                return;
            }
            done = true;
            EngineLoop.coroutines.Remove(this);
        }
    }

    public static class EngineLoop
    {
        internal class PendingInvoke
        {
            public MonoBehaviour target;
            public string method;
            public float time, repeat;
        }

        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<PendingInvoke> invokes = new List<PendingInvoke>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<(Object target, float time)> destroys = new List<(Object, float)>();
        static float fixedTimeAccumulator;
        static bool inFrame;

        /// <summary>Exceptions thrown by scripts; Unity logs them and goes on, so does this loop.</summary>
        public static readonly List<Exception> Exceptions = new List<Exception>();
        /// <summary>Raised each fixed step after FixedUpdate (the physics stand-in steps here).</summary>
        public static event Action FixedStep;
        /// <summary>Raised each frame after Update (tweens and other package stand-ins run here).</summary>
        public static event Action Updated;
        /// <summary>Raised each frame for IMGUI, in place of Unity's OnGUI pass.</summary>
        public static event Action BeginGUI;
        /// <summary>Raised at the end of each frame (input of the frame is cleared here).</summary>
        public static event Action EndFrame;

        internal static void ReportException(Exception e)
        {
            Exceptions.Add(e);
            Console.Error.WriteLine("Exception: " + e);
        }

        internal static void AddInvoke(MonoBehaviour target, string method, float delay, float repeat)
        {
            invokes.Add(new PendingInvoke { target = target, method = method, time = Time.time + delay, repeat = repeat });
        }

        internal static void ScheduleDestroy(Object target, float delay)
        {
            if (delay <= 0 && !inFrame) { target.DestroyNow(); return; }
            destroys.Add((target, Time.time + delay));
        }

        /// <summary>Runs frames of the given length until the given time has passed.</summary>
        public static void Run(float seconds, float frame = 1f / 30f)
        {
            for (float t = 0; t < seconds - 1e-4f; t += frame) Tick(frame);
        }

        /// <summary>One frame of the player loop.</summary>
        public static void Tick(float seconds)
        {
            inFrame = true;
            try
            {
                SceneManagement.SceneManager.ProcessPending();
                Time.frameCount++;
                Time.unscaledDeltaTime = seconds;
                Time.realtimeSinceStartup += seconds;
                Time.deltaTime = seconds * Time.timeScale;
                fixedTimeAccumulator += Time.deltaTime;
                // Start also comes before a script's first FixedUpdate, as in Unity.
                ForEachLive(StartOnce);
                while (fixedTimeAccumulator >= Time.fixedDeltaTime - 1e-6f && Time.fixedDeltaTime > 0)
                {
                    fixedTimeAccumulator -= Time.fixedDeltaTime;
                    float frameTime = Time.deltaTime;
                    Time.deltaTime = Time.fixedDeltaTime;
                    ForEachLive(mb => mb.Receive("FixedUpdate", null));
                    FixedStep?.Invoke();
                    Time.deltaTime = frameTime;
                }
                Time.time += Time.deltaTime;

                ForEachLive(StartOnce);
                ForEachLive(mb => mb.Receive("Update", null));
                RunInvokes();
                foreach (Coroutine co in coroutines.ToArray())
                    if (!co.atEndOfFrame && co.Ready && co.owner != null && co.owner.gameObject.activeInHierarchy) co.Step();
                Updated?.Invoke();
                ForEachLive(mb => mb.Receive("LateUpdate", null));
                BeginGUI?.Invoke();
                ForEachLive(mb => mb.Receive("OnGUI", null));
                foreach (Coroutine co in coroutines.ToArray())
                    if (co.atEndOfFrame && !co.done) co.Step();
                RunDestroys();
                EndFrame?.Invoke();
            }
            finally { inFrame = false; }
        }

        static void StartOnce(MonoBehaviour mb)
        {
            if (!mb.started) { mb.started = true; mb.Receive("Start", null); }
        }

        static void ForEachLive(Action<MonoBehaviour> call)
        {
            foreach (MonoBehaviour mb in behaviours.ToArray())
                if (!mb.destroyed && mb.enabledValue && mb.gameObject.IsLive) call(mb);
        }

        static void RunInvokes()
        {
            foreach (PendingInvoke i in invokes.ToArray())
            {
                if (i.time > Time.time + 1e-5f || !invokes.Contains(i)) continue;
                if (i.repeat > 0) i.time += i.repeat; else invokes.Remove(i);
                // As in Unity, an invoke still fires while its object is inactive.
                if (!i.target.destroyed) i.target.Receive(i.method, null);
            }
        }

        static void RunDestroys()
        {
            foreach (var d in destroys.ToArray())
                if (d.time <= Time.time + 1e-5f)
                {
                    destroys.Remove(d);
                    if (!d.target.destroyed) d.target.DestroyNow();
                }
        }

        /// <summary>Back to a fresh player: no objects, time zero (for tests and the host's start).</summary>
        public static void Reset()
        {
            // Twice: an OnDestroy may make an object (a shared instance asked for again), which goes too.
            for (int pass = 0; pass < 2; pass++)
                foreach (GameObject go in GameObject.sceneObjects.ToArray()) go.DestroyNow();
            GameObject.sceneObjects.Clear();
            behaviours.Clear(); invokes.Clear(); coroutines.Clear(); destroys.Clear(); Exceptions.Clear();
            Time.time = 0; Time.realtimeSinceStartup = 0; Time.frameCount = 0; Time.timeScale = 1; fixedTimeAccumulator = 0;
        }
    }
}
