// Part of the engine stand-in: builds prefabs from a JSON description (src/Resources/<path>.json, AssetBundle bytes), else from the
// MonoBehaviour class the path names (its static PageName/PrefabName, else its class name), with its null serialized references
// wired to blank children.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    public static class PrefabBuilder
    {
        const int MaxDepth = 5;
        static List<Type> behaviourTypes;
        static Dictionary<string, List<Type>> typesByName;

        // ---- Resources.Load ----
        internal static Object LoadResource(string path, Type type)
        {
            string file = ResolvePath(EngineLoop.ResourcesPath, path);
            // A TextAsset is read from loose files on disk, trying these extensions in order,
            // whereas Unity's Resources.Load reads assets built from Resources folders.
            if (type == typeof(TextAsset) || type == typeof(Object) && !File.Exists(file + ".json") && FindClass(path, type) == null)
            {
                foreach (var ext in new[] { ".txt", ".json", ".csv", ".bytes", ".xml" })
                    if (File.Exists(file + ext)) return new TextAsset(File.ReadAllBytes(file + ext)) { name = Path.GetFileName(path) };
                return null;
            }
            if (type == typeof(Texture2D) || type == typeof(Texture) || type == typeof(Sprite))
            {
                foreach (var ext in new[] { ".png", ".jpg", ".jpeg" })
                    if (File.Exists(file + ext))
                    {
                        var tex = new Texture2D(2, 2) { name = Path.GetFileName(path) };
                        tex.LoadImage(File.ReadAllBytes(file + ext));
                        if (type != typeof(Sprite)) return tex;
                        return Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));
                    }
                return null;
            }
            if (typeof(ScriptableObject).IsAssignableFrom(type)) // an asset: <path>.json holds its serialized fields
            {
                if (!File.Exists(file + ".json")) return null;
                var asset = ScriptableObject.CreateInstance(type);
                asset.name = Path.GetFileName(path);
                foreach (var p in JObject.Parse(File.ReadAllText(file + ".json")).Properties()) Assign(asset, p.Name, p.Value, null);
                return asset;
            }
            bool wantsObject = type == typeof(Object) || type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type);
            if (!wantsObject)
            {
                // Any Material request gives a new shader-less material named after the path, even
                // when no file exists, unlike Unity's Resources.Load, which gives null for a
                // missing asset.
                if (type == typeof(Material)) return new Material((Shader)null) { name = Path.GetFileName(path) };
                if (type.Name.Contains("Font") && !type.IsAbstract)
                {
                    // Font types likewise give a blank instance for any path without reading a
                    // file, where Unity would give null for a missing asset.
                    var font = Cloner.Create<Object>(type);
                    font.name = Path.GetFileName(path);
                    return font;
                }
                return null;
            }
            GameObject root = null;
            if (File.Exists(file + ".json")) root = FromJson(File.ReadAllText(file + ".json"));
            if (root == null)
            {
                // With no description file, a prefab is built from a MonoBehaviour class matched
                // to the path, falling back to the requested component type itself, so a component
                // request can succeed where Unity's Resources.Load gives null for a missing path.
                Type cls = FindClass(path, type);
                if (cls != null) root = FromClass(cls, Path.GetFileName(path));
            }
            if (root == null) return null;
            if (type == typeof(Object) || type == typeof(GameObject)) return root;
            return root.GetComponent(type);
        }

        /// <summary>Resources paths are case-insensitive in Unity: each folder and the file name (without extension) match ignoring case when the exact one is missing.</summary>
        static string ResolvePath(string dir, string path)
        {
            string[] parts = path.Split('/');
            for (int i = 0; i < parts.Length; i++)
            {
                string exact = Path.Combine(dir, parts[i]);
                bool last = i == parts.Length - 1;
                if (!Directory.Exists(dir) || (last ? Directory.GetFiles(dir, parts[i] + ".*").Length > 0 : Directory.Exists(exact))) { dir = exact; continue; }
                var match = (last ? Directory.GetFiles(dir).Select(Path.GetFileNameWithoutExtension) : Directory.GetDirectories(dir).Select(Path.GetFileName))
                    .FirstOrDefault(n => string.Equals(n, parts[i], StringComparison.OrdinalIgnoreCase));
                dir = Path.Combine(dir, match ?? parts[i]);
            }
            return dir;
        }

        static void Index()
        {
            if (behaviourTypes != null) return;
            behaviourTypes = new List<Type>();
            typesByName = new Dictionary<string, List<Type>>();
            foreach (var t in EngineLoop.ScriptTypes())
            {
                if (!typeof(Object).IsAssignableFrom(t) || t.IsGenericTypeDefinition) continue;
                if (!typesByName.TryGetValue(t.Name, out var l)) typesByName[t.Name] = l = new List<Type>();
                l.Add(t);
                if (typesByName.TryGetValue(t.FullName, out var lf)) lf.Add(t); else typesByName[t.FullName] = new List<Type> { t };
                if (typeof(MonoBehaviour).IsAssignableFrom(t) && !t.IsAbstract) behaviourTypes.Add(t);
            }
        }

        static readonly Dictionary<Type, string> staticNames = new Dictionary<Type, string>();
        static string StaticName(Type t)
        {
            if (!staticNames.TryGetValue(t, out var n))
            {
                try { n = ReadStaticName(t); } catch { n = null; }
                staticNames[t] = n;
            }
            return n;
        }

        static string ReadStaticName(Type t)
        {
            foreach (var n in new[] { "PageName", "PrefabName" })
            {
                var f = t.GetField(n, BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
                if (f != null && f.FieldType == typeof(string)) return f.GetValue(null) as string;
                var p = t.GetProperty(n, BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
                if (p != null && p.PropertyType == typeof(string) && p.GetMethod != null) return p.GetValue(null) as string;
            }
            return null;
        }

        /// <summary>The MonoBehaviour whose static PageName/PrefabName is the path (tie: the one named as the last segment), else the one named as the last segment.</summary>
        static Type FindClass(string path, Type wanted)
        {
            Index();
            string last = path.Substring(path.LastIndexOf('/') + 1);
            var fits = behaviourTypes.Where(t => wanted == typeof(Object) || wanted == typeof(GameObject) || wanted.IsAssignableFrom(t)).ToList();
            foreach (var cmp in new[] { StringComparison.Ordinal, StringComparison.OrdinalIgnoreCase })
            {
                var byName = fits.Where(t => string.Equals(StaticName(t), path, cmp)).ToList();
                if (byName.Count == 1) return byName[0];
                if (byName.Count > 1) return byName.FirstOrDefault(t => string.Equals(t.Name, last, cmp)) ?? byName[0];
                var byClass = fits.Where(t => string.Equals(t.Name, last, cmp)).ToList();
                if (byClass.Count > 0) return byClass[0];
            }
            if (typeof(MonoBehaviour).IsAssignableFrom(wanted) && !wanted.IsAbstract) return wanted;
            return null;
        }

        /// <summary>A prefab (not in the scene) carrying the class, its null serialized references wired to blank children.</summary>
        public static GameObject FromClass(Type type, string name = null)
        {
            var root = new GameObject(name ?? type.Name, true);
            root.EnsureRectTransform(); // pages and items are UI objects; a RectTransform is still a Transform for 3D code
            var c = root.AddComponent(type);
            // Null serialized references get blank children, empty collections or placeholder
            // assets here, whereas a component added in Unity keeps such references as None.
            Wire(c, new List<Component> { c }, 0);
            return root;
        }

        static IEnumerable<FieldInfo> InspectorFields(Type type)
        {
            for (Type t = type; t != null && t.Assembly != typeof(Object).Assembly; t = t.BaseType) // the engine's own components keep their defaults
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.IsNotSerialized && !f.IsInitOnly && (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && !f.IsDefined(typeof(HideInInspector), false))
                        yield return f;
        }

        static void Wire(Component comp, List<Component> enclosing, int depth, JObject described = null)
        {
            foreach (var f in InspectorFields(comp.GetType()))
            {
                Type ft = f.FieldType;
                object v = f.GetValue(comp);
                if (v != null && !(v is Object o && !o) || described?[f.Name]?.Type == JTokenType.Null) continue; // a description's null stays None
                if (ft == typeof(string)) { f.SetValue(comp, ""); continue; }
                if (ft.IsArray) { f.SetValue(comp, Array.CreateInstance(ft.GetElementType(), 0)); continue; }
                if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)) { f.SetValue(comp, Activator.CreateInstance(ft)); continue; }
                if (!typeof(Object).IsAssignableFrom(ft))
                {
                    if (ft.IsClass && !ft.IsAbstract && !typeof(Delegate).IsAssignableFrom(ft) && (ft.IsSerializable || ft.Assembly == typeof(Object).Assembly) && ft.GetConstructor(Type.EmptyTypes) != null)
                        f.SetValue(comp, Activator.CreateInstance(ft));
                    continue;
                }
                object value = Placeholder(ft, f.Name);
                if (value == null)
                {
                    var outer = enclosing.LastOrDefault(e => ft.IsInstanceOfType(e));
                    if (outer != null) value = outer;
                    else if (depth < MaxDepth && (ft == typeof(GameObject) || typeof(Component).IsAssignableFrom(ft) && !ft.IsAbstract))
                    {
                        var child = new GameObject(f.Name, true);
                        child.transform.SetParentRaw(comp.transform);
                        if (ft.Assembly != typeof(Object).Assembly || ft == typeof(GameObject) || ft == typeof(Transform)) child.EnsureRectTransform();
                        if (ft == typeof(GameObject)) value = child;
                        else
                        {
                            var c = child.AddComponent(ft);
                            value = c;
                            DefaultParts(c);
                            if (c is MonoBehaviour) Wire(c, new List<Component>(enclosing) { c }, depth + 1);
                        }
                    }
                }
                if (value != null) f.SetValue(comp, value);
            }
        }

        /// <summary>A UI control made for a blank field gets the parts the editor's UI menu gives it and that the code reads.</summary>
        static void DefaultParts(Component control)
        {
            T Part<T>(string name, bool active = true) where T : Component
            {
                var go = new GameObject(name, true);
                go.EnsureRectTransform();
                go.transform.SetParentRaw(control.transform);
                go.m_ActiveSelf = active;
                return go.GetComponent<T>() is T part && part != null ? part : go.AddComponent<T>();
            }
            switch (control)
            {
                case UI.Button _: Part<UI.Text>("Text"); break;
                case UI.Toggle _: Part<UI.Text>("Label"); break;
                case UI.InputField field: field.placeholder = Part<UI.Text>("Placeholder"); Part<UI.Text>("Text"); break;
                case UI.Dropdown dropdown: dropdown.captionText = Part<UI.Text>("Label"); dropdown.template = Part<RectTransform>("Template", false); break;
                case TMPro.TMP_InputField tmpField:
                    Part<TMPro.TextMeshProUGUI>("Placeholder");
                    tmpField.textComponent = Part<TMPro.TextMeshProUGUI>("Text");
                    tmpField.fontAsset = (TMPro.TMP_FontAsset)Placeholder(typeof(TMPro.TMP_FontAsset), "font");
                    break;
                case TMPro.TMP_Dropdown tmpDropdown: tmpDropdown.captionText = Part<TMPro.TextMeshProUGUI>("Label"); tmpDropdown.template = Part<RectTransform>("Template", false); break;
            }
        }

        static object Placeholder(Type ft, string name)
        {
            if (ft == typeof(Sprite)) return Sprite.Create(new Texture2D(4, 4) { name = name }, new Rect(0, 0, 4, 4), new Vector2(0.5f, 0.5f));
            if (ft == typeof(Texture) || ft == typeof(Texture2D)) return new Texture2D(4, 4) { name = name };
            if (ft == typeof(Material)) return new Material((Shader)null) { name = name };
            if (ft.Name == "AudioClip" || ft.Name.Contains("Font"))
            {
                try { var o = Cloner.Create<Object>(ft); o.name = name; return o; } catch { return null; }
            }
            return null;
        }

        // ---- JSON descriptions ----
        /// <summary>Builds a prefab (not in the scene; Instantiate it) from one description object: name, tag, layer, active, position,
        /// rotation (Euler angles), scale, components ([{"type": class name, member: value or "fields": {member: value}}]) and
        /// children (the same objects). Vectors and colours are arrays, an object or component is its path from the root ("" the root),
        /// a UnityEvent is a list of calls {"target", "method", "arg"} (see PersistentCall), an asset is its Resources path.</summary>
        public static GameObject FromJson(string json)
        {
            JObject d;
            try { d = JObject.Parse(json); }
            catch (Exception e) { Debug.LogError("Prefab description unreadable: " + e.Message); return null; }
            var pending = new List<(Component c, JObject desc)>();
            GameObject root = Build(d, null, pending);
            foreach (var (c, desc) in pending)
            {
                foreach (var p in desc.Properties())
                {
                    if (p.Name == "type") continue;
                    if (p.Name == "fields") { foreach (var fp in ((JObject)p.Value).Properties()) Assign(c, fp.Name, fp.Value, root); }
                    else Assign(c, p.Name, p.Value, root);
                }
            }
            foreach (var (c, desc) in pending)
                if (c is MonoBehaviour) Wire(c, new List<Component> { c }, 1, desc["fields"] as JObject);
            return root;
        }

        static GameObject Build(JObject d, Transform parent, List<(Component, JObject)> pending)
        {
            var go = new GameObject((string)d["name"] ?? "GameObject", true);
            if (d["tag"] != null) go.tag = (string)d["tag"];
            if (d["layer"] != null) go.layer = (int)d["layer"];
            if (d["active"] != null) go.m_ActiveSelf = (bool)d["active"];
            if (d["components"] is JArray comps)
                foreach (JObject cd in comps)
                {
                    Type t = FindType((string)cd["type"]);
                    if (t == null) { Debug.LogWarning("Prefab description: no component type " + cd["type"]); continue; }
                    pending.Add((go.AddComponent(t), cd));
                }
            Transform tr = go.transform;
            tr.SetParentRaw(parent);
            if (d["position"] is JArray p) tr.localPosition = (Vector3)Convert(p, typeof(Vector3), null);
            if (d["rotation"] is JArray r) tr.localRotation = Quaternion.Euler((Vector3)Convert(r, typeof(Vector3), null));
            if (d["scale"] is JArray s) tr.localScale = (Vector3)Convert(s, typeof(Vector3), null);
            if (d["children"] is JArray children)
                foreach (JObject cd in children) Build(cd, tr, pending);
            return go;
        }

        static Type FindType(string name)
        {
            Index();
            if (name == null || !typesByName.TryGetValue(name, out var l)) return null;
            return l.FirstOrDefault(t => typeof(Component).IsAssignableFrom(t));
        }

        static void Assign(Object c, string member, JToken value, GameObject root)
        {
            if (value is JArray calls && c is Component owner && typeof(Events.UnityEvent).IsAssignableFrom(c.GetType().GetProperty(member)?.PropertyType))
            { PersistentCall.Add(owner, member, calls, (v, t) => Convert(v, t, root), FindType); return; }
            for (Type t = c.GetType(); t != null && t != typeof(object); t = t.BaseType)
            {
                const BindingFlags all = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
                var f = t.GetField(member, all);
                if (f != null) { f.SetValue(c, Convert(value, f.FieldType, root)); return; }
                var p = t.GetProperty(member, all);
                if (p != null && p.CanWrite) { p.SetValue(c, Convert(value, p.PropertyType, root)); return; }
            }
            Debug.LogWarning("Prefab description: " + c.GetType().Name + " has no member " + member);
        }

        static object Convert(JToken v, Type type, GameObject root)
        {
            if (v == null || v.Type == JTokenType.Null) return type.IsValueType ? Activator.CreateInstance(type) : null;
            float F(int i) => (float)v[i];
            if (type == typeof(Vector2)) return new Vector2(F(0), F(1));
            if (type == typeof(Vector3)) return new Vector3(F(0), F(1), v.Count() > 2 ? F(2) : 0);
            if (type == typeof(Vector4)) return new Vector4(F(0), F(1), F(2), F(3));
            if (type == typeof(Quaternion)) return v.Count() == 4 ? new Quaternion(F(0), F(1), F(2), F(3)) : Quaternion.Euler(F(0), F(1), F(2));
            if (type == typeof(Color)) return new Color(F(0), F(1), F(2), v.Count() > 3 ? F(3) : 1);
            if (type == typeof(Color32)) return (Color32)new Color(F(0), F(1), F(2), v.Count() > 3 ? F(3) : 1);
            if (type == typeof(Bounds)) return new Bounds(new Vector3(F(0), F(1), F(2)), new Vector3(F(3), F(4), F(5)));
            if (type.IsEnum) return Enum.Parse(type, (string)v, true);
            if (type == typeof(LayerMask)) return (LayerMask)(int)v;
            if (type.IsArray && v is JArray arr)
            {
                Type et = type.GetElementType();
                var a = Array.CreateInstance(et, arr.Count);
                for (int i = 0; i < arr.Count; i++) a.SetValue(Convert(arr[i], et, root), i);
                return a;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>) && v is JArray items)
            {
                var list = (IList)Activator.CreateInstance(type);
                foreach (var item in items) list.Add(Convert(item, type.GetGenericArguments()[0], root));
                return list;
            }
            if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
            {
                string path = (string)v;
                Transform t = path.Length == 0 ? root.transform : root.transform.Find(path);
                if (t == null && Resources.Load(path, type) is Object asset) return asset; // a prefab asset by its Resources path
                if (t == null) { Debug.LogWarning("Prefab description: no object at " + path); return null; }
                return type == typeof(GameObject) ? t.gameObject : (object)t.gameObject.GetComponent(type);
            }
            if (typeof(Object).IsAssignableFrom(type) && v.Type == JTokenType.String) return Resources.Load((string)v, type); // an asset by its Resources path
            return v.ToObject(type);
        }
    }
}
