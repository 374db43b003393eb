// Stand-in for UnityEngine.AssetBundle: its bytes are {"assets":{"<name>":<prefab description>}} (the JSON of src/Resources, see PrefabBuilder),
// and LoadAsset builds the described GameObject with the engine's prefab builder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    public sealed class AssetBundle : Object
    {
        static readonly List<AssetBundle> loaded = new List<AssetBundle>();
        readonly Dictionary<string, JObject> descriptions = new Dictionary<string, JObject>(StringComparer.OrdinalIgnoreCase);
        readonly Dictionary<string, GameObject> built = new Dictionary<string, GameObject>(StringComparer.OrdinalIgnoreCase);

        static AssetBundle() { EngineLoop.OnReset += loaded.Clear; }

        /// <summary>Reads the bundle's bytes; answers null and a reason when they are not a bundle description.</summary>
        internal static AssetBundle FromDescription(byte[] bytes, out string failure)
        {
            failure = null;
            try
            {
                var assets = JObject.Parse(Encoding.UTF8.GetString(bytes))["assets"] as JObject;
                if (assets == null) { failure = "The AssetBundle has no \"assets\""; return null; }
                var bundle = new AssetBundle();
                foreach (var asset in assets.Properties())
                    bundle.descriptions[asset.Name] = (JObject)asset.Value;
                loaded.Add(bundle);
                return bundle;
            }
            catch (Exception e)
            {
                failure = "The AssetBundle can't be loaded because it is not a bundle description: " + e.Message;
                return null;
            }
        }

        // A name matches with or without folder and extension, in any case.
        string Find(string name)
        {
            // A null or empty name gives null here, where Unity's LoadAsset throws on a null or
            // empty asset name.
            if (string.IsNullOrEmpty(name)) return null;
            string[] Forms(string n) => new[] { n, Path.GetFileName(n), Path.GetFileNameWithoutExtension(n) };
            var wanted = Forms(name);
            return descriptions.Keys.FirstOrDefault(k => Forms(k).Any(f => wanted.Contains(f, StringComparer.OrdinalIgnoreCase)));
        }

        public bool Contains(string name) => !destroyed && Find(name) != null;

        public Object LoadAsset(string name) => LoadAsset(name, typeof(Object));
        public T LoadAsset<T>(string name) where T : Object => LoadAsset(name, typeof(T)) as T;

        public Object LoadAsset(string name, Type type)
        {
            string key = destroyed ? null : Find(name);
            if (key == null) return null;
            // Materials are blank placeholders, as in Resources.
            if (type == typeof(Material)) return new Material((Shader)null) { name = Path.GetFileNameWithoutExtension(key) };
            if (!built.TryGetValue(key, out GameObject go) || go == null)
                built[key] = go = PrefabBuilder.FromJson(descriptions[key].ToString());
            if (type.IsAssignableFrom(typeof(GameObject))) return go;
            if (typeof(Component).IsAssignableFrom(type)) return go.GetComponent(type);
            return null;
        }

        public AssetBundleRequest LoadAssetAsync(string name) => LoadAssetAsync(name, typeof(Object));
        public AssetBundleRequest LoadAssetAsync<T>(string name) => LoadAssetAsync(name, typeof(T));

        public AssetBundleRequest LoadAssetAsync(string name, Type type)
        {
            var request = new AssetBundleRequest();
            EngineLoop.Post(() =>
            {
                request.asset = LoadAsset(name, type);
                request.Complete();
            });
            return request;
        }

        /// <summary>true also destroys the objects loaded from the bundle.</summary>
        public void Unload(bool unloadAllLoadedObjects)
        {
            if (unloadAllLoadedObjects)
                foreach (var go in built.Values) DestroyImmediate(go);
            built.Clear();
            descriptions.Clear();
            loaded.Remove(this);
            destroyed = true;
        }

        public static void UnloadAllAssetBundles(bool unloadAllObjects)
        {
            foreach (var bundle in loaded.ToArray()) bundle.Unload(unloadAllObjects);
        }
    }

    public class AssetBundleRequest : AsyncOperation
    {
        public Object asset { get; internal set; }
    }
}
