// Stand-in for Unity's rendering types, which keep values only: Material (named properties), Shader,
// textures, Graphics.Blit, RenderSettings, Camera, Animator, Mesh/MeshFilter/MeshRenderer with
// CombineMeshes, Sprite and UnityEngine.U2D.SpriteAtlas (placeholder sprites named in the atlas).
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class Shader : Object
    {
        public static Shader Find(string name) => new Shader { name = name };
    }

    public class Texture : Object
    {
        public int width { get; set; }
        public int height { get; set; }
    }

    public sealed class RenderTexture : Texture
    {
        public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; }
    }

    public class Material : Object
    {
        Dictionary<string, float> floats = new Dictionary<string, float>();
        Dictionary<string, Vector4> vectors = new Dictionary<string, Vector4>();
        Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>();

        public Material(Shader shader) { this.shader = shader; }
        public Material(Material source)
        {
            shader = source.shader;
            name = source.name;
            CopyFrom(source);
        }
        void CopyFrom(Material s)
        {
            floats = new Dictionary<string, float>(s.floats);
            vectors = new Dictionary<string, Vector4>(s.vectors);
            offsets = new Dictionary<string, Vector2>(s.offsets);
        }
        internal override Object CloneAsset()
        {
            var m = (Material)base.CloneAsset();
            m.CopyFrom(this);
            return m;
        }

        public Shader shader { get; set; }
        public void SetFloat(string name, float value) => floats[name] = value;
        public float GetFloat(string name) => floats.TryGetValue(name, out var v) ? v : 0f;
        public void SetInt(string name, int value) => SetFloat(name, value);
        public int GetInt(string name) => (int)GetFloat(name);
        public void SetVector(string name, Vector4 value) => vectors[name] = value;
        public Vector4 GetVector(string name) => vectors.TryGetValue(name, out var v) ? v : Vector4.zero;
        public void SetColor(string name, Color value) => SetVector(name, value);
        public Color GetColor(string name) => vectors.TryGetValue(name, out var v) ? (Color)v : Color.white;
        public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
        public void SetTextureOffset(string name, Vector2 value) => offsets[name] = value;
        public Vector2 GetTextureOffset(string name) => offsets.TryGetValue(name, out var v) ? v : Vector2.zero;
        public bool HasProperty(string name) => floats.ContainsKey(name) || vectors.ContainsKey(name) || offsets.ContainsKey(name);
    }

    public static class Graphics
    {
        // What the last Blit did, for tests to read.
        public static Material LastBlitMaterial { get; internal set; }
        public static int BlitCount { get; internal set; }

        public static void Blit(Texture source, RenderTexture dest) => Blit(source, dest, null);
        public static void Blit(Texture source, RenderTexture dest, Material mat, int pass = -1)
        {
            LastBlitMaterial = mat;
            BlitCount++;
        }
    }

    public static class RenderSettings
    {
        public static Material skybox { get; set; }
        public static Color fogColor { get; set; } = Color.gray;
    }

    public class Camera : Behaviour
    {
        public float fieldOfView { get; set; } = 60;
        // The first enabled camera on an active object.
        public static Camera main => (Camera)EngineLoop.LiveComponents(typeof(Camera)).FirstOrDefault(c => ((Camera)c).enabled);
    }

    public class Animator : Behaviour
    {
        readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        // The last trigger set (and not reset), for tests to read.
        public string LastTrigger { get; private set; }
        public string LastPlayed { get; private set; }

        public void SetTrigger(string name) => LastTrigger = name;
        public void ResetTrigger(string name) { if (LastTrigger == name) LastTrigger = null; }
        public void SetBool(string name, bool value) => bools[name] = value;
        public bool GetBool(string name) => bools.TryGetValue(name, out var v) && v;
        public void Play(string stateName) => LastPlayed = stateName;
    }

    public sealed class Mesh : Object
    {
        Vector3[] m_Vertices = new Vector3[0];
        int[] m_Triangles = new int[0];

        public Vector3[] vertices { get => (Vector3[])m_Vertices.Clone(); set => m_Vertices = (Vector3[])value.Clone(); }
        public int[] triangles { get => (int[])m_Triangles.Clone(); set => m_Triangles = (int[])value.Clone(); }
        public int vertexCount => m_Vertices.Length;

        // Joins the meshes' vertices (moved by each instance's matrix) and triangles into this mesh.
        public void CombineMeshes(CombineInstance[] combine, bool mergeSubMeshes = true, bool useMatrices = true)
        {
            var verts = new List<Vector3>();
            var tris = new List<int>();
            foreach (var ci in combine)
            {
                if (ci.mesh == null) continue;
                tris.AddRange(ci.mesh.m_Triangles.Select(t => t + verts.Count));
                verts.AddRange(ci.mesh.m_Vertices.Select(v => useMatrices ? ci.transform.MultiplyPoint3x4(v) : v));
            }
            m_Vertices = verts.ToArray();
            m_Triangles = tris.ToArray();
        }
    }

    public struct CombineInstance
    {
        public Mesh mesh { get; set; }
        public int subMeshIndex { get; set; }
        public Matrix4x4 transform { get; set; }
    }

    public sealed class MeshFilter : Component
    {
        public Mesh sharedMesh { get; set; }
        public Mesh mesh { get => sharedMesh; set => sharedMesh = value; }
    }

    public class Renderer : Component
    {
        Material m_Material;
        bool ownMaterial;

        public bool enabled { get; set; } = true;
        public Material sharedMaterial { get => m_Material; set { m_Material = value; ownMaterial = false; } }
        // Like Unity, the first read gives this renderer its own copy of the shared material.
        public Material material
        {
            get
            {
                if (!ownMaterial && m_Material != null) { m_Material = new Material(m_Material); ownMaterial = true; }
                return m_Material;
            }
            set => sharedMaterial = value;
        }
        public bool castShadows { get; set; } = true;
        public bool receiveShadows { get; set; } = true;
    }

    public sealed class MeshRenderer : Renderer { }

    public sealed class Sprite : Object
    {
        internal Sprite() { }
    }
}

namespace UnityEngine.U2D
{
    public sealed class SpriteAtlas : Object
    {
        readonly List<string> names;
        readonly Dictionary<string, Sprite> sprites = new Dictionary<string, Sprite>();

        internal SpriteAtlas(IEnumerable<string> names) { this.names = names.ToList(); }
        public int spriteCount => names.Count;

        // A placeholder sprite named name when the atlas lists it, null otherwise.
        public Sprite GetSprite(string name)
        {
            if (name == null || !names.Contains(name)) return null;
            if (!sprites.TryGetValue(name, out var s) || !s) sprites[name] = s = new Sprite { name = name };
            return s;
        }
    }
}
