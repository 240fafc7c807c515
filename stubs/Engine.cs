// Stand-in for Unity's player loop: it calls the script messages by name, runs coroutines, wires a
// bare scene for new components, copies objects for Instantiate and destroys them. Hosts and tests
// drive it with Step and Run; it renders nothing.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        public const float FrameTime = 1f / 30f;

        internal static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<Object> toDestroy = new List<Object>();
        static readonly List<GameObject> wiringChain = new List<GameObject>();
        static readonly Dictionary<Tuple<Type, string>, MethodInfo> messages = new Dictionary<Tuple<Type, string>, MethodInfo>();
        internal static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        internal static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        internal static readonly HashSet<int> mouseButtonsDown = new HashSet<int>();
        internal static int frameCount;
        internal static int sceneToLoad = -1;

        /// <summary>Set by Application.Quit; the host's loop ends on it.</summary>
        public static bool QuitRequested { get; internal set; }

        public static void PressKey(KeyCode key) { keysDown.Add(key); }
        public static void SetAxisRaw(string axis, float value) { axes[axis] = value; }
        public static void PressMouseButton(int button) { mouseButtonsDown.Add(button); }

        /// <summary>All live objects, roots and children, in creation order.</summary>
        public static IEnumerable<GameObject> AllObjects { get { return objects.Where(o => !o.destroyed).ToList(); } }

        public static void Run(float seconds)
        {
            for (float t = 0f; t < seconds - 0.0001f; t += FrameTime) Step();
        }

        /// <summary>One frame: Start, the host's input, Update, coroutines, LateUpdate, then deferred destroys and scene loads.</summary>
        public static void Step(Action input = null)
        {
            InFrame = true;
            frameCount++;
            // Every frame lasts exactly FrameTime here, and realtimeSinceStartup also advances by
            // that amount, unlike Unity, which measures the real time between frames.
            Time.unscaledDeltaTime = FrameTime;
            Time.deltaTime = FrameTime * Time.timeScale;
            Time.time += Time.deltaTime;
            Time.realtimeSinceStartup += FrameTime;

            RunStarts();
            if (input != null) input();
            foreach (MonoBehaviour mb in Live()) if (mb.started) Send(mb, "Update");
            foreach (MonoBehaviour mb in behaviours.ToList())
                foreach (Coroutine co in mb.coroutines.ToList())
                    if (co.Ready()) co.Step();
            foreach (MonoBehaviour mb in Live()) if (mb.started) Send(mb, "LateUpdate");

            InFrame = false;
            foreach (Object obj in toDestroy.ToList()) DestroyNow(obj);
            toDestroy.Clear();
            keysDown.Clear();
            mouseButtonsDown.Clear();
            if (sceneToLoad >= 0) SceneManagement.SceneManager.LoadScene(sceneToLoad);
        }

        internal static bool InFrame { get; private set; }

        static List<MonoBehaviour> Live()
        {
            return behaviours.Where(mb => !mb.destroyed && mb.enabled && mb.gameObject.activeInHierarchy).ToList();
        }

        static void RunStarts()
        {
            List<MonoBehaviour> pending;
            while ((pending = Live().Where(mb => !mb.started).ToList()).Count > 0)
                foreach (MonoBehaviour mb in pending)
                {
                    if (mb.started || !mb.enabled || !mb.gameObject.activeInHierarchy) continue;
                    mb.started = true;
                    Send(mb, "Start");
                }
        }

        /// <summary>Calls a message by name, private ones included; the most derived declaration wins.</summary>
        internal static void Send(MonoBehaviour mb, string message)
        {
            MethodInfo method = FindMessage(mb.GetType(), message);
            if (method == null) return;
            // The return value is dropped, so a Start declared as IEnumerator runs only up to its
            // first yield and is not resumed as a coroutine, unlike Unity, which starts it as one.
            try { method.Invoke(mb, null); }
            catch (TargetInvocationException e) { Debug.LogError(e.InnerException); }
        }

        static MethodInfo FindMessage(Type type, string message)
        {
            Tuple<Type, string> key = Tuple.Create(type, message);
            MethodInfo method;
            if (messages.TryGetValue(key, out method)) return method;
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && method == null; t = t.BaseType)
                method = t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
            return messages[key] = method;
        }

        internal static Component AddComponent(GameObject go, Type type)
        {
            Component component = Create(go, type);
            Wire(component);
            if (go.activeInHierarchy && component is MonoBehaviour) Enable((MonoBehaviour)component);
            return component;
        }

        static Component Create(GameObject go, Type type)
        {
            Component component = (Component)Activator.CreateInstance(type, true);
            component.owner = go;
            go.components.Add(component);
            if (component is MonoBehaviour) behaviours.Add((MonoBehaviour)component);
            return component;
        }

        static void Enable(MonoBehaviour mb)
        {
            if (!mb.awoken)
            {
                mb.awoken = true;
                Send(mb, "Awake");
            }
            if (mb.enabled && !mb.onEnableCalled && !mb.destroyed && mb.gameObject.activeInHierarchy)
            {
                mb.onEnableCalled = true;
                Send(mb, "OnEnable");
            }
        }

        static void Disable(MonoBehaviour mb)
        {
            if (!mb.onEnableCalled) return;
            mb.onEnableCalled = false;
            Send(mb, "OnDisable");
        }

        internal static void EnabledChanged(Behaviour behaviour)
        {
            MonoBehaviour mb = behaviour as MonoBehaviour;
            if (mb == null || !mb.gameObject.activeInHierarchy) return;
            if (mb.enabled) Enable(mb); else Disable(mb);
        }

        /// <summary>The object and the children that follow its active state became active or inactive.</summary>
        internal static void ActiveChanged(GameObject root, bool nowActive)
        {
            foreach (GameObject go in Subtree(root, true))
                foreach (MonoBehaviour mb in go.components.OfType<MonoBehaviour>().ToList())
                {
                    if (mb.destroyed) continue;
                    if (nowActive) Enable(mb);
                    else
                    {
                        Disable(mb);
                        StopCoroutines(mb);
                    }
                }
        }

        static List<GameObject> Subtree(GameObject root, bool activeSelfOnly)
        {
            List<GameObject> found = new List<GameObject> { root };
            for (int i = 0; i < found.Count; i++)
                foreach (Transform child in found[i].transform.children)
                    if (!activeSelfOnly || child.gameObject.activeSelf) found.Add(child.gameObject);
            return found;
        }

        static void StopCoroutines(MonoBehaviour mb)
        {
            foreach (Coroutine co in mb.coroutines) co.done = true;
            mb.coroutines.Clear();
        }

        // ---- The bare scene: unset serialized references get a child object named after the field.

        static bool IsSerialized(FieldInfo field)
        {
            if (field.IsStatic || field.IsDefined(typeof(NonSerializedAttribute), false)) return false;
            // Fields declared in this assembly count as serialized even when they are private and
            // unmarked, which Unity's serializer would skip.
            return field.IsPublic || field.IsDefined(typeof(SerializeField), false) || field.DeclaringType.Assembly == typeof(Engine).Assembly;
        }

        static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            for (Type t = type; t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
                foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (IsSerialized(field)) yield return field;
        }

        static void Wire(Component component)
        {
            if (component.GetType().Assembly == typeof(Engine).Assembly) return;
            wiringChain.Add(component.gameObject);
            foreach (FieldInfo field in SerializedFields(component.GetType()))
            {
                object value = field.GetValue(component);
                if (value != null && !(value is Object && (Object)value == null)) continue;
                Type type = field.FieldType;
                if (type == typeof(GameObject))
                    field.SetValue(component, NewChild(component, field.Name));
                else if (typeof(Component).IsAssignableFrom(type) && !type.IsAbstract)
                    field.SetValue(component, OnChain(type) ?? NewChild(component, field.Name).AddComponent(type));
                else if (type.IsArray)
                    field.SetValue(component, Array.CreateInstance(type.GetElementType(), 0));
                else if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
                    field.SetValue(component, Activator.CreateInstance(type));
                else if (type.Assembly == typeof(Engine).Assembly && type.IsClass && !typeof(Component).IsAssignableFrom(type))
                    field.SetValue(component, Activator.CreateInstance(type));
            }
            wiringChain.RemoveAt(wiringChain.Count - 1);
        }

        static Component OnChain(Type type)
        {
            for (int i = wiringChain.Count - 1; i >= 0; i--)
            {
                Component found = wiringChain[i].GetComponent(type);
                if (found != null) return found;
            }
            return null;
        }

        static GameObject NewChild(Component owner, string name)
        {
            GameObject child = new GameObject(name);
            child.transform.parent = owner.transform;
            return child;
        }

        // ---- Instantiate: a deep copy whose inner references point into the copy.

        internal static GameObject Clone(GameObject original, Transform parent)
        {
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            GameObject copy = CloneTree(original, parent, map);
            copy.name = original.name + "(Clone)";
            foreach (KeyValuePair<Object, Object> pair in map.ToList())
                if (pair.Key is Component && !(pair.Key is Transform))
                    CopyFields((Component)pair.Key, (Component)pair.Value, map);
            if (copy.activeInHierarchy) ActiveChanged(copy, true);
            return copy;
        }

        static GameObject CloneTree(GameObject original, Transform parent, Dictionary<Object, Object> map)
        {
            GameObject copy = new GameObject(original.name);
            copy.active = original.active;
            copy.layer = original.layer;
            if (parent != null)
            {
                copy.transform.parent = parent;
                copy.transform.localPosition = original.transform.localPosition;
            }
            else copy.transform.position = original.transform.position;
            copy.transform.localRotation = original.transform.localRotation;
            copy.transform.localScale = original.transform.localScale;
            map[original] = copy;
            map[original.transform] = copy.transform;
            foreach (Component component in original.components)
                if (!(component is Transform) && !component.destroyed)
                {
                    Component copied = Create(copy, component.GetType());
                    if (component is Behaviour) ((Behaviour)copied).enabled = ((Behaviour)component).enabled;
                    map[component] = copied;
                }
            foreach (Transform child in original.transform.children.ToList())
                if (!child.destroyed) CloneTree(child.gameObject, copy.transform, map);
            return copy;
        }

        static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            foreach (FieldInfo field in SerializedFields(from.GetType()))
            {
                object value = field.GetValue(from);
                if (typeof(Delegate).IsAssignableFrom(field.FieldType) || field.IsInitOnly) continue;
                if (value is Array)
                {
                    Array array = (Array)((Array)value).Clone();
                    for (int i = 0; i < array.Length; i++) array.SetValue(Remap(array.GetValue(i), map), i);
                    value = array;
                }
                else if (value is IList && value.GetType().IsGenericType)
                {
                    IList list = (IList)Activator.CreateInstance(value.GetType());
                    foreach (object item in (IList)value) list.Add(Remap(item, map));
                    value = list;
                }
                // A field holding an instance of an ordinary class keeps the same reference on the
                // copy, so the original and the copy share it, unlike Unity's Instantiate, which
                // copies serializable classes by value.
                field.SetValue(to, Remap(value, map));
            }
        }

        static object Remap(object value, Dictionary<Object, Object> map)
        {
            Object obj = value as Object;
            Object mapped;
            return obj != null && map.TryGetValue(obj, out mapped) ? mapped : value;
        }

        // ---- Destroy

        internal static void DestroyLater(Object obj)
        {
            if (InFrame) toDestroy.Add(obj); else DestroyNow(obj);
        }

        internal static void DestroyNow(Object obj)
        {
            if ((object)obj == null || obj.destroyed) return;
            GameObject go = obj as GameObject;
            if (go == null)
            {
                DestroyComponent(obj as Component);
                return;
            }
            foreach (GameObject each in Subtree(go, false))
                foreach (Component component in each.components.ToList())
                    DestroyComponent(component);
            if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
            foreach (GameObject each in Subtree(go, false)) each.destroyed = true;
            objects.RemoveAll(o => o.destroyed);
        }

        static void DestroyComponent(Component component)
        {
            if (component == null) return;
            MonoBehaviour mb = component as MonoBehaviour;
            if (mb != null)
            {
                if (mb.gameObject.activeInHierarchy) Disable(mb);
                StopCoroutines(mb);
                if (mb.awoken) Send(mb, "OnDestroy");
                behaviours.Remove(mb);
            }
            component.destroyed = true;
            if (!(component is Transform)) component.gameObject.components.Remove(component);
        }

        internal static void DestroyAll()
        {
            foreach (GameObject go in objects.Where(o => o.transform.parent == null).ToList()) DestroyNow(go);
            toDestroy.Clear();
        }
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    /// <summary>A running routine: resumed next frame on null, after scaled time on WaitForSeconds, or when a nested Coroutine ends.</summary>
    public sealed class Coroutine : YieldInstruction
    {
        readonly MonoBehaviour owner;
        readonly IEnumerator routine;
        internal bool done;
        object waitingOn;
        float resumeAt;
        int lastFrame;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            this.routine = routine;
        }

        internal bool Ready()
        {
            if (done || lastFrame == Engine.frameCount) return false;
            if (waitingOn is WaitForSeconds) return Time.time >= resumeAt;
            if (waitingOn is Coroutine) return ((Coroutine)waitingOn).done;
            // Any other yielded value, an IEnumerator included, only waits one frame here, unlike
            // Unity, which runs a yielded IEnumerator as a nested routine to its end before
            // resuming.
            return true;
        }

        internal void Step()
        {
            lastFrame = Engine.frameCount;
            try
            {
                if (!routine.MoveNext())
                {
                    Finish();
                    return;
                }
                waitingOn = routine.Current;
                if (waitingOn is WaitForSeconds) resumeAt = Time.time + ((WaitForSeconds)waitingOn).seconds;
            }
            catch (Exception e)
            {
                Debug.LogError(e);
                Finish();
            }
        }

        void Finish()
        {
            done = true;
            owner.coroutines.Remove(this);
        }
    }
}
