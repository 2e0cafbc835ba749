// Stand-in for Unity: Transform and RectTransform (hierarchy, stored local values, world = parent's world applied to local).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal Transform parentT;
        internal readonly List<Transform> children = new List<Transform>();
        internal Vector3 localPos;
        internal Quaternion localRot = Quaternion.identity;
        internal Vector3 localScl = Vector3.one;

        internal Transform()
        {
        }

        public Vector3 localPosition { get { return localPos; } set { localPos = value; } }
        public Vector3 localScale { get { return localScl; } set { localScl = value; } }
        public Quaternion localRotation { get { return localRot; } set { localRot = value; } }
        public Vector3 localEulerAngles { get { return localRot.eulerAngles; } set { localRot = Quaternion.Euler(value); } }

        public Vector3 position
        {
            get { return parentT == null ? localPos : parentT.TransformPoint(localPos); }
            set { localPos = parentT == null ? value : parentT.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return parentT == null ? localRot : parentT.rotation * localRot; }
            set { localRot = parentT == null ? value : Inverse(parentT.rotation) * value; }
        }

        public Vector3 lossyScale
        {
            get { return parentT == null ? localScl : Vector3.Scale(parentT.lossyScale, localScl); }
        }

        public Vector3 TransformPoint(Vector3 point)
        {
            return position + rotation * Vector3.Scale(lossyScale, point);
        }

        public Vector3 InverseTransformPoint(Vector3 point)
        {
            Vector3 p = Inverse(rotation) * (point - position);
            Vector3 s = lossyScale;
            return new Vector3(s.x == 0f ? 0f : p.x / s.x, s.y == 0f ? 0f : p.y / s.y, s.z == 0f ? 0f : p.z / s.z);
        }

        private static Quaternion Inverse(Quaternion q)
        {
            return new Quaternion(-q.x, -q.y, -q.z, q.w);
        }

        public Transform parent { get { return parentT; } set { SetParent(value, true); } }
        public int childCount { get { return children.Count; } }

        public Transform GetChild(int index)
        {
            return children[index];
        }

        // A direct child by name, or a path of names separated by '/'.
        public Transform Find(string n)
        {
            Transform t = this;
            foreach (string part in n.Split('/'))
            {
                Transform next = null;
                foreach (Transform c in t.children)
                {
                    if (c.go.name == part)
                    {
                        next = c;
                        break;
                    }
                }
                if (next == null)
                {
                    return null;
                }
                t = next;
            }
            return t;
        }

        /// <summary>
        /// A root transform keeps its place here, unlike Unity, which moves a root object among its
        /// scene's root objects.
        /// </summary>
        public void SetSiblingIndex(int index)
        {
            if (parentT != null)
            {
                parentT.children.Remove(this);
                parentT.children.Insert(Math.Max(0, Math.Min(index, parentT.children.Count)), this);
            }
        }

        public void SetParent(Transform p)
        {
            SetParent(p, true);
        }

        // Reparenting keeps the world position and rotation when worldPositionStays, else the local values;
        // a change of active state in the hierarchy runs OnEnable/OnDisable.
        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (!p)
            {
                p = null;
            }
            for (Transform a = p; a != null; a = a.parentT)
            {
                if (ReferenceEquals(a, this))
                {
                    Debug.LogError("Can't parent a transform to itself or its child");
                    return;
                }
            }
            Vector3 wp = position;
            Quaternion wr = rotation;
            SetParentRaw(p);
            // Only the world position and rotation are restored here, so the world scale changes
            // with the new parent; Unity's worldPositionStays keeps the world scale as well.
            if (worldPositionStays)
            {
                position = wp;
                rotation = wr;
            }
            HostLoop.RefreshActive(go);
        }

        internal void SetParentRaw(Transform p)
        {
            if (parentT != null)
            {
                parentT.children.Remove(this);
            }
            parentT = p;
            if (p != null)
            {
                p.children.Add(this);
                HostLoop.Adopt(go, p.go);
            }
        }

        internal virtual void CopyLocal(Transform src)
        {
            localPos = src.localPos;
            localRot = src.localRot;
            localScl = src.localScl;
        }

        // Used when a RectTransform replaces the plain Transform of an object.
        internal void TakeOver(Transform old)
        {
            CopyLocal(old);
            parentT = old.parentT;
            if (parentT != null)
            {
                parentT.children[parentT.children.IndexOf(old)] = this;
            }
            foreach (Transform c in old.children)
            {
                c.parentT = this;
                children.Add(c);
            }
            old.children.Clear();
            old.destroyed = true;
        }

        public IEnumerator GetEnumerator()
        {
            return new List<Transform>(children).GetEnumerator();
        }
    }

    public sealed class RectTransform : Transform
    {
        internal Vector2 size = new Vector2(100f, 100f);
        internal Vector2 pivotValue = new Vector2(0.5f, 0.5f);

        internal RectTransform()
        {
        }

        /// <summary>
        /// The whole rectangle size here, since this stub has no anchors; in Unity sizeDelta is the
        /// size relative to the distance between the anchors and equals the rectangle size only
        /// when the anchors meet.
        /// </summary>
        public Vector2 sizeDelta { get { return size; } set { size = value; } }

        // The rectangle in local space: the size around the pivot.
        public Rect rect
        {
            get { return new Rect(-size.x * pivotValue.x, -size.y * pivotValue.y, size.x, size.y); }
        }

        internal override void CopyLocal(Transform src)
        {
            base.CopyLocal(src);
            if (src is RectTransform r)
            {
                size = r.size;
                pivotValue = r.pivotValue;
            }
        }
    }
}
