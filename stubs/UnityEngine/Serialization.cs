// Stand-in for the Unity engine's serializer as far as Instantiate and placeholders need it: which fields a
// scene or prefab stores, and the deep copy of them with references inside the copied tree remapped.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.Events;

namespace UnityEngine
{
    internal static class Serialization
    {
        static readonly Dictionary<Type, FieldInfo[]> cache = new Dictionary<Type, FieldInfo[]>();
        static readonly Assembly engine = typeof(Serialization).Assembly;
        static readonly MethodInfo memberwiseClone = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);

        /// <summary>The fields a scene stores for this type, base class first.</summary>
        internal static FieldInfo[] SerializedFields(Type type)
        {
            if (cache.TryGetValue(type, out var fields)) return fields;
            var chain = new List<Type>();
            for (var t = type; t != null && t != typeof(object) && t != typeof(Object) && t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour); t = t.BaseType)
                chain.Insert(0, t);
            return cache[type] = chain.SelectMany(t => t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                .Where(IsSerialized).ToArray();
        }

        static bool IsSerialized(FieldInfo f)
        {
            if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute))) return false;
            bool marked = f.IsDefined(typeof(SerializeField));
            if (!marked && !(f.IsPublic && f.DeclaringType.Assembly != engine)) return false;
            return IsSerializableType(f.FieldType);
        }

        static bool IsSerializableType(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsArray) return t.GetArrayRank() == 1 && IsSerializableType(t.GetElementType());
            if (IsList(t)) return IsSerializableType(t.GetGenericArguments()[0]);
            if (typeof(Delegate).IsAssignableFrom(t) || t.IsInterface || t.IsPointer) return false;
            return t.IsDefined(typeof(SerializableAttribute), false) && !t.IsAbstract && !(t.IsGenericType && !typeof(UnityEventBase).IsAssignableFrom(t));
        }

        internal static bool IsList(Type t) { return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>); }

        internal static bool IsSerializableClass(Type t)
        {
            return t.IsClass && !t.IsArray && t != typeof(string) && !typeof(Object).IsAssignableFrom(t) && IsSerializableType(t);
        }

        internal static string FieldLabel(FieldInfo f)
        {
            var n = f.Name;
            return n.StartsWith("<") && n.Contains(">") ? n.Substring(1, n.IndexOf('>') - 1) : n;
        }

        internal static object ShallowCopy(object o) { return memberwiseClone.Invoke(o, null); }

        /// <summary>Copies what Instantiate copies from src to dst: the stored fields, or for engine components their whole state.</summary>
        internal static void CopyFields(object src, object dst, Dictionary<object, object> map)
        {
            var fields = new List<FieldInfo>();
            for (var t = src.GetType(); t != null && t != typeof(object) && t != typeof(Object) && t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour); t = t.BaseType)
                fields.AddRange(t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(f => t.Assembly == engine ? !typeof(Delegate).IsAssignableFrom(f.FieldType) && !f.IsInitOnly : IsSerialized(f)));
            foreach (var f in fields) f.SetValue(dst, CopyValue(f.GetValue(src), map));
        }

        static object CopyValue(object v, Dictionary<object, object> map)
        {
            // A null field of a serializable class stays null in the copy here, whereas Unity's
            // serializer fills such a field with a new instance.
            if (v == null) return null;
            if (v is Object o) return map.TryGetValue(o, out var m) ? m : o;
            var t = v.GetType();
            if (t.IsValueType || v is string) return v;
            // A UnityEvent is copied as a new empty event, so listeners set in the inspector do
            // not carry over; Unity's Instantiate copies those persistent listeners.
            if (v is UnityEventBase) return Activator.CreateInstance(t, true);
            if (v is Array a)
            {
                var copy = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) copy.SetValue(CopyValue(a.GetValue(i), map), i);
                return copy;
            }
            if (IsList(t))
            {
                var list = (IList)Activator.CreateInstance(t);
                foreach (var e in (IList)v) list.Add(CopyValue(e, map));
                return list;
            }
            if (t.IsDefined(typeof(SerializableAttribute), false))
            {
                var copy = Activator.CreateInstance(t, true);
                CopyFields(v, copy, map);
                return copy;
            }
            return v;
        }
    }
}
