// Small working replacement for the DOTween plug-in, written from the game's calls: sequences and
// the shortcut tweens the game uses, advanced each frame by scaled time from a manager object
// kept with DontDestroyOnLoad. Not DOTween's code.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum Ease { Linear, InSine, OutSine, InOutSine, OutQuad, InBack, OutBack }

    public abstract class Tween
    {
        internal float m_Duration, m_Time;
        internal int m_Loops = 1;
        internal bool m_Killed, m_Paused, m_Started;
        internal Ease m_Ease = Ease.OutQuad;

        public bool IsActive() { return !m_Killed; }
        /// <summary>
        /// This Kill has no complete argument, unlike DOTween's Kill(bool complete = false), so a
        /// tween can only be stopped where it is.
        /// </summary>
        public void Kill() { m_Killed = true; }
        public void Pause() { m_Paused = true; }

        internal abstract bool TargetGone();
        internal abstract void Goto(float previous, float time);
        internal virtual void Rewind() { }

        /// <summary>Moves the tween on by the given seconds; true once it has completed.</summary>
        internal bool Advance(float seconds)
        {
            float previous = m_Time;
            m_Time += seconds;
            while (!m_Killed)
            {
                bool loopEnds = m_Time >= m_Duration;
                Goto(previous, Math.Min(m_Time, m_Duration));
                if (!loopEnds || m_Killed) return false;
                if (m_Loops > 0 && --m_Loops == 0) return true;
                if (m_Duration <= 0) return false;
                m_Time -= m_Duration;
                previous = 0;
                Rewind();
            }
            return false;
        }

        internal static float Evaluate(Ease ease, float t)
        {
            const float c1 = 1.70158f, c3 = c1 + 1;
            switch (ease)
            {
                case Ease.Linear: return t;
                case Ease.InSine: return 1 - Mathf.Cos(t * Mathf.PI / 2);
                case Ease.OutSine: return Mathf.Sin(t * Mathf.PI / 2);
                case Ease.InOutSine: return -(Mathf.Cos(Mathf.PI * t) - 1) / 2;
                case Ease.InBack: return c3 * t * t * t - c1 * t * t;
                case Ease.OutBack: return 1 + c3 * (t - 1) * (t - 1) * (t - 1) + c1 * (t - 1) * (t - 1);
                default: return 1 - (1 - t) * (1 - t);
            }
        }
    }

    public class Tweener : Tween
    {
        readonly UnityEngine.Object m_Target;
        readonly Action m_ReadStart;
        readonly Action<float> m_Apply;

        internal Tweener(UnityEngine.Object target, float duration, Action readStart, Action<float> apply)
        {
            m_Target = target;
            m_Duration = duration;
            m_ReadStart = readStart;
            m_Apply = apply;
        }

        internal override bool TargetGone() { return m_Target == null; }

        internal override void Goto(float previous, float time)
        {
            if (!m_Started)
            {
                m_Started = true;
                m_ReadStart();
            }
            float t = m_Duration <= 0 || time >= m_Duration ? 1 : time / m_Duration;
            m_Apply(t >= 1 ? 1 : Evaluate(m_Ease, t));
        }
    }

    public class Sequence : Tween
    {
        class Item
        {
            public float At;
            public Tween Tween;
            public TweenCallback Callback;
            public bool Done;
        }

        readonly List<Item> m_Items = new List<Item>();
        float m_LastStart;

        internal Sequence() { m_Ease = Ease.Linear; }

        Sequence Insert(float at, Tween tween, TweenCallback callback)
        {
            if (tween != null) DOTween.s_Tweens.Remove(tween);
            m_Items.Add(new Item { At = at, Tween = tween, Callback = callback });
            m_LastStart = at;
            m_Duration = Math.Max(m_Duration, at + (tween != null ? tween.m_Duration : 0));
            return this;
        }

        public Sequence Append(Tween tween) { return Insert(m_Duration, tween, null); }
        public Sequence Join(Tween tween) { return Insert(m_LastStart, tween, null); }
        public Sequence AppendCallback(TweenCallback callback) { return Insert(m_Duration, null, callback); }

        public Sequence AppendInterval(float interval)
        {
            m_Duration += interval;
            return this;
        }

        internal override bool TargetGone() { return m_Items.Any(i => i.Tween != null && i.Tween.TargetGone()); }

        internal override void Goto(float previous, float time)
        {
            foreach (Item item in m_Items.OrderBy(i => i.At).ToList())
            {
                if (m_Killed) return;
                if (item.Done || item.At > time) continue;
                if (item.Tween != null)
                {
                    item.Tween.Goto(0, time - item.At);
                    item.Done = time - item.At >= item.Tween.m_Duration;
                }
                else
                {
                    item.Done = true;
                    item.Callback();
                }
            }
        }

        internal override void Rewind()
        {
            foreach (Item item in m_Items) item.Done = false;
        }
    }

    public class DOTweenManager : MonoBehaviour
    {
        void Update()
        {
            foreach (Tween tween in DOTween.s_Tweens.ToList())
            {
                if (!tween.m_Killed && tween.TargetGone()) tween.Kill();
                if (tween.m_Killed)
                {
                    DOTween.s_Tweens.Remove(tween);
                    continue;
                }
                if (!tween.m_Paused && tween.Advance(Time.deltaTime))
                {
                    tween.Kill();
                    DOTween.s_Tweens.Remove(tween);
                }
            }
        }
    }

    public static class DOTween
    {
        internal static readonly List<Tween> s_Tweens = new List<Tween>();
        static DOTweenManager s_Manager;

        public static void Init()
        {
            if (s_Manager) return;
            GameObject managerObject = new GameObject("[DOTween]");
            UnityEngine.Object.DontDestroyOnLoad(managerObject);
            s_Manager = managerObject.AddComponent<DOTweenManager>();
        }

        internal static T Add<T>(T tween) where T : Tween
        {
            Init();
            s_Tweens.Add(tween);
            return tween;
        }

        public static Sequence Sequence() { return Add(new Sequence()); }

        internal static Tweener To<T>(UnityEngine.Object target, Func<T> get, Action<T> set, T end, Func<T, T, float, T> lerp, float duration)
        {
            T start = default(T);
            return Add(new Tweener(target, duration, () => start = get(), t => set(t >= 1 ? end : lerp(start, end, t))));
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T tween, Ease ease) where T : Tween { tween.m_Ease = ease; return tween; }
        public static T SetLoops<T>(this T tween, int loops) where T : Tween { tween.m_Loops = loops; return tween; }
        /// <summary>
        /// The flag is ignored here; in DOTween it decides whether a killed tween is pooled for
        /// reuse.
        /// </summary>
        public static T SetRecyclable<T>(this T tween, bool recyclable) where T : Tween { return tween; }
    }

    public static class ShortcutExtensions
    {
        static float Angle(float a) { a %= 360; return a > 180 ? a - 360 : a <= -180 ? a + 360 : a; }

        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return DOTween.To(target, () => target.localScale, v => target.localScale = v, Vector3.one * endValue, Vector3.LerpUnclamped, duration);
        }

        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration)
        {
            Vector3 start = Vector3.zero;
            return DOTween.Add(new Tweener(target, duration, () =>
            {
                Vector3 e = target.rotation.eulerAngles;
                start = new Vector3(Angle(e.x), Angle(e.y), Angle(e.z));
            }, t => target.rotation = Quaternion.Euler(t >= 1 ? endValue : Vector3.LerpUnclamped(start, endValue, t))));
        }

        /// <summary>
        /// DOTween's DOLocalJump returns a Sequence and takes a snapping flag. This stub returns a
        /// single Tweener that adds |sin| hops to a straight lerp.
        /// </summary>
        public static Tweener DOLocalJump(this Transform target, Vector3 endValue, float jumpPower, int numJumps, float duration)
        {
            Vector3 start = Vector3.zero;
            return DOTween.Add(new Tweener(target, duration, () => start = target.localPosition, t =>
                target.localPosition = t >= 1 ? endValue : Vector3.LerpUnclamped(start, endValue, t) + Vector3.up * jumpPower * Math.Abs(Mathf.Sin(t * numJumps * Mathf.PI))));
        }

        /// <summary>
        /// Elasticity is only tested for being above zero here, giving a full or half swing.
        /// DOTween instead reads it as an amount from 0 to 1 of how far the punch goes past the
        /// start on the way back.
        /// </summary>
        public static Tweener DOPunchScale(this Transform target, Vector3 punch, float duration, int vibrato, float elasticity)
        {
            Vector3 start = Vector3.zero;
            return DOTween.Add(new Tweener(target, duration, () => start = target.localScale, t =>
                target.localScale = t >= 1 ? start : start + punch * (Mathf.Sin(t * vibrato * Mathf.PI) * (1 - t) * (elasticity > 0 ? 1 : 0.5f)))).SetEase(Ease.Linear);
        }

        public static Tweener DOAnchorPosX(this RectTransform target, float endValue, float duration)
        {
            return DOTween.To(target, () => target.anchoredPosition.x, x => target.anchoredPosition = new Vector2(x, target.anchoredPosition.y), endValue, (a, b, t) => a + (b - a) * t, duration);
        }

        public static Tweener DOSizeDelta(this RectTransform target, Vector2 endValue, float duration)
        {
            return DOTween.To(target, () => target.sizeDelta, v => target.sizeDelta = v, endValue, Vector2.Lerp, duration);
        }

        public static Tweener DOFade(this Image target, float endValue, float duration)
        {
            return DOTween.To(target, () => target.color.a, a => target.color = new Color(target.color.r, target.color.g, target.color.b, a), endValue, (a, b, t) => a + (b - a) * t, duration);
        }
    }
}
