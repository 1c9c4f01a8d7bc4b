// Stand-in for Unity's asset bundles: AssetBundle, AssetBundleManifest, Hash128, Caching.
// The bundles' art is not here: a bundle from a readable file or any bytes is a blank bundle whose assets are blank objects.
// The data server's bundle files name their assets, a line each: "<UnityEngine type> <asset name>" (e.g. "Sprite icon_01");
// "GameObject a/b" gives the object a a child b.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace UnityEngine
{
    public class AssetBundle : Object
    {
        readonly List<Object> assets = new List<Object>();

        // The bundle's blank assets, named by the lines of its file.
        internal AssetBundle(byte[] binary)
        {
            foreach (string line in Encoding.UTF8.GetString(binary).Split('\n'))
            {
                string[] words = line.Trim().Split(new[] { ' ' }, 2);
                Type type = words.Length == 2 ? typeof(Object).Assembly.GetType("UnityEngine." + words[0]) : null;
                if (type == null) continue;
                // "GameObject a/b": the object a holds a child b.
                string[] path = words[1].Split(new[] { '/' }, 2);
                Object asset = assets.FirstOrDefault(a => a.name == path[0] && type.IsInstanceOfType(a));
                if (asset == null) assets.Add(asset = Placeholders.Asset(type, path[0]));
                if (path.Length == 2) ((GameObject)asset).transform.Find(path[1]);
            }
        }

        public static AssetBundle CreateFromFile(string path) { return File.Exists(path) ? new AssetBundle(File.ReadAllBytes(path)) { name = Path.GetFileName(path) } : null; }

        public static AssetBundle CreateFromMemoryImmediate(byte[] binary) { return binary != null ? new AssetBundle(binary) : null; }

        public Object[] LoadAllAssets() { return assets.ToArray(); }

        public Object[] LoadAllAssets(Type type) { return assets.Where(type.IsInstanceOfType).ToArray(); }

        // A bundle of the game's 2D art holds at least its texture (DelaySprite takes the first one).
        public T[] LoadAllAssets<T>() where T : Object
        {
            T[] named = assets.OfType<T>().ToArray();
            return named.Length == 0 && typeof(T) == typeof(Texture2D) ? new[] { (T)Placeholders.Asset(typeof(T), name) } : named;
        }

        public Object LoadAsset(string name, Type type) { return Placeholders.Asset(type, name); }

        public T LoadAsset<T>(string name) where T : Object { return (T)LoadAsset(name, typeof(T)); }

        public void Unload(bool unloadAllLoadedObjects) { }
    }

    public class AssetBundleManifest : Object
    {
        internal AssetBundleManifest() { }

        // Blank: every bundle has the same (zero) hash.
        public Hash128 GetAssetBundleHash(string assetBundleName) { return new Hash128(); }
    }

    public struct Hash128
    {
    }

    // No download cache is kept: always ready, nothing to clean.
    public static class Caching
    {
        public static bool ready { get { return true; } }

        public static bool enabled { get; set; } = true;

        public static bool CleanCache() { return true; }

        public static void MarkAsUsed(string url, int version) { }
    }
}
