// Stand-in for NGUI's UIInput (text field): the value is kept and shown on its label; no keyboard here.
using UnityEngine;

public class UIInput : MonoBehaviour
{
	public UILabel label;
	public int characterLimit = 0;

	string mValue = "";
	bool mSelected = false;

	public string value
	{
		get { return mValue; }
		set
		{
			string v = value ?? "";
			if (characterLimit > 0 && v.Length > characterLimit) v = v.Substring(0, characterLimit);
			mValue = v;
			if (label != null) label.text = v;
		}
	}

	public bool isSelected { get { return mSelected; } }

	void Awake()
	{
		if (label == null) label = GetComponentInChildren<UILabel>();
	}

	void OnSelect(bool selected)
	{
		mSelected = selected;
	}
}
