// Part of the engine stand-in: calls the scripts' messages (Awake, OnEnable, Start, Update, OnDisable, OnDestroy, Invoke, SendMessage) as Unity does.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public partial class MonoBehaviour
    {
        [NonSerialized] internal bool awoken, enabledCalled, started;
    }

    internal static class Lifecycle
    {
        static readonly Dictionary<(Type, string, int), MethodInfo> cache = new Dictionary<(Type, string, int), MethodInfo>();

        internal static MethodInfo FindMethod(Type type, string name, int parameters)
        {
            var key = (type, name, parameters);
            if (cache.TryGetValue(key, out var m)) return m;
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject) && m == null; t = t.BaseType)
                foreach (var mi in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (mi.Name == name && mi.GetParameters().Length == parameters && !mi.IsGenericMethodDefinition) { m = mi; break; }
            return cache[key] = m;
        }

        internal static object Call(MonoBehaviour b, string name)
        {
            var m = FindMethod(b.GetType(), name, 0);
            if (m == null) return null;
            try { return m.Invoke(b, null); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
            return null;
        }

        internal static void CallStart(MonoBehaviour b)
        {
            if (Call(b, "Start") is IEnumerator routine && b.gameObject.activeInHierarchy) b.StartCoroutine(routine);
        }

        internal static bool InvokeMessage(MonoBehaviour b, string name, object value)
        {
            var m = FindMethod(b.GetType(), name, 1) ?? FindMethod(b.GetType(), name, 0);
            if (m == null) return false;
            try
            {
                object r = m.Invoke(b, m.GetParameters().Length == 1 ? new[] { value } : null);
                if (r is IEnumerator routine && b.gameObject.activeInHierarchy) b.StartCoroutine(routine);
            }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
            return true;
        }

        internal static void RunInvokes(MonoBehaviour b)
        {
            foreach (var call in b.invokes.ToArray())
            {
                // calls wait while the object is inactive
                if (call.due > Time.time + 1e-4f || Object.IsNull(b) || !b.gameObject.activeInHierarchy) continue;
                if (call.repeat > 0) call.due += call.repeat; else b.invokes.Remove(call);
                var m = FindMethod(b.GetType(), call.method, 0);
                if (m == null) { Debug.LogError("Trying to Invoke method: " + b.GetType().Name + "." + call.method + " couldn't be called."); continue; }
                try { m.Invoke(b, null); }
                catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
            }
        }

        static void Awake(MonoBehaviour b)
        {
            if (b.awoken) return;
            b.awoken = true;
            EngineLoop.behaviours.Add(b);
            Call(b, "Awake");
        }

        static void Enable(MonoBehaviour b)
        {
            if (b.enabledCalled || !b.m_Enabled || b.destroyed) return;
            b.enabledCalled = true;
            Call(b, "OnEnable");
        }

        static void Disable(MonoBehaviour b)
        {
            if (!b.enabledCalled) return;
            b.enabledCalled = false;
            Call(b, "OnDisable");
        }

        /// <summary>A component was added to an object that is active in the hierarchy.</summary>
        internal static void Added(Component c)
        {
            if (c is MonoBehaviour b) { Awake(b); if (!b.destroyed && b.gameObject.activeInHierarchy) Enable(b); }
        }

        /// <summary>go's activeInHierarchy became <paramref name="active"/> (SetActive, reparenting, Instantiate).</summary>
        internal static void ActiveChanged(GameObject go, bool active)
        {
            foreach (var g in Subtree(go, go))
            {
                foreach (var c in g.components.ToArray())
                {
                    if (!(c is MonoBehaviour b) || b.destroyed) continue;
                    if (active)
                    {
                        if (!g.activeInHierarchy) break;
                        Awake(b);
                        if (!b.destroyed && g.activeInHierarchy) Enable(b);
                    }
                    else
                    {
                        Disable(b);
                        b.StopAllCoroutines();
                    }
                }
            }
        }

        /// <summary>The objects under go (itself included) whose own active flags let the change reach them.</summary>
        static IEnumerable<GameObject> Subtree(GameObject go, GameObject top)
        {
            if (go != top && !go.m_ActiveSelf) yield break;
            yield return go;
            foreach (var t in go.transform.m_Children.ToArray())
                foreach (var g in Subtree(t.m_GameObject, top)) yield return g;
        }

        internal static void EnabledChanged(Behaviour c)
        {
            if (!(c is MonoBehaviour b) || b.m_GameObject == null || !b.m_GameObject.activeInHierarchy) return;
            if (b.m_Enabled) { Awake(b); Enable(b); } else Disable(b);
        }

        internal static void ComponentDestroyed(Component c, bool wasActive)
        {
            if (!(c is MonoBehaviour b)) { c.OnComponentDestroyed(); return; }
            Disable(b);
            b.StopAllCoroutines();
            b.invokes.Clear();
            if (b.awoken) Call(b, "OnDestroy");
            b.destroyed = true;
        }
    }
}
