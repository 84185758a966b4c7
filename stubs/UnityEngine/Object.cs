// Stand-in for Unity's object model: Object (destroyed objects compare == null), GameObject, Component,
// Behaviour, MonoBehaviour (coroutines), the yield instructions and the script attributes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Only HideAndDontSave is defined; Unity's HideFlags also has None and the flags that make it
    /// up, such as HideInHierarchy and NotEditable.
    /// </summary>
    [Flags]
    public enum HideFlags { HideAndDontSave = 61 }

    public class Object
    {
        static int nextId;
        internal int id = ++nextId;
        internal bool destroyed;
        string objectName = "";

        public virtual string name { get => objectName; set => objectName = value; }
        public HideFlags hideFlags { get; set; }
        public override string ToString() => name + " (" + GetType().FullName + ")";

        static bool Alive(Object o) => (object)o != null && !o.destroyed;
        public static bool operator ==(Object a, Object b)
        {
            bool la = Alive(a), lb = Alive(b);
            return la && lb ? ReferenceEquals(a, b) : la == lb;
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => Alive(o);
        public override bool Equals(object o) => o is Object other ? this == other : o == null && !Alive(this);
        public override int GetHashCode() => id;

        // A copy of a plain asset (AudioClip, TextAsset, Material...): same data, fresh identity.
        internal virtual Object CloneAsset()
        {
            var c = (Object)MemberwiseClone();
            c.id = ++nextId;
            c.name = name + "(Clone)";
            return c;
        }

        public static Object Instantiate(Object original) => ObjectCloner.Instantiate(original);
        public static T Instantiate<T>(T original) where T : Object => (T)Instantiate((Object)original);

        // Takes effect at the end of the current (or next) Host.Frame.
        public static void Destroy(Object obj) { if (obj) EngineLoop.pendingDestroys.Add(obj); }

        public static Object FindObjectOfType(Type type) => EngineLoop.LiveComponents(type).FirstOrDefault();
        public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeField = true;
        internal bool asset;              // part of a loaded prefab: never awakened, updated or found
        internal PrefabSource prefab;     // on a prefab asset's root: the file it was read from

        public GameObject(string name) : this(name, false) { }
        internal GameObject(string name, bool asset)
        {
            this.name = name;
            this.asset = asset;
            var tr = new Transform();
            tr.go = this;
            components.Add(tr);
            if (!asset) EngineLoop.sceneObjects.Add(this);
        }

        public Transform transform => (Transform)components[0];
        public int layer { get; set; }
        public bool activeSelf => activeField;
        public bool activeInHierarchy => activeField && (transform.parentT == null || transform.parentT.gameObject.activeInHierarchy);
        internal bool live => !asset && !destroyed && activeInHierarchy;
        [Obsolete("use activeSelf / SetActive")]
        public bool active { get => activeSelf; set => SetActive(value); }

        public void SetActive(bool value)
        {
            if (destroyed || activeField == value) return;
            bool was = live;
            activeField = value;
            if (value && live) EngineLoop.AwakeTree(this);
            if (was != live) foreach (var c in GetComponentsInChildren<Component>(was)) c.EngineActiveChanged(live);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type)
        {
            if (typeof(Transform).IsAssignableFrom(type))
                return type == typeof(RectTransform) ? transform.MakeRect() : transform;
            foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (rc.m_Type0 != null && GetComponent(rc.m_Type0) == null) AddComponent(rc.m_Type0);
            var c = (Component)Activator.CreateInstance(type, true);
            c.go = this;
            components.Add(c);
            if (!asset && c is MonoBehaviour mb) EngineLoop.behaviours.Add(mb);
            if (live) EngineLoop.Awake(c);
            return c;
        }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
        public Component GetComponent(Type type) => components.FirstOrDefault(type.IsInstanceOfType);
        public T[] GetComponents<T>() => components.Where(typeof(T).IsInstanceOfType).Cast<T>().ToArray();
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) =>
            Tree().Where(g => includeInactive || g.activeInHierarchy)
                .SelectMany(g => g.components.Where(typeof(T).IsInstanceOfType)).Cast<T>().ToArray();
        /// <summary>
        /// Inactive objects are searched too, whereas Unity's GetComponentInParent skips inactive
        /// GameObjects unless includeInactive is passed.
        /// </summary>
        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; t != null; t = t.parentT)
                if (t.gameObject.GetComponent(typeof(T)) is Component c) return (T)(object)c;
            return default;
        }

        // This object and every descendant, depth first.
        internal IEnumerable<GameObject> Tree()
        {
            yield return this;
            foreach (var child in transform.children.ToArray())
                foreach (var g in child.gameObject.Tree()) yield return g;
        }

        // Over active scene objects; "a/b" is a path from a root object.
        public static GameObject Find(string name)
        {
            if (!name.Contains('/'))
                return EngineLoop.sceneObjects.FirstOrDefault(g => g.name == name && g.live);
            string[] parts = name.TrimStart('/').Split(new[] { '/' }, 2);
            foreach (var root in EngineLoop.sceneObjects.Where(g => g.transform.parentT == null && g.name == parts[0] && g.live))
            {
                var t = root.transform.Find(parts[1]);
                if (t != null && t.gameObject.live) return t.gameObject;
            }
            return null;
        }
    }

    public class Component : Object
    {
        internal GameObject go;
        internal bool awakened;

        public GameObject gameObject => go;
        public Transform transform => go.transform;
        public override string name { get => go != null ? go.name : base.name; set { if (go != null) go.name = value; else base.name = value; } }

        public T GetComponent<T>() => go.GetComponent<T>();
        public Component GetComponent(Type type) => go.GetComponent(type);
        public T[] GetComponents<T>() => go.GetComponents<T>();
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => go.GetComponentsInChildren<T>(includeInactive);
        public T GetComponentInParent<T>() => go.GetComponentInParent<T>();

        // Engine-side part of Awake (e.g. AudioSource.playOnAwake); the script's own Awake is a message.
        internal virtual void EngineAwake() { }
        // Engine-side part of the object becoming active or inactive in the hierarchy (e.g. a source plays or stops).
        internal virtual void EngineActiveChanged(bool active) { }
    }

    public class Behaviour : Component
    {
        public bool enabled { get; set; } = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;

        public static void print(object message) => Debug.Log(message);

        // Runs the routine to its first yield at once; see EngineLoop.StepCoroutines for the waits.
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null) throw new ArgumentNullException(nameof(routine));
            if (!gameObject.live)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                return null;
            }
            var c = new Coroutine { owner = this };
            c.stack.Push(routine);
            EngineLoop.Step(c);
            if (!c.done) EngineLoop.coroutines.Add(c);
            return c;
        }
    }

    public sealed class Coroutine
    {
        internal MonoBehaviour owner;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object wait;
        internal int lastFrame;
        internal bool done;
    }

    public class AsyncOperation
    {
        internal int readyFrame;
        public bool isDone => Time.frameCount >= readyFrame;
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute { }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public sealed class HeaderAttribute : Attribute
    {
        /// <summary>
        /// The text is dropped; Unity's HeaderAttribute keeps it in its public header field.
        /// </summary>
        public HeaderAttribute(string header) { }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class TooltipAttribute : Attribute
    {
        /// <summary>
        /// The text is dropped; Unity's TooltipAttribute keeps it in its public tooltip field.
        /// </summary>
        public TooltipAttribute(string tooltip) { }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
    public sealed class RequireComponent : Attribute
    {
        /// <summary>
        /// Only one required type is held; Unity's RequireComponent also has m_Type1 and m_Type2
        /// and constructors taking two or three types.
        /// </summary>
        public Type m_Type0;
        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
    }

    // Editor-only in Unity; nothing runs in an editor here.
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ExecuteInEditMode : Attribute { }
}
