// Stand-in for Unity's Resources: the game's art is not here, so every load gives a blank placeholder (kept per path).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();

        public static Object Load(string path) { return Load(path, typeof(Object)); }

        // A prefab is one object whatever is asked of it (the object, or a component of it); other art is kept per type.
        public static Object Load(string path, Type systemTypeInstance)
        {
            bool prefab = systemTypeInstance == typeof(Object) || systemTypeInstance == typeof(GameObject) || typeof(Component).IsAssignableFrom(systemTypeInstance);
            string key = prefab ? path : systemTypeInstance.FullName + ":" + path;
            Object asset;
            if (!loaded.TryGetValue(key, out asset) || asset == null)
                loaded[key] = asset = Placeholders.Asset(prefab ? typeof(GameObject) : systemTypeInstance, path.Substring(path.LastIndexOf('/') + 1));
            return typeof(Component).IsAssignableFrom(systemTypeInstance) ? ((GameObject)asset).GetComponent(systemTypeInstance) : asset;
        }

        public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }

        // No art: an unknown folder gives an empty array.
        public static Object[] LoadAll(string path, Type systemTypeInstance) { return new Object[0]; }

        public static T[] LoadAll<T>(string path) where T : Object { return new T[0]; }

        public static ResourceRequest LoadAsync(string path) { return new ResourceRequest(Load(path)); }

        public static Object GetBuiltinResource(Type type, string path) { return Load(path, type); }

        public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation { isDone = true }; }
    }

    public class ResourceRequest : AsyncOperation
    {
        internal ResourceRequest(Object asset)
        {
            this.asset = asset;
            isDone = true;
        }

        public Object asset { get; }
    }
}
