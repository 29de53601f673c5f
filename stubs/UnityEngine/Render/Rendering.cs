// Stand-in for UnityEngine's rendering types (engine not present): renderers, materials, shaders, meshes, textures, sprites, fonts, lights, LOD groups and render/quality settings as plain holders of their values.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Rendering;

namespace UnityEngine.Rendering
{
    public enum ShadowCastingMode { Off = 0, On = 1, TwoSided = 2, ShadowsOnly = 3 }
    public enum ReflectionProbeUsage { Off = 0, BlendProbes = 1, BlendProbesAndSkybox = 2, Simple = 3 }
    public enum AmbientMode { Skybox = 0, Trilight = 1, Flat = 3, Custom = 4 }
}

namespace UnityEngine
{
    public class Renderer : Component
    {
        private Material[] _mats = new Material[0];
        [NonSerialized] private object _instancedFor;   // the renderer whose own copies _mats holds (a copy re-instances)
        public bool enabled = true;
        public ShadowCastingMode shadowCastingMode = ShadowCastingMode.On;
        public bool receiveShadows = true;
        public ReflectionProbeUsage reflectionProbeUsage = ReflectionProbeUsage.BlendProbes;
        public int lightmapIndex = -1;
        public Vector4 lightmapScaleOffset = new Vector4(1f, 1f, 0f, 0f);
        public int sortingOrder;
        public string sortingLayerName = "Default";

        public Material sharedMaterial { get { return _mats.Length > 0 ? _mats[0] : null; } set { _mats = new[] { value }; _instancedFor = null; } }
        public Material[] sharedMaterials { get { return (Material[])_mats.Clone(); } set { _mats = value != null ? (Material[])value.Clone() : new Material[0]; _instancedFor = null; } }
        /// <summary>First access copies the shared materials, so changes affect this renderer only.</summary>
        public Material material { get { Instance(); return _mats[0]; } set { _mats = new[] { value }; _instancedFor = this; } }
        public Material[] materials { get { Instance(); return (Material[])_mats.Clone(); } set { _mats = value != null ? (Material[])value.Clone() : new Material[0]; _instancedFor = this; } }
        private void Instance()
        {
            if (ReferenceEquals(_instancedFor, this) && _mats.Length > 0) return;
            if (_mats.Length == 0) _mats = new[] { new Material((Shader)null) };
            _mats = _mats.Select(m => m == null ? null : new Material(m) { name = m.name + " (Instance)" }).ToArray();
            _instancedFor = this;
        }

        protected virtual Mesh BoundsMesh { get { var f = GetComponent<MeshFilter>(); return f != null ? f.sharedMesh : null; } }
        public Bounds bounds
        {
            get
            {
                var m = BoundsMesh;
                if (m == null) return new Bounds(transform.position, Vector3.zero);
                var s = transform.lossyScale; var b = m.bounds;
                return new Bounds(transform.TransformPoint(b.center), Vector3.Scale(b.size, new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z))));
            }
        }
        /// <summary>True while enabled, active and its bounds' centre lies in the view of some enabled camera.</summary>
        public bool isVisible
        {
            get
            {
                if (!enabled || !gameObject.activeInHierarchy) return false;
                var c = bounds.center;
                foreach (var cam in Camera.allCameras)
                {
                    var v = cam.WorldToViewportPoint(c);
                    // Only the bounds' centre is tested, so a renderer partly in view can report
                    // false where Unity, which culls by bounds, reports it visible.
                    if (v.z >= cam.nearClipPlane && v.z <= cam.farClipPlane && v.x >= 0 && v.x <= 1 && v.y >= 0 && v.y <= 1) return true;
                }
                return false;
            }
        }
    }

    public class MeshRenderer : Renderer { }

    public class TextMesh : Component
    {
        public string text = "";
        public Font font;
        public int fontSize;
        public float characterSize = 1f;
        public Color color = Color.white;
    }

    public class SkinnedMeshRenderer : Renderer
    {
        private readonly Dictionary<int, float> _weights = new Dictionary<int, float>();
        public Mesh sharedMesh;
        public Transform[] bones = new Transform[0];
        public Transform rootBone;
        protected override Mesh BoundsMesh { get { return sharedMesh; } }
        public void SetBlendShapeWeight(int index, float value) { _weights[index] = value; }
        /// <summary>
        /// Weights are only stored here and change neither the mesh nor its bounds.
        /// </summary>
        public float GetBlendShapeWeight(int index) { float v; return _weights.TryGetValue(index, out v) ? v : 0f; }
    }

    public class TrailRenderer : Renderer
    {
        public float time = 5f;
        public float startWidth = 1f;
        public float endWidth = 1f;
        /// <summary>
        /// Does nothing, as no trail points are kept here, whereas Unity removes the trail's
        /// points.
        /// </summary>
        public void Clear() { }
    }

    public class MeshFilter : Component
    {
        private Mesh _mesh;
        [NonSerialized] private object _instancedFor;
        public Mesh sharedMesh { get { return _mesh; } set { _mesh = value; _instancedFor = null; } }
        /// <summary>First access copies the shared mesh, as the engine does.</summary>
        public Mesh mesh
        {
            get
            {
                if (_mesh == null) { _mesh = new Mesh(); _instancedFor = this; }
                else if (!ReferenceEquals(_instancedFor, this)) { _mesh = _mesh.Copy(); _instancedFor = this; }
                return _mesh;
            }
            set { _mesh = value; _instancedFor = this; }
        }
    }

    public class Mesh : Object
    {
        private Vector3[] _v = new Vector3[0], _n = new Vector3[0];
        private Vector2[] _uv = new Vector2[0], _uv2 = new Vector2[0];
        private Color[] _c = new Color[0];
        private int[] _t = new int[0];
        private readonly List<string> _shapes = new List<string>();
        public Bounds bounds;
        public Mesh() { }
        internal Mesh Copy()
        {
            var m = (Mesh)MemberwiseClone();
            m.name = name + " Instance";
            return m;
        }
        public Vector3[] vertices { get { return (Vector3[])_v.Clone(); } set { _v = (Vector3[])value.Clone(); RecalculateBounds(); } }
        public Vector3[] normals { get { return (Vector3[])_n.Clone(); } set { _n = (Vector3[])value.Clone(); } }
        public Vector2[] uv { get { return (Vector2[])_uv.Clone(); } set { _uv = (Vector2[])value.Clone(); } }
        public Vector2[] uv2 { get { return (Vector2[])_uv2.Clone(); } set { _uv2 = (Vector2[])value.Clone(); } }
        public Color[] colors { get { return (Color[])_c.Clone(); } set { _c = (Color[])value.Clone(); } }
        /// <summary>
        /// Indices are not checked against the vertex count here, whereas Unity rejects triangles
        /// that point past the last vertex.
        /// </summary>
        public int[] triangles { get { return (int[])_t.Clone(); } set { _t = (int[])value.Clone(); } }
        public int vertexCount { get { return _v.Length; } }
        public int blendShapeCount { get { return _shapes.Count; } }
        /// <summary>
        /// Only the shape name is recorded; the delta arrays are neither kept nor checked, so the
        /// frame adds no deformation.
        /// </summary>
        public void AddBlendShapeFrame(string shapeName, float frameWeight, Vector3[] deltaVertices, Vector3[] deltaNormals, Vector3[] deltaTangents) { if (!_shapes.Contains(shapeName)) _shapes.Add(shapeName); }
        public string GetBlendShapeName(int shapeIndex) { return _shapes[shapeIndex]; }
        public void Clear() { _v = new Vector3[0]; _n = new Vector3[0]; _uv = new Vector2[0]; _uv2 = new Vector2[0]; _c = new Color[0]; _t = new int[0]; bounds = default(Bounds); }
        public void RecalculateBounds()
        {
            if (_v.Length == 0) { bounds = default(Bounds); return; }
            var b = new Bounds(_v[0], Vector3.zero);
            foreach (var p in _v) b.Encapsulate(p);
            bounds = b;
        }
        /// <summary>Each vertex gets the normalised sum of the normals of the triangles using it.</summary>
        public void RecalculateNormals()
        {
            var n = new Vector3[_v.Length];
            for (int i = 0; i + 2 < _t.Length; i += 3)
            {
                var f = Vector3.Cross(_v[_t[i + 1]] - _v[_t[i]], _v[_t[i + 2]] - _v[_t[i]]);
                n[_t[i]] += f; n[_t[i + 1]] += f; n[_t[i + 2]] += f;
            }
            for (int i = 0; i < n.Length; i++) n[i] = n[i].normalized;
            _n = n;
        }
    }

    public class Shader : Object
    {
        private static readonly Dictionary<string, int> _ids = new Dictionary<string, int>();
        private static readonly Dictionary<string, Shader> _found = new Dictionary<string, Shader>();
        private static readonly Dictionary<int, object> _globals = new Dictionary<int, object>();
        public static int globalMaximumLOD = int.MaxValue;
        public int maximumLOD = int.MaxValue;
        private Shader() { }
        /// <summary>Every name is found here; the same name gives the same Shader.</summary>
        public static Shader Find(string name)
        {
            lock (_found) { Shader s; if (!_found.TryGetValue(name, out s)) _found[name] = s = new Shader { name = name }; return s; }
        }
        public static int PropertyToID(string name)
        {
            lock (_ids) { int id; if (!_ids.TryGetValue(name, out id)) _ids[name] = id = _ids.Count + 1; return id; }
        }
        public static void SetGlobalFloat(string name, float value) { _globals[PropertyToID(name)] = value; }
        public static void SetGlobalColor(string name, Color value) { _globals[PropertyToID(name)] = value; }
        public static void SetGlobalVector(string name, Vector4 value) { _globals[PropertyToID(name)] = value; }
        public static void SetGlobalTexture(string name, Texture value) { _globals[PropertyToID(name)] = value; }
        public static float GetGlobalFloat(string name) { object v; return _globals.TryGetValue(PropertyToID(name), out v) && v is float f ? f : 0f; }
        public static Color GetGlobalColor(string name) { object v; return _globals.TryGetValue(PropertyToID(name), out v) && v is Color c ? c : default(Color); }
    }

    public class Material : Object
    {
        private Dictionary<int, object> _props = new Dictionary<int, object>();
        private HashSet<string> _keywords = new HashSet<string>();
        private int _queue = -1;
        public Shader shader;
        public Material(Shader shader) { this.shader = shader; name = shader != null ? shader.name : "Default-Material"; }
        public Material(Material source)
        {
            shader = source.shader; name = source.name; _queue = source._queue;
            _props = new Dictionary<int, object>(source._props); _keywords = new HashSet<string>(source._keywords);
        }
        private Material() : this((Shader)null) { }
        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
        public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
        /// <summary>
        /// With no queue set this reports 2000 whatever the shader, whereas Unity reports the
        /// shader's own queue.
        /// </summary>
        public int renderQueue { get { return _queue >= 0 ? _queue : 2000; } set { _queue = value; } }
        public string[] shaderKeywords { get { return _keywords.ToArray(); } set { _keywords = new HashSet<string>(value ?? new string[0]); } }
        private T Get<T>(int id, T def) { object v; return _props.TryGetValue(id, out v) && v is T t ? t : def; }
        /// <summary>
        /// True only for properties already set on this material, whereas Unity checks the
        /// properties the shader declares.
        /// </summary>
        public bool HasProperty(string name) { return _props.ContainsKey(Shader.PropertyToID(name)); }
        public bool HasProperty(int nameID) { return _props.ContainsKey(nameID); }
        public void SetFloat(string name, float value) { _props[Shader.PropertyToID(name)] = value; }
        public void SetFloat(int nameID, float value) { _props[nameID] = value; }
        public float GetFloat(string name) { return Get(Shader.PropertyToID(name), 0f); }
        public float GetFloat(int nameID) { return Get(nameID, 0f); }
        public void SetInt(string name, int value) { SetFloat(name, value); }
        public int GetInt(string name) { return (int)GetFloat(name); }
        public void SetColor(string name, Color value) { _props[Shader.PropertyToID(name)] = value; }
        public void SetColor(int nameID, Color value) { _props[nameID] = value; }
        public Color GetColor(string name) { return Get(Shader.PropertyToID(name), Color.white); }
        public Color GetColor(int nameID) { return Get(nameID, Color.white); }
        public void SetVector(string name, Vector4 value) { _props[Shader.PropertyToID(name)] = value; }
        public Vector4 GetVector(string name) { return Get(Shader.PropertyToID(name), Vector4.zero); }
        public void SetTexture(string name, Texture value) { _props[Shader.PropertyToID(name)] = value; }
        public void SetTexture(int nameID, Texture value) { _props[nameID] = value; }
        public Texture GetTexture(string name) { return Get<Texture>(Shader.PropertyToID(name), null); }
        public Texture GetTexture(int nameID) { return Get<Texture>(nameID, null); }
        public void EnableKeyword(string keyword) { _keywords.Add(keyword); }
        public void DisableKeyword(string keyword) { _keywords.Remove(keyword); }
        public bool IsKeywordEnabled(string keyword) { return _keywords.Contains(keyword); }
        public void CopyPropertiesFromMaterial(Material mat) { _props = new Dictionary<int, object>(mat._props); _keywords = new HashSet<string>(mat._keywords); }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Vector2 pivot { get; private set; }
        public float pixelsPerUnit { get; private set; } = 100f;
        private Sprite() { }
        /// <summary>pivot is relative (0..1) as given; the stored pivot is in pixels, as the engine reports it.</summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f)
        {
            if (texture == null) return null;
            return new Sprite { texture = texture, rect = rect, pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height), pixelsPerUnit = pixelsPerUnit, name = texture.name };
        }
    }

    public class Font : Object
    {
        public Font() { }
        public Font(string name) { this.name = name; }
    }

    public enum LightType { Spot = 0, Directional = 1, Point = 2, Area = 3 }
    public enum LightShadows { None = 0, Hard = 1, Soft = 2 }

    public class Light : Behaviour
    {
        public LightType type = LightType.Point;
        public Color color = Color.white;
        public float intensity = 1f;
        public float range = 10f;
        public float spotAngle = 30f;
        public LightShadows shadows;
        public float shadowStrength = 1f;
    }

    public struct LOD
    {
        public float screenRelativeTransitionHeight;
        public float fadeTransitionWidth;
        public Renderer[] renderers;
        public LOD(float screenRelativeTransitionHeight, Renderer[] renderers)
        {
            this.screenRelativeTransitionHeight = screenRelativeTransitionHeight; this.renderers = renderers; fadeTransitionWidth = 0f;
        }
    }

    public class LODGroup : Component
    {
        private LOD[] _lods = new LOD[0];
        public bool enabled = true;
        public float size = 1f;
        public Vector3 localReferencePoint;
        public int forcedLOD { get; private set; } = -1;
        public int lodCount { get { return _lods.Length; } }
        public LOD[] GetLODs() { return (LOD[])_lods.Clone(); }
        public void SetLODs(LOD[] lods) { _lods = lods != null ? (LOD[])lods.Clone() : new LOD[0]; }
        /// <summary>Size becomes the largest side of the bounds of all LOD renderers, centred on their middle.</summary>
        public void RecalculateBounds()
        {
            var rs = _lods.Where(l => l.renderers != null).SelectMany(l => l.renderers).Where(r => r != null).ToArray();
            if (rs.Length == 0) return;
            var b = rs[0].bounds;
            foreach (var r in rs) b.Encapsulate(r.bounds);
            size = Math.Max(b.size.x, Math.Max(b.size.y, b.size.z));
            localReferencePoint = transform.InverseTransformPoint(b.center);
        }
        public void ForceLOD(int index) { forcedLOD = index; }
    }

    public enum FogMode { Linear = 1, Exponential = 2, ExponentialSquared = 3 }

    public static class RenderSettings
    {
        public static bool fog;
        public static Color fogColor = Color.gray;
        public static float fogDensity = 0.01f;
        public static FogMode fogMode = FogMode.ExponentialSquared;
        public static float fogStartDistance;
        public static float fogEndDistance = 300f;
        public static Color ambientLight = Color.gray;
        public static AmbientMode ambientMode;
        public static float ambientIntensity = 1f;
        public static Material skybox;
    }

    public static class QualitySettings
    {
        private static int _level = 5;
        public static readonly string[] names = { "Fastest", "Fast", "Simple", "Good", "Beautiful", "Fantastic" };
        public static float shadowDistance = 150f;
        public static int pixelLightCount = 4;
        public static int antiAliasing;
        public static int vSyncCount = 1;
        public static float lodBias = 1f;
        public static int maximumLODLevel;
        public static int GetQualityLevel() { return _level; }
        public static void SetQualityLevel(int index) { SetQualityLevel(index, true); }
        /// <summary>
        /// Only the level index changes: applyExpensiveChanges is ignored and shadowDistance,
        /// pixelLightCount and the other settings stay as they are, where Unity loads the chosen
        /// level's settings.
        /// </summary>
        public static void SetQualityLevel(int index, bool applyExpensiveChanges) { _level = Mathf.Clamp(index, 0, names.Length - 1); }
    }
}
