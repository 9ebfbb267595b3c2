// Stand-in for the Unity engine: Instantiate's deep copy. Serialized fields are copied; references into the copied tree point into the copy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.Events;

namespace UnityEngine
{
    static class Cloner
    {
        internal static Object Clone(Object original, Transform parent, bool worldStays, (Vector3 pos, Quaternion rot)? at)
        {
            if (original is ScriptableObject so)
            {
                var copy = ScriptableObject.CreateInstance(so.GetType());
                foreach (var f in Fields(so.GetType())) f.SetValue(copy, f.GetValue(so));
                copy.name = so.name + "(Clone)";
                return copy;
            }
            // Any other object, such as a Material or Texture2D, comes back itself rather than as
            // a copy; Unity's Instantiate returns a new copy of it.
            if (!(original is GameObject) && !(original is Component)) return original;
            var srcRoot = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<Object, Object>();
            var root = CopyTree(srcRoot, map);
            root.name = srcRoot.name + "(Clone)";
            foreach (var pair in map.ToList())
                if (pair.Key is Component c) CopyFields(c, (Component)pair.Value, map);
            var t = root.transform;
            if (parent != null)
            {
                t.parentRef = parent;
                parent.children.Add(t);
                // Position is kept in world space but rotation and scale stay local; Unity with
                // worldPositionStays keeps world rotation and scale too.
                if (worldStays) { t.position = srcRoot.transform.position; t.localScale = srcRoot.transform.localScale; }
            }
            if (at.HasValue) { t.position = at.Value.pos; t.rotation = at.Value.rot; }
            Engine.Awaken(root);
            return map[original];
        }

        static GameObject CopyTree(GameObject src, Dictionary<Object, Object> map)
        {
            var g = new GameObject(src.name, true) { tag = src.tag, layer = src.layer };
            g.activeSelfValue = src.activeSelfValue;
            map[src] = g;
            var st = (RectTransform)src.transform; var dt = (RectTransform)g.transform;
            map[st] = dt;
            dt.localPosition = st.localPosition; dt.localRotation = st.localRotation; dt.localScale = st.localScale;
            dt.sizeDelta = st.sizeDelta; dt.pivot = st.pivot; dt.anchorMin = st.anchorMin; dt.anchorMax = st.anchorMax;
            foreach (var c in src.components.Skip(1))
            {
                if (c.destroyed) continue;
                var n = (Component)Activator.CreateInstance(c.GetType(), true);
                n.gameObjectRef = g;
                if (c is Behaviour b) ((Behaviour)n).enabledValue = b.enabledValue;
                g.components.Add(n);
                map[c] = n;
            }
            foreach (var ch in src.transform.children)
            {
                var cg = CopyTree(ch.gameObject, map);
                cg.transform.parentRef = dt;
                dt.children.Add(cg.transform);
            }
            return g;
        }

        static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();
        /// <summary>The fields Unity serializes: public or [SerializeField], not static, readonly or [NonSerialized]; every field of the engine's own components.</summary>
        internal static FieldInfo[] Fields(Type type)
        {
            if (fieldCache.TryGetValue(type, out var fs)) return fs;
            var list = new List<FieldInfo>();
            bool engine = type.Assembly == typeof(Object).Assembly;
            for (var t = type; t != null && t != typeof(Component) && t != typeof(Object) && t != typeof(MonoBehaviour) && t != typeof(Behaviour); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsNotSerialized) continue;
                    bool own = t.Assembly == typeof(Object).Assembly;
                    if (!own && !f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
                    if (!own && typeof(IDictionary).IsAssignableFrom(f.FieldType)) continue;
                    if (!own && typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
                    list.Add(f);
                }
            return fieldCache[type] = list.ToArray();
        }

        static void CopyFields(Component src, Component dst, Dictionary<Object, Object> map)
        {
            if (src is Transform) return;
            foreach (var f in Fields(src.GetType())) f.SetValue(dst, Remap(f.GetValue(src), map, 0));
        }

        static object Remap(object v, Dictionary<Object, Object> map, int depth)
        {
            if (v == null || depth > 8) return v;
            if (v is Object o) return map.TryGetValue(o, out var m) ? m : o;
            if (v is string || v.GetType().IsPrimitive || v.GetType().IsEnum) return v;
            if (v is UnityEventBase ev) return ev.CloneWith(x => (Object)Remap(x, map, depth + 1));
            if (v is Array a)
            {
                var na = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) na.SetValue(Remap(a.GetValue(i), map, depth + 1), i);
                return na;
            }
            if (v is IList l && v.GetType().IsGenericType)
            {
                var nl = (IList)Activator.CreateInstance(v.GetType());
                foreach (var x in l) nl.Add(Remap(x, map, depth + 1));
                return nl;
            }
            if (v.GetType().IsValueType || v is Delegate || v is IDictionary) return v;
            if (v.GetType().GetCustomAttribute<SerializableAttribute>() == null) return v;
            var copy = Activator.CreateInstance(v.GetType(), true);
            foreach (var f in Fields(v.GetType())) f.SetValue(copy, Remap(f.GetValue(v), map, depth + 1));
            return copy;
        }
    }
}
