// Stand-in for Unity: UnityEngine.Events (UnityAction delegates, UnityEvent with working listeners).
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    // Listeners are kept in the order they were added; Invoke calls a snapshot, so a listener may
    // add or remove listeners while it runs.
    public abstract class UnityEventBase
    {
        internal List<Delegate> listeners = new List<Delegate>();

        internal void Add(Delegate call)
        {
            if (call != null)
            {
                listeners.Add(call);
            }
        }

        internal void Remove(Delegate call)
        {
            int i = listeners.LastIndexOf(call);
            if (i >= 0)
            {
                listeners.RemoveAt(i);
            }
        }

        // A copy with its own listener list, for Instantiate: the copy's listeners start as the original's.
        internal UnityEventBase CopyForClone()
        {
            UnityEventBase copy = (UnityEventBase)MemberwiseClone();
            copy.listeners = new List<Delegate>(listeners);
            return copy;
        }

        internal Delegate[] Snapshot()
        {
            return listeners.ToArray();
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) { Add(call); }
        public void RemoveListener(UnityAction call) { Remove(call); }

        public void Invoke()
        {
            foreach (Delegate d in Snapshot())
            {
                ((UnityAction)d)();
            }
        }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) { Add(call); }
        public void RemoveListener(UnityAction<T0> call) { Remove(call); }

        public void Invoke(T0 arg0)
        {
            foreach (Delegate d in Snapshot())
            {
                ((UnityAction<T0>)d)(arg0);
            }
        }
    }
}
