// Stand-in for UnityEngine's object model (Object, GameObject, Component, Behaviour, MonoBehaviour,
// Transform). It keeps a real hierarchy, components and active state, and hands lifecycle work to
// Engine; it renders nothing.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Unlike Unity, where Equals also counts a destroyed object as equal to null, Equals here is
    /// plain reference identity; only == and != treat destroyed objects as null.
    /// </summary>
    public class Object
    {
        [NonSerialized] internal bool destroyed;
        [NonSerialized] string _name;

        public string name
        {
            get { return this is Component ? ((Component)this).gameObject._name : _name; }
            set { if (this is Component) ((Component)this).gameObject._name = value; else _name = value; }
        }

        // A destroyed object compares equal to null, as in Unity.
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = (object)a == null || a.destroyed;
            bool bNull = (object)b == null || b.destroyed;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public override bool Equals(object other) { return ReferenceEquals(this, other); }
        public override int GetHashCode() { return base.GetHashCode(); }
        public override string ToString() { return name + " (" + GetType().Name + ")"; }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            GameObject copy = Engine.Clone(original as GameObject, null);
            copy.transform.position = position;
            copy.transform.localRotation = rotation;
            return copy;
        }

        public static void Destroy(Object obj) { Engine.DestroyLater(obj); }
        public static void DestroyImmediate(Object obj) { Engine.DestroyNow(obj); }
    }

    public class Component : Object
    {
        [NonSerialized] internal GameObject owner;

        public GameObject gameObject { get { return owner; } }
        public Transform transform { get { return owner.transform; } }

        public T GetComponent<T>() { return owner.GetComponent<T>(); }
        public Component GetComponent(Type type) { return owner.GetComponent(type); }
        public T[] GetComponents<T>() { return owner.GetComponents<T>(); }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return owner.GetComponentsInChildren<T>(includeInactive); }
    }

    public class Behaviour : Component
    {
        [NonSerialized] bool _enabled = true;

        public bool enabled
        {
            get { return _enabled; }
            set
            {
                if (_enabled == value) return;
                _enabled = value;
                Engine.EnabledChanged(this);
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal bool awoken, started, onEnableCalled;
        [NonSerialized] internal List<Coroutine> coroutines = new List<Coroutine>();

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                return null;
            }
            Coroutine coroutine = new Coroutine(this, routine);
            coroutines.Add(coroutine);
            coroutine.Step();
            return coroutine;
        }
    }

    public sealed class GameObject : Object
    {
        [NonSerialized] internal readonly List<Component> components = new List<Component>();
        [NonSerialized] internal bool active = true;
        readonly Transform _transform;

        public GameObject() : this("New Game Object") { }

        public GameObject(string name)
        {
            this.name = name;
            _transform = new Transform();
            _transform.owner = this;
            components.Add(_transform);
            Engine.objects.Add(this);
        }

        public Transform transform { get { return _transform; } }
        public GameObject gameObject { get { return this; } }
        /// <summary>
        /// Any int is kept here; Unity accepts only layers 0 to 31.
        /// </summary>
        public int layer { get; set; }
        public bool activeSelf { get { return active; } }

        public bool activeInHierarchy
        {
            get { return active && !destroyed && (_transform.parent == null || _transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            if (active == value) return;
            bool wasActive = activeInHierarchy;
            active = value;
            if (wasActive != activeInHierarchy) Engine.ActiveChanged(this, !wasActive);
        }

        /// <summary>Calls the method of that name, private ones included, on each script of the object, as NGUI's input does.</summary>
        public void SendMessage(string methodName)
        {
            foreach (MonoBehaviour mb in GetComponents<MonoBehaviour>()) Engine.Send(mb, methodName);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type type) { return Engine.AddComponent(this, type); }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
                if (c is T && !c.destroyed) return (T)(object)c;
            return default(T);
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in components)
                if (type.IsInstanceOfType(c) && !c.destroyed) return c;
            return null;
        }

        public T[] GetComponents<T>()
        {
            List<T> found = new List<T>();
            foreach (Component c in components)
                if (c is T && !c.destroyed) found.Add((T)(object)c);
            return found.ToArray();
        }

        public T GetComponentInChildren<T>()
        {
            T[] all = GetComponentsInChildren<T>();
            return all.Length > 0 ? all[0] : default(T);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            List<T> found = new List<T>();
            Collect(this, includeInactive, found);
            return found.ToArray();
        }

        static void Collect<T>(GameObject go, bool includeInactive, List<T> found)
        {
            if (!includeInactive && !go.activeInHierarchy) return;
            found.AddRange(go.GetComponents<T>());
            foreach (Transform child in go.transform.children)
                Collect(child.gameObject, includeInactive, found);
        }
    }

    public enum Space { World, Self }

    public class Transform : Component
    {
        [NonSerialized] internal readonly List<Transform> children = new List<Transform>();
        [NonSerialized] Transform _parent;

        public Vector3 localPosition { get; set; }
        public Quaternion localRotation { get; set; } = Quaternion.identity;
        public Vector3 localScale { get; set; } = Vector3.one;

        public Vector3 position
        {
            // Unlike Unity, which applies the parent's rotation and scale, world position here is
            // only the sum of local positions up the chain. For example, a child at (1,0,0) under
            // a parent at (5,0,0) that is turned 90° is still at (6,0,0).
            get { return _parent == null ? localPosition : _parent.position + localPosition; }
            set { localPosition = _parent == null ? value : value - _parent.position; }
        }

        // Like Unity, a new parent keeps the world position.
        public Transform parent
        {
            get { return _parent; }
            set
            {
                // Only world position survives a reparent here; Unity also keeps world rotation
                // and scale, while this stub leaves localRotation and localScale as they were.
                Vector3 world = position;
                bool wasActive = gameObject.activeInHierarchy;
                if (_parent != null) _parent.children.Remove(this);
                _parent = value;
                if (value != null) value.children.Add(this);
                position = world;
                if (wasActive != gameObject.activeInHierarchy) Engine.ActiveChanged(gameObject, !wasActive);
            }
        }

        public int childCount { get { return children.Count; } }
        public Transform GetChild(int index) { return children[index]; }

        public void Rotate(float x, float y, float z, Space relativeTo)
        {
            // relativeTo is ignored: the turn is always applied in local space, so Space.World
            // turns about the object's own axes, unlike Unity.
            localRotation = localRotation * Quaternion.Euler(new Vector3(x, y, z));
        }

        public void Rotate(Vector3 axis, float angle, Space relativeTo)
        {
            // Here too relativeTo is ignored and the axis is taken in local space.
            localRotation = localRotation * Quaternion.AngleAxis(angle, axis);
        }
    }
}
