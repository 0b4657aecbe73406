/*
 * Loads the master data tables ("clone mst") through a coroutine and then answers lookups against
 * them. RequestSetup starts SetupInternal, which reads a per-table revision list from the server
 * when online and from storage. It compares the revisions, then loads each table from the server
 * or from storage, saves what changed, records the revisions in mRevesionBySetup and marks the
 * status FINISH. The getters read the table controllers held in mCloneMstData, several of them
 * through the static instance that Awake registers. Reset only moves the status back to NONE,
 * which lets a later RequestSetup run again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Ionic.Zlib;

[Serializable()]
public class CloneMstManager : ProjectBehaviour
{
    /// <summary>
    /// Status moves from NONE to WORKING when SetupInternal starts and to FINISH at its end; only
    /// Reset moves it back to NONE.
    /// </summary>
    public enum SetupStatus
    {
        NONE,
        WORKING,
        FINISH,
    }

    private SetupStatus                         mSetupStatus = SetupStatus.NONE;
    /// <summary>
    /// Created together with the manager, so getters can reach the controllers before setup, but
    /// table contents are only loaded once setup has run.
    /// </summary>
    private CloneMstData                        mCloneMstData = new CloneMstData();
    /// <summary>
    /// Stays null until the first setup finishes; afterwards it maps each table id to the server
    /// revision when online, or to 0 for every id in the range when offline. GetMstQuestInfo
    /// compares its cache against it.
    /// </summary>
    public Dictionary<CloneMstData.ID, int>     mRevesionBySetup = null;

    /// <summary>
    /// Becomes true after the first offline setup, so later offline setups neither reload nor
    /// rewrite storage; Initialize clears it.
    /// </summary>
    private bool mIsOffLineSetUp = false;

    private CloneMstManager()
    {
    }
    /// <summary>
    /// Set by the most recent Awake; GetInstance returns null until some instance has woken.
    /// </summary>
    private static CloneMstManager mInstance = null;
    public static CloneMstManager GetInstance()
    {
        return mInstance;
    }
    void Awake()
    {
        mInstance = this;
    }


    //--------------------------------------------------------------------------
    /**
     * リセット
     */
    public void Reset()
    {
        // Leaves mCloneMstData and its IsFinishSetup flag as they are, so the next setup can still
        // take the no-download path when no revision changed.
        this.mSetupStatus = SetupStatus.NONE;
    }

    /**
     * ストレージのデータを全て消去
     */
    public void ClearStorageData()
    {
        // PlayerPrefs
        PlayerPrefsCustom.GetInstance ().mPlayerPrefsList[0].DeleteSaveFile ();

        // Resetting after the save file is deleted lets the next RequestSetup run a full setup
        // again.
        this.Reset();
    }


    /**
     * セットアップステータス
     */
    public SetupStatus setupStatus
    {
        get {
            return this.mSetupStatus;
        }
    }

    /**
     * クローン管理データ配列
     */
    public CloneMstData cloneMstData
    {
        get {
            return this.mCloneMstData;
        }
    }


    /**
     * セットアップ
     */
    public override void Initialize()
    {
        this.mIsOffLineSetUp        = false;
    }
    
    /**
     * セットアップリクエスト
     * <IF>
     *    LOG::setupStatusがSetupStatus.NONEまたは、SetupStatus.FINISHになった時に操作可能.
     *    セットアップが完了(SetupStatus.FINISH)したら、QuestManagerからデータを更新する.
     * </IF>
     */
    public void RequestSetup()
    {
        // The code starts setup only from NONE; calls made while WORKING or after FINISH are
        // ignored until Reset is called.
        if(this.mSetupStatus == SetupStatus.NONE) {
            StartCoroutine(this.SetupInternal());
        }
    }
    
    /**
     * セットアップ
     */
    private IEnumerator SetupInternal()
    {
        // Set before the first yield, so a second RequestSetup in the same frame finds WORKING and
        // does not start a second coroutine.
        this.mSetupStatus = SetupStatus.WORKING;

        //マスタ管理データの読込み 
        CloneMstController<ProtocolMstCloneMst> serverMstVersionData = new CloneMstController<ProtocolMstCloneMst>(CloneMstData.ID.CLONE_MST);
        // When offline, the server version list is never requested, and the later loops over its
        // entries run only in the online branches.
        if (DataManager.IsStateOffLine() == false)
        {
            serverMstVersionData.LoadByServer();
            // Polls once per frame with no timeout, so a load that never finishes leaves the
            // status at WORKING.
            while (serverMstVersionData.IsLoadFinish() == false)
            {
                yield return null;//ローディング待ち
            }
        }

        CloneMstController<ProtocolMstCloneMst> clientMstVersionData = new CloneMstController<ProtocolMstCloneMst>(CloneMstData.ID.CLONE_MST);
        // Reads the version list saved by an earlier setup in which at least one table came from
        // the server; its revisions are compared with the server's below.
        clientMstVersionData.LoadByStorage();
        while (clientMstVersionData.IsLoadFinish() == false)
        {
            yield return null;//ローディング待ち
        }

        //マスタデータのDL必要リスト作成
        List<int> downloadList = new List<int>();
        // A table needs downloading when the client has no entry for it or the revisions differ.
        // For example, server revision 5 against client revision 4 adds the id, while equal
        // revisions skip it.
        if (DataManager.IsStateOffLine() == false)
        {
            foreach (ProtocolMstCloneMst serverData in serverMstVersionData.getList())
            {
                CloneMstData.ID id = (CloneMstData.ID)serverData.cloneMstId;
                if (id == CloneMstData.ID.INVALID)
                {
                    continue;
                }

                if (id == CloneMstData.ID.CLONE_MST)
                {	//CloneMstが入ってるので弾く
                    continue;
                }

                // Linear search of the client list for each server entry.
                ProtocolMstCloneMst clientData = clientMstVersionData.getList().Find(item => (item.cloneMstId == (int)id));
                if (clientData == null || clientData.revision != serverData.revision)
                {
                    downloadList.Add(serverData.cloneMstId);
                }
            }
        }

        bool isLoadByServer = false;
        // The branches are checked in order: repeat offline setup keeps the loaded tables; first
        // offline setup loads every table from storage; online with no changes after a finished
        // setup loads nothing; anything else loads every table listed by the server.
        if (this.mIsOffLineSetUp == true)
        {
            //オフラインのときはM3-M6で値の変更がある場合もあるので、初回時以外はローカルのみでセットアップする
        }
        else if (DataManager.IsStateOffLine() == true)
        {
            //オフライン時は全て各データリストが作成されるまで待つ
            mCloneMstData.IsFinishSetup = false;
            // This loop walks every ID from CLONE_MST to the last one, ITEM_PROMOTE_EXTRA, so a table with
            // an ID after that range is never loaded offline.
            for (CloneMstData.ID eachId = CloneMstData.ID.CLONE_MST; eachId <= CloneMstData.ID.ITEM_PROMOTE_EXTRA; eachId++)
            {
                if (eachId == CloneMstData.ID.INVALID)
                {
                    continue;
                }

                if (eachId == CloneMstData.ID.CLONE_MST)
                {	//CloneMstが入ってるので弾く
                    continue;
                }

                // A null interface means mCloneMstData has no controller for this id, so it is
                // skipped.
                CloneMstControllerIF cmci = mCloneMstData.GetInterface(eachId);
                if (cmci == null)
                {
                    continue;
                }
                Debug.Log("LoadByStorage : " + eachId);
                cmci.LoadByStorage();
                // Tables load one after another, each awaited before the next starts.
                while (cmci.IsLoadFinish() == false)
                {
                    yield return null;
                }
            }
        }
        else if (downloadList.Count <= 0 && this.mCloneMstData.IsFinishSetup == true)
        {
            //サーバサイドの変更が無い場合は、DLしない。
        }
        else
        {
            // リストを捨てるので先に実施
            this.mCloneMstData.IsFinishSetup = false;
            // This loop walks the full server list, not only downloadList, because IsFinishSetup
            // was cleared. Unchanged tables are reloaded from storage, and changed ones are
            // fetched from the server.
            foreach (ProtocolMstCloneMst serverData in serverMstVersionData.getList())
            {
                CloneMstData.ID id = (CloneMstData.ID)serverData.cloneMstId;
                if (id == CloneMstData.ID.INVALID)
                {
                    continue;
                }

                if (id == CloneMstData.ID.CLONE_MST)
                {   //CloneMstが入ってるので弾く
                    continue;
                }

                CloneMstControllerIF cmci = mCloneMstData.GetInterface(id);
                if (cmci == null)
                {
                    // The zeroed revision also ends up in mRevesionBySetup and, when some table
                    // was downloaded, in the version list saved to storage.
                    serverData.revision = 0;//次回、再度データを取りにいくように、サーバのリビジョンは0で上書き
                    continue;
                }

                if (downloadList.IndexOf(serverData.cloneMstId) >= 0)
                {	//DLリストにある場合は、サーバ取得
                    // Any server load sets this flag, which later makes the setup write all tables
                    // and the version list back to storage.
                    isLoadByServer = true;
                    Debug.Log("LoadByServer : " + id);
                    cmci.LoadByServer();
                }
                else
                {	//セーブデータは壊れていないので、ローカル取得
                    Debug.Log("LoadByStorage : " + id);
                    cmci.LoadByStorage();
                }
                while (cmci.IsLoadFinish() == false)
                {
                    yield return null;
                }
            }
        }

        //全データロード出来たので、ストレージ保存
        if (DataManager.IsStateOffLine() == true)
        {
            // Only the first offline setup writes all tables; each is saved unflushed, and a
            // single Flush follows the loop.
            if (this.mIsOffLineSetUp == false)
            {

                //通常時も、オフライン時は更新確認しないので全データをストレージに書いておく
                for (CloneMstData.ID eachId = CloneMstData.ID.CLONE_MST; eachId <= CloneMstData.ID.ITEM_PROMOTE_EXTRA; eachId++)
                {
                    // Unlike the loading loop, this loop does not skip CLONE_MST or INVALID; only
                    // ids without an interface are passed over.
                    CloneMstControllerIF cmci = mCloneMstData.GetInterface(eachId);
                    if (cmci == null)
                    {
                        continue;
                    }
                    cmci.SaveByStorage(false);
                }

                PlayerPrefsCustom.GetInstance().mPlayerPrefsList[0].Flush();

            }
            // Marks offline setup as done, so the next offline setup takes the first branch and
            // skips loading.
            this.mIsOffLineSetUp = true;
        }
        else if (isLoadByServer == true)
        {
            //ダウンロード出来た分はローカルに保存しておく
            foreach (ProtocolMstCloneMst serverData in serverMstVersionData.getList())
            {
                // Every table listed by the server that has a controller is saved, including ones
                // that were just read from storage.
                CloneMstData.ID id = (CloneMstData.ID)serverData.cloneMstId;
                CloneMstControllerIF cmci = mCloneMstData.GetInterface(id);
                if (cmci == null)
                {
                    continue;
                }
                
                // Each table is saved with false and flushed once at the end together with the
                // version list.
                cmci.SaveByStorage(false);
            }
            //バージョンデータも保存
            serverMstVersionData.SaveByStorage(false);

            // The version list is saved before this flush, so stored revisions are written
            // together with the tables they describe.
            PlayerPrefsCustom.GetInstance ().mPlayerPrefsList[0].Flush ();
        }
        
        // A new dictionary is built on each setup; the quest cache is rebuilt only when the
        // QUEST_INFO revision differs from the cached one.
        this.mRevesionBySetup = new Dictionary<CloneMstData.ID, int>();
        if (DataManager.IsStateOffLine() == true)
        {
            for (CloneMstData.ID eachId = CloneMstData.ID.CLONE_MST; eachId <= CloneMstData.ID.ITEM_PROMOTE_EXTRA; eachId++)
            {
                CloneMstControllerIF cmci = mCloneMstData.GetInterface(eachId);
                // Ids in the range are unique, so Add cannot collide here; every one gets revision
                // 0.
                this.mRevesionBySetup.Add(eachId, 0);//0を入れておかないと各MSTが読み込めない
            }
        }
        else
        {
            foreach (ProtocolMstCloneMst serverData in serverMstVersionData.getList())
            {
                // Ids are taken unfiltered from the server list, so INVALID and CLONE_MST entries
                // are included; a duplicate id would make Add throw an ArgumentException.
                this.mRevesionBySetup.Add((CloneMstData.ID)serverData.cloneMstId, serverData.revision);
            }
        }

        // Both completion flags are set only after all loading and saving has finished.
        mCloneMstData.IsFinishSetup = true;
        this.mSetupStatus = SetupStatus.FINISH;
    }

    /// <summary>
    /// セットアップが完了しているか
    /// </summary>
    public bool IsFinish()
    {
        return this.mSetupStatus == SetupStatus.FINISH;
    }

    /// <summary>
    /// MST City情報取得
    /// </summary>
    public ProtocolMstCity GetMstCityData()
    {
        if (this.IsFinish() == true)
        {
            // Returns the first city row and expects the list to hold at least one entry.
            return this.cloneMstData.mCityData.getList()[0];
        }
        return null;
    }
    
    /// <summary>
    /// ダミーデッキ情報取得
    /// </summary>
    public ProtocolMstDummyDeck GetDummyDeck(int dummyDeckId)
    {
        // Only the controller is checked for null; Find returns the first match or null.
        if (this.cloneMstData.mDummyDeck == null)
        {
            return null;
        }
        return this.cloneMstData.mDummyDeck.getList().Find(item => (item.dummyDeckId == dummyDeckId));
    }


    /// <summary>
    /// ダミーキャラ情報取得
    /// </summary>
    public UserCharaData GetDummyChara(int dummyChraId)
    {
        if (this.cloneMstData.mDummyChara == null)
        {
            return null;
        }
        ProtocolMstDummyChara pdc = this.cloneMstData.mDummyChara.getList().Find(item => (item.dummyCharaId == dummyChraId));
        if (pdc != null)
        {
            // Builds a new UserCharaData from the master row on every call.
            return new UserCharaData(pdc);
        }
        return null;
    }

    /// <summary>
    /// 詰め合わせアイテム情報
    /// </summary>
    public ProtocolMstItemPresetData GetItemPresetData(int itemId)
    {
        if (this.cloneMstData.mItemPreset == null)
        {
            return null;
        }
        return this.cloneMstData.mItemPreset.getList().Find(item => (item.itemId == itemId));
    }

    #region 商品情報
    /// <summary>
    /// 商品情報
    /// </summary>
    public ProtocolMstPurchaseProduct GetPurchaseProductData(int id)
    {
        if (this.cloneMstData.mPurchaseProduct == null)
        {
            return null;
        }
        // Matches the given id against productIdCommon and returns the first hit or null.
        return this.cloneMstData.mPurchaseProduct.getList().Find(item => (item.productIdCommon == id));
    }
    #endregion

    #region ガチャ
    /// <summary>
    /// ガチャ情報取得
    /// </summary>
    public ProtocolMstGachaInfo GetGachaInfo(int gachaId)
    {
        if (this.cloneMstData.mGachaInfo == null)
        {
            return null;
        }
        // Reads through the registered singleton rather than this; the two are the same object
        // when this instance was the last to wake.
        return CloneMstManager.GetInstance().cloneMstData.mGachaInfo.getList().Find(item => (item.baseData.gachaId == gachaId));
    }
    #endregion //ガチャ
    

    #region 決闘
    
    public List<MstChallengeData> GetMstChallengeDataList(int id)
    {
        // mChallenge is not null-checked. FindAll returns a new list, so sorting it leaves the
        // master list untouched.
        List<MstChallengeData> list = CloneMstManager.GetInstance().cloneMstData.mChallenge.getList().FindAll(item => (item.challengeId == id));

        // イベントリストを対戦相手のindex順にソート
        list.Sort((MstChallengeData a, MstChallengeData b) =>
        {
            // Ascending by challengeIndex: a=3, b=1 gives 2, so b comes first.
            return a.challengeIndex - b.challengeIndex;
        });

        return list;
    }

    
    #endregion 決闘
    
    #region クエストキャンペーン
    /// <summary>
    /// クエストキャンペーンを取得
    /// </summary>
    public List<QuestCampaign> GetCurrentQuestCampaign(DateTime now)
    {
        List<ProtocolMstQuestCampaign>  pcampList = this.cloneMstData.mQuestCampaign.getList().FindAll(item => 
                                                                                                    {
                                                                                                        // A campaign counts as active when start <= now <=
                                                                                                        // end, inclusive at both ends. Master times are
                                                                                                        // converted with ConvertTimeToTicks before comparing
                                                                                                        // with DateTime ticks.
                                                                                                        return (ProjectUtil.ConvertTimeToTicks(item.startTime) <= now.Ticks && ProjectUtil.ConvertTimeToTicks(item.endTime) >= now.Ticks);
                                                                                                    });
        List<QuestCampaign> res = new List<QuestCampaign>();

        for ( int i = 0; i < pcampList.Count; i++ )
        {
            QuestCampaign campaign = new QuestCampaign();
            campaign.campaignId = pcampList[i].campaignId;
            campaign.campaignName = pcampList[i].campaignName;
            campaign.startTime = new DateTime(ProjectUtil.ConvertTimeToTicks(pcampList[i].startTime));
            campaign.endTime = new DateTime(ProjectUtil.ConvertTimeToTicks(pcampList[i].endTime));
            // Integer flags become booleans: any nonzero value counts as true.
            campaign.releaseEnableFlag = (pcampList[i].releaseEnableFlag != 0);
            campaign.staminaEnableFlag = (pcampList[i].staminaEnableFlag != 0);

            // When no chapter group matches, the campaign's chapter list is left unassigned.
            ProtocolMstChapterGroup staminaChapterGroup = this.cloneMstData.mChapterGroup.getList().Find(item => item.groupId == pcampList[i].staminaChapterGroupId);
            if (staminaChapterGroup != null)
            {
                // Copies the chapter ids, so callers editing the campaign list leave the master
                // row unchanged.
                campaign.chapterListByStamina = new List<int>(staminaChapterGroup.chapterList);
            }

            ProtocolMstChapterGroup releaseChapterGroup = this.cloneMstData.mChapterGroup.getList().Find(item => item.groupId == pcampList[i].releaseChapterGroupId);
            if (releaseChapterGroup != null)
            {
                campaign.chapterListByRelease = new List<int>(releaseChapterGroup.chapterList);
            }

            res.Add(campaign);
        }

        return res;
    }
    #endregion クエストキャンペーン

    #region TOP背景
    /// <summary>
    /// TOP背景取得
    /// </summary>
    public string GetTopBackGroundTexturePath(DateTime now)
    {
        //TOP背景を時間に応じて特殊なものに出し分け
        string path = string.Empty;
        // Returns an empty string when the display table is missing, still loading, or has no
        // match.
        if (this.cloneMstData.mDisplayInfo != null && this.cloneMstData.mDisplayInfo.IsLoadFinish() == true)
        {
            // Takes the first row with displayType 1 whose time window, inclusive at both ends,
            // contains now, and returns its first texture.
            ProtocolMstDisplayInfo sInfo = this.cloneMstData.mDisplayInfo.getList().Find(item => (item.displayType == 1 && ProjectUtil.ConvertTimeToTicks(item.startTime) <= now.Ticks && ProjectUtil.ConvertTimeToTicks(item.endTime) >= now.Ticks));
            if (sInfo != null)
            {
                return sInfo.texture[0];
            }
        }
        return path;
    }
    #endregion

    #region クエスト情報
    /// <summary>
    /// Static, so the quest map is shared by every instance and survives Reset. It is rebuilt when
    /// the setup revision changes; for example, cached 3 against a new revision of 4 triggers a
    /// rebuild.
    /// </summary>
    private static int mstQuestInfoRevsion = 0;
    private static Dictionary<int, ProtocolMstQuestInfo> mstQuestMap = null;

    /// <summary>
    /// MST クエスト情報取得
    /// </summary>
    public ProtocolMstQuestInfo GetMstQuestInfo(int qid)
    {
        //マップが空またはリビジョンが変わっている場合、更新しなおす
        if (mstQuestMap == null || mstQuestInfoRevsion != this.mRevesionBySetup[CloneMstData.ID.QUEST_INFO])
        {
            // Needs a finished setup: mRevesionBySetup must be non-null and hold QUEST_INFO,
            // otherwise this throws.
            mstQuestInfoRevsion = this.mRevesionBySetup[CloneMstData.ID.QUEST_INFO];
            mstQuestMap = new Dictionary<int, ProtocolMstQuestInfo>();
            for (int i = 0; i < this.cloneMstData.mQuestInfo.getList().Count; i++)
            {
                ProtocolMstQuestInfo qinfo = this.cloneMstData.mQuestInfo.getList()[i];
                // Add throws if two rows share a qid.
                mstQuestMap.Add(qinfo.qid, qinfo);
            }
        }

        if (mstQuestMap.ContainsKey(qid) == true)
        {
            return mstQuestMap[qid];
        }

        // An unknown qid returns a new default object rather than null.
        return new ProtocolMstQuestInfo();
    }
    #endregion クエスト情報

    #region アクセサリ
    /// <summary>
    /// アクセサリ付けるコンフィグの取得
    /// </summary>
    public MstAccessoryConfig GetMstAccessoryConfig()
    {
        // Returns null when the controller is missing or the table is empty; otherwise it returns
        // the first row.
        if (this.cloneMstData.mAccessoryConfig == null
        || this.cloneMstData.mAccessoryConfig.getList().Count <= 0)
        {
            return null;
        }
        return CloneMstManager.GetInstance().cloneMstData.mAccessoryConfig.getList()[0];
    }
    #endregion

    #region ヒーロー拡張データ
    /// <summary>
    /// ヒーロー拡張データ取得
    /// </summary>
    public MstHeroExpansion GetMstHeroExpansion(int charaId)
    {
        if (this.cloneMstData.mHeroExpansion == null)
        {
            return null;
        }
        // First row for the chara id, or null.
        return CloneMstManager.GetInstance().cloneMstData.mHeroExpansion.getList().Find(item => (item.charaId == charaId));
    }
    #endregion
    
    #region メモリアルカラー

    /**
     * メモリアルカラー情報取得
     */
        public List<MstCharaColor> GetMstCharaColor( int charaId )
        {
            // StartTime is compared directly with TimeManager.Now.Ticks, without the
            // ConvertTimeToTicks step the campaign lookup uses.
            long nowLong = TimeManager.Now.Ticks;

            List<MstCharaColor> mstList = null;
            // With memories open, every color for the chara is returned. Otherwise only colors
            // whose StartTime is strictly before now are returned.
            if (DataManager.GetCloseModeState().IsOpenMemories())
            {
                mstList = CloneMstManager.GetInstance().cloneMstData.mCharaColor.getList().FindAll(item => (item.charaId == charaId));
            }
            else
            {
                mstList = CloneMstManager.GetInstance().cloneMstData.mCharaColor.getList().FindAll(item => (item.charaId == charaId && item.StartTime < nowLong));
            }

            mstList.Sort((MstCharaColor a, MstCharaColor b) =>
            {
                // Ascending by sortId.
                return a.sortId - b.sortId;
            });

            return mstList;
        }

    /**
     * メモリアルカラーカテゴリ情報取得
     */
    public MstCharaColorCategory GetMstCharaColorCategory()
    {
        // The controller itself is not null-checked; a null or empty list gives null, and
        // otherwise the first row is returned.
        if (this.cloneMstData.mCharaColorCategory.getList() == null)
        {
            return null;
        }

        if (this.cloneMstData.mCharaColorCategory.getList().Count <= 0)
        {
            return null;
        }
        return CloneMstManager.GetInstance().cloneMstData.mCharaColorCategory.getList()[0];
    }

    #endregion


    /// <summary>
    /// アイテムの有効期限を取得
    /// </summary>
    /// <param name="itemId">アイテムのID</param>
    public long GetItemTimeLimit(int itemId)
    {
        // Returns 0 when the controller is missing, its list is null, or no row matches.
        long defVal = 0;

        if (this.cloneMstData.mItemTimeLimit == null)
        {
            return defVal;
        }

        if (CloneMstManager.GetInstance().cloneMstData.mItemTimeLimit.getList() == null)
        {
            return defVal;
        }

        MstItemTimeLimit data = CloneMstManager.GetInstance().cloneMstData.mItemTimeLimit.getList().Find(item => item.itemId == itemId);

        if (data != null)
        {
            return data.limitTime;
        }

        return defVal;
    }

    #region ギルド
    /// <summary>
    /// ギルド施設情報
    /// </summary>
    /// <returns>■Key：施設ID ■Value: 施設情報(レベル情報複数)</returns>
    public Dictionary<int, List<MstGuildFacility>> GetMstGuildFacilityMap()
    {
        // Groups rows by facility id, keeping source order within each group, and returns an empty
        // dictionary when the list is null.
        Dictionary<int, List<MstGuildFacility>> retDict = new Dictionary<int, List<MstGuildFacility>>();
        if (this.cloneMstData.mGuildFacility.getList() == null)
        {
            return retDict;
        }

        //施設ID未登録なら作成して値を登録
        foreach (MstGuildFacility data in this.cloneMstData.mGuildFacility.getList())
        {
            if(!retDict.ContainsKey(data.id))
            {
                retDict.Add(data.id , new List<MstGuildFacility>());
            }
            retDict[data.id].Add(data);
        }

        return retDict;
    }

    /// <summary>
    /// 円卓情報取得
    /// </summary>
    public MstGuildRoundTable GetMstGuildRoundTableById(int id)
    {
        if (this.cloneMstData.mGuildRoundTable == null)
        {
            return null;
        }

        if (CloneMstManager.GetInstance().cloneMstData.mGuildRoundTable.getList() == null)
        {
            return null;
        }
        // Returns the first row with the id, or null.
        return CloneMstManager.GetInstance().cloneMstData.mGuildRoundTable.getList().Find(item => (item.id == id));
    }
    #endregion //ギルド

    #region 不思議なポット
    /// <summary>
    /// 不思議なポットデータ
    /// </summary>
    /// <returns>■Key：ポットID  ■Value：ポット情報</returns>
    public Dictionary<int, MstWonderPot> GetWonderPot()
    {
        // Keeps only the first row for each potId; for example, two rows with potId 7 keep the
        // earlier one.
        Dictionary<int, MstWonderPot> retDict = new Dictionary<int, MstWonderPot>();
        if (this.cloneMstData.mWonderPot.getList() == null)
        {
            return retDict;
        }

        //ポットID未登録なら作成して値を登録
        foreach (MstWonderPot data in this.cloneMstData.mWonderPot.getList())
        {
            if (!retDict.ContainsKey(data.potId))
            {
                retDict.Add(data.potId , data );
            }
        }

        return retDict;
    }
    #endregion
    
    #region ガチャ

    /// <summary>
    /// 指定日時に有効であるガチャのIDのリストを取得します。
    /// NEW表示場所がTOPのガチャのみ
    /// </summary>
    public List<int> GetEnableDispNewGachaIdByTime(DateTime now){
        List<int> GachaIdList = new List<int>();
        if (this.cloneMstData.mGachaInfo.getList() == null)
        {
            return GachaIdList;
        }

        // Converts in the opposite direction from the campaign lookup: now's ticks go into master
        // time format, and both window bounds are inclusive.
        long time = ProjectUtil.ConvertTicksToTime(now.Ticks);

        foreach(var gachaData in this.cloneMstData.mGachaInfo.getList()){
            var baseData = gachaData.baseData;
            // Requires enableDispNew to equal exactly 1.
            if (baseData.startTime <= time  &&  time <= baseData.endTime && baseData.enableDispNew == 1) {
                GachaIdList.Add(baseData.gachaId);
            }
        }

        return GachaIdList;
    }

    /// <summary>
    /// 指定日時に有効であるガチャのリストを取得します。
    /// バナー表示の制御用
    /// </summary>
    public List<ProtocolMstGachaBaseData> GetEnableDispPopupGachaIdByTime(DateTime now){
        List<ProtocolMstGachaBaseData> GachaList = new List<ProtocolMstGachaBaseData>();
        if (this.cloneMstData.mGachaInfo.getList() == null)
        {
            return GachaList;
        }

        long time = ProjectUtil.ConvertTicksToTime(now.Ticks);

        foreach (var gachaData in this.cloneMstData.mGachaInfo.getList())
        {
            var baseData = gachaData.baseData;
            // Same window test as above, but on enableDispPopup; it returns the base data rather
            // than the id.
            if ( baseData.startTime <= time  &&  time <= baseData.endTime &&  baseData.enableDispPopup == 1) 
            {
                GachaList.Add(gachaData.baseData);
            }
        }

        return GachaList;
    }

    #endregion //ガチャ
    
    #region キャラ限界突破
    /// <summary>
    /// キャラ限界突破パラメータエクストラ
    /// </summary>
    public ProtocolMstCharaPromoteParamExtra GetCharaPromoteParamExtra(int promoteExtraId)
    {
        if (this.cloneMstData.mCharaPromoteParamExtra == null)
        {
            return null;
        }

        if (CloneMstManager.GetInstance().cloneMstData.mCharaPromoteParamExtra.getList() == null)
        {
            return null;
        }

        // First row with the extra id, or null when the controller or list is missing.
        return CloneMstManager.GetInstance().cloneMstData.mCharaPromoteParamExtra.getList().Find(item => (item.promoteExtraId == promoteExtraId));
    }
    #endregion キャラ限界突破

    #region アイテム限界突破

    /// <summary>
    /// アイテム限界突破エクストラ
    /// </summary>
    /// <returns>■Key：アイテムID  ■Value：アイテム限界突破エクストラ情報</returns>
    public Dictionary<int, ProtocolMstItemPromoteExtra> GetItemPromoteExtra()
    {
        Dictionary<int, ProtocolMstItemPromoteExtra> retDict = new Dictionary<int, ProtocolMstItemPromoteExtra>();
        if (this.cloneMstData.mItemPromoteExtra.getList() == null)
        {
            return retDict;
        }

        //アイテムID未登録なら作成して値を登録
        foreach (ProtocolMstItemPromoteExtra data in this.cloneMstData.mItemPromoteExtra.getList())
        {
            // The first row for each itemId wins, and later duplicates are ignored.
            if (!retDict.ContainsKey(data.itemId))
            {
                retDict.Add(data.itemId, data);
            }
        }

        return retDict;
    }
    #endregion アイテム限界突破
}
