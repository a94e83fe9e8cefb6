// Stand-in for Unity's renderers, materials, shaders, meshes, TextMesh, lightmap and quality settings: the state the code sets and reads (bounds from the mesh and transform), nothing is drawn.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class Shader : Object
    {
        static readonly Dictionary<string, Shader> found = new Dictionary<string, Shader>();
        public int renderQueue { get; private set; } = 2000;
        Shader() { }
        public static Shader Find(string name)
        {
            if (string.IsNullOrEmpty(name)) return null;
            if (!found.TryGetValue(name, out Shader s) || !s)
            {
                bool transparent = name.IndexOf("Transparent", StringComparison.OrdinalIgnoreCase) >= 0 || name.IndexOf("Alpha", StringComparison.OrdinalIgnoreCase) >= 0
                    || name.IndexOf("Particles", StringComparison.OrdinalIgnoreCase) >= 0;
                // Any non-empty name gives a shader here, whereas Unity's Find returns null for a
                // name no shader has. The render queue is guessed from words in the name (3000 if
                // it contains Transparent, Alpha or Particles, otherwise 2000), not read from the
                // shader's Queue tag as Unity does.
                found[name] = s = new Shader { name = name, renderQueue = transparent ? 3000 : 2000 };
            }
            return s;
        }
    }

    public class Material : Object
    {
        readonly Dictionary<string, object> properties = new Dictionary<string, object>();
        int renderQueueField = -1;
        internal Renderer instanceOwner;

        Material() : this(Shader.Find("Standard")) { }
        public Material(Shader shader) { this.shader = shader; }
        public Material(Material source)
        {
            shader = source.shader;
            name = source.name;
            renderQueueField = source.renderQueueField;
            foreach (var p in source.properties) properties[p.Key] = p.Value;
        }

        public Shader shader { get; set; }
        public int renderQueue { get { return renderQueueField >= 0 ? renderQueueField : shader != null ? shader.renderQueue : 2000; } set { renderQueueField = value; } }
        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
        public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }

        /// <summary>
        /// _Color and _MainTex count as present on every material, and any name becomes present
        /// once set, unlike Unity, where the answer depends only on the properties the shader
        /// declares.
        /// </summary>
        public bool HasProperty(string name) { return name == "_Color" || name == "_MainTex" || properties.ContainsKey(name); }
        public void SetColor(string name, Color value) { properties[name] = value; }
        public Color GetColor(string name) { return properties.TryGetValue(name, out object v) && v is Color c ? c : Color.white; }
        public void SetFloat(string name, float value) { properties[name] = value; }
        public float GetFloat(string name) { return properties.TryGetValue(name, out object v) ? Convert.ToSingle(v) : 0f; }
        public void SetInt(string name, int value) { properties[name] = (float)value; }
        public int GetInt(string name) { return (int)GetFloat(name); }
        public void SetTexture(string name, Texture value) { properties[name] = value; }
        public Texture GetTexture(string name) { return properties.TryGetValue(name, out object v) ? v as Texture : null; }
    }

    public class Mesh : Object
    {
        Vector3[] verticesField = new Vector3[0], normalsField = new Vector3[0];
        Vector2[] uvField = new Vector2[0], uv2Field = new Vector2[0];
        Color[] colorsField = new Color[0];
        int[] trianglesField = new int[0];
        internal MeshFilter instanceOwner;

        public Mesh() { }
        internal Mesh(Mesh source)
        {
            name = source.name;
            verticesField = source.verticesField; normalsField = source.normalsField; uvField = source.uvField; uv2Field = source.uv2Field;
            colorsField = source.colorsField; trianglesField = source.trianglesField; bounds = source.bounds;
        }

        public Bounds bounds { get; set; }
        public int vertexCount { get { return verticesField.Length; } }
        public Vector3[] vertices { get { return (Vector3[])verticesField.Clone(); } set { verticesField = (Vector3[])(value ?? new Vector3[0]).Clone(); RecalculateBounds(); } }
        public Vector3[] normals { get { return (Vector3[])normalsField.Clone(); } set { normalsField = (Vector3[])(value ?? new Vector3[0]).Clone(); } }
        public Vector2[] uv { get { return (Vector2[])uvField.Clone(); } set { uvField = (Vector2[])(value ?? new Vector2[0]).Clone(); } }
        public Vector2[] uv2 { get { return (Vector2[])uv2Field.Clone(); } set { uv2Field = (Vector2[])(value ?? new Vector2[0]).Clone(); } }
        public Color[] colors { get { return (Color[])colorsField.Clone(); } set { colorsField = (Color[])(value ?? new Color[0]).Clone(); } }
        public int[] triangles
        {
            get { return (int[])trianglesField.Clone(); }
            set
            {
                int[] t = value ?? new int[0];
                if (t.Any(i => i < 0 || i >= verticesField.Length)) { Debug.LogError("Mesh.triangles is out of bounds. The supplied triangle indices refer to out of bounds vertices."); return; }
                trianglesField = (int[])t.Clone();
            }
        }

        public void Clear() { verticesField = normalsField = new Vector3[0]; uvField = uv2Field = new Vector2[0]; colorsField = new Color[0]; trianglesField = new int[0]; bounds = default(Bounds); }
        public void RecalculateBounds()
        {
            if (verticesField.Length == 0) { bounds = default(Bounds); return; }
            var b = new Bounds(verticesField[0], Vector3.zero);
            foreach (Vector3 v in verticesField) b.Encapsulate(v);
            bounds = b;
        }
        public void RecalculateNormals()
        {
            var n = new Vector3[verticesField.Length];
            for (int i = 0; i + 2 < trianglesField.Length; i += 3)
            {
                int a = trianglesField[i], b = trianglesField[i + 1], c = trianglesField[i + 2];
                Vector3 face = Vector3.Cross(verticesField[b] - verticesField[a], verticesField[c] - verticesField[a]);
                n[a] += face; n[b] += face; n[c] += face;
            }
            for (int i = 0; i < n.Length; i++) n[i] = n[i].normalized;
            normalsField = n;
        }
    }

    public sealed class MeshFilter : Component
    {
        public Mesh sharedMesh { get; set; }
        public Mesh mesh
        {
            get
            {
                if (sharedMesh == null || sharedMesh.instanceOwner == this) return sharedMesh;
                sharedMesh = new Mesh(sharedMesh) { instanceOwner = this, name = sharedMesh.name + " Instance" };
                return sharedMesh;
            }
            set { sharedMesh = value; }
        }
    }

    public class Renderer : Component
    {
        Material[] shared = new Material[0];

        public bool enabled { get; set; } = true;
        public bool isVisible { get { return Host.Seen(this); } }
        public int lightmapIndex { get; set; } = -1;
        public int sortingOrder { get; set; }

        public Material sharedMaterial
        {
            get { return shared.Length > 0 ? shared[0] : null; }
            set { if (shared.Length == 0) shared = new Material[1]; shared[0] = value; }
        }
        public Material[] sharedMaterials { get { return (Material[])shared.Clone(); } set { shared = (Material[])(value ?? new Material[0]).Clone(); } }
        // Like Unity, the first access makes the renderer its own copy of the shared material.
        public Material material
        {
            get
            {
                if (shared.Length == 0 || shared[0] == null) sharedMaterial = new Material(Shader.Find("Standard")) { name = "Default-Material" };
                return Own(0);
            }
            set { sharedMaterial = value; }
        }
        public Material[] materials
        {
            get { for (int i = 0; i < shared.Length; i++) if (shared[i] != null) Own(i); return (Material[])shared.Clone(); }
            set { sharedMaterials = value; }
        }
        Material Own(int i)
        {
            if (shared[i].instanceOwner != this)
                shared[i] = new Material(shared[i]) { instanceOwner = this, name = shared[i].name + " (Instance)" };
            return shared[i];
        }

        protected virtual Mesh BoundsMesh { get { return GetComponent<MeshFilter>()?.sharedMesh; } }

        // World-space box: the mesh's bounds (a unit cube without a mesh) through the transform.
        public Bounds bounds
        {
            get
            {
                Transform t = transform;
                if (t == null) return default(Bounds);
                Mesh m = BoundsMesh;
                Bounds local = m != null && m.vertexCount > 0 ? m.bounds : new Bounds(Vector3.zero, Vector3.one);
                Vector3 c = local.center, e = local.extents;
                Bounds world = new Bounds(t.TransformPoint(c - e), Vector3.zero);
                for (int i = 1; i < 8; i++)
                    world.Encapsulate(t.TransformPoint(c + new Vector3((i & 1) != 0 ? e.x : -e.x, (i & 2) != 0 ? e.y : -e.y, (i & 4) != 0 ? e.z : -e.z)));
                return world;
            }
        }
    }

    public class MeshRenderer : Renderer { }

    public class SkinnedMeshRenderer : Renderer
    {
        public Mesh sharedMesh { get; set; }
        protected override Mesh BoundsMesh { get { return sharedMesh; } }
    }

    [RequireComponent(typeof(MeshRenderer))]
    public sealed class TextMesh : Component
    {
        string textField = "";
        public string text { get { return textField; } set { textField = value ?? ""; } }
        public Color color { get; set; } = Color.white;
        public int fontSize { get; set; }
        public float characterSize { get; set; } = 1f;
    }

    public enum LightmapsMode { NonDirectional = 0, CombinedDirectional = 1 }

    public static class LightmapSettings
    {
        /// <summary>
        /// Only stored; no lightmaps are used here.
        /// </summary>
        public static LightmapsMode lightmapsMode { get; set; } = LightmapsMode.CombinedDirectional;
    }

    public static class QualitySettings
    {
        static int level = -1;
        public static string[] names { get { return (string[])Host.QualityNames.Clone(); } }
        public static int GetQualityLevel() { return level >= 0 ? level : Host.QualityNames.Length - 1; }
        public static void SetQualityLevel(int index) { SetQualityLevel(index, true); }
        public static void SetQualityLevel(int index, bool applyExpensiveChanges) { level = Mathf.Clamp(index, 0, Host.QualityNames.Length - 1); }
        /// <summary>
        /// These settings are only stored here; changing them alters no shadows, frame syncing or
        /// anti-aliasing, as they would in Unity.
        /// </summary>
        public static float shadowDistance { get; set; } = 150f;
        public static int vSyncCount { get; set; } = 1;
        public static int antiAliasing { get; set; }
        internal static void Reset() { level = -1; shadowDistance = 150f; vSyncCount = 1; antiAliasing = 0; }
    }

    public static partial class Host
    {
        /// <summary>The project's quality levels (QualitySettings.names); the highest is current at start.</summary>
        public static string[] QualityNames = { "Very Low", "Low", "Medium", "High", "Very High", "Ultra" };
    }
}
