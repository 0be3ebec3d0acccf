// Stand-in for UnityEngine.JsonUtility: the serializer's fields (public or [SerializeField]) of plain classes and structs,
// nested [Serializable] classes, lists and arrays; enums as numbers; engine objects as {"instanceID":n}.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace UnityEngine
{
    public static class JsonUtility
    {
        public static string ToJson(object obj) => ToJson(obj, false);
        public static string ToJson(object obj, bool prettyPrint)
        {
            if (obj == null) return "";
            var ms = new MemoryStream();
            using (var w = new Utf8JsonWriter(ms, new JsonWriterOptions { Indented = prettyPrint, Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping }))
                Write(w, obj, obj.GetType(), 0);
            return Encoding.UTF8.GetString(ms.ToArray());
        }

        public static T FromJson<T>(string json)
        {
            if (string.IsNullOrEmpty(json)) return default;
            // For a type derived from UnityEngine.Object this stub builds a fresh instance and
            // fills it. Unity instead throws an ArgumentException for such types, and those
            // objects can only be overwritten in place.
            object o = Reflect.New(typeof(T));
            FromJsonOverwrite(json, o);
            return (T)o;
        }

        /// <summary>
        /// This method is private in this stub, while Unity's JsonUtility.FromJsonOverwrite is
        /// public, so here existing objects can't be overwritten from outside this class.
        /// </summary>
        static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            try
            {
                using (var doc = JsonDocument.Parse(json)) Overwrite(doc.RootElement, objectToOverwrite);
            }
            catch (JsonException e) { throw new ArgumentException("JSON parse error: " + e.Message, e); }
        }

        static void Write(Utf8JsonWriter w, object v, Type t, int depth)
        {
            if (t == typeof(string)) w.WriteStringValue((string)v ?? "");
            else if (t == typeof(bool)) w.WriteBooleanValue((bool)v);
            else if (t == typeof(float)) w.WriteNumberValue((float)v);
            else if (t == typeof(double)) w.WriteNumberValue((double)v);
            else if (t == typeof(ulong)) w.WriteNumberValue((ulong)v);
            else if (t.IsEnum || t.IsPrimitive) w.WriteNumberValue(Convert.ToInt64(v));
            else if (typeof(Object).IsAssignableFrom(t))
            {
                w.WriteStartObject();
                w.WriteNumber("instanceID", v is Object o && o != null ? o.GetInstanceID() : 0);
                w.WriteEndObject();
            }
            else if (t.IsArray || t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                Type e = t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];
                w.WriteStartArray();
                if (v != null) foreach (var x in (IEnumerable)v) Write(w, x, e, depth + 1);
                w.WriteEndArray();
            }
            else
            {
                w.WriteStartObject();
                if (depth < 10)
                {
                    v = v ?? Reflect.New(t);
                    foreach (var f in Reflect.SerialFields(t))
                    {
                        w.WritePropertyName(f.Name);
                        Write(w, f.GetValue(v), f.FieldType, depth + 1);
                    }
                }
                w.WriteEndObject();
            }
        }

        static void Overwrite(JsonElement e, object o)
        {
            if (e.ValueKind != JsonValueKind.Object) return;
            var fields = Reflect.SerialFields(o.GetType());
            foreach (var p in e.EnumerateObject())
            {
                var f = Array.Find(fields, x => x.Name == p.Name);
                if (f == null) continue;
                try { f.SetValue(o, Read(p.Value, f.FieldType, f.GetValue(o))); }
                catch (Exception ex) when (ex is InvalidOperationException || ex is FormatException || ex is OverflowException) { }
            }
        }

        static object Read(JsonElement e, Type t, object existing)
        {
            if (t == typeof(string)) return e.ValueKind == JsonValueKind.String ? e.GetString() : e.ToString();
            if (t == typeof(bool)) return e.GetBoolean();
            if (t.IsEnum) return Enum.ToObject(t, e.GetInt64());
            if (t == typeof(float)) return (float)e.GetDouble();
            if (t == typeof(double)) return e.GetDouble();
            if (t.IsPrimitive) return Convert.ChangeType(e.GetDecimal(), t);
            if (typeof(Object).IsAssignableFrom(t)) return existing;
            if (t.IsArray || t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                Type et = t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];
                var items = new List<object>();
                if (e.ValueKind == JsonValueKind.Array) foreach (var x in e.EnumerateArray()) items.Add(Read(x, et, null));
                if (t.IsArray)
                {
                    var a = Array.CreateInstance(et, items.Count);
                    for (int i = 0; i < items.Count; i++) a.SetValue(items[i], i);
                    return a;
                }
                var list = (IList)Activator.CreateInstance(t);
                foreach (var x in items) list.Add(x);
                return list;
            }
            object o = existing ?? Reflect.New(t);
            Overwrite(e, o);
            return o;
        }
    }
}
