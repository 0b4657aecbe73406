// Stand-in for NGUI's UIGrid: Reposition lays the active children out in one row or column of cellWidth/cellHeight cells.
using UnityEngine;

public class UIGrid : MonoBehaviour
{
	public enum Arrangement
	{
		Horizontal,
		Vertical,
	}

	public enum Sorting
	{
		None,
	}

	public Arrangement arrangement = Arrangement.Horizontal;
	public Sorting sorting = Sorting.None;
	public UIWidget.Pivot pivot = UIWidget.Pivot.TopLeft;
	public float cellWidth = 200f;
	public float cellHeight = 200f;
	public bool repositionNow = false;

	void Start()
	{
		Reposition();
	}

	void Update()
	{
		if (repositionNow)
		{
			repositionNow = false;
			Reposition();
		}
	}

	// Children in their order, the first at the origin; then all are shifted so that the pivot lies there.
	public void Reposition()
	{
		int n = 0;
		for (int i = 0; i < transform.childCount; ++i)
		{
			Transform t = transform.GetChild(i);
			if (!t.gameObject.activeSelf) continue;
			Vector3 p = t.localPosition;
			if (arrangement == Arrangement.Horizontal) { p.x = n * cellWidth; p.y = 0f; }
			else { p.x = 0f; p.y = -n * cellHeight; }
			t.localPosition = p;
			++n;
		}
		if (n == 0) return;
		Vector2 po = UIWidget.PivotOffset(pivot);
		float fx = arrangement == Arrangement.Horizontal ? po.x * (n - 1) * cellWidth : 0f;
		float fy = arrangement == Arrangement.Vertical ? (po.y - 1f) * (n - 1) * cellHeight : 0f;
		for (int i = 0; i < transform.childCount; ++i)
		{
			Transform t = transform.GetChild(i);
			if (!t.gameObject.activeSelf) continue;
			Vector3 p = t.localPosition;
			t.localPosition = new Vector3(p.x - fx, p.y - fy, p.z);
		}
	}
}
