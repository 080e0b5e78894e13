// Stand-in for the engine's events (UnityEngine.Events): listeners called in order; Instantiate copies them
// with their targets pointed at the copies.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    [Serializable]
    public abstract class UnityEventBase
    {
        internal List<Delegate> _listeners = new List<Delegate>();

        /// <summary>
        /// Clears every listener here, whereas Unity's RemoveAllListeners keeps the persistent
        /// listeners set in the Inspector.
        /// </summary>
        public void RemoveAllListeners() => _listeners.Clear();

        protected void Call(params object[] args)
        {
            foreach (var listener in _listeners.ToList())
            {
                try { listener.DynamicInvoke(args); }
                catch (TargetInvocationException e) { ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
            }
        }

        internal UnityEventBase CopyWith(Dictionary<object, object> map)
        {
            var copy = (UnityEventBase)Activator.CreateInstance(GetType());
            copy._listeners = _listeners.Select(l => l.Target != null && map.TryGetValue(l.Target, out var target)
                ? Delegate.CreateDelegate(l.GetType(), target, l.Method) : l).ToList();
            return copy;
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) => _listeners.Add(call);
        public void Invoke() => Call();
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) => _listeners.Add(call);
        public void RemoveListener(UnityAction<T0> call) => _listeners.Remove(call);
        public void Invoke(T0 arg0) => Call(arg0);
    }
}
