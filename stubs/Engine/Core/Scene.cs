// Stand-in for UnityEngine.SceneManagement: the code only names the namespace; one scene, the one the start builds.
using System;
namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name => "Main";
    }
}

namespace UnityEngine.Assertions
{
    /// <summary>Stand-in for UnityEngine.Assertions: the code only names the namespace.</summary>
    public static class Assert { }
}

namespace UnityEngine
{
    /// <summary>Stand-in for UnityEngine.ScriptableObject: a plain data asset made by CreateInstance.</summary>
    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));
        public static ScriptableObject CreateInstance(Type type)
        {
            var o = Cloner.Create<ScriptableObject>(type);
            o.name = "";
            if (Lifecycle.FindMethod(type, "Awake", 0) is System.Reflection.MethodInfo m) EngineLoop.Safe(() => m.Invoke(o, null));
            return o;
        }
    }
}
