// Stand-in for NGUI's UISlider and UIScrollBar: a 0..1 value whose change runs onChange; drawing is inert.
using System.Collections.Generic;
using UnityEngine;

public class UISlider : MonoBehaviour
{
	public List<EventDelegate> onChange = new List<EventDelegate>();

	float mValue = 0f;

	public float value
	{
		get { return mValue; }
		set
		{
			float v = Mathf.Clamp01(value);
			if (mValue == v) return;
			mValue = v;
			EventDelegate.Execute(onChange);
		}
	}
}

public class UIScrollBar : UISlider
{
	// Share of the bar that the handle covers (0..1).
	public float barSize = 1f;
}
