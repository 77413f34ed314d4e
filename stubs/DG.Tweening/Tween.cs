// Stand-in for DOTween (DG.Tweening): a small working tweener on the engine's frame loop; this file holds Tween, Tweener and Sequence.
using System;
using System.Collections.Generic;

namespace DG.Tweening
{
    public abstract class Tween
    {
        internal float delay, elapsedDelay, duration, position;
        internal int createdFrame = UnityEngine.Time.frameCount;
        internal int loops = 1;
        internal LoopType loopType;
        internal Ease ease = Ease.OutQuad;
        internal bool autoKill = true, playing = true, active = true, started, complete, unscaled;
        /// <summary>
        /// These fields are internal, so only this assembly can read them. In DOTween, target,
        /// onComplete and onUpdate are public fields of Tween.
        /// </summary>
        internal object target;
        internal Sequence owner;
        internal TweenCallback onComplete, onUpdate;

        internal const float Epsilon = 1e-4f;
        internal float FullDuration => loops < 0 ? float.PositiveInfinity : duration * loops;

        internal void Tick(float dt)
        {
            if (!playing || !active) return;
            if (elapsedDelay < delay)
            {
                elapsedDelay += dt;
                if (elapsedDelay < delay) return;
                dt = elapsedDelay - delay;
                elapsedDelay = delay;
            }
            Goto(position + dt);
        }

        internal void Goto(float to)
        {
            if (!active) return;
            if (target is UnityEngine.Object o && o == null)
            {
                if (owner == null) Kill();
                return;
            }
            if (!started)
            {
                started = true;
                Startup();
            }
            float full = FullDuration;
            if (full - to < Epsilon) to = full;
            position = to = Math.Max(0f, Math.Min(to, full));
            int loop;
            float frac;
            if (to >= full || duration <= 0f)
            {
                loop = Math.Max(0, loops - 1);
                frac = 1f;
            }
            else
            {
                loop = (int)(to / duration);
                frac = (to - loop * duration) / duration;
            }
            bool back = loopType == LoopType.Yoyo && loop % 2 == 1;
            Render(loop, back ? 1f - frac : frac);
            if (!active) return;
            onUpdate?.Invoke();
            if (to < full)
            {
                complete = false;
                return;
            }
            if (complete) return;
            complete = true;
            if (owner == null) playing = false;
            onComplete?.Invoke();
            if (owner == null && autoKill) Kill();
        }

        internal abstract void Startup();
        internal abstract void Render(int loop, float frac);

        internal virtual void Kill(bool completeFirst = false)
        {
            if (!active) return;
            if (completeFirst && loops >= 0) Goto(FullDuration);
            active = playing = false;
            if (owner == null) DOTween.Remove(this);
        }

        internal virtual void Rewind()
        {
            if (started) Goto(0f);
            position = elapsedDelay = 0f;
            complete = false;
        }
    }

    public class Tweener : Tween
    {
        internal Func<Action<float>> setup;
        Action<float> apply;

        internal override void Startup()
        {
            apply = setup();
        }

        internal override void Render(int loop, float frac)
        {
            apply(DOTween.Evaluate(ease, frac));
        }
    }

    public class Sequence : Tween
    {
        class Item { public float at; public Tween tween; public TweenCallback callback; }

        readonly List<Item> items = new List<Item>();
        internal float lastInsert;
        float local;
        int lastLoop;

        internal Sequence()
        {
            ease = Ease.Linear;
        }

        internal void Add(float at, Tween tween, TweenCallback callback)
        {
            if (tween != null)
            {
                DOTween.Remove(tween);
                tween.owner = this;
                at += tween.delay;
                tween.delay = tween.elapsedDelay = 0f;
                if (tween.loops < 0) tween.loops = 1;
                lastInsert = at;
            }
            items.Add(new Item { at = at, tween = tween, callback = callback });
            duration = Math.Max(duration, at + (tween == null ? 0f : tween.FullDuration));
        }

        internal override void Startup()
        {
            var sorted = new List<Item>(items);
            sorted.Sort((a, b) => a.at.CompareTo(b.at));
            items.Clear();
            items.AddRange(sorted);
            Run(0f, 0f, true, true);
        }

        internal override void Render(int loop, float frac)
        {
            float to = DOTween.Evaluate(ease, frac) * duration;
            if (loop != lastLoop)
            {
                bool wasBack = loopType == LoopType.Yoyo && lastLoop % 2 == 1;
                Run(local, wasBack ? 0f : duration, false, true);
                local = wasBack ? 0f : duration;
                if (loopType != LoopType.Yoyo)
                {
                    Run(duration, 0f, false, false);
                    local = 0f;
                    Run(0f, 0f, true, true);
                }
                lastLoop = loop;
            }
            float from = local;
            local = to;
            Run(from, to, false, true);
        }

        void Run(float from, float to, bool inclusive, bool callbacks)
        {
            bool forward = to >= from;
            for (int n = 0; n < items.Count; n++)
            {
                if (!active) return;
                var item = items[forward ? n : items.Count - 1 - n];
                float s = item.at, e = item.tween == null ? s : s + item.tween.FullDuration;
                bool hit = forward ? s <= to + Epsilon && (e > from + Epsilon || inclusive && e >= from)
                                   : e >= to - Epsilon && (s < from - Epsilon || inclusive && s <= from);
                if (!hit) continue;
                if (item.tween != null) item.tween.Goto(Math.Max(0f, Math.Min(to - s, e - s)));
                else if (callbacks) item.callback?.Invoke();
            }
        }

        internal override void Kill(bool completeFirst = false)
        {
            base.Kill(completeFirst);
            foreach (var item in items)
            {
                if (item.tween != null) item.tween.active = false;
            }
        }

        internal override void Rewind()
        {
            if (started) Run(local, 0f, false, false);
            local = 0f;
            lastLoop = 0;
            started = false;
            position = elapsedDelay = 0f;
            complete = false;
        }
    }
}
