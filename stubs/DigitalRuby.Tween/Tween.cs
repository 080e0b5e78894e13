// Stand-in for the DigitalRuby.Tween package: tweens of floats, Vector3s and Quaternions keyed per object,
// advanced by the engine stand-in each frame with their easing, calling progress then completion once.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace DigitalRuby.Tween
{
    public enum TweenState { Running, Stopped }

    public enum TweenStopBehavior { DoNotModify, Complete }

    public interface ITween<T>
    {
        T CurrentValue { get; }
        TweenState State { get; }
        void Stop(TweenStopBehavior stopBehavior);
    }

    public abstract class Tween<T> : ITween<T>
    {
        internal GameObject _owner;
        internal object _key;
        T _start, _end;
        float _duration, _elapsed;
        Func<float, float> _scale;
        Action<ITween<T>> _progress, _completion;

        public T CurrentValue { get; private set; }
        public TweenState State { get; private set; } = TweenState.Running;

        internal Tween<T> Setup(GameObject owner, object key, T start, T end, float duration, Func<float, float> scale, Action<ITween<T>> progress, Action<ITween<T>> completion)
        {
            _owner = owner; _key = key; _start = start; _end = end; _duration = duration; _scale = scale; _progress = progress; _completion = completion;
            CurrentValue = start;
            return this;
        }

        protected abstract T Lerp(T start, T end, float t);

        internal bool Advance()
        {
            if (State != TweenState.Running || !_owner) return false;
            _elapsed += Time.deltaTime;
            float t = _duration <= 0 ? 1 : Mathf.Clamp01(_elapsed / _duration);
            CurrentValue = Lerp(_start, _end, _scale(t));
            _progress?.Invoke(this);
            if (t < 1) return true;
            State = TweenState.Stopped;
            _completion?.Invoke(this);
            return false;
        }

        public void Stop(TweenStopBehavior stopBehavior)
        {
            if (State == TweenState.Stopped) return;
            State = TweenState.Stopped;
            if (stopBehavior != TweenStopBehavior.Complete) return;
            CurrentValue = _end;
            _progress?.Invoke(this);
            _completion?.Invoke(this);
        }
    }

    public class FloatTween : Tween<float> { protected override float Lerp(float a, float b, float t) => a + (b - a) * t; }
    public class Vector3Tween : Tween<Vector3> { protected override Vector3 Lerp(Vector3 a, Vector3 b, float t) => a + (b - a) * t; }
    public class QuaternionTween : Tween<Quaternion> { protected override Quaternion Lerp(Quaternion a, Quaternion b, float t) => Quaternion.Lerp(a, b, t); }

    public static class TweenFactory
    {
        static readonly List<(Func<bool> advance, Action stop, GameObject owner, object key)> _running = new List<(Func<bool>, Action, GameObject, object)>();
        static bool _hooked;

        static TTween Add<TTween, T>(TTween tween, GameObject owner, object key) where TTween : Tween<T>
        {
            if (!_hooked) { _hooked = true; EngineHost.LateFrame += Update; }
            foreach (var same in _running.Where(r => r.owner == owner && Equals(r.key, key)).ToList()) { same.stop(); _running.Remove(same); }
            _running.Add((tween.Advance, () => tween.Stop(TweenStopBehavior.DoNotModify), owner, key));
            return tween;
        }

        static void Update()
        {
            foreach (var tween in _running.ToList())
            {
                bool alive = false;
                EngineHost.Guard(() => alive = tween.advance());
                if (!alive) _running.Remove(tween);
            }
        }

        /// <summary>Starts a tween under a key; one already running under that key on this object is stopped.</summary>
        public static FloatTween Tween(this GameObject obj, object key, float start, float end, float duration, Func<float, float> scaleFunc, Action<ITween<float>> progress, Action<ITween<float>> completion = null)
            => Add<FloatTween, float>((FloatTween)new FloatTween().Setup(obj, key, start, end, duration, scaleFunc, progress, completion), obj, key);

        public static Vector3Tween Tween(this GameObject obj, object key, Vector3 start, Vector3 end, float duration, Func<float, float> scaleFunc, Action<ITween<Vector3>> progress, Action<ITween<Vector3>> completion = null)
            => Add<Vector3Tween, Vector3>((Vector3Tween)new Vector3Tween().Setup(obj, key, start, end, duration, scaleFunc, progress, completion), obj, key);

        public static QuaternionTween Tween(this GameObject obj, object key, Quaternion start, Quaternion end, float duration, Func<float, float> scaleFunc, Action<ITween<Quaternion>> progress, Action<ITween<Quaternion>> completion = null)
            => Add<QuaternionTween, Quaternion>((QuaternionTween)new QuaternionTween().Setup(obj, key, start, end, duration, scaleFunc, progress, completion), obj, key);
    }

    public static class TweenScaleFunctions
    {
        public static readonly Func<float, float> SineEaseOut = t => Mathf.Sin(t * Mathf.PI / 2);
        public static readonly Func<float, float> CubicEaseOut = t => 1 - Mathf.Pow(1 - t, 3);
        public static readonly Func<float, float> CubicEaseInOut = t => t < 0.5f ? 4 * t * t * t : 1 - Mathf.Pow(-2 * t + 2, 3) / 2;
    }
}
