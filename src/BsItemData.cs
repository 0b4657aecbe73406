/*
 * Holds an item's name, UI atlas and icon sprite name, all starting empty.
 */
using UnityEngine;

public class BsItemData
{
	public string name;

	public UIAtlas spr;

	public string sprIconName;

	public BsItemData()
	{
		this.name = string.Empty;
		this.spr = null;
		this.sprIconName = string.Empty;
	}
}
