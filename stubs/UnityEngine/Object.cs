// Unity engine stand-in: Object (fake null, Destroy, Find*, Instantiate as a deep copy) and the attributes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)] internal sealed class NoCopyAttribute : Attribute { }
    public sealed class SerializeField : Attribute { }
    public sealed class ExecuteInEditMode : Attribute { }

    public class Object
    {
        [NoCopy] internal string objName;
        [NoCopy] internal bool destroyed;

        public string name
        {
            get => this is Component c ? c.gameObject.name : objName;
            set { if (this is Component c) c.gameObject.name = value; else objName = value; }
        }
        public override string ToString() => name + " (" + GetType().FullName + ")";

        static bool IsNull(Object o) => o is null || o.destroyed;
        public static bool operator ==(Object a, Object b) { bool an = IsNull(a), bn = IsNull(b); return an || bn ? an && bn : ReferenceEquals(a, b); }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !IsNull(o);
        public override bool Equals(object o) => o is Object ob ? this == ob : o == null && destroyed;
        public override int GetHashCode() => RuntimeHelpers.GetHashCode(this);

        public static void Destroy(Object obj) => Engine.Destroy(obj, 0);
        public static void Destroy(Object obj, float t) => Engine.Destroy(obj, t);
        public static void DontDestroyOnLoad(Object target)
        {
            var g = target as GameObject ?? (target as Component)?.gameObject;
            // Marks the root of any hierarchy, unlike Unity, which only logs a warning and does
            // nothing for an object that isn't a root.
            if (g != null) g.transform.root.gameObject.ddol = true;
        }

        public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));
        public static T[] FindObjectsOfType<T>() where T : Object { var l = new List<T>(); foreach (var o in Engine.FindAll(typeof(T), false)) l.Add((T)o); return l.ToArray(); }
        public static Object FindObjectOfType(Type type) { foreach (var o in Engine.FindAll(type, true)) return o; return null; }
        public static Object[] FindObjectsOfType(Type type) => new List<Object>(Engine.FindAll(type, false)).ToArray();

        public static T Instantiate<T>(T original) where T : Object => Clone(original, null, false, null, default);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => Clone(original, parent, false, null, default);
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object => Clone(original, parent, worldPositionStays, null, default);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => Clone(original, null, false, position, rotation);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object => Clone(original, parent, false, position, rotation);

        static T Clone<T>(T original, Transform parent, bool stays, Vector3? pos, Quaternion rot) where T : Object
        {
            var src = original as GameObject ?? (original as Component)?.gameObject;
            if (src == null)
            {
                // Objects that are neither GameObjects nor components get a shallow
                // MemberwiseClone, so their lists and arrays stay shared with the original,
                // whereas Unity copies such serialized data.
                var o = (Object)original.MemberwiseClone();
                o.objName = original.objName + "(Clone)";
                return (T)o;
            }
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var pairs = new List<(Component, Component)>();
            Engine.hold++;
            GameObject copy;
            try
            {
                copy = CopyTree(src, map, pairs);
                copy.name = src.name + "(Clone)";
                foreach (var (a, b) in pairs) CopyFields(a, b, map);
                var t = copy.transform;
                t.SetParentRaw(parent);
                if (stays || parent == null) { t.position = src.transform.position; t.rotation = src.transform.rotation; }
                if (pos.HasValue) { t.position = pos.Value; t.rotation = rot; }
            }
            finally { Engine.hold--; }
            Engine.Refresh(copy);
            return original is GameObject ? (T)(object)copy : (T)map[original];
        }

        static GameObject CopyTree(GameObject s, Dictionary<object, object> map, List<(Component, Component)> pairs)
        {
            var g = new GameObject(s.name, s.transform is RectTransform) { tag = s.tag, layer = s.layer, self = s.self };
            map[s] = g;
            foreach (var c in s.comps)
            {
                var n = c is Transform ? g.transform : (Component)Activator.CreateInstance(c.GetType(), true);
                if (!(c is Transform)) g.Attach(n);
                map[c] = n;
                pairs.Add((c, n));
            }
            foreach (var k in s.transform.kids) CopyTree(k.gameObject, map, pairs).transform.SetParentRaw(g.transform);
            return g;
        }

        static IEnumerable<FieldInfo> Fields(Type t, Type stop)
        {
            for (; t != null && t != stop && t != typeof(object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                    if (!f.IsDefined(typeof(NoCopyAttribute))) yield return f;
        }

        /// <summary>
        /// Copies every instance field not marked NoCopy, private and non-serialized ones included,
        /// unlike Unity, which copies only serialized fields and leaves the rest at their defaults.
        /// </summary>
        static void CopyFields(object a, object b, Dictionary<object, object> map)
        {
            foreach (var f in Fields(a.GetType(), typeof(Object))) f.SetValue(b, CopyValue(f.GetValue(a), map));
        }

        static object CopyValue(object v, Dictionary<object, object> map)
        {
            if (v == null) return null;
            if (v is Object o) return map.TryGetValue(o, out var m) ? m : o;
            var t = v.GetType();
            if (t.IsPrimitive || t.IsEnum || v is string || v is Type) return v;
            if (v is Delegate d)
                return d.Target is Object dt && map.TryGetValue(dt, out var nt) && d.GetInvocationList().Length == 1 ? Delegate.CreateDelegate(t, nt, d.Method) : d;
            if (map.TryGetValue(v, out var done)) return done;
            if (v is Array a)
            {
                if (a.Rank != 1 || t.GetElementType().IsPrimitive || t.GetElementType().IsEnum || v is string[]) { var k = a.Clone(); map[v] = k; return k; }
                var n = Array.CreateInstance(t.GetElementType(), a.Length);
                map[v] = n;
                for (int i = 0; i < a.Length; i++) n.SetValue(CopyValue(a.GetValue(i), map), i);
                return n;
            }
            if (t.IsGenericType && (t.GetGenericTypeDefinition() == typeof(List<>) || t.GetGenericTypeDefinition() == typeof(Dictionary<,>)))
            {
                var n = Activator.CreateInstance(t);
                map[v] = n;
                if (v is IDictionary dict) foreach (DictionaryEntry e in dict) ((IDictionary)n)[CopyValue(e.Key, map)] = CopyValue(e.Value, map);
                else foreach (var e in (IList)v) ((IList)n).Add(CopyValue(e, map));
                return n;
            }
            // Types from System namespaces, and classes without Serializable, are passed by
            // reference rather than copied.
            if ((t.Namespace ?? "").StartsWith("System") || !(t.IsValueType || t.IsDefined(typeof(SerializableAttribute), false))) return v;
            var c = t.IsValueType ? v : RuntimeHelpers.GetUninitializedObject(t);
            if (!t.IsValueType) map[v] = c;
            foreach (var f in Fields(t, null)) f.SetValue(c, CopyValue(f.GetValue(v), map));
            return c;
        }
    }
}
