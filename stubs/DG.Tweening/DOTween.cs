// Stand-in for DOTween (DG.Tweening): a small working tweener on the engine's frame loop; this file holds the manager and enums.
using System;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening.Core;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum Ease { Unset, Linear, InQuad, OutQuad, InOutQuad, InExpo, OutExpo, InOutExpo }
    public enum LoopType { Restart, Yoyo, Incremental }
    public enum RotateMode { Fast, FastBeyond360, WorldAxisAdd, LocalAxisAdd }

    public static class DOTween
    {
        static readonly List<Tween> tweens = new List<Tween>();
        static DOTweenComponent instance;

        public static void Init()
        {
            EnsureInstance();
        }

        /// <summary>
        /// The body is empty in this stub, so the capacities are ignored; DOTween itself uses them
        /// as the maximum number of tweeners and sequences.
        /// </summary>
        public static void SetTweensCapacity(int tweenersCapacity, int sequencesCapacity)
        {
        }

        public static Sequence Sequence()
        {
            var s = new Sequence();
            Add(s);
            return s;
        }

        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            return Make(null, getter, setter, endValue, duration, Mathf.LerpUnclamped);
        }

        public static Tweener To(DOGetter<int> getter, DOSetter<int> setter, int endValue, float duration)
        {
            return Make(null, getter, setter, endValue, duration, (a, b, e) => (int)Math.Round(a + ((double)b - a) * e));
        }

        public static Tweener To(DOGetter<uint> getter, DOSetter<uint> setter, uint endValue, float duration)
        {
            return Make(null, getter, setter, endValue, duration, (a, b, e) => (uint)Math.Max(0, Math.Round(a + ((double)b - a) * e)));
        }

        public static Tweener To(DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration)
        {
            return Make(null, getter, setter, endValue, duration, Vector3.LerpUnclamped);
        }

        public static Tweener To(DOGetter<Color> getter, DOSetter<Color> setter, Color endValue, float duration)
        {
            return Make(null, getter, setter, endValue, duration, Color.LerpUnclamped);
        }

        public static Tweener ToAlpha(DOGetter<Color> getter, DOSetter<Color> setter, float endValue, float duration)
        {
            return Make(null, () => getter().a, a => { Color c = getter(); c.a = a; setter(c); }, endValue, duration, Mathf.LerpUnclamped);
        }

        public static int Kill(object targetOrId, bool complete = false)
        {
            int n = 0;
            foreach (var t in tweens.ToArray())
            {
                // Only each tween's target is compared here, whereas DOTween's own Kill also
                // matches tweens by their id.
                if (t.active && Equals(t.target, targetOrId)) { t.Kill(complete); n++; }
            }
            return n;
        }

        public static void Clear(bool destroy = false)
        {
            var all = tweens.ToArray();
            tweens.Clear();
            foreach (var t in all) t.Kill();
            if (destroy && instance != null) UnityEngine.Object.Destroy(instance.gameObject);
        }

        internal static Tweener Make<T>(object target, DOGetter<T> getter, DOSetter<T> setter, T endValue, float duration, Func<T, T, float, T> lerp)
        {
            var t = new Tweener { target = target, duration = duration };
            t.setup = () => { T start = getter(); return e => setter(lerp(start, endValue, e)); };
            Add(t);
            return t;
        }

        internal static void Add(Tween t)
        {
            EnsureInstance();
            tweens.Add(t);
        }

        internal static void Remove(Tween t)
        {
            tweens.Remove(t);
        }

        internal static void Step(float deltaTime, float unscaledDeltaTime)
        {
            foreach (var t in tweens.ToArray())
            {
                if (t.active && t.owner == null && t.createdFrame != Time.frameCount) t.Tick(t.unscaled ? unscaledDeltaTime : deltaTime);
            }
            tweens.RemoveAll(t => !t.active || t.owner != null);
        }

        internal static void Lost(DOTweenComponent component)
        {
            if (ReferenceEquals(component, instance)) Clear();
        }

        static void EnsureInstance()
        {
            if (instance != null) return;
            var go = new GameObject("[DOTween]");
            instance = go.AddComponent<DOTweenComponent>();
            UnityEngine.Object.DontDestroyOnLoad(go);
        }

        internal static float Evaluate(Ease ease, float t)
        {
            switch (ease)
            {
                case Ease.Linear: return t;
                case Ease.InQuad: return t * t;
                case Ease.InOutQuad: return t < 0.5f ? 2f * t * t : -2f * t * t + 4f * t - 1f;
                case Ease.InExpo: return t == 0f ? 0f : (float)Math.Pow(2, 10 * (t - 1));
                case Ease.OutExpo: return t == 1f ? 1f : 1f - (float)Math.Pow(2, -10 * t);
                case Ease.InOutExpo:
                    if (t == 0f || t == 1f) return t;
                    float u = t * 2f;
                    return u < 1f ? 0.5f * (float)Math.Pow(2, 10 * (u - 1)) : 0.5f * (2f - (float)Math.Pow(2, -10 * (u - 1)));
                default: return -t * (t - 2f);
            }
        }
    }
}

namespace DG.Tweening.Core
{
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);

    public class DOTweenComponent : MonoBehaviour
    {
        void Update()
        {
            DOTween.Step(Time.deltaTime, Time.unscaledDeltaTime);
        }

        void OnDestroy()
        {
            DOTween.Lost(this);
        }
    }
}
