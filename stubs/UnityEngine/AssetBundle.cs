// Stand-in for Unity's asset bundles: AssetBundle, AssetBundleManifest, Hash128, Caching.
// The bundles' art is not here: a bundle from a readable file or any bytes is a blank bundle whose assets are blank objects.
using System;
using System.IO;

namespace UnityEngine
{
    public class AssetBundle : Object
    {
        internal AssetBundle() { }

        public static AssetBundle CreateFromFile(string path) { return File.Exists(path) ? new AssetBundle { name = Path.GetFileName(path) } : null; }

        public static AssetBundle CreateFromMemoryImmediate(byte[] binary) { return binary != null ? new AssetBundle() : null; }

        // The asset names are not known, so there is nothing to list.
        public Object[] LoadAllAssets() { return new Object[0]; }

        public Object[] LoadAllAssets(Type type) { return new Object[0]; }

        // A bundle of the game's 2D art holds at least its texture (DelaySprite takes the first one).
        public T[] LoadAllAssets<T>() where T : Object { return typeof(T) == typeof(Texture2D) ? new[] { (T)Placeholders.Asset(typeof(T), name) } : new T[0]; }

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
