/*
 * Runs a character battle scene from loading through the result screen. Initialize creates the
 * battle managers and requests the first asset bundles. Update then walks the STEP stages in
 * order, and each loading stage waits until no bundle owned by this type is still loading. Each
 * stage builds one piece of data (quest info, wave, decks, battle data, managers) and queues
 * further loads through ReqLoadAssetList. Once loading is done, UpdateInternal ticks the managers
 * each frame according to GameManager.GAME_STATUS and LateUpdate runs their late hooks. Dest tears
 * the scene down and NextScene picks the following scene from the tutorial state, restart flags
 * and battle outcome.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SceneCharBattle : AbstractScene
{
    /// <summary>
    /// Display quality levels returned by DispQuality. ReflectDispQuality handles LOW and LOWEST
    /// the same way, turning bloom and stage effects off; any other value takes its default branch
    /// and turns them on.
    /// </summary>
    public enum QUALITY
    {
        LOW,    //低負荷、低画質
        HIGH,   //高負荷、高画質
        HIGHEST,
        LOWEST,
    }

    /// <summary>
    /// Stages run in declaration order from INIT_QUESTDATA to WAIT2, and Update advances at most
    /// one stage per frame. UPDATE then repeats until the result GUI reports it has ended, which
    /// switches to END.
    /// </summary>
    private enum STEP
    {
        INIT_QUESTDATA,
        INIT_WAVEDATA,
        INIT_DECKDATA,
        INIT_BATTLEDATA,
        INIT_MANAGER,
        LOAD,
        WAIT,
        WAIT2,
        UPDATE,
        END,
    }

    private GameObject mScene;
    /// <summary>
    /// Current stage. Initialize resets it to INIT_QUESTDATA, and IsLive and LateUpdate read it to
    /// tell whether the battle loop is running.
    /// </summary>
    private STEP mStep;
    private GameManager gameManager;
    private CharManager charManager;
    private FormationManager formationManager;
    private CameraManager cameraManager;
    private TeamManager teamManager;
    private BulletManager bulletManager;
    private TimeStopManager timeStopManager;
    private SkillManager skillManager;
    private DeathTimeStopManager deathTimeStopManager;
    private CharAtlasManager charAtlasManager;
    private CharBattleGUIManager guiManager;
    private CbComboManager comboManager;
    private StageManager stageManager;
    private BattleResultGUIManager resultGUIManager;
    private CharBattleTutorialManager tutorialManager;
    private MultiDataManager multiDataManager;
    private Camera mainCamera;
    /// <summary>
    /// Created in InitQuestData only if it is still null. It then collects the reward currency,
    /// level and exp, and in InitBattleData the tactical form values, before being handed to
    /// GameManager and the result GUI.
    /// </summary>
    private CharBattleUserData userData;
    private CharBattleQuestData questData;
    private List<FriendUserData> friendData;
    private GameManager.GAME_TYPE gameType;
    private QuestStartData questStartData;
    private CharBattleDatas battleData;
    /// <summary>
    /// Hand-off values between stages: the wave name is produced in INIT_QUESTDATA, the wave data
    /// and stage name in INIT_WAVEDATA, and the deck list in INIT_DECKDATA. Update nulls each one
    /// once the next stage has consumed it.
    /// </summary>
    private string waveDataName;
    private CbDatasWave waveData;
    private List<CharBattleEditDatas> editCharList;
    private string stageDataName;
    private CbDatasStage stageData;
    /// <summary>
    /// Counts in two different units. During INIT_QUESTDATA it drops by 1 per frame from the 2 set
    /// in Initialize. During the PREPARATION game state it drops by unscaled seconds from the 3 set
    /// in InitManager.
    /// </summary>
    private float startWait;
    /// <summary>
    /// Write position in the pastFps ring buffer. UpdateInternal wraps it back to 0 after the last
    /// slot.
    /// </summary>
    private int pastFpsIndex;
    private UserData.TutorialData tutorialNo;
    private string defBattleBgm;
    private string defResultBgm;
    private string pvpLoseBgm;
    private CharBattleParams battleParam;
    /// <summary>
    /// Paths waiting to be requested. Resident paths are only requested. Temporary paths are also
    /// copied into loadedAssetPathList when requested, so the WAIT stage can unload them once the
    /// battle objects exist.
    /// </summary>
    private List<string> loadListResident;
    private List<string> loadListTemporary;
    private List<string> loadedAssetPathList;
    /// <summary>
    /// Last five FPS samples. A slot still at 0 counts as not yet filled and is skipped by
    /// AverageFPS.
    /// </summary>
    private float[] pastFps = new float[5];

    /// <summary>
    /// The single-player PREPARATION state keeps waiting while the average FPS is below this value
    /// and startWait has not yet run out.
    /// </summary>
    private static float startFps = 15f;

    /// <summary>
    /// Requested by Initialize and by ReqPreloadAsset. These are not released at the WAIT stage;
    /// UnloadResidentAsset releases them under the SceneCharBattle owner.
    /// </summary>
    private static readonly string[] InitialLoadResidentList = new string[] 
    {
        "CharBattle/GUI/Num_damage_critical",
        "CharBattle/GUI/Num_damage_enemy",
        "CharBattle/GUI/Num_damage_enemy_critical_normal",
        "CharBattle/GUI/Num_damage_player",
        "CharBattle/GUI/Num_damage_player_critical",
        "CharBattle/GUI/Num_heal_cmn",
        "CharBattle/GUI/Player_hp",
        "CharBattle/GUI/Player_hp_breakcount",
        "CharBattle/GUI/Icon_Tresurebox",
        "CharBattle/GUI/Icon_Tresurebox_big"
    };
    
    /// <summary>
    /// Holds the prefabs that InitQuestData (CharBattleParam) and InitManager (CharBattleCamera)
    /// instantiate by name. The stage gating in Update ensures these are loaded before those steps
    /// run, and the WAIT stage unloads them afterwards.
    /// </summary>
    private static readonly string[] InitialLoadTemporaryList = new string[] 
    {
        "CharBattle/GUI/GUI_CharBattle_New",
        "CharBattle/GUI/Auth_Cutin_SA_R",
        "CharBattle/GUI/Auth_Cutin_SA_SR",
        "CharBattle/GUI/Auth_Cutin_SA_SSR",
        "CharBattle/GUI/Auth_Cutin_BossAuth2d",
        "CharBattle/GUI/Auth_Cutin_BossIn",
        "CharBattle/GUI/Num_actiongage_up",
        "CharBattle/Auth/AuthCamera",
        "CharBattle/Other/DummyChar",
        "CharBattle/Other/CharBattleCamera",
        "CharBattle/Other/CharBattleParam",
    };

    /// <summary>
    /// InitQuestData adds this one extra list (multi, prove, last boss or PvP) to
    /// loadListTemporary, chosen by the resolved gameType.
    /// </summary>
    private static readonly string[] InitialLoadTemporaryMultiList = new string[] 
    {
        "CharBattle/GUI/Auth_Cutin_SA_Playername",
        "CharBattle/GUI/Auth_Cutin_Support",
    };

    private static readonly string[] InitialLoadTemporaryProveList = new string[] 
    {
        "CharBattle/GUI/ProveAll",
    };

    private static readonly string[] InitialLoadTemporaryLastBossList = new string[] 
    {
        "CharBattle/GUI/Auth_Cutin_LastBossAuth2d",
        "CharBattle/GUI/Auth_Cutin_LastBossIn",
        "CharBattle/GUI/Auth_BreakMission_Last",
    };

    private static readonly string[] InitialLoadTemporaryPvpList = new string[] 
    {
        "CharBattle/GUI/PvPAll",
    };

    /// <summary>
    /// TutorialDeck indexes this list: entry 0 for the first tutorial battle, 1 for the second, 2
    /// for the third.
    /// </summary>
    private static readonly string[] TutorialDeckList = new string[] { "DatasDeck00_1", "DatasDeck00_2", "DatasDeck00_3" };

    /// <summary>
    /// Casts the active scene. The static properties below dereference the result, so they require
    /// a SceneCharBattle to be the current scene.
    /// </summary>
    private static SceneCharBattle GetInstance
    {
        get
        {
            return SceneManager.GetInstance().Scene as SceneCharBattle;
        }
    }

    public static SceneCharaBattleParam SceneParam
    {
        get
        {
            return GetInstance.mSceneParam as SceneCharaBattleParam;
        }
    }

    /// <summary>
    /// Stays null until InitQuestData assigns it, so callers before the INIT_WAVEDATA stage see
    /// null.
    /// </summary>
    public static CharBattleParams BattleParam
    {
        get
        {
            return GetInstance.battleParam;
        }
    }

    /// <summary>
    /// tutorialNo is read in Initialize before NextTutorial advances the user data. These flags
    /// therefore keep identifying this battle's tutorial for the life of the scene.
    /// </summary>
    private bool tutorial_1stBattle
    {
        get
        {
            return (tutorialNo == UserData.TutorialData.TD_1stBattle) ? true : false;
        }
    }

    private bool tutorial_2ndBattle
    {
        get
        {
            return (tutorialNo == UserData.TutorialData.TD_2ndBattle) ? true : false;
        }
    }

    private bool tutorial_3rdBattle
    {
        get
        {
            return (tutorialNo == UserData.TutorialData.TD_3rdBattle) ? true : false;
        }
    }

    private bool IsTutorialBattle
    {
        get
        {
            return (tutorial_1stBattle || tutorial_2ndBattle || tutorial_3rdBattle) ? true : false;
        }
    }

    /// <summary>
    /// Returns the empty string outside the three tutorial battles. InitDeckData checks for that
    /// before looking up a deck.
    /// </summary>
    private string TutorialDeck
    {
        get
        {
            if (tutorial_1stBattle)
                return TutorialDeckList[0];
            if (tutorial_2ndBattle)
                return TutorialDeckList[1];
            if (tutorial_3rdBattle)
                return TutorialDeckList[2];
            return string.Empty;
        }
    }

    /// <summary>
    /// Averages only the non-zero samples. For example, a buffer of {30, 20, 0, 0, 0} gives sum 50
    /// over count 2, so 25. With no samples the result is 0, which is below startFps, so
    /// PREPARATION then waits for startWait to expire.
    /// </summary>
    public float AverageFPS
    {
        get
        {
            float sum = 0;
            float count = 0;
            for (int index = 0; index < pastFps.Length; ++index)
            {
                if (pastFps[index] == 0) continue;
                sum += pastFps[index];
                count += 1;
            }
            return count > 0 ? sum / count : 0;
        }
    }

    public GameManager.GAME_TYPE GameType
    {
        get
        {
            return gameType;
        }
    }

    /// <summary>
    /// Precedence runs in this order: quality level 0 forces LOWEST, then the scene parameter's
    /// dispQuality applies, and HIGH is used when mSceneParam is not a SceneCharaBattleParam.
    /// </summary>
    public QUALITY DispQuality
    {
        get
        {
            // 品質レベルが最低の場合は、こちらも最低にする
            if (QualitySettings.GetQualityLevel() == 0)
            {
                return QUALITY.LOWEST;
            }
            SceneCharaBattleParam sceneParam = mSceneParam as SceneCharaBattleParam;
            if (sceneParam != null)
                return sceneParam.dispQuality;
            return QUALITY.HIGH;
        }
    }

    /// <summary>
    /// Each list is copied into an array for the request and then emptied, so the next stage
    /// requests only the paths it queued itself. Temporary paths are also appended to
    /// loadedAssetPathList so the WAIT stage can release them.
    /// </summary>
    void ReqLoadAssetList()
    {
        if (loadListResident.Count > 0)
        {
            var loadPaths = new string[loadListResident.Count];
            loadListResident.CopyTo(loadPaths);
            AssetUtil.LoadAssetBundles(loadPaths, this.GetType());
            loadListResident.Clear();
        }
        if (loadListTemporary.Count > 0)
        {
            var loadPaths = new string[loadListTemporary.Count];
            loadListTemporary.CopyTo(loadPaths);
            AssetUtil.LoadAssetBundles(loadPaths, this.GetType());
            loadedAssetPathList.AddRange(loadListTemporary);
            loadListTemporary.Clear();
        }
    }

    /// <summary>
    /// Returns true while AssetUtil reports any bundle loading for this scene's type. The loading
    /// stages in Update use this as their gate.
    /// </summary>
    private bool IsLoadingAsset()
    {
        bool ret = true;

        if(AssetUtil.IsLoadingAssetBundle(this.GetType()))
        {
        }
        else
        {
            ret = false;
        }

        return ret;
    }

    /// <summary>
    /// Queues battle card bundles in loadListResident, named "Card/CharBattle/card_cb_" plus a
    /// four-digit id, so id 12 becomes card_cb_0012. Hero characters add their own card. In coop,
    /// player heroes also add their class skill cards. Guild raids add support users' cards and PvP
    /// adds medium soul-arts cards. Update requests the queue after InitBattleData returns.
    /// </summary>
    private void LoadAssetCharData(CharBattleDatas inDatas, CharBattleQuestData inQuestData, GameManager.GAME_TYPE inGameType)
    {
        // キャラカード
        foreach (var charData in inDatas.charDataList)
        {
            if (charData.charType.IsHeroType())
            {
                // The Contains check keeps one entry per hero card even when several characters
                // share an id.
                string cardPath = "Card/CharBattle/card_cb_" + charData.id.ToString("D4") ;
                if (!loadListResident.Contains(cardPath))
                    loadListResident.Add(cardPath);
                
                // 協力バトルの場合、クラススキルのカードもロードする
                if (charData.charType.IsHeroType() && inGameType == GameManager.GAME_TYPE.MULTI_COOP && charData.playerType == CharController.PLAYER_TYPE.PLAYER)
                {
                    // Class skill cards are added for the local player's heroes in a MULTI_COOP
                    // battle.
                    for(int i = 0; i < charData.classSkillList.Count; i++)
                    {
                        loadListResident.Add("Card/CharBattle/card_cb_" + charData.classSkillList[i].id.ToString("D4"));
                    }
                }
            }
        }
        
        // 支援ユーザーのカード
        if (inGameType == GameManager.GAME_TYPE.RAID_GUILD)
        {
            // Support users come from raidSupportUserList, which InitQuestData fills from the
            // raid's first-effect info.
            for (int index = 0; index < inQuestData.raidSupportUserList.Length; index++)
            {
                string cardPath = "Card/CharBattle/card_cb_" + inQuestData.raidSupportUserList[index].charId.ToString("D4");
                if (!loadListResident.Contains(cardPath))
                    loadListResident.Add(cardPath);
            }
        }
        else if (inGameType == GameManager.GAME_TYPE.PVP)
        {
            foreach (var formData in inDatas.formationDataList)
            {
                int cid = formData.pvpMediumSoulArts.id;
                // Formations without a medium soul art carry CHAR_ID_INVALID and add no card.
                if (cid != CharBaseData.CHAR_ID_INVALID)
                {
                    // Integer division and then multiplication drop the last digit, so 1237
                    // becomes 1230 and the path ends in card_cb_1230.
                    cid /= 10;
                    cid *= 10;
                    loadListResident.Add("Card/CharBattle/card_cb_" + cid.ToString("D4"));
                }
            }
        }
    }

    /// <summary>
    /// Keeps the screen from sleeping during the battle. ResetResolution, called from Dest, hands
    /// the timeout back to the system setting.
    /// </summary>
    private void SetResolution()
    {
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
    }

    private void ResetResolution()
    {
        Screen.sleepTimeout = SleepTimeout.SystemSetting;
    }

    /// <summary>
    /// Called from the PREPARATION state just before gameManager.Ready, after InitManager has
    /// created mainCamera and stageManager and AuthManager has been initialized. Both branches
    /// enable stage put objects and differ only in bloom on the two cameras and in stage effects.
    /// </summary>
    private void ReflectDispQuality()
    {
        var DispQuality = this.DispQuality; // SceneCharBattle.QUALITY
        switch (DispQuality) {
            case SceneCharBattle.QUALITY.LOW:
            case SceneCharBattle.QUALITY.LOWEST:
                // Both the main camera and the auth camera are expected to carry a
                // MultipleGaussianBloom component, since its enabled flag is set without a null
                // check.
                var bloom = mainCamera.GetComponent<MultipleGaussianBloom>();
                bloom.enabled = false;
                bloom = AuthManager.GetAuthCamera().cam.GetComponent<MultipleGaussianBloom>();
                bloom.enabled = false;
                stageManager.EnableStageEffect = false;
                stageManager.SetStagePutObject(true);

                break;
            default:
                bloom = mainCamera.GetComponent<MultipleGaussianBloom>();
                bloom.enabled = true;
                bloom = AuthManager.GetAuthCamera().cam.GetComponent<MultipleGaussianBloom>();
                bloom.enabled = true;
                stageManager.EnableStageEffect = true;
                stageManager.SetStagePutObject(true);
                break;
        }
    }

    /// <summary>
    /// Static, so it can be called before this scene exists. It requests the initial bundles, the
    /// SourceClip set and character and unit effects under the CharBattlePreload owner at the given
    /// priority. UnloadPreloadedAsset releases them.
    /// </summary>
    public static void ReqPreloadAsset(int prio)
    {
        AssetUtil.LoadAssetBundles(InitialLoadResidentList, AssetManager.OWNER.CharBattlePreload, prio);
        AssetUtil.LoadAssetBundles(InitialLoadTemporaryList, AssetManager.OWNER.CharBattlePreload, prio);
        AssetUtil.LoadAssetBundleAll("CharBattle/GUI/SourceClip", AssetManager.OWNER.CharBattlePreload, prio);
        CharEffectController.ReqLoadEffect(AssetManager.OWNER.CharBattlePreload, prio);
        UnitBase.ReqLoadEffect(AssetManager.OWNER.CharBattlePreload, prio);
    }

    /// <summary>
    /// Releases by owner rather than by path, for both the battle preload and the coop preload
    /// owners. It is called at the WAIT stage once the scene's own copies are loaded, and again in
    /// Dest.
    /// </summary>
    public static void UnloadPreloadedAsset()
    {
        AssetUtil.UnloadAssetBundle(null, AssetManager.OWNER.CharBattlePreload, true);
        AssetUtil.UnloadAssetBundle(null, AssetManager.OWNER.MultiCoopPreload, true);
    }

    /// <summary>
    /// Releases the resident list under the SceneCharBattle owner. It is the counterpart to the
    /// resident loads that the WAIT stage leaves in place.
    /// </summary>
    public static void UnloadResidentAsset()
    {
        AssetUtil.UnloadAssetBundles(InitialLoadResidentList, AssetManager.OWNER.SceneCharBattle, true);
    }

    /// <summary>
    /// Sets up state for the staged loading in Update. It resets the step and lists, sends the
    /// quest start through SetQuestStart, creates the managers, resolves tutorial and multiplayer
    /// mode, and requests the initial bundles and sounds.
    /// </summary>
    public override void Initialize()
    {
        // Looks up a scene object whose name is this type's name, for example "SceneCharBattle".
        mScene = GameObject.Find(this.GetType().ToString());

        mStep = STEP.INIT_QUESTDATA;

        loadListResident = new List<string>();
        loadListTemporary = new List<string>();
        loadedAssetPathList = new List<string>();

        Banner.Clear();

        // SetQuestStart hands the start parameters to DataManager. The INIT_QUESTDATA stage later
        // reads the result back through DataManager.GetQuestStartData.
        SceneCharaBattleParam sceneParam = mSceneParam as SceneCharaBattleParam;
        SetQuestStart(sceneParam);
        
        SetResolution();

        Input.gyro.enabled = false;

        EffectManager.GetInstance().Initialize();

        gameManager = new GameManager();
        charManager = new CharManager();
        formationManager = new FormationManager();
        cameraManager = new CameraManager();
        teamManager = new TeamManager();
        bulletManager = new BulletManager();
        timeStopManager = new TimeStopManager();
        skillManager = new SkillManager();
        deathTimeStopManager = new DeathTimeStopManager();
        charAtlasManager = new CharAtlasManager();
        guiManager = new CharBattleGUIManager();
        comboManager = new CbComboManager();
        stageManager = new StageManager();
        resultGUIManager = new BattleResultGUIManager();

        // Stored before NextTutorial runs, so the field keeps the tutorial number of this battle.
        tutorialNo = DataManager.GetUserData().TutorialNo;
        if (tutorial_1stBattle || tutorial_2ndBattle || tutorial_3rdBattle)
        {
            tutorialManager = new CharBattleTutorialManager(tutorialNo);
            DataManager.GetUserData().NextTutorial();
            // The tutorial GUI is queued before ReqLoadAssetList below, so it is requested
            // together with the initial lists.
            loadListTemporary.Add("Tutorial/GUI/GUI_Tutorial_CharBattle");
        }
        else
        {
            tutorialManager = null;
        }

        multiDataManager = null;
        // Writing false into the shared scene parameter makes every later isMulti check
        // (InitQuestData, InitDeckData, gameType selection) take the single-player path.
        if (IsTutorialBattle)
        {
            // チュートリアルは強制シングル
            sceneParam.isMulti = false;
        }
        else
        {
            if (sceneParam.isMulti)
            {
                // マルチの場合に通信の制御クラスを登録する
                multiDataManager = MultiDataManager.GetInstance();
                if (multiDataManager == null)
                {
                    Debug.LogError("MultiDataManagerがありません(SceneCharBattle.cs)");
                }
                else
                {
                    // Parents the multiplayer manager under SceneParent alongside the other scene
                    // objects.
                    multiDataManager.transform.SetParent(SceneManager.GetInstance().SceneParent.transform);
                }
            }
        }

        // Default BGM cue names. InitWaveData replaces the battle BGM when the wave names its own,
        // and InitManager passes all three to GameManager.
        defBattleBgm = "srb_bgm002";
        defResultBgm = "srb_bgm012";
        pvpLoseBgm   = "srb_bgm066";
        GameObject sceneParent = SceneManager.GetInstance().SceneParent;
        // Dest looks this component up again and calls Param2Scene on it.
        RenderSettingParam setting = sceneParent.AddComponent<RenderSettingParam>();
        setting.Scene2Param();


        // The initial lists are queued and then requested by ReqLoadAssetList below.
        // INIT_QUESTDATA waits for these bundles before it reads the quest data.
        loadListResident.AddRange(InitialLoadResidentList);
        loadListTemporary.AddRange(InitialLoadTemporaryList);

        AssetUtil.LoadAssetBundleAll("CharBattle/GUI/SourceClip", GetType());
        CharEffectController.ReqLoadEffect(AssetManager.OWNER.SceneCharBattle, 0);
        UnitBase.ReqLoadEffect(AssetManager.OWNER.SceneCharBattle, 0);
        EffectManager.ReqLoadEffect("Ef_other_ge_shadow_circle");
        ReqLoadAssetList();

        if (DataManager.IsNowTutorial())
        {
            AssetUtil.LoadSound("se_cb_tutorial", GetType());
        }
        else
        {
            AssetUtil.LoadSound("se_cb", GetType());
        }

        AssetUtil.LoadSound("se_cb_gui", GetType());

        // Two frames of delay, counted down by the INIT_QUESTDATA stage before it opens the
        // loading window.
        startWait = 2;
    }

    /// <summary>
    /// Turns the quest start data into battleParam, questData, friendData and userData, and decides
    /// gameType. It then queues the asset list for that game type. It returns the wave prefab name,
    /// or an empty string when neither the start data nor the quest id gives one.
    /// </summary>
    void InitQuestData(out string outWaveDataName)
    {
        var sceneParam = mSceneParam as SceneCharaBattleParam;

        var sceneParent = SceneManager.GetInstance().SceneParent;
        // When the CharBattleParam prefab is found, its component is copied onto SceneParent and
        // the instance is destroyed. The parameters then live on SceneParent for the rest of the
        // scene. Without the prefab, a default component is added instead.
        var battleParamObj = AssetUtil.InstantiateAssetBundle("CharBattleParam");
        if (battleParamObj == null)
        {
            this.battleParam = sceneParent.AddComponent<CharBattleParam>().param;
        }
        else
        {
            var battleParamComp = ProjectUtil.CopyComponent(sceneParent, battleParamObj.GetComponent<CharBattleParam>()) as CharBattleParam;
            battleParam = battleParamComp.param;
            AssetUtil.DestroyAssetBundle(battleParamObj);
        }

        friendData = new List<FriendUserData>();
        outWaveDataName = string.Empty;
        int waveNo = 0;
        questData = new CharBattleQuestData();
        if (questStartData != null)
        {
            waveNo = questStartData.questId;
            // For PROVE quests the reward currency sums the num of every drop with that item id
            // over all waves, skipping entries with num of 0 or less. Drops of 3 and 2 give 5.
            if (questStartData.questData.category == BsConstans.QUEST_CATEGORY.PROVE)
            {
                questData.rewardCurrency = 0;
                if (questStartData.waveItemList != null)
                {
                    var waveItemList = questStartData.waveItemList;
                    foreach (var waveItems in waveItemList)
                    {
                        foreach (var itemData in waveItems.dropItemList)
                        {
                            if (itemData.itemData.itemId == 20009
                                && itemData.itemData.num > 0)
                            {
                                questData.rewardCurrency += itemData.itemData.num;
                            }
                        }
                    }
                }
            }
            else
            {
                questData.rewardCurrency = questStartData.rewardGold;
            }

            questData.userExp = questStartData.rewardUserExp;
            questData.charaExp = questStartData.rewardHeroExp;
            if (questStartData.questData.category == BsConstans.QUEST_CATEGORY.TOWER)
            {
                questData.name = GuildTowerConfig.getHierarchyName(questStartData.guildTowerHierarchy);
            }
            else
            {
                questData.name = questStartData.questName;
            }
            questData.disableContinue = questStartData.disableContinue;
            questData.dispClearRank = questStartData.isDispStarResult;
            questData.multiLeaderPos = questStartData.multiClassLeaderIndex;
            questData.category = questStartData.questData.category;
            questData.chapterType = questStartData.questData.chapter.chapterType;
            questData.isLastBossBattle = questStartData.questData.isBossBattle;
            // The result screen is disabled only for last boss battles in NORMAL mode.
            if (questData.isLastBossBattle)
            {
                questData.disableResult = questStartData.questData.mode == QUEST_MODE.NORMAL;
            }
            questData.bestScore = questStartData.proveHighScore;

            // 戦闘：イベント
            questData.eventType = questStartData.eventType;
            questData.eventBonusRatio = questStartData.totalEventBonusRatio;
            if (questData.category == BsConstans.QUEST_CATEGORY.EVENT && questData.eventType == EventData.Type.RAID && questStartData.raidData != null)
            {
                questData.isGuildRaid = questStartData.raidData.isGuildRaid;

                questData.raidLevel = questStartData.raidData.enemyLevel;

                questData.bossNowHp = questStartData.raidData.enemyNowHp;
                questData.bossMaxHp = questStartData.raidData.enemyMaxHp;

                questData.raidPlayTime = questStartData.raidData.battleTimeBySecond;

                questData.raidAddSp = questStartData.raidData.staminaBonusAddBySp;

                questData.raidPrevTotalDamage = questStartData.raidData.prevTotalDamage;

                // The server ratios are percentages, so a value of 150 becomes a coefficient of
                // 1.5.
                questData.raidSpecialEffectList = new CharBattleQuestData.RaidSpecialEffect[questStartData.raidData.eventBonusRatio.Count];
                int index = 0;
                foreach (var pair in questStartData.raidData.eventBonusRatio)
                {
                    questData.raidSpecialEffectList[index].charId = pair.Key;
                    questData.raidSpecialEffectList[index].coefficient = pair.Value * 0.01f;
                    index++;
                }

                // The support user and ranking arrays are allocated only when the server sent
                // entries. Otherwise they keep CharBattleQuestData's initial values.
                if (questStartData.raidData.firstEffectInfo.Count > 0)
                {
                    questData.raidSupportUserList = new CharBattleQuestData.RaidSupportUser[questStartData.raidData.firstEffectInfo.Count];
                    index = 0;
                    foreach (var pair in questStartData.raidData.firstEffectInfo)
                    {
                        questData.raidSupportUserList[index].name = pair.userName;
                        questData.raidSupportUserList[index].charId = pair.charaId;
                        questData.raidSupportUserList[index].damage = pair.addDamage;
                        index++;
                    }
                }

                if (questStartData.raidData.damageRanking.Count > 0)
                {
                    questData.raidUserRankingList = new CharBattleQuestData.RaidUserRanking[questStartData.raidData.damageRanking.Count];
                    index = 0;
                    foreach (var pair in questStartData.raidData.damageRanking)
                    {
                        questData.raidUserRankingList[index].name = pair.userName;
                        questData.raidUserRankingList[index].score = pair.addDamage;
                        questData.raidUserRankingList[index].isMine = pair.isMine;
                        index++;
                    }
                }
            }

            // 戦闘：PVP
            if (questData.category == BsConstans.QUEST_CATEGORY.PVP && questStartData.pvpData != null)
            {
                questData.pvpBeforeRank   = questStartData.pvpData.beforeScoreRank;
                questData.pvpBeforeScore  = questStartData.pvpData.beforeScore;
                questData.pvpAfterRankByWin = questStartData.pvpData.afterScoreRankByWin;
                questData.pvpAfterScoreByWin = questStartData.pvpData.afterScoreByWin;
                questData.pvpAfterRankByLose = questStartData.pvpData.afterScoreRankByLose;
                questData.pvpAfterScoreByLose = questStartData.pvpData.afterScoreByLose;
                if (questStartData.pvpData.pvpEnemyInfo != null) {
                    questData.pvpEnemyName      = questStartData.pvpData.pvpEnemyInfo.name;
                    questData.pvpEnemyRank      = questStartData.pvpData.pvpEnemyInfo.scoreRank;
                    questData.pvpEnemyScore     = questStartData.pvpData.pvpEnemyInfo.score;
                }
                // A PvP battle against a specified friend id disables the result screen.
                if (!string.IsNullOrEmpty(sceneParam.pvpEnemyFriendId))
                {
                    questData.disableResult = true;
                }
            }

            // 戦闘：チャレンジクエスト
            if (questData.category == BsConstans.QUEST_CATEGORY.EVENT && questData.eventType == EventData.Type.CHALLENGE)
            {
                if (questStartData.challengeData != null)
                {
                    // 敵のHP
                    questData.bossNowHp = questStartData.challengeData.enemyNowHp;
                    questData.bossMaxHp = questStartData.challengeData.enemyMaxHp;
                    if (questStartData.challengeData.enemyNowPartsHp != null)
                    {
                        questData.bossPartsHp = questStartData.challengeData.enemyNowPartsHp.ToArray();
                    }

                    // プレイ時間
                    questData.challengePlayTime = questStartData.challengeData.battleTimeBySecond;
                    questData.challengeBattleCount = questStartData.challengeData.battleCount;
                }
                else
                {
                    // Challenge events without challenge data are downgraded to INVALID. The
                    // gameType selection below then does not pick CHALLENGE for them.
                    questData.eventType = EventData.Type.INVALID;
                }
            }

            if (questStartData.friendData != null && 0 < questStartData.friendData.Count)
            {
                friendData = new List<FriendUserData>(questStartData.friendData);
            }

            // On a restart, the single-multi and continue flags come from the start data. A
            // single-multi restart also switches the auto-play options off.
            if (questStartData.isRestartBattle)
            {
                sceneParam.isSingleMulti = questStartData.isRestartSingleMulti;
                sceneParam.isRestartWithContinue = questStartData.isRestartWithContinue;

                if (sceneParam.isSingleMulti)
                {
                    // 自動戦闘解除
                    sceneParam.autoBattle = false;
                    sceneParam.autoSoulArts = false;
                    sceneParam.battleSpeedUp = false;
                    sceneParam.disableActionSkillCamera = false;
                }
            }

            if (sceneParam.isMulti || sceneParam.isSingleMulti)
            {
                sceneParam.skipSoulArtsAuth = sceneParam.skipSoulArtsAuthMulti;
            }

            // The wave prefab name from the start data is used only if GetDatasWave can resolve
            // it. Otherwise the name is built from the quest id below: quest 123 gives
            // "DatasWave00123".
            if (!string.IsNullOrEmpty(questStartData.waveObjName) &&
                CharBattleUtil.GetDatasWave(questStartData.waveObjName) != null)
            {
                outWaveDataName = questStartData.waveObjName;
            }
        }
        if (string.IsNullOrEmpty(outWaveDataName) && 0 < waveNo)
        {
            outWaveDataName = "DatasWave" + string.Format("{0:D5}", waveNo);
        }

        if (userData == null)
        {
            userData = new CharBattleUserData();
        }


        // userData.reward holds the currency the player already owns: for PROVE, the count of that
        // item (0 if the player has none); otherwise gold.
        if (questData.category == BsConstans.QUEST_CATEGORY.PROVE)
        {
            ItemData item = DataManager.GetUserItem(20009);
            userData.reward = (item != null) ? item.num : 0;
        }
        else
        {
            // 現在所持ゴールド
            userData.reward = DataManager.GetUserData().gold;
        }

        // Tower battles show the guild's level and exp instead of the user's.
        if (questData.category == BsConstans.QUEST_CATEGORY.TOWER)
        {
            userData.level = DataManager.getGuildBasicManager().getMyGuildUserData().guildLevel;
            userData.exp   = DataManager.getGuildBasicManager().getMyGuildUserData().guildExp;
        }
        else
        {
            userData.level = DataManager.GetUserData().userLevel;
            userData.exp   = DataManager.GetUserData().userExp;
        }

        // The order of these checks decides precedence. The prove, tower, raid, challenge and PvP
        // categories are tested before the multi flags, so only other quests can become
        // MULTI_COOP. A raid becomes RAID_GUILD when isGuildRaid is set and CONQURE otherwise.
        if (questData.category == BsConstans.QUEST_CATEGORY.PROVE)
        {
            gameType = GameManager.GAME_TYPE.PROVE;
        }
        else if (questData.category == BsConstans.QUEST_CATEGORY.TOWER)
        {
            gameType = GameManager.GAME_TYPE.TOWER;
        }
        else if (questData.category == BsConstans.QUEST_CATEGORY.EVENT && questData.eventType == EventData.Type.RAID)
        {
            gameType = questData.isGuildRaid ? GameManager.GAME_TYPE.RAID_GUILD : GameManager.GAME_TYPE.CONQURE;
        }
        else if (questData.category == BsConstans.QUEST_CATEGORY.EVENT && questData.eventType == EventData.Type.CHALLENGE)
        {
            gameType = GameManager.GAME_TYPE.CHALLENGE;
        }
        else if (questData.category == BsConstans.QUEST_CATEGORY.PVP)
        {
            gameType = GameManager.GAME_TYPE.PVP;
        }
        else if (sceneParam.isMulti || sceneParam.isSingleMulti)
        {
            gameType = GameManager.GAME_TYPE.MULTI_COOP;
        }
        else
        {
            gameType = questData.isLastBossBattle ? GameManager.GAME_TYPE.LASTBOSS : GameManager.GAME_TYPE.NORMAL;
        }

        // ゲームタイプに応じたアセットを追加
        if (gameType == GameManager.GAME_TYPE.MULTI_COOP)
        {
            loadListTemporary.AddRange(InitialLoadTemporaryMultiList);
        }
        else if (gameType == GameManager.GAME_TYPE.PROVE)
        {
            loadListTemporary.AddRange(InitialLoadTemporaryProveList);
        }
        else if (gameType == GameManager.GAME_TYPE.LASTBOSS)
        {
            loadListTemporary.AddRange(InitialLoadTemporaryLastBossList);
            sceneParam.disableActionSkillCamera = true;
        }
        else if (gameType == GameManager.GAME_TYPE.PVP)
        {
            loadListTemporary.AddRange(InitialLoadTemporaryPvpList);
            AssetUtil.LoadAssetBundleAll("CharBattle/GUI/SourceClipPvp", GetType());
            sceneParam.autoBattle = true;
            sceneParam.autoSoulArts = true;
            sceneParam.disableActionSkillCamera = true;
            sceneParam.battleSpeedUp = DataManager.GetOptionData().battleOption.battleSpeedUpPvp;
            sceneParam.nowSpeedType = DataManager.GetOptionData().battleOption.speedTypePvP;
        }
    }

    /// <summary>
    /// Resolves the wave prefab and its stage name, lets the wave override the battle BGM, and
    /// loads the BGM sounds. The PvP lose BGM is loaded only for PvP battles.
    /// </summary>
    void InitWaveData(string inWaveDataName, out CbDatasWave outWavedata, out string outStageDataName)
    {
        outStageDataName = string.Empty;

        outWavedata = CharBattleUtil.GetDatasWave(inWaveDataName);
        if (outWavedata == null)
        {
            Debug.LogError("侵攻戦用ダミーデータコンポーネントが見つかりません(SceneCharBattle.cs)");
        }

        // The stage name stays empty unless the wave names one.
        if (outWavedata.loadStageDataName != null && !outWavedata.loadStageDataName.Equals(string.Empty))
        {
            outStageDataName = outWavedata.loadStageDataName;
        }
        // A non-empty stage BGM replaces the default before the sounds below are loaded, so the
        // overriding cue is the one loaded.
        if (outWavedata.stageBgmName != string.Empty)
        {
            defBattleBgm = outWavedata.stageBgmName;
        }

        AssetUtil.LoadSound(defBattleBgm, this.GetType());
        AssetUtil.LoadSound(defResultBgm, this.GetType());
        if (gameType == GameManager.GAME_TYPE.PVP)
        {
            AssetUtil.LoadSound(pvpLoseBgm, this.GetType());
        }
    }

    /// <summary>
    /// Builds one CharBattleEditDatas per side: the friendly decks first, then the enemy decks.
    /// Coop takes three decks from the multiplayer manager, single-multi splits six characters into
    /// three decks of two, and other modes build one player deck. The method then queues per-deck
    /// BGM and boss auth assets.
    /// </summary>
    void InitDeckData(CbDatasWave inWavedata, out List<CharBattleEditDatas> outEditCharList)
    {
        SceneCharaBattleParam sceneParam = mSceneParam as SceneCharaBattleParam;

        outEditCharList = new List<CharBattleEditDatas>();
        if (sceneParam.isMulti) // 協力プレイ
        {
            int myIndex = multiDataManager.MyIndex;
            // Coop decks copy the first two characters and every medium of each deck through copy
            // constructors. MatchingPos is the loop slot and MatchingIndex comes from the deck
            // itself.
            for (int i = 0; i < 3; ++i)
            {
                CharBattleEditDatas data = multiDataManager.GetMultiDeckData(i);

                CharBattleEditDatas editData = new CharBattleEditDatas();
                editData.charDataList = new List<UserCharaData>();
                for (int j = 0; j < 2; ++j)
                {
                    editData.charDataList.Add(new UserCharaData(data.charDataList[j]));
                }
                editData.formationPosX = new List<float>();
                editData.appearCondition = new List<FormationController.AppearCondition>();
                editData.leader = data.leader;
                editData.friend = -1;
                editData.mediumList = new List<UserMediumData>();
                foreach (var medium in data.mediumList)
                {
                    editData.mediumList.Add(new UserMediumData(medium));
                }
                editData.matchingClass = data.matchingClass;
                editData.TeamType = TeamController.TEAM_TYPE.FRIEND;
                // Only the deck whose matching index equals this client's index is the player; the
                // others are the matching partners.
                editData.PlayerType = (data.MatchingIndex == myIndex) ? CharController.PLAYER_TYPE.PLAYER : CharController.PLAYER_TYPE.MATCHING;
                editData.MatchingIndex = data.MatchingIndex;
                editData.MatchingPos = i;
                editData.CityParam = data.CityParam;
                outEditCharList.Add(editData);
            }
        }
        else if (sceneParam.isSingleMulti)
        {
            // シングルマルチ
            if (questStartData == null)
            {
                Debug.LogError("クエスト開始情報がありません(SceneCharBattle.cs)");
            }

            List<UserCharaData> charaDataList = questStartData.charaDataList;
            List<UserMediumData> mediumDataList = questStartData.mediumDataList;
            if (charaDataList.Count != 6 || mediumDataList.Count != 6)
            {
                Debug.LogError("クエスト開始情報が不正です(SceneCharBattle.cs)");
            }

            // Deck i takes characters 2i and 2i+1. If questStartData.leader is 3, deck 1 gets
            // leader 1 and the other decks keep leader -1. The deck at multiClassMineIndex is the
            // player; the others are AI.
            for (int i = 0; i < 3; ++i)
            {
                CharBattleEditDatas editData = new CharBattleEditDatas();
                editData.charDataList = new List<UserCharaData>();
                editData.mediumList = new List<UserMediumData>();
                editData.leader = -1;
                editData.PlayerType = (i == questStartData.multiClassMineIndex) ? CharController.PLAYER_TYPE.PLAYER : CharController.PLAYER_TYPE.AI;
                for (int j = 0; j < 2; ++j)
                {
                    int charIndex = i * 2 + j;
                    UserCharaData charData = new UserCharaData(charaDataList[charIndex]);
                    editData.charDataList.Add(charData);
                    if (questStartData.leader == charIndex)
                    {
                        editData.leader = j;
                    }
                    int mediumIndex = i * 2 + j;
                    UserMediumData mediumData = new UserMediumData(mediumDataList[mediumIndex]);
                    editData.mediumList.Add(mediumData);
                }
                editData.formationPosX = new List<float>();
                editData.appearCondition = new List<FormationController.AppearCondition>();
                editData.friend = -1;
                editData.matchingClass = questStartData.questData.multiClassList[i];
                editData.TeamType = TeamController.TEAM_TYPE.FRIEND;
                editData.MatchingIndex = i;
                editData.MatchingPos = i;
                editData.CityParam = DataManager.mCityParam;
                outEditCharList.Add(editData);
            }
        }
        else
        {
            CharBattleEditDatas editData = new CharBattleEditDatas();
            if (questStartData == null)
            {
                Debug.LogError("クエスト開始情報がありません(SceneCharBattle.cs)");
            }
            List<UserCharaData> charaDataList = questStartData.charaDataList;
            // The deck's character list is replaced only when the start data provides a non-empty
            // list.
            if (charaDataList != null && 0 < charaDataList.Count)
            {
                editData.charDataList = charaDataList;
            }
            editData.formationPosX = new List<float>();
            editData.appearCondition = new List<FormationController.AppearCondition>();
            editData.leader = questStartData.leader;
            editData.friend = questStartData.friend;
            editData.mediumList = new List<UserMediumData>();
            editData.matchingClass = MediumData.MATCHING_CLASS.ATTACKER;
            if (gameType == GameManager.GAME_TYPE.PVP && questStartData.pvpData != null)
            {
                editData.pvpMedium = new UserPvpMediumData(questStartData.pvpData.userPvpMediumData);
            }

            // In the first tutorial battle the deck prefab named by TutorialDeck supplies the
            // characters, positions, appear conditions, leader and friend.
            if (tutorial_1stBattle && !string.IsNullOrEmpty(TutorialDeck))
            {
                CbDatasChar dummyDataChar = CharBattleUtil.GetDatasChar(TutorialDeck);
                if (dummyDataChar != null)
                {
                    editData.charDataList = dummyDataChar.editChar.charDataList;
                    editData.formationPosX = dummyDataChar.editChar.formationPosX;
                    editData.appearCondition = dummyDataChar.editChar.appearCondition;
                    editData.leader = dummyDataChar.editChar.leader;
                    editData.friend = dummyDataChar.editChar.friend;
                }
            }
            editData.TeamType = TeamController.TEAM_TYPE.FRIEND;
            editData.PlayerType = CharController.PLAYER_TYPE.PLAYER;
            editData.MatchingIndex = 0;
            editData.MatchingPos = 0;
            editData.CityParam = DataManager.mCityParam;
            outEditCharList.Add(editData);
        }

        if (gameType == GameManager.GAME_TYPE.PVP)
        {
            if (questStartData == null)
            {
                Debug.LogError("クエスト開始情報がありません(SceneCharBattle.cs)");
            }
            else if (questStartData.pvpData == null)
            {
                Debug.LogError("クエスト開始情報がありません(SceneCharBattle.cs)");
            }
            else if (questStartData.pvpData.pvpEnemyInfo == null)
            {
                Debug.LogError("クエスト開始情報がありません(SceneCharBattle.cs)");
            }
            else
            {
                // The PvP opponent becomes a single ENEMY deck controlled by AI, built from the
                // enemy info sent with the start data.
                CharBattleEditDatas enemyData = new CharBattleEditDatas();
                List<UserCharaData> enemyCharaDataList = questStartData.pvpData.pvpEnemyInfo.charaDataList;
                if (enemyCharaDataList != null && 0 < enemyCharaDataList.Count)
                {
                    enemyData.charDataList = enemyCharaDataList;
                }
                enemyData.formationPosX = new List<float>();
                enemyData.appearCondition = new List<FormationController.AppearCondition>();
                enemyData.leader = questStartData.pvpData.pvpEnemyInfo.leaderIndex;
                enemyData.friend = -1;
                enemyData.mediumList = new List<UserMediumData>();
                enemyData.matchingClass = MediumData.MATCHING_CLASS.ATTACKER;
                enemyData.pvpMedium = new UserPvpMediumData(questStartData.pvpData.pvpEnemyInfo.userPvpMediumData);
                enemyData.TeamType = TeamController.TEAM_TYPE.ENEMY;
                enemyData.PlayerType = CharController.PLAYER_TYPE.AI;
                enemyData.CityParam = questStartData.pvpData.pvpEnemyInfo.cityParam;
                outEditCharList.Add(enemyData);
            }
        }
        else
        {
            // For prove, raid and challenge battles only the last layout entry is used, so with
            // four entries only index 3 becomes an enemy deck. Other modes turn every entry into
            // its own enemy deck.
            for (int z = 0; z < inWavedata.defenceLayout.Count; z++) {
                // ボスのみ登場させる
                if ((gameType == GameManager.GAME_TYPE.PROVE || gameType.IsRaidType() ||
                    gameType == GameManager.GAME_TYPE.CHALLENGE)
                    && z != inWavedata.defenceLayout.Count - 1)
                {
                    continue;
                }

                CbDatasChar data = CharBattleUtil.GetDatasChar(inWavedata.defenceLayout[z].deckName);
                if (data == null)
                {
                    Debug.LogError("侵攻戦用ダミーデータコンポーネントが見つかりません(SceneCharBattle.cs)");
                    continue;
                }

                // The copy constructor takes the deck from the prefab's editChar. Team, control
                // type, BGM and boss auth are then set on the copy.
                CharBattleEditDatas editData = new CharBattleEditDatas(data.editChar);
                editData.TeamType = TeamController.TEAM_TYPE.ENEMY;
                editData.PlayerType = CharController.PLAYER_TYPE.AI;
                {
                    if (inWavedata.defenceLayout[z].bgmDataName != null)
                    {
                        editData.BgmDataName = inWavedata.defenceLayout[z].bgmDataName;
                    }
                    if (inWavedata.defenceLayout[z].bossAuthName != null)
                    {
                        editData.BossAuthName = inWavedata.defenceLayout[z].bossAuthName;
                    }
                }
                outEditCharList.Add(editData);
            }
        }

        // Raid and challenge battles set the stage manager to DispAuthOnly.
        if (gameType.IsRaidType() || gameType == GameManager.GAME_TYPE.CHALLENGE)
        {
            stageManager.DispAuthOnly = true;
        }

        // Deck BGM sounds are requested immediately. Boss auth bundles are queued as resident
        // paths and requested after this stage finishes.
        foreach (var data in outEditCharList)
        {
            if (!string.IsNullOrEmpty(data.BgmDataName))
            {
                AssetUtil.LoadSound(data.BgmDataName, this.GetType());
            }
            if (!string.IsNullOrEmpty(data.BossAuthName))
            {
                loadListResident.Add("CharBattle/Auth/" + data.BossAuthName);
            }
        }
    }

    /// <summary>
    /// Picks stat coefficients and tactical form info for the game type, adds the multiplayer
    /// random seed, and builds outDatas. It then renames protagonist characters and assigns enemy
    /// drop items. It empties the input list and queues character card assets.
    /// </summary>
    void InitBattleData(List<CharBattleEditDatas> inEditCharList, out CharBattleDatas outDatas)
    {
        SceneCharaBattleParam sceneParam = mSceneParam as SceneCharaBattleParam;

        outDatas = new CharBattleDatas();
        CharBattleDatas.TacticalFormInfo tacticalFormInfo = null;
        int multiRand = 0;
        CharBattleCharData.ParamCoef storyParamCoef = null;
        CharBattleCharData.ParamCoef staminaOptionParamCoef = null;
        CharBattleDatas.PvpInfo pvpInfo = null;
        CharBattleDatas.PvpInfo pvpInfoEnemy = null;

        if (questStartData != null)
        {
            // The tactical form index is used later unless a branch below resets it to -1.
            int ptId = questStartData.tacticalFormIndex;

            // Tower ratios are percentages, so 120 becomes 1.2; magic attack and defence copy the
            // physical values. The guild up ratios use a 0.001 scale, so 1050 becomes 1.05.
            if (gameType == GameManager.GAME_TYPE.TOWER)
            {
                storyParamCoef = new CharBattleCharData.ParamCoef();
                storyParamCoef.hpCoeff = questStartData.guildTowerRatioByHp * 0.01f;
                storyParamCoef.physicsAttackCoeff = questStartData.guildTowerRatioByAtk * 0.01f;
                storyParamCoef.physicsDefenceCoeff = questStartData.guildTowerRatioByDef * 0.01f;
                storyParamCoef.magicAttackCoeff = storyParamCoef.physicsAttackCoeff;
                storyParamCoef.magicDefenceCoeff = storyParamCoef.physicsDefenceCoeff;

                GuildTowerUpParam.Ratio upRatio = DataManager.getGuildBasicManager().caclJoinGuildTowerUpParam(questStartData.guildTowerHierarchy).TotalRatio;
                staminaOptionParamCoef = new CharBattleCharData.ParamCoef();
                staminaOptionParamCoef.hpCoeff = upRatio.hp * 0.001f;
                staminaOptionParamCoef.physicsAttackCoeff = upRatio.physicsAttack * 0.001f;
                staminaOptionParamCoef.physicsDefenceCoeff = upRatio.physicsDefence * 0.001f;
                staminaOptionParamCoef.magicAttackCoeff = upRatio.magicAttack * 0.001f;
                staminaOptionParamCoef.magicDefenceCoeff = upRatio.magicDefence * 0.001f;
            }
            else if (gameType.IsRaidType())
            {
                storyParamCoef = new CharBattleCharData.ParamCoef();
                staminaOptionParamCoef = new CharBattleCharData.ParamCoef();

                // Raid and PvP battles set -1 so the tactical form block below is skipped. If
                // raidData is missing, the coefficients keep their initial values.
                ptId = -1;
                if (questStartData.raidData != null)
                {
                    storyParamCoef.hpCoeff = questStartData.raidData.enemyRatioByOptionHP * 0.01f;
                    storyParamCoef.physicsAttackCoeff = questStartData.raidData.enemyRatioByPAtk * 0.01f;
                    storyParamCoef.physicsDefenceCoeff = questStartData.raidData.enemyRatioByPDef * 0.01f;
                    storyParamCoef.magicAttackCoeff = questStartData.raidData.enemyRatioByMAtk * 0.01f;
                    storyParamCoef.magicDefenceCoeff = questStartData.raidData.enemyRatioByMDef * 0.01f;

                    staminaOptionParamCoef.hpCoeff = questStartData.raidData.staminaBonusRatioByHp * 0.01f;
                    staminaOptionParamCoef.physicsAttackCoeff = questStartData.raidData.staminaBonusRatioByPAtk * 0.01f;
                    staminaOptionParamCoef.physicsDefenceCoeff = questStartData.raidData.staminaBonusRatioByPDef * 0.01f;
                    staminaOptionParamCoef.magicAttackCoeff = questStartData.raidData.staminaBonusRatioByMAtk * 0.01f;
                    staminaOptionParamCoef.magicDefenceCoeff = questStartData.raidData.staminaBonusRatioByMDef * 0.01f;
                }

                // Guild raids scale each stamina coefficient by the hierarchy-0 guild up ratio.
                // For example, 1.1 times an hp ratio of 1000 (1.0 after scaling) stays 1.1.
                if (gameType == GameManager.GAME_TYPE.RAID_GUILD)
                {
                    GuildTowerUpParam.Ratio upRatio = DataManager.getGuildBasicManager().caclJoinGuildTowerUpParam(0).TotalRatio;
                    staminaOptionParamCoef.hpCoeff *= upRatio.hp * 0.001f;
                    staminaOptionParamCoef.physicsAttackCoeff *= upRatio.physicsAttack * 0.001f;
                    staminaOptionParamCoef.physicsDefenceCoeff *= upRatio.physicsDefence * 0.001f;
                    staminaOptionParamCoef.magicAttackCoeff *= upRatio.magicAttack * 0.001f;
                    staminaOptionParamCoef.magicDefenceCoeff *= upRatio.magicDefence * 0.001f;
                }
            }
            else if (gameType == GameManager.GAME_TYPE.CHALLENGE)
            {
                // ボス補正率
                staminaOptionParamCoef = new CharBattleCharData.ParamCoef();

                if (questStartData.challengeData != null)
                {
                    staminaOptionParamCoef.hpCoeff = questStartData.challengeData.bonusRatioByHp * 0.01f;
                    staminaOptionParamCoef.physicsAttackCoeff = questStartData.challengeData.bonusRatioByPAtk * 0.01f;
                    staminaOptionParamCoef.physicsDefenceCoeff = questStartData.challengeData.bonusRatioByPDef * 0.01f;
                    staminaOptionParamCoef.magicAttackCoeff = questStartData.challengeData.bonusRatioByMAtk * 0.01f;
                    staminaOptionParamCoef.magicDefenceCoeff = questStartData.challengeData.bonusRatioByMDef * 0.01f;
                }
            }
            else if (gameType == GameManager.GAME_TYPE.PVP)
            {
                ptId = -1;

                if (questStartData.pvpData != null)
                {
                    // 味方
                    pvpInfo = new CharBattleDatas.PvpInfo();
                    pvpInfo.saCharIndex   = questStartData.pvpData.soulartsCharaIndex;
                    pvpInfo.saCondHero    = new FormationController.PvpAutoSoulArtsCond();
                    pvpInfo.saCondHero.cond  = questStartData.pvpData.charaSoulartsCond;
                    pvpInfo.saCondHero.param = questStartData.pvpData.charaSoulartsParam;
                    pvpInfo.saCondMedium = new FormationController.PvpAutoSoulArtsCond();
                    pvpInfo.saCondMedium.cond  = questStartData.pvpData.mediumSoulartsCond;
                    pvpInfo.saCondMedium.param = questStartData.pvpData.mediumSoulartsParam;

                    // 敵
                    if (questStartData.pvpData.pvpEnemyInfo != null)
                    {
                        var enemyInfo = questStartData.pvpData.pvpEnemyInfo;
                        pvpInfoEnemy = new CharBattleDatas.PvpInfo();
                        pvpInfoEnemy.saCharIndex = enemyInfo.soulartsCharaIndex;
                        pvpInfoEnemy.saCondHero = new FormationController.PvpAutoSoulArtsCond();
                        pvpInfoEnemy.saCondHero.cond = enemyInfo.charaSoulartsCond;
                        pvpInfoEnemy.saCondHero.param = enemyInfo.charaSoulartsParam;
                        pvpInfoEnemy.saCondMedium = new FormationController.PvpAutoSoulArtsCond();
                        pvpInfoEnemy.saCondMedium.cond = enemyInfo.mediumSoulartsCond;
                        pvpInfoEnemy.saCondMedium.param = enemyInfo.mediumSoulartsParam;
                    }
                }
            }
            // With a tactical form, its index, level and exp are stored in userData, its reward
            // exp in questData, and its index and level are passed on to the battle data.
            if (ptId >= 0)
            {
                userData.tacticalForm = ptId;
                userData.tacticalFormLevel = TacticalForm.GetNowLevel(ptId);
                userData.tacticalFormExp = TacticalForm.GetNowExp(ptId);
                questData.tacticalFormExp = questStartData.rewardTacticalFormExp;
                tacticalFormInfo = new CharBattleDatas.TacticalFormInfo();
                tacticalFormInfo.index = ptId;
                tacticalFormInfo.level = userData.tacticalFormLevel;
            }
        }
        // Multiplayer battles pass on the random seed from user data entry 0. Single play keeps 0.
        if (multiDataManager != null)
        {
            multiRand = multiDataManager.GetMultiUserData(0).randomSeed;
        }

        outDatas.Initialize(inEditCharList, gameType, 
            tacticalFormInfo, multiRand, staminaOptionParamCoef, storyParamCoef, pvpInfo, pvpInfoEnemy);

        // Characters with a protagonist id are shown under the player's name. In multiplayer,
        // other players' protagonists take the name stored at their matching position. A PvP
        // protagonist in a formation with an id above 0 takes the opponent's name. Otherwise a
        // friend-role protagonist takes the first friend's name.
        foreach(var data in outDatas.charDataList)
        {
            if(DataManager.CheckProtagonistId(data.id))
            {
                if(multiDataManager != null)
                {
                    if (data.matchingIndex != multiDataManager.MyIndex)
                    {
                        data.charName = multiDataManager.GetMultiUserData(data.matchingPos).userName;
                    }
                }
                else if(gameType == GameManager.GAME_TYPE.PVP && data.formationId > 0)
                {
                    data.charName = questData.pvpEnemyName;
                }
                else if(data.CheckRole(CharController.ROLE.FRIEND) && friendData.Count > 0)
                {
                    data.charName = friendData[0].userName;
                }
            }
        }
        // The edit list has been consumed at this point. Update also drops its own reference after
        // this call returns.
        inEditCharList.Clear();
        // ドロップアイテム設定
        if (questStartData != null && questStartData.waveItemList != null)
        {
            List<ProtocolQuestWaveItem> waveItemList = questStartData.waveItemList;
            int waveCount = 0;
            for (int index = 0; index < outDatas.formationDataList.Count; index++)
            {
                var form = outDatas.formationDataList[index];
                if (form.teamId != outDatas.getTeamIdByType(TeamController.TEAM_TYPE.ENEMY)) continue;
                int formCount = 0;
                for (int j = 0; j < outDatas.charDataList.Count; j++)
                {
                    var data = outDatas.charDataList[j];
                    if (form.id != data.formationId) continue;
                    data.dropItem = ItemData.ITEM_ID_INVALID;
                    if (waveCount < waveItemList.Count &&
                        formCount < waveItemList[waveCount].dropItemList.Count &&
                        waveItemList[waveCount].dropItemList[formCount].itemData.num > 0)
                    {
                        data.dropItem = waveItemList[waveCount].dropItemList[formCount].itemData.itemId;
                    }
                    formCount++;
                }
                waveCount++;
            }
        }
        // The cards queued here are requested when Update calls ReqLoadAssetList after this stage.
        LoadAssetCharData(outDatas, questData, gameType);
    }

    /// <summary>
    /// Creates the battle camera, initializes every battle manager in dependency order, and fills
    /// continue, treasure and leader-reward data. It sets the wave count and current leader, starts
    /// gameManager's asset loading, and sets a three-second start wait for PREPARATION.
    /// </summary>
    void InitManager(CharBattleDatas inDatas, CbDatasStage inStageData)
    {
        // カメラ
        GameObject cameraObj = AssetUtil.InstantiateAssetBundle("CharBattleCamera");
        if (cameraObj == null)
        {
            Debug.LogError("カメラオブジェクトが見つかりません(SceneCharBattle.cs)");
        }
        mainCamera = cameraObj.GetComponent<Camera>();
        if (mainCamera == null)
        {
            Debug.LogError("カメラコンポーネントが見つかりません(SceneCharBattle.cs)");
        }
        // The camera is created inactive.
        cameraObj.SetActive(false);

        ModelManager.GetInstance().Initialize(null);
        MotionManager.GetInstance().Initialize();
        AuthManager.GetInstance().Initialize(null);

        // The time limit defaults to battleParam's play time. Raids use the server's raid play
        // time, challenges the challenge play time, and PvP its own parameter.
        int timeLimitSecond = battleParam.playTimeSecond;
        if (gameType.IsRaidType())
        {
            timeLimitSecond = questData.raidPlayTime;
        }
        else if (gameType == GameManager.GAME_TYPE.CHALLENGE)
        {
            timeLimitSecond = questData.challengePlayTime;
        }
        else if (gameType == GameManager.GAME_TYPE.PVP)
        {
            timeLimitSecond = battleParam.pvpPlayTimeSecond;
        }

        gameManager.Initialize(teamManager, charManager, timeStopManager,
            guiManager, deathTimeStopManager, cameraManager, stageManager, comboManager,
            skillManager, bulletManager, multiDataManager, resultGUIManager, userData, questData, timeLimitSecond, gameType);

        gameManager.IsTutorial = IsTutorialBattle;
        gameManager.DefaultBattleBGM = defBattleBgm;
        gameManager.DefaultResultBGM = defResultBgm;
        gameManager.PvpLoseResultBGM = pvpLoseBgm;
        // マネージャー初期化
        teamManager.Initialize(inDatas, gameManager);
        formationManager.Initialize(inDatas, gameManager, teamManager, guiManager,
            comboManager, cameraManager, bulletManager, skillManager, stageManager, charManager, timeStopManager);
        charManager.Initialize(inDatas, gameManager, teamManager, 
            formationManager, bulletManager, timeStopManager, 
            skillManager, deathTimeStopManager, guiManager, cameraManager, stageManager);
        formationManager.SetCurrentChar();
        cameraManager.Initialize(gameManager, timeStopManager, guiManager, mainCamera,
            teamManager.GetTeamByType(TeamController.TEAM_TYPE.FRIEND).CurrentFormation.gameObject);
        bulletManager.Initialize();
        timeStopManager.Initialize(guiManager);
        skillManager.Initialize(gameManager, teamManager);
        deathTimeStopManager.Initialize(gameManager, timeStopManager, cameraManager, guiManager);
        comboManager.Initialize(teamManager);
        stageManager.Initilize(inStageData, gameManager, teamManager, cameraManager, DispQuality);
        charAtlasManager.Initialize();

        // コンティニュー用
        ContinueWindow.Data data = new ContinueWindow.Data();
        // The continue window's stone price and item come from the start data. Without start data
        // they keep ContinueWindow.Data's initial values.
        if (questStartData != null)
        {
            data.needStone = questStartData.continueHeroStonePrice;
            data.itemId = questStartData.continueItemId;
        }

        guiManager.Initialize(gameManager, teamManager, timeStopManager, charAtlasManager, comboManager, cameraManager, data);
        guiManager.SetActiveAll(false,true); 

        resultGUIManager.Initialize(userData, questData, friendData, gameManager, teamManager, cameraManager, charAtlasManager);
        if (questStartData != null)
        {
            // ドロップアイテム情報のリスト
            if (questStartData.waveItemList != null)
            {
                List<ProtocolQuestWaveItem> waveItemList = questStartData.waveItemList;
                foreach (var waveItems in waveItemList)
                {
                    foreach (var itemData in waveItems.dropItemList)
                    {
                        if (itemData.itemData.itemId != ItemData.ITEM_ID_INVALID
                            && itemData.itemData.num > 0)
                        {
                            resultGUIManager.AddTreasureBox(itemData.itemData.itemId, itemData.itemData.num);
                        }
                    }
                }
            }
            // The leader reward is shown only when this client's deck slot had consumeStamina set
            // in its user options. In single play isConsume stays false.
            if (questStartData.multiLeaderItem != null)
            {
                bool isConsume = false;
                if (multiDataManager != null)
                {
                    int myIndex = multiDataManager.MyIndex;
                    for (int count = 0; count < 3; ++count)
                    {
                        if (myIndex == multiDataManager.GetMultiDeckData(count).MatchingIndex)
                        {
                            isConsume = multiDataManager.GetMultiUserOption(count).consumeStamina;
                            break;
                        }
                    }
                }
                if (isConsume)
                {
                    resultGUIManager.SetLeaderReward(
                        questStartData.multiLeaderItem.itemId,
                        questStartData.multiLeaderItem.num);
                }
            }

        }


        // コンボ、ダメージ集計用最大ウエーブ数
        int maxWave = 0;
        // Counts the formations of every enemy team. One enemy team with three formations gives
        // MaxWave 3.
        for (int i = 0; i < teamManager.TeamList.Count; ++i)
        {
            if (teamManager.TeamList[i].TeamType == TeamController.TEAM_TYPE.ENEMY)
            {
                maxWave += teamManager.TeamList[i].FormationList.Count;
            }
        }
        gameManager.MaxWave = maxWave;

        FormationController formation = teamManager.GetTeamByType(TeamController.TEAM_TYPE.FRIEND).CurrentFormation;
        // A leader, if there is one, becomes the friendly formation's current character.
        if (formation.GetLeader() != null)
            formation.SetCurrentChar(formation.GetLeader());

        if (tutorialManager != null)
        {
            tutorialManager.Initialize(
                teamManager, timeStopManager, cameraManager,
                guiManager, charAtlasManager);
        }

        if(multiDataManager != null)
        {
            multiDataManager.Initialize(gameManager, teamManager, formationManager, skillManager, timeStopManager);
        }

        gameManager.LoadAsset();

        // Three seconds, counted down with unscaled time in the PREPARATION game state.
        startWait = 3;

    }

    /// <summary>
    /// 更新
    /// </summary>
    public void UpdateInternal(float deltaTime)
    {
        // Stores this frame's FPS and wraps the index, so only the newest five samples feed
        // AverageFPS.
        pastFps[pastFpsIndex] = TimeManager.NowFPS();
        if (++pastFpsIndex >= pastFps.Length) pastFpsIndex = 0;
        
        // Game state, received multiplayer data, the GUIs and the tutorial are updated every frame
        // before the state-specific work below.
        gameManager.ProjectUpdate();
        if(multiDataManager != null)
            multiDataManager.RecvData();
        guiManager.ProjectUpdate(deltaTime);
        resultGUIManager.ProjectUpdate(deltaTime);
        if (tutorialManager != null)
        {
            tutorialManager.ProjectUpdate(deltaTime);
        }
        switch (gameManager.GameState)
        {
            // In multiplayer, preparation waits while matching has finished but no load has been
            // detected. In single play it waits until FPS reaches startFps or startWait reaches 0.
            // With an average of 12 FPS and 1.5 s left it waits; at 20 FPS it proceeds and
            // requests the quest stamina deduction.
            case GameManager.GAME_STATUS.PREPARATION:
                if (multiDataManager != null)
                {
                    if (MatchingManager.IsFinish() && !MatchingManager.IsDetectedLoad())
                    {
                        break;
                    }
                }
                else
                {
                    startWait = Mathf.Max(0,startWait - Time.unscaledDeltaTime);
                    if (AverageFPS < startFps && startWait > 0)
                    {
                        break;
                    }
                    DataManager.SetQuestSubStamina(questStartData.questId);
                }

                // Display quality is applied here because the cameras and stage manager exist only
                // after InitManager.
                ReflectDispQuality();
                gameManager.Ready();
                break;
            // Multiplayer waits here until the current wave is synchronized. Single play first
            // checks the stamina deduction result and cancels the quest if it failed.
            case GameManager.GAME_STATUS.READY:
                if (multiDataManager != null)
                {
                    if (!multiDataManager.CheckWaveSync(gameManager.NowWave)) break;
                }
                else
                {
                    if (!DataManager.QuestSubStaminaResult())
                    {
                        DataManager.SetQuestEND(QuestStatus.CANCEL, -1, 0, null, 0, 0);
                        IsEnd(true);
                        break;
                    }
                    // Both first characters are made live, each takes 100 magic damage from the
                    // other, and CheckValid(100) is called on each. If either check fails, an
                    // error is logged and MaxDamage is set to 99999999. Both characters are hidden
                    // again afterwards.
                    var bFriend = false;
                    var bEnemy = false;
                    var friend = teamManager.GetTeamByType(TeamController.TEAM_TYPE.FRIEND).CharList[0];
                    var enemy =  teamManager.GetTeamByType(TeamController.TEAM_TYPE.ENEMY  ).CharList[0];
                    enemy.UnitStatus = friend.UnitStatus = UnitBase.UNIT_STATUS.LIVE;
                    if (friend.ReceiveDamage(100, UnitBase.DAMAGE_TYPE.MAGIC, 1, enemy, true))
                    {
                        bFriend = friend.CheckValid(100);
                    }
                    if (enemy.ReceiveDamage(100, UnitBase.DAMAGE_TYPE.MAGIC, 1, friend, true))
                    {
                        bEnemy = enemy.CheckValid(100);
                    }

                    if (!bFriend || !bEnemy)
                    {
                        Debug.LogError("Error");
                        gameManager.MaxDamage = 99999999;
                    }
                    friend.UnitStatus = enemy.UnitStatus = UnitBase.UNIT_STATUS.HIDE;
                }
                // The loading window closes only when the battle actually starts.
                SceneManager.GetInstance().SetLoadingWindow(false);
                gameManager.Start();
                break;
            // A system stop freezes all battle ticking. A game stop (for example a skill
            // performance) still lets skills update but blocks new skill starts and the formation,
            // character, bullet and combo updates.
            case GameManager.GAME_STATUS.PLAYING:
                gameManager.DoCount(deltaTime);

                if (!timeStopManager.IsSystemStop())
                {
                    // 追加ディレイ処理用
                    deathTimeStopManager.ProjectUpdate();
                    deathTimeStopManager.DoCount();

                    // スキル演出中
                    if (!timeStopManager.IsGameStop())
                    {
                        skillManager.CheckStartSkill();
                    }
                    skillManager.ProjectUpdate();
                    skillManager.DoCount(deltaTime);

                    // 戦闘演出中
                    if (!timeStopManager.IsGameStop())
                    {
                        formationManager.DoCount(deltaTime);
                        formationManager.ProjectUpdate(deltaTime);
                        charManager.DoCount(deltaTime);
                        bulletManager.DoCount(deltaTime);
                        comboManager.DoCount(deltaTime);
                        charManager.ProjectUpdate(deltaTime);
                        bulletManager.ProjectUpdate(deltaTime);
                        comboManager.ProjectUpdate();
                        charManager.Pushing(deltaTime);
                    }
                }
                break;
            // While the result is being checked, the death delay timers keep running, and bullets
            // move only when nothing is stopped.
            case GameManager.GAME_STATUS.RESULT_CHECK:
            case GameManager.GAME_STATUS.RESULT_WAIT:
                // 追加ディレイ処理用
                deathTimeStopManager.ProjectUpdate();
                deathTimeStopManager.DoCount();

                if (!timeStopManager.IsAnyStop())
                {
                    bulletManager.DoCount(deltaTime);
                    bulletManager.ProjectUpdate(deltaTime);
                }
                break;
            // Bullets keep moving through the continue and result states. The scene moves to END
            // once the result GUI reports it has ended.
            case GameManager.GAME_STATUS.CONTINUE:
            case GameManager.GAME_STATUS.RESULT_START:
            case GameManager.GAME_STATUS.RESULT:
                bulletManager.DoCount(deltaTime);
                bulletManager.ProjectUpdate(deltaTime);
                if (resultGUIManager.IsEnd())
                {
                    mStep = STEP.END;
                }
                break;
            default:
                break;
        }

        // Death countdowns and dead checks are skipped during any stop, so characters cannot be
        // removed mid-performance.
        if (!timeStopManager.IsAnyStop())
        {
            charManager.DoForDeathCount(deltaTime);

            charManager.CheckDead();
        }
        
        // The camera updates in every game state, including preparation.
        cameraManager.ProjectUpdate(deltaTime);
        // The stage is not updated before the battle has started (PREPARATION or READY).
        if (gameManager.GameState != GameManager.GAME_STATUS.PREPARATION &&
            gameManager.GameState != GameManager.GAME_STATUS.READY)
        {
            stageManager.ProjectUpdate(deltaTime);
        }
        
        // 停止中は時間を進めない
        ModelManager.ProjectUpdate(timeStopManager.IsAnyStop() ? 0 : deltaTime);
        // Motion, auth and time-stop managers update last, after every other manager has run this
        // frame.
        MotionManager.ProjectUpdate();
        AuthManager.ProjectUpdate();
        timeStopManager.ProjectUpdate();
        
    }
    
    /// <summary>
    /// Every loading stage waits for IsLoadingAsset to report false, bumps LoadPhase, builds its
    /// data and requests the next bundles. Seven stages bump LoadPhase, matching LoadPhaseMax of 7.
    /// EffectManager updates at the end of every step.
    /// </summary>
    public override void Update()
    {
        float deltaTime = Time.deltaTime;

        switch (mStep)
        {
            // Before the loading window is shown, startWait drops by one per frame, so the window
            // opens on the second inactive frame. After that the stage waits for the initial
            // bundles before reading the quest start data.
            case STEP.INIT_QUESTDATA:
                if (!SceneManager.GetInstance().CheckActiveLoadingWindow())
                {
                    startWait = Mathf.Max(0, startWait - 1);
                    if (startWait <= 0)
                    {
                        SceneManager.GetInstance().SetLoadingWindow(true);
                        SceneManager.GetInstance().LoadPhaseMax = 7;
                    }
                }
                else if (!IsLoadingAsset())
                {
                    SceneManager.GetInstance().LoadPhase++;
                    
                    questStartData = DataManager.GetQuestStartData();
                    InitQuestData(out waveDataName);
                    
                    // The battle sound cue sheets are loaded here, after the sound banks requested
                    // in Initialize.
                    SoundManager.LoadCueSheet("se_cb");
                    SoundManager.LoadCueSheet("se_cb_gui");

                    ReqLoadAssetList();
                    mStep = STEP.INIT_WAVEDATA;
                }
                break;

            case STEP.INIT_WAVEDATA:
                if (!IsLoadingAsset())
                {
                    SceneManager.GetInstance().LoadPhase++;

                    InitWaveData(waveDataName, out waveData, out stageDataName);
                    ReqLoadAssetList();
                    mStep = STEP.INIT_DECKDATA;
                }
                break;

            case STEP.INIT_DECKDATA:
                if (!IsLoadingAsset())
                {
                    SceneManager.GetInstance().LoadPhase++;

                    InitDeckData(waveData, out editCharList);
                    waveData = null;
                    ReqLoadAssetList();
                    mStep = STEP.INIT_BATTLEDATA;
                }
                break;

            case STEP.INIT_BATTLEDATA:
                if (!IsLoadingAsset())
                {
                    SceneManager.GetInstance().LoadPhase++;

                    InitBattleData(editCharList, out battleData);
                    editCharList = null;

                    // The stage manager resolves the stage data from the name chosen in
                    // InitWaveData. InitManager consumes it at the next stage.
                    stageManager.LoadAsset(stageDataName, out stageData);
                    stageDataName = null;

                    ReqLoadAssetList();
                    mStep = STEP.INIT_MANAGER;
                }
                break;

            case STEP.INIT_MANAGER:
                if (!IsLoadingAsset())
                {
                    SceneManager.GetInstance().LoadPhase++;

                    InitManager(battleData, stageData);
                    battleData = null;
                    stageData = null;

                    ReqLoadAssetList();
                    mStep = STEP.LOAD;
                }
                break;

            case STEP.LOAD:
                if (!IsLoadingAsset())
                {
                    SceneManager.GetInstance().LoadPhase++;

                    // Requests loading of the current friendly and enemy formations; the WAIT
                    // stage waits for those loads.
                    teamManager.GetTeamByType(TeamController.TEAM_TYPE.FRIEND).CurrentFormation.ReqLoad(0);
                    teamManager.GetTeamByType(TeamController.TEAM_TYPE.ENEMY).CurrentFormation.ReqLoad(0);

                    mStep = STEP.WAIT;
                }
                break;
                
            case STEP.WAIT:
                if (!IsLoadingAsset())
                {
                    SceneManager.GetInstance().LoadPhase++;

                    // Once everything is loaded, the friendly formation finishes loading and
                    // effects are cached. The temporary bundles and the preload owners are then
                    // released, leaving the resident ones.
                    teamManager.GetTeamByType(TeamController.TEAM_TYPE.FRIEND).CurrentFormation.FinishLoad();
                    UnitBase.CacheEffect();
                        
                    // 未使用アセットを解放
                    foreach (var assetPath in loadedAssetPathList)
                    {
                        AssetUtil.UnloadAssetBundle(assetPath, GetType(), true);
                    }
                    loadedAssetPathList.Clear();
                    
                    UnloadPreloadedAsset();
                    mStep = STEP.WAIT2;
                }
                break;

            // Runs for a single frame. It frees unused resources, applies the flick settings from
            // battleParam, and in multiplayer tells matching that loading has finished.
            case STEP.WAIT2:
                Resources.UnloadUnusedAssets();
                System.GC.Collect();
                InputManager.SetFlickParam(battleParam.flickTime, battleParam.flickDist);
                if (multiDataManager != null)
                {
                    MatchingManager.SetLoadFinish();
                }
                mStep = STEP.UPDATE;
                break;

            case STEP.UPDATE:
                UpdateInternal(deltaTime);
                break;
            
            // Restores normal time before leaving. A friendly win also updates the total hero
            // power before the scene is marked ended.
            case STEP.END:
        
                TimeManager.TimeScale = 1.0f;
                TimeManager.Pause     = false;

                if (gameManager.WinState == GameManager.WIN_STATE.FRIEND_WIN)
                {
                    DataManager.SetTotalHeroPower(false);
                }
                IsEnd(true);
                break;
        }
        EffectManager.ProjectUpdate();
    }

    /// <summary>
    /// Late updates run only in the UPDATE step. Formation and character late updates also require
    /// the PLAYING state with no stop active. The multiplayer manager uses unscaled time, so time
    /// scale does not affect it.
    /// </summary>
    public override void LateUpdate()
    {
        if (mStep == STEP.UPDATE)
        {
            AuthManager.ProjectLateUpdate();
            guiManager.ProjectLateUpdate();
            if (gameManager.GameState == GameManager.GAME_STATUS.PLAYING &&
                !timeStopManager.IsAnyStop())
            {
                formationManager.ProjectLateUpdate();
                charManager.ProjectLateUpdate();
            }
            if (multiDataManager != null)
            {
                multiDataManager.ProjectUpdate(Time.unscaledDeltaTime);
            }
        }
    }

    /// <summary>
    /// Sends the quest start for the scene's mode. Multiplayer returns without sending anything.
    /// Restarts, single-multi, raid, PvP and normal quests each go through their own DataManager
    /// call, and tutorial quests override the quest id and deck.
    /// </summary>
    void SetQuestStart(SceneCharaBattleParam param)
    {

        if (param.isMulti)
        {
            return;
        }
        if (param.isRestartBattle)
        {
            // リスタート
            DataManager.SetQuestReStart();
            return;
        }
        if (param.isSingleMulti)
        {
            // シングルマルチ初期化
            IList<UserDeckMulti> userDecks = DataManager.GetUserDeckMulti();

            var classList = new List<int>();
            var deckList = new List<int>();

            // デッキ番号を反映させる
            int i = 0;
            foreach (var matchClass in param.questData.multiClassList)
            {
                // Decks are indexed six per matching class. Class 2 with deck index 3 gives
                // userDecks[15]. The class and deck ids are collected in multiClassList order.
                int index = (int)matchClass * 6 + param.deckIndexArray[i];
                classList.Add(userDecks[index].deckJob);
                deckList.Add(userDecks[index].deckId);
                ++i;
            }

            DataManager.StartSingleMultiQuest(param.questId, param.playerClassIndex, classList, deckList);
            

            return;
        }
        if (param.isRaid)
        {
            // レイドクエストスタート
            DataManager.ParamRaidQuestStart questStart = new DataManager.ParamRaidQuestStart();
            questStart.questId = param.questId;
            questStart.enemyId = param.raidEnemyId;
            questStart.deckId = param.deckId;
            questStart.staminaBig = param.raidStaminaBig;
            questStart.friendData = param.friendData;
            DataManager.SetRaidQuestStart(questStart);

        }
        else if (param.isPvp)
        {
            // PVPクエストスタート
            DataManager.ParamPvpQuestStart questStart = new DataManager.ParamPvpQuestStart();
            questStart.questId = param.questId;
            questStart.enemyFriendId = param.pvpEnemyFriendId;
            DataManager.SetPvpQuestStart(questStart);
        }
        else
        {
            // 通常のクエストスタート
            int qid = param.questId;
            int deck = param.deckId;
            FriendUserData fdata = param.friendData;
            // チュートリアル用処理
            var tutorialNo = DataManager.GetUserData().TutorialNo;
            // A tutorial quest id above 0 replaces the requested quest. It forces deck 1, drops
            // the friend for the first two tutorials, and starts without boost.
            int tqid = getTutorialQuestId(tutorialNo);
            if (0 < tqid)
            {
                qid = tqid;
                deck = 1;
                if (tutorialNo == UserData.TutorialData.TD_1stBattle
                    || tutorialNo == UserData.TutorialData.TD_2ndBattle)
                {
                    fdata = null;
                }
                DataManager.SetQuestStart(qid, deck, fdata, false);
            }
            else if (param.questData.baseData.category == BsConstans.QUEST_CATEGORY.TOWER)
            {
                DataManager.SetGuildTowerQuestStart(param.hierarchyNum, qid, deck, fdata);
            }
            else
            {
                DataManager.SetQuestStart(qid, deck, fdata, param.isUseBoost);
            }
        }     
    }
    
    /// <summary>
    /// Maps the three tutorial battles to their quest ids and returns 0 for anything else.
    /// SetQuestStart treats 0 as not a tutorial.
    /// </summary>
    int getTutorialQuestId(UserData.TutorialData no)
    {
        int questId = 0;
        if (no == UserData.TutorialData.TD_1stBattle)
        {
            questId = 9001;
        }
        else if (no == UserData.TutorialData.TD_2ndBattle)
        {
            questId = 9002;
        }
        else if (no == UserData.TutorialData.TD_3rdBattle)
        {
            questId = 9003;
        }
        return questId;
    }

    /// <summary>
    /// Releases managers and preloaded bundles, restores render settings, time scale and pause, and
    /// aborts matching in multiplayer. It then destroys effects and the model, motion and auth
    /// managers, and resets flick input and the sleep timeout.
    /// </summary>
    public override void Dest()
    {
        gameManager.Dest();
        guiManager.Dest();

        UnloadPreloadedAsset();
        var sceneParent = SceneManager.GetInstance().SceneParent;
        RenderSettingParam setting = sceneParent.GetComponent<RenderSettingParam>();
        if (setting != null)
        {
            setting.Param2Scene();
        }

        TimeManager.TimeScale = 1.0f;
        TimeManager.Pause     = false;

        if (multiDataManager != null)
        {
            MatchingManager.Abort("SceneCharBattle");
            multiDataManager.Dest();
        }
        
        // マスターエフェクトオブジェクト削除
        EffectManager.DestAll();
        MotionManager.GetInstance().Dest();
        ModelManager.GetInstance().Dest();
        AuthManager.GetInstance().Dest();
        
        InputManager.SetFlickParam(0, 0);
        ResetResolution();
    }

    /// <summary>
    /// The second and third tutorials go home and the first goes to the scenario scene. Restarts go
    /// home, and a guild multi battle without guild membership goes to the guild scene. Anything
    /// else returns to the battle selector with the result data. The selector's preloaded bundles
    /// are released whenever another scene is chosen.
    /// </summary>
    public override System.Type NextScene()
    {
        SceneCharaBattleParam param = mSceneParam as SceneCharaBattleParam;
        System.Type nextScene;
        if (tutorial_2ndBattle || tutorial_3rdBattle)
        {
            nextScene = typeof(SceneHome);
        }
        else if (tutorial_1stBattle)
        {
            nextScene = typeof(SceneScenario);
        }
        else if (param.isRestartBattle)
        {
            DataManager.InitFriendAllData(true);
            nextScene = typeof(SceneHome);
        }
        else if (param.isGuildMulti && !DataManager.getGuildBasicManager().getMyGuildUserData().isJoinGuild)
        {
            nextScene = typeof(SceneGuild);
        }
        else
        {
            var sceneParam = new SceneBattleSelectorParam();
            sceneParam.state = BsConstans.JUMP_STATE.FROM_RESULT;
            var isGetItem = false;
            // The first-clear item flag is passed on only when the friendly side won.
            if (questStartData != null && questStartData.firstClearItem && gameManager.WinState == GameManager.WIN_STATE.FRIEND_WIN)
            {
                isGetItem = true;
            }
            sceneParam.isGetItem = isGetItem;
            var questEndData = DataManager.GetQuestEndData();
            if (questEndData != null)
            {
                sceneParam.eventReward = questEndData.eventReward;
                sceneParam.questEndData = questEndData;
            }
            else
            {
                sceneParam.eventReward = new QuestEndEventReward();
                sceneParam.questEndData = null;
            }

            // プロヴァンスの場合→結果を移す
            if (gameManager.GameType == GameManager.GAME_TYPE.PROVE && gameManager.WinState == GameManager.WIN_STATE.FRIEND_WIN)
            {
                sceneParam.proveScore = gameManager.GetScore();
            }
            DataManager.InitFriendAllData(true);
            mNextSceneParam = new SceneBattleSelectorParam(sceneParam);
            nextScene = typeof(SceneBattleSelector);
        }

        if (nextScene != typeof(SceneBattleSelector))
        {
            AssetUtil.UnloadAssetBundle(null, AssetManager.OWNER.BattleSelectorPreload, true);
        }

        return nextScene;
    }

    /// <summary>
    /// True only in the UPDATE step once the game state has reached RESULT_CHECK or any later state
    /// in enum order.
    /// </summary>
    public override bool IsLive()
    {
        if (mStep != STEP.UPDATE)
            return false;
        if (gameManager == null)
            return false;

        if (gameManager.GameState < GameManager.GAME_STATUS.RESULT_CHECK)
        {
            return false;
        }
        return true;
    }
}
