using System;


/// <summary>
/// ミコの魂の能力データ
/// </summary>
public class PvpAbilityData : ProjectBehaviour
{
	/// <summary>
	/// Ability master record attached to a component.
	/// </summary>
	public ItemPvpAbility param;

// Serializableクラスに必ずInitializeを実装
	public override void Initialize()
	{
	}
}

/// <summary>
/// An ability wrapped as an accessory item; it has no icon, cannot be sold and never expires.
/// </summary>
[System.Serializable]
public class ItemPvpAbility : ItemModel
{
	public int itemId;							// ID
	public CharBaseData.AbilityData ability;

	/// <summary>
	/// コンストラクタ
	/// </summary>
	public ItemPvpAbility(ItemPvpAbility inParam)
	{
		itemId = inParam.itemId;

		ability = new CharBaseData.AbilityData(inParam.ability);
	}

	/// <summary>
	/// アイテムID取得
	/// </summary>
	/// <returns></returns>
	public int GetItemId()
	{
		return itemId;
	}

	/// <summary>
	/// アイテム種別取得
	/// </summary>
	/// <returns></returns>
	public ItemKind GetItemKind()
	{
		return ItemKind.ACCESSORY;
	}

	/// <summary>
	/// アイテム名取得
	/// </summary>
	/// <returns></returns>
	public string GetItemName()
	{
		return ability.actionName;
	}

	/// <summary>
	/// アイテム説明文取得
	/// </summary>
	/// <returns></returns>
	public string GetItemInfo()
	{
		return ability.actionText;
	}

	/// <summary>
	/// レア度取得
	/// </summary>
	/// <returns></returns>
	public int GetRarity()
	{
		return 0;
	}

	/// <summary>
	/// スタック数
	/// </summary>
	/// <returns></returns>
	public int GetStackMax()
	{
		return 999;
	}

	/// <summary>
	/// アイコンスプライト返却
	/// </summary>
	/// <returns></returns>
	public UIAtlas GetIconAtlas()
	{
		return null;
	}

	/// <summary>
	/// アイコンスプライトのファイル名返却
	/// </summary>
	/// <returns></returns>
	public string GetIconName()
	{
		return string.Empty;
	}

	/// <summary>
	/// 売却時に表示が出るかを返却
	/// </summary>
	/// <returns></returns>
	public bool IsSceneItemView()
	{
		return false;
	}

	/// <summary>
	/// アイテムの売却価格
	/// </summary>
	/// <returns></returns>
	public int GetSalePrice()
	{
		return 0;
	}

	/// <summary>
	/// アイテムの使用期限（期限切れアイテムは非表示対象なので
	/// 無制限ならば0）
	/// </summary>
	/// <returns></returns>
	public long GetEndTime()
	{
		return 0;
	}
}
