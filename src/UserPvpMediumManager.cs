/*
 * Keeps the player's PVP cards in a dictionary keyed by database id and sends sell, lock, unlock,
 * strengthening and ability-move commands. Every command uses CallBackCmd, so each response flows
 * into UpdateByServerData. That method adds, replaces or removes cards, marks newly seen ids, and
 * refreshes the server limits in PvpServerConfig. The other classes here hold those limits and
 * describe a lottery item that grants a card.
 */
using System.Collections.Generic;

public class UserPvpMediumManager
{
    /// <summary>
    /// Null until the first UpdateByServerData, so cards loaded by that first call are never marked
    /// new.
    /// </summary>
    private List<long> mNewCard;
    private Dictionary<long, UserPvpMediumData> mAllCardData = new Dictionary<long, UserPvpMediumData>();
    private PvpServerConfig pvpServerConfig = new PvpServerConfig();

    public List<UserPvpMediumData> GetAllDataList()
    {
        // A new list, but it holds the same card objects as the dictionary.
        return new List<UserPvpMediumData>(mAllCardData.Values);
    }

    public Dictionary<long, UserPvpMediumData> GetAllDataMap()
    {
        // Returns the live dictionary, so changes made by callers change the manager's data.
        return mAllCardData;
    }

    public UserPvpMediumData GetDataByDbid(long dbid)
    {
        if (!mAllCardData.ContainsKey(dbid))
        {
            return null;
        }
        return mAllCardData[dbid];
    }

    //対応するレアリティのデータを持ってくる
    public MstPvpMediumRarity GetPvpMediumRarity(CharController.RARELITY rarity)
    {
        // Find returns null when no rarity entry matches.
        return CloneMstManager.GetInstance().cloneMstData.mPvpMediumRarity.getList().Find(item => item.Rarity == rarity);
    }

    //サーバー定数が固定値なのが気になる取得を一個に集約しておく
    public PvpServerConfig GetPvpServerConfig()
    {
        return pvpServerConfig;
    }

    public bool isNewCard(long id) { return mNewCard != null ? mNewCard.Contains(id) : false; }
    /// <summary>
    /// Removes every occurrence of the id.
    /// </summary>
    public void clrNewCard(long id) { if (mNewCard != null) mNewCard.RemoveAll(i => i == id); }
    public void RequestActionSell(List<long> targetDbidList)
    {
        // The id list is copied, so the caller may reuse its own list after the call.
        UserPvpMediumCmd.Request request = new UserPvpMediumCmd.Request
        {
            cmdType = (int)UserPvpMediumCmd.CmdType.SELL,
            targetPvpCardDataIdList = new List<long>(targetDbidList)
        };
        DataManager.AddUpdateId(NetworkManager.Request(new UserPvpMediumCmd(request, CallBackCmd)));
    }

    public void RequestActionLock(long targetDbid)
    {
        UserPvpMediumCmd.Request request = new UserPvpMediumCmd.Request
        {
            cmdType = (int)UserPvpMediumCmd.CmdType.LOCK,
            targetPvpCardDataIdList = new List<long>()
        };
        request.targetPvpCardDataIdList.Add(targetDbid);
        DataManager.AddUpdateId(NetworkManager.Request(new UserPvpMediumCmd(request, CallBackCmd)));
    }

    public void RequestActionUnLock(long targetDbid)
    {
        UserPvpMediumCmd.Request request = new UserPvpMediumCmd.Request
        {
            cmdType = (int)UserPvpMediumCmd.CmdType.UN_LOCK,
            targetPvpCardDataIdList = new List<long>()
        };
        request.targetPvpCardDataIdList.Add(targetDbid);
        DataManager.AddUpdateId(NetworkManager.Request(new UserPvpMediumCmd(request, CallBackCmd)));
    }

    public void RequestActionRainForceSoularts(long baseDbid, List<long> feedDbidList)
    {
        UserPvpMediumCmd.Request request = new UserPvpMediumCmd.Request
        {
            cmdType = (int)UserPvpMediumCmd.CmdType.RAIN_FORCE_SOULARTS,
            targetPvpCardDataIdList = new List<long>(feedDbidList)
        };
        // The base card goes first, then the feed cards: base 10 with feed [20, 30] sends [10, 20,
        // 30].
        request.targetPvpCardDataIdList.Insert(0, baseDbid);
        DataManager.AddUpdateId(NetworkManager.Request(new UserPvpMediumCmd(request, CallBackCmd)));
    }

    public void RequestActionRainForceAbility(long baseDbid, int baseAbilityIndex, List<long> feedDbidList)
    {
        UserPvpMediumCmd.Request request = new UserPvpMediumCmd.Request
        {
            cmdType = (int)UserPvpMediumCmd.CmdType.RAIN_FORCE_ABILITY,
            targetPvpCardDataIdList = new List<long>(feedDbidList),
            targetAbIndexByBase = baseAbilityIndex
        };
        // Same ordering as soul arts strengthening; the base ability index travels in its own
        // field.
        request.targetPvpCardDataIdList.Insert(0, baseDbid);
        DataManager.AddUpdateId(NetworkManager.Request(new UserPvpMediumCmd(request, CallBackCmd)));
    }

    public void RequestActionMoveAbility(long baseDbid, int baseAbilityIndex, long feedDbid, int feedAbilityIndex)
    {
        UserPvpMediumCmd.Request request = new UserPvpMediumCmd.Request
        {
            cmdType = (int)UserPvpMediumCmd.CmdType.MOVE_ABILITY,
            targetPvpCardDataIdList = new List<long>(),
            targetAbIndexByBase = baseAbilityIndex,
            targetAbIndexByFeed = feedAbilityIndex
        };
        // The order is base then feed, matching the base and feed ability indexes.
        request.targetPvpCardDataIdList.Add(baseDbid);
        request.targetPvpCardDataIdList.Add(feedDbid);
        DataManager.AddUpdateId(NetworkManager.Request(new UserPvpMediumCmd(request, CallBackCmd)));
    }

    /// <summary>
    /// A null list is ignored entirely, leaving the new-card list and the server config untouched.
    /// </summary>
    public void UpdateByServerData(List<ProtocolUserPvpCardData> serverList)
    {
        if (serverList == null)
        {
            return;
        }
        foreach (ProtocolUserPvpCardData data in serverList)
        {
            // A sta of 0 stores the record; any other value deletes the card.
            if (data.sta == 0)
            {
                // Either way a fresh object replaces the stored one, so references to the old
                // instance go stale.
                if (mAllCardData.ContainsKey(data.daId))
                {
                    mAllCardData[data.daId] = new UserPvpMediumData(data);
                }
                else
                {
                    mAllCardData[data.daId] = new UserPvpMediumData(data);
                    // Only ids not seen before are flagged, and only once the new-card list
                    // exists; duplicates are not added.
                    if (mNewCard != null && !mNewCard.Contains(data.daId)) mNewCard.Add(data.daId);
                }
            }
            else
            {
                mAllCardData.Remove(data.daId);	//remove(key値でremoveして下さい)
                // A deleted card also loses its new mark.
                if (mNewCard != null) mNewCard.RemoveAll(i => i == data.daId);
            }
        }
        // Created after the loop, so the first load sets a baseline without flagging anything.
        if (mNewCard == null) mNewCard = new List<long>();
        // Limits are re-read from the app config on every update.
        pvpServerConfig.SetData(DataManager.GetAppConfig());
    }

    public void CallBackCmd(UserPvpMediumCmd.Response res)
    {
        UpdateByServerData(res.changePvpCardData);
        // The item changes in the same response go to the item table as well.
        DataManager.GetItemTable().SetUserItemList(res.changeUserItemDataList);
    }
}

//クライアント内に持つ事はしていないサーバーからの定数群
public class PvpServerConfig
{
    /// <summary>
    /// All limits are 0 until SetData runs, which happens on each UpdateByServerData.
    /// </summary>
    public int maxPvpCardNum = 0;
    public int maxPvpAbilityLevel = 0;
    public int maxPvpSoulartsLevel = 0;

    public void SetData(AppConfig appconfig)
    {
        maxPvpCardNum = appconfig.maxPvpCardNum;
        maxPvpAbilityLevel = appconfig.maxPvpAbilityLevel;
        maxPvpSoulartsLevel = appconfig.maxPvpSoulartsLevel;
    }
}

//魂神魂ガチャのアイテム
public class ItemLotteryPvpMedium : ItemModel
{
    public int itemId;
    public string itemName;
    public string itemInfo;
    public string iconName;
    public int pvpMediumId;
    public List<int> lotPvpCryptId = new List<int>();
    public List<List<int>> lotPvpAbilityId = new List<List<int>>();

    /// <summary>
    /// Empty master strings fall back: the name is built from the card's rarity, bracketed eponym
    /// and character name, while info and icon use fixed defaults.
    /// </summary>
    public ItemLotteryPvpMedium(ProtocolMstPvpLotteryCard mst)
    {
        itemId = mst.id;
        if (mst.nam == string.Empty)
        {
            PvpMediumData pvpMediumData = ItemUtil.GetItemModel(mst.mid) as PvpMediumData;
            // If the card model is missing, itemName stays null.
            if (pvpMediumData != null)
            {
                itemName = pvpMediumData.rarelity.ToString() + "【" + pvpMediumData.eponymName + "】" + pvpMediumData.charName;
            }
        }
        else
        {
            itemName = mst.nam;
        }
        itemInfo = mst.inf == string.Empty ? "巫女カードを獲得することができます" : mst.inf;
        iconName = mst.icn == string.Empty ? "itemicon_common_present_01" : mst.icn;
        pvpMediumId = mst.mid;
        // Crypt ids and each inner ability list are copied, so the item shares no lists with the
        // master record.
        lotPvpCryptId = new List<int>(mst.cid);
        foreach (List<int> abilityIdList in mst.aid)
        {
            lotPvpAbilityId.Add(new List<int>(abilityIdList));
        }
    }

    public int GetItemId()
    {
        return itemId;
    }

    public ItemKind GetItemKind()
    {
        return ItemUtil.GetItemKind(itemId);
    }

    public string GetItemName()
    {
        return itemName;
    }

    public string GetItemInfo()
    {
        return itemInfo;
    }

    /// <summary>
    /// Rarity is fixed at 0, and each stack holds one item.
    /// </summary>
    public int GetRarity()
    {
        return 0;
    }

    public int GetStackMax()
    {
        return 1;
    }

    public UIAtlas GetIconAtlas()
    {
        return DataManager.GetItemTable().itemAtlas;
    }

    public string GetIconName()
    {
        return iconName;
    }

    public bool IsSceneItemView()
    {
        return false;
    }


    public int GetSalePrice()
    {
        return 0;
    }

    public long GetEndTime()
    {
        return 0;
    }
}
