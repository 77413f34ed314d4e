// Stand-in for DOTween (DG.Tweening): a small working tweener on the engine's frame loop; this file holds the settings, control and shortcut extensions.
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }
        public static T SetLoops<T>(this T t, int loops) where T : Tween { return t.SetLoops(loops, t.loopType); }
        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
        {
            if (t.started) return t;
            t.loops = loops == 0 ? 1 : loops < 0 ? -1 : loops;
            t.loopType = loopType;
            return t;
        }
        public static T SetAutoKill<T>(this T t, bool autoKillOnCompletion = true) where T : Tween { t.autoKill = autoKillOnCompletion; return t; }
        public static T SetDelay<T>(this T t, float delay) where T : Tween { if (!t.started) t.delay = delay; return t; }
        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween { t.unscaled = isIndependentUpdate; return t; }
        public static T SetTarget<T>(this T t, object target) where T : Tween { t.target = target; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
        public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween { t.onUpdate = action; return t; }

        public static Sequence Append(this Sequence s, Tween t) { s.Add(s.duration, t, null); return s; }
        public static Sequence Join(this Sequence s, Tween t) { s.Add(s.lastInsert, t, null); return s; }
        public static Sequence Insert(this Sequence s, float atPosition, Tween t) { s.Add(atPosition, t, null); return s; }
        public static Sequence AppendCallback(this Sequence s, TweenCallback callback) { s.Add(s.duration, null, callback); return s; }
        public static Sequence AppendInterval(this Sequence s, float interval)
        {
            s.lastInsert = s.duration;
            s.duration += interval;
            return s;
        }
    }

    public static class TweenExtensions
    {
        public static T Play<T>(this T t) where T : Tween { if (t.active && !t.complete) t.playing = true; return t; }
        public static T Pause<T>(this T t) where T : Tween { t.playing = false; return t; }
        public static void Kill(this Tween t, bool complete = false) { t.Kill(complete); }
        public static bool IsPlaying(this Tween t) { return t.active && t.playing; }
        public static void Restart(this Tween t, bool includeDelay = true)
        {
            if (!t.active) return;
            float delay = t.delay;
            t.Rewind();
            if (!includeDelay) t.elapsedDelay = delay;
            t.playing = true;
        }
    }

    public static class ShortcutExtensions
    {
        /// <summary>
        /// The snapping argument is ignored by every move shortcut in this stub; in DOTween,
        /// passing true rounds the tweened values to whole numbers.
        /// </summary>
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return DOTween.Make(target, () => target.position, v => target.position = v, endValue, duration, Vector3.LerpUnclamped);
        }

        public static Tweener DOMoveY(this Transform target, float endValue, float duration, bool snapping = false) { return Axis(target, false, 1, endValue, duration); }

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return DOTween.Make(target, () => target.localPosition, v => target.localPosition = v, endValue, duration, Vector3.LerpUnclamped);
        }

        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration, bool snapping = false) { return Axis(target, true, 0, endValue, duration); }
        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration, bool snapping = false) { return Axis(target, true, 1, endValue, duration); }
        public static Tweener DOLocalMoveZ(this Transform target, float endValue, float duration, bool snapping = false) { return Axis(target, true, 2, endValue, duration); }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return DOTween.Make(target, () => target.localScale, v => target.localScale = v, endValue, duration, Vector3.LerpUnclamped);
        }

        public static Tweener DOScale(this Transform target, float endValue, float duration) { return target.DOScale(new Vector3(endValue, endValue, endValue), duration); }

        public static Tweener DOScaleY(this Transform target, float endValue, float duration) { return Scale(target, 1, endValue, duration); }
        public static Tweener DOScaleZ(this Transform target, float endValue, float duration) { return Scale(target, 2, endValue, duration); }

        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            if (mode == RotateMode.LocalAxisAdd || mode == RotateMode.WorldAxisAdd)
            {
                return DOTween.Make(target, () => target.localRotation, q => target.localRotation = q, Quaternion.identity, duration,
                    (start, end, e) => mode == RotateMode.LocalAxisAdd ? start * Quaternion.Euler(endValue * e) : Quaternion.Euler(endValue * e) * start);
            }
            return DOTween.Make(target, () => target.localRotation.eulerAngles, v => target.localRotation = Quaternion.Euler(v), endValue, duration, (a, b, e) =>
                mode == RotateMode.Fast ? a + new Vector3(Mathf.DeltaAngle(a.x, b.x), Mathf.DeltaAngle(a.y, b.y), Mathf.DeltaAngle(a.z, b.z)) * e : Vector3.LerpUnclamped(a, b, e));
        }

        public static Tweener DOColor(this Material target, Color endValue, float duration)
        {
            return DOTween.Make(target, () => target.color, c => target.color = c, endValue, duration, Color.LerpUnclamped);
        }

        public static Tweener DOColor(this Graphic target, Color endValue, float duration)
        {
            return DOTween.Make(target, () => target.color, c => target.color = c, endValue, duration, Color.LerpUnclamped);
        }

        static Tweener Axis(Transform target, bool local, int axis, float endValue, float duration)
        {
            return DOTween.Make(target, () => (local ? target.localPosition : target.position)[axis], v =>
            {
                Vector3 p = local ? target.localPosition : target.position;
                p[axis] = v;
                if (local) target.localPosition = p; else target.position = p;
            }, endValue, duration, Mathf.LerpUnclamped);
        }

        static Tweener Scale(Transform target, int axis, float endValue, float duration)
        {
            return DOTween.Make(target, () => target.localScale[axis], v => { Vector3 s = target.localScale; s[axis] = v; target.localScale = s; }, endValue, duration, Mathf.LerpUnclamped);
        }
    }
}
