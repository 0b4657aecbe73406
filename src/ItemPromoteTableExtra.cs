/*
 * Same shape as ItemPromoteTable but over ItemPromoteParamExtra. SetList keeps the caller's list
 * reference, and GetList returns it unchanged. GetItem passes that list and the ID to
 * ItemUtil.FindItemData. Initialize is empty, so nothing is ready until SetList is called.
 * CreateEmpty returns a new parameterless ItemPromoteParamExtra.
 */
using System.Collections.Generic;

/// ////////////////////////////////////////////////
/// マスタデータ内容の制限は他を参照のこと
/// ////////////////////////////////////////////////

public class ItemPromoteTableExtra : ItemTableModel<ItemPromoteParamExtra>
{
	public List<ItemPromoteParamExtra> paramList;

	// コンストラクタ
	public ItemPromoteTableExtra()
	{
	}

	public ItemPromoteParamExtra GetItem( int itemId )
	{
		return ItemUtil.FindItemData<ItemPromoteParamExtra>( paramList, itemId );
	}

    override public void Initialize()
    {
		// 空っぽ
    }

	override public List<ItemPromoteParamExtra> GetList()
	{
		return paramList;
	}

	override public void SetList( List<ItemPromoteParamExtra> list )
	{
		paramList = list;
	}

	override public ItemPromoteParamExtra CreateEmpty()
	{
		return new ItemPromoteParamExtra();
	}
}
