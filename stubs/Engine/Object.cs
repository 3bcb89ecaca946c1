// Stand-in for the Unity engine's object model (UnityEngine.Object, GameObject, Component,
// Behaviour, MonoBehaviour, Transform): names, the hierarchy, SetActive, components, Instantiate,
// Destroy at the end of the frame, DontDestroyOnLoad and Unity's null rule. Not a rebuild of Unity.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        private string objectName = string.Empty;
        internal bool destroyed;

        public virtual string name
        {
            get { return objectName; }
            set { objectName = value; }
        }

        // Unity's null rule: a destroyed object compares equal to null.
        private static bool IsNull(Object o)
        {
            return ReferenceEquals(o, null) || o.destroyed;
        }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = IsNull(a), bNull = IsNull(b);
            if (aNull || bNull) return aNull && bNull;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public override bool Equals(object other)
        {
            if (other == null) return IsNull(this);
            return ReferenceEquals(this, other);
        }

        public override int GetHashCode()
        {
            return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Instantiate((Object)original, null, false);
        }

        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object
        {
            return (T)Instantiate((Object)original, parent, worldPositionStays);
        }

        public static Object Instantiate(Object original)
        {
            return Instantiate(original, null, false);
        }

        public static Object Instantiate(Object original, Transform parent, bool worldPositionStays)
        {
            if (IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            // Only a GameObject or a Component can be cloned here. Any other Object fails this
            // cast with an InvalidCastException, while Unity also copies other Object kinds, such
            // as assets.
            GameObject source = original is GameObject ? (GameObject)original : ((Component)original).gameObject;
            GameObject copy = Cloner.Clone(source, parent);
            if (original is GameObject) return copy;
            int index = source.components.IndexOf((Component)original);
            return copy.components[index];
        }

        public static void Destroy(Object obj)
        {
            if (!IsNull(obj)) Loop.doomed.Add(obj);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            if (IsNull(target)) return;
            GameObject go = target is GameObject ? (GameObject)target : ((Component)target).gameObject;
            // Unity accepts DontDestroyOnLoad only for a root GameObject or a component on one,
            // and ignores a child with a warning. This stub instead marks the child's whole root
            // hierarchy as kept.
            go.transform.root.gameObject.kept = true;
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        private readonly Transform ownTransform;
        private bool active = true;
        internal bool isAsset;
        internal bool isPlaceholder;
        internal bool kept;

        public GameObject(string name) : this(name, false)
        {
        }

        internal GameObject(string name, bool asAsset)
        {
            this.name = name;
            isAsset = asAsset;
            ownTransform = new Transform();
            ownTransform.owner = this;
            components.Add(ownTransform);
            if (!asAsset) Loop.roots.Add(this);
        }

        public Transform transform
        {
            get { return ownTransform; }
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        public bool activeSelf
        {
            get { return active; }
        }

        public bool activeInHierarchy
        {
            get
            {
                if (!active || destroyed) return false;
                Transform parent = ownTransform.parent;
                if (parent == null) return !isAsset;
                return parent.gameObject.activeInHierarchy;
            }
        }

        internal void SetActiveQuietly(bool value)
        {
            active = value;
        }

        internal static void SetAssetQuietly(GameObject go, bool asset)
        {
            go.isAsset = asset;
            foreach (Transform child in go.transform.children) SetAssetQuietly(child.gameObject, asset);
        }

        public void SetActive(bool value)
        {
            if (active == value) return;
            bool was = activeInHierarchy;
            active = value;
            bool now = activeInHierarchy;
            if (!was && now) Loop.Activate(this);
            else if (was && !now) Loop.Deactivate(this);
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type type)
        {
            Component c = AttachComponent(type);
            if (activeInHierarchy) Loop.Activate(c);
            return c;
        }

        /// <summary>Adds a component without any message; the builder and the cloner use it.</summary>
        internal Component AttachComponent(Type type)
        {
            Component c = (Component)Activator.CreateInstance(type, true);
            c.owner = this;
            components.Add(c);
            return c;
        }

        public T GetComponent<T>()
        {
            return (T)(object)GetComponent(typeof(T));
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in components)
            {
                if (!c.destroyed && type.IsInstanceOfType(c)) return c;
            }
            if (isPlaceholder && !type.IsAbstract && !type.IsInterface && typeof(Component).IsAssignableFrom(type))
            {
                // A blank placeholder stands for an object of the prefab, which would have had it.
                return AddComponent(type);
            }
            return null;
        }

        public T GetComponentInChildren<T>()
        {
            T[] all = GetComponentsInChildren<T>();
            if (all.Length > 0) return all[0];
            if (isPlaceholder) return GetComponent<T>();
            return default(T);
        }

        public T[] GetComponentsInChildren<T>()
        {
            List<T> found = new List<T>();
            Collect(this, found);
            return found.ToArray();
        }

        private static void Collect<T>(GameObject go, List<T> found)
        {
            if (go.destroyed || !go.activeSelf) return;
            foreach (Component c in go.components)
            {
                if (!c.destroyed && c is T) found.Add((T)(object)c);
            }
            foreach (Transform child in go.transform.children.ToArray())
            {
                Collect(child.gameObject, found);
            }
        }

        /// <summary>The first active object with this name, or null (a path "A/B" walks children).</summary>
        public static GameObject Find(string name)
        {
            string[] parts = name.Trim('/').Split('/');
            foreach (GameObject root in Loop.roots.ToArray())
            {
                GameObject hit = parts.Length > 1 ? FindPath(root, parts) : FindByName(root, name);
                if (hit != null) return hit;
            }
            return null;
        }

        private static GameObject FindPath(GameObject root, string[] parts)
        {
            if (root.destroyed || !root.activeInHierarchy || root.name != parts[0]) return null;
            Transform t = root.transform;
            for (int i = 1; i < parts.Length && t != null; i++) t = t.Find(parts[i]);
            return t != null && t.gameObject.activeInHierarchy ? t.gameObject : null;
        }

        private static GameObject FindByName(GameObject go, string name)
        {
            if (go.destroyed || !go.activeSelf) return null;
            if (go.name == name) return go;
            foreach (Transform child in go.transform.children.ToArray())
            {
                GameObject hit = FindByName(child.gameObject, name);
                if (hit != null) return hit;
            }
            return null;
        }
    }

    public class Component : Object
    {
        internal GameObject owner;

        public GameObject gameObject
        {
            get { return owner; }
        }

        public Transform transform
        {
            get { return owner.transform; }
        }

        public override string name
        {
            get { return owner.name; }
            set { owner.name = value; }
        }

        public T GetComponent<T>()
        {
            return owner.GetComponent<T>();
        }

        public T GetComponentInChildren<T>()
        {
            return owner.GetComponentInChildren<T>();
        }
    }

    public class Behaviour : Component
    {
        private bool isEnabled = true;

        public bool enabled
        {
            get { return isEnabled; }
            set
            {
                if (isEnabled == value) return;
                isEnabled = value;
                if (owner != null && owner.activeInHierarchy)
                {
                    if (value) Loop.Activate(this);
                    else Loop.SendDisable(this);
                }
            }
        }

        internal bool enabledQuietly
        {
            get { return isEnabled; }
            set { isEnabled = value; }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken;
        internal bool started;
        internal bool enabledSent;

        public static void print(object message)
        {
            Debug.Log(message);
        }

        public void Invoke(string methodName, float time)
        {
            Loop.AddInvoke(this, methodName, time, -1f);
        }

        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            Loop.AddInvoke(this, methodName, time, repeatRate);
        }

        public void CancelInvoke()
        {
            Loop.CancelInvokes(this, null);
        }

        public void CancelInvoke(string methodName)
        {
            Loop.CancelInvokes(this, methodName);
        }

        public bool IsInvoking(string methodName)
        {
            return Loop.HasInvoke(this, methodName);
        }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return Loop.StartCoroutine(this, routine);
        }

        public Coroutine StartCoroutine(string methodName)
        {
            MethodInfo m = Messages.Find(GetType(), methodName);
            if (m == null) throw new MissingMethodException(GetType().Name, methodName);
            return Loop.StartCoroutine(this, (IEnumerator)m.Invoke(this, null));
        }
    }

    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();
        private Transform parentTransform;

        public Vector3 localPosition { get; set; }
        public Vector3 localScale { get; set; } = Vector3.one;
        public Quaternion localRotation { get; set; } = Quaternion.identity;

        public Transform parent
        {
            get { return parentTransform; }
            set { SetParent(value, true); }
        }

        public Transform root
        {
            get { return parentTransform == null ? this : parentTransform.root; }
        }

        public Vector3 position
        {
            // Unity also applies the parent's rotation and scale when it computes the world
            // position, but this stub only adds positions up the chain. With a parent at (10, 0,
            // 0) turned 90 degrees about y and a local position of (1, 0, 0), Unity gives (10, 0,
            // -1) and this stub gives (11, 0, 0). The setter below subtracts in the same way.
            get { return parentTransform == null ? localPosition : parentTransform.position + localPosition; }
            set { localPosition = parentTransform == null ? value : value - parentTransform.position; }
        }

        public Quaternion rotation
        {
            get { return parentTransform == null ? localRotation : parentTransform.rotation * localRotation; }
            set { localRotation = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value; }
        }

        public Vector3 localEulerAngles
        {
            set { localRotation = Quaternion.Euler(value); }
        }

        public Vector3 eulerAngles
        {
            set { rotation = Quaternion.Euler(value); }
        }

        public void Rotate(float xAngle, float yAngle, float zAngle)
        {
            localRotation = localRotation * Quaternion.Euler(xAngle, yAngle, zAngle);
        }

        public void SetParent(Transform newParent, bool worldPositionStays)
        {
            if (newParent == parentTransform) return;
            GameObject go = gameObject;
            bool was = go.activeInHierarchy;
            Vector3 world = position;
            SetParentQuietly(newParent);
            // Unity's SetParent with worldPositionStays also keeps the world rotation and scale by
            // adjusting the local ones. This stub restores only the position, so localRotation and
            // localScale keep their old values and the world rotation changes with the new parent.
            if (worldPositionStays) position = world;
            bool now = go.activeInHierarchy;
            if (!was && now) Loop.Activate(go);
            else if (was && !now) Loop.Deactivate(go);
        }

        /// <summary>Moves the object under a parent (null: a scene root) without any message.</summary>
        internal void SetParentQuietly(Transform newParent)
        {
            if (parentTransform != null) parentTransform.children.Remove(this);
            else Loop.roots.Remove(gameObject);
            parentTransform = newParent;
            if (newParent != null) newParent.children.Add(this);
            else if (!gameObject.isAsset) Loop.roots.Add(gameObject);
        }

        /// <summary>A direct child by name, or a path of names.</summary>
        public Transform Find(string n)
        {
            Transform t = this;
            foreach (string part in n.Split('/'))
            {
                Transform next = null;
                foreach (Transform c in t.children)
                {
                    if (!c.destroyed && c.name == part)
                    {
                        next = c;
                        break;
                    }
                }
                if (next == null) return null;
                t = next;
            }
            return t;
        }
    }
}
