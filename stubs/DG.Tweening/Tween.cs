// Stand-in for DOTween's tweens (DG.Tweening is not available here): a tween runs on the engine
// stand-in's frames (EngineHost.OnFrame), advanced by Time.deltaTime, so it pauses at timeScale 0.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    /// <summary>
    /// Only these eases exist here; DOTween's Ease also has cubic, quart, quint, expo, back,
    /// elastic, bounce and more. Here, any value that EaseValue does not handle falls to OutQuad.
    /// </summary>
    public enum Ease { Unset, Linear, InSine, OutSine, InOutSine, InQuad, OutQuad, InOutQuad, InCirc, OutCirc, InOutCirc }

    public enum RotateMode { Fast, FastBeyond360 }

    public abstract class Tween
    {
        public TweenCallback onComplete;
        internal object target;
        internal float duration, elapsed;
        internal Ease ease = Ease.OutQuad;
        internal bool active = true;
    }

    public class Tweener : Tween
    {
        // Called once on the first frame: reads the start value and returns the setter for an eased 0..1.
        private Func<Action<float>> _start;
        private Action<float> _apply;

        internal Tweener(object target, float duration, Func<Action<float>> start)
        {
            this.target = target;
            this.duration = duration;
            _start = start;
            TweenRunner.Add(this);
        }

        internal void Apply(float t)
        {
            if (_apply == null) _apply = _start();
            _apply(t >= 1 ? 1 : EaseValue(ease, t));
        }

        internal static float EaseValue(Ease ease, float t)
        {
            const float hp = Mathf.PI / 2;
            switch (ease)
            {
                case Ease.Linear: return t;
                case Ease.InSine: return 1 - Mathf.Cos(t * hp);
                case Ease.OutSine: return Mathf.Sin(t * hp);
                case Ease.InOutSine: return (1 - Mathf.Cos(t * Mathf.PI)) / 2;
                case Ease.InQuad: return t * t;
                case Ease.InOutQuad: return t < 0.5f ? 2 * t * t : 1 - 2 * (1 - t) * (1 - t);
                case Ease.InCirc: return 1 - Mathf.Sqrt(1 - t * t);
                case Ease.OutCirc: return Mathf.Sqrt(1 - (t - 1) * (t - 1));
                case Ease.InOutCirc: return t < 0.5f ? (1 - Mathf.Sqrt(1 - 4 * t * t)) / 2 : (1 + Mathf.Sqrt(1 - 4 * (1 - t) * (1 - t))) / 2;
                default: return 1 - (1 - t) * (1 - t); // OutQuad, DOTween's default
            }
        }
    }

    internal static class TweenRunner
    {
        private static readonly List<Tweener> _live = new List<Tweener>();
        private static bool _hooked;

        internal static void Add(Tweener t)
        {
            if (!_hooked) { _hooked = true; EngineHost.OnFrame += Tick; }
            _live.Add(t);
        }

        private static void Tick()
        {
            foreach (var t in _live.ToArray())
            {
                if (!t.active) continue;
                if (t.target is UnityEngine.Object o && o == null) { Stop(t); continue; }
                t.elapsed += Time.deltaTime;
                bool done = t.elapsed >= t.duration;
                try { t.Apply(done ? 1 : t.elapsed / t.duration); }
                catch (Exception e) { EngineHost.Report(e); }
                if (done) Finish(t);
            }
        }

        private static void Stop(Tweener t)
        {
            t.active = false;
            _live.Remove(t);
        }

        private static void Finish(Tweener t)
        {
            Stop(t);
            try { t.onComplete?.Invoke(); }
            catch (Exception e) { EngineHost.Report(e); }
        }

        // Kills the live tweens whose target is the given object; with complete they jump to their end
        // value and run onComplete.
        internal static int Kill(object target, bool complete)
        {
            int n = 0;
            foreach (var t in _live.ToArray())
            {
                if (!t.active || t.target == null || !ReferenceEquals(t.target, target)) continue;
                n++;
                if (!complete) { Stop(t); continue; }
                try { t.Apply(1); }
                catch (Exception e) { EngineHost.Report(e); }
                Finish(t);
            }
            return n;
        }
    }
}
