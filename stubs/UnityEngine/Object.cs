// Stand-in for the Unity engine's object model (Object, GameObject, Component, Behaviour, MonoBehaviour):
// the scene tree, components and their messages, run headless by Host; nothing is drawn.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        string _name;

        public virtual string name { get { return _name; } set { _name = value; } }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = ReferenceEquals(a, null) || a.destroyed;
            bool bNull = ReferenceEquals(b, null) || b.destroyed;
            if (aNull || bNull) return aNull && bNull;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return !(o == null); }
        public override bool Equals(object other) { return other is Object o ? this == o : other == null && destroyed; }
        public override int GetHashCode() { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this); }
        public override string ToString() { return name + " (" + GetType().FullName + ")"; }

        public static Object Instantiate(Object original) { return Host.Clone(original, null, false); }
        public static Object Instantiate(Object original, Transform parent) { return Host.Clone(original, parent, false); }
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            var clone = Host.Clone(original, null, false);
            var t = clone is GameObject go ? go.transform : (clone as Component)?.transform;
            if (t != null) { t.position = position; t.rotation = rotation; }
            return clone;
        }
        public static T Instantiate<T>(T original) where T : Object { return (T)Instantiate((Object)original); }
        public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)Instantiate((Object)original, parent); }

        public static void Destroy(Object obj) { Destroy(obj, 0f); }
        public static void Destroy(Object obj, float t) { if (!ReferenceEquals(obj, null)) Host.ScheduleDestroy(obj, t); }
        public static void DestroyImmediate(Object obj) { if (!ReferenceEquals(obj, null)) Host.DestroyNow(obj); }

        public static void DontDestroyOnLoad(Object target)
        {
            var go = target as GameObject ?? (target as Component)?.gameObject;
            if (go != null) go.transform.root.gameObject.dontDestroyOnLoad = true;
        }

        public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
        public static Object FindObjectOfType(Type type) { return FindObjectsOfType(type).FirstOrDefault(); }
        public static T[] FindObjectsOfType<T>() where T : Object { return FindObjectsOfType(typeof(T)).Cast<T>().ToArray(); }
        public static Object[] FindObjectsOfType(Type type)
        {
            return Host.AllObjects().Where(g => g.activeInHierarchy)
                .SelectMany(g => type == typeof(GameObject) ? new Object[] { g } : g.components.Where(c => type.IsInstanceOfType(c) && !c.destroyed).Cast<Object>())
                .ToArray();
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal Transform _transform;
        internal bool _activeSelf = true;
        internal bool placeholder;
        internal bool isPrefab;
        internal bool dontDestroyOnLoad;

        /// <summary>
        /// Any string can be stored as a tag in this stub, unlike Unity, where assigning a tag that
        /// is not defined in the project throws.
        /// </summary>
        public string tag = "Untagged";
        public int layer;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, false) { }

        internal GameObject(string name, bool rect, Transform parent = null, bool prefab = false)
        {
            this.name = name;
            isPrefab = prefab;
            _transform = rect ? new RectTransform() : new Transform();
            _transform._go = this;
            components.Add(_transform);
            if (parent != null) _transform.AttachTo(parent, -1);
            else if (!prefab) Host.roots.Add(this);
        }

        public Transform transform { get { return _transform; } }
        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return _activeSelf; } }
        public bool activeInHierarchy
        {
            get { return !destroyed && !isPrefab && _activeSelf && (_transform._parent == null || _transform._parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            if (_activeSelf == value) return;
            _activeSelf = value;
            Host.Refresh(this);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type type) { return Host.AddComponent(this, type, placeholder); }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
        public Component GetComponent(Type type)
        {
            var found = components.FirstOrDefault(c => type.IsInstanceOfType(c) && !c.destroyed);
            // On a placeholder object, a missing component that Host.CanAdd allows is added and
            // returned here, unlike Unity's GetComponent, which only looks up existing components
            // and gives null when none is found.
            if (found == null && placeholder && Host.CanAdd(type)) found = AddComponent(type);
            return found;
        }
        public T[] GetComponents<T>() { return components.Where(c => c is T && !c.destroyed).Cast<T>().ToArray(); }

        public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }
        public T GetComponentInChildren<T>(bool includeInactive) { return GetComponentsInChildren<T>(includeInactive).FirstOrDefault(); }
        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            return Host.Subtree(this).Where(g => includeInactive || g.activeInHierarchy || (g.isPrefab && g._activeSelf))
                .SelectMany(g => g.components).Where(c => c is T && !c.destroyed).Cast<T>().ToArray();
        }
        public T GetComponentInParent<T>()
        {
            for (var t = _transform; t != null; t = t._parent)
            {
                var c = t.gameObject.components.FirstOrDefault(x => x is T && !x.destroyed);
                if (c != null) return (T)(object)c;
            }
            return default(T);
        }
        public T[] GetComponentsInParent<T>()
        {
            var list = new List<T>();
            for (var t = _transform; t != null; t = t._parent)
                list.AddRange(t.gameObject.components.Where(x => x is T && !x.destroyed).Cast<T>());
            return list.ToArray();
        }

        public static GameObject Find(string name)
        {
            return Host.AllObjects().FirstOrDefault(g => g.activeInHierarchy && (g.name == name || Host.PathOf(g).EndsWith("/" + name.TrimStart('/'))));
        }
        public static GameObject FindGameObjectWithTag(string tag) { return FindGameObjectsWithTag(tag).FirstOrDefault(); }
        /// <summary>
        /// A tag that no object carries gives an empty array in this stub, even if the tag is not
        /// defined, unlike Unity, which throws for a tag that is not defined.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag) { return Host.AllObjects().Where(g => g.activeInHierarchy && g.tag == tag).ToArray(); }
    }

    public class Component : Object
    {
        internal GameObject _go;
        internal bool awoken, started, enabledCalled;

        public GameObject gameObject { get { return _go; } }
        public Transform transform { get { return _go?._transform; } }
        public override string name { get { return _go?.name; } set { if (_go != null) _go.name = value; } }

        public T GetComponent<T>() { return _go.GetComponent<T>(); }
        public T GetComponentInChildren<T>() { return _go.GetComponentInChildren<T>(); }
        public T GetComponentInChildren<T>(bool includeInactive) { return _go.GetComponentInChildren<T>(includeInactive); }
        public T[] GetComponentsInChildren<T>() { return _go.GetComponentsInChildren<T>(); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return _go.GetComponentsInChildren<T>(includeInactive); }
        public T GetComponentInParent<T>() { return _go.GetComponentInParent<T>(); }
        public T[] GetComponentsInParent<T>() { return _go.GetComponentsInParent<T>(); }

        internal virtual bool Live { get { return _go != null && !destroyed && _go.activeInHierarchy; } }
    }

    public class Behaviour : Component
    {
        internal bool _enabled = true;

        public bool enabled
        {
            get { return _enabled; }
            set { if (_enabled == value) return; _enabled = value; Host.Refresh(_go, this); }
        }

        public bool isActiveAndEnabled { get { return Live; } }
        internal override bool Live { get { return base.Live && _enabled; } }
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine) { return Host.StartCoroutine(this, routine); }
        public void StopCoroutine(Coroutine routine) { Host.StopCoroutine(routine); }
        public void StopAllCoroutines() { Host.StopCoroutines(c => c.owner == this); }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type0, m_Type1;
        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
        public RequireComponent(Type requiredComponent, Type requiredComponent2) { m_Type0 = requiredComponent; m_Type1 = requiredComponent2; }
    }
}
