// Stand-in for Unity's Component: a part of a GameObject; forwards to its object.
using System;

namespace UnityEngine
{
    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform { get { return gameObject.transform; } }

        public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }

        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }

        public Component[] GetComponents(Type type) { return gameObject.GetComponents(type); }

        public T[] GetComponents<T>() { return gameObject.GetComponents<T>(); }

        public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }

        public T GetComponentInChildren<T>(bool includeInactive)
        {
            T[] all = GetComponentsInChildren<T>(includeInactive);
            if (all.Length > 0) return all[0];
            return gameObject.placeholder ? gameObject.GetComponent<T>() : default(T);
        }

        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; t != null; t = t.parent)
            {
                Component c = t.gameObject.FindOwn(typeof(T));
                if (c != null) return (T)(object)c;
            }
            return default(T);
        }

        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            var found = new System.Collections.Generic.List<T>();
            Collect(transform, found, includeInactive);
            return found.ToArray();
        }

        static void Collect<T>(Transform t, System.Collections.Generic.List<T> found, bool includeInactive)
        {
            if (!includeInactive && !t.gameObject.activeInHierarchy) return;
            foreach (Component c in t.gameObject.GetComponents(typeof(T))) found.Add((T)(object)c);
            foreach (Transform child in t.children.ToArray()) Collect(child, found, includeInactive);
        }

        // Calls the named method on every MonoBehaviour of this object, as Unity's SendMessage does.
        public void SendMessage(string methodName, SendMessageOptions options)
        {
            // The options argument is ignored. With RequireReceiver, Unity logs an error when no
            // behaviour has the method, but this stub never reports a missing receiver.
            foreach (MonoBehaviour b in gameObject.GetComponents<MonoBehaviour>()) Engine.Send(b, methodName);
        }
    }
}
