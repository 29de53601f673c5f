// Stand-in for UnityEngine's UI drawing types (engine not present): Canvas, CanvasGroup, CanvasRenderer and UnityEngine.UI's Graphic, Text, Image, RawImage, CanvasScaler, VertexHelper, UIVertex, BaseMeshEffect as plain holders.
using System;
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public enum RenderMode { ScreenSpaceOverlay = 0, ScreenSpaceCamera = 1, WorldSpace = 2 }

    [RequireComponent(typeof(RectTransform))]
    public class Canvas : Behaviour
    {
        public RenderMode renderMode;
        public int sortingOrder;
        public bool overrideSorting;
        public Camera worldCamera;
        public float planeDistance = 100f;
        public float scaleFactor = 1f;
        /// <summary>
        /// Empty here, while Unity runs the pending layout and graphic rebuilds of all canvases.
        /// </summary>
        public static void ForceUpdateCanvases() { }
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha = 1f;
        public bool interactable = true;
        public bool blocksRaycasts = true;
        public bool ignoreParentGroups;
    }

    public class CanvasRenderer : Component
    {
        private Color _color = Color.white;
        public bool cull;
        public void SetAlpha(float alpha) { _color.a = alpha; }
        public float GetAlpha() { return _color.a; }
        public void SetColor(Color color) { _color = color; }
        public Color GetColor() { return _color; }
        /// <summary>
        /// Empty in this stub, unlike Unity, where it removes the renderer's mesh and materials.
        /// </summary>
        public void Clear() { }
    }
}

namespace UnityEngine.UI
{
    public struct UIVertex
    {
        public Vector3 position;
        public Vector3 normal;
        public Color32 color;
        public Vector2 uv0;
        public Vector2 uv1;
        public Vector4 tangent;
        public static UIVertex simpleVert = new UIVertex { normal = Vector3.back, color = new Color32(255, 255, 255, 255), tangent = new Vector4(1, 0, 0, -1) };
    }

    /// <summary>A list of vertices plus triangle indices, as a Graphic hands to mesh effects.</summary>
    public class VertexHelper : IDisposable
    {
        private readonly List<UIVertex> _verts = new List<UIVertex>();
        private readonly List<int> _indices = new List<int>();
        public VertexHelper() { }
        public VertexHelper(Mesh m)
        {
            var v = m.vertices; var c = m.colors; var uv = m.uv;
            for (int i = 0; i < v.Length; i++)
            {
                var u = UIVertex.simpleVert; u.position = v[i];
                if (i < c.Length) u.color = c[i];
                if (i < uv.Length) u.uv0 = uv[i];
                _verts.Add(u);
            }
            _indices.AddRange(m.triangles);
        }
        public int currentVertCount { get { return _verts.Count; } }
        public int currentIndexCount { get { return _indices.Count; } }
        public void Clear() { _verts.Clear(); _indices.Clear(); }
        public void Dispose() { Clear(); }
        public void PopulateUIVertex(ref UIVertex vertex, int i) { vertex = _verts[i]; }
        public void SetUIVertex(UIVertex vertex, int i) { _verts[i] = vertex; }
        public void AddVert(UIVertex v) { _verts.Add(v); }
        public void AddVert(Vector3 position, Color32 color, Vector2 uv0)
        {
            var v = UIVertex.simpleVert; v.position = position; v.color = color; v.uv0 = uv0; _verts.Add(v);
        }
        public void AddTriangle(int idx0, int idx1, int idx2) { _indices.Add(idx0); _indices.Add(idx1); _indices.Add(idx2); }
        public void AddUIVertexQuad(UIVertex[] verts)
        {
            int s = _verts.Count;
            for (int i = 0; i < 4; i++) _verts.Add(verts[i]);
            AddTriangle(s, s + 1, s + 2); AddTriangle(s + 2, s + 3, s);
        }
        public void AddUIVertexStream(List<UIVertex> verts, List<int> indices)
        {
            int s = _verts.Count; _verts.AddRange(verts);
            foreach (var i in indices) _indices.Add(s + i);
        }
        /// <summary>Every three vertices make one triangle.</summary>
        public void AddUIVertexTriangleStream(List<UIVertex> verts)
        {
            int s = _verts.Count; _verts.AddRange(verts);
            for (int i = 0; i < verts.Count; i++) _indices.Add(s + i);
        }
        /// <summary>Writes one vertex per index, so the stream is a flat triangle list.</summary>
        public void GetUIVertexStream(List<UIVertex> stream)
        {
            stream.Clear();
            foreach (var i in _indices) stream.Add(_verts[i]);
        }
        public void FillMesh(Mesh mesh)
        {
            mesh.Clear();
            var pos = new Vector3[_verts.Count]; var col = new Color[_verts.Count]; var uv = new Vector2[_verts.Count];
            for (int i = 0; i < _verts.Count; i++) { pos[i] = _verts[i].position; col[i] = _verts[i].color; uv[i] = _verts[i].uv0; }
            mesh.vertices = pos; mesh.colors = col; mesh.uv = uv; mesh.triangles = _indices.ToArray();
        }
    }

    public interface IMeshModifier { void ModifyMesh(VertexHelper verts); }

    public abstract class BaseMeshEffect : UIBehaviour, IMeshModifier
    {
        private Graphic _graphic;
        protected Graphic graphic { get { return _graphic != null ? _graphic : (_graphic = GetComponent<Graphic>()); } }
        public virtual void ModifyMesh(Mesh mesh)
        {
            using (var vh = new VertexHelper(mesh)) { ModifyMesh(vh); vh.FillMesh(mesh); }
        }
        public abstract void ModifyMesh(VertexHelper vh);
    }

    /// <summary>Base of drawn UI elements: holds colour and material; fades set the CanvasRenderer at once.</summary>
    [RequireComponent(typeof(RectTransform))]
    public abstract class Graphic : UIBehaviour
    {
        [SerializeField] protected Color m_Color = Color.white;
        [SerializeField] protected Material m_Material;
        [SerializeField] private bool m_RaycastTarget = true;
        public virtual Color color { get { return m_Color; } set { if (m_Color == value) return; m_Color = value; SetVerticesDirty(); } }
        public virtual bool raycastTarget { get { return m_RaycastTarget; } set { m_RaycastTarget = value; } }
        public virtual Material material { get { return m_Material; } set { m_Material = value; SetMaterialDirty(); } }
        public virtual Material materialForRendering { get { return material; } }
        public virtual Texture mainTexture { get { return null; } }
        public RectTransform rectTransform { get { return transform as RectTransform; } }
        public Canvas canvas { get { return GetComponentInParent<Canvas>(); } }
        public CanvasRenderer canvasRenderer
        {
            // This stub's Graphic does not require a CanvasRenderer as Unity's does, so one is
            // added on first use.
            get { var r = GetComponent<CanvasRenderer>(); return r != null ? r : gameObject.AddComponent<CanvasRenderer>(); }
        }
        /// <summary>
        /// The sibling index stands in for depth here; in Unity it is the renderer's absolute depth
        /// on the canvas, -1 when the element is not drawn.
        /// </summary>
        public int depth { get { return transform.GetSiblingIndex(); } }
        public virtual void SetAllDirty() { SetLayoutDirty(); SetVerticesDirty(); SetMaterialDirty(); }
        /// <summary>
        /// The three dirty methods are empty, so no mesh or material is rebuilt, while Unity queues
        /// the graphic for a rebuild.
        /// </summary>
        public virtual void SetLayoutDirty() { }
        public virtual void SetVerticesDirty() { }
        public virtual void SetMaterialDirty() { }
        public virtual void CrossFadeColor(Color targetColor, float duration, bool ignoreTimeScale, bool useAlpha)
        {
            CrossFadeColor(targetColor, duration, ignoreTimeScale, useAlpha, true);
        }
        public virtual void CrossFadeColor(Color targetColor, float duration, bool ignoreTimeScale, bool useAlpha, bool useRGB)
        {
            var cr = canvasRenderer; var c = cr.GetColor();
            if (useRGB) { c.r = targetColor.r; c.g = targetColor.g; c.b = targetColor.b; }
            if (useAlpha) c.a = targetColor.a;
            cr.SetColor(c);
        }
        public virtual void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale) { canvasRenderer.SetAlpha(alpha); }
    }

    public abstract class MaskableGraphic : Graphic
    {
        public bool maskable = true;
    }

    public class TextGenerator
    {
        public int fontSizeUsedForBestFit;
        public int lineCount = 1;
        public int characterCount;
    }

    public class Text : MaskableGraphic
    {
        [SerializeField] protected string m_Text = string.Empty;
        public Font font;
        public int fontSize = 14;
        public bool resizeTextForBestFit;
        public int resizeTextMinSize = 10;
        public int resizeTextMaxSize = 40;
        public bool supportRichText = true;
        public float lineSpacing = 1f;
        private TextGenerator _gen;
        public virtual string text
        {
            get { return m_Text; }
            set { value = value ?? string.Empty; if (m_Text == value) return; m_Text = value; SetVerticesDirty(); }
        }
        public TextGenerator cachedTextGenerator
        {
            get
            {
                if (_gen == null) _gen = new TextGenerator();
                // With best fit on, the maximum size is always reported. For "ab\ncd" at fontSize
                // 14 with best fit off, this gives size 14, 5 characters and 2 lines. Unity
                // reports the size that actually fits and counts wrapped lines.
                _gen.fontSizeUsedForBestFit = resizeTextForBestFit ? resizeTextMaxSize : fontSize;
                _gen.characterCount = m_Text.Length;
                _gen.lineCount = m_Text.Split('\n').Length;
                return _gen;
            }
        }
        /// <summary>Rough size: half a font size per character, one font size per line.</summary>
        public virtual float preferredWidth { get { float w = 0; foreach (var l in m_Text.Split('\n')) w = Math.Max(w, l.Length * fontSize * 0.5f); return w; } }
        /// <summary>
        /// Only newline characters start a line; there is no word wrapping to the rect width,
        /// unlike Unity's text layout.
        /// </summary>
        public virtual float preferredHeight { get { return m_Text.Split('\n').Length * fontSize * lineSpacing; } }
    }

    public class Image : MaskableGraphic
    {
        public enum Type { Simple = 0, Sliced = 1, Tiled = 2, Filled = 3 }
        public enum FillMethod { Horizontal = 0, Vertical = 1, Radial90 = 2, Radial180 = 3, Radial360 = 4 }
        [SerializeField] private Sprite m_Sprite;
        [SerializeField] private float m_FillAmount = 1f;
        private Sprite _override;
        public Type type;
        public FillMethod fillMethod;
        public int fillOrigin;
        public bool fillClockwise = true;
        public bool fillCenter = true;
        public bool preserveAspect;
        public Sprite sprite { get { return m_Sprite; } set { if (m_Sprite == value) return; m_Sprite = value; SetAllDirty(); } }
        public Sprite overrideSprite { get { return _override != null ? _override : m_Sprite; } set { _override = value; SetAllDirty(); } }
        public float fillAmount { get { return m_FillAmount; } set { m_FillAmount = Mathf.Clamp01(value); SetVerticesDirty(); } }
        public override Texture mainTexture { get { var s = overrideSprite; return s != null ? s.texture : null; } }
        public void SetNativeSize()
        {
            var s = overrideSprite; var rt = rectTransform;
            // The sprite rect is used in raw pixels, while Unity divides by the sprite's pixels
            // per unit relative to the canvas, and does so only for Simple and Filled types.
            if (s != null && rt != null) rt.sizeDelta = new Vector2(s.rect.width, s.rect.height);
        }
    }

    public class RawImage : MaskableGraphic
    {
        [SerializeField] private Texture m_Texture;
        public Rect uvRect = new Rect(0f, 0f, 1f, 1f);
        public Texture texture { get { return m_Texture; } set { m_Texture = value; SetAllDirty(); } }
        public override Texture mainTexture { get { return m_Texture; } }
    }

    /// <summary>
    /// Only holds settings here; Unity's CanvasScaler uses them to set the canvas scale factor as
    /// the screen size changes.
    /// </summary>
    public class CanvasScaler : UIBehaviour
    {
        public enum ScaleMode { ConstantPixelSize, ScaleWithScreenSize, ConstantPhysicalSize }
        public enum ScreenMatchMode { MatchWidthOrHeight = 0, Expand = 1, Shrink = 2 }
        public ScaleMode uiScaleMode;
        public ScreenMatchMode screenMatchMode;
        public Vector2 referenceResolution = new Vector2(800f, 600f);
        public float matchWidthOrHeight;
        public float scaleFactor = 1f;
        public float referencePixelsPerUnit = 100f;
    }
}
