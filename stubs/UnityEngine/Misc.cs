// Stand-in for UnityEngine's serializer and message lookup (internal): which fields a copy or a fresh
// object gets, the deep copy of Instantiate, and finding message methods by name.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static class Reflect
    {
        const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly Dictionary<Type, FieldInfo[]> copyFields = new Dictionary<Type, FieldInfo[]>();
        static readonly Dictionary<Type, FieldInfo[]> serialFields = new Dictionary<Type, FieldInfo[]>();
        static readonly Dictionary<(Type, string), Handler[]> methods = new Dictionary<(Type, string), Handler[]>();
        static readonly Dictionary<Type, FieldInfo[]> structRefs = new Dictionary<Type, FieldInfo[]>();

        // Types of the stand-ins themselves (engine, UI, TMPro): all their fields are state worth copying.
        internal static bool IsStub(Type t)
        {
            string ns = t.Namespace ?? "";
            return ns == "UnityEngine" || ns.StartsWith("UnityEngine.") || ns == "TMPro";
        }

        static bool IsEngineBase(Type t) => t == typeof(object) || t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour)
            || t == typeof(MonoBehaviour) || t == typeof(Transform) || t == typeof(ScriptableObject);

        internal static object New(Type t) => t.GetConstructor(Declared & ~BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null) != null
            ? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);

        internal static bool Serializable(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsArray) return t.GetArrayRank() == 1 && Element(t.GetElementType());
            if (IsList(t)) return Element(t.GetGenericArguments()[0]);
            if (typeof(Delegate).IsAssignableFrom(t) || t.IsInterface || t.IsAbstract || t.IsPointer || (t.Namespace ?? "").StartsWith("System")) return false;
            return t.IsSerializable || IsStub(t);
        }
        static bool Element(Type t) => !t.IsArray && !IsList(t) && Serializable(t);
        static bool IsList(Type t) => t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);

        /// <summary>
        /// Only the field's declared type decides here, and [SerializeReference] is never checked.
        /// Fields of interface or abstract type are therefore skipped, even where Unity would store
        /// them under that attribute.
        /// </summary>
        static bool IsSerialized(FieldInfo f) => !f.IsInitOnly && !f.IsNotSerialized && (f.IsPublic || f.IsDefined(typeof(SerializeField), false))
            && Serializable(f.FieldType);

        // Fields the serializer (and so JsonUtility) handles, base classes first.
        internal static FieldInfo[] SerialFields(Type t)
        {
            if (serialFields.TryGetValue(t, out var r)) return r;
            var list = new List<FieldInfo>();
            for (var x = t; x != null && !IsEngineBase(x); x = x.BaseType)
            {
                var own = new List<FieldInfo>();
                foreach (var f in x.GetFields(Declared)) if (IsSerialized(f)) own.Add(f);
                list.InsertRange(0, own);
            }
            return serialFields[t] = list.ToArray();
        }

        // Fields Instantiate copies: serialized ones of game types, all (but [NonSerialized]) of stand-in types.
        internal static FieldInfo[] CopyFields(Type t)
        {
            if (copyFields.TryGetValue(t, out var r)) return r;
            var list = new List<FieldInfo>();
            for (var x = t; x != null && !IsEngineBase(x); x = x.BaseType)
                foreach (var f in x.GetFields(Declared))
                    if (IsStub(x) ? !f.IsNotSerialized : IsSerialized(f)) list.Add(f);
            return copyFields[t] = list.ToArray();
        }

        // The serializer never leaves a List, array, string or serializable class field null.
        internal static void FillEmpty(object o, int depth = 0)
        {
            foreach (var f in SerialFields(o.GetType()))
            {
                if (IsStub(f.DeclaringType) || f.GetValue(o) != null) continue;
                Type t = f.FieldType;
                if (t == typeof(string)) f.SetValue(o, "");
                else if (t.IsArray) f.SetValue(o, Array.CreateInstance(t.GetElementType(), 0));
                else if (IsList(t)) f.SetValue(o, Activator.CreateInstance(t));
                else if (t.IsClass && !typeof(Object).IsAssignableFrom(t) && depth < 7)
                {
                    object v = New(t);
                    f.SetValue(o, v);
                    FillEmpty(v, depth + 1);
                }
            }
        }

        internal static void CopyInto(object src, object dst, Dictionary<object, object> map)
        {
            foreach (var f in CopyFields(src.GetType())) f.SetValue(dst, Copy(f.GetValue(src), map, 0));
        }

        // Deep copy of a field value: engine objects remapped into the copied hierarchy, lists/arrays/
        // serializable classes copied, delegates rebound to the copies, anything else shared.
        internal static object Copy(object v, Dictionary<object, object> map, int depth)
        {
            if (v == null) return null;
            if (v is Object o) return map.TryGetValue(o, out var m) ? m : o;
            Type t = v.GetType();
            if (t.IsPrimitive || t.IsEnum || v is string) return v;
            if (t.IsValueType)
            {
                if (!structRefs.TryGetValue(t, out var refs))
                    structRefs[t] = refs = Array.FindAll(t.GetFields(Declared), f => !f.FieldType.IsPrimitive && !f.FieldType.IsEnum);
                foreach (var f in refs) f.SetValue(v, Copy(f.GetValue(v), map, depth + 1));
                return v;
            }
            if (map.TryGetValue(v, out var done)) return done;
            if (depth > 10) return v;
            if (v is Delegate d)
            {
                Delegate r = null;
                foreach (var x in d.GetInvocationList())
                    r = Delegate.Combine(r, x.Target != null && map.TryGetValue(x.Target, out var nt) ? Delegate.CreateDelegate(x.GetType(), nt, x.Method) : x);
                return r;
            }
            if (v is Array a)
            {
                var c = Array.CreateInstance(t.GetElementType(), a.Length);
                map[v] = c;
                for (int i = 0; i < a.Length; i++) c.SetValue(Copy(a.GetValue(i), map, depth + 1), i);
                return c;
            }
            Type def = t.IsGenericType ? t.GetGenericTypeDefinition() : null;
            if (def == typeof(List<>))
            {
                var c = (IList)Activator.CreateInstance(t);
                map[v] = c;
                foreach (var e in (IList)v) c.Add(Copy(e, map, depth + 1));
                return c;
            }
            if (def == typeof(Dictionary<,>))
            {
                var c = (IDictionary)Activator.CreateInstance(t);
                map[v] = c;
                foreach (DictionaryEntry e in (IDictionary)v) c[Copy(e.Key, map, depth + 1)] = Copy(e.Value, map, depth + 1);
                return c;
            }
            if (def == typeof(HashSet<>)) return map[v] = Activator.CreateInstance(t, v);
            if ((t.Namespace ?? "").StartsWith("System") || !(t.IsSerializable || IsStub(t))) return v;
            object copy = New(t);
            map[v] = copy;
            foreach (var f in IsStub(t) ? CopyFields(t) : SerialFields(t)) f.SetValue(copy, Copy(f.GetValue(v), map, depth + 1));
            return copy;
        }

        // Message methods: the most derived declaration of that name (private ones included) with 0 or 1 parameter.
        internal sealed class Handler { internal MethodInfo m; internal Type p; }

        static Handler[] Handlers(Type t, string name)
        {
            if (methods.TryGetValue((t, name), out var r)) return r;
            r = Array.Empty<Handler>();
            for (var x = t; x != null && !IsEngineBase(x) && r.Length == 0; x = x.BaseType)
                r = Array.ConvertAll(Array.FindAll(x.GetMethods(Declared), m => m.Name == name && !m.IsAbstract && !m.ContainsGenericParameters
                    && m.GetParameters().Length <= 1), m => new Handler { m = m, p = m.GetParameters().Length == 1 ? m.GetParameters()[0].ParameterType : null });
            return methods[(t, name)] = r;
        }

        internal static Handler Method(Type t, string name, object arg)
        {
            Handler none = null, one = null;
            foreach (var h in Handlers(t, name))
            {
                if (h.p == null) none = h;
                else if (arg == null ? !h.p.IsValueType : h.p.IsInstanceOfType(arg)) one = h;
            }
            return arg != null ? one ?? none : none ?? one;
        }

        internal static object Invoke(object target, Handler h, object arg)
        {
            try { return h.m.Invoke(target, h.p == null ? null : new[] { arg }); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); return null; }
        }
    }
}
