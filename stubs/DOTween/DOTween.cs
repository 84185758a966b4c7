// Stand-in for the DOTween tweening plug-in: linear tweens advanced each frame by a runner object.
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public enum RotateMode { Fast }

    public delegate void TweenCallback();

    public class Tweener
    {
        internal Object target;          // null for DOTween.To tweens, which have no object to outlive
        internal float duration, elapsed;
        internal System.Action<float> apply;  // sets the value for progress 0..1
        internal TweenCallback onComplete;

        public Tweener OnComplete(TweenCallback action) { onComplete = action; return this; }
    }

    public static class DOTween
    {
        static readonly List<Tweener> tweens = new List<Tweener>();
        static DOTweenRunner runner;

        static DOTween() { Host.Resetting += KillAll; }

        public static Tweener To(System.Func<float> getter, System.Action<float> setter, float endValue, float duration)
        {
            float from = getter();
            return Add(null, duration, k => setter(Mathf.Lerp(from, endValue, k)));
        }

        public static void KillAll() { tweens.Clear(); }

        internal static Tweener Add(Object target, float duration, System.Action<float> apply)
        {
            if (runner == null) runner = new GameObject("[DOTween]").AddComponent<DOTweenRunner>();
            var t = new Tweener { target = target, duration = duration, apply = apply };
            tweens.Add(t);
            return t;
        }

        internal static void Step(float dt)
        {
            foreach (var t in new List<Tweener>(tweens))
            {
                if (!tweens.Contains(t)) continue;  // killed by an earlier callback
                if (!ReferenceEquals(t.target, null) && t.target == null) { tweens.Remove(t); continue; }
                t.elapsed += dt;
                float k = t.duration <= 0 ? 1 : Mathf.Clamp(t.elapsed / t.duration, 0, 1);
                t.apply(k);
                if (k < 1) continue;
                tweens.Remove(t);
                try { t.onComplete?.Invoke(); }
                catch (System.Exception e) { Debug.LogException(e); }
            }
        }
    }

    // Lives on the "[DOTween]" object; a scene load or Host.Reset destroys it and the next tween makes a new one.
    public class DOTweenRunner : MonoBehaviour
    {
        void Update() { DOTween.Step(Time.deltaTime); }
    }

    public static class ShortcutExtensions
    {
        // Linear lerp of the euler angles; Fast takes each axis the short way round.
        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            Vector3 from = target.eulerAngles;
            Vector3 to = from + new Vector3(Shortest(from.x, endValue.x), Shortest(from.y, endValue.y), Shortest(from.z, endValue.z));
            return DOTween.Add(target, duration, k => target.eulerAngles = from + (to - from) * k);
        }

        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration)
        {
            float from = target.localPosition.x;
            return DOTween.Add(target, duration, k =>
            {
                Vector3 p = target.localPosition;
                target.localPosition = new Vector3(Mathf.Lerp(from, endValue, k), p.y, p.z);
            });
        }

        static float Shortest(float from, float to)
        {
            float d = (to - from) % 360f;
            if (d > 180f) d -= 360f;
            if (d < -180f) d += 360f;
            return d;
        }
    }
}
