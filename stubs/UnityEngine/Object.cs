// Stand-in for UnityEngine's object model (Object, GameObject, Component, Behaviour, MonoBehaviour and their
// messages): not Unity. It keeps the real state the game's scripts set and read: names, tags, layers, active flags,
// components, Instantiate that copies a tree and re-points references inside the copy, deferred Destroy after which
// an object equals null. The player loop that sends the messages is in StandIn.cs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool m_destroyed;
        string m_name = string.Empty;

        /// <summary>A component's name is its GameObject's name, as in Unity.</summary>
        public string name
        {
            get
            {
                Component c = this as Component;
                return c != null && c.m_gameObject != null ? c.m_gameObject.name : m_name;
            }
            set
            {
                Component c = this as Component;
                if (c != null && c.m_gameObject != null)
                {
                    c.m_gameObject.name = value;
                }
                else
                {
                    m_name = value ?? string.Empty;
                }
            }
        }

        static bool IsNull(Object o)
        {
            return (object)o == null || o.m_destroyed;
        }

        public static bool operator ==(Object x, Object y)
        {
            bool xNull = IsNull(x);
            bool yNull = IsNull(y);
            if (xNull || yNull)
            {
                return xNull && yNull;
            }
            return ReferenceEquals(x, y);
        }

        public static bool operator !=(Object x, Object y)
        {
            return !(x == y);
        }

        public override bool Equals(object other)
        {
            Object o = other as Object;
            return (other == null || o != null) && this == o;
        }

        public override int GetHashCode()
        {
            return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);
        }

        public override string ToString()
        {
            // Unity writes the full type name, as in "Cube (UnityEngine.GameObject)". This stub
            // uses GetType().Name, which leaves out the namespace.
            return name + " (" + GetType().Name + ")";
        }

        #region Instantiate
        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            return Instantiate(original, parent, false);
        }

        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object
        {
            return (T)Clone(original, parent, worldPositionStays, null, null);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return (T)Clone(original, null, true, position, rotation);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
        {
            return (T)Clone(original, parent, true, position, rotation);
        }

        static Object Clone(Object original, Transform parent, bool worldPositionStays, Vector3? position, Quaternion? rotation)
        {
            if (IsNull(original))
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            GameObject source = original as GameObject;
            Component sourceComponent = original as Component;
            if (sourceComponent != null)
            {
                source = sourceComponent.gameObject;
            }
            if (source == null)
            {
                // An object that is neither a GameObject nor a component is copied field by field
                // here. Its reference fields, such as lists or arrays, are therefore shared with
                // the original, whereas Unity gives the copy its own copy of the serialized data.
                Object copy = (Object)original.MemberwiseClone();
                copy.name = original.name + "(Clone)";
                return copy;
            }

            Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceComparer.Instance);
            GameObject root = CopyTree(source, map);
            root.name = source.name + "(Clone)";
            foreach (KeyValuePair<Object, Object> pair in map)
            {
                if (pair.Key is Component)
                {
                    CopyFields((Component)pair.Key, (Component)pair.Value, map);
                }
            }

            Transform t = root.transform;
            if (parent != null)
            {
                t.SetParentInternal(parent, false);
            }
            if (position.HasValue)
            {
                t.position = position.Value;
                t.rotation = rotation.Value;
            }
            else if (worldPositionStays)
            {
                t.position = source.transform.position;
                t.rotation = source.transform.rotation;
            }
            StandIn.Activated(root);
            return sourceComponent != null ? map[sourceComponent] : root;
        }

        static GameObject CopyTree(GameObject source, Dictionary<Object, Object> map)
        {
            GameObject copy = new GameObject(source.name, source.transform.GetType() == typeof(RectTransform));
            copy.m_activeSelf = source.m_activeSelf;
            copy.tag = source.tag;
            copy.layer = source.layer;
            map[source] = copy;
            map[source.transform] = copy.transform;
            copy.transform.localPosition = source.transform.localPosition;
            copy.transform.localRotation = source.transform.localRotation;
            copy.transform.localScale = source.transform.localScale;
            foreach (Component c in source.m_components)
            {
                if (c is Transform)
                {
                    continue;
                }
                Component cc = copy.AddComponentInternal(c.GetType(), false);
                map[c] = cc;
            }
            foreach (Transform child in source.transform.m_children)
            {
                GameObject childCopy = CopyTree(child.gameObject, map);
                childCopy.transform.SetParentInternal(copy.transform, false);
            }
            return copy;
        }

        /// <summary>
        /// Copies what Unity would serialize: public or [SerializeField] fields of the game's types, all fields of the
        /// stand-in's own types. References to objects inside the copied tree point at their copies.
        /// </summary>
        static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            if (from is Transform)
            {
                return;
            }
            // The engine's own bookkeeping (Component's object, MonoBehaviour's awake and start flags) stays the copy's.
            for (Type type = from.GetType(); type != typeof(MonoBehaviour) && type != typeof(Component); type = type.BaseType)
            {
                bool standIn = type.Assembly == typeof(Object).Assembly;
                foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || (!standIn && !IsSerialized(f)))
                    {
                        continue;
                    }
                    f.SetValue(to, CopyValue(f.GetValue(from), map, 0));
                }
            }
        }

        internal static bool IsSerialized(FieldInfo f)
        {
            if (f.IsStatic || f.IsDefined(typeof(NonSerializedAttribute), false))
            {
                return false;
            }
            return f.IsPublic || f.IsDefined(typeof(SerializeField), false);
        }

        static object CopyValue(object value, Dictionary<Object, Object> map, int depth)
        {
            // A null field of a [Serializable] class type stays null in the copy. Unity's
            // serializer gives such a field a new default instance instead.
            if (value == null || value is string || value.GetType().IsPrimitive || value.GetType().IsEnum)
            {
                return value;
            }
            if (value is Object)
            {
                Object mapped;
                return map.TryGetValue((Object)value, out mapped) ? mapped : value;
            }
            if (depth > 8)
            {
                return value;
            }
            Type type = value.GetType();
            if (type.IsArray)
            {
                Array a = (Array)value;
                Array copy = Array.CreateInstance(type.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++)
                {
                    copy.SetValue(CopyValue(a.GetValue(i), map, depth + 1), i);
                }
                return copy;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList list = (IList)value;
                IList copy = (IList)Activator.CreateInstance(type);
                foreach (object item in list)
                {
                    copy.Add(CopyValue(item, map, depth + 1));
                }
                return copy;
            }
            // A struct is returned as it is, so any Object references inside it still point into
            // the original tree. Unity re-points references inside serializable structs to the
            // copies, as it does for top-level fields.
            if (type.IsValueType)
            {
                return value;
            }
            if (type.IsDefined(typeof(SerializableAttribute), false) && type.GetConstructor(Type.EmptyTypes) != null)
            {
                object copy = Activator.CreateInstance(type);
                // Only public fields are copied here, inherited ones included. Unity also copies
                // private [SerializeField] fields of nested serializable classes; here those keep
                // the values the new instance's constructor gives them.
                foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public))
                {
                    if (!f.IsInitOnly && IsSerialized(f))
                    {
                        f.SetValue(copy, CopyValue(f.GetValue(value), map, depth + 1));
                    }
                }
                return copy;
            }
            // A class Unity would not serialize, such as a Dictionary, is passed back as the same
            // reference here, so the original and the copy share it. In Unity such a field keeps
            // the value the copy's own field initializer gives it.
            return value;
        }
        #endregion

        #region Destroy
        public static void Destroy(Object obj)
        {
            Destroy(obj, 0f);
        }

        public static void Destroy(Object obj, float t)
        {
            if (!IsNull(obj))
            {
                StandIn.ScheduleDestroy(obj, t);
            }
        }
        #endregion

        internal sealed class ReferenceComparer : IEqualityComparer<Object>
        {
            public static readonly ReferenceComparer Instance = new ReferenceComparer();
            public bool Equals(Object a, Object b) { return ReferenceEquals(a, b); }
            public int GetHashCode(Object o) { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(o); }
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_components = new List<Component>();
        internal bool m_activeSelf = true;
        Transform m_transform;

        public string tag = "Untagged";
        public int layer;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name) : this(name, false)
        {
        }

        internal GameObject(string name, bool rect)
        {
            this.name = name;
            m_transform = rect ? new RectTransform() : new Transform();
            m_transform.m_gameObject = this;
            m_components.Add(m_transform);
            StandIn.Register(this);
        }

        public Transform transform { get { return m_transform; } }
        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return m_activeSelf; } }

        public bool activeInHierarchy
        {
            get
            {
                if (m_destroyed || !m_activeSelf)
                {
                    return false;
                }
                Transform p = m_transform.parent;
                return p == null || p.gameObject.activeInHierarchy;
            }
        }

        public void SetActive(bool value)
        {
            if (m_activeSelf == value)
            {
                return;
            }
            bool was = activeInHierarchy;
            m_activeSelf = value;
            if (!was && activeInHierarchy)
            {
                StandIn.Activated(this);
            }
            else if (was && !activeInHierarchy)
            {
                StandIn.Deactivated(this);
            }
        }

        /// <summary>
        /// Unity logs an error when the tag is not defined in its tag list. This stub just compares
        /// the strings, so an undefined tag simply gives false.
        /// </summary>
        public bool CompareTag(string tag)
        {
            return this.tag == tag;
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type componentType)
        {
            return AddComponentInternal(componentType, true);
        }

        internal Component AddComponentInternal(Type componentType, bool wake)
        {
            if (typeof(Transform).IsAssignableFrom(componentType))
            {
                if (componentType == typeof(RectTransform) && !(m_transform is RectTransform))
                {
                    RectTransform rt = new RectTransform();
                    rt.m_gameObject = this;
                    rt.CopyFrom(m_transform);
                    m_components[0] = rt;
                    m_transform = rt;
                }
                return m_transform;
            }
            if (typeof(EventSystems.UIBehaviour).IsAssignableFrom(componentType))
            {
                // UI components require a RectTransform, as Unity's [RequireComponent] adds one.
                AddComponentInternal(typeof(RectTransform), false);
            }
            Component c = (Component)Activator.CreateInstance(componentType, true);
            c.m_gameObject = this;
            m_components.Add(c);
            if (wake && activeInHierarchy)
            {
                StandIn.Wake(c);
            }
            return c;
        }

        public T GetComponent<T>()
        {
            return (T)(object)GetComponent(typeof(T));
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in m_components)
            {
                if (type.IsInstanceOfType(c))
                {
                    return c;
                }
            }
            return null;
        }

        public T[] GetComponents<T>()
        {
            List<T> list = new List<T>();
            foreach (Component c in m_components)
            {
                if (c is T)
                {
                    list.Add((T)(object)c);
                }
            }
            return list.ToArray();
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            List<T> list = new List<T>();
            Collect(this, list, includeInactive);
            return list.ToArray();
        }

        static void Collect<T>(GameObject go, List<T> list, bool includeInactive)
        {
            if (!includeInactive && !go.activeInHierarchy)
            {
                return;
            }
            foreach (Component c in go.m_components)
            {
                if (c is T)
                {
                    list.Add((T)(object)c);
                }
            }
            foreach (Transform child in go.transform.m_children)
            {
                Collect(child.gameObject, list, includeInactive);
            }
        }

        internal IEnumerable<Component> Components { get { return m_components; } }
    }

    public class Component : Object
    {
        internal GameObject m_gameObject;

        public GameObject gameObject { get { return m_gameObject; } }
        public Transform transform { get { return m_gameObject.transform; } }
        public string tag { get { return m_gameObject.tag; } set { m_gameObject.tag = value; } }

        public T GetComponent<T>()
        {
            return m_gameObject.GetComponent<T>();
        }

        public T[] GetComponentsInChildren<T>()
        {
            return m_gameObject.GetComponentsInChildren<T>();
        }

        public bool CompareTag(string tag)
        {
            return m_gameObject.CompareTag(tag);
        }
    }

    /// <summary>
    /// Empty here. Unity's Behaviour carries the enabled flag and isActiveAndEnabled, neither of
    /// which exists on this class or its subclasses.
    /// </summary>
    public class Behaviour : Component
    {
    }

    public class MonoBehaviour : Behaviour
    {
        internal readonly List<Coroutine> m_coroutines = new List<Coroutine>();
        internal bool m_awoken;
        internal bool m_started;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null)
            {
                return null;
            }
            if (gameObject == null || !gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + (gameObject != null ? gameObject.name : "?") + "' is inactive!");
                return null;
            }
            Coroutine c = new Coroutine(this, routine);
            m_coroutines.Add(c);
            c.Step();
            return c;
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null)
            {
                routine.Stop();
            }
        }

        public void StopAllCoroutines()
        {
            foreach (Coroutine c in m_coroutines.ToArray())
            {
                c.Stop();
            }
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute
    {
    }

    public abstract class PropertyAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class HeaderAttribute : PropertyAttribute
    {
        public readonly string header;

        public HeaderAttribute(string header)
        {
            this.header = header;
        }
    }
}
