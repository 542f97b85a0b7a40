// Part of the plain stand-in for the Unity engine (see README): cameras, meshes, renderers,
// materials and textures. Nothing is drawn: a renderer is not rebuilt; what a camera sees is worked
// out from its projection.
using System;
using System.Collections.Generic;
using StbImageSharp;

namespace UnityEngine
{
    public enum ScreenOrientation
    {
        Unknown,
        Portrait,
        PortraitUpsideDown,
        LandscapeLeft,
        LandscapeRight
    }

    public static class Screen
    {
        public static int width = 800;
        public static int height = 480;
        public static ScreenOrientation orientation = ScreenOrientation.LandscapeLeft;

        /// <summary>
        /// The fullscreen argument is ignored and the size changes at once, unlike Unity, which
        /// also switches the fullscreen mode.
        /// </summary>
        public static void SetResolution(int width, int height, bool fullscreen)
        {
            Screen.width = width;
            Screen.height = height;
        }
    }

    public sealed class Camera : Behaviour
    {
        public float fieldOfView = 60;
        public bool orthographic;
        public float orthographicSize = 5;
        public float nearClipPlane = 0.3f;
        public float farClipPlane = 1000;
        public float depth;
        public int cullingMask = -1;
        public Rect rect = new Rect(0, 0, 1, 1);

        public static Camera main
        {
            get
            {
                foreach (Component c in Engine.components)
                {
                    Camera cam = c as Camera;
                    if (cam != null && !cam.destroyed && cam.enabled && cam.tag == "MainCamera" && cam.gameObject.activeInHierarchy) return cam;
                }
                return null;
            }
        }

        public int pixelWidth { get { return (int)(Screen.width * rect.width); } }
        public int pixelHeight { get { return (int)(Screen.height * rect.height); } }

        public float aspect
        {
            get { return pixelHeight == 0 ? 1 : pixelWidth / (float)pixelHeight; }
        }

        float halfHeight(float distance)
        {
            return orthographic ? orthographicSize : distance * Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
        }

        public Ray ScreenPointToRay(Vector3 position)
        {
            float vx = (position.x - rect.x * Screen.width) / pixelWidth * 2 - 1;
            float vy = (position.y - rect.y * Screen.height) / pixelHeight * 2 - 1;
            Transform t = transform;
            if (orthographic)
            {
                Vector3 local = new Vector3(vx * orthographicSize * aspect, vy * orthographicSize, nearClipPlane);
                return new Ray(t.position + t.rotation * local, t.rotation * Vector3.forward);
            }
            float h = halfHeight(1);
            Vector3 dir = t.rotation * new Vector3(vx * h * aspect, vy * h, 1);
            return new Ray(t.position + dir * nearClipPlane, dir);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Transform t = transform;
            Vector3 local = Quaternion.Inverse(t.rotation) * (position - t.position);
            float h = halfHeight(local.z);
            if (h == 0) h = 1;
            float vx = local.x / (h * aspect);
            float vy = local.y / h;
            return new Vector3((vx + 1) / 2 * pixelWidth + rect.x * Screen.width, (vy + 1) / 2 * pixelHeight + rect.y * Screen.height, local.z);
        }
    }

    public sealed class Mesh : Object
    {
        Vector3[] _vertices = new Vector3[0];
        Vector2[] _uv = new Vector2[0];
        int[] _triangles = new int[0];
        Color32[] _colors32 = new Color32[0];
        Vector3[] _normals = new Vector3[0];
        public Bounds bounds;

        public Vector3[] vertices
        {
            get { return (Vector3[])_vertices.Clone(); }
            set { _vertices = (Vector3[])value.Clone(); }
        }

        public Vector2[] uv
        {
            get { return (Vector2[])_uv.Clone(); }
            set { _uv = (Vector2[])value.Clone(); }
        }

        /// <summary>
        /// Setting triangles leaves bounds as they were, unlike Unity, which recalculates the
        /// bounds when a triangle array is assigned; call RecalculateBounds.
        /// </summary>
        public int[] triangles
        {
            get { return (int[])_triangles.Clone(); }
            set { _triangles = (int[])value.Clone(); }
        }

        public Color32[] colors32
        {
            get { return (Color32[])_colors32.Clone(); }
            set { _colors32 = (Color32[])value.Clone(); }
        }

        public Vector3[] normals
        {
            get { return (Vector3[])_normals.Clone(); }
            set { _normals = (Vector3[])value.Clone(); }
        }

        public int vertexCount
        {
            get { return _vertices.Length; }
        }

        public void RecalculateBounds()
        {
            if (_vertices.Length == 0)
            {
                bounds = new Bounds();
                return;
            }
            Bounds b = new Bounds(_vertices[0], Vector3.zero);
            foreach (Vector3 v in _vertices) b.Encapsulate(v);
            bounds = b;
        }

        public void RecalculateNormals()
        {
            Vector3[] n = new Vector3[_vertices.Length];
            for (int i = 0; i + 2 < _triangles.Length; i += 3)
            {
                Vector3 a = _vertices[_triangles[i]], b = _vertices[_triangles[i + 1]], c = _vertices[_triangles[i + 2]];
                Vector3 f = Vector3.Cross(b - a, c - a);
                n[_triangles[i]] += f;
                n[_triangles[i + 1]] += f;
                n[_triangles[i + 2]] += f;
            }
            for (int i = 0; i < n.Length; i++) n[i] = n[i].normalized;
            _normals = n;
        }

        internal Vector3[] rawVertices { get { return _vertices; } }
        internal int[] rawTriangles { get { return _triangles; } }

        internal override Object CloneAsset()
        {
            Mesh m = new Mesh();
            m.name = name;
            m._vertices = _vertices;
            m._uv = _uv;
            m._triangles = _triangles;
            m._colors32 = _colors32;
            m._normals = _normals;
            m.bounds = bounds;
            return m;
        }
    }

    public sealed class MeshFilter : Component
    {
        public Mesh sharedMesh;
        bool instanced;

        // Reading mesh gives this object its own copy, as in the engine.
        public Mesh mesh
        {
            get
            {
                if (!instanced && sharedMesh != null)
                {
                    sharedMesh = (Mesh)sharedMesh.CloneAsset();
                    instanced = true;
                }
                return sharedMesh;
            }
            set
            {
                sharedMesh = value;
                instanced = true;
            }
        }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material sharedMaterial;

        /// <summary>
        /// Gives the shared material itself, unlike Unity, which makes a copy for this renderer on
        /// first access, so a change here reaches every object that shares it.
        /// </summary>
        public Material material
        {
            get { return sharedMaterial; }
            set { sharedMaterial = value; }
        }

        /// <summary>World-space bounds of the object's mesh.</summary>
        public Bounds bounds
        {
            get
            {
                MeshFilter f = GetComponent<MeshFilter>();
                if (f == null || f.sharedMesh == null) return new Bounds(transform.position, Vector3.zero);
                return Physics.WorldBounds(transform, f.sharedMesh.bounds);
            }
        }
    }

    public sealed class MeshRenderer : Renderer
    {
    }

    public sealed class Shader : Object
    {
        static readonly Dictionary<string, int> ids = new Dictionary<string, int>();

        public static int PropertyToID(string name)
        {
            int id;
            if (!ids.TryGetValue(name, out id))
            {
                id = ids.Count + 1;
                ids[name] = id;
            }
            return id;
        }

        /// <summary>
        /// Always gives a new shader with that name, unlike Unity, which returns null when no
        /// shader of that name exists.
        /// </summary>
        public static Shader Find(string name)
        {
            Shader s = new Shader();
            s.name = name;
            return s;
        }
    }

    public class Material : Object
    {
        public Shader shader;
        public Texture mainTexture;
        public Color color = Color.white;

        public Material()
        {
        }

        public Material(Shader shader)
        {
            this.shader = shader;
        }
    }

    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
    }

    public enum TextureFormat
    {
        Alpha8 = 1,
        RGB24 = 3,
        RGBA32 = 4,
        ARGB32 = 5
    }

    public sealed class Texture2D : Texture
    {
        int _width;
        int _height;
        Color[] pixels;

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true)
        {
        }

        /// <summary>
        /// Format and mipmap are ignored: every texture is a plain array of Color.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat format, bool mipmap)
        {
            _width = width;
            _height = height;
            pixels = new Color[width * height];
        }

        public override int width { get { return _width; } set { } }
        public override int height { get { return _height; } set { } }

        /// <summary>The pixels row by row, bottom row first.</summary>
        public Color[] GetPixels()
        {
            return (Color[])pixels.Clone();
        }

        public void SetPixels(Color[] colors)
        {
            if (colors.Length != pixels.Length) throw new ArgumentException("Array size must be at least width*height");
            pixels = (Color[])colors.Clone();
        }

        public Color GetPixel(int x, int y)
        {
            return pixels[Mathf.Clamp(y, 0, _height - 1) * _width + Mathf.Clamp(x, 0, _width - 1)];
        }

        public void SetPixel(int x, int y, Color color)
        {
            if (x >= 0 && y >= 0 && x < _width && y < _height) pixels[y * _width + x] = color;
        }

        /// <summary>
        /// Does nothing here, unlike Unity, which uploads the changed pixels to the GPU.
        /// </summary>
        public void Apply()
        {
        }

        /// <summary>Decodes PNG or JPG data and takes its size.</summary>
        public bool LoadImage(byte[] data)
        {
            ImageResult image;
            try
            {
                image = ImageResult.FromMemory(data, ColorComponents.RedGreenBlueAlpha);
            }
            catch (Exception)
            {
                return false;
            }
            _width = image.Width;
            _height = image.Height;
            pixels = new Color[_width * _height];
            for (int y = 0; y < _height; y++)
            {
                int row = (_height - 1 - y) * _width * 4;
                for (int x = 0; x < _width; x++)
                {
                    int i = row + x * 4;
                    pixels[y * _width + x] = new Color32(image.Data[i], image.Data[i + 1], image.Data[i + 2], image.Data[i + 3]);
                }
            }
            return true;
        }

        internal override Object CloneAsset()
        {
            Texture2D t = new Texture2D(_width, _height);
            t.name = name;
            t.pixels = (Color[])pixels.Clone();
            return t;
        }
    }

    public sealed class TextAsset : Object
    {
        readonly byte[] data;

        public TextAsset(byte[] data)
        {
            this.data = data;
        }

        public byte[] bytes
        {
            get { return (byte[])data.Clone(); }
        }

        public string text
        {
            get { return new System.Text.UTF8Encoding(false).GetString(data).TrimStart('\uFEFF'); }
        }
    }

    public static class Gizmos
    {
        public static Color color;

        /// <summary>
        /// Both methods draw nothing, unlike Unity, which draws them in the Scene view.
        /// </summary>
        public static void DrawWireCube(Vector3 center, Vector3 size)
        {
        }

        public static void DrawSphere(Vector3 center, float radius)
        {
        }
    }
}
