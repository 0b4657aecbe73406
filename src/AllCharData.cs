/*
 * Keeps the player's owned characters, mediums, decks for several modes, tactical form pages and
 * list sort and filter settings, mostly in static fields that every instance shares. RequestData
 * sends one UserCharaCmd, and its callbacks are this class's setters, which fill each store.
 * IsRequestDone checks that request id with NetworkManager. Character updates come as a full list
 * or as one record; both rebuild the accessory lookup tables and raise the mHeroUpdate flag. The
 * deck setters look up mUserCharaData to clear slots holding characters the player does not own,
 * so the character list must be loaded before any deck arrives.
 */
using UnityEngine;
using System.Linq;
using System.Collections.Generic;

public class AllCharData : BaseData
{
	/// <summary>
	/// Owned characters keyed by charaId. It is null until the first full list arrives, and the
	/// constructor sets it back to null.
	/// </summary>
	static Dictionary<int, UserCharaData> mUserCharaData;
	/// <summary>
	/// Smallest owned charaId, or 0 when none is known. The deck setters put it in an empty deck's
	/// first slot as a fallback leader.
	/// </summary>
	static int mFirstCharaId;
	
	static List<UserDeck> mUserDeck = new List<UserDeck>();
	static List<UserDeckMulti> mUserDeckMulti = new List<UserDeckMulti>();
	static List<UserDeck> mUserDeckTower = new List<UserDeck>();
	static List<UserDeck> mUserDeckProve = new List<UserDeck>();
	static List<UserDeckPvp> mUserDeckPvp = new List<UserDeckPvp>();
    /// <summary>
    /// Accessory item id mapped to the charaIds of every character that has it in an unsealed slot.
    /// makeEquipAccessory rebuilds it.
    /// </summary>
    static Dictionary<int, List<int>> mEquipAccessory;
    /// <summary>
    /// Accessory category mapped to the distinct accessory item ids that at least one character has
    /// equipped.
    /// </summary>
    static Dictionary<ItemAccessory.Category, List<int>> mEquipCategory;
	/// <summary>
	/// Index of the main single-player deck, written by SetUserDeckSingle from the server response.
	/// </summary>
	static int mMainDeck = 0;

	public static readonly string PREFS_HERO_SORT = "HeroSort";
	/// <summary>
	/// Filters live only in memory, while the sort settings below are kept in PlayerPrefs.
	/// </summary>
	static long mHeroFilter = 0;
	static int mHeroFilter2 = 0;
	public static readonly string PREFS_PVP_SORT = "PvpSort";
	static int mPvpFilter = 0;

	static Dictionary<int, UserMediumData> mUserMediumData = null;
	static Dictionary<int, List<MediumLevel>> mBaseMediumLevel = null;

	static Dictionary<int, ProtocolUserTacticalForm> mUserTacticalForm = null;

	/// <summary>
	/// The fields are static, so creating an instance discards the character map and both accessory
	/// tables for every user of this class. Decks, mediums and filters keep their values.
	/// </summary>
	public AllCharData()
	{
		mUserCharaData = null;
		mFirstCharaId = 0;
		mEquipAccessory = null;
		mEquipCategory = null;
	}

	protected override int RequestData()
	{
		// Every setter here must accept the data that UserCharaCmd delivers. The deck setters read
		// mUserCharaData, so they depend on the character callback running first.
		return NetworkManager.Request(
			new UserCharaCmd(
				new CbSetUserCharaList (SetUserCharadata),
				new CbSetUserMediumList(SetUserMediumData),
				new CbSetUserDeck 		(SetUserDeckSingle),
				new CbSetUserDeckMulti 	(SetUserDeckMulti),
				new CbSetBaseMediumLevel(SetBaseMediumLevel),
				new CbSetUserDeck 		(SetUserDeckTower),
				new CbSetUserDeck 		(SetUserDeckProve),
                new CbSetUserDeckPvp    (SetUserDeckPvp),
				new CbSetUserTacticalFormList(SetUserTacticalFormList)
			));
	}

	protected override bool IsRequestDone()
	{
		return NetworkManager.IsDone( mReqId );
	}

    /// <summary>
    /// These are instance fields, unlike the stores. Both are null until the first full load, so
    /// that first load marks nothing as new and only creates the list afterwards.
    /// </summary>
    List<int> mNewHero;
    List<int> mNewMiko;
	//速报关联名册 更新
	public void SetUserCharadata(List<UserCharaData> list)
	{
		mFirstCharaId = 0;

		// Snapshot of the ids owned before this reload. An id is new when it is absent from this
		// snapshot.
		List<int> tmp = new List<int>();
		if (mUserCharaData != null)
		{
			tmp = new List<int>(mUserCharaData.Keys);
		}

		mUserCharaData = new Dictionary<int, UserCharaData>();
		if (list != null)
		{
			foreach (UserCharaData data in list)
			{
				// Example: the old keys are {3,5} and the list holds 3, 5 and 8, so only 8 is
				// added, and only if mNewHero already exists.
				if(!tmp.Contains(data.charaId) && mNewHero != null && !mNewHero.Contains(data.charaId) )
				{
					mNewHero.Add(data.charaId);
				}
				// A charaId that appears twice in the list makes Dictionary.Add throw.
				mUserCharaData.Add( data.charaId, data );
				// Keeps the minimum id. For ids 8, 3, 5 in that order it becomes 8, then 3, and
				// stays 3.
				if ((mFirstCharaId <= 0) || (mFirstCharaId > data.charaId)) {
					mFirstCharaId = data.charaId;
				}
			}
		}

		if( mNewHero == null )
		{
			mNewHero = new List<int>();
		}

		// isHeroUpdate reads this flag and then clears it.
		mHeroUpdate = true;
        makeEquipAccessory();
	}

	// 帧数据的过程单体更新
	public void SetUserCharadata(UserCharaData ucd)
	{
		// A single record is ignored until a full list has created the map.
		if (mUserCharaData != null)
		{
			if(!mUserCharaData.ContainsKey(ucd.charaId) && mNewHero != null && !mNewHero.Contains(ucd.charaId) )
			{
				mNewHero.Add(ucd.charaId);
			}
			mUserCharaData[ucd.charaId] = ucd;
			// Here the value can only go down; it is recomputed from scratch only by a full list
			// load.
			if ((mFirstCharaId <= 0) || (mFirstCharaId > ucd.charaId)) {
				mFirstCharaId = ucd.charaId;
			}
			mHeroUpdate = true;
			makeEquipAccessory();
		}
	}

    // 装备辞典做成
    private void makeEquipAccessory()
    {
        // Both tables are rebuilt from scratch on every call, so entries for unequipped
        // accessories disappear.
        mEquipAccessory = new Dictionary<int, List<int>>();
        mEquipCategory = new Dictionary<ItemAccessory.Category, List<int>>();
        if (mUserCharaData != null)
        {
            foreach (UserCharaData ucd in mUserCharaData.Values)
            {
                for (int i = 0; i < ucd.equipAccessory.Length; ++i)
                {
                    // Slots that are sealed or hold ITEM_ID_INVALID are skipped.
                    // isAccessoryEquipSeal is indexed alongside equipAccessory, so it must be at
                    // least as long.
                    if (!ucd.isAccessoryEquipSeal[i] && ucd.equipAccessory[i] != ItemData.ITEM_ID_INVALID)
                    {
                        // Ids whose model is not an ItemAccessory give null and are skipped.
                        ItemAccessory ia = ItemUtil.GetItemModel(ucd.equipAccessory[i]) as ItemAccessory;
                        if (ia != null)
                        {
                            List<int> lst = null;
                            if (!mEquipAccessory.TryGetValue(ia.itemId, out lst))
                            {
                                lst = new List<int>();
                            }
                            // A character with the same accessory in two slots is listed only once
                            // for that item.
                            if (!lst.Contains(ucd.charaId))
                            {
                                lst.Add(ucd.charaId);
                                mEquipAccessory[ia.itemId] = lst;
                            }

                            // lst is reused here for the category table. Each item id is stored
                            // once per category, however many characters equip it.
                            if( !mEquipCategory.TryGetValue(ia.category, out lst) )
                            {
                                lst = new List<int>();
                            }
                            if (!lst.Contains(ia.itemId))
                            {
                                lst.Add( ia.itemId );
                                mEquipCategory[ia.category] = lst;
                            }

                        }
                    }
                }
            }
        }
    }



	//速报关联巫女厂牌 创建更新
	public void SetUserMediumData(List<UserMediumData> list)
    {
		// New mediums are detected the same way as new heroes, using mNewMiko.
		List<int> tmp = new List<int>();
		if (mUserMediumData != null)
		{
			tmp = new List<int>(mUserMediumData.Keys);
		}

        mUserMediumData = new Dictionary<int, UserMediumData>();
        if (list != null)
        {
            foreach (UserMediumData data in list)
            {
				if(!tmp.Contains(data.charaId) && mNewMiko != null && !mNewMiko.Contains(data.charaId) )
				{
					mNewMiko.Add(data.charaId);
				}
                // A charaId that appears twice in the list makes Add throw.
                mUserMediumData.Add(data.charaId, data);
            }
        }

		if( mNewMiko == null )
		{
			mNewMiko = new List<int>();
		}
    }

	//速报关联巫女厂牌 帧数据的过程单体更新
    public void SetUserMediumData(UserMediumData umd)
    {
		// Null records and updates that come before a full list has loaded are both ignored.
		if( umd == null )	return;
	
        if (mUserMediumData != null)
        {
			if(!mUserMediumData.ContainsKey(umd.charaId) && mNewMiko != null && !mNewMiko.Contains(umd.charaId) )
			{
				mNewMiko.Add(umd.charaId);
			}
            mUserMediumData[umd.charaId] = umd;
        }
    }

	/// <summary>
	/// A null table keeps the previous one.
	/// </summary>
	public void SetBaseMediumLevel(Dictionary<int, List<MediumLevel>> list)
    {
        if (list != null)
        {
			mBaseMediumLevel = list;
        }
    }

	public Dictionary<int, List<MediumLevel>> GetBaseMediumLevel()
	{
		return mBaseMediumLevel;
	}

    //获取速报
    public Dictionary<int, UserCharaData> GetUserCharadata()
    {
        return mUserCharaData;
    }

    //获取速报参数 - 简易版的复数引用
    public UserCharaData GetUserCharadata(int id)
    {
        // Returns null for an id the player does not own. The map must already be loaded.
        if (mUserCharaData.ContainsKey(id))
        {
            return mUserCharaData[id];
        }
        return null;
    }

    //获取巫女厂牌参数 - 简易版的复数引用
    public UserMediumData GetUserMediumData(int id)
    {
        // Returns null for an unknown id. The map must already be loaded.
        if (mUserMediumData.ContainsKey(id))
        {
            return mUserMediumData[id];
        }
        return null;
    }
    public List<int> GetEquipAccessory(int acs)
    {
        List<int> lst = null;
        // When the item is missing, a new empty list is returned and it is not stored. Otherwise
        // the stored list itself is returned, so changing it changes the lookup table.
        if( !mEquipAccessory.TryGetValue(acs, out lst) )
        {
            lst = new List<int>();
        }
        return lst;
    }
    public List<int> GetEquipCategory( ItemAccessory.Category cat )
    {
        List<int> lst = null;
        // Same behaviour as GetEquipAccessory, keyed by category.
        if (!mEquipCategory.TryGetValue(cat, out lst))
        {
            lst = new List<int>();
        }
        return lst;
    }
	//获得最初的帧ID
    public int GetFirstCharaId()
    {
        return mFirstCharaId;
    }

	//清使用玩家帧数据
	public void ClearUserCharadata()
    {
		// Does nothing before the first load. Afterwards it empties the map but keeps the object,
		// and drops both accessory tables.
		if (mUserCharaData == null) 	return;

		mUserCharaData.Clear();
        mEquipAccessory = null;
        mEquipCategory = null;

		// Resets the inherited mInit and mReq flags.
		mInit = false;
		mReq = false;
	}

    public enum SingleDeckType
    {
        NONE,
        NORMAL,
        TOWER,
        PROVE,
    }

    /// <summary>
    /// 单人编组更新
    /// </summary>
    public int UpdateUserDeckSingle(List<UserDeck> list, int mainDeckIndex)
    {
        // Only sends the request. SetUserDeckSingle writes the decks and main index when the
        // response arrives.
        UserDeckSingleEndCmd cmd = new UserDeckSingleEndCmd(new CbSetUserDeck(SetUserDeckSingle));
        cmd.SetRequestParam(list, mainDeckIndex, SingleDeckType.NORMAL);
        return NetworkManager.Request(cmd);
    }

    /// <summary>
    /// 多人编组更新
    /// </summary>
    public int UpdateUserDeckMulti(List<UserDeckMulti> list)
    {
        UserDeckMultiEndCmd cmd = new UserDeckMultiEndCmd(new CbSetUserDeckMulti(SetUserDeckMulti));
        cmd.SetRequestParam(list);
        return NetworkManager.Request(cmd);
    }

    /// <summary>
    /// 塔编组更新
    /// </summary>
    public int UpdateUserDeckTower(List<UserDeck> list)
    {
        UserDeckSingleEndCmd cmd = new UserDeckSingleEndCmd(new CbSetUserDeck(SetUserDeckTower));
        // The tower and prove decks always send main index 0.
        cmd.SetRequestParam(list, 0, SingleDeckType.TOWER);
        return NetworkManager.Request(cmd);
    }

    /// <summary>
    /// 证明编组更新
    /// </summary>
    public int UpdateUserDeckProve(List<UserDeck> list)
    {
        UserDeckSingleEndCmd cmd = new UserDeckSingleEndCmd(new CbSetUserDeck(SetUserDeckProve));
        cmd.SetRequestParam(list, 0, SingleDeckType.PROVE);
        return NetworkManager.Request(cmd);
    }

    /// <summary>
    /// pvp编组更新
    /// </summary>
    public int UpdateUserDeckPvp(List<UserDeckPvp> list)
    {
        // The list goes to the command constructor instead of SetRequestParam; SetUserDeckPvp
        // stores the response.
        UserDeckPvpEndCmd cmd = new UserDeckPvpEndCmd(list, new CbSetUserDeckPvp(SetUserDeckPvp));
        return NetworkManager.Request(cmd);
    }
    /// <summary>
    /// 单人编组更新
    /// </summary>
    public void SetUserDeckSingle(List<UserDeck> list, int mainDeckIndex)
    {
        // Stores the list object itself and then changes its decks in place.
        mUserDeck = list;
        MainDeck = mainDeckIndex;

        foreach (UserDeck ud in mUserDeck)
        {
            // Sets any slot whose id is not an owned character to 0, which marks the slot empty.
            for (int i = 0; i < ud.charaId.Length; i++)
            {
                if (!mUserCharaData.ContainsKey(ud.charaId[i]))
                {
                    ud.charaId[i] = 0;
                }
            }

            // Repairs the leader. Example: charaId {0,7,0} with leaderIndex 0 makes slot 1 the
            // leader. With {0,0,0}, leaderIndex becomes 0 and slot 0 gets mFirstCharaId.
            if (ud.charaId[ud.leaderIndex] == 0)
            {
                for (int i = 0; i < ud.charaId.Length; i++)
                {
                    if (ud.charaId[i] > 0)
                    {
                        ud.leaderIndex = i;
                        break;
                    }
                }
                if (ud.charaId[ud.leaderIndex] == 0)
                {
                    // The assignment inside the index sets leaderIndex to 0 before the slot is
                    // written.
                    ud.charaId[ud.leaderIndex = 0] = mFirstCharaId;
                }
            }
        }
    }

    /// <summary>
    /// 多人编组更新
    /// </summary>
    public void SetUserDeckMulti(List<UserDeckMulti> list)
    {
        // Uses the same slot clearing and leader repair as SetUserDeckSingle, without a main deck
        // index.
        mUserDeckMulti = list;

        foreach (UserDeckMulti ud in mUserDeckMulti)
        {
            for (int i = 0; i < ud.charaId.Length; i++)
            {
                if (!mUserCharaData.ContainsKey(ud.charaId[i]))
                {
                    ud.charaId[i] = 0;
                }
            }

            if (ud.charaId[ud.leaderIndex] == 0)
            {
                for (int i = 0; i < ud.charaId.Length; i++)
                {
                    if (ud.charaId[i] > 0)
                    {
                        ud.leaderIndex = i;
                        break;
                    }
                }
                if (ud.charaId[ud.leaderIndex] == 0)
                {
                    ud.charaId[ud.leaderIndex = 0] = mFirstCharaId;
                }
            }
        }
    }

    /// <summary>
    /// 编組更新
    /// </summary>
    public void SetUserDeckTower(List<UserDeck> list, int index)
    {
        // Uses the same slot clearing and leader repair as SetUserDeckSingle. The index argument
        // does not change MainDeck.
        mUserDeckTower = list;

        foreach (UserDeck ud in mUserDeckTower)
        {
            for (int i = 0; i < ud.charaId.Length; i++)
            {
                if (!mUserCharaData.ContainsKey(ud.charaId[i]))
                {
                    ud.charaId[i] = 0;
                }
            }

            if (ud.charaId[ud.leaderIndex] == 0)
            {
                for (int i = 0; i < ud.charaId.Length; i++)
                {
                    if (ud.charaId[i] > 0)
                    {
                        ud.leaderIndex = i;
                        break;
                    }
                }
                if (ud.charaId[ud.leaderIndex] == 0)
                {
                    ud.charaId[ud.leaderIndex = 0] = mFirstCharaId;
                }
            }
        }
    }

    /// <summary>
    /// 編組更新
    /// </summary>
    public void SetUserDeckProve(List<UserDeck> list, int index)
    {
        // Uses the same slot clearing and leader repair as SetUserDeckSingle, for the prove decks.
        mUserDeckProve = list;

        foreach (UserDeck ud in mUserDeckProve)
        {
            for (int i = 0; i < ud.charaId.Length; i++)
            {
                if (!mUserCharaData.ContainsKey(ud.charaId[i]))
                {
                    ud.charaId[i] = 0;
                }
            }

            if (ud.charaId[ud.leaderIndex] == 0)
            {
                for (int i = 0; i < ud.charaId.Length; i++)
                {
                    if (ud.charaId[i] > 0)
                    {
                        ud.leaderIndex = i;
                        break;
                    }
                }
                if (ud.charaId[ud.leaderIndex] == 0)
                {
                    ud.charaId[ud.leaderIndex = 0] = mFirstCharaId;
                }
            }
        }
    }

    /// <summary>
    /// 编组更新
    /// </summary>
    public void SetUserDeckPvp(List<UserDeckPvp> list)
    {
        // Uses the same slot clearing and leader repair as SetUserDeckSingle, for the PvP decks.
        mUserDeckPvp = list;

        foreach (UserDeckPvp ud in mUserDeckPvp)
        {
            for (int i = 0; i < ud.charaId.Length; i++)
            {
                if (!mUserCharaData.ContainsKey(ud.charaId[i]))
                {
                    ud.charaId[i] = 0;
                }
            }

            if (ud.charaId[ud.leaderIndex] == 0)
            {
                for (int i = 0; i < ud.charaId.Length; i++)
                {
                    if (ud.charaId[i] > 0)
                    {
                        ud.leaderIndex = i;
                        break;
                    }
                }
                if (ud.charaId[ud.leaderIndex] == 0)
                {
                    ud.charaId[ud.leaderIndex = 0] = mFirstCharaId;
                }
            }
        }
    }


    //戦術フォーム編成情報のページを更新。
    public void SetUserTacticalFormList(Dictionary<int, ProtocolUserTacticalForm> list)
    {
        // A null list keeps the pages already stored, or creates an empty map if there are none.
        if (null != list)
        {
            mUserTacticalForm = list;

        }
        else if (null == mUserTacticalForm)
        {
            mUserTacticalForm = new Dictionary<int, ProtocolUserTacticalForm>();
        }

        IList<TacticalFormData.TacticalFormParam> paramAll = TacticalForm.GetTacticalFormParamAll();

        // Position i in the parameter table is used as the page key. Example: with four params,
        // the server sends 0 and 2 and param 3 is PvP, so only page 1 is added at level 1 with 0
        // exp.
        for (int i = 0; i < paramAll.Count; i++)
        {
            if (!paramAll[i].isPvp && !mUserTacticalForm.ContainsKey(i))
            {
                ProtocolUserTacticalForm data = new ProtocolUserTacticalForm();
                data.tacticalFormIndex = i;
                data.level = 1;
                data.exp = 0;
                mUserTacticalForm.Add(i, data);
            }
        }

    }

    /// <summary>
    /// 戦術フォーム編成情報のページをフェームごとに更新。
    /// </summary>
    /// <param name="putf"></param>
    public void SetUserTacticalFormData(ProtocolUserTacticalForm putf)
    {
        if (null != putf && null != mUserTacticalForm)
        {
            // Adds or overwrites the page for its index. Calls made before the page map exists are
            // ignored.
            if (!mUserTacticalForm.ContainsKey(putf.tacticalFormIndex))
            {
                mUserTacticalForm.Add(putf.tacticalFormIndex, putf);
            }

            mUserTacticalForm[putf.tacticalFormIndex] = putf;
        }
    }


    //現在の戦術フォーム編成情報のページを取得。
    public Dictionary<int, ProtocolUserTacticalForm> GetUserTacticalForm()
    {

        return mUserTacticalForm;

    }

	/// <summary>
	/// set limitover
	/// </summary>
	/// <param name="targetCharaId">target chara id</param>
	/// <param name="afterLimitOverNum">after limit over count</param>
	/// <param name="spendItemData">spend item data</param>
    /// <param name="itemTable">use item table</param>
	public int SetHeroLimitOver(int targetCharaId, int afterLimitOverNum, List<ProtocolItemData> spendItemData, ItemTable itemTable)
	{
		UserCharaLimitOverCmd cmd = new UserCharaLimitOverCmd(targetCharaId, afterLimitOverNum, spendItemData);
		// The response goes back through the single-record SetUserCharadata and the item table, so
		// the character and the spent items are both refreshed.
		cmd.cbChara = SetUserCharadata;
        cmd.cbItem = itemTable.SetUserItemList;
		return NetworkManager.Request( cmd );
	}

    public int SetPromoteItem(int charaId, int promoteIndex, int promoteId, int promoteNum, bool isUseSubCost, ItemTable itemTable)
	{
		PromoteCmd cmd = new PromoteCmd(charaId, promoteIndex, promoteId, promoteNum, isUseSubCost);
		cmd.cbChara = SetUserCharadata;
        cmd.cbItem = itemTable.SetUserItemList;
		return NetworkManager.Request( cmd );
    }

    /// <summary>
    /// 覚醒と追覚醒の別に関わらず追覚醒の時にはIFを通じてくる
    /// </summary>
    public int SetPromoteExtra(int charaId, int cmdType, ItemTable itemTable, List<ProtocolItemData> useItemDataList, ProtocolUserCharaData userCharaData)
    {
        // Uses the same callback wiring as SetPromoteItem.
        PromoteExtraCmd cmd = new PromoteExtraCmd(charaId, cmdType, useItemDataList, userCharaData);
        cmd.cbChara	= SetUserCharadata;
        cmd.cbItem  = itemTable.SetUserItemList;
        return NetworkManager.Request(cmd);
    }

    /// <summary>
    /// Set to 0 when a grow request is sent and overwritten by the response callback, so a caller
    /// can check it after the request completes.
    /// </summary>
    public int heroGrowResponseStatus = 0;

    public int SetHeroGrow(int charaId, ItemTable itemTable, List<ProtocolItemData> useItemDataList)
    {
        heroGrowResponseStatus = 0;
        HeroGrowCmd cmd = new HeroGrowCmd(charaId, useItemDataList);
        cmd.cbChara = SetUserCharadata;
        cmd.cbItemList = itemTable.SetUserItemList;
        // The status callback is separate from the character and item callbacks.
        cmd.cbSetHeroGrowStatus = SetHeroGrowResponsStatus;
        return NetworkManager.Request(cmd);
    }

    public void SetHeroGrowResponsStatus(int status)
    {
        heroGrowResponseStatus = status;
    }

	/// <summary>
	/// 购入速报衣服
	/// </summary>
	/// <param name="itemTable">Item table.</param>
	/// <param name="charaId">Chara identifier.</param>
	/// <param name="colorType">Color type.</param>
	public int BuyCharaColor(ItemTable itemTable, int charaId, int colorType)
    {
		// One command type serves buying, setting and the view number. Arguments that a mode does
		// not use are passed as 0.
		UserCharaColorCmd cmd = new UserCharaColorCmd(SetUserCharadata, itemTable.SetUserItemList, UserCharaColorCmd.USER_COLOR_CMDTYPE.BUY, charaId, colorType, 0);
		return NetworkManager.Request(cmd);
    }

	/// <summary>
	/// 设置速报衣服
	/// </summary>
	/// <returns>The chara color.</returns>
	/// <param name="charaId">Chara identifier.</param>
	/// <param name="colorType">Color type.</param>
	public int SetCharaColor(ItemTable itemTable, int charaId, int colorType)
    {
		UserCharaColorCmd cmd = new UserCharaColorCmd(SetUserCharadata, itemTable.SetUserItemList, UserCharaColorCmd.USER_COLOR_CMDTYPE.SET, charaId
			, colorType, 0);
		return NetworkManager.Request(cmd);
    }

	/// <summary>
	/// 设置速报衣服的表示Num
	/// </summary>
	/// <returns>The chara color view number.</returns>
	/// <param name="charaId">Chara identifier.</param>
	/// <param name="colorViewNum">Color view number.</param>
	public int SetCharaColorViewNum(ItemTable itemTable, int charaId, int colorViewNum)
    {
		UserCharaColorCmd cmd = new UserCharaColorCmd(SetUserCharadata, itemTable.SetUserItemList, UserCharaColorCmd.USER_COLOR_CMDTYPE.SET_VIEW_NUM, charaId
			, 0, colorViewNum);
		return NetworkManager.Request(cmd);
    }

	//获取编组数据
	public List<UserDeck> GetUserDeck()
	{
		return mUserDeck;
	}

	//获取编组数据
	public List<UserDeckMulti> GetUserDeckMulti()
	{
		return mUserDeckMulti;
	}

	//获取编组数据
	public List<UserDeck> GetUserDeckTower()
	{
		return mUserDeckTower;
	}

	//获取编组数据
	public List<UserDeck> GetUserDeckProve()
	{
		return mUserDeckProve;
	}

	//获取编组数据
	public List<UserDeckPvp> GetUserDeckPvp()
	{
		return mUserDeckPvp;
	}

	//获取・设置队伍编组数据的主队伍
	public int MainDeck
	{
		get
		{
			return mMainDeck;
		}
		set
		{
			mMainDeck = value;
		}
	}

	// 角色列表排序
	public int HeroSort
	{
		get
		{
			// Stored in PlayerPrefs with a default of 0, so the value lasts beyond this object.
			return UnityEngine.PlayerPrefs.GetInt( PREFS_HERO_SORT, 0 );
		}
		set
		{
			UnityEngine.PlayerPrefs.SetInt( PREFS_HERO_SORT, value );
		}
	}
	
	// 角色列表filter
	public long HeroFilter
	{
		get
		{
			return mHeroFilter;
		}
		set
		{
			mHeroFilter = value;
		}
	}
	
	// 角色列表filter2
	public int HeroFilter2
	{
		get
		{
			return mHeroFilter2;
		}
		set
		{
			mHeroFilter2 = value;
		}
	}

	// 角色列表排序
	public int PvpSort
	{
		get
		{
			// Kept in PlayerPrefs under its own key, separate from HeroSort.
			return UnityEngine.PlayerPrefs.GetInt( PREFS_PVP_SORT, 0 );
		}
		set
		{
			UnityEngine.PlayerPrefs.SetInt( PREFS_PVP_SORT, value );
		}
	}
	
	// 角色列表filter
	public int PvpFilter
	{
		get
		{
			return mPvpFilter;
		}
		set
		{
			mPvpFilter = value;
		}
	}

	public Dictionary<int, UserMediumData> GetUserMediumdata()
    {
        return mUserMediumData;
    }

	public int SetMikoPresent(int charaId, int itemId, int num, ItemTable itemTable)
	{
		// Reset to 0 before the request, as heroGrowResponseStatus is.
		mikoPresentResoponseStatus = 0;
		// The response goes to the single-record SetUserMediumData and to itemTable.SetUserItem,
		// not to the list form.
		MikoPresentCmd cmd = new MikoPresentCmd(charaId, itemId, num, SetUserMediumData, itemTable.SetUserItem, SetMikoPresentResponsStatus);
		return NetworkManager.Request( cmd );
	}

	
	public int mikoPresentResoponseStatus = 0;

	public void SetMikoPresentResponsStatus(int stat)
	{
		mikoPresentResoponseStatus = stat;
	}

	// 新加猎人
	public bool isNewHero(int id)
	{
		// False for every id until the first full load has created the list.
		return mNewHero != null && mNewHero.Contains(id);
	}

	// 新加巫女
	public bool isNewMiko(int id)
	{
		return mNewMiko != null && mNewMiko.Contains(id);
	}

	// 猎人消除New状态
	public void clrNewHero(int id)
	{
		if( mNewHero != null)
		{
			// Removes every copy of the id. Ids that are not in the list are ignored.
			mNewHero.RemoveAll((int i) => (i == id));
		}
	}

	// 巫女消除New状态
	public void clrNewMiko(int id)
	{
		if( mNewMiko != null)
		{
			mNewMiko.RemoveAll((int i) => (i == id));
		}
	}

    //猎人能力值计算用的情报
	bool mHeroUpdate;
	/// <summary>
	/// Reading the flag clears it, so only the first caller after an update sees true.
	/// </summary>
	public bool isHeroUpdate()
	{
		bool r = mHeroUpdate;
		mHeroUpdate = false;
		return r;
	}

	int mCurrentIdx = 0;
	public int CurrentIdx
	{
		get {return mCurrentIdx;}
		set {mCurrentIdx = value;}
	}

	protected override void DbgData()
	{
	}

}
