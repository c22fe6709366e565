// Stand-in for the Unity engine: the object model (Object, GameObject, Component, Behaviour, MonoBehaviour).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        string objectName;
        internal bool destroyed;
        public virtual string name { get => objectName; set => objectName = value; }
        internal virtual bool Alive => !destroyed;

        static bool IsNull(Object o) => ReferenceEquals(o, null) || !o.Alive;
        public static bool operator ==(Object a, Object b) => IsNull(a) || IsNull(b) ? IsNull(a) && IsNull(b) : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !IsNull(o);
        public override bool Equals(object o) => ReferenceEquals(this, o);
        public override int GetHashCode() => base.GetHashCode();
        public override string ToString() => name;

        /// <summary>
        /// The original must be a GameObject here; passing a component fails the cast, unlike
        /// Unity, which clones the component's object and returns the copy's component.
        /// </summary>
        public static T Instantiate<T>(T original) where T : Object => (T)(Object)Engine.Copy((GameObject)(Object)original, null);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
            => (T)(Object)Engine.Copy((GameObject)(Object)original, t => { t.position = position; t.rotation = rotation; });
        /// <summary>
        /// Only GameObjects can be destroyed here; a component fails the cast, unlike Unity, which
        /// removes just that component.
        /// </summary>
        public static void Destroy(Object obj) => Engine.Destroy((GameObject)obj);
        public static void DontDestroyOnLoad(Object obj) => ((GameObject)obj).transform.root.gameObject.keep = true;
    }

    public sealed class GameObject : Object
    {
        public string tag = "Untagged";
        public int layer;
        internal bool active = true, keep, inScene, pendingDestroy;
        internal readonly List<Component> components = new List<Component>();
        public Transform transform { get; private set; }

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform();
            Attach(transform);
            Engine.Register(this);
        }

        public bool activeSelf => active;
        internal bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        internal override bool Alive => !destroyed;

        public void SetActive(bool value)
        {
            if (active == value) return;
            bool was = activeInHierarchy;
            active = value;
            Engine.ActiveChanged(this, was);
        }

        internal void Attach(Component c) { c.gameObject = this; components.Add(c); }

        public T GetComponent<T>() where T : class
        {
            foreach (var c in components) if (c is T t) return t;
            return null;
        }
        public T GetComponentInParent<T>() where T : class
        {
            for (var t = transform; t != null; t = t.parent) { var c = t.gameObject.GetComponent<T>(); if (c != null) return c; }
            return null;
        }
        public T GetComponentInChildren<T>() where T : class
        {
            var c = GetComponent<T>();
            if (c != null) return c;
            foreach (var child in transform.children) { c = child.gameObject.GetComponentInChildren<T>(); if (c != null) return c; }
            return null;
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type)
        {
            foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (GetComponentOf(r.type) == null) AddComponent(r.type);
            if (type == typeof(RectTransform))
            {
                if (transform is RectTransform) return transform;
                var rect = new RectTransform();
                rect.TakeOver(transform);
                components[components.IndexOf(transform)] = rect;
                rect.gameObject = this;
                transform = rect;
                return rect;
            }
            var c = (Component)Activator.CreateInstance(type);
            Attach(c);
            Engine.Added(c);
            return c;
        }
        Component GetComponentOf(Type t) => components.Find(t.IsInstanceOfType);

        public void SendMessage(string methodName) => Engine.Send(this, methodName, false, null);
        public void SendMessage(string methodName, object value) => Engine.Send(this, methodName, true, value);

        public static GameObject Find(string name) => Engine.FindActive(g => g.name == name);
        public static GameObject FindGameObjectWithTag(string tag) => Engine.FindActive(g => g.tag == tag);
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public string tag { get => gameObject.tag; set => gameObject.tag = value; }
        internal override bool Alive => !destroyed && gameObject != null && !gameObject.destroyed;
        public T GetComponent<T>() where T : class => gameObject.GetComponent<T>();
        public T GetComponentInParent<T>() where T : class => gameObject.GetComponentInParent<T>();
        public T GetComponentInChildren<T>() where T : class => gameObject.GetComponentInChildren<T>();
    }

    public class Behaviour : Component
    {
        bool isEnabled = true;
        public bool enabled
        {
            get => isEnabled;
            set
            {
                if (isEnabled == value) return;
                isEnabled = value;
                // Disabling calls no OnDisable here, unlike Unity.
                if (value && this is MonoBehaviour mb && mb.awoken && gameObject.activeInHierarchy) Engine.Call(mb, "OnEnable");
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;

        public Coroutine StartCoroutine(IEnumerator routine) => Engine.Start(this, routine, null);
        public Coroutine StartCoroutine(string methodName) => StartCoroutine(methodName, null);
        public Coroutine StartCoroutine(string methodName, object value)
        {
            var m = Engine.Method(GetType(), methodName, value == null ? 0 : 1);
            return Engine.Start(this, (IEnumerator)m.Invoke(this, value == null ? null : new[] { value }), methodName);
        }
        public void StopCoroutine(string methodName) => Engine.Stop(this, methodName);
        public void Invoke(string methodName, float time) => Engine.Invoke(this, methodName, time);
    }

    public sealed class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal string name;
        internal bool done;
        internal object wait;
    }

    public sealed class WaitForSeconds
    {
        internal readonly double until;
        /// <summary>
        /// The end time is fixed when the object is made, so a WaitForSeconds kept and yielded
        /// again is ready at once, unlike Unity, where the wait counts from each yield.
        /// </summary>
        public WaitForSeconds(float seconds) { until = Engine.time + seconds; }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public readonly Type type;
        public RequireComponent(Type requiredComponent) { type = requiredComponent; }
    }
}
