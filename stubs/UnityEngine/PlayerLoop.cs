// Stand-in for the Unity engine (not the engine itself): the frame loop, messages by reflection, cloning,
// coroutines, time, input and key events.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine.PlayerLoop
{
    /// <summary>The host's side of the engine: one Frame() is 0.02 s of real time.</summary>
    public static class Engine
    {
        public const float Step02 = 0.02f;
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Object> destroyQueue = new List<Object>();
        internal static readonly List<Coroutine> routines = new List<Coroutine>();
        internal static readonly List<KeyCode> keyEvents = new List<KeyCode>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static int deferred;
        static float fixedTime;
        public static int frame { get; private set; }

        internal static bool Deferred => deferred > 0;
        internal static IEnumerable<GameObject> Live() => objects.Where(g => !g.destroyed && !g.asset).ToArray();

        /// <summary>Makes a prefab of a host-built object: an asset that never runs and that Find does not see.</summary>
        public static GameObject Prefab(GameObject go)
        {
            go.asset = true;
            return go;
        }

        /// <summary>Builds objects without waking them, then wakes the active ones, as a scene load does.</summary>
        internal static void Build(Action build)
        {
            int first = objects.Count;
            deferred++;
            try { build(); }
            finally { deferred--; }
            foreach (GameObject g in objects.Skip(first).ToArray())
                if (g.activeInHierarchy) foreach (Component c in g.components.ToArray()) if (!c.awoken) Wake(c);
        }

        internal static void Wake(Component c)
        {
            if (c.awoken || c.destroyed) return;
            c.awoken = true;
            Send(c, "Awake");
            if (c is Behaviour b && b.enabledFlag) Send(c, "OnEnable");
        }

        internal static void Activate(GameObject g, bool on)
        {
            if (Deferred || g.destroyed || g.activeInHierarchy != on) return;
            foreach (Component c in g.components.ToArray())
            {
                if (on) { if (!c.awoken) Wake(c); else if (c is Behaviour b && b.enabledFlag) Send(c, "OnEnable"); }
                else if (c is Behaviour b && b.enabledFlag && c.awoken) { Send(c, "OnDisable"); KillRoutines(c); }
                else if (c is Collider col) Physics.Drop(col);
            }
            foreach (Transform child in g.transform.children.ToArray()) if (child.gameObject.activeSelfFlag) Activate(child.gameObject, on);
        }

        static void KillRoutines(Component c) { foreach (Coroutine r in routines) if (r.owner == (object)c) r.dead = true; }

        /// <summary>Calls a message by name, whatever its access; an exception is logged and the frame goes on.</summary>
        internal static void Send(Component c, string message, params object[] args)
        {
            if (c is not MonoBehaviour) return;
            Type type = c.GetType();
            // Handlers are looked up by name and argument count, so a handler declared without the
            // argument its message carries, such as OnCollisionEnter(), is never called, unlike
            // Unity, which also calls that form.
            if (!methods.TryGetValue((type, message + args.Length), out MethodInfo m))
            {
                for (Type t = type; m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                    m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(x => x.Name == message && x.GetParameters().Length == args.Length);
                methods[(type, message + args.Length)] = m;
            }
            if (m == null) return;
            // Invoking an IEnumerator message such as IEnumerator Start() only creates the
            // iterator and drops it, so none of its body runs, unlike Unity, which starts it as a
            // coroutine.
            try { m.Invoke(c, args); }
            catch (TargetInvocationException e) { LogError(type.Name + "." + message, e.InnerException); }
        }

        static void LogError(string where, Exception x) =>
            Debug.LogError(where + ": " + x.GetType().Name + ": " + x.Message + " " + x.StackTrace?.Split('\n')[0].Trim());

        /// <summary>Sends a message to every behaviour of an object, enabled or not.</summary>
        internal static void SendAll(GameObject g, string message, object arg)
        {
            foreach (Component c in g.components.ToArray()) if (!c.destroyed) Send(c, message, arg);
        }

        static void EachEnabled(string message)
        {
            foreach (GameObject g in Live())
            {
                if (!g.activeInHierarchy) continue;
                foreach (Component c in g.components.ToArray())
                {
                    if (c is not MonoBehaviour b || !b.isActiveAndEnabled || b.destroyed) continue;
                    if (!b.started) { b.started = true; Send(b, "Start"); }
                    if (message != null && b.isActiveAndEnabled) Send(b, message);
                }
            }
        }

        internal static void Step(Coroutine c)
        {
            c.frame = frame;
            c.wait = null;
            bool more;
            try { more = c.routine.MoveNext(); }
            catch (Exception e) { LogError("coroutine " + c.owner.GetType().Name, e); more = false; }
            if (!more) { c.dead = true; return; }
            c.wait = c.routine.Current;
            if (c.wait is WaitForSeconds w) c.until = Time.time + w.seconds;
        }

        static void RunRoutines(bool endOfFrame)
        {
            foreach (Coroutine c in routines.ToArray())
            {
                if (c.dead || !c.owner || !c.owner.gameObject.activeInHierarchy) { c.dead = true; continue; }
                if ((c.wait is WaitForEndOfFrame) != endOfFrame) continue;
                // Any other yielded value, including another coroutine or WaitForFixedUpdate,
                // resumes on the next frame, unlike Unity, which waits for that coroutine to
                // finish or for the next fixed step.
                if (c.wait is WaitForSeconds ? Time.time < c.until - 1e-5f : !endOfFrame && c.frame == frame) continue;
                Step(c);
            }
            routines.RemoveAll(c => c.dead);
        }

        /// <summary>Input edges, Start, fixed steps with physics, Update, coroutines, LateUpdate, OnGUI per key event,
        /// end-of-frame coroutines, destroys, then a pending scene load.</summary>
        public static void Frame()
        {
            frame++;
            Input.NewFrame();
            Time.realtimeSinceStartup += Step02;
            Time.time += Step02 * Time.timeScale;
            EachEnabled(null);
            fixedTime += Step02 * Time.timeScale;
            while (fixedTime >= Step02 - 1e-6f)
            {
                fixedTime -= Step02;
                Time.deltaTime = Step02;
                EachEnabled("FixedUpdate");
                Physics.Simulate();
            }
            Time.deltaTime = Step02 * Time.timeScale;
            EachEnabled("Update");
            RunRoutines(false);
            EachEnabled("LateUpdate");
            // OnGUI runs once per queued key and not at all in a frame without keys, unlike Unity,
            // which also calls it every frame for layout and repaint.
            foreach (KeyCode key in keyEvents.ToArray())
            {
                Event.current = new Event { type = EventType.KeyDown, keyCode = key };
                EachEnabled("OnGUI");
            }
            keyEvents.Clear();
            Event.current = null;
            RunRoutines(true);
            foreach (Object o in destroyQueue.ToArray()) DestroyNow(o);
            destroyQueue.Clear();
            SceneManager.EndOfFrame();
        }

        public static void QueueKey(KeyCode key) => keyEvents.Add(key);

        /// <summary>Host side: the engine's state as at a new start, for a host that runs the game again in one process.</summary>
        public static void Reset()
        {
            DestroyAll();
            Input.Clear();
            Time.timeScale = 1f;
            Time.time = Time.realtimeSinceStartup = Time.levelLoadTime = fixedTime = 0f;
            Application.quit = false;
            AudioListener.pause = false;
            AudioListener.volume = 1f;
            Physics.gravity = new Vector3(0, -9.81f, 0);
            Audio.Microphone.file = null;
            PlayerPrefs.Reload();
        }

        internal static void DestroyNow(Object o)
        {
            if (!o) return;
            if (o is Component comp && o is not Transform)
            {
                if (comp is Behaviour b && b.enabledFlag && comp.awoken && comp.go.activeInHierarchy) Send(comp, "OnDisable");
                if (comp.awoken) Send(comp, "OnDestroy");
                comp.destroyed = true;
                comp.go.components.Remove(comp);
                return;
            }
            // A Transform that reaches here destroys its whole GameObject, unlike Unity, which
            // refuses to destroy a Transform and logs an error.
            GameObject g = o as GameObject ?? (o as Component).gameObject;
            bool active = g.activeInHierarchy;
            foreach (Transform child in g.transform.children.ToArray()) DestroyNow(child.gameObject);
            foreach (Component c in g.components.ToArray())
            {
                if (active && c is Behaviour b && b.enabledFlag && c.awoken) Send(c, "OnDisable");
                if (c.awoken) Send(c, "OnDestroy");
                c.destroyed = true;
            }
            g.destroyed = true;
            g.transform.SetParentRaw(null);
            objects.Remove(g);
        }

        internal static void DestroyAll()
        {
            foreach (GameObject g in objects.ToArray()) if (g.transform.parent == null) DestroyNow(g);
            objects.Clear();
            routines.Clear();
            destroyQueue.Clear();
            keyEvents.Clear();
            Physics.contacts.Clear();
        }

        /// <summary>Copies an object with its children and components; references into the copied tree point at the copies.</summary>
        internal static Dictionary<object, object> Clone(GameObject source, Transform parent, Vector3 position, Quaternion rotation)
        {
            var map = new Dictionary<object, object>();
            var pairs = new List<(Component, Component)>();
            GameObject copy;
            deferred++;
            try
            {
                copy = CloneTree(source, parent, map, pairs);
                copy.name = source.name + "(Clone)";
                foreach (var (from, to) in pairs) CopyFields(from, to, map);
            }
            finally { deferred--; }
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            WakeTree(copy);
            return map;
        }

        static void WakeTree(GameObject g)
        {
            if (!g.activeInHierarchy) return;
            foreach (Component c in g.components.ToArray()) Wake(c);
            foreach (Transform child in g.transform.children.ToArray()) WakeTree(child.gameObject);
        }

        static GameObject CloneTree(GameObject source, Transform parent, Dictionary<object, object> map, List<(Component, Component)> pairs)
        {
            var copy = new GameObject(source.name) { tag = source.tag, layer = source.layer, activeSelfFlag = source.activeSelfFlag };
            map[source] = copy;
            map[source.transform] = copy.transform;
            copy.transform.SetParentRaw(parent);
            copy.transform.localPosition = source.transform.localPosition;
            copy.transform.localRotation = source.transform.localRotation;
            copy.transform.localScale = source.transform.localScale;
            foreach (Component c in source.components)
            {
                if (c is Transform) continue;
                var n = (Component)Activator.CreateInstance(c.GetType(), true);
                n.go = copy;
                copy.components.Add(n);
                if (c is Behaviour b) ((Behaviour)n).enabledFlag = b.enabledFlag;
                map[c] = n;
                pairs.Add((c, n));
            }
            foreach (Transform child in source.transform.children) CloneTree(child.gameObject, copy.transform, map, pairs);
            return copy;
        }

        /// <summary>The engine's own components copy all their state; scripts copy their public and [SerializeField] fields.</summary>
        static void CopyFields(Component from, Component to, Dictionary<object, object> map)
        {
            for (Type t = from.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
            {
                bool engine = t.Assembly == typeof(Engine).Assembly;
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!engine && !(f.IsPublic && f.GetCustomAttribute<NonSerializedAttribute>() == null) && f.GetCustomAttribute<SerializeField>() == null) continue;
                    f.SetValue(to, Remap(f.GetValue(from), map));
                }
            }
        }

        static object Remap(object value, Dictionary<object, object> map)
        {
            if (value == null) return null;
            if (map.TryGetValue(value, out object mapped)) return mapped;
            if (value is Array a && typeof(Object).IsAssignableFrom(a.GetType().GetElementType()))
            {
                var copy = (Array)a.Clone();
                for (int i = 0; i < copy.Length; i++) copy.SetValue(Remap(copy.GetValue(i), map), i);
                return copy;
            }
            if (value is IList list && value.GetType().IsGenericType && typeof(Object).IsAssignableFrom(value.GetType().GetGenericArguments()[0]))
            {
                var copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in list) copy.Add(Remap(item, map));
                return copy;
            }
            // Plain lists, arrays and serializable class instances are returned as they are, so a
            // clone shares them with its source, unlike Unity, which gives the clone its own
            // copies.
            return value;
        }
    }
}

namespace UnityEngine
{
    public static class Time
    {
        static float scale = 1f;
        internal static float levelLoadTime;
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
        public static float realtimeSinceStartup { get; internal set; }
        public static float timeSinceLevelLoad => time - levelLoadTime;
        public static float timeScale { get => scale; set => scale = value < 0 ? 0 : value; }
    }

    /// <summary>Buttons and axes are one kind of virtual input set by the host; edges are per frame.</summary>
    public static class Input
    {
        static readonly Dictionary<string, float> held = new Dictionary<string, float>();
        static Dictionary<string, float> now = new Dictionary<string, float>(), before = new Dictionary<string, float>();

        public static void Set(string name, float value) => held[name] = value;
        internal static void Clear() { held.Clear(); now.Clear(); before.Clear(); }
        internal static void NewFrame() { before = now; now = new Dictionary<string, float>(held); }

        /// <summary>
        /// A name the host never set reads as 0 and false, unlike Unity, which throws an
        /// ArgumentException for an axis or button not set up in the input settings.
        /// </summary>
        public static float GetAxis(string name) => now.TryGetValue(name, out float v) ? v : 0f;
        static float Before(string name) => before.TryGetValue(name, out float v) ? v : 0f;
        public static bool GetButton(string name) => GetAxis(name) != 0f;
        public static bool GetButtonDown(string name) => GetAxis(name) != 0f && Before(name) == 0f;
        public static bool GetButtonUp(string name) => GetAxis(name) == 0f && Before(name) != 0f;
    }

    public enum EventType { KeyDown }

    public class Event
    {
        public static Event current { get; internal set; }
        public EventType type;
        public KeyCode keyCode;
        public bool isKey => type == EventType.KeyDown;
    }

    public enum KeyCode
    {
        /// <summary>
        /// These members count up from 0 in order, so their int values differ from Unity's, where
        /// Space is 32 and A is 97.
        /// </summary>
        None, Backspace, Tab, Return, Escape, Space, Alpha0, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        UpArrow, DownArrow, RightArrow, LeftArrow, LeftShift, RightShift, LeftControl, RightControl, LeftAlt, RightAlt
    }
}
