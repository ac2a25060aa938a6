// Stand-in for Unity's rendering components: nothing is drawn; a renderer is visible while enabled and active.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public partial class Shader : Object
    {
        /// <summary>
        /// Any name gives a new Shader carrying that name here, whereas Unity's Shader.Find returns
        /// null for a shader it cannot find.
        /// </summary>
        public static Shader Find(string name) { return new Shader { name = name }; }
    }

    public partial class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
    }

    public partial class Sprite : Object
    {
    }

    public partial class Material : Object
    {
        public Shader shader;
        public Color color = Color.white;
        public Texture mainTexture;
        public int renderQueue = -1;
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
        readonly HashSet<string> keywords = new HashSet<string>();
        readonly Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
        readonly Dictionary<string, string> tags = new Dictionary<string, string>();

        public Material(Shader shader) { this.shader = shader; }
        public Material(Material source)
        {
            shader = source.shader;
            color = source.color;
            mainTexture = source.mainTexture;
            renderQueue = source.renderQueue;
            floats = new Dictionary<string, float>(source.floats);
            colors = new Dictionary<string, Color>(source.colors);
            keywords = new HashSet<string>(source.keywords);
            textures = new Dictionary<string, Texture>(source.textures);
            tags = new Dictionary<string, string>(source.tags);
            name = source.name;
        }

        public void SetFloat(string property, float value) { floats[property] = value; }
        public float GetFloat(string property) { return floats.TryGetValue(property, out var v) ? v : 0f; }
        public void SetColor(string property, Color value) { if (property == "_Color") color = value; else colors[property] = value; }
        public Color GetColor(string property) { return property == "_Color" ? color : colors.TryGetValue(property, out var v) ? v : default(Color); }
        public void SetInt(string property, int value) { SetFloat(property, value); }
        public void SetTexture(string property, Texture value) { if (property == "_MainTex") mainTexture = value; else textures[property] = value; }
        public Texture GetTexture(string property) { return property == "_MainTex" ? mainTexture : textures.TryGetValue(property, out var t) ? t : null; }
        public void SetOverrideTag(string tag, string value) { tags[tag] = value; }
        /// <summary>
        /// Only tags set through SetOverrideTag are found and searchFallbacks is ignored, unlike
        /// Unity, which also reads the tags the shader declares; a missing tag gives an empty
        /// string.
        /// </summary>
        public string GetTag(string tag, bool searchFallbacks) { return tags.TryGetValue(tag, out var v) ? v : ""; }
        public void EnableKeyword(string keyword) { keywords.Add(keyword); }
        public void DisableKeyword(string keyword) { keywords.Remove(keyword); }
        public bool IsKeywordEnabled(string keyword) { return keywords.Contains(keyword); }
    }

    public partial class Renderer : Component
    {
        public bool enabled = true;
        public Vector3 localSize = Vector3.one;
        [SerializeField] Material[] m_Materials = new Material[1];
        [NonSerialized] bool instanced;

        public Material sharedMaterial { get { return m_Materials.Length > 0 ? m_Materials[0] : null; } set { m_Materials = new[] { value }; } }
        public Material[] sharedMaterials { get { return (Material[])m_Materials.Clone(); } set { m_Materials = (Material[])value.Clone(); } }
        public Material material
        {
            get { Instance(); return m_Materials[0]; }
            set { sharedMaterial = value; instanced = true; }
        }
        public Material[] materials
        {
            get { Instance(); return (Material[])m_Materials.Clone(); }
            set { m_Materials = (Material[])value.Clone(); instanced = true; }
        }
        public bool isVisible { get { return enabled && gameObject.activeInHierarchy; } }
        public Bounds bounds { get { return Physics.WorldBounds(transform, Vector3.zero, localSize); } }

        void Instance()
        {
            if (instanced) return;
            instanced = true;
            for (int i = 0; i < m_Materials.Length; i++)
                m_Materials[i] = m_Materials[i] != null ? new Material(m_Materials[i]) { name = m_Materials[i].name + " (Instance)" } : new Material((Shader)null);
        }
    }

    public partial class MeshRenderer : Renderer { }
    public partial class SpriteRenderer : Renderer
    {
        public Sprite sprite;
    }
    public partial class TrailRenderer : Renderer
    {
        public void Clear() { }
    }

    public partial class Mesh : Object
    {
        public Vector3[] vertices = new Vector3[0];
        public int[] triangles = new int[0];
        public Vector2[] uv = new Vector2[0];
    }

    /// <summary>
    /// Declares no members, unlike Unity's FontStyle with Normal, Bold, Italic and BoldAndItalic.
    /// </summary>
    public enum FontStyle { }

    public partial struct CharacterInfo
    {
        public int advance;
    }

    public partial class Font : Object
    {
        public bool GetCharacterInfo(char ch, out CharacterInfo info, int size, FontStyle style)
        {
            // Always true, with an advance from the size alone, where Unity returns false for a
            // character the font texture lacks; size 0 counts as 16, so a letter gets round(9.6) =
            // 10 and a space round(4.8) = 5.
            info = new CharacterInfo { advance = Mathf.RoundToInt((size == 0 ? 16 : size) * (char.IsWhiteSpace(ch) ? 0.3f : 0.6f)) };
            return true;
        }
    }

    public partial class TextMesh : Component
    {
        public string text = "";
        public Color color = Color.white;
        public Font font;
        public int fontSize;
        public FontStyle fontStyle;
        public float characterSize = 1f;
    }

    public partial class Camera : Behaviour
    {
        /// <summary>
        /// Returns whatever camera FindObjectOfType gives, tagged or not, while Unity's Camera.main
        /// looks for an enabled camera tagged MainCamera.
        /// </summary>
        public static Camera main { get { return FindObjectOfType<Camera>(); } }
        public static Camera[] allCameras { get { return FindObjectsOfType<Camera>(); } }
        public bool orthographic = true;
        public float orthographicSize = 5f;
        public float fieldOfView = 60f;
        public float nearClipPlane = 0.3f;
        public float farClipPlane = 1000f;
        public Color backgroundColor = Color.black;

        float HalfHeight(float depth)
        {
            return orthographic ? orthographicSize : depth * Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
        }

        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            float h = HalfHeight(p.z), w = h * Screen.width / Screen.height;
            var local = new Vector3((p.x / Screen.width * 2f - 1f) * w, (p.y / Screen.height * 2f - 1f) * h, p.z);
            return transform.TransformPoint(local);
        }

        public Ray ScreenPointToRay(Vector3 p)
        {
            if (orthographic) return new Ray(ScreenToWorldPoint(new Vector3(p.x, p.y, nearClipPlane)), transform.forward);
            var far = ScreenToWorldPoint(new Vector3(p.x, p.y, 1f));
            return new Ray(transform.position, far - transform.position);
        }
    }

    public partial class Canvas : Behaviour
    {
    }

    public static partial class RenderSettings
    {
        public static bool fog;
        public static Color fogColor;
        public static float fogStartDistance;
        public static float fogEndDistance = 300f;
    }

    public partial class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }
        public void Play() { isPlaying = true; }
        public void Clear() { }
    }

    public partial class Animator : Behaviour
    {
        public string lastTrigger;
        public void SetTrigger(string name) { lastTrigger = name; }
    }

    public partial class GUIStyle
    {
    }
}

namespace UnityEngine
{
    public partial class Texture2D : Texture
    {
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
    }
}

namespace UnityEngine.Rendering
{
    public enum BlendMode { Zero = 0, One = 1, SrcAlpha = 5, OneMinusSrcAlpha = 10 }
}
