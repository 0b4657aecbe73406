/*
 * Handles accessory crafting through one network command type. RequestCraftData,
 * RequestAccessoryReinforce and RequestAccessoryCreate send cmdType 1, 2 and 3, and each registers
 * its update id with DataManager. CallBackCmd handles every response. Command 1 loads accessory
 * groups, soul params, gauge borders and reinforce counts from CloneMstManager, and commands 2 and
 * 3 store the produced accessory id. Every response also refreshes the user items and the enabled
 * recipe list. The cmdType 1 response must arrive before CalcCraftSoulPoint or the border
 * accessors are indexed, because the lists start empty and indexing them throws.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
/// <summary>錬金のマネージャ.</summary>
public class ItemCraftManager
{
    /// <summary>ミラージュ台帳のgageEffectBorder.</summary>
    public enum GEBIndex
    {
        /// <summary>
        /// Each member's ordinal (RARE2 0 through MAX_POINT 4) is the position read from the
        /// gageEffectBorder list.
        /// </summary>
        RARE2,
        RARE3,
        RARE4,
        /// <summary>
        /// CalcCraftSoulPoint clamps the gauge to the GAGE_LIMIT entry, and it returns the
        /// MAX_POINT entry when an item with ADD_SOUL_MAX is used.
        /// </summary>
        GAGE_LIMIT,
        MAX_POINT,
    }

    /// <summary>強化種別.</summary>
    public enum RFType
    {
        /// <summary>
        /// The ordinals are INVALID 0, SAME 1, DIFFERENT 2 and SP_ITEM 3, and
        /// RequestAccessoryReinforce sends that int as rfType.
        /// </summary>
        INVALID,
        SAME,
        DIFFERENT,
        SP_ITEM,
    }

    /// <summary>
    /// An addSoul of -1 marks an item that jumps the gauge to MAX_POINT and becomes the only item
    /// kept in the list.
    /// </summary>
    public static readonly int ADD_SOUL_MAX = -1;
    
    /// <summary>
    /// Each response replaces this list with a copy of its recipeList rather than appending to it.
    /// </summary>
    private List<int> mEnableRecipeList = new List<int>();
    /// <summary>
    /// This list and the two below stay empty until a cmdType 1 response assigns the master-data
    /// lists.
    /// </summary>
    private List<CraftSoulParam> mCraftSoulParamList = new List<CraftSoulParam>();
    private List<int> mGageEffectBorder = new List<int>();
    private List<AccessoryGroup> mAccessoryGroupList = new List<AccessoryGroup>();
    private List<int> mReinforceItemNum = new List<int>();
	/// <summary>
	/// Holds the productId of the last reinforce or create response and keeps it until the next
	/// one.
	/// </summary>
	private int mActionResultAccessoryId;

	public ItemCraftManager(){}
	
    /// <summary>
    /// レシピ一覧取得.
    /// </summary>
    /// <returns>レシピ一覧.</returns>
    public List<int> GetEnableRecipeList()
    {
        // Returns the live list. Because each response swaps in a new instance, a held reference
        // goes stale after the next response.
        return mEnableRecipeList;
    }

    /// <summary>
    /// レシピ情報取得.
    /// </summary>
    /// <returns>The recipe data.</returns>
    /// <param name="itemId">Item identifier.</param>
    public ItemAcsRecipe GetRecipeData(int itemId)
    {
        // The as cast yields null when the id resolves to no model or to a model of another kind.
        return ItemUtil.GetItemModel(itemId) as ItemAcsRecipe;
    }

    /// <summary>
    /// 錬金ソウルパラメーター一覧情報取得.
    /// </summary>
    /// <returns>The craft soul parameter list.</returns>
    /// <param name="useMediumId">Use medium identifier.</param>
    public List<CraftSoulParam> GetCraftSoulParamList(int useMediumId)
    {
        // A medium id of 0 skips filtering and returns the stored list itself, not a copy.
        if (useMediumId == 0)
        {
            return mCraftSoulParamList;
        }
        // FindAll builds a new list holding the params usable with every medium (useMediumId 0)
        // plus those for the requested medium.
        return mCraftSoulParamList.FindAll(delegate(CraftSoulParam item) {
            return (item.useMediumId == 0 || item.useMediumId == useMediumId);
        });
    }

    /// <summary>
    /// ミラージュ台帳のgageEffectBorderへのアクセサ.
    /// </summary>
    /// <returns>ミラージュ台帳のgageEffectBorder.</returns>
    /// <remarks>GEBIndexでindexを指定</remarks>
    public IList<int> GetGageEffectBorder()
    {
        // Callers index the wrapper with GEBIndex. It cannot be modified, but it reflects the
        // stored list.
        return mGageEffectBorder.AsReadOnly();
    }

    /// <summary>
    /// アクセサリーグループパラメータ一覧情報取得.
    /// </summary>
    /// <returns>The accessory group by group identifier.</returns>
    /// <param name="groupId">Group identifier.</param>
    public AccessoryGroup GetAccessoryGroupByGroupId(int groupId)
    {
        // Returns the first group with a matching id, or null when none matches.
        return mAccessoryGroupList.Find(delegate(AccessoryGroup item) {
            return (item.id == groupId);
        });
    }

    /// <summary>
    /// グループが含まれるアクセサリーグループパラメータ一覧情報取得.
    /// </summary>
    /// <returns>The accessory group by item identifier.</returns>
    /// <param name="itemId">Item identifier.</param>
    public AccessoryGroup GetAccessoryGroupByItemId(int itemId)
    {
        return mAccessoryGroupList.Find(delegate(AccessoryGroup item) {
            // Returns the first group whose itemIdRare contains the id, or null when none does.
            return (item.itemIdRare.Contains(itemId));
        });
    }

    /// <summary>
    /// 章とグループの対応表取得
    /// </summary>
    /// <returns>The material chapter map.</returns>
    public Dictionary<int, List<int>> GetMaterialChapterMap()
    {
        return DataManager.GetInstance().GetMaterialChapterMap();
    }

    /// <summary>
	/// 研磨石(強化石)のアイテムID.
	/// </summary>
    public static int REINFORCE_ITEM_ID{get{return 80101;}}

    /// <summary>
    /// 強化種別毎の必要数のアクセサ.
    /// </summary>
    /// <returns>強化必要数の数.</returns>
    /// <remarks>RFTypeでindexを指定</remarks>
    public IList<int> GetReinforceNeedItemNum()
    {
        // Callers index this with RFType. It is a read-only view of the stored list.
        return mReinforceItemNum.AsReadOnly();
    }

	/// <summary>
	/// 指定のレシピで使用するソウルの加算値を計算する.
	/// </summary>
	/// <returns>The craft soul point.</returns>
	/// <param name="recipeId">Recipe identifier.</param>
	/// <param name="useSoulItemList">指定出来るアイテムIdと個数.</param>
	public int CalcCraftSoulPoint(int recipeId, List<ProtocolItemData> useSoulItemList)
	{
        // Trims useSoulItemList in place to the counts that can actually be used and returns the
        // resulting gauge. The gauge starts at medium level * 10 / 2, for example 15 at level 3,
        // and each positive entry adds addSoul per item up to the GAGE_LIMIT border.
        ItemAcsRecipe recipeData = GetRecipeData(recipeId);

        // 錬金で使用する楽団アイテムの情報
        UserMediumData useMediumData = (recipeData == null) ? null : DataManager.GetUserMediumdata(recipeData.mediumId);

        // 錬金できる上限
        int gageLimit = (useMediumData == null) ? 0 : (useMediumData.level * 10 / 2);
        
        // 計算レアリティ上限まで使うとターゲットの価値が頭打ちになる
        int gageEffectLimit = GetGageEffectBorder()[(int)ItemCraftManager.GEBIndex.GAGE_LIMIT];

        // When the recipe is missing, this list is null and every positive entry below is set to
        // 0.
        List<CraftSoulParam> craftSoulParamList = (recipeData == null) ? null : GetCraftSoulParamList(recipeData.mediumId);
        for (int i = 0; i < useSoulItemList.Count; ++i)
        {
            // Entries with zero or negative counts are left exactly as they are.
            if (useSoulItemList[i].num <= 0)
            {
                continue;
            }
            if (craftSoulParamList == null)
            {
                useSoulItemList[i].num = 0;
                continue;
            }

            CraftSoulParam param = craftSoulParamList.Find(delegate(CraftSoulParam item) {
                return (item.itemId == useSoulItemList[i].itemId);
            });

            if (param == null)
            {
                // あり得ないはず
                useSoulItemList[i].num = 0;
                Debug.LogError("Error:CalcCraftSoulPoint");
                continue;
            }

            // 最大使用
            if (param.addSoul == ADD_SOUL_MAX)
            {
                // The gauge is replaced by MAX_POINT rather than clamped to GAGE_LIMIT. Every
                // entry, including ones already processed and later ones, is zeroed, this entry is
                // set to 1, and the loop stops.
                gageLimit = GetGageEffectBorder() [(int)ItemCraftManager.GEBIndex.MAX_POINT];

                for (int j = 0; j < useSoulItemList.Count; ++j)
                {
                    useSoulItemList[j].num = 0;
                }
                useSoulItemList[i].num = 1;
                break;
            }

            // 加算しない設定ならカウントをなしにする
            if (param.addSoul <= 0)
            {
                // Covers addSoul 0 and any negative value other than the -1 sentinel.
                useSoulItemList[i].num = 0;
                continue;
            }

            // GageEffectを越えて使わないようにフィルタする
            if (gageEffectLimit <= gageLimit)
            {
                // Once the gauge has reached the limit, every later entry is zeroed.
                useSoulItemList[i].num = 0;
                continue;
            }

            // 使いたい個数と使える個数のミニマムをとる
            int maxSoulItemNum = ((gageEffectLimit - gageLimit - 1) / param.addSoul) + 1;

            // The cap is the ceiling of the remaining room divided by addSoul. With limit 100,
            // gauge 15 and addSoul 20, it is (100-15-1)/20+1 = 5: four items reach only 95, and
            // five reach 115.
            if (useSoulItemList[i].num > maxSoulItemNum)
            {
                useSoulItemList[i].num = maxSoulItemNum;
            }

            gageLimit += param.addSoul * useSoulItemList[i].num;

            // Range越えは修正
            if (gageLimit > gageEffectLimit)
            {
                // The last item can overshoot, as in 115 above, so the gauge is cut back to the
                // limit.
                gageLimit = gageEffectLimit;
            }
        }

        // If no entry adds to it, the starting gauge is returned unchanged, even when it is above
        // GAGE_LIMIT.
        return gageLimit;
	}
	
    /// <summary>
    /// アクセ作成情報取得.
    /// </summary>
    public void RequestCraftData()
    {
        int updateId = NetworkManager.Request(new AccessoryCraftCmd(new AccessoryCraftCmd.Request(){cmdType = 1}, new AccessoryCraftCmd.CbResult(CallBackCmd)));

        DataManager.AddUpdateId(updateId);
    }

    /// <summary>
    /// アクセ錬金リクエスト.
    /// </summary>
    /// <param name="craftRecipeID">Craft recipe I.</param>
    /// <param name="useSubConst">錬金素材消費.</param>
	/// <param name="useSoulItemList">指定出来るアイテムIdと個数.</param>
    public void RequestAccessoryCreate(int craftRecipeID, bool useSubConst, int craftSoul, List<ProtocolItemData> useSoulItemList)
    {
        // The list is copied, so later changes to the caller's list do not alter this request, but
        // the ProtocolItemData elements are shared.
        int updateId = NetworkManager.Request(new AccessoryCraftCmd(new AccessoryCraftCmd.Request(){cmdType = 3, craftRecipeID = craftRecipeID, useSubConst = useSubConst, craftSoul = craftSoul, useSoulItemList = new List<ProtocolItemData>(useSoulItemList)}, new AccessoryCraftCmd.CbResult(CallBackCmd)));

        DataManager.AddUpdateId(updateId);
    }

    /// <summary>
    /// アクセ強化.
    /// </summary>
    public void RequestAccessoryReinforce(RFType type, List<int> spendItemList, int targetItem = 0)
    {
        // spendItemList is passed by reference, and targetItem defaults to 0 when omitted.
        int updateId = NetworkManager.Request(
            new AccessoryCraftCmd(
                new AccessoryCraftCmd.Request(){cmdType = 2, rfType = (int)type, spendItemList = spendItemList, targetItem = targetItem}, 
                new AccessoryCraftCmd.CbResult(CallBackCmd)));
        
        DataManager.AddUpdateId(updateId);
    }

	/// <summary>
	/// アクセ錬金生成のアイテムIdを取得する.
	/// </summary>
	/// <returns>アイテムId.</returns>
	public int GetActionResultAccessoryId()
	{
		return mActionResultAccessoryId;
	}

    /// <summary>
    /// コールバック処理.
    /// </summary>
    /// <param name="res">レスポンス.</param>
    public void CallBackCmd(AccessoryCraftCmd.Response res)
    {
        // The response cmdType matches the value sent in the request: 1 for data, 2 for reinforce
        // and 3 for create.
        switch (res.cmdType)
        {
            case 1:
                {
                    // 2回目以降は取得しないのでキャッシュが不要
                    mAccessoryGroupList = CloneMstManager.GetInstance().cloneMstData.mAccessoryGroup.getList();
                    mCraftSoulParamList = CloneMstManager.GetInstance().cloneMstData.mCraftSoulParam.getList();
                    // Only the first config row is read, and its lists are stored by reference.
                    mGageEffectBorder = CloneMstManager.GetInstance().cloneMstData.mAccessoryCraftConfig.getList()[0].gageEffectBorder;
                    mReinforceItemNum = CloneMstManager.GetInstance().cloneMstData.mAccessoryCraftConfig.getList()[0].reinforceItemNum;
                }
                break;

            case 2:
                {
                    mActionResultAccessoryId = res.productId;
                }
                break;

            case 3:
                {
                    mActionResultAccessoryId = res.productId;
                }
                break;

            // An unknown cmdType still falls through to the item and recipe updates below.
            default:
                break;

        }

        // Runs for every command, so each response replaces both the user items and the recipe
        // list.
        DataManager.GetItemTable().SetUserItemList(res.changeItemData); 
        mEnableRecipeList = new List<int>(res.recipeList);
    }
}

/// <summary>
/// アクセ作成情報のアクセサリーグループ.
/// </summary>
/// <remarks>強化判定などの計算に使用する</remarks>
public class AccessoryGroup
{
    /// <summary>
    /// The id builds the icon name, and ItemIcon takes the category from the model of the first
    /// itemIdRare entry.
    /// </summary>
    public int id;
    public List<int> itemIdRare = new List<int>();

    private static readonly string PREFIX_PROMOTE_IMG = "itemicon_";
    /// <summary>
    /// D5 zero-pads the id to five digits, so id 123 gives "itemicon_00123".
    /// </summary>
    public string GetIconName(){return PREFIX_PROMOTE_IMG + id.ToString("D5");}
    public UIAtlas GetIconAtlas(){return DataManager.GetItemTable().itemAtlas;}
}

/// <summary>アクセサリ錬金設定.</summary>
public class AccessoryCraftConfig
{
    /// <summary>ソウルゲージの効果切替基準.</summary>
    public List<int> gageEffectBorder;
    /// <summary>各アクセサの研磨に使用する予備アクセの数.</summary>
    public List<int> reinforceItemNum;
}

public class CraftSoulParam
{
    /// <summary>Soulを増やすことが出来るアイテムのId.</summary>
    public int itemId;
    /// <summary>加算するソウルゲージ.</summary>
    public int addSoul;
    /// <summary>錬金に使用する楽団.</summary>
    public int useMediumId;

    /// <summary>
    /// GetCraftSoulParamList keeps these params for every medium filter.
    /// </summary>
    public bool isUseAllMedium{get{return (useMediumId == 0);}}
}
