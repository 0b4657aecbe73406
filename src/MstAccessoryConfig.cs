/*
 * Gives the per-rarity counts used by accessory actions. Expansion counts come from a separate
 * array for each character rarity and are indexed by equipment slot. Recovery counts come from one
 * array indexed by the accessory's star rarity.
 */
using UnityEngine;


//	アクセサリコンフィグマスタ
public class MstAccessoryConfig
{
	// レアリティ別拡張アイテム数
	public int[]			expansionItemNumC;
	public int[]			expansionItemNumUC;
	public int[]			expansionItemNumR;
	public int[]			expansionItemNumSR;
	public int[]			expansionItemNumSSR;

	// レアリティ別回復アイテム数
	public int[]			recoveryItemNumByRare;
	public int[]			recoverySubItemNumByRare;


	// レアリティ／装備枠から拡張アイテム数を取得
	public int GetExpansionItemNum( CharController.RARELITY rare, int equipIndex )
	{
		// Slot 0 needs no expansion items. Slots 1 and up map to array element slot minus one.
		if (equipIndex == 0)
			return 0;

		int[] items = null;
		// A rarity with no case, or an array left null, falls through to 0.
		switch( rare )
		{
		case CharController.RARELITY.C:		items = expansionItemNumC;		break;
		case CharController.RARELITY.UC:	items = expansionItemNumUC;		break;
		case CharController.RARELITY.R:		items = expansionItemNumR;		break;
		case CharController.RARELITY.SR:	items = expansionItemNumSR;		break;
		case CharController.RARELITY.SSR:	items = expansionItemNumSSR;	break;
		}

		// Example: rarity R with slot 2 reads expansionItemNumR[1]. The array needs at least
		// equipIndex elements.
		if (items != null)
			return items[equipIndex - 1];

		return 0;
	}

	public int GetRecoveryItemNum( ItemAccessory item, bool isSubCost )
	{
		if (item == null)
			return 0;

		// starRare is 1-based, so starRare 3 reads element 2. isSubCost picks the sub-cost array.
		return isSubCost ? recoverySubItemNumByRare[item.starRare - 1] : recoveryItemNumByRare[item.starRare - 1];
	}
}
