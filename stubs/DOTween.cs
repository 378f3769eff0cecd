// Stand-in for DOTween (DG.Tweening): a small working replacement of the tweens the scripts use,
// ticked on each frame of Engine.Step and ending exactly on their targets.
using System;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public enum Ease
    {
        OutQuad,
        InOutSine
    }

    public delegate void TweenCallback();

    public class Tween : YieldInstruction
    {
        readonly UnityEngine.Object target;
        readonly float duration;
        readonly Action<float> apply;
        readonly double start = Engine.time;
        Ease ease;
        TweenCallback onUpdate, onComplete;
        bool playing = true;

        internal Tween(UnityEngine.Object target, float duration, Action<float> apply)
        {
            this.target = target;
            this.duration = duration;
            this.apply = apply;
            Engine.tickers.Add(Tick);
        }

        internal override bool keepWaiting => playing;

        bool Tick()
        {
            if (!target)
            {
                return playing = false;
            }
            float t = Math.Min(1, (float)((Engine.time - start + 0.001) / duration));
            apply(t >= 1 ? 1 : ease == Ease.InOutSine ? (1 - MathF.Cos(MathF.PI * t)) / 2 : t * (2 - t));
            onUpdate?.Invoke();
            if (t < 1)
            {
                return true;
            }
            playing = false;
            onComplete?.Invoke();
            return false;
        }

        public Tween SetEase(Ease ease)
        {
            this.ease = ease;
            return this;
        }

        public Tween OnUpdate(TweenCallback action)
        {
            onUpdate = action;
            return this;
        }

        public Tween OnComplete(TweenCallback action)
        {
            onComplete = action;
            return this;
        }

        public YieldInstruction WaitForCompletion() => this;
    }

    public static class ShortcutExtensions
    {
        static float Lerp(float from, float to, float t) => t >= 1 ? to : from + (to - from) * t;

        static Tween To(Transform target, float duration, Vector3 to, Func<Vector3> get, Action<Vector3> set)
        {
            Vector3 from = get();
            return new Tween(target, duration, t => set(t >= 1 ? to : from + (to - from) * t));
        }

        static Tween To(Transform target, float duration, int axis, float to, Func<Vector3> get, Action<Vector3> set)
        {
            float from = get()[axis];
            return new Tween(target, duration, t =>
            {
                Vector3 v = get();
                v[axis] = Lerp(from, to, t);
                set(v);
            });
        }

        static Tween Turn(Transform target, float duration, Vector3 to, Func<Quaternion> get, Action<Quaternion> set)
        {
            Quaternion from = get(), end = Quaternion.Euler(to);
            return new Tween(target, duration, t => set(t >= 1 ? end : Quaternion.Lerp(from, end, t)));
        }

        public static Tween DOMove(this Transform target, Vector3 endValue, float duration) => To(target, duration, endValue, () => target.position, v => target.position = v);

        public static Tween DOScale(this Transform target, Vector3 endValue, float duration) => To(target, duration, endValue, () => target.localScale, v => target.localScale = v);

        public static Tween DOScaleX(this Transform target, float endValue, float duration) => To(target, duration, 0, endValue, () => target.localScale, v => target.localScale = v);

        public static Tween DOScaleY(this Transform target, float endValue, float duration) => To(target, duration, 1, endValue, () => target.localScale, v => target.localScale = v);

        public static Tween DOScaleZ(this Transform target, float endValue, float duration) => To(target, duration, 2, endValue, () => target.localScale, v => target.localScale = v);

        public static Tween DOLocalMoveY(this Transform target, float endValue, float duration) => To(target, duration, 1, endValue, () => target.localPosition, v => target.localPosition = v);

        public static Tween DORotate(this Transform target, Vector3 endValue, float duration) => Turn(target, duration, endValue, () => target.rotation, q => target.rotation = q);

        public static Tween DOLocalRotate(this Transform target, Vector3 endValue, float duration) => Turn(target, duration, endValue, () => target.localRotation, q => target.localRotation = q);

        // Fading shakes along a direction up to randomness degrees off the diagonal.
        public static Tween DOShakeScale(this Transform target, float duration, float strength, int vibrato, float randomness)
        {
            Func<float> turn = () => (Random.Shared.NextSingle() * 2 - 1) * randomness;
            // One random direction is drawn once here and the scale swings back and forth along it
            // for the whole tween, where DOTween picks a new random direction for each shake.
            Vector3 from = target.localScale, along = Quaternion.Euler(new Vector3(turn(), turn(), turn())) * Vector3.one.normalized * strength;
            return new Tween(target, duration, t => target.localScale = t >= 1 ? from : from + along * ((1 - t) * MathF.Sin(t * vibrato * 2 * MathF.PI)));
        }

        public static Tween DOFillAmount(this Image target, float endValue, float duration)
        {
            float from = target.fillAmount;
            return new Tween(target, duration, t => target.fillAmount = Lerp(from, endValue, t));
        }
    }
}
