/*
 * Wraps a list of ItemPromoteParam for the ItemTableModel interface. SetList stores the given list
 * reference and GetList returns that same reference, so paramList stays null until SetList runs.
 * GetItem hands the ID lookup to ItemUtil.FindItemData. Initialize does nothing, and CreateEmpty
 * returns a default-constructed param.
 */
using System.Collections.Generic;

/// ////////////////////////////////////////////////
/// マスタデータ内容の制限は他を参照のこと
/// ////////////////////////////////////////////////

public class ItemPromoteTable : ItemTableModel<ItemPromoteParam>
{
	public List<ItemPromoteParam> paramList;

	// コンストラクタ
	public ItemPromoteTable()
	{
	}

	public ItemPromoteParam GetItem( int promoteId )
	{
		return ItemUtil.FindItemData<ItemPromoteParam>( paramList, promoteId );
	}

    override public void Initialize()
    {
		// 空っぽ
    }

	override public List<ItemPromoteParam> GetList()
	{
		return paramList;
	}

	override public void SetList( List<ItemPromoteParam> list )
	{
		paramList = list;
	}

	override public ItemPromoteParam CreateEmpty()
	{
		return new ItemPromoteParam();
	}
}
