/*
 * Keeps the client's item data: master tables keyed by item id, which Initialize builds from
 * loaded master lists, and per-kind tables of the player's counts. The network callbacks wired in
 * RequestData fill the count tables. SetUserItem and SetUserItemList record each count in
 * userItemCommonData, then SetUserItemByKind sends it to a kind table or to UserData fields, based
 * on the kind of the item's model. ClearData releases the scene objects, and Initialize later
 * rebuilds them along with the tables that ClearData drops.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ItemTable : BaseData
{
	//初期化フラグ
	public bool isInit = false;

	// シーン上配置用
	private GameObject mItemTableScene = null;
	/// <summary>
	/// Created on first access as an inactive object named ItemTable, then reused. The copied atlas
	/// component and the instantiated icon set are attached to it. ClearData destroys it, so the
	/// next access makes a fresh one.
	/// </summary>
	private GameObject ItemTableScene
	{
		get
		{
			if (mItemTableScene == null)
			{
				mItemTableScene = new GameObject("ItemTable");
				mItemTableScene.SetActive(false);
			}
			return mItemTableScene;
		}
	}

    // マスタアイテム----
    public Dictionary<int, ItemPromoteParam> itemPromoteTable;
    /// <summary>
    /// Holds the ItemDef defaults plus the item master. GetItemModel also falls back to this table
    /// for any kind it has no case for.
    /// </summary>
    public Dictionary<int, ItemCommonData> itemUserParamTable;
    public Dictionary<int, ItemGachaTicket> itemGachaTicketTable;
    public Dictionary<int, ItemStamina> itemStaminaTable;
    public Dictionary<int, ItemContinue> itemContinueTable;
    public Dictionary<int, ItemQuestKey> itemQuestKeyTable;
    public Dictionary<int, ItemHeroExp> itemHeroExpTable;
    public Dictionary<int, ItemHeroLimitOver> itemHeroLimitOverTable;
    public Dictionary<int, ItemMikoPresent> itemMikoPresentTable;
	
    public Dictionary<int, ItemNoEntityParam> itemPresetTable;			   //プリセットアイテム
	public Dictionary<int, ItemAccessory> itemAccessoryTable;			   //装備可能アクセサリー
	public Dictionary<int, ItemAcsRecipe> itemAcsRecipeTable;              //装備可能アクセサリーのレシピ
	public Dictionary<int, ItemPvpAbility> itemPvpAbilityTable;			   //PvP用ユニット性能テーブル
	public Dictionary<int, ItemLotteryPvpMedium> itemLotteryPvpMedium;     //PvPくじ引き景品テーブル
	public Dictionary<int, ItemPromoteParamExtra> itemPromoteExtraTable;   //親密度マデータ
	
    // アトラス
    public UIAtlas itemAtlas = null;
    public GameObject itemIcon = null;

    //ローカルユーザ情報---------
    //普通のアイテム
    //所持数を保存している。
    //key:itemId value:ItemData
    public Dictionary<int, ItemData> userItemCommonData;

    //各種所持アイテム
    //所持数を保存している。
    //key:itemId value:ItemData
    public Dictionary<int, ItemData> userItemPromote;	//昇格アイテム
    public Dictionary<int, ItemData> userItemGachaTicket;
    public Dictionary<int, ItemData> userItemStamina;
    public Dictionary<int, ItemData> userItemContinue;
    public Dictionary<int, ItemData> userItemQuestKey;
    public Dictionary<int, ItemData> userItemHeroExp;
    public Dictionary<int, ItemData> userItemHeroLimitOver;
    public Dictionary<int, ItemData> userItemMikoPresent;
	public Dictionary<int, ItemData> userItemAccessory;		//アクセサリー用ユーザーアイテム

    /// <summary>
    /// Receives the currency, material and chat values that SetUserItemByKind sends here.
    /// </summary>
    public UserData userData;

    //--------------------------------

    //------------------------------
    //コンストラクタ
    //------------------------------
    public ItemTable(UserData user)
    {
        // Only these tables are allocated here. itemPromoteTable, itemPresetTable,
        // itemAcsRecipeTable, itemLotteryPvpMedium and itemPromoteExtraTable stay null until
        // Initialize loads their master data, so Initialize must run before GetItemModel looks up
        // those kinds.
        itemUserParamTable = new Dictionary<int, ItemCommonData>();
        itemGachaTicketTable = new Dictionary<int, ItemGachaTicket>();
        itemStaminaTable = new Dictionary<int, ItemStamina>();
        itemContinueTable = new Dictionary<int, ItemContinue>();
        itemQuestKeyTable = new Dictionary<int, ItemQuestKey>();
        itemHeroExpTable = new Dictionary<int, ItemHeroExp>();
        itemHeroLimitOverTable = new Dictionary<int, ItemHeroLimitOver>();
        itemMikoPresentTable = new Dictionary<int, ItemMikoPresent>();
		itemAccessoryTable = new Dictionary<int, ItemAccessory>();
		itemPvpAbilityTable = new Dictionary<int, ItemPvpAbility>();
		
        userItemCommonData = new Dictionary<int, ItemData>();
        userItemPromote = new Dictionary<int, ItemData>();
        userItemGachaTicket = new Dictionary<int, ItemData>();
        userItemStamina = new Dictionary<int, ItemData>();
        userItemContinue = new Dictionary<int, ItemData>();
        userItemQuestKey = new Dictionary<int, ItemData>();
        userItemHeroExp = new Dictionary<int, ItemData>();
        userItemHeroLimitOver = new Dictionary<int, ItemData>();
        userItemMikoPresent = new Dictionary<int, ItemData>();
		userItemAccessory = new Dictionary<int, ItemData>();
		
		userData = user;
        isInit = false;
    }

    //------------------------------
	//アイテムテーブルのデータを消去
    //------------------------------
    public void ClearData()
    {
        // Only these two tables, the atlas and the icon are dropped. The other master and user
        // tables keep their contents.
        itemPromoteTable = null;
        itemPresetTable = null;
        itemAtlas = null;
        itemIcon = null;
		if (mItemTableScene != null)
		{
			// Destroying the holder also removes the atlas copy and icon set attached to it.
			// Nulling the field lets ItemTableScene create a new holder on its next access.
			UnityEngine.Object.Destroy(mItemTableScene);
			mItemTableScene = null;
		}
    }

    //------------------------------
    //初期化
    //------------------------------
    public void Initialize()
    {
        //アトラスだけアトラスを用いてマスターに登録
        GameObject AtlasObject = (GameObject)AssetUtil.GetAssetBundle("ItemIcon_2");
        // A missing bundle, or a bundle without a UIAtlas, leaves itemAtlas as it was and logs no
        // error.
        UIAtlas atlas = AtlasObject == null ? null : AtlasObject.GetComponent<UIAtlas>();
        if (atlas != null)
        {
			// The kept atlas is the one ProjectUtil.CopyComponent returns for the holder object,
			// not the bundle's own component.
			itemAtlas = (UIAtlas)ProjectUtil.CopyComponent(ItemTableScene, atlas);
            // 一時保持のみに使うためインスペクタには出さない
            itemAtlas.hideFlags = HideFlags.HideInInspector;
        }
        // Placed under the holder's transform and given a fixed name.
        itemIcon = AssetUtil.InstantiateAssetBundle("ItemIcon_Set", ItemTableScene.transform);
        itemIcon.name = "ItemIcon_Set";

        //昇格テーブル読み込み
        if (CloneMstManager.GetInstance().cloneMstData.mCharaPromoteParamData.IsLoadFinish())
        {
            itemPromoteTable = new Dictionary<int, ItemPromoteParam>();
            List<ProtocolMstCharaPromoteParam> promoteList = CloneMstManager.GetInstance().cloneMstData.mCharaPromoteParamData.getList();
            for (int i = 0; i < promoteList.Count; ++i)
            {
                itemPromoteTable.Add(promoteList[i].promoteId, new ItemPromoteParam(promoteList[i]));
            }
        }
        else
        {
            Debug.LogError("データ取得失敗");
        }
		
		//プリセットテーブル読み込み
        if (CloneMstManager.GetInstance().cloneMstData.mItemPreset.IsLoadFinish())
        {
            itemPresetTable = new Dictionary<int, ItemNoEntityParam>();
            List<ProtocolMstItemPresetData> presetList = CloneMstManager.GetInstance().cloneMstData.mItemPreset.getList();
            for (int i = 0; i < presetList.Count; ++i)
            {
                itemPresetTable.Add(presetList[i].itemId, new ItemNoEntityParam(presetList[i]));
            }
        }
        else
        {
            Debug.LogError("データ取得失敗");
        }
		
		// 装備可能アクセサリーのレシピテーブル
		if( CloneMstManager.GetInstance().cloneMstData.mItemAcsRecipe.IsLoadFinish() ) {
			itemAcsRecipeTable = new Dictionary<int, ItemAcsRecipe>();
			List<ItemAcsRecipe> modelList = CloneMstManager.GetInstance().cloneMstData.mItemAcsRecipe.getList();
			for( int i = 0 ; i < modelList.Count ; ++i ) {
				// Recipe entries are stored as the list's own objects, not wrapped in a new model
				// like the other tables.
				itemAcsRecipeTable.Add( modelList[ i ].itemId, modelList[ i ] );
			}
		} else {
			Debug.LogError( "データ取得失敗" );
		}
		
		// 装備可能アクセサリーのテーブル
		if( CloneMstManager.GetInstance().cloneMstData.mItemAccessory.IsLoadFinish() ) {
			itemAccessoryTable = new Dictionary< int, ItemAccessory >();
			List< ProtocolMstItemAccessory > accList = CloneMstManager.GetInstance().cloneMstData.mItemAccessory.getList();
			for( int i = 0 ; i < accList.Count ; ++i ) {
				itemAccessoryTable.Add( accList[ i ].itemId, new ItemAccessory( accList[ i ] ) );
			}
		} else {
			Debug.LogError( "データ取得失敗" );
		}
		
		// PvpLotteryCard.bin読み込み・・・ProtocolMstPvpLotteryCardをItemLotteryPvpMediumに詰められるようにする。
		if( CloneMstManager.GetInstance().cloneMstData.mPvpLotteryCard.IsLoadFinish() ) {
			itemLotteryPvpMedium = new Dictionary<int, ItemLotteryPvpMedium>();
			List<ProtocolMstPvpLotteryCard> cardList = CloneMstManager.GetInstance().cloneMstData.mPvpLotteryCard.getList(); // mPvpLotteryCard
			for( int i = 0 ; i < cardList.Count ; ++i ) {
				itemLotteryPvpMedium.Add( cardList[ i ].id, new ItemLotteryPvpMedium( cardList[ i ] ) );
			}
		} else {
			Debug.LogError( "データ取得失敗" );
		}
        
		//親密度マテリアルを呼び出し
		if (CloneMstManager.GetInstance().cloneMstData.mItemPromoteExtra.IsLoadFinish()) {
			itemPromoteExtraTable = new Dictionary<int, ItemPromoteParamExtra>();
			List<ProtocolMstItemPromoteExtra> ProtomModelList = CloneMstManager.GetInstance().cloneMstData.mItemPromoteExtra.getList();
			for (int i = 0; i < ProtomModelList.Count; ++i) {
				itemPromoteExtraTable.Add(ProtomModelList[i].itemId, new ItemPromoteParamExtra(ProtomModelList[i]));
			}
		} else {
			Debug.LogError("データ取得失敗");
		}
		
        //アイテムマスター読み込み
        itemUserParamTable = new Dictionary<int, ItemCommonData>();

        //デフォルトのアイテムデータを追加しておく
        ItemDef.SetItemUserParam(ref itemUserParamTable);

        if (CloneMstManager.GetInstance().cloneMstData.mItemCommon.IsLoadFinish())
        {
            List<ItemCommonData> itemList = CloneMstManager.GetInstance().cloneMstData.mItemCommon.getList();
            for (int i = 0; i < itemList.Count; ++i)
            {
                // Unlike the other tables, a repeated id here does not throw; the later row wins.
                if (itemUserParamTable.ContainsKey(itemList[i].itemId) == true)
                {
                    //存在してる場合データを書き換えておく。
                    itemUserParamTable[itemList[i].itemId] = itemList[i];
                }
                else
                {
                    itemUserParamTable.Add(itemList[i].itemId, itemList[i]);
                }
            }
        }
        else
        {
            Debug.LogError("データ取得失敗");
        }

        // Set even when some master lists were not loaded; only a throw above keeps it false.
        isInit = true;
    }

    //------------------------------
    //ガチャチケットアイテムデータのセット
    //@param uitemdata
    //------------------------------
    private void SetItemGachaTicket(
        List<ProtocolItemGachaTicketData> list)
    {
        // A null list leaves the table unchanged; each list callback below uses the same guard.
        if (list == null)
        {
            return;
        }
        foreach (ProtocolItemGachaTicketData data in list)
        {
            ProjectUtil.UpdateDictionary(
                itemGachaTicketTable,
                data.itemId,
                new ItemGachaTicket(data));
        }
    }

    //------------------------------
    //スタミナアイテムデータのセット
    //@param uitemdata
    //------------------------------
    private void SetItemStamina(
        List<ProtocolItemStaminaData> list)
    {
        if (list == null)
        {
            return;
        }
        foreach (ProtocolItemStaminaData data in list)
        {
            ProjectUtil.UpdateDictionary(
                itemStaminaTable,
                data.itemId,
                new ItemStamina(data));
        }
    }

    //------------------------------
    //コンティニューアイテムデータのセット
    //------------------------------
    private void SetItemContinue()
    {
        // コンティニューアイテムはクライアント側で固定データとして登録する
        ItemContinue data = new ItemContinue(20299, "エリクサー", "バトルでコンティニューすることができます", 0, 999, 1, 0);

        // Id 20299 is where the CONTINUE range starts in ItemUtil, so GetItemKind resolves it to
        // that kind. Dictionary.Add throws if the id is already present, so this must run only
        // once per ItemTable.
        itemContinueTable.Add(20299, data);
    }

    //------------------------------
    //クエストキーアイテムデータのセット
    //@param uitemdata
    //------------------------------
    private void SetItemQuestKey(
        List<ProtocolItemQuestKeyData> list)
    {
        if (list == null)
        {
            return;
        }
        foreach (ProtocolItemQuestKeyData data in list)
        {
            ProjectUtil.UpdateDictionary(
                itemQuestKeyTable,
                data.itemId,
                new ItemQuestKey(data));
        }
    }

    //------------------------------
    //英雄エキスアイテムデータのセット
    //@param uitemdata
    //------------------------------
    private void SetItemHeroExp(
        List<ProtocolItemHeroExpData> list)
    {
        if (list == null)
        {
            return;
        }
        foreach (ProtocolItemHeroExpData data in list)
        {
            ProjectUtil.UpdateDictionary(
                itemHeroExpTable,
                data.itemId,
                new ItemHeroExp(data));
        }
    }

    //------------------------------
    //英雄剣アイテムデータのセット
    //@param uitemdata
    //------------------------------
    private void SetItemHeroLimitOver(
        List<ProtocolItemHeroLimitOverData> list)
    {
        if (list == null)
        {
            return;
        }
        foreach (ProtocolItemHeroLimitOverData data in list)
        {
            ProjectUtil.UpdateDictionary(
                itemHeroLimitOverTable,
                data.itemId,
                new ItemHeroLimitOver(data));
        }
    }

    //------------------------------
    //巫女からのプレゼントアイテムデータのセット
    //@param uitemdata
    //------------------------------
    private void SetItemMikoPresent(
        List<ProtocolItemMikoPresentData> list)
    {
        if (list == null)
        {
            return;
        }
        foreach (ProtocolItemMikoPresentData data in list)
        {
            ProjectUtil.UpdateDictionary(
                itemMikoPresentTable,
                data.itemId,
                new ItemMikoPresent(data));
        }
    }

    //------------------------------
    //ユーザのアイテム所持数のセット
    //@param uitemdata
    //------------------------------
    public void SetUserItem(ProtocolItemData item)
    {
        if (item == null)
        {
            return;
        }
        // The count goes into userItemCommonData for every item, even one whose model is missing
        // and which SetUserItemByKind then rejects.
        ItemData itemData = new ItemData(item.itemId, item.num);
        ProjectUtil.UpdateDictionary(userItemCommonData, itemData.itemId, itemData);

        SetUserItemByKind(itemData);
    }

	
	//PvPアビリティの情報を登録する
	public void SetPvpAbility( ItemPvpAbility item ) {
		if (item == null) {
			return;
		}
		// Stores an ItemPvpAbility built from the argument, not the argument itself, keyed by its
		// itemId. GetItemModel calls this before its PvP lookup.
		ProjectUtil.UpdateDictionary( itemPvpAbilityTable, item.itemId, new ItemPvpAbility( item ));
	}
	
    //------------------------------
    //ユーザのアイテム所持数のセット
    //@param uitemdata
    //------------------------------
    public void SetUserItemList(List<ProtocolItemData> list)
    {
        // Runs the same steps as SetUserItem for each entry, in list order, so for a repeated id
        // the later entry's values are the last applied.
        if (list == null)
        {
            return;
        }
        foreach (ProtocolItemData item in list)
        {
            ItemData itemData = new ItemData(item.itemId, item.num);
            ProjectUtil.UpdateDictionary(userItemCommonData, itemData.itemId, itemData);

            SetUserItemByKind(itemData);
        }
    }

    //------------------------------
    //アイテムをセットする
    //------------------------------
    private void SetUserItemByKind(ItemData data)
    {
        if (data == null)
        {
            return;
        }
        // An item whose model is missing is logged and sent nowhere.
        if (data.model == null)
        {
            Debug.LogError("error invalid item id : " + data.itemId);
            return;
        }

        //特別処理を行うアイテム
        Dictionary<int, ItemData> table = null;
        // Kinds with a per-kind table set table and are stored after the switch. USER_PARAM, CHAT
        // and CITY_MATERIAL write straight into userData and leave table null. Any other kind
        // stays only in userItemCommonData.
        switch (data.model.GetItemKind())
        {
            case ItemKind.USER_PARAM:
                switch (data.itemId)
                {
                    // Ids not listed here, including 20002, change nothing in userData.
                    case 20001: // ゴールド
                        userData.gold = data.num;
                        break;
                    case 20002:
                        break;
                    case 20003: // フレンドポイント
                        userData.friendPoint = data.num;
                        break;
                    case 20004: // メダル
                        userData.medal = data.num;
                        break;
                    case 20005: // 有償英雄石
                        userData.heroStoneCharge = data.num;
                        break;
                    case 20006: // 無償英雄石
                        userData.heroStoneFree = data.num;
                        break;
                }
                break;
            case ItemKind.PROMOTE:
            // Both promote kinds share userItemPromote.
            case ItemKind.PROMOTE_EXTRA:
                table = userItemPromote;
                break;
            case ItemKind.GACHA_TICKET:
                table = userItemGachaTicket;
                break;
            case ItemKind.SUTAMINA:
                table = userItemStamina;
                break;
            case ItemKind.CONTINUE:
                table = userItemContinue;
                break;
            case ItemKind.QUEST_KEY:
                table = userItemQuestKey;
                break;
            case ItemKind.HERO_EXP:
                table = userItemHeroExp;
                break;
            case ItemKind.HERO_LIMIT_OVER:
                table = userItemHeroLimitOver;
                break;
            case ItemKind.MIKO_PRESENT:
                table = userItemMikoPresent;
                break;
            case ItemKind.ACCESSORY:
				table = userItemAccessory;
				break;
            case ItemKind.CHAT:
                // Each chat id is kept once, and the list is re-sorted in ascending order after
                // every insert. The count itself is not stored.
                if (userData.stockChatID.Contains(data.itemId) == false)
                {
                    userData.stockChatID.Add(data.itemId);
                    userData.stockChatID.Sort((a, b) => {return a - b;});
                }
                break;
            case ItemKind.CITY_MATERIAL:
                switch (data.itemId)
                {
                    // Material slots 0 to 2 follow ids 21001 to 21003; other CITY_MATERIAL ids are
                    // ignored.
                    case 21001: // 木材
                        userData.material[0] = data.num;
                        break;
                    case 21002: // 皮革
                        userData.material[1] = data.num;
                        break;
                    case 21003: // 鉱石
                        userData.material[2] = data.num;
                        break;
                }
                break;
            default:
                break;
        }

        if (table == null)
        {
            return;
        }
        ProjectUtil.UpdateDictionary(table, data.itemId, data);
    }

    //------------------------------
    //アイテムを売却する。
    //@param item id
    //@param item num
    //------------------------------
    public int SaleItem(
        int itemId,
        int itemNum,
        CbSaleResult cb)
    {
        // Returns the request id from NetworkManager.Request; cb is handed to the command.
        UserItemSaleCmd cmd = new UserItemSaleCmd(itemId, itemNum, cb); 
		
        return NetworkManager.Request(cmd);
    }

    //------------------------------
    //アイテムリストを読み込む。
    //------------------------------
    protected override int RequestData()
    {
        // Each flag is a distinct power of two, so OR-ing them gives 504832, with one bit for each
        // requested kind.
        int typeFlag = 0;
        typeFlag |= 1024;   // ガチャチケット
        typeFlag |= 4096;   // スタミナ
        typeFlag |= 8192;   // コンティニュー
        typeFlag |= 32768;  // クエストキー
        typeFlag |= 65536;  // 英雄エキス
        typeFlag |= 131072; // 英雄剣
        typeFlag |= 262144; // 巫女からのプレゼント

        ItemDataGetCmd req = new ItemDataGetCmd(typeFlag);
        req.cbGachaTicket = SetItemGachaTicket;
        req.cbStamina = SetItemStamina;
        // The continue callback takes no data and only registers the fixed entry built in
        // SetItemContinue.
        req.cbContinue = SetItemContinue;
        req.cbQuestKey = SetItemQuestKey;
        req.cbHeroExp = SetItemHeroExp;
        req.cbHeroLimitOver = SetItemHeroLimitOver;
        req.cbMikoPresent = SetItemMikoPresent;
        req.cbUserItem = SetUserItemList;

        return NetworkManager.Request(req);
    }

    //------------------------------
    // 完了チェック
    //@return 読み込みが終わったらtrueを返す
    //------------------------------
    protected override bool IsRequestDone()
    {
        // Done once NetworkManager reports that the request held in mReqId has finished.
        return NetworkManager.IsDone(mReqId);
    }
}
