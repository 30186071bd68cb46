// A small working replacement for DOTween (DG.Tweening): tweens that move, scale, rotate, jump, shake and
// fade over the engine's frames, with eases, delays, loops, From, OnComplete, Play, Pause and Kill.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace DG.Tweening
{
    public enum Ease { Unset, Linear, OutQuad, OutExpo, InOutBack }
    public enum LoopType { Restart, Yoyo }
    public delegate void TweenCallback();

    public class Tween
    {
        internal UnityEngine.Object target;
        internal float duration, delay, elapsed;
        internal int loops = 1;
        internal LoopType loopType;
        internal Ease ease = Ease.OutQuad;
        internal TweenCallback onComplete;
        internal bool playing = true, killed, started;
        internal int createdFrame = Time.frameCount;
        internal Func<Vector4> get;
        internal Action<Vector4> set;
        internal Func<Vector4, Vector4, float, Vector4> lerp = (a, b, t) => a + (b - a) * t;
        internal Vector4 start, end;
        internal bool hasFrom;

        public void Play() => playing = true;
        public void Pause() => playing = false;
        public void Kill() => killed = true;

        /// <summary>Advances by dt; at the end sets the end value, calls OnComplete and is killed.</summary>
        internal void Step(float dt)
        {
            if (killed || !playing || createdFrame == Time.frameCount) return;
            if (target == null) { killed = true; return; }
            elapsed += dt;
            if (elapsed < delay) return;
            if (!started) { started = true; if (!hasFrom) start = get(); }
            float t = elapsed - delay + 1e-4f; // frame times add up with rounding
            int cycle = duration <= 0 ? loops : (int)(t / duration);
            if (loops >= 0 && cycle >= loops)
            {
                set(loopType == LoopType.Yoyo && loops % 2 == 0 ? start : lerp(start, end, 1));
                killed = true;
                onComplete?.Invoke();
                return;
            }
            float p = (t - cycle * duration) / duration;
            if (loopType == LoopType.Yoyo && cycle % 2 == 1) p = 1 - p;
            set(lerp(start, end, Eased(p)));
        }

        float Eased(float p)
        {
            switch (ease)
            {
                case Ease.Linear: return p;
                case Ease.OutExpo: return p >= 1 ? 1 : 1 - (float)Math.Pow(2, -10 * p);
                case Ease.InOutBack:
                    const float s = 1.70158f * 1.525f;
                    p *= 2;
                    if (p < 1) return 0.5f * (p * p * ((s + 1) * p - s));
                    p -= 2;
                    return 0.5f * (p * p * ((s + 1) * p + s) + 2);
                default: return -p * (p - 2);
            }
        }
    }

    public class Tweener : Tween
    {
        /// <summary>Starts from the given value, set at once, instead of the target's current one.</summary>
        public Tweener From(float fromValue)
        {
            start = new Vector4(fromValue, fromValue, fromValue, fromValue);
            hasFrom = true;
            set(start);
            return this;
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }
        public static T SetDelay<T>(this T t, float delay) where T : Tween { t.delay = delay; return t; }
        public static T SetLoops<T>(this T t, int loops, LoopType loopType = LoopType.Restart) where T : Tween { t.loops = loops; t.loopType = loopType; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
    }

    /// <summary>Runs the tweens each frame, on an object that survives scene loads.</summary>
    public class DOTweenComponent : MonoBehaviour
    {
        static DOTweenComponent instance;
        readonly List<Tween> tweens = new List<Tween>();

        internal static T Add<T>(T tween) where T : Tween
        {
            if (instance == null)
            {
                var go = new GameObject("[DOTween]");
                DontDestroyOnLoad(go);
                instance = go.AddComponent<DOTweenComponent>();
            }
            instance.tweens.Add(tween);
            return tween;
        }

        internal static void KillAll(UnityEngine.Object target)
        {
            if (instance != null) foreach (var t in instance.tweens.Where(t => t.target == target)) t.Kill();
        }

        void Update()
        {
            foreach (var t in tweens.ToList()) t.Step(Time.deltaTime);
            tweens.RemoveAll(t => t.killed);
        }
    }

    public static class ShortcutExtensions
    {
        static Tweener To(UnityEngine.Object target, Func<Vector4> get, Action<Vector4> set, Vector4 end, float duration) =>
            DOTweenComponent.Add(new Tweener { target = target, get = get, set = set, end = end, duration = duration });

        static Vector4 X(float v) => new Vector4(v, 0, 0, 0);

        public static Tweener DOMove(this Transform t, Vector3 endValue, float duration) =>
            To(t, () => t.position, v => t.position = v, endValue, duration);

        public static Tweener DOMoveX(this Transform t, float endValue, float duration) =>
            To(t, () => X(t.position.x), v => t.position = new Vector3(v.x, t.position.y, t.position.z), X(endValue), duration);

        public static Tweener DOMoveY(this Transform t, float endValue, float duration) =>
            To(t, () => X(t.position.y), v => t.position = new Vector3(t.position.x, v.x, t.position.z), X(endValue), duration);

        public static Tweener DOScale(this Transform t, float endValue, float duration) =>
            To(t, () => t.localScale, v => t.localScale = v, new Vector3(endValue, endValue, endValue), duration);

        /// <summary>Turns by the shortest way to the given angles.</summary>
        public static Tweener DORotate(this Transform t, Vector3 endValue, float duration)
        {
            var tween = To(t, () => t.eulerAngles, v => t.eulerAngles = v, endValue, duration);
            float Delta(float a, float b) => ((b - a) % 360 + 540) % 360 - 180;
            tween.lerp = (a, b, p) => a + new Vector4(Delta(a.x, b.x), Delta(a.y, b.y), Delta(a.z, b.z), 0) * p;
            return tween;
        }

        /// <summary>Moves to a local position along numJumps arcs of height jumpPower.</summary>
        public static Tweener DOLocalJump(this Transform t, Vector3 endValue, float jumpPower, int numJumps, float duration)
        {
            var tween = To(t, () => t.localPosition, v => t.localPosition = v, endValue, duration);
            tween.lerp = (a, b, p) => a + (b - a) * p + new Vector4(0, jumpPower * (float)Math.Abs(Math.Sin(Math.PI * numJumps * p)), 0, 0);
            return tween;
        }

        /// <summary>Shakes around the start position, fading out, and ends where it started.</summary>
        public static Tweener DOShakePosition(this Transform t, float duration, float strength, int vibrato)
        {
            var tween = To(t, () => t.position, v => t.position = v, Vector4.zero, duration);
            // vibrato is ignored in this stub, which picks a new random x-y offset every frame;
            // DOTween uses vibrato to shape the shake.
            tween.lerp = (a, b, p) => p >= 1 ? a : a + new Vector4(UnityEngine.Random.Range(-1f, 1f), UnityEngine.Random.Range(-1f, 1f), 0, 0) * (strength * (1 - p));
            return tween;
        }

        public static Tweener DOFade(this SpriteRenderer r, float endValue, float duration) =>
            To(r, () => X(r.color.a), v => r.color = new Color(r.color.r, r.color.g, r.color.b, v.x), X(endValue), duration);

        /// <summary>Kills the tweens whose target is this component.</summary>
        public static void DOKill(this Component target) => DOTweenComponent.KillAll(target);

        /// <summary>
        /// Only straight segments between waypoints here, while DOTween also offers curved path
        /// types.
        /// </summary>
        internal static Tweener DOPath(Transform t, Vector3[] waypoints, float duration)
        {
            var tween = To(t, () => t.position, v => t.position = v, Vector4.zero, duration);
            tween.lerp = (a, b, p) =>
            {
                var points = new[] { (Vector3)a }.Concat(waypoints).ToArray();
                float total = 0, walked = 0;
                for (int i = 1; i < points.Length; i++) total += Vector3.Distance(points[i - 1], points[i]);
                float goal = total * Math.Min(p, 1);
                for (int i = 1; i < points.Length; i++)
                {
                    float leg = Vector3.Distance(points[i - 1], points[i]);
                    if (walked + leg >= goal && leg > 0) return points[i - 1] + (points[i] - points[i - 1]) * ((goal - walked) / leg);
                    walked += leg;
                }
                return points[points.Length - 1];
            };
            return tween;
        }
    }

    /// <summary>A move to endValueV3 over duration, built and played when it wakes.</summary>
    public class DOTweenAnimation : MonoBehaviour
    {
        public Vector3 endValueV3;
        public float duration = 1;
        public float delay;
        public Ease easeType = Ease.OutQuad;
        public Tween tween;

        void Awake() => tween = transform.DOMove(endValueV3, duration).SetDelay(delay).SetEase(easeType);
    }

    /// <summary>A paused tween of its own transform along its waypoints (world positions).</summary>
    public class DOTweenPath : MonoBehaviour
    {
        public List<Vector3> wps = new List<Vector3>();
        public float duration = 1;
        public Ease easeType = Ease.Linear;
        Tween tween;

        public Tween GetTween()
        {
            if (tween == null)
            {
                tween = ShortcutExtensions.DOPath(transform, wps.ToArray(), duration).SetEase(easeType);
                tween.Pause();
            }
            return tween;
        }
    }
}
