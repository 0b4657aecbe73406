// Stand-in for NGUI's UIAtlas and UISpriteData: an atlas material and its list of sprite rectangles.
using System.Collections.Generic;
using UnityEngine;

public class UISpriteData
{
	public string name;
	public int x;
	public int y;
	public int width;
	public int height;
}

public class UIAtlas : MonoBehaviour
{
	// Properties, so that ProjectUtil.CopyComponent copies them.
	public Material spriteMaterial { get; set; }
	public List<UISpriteData> spriteList { get; set; }

	public Texture texture { get { return spriteMaterial != null ? spriteMaterial.mainTexture : null; } }

	public bool premultipliedAlpha
	{
		get { return spriteMaterial != null && spriteMaterial.shader != null && spriteMaterial.shader.name.Contains("Premultiplied"); }
	}

	public UISpriteData GetSprite(string name)
	{
		if (spriteList == null) return null;
		for (int i = 0; i < spriteList.Count; ++i)
		{
			if (spriteList[i].name == name) return spriteList[i];
		}
		return null;
	}
}
