// Replacement for the Firebase Realtime Database client: the JSON tree's values and their rules.
// A node is null (missing), a leaf (long, double, string, bool) or a Dictionary<string, object>
// with at least one child. A dictionary in the tree is never changed (a write copies the path to
// the change), so snapshots share nodes without copying.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text.Json;

namespace Firebase.Database
{
    internal static class Tree
    {
        internal static readonly string[] RootPath = new string[0];

        internal static string[] Split(string path)
        {
            if (string.IsNullOrEmpty(path)) return RootPath;
            // Segments are not checked for the characters Firebase forbids in keys ('.', '#', '$',
            // '[', ']'), which the Firebase client rejects with an exception.
            return path.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
        }

        internal static string[] Concat(string[] a, string[] b)
        {
            var result = new string[a.Length + b.Length];
            a.CopyTo(result, 0);
            b.CopyTo(result, a.Length);
            return result;
        }

        internal static string KeyOf(string[] path)
        {
            return path.Length == 0 ? null : path[path.Length - 1];
        }

        /// <summary>True when a is b or an ancestor of b.</summary>
        internal static bool IsPrefix(string[] a, string[] b)
        {
            if (a.Length > b.Length) return false;
            for (int i = 0; i < a.Length; i++)
            {
                if (a[i] != b[i]) return false;
            }
            return true;
        }

        internal static object Get(object node, string[] path)
        {
            foreach (string key in path)
            {
                var dict = node as Dictionary<string, object>;
                if (dict == null || !dict.TryGetValue(key, out node)) return null;
            }
            return node;
        }

        /// <summary>The number of children; 0 for a leaf or a missing node.</summary>
        internal static long Count(object node)
        {
            var dict = node as Dictionary<string, object>;
            return dict == null ? 0 : dict.Count;
        }

        /// <summary>The tree with value at path (null deletes); empty parents go away.</summary>
        internal static object Set(object node, string[] path, int index, object value)
        {
            if (index == path.Length) return value;
            var dict = node as Dictionary<string, object>;
            var copy = dict != null ? new Dictionary<string, object>(dict) : new Dictionary<string, object>();
            object child;
            copy.TryGetValue(path[index], out child);
            child = Set(child, path, index + 1, value);
            if (child == null) copy.Remove(path[index]);
            else copy[path[index]] = child;
            return copy.Count == 0 ? null : copy;
        }

        // ---- values in ----

        /// <summary>A tree node from what a script passes to SetValueAsync or MutableData.Value.</summary>
        internal static object FromObject(object value)
        {
            switch (value)
            {
                case null:
                    return null;
                case string s:
                    return s;
                case bool b:
                    return b;
                case double d:
                    return FromDouble(d);
                case float f:
                    return FromDouble(f);
                case decimal m:
                    return FromDouble((double)m);
                case IDictionary dict:
                {
                    var result = new Dictionary<string, object>();
                    foreach (DictionaryEntry entry in dict)
                    {
                        object child = FromObject(entry.Value);
                        // Dictionary keys are stored as converted, with no check for the
                        // characters Firebase forbids in keys.
                        if (child != null) result[Convert.ToString(entry.Key, CultureInfo.InvariantCulture)] = child;
                    }
                    return result.Count == 0 ? null : result;
                }
                case IList list:
                {
                    var result = new Dictionary<string, object>();
                    for (int i = 0; i < list.Count; i++)
                    {
                        object child = FromObject(list[i]);
                        if (child != null) result[i.ToString(CultureInfo.InvariantCulture)] = child;
                    }
                    return result.Count == 0 ? null : result;
                }
            }
            switch (Convert.GetTypeCode(value))
            {
                case TypeCode.SByte:
                case TypeCode.Byte:
                case TypeCode.Int16:
                case TypeCode.UInt16:
                case TypeCode.Int32:
                case TypeCode.UInt32:
                case TypeCode.Int64:
                case TypeCode.UInt64:
                    return Convert.ToInt64(value, CultureInfo.InvariantCulture);
            }
            throw new ArgumentException("Firebase stand-in: cannot store a value of type " + value.GetType());
        }

        private static object FromDouble(double d)
        {
            if (double.IsNaN(d) || double.IsInfinity(d))
            {
                throw new ArgumentException("Firebase stand-in: cannot store " + d);
            }
            if (d == Math.Floor(d) && d >= -9.2e18 && d <= 9.2e18) return (long)d;
            return d;
        }

        /// <summary>A tree node from JSON text (SetRawJsonValueAsync, the database file).</summary>
        internal static object FromJson(string json)
        {
            if (json == null) return null;
            using (JsonDocument doc = JsonDocument.Parse(json))
            {
                return FromJson(doc.RootElement);
            }
        }

        private static object FromJson(JsonElement e)
        {
            switch (e.ValueKind)
            {
                case JsonValueKind.String:
                    return e.GetString();
                case JsonValueKind.True:
                    return true;
                case JsonValueKind.False:
                    return false;
                case JsonValueKind.Number:
                    long l;
                    if (e.TryGetInt64(out l)) return l;
                    return FromDouble(e.GetDouble());
                case JsonValueKind.Object:
                {
                    var result = new Dictionary<string, object>();
                    foreach (JsonProperty p in e.EnumerateObject())
                    {
                        object child = FromJson(p.Value);
                        if (child != null) result[p.Name] = child;
                        else result.Remove(p.Name);
                    }
                    return result.Count == 0 ? null : result;
                }
                case JsonValueKind.Array:
                {
                    var result = new Dictionary<string, object>();
                    int i = 0;
                    foreach (JsonElement item in e.EnumerateArray())
                    {
                        object child = FromJson(item);
                        if (child != null) result[i.ToString(CultureInfo.InvariantCulture)] = child;
                        i++;
                    }
                    return result.Count == 0 ? null : result;
                }
                default:
                    return null;
            }
        }

        // ---- values out ----

        /// <summary>The node as Firebase gives it: leaves as stored, objects as fresh
        /// Dictionary&lt;string, object&gt;, array-like objects as List&lt;object&gt;.</summary>
        internal static object ToValue(object node)
        {
            var dict = node as Dictionary<string, object>;
            if (dict == null) return node;
            int length;
            if (IsArray(dict, out length))
            {
                var list = new List<object>(length);
                for (int i = 0; i < length; i++)
                {
                    object child;
                    dict.TryGetValue(i.ToString(CultureInfo.InvariantCulture), out child);
                    list.Add(ToValue(child));
                }
                return list;
            }
            var result = new Dictionary<string, object>(dict.Count);
            foreach (string key in SortedKeys(dict, null))
            {
                result[key] = ToValue(dict[key]);
            }
            return result;
        }

        /// <summary>All keys non-negative integers and the largest below twice the count.</summary>
        private static bool IsArray(Dictionary<string, object> dict, out int length)
        {
            int max = -1;
            foreach (string key in dict.Keys)
            {
                int n;
                if (!TryInt(key, out n) || n < 0) 
                {
                    length = 0;
                    return false;
                }
                if (n > max) max = n;
            }
            length = max + 1;
            return max < 2 * dict.Count;
        }

        /// <summary>The key as a 32-bit integer, when it is one written plainly.</summary>
        private static bool TryInt(string key, out int n)
        {
            return int.TryParse(key, NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture, out n)
                && n.ToString(CultureInfo.InvariantCulture) == key;
        }

        internal static string ToJson(object node, bool indented)
        {
            return UnityEngine.JsonUtility.Write(writer => WriteJson(writer, ToValue(node)), indented);
        }

        private static void WriteJson(Utf8JsonWriter writer, object value)
        {
            switch (value)
            {
                case null:
                    writer.WriteNullValue();
                    break;
                case string s:
                    writer.WriteStringValue(s);
                    break;
                case bool b:
                    writer.WriteBooleanValue(b);
                    break;
                case long l:
                    writer.WriteNumberValue(l);
                    break;
                case double d:
                    writer.WriteNumberValue(d);
                    break;
                case List<object> list:
                    writer.WriteStartArray();
                    foreach (object item in list) WriteJson(writer, item);
                    writer.WriteEndArray();
                    break;
                case Dictionary<string, object> dict:
                    writer.WriteStartObject();
                    foreach (KeyValuePair<string, object> pair in dict)
                    {
                        writer.WritePropertyName(pair.Key);
                        WriteJson(writer, pair.Value);
                    }
                    writer.WriteEndObject();
                    break;
            }
        }

        // ---- order and equality ----

        /// <summary>The keys in Firebase's order: by key, or by the value at orderBy, ties by key.</summary>
        internal static List<string> SortedKeys(Dictionary<string, object> dict, string[] orderBy)
        {
            var keys = new List<string>(dict.Keys);
            if (orderBy == null)
            {
                keys.Sort(CompareKeys);
            }
            else
            {
                keys.Sort((a, b) =>
                {
                    int c = CompareValues(Get(dict[a], orderBy), Get(dict[b], orderBy));
                    return c != 0 ? c : CompareKeys(a, b);
                });
            }
            return keys;
        }

        /// <summary>Integer keys first, numerically; then the others, ordinal.</summary>
        internal static int CompareKeys(string a, string b)
        {
            int x, y;
            bool ax = TryInt(a, out x), by = TryInt(b, out y);
            if (ax && by) return x.CompareTo(y);
            if (ax) return -1;
            if (by) return 1;
            return string.CompareOrdinal(a, b);
        }

        /// <summary>Missing first, then false, true, numbers, strings, objects (all equal).</summary>
        private static int CompareValues(object a, object b)
        {
            int ra = Rank(a), rb = Rank(b);
            if (ra != rb) return ra.CompareTo(rb);
            switch (ra)
            {
                case 3:
                    if (a is long && b is long) return ((long)a).CompareTo((long)b);
                    return Convert.ToDouble(a, CultureInfo.InvariantCulture)
                        .CompareTo(Convert.ToDouble(b, CultureInfo.InvariantCulture));
                case 4:
                    return string.CompareOrdinal((string)a, (string)b);
                default:
                    return 0;
            }
        }

        private static int Rank(object value)
        {
            if (value == null) return 0;
            if (value is bool) return (bool)value ? 2 : 1;
            if (value is long || value is double) return 3;
            if (value is string) return 4;
            return 5;
        }

        internal static bool DeepEquals(object a, object b)
        {
            if (ReferenceEquals(a, b)) return true;
            if (a == null || b == null) return false;
            var da = a as Dictionary<string, object>;
            var db = b as Dictionary<string, object>;
            if (da == null || db == null) return da == null && db == null && a.Equals(b);
            if (da.Count != db.Count) return false;
            foreach (KeyValuePair<string, object> pair in da)
            {
                object other;
                if (!db.TryGetValue(pair.Key, out other) || !DeepEquals(pair.Value, other)) return false;
            }
            return true;
        }
    }
}
