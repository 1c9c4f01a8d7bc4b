// Stand-in for Unity's Transform: the hierarchy (parent, children, Find by path, GetChild, enumeration).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public partial class Transform : Component, IEnumerable
    {
        internal readonly List<Transform> children = new List<Transform>();
        Transform _parent;

        public Transform parent
        {
            get { return _parent; }
            set { SetParent(value); }
        }

        /// <summary>
        /// Internal here; Unity's root is public.
        /// </summary>
        internal Transform root
        {
            get
            {
                Transform t = this;
                while (t._parent != null) t = t._parent;
                return t;
            }
        }

        public int childCount { get { return children.Count; } }

        /// <summary>
        /// A bad index throws ArgumentOutOfRangeException here, where Unity throws UnityException.
        /// </summary>
        public Transform GetChild(int index) { return children[index]; }

        public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }

        public void SetParent(Transform parent) { SetParent(parent, true); }

        public bool IsChildOf(Transform parent)
        {
            for (Transform t = this; t != null; t = t._parent)
                if (t == parent) return true;
            return false;
        }

        public void DetachChildren()
        {
            foreach (Transform child in children.ToArray()) child.SetParent(null);
        }

        // A child by name or "a/b" path; a placeholder makes the missing ones.
        public Transform Find(string name)
        {
            Transform t = this;
            foreach (string part in name.Split('/'))
            {
                Transform next = null;
                foreach (Transform child in t.children)
                    if (child.name == part && !child.destroyed) { next = child; break; }
                if (next == null)
                {
                    // Unity's Find gives null for any missing child; this stub does so only when
                    // this object is not a placeholder.
                    if (!gameObject.placeholder) return null;
                    GameObject made = new GameObject(part, gameObject.asset) { placeholder = true };
                    made.transform.Attach(t);
                    next = made.transform;
                }
                t = next;
            }
            return t;
        }

        public Transform FindChild(string name) { return Find(name); }

        internal void Attach(Transform parent)
        {
            bool was = gameObject.activeInHierarchy;
            if (_parent != null) Engine.RemoveRef(_parent.children, this);
            _parent = parent;
            if (parent != null) parent.children.Add(this);
            bool now = gameObject.activeInHierarchy;
            if (was != now) Engine.ActiveChanged(gameObject, now);
        }
    }
}
