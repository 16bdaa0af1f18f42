// Stand-in for the Unity engine (not the engine itself): objects, components, behaviours and their messages.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.PlayerLoop;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
    /// <summary>
    /// Drops min and max; Unity's RangeAttribute keeps them in its min and max fields.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)] public class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute
    {
        public Type type;
        public RequireComponent(Type type) { this.type = type; }
    }

    public class UnityException : Exception { }

    public enum Space { World, Self }

    /// <summary>A destroyed object counts as null, in its bool and in ==.</summary>
    public class Object
    {
        string objectName = "";
        internal bool destroyed;
        public virtual string name { get => objectName; set => objectName = value; }

        public static implicit operator bool(Object o) => o is not null && !o.destroyed;
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = !a, bNull = !b;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override string ToString() => name;

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => Instantiate(original, position, rotation, null);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
        {
            // Only GameObjects and components can be cloned here; any other object, such as a
            // Material, throws, while Unity's Instantiate copies those too.
            GameObject source = original as GameObject ?? (original as Component).gameObject;
            var map = Engine.Clone(source, parent, position, rotation);
            return (T)map[original];
        }

        /// <summary>Destroys at the end of the frame.</summary>
        public static void Destroy(Object o) { if (o) Engine.destroyQueue.Add(o); }

        public static T FindObjectOfType<T>() where T : Object => FindObjectsOfType<T>().FirstOrDefault();
        public static T[] FindObjectsOfType<T>() where T : Object =>
            Engine.Live().Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<T>().Where(c => c)).ToArray();
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelfFlag = true, asset;
        /// <summary>
        /// Any string is kept; Unity throws when the tag is not defined in the project.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        public int layer { get; set; }
        public Transform transform { get; }

        public GameObject(string name = "New Game Object")
        {
            this.name = name;
            transform = new Transform();
            transform.go = this;
            components.Add(transform);
            Engine.objects.Add(this);
        }

        public bool activeSelf => activeSelfFlag;
        public bool activeInHierarchy => activeSelfFlag && !asset && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (activeSelfFlag == value) return;
            bool was = activeInHierarchy;
            activeSelfFlag = value;
            if (was != activeInHierarchy) Engine.Activate(this, !was);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type)
        {
            foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (GetComponent(r.type) == null) AddComponent(r.type);
            var c = (Component)Activator.CreateInstance(type, true);
            c.go = this;
            components.Add(c);
            if (activeInHierarchy && !Engine.Deferred) Engine.Wake(c);
            return c;
        }

        public Component GetComponent(Type type) => components.FirstOrDefault(c => c && type.IsInstanceOfType(c));
        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault(c => (c as Object));
        public T[] GetComponents<T>() => components.OfType<T>().Where(c => (c as Object)).ToArray();

        /// <summary>Self and children, active objects only.</summary>
        public T GetComponentInChildren<T>()
        {
            if (!activeInHierarchy) return default;
            T own = GetComponent<T>();
            if (own != null) return own;
            foreach (Transform child in transform.children)
            {
                T found = child.gameObject.GetComponentInChildren<T>();
                if (found != null) return found;
            }
            return default;
        }

        public T GetComponentInParent<T>()
        {
            // Walks inactive objects as well; Unity's GetComponentInParent skips components on
            // inactive objects unless told to include them.
            for (Transform t = transform; t != null; t = t.parent)
            {
                T found = t.gameObject.GetComponent<T>();
                if (found != null) return found;
            }
            return default;
        }

        /// <summary>The first active object of that name.</summary>
        public static GameObject Find(string name) => Engine.Live().FirstOrDefault(g => g.name == name && g.activeInHierarchy);
    }

    public class Component : Object
    {
        internal GameObject go;
        internal bool awoken;
        public GameObject gameObject => go;
        public Transform transform => go.transform;
        public override string name { get => go.name; set => go.name = value; }
        public string tag { get => go.tag; set => go.tag = value; }
        public T GetComponent<T>() => go.GetComponent<T>();
        public T[] GetComponents<T>() => go.GetComponents<T>();
        public T GetComponentInChildren<T>() => go.GetComponentInChildren<T>();
        public T GetComponentInParent<T>() => go.GetComponentInParent<T>();
    }

    public class Behaviour : Component
    {
        internal bool enabledFlag = true;
        public bool enabled
        {
            get => enabledFlag;
            set
            {
                if (enabledFlag == value) return;
                enabledFlag = value;
                if (awoken && go.activeInHierarchy && !destroyed) Engine.Send(this, value ? "OnEnable" : "OnDisable");
            }
        }
        public bool isActiveAndEnabled => enabledFlag && go.activeInHierarchy;
    }

    public class Coroutine { internal IEnumerator routine; internal MonoBehaviour owner; internal object wait; internal float until; internal int frame; internal bool dead; }
    public class YieldInstruction { }
    public class WaitForEndOfFrame : YieldInstruction { }
    public class WaitForSeconds : YieldInstruction
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;

        /// <summary>Runs to the first yield at once; the rest follows the frame loop.</summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            // No check of the object's state: Unity refuses to start a coroutine on an inactive
            // object and logs an error.
            var c = new Coroutine { routine = routine, owner = this };
            Engine.routines.Add(c);
            Engine.Step(c);
            return c;
        }

        public void StopAllCoroutines()
        {
            foreach (Coroutine c in Engine.routines) if (c.owner == (object)this) c.dead = true;
        }
    }
}
