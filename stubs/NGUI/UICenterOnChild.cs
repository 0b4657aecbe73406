// Stand-in for NGUI's UICenterOnChild: moves the parent scroll view so that a child of this object sits in the middle of its clipping region.
using UnityEngine;

public class UICenterOnChild : MonoBehaviour
{
	GameObject mCenteredObject;

	public GameObject centeredObject { get { return mCenteredObject; } }

	// Centres on the active child nearest to the middle.
	public void Recenter()
	{
		UIScrollView sv = ScrollView();
		if (sv == null) return;
		Vector4 clip = sv.Clip();
		Transform best = null;
		float bestDist = float.MaxValue;
		for (int i = 0; i < transform.childCount; ++i)
		{
			Transform t = transform.GetChild(i);
			if (!t.gameObject.activeInHierarchy) continue;
			Vector3 p = UIWidget.PointIn(t, sv.transform, Vector3.zero);
			float dx = p.x - clip.x, dy = p.y - clip.y;
			float d = dx * dx + dy * dy;
			if (d < bestDist) { bestDist = d; best = t; }
		}
		if (best != null) CenterOn(best);
	}

	public void CenterOn(Transform target)
	{
		if (target == null) return;
		UIScrollView sv = ScrollView();
		if (sv != null) sv.CenterOn(UIWidget.PointIn(target, sv.transform, Vector3.zero));
		mCenteredObject = target.gameObject;
	}

	UIScrollView ScrollView()
	{
		for (Transform t = transform; t != null; t = t.parent)
		{
			UIScrollView sv = t.GetComponent<UIScrollView>();
			if (sv != null) return sv;
		}
		return null;
	}
}
