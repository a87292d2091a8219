// A plain stand-in for the Unity engine (not the engine): UnityEvent and UnityAction.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    [Serializable]
    public abstract class UnityEventBase
    {
        internal List<Delegate> calls = new List<Delegate>();

        protected void AddCall(Delegate d) { if (d != null) calls.Add(d); }
        protected void RemoveCall(Delegate d) { int i = calls.FindLastIndex(x => Equals(x, d)); if (i >= 0) calls.RemoveAt(i); }
        public void RemoveAllListeners() => calls.Clear();
        /// <summary>
        /// Always 0 in this stub, since it keeps no listeners set up in the editor. Unity counts
        /// the event's persistent listeners.
        /// </summary>
        public int GetPersistentEventCount() => 0;

        protected void Invoke(object[] parameters)
        {
            foreach (var d in calls.ToArray())
            {
                var n = d.Method.GetParameters().Length;
                d.DynamicInvoke(n == 0 ? null : parameters.Take(n).ToArray());
            }
        }

        internal UnityEventBase CloneWith(Func<Delegate, Delegate> rebind)
        {
            var e = (UnityEventBase)MemberwiseClone();
            e.calls = calls.Select(rebind).ToList();
            return e;
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) => AddCall(call);
        public void RemoveListener(UnityAction call) => RemoveCall(call);
        public void Invoke() { foreach (UnityAction d in calls.ToArray()) d(); }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) => AddCall(call);
        public void RemoveListener(UnityAction<T0> call) => RemoveCall(call);
        public void Invoke(T0 arg0) { foreach (UnityAction<T0> d in calls.ToArray()) d(arg0); }
    }

    [Serializable]
    public class UnityEvent<T0, T1> : UnityEventBase
    {
        public void AddListener(UnityAction<T0, T1> call) => AddCall(call);
        public void RemoveListener(UnityAction<T0, T1> call) => RemoveCall(call);
        public void Invoke(T0 arg0, T1 arg1) { foreach (UnityAction<T0, T1> d in calls.ToArray()) d(arg0, arg1); }
    }
}
