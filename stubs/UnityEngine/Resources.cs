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

        // The names of the blank assets a folder or sheet holds, as the start gives them (the art is not here).
        internal static readonly Dictionary<string, string[]> Sheets = new Dictionary<string, string[]>();

        // A folder or sheet the start names gives its blank assets; any other, an empty array.
        public static Object[] LoadAll(string path, Type systemTypeInstance)
        {
            string[] names;
            if (!Sheets.TryGetValue(path, out names)) return new Object[0];
            return Array.ConvertAll(names, n => Load(path + "/" + n, systemTypeInstance));
        }

        public static T[] LoadAll<T>(string path) where T : Object { return Array.ConvertAll(LoadAll(path, typeof(T)), o => (T)o); }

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
