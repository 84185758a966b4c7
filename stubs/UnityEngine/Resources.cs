// Stand-in for Unity's Resources (loads from the copied Resources/ folder by extension: .prefab JSON,
// .json/.txt TextAsset, .wav AudioClip, .spriteatlas SpriteAtlas), the prefab loader, and
// Object.Instantiate (a prefab is rebuilt from its file; a scene object is copied field by field).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json.Linq;
using UnityEngine.Events;
using UnityEngine.U2D;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        public TextAsset(string text) { this.text = text; }
        public string text { get; }
        public override string ToString() => text;
    }

    // Done on the frame after the request.
    public sealed class ResourceRequest : AsyncOperation
    {
        internal string path;
        internal Type type;
        /// <summary>
        /// Read before the request is done this gives null, whereas Unity's ResourceRequest stalls
        /// and finishes the load at once, then returns the asset.
        /// </summary>
        public Object asset => isDone ? Resources.Load(path, type) : null;
    }

    public static class Resources
    {
        internal static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();
        static readonly string[] kinds = { ".prefab", ".json", ".txt", ".wav", ".spriteatlas" };
        static string Root => Path.Combine(AppContext.BaseDirectory, "Resources");

        // Missing -> null; loaded assets are cached until Host.Reset.
        public static Object Load(string path)
        {
            path = path.Trim('/');
            if (cache.TryGetValue(path, out var o) && o) return o;
            // Only the five extensions in kinds are looked for, in that order, so a file of any
            // other kind gives null, unlike Unity, which loads every asset type.
            string file = kinds.Select(k => Path.Combine(Root, path + k)).FirstOrDefault(File.Exists);
            if (file == null) return null;
            string name = Path.GetFileNameWithoutExtension(file);
            switch (Path.GetExtension(file))
            {
                case ".prefab": o = PrefabLoader.LoadAsset(file, name); break;
                // The .wav file is not read; it only decides that a new AudioClip is made.
                case ".wav": o = new AudioClip(); break;
                case ".spriteatlas": o = new SpriteAtlas(File.ReadAllLines(file).Select(l => l.Trim()).Where(l => l != "")); break;
                default: o = new TextAsset(File.ReadAllText(file)); break;
            }
            o.name = name;
            return cache[path] = o;
        }
        public static Object Load(string path, Type systemTypeInstance) => As(Load(path), systemTypeInstance);
        public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));

        // A prefab asked for as a component type gives that component of the prefab's root.
        internal static Object As(Object o, Type t)
        {
            if (o == null) return null;
            if (t.IsInstanceOfType(o)) return o;
            return o is GameObject g && typeof(Component).IsAssignableFrom(t) ? g.GetComponent(t) : null;
        }

        // Every asset directly in the folder, by file name.
        public static Object[] LoadAll(string path)
        {
            path = path.Trim('/');
            string dir = Path.Combine(Root, path);
            if (!Directory.Exists(dir)) return new Object[0];
            return Directory.GetFiles(dir).Where(f => kinds.Contains(Path.GetExtension(f)))
                .Select(Path.GetFileNameWithoutExtension).Distinct().OrderBy(n => n, StringComparer.Ordinal)
                .Select(n => Load(path == "" ? n : path + "/" + n)).Where(o => o != null).ToArray();
        }
        public static T[] LoadAll<T>(string path) where T : Object =>
            LoadAll(path).Select(o => As(o, typeof(T))).Where(o => o != null).Cast<T>().ToArray();

        public static ResourceRequest LoadAsync(string path) => LoadAsync(path, typeof(Object));
        public static ResourceRequest LoadAsync(string path, Type type) =>
            new ResourceRequest { path = path, type = type, readyFrame = Time.frameCount + 1 };
    }

    internal sealed class PrefabSource
    {
        internal string file;
        internal JObject root;
    }

    // Prefab JSON: {"name", "layer", "active", "position" (local), "rotation" (local euler), "size" [w,h]
    // (a RectTransform), "components": {"TypeName": {field: value}}, "children": [...]}.
    internal static class PrefabLoader
    {
        static Dictionary<string, Type> types;

        internal static GameObject LoadAsset(string file, string name)
        {
            var src = new PrefabSource { file = file, root = JObject.Parse(File.ReadAllText(file)) };
            var go = Build(src, true, out _);
            go.name = name;
            go.prefab = src;
            return go;
        }

        // A scene copy comes back with its root inactive and nothing awakened; `active` is the root's
        // own flag for the caller to apply once the copy is placed.
        internal static GameObject Build(PrefabSource src, bool asset, out bool active)
        {
            var fields = new List<(Component, JObject)>();
            var root = Node(src, src.root, null, asset, fields);
            active = (bool?)src.root["active"] ?? true;
            foreach (var (c, f) in fields)
                foreach (var p in f.Properties()) Set(src, root, c, p.Name, p.Value);
            return root;
        }

        static GameObject Node(PrefabSource src, JObject n, Transform parent, bool asset, List<(Component, JObject)> fields)
        {
            var go = new GameObject((string)n["name"] ?? "GameObject", asset);
            bool active = (bool?)n["active"] ?? true;
            go.activeField = parent == null && !asset ? false : active;
            if (n["size"] is JArray size) go.AddComponent<RectTransform>().sizeDelta = (Vector2)Vec(size);
            if (parent != null) go.transform.SetParent(parent, false);
            go.layer = (int?)n["layer"] ?? 0;
            if (n["position"] is JArray p) go.transform.localPosition = Vec(p);
            if (n["rotation"] is JArray r) go.transform.localEulerAngles = Vec(r);
            if (n["components"] is JObject comps)
                foreach (var c in comps.Properties())
                {
                    Type t = FindType(src, c.Name);
                    Component comp = typeof(Transform).IsAssignableFrom(t) ? go.AddComponent(t)
                        : go.components.FirstOrDefault(x => x.GetType() == t) ?? go.AddComponent(t);
                    if (c.Value is JObject f) fields.Add((comp, f));
                }
            if (n["children"] is JArray kids)
                foreach (JObject k in kids) Node(src, k, go.transform, asset, fields);
            return go;
        }

        static Type FindType(PrefabSource src, string name)
        {
            types ??= typeof(Object).Assembly.GetTypes()
                .Where(t => typeof(Component).IsAssignableFrom(t) && !t.IsAbstract && !t.IsGenericTypeDefinition)
                .GroupBy(t => t.Name).ToDictionary(g => g.Key, g => g.First());
            return (name.Contains('.') ? types.Values.FirstOrDefault(t => t.FullName == name) : types.GetValueOrDefault(name))
                ?? throw Error(src, "unknown component type '" + name + "'");
        }

        static InvalidDataException Error(PrefabSource src, string message) =>
            new InvalidDataException("prefab " + src.file + ": " + message);

        const BindingFlags Members = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        // A public or [SerializeField] field, else a settable property, searched up the class hierarchy.
        static void Set(PrefabSource src, GameObject root, Component c, string name, JToken v)
        {
            for (Type k = c.GetType(); k != null; k = k.BaseType)
            {
                var f = k.GetField(name, Members);
                // A settable property is filled from the JSON as well, which Unity's own
                // serialization never does, since it writes fields only.
                var p = f == null ? k.GetProperties(Members).FirstOrDefault(x => x.Name == name && x.CanWrite) : null;
                if (f != null && !(f.IsPublic || f.IsDefined(typeof(SerializeField)))) f = null;
                if (f == null && p == null) continue;
                Type t = f?.FieldType ?? p.PropertyType;
                object value;
                try { value = Value(src, root, v, t); }
                catch (Exception e) when (!(e is InvalidDataException))
                {
                    throw Error(src, c.GetType().Name + "." + name + ": cannot read " + v.ToString(Newtonsoft.Json.Formatting.None) + " as " + t.Name);
                }
                if (f != null) f.SetValue(c, value);
                else p.SetValue(c, value);
                return;
            }
            throw Error(src, c.GetType().Name + " has no field or settable property '" + name + "'");
        }

        static object Value(PrefabSource src, GameObject root, JToken v, Type t)
        {
            if (v.Type == JTokenType.Null) return t.IsValueType ? Activator.CreateInstance(t) : null;
            if (typeof(Object).IsAssignableFrom(t))
            {
                string s = (string)v;
                if (s.StartsWith("@"))
                    return Resources.Load(s.Substring(1), t) ?? throw Error(src, "no " + t.Name + " resource '" + s.Substring(1) + "'");
                Transform at = s == "" ? root.transform : root.transform.Find(s);
                if (at == null) throw Error(src, "no object at path '" + s + "'");
                Object o = t == typeof(GameObject) ? at.gameObject : typeof(Component).IsAssignableFrom(t) ? at.GetComponent(t) : null;
                return o ?? throw Error(src, "no " + t.Name + " at path '" + s + "'");
            }
            if (t.IsArray)
            {
                var items = ((JArray)v).Select(e => Value(src, root, e, t.GetElementType())).ToArray();
                var arr = Array.CreateInstance(t.GetElementType(), items.Length);
                for (int i = 0; i < items.Length; i++) arr.SetValue(items[i], i);
                return arr;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)Activator.CreateInstance(t);
                foreach (var e in (JArray)v) list.Add(Value(src, root, e, t.GetGenericArguments()[0]));
                return list;
            }
            if (t == typeof(Vector2)) return (Vector2)Vec(v);
            if (t == typeof(Vector3)) return Vec(v);
            if (t == typeof(Vector4)) { var f = Floats(v, 4); return new Vector4(f[0], f[1], f[2], f[3]); }
            if (t == typeof(Color)) { var f = Floats(v, 4); return new Color(f[0], f[1], f[2], ((JArray)v).Count > 3 ? f[3] : 1); }
            if (t == typeof(Quaternion))
            {
                var f = Floats(v, 4);
                return ((JArray)v).Count == 4 ? new Quaternion(f[0], f[1], f[2], f[3]) : Quaternion.Euler(f[0], f[1], f[2]);
            }
            if (t.IsEnum) return v.Type == JTokenType.String ? Enum.Parse(t, (string)v) : Enum.ToObject(t, (long)v);
            return v.ToObject(t);
        }

        static float[] Floats(JToken v, int n)
        {
            var f = new float[Math.Max(n, ((JArray)v).Count)];
            int i = 0;
            foreach (var e in (JArray)v) f[i++] = (float)e;
            return f;
        }
        static Vector3 Vec(JToken v) { var f = Floats(v, 3); return new Vector3(f[0], f[1], f[2]); }
    }

    // Object.Instantiate.
    internal static class ObjectCloner
    {
        internal static Object Instantiate(Object original)
        {
            if (!original) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject src = original as GameObject ?? (original as Component)?.gameObject;
            if (src == null) return original.CloneAsset();

            var map = new Dictionary<Object, Object>();
            GameObject copy;
            bool active;
            GameObject assetRoot = src.transform.root.gameObject;
            // The prefab copy is rebuilt from its file, so changes made in code to a loaded prefab
            // asset do not reach its copies, unlike Unity, which copies the asset as it stands.
            if (src.asset && assetRoot.prefab != null)
            {
                // Rebuild the whole prefab from its file, then keep the part that was asked for.
                var full = PrefabLoader.Build(assetRoot.prefab, false, out active);
                copy = Counterpart(src, assetRoot, full);
                if (copy != full)
                {
                    active = copy.activeField;
                    copy.activeField = false;
                    copy.transform.SetParent(null, true);
                    EngineLoop.DestroyNow(full);
                }
                foreach (var c in src.components)
                {
                    var same = src.components.Where(x => x.GetType() == c.GetType()).ToList();
                    map[c] = copy.components.Where(x => x.GetType() == c.GetType()).ElementAt(same.IndexOf(c));
                }
            }
            else
            {
                copy = CloneScene(src, null, map);
                active = src.activeField;
            }
            copy.name = src.name + "(Clone)";
            copy.activeField = active;
            if (copy.live) EngineLoop.AwakeTree(copy);
            return original is Component comp ? map[comp] : copy;
        }

        // The object at the same child-index path below `to` as `obj` is below `from`.
        static GameObject Counterpart(GameObject obj, GameObject from, GameObject to)
        {
            var path = new Stack<int>();
            for (Transform t = obj.transform; t != from.transform; t = t.parentT) path.Push(t.GetSiblingIndex());
            Transform r = to.transform;
            while (path.Count > 0) r = r.GetChild(path.Pop());
            return r.gameObject;
        }

        // Copies a scene object and its children (root inactive); serialized fields are copied with
        // references inside the copied tree redirected to the copies.
        static GameObject CloneScene(GameObject s, Transform parent, Dictionary<Object, Object> map)
        {
            var g = new GameObject(s.name);
            g.activeField = parent != null && s.activeField;
            if (s.transform is RectTransform srt) g.AddComponent<RectTransform>().sizeDelta = srt.sizeDelta;
            g.layer = s.layer;
            if (parent != null)
            {
                g.transform.SetParent(parent, false);
                g.transform.lp = s.transform.lp;
                g.transform.lr = s.transform.lr;
            }
            else
            {
                g.transform.lp = s.transform.position;
                g.transform.lr = s.transform.rotation;
            }
            map[s] = g;
            map[s.transform] = g.transform;
            foreach (var c in s.components.Skip(1))
            {
                var n = (Component)Activator.CreateInstance(c.GetType(), true);
                n.go = g;
                g.components.Add(n);
                if (n is MonoBehaviour mb) EngineLoop.behaviours.Add(mb);
                map[c] = n;
            }
            foreach (var child in s.transform.children.ToArray()) CloneScene(child.gameObject, g.transform, map);
            if (parent == null)
                foreach (var pair in map.ToList())
                    if (pair.Key is Component from && !(from is Transform)) CopyFields(from, (Component)pair.Value, map);
            return g;
        }

        static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            if (from is Behaviour b) ((Behaviour)to).enabled = b.enabled;
            for (Type k = from.GetType(); k != typeof(MonoBehaviour) && k != typeof(Behaviour) && k != typeof(Component); k = k.BaseType)
            {
                bool engine = k.Namespace != null && k.Namespace.StartsWith("UnityEngine");
                foreach (var f in k.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute)) || typeof(UnityEventBase).IsAssignableFrom(f.FieldType)) continue;
                    if (!engine && !f.IsPublic && !f.IsDefined(typeof(SerializeField))) continue;
                    f.SetValue(to, Remap(f.GetValue(from), map));
                }
            }
        }

        static object Remap(object v, Dictionary<Object, Object> map)
        {
            if (v is Object o) return map.TryGetValue(o, out var m) ? m : o;
            if (v is Array a)
            {
                var copy = (Array)a.Clone();
                for (int i = 0; i < a.Length; i++) copy.SetValue(Remap(a.GetValue(i), map), i);
                return copy;
            }
            if (v is IList list && v.GetType().IsGenericType && v.GetType().GetGenericTypeDefinition() == typeof(List<>))
            {
                var copy = (IList)Activator.CreateInstance(v.GetType());
                foreach (var e in list) copy.Add(Remap(e, map));
                return copy;
            }
            // Any other value is passed on as is, so a reference-type field such as a public
            // Dictionary or a plain serializable class ends up shared by the original and the
            // copy, where Unity would leave the unserializable type out and deep-copy the
            // serializable class.
            return v;
        }
    }
}
