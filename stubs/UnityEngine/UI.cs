// Stand-in of the uGUI pieces that AEAuth3 builds on (RectTransform, CanvasRenderer, UIBehaviour, Graphic, MaskableGraphic, BaseMeshEffect, VertexHelper): nothing is drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class RectTransform : Transform
	{
		public Vector2 anchorMin { get; set; } = new Vector2(0.5f, 0.5f);
		public Vector2 anchorMax { get; set; } = new Vector2(0.5f, 0.5f);
		public Vector2 sizeDelta { get; set; } = new Vector2(100f, 100f);
		public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);

		// Without a canvas the anchors don't stretch: the size is sizeDelta.
		public Rect rect { get { return new Rect(-pivot.x * sizeDelta.x, -pivot.y * sizeDelta.y, sizeDelta.x, sizeDelta.y); } }
	}

	public sealed class CanvasRenderer : Component
	{
	}
}

namespace UnityEngine.EventSystems
{
	public abstract class UIBehaviour : MonoBehaviour
	{
		public virtual bool IsActive() { return isActiveAndEnabled; }
	}
}

namespace UnityEngine.Events
{
	public delegate void UnityAction();
}

namespace UnityEngine.SceneManagement
{
	public struct Scene
	{
		public string name { get; internal set; }
	}
}

namespace UnityEngine.UI
{
	using UnityEngine.EventSystems;

	[RequireComponent(typeof(RectTransform))]
	public abstract class Graphic : UIBehaviour
	{
		Material m_Material;

		public virtual Color color { get; set; } = Color.white;
		/// <summary>
		/// Gives null in this stub, where uGUI gives the default canvas material, so material stays
		/// null until one is set.
		/// </summary>
		public virtual Material defaultMaterial { get { return null; } }
		public virtual Material material { get { return m_Material != null ? m_Material : defaultMaterial; } set { m_Material = value; SetMaterialDirty(); } }
		public virtual Texture mainTexture { get { return null; } }
		public RectTransform rectTransform { get { return transform as RectTransform; } }

		/// <summary>
		/// Empty here, where uGUI queues the graphic for a mesh rebuild; nothing in this file calls
		/// OnPopulateMesh or ModifyMesh after it.
		/// </summary>
		public virtual void SetVerticesDirty() { }
		public virtual void SetMaterialDirty() { }
		public virtual void SetNativeSize() { }
		public virtual bool Raycast(Vector2 sp, Camera eventCamera) { return isActiveAndEnabled; }

		protected virtual void OnPopulateMesh(Mesh toFill) { }
		protected virtual void OnPopulateMesh(VertexHelper vh) { vh.Clear(); }
	}

	public abstract class MaskableGraphic : Graphic
	{
	}

	public abstract class BaseMeshEffect : UIBehaviour
	{
		public Graphic graphic { get { return GetComponent<Graphic>(); } }
		public virtual void ModifyMesh(Mesh mesh) { }
		public abstract void ModifyMesh(VertexHelper vh);
	}

	public class VertexHelper : IDisposable
	{
		readonly List<Vector3> m_Positions = new List<Vector3>();
		readonly List<Color32> m_Colors = new List<Color32>();
		readonly List<Vector2> m_Uv0 = new List<Vector2>();
		readonly List<int> m_Indices = new List<int>();


		public void Clear()
		{
			m_Positions.Clear();
			m_Colors.Clear();
			m_Uv0.Clear();
			m_Indices.Clear();
		}

		public void AddVert(Vector3 position, Color32 color, Vector2 uv0)
		{
			m_Positions.Add(position);
			m_Colors.Add(color);
			m_Uv0.Add(uv0);
		}

		public void AddTriangle(int idx0, int idx1, int idx2)
		{
			m_Indices.Add(idx0);
			m_Indices.Add(idx1);
			m_Indices.Add(idx2);
		}

		public void FillMesh(Mesh mesh)
		{
			mesh.Clear();
			mesh.vertices = m_Positions.ToArray();
			mesh.colors32 = m_Colors.ToArray();
			mesh.uv = m_Uv0.ToArray();
			mesh.triangles = m_Indices.ToArray();
			mesh.RecalculateBounds();
		}

		public void Dispose() { Clear(); }
	}
}
