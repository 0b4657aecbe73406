// Stand-in for NGUI's UIPanel, UIRoot and UIDrawCall: depth, clipping region and offset are kept; nothing is rendered.
using System.Collections.Generic;
using UnityEngine;

public class UIPanel : MonoBehaviour
{
	public int depth = 0;
	public int sortingOrder = 0;
	// Clipping region (centre x, y, size z, w) in the panel's space; a zero size means no clipping.
	public Vector4 baseClipRegion = Vector4.zero;
	public Vector2 clipOffset = Vector2.zero;

	public float width { get { return baseClipRegion.z > 0f ? baseClipRegion.z : Screen.width; } }

	public float height { get { return baseClipRegion.w > 0f ? baseClipRegion.w : Screen.height; } }

	public List<UIWidget> widgets { get { return new List<UIWidget>(GetComponentsInChildren<UIWidget>()); } }

	// True when the widget overlaps the clipping region (always, without clipping).
	public bool IsVisible(UIWidget w)
	{
		if (w == null) return false;
		if (baseClipRegion.z <= 0f || baseClipRegion.w <= 0f) return true;
		Vector4 r = w.RectIn(transform);
		float cx = baseClipRegion.x + clipOffset.x;
		float cy = baseClipRegion.y + clipOffset.y;
		return r.z >= cx - baseClipRegion.z * 0.5f && r.x <= cx + baseClipRegion.z * 0.5f
			&& r.w >= cy - baseClipRegion.w * 0.5f && r.y <= cy + baseClipRegion.w * 0.5f;
	}
}

public class UIRoot : MonoBehaviour
{
	public bool fitWidth;
	public bool fitHeight;
}

public class UIDrawCall : MonoBehaviour
{
	public Material dynamicMaterial { get; private set; }

	// No draw calls are made here, so there is nothing to release.
	public static void ReleaseInactive() { }
}
