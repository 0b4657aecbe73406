/*
 * Builds an accessory item from a master protocol row and exposes it through the ItemModel
 * interface used by generic item views. The constructor copies the plain fields, turns the numeric
 * category into the Category enum, and unpacks the positional param and action arrays into a
 * CharParam and an AbilityData.
 */
using System;

[Serializable]
public class ItemAccessory : ItemModel
{
    /// <summary>
    /// Joined with the zero-padded group id in GetIconName.
    /// </summary>
    private static readonly string PREFIX_PROMOTE_IMG = "itemicon_";

	public int itemId;

    // 外部からは用はないはず....
    public string name;
    public string itemInfo;
    public int rarelity;
    public int starRare;

    public CharParam addCharParam;


    public CharBaseData.AbilityData ability;
    public Category category;
	public int sortIndex;
	public int groupId;
	public int salePrice;
	public int stackMax;
	
	public enum Category
    {
        INVALID,
        JEWEL,
        NECKLACE,
        RING,
        AMULET,
        ARTIFACT,
        LEGACY,
    }

    public ItemAccessory(ProtocolMstItemAccessory inParam)
    {
        itemId = inParam.itemId;

        name = inParam.name;
        itemInfo = inParam.itemInfo;
        rarelity = inParam.rarity;
        starRare = inParam.starRarity;
		sortIndex = inParam.sortIndex;
		salePrice = inParam.salePrice;
		stackMax = inParam.stackMax;
		// Category 0 maps to INVALID; numbers outside the declared range are kept as undeclared
		// enum values without error.
		category = (ItemAccessory.Category)inParam.category;
		groupId = inParam.groupId;

        // --- Param
        addCharParam = new CharParam();

        // Fixed positions 0 to 7 of param; fewer than eight entries throws
        // IndexOutOfRangeException. hp is truncated to int, the rest become float.
        addCharParam.hp = (int)inParam.param[0];
        addCharParam.physicsAttack = (float)inParam.param[1];
        addCharParam.magicAttack = (float)inParam.param[2];
        addCharParam.physicsDefence = (float)inParam.param[3];
        addCharParam.magicDefence = (float)inParam.param[4];
        addCharParam.physicsReduceRate = (float)inParam.param[5];
        addCharParam.magicReduceRate = (float)inParam.param[6];
        addCharParam.avoidRate = (float)inParam.param[7];

        // --- action;
        ability = new CharBaseData.AbilityData();
        // Positions 0 to 2 of action fill the ability's object name, name and text.
        ability.actionObjectName = inParam.action[0];
        ability.actionName = inParam.action[1];
        ability.actionText = inParam.action[2];
    }
	#region implement ItemModel

	public int GetItemId() { return this.itemId; }

	public ItemKind GetItemKind() { return ItemKind.ACCESSORY; }

	public string GetItemName() { return this.name; }

	public string GetItemInfo() { return this.itemInfo; }

	public int GetRarity() { return this.rarelity; }

	public int GetStackMax() { return stackMax; }

	public UIAtlas GetIconAtlas() { return DataManager.GetItemTable().itemAtlas; } 

	/// <summary>
	/// The icon follows groupId, not itemId. Example: groupId 42 gives "itemicon_00042".
	/// </summary>
	public string GetIconName() { return PREFIX_PROMOTE_IMG + this.groupId.ToString("D5"); }

	public bool IsSceneItemView() { return true; }

	public int GetSalePrice() { return this.salePrice; }

	/// <summary>
	/// Accessories have no end time, so 0 is returned.
	/// </summary>
	public long GetEndTime() { return 0;}

	#endregion
}
