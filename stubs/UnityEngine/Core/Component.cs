// Stand-in for Unity: Component, Behaviour, MonoBehaviour (coroutines, InvokeRepeating) and ScriptableObject.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject go;

        public GameObject gameObject { get { return go; } }
        public Transform transform { get { return go != null ? go.transform : null; } }

        public override string name
        {
            get { return go != null ? go.name : base.name; }
            set
            {
                if (go != null)
                {
                    go.name = value;
                }
                else
                {
                    base.name = value;
                }
            }
        }

        public T GetComponent<T>() { return go.GetComponent<T>(); }
        public T GetComponentInChildren<T>() { return go.GetComponentInChildren<T>(); }
        public T[] GetComponentsInChildren<T>() { return go.GetComponentsInChildren<T>(); }
    }

    public class Behaviour : Component
    {
        internal bool enabledFlag = true;

        public bool enabled
        {
            get { return enabledFlag; }
            set
            {
                if (enabledFlag != value)
                {
                    enabledFlag = value;
                    HostLoop.EnabledChanged(this);
                }
            }
        }

        public bool isActiveAndEnabled { get { return enabledFlag && go != null && go.liveActive; } }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken;
        internal bool started;
        internal bool enableCalled;

        // Runs the routine at once up to its first yield; it stops when the object is deactivated or destroyed.
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null)
            {
                throw new NullReferenceException("routine is null");
            }
            if (go == null || !go.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            return Coroutines.Start(this, routine);
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null)
            {
                // This only marks the routine. It ends at its next step or coroutine pass, while
                // Unity stops it at once. Only this overload exists, not the IEnumerator and
                // string ones Unity also has.
                routine.stopped = true;
            }
        }

        public void StopAllCoroutines()
        {
            Coroutines.StopAll(this);
        }

        // Calls the named method (private too) after time seconds, then every repeatRate seconds (scaled time).
        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            HostLoop.AddInvoke(this, methodName, time, repeatRate);
        }
    }

    public class ScriptableObject : Object
    {
    }
}
