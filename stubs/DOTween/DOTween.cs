// Stand-in for the DOTween package (DG.Tweening; the package is not here): DOTween.Sequence,
// Sequence.Append, SetEase, SetLoops, Kill, Transform.DOScale, Ease, LoopType. Live tweens advance
// on the stand-in frame loop (EngineLoop.Updated, by Time.deltaTime) and interpolate for real.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public enum Ease { Linear }
    public enum LoopType { Restart }

    public static class DOTween
    {
        internal static readonly List<Tween> playing = new List<Tween>();

        static DOTween()
        {
            EngineLoop.Updated += () => { foreach (Tween t in playing.ToArray()) t.Advance(Time.deltaTime); };
        }

        internal static void Play(Tween t) { playing.Add(t); }

        public static Sequence Sequence() { var s = new Sequence(); Play(s); return s; }
    }

    public abstract class Tween
    {
        internal Ease ease = Ease.Linear;
        int loops = 1;
        float elapsed;

        internal abstract float Duration { get; }
        // Puts the tween at a time within one loop (0..Duration).
        internal abstract void Goto(float time);
        internal virtual bool TargetGone { get { return false; } }

        // Linear, the only ease the scripts use, leaves time as it is, so the ease is only kept.
        public Tween SetEase(Ease ease) { this.ease = ease; return this; }
        // Each loop starts afresh: Restart is the only loop type the scripts use.
        public Tween SetLoops(int loops, LoopType loopType) { this.loops = loops; return this; }

        public void Kill()
        {
            DOTween.playing.Remove(this);
        }

        internal void Advance(float dt)
        {
            if (TargetGone) { Kill(); return; }
            elapsed += dt;
            float d = Duration;
            bool done = loops >= 0 && elapsed >= d * Math.Max(loops, 1);
            if (d <= 0 || done)
            {
                Goto(d);
                Kill();
                return;
            }
            int loop = (int)(elapsed / d);
            Goto(elapsed - loop * d);
        }
    }

    public class Tweener : Tween
    {
        readonly Func<Vector3> getter;
        readonly Action<Vector3> setter;
        readonly Vector3 end;
        readonly float duration;
        readonly Transform target;
        Vector3 start;
        internal bool started;

        internal Tweener(Transform target, Func<Vector3> getter, Action<Vector3> setter, Vector3 end, float duration)
        {
            this.target = target; this.getter = getter; this.setter = setter; this.end = end; this.duration = duration;
        }

        internal override float Duration { get { return duration; } }
        internal override bool TargetGone { get { return target == null; } }

        // The start value is taken the first time the tween runs, as DOTween does.
        internal override void Goto(float time)
        {
            if (target == null) return;
            if (!started) { start = getter(); started = true; }
            setter(Vector3.Lerp(start, end, duration > 0 ? time / duration : 1f));
        }
    }

    public class Sequence : Tween
    {
        readonly List<Tween> items = new List<Tween>();
        float duration;

        internal override float Duration { get { return duration; } }

        public Sequence Append(Tween t)
        {
            DOTween.playing.Remove(t);
            items.Add(t);
            duration += t.Duration;
            return this;
        }

        // Tweens not reached yet go back to their starts (last first), then the reached ones play up to the time.
        internal override void Goto(float time)
        {
            float at = 0;
            var starts = new List<float>();
            foreach (Tween t in items) { starts.Add(at); at += t.Duration; }
            for (int i = items.Count - 1; i >= 0; i--)
                if (starts[i] > time && (!(items[i] is Tweener tw) || tw.started)) items[i].Goto(0);
            for (int i = 0; i < items.Count; i++)
                if (starts[i] <= time) items[i].Goto(Math.Min(time - starts[i], items[i].Duration));
        }

        internal override bool TargetGone { get { return items.Exists(t => t.TargetGone); } }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            var t = new Tweener(target, () => target.localScale, v => target.localScale = v, endValue, duration);
            DOTween.Play(t);
            return t;
        }
    }
}
