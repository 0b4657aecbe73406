// Stand-in for NGUI's UILabel (text widget): text and look are kept; no font, so nothing is measured or drawn.
using UnityEngine;

public class UILabel : UIWidget
{
	public enum Effect
	{
		None,
		Outline,
	}

	public int fontSize = 16;
	public int spacingX = 0;
	public Effect effectStyle = Effect.None;
	public Color effectColor = Color.black;
	public Color gradientTop = Color.white;
	public Color gradientBottom = Color.white;

	string mText = "";

	public string text
	{
		get { return mText; }
		set { mText = value ?? ""; }
	}

	// With no font there is nothing to measure: the text is taken to fit as it is.
	public bool Wrap(string text, out string final)
	{
		final = text;
		return true;
	}
}
