// Stand-in for DOTween's static API and shortcut extensions (DG.Tweening is not available here).
using System;
using UnityEngine;

namespace DG.Tweening
{
    public static class DOTween
    {
        public static Tweener To(Action<float> setter, float startValue, float endValue, float duration)
        {
            return new Tweener(null, duration, () => v => setter(v >= 1 ? endValue : startValue + (endValue - startValue) * v));
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            t.ease = ease;
            return t;
        }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration)
        {
            return new Tweener(target, duration, () =>
            {
                Vector3 from = target.position;
                return v => target.position = Lerp(from, endValue, v);
            });
        }

        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration)
        {
            return new Tweener(target, duration, () =>
            {
                float from = target.localPosition.x;
                return v => { Vector3 p = target.localPosition; p.x = Lerp(from, endValue, v); target.localPosition = p; };
            });
        }

        public static Tweener DOLocalMoveZ(this Transform target, float endValue, float duration)
        {
            return new Tweener(target, duration, () =>
            {
                float from = target.localPosition.z;
                return v => { Vector3 p = target.localPosition; p.z = Lerp(from, endValue, v); target.localPosition = p; };
            });
        }

        // Euler angles go linearly from the current rotation's: FastBeyond360 to endValue, so a turn of
        // 360*n is seen whole; Fast the shortest way to the same place, never a whole turn.
        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            return new Tweener(target, duration, () =>
            {
                Vector3 from = target.rotation.eulerAngles;
                Vector3 to = mode == RotateMode.FastBeyond360 ? endValue
                    : from + new Vector3(Shortest(from.x, endValue.x), Shortest(from.y, endValue.y), Shortest(from.z, endValue.z));
                return v => target.eulerAngles = Lerp(from, to, v);
            });
        }

        private static float Shortest(float from, float to)
        {
            float d = (to - from) % 360;
            return d > 180 ? d - 360 : d < -180 ? d + 360 : d;
        }

        private static Vector3 Lerp(Vector3 from, Vector3 to, float v)
        {
            return v >= 1 ? to : from + (to - from) * v;
        }

        private static float Lerp(float from, float to, float v)
        {
            return v >= 1 ? to : from + (to - from) * v;
        }

        // Kills the tweens started on target itself: a component's are not those of its transform.
        public static int DOKill(this Component target, bool complete = false)
        {
            return TweenRunner.Kill(target, complete);
        }
    }
}
