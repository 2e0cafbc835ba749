// Stand-in for Unity: UnityEngine.Object (names, Instantiate, Destroy, Find, the destroyed-equals-null rule).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Imitates UnityEngine.Object. Destruction is a flag that makes the object equal null and
    /// convert to false. The finders walk HostLoop.LiveObjects. Instantiate copies a GameObject
    /// tree, copies component fields with references into the tree remapped to the copies, and then
    /// passes the copy to HostLoop.ClonePlaced.
    /// </summary>
    public class Object
    {
        private string _name;
        internal bool destroyed;

        public virtual string name
        {
            get { return _name ?? ""; }
            set { _name = value; }
        }

        public override string ToString()
        {
            return name + " (" + GetType().FullName + ")";
        }

        // A destroyed object equals null, as the engine's objects do.
        public override bool Equals(object other)
        {
            return ReferenceEquals(this, other) || (other == null && destroyed);
        }

        public override int GetHashCode()
        {
            return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);
        }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = ReferenceEquals(a, null) || a.destroyed;
            bool bNull = ReferenceEquals(b, null) || b.destroyed;
            if (aNull || bNull)
            {
                return aNull && bNull;
            }
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public static implicit operator bool(Object o)
        {
            return !ReferenceEquals(o, null) && !o.destroyed;
        }

        // Destroy runs at the end of the frame (or later, after the delay in scaled seconds).
        public static void Destroy(Object obj)
        {
            Destroy(obj, 0f);
        }

        public static void Destroy(Object obj, float t)
        {
            if (obj)
            {
                HostLoop.QueueDestroy(obj, t);
            }
        }

        public static void DestroyImmediate(Object obj, bool allowDestroyingAssets)
        {
            // allowDestroyingAssets is ignored in this stub, whereas Unity refuses to destroy an
            // asset unless it is true.
            HostLoop.DestroyNow(obj);
        }

        // Active objects only; prefabs and destroyed objects are left out.
        public static T FindObjectOfType<T>() where T : Object
        {
            Object[] found = Find(typeof(T), false);
            return found.Length > 0 ? (T)found[0] : null;
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            Object[] found = Find(typeof(T), false);
            T[] result = new T[found.Length];
            Array.Copy(found, result, found.Length);
            return result;
        }

        // Also inactive objects; the array has the asked element type, so callers can cast it.
        public static Object[] FindObjectsOfTypeAll(Type type)
        {
            // Only objects reached through HostLoop.LiveObjects are searched, so unlike Unity's
            // FindObjectsOfTypeAll, no assets are returned.
            return Find(type, true);
        }

        private static Object[] Find(Type type, bool includeInactive)
        {
            List<Object> list = new List<Object>();
            foreach (GameObject go in HostLoop.LiveObjects())
            {
                if (!includeInactive && !go.activeInHierarchy)
                {
                    continue;
                }
                if (type.IsInstanceOfType(go))
                {
                    list.Add(go);
                }
                foreach (Component c in go.components)
                {
                    if (type.IsInstanceOfType(c) && !c.destroyed)
                    {
                        list.Add(c);
                    }
                }
            }
            Array result = Array.CreateInstance(type.IsAssignableTo(typeof(Object)) ? type : typeof(Object), list.Count);
            for (int i = 0; i < list.Count; i++)
            {
                result.SetValue(list[i], i);
            }
            return (Object[])result;
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Clone(original, null, false, null, null);
        }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            return (T)Clone(original, parent, false, null, null);
        }

        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object
        {
            return (T)Clone(original, parent, worldPositionStays, null, null);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return (T)Clone(original, null, false, position, rotation);
        }

        // Copies a GameObject with its children and components: serialized field values are copied
        // (arrays and lists as new ones) and references into the copied hierarchy point at the copies.
        private static Object Clone(Object original, Transform parent, bool worldStays, Vector3? position, Quaternion? rotation)
        {
            if (!original)
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            GameObject srcRoot = original as GameObject ?? (original as Component)?.go;
            if (srcRoot == null)
            {
                // This is a shallow copy, so array, list and nested class fields stay shared with
                // the original, whereas Unity's Instantiate gives the clone its own copies of
                // serialized data.
                Object asset = (Object)original.MemberwiseClone();
                asset.destroyed = false;
                asset.name = original.name + "(Clone)";
                return asset;
            }
            Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            GameObject copy = CopyTree(srcRoot, map);
            copy.name = srcRoot.name + "(Clone)";
            foreach (KeyValuePair<Object, Object> pair in map)
            {
                if (pair.Key is Component src && !(src is Transform))
                {
                    CopyFields(src, (Component)pair.Value, map);
                }
            }
            Transform t = copy.transform;
            if (parent != null)
            {
                t.SetParentRaw(parent);
            }
            if (position.HasValue)
            {
                t.position = position.Value;
                t.rotation = rotation.Value;
            }
            else if (parent != null && worldStays)
            {
                t.position = srcRoot.transform.position;
                t.rotation = srcRoot.transform.rotation;
            }
            HostLoop.ClonePlaced(copy);
            return original is GameObject ? copy : map[original];
        }

        private static GameObject CopyTree(GameObject src, Dictionary<Object, Object> map)
        {
            GameObject go = new GameObject(src.name, src.transform.GetType());
            go.activeSelfFlag = src.activeSelfFlag;
            go.tag = src.tag;
            go.layer = src.layer;
            map[src] = go;
            map[src.transform] = go.transform;
            go.transform.CopyLocal(src.transform);
            foreach (Component c in src.components)
            {
                if (!(c is Transform) && !c.destroyed)
                {
                    map[c] = go.AddRaw(c.GetType());
                }
            }
            foreach (Transform child in src.transform.children)
            {
                CopyTree(child.go, map).transform.SetParentRaw(go.transform);
            }
            return go;
        }

        private static void CopyFields(Component src, Component dst, Dictionary<Object, Object> map)
        {
            if (src is Behaviour b)
            {
                ((Behaviour)dst).enabledFlag = b.enabledFlag;
            }
            foreach (FieldInfo f in HostLoop.CopiedFields(src.GetType()))
            {
                f.SetValue(dst, Remap(f.GetValue(src), map));
            }
        }

        private static object Remap(object value, Dictionary<Object, Object> map)
        {
            if (value is Object o)
            {
                return map.TryGetValue(o, out Object copy) ? copy : o;
            }
            if (value is UnityEngine.Events.UnityEventBase unityEvent)
            {
                return unityEvent.CopyForClone();
            }
            if (value is Array array)
            {
                Array a = (Array)array.Clone();
                for (int i = 0; i < a.Length; i++)
                {
                    if (a.GetValue(i) is Object e && map.TryGetValue(e, out Object c))
                    {
                        a.SetValue(c, i);
                    }
                }
                return a;
            }
            if (value is IList list && value.GetType().IsGenericType && value.GetType().GetGenericTypeDefinition() == typeof(List<>))
            {
                IList l = (IList)Activator.CreateInstance(value.GetType());
                foreach (object e in list)
                {
                    l.Add(e is Object eo && map.TryGetValue(eo, out Object c) ? c : e);
                }
                return l;
            }
            // Instances of [Serializable] classes pass through by reference, so the clone shares
            // them with the source, whereas Unity copies such fields by value.
            return value;
        }
    }
}
