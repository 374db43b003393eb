// Stand-in for UnityEngine's Material, Shader, Mesh, MeshFilter, Renderer family, Light, ParticleSystem and SortingGroup:
// plain holders of what the code sets (no drawing); a renderer's bounds come from its collider box, its mesh or a unit cube.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Shader : Object
    {
        /// <summary>
        /// Any name yields a new shader, unlike Unity's Shader.Find, which gives null for a shader
        /// it cannot find.
        /// </summary>
        public static Shader Find(string name) => new Shader { name = name };
    }

    public class Material : Object
    {
        Dictionary<string, object> props = new Dictionary<string, object>();
        public Shader shader { get; set; }
        public int renderQueue { get; set; } = 2000;

        public Material(Shader shader) { this.shader = shader; name = shader?.name ?? ""; }
        public Material(Material source)
        {
            if (IsNull(source)) return;
            shader = source.shader; name = source.name; renderQueue = source.renderQueue;
            props = new Dictionary<string, object>(source.props);
        }
        internal protected override Object CloneAsset() => new Material(this);

        public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
        public Texture mainTexture { get => GetTexture("_MainTex"); set => SetTexture("_MainTex", value); }

        T Get<T>(string n, T d) => props.TryGetValue(n, out var v) && v is T t ? t : d;
        /// <summary>
        /// _Color and _MainTex count as present on every material whatever its shader, while in
        /// Unity the answer depends on the shader's properties.
        /// </summary>
        public bool HasProperty(string n) => props.ContainsKey(n) || n == "_Color" || n == "_MainTex";
        public void SetColor(string n, Color c) => props[n] = c;
        public Color GetColor(string n) => Get(n, n == "_Color" ? Color.white : new Color(0, 0, 0, 0));
        public void SetFloat(string n, float f) => props[n] = f;
        public float GetFloat(string n) => Get(n, 0f);
        public void SetInt(string n, int i) => props[n] = (float)i;
        public int GetInt(string n) => (int)Get(n, 0f);
        public void SetTexture(string n, Texture t) => props[n] = t;
        public Texture GetTexture(string n) => Get<Texture>(n, null);
        public void CopyPropertiesFromMaterial(Material m) { if (!IsNull(m)) foreach (var p in m.props) props[p.Key] = p.Value; }
    }

    public sealed class Mesh : Object
    {
        Vector3[] m_Vertices = new Vector3[0];
        public int[] triangles { get; set; } = new int[0];
        public Vector2[] uv { get; set; } = new Vector2[0];
        public Bounds bounds { get; set; } = new Bounds(Vector3.zero, Vector3.one);
        public void RecalculateBounds()
        {
            if (m_Vertices.Length == 0) return;
            var b = new Bounds(m_Vertices[0], Vector3.zero);
            foreach (var v in m_Vertices) b.Encapsulate(v);
            bounds = b;
        }
        public void Clear() { m_Vertices = new Vector3[0]; triangles = new int[0]; }
    }

    public sealed class MeshFilter : Component
    {
        public Mesh sharedMesh { get; set; }
        /// <summary>
        /// The getter gives the shared mesh itself, unlike Unity, where reading mesh first gives
        /// the filter its own copy.
        /// </summary>
        public Mesh mesh { get => sharedMesh; set => sharedMesh = value; }
    }


    public class Renderer : Component
    {
        internal bool m_Enabled = true;
        Material[] m_Materials = new Material[0];
        [NonSerialized] bool instanced; // a clone does not own its original's material instances
        public bool enabled { get => m_Enabled; set => m_Enabled = value; }
        public int sortingOrder { get; set; }
        public string sortingLayerName { get; set; } = "Default";
        public int sortingLayerID { get; set; }
        public Matrix4x4 localToWorldMatrix => transform.localToWorldMatrix;
        public Matrix4x4 worldToLocalMatrix => transform.worldToLocalMatrix;

        public Material sharedMaterial { get => m_Materials.Length > 0 ? m_Materials[0] : null; set { m_Materials = new[] { value }; instanced = false; } }
        /// <summary>As in Unity, the first access gives this renderer its own copies of the materials.</summary>
        public Material material
        {
            get { Instance(); if (m_Materials.Length == 0) m_Materials = new[] { new Material((Shader)null) }; return m_Materials[0]; }
            set => sharedMaterial = value;
        }
        public Material[] materials { get { Instance(); return (Material[])m_Materials.Clone(); } set { m_Materials = value ?? new Material[0]; instanced = true; } }
        void Instance()
        {
            if (instanced) return;
            instanced = true;
            for (int i = 0; i < m_Materials.Length; i++)
                if (!IsNull(m_Materials[i])) m_Materials[i] = new Material(m_Materials[i]) { name = m_Materials[i].name + " (Instance)" };
        }

        /// <summary>The box in local space: the collider's box, else the mesh's bounds, else a unit cube.</summary>
        public Bounds localBounds
        {
            get
            {
                var box = GetComponent<BoxCollider>();
                if (box != null) return new Bounds(box.center, box.size);
                var mf = GetComponent<MeshFilter>();
                if (mf != null && mf.sharedMesh != null) return mf.sharedMesh.bounds;
                return new Bounds(Vector3.zero, Vector3.one);
            }
        }
        /// <summary>
        /// World bounds are taken from a BoxCollider when present, which Unity's renderer bounds do
        /// not consult.
        /// </summary>
        public Bounds bounds => Collider.WorldBounds(transform, localBounds);
    }

    public class MeshRenderer : Renderer { }


    public enum SpriteMaskInteraction { None, VisibleInsideMask, VisibleOutsideMask }

    public sealed class SpriteMask : Renderer
    {
        public Sprite sprite { get; set; }
        public int frontSortingOrder { get; set; }
        public int backSortingOrder { get; set; }
    }

    public sealed class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public SpriteMaskInteraction maskInteraction { get; set; }
        public Color color { get; set; } = Color.white;
        Vector2? m_Size;
        public Vector2 size
        {
            get => m_Size ?? (sprite != null ? new Vector2(sprite.rect.width / sprite.pixelsPerUnit, sprite.rect.height / sprite.pixelsPerUnit) : Vector2.one);
            set => m_Size = value;
        }
    }

    public sealed class ParticleSystem : Component
    {
        bool playing;
        public float startSize { get; set; } = 1f;
        public bool isPlaying => playing && gameObject.activeInHierarchy;
        public void Play() => playing = true;
        public void Play(bool withChildren) => playing = true;
        public void Stop() => playing = false;
        public void Stop(bool withChildren) => playing = false;
        public void Pause() => playing = false;
        /// <summary>
        /// Empty: nothing is simulated, so there are no particles to remove.
        /// </summary>
        public void Clear() { }
    }

    public sealed class ParticleSystemRenderer : Renderer
    {
        public float lengthScale { get; set; } = 2f;
        public float velocityScale { get; set; }
    }

    public enum LightType { Spot, Directional, Point, Area }

    public sealed class Light : Behaviour
    {
        public LightType type { get; set; } = LightType.Directional;
        public Color color { get; set; } = Color.white;
        public float intensity { get; set; } = 1f;
        public float range { get; set; } = 10f;
        public int cullingMask { get; set; } = -1;
    }

    public static class GUIUtility
    {
        /// <summary>The clipboard (kept in memory).</summary>
        public static string systemCopyBuffer { get; set; } = "";
    }

    /// <summary>Immediate-mode GUI draws nothing here.</summary>
    public static class GUILayout
    {
        public static void Label(string text, params object[] options) { }
    }

    public static class GL
    {
        /// <summary>
        /// Returns the matrix unchanged, whereas Unity adjusts it for the graphics API in use.
        /// </summary>
        public static Matrix4x4 GetGPUProjectionMatrix(Matrix4x4 proj, bool renderIntoTexture) => proj;
    }
}

namespace UnityEngine.Rendering
{
    public sealed class SortingGroup : Behaviour
    {
        public int sortingOrder { get; set; }
        public string sortingLayerName { get; set; } = "Default";
        public int sortingLayerID { get; set; }
    }
}
