/*
 * Defines the item kinds and maps item ids to them. ItemUtil's static constructor builds a table
 * of range starts in ascending id order, and GetItemKind finds the range an id falls in.
 * GetItemModel uses that kind to pick which ItemTable dictionary holds the item's model.
 * itemKindSortOrder lists, in order, the kinds that take part in sorting. The remaining helpers
 * search model lists, test item flag bits and expand preset items into their contents.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// アイテムの種類定義
/// </summary>
// 使われていないものは残す
public enum ItemKind
{
	INVALID = 0,	//不正

	CHARA = 1,   //キャラクタ
	PROMOTE = 2,   //昇格素材
	PROMOTE_EXTRA = 3,   //親密度マテリアル
	SKILL_LEVEL = 5,   //昇格限界突破

    USER_PARAM = 100, //ユーザ所持データ

    GACHA_TICKET = 200, //ガチャチケット
    SUTAMINA = 201, //スタミナ
    CONTINUE = 202, //コンティニュー
    QUEST_KEY = 203, //クエストキー
    HERO_EXP = 204, //英雄エキス
    HERO_LIMIT_OVER = 205, //英雄剣
    MIKO_PRESENT = 206, //巫女からのプレゼント
    CITY_MATERIAL = 207, //街用のロマンアイテム
	EVENT = 208,					 // イベントアイテム(イベント共通)
	
	PVP_LOTTERY_CARD	= 209,		// PvPくじ引きアイテム
	
	CHAT = 300, //チャット
    USER_STATUS = 301,//アバター着せ替え
    FACILITY = 302, //施設解放
    NICKNAME = 303, //二つ名

    PRESET = 400, //複数のアイテムを含むパックなどといったアイテム
	
	ACS_COMMON = 500,     //アクセサリー
	ACS_MATERIAL = 501,   //アクセサリー素材
	ACCESSORY = 502,	  //装備可能アクセサリー
	ACS_RECIPE = 503,	  //装備可能アクセサリーのレシピ

    USER_PARAM_LIMIT = 600,	//制限付きユーザーパラメータ

    PVP_ABILITY = 700, //PvP用PVPアビリティパラメータ

	TMP_INVALID = 999, // 本来プラスすべきではない仮属性

	/// <summary>
	/// MAX only closes the last range in the table; GetItemKind never returns it.
	/// </summary>
	MAX = 1000 // 範囲判定の終端
}

public class ItemUtil
{
	/// <summary>
	/// Pairs a kind with the first id of its range. The range runs up to the next entry's startId
	/// minus one.
	/// </summary>
	private class ItemKindData
	{
		public ItemKind kind;
		public int startId;
		public ItemKindData( ItemKind kind, int startId )
		{
			this.kind = kind;
			this.startId = startId;
		}
	}
	/// <summary>
	/// Must stay in ascending startId order, because GetItemKind stops at the first larger start.
	/// </summary>
	private static readonly ItemKindData[] itemKindRange;
	
	public static readonly List<ItemKind> itemKindSortOrder;
	
	/// <summary>
	/// From the table: ids 10001 to 20000 are PROMOTE and ids 20299 to 20300 are CONTINUE.
	/// PROMOTE_EXTRA ids start at 120001 even though its enum value is 3.
	/// </summary>
	static ItemUtil()
	{
		// ここはちゃんと小さい順に並んでないと、ItemKindが正しく得られない
		itemKindRange = new ItemKindData[]{
			new ItemKindData( ItemKind.INVALID				, 0 ),
            new ItemKindData( ItemKind.CHARA				, 1 ),
            new ItemKindData( ItemKind.PROMOTE				, 10001 ),
			new ItemKindData( ItemKind.USER_PARAM			, 20001 ),
			new ItemKindData( ItemKind.GACHA_TICKET			, 20101 ),
			new ItemKindData( ItemKind.SUTAMINA				, 20201 ),
			new ItemKindData( ItemKind.CONTINUE				, 20299 ),
			new ItemKindData( ItemKind.QUEST_KEY			, 20301 ),
			new ItemKindData( ItemKind.HERO_EXP				, 20401 ),
			new ItemKindData( ItemKind.HERO_LIMIT_OVER		, 20501 ),
			new ItemKindData( ItemKind.MIKO_PRESENT			, 20601 ),
			new ItemKindData( ItemKind.CITY_MATERIAL		, 21001 ),
			new ItemKindData( ItemKind.EVENT				, 22001 ), // イベントアイテム(イベント共通)
			new ItemKindData( ItemKind.CHAT					, 30001 ),
            new ItemKindData( ItemKind.USER_STATUS			, 35001 ),
            new ItemKindData( ItemKind.FACILITY				, 40001 ),
            new ItemKindData( ItemKind.NICKNAME				, 50001 ),
            new ItemKindData( ItemKind.PRESET				, 70001 ),
			new ItemKindData( ItemKind.ACS_COMMON			, 80001 ),
			new ItemKindData( ItemKind.ACS_MATERIAL			, 81001 ),
			new ItemKindData( ItemKind.ACCESSORY			, 82001 ),
			new ItemKindData( ItemKind.ACS_RECIPE			, 90001 ),
			new ItemKindData( ItemKind.USER_PARAM_LIMIT		, 100001 ),
			new ItemKindData( ItemKind.PVP_ABILITY			, 110001 ),
			new ItemKindData( ItemKind.PROMOTE_EXTRA		, 120001 ),
			new ItemKindData( ItemKind.SKILL_LEVEL			, 125001 ),
			new ItemKindData( ItemKind.TMP_INVALID			, 130001 ),
			new ItemKindData( ItemKind.PVP_LOTTERY_CARD		, 200001 ),
			new ItemKindData( ItemKind.MAX					, 300001 ), // ここは出力対象外
		};
		
		// ソーティング対象のアイテムIDのリスト
		List<ItemKind> itemKindSortOrder1 = new List<ItemKind>();
		// Kinds missing from this list, such as CHARA, CHAT or ACCESSORY, have no place in the
		// sort order.
		itemKindSortOrder1.Add( ItemKind.USER_PARAM			);		 // ゴールドと石の表示を変えたいぜ。
		itemKindSortOrder1.Add( ItemKind.USER_PARAM_LIMIT	);		 // 制限付きユーザーパラメータ
		itemKindSortOrder1.Add( ItemKind.SUTAMINA			);
		itemKindSortOrder1.Add( ItemKind.GACHA_TICKET		);
		itemKindSortOrder1.Add( ItemKind.QUEST_KEY			);
		itemKindSortOrder1.Add( ItemKind.CITY_MATERIAL		);
		itemKindSortOrder1.Add( ItemKind.MIKO_PRESENT		);
		itemKindSortOrder1.Add( ItemKind.PROMOTE			);		 // 昇華アイテムを扱うよになのだ～
		itemKindSortOrder1.Add( ItemKind.PROMOTE_EXTRA		);		 // 親密度アイテムを扱うよになのだ～
		itemKindSortOrder1.Add( ItemKind.SKILL_LEVEL		);		 // スキルレベルアイテムを扱うよになのだ～
		itemKindSortOrder1.Add( ItemKind.HERO_EXP			);		 // 英雄エキス
		itemKindSortOrder1.Add( ItemKind.HERO_LIMIT_OVER	);		 // 英雄剣
		itemKindSortOrder1.Add( ItemKind.EVENT				);		 // イベントアイテム(イベント共通)
		// ソーティング対象のアクセサリーには全部含めるよね
		itemKindSortOrder1.Add( ItemKind.ACS_COMMON			);
		itemKindSortOrder1.Add( ItemKind.ACS_MATERIAL		);
		
		// ソートアイテムのIDリスト
		itemKindSortOrder = itemKindSortOrder1;
	}
	
	// アイテムIDから種類を返す
	public static ItemKind GetItemKind( int itemId )
	{
		// Keeps the last entry whose start is not above itemId and returns its kind when the first
		// larger start appears. For 20300, SUTAMINA 20201 and CONTINUE 20299 qualify but QUEST_KEY
		// 20301 does not, so CONTINUE is returned.
		ItemKind kind = ItemKind.INVALID;
		// Seeding with entry 0 makes a negative id return INVALID at the first comparison.
		ItemKindData prevData = itemKindRange[ 0 ];
		foreach(ItemKindData data in itemKindRange)
		{
			if( data.startId <= itemId ){
				prevData = data;
			}else{
				kind = prevData.kind;
				break;
			}
		}
		
		// An id of 300001 or more never meets a larger start, so the loop ends without a break and
		// INVALID is returned.
		return kind;
	}

    // IDを元にデータ作成
	public static ItemModel GetItemModel(int itemId)
	{
        // The result is null when the kind's dictionary lacks the id.
        ItemTable itemTable = DataManager.GetItemTable();
        ItemKind kind = GetItemKind(itemId);
        ItemModel model = null;
        switch (kind)
        {
            // 本来ここでプリミティブ属性を足すのはおかしいが、
            // 部隊編成使用で過去の部隊を作っている為正しく得られないので暫定措置とする
        	case ItemKind.CHARA:
                // Character models come from CharUtil rather than from ItemTable.
                model = CharUtil.GetCharaBaseData(itemId);
                break;
            case ItemKind.PROMOTE:
                if (itemTable.itemPromoteTable.ContainsKey(itemId) == false)
                {
                    break;
                }
                model = itemTable.itemPromoteTable[itemId];
                break;
            case ItemKind.USER_PARAM:
                if (itemTable.itemUserParamTable.ContainsKey(itemId) == false)
                {
                    break;
                }
                model = itemTable.itemUserParamTable[itemId];
                break;
            case ItemKind.GACHA_TICKET:
                if (itemTable.itemGachaTicketTable.ContainsKey(itemId) == false)
                {
                    break;
                }
                model = itemTable.itemGachaTicketTable[itemId];
                break;
            case ItemKind.SUTAMINA:
                if (itemTable.itemStaminaTable.ContainsKey(itemId) == false)
                {
                    break;
                }
                model = itemTable.itemStaminaTable[itemId];
                break;
            case ItemKind.CONTINUE:
                if (itemTable.itemContinueTable.ContainsKey(itemId) == false)
                {
                    break;
                }
                model = itemTable.itemContinueTable[itemId];
                break;
            case ItemKind.QUEST_KEY:
                if (itemTable.itemQuestKeyTable.ContainsKey(itemId) == false)
                {
                    break;
                }
                model = itemTable.itemQuestKeyTable[itemId];
                break;
            case ItemKind.HERO_EXP:
                if (itemTable.itemHeroExpTable.ContainsKey(itemId) == false)
                {
                    break;
                }
                model = itemTable.itemHeroExpTable[itemId];
                break;
            case ItemKind.HERO_LIMIT_OVER:
                if (itemTable.itemHeroLimitOverTable.ContainsKey(itemId) == false)
                {
                    break;
                }
                model = itemTable.itemHeroLimitOverTable[itemId];
                break;
            case ItemKind.MIKO_PRESENT:
                if (itemTable.itemMikoPresentTable.ContainsKey(itemId) == false)
                {
                    break;
                }
                model = itemTable.itemMikoPresentTable[itemId];
                break;
            case ItemKind.CHAT:
            case ItemKind.FACILITY:
            case ItemKind.NICKNAME:
                // These kinds have no master table, so a new ItemNoEntityParam is made on every
                // call.
                model = new ItemNoEntityParam(itemId);
                break;
			case ItemKind.PRESET:
				if(itemTable.itemPresetTable.ContainsKey(itemId) == false)break;
				model = itemTable.itemPresetTable[itemId];
				break;
			case ItemKind.ACCESSORY:
				if(itemTable.itemAccessoryTable.ContainsKey(itemId) == false)break;
				model = itemTable.itemAccessoryTable[itemId];
				break;
			case ItemKind.ACS_RECIPE:
				if(itemTable.itemAcsRecipeTable.ContainsKey(itemId) == false)break;
				model = itemTable.itemAcsRecipeTable[itemId];
				break;
			case ItemKind.PVP_ABILITY:
				//バトルデータからアビリティ情報を登録する
				{
					// Before the lookup, the battle data object for the id is loaded. If it
					// carries a PvpAbilityData, its param is registered, so the table can gain the
					// entry during this same call.
					Object charaObject = AssetManager.GetInstance().GetCharBattleDataObject(itemId);
					if (charaObject != null)
					{
						PvpAbilityData cd = ((GameObject)charaObject).GetComponent<PvpAbilityData>();
						if (cd != null)
						{
							itemTable.SetPvpAbility(cd.param);
						}
					}	
				}
				if (itemTable.itemPvpAbilityTable.ContainsKey(itemId) == false)
				{
					 break;
				}	
				model = itemTable.itemPvpAbilityTable[itemId];
				break;
			case ItemKind.PVP_LOTTERY_CARD:
				if(itemTable.itemLotteryPvpMedium.ContainsKey(itemId) == false)break;
				model = itemTable.itemLotteryPvpMedium[itemId];
				break;
			case ItemKind.PROMOTE_EXTRA:
				if(itemTable.itemPromoteExtraTable.ContainsKey(itemId) == false)break;
				model = itemTable.itemPromoteExtraTable[itemId];
				break;

            // Kinds without a case, such as CITY_MATERIAL, EVENT or INVALID, fall back to
            // itemUserParamTable, which also holds the ItemDef defaults.
            default:
                if (itemTable.itemUserParamTable.ContainsKey(itemId) == false)
                {
                    break;
                }
                model = itemTable.itemUserParamTable[itemId];
                break;
        }
		return model;
	}

    /// <summary>
    /// 指定されたIdのアイテムを検索する
    /// </summary>
    public static T FindItemData<T>(List<T> list, int itemId) where T : ItemModel
    {
        // Scans the whole list without stopping, so with duplicate ids the last match is returned.
        // No match gives default(T), which is null for reference types.
        T data = default(T);
        foreach(T check in list)
        {
            if (check.GetItemId() != itemId)
            {
                continue;
            }
            data = check;
        }
        return data;
    }

    /// <summary>
    /// アイテムのフラグ数チェック
    /// </summary>
    public static bool IsItemFlag(int flag, ItemFlagKind kind)
    {
        // Tests the bit at position kind. For a kind value of 3 the mask is 8, so flag 10 (binary
        // 1010) passes and flag 5 does not.
        return ((flag & (1 << (int)kind)) != 0) ? true : false;
    }
    
    /// <summary>
    /// プリセットアイテムを展開したアイテムリストを作成する
    /// </summary>
    /// <param name="itemId">アイテムID</param>
    /// <param name="itemNum">個数</param>
    /// <returns>アイテムリスト</returns>
    public static List<ItemData> CreateItemListByPreset(int itemId, int itemNum)
    {
        List<ItemData> list = new List<ItemData>();
        // Only ids with preset master data are expanded; any other id comes back as a one-entry
        // list with the given id and count.
        ProtocolMstItemPresetData preset = CloneMstManager.GetInstance().GetItemPresetData(itemId);

        if (preset != null)
        {
            for (int i = 0; i < preset.presetItemId.Length; ++i )
            {
                // Zero ids mark unused slots and are skipped. presetItemNum must be at least as
                // long as presetItemId.
                if (preset.presetItemId[i] != 0)
                {
                    // Slot counts are scaled by itemNum, so a slot of 5 with itemNum 3 yields 15.
                    list.Add(new ItemData(preset.presetItemId[i], preset.presetItemNum[i] * itemNum));
                }
            }
        }
        else
        {
            list.Add(new ItemData(itemId, itemNum));
        }

        return list;
    }

}
