// Stand-in for NGUI's UIWidget (base of labels, sprites and textures): colour, size, depth, pivot; drawing is inert.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	public enum Pivot
	{
		TopLeft,
		Top,
		TopRight,
		Left,
		Center,
		Right,
		BottomLeft,
		Bottom,
		BottomRight,
	}

	public delegate void OnPostFillCallback(UIWidget widget, int bufferOffset, BetterList<Vector3> verts, BetterList<Vector2> uvs, BetterList<Color32> cols);

	public OnPostFillCallback onPostFill;
	public Color color = Color.white;
	public Pivot pivot = Pivot.Center;
	public int width = 100;
	public int height = 100;
	public int depth = 0;

	Material mMaterial;
	Texture mTexture;
	Shader mShader;

	public float alpha
	{
		get { return color.a; }
		set { color.a = value; }
	}

	// Nothing is drawn here, so a widget never has a draw call.
	public UIDrawCall drawCall { get { return null; } }

	public Vector2 pivotOffset { get { return PivotOffset(pivot); } }

	public virtual Material material
	{
		get { return mMaterial; }
		set { mMaterial = value; }
	}

	public virtual Texture mainTexture
	{
		get { return mTexture; }
		set { mTexture = value; }
	}

	public virtual Shader shader
	{
		get { return mShader; }
		set { mShader = value; }
	}

	public virtual void MarkAsChanged() { }

	public virtual void MakePixelPerfect() { }

	// Called by the drawing, which is inert here.
	public virtual void OnFill(BetterList<Vector3> verts, BetterList<Vector2> uvs, BetterList<Color32> cols) { }

	protected virtual void OnEnable() { }

	protected virtual void OnUpdate() { }

	protected void Update()
	{
		OnUpdate();
	}

	// Where the pivot lies in the widget: x from the left, y from the bottom (0..1).
	internal static Vector2 PivotOffset(Pivot p)
	{
		float x = (p == Pivot.TopLeft || p == Pivot.Left || p == Pivot.BottomLeft) ? 0f
			: (p == Pivot.TopRight || p == Pivot.Right || p == Pivot.BottomRight) ? 1f : 0.5f;
		float y = (p == Pivot.BottomLeft || p == Pivot.Bottom || p == Pivot.BottomRight) ? 0f
			: (p == Pivot.TopLeft || p == Pivot.Top || p == Pivot.TopRight) ? 1f : 0.5f;
		return new Vector2(x, y);
	}

	// A point of t's local space in root's local space (positions and scales; rotation is ignored).
	internal static Vector3 PointIn(Transform t, Transform root, Vector3 p)
	{
		for (; t != null && t != root; t = t.parent)
		{
			Vector3 s = t.localScale;
			Vector3 o = t.localPosition;
			p = new Vector3(p.x * s.x + o.x, p.y * s.y + o.y, p.z * s.z + o.z);
		}
		return p;
	}

	// The widget's rectangle in root's local space: (xMin, yMin, xMax, yMax).
	internal Vector4 RectIn(Transform root)
	{
		Vector2 po = pivotOffset;
		Vector3 a = PointIn(transform, root, new Vector3(-po.x * width, -po.y * height, 0f));
		Vector3 b = PointIn(transform, root, new Vector3((1f - po.x) * width, (1f - po.y) * height, 0f));
		return new Vector4(Mathf.Min(a.x, b.x), Mathf.Min(a.y, b.y), Mathf.Max(a.x, b.x), Mathf.Max(a.y, b.y));
	}
}
