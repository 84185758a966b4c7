// Stand-in for the Unity player loop: Host is the side the example and the tests drive (frames, reset,
// touches); EngineLoop runs the life cycle (Awake, Start, Update, coroutines, LateUpdate, physics, destroys).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public static class Host
    {
        public static readonly float FrameTime = 1f / 30f;
        public static event Action Resetting;
        internal static int exceptions;
        public static int ExceptionCount => exceptions;

        public static void RegisterScene(string name, Action build) => EngineLoop.scenes[name] = build;

        public static void Frame() => EngineLoop.Frame();

        public static void Run(float seconds)
        {
            // One second gives 30 frames and 0.05 s gives ceil(1.5) = 2; the 1e-4 stops float
            // error from rounding a whole number of frames up to one frame too many.
            int frames = (int)Math.Ceiling(seconds / FrameTime - 1e-4);
            for (int i = 0; i < frames; i++) EngineLoop.Frame();
        }

        public static void Reset()
        {
            EngineLoop.DestroyAll();
            EngineLoop.coroutines.Clear();
            EngineLoop.pendingDestroys.Clear();
            Physics.touching.Clear();
            PlayerPrefs.DeleteAll();
            Resources.cache.Clear();
            Time.Reset();
            Input.mousePosition = Vector3.zero;
            Input.acceleration = Vector3.zero;
            Application.targetFrameRate = -1;
            Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
            RenderSettings.skybox = null;
            RenderSettings.fogColor = Color.gray;
            Android.Permission.granted.Clear();
            UI.Graphic.defaultGraphicMaterial = new Material((Shader)null) { name = "Default UI Material" };
            Random.InitState(1);
            exceptions = 0;
            Resetting?.Invoke();
        }

        public static List<GameObject> Roots() =>
            EngineLoop.sceneObjects.Where(g => !g.destroyed && g.transform.parentT == null).ToList();

        public static bool Tap(UI.Button button, Vector3? at = null)
        {
            Input.mousePosition = at ?? button.transform.position;
            if (!button || !button.gameObject.activeInHierarchy || !button.enabled || !button.interactable) return false;
            EngineLoop.Guard(() => button.onClick.Invoke());
            return true;
        }

        public static void Press(GameObject go) =>
            EngineLoop.Pointer(go, (IPointerDownHandler h, PointerEventData d) => h.OnPointerDown(d));

        public static void Release(GameObject go) =>
            EngineLoop.Pointer(go, (IPointerUpHandler h, PointerEventData d) => h.OnPointerUp(d));

        public static void Type(UI.InputField field, string text)
        {
            EngineLoop.Guard(() => field.text = text);
            EngineLoop.Guard(() => field.onEndEdit.Invoke(text));
        }

        public static void Tilt(float x) => Input.acceleration = new Vector3(x, 0, 0);
    }

    internal static class EngineLoop
    {
        internal static readonly List<GameObject> sceneObjects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Object> pendingDestroys = new List<Object>();
        internal static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static readonly Dictionary<(Type, string), (MethodInfo, bool)> messages = new Dictionary<(Type, string), (MethodInfo, bool)>();

        internal static void Frame()
        {
            Time.Advance();
            var snapshot = behaviours.ToArray();
            foreach (var b in snapshot)
                if (!b.destroyed && !b.started && b.awakened && b.enabled && b.gameObject.live)
                {
                    b.started = true;
                    Send(b, "Start");
                }
            foreach (var b in snapshot)
                if (!b.destroyed && b.started && b.enabled && b.gameObject.live) Send(b, "Update");
            StepCoroutines();
            foreach (var b in snapshot)
                if (!b.destroyed && b.started && b.enabled && b.gameObject.live) Send(b, "LateUpdate");
            // Physics steps once per frame here, after LateUpdate, whereas Unity steps it at a
            // fixed rate before Update, which can be several times or not at all in a frame.
            Physics.Step();
            FlushDestroys();
        }

        internal static void Guard(Action a)
        {
            try { a(); }
            catch (Exception e) { Debug.LogException(e); }
        }

        // Sends a message (a method found by name up the class hierarchy, private ones included).
        internal static void Send(Component c, string message, object arg = null)
        {
            Type t = c.GetType();
            if (!messages.TryGetValue((t, message), out var found))
            {
                MethodInfo m = null;
                for (Type k = t; k != null && m == null; k = k.BaseType)
                    m = k.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                        .Where(x => x.Name == message && !x.IsGenericMethodDefinition)
                        .OrderByDescending(x => x.GetParameters().Length)
                        .FirstOrDefault(x => x.GetParameters().Length == 0 ||
                            (arg != null && x.GetParameters().Length == 1 && x.GetParameters()[0].ParameterType.IsInstanceOfType(arg)));
                messages[(t, message)] = found = (m, m != null && m.GetParameters().Length == 1);
            }
            if (found.Item1 == null) return;
            try
            {
                object r = found.Item1.Invoke(c, BindingFlags.DoNotWrapExceptions, null, found.Item2 ? new[] { arg } : null, null);
                if (r is IEnumerator e && c is MonoBehaviour mb && mb.gameObject.live) mb.StartCoroutine(e);
            }
            catch (Exception e) { Debug.LogException(e); }
        }

        internal static void Awake(Component c)
        {
            if (c.awakened || c.destroyed) return;
            c.awakened = true;
            Guard(c.EngineAwake);
            Send(c, "Awake");
        }

        // Awakens the components of every active object in this subtree that has not woken yet.
        internal static void AwakeTree(GameObject go)
        {
            if (!go.live) return;
            foreach (var c in go.components.ToArray()) Awake(c);
            foreach (var child in go.transform.children.ToArray()) AwakeTree(child.gameObject);
        }

        internal static IEnumerable<Component> LiveComponents(Type type) =>
            sceneObjects.Where(g => g.live).SelectMany(g => g.components).Where(c => !c.destroyed && type.IsInstanceOfType(c));

        internal static void Step(Coroutine c)
        {
            c.lastFrame = Time.frameCount;
            c.wait = null;
            try
            {
                while (c.stack.Count > 0)
                {
                    var top = c.stack.Peek();
                    if (!top.MoveNext()) { c.stack.Pop(); continue; }
                    if (top.Current is IEnumerator nested) { c.stack.Push(nested); continue; }
                    c.wait = top.Current;
                    return;
                }
            }
            catch (Exception e) { Debug.LogException(e); }
            c.done = true;
        }

        // Resumes each coroutine at most once a frame, and not in the frame that last ran it.
        static void StepCoroutines()
        {
            foreach (var c in coroutines.ToArray())
            {
                if (c.done) continue;
                if (!c.owner || !c.owner.gameObject.live) { c.done = true; continue; }
                if (c.lastFrame >= Time.frameCount) continue;
                // Only AsyncOperation and Coroutine waits are checked; any other yielded object,
                // null included, lets the coroutine resume on the next frame, whatever timing
                // Unity would give it.
                bool ready = c.wait switch
                {
                    AsyncOperation op => op.isDone,
                    Coroutine other => other.done,
                    _ => true,
                };
                if (ready) Step(c);
            }
            coroutines.RemoveAll(c => c.done);
        }

        // OnDestroy may destroy more; those go in the same pass.
        static void FlushDestroys()
        {
            // Objects still queued after 100 passes stay in pendingDestroys until the next frame's
            // flush.
            for (int guard = 0; guard < 100 && pendingDestroys.Count > 0; guard++)
            {
                var due = pendingDestroys.ToList();
                pendingDestroys.Clear();
                foreach (var o in due) DestroyNow(o);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (!obj) return;
            if (obj is GameObject go)
            {
                var tree = go.Tree().ToList();
                foreach (var g in tree)
                    foreach (var c in g.components.ToArray())
                        if (c.awakened && !c.destroyed) Send(c, "OnDestroy");
                go.transform.parentT?.children.Remove(go.transform);
                go.transform.parentT = null;
                foreach (var g in tree)
                {
                    g.destroyed = true;
                    foreach (var c in g.components) c.destroyed = true;
                }
                sceneObjects.RemoveAll(g => g.destroyed);
                behaviours.RemoveAll(b => b.destroyed);
            }
            else if (obj is Component c)
            {
                // Unity logs an error when asked to destroy a Transform; this stub just returns.
                if (c is Transform) return;
                if (c.awakened) Send(c, "OnDestroy");
                c.destroyed = true;
                c.gameObject.components.Remove(c);
                behaviours.Remove(c as MonoBehaviour);
            }
            else obj.destroyed = true;
        }

        internal static void DestroyAll()
        {
            for (int guard = 0; guard < 100 && sceneObjects.Count > 0; guard++)
                foreach (var root in sceneObjects.Where(g => g.transform.parentT == null).ToList()) DestroyNow(root);
            sceneObjects.Clear();
            behaviours.Clear();
        }

        internal static void LoadScene(string name)
        {
            if (!scenes.TryGetValue(name, out var build))
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been registered.");
                return;
            }
            // Unity loads the scene in the next frame and keeps objects marked DontDestroyOnLoad;
            // here every object is destroyed and the new scene is built during this call.
            DestroyAll();
            pendingDestroys.Clear();
            Physics.touching.Clear();
            build();
        }

        // Press/Release: pointer handlers (EventTrigger among them) of an active object get the event.
        internal static void Pointer<T>(GameObject go, Action<T, PointerEventData> call)
        {
            Input.mousePosition = go.transform.position;
            if (!go || !go.activeInHierarchy) return;
            var data = new PointerEventData(EventSystem.current);
            // Only components on go itself get the event, whereas Unity's input module passes a
            // pointer-down up the hierarchy to the nearest object with a handler.
            foreach (var c in go.components.ToArray())
                if (c is T h && (!(c is Behaviour b) || b.enabled)) Guard(() => call(h, data));
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        // Destroys every scene object at once, then runs the builder registered with Host.RegisterScene.
        public static void LoadScene(string sceneName) => EngineLoop.LoadScene(sceneName);
    }
}
