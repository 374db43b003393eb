// Part of the engine stand-in: Instantiate as Unity does it: a deep clone of the hierarchy whose serialized fields
// (engine components: all their state; scripts: public or [SerializeField]) are copied, with references into the clone remapped.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static class Cloner
    {
        static readonly object Keep = new object();
        static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();

        internal static T Create<T>(Type type) where T : class
        {
            try { return (T)Activator.CreateInstance(type, true); }
            catch (MissingMethodException) { return (T)RuntimeHelpers.GetUninitializedObject(type); }
            catch (TargetInvocationException e) { throw e.InnerException ?? e; }
        }

        internal static Object Instantiate(Object original, Transform parent, bool worldSpace, (Vector3 pos, Quaternion rot)? pose)
        {
            if (Object.IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            if (source == null)
            {
                Object copy = original.CloneAsset();
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var map = new Dictionary<Object, Object>();
            GameObject clone = CloneTree(source, map);
            foreach (var pair in map)
                if (pair.Key is Component c) CopyFields(c, (Component)pair.Value, map);
            clone.name = source.name + "(Clone)";
            Transform t = clone.transform;
            if (pose.HasValue)
            {
                t.SetParentRaw(parent);
                t.position = pose.Value.pos;
                t.rotation = pose.Value.rot;
            }
            else if (parent != null && worldSpace)
            {
                Vector3 wp = source.transform.position; Quaternion wr = source.transform.rotation;
                t.SetParentRaw(parent);
                t.position = wp; t.rotation = wr;
            }
            else t.SetParentRaw(parent);
            if (clone.activeInHierarchy) Lifecycle.ActiveChanged(clone, true);
            return map[original];
        }

        static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map)
        {
            var go = new GameObject(src.name) { tag = src.tag, layer = src.layer };
            go.m_ActiveSelf = src.m_ActiveSelf;
            if (src.transform is RectTransform) go.EnsureRectTransform();
            map[src] = go;
            foreach (var c in src.components)
            {
                if (Object.IsNull(c)) continue;
                if (c is Transform) { map[c] = go.transform; continue; }
                var copy = Create<Component>(c.GetType());
                copy.m_GameObject = go;
                if (c is Behaviour b) ((Behaviour)copy).m_Enabled = b.m_Enabled;
                go.components.Add(copy);
                map[c] = copy;
            }
            foreach (Transform child in src.transform.m_Children)
                CloneTree(child.gameObject, map).transform.SetParentRaw(go.transform);
            return go;
        }

        static readonly Assembly engine = typeof(Object).Assembly;

        /// <summary>The fields Unity would serialize for this type: all state of engine stand-ins, public/[SerializeField] fields of scripts.</summary>
        internal static FieldInfo[] SerializedFields(Type type)
        {
            lock (fieldCache)
            {
                if (fieldCache.TryGetValue(type, out var f)) return f;
                var list = new List<FieldInfo>();
                for (Type t = type; t != null && t != typeof(Component) && t != typeof(Object) && t != typeof(object); t = t.BaseType)
                    foreach (var fi in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (fi.IsNotSerialized || typeof(Delegate).IsAssignableFrom(fi.FieldType)) continue;
                        // A private field marked [SerializeReference] but not [SerializeField] is
                        // skipped here, although Unity serializes it.
                        if (t.Assembly != engine && (fi.IsInitOnly || !fi.IsPublic && !fi.IsDefined(typeof(SerializeField), false))) continue;
                        list.Add(fi);
                    }
                return fieldCache[type] = list.ToArray();
            }
        }

        static void CopyFields(object src, object dst, Dictionary<Object, Object> map, int depth = 0)
        {
            foreach (var f in SerializedFields(src.GetType()))
            {
                object v = CloneValue(f.GetValue(src), f.FieldType, f.DeclaringType.Assembly == engine, map, depth);
                if (v != Keep) f.SetValue(dst, v);
            }
        }

        static object CloneValue(object v, Type type, bool engineField, Dictionary<Object, Object> map, int depth)
        {
            // A null script field of a [Serializable] class type stays null here; Unity's
            // serializer has no null for such fields and gives the clone a new default instance.
            if (v == null) return null;
            if (v is Object o) return map.TryGetValue(o, out var m) ? m : o;
            Type vt = v.GetType();
            if (vt.IsValueType || v is string) return v;
            if (v is Delegate) return Keep;
            if (depth > 8) return engineField ? v : Keep;
            if (v is Array a)
            {
                Type et = vt.GetElementType();
                // This stub copies multi-dimensional arrays shallowly and copies jagged arrays and
                // nested lists as well. Unity serializes none of these in scripts, so in a Unity
                // clone such a field keeps the value its constructor gave it.
                if (a.Rank != 1) return a.Clone();
                var na = Array.CreateInstance(et, a.Length);
                for (int i = 0; i < a.Length; i++)
                {
                    object e = CloneValue(a.GetValue(i), et, engineField, map, depth + 1);
                    na.SetValue(e == Keep ? null : e, i);
                }
                return na;
            }
            if (vt.IsGenericType && vt.GetGenericTypeDefinition() == typeof(List<>))
            {
                Type et = vt.GetGenericArguments()[0];
                if (typeof(Delegate).IsAssignableFrom(et)) return Keep;
                var nl = (IList)Activator.CreateInstance(vt);
                foreach (var e in (IList)v)
                {
                    object c = CloneValue(e, et, engineField, map, depth + 1);
                    nl.Add(c == Keep ? null : c);
                }
                return nl;
            }
            bool serializable = vt.Assembly == engine || vt.IsSerializable && !vt.Assembly.GetName().Name.StartsWith("System") && vt.Assembly != typeof(object).Assembly;
            if (!serializable) return engineField ? v : Keep;
            object copy = Create<object>(vt);
            CopyFields(v, copy, map, depth + 1);
            return copy;
        }
    }
}
