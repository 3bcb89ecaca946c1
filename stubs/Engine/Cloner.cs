// Stand-in for Unity's Instantiate: copies an object tree with its components. Scripts get the
// public fields copied that Unity serializes (numbers, strings, enums, Unity objects and structs,
// [Serializable] classes and arrays of those); others, such as a Hashtable, keep the copy's own
// initial value. References into the copied tree point at the copies; built-in components are
// copied whole. The copy gets "(Clone)" and wakes up if active.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Cloner
    {
        internal static GameObject Clone(GameObject source, Transform parent)
        {
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            GameObject copy = CopyTree(source, map);
            copy.name = source.name + "(Clone)";
            foreach (KeyValuePair<Object, Object> pair in map)
            {
                if (pair.Key is Component && !(pair.Key is Transform)) CopyFields((Component)pair.Key, (Component)pair.Value, map);
            }
            GameObject.SetAssetQuietly(copy, false);
            copy.transform.SetParentQuietly(parent);
            if (copy.activeInHierarchy) Loop.Activate(copy);
            return copy;
        }

        private static GameObject CopyTree(GameObject source, Dictionary<Object, Object> map)
        {
            GameObject copy = new GameObject(source.name, true);
            copy.isPlaceholder = source.isPlaceholder;
            copy.SetActiveQuietly(source.activeSelf);
            map[source] = copy;
            map[source.transform] = copy.transform;
            copy.transform.localPosition = source.transform.localPosition;
            copy.transform.localRotation = source.transform.localRotation;
            copy.transform.localScale = source.transform.localScale;
            foreach (Component c in source.components)
            {
                if (c is Transform || c.destroyed) continue;
                map[c] = copy.AttachComponent(c.GetType());
            }
            foreach (Transform child in source.transform.children)
            {
                if (child.destroyed) continue;
                GameObject childCopy = CopyTree(child.gameObject, map);
                childCopy.transform.SetParentQuietly(copy.transform);
            }
            return copy;
        }

        private static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            bool script = from is MonoBehaviour;
            for (Type t = from.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Component); t = t.BaseType)
            {
                // Scripts get only their public fields copied. Unity's Instantiate also copies
                // private fields marked with SerializeField, which stay at the copy's initial
                // values here.
                BindingFlags flags = BindingFlags.Instance | BindingFlags.DeclaredOnly | BindingFlags.Public;
                if (!script) flags |= BindingFlags.NonPublic;
                foreach (FieldInfo f in t.GetFields(flags))
                {
                    if ((f.IsInitOnly && script) || f.IsDefined(typeof(NonSerializedAttribute), false)) continue;
                    if (script && !Serialized(f.FieldType)) continue;
                    f.SetValue(to, Remap(f.GetValue(from), map));
                }
            }
            if (from is Behaviour) ((Behaviour)to).enabledQuietly = ((Behaviour)from).enabledQuietly;
        }

        private static bool Serialized(Type type)
        {
            if (type.IsArray) return type.GetArrayRank() == 1 && Serialized(type.GetElementType());
            return type.IsPrimitive || type.IsEnum || type == typeof(string) || typeof(Object).IsAssignableFrom(type)
                || (type.IsValueType && type.Namespace == typeof(Object).Namespace)
                || JsonUtility.IsSerializableObject(type);
        }

        private static object Remap(object value, Dictionary<Object, Object> map)
        {
            Object o = value as Object;
            if (o != null)
            {
                Object mapped;
                return map.TryGetValue(o, out mapped) ? mapped : o;
            }
            Array array = value as Array;
            if (array != null)
            {
                Array copy = (Array)array.Clone();
                for (int i = 0; i < copy.Length; i++) copy.SetValue(Remap(copy.GetValue(i), map), i);
                return copy;
            }
            return value;
        }
    }
}
