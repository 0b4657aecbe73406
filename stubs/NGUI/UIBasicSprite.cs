// Stand-in for NGUI's UIBasicSprite, UISprite and UITexture (image widgets); drawing is inert.
using UnityEngine;

public class UIBasicSprite : UIWidget
{
	public enum Flip
	{
		Nothing,
		Horizontally,
		Vertically,
		Both,
	}

	protected Flip mFlip = Flip.Nothing;

	public float fillAmount = 1f;

	public virtual bool premultipliedAlpha { get { return false; } }
}

public class UISprite : UIBasicSprite
{
	public UIAtlas atlas;
	public string spriteName;

	public override Material material
	{
		get { return atlas != null ? atlas.spriteMaterial : base.material; }
		set { base.material = value; }
	}
}

public class UITexture : UIBasicSprite
{
}
