// Stand-in for Unity's camera, screen, renderers, sprites, textures and screenshots (UnityEngine
// is not here). Nothing is drawn: renderers keep their state and know whether a camera sees them.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;

namespace UnityEngine
{
    /// <summary>A portrait phone screen.</summary>
    public static class Screen
    {
        /// <summary>
        /// These sizes are fixed in this stub, unlike Unity, which reports the size of the actual
        /// window or display.
        /// </summary>
        public static int width { get { return 720; } }
        public static int height { get { return 1280; } }
    }

    /// <summary>Orthographic, looking along +z without rotation.</summary>
    public class Camera : Behaviour
    {
        internal static readonly List<Camera> s_all = new List<Camera>();

        public float orthographicSize = 5;
        public Color backgroundColor;

        public Camera() { s_all.Add(this); }

        public float aspect { get { return (float)Screen.width / Screen.height; } }

        /// <summary>The first enabled camera tagged MainCamera.</summary>
        public static Camera main { get { return s_all.FirstOrDefault(c => c.tag == "MainCamera" && Engine.Runs(c)); } }

        public Vector3 ViewportToWorldPoint(Vector3 v)
        {
            // Only the camera's position is used here, while Unity also applies the camera's
            // rotation, so results match Unity only for an unrotated camera.
            Vector3 p = transform.position;
            return new Vector3(p.x + (v.x - 0.5f) * 2 * orthographicSize * aspect, p.y + (v.y - 0.5f) * 2 * orthographicSize, p.z + v.z);
        }

        public Vector3 WorldToViewportPoint(Vector3 w)
        {
            Vector3 p = transform.position;
            return new Vector3((w.x - p.x) / (2 * orthographicSize * aspect) + 0.5f, (w.y - p.y) / (2 * orthographicSize) + 0.5f, w.z - p.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 w)
        {
            Vector3 v = WorldToViewportPoint(w);
            return new Vector3(v.x * Screen.width, v.y * Screen.height, v.z);
        }

        internal bool sees(Bounds b)
        {
            Vector3 min = ViewportToWorldPoint(Vector3.zero), max = ViewportToWorldPoint(Vector3.one);
            return Engine.overlap(b, new Bounds((min + max) / 2, max - min));
        }
    }

    public class Material : Object
    {
        public Vector2 mainTextureScale = Vector2.one;
    }

    public class Renderer : Component
    {
        private Material m_material;

        public bool enabled = true;
        public string sortingLayerName = "Default";
        public int sortingOrder;

        public Material material { get { return m_material ?? (m_material = new Material()); } set { m_material = value; } }

        /// <summary>Centred on the object; its size comes from what it draws.</summary>
        public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }

        /// <summary>Enabled, on an active object, and inside the view of an enabled camera.</summary>
        public bool isVisible
        {
            get
            {
                // This is worked out on each read from the bounds and the camera views, whereas
                // Unity reports whether any camera drew the renderer in the last frame.
                return enabled && Engine.IsLive(gameObject) && gameObject.activeInHierarchy
                    && Camera.s_all.Any(c => Engine.Runs(c) && c.sees(bounds));
            }
        }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;

        public override Bounds bounds
        {
            get
            {
                if (sprite == null)
                {
                    return base.bounds;
                }
                Vector3 scale = transform.lossyScale;
                return new Bounds(transform.position, new Vector3(sprite.rect.width / sprite.pixelsPerUnit * Math.Abs(scale.x),
                    sprite.rect.height / sprite.pixelsPerUnit * Math.Abs(scale.y), 0));
            }
        }
    }

    public class LineRenderer : Renderer
    {
        private readonly Vector3[] m_positions = new Vector3[2];

        public void SetPosition(int index, Vector3 position) { m_positions[index] = position; }

        public override Bounds bounds
        {
            get
            {
                Vector3 a = m_positions[0], b = m_positions[1];
                return new Bounds((a + b) / 2, new Vector3(Math.Abs(a.x - b.x), Math.Abs(a.y - b.y), Math.Abs(a.z - b.z)));
            }
        }
    }

    public class MeshRenderer : Renderer { }

    public class TextMesh : Component
    {
        public string text = "";
    }

    public class Sprite : Object
    {
        public Rect rect { get; private set; }
        public float pixelsPerUnit { get; private set; }

        /// <summary>Centred on its rect, whatever the pivot.</summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100)
        {
            return new Sprite { rect = rect, pixelsPerUnit = pixelsPerUnit };
        }
    }

    public enum TextureFormat { RGB24 }

    /// <summary>A blank texture: ReadPixels leaves it blank, EncodeToPNG gives a real PNG of its size.</summary>
    public class Texture2D : Object
    {
        public int width { get; private set; }
        public int height { get; private set; }

        public Texture2D(int width, int height) { this.width = width; this.height = height; }
        /// <summary>
        /// The format and mipChain arguments are ignored here, unlike Unity, which creates the
        /// texture in that format.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat format, bool mipChain) : this(width, height) { }

        public void ReadPixels(Rect source, int destX, int destY) { }

        public byte[] EncodeToPNG()
        {
            using (MemoryStream png = new MemoryStream())
            {
                png.Write(new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A }, 0, 8);
                byte[] header = new byte[13];
                bigEndian(header, 0, (uint)width);
                bigEndian(header, 4, (uint)height);
                header[8] = 8; // bits per sample
                header[9] = 2; // RGB
                chunk(png, "IHDR", header);
                using (MemoryStream data = new MemoryStream())
                {
                    using (ZLibStream z = new ZLibStream(data, CompressionLevel.Fastest, true))
                    {
                        // Each row is a filter byte of 0 followed by black RGB pixels.
                        z.Write(new byte[(width * 3 + 1) * height]);
                    }
                    chunk(png, "IDAT", data.ToArray());
                }
                chunk(png, "IEND", new byte[0]);
                return png.ToArray();
            }
        }

        private static void chunk(Stream png, string type, byte[] data)
        {
            byte[] body = new byte[4 + data.Length];
            for (int i = 0; i < 4; i++)
            {
                body[i] = (byte)type[i];
            }
            data.CopyTo(body, 4);
            byte[] word = new byte[4];
            bigEndian(word, 0, (uint)data.Length);
            png.Write(word, 0, 4);
            png.Write(body, 0, body.Length);
            bigEndian(word, 0, crc(body));
            png.Write(word, 0, 4);
        }

        private static uint crc(byte[] bytes)
        {
            uint c = 0xFFFFFFFF;
            foreach (byte b in bytes)
            {
                c ^= b;
                for (int k = 0; k < 8; k++)
                {
                    c = (c & 1) != 0 ? 0xEDB88320 ^ (c >> 1) : c >> 1;
                }
            }
            return c ^ 0xFFFFFFFF;
        }

        private static void bigEndian(byte[] to, int at, uint value)
        {
            for (int i = 0; i < 4; i++)
            {
                to[at + i] = (byte)(value >> (24 - 8 * i));
            }
        }
    }

    public static class ScreenCapture
    {
        /// <summary>Writes a blank PNG of the screen's size under Application.persistentDataPath.</summary>
        public static void CaptureScreenshot(string filename)
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            // The file is written immediately here, whereas Unity captures at the end of the
            // current frame.
            File.WriteAllBytes(Path.Combine(Application.persistentDataPath, filename), new Texture2D(Screen.width, Screen.height).EncodeToPNG());
        }
    }
}
