// Stand-in for UnityEngine.Debug: prints each message to standard output with its level.
using System;

namespace UnityEngine
{
    public static class Debug
    {
        public static bool isDebugBuild = true;

        public static void Log(object message) { Write("Log", message); }
        public static void LogWarning(object message) { Write("Warning", message); }
        public static void LogError(object message) { Write("Error", message); }
        public static void LogException(Exception exception) { Write("Exception", exception); }
        public static void LogErrorFormat(string format, params object[] args) { Write("Error", string.Format(format, args)); }

        /// <summary>Every line printed, in order; the start and tests may read it.</summary>
        public static event Action<string, string> logged;

        static void Write(string level, object message)
        {
            string text = message == null ? "Null" : message.ToString();
            Console.WriteLine("[" + level + "] " + text);
            logged?.Invoke(level, text);
        }
    }
}
