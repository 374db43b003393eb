// Stand-in for UnityEngine.Resources: prefabs built by PrefabBuilder (src/Resources/<path>.json, else the class the path names),
// text assets from src/Resources.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly Dictionary<(string, Type), Object> cache = new Dictionary<(string, Type), Object>();
        internal static void ClearCache() => cache.Clear();

        public static Object Load(string path) => Load(path, typeof(Object));
        public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));
        public static Object Load(string path, Type systemTypeInstance)
        {
            if (string.IsNullOrEmpty(path)) return null;
            bool prefab = systemTypeInstance == typeof(GameObject) || typeof(Component).IsAssignableFrom(systemTypeInstance);
            var key = (path, prefab ? typeof(GameObject) : systemTypeInstance);
            if (!cache.TryGetValue(key, out var asset) || !asset)
            {
                if (systemTypeInstance == typeof(Object) && cache.TryGetValue((path, typeof(GameObject)), out asset) && asset) return asset;
                asset = PrefabBuilder.LoadResource(path, systemTypeInstance);
                if (asset is Component c) asset = c.gameObject;
                if (asset == null) return null;
                cache[asset is GameObject ? (path, typeof(GameObject)) : key] = asset;
            }
            // one prefab per path, as in Unity: Load<SomeScript> gives that script on it
            if (asset is GameObject go && typeof(Component).IsAssignableFrom(systemTypeInstance)) return go.GetComponent(systemTypeInstance);
            return asset;
        }
        public static AsyncOperation UnloadUnusedAssets()
        {
            foreach (var k in cache.Where(p => !(p.Value is GameObject) && !(p.Value is Component)).Select(p => p.Key).ToList()) cache.Remove(k);
            // The operation is already complete when returned, unlike Unity, where
            // UnloadUnusedAssets finishes asynchronously over later frames.
            var op = new AsyncOperation();
            op.Complete();
            return op;
        }
    }
}
