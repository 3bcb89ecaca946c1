// Stand-in for Unity's JsonUtility: ToJson writes an object's public instance fields in
// declaration order (base class first) as compact JSON, as Unity does for the types scripts use:
// numbers, bool, string (null as ""), enums as numbers, [Serializable] classes and structs, and
// arrays or List<T> of those. Fields of other types are left out.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
    public static class JsonUtility
    {
        public static string ToJson(object obj)
        {
            return obj == null ? "" : Write(writer => WriteObject(writer, obj, obj.GetType()), false);
        }

        /// <summary>The JSON text that write produces (the database stand-in writes with it too).</summary>
        internal static string Write(Action<Utf8JsonWriter> write, bool indented)
        {
            using (var stream = new MemoryStream())
            {
                using (var writer = new Utf8JsonWriter(stream, new JsonWriterOptions { Indented = indented }))
                {
                    write(writer);
                }
                return Encoding.UTF8.GetString(stream.ToArray());
            }
        }

        private static void WriteObject(Utf8JsonWriter writer, object obj, Type type)
        {
            if (obj == null) obj = Activator.CreateInstance(type, true);
            writer.WriteStartObject();
            foreach (FieldInfo field in Fields(type))
            {
                writer.WritePropertyName(field.Name);
                WriteValue(writer, field.GetValue(obj), field.FieldType);
            }
            writer.WriteEndObject();
        }

        private static IEnumerable<FieldInfo> Fields(Type type)
        {
            var chain = new List<Type>();
            for (Type t = type; t != null && t != typeof(object) && t != typeof(ValueType); t = t.BaseType)
            {
                chain.Insert(0, t);
            }
            foreach (Type t in chain)
            {
                // Only public fields are read here, unlike Unity's JsonUtility, which also writes
                // private fields marked [SerializeField]. Such a field is left out of this stub's
                // JSON.
                FieldInfo[] fields = t.GetFields(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly);
                foreach (FieldInfo field in fields.OrderBy(f => f.MetadataToken))
                {
                    if (!field.IsInitOnly && !field.IsDefined(typeof(NonSerializedAttribute), false) && Supported(field.FieldType)) yield return field;
                }
            }
        }

        private static bool Supported(Type type)
        {
            if (type.IsPrimitive || type.IsEnum || type == typeof(string)) return true;
            Type element = ElementType(type);
            if (element != null) return ElementType(element) == null && Supported(element);
            return IsSerializableObject(type);
        }

        internal static bool IsSerializableObject(Type type)
        {
            return (type.IsClass || (type.IsValueType && !type.IsPrimitive && !type.IsEnum))
                && !type.IsAbstract && !type.IsGenericType && type.Assembly != typeof(object).Assembly
                && type.IsDefined(typeof(SerializableAttribute), false)
                && !typeof(IEnumerable).IsAssignableFrom(type);
        }

        /// <summary>The element type of T[] or List&lt;T&gt;, else null.</summary>
        private static Type ElementType(Type type)
        {
            if (type.IsArray && type.GetArrayRank() == 1) return type.GetElementType();
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)) return type.GetGenericArguments()[0];
            return null;
        }

        private static void WriteValue(Utf8JsonWriter writer, object value, Type type)
        {
            if (type == typeof(string))
            {
                writer.WriteStringValue((string)value ?? "");
                return;
            }
            if (type.IsEnum)
            {
                writer.WriteNumberValue(Convert.ToInt64(value));
                return;
            }
            switch (value)
            {
                case bool b:
                    writer.WriteBooleanValue(b);
                    return;
                case float f:
                    writer.WriteNumberValue(float.IsFinite(f) ? f : 0f);
                    return;
                case double d:
                    writer.WriteNumberValue(double.IsFinite(d) ? d : 0d);
                    return;
                case ulong u:
                    writer.WriteNumberValue(u);
                    return;
                case char c:
                    writer.WriteNumberValue((int)c);
                    return;
            }
            if (type.IsPrimitive)
            {
                writer.WriteNumberValue(Convert.ToInt64(value));
                return;
            }
            Type element = ElementType(type);
            if (element != null)
            {
                writer.WriteStartArray();
                if (value != null)
                {
                    foreach (object item in (IEnumerable)value) WriteValue(writer, item, element);
                }
                writer.WriteEndArray();
                return;
            }
            WriteObject(writer, value, type);
        }
    }
}
