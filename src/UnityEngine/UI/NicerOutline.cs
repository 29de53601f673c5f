/*
 * Draws an outline around a UI graphic by adding eight copies of its vertices, each moved
 * diagonally or straight by the effect distance. The original vertices are kept and drawn last, on
 * top. Changing any setting marks the vertices dirty, so ModifyMesh runs again.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	[AddComponentMenu("UI/Effects/Nicer Outline")]
	public class NicerOutline : BaseMeshEffect
	{
		[SerializeField]
		private Color m_EffectColor = new Color(0f, 0f, 0f, 0.5f);

		[SerializeField]
		private Vector2 m_EffectDistance = new Vector2(1f, -1f);

		[SerializeField]
		private bool m_UseGraphicAlpha = true;
		
		public Color effectColor
		{
			get { return m_EffectColor; }
			set
			{
				m_EffectColor = value;
				if (graphic != null)
					graphic.SetVerticesDirty();
			}
		}

		public Vector2 effectDistance
		{
			get { return m_EffectDistance; }
			set
			{
				// Each axis is clamped to the range -600 to 600, and an unchanged value skips the
				// redraw.
				if (value.x > 600)
				value.x = 600;
			if (value.x < -600)
				value.x = -600;

			if (value.y > 600)
				value.y = 600;
			if (value.y < -600)
				value.y = -600;

			if (m_EffectDistance == value)
				return;

			m_EffectDistance = value;

			if (graphic != null)
					graphic.SetVerticesDirty();
			}
		}

		public bool useGraphicAlpha
		{
			get { return m_UseGraphicAlpha; }
			set
			{
				m_UseGraphicAlpha = value;
				if (graphic != null)
					graphic.SetVerticesDirty();
			}
		}

		/// <summary>
		/// For each vertex in [start, end), an unchanged copy is appended to the end of the list.
		/// The slot itself is turned into the shadow, moved by (x, y) and tinted. So the originals
		/// always move to the end.
		/// </summary>
		protected void ApplyShadow(List<UIVertex> verts, Color32 color, int start, int end, float x, float y)
		{
			var count = verts.Count;
			// Reserving twice the count avoids repeated list growth while copies are appended.
			if (verts.Capacity < count * 2)
				verts.Capacity = count * 2;
			// Stupid C# UIVertex is struct and we cannot use direct index assignment here :(
			for (int i = start; i < end; ++i)
			{
				UIVertex uiv = verts[i];
				verts.Add(uiv);
				Vector3 v = uiv.position;
				v.x += x;
				v.y += y;
				uiv.position = v;
				var newColor = color;
				if (m_UseGraphicAlpha)
				{
					// Shadow alpha is scaled by the vertex's own alpha, still unmodified at this
					// point. For example, effect alpha 128 on vertex alpha 128 gives 128*128/255 =
					// 64.
					newColor.a = (byte)((newColor.a * verts[i].color.a) / 255);
				}
				uiv.color = newColor;
				verts[i] = uiv;
			}
		}
        
        /// <summary>
        /// The mesh is read as a triangle stream, given outline vertices, then rebuilt from that
        /// stream.
        /// </summary>
        public override void ModifyMesh(VertexHelper vertexHelper)
		{
			if (!IsActive())
				return;

			var output = new List<UIVertex>();
			vertexHelper.GetUIVertexStream(output);

			ModifyVertices(output);            

			vertexHelper.Clear();
			vertexHelper.AddUIVertexTriangleStream(output);
		}

		public void ModifyVertices(List<UIVertex> verts)
		{
			if (!IsActive())
				return;

			Text text = GetComponent<Text>();
			float myScale = 1.0f;
			// With best fit on, the offset shrinks with the chosen font size. For example, size 20
			// with a maximum of 41 gives 20/40 = 0.5, so a distance of (1, -1) becomes (0.5,
			// -0.5).
			if (text && text.resizeTextForBestFit)
			{ 
				myScale = (float)text.cachedTextGenerator.fontSizeUsedForBestFit / (text.resizeTextMaxSize - 1);
			}

			float x = effectDistance.x * myScale;
			float y = effectDistance.y * myScale;

			// With N vertices, the first pass turns 0..N into shadows and appends the originals at
			// N..2N. Each later pass turns the previous originals into the next shadow, so eight
			// passes leave 9N vertices with the originals last.
			var start = 0;
			var end = verts.Count;
			ApplyShadow(verts, effectColor, start, verts.Count, x, y);
			
			start = end;
			end = verts.Count;
			ApplyShadow(verts, effectColor, start, verts.Count, x, -y);
			
			start = end;
			end = verts.Count;
			ApplyShadow(verts, effectColor, start, verts.Count, -x, y);
			
			start = end;
			end = verts.Count;
			ApplyShadow(verts, effectColor, start, verts.Count, -x, -y);
			
			start = end;
			end = verts.Count;
			ApplyShadow(verts, effectColor, start, verts.Count, x, 0);
			
			start = end;
			end = verts.Count;
			ApplyShadow(verts, effectColor, start, verts.Count, -x, 0);
			
			start = end;
			end = verts.Count;
			ApplyShadow(verts, effectColor, start, verts.Count, 0, y);
			
			start = end;
			end = verts.Count;
			ApplyShadow(verts, effectColor, start, verts.Count, 0, -y);
		}
	}
}
