// Stand-in for UnityEngine's Application, Screen, Cursor, PlayerPrefs (a file under persistentDataPath), JsonUtility (Newtonsoft)
// and Caching. The start sets the folders and the screen size.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    public enum LogType { Error, Assert, Warning, Log, Exception }
    public enum RuntimePlatform { WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, WebGLPlayer = 17 }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        static string persistent, data, streaming;
        static LogCallback logCallback;
        static bool hooked;

        /// <summary>
        /// In Unity, version and platform are read-only and come from the build. Here both can be
        /// set, and they start at these fixed values.
        /// </summary>
        public static string version { get; set; } = "1.0.0";
        public static RuntimePlatform platform { get; set; } = RuntimePlatform.Android;
        public static bool isPlaying => true;
        public static bool isEditor => false;
        /// <summary>Set once Quit went through (no wantsToQuit handler refused); the start stops then.</summary>
        public static bool hasQuit { get; private set; }
        /// <summary>Every URL the code asked to open, in order.</summary>
        public static readonly List<string> openedUrls = new List<string>();

        static string Dir(ref string field, string name)
        {
            if (field == null) field = Path.Combine(Path.GetTempPath(), "ExhibitionHall", name);
            Directory.CreateDirectory(field);
            return field;
        }
        /// <summary>
        /// Unity's persistentDataPath is read-only and set by the platform. Here it defaults to a
        /// temp subfolder that is created on every read. Setting it makes PlayerPrefs reload from
        /// the new folder on next use.
        /// </summary>
        public static string persistentDataPath { get => Dir(ref persistent, "persistent"); set { persistent = value; PlayerPrefs.Unload(); } }
        /// <summary>The project's Assets folder, as in the editor: the one holding Resources (src/).</summary>
        public static string dataPath { get => data ?? Path.GetDirectoryName(EngineLoop.ResourcesPath); set => data = value; }
        public static string streamingAssetsPath { get => streaming ?? Path.Combine(dataPath, "StreamingAssets"); set => streaming = value; }

        public static event Func<bool> wantsToQuit;
        public static event Action quitting;
        public static event LogCallback logMessageReceived
        {
            add
            {
                if (!hooked) { hooked = true; Debug.logged += (level, text) => logCallback?.Invoke(text, "", LevelOf(level)); }
                logCallback += value;
            }
            remove => logCallback -= value;
        }
        static LogType LevelOf(string level) => level == "Error" ? LogType.Error : level == "Warning" ? LogType.Warning : level == "Exception" ? LogType.Exception : LogType.Log;

        /// <summary>
        /// Unity hands the URL to the system, but this stub only records it and logs it.
        /// </summary>
        public static void OpenURL(string url)
        {
            openedUrls.Add(url);
            Debug.Log("[Application] OpenURL " + url);
        }

        public static void Quit() => Quit(0);
        /// <summary>
        /// Unlike a Unity player, the process keeps running and exitCode is ignored. hasQuit is the
        /// only sign that the quit went through.
        /// </summary>
        public static void Quit(int exitCode)
        {
            if (wantsToQuit != null && wantsToQuit.GetInvocationList().Cast<Func<bool>>().Any(f => !f())) { Debug.Log("[Application] Quit refused"); return; }
            quitting?.Invoke();
            PlayerPrefs.Save();
            hasQuit = true;
            Debug.Log("[Application] Quit");
        }

        internal static void ResetState() { hasQuit = false; openedUrls.Clear(); }
    }

    public struct Resolution
    {
        public int width, height;
        public int refreshRate;
        public override string ToString() => width + " x " + height + " @ " + refreshRate + "Hz";
    }

    public enum ScreenOrientation { Unknown = 0, Portrait = 1, PortraitUpsideDown = 2, LandscapeLeft = 3, LandscapeRight = 4, AutoRotation = 5, Landscape = 3 }
    public enum FullScreenMode { ExclusiveFullScreen, FullScreenWindow, MaximizedWindow, Windowed }

    public static class Screen
    {
        /// <summary>
        /// Unity's Screen.width and height are read-only and follow the real window. Here they can
        /// be set, and they start at 1080 by 1920.
        /// </summary>
        public static int width { get; set; } = 1080;
        public static int height { get; set; } = 1920;
        public static ScreenOrientation orientation { get; set; } = ScreenOrientation.Portrait;
        public static bool fullScreen { get; set; } = true;
        public static FullScreenMode fullScreenMode { get; set; } = FullScreenMode.FullScreenWindow;
        public static Resolution[] resolutions => new[] { new Resolution { width = 1280, height = 720, refreshRate = 60 }, new Resolution { width = 1920, height = 1080, refreshRate = 60 } };
        public static void SetResolution(int w, int h, bool full) { width = w; height = h; fullScreen = full; }
        public static void SetResolution(int w, int h, FullScreenMode mode) { width = w; height = h; fullScreenMode = mode; fullScreen = mode != FullScreenMode.Windowed; }
    }

    public enum CursorMode { Auto, ForceSoftware }

    public static class Cursor
    {
        public static bool visible { get; set; } = true;
        public static Texture2D current { get; private set; }
        public static void SetCursor(Texture2D texture, Vector2 hotspot, CursorMode cursorMode) => current = texture;
    }

    public static class Caching
    {
        /// <summary>
        /// This deletes nothing and always reports success. Unity's version clears the downloaded
        /// asset bundle cache.
        /// </summary>
        public static bool ClearCache() { Debug.Log("[Caching] cache cleared"); return true; }
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, object> prefs;
        static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");

        static Dictionary<string, object> Prefs
        {
            get
            {
                if (prefs != null) return prefs;
                prefs = new Dictionary<string, object>();
                try
                {
                    if (File.Exists(FilePath))
                        foreach (var p in JsonConvert.DeserializeObject<Dictionary<string, object>>(File.ReadAllText(FilePath)))
                            prefs[p.Key] = p.Value is long l ? (object)(int)l : p.Value is double d ? (float)d : p.Value;
                }
                catch (Exception e) { Debug.LogWarning("PlayerPrefs file unreadable: " + e.Message); }
                return prefs;
            }
        }
        internal static void Unload() => prefs = null;
        internal static void Clear() => prefs = new Dictionary<string, object>();

        public static void SetString(string key, string value) => Prefs[key] = value ?? "";
        public static void SetInt(string key, int value) => Prefs[key] = value;
        public static void SetFloat(string key, float value) => Prefs[key] = value;
        public static string GetString(string key) => GetString(key, "");
        public static string GetString(string key, string defaultValue) => Prefs.TryGetValue(key, out var v) && v is string s ? s : defaultValue;
        public static int GetInt(string key, int defaultValue = 0) => Prefs.TryGetValue(key, out var v) && v is int i ? i : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0f) => Prefs.TryGetValue(key, out var v) && v is float f ? f : defaultValue;
        public static bool HasKey(string key) => Prefs.ContainsKey(key);
        public static void DeleteKey(string key) => Prefs.Remove(key);
        public static void DeleteAll() => Prefs.Clear();
        public static void Save()
        {
            try { File.WriteAllText(FilePath, JsonConvert.SerializeObject(Prefs)); }
            catch (Exception e) { Debug.LogWarning("PlayerPrefs not saved: " + e.Message); }
        }
    }

    public static class JsonUtility
    {
        /// <summary>Unity's rule: public fields and [SerializeField] private fields, no properties.</summary>
        sealed class FieldsOnly : DefaultContractResolver
        {
            protected override List<MemberInfo> GetSerializableMembers(Type t)
            {
                var list = new List<MemberInfo>();
                for (Type x = t; x != null && x != typeof(object); x = x.BaseType)
                    foreach (var f in x.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (!f.IsNotSerialized && (f.IsPublic || f.IsDefined(typeof(SerializeField), false))) list.Add(f);
                return list;
            }
            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization ms)
            {
                var p = base.CreateProperty(member, ms);
                p.Readable = p.Writable = true;
                return p;
            }
        }
        static readonly JsonSerializerSettings settings = new JsonSerializerSettings { ContractResolver = new FieldsOnly(), ReferenceLoopHandling = ReferenceLoopHandling.Ignore };

        public static string ToJson(object obj) => ToJson(obj, false);
        public static string ToJson(object obj, bool prettyPrint) =>
            obj == null ? "" : JsonConvert.SerializeObject(obj, prettyPrint ? Formatting.Indented : Formatting.None, settings);
        public static T FromJson<T>(string json) => (T)FromJson(json, typeof(T));
        public static object FromJson(string json, Type type) =>
            string.IsNullOrEmpty(json) ? (type.IsValueType ? Activator.CreateInstance(type) : null) : JsonConvert.DeserializeObject(json, type, settings);
    }
}
