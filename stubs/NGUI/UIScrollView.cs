// Stand-in for NGUI's UIScrollView and UIDragScrollView: moving the content shifts the panel's clip offset; drags come as OnPress/OnDrag messages.
using UnityEngine;

public class UIScrollView : MonoBehaviour
{
	public enum ShowCondition
	{
		Always,
	}

	public delegate void OnDragNotification();

	public UIWidget.Pivot contentPivot = UIWidget.Pivot.TopLeft;
	public ShowCondition showScrollBars = ShowCondition.Always;
	public float scrollWheelFactor = 0.25f;
	public UIScrollBar horizontalScrollBar;
	public UIScrollBar verticalScrollBar;
	public OnDragNotification onStoppedMoving;

	UIPanel mPanel;
	bool mDragging;

	public UIPanel panel
	{
		get
		{
			if (mPanel == null) mPanel = GetComponent<UIPanel>();
			return mPanel;
		}
	}

	public bool isDragging { get { return mDragging; } }

	// Shows the content from the side that contentPivot names.
	public void ResetPosition()
	{
		Vector2 po = UIWidget.PivotOffset(contentPivot);
		SetDragAmount(po.x, 1f - po.y, true);
	}

	// Places the content: x 0 = left edge shown .. 1 = right edge; y 0 = top .. 1 = bottom.
	public void SetDragAmount(float x, float y, bool updateScrollbars)
	{
		Vector4 b, clip;
		if (!Bounds(out b, out clip)) return;
		Vector3 move = Vector3.zero;
		if (CanMove(true, b, clip))
		{
			float left = b.x + x * ((b.z - b.x) - clip.z);
			move.x = (left + clip.z * 0.5f) - clip.x;
		}
		if (CanMove(false, b, clip))
		{
			float top = b.w - y * ((b.w - b.y) - clip.w);
			move.y = (top - clip.w * 0.5f) - clip.y;
		}
		MoveRelative(-move, updateScrollbars);
	}

	// Scrolls by delta wheel steps: a positive delta shows what lies further right (or down).
	public void Scroll(float delta)
	{
		Vector4 b, clip;
		if (!Bounds(out b, out clip)) return;
		float d = delta * scrollWheelFactor;
		if (CanMove(true, b, clip)) MoveRelative(new Vector3(-d * clip.z, 0f, 0f), true);
		else if (CanMove(false, b, clip)) MoveRelative(new Vector3(0f, d * clip.w, 0f), true);
	}

	internal void Press(bool pressed)
	{
		mDragging = pressed;
		if (!pressed && onStoppedMoving != null) onStoppedMoving();
	}

	internal void Drag(Vector2 delta)
	{
		Vector4 b, clip;
		if (!Bounds(out b, out clip)) return;
		MoveRelative(new Vector3(CanMove(true, b, clip) ? delta.x : 0f, CanMove(false, b, clip) ? delta.y : 0f, 0f), true);
	}

	// Centres the given point of the scroll view's space in the clipping region.
	internal void CenterOn(Vector3 p)
	{
		Vector4 b, clip;
		if (!Bounds(out b, out clip)) return;
		MoveRelative(new Vector3(CanMove(true, b, clip) ? clip.x - p.x : 0f, CanMove(false, b, clip) ? clip.y - p.y : 0f, 0f), true);
	}

	// Clipping region centre and size in this object's space.
	internal Vector4 Clip()
	{
		UIPanel p = panel;
		if (p == null) return new Vector4(0f, 0f, Screen.width, Screen.height);
		return new Vector4(p.baseClipRegion.x + p.clipOffset.x, p.baseClipRegion.y + p.clipOffset.y, p.width, p.height);
	}

	// The content moves; the clip offset moves back, so the clipped area stays where it is.
	void MoveRelative(Vector3 relative, bool updateScrollbars)
	{
		transform.localPosition = transform.localPosition + relative;
		UIPanel p = panel;
		if (p != null) p.clipOffset = new Vector2(p.clipOffset.x - relative.x, p.clipOffset.y - relative.y);
		if (updateScrollbars) UpdateScrollbars();
	}

	void UpdateScrollbars()
	{
		Vector4 b, clip;
		if (!Bounds(out b, out clip)) return;
		SetBar(horizontalScrollBar, b.z - b.x, clip.z, (clip.x - clip.z * 0.5f) - b.x);
		SetBar(verticalScrollBar, b.w - b.y, clip.w, b.w - (clip.y + clip.w * 0.5f));
	}

	static void SetBar(UIScrollBar bar, float size, float view, float pos)
	{
		if (bar == null) return;
		bar.barSize = size > view ? view / size : 1f;
		bar.value = size > view ? pos / (size - view) : 0f;
	}

	// An axis moves when it has a scroll bar or the content is larger than the clipping region.
	bool CanMove(bool horizontal, Vector4 b, Vector4 clip)
	{
		if (horizontal) return horizontalScrollBar != null || (b.z - b.x) > clip.z;
		return verticalScrollBar != null || (b.w - b.y) > clip.w;
	}

	// Bounds (xMin, yMin, xMax, yMax) of the widgets under this object, in its space.
	bool Bounds(out Vector4 b, out Vector4 clip)
	{
		clip = Clip();
		b = Vector4.zero;
		UIWidget[] ws = GetComponentsInChildren<UIWidget>();
		if (ws == null || ws.Length == 0) return false;
		b = new Vector4(float.MaxValue, float.MaxValue, float.MinValue, float.MinValue);
		for (int i = 0; i < ws.Length; ++i)
		{
			Vector4 r = ws[i].RectIn(transform);
			b = new Vector4(Mathf.Min(b.x, r.x), Mathf.Min(b.y, r.y), Mathf.Max(b.z, r.z), Mathf.Max(b.w, r.w));
		}
		return true;
	}
}

public class UIDragScrollView : MonoBehaviour
{
	UIScrollView mScrollView;

	UIScrollView Find()
	{
		for (Transform t = transform; mScrollView == null && t != null; t = t.parent) mScrollView = t.GetComponent<UIScrollView>();
		return mScrollView;
	}

	void OnPress(bool pressed)
	{
		if (Find() != null) mScrollView.Press(pressed);
	}

	void OnDrag(Vector2 delta)
	{
		if (Find() != null) mScrollView.Drag(delta);
	}
}
