// Stand-in for Unity: GameObject (components, active state, SendMessage, scene membership).
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelfFlag = true;
        // Active in hierarchy as last applied to its components (Awake/OnEnable done when true).
        internal bool liveActive;
        // False while its scene is still being built; its components come alive after the builder.
        internal bool born;
        internal bool isPrefab;
        internal bool isPlaceholder;
        internal int sceneHandle;
        private Transform _transform;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name) : this(name, typeof(Transform))
        {
        }

        internal GameObject(string name, Type transformType)
        {
            this.name = name;
            _transform = transformType == typeof(RectTransform) ? new RectTransform() : new Transform();
            _transform.go = this;
            components.Add(_transform);
            HostLoop.Register(this);
        }

        public Transform transform { get { return _transform; } }
        public GameObject gameObject { get { return this; } }
        public string tag { get; set; } = "Untagged";
        public int layer { get; set; }
        public bool activeSelf { get { return activeSelfFlag; } }

        public bool activeInHierarchy
        {
            get
            {
                Transform p = _transform.parentT;
                return activeSelfFlag && !destroyed && (p == null || p.go.activeInHierarchy);
            }
        }

        // Activating runs Awake/OnEnable down the tree; deactivating runs OnDisable and stops coroutines.
        public void SetActive(bool value)
        {
            if (activeSelfFlag != value)
            {
                activeSelfFlag = value;
                HostLoop.RefreshActive(this);
            }
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
            {
                if (c is T t)
                {
                    return t;
                }
            }
            return default(T);
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in components)
            {
                if (type.IsInstanceOfType(c))
                {
                    return c;
                }
            }
            return null;
        }

        public T[] GetComponents<T>()
        {
            List<T> list = new List<T>();
            foreach (Component c in components)
            {
                if (c is T t)
                {
                    list.Add(t);
                }
            }
            return list.ToArray();
        }

        public T GetComponentInChildren<T>()
        {
            return GetComponentInChildren<T>(false);
        }

        public T GetComponentInChildren<T>(bool includeInactive)
        {
            T[] all = GetComponentsInChildren<T>(includeInactive);
            return all.Length > 0 ? all[0] : default(T);
        }

        public T[] GetComponentsInChildren<T>()
        {
            return GetComponentsInChildren<T>(false);
        }

        // This object and its descendants, depth first; inactive ones only when asked.
        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            List<T> list = new List<T>();
            Collect(this, includeInactive, list);
            return list.ToArray();
        }

        private static void Collect<T>(GameObject go, bool includeInactive, List<T> list)
        {
            if (!includeInactive && !go.activeInHierarchy)
            {
                return;
            }
            foreach (Component c in go.components)
            {
                if (c is T t)
                {
                    list.Add(t);
                }
            }
            foreach (Transform child in go._transform.children)
            {
                Collect(child.go, includeInactive, list);
            }
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        // Adds the component (and the ones its [RequireComponent] names); on a live object it gets
        // its placeholders, Awake and OnEnable at once.
        public Component AddComponent(Type componentType)
        {
            Component c = AddRaw(componentType);
            HostLoop.ComponentAdded(c);
            return c;
        }

        internal Component AddRaw(Type type)
        {
            foreach (object a in type.GetCustomAttributes(true))
            {
                if (a.GetType().Name != "RequireComponent" && a.GetType().Name != "RequireComponentAttribute")
                {
                    continue;
                }
                foreach (FieldInfo f in a.GetType().GetFields())
                {
                    if (f.GetValue(a) is Type required && GetComponent(required) == null)
                    {
                        AddRaw(required);
                    }
                }
                foreach (PropertyInfo p in a.GetType().GetProperties())
                {
                    if (p.PropertyType == typeof(Type) && p.GetValue(a) is Type required && GetComponent(required) == null)
                    {
                        AddRaw(required);
                    }
                }
            }
            if (type == typeof(RectTransform))
            {
                if (!(_transform is RectTransform))
                {
                    RectTransform rt = new RectTransform();
                    rt.go = this;
                    rt.TakeOver(_transform);
                    components[0] = rt;
                    _transform = rt;
                }
                return _transform;
            }
            if (type == typeof(Transform))
            {
                return _transform;
            }
            Component c = (Component)Activator.CreateInstance(type, true);
            c.go = this;
            components.Add(c);
            return c;
        }

        // Calls the named method (private too) on every component that has it.
        public void SendMessage(string methodName)
        {
            // Unity sends no messages to inactive objects. This stub calls the method on the
            // components whatever the object's active state. Only the no-argument,
            // receiver-required form exists.
            HostLoop.SendMessage(this, methodName);
        }
    }
}
