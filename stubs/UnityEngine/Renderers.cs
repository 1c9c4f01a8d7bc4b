// Stand-in for Unity's renderers: Renderer, SpriteRenderer, MeshRenderer, MeshFilter, LineRenderer, TextMesh.
// Nothing is drawn here: they keep what is set on them; bounds follow the object's place and the sprite's size.
namespace UnityEngine
{
    public class Renderer : Component
    {
        bool _enabled = true;
        Material _material;

        public bool enabled { get { return _enabled; } set { _enabled = value; } }

        public Material material
        {
            get { return _material ?? (_material = new Material((Shader)null) { name = name }); }
            set { _material = value; }
        }

        /// <summary>
        /// Here material and sharedMaterial are one object, so a change through either shows in
        /// both, unlike Unity, where material is the renderer's own copy.
        /// </summary>
        public Material sharedMaterial { get { return material; } set { material = value; } }

        public Material[] sharedMaterials { get { return new[] { material }; } }

        public int sortingOrder { get; set; }
        public int sortingLayerID { get; set; }
        public string sortingLayerName { get; set; } = "Default";

        public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;

        public override Bounds bounds
        {
            get
            {
                if (sprite == null) return base.bounds;
                Bounds local = sprite.bounds;
                Vector3 scale = transform.lossyScale;
                return new Bounds(transform.position + Vector3.Scale(local.center, scale), Vector3.Scale(local.size, scale));
            }
        }
    }

    public class MeshRenderer : Renderer
    {
        public bool receiveShadows { get; set; } = true;
    }

    public sealed class MeshFilter : Component
    {
        public Mesh mesh { get; set; }

        /// <summary>
        /// Here mesh and sharedMesh are one object, unlike Unity, where reading mesh gives the
        /// filter its own copy.
        /// </summary>
        public Mesh sharedMesh { get { return mesh; } set { mesh = value; } }
    }

    public sealed class LineRenderer : Renderer
    {
        /// <summary>
        /// In this stub these calls store nothing, unlike Unity's LineRenderer.
        /// </summary>
        public void SetVertexCount(int count) { }
        public void SetWidth(float start, float end) { }
        public void SetPosition(int index, Vector3 position) { }
    }

    public sealed class TextMesh : Component
    {
        public string text { get; set; } = "";
        public Color color { get; set; } = Color.white;
        public TextAnchor anchor { get; set; }
        public TextAlignment alignment { get; set; }
        public float characterSize { get; set; } = 1f;
        public float lineSpacing { get; set; } = 1f;
        public int fontSize { get; set; }
        public Font font { get; set; }
        public FontStyle fontStyle { get; set; }
        public bool richText { get; set; } = true;
        public float tabSize { get; set; } = 4f;
        public float offsetZ { get; set; }
    }
}
