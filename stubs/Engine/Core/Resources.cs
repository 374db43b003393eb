// Stand-in for UnityEngine.Resources: prefabs built as DESIGN.md "Prefabs" says (see PrefabBuilder), text assets from src/Resources.
using System;
using System.Collections.Generic;
using System.IO;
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
            var key = (path, systemTypeInstance);
            if (cache.TryGetValue(key, out var cached) && cached) return cached;
            Object result = PrefabBuilder.LoadResource(path, systemTypeInstance);
            if (result != null) cache[key] = result;
            return result;
        }
        public static T[] LoadAll<T>(string path) where T : Object => LoadAll(path, typeof(T)).Cast<T>().ToArray();
        public static Object[] LoadAll(string path) => LoadAll(path, typeof(Object));
        public static Object[] LoadAll(string path, Type type)
        {
            string dir = Path.Combine(EngineLoop.ResourcesPath, path);
            if (!Directory.Exists(dir)) return new Object[0];
            return Directory.GetFiles(dir).Select(f => Path.GetFileNameWithoutExtension(f)).Distinct()
                .Select(n => Load(path.TrimEnd('/') + "/" + n, type)).Where(o => o != null).ToArray();
        }
        public static AsyncOperation UnloadUnusedAssets()
        {
            foreach (var k in cache.Where(p => !(p.Value is GameObject) && !(p.Value is Component)).Select(p => p.Key).ToList()) cache.Remove(k);
            var op = new AsyncOperation();
            op.Complete();
            return op;
        }
        public static void UnloadAsset(Object assetToUnload) { }
    }
}
