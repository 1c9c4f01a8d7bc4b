// Stand-in for Unity's art assets: Texture, Texture2D, Sprite, Material, Shader, Font, Mesh.
// The art is not here: these are blank objects that keep what is set on them (sizes are real, pixels are not decoded).
using System;

namespace UnityEngine
{
    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
    }

    public class Texture2D : Texture
    {
        static Texture2D _whiteTexture;

        internal Texture2D() { }

        public Texture2D(int width, int height) { this.width = width; this.height = height; }

        public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height) { }

        public Texture2D(int width, int height, TextureFormat format, bool mipmap, bool linear) : this(width, height) { }

        public static Texture2D whiteTexture { get { return _whiteTexture ?? (_whiteTexture = new Texture2D(4, 4) { name = "white" }); } }

        /// <summary>
        /// SetPixel and Apply do nothing in this stub, so written pixels are lost; in Unity,
        /// SetPixel changes the pixel and Apply uploads the changes.
        /// </summary>
        public void SetPixel(int x, int y, Color color) { }

        public void Apply() { }

        // The image is not decoded; a PNG's or JPEG's size is read from its header so layout by texture size holds.
        public bool LoadImage(byte[] data)
        {
            if (data == null || data.Length < 24) return false;
            if (data[0] == 0x89 && data[1] == 0x50)
            {
                width = (data[16] << 24) | (data[17] << 16) | (data[18] << 8) | data[19];
                height = (data[20] << 24) | (data[21] << 16) | (data[22] << 8) | data[23];
                return true;
            }
            if (data[0] == 0xFF && data[1] == 0xD8)
            {
                for (int i = 2; i + 8 < data.Length; )
                {
                    if (data[i] != 0xFF) return false;
                    byte marker = data[i + 1];
                    int len = (data[i + 2] << 8) | data[i + 3];
                    if (marker >= 0xC0 && marker <= 0xC3)
                    {
                        height = (data[i + 5] << 8) | data[i + 6];
                        width = (data[i + 7] << 8) | data[i + 8];
                        return true;
                    }
                    i += 2 + len;
                }
            }
            return false;
        }
    }

    public class Sprite : Object
    {
        internal Sprite() { }

        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        Vector2 pivot;
        public float pixelsPerUnit { get; private set; } = 100f;

        // pivot is given 0..1 of the rect (Unity's Sprite.Create); Sprite.pivot is in pixels.
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return Create(texture, rect, pivot, 100f); }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
        {
            return new Sprite
            {
                name = texture != null ? texture.name : "",
                texture = texture,
                rect = rect,
                pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height),
                pixelsPerUnit = pixelsPerUnit
            };
        }

        // In local units: the rect around the pivot.
        public Bounds bounds
        {
            get
            {
                Vector3 size = new Vector3(rect.width / pixelsPerUnit, rect.height / pixelsPerUnit, 0f);
                Vector3 center = new Vector3((rect.width / 2f - pivot.x) / pixelsPerUnit, (rect.height / 2f - pivot.y) / pixelsPerUnit, 0f);
                return new Bounds(center, size);
            }
        }
    }

    public class Shader : Object
    {
        internal Shader() { }

        /// <summary>
        /// This stub always gives a new shader with the given name, unlike Unity, which gives null
        /// for a shader it cannot find.
        /// </summary>
        public static Shader Find(string name) { return new Shader { name = name }; }
    }

    public class Material : Object
    {
        internal Material() { }

        public Material(Shader shader) { this.shader = shader; name = shader != null ? shader.name : ""; }

        public Shader shader { get; set; }
        public Texture mainTexture { get; set; }
        public Color color { get; set; } = Color.white;
    }

    public sealed class Font : Object
    {
        internal Font() { }

        public Material material { get; set; } = new Material((Shader)null);

        /// <summary>
        /// This event is never raised in this stub, unlike Unity, which raises it when a font's
        /// texture is rebuilt.
        /// </summary>
        public static event Action<Font> textureRebuilt;
    }

    public sealed class Mesh : Object
    {
        public Vector3[] vertices { get; set; } = new Vector3[0];
        public Vector2[] uv { get; set; } = new Vector2[0];
        public int[] triangles { get; set; } = new int[0];

        /// <summary>
        /// RecalculateNormals and RecalculateBounds are empty in this stub, so nothing is computed
        /// from the vertices, unlike Unity.
        /// </summary>
        public void RecalculateNormals() { }

        public void RecalculateBounds() { }

        public void Optimize() { }
    }

    public sealed class AudioClip : Object
    {
        internal AudioClip() { }
    }
}
