// Stand-in for Unity's rendering types, which keep values only: Material (texture offsets), Shader,
// textures, Graphics.Blit (draws nothing), RenderSettings, Camera, Animator, Mesh/MeshFilter/MeshRenderer (no
// vertices), Sprite and UnityEngine.U2D.SpriteAtlas (placeholder sprites named in the atlas).
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class Shader : Object { }

    public class Texture : Object { }

    public sealed class RenderTexture : Texture { }

    public class Material : Object
    {
        Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>();

        public Material(Shader shader) { }
        internal override Object CloneAsset()
        {
            var m = (Material)base.CloneAsset();
            m.offsets = new Dictionary<string, Vector2>(offsets);
            return m;
        }

        // Only a shader would read these back, and none runs here.
        public void SetFloat(string name, float value) { }
        public void SetVector(string name, Vector4 value) { }
        public void SetTextureOffset(string name, Vector2 value) => offsets[name] = value;
        public Vector2 GetTextureOffset(string name) => offsets.TryGetValue(name, out var v) ? v : Vector2.zero;
    }

    public static class Graphics
    {
        // Nothing is drawn.
        public static void Blit(Texture source, RenderTexture dest) { }
        public static void Blit(Texture source, RenderTexture dest, Material mat) { }
    }

    public static class RenderSettings
    {
        public static Material skybox { get; set; }
        public static Color fogColor { get; set; } = Color.gray;
    }

    public class Camera : Behaviour { }

    public class Animator : Behaviour
    {
        // The last trigger set, for tests to read.
        public string LastTrigger { get; private set; }
        public void SetTrigger(string name) => LastTrigger = name;
    }

    public sealed class Mesh : Object
    {
        // A mesh keeps no vertices here: nothing draws or reads them.
        public void CombineMeshes(CombineInstance[] combine, bool mergeSubMeshes = true, bool useMatrices = true) { }
    }

    public struct CombineInstance
    {
        public Mesh mesh { get; set; }
        public Matrix4x4 transform { get; set; }
    }

    public sealed class MeshFilter : Component
    {
        public Mesh sharedMesh { get; set; }
        public Mesh mesh { get => sharedMesh; set => sharedMesh = value; }
    }

    public class Renderer : Component
    {
        public Material sharedMaterial { get; set; }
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

        // A placeholder sprite named name when the atlas lists it, null otherwise.
        public Sprite GetSprite(string name)
        {
            if (name == null || !names.Contains(name)) return null;
            if (!sprites.TryGetValue(name, out var s) || !s) sprites[name] = s = new Sprite { name = name };
            return s;
        }
    }
}
