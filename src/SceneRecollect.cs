/*
 * Runs the scenario recollection scene as a step machine driven by Update. It queues asset loads,
 * waits for its scene object and the required data, and waits for the loads under a loading
 * window. It then builds a character table and the phase and GUI managers and runs them while in
 * LIVE. Leaving goes through SLEEP, where NextScene saves the current selection in ReStatics and
 * picks the target scene. When the scene is shown again, it goes back to mode select.
 * SceneRecollectParam tells initData whether to start at mode select or to restore the saved
 * selection.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SceneRecollect : AbstractScene
{
    private enum OPEN_STEP
    {
        NONE = 0,
        REQUEST,
        OPEN,
    }

    /// <summary>
    /// INIT queues loads, AWAKE waits for the scene object and the data, WAIT waits for the loads,
    /// LIVE runs, and SLEEP waits to be shown again. RECONNECT and REWAIT reload quest data and
    /// rerun initData without rebuilding the characters.
    /// </summary>
    private enum STEP
    {
        INIT = 0,
        AWAKE,
        WAIT,
        LIVE,
        SLEEP,
        RECONNECT,
        REWAIT,

        NONE
    }

    private RePhaseManager phaseManager;
    private ReGUIManager guiManager;
    /// <summary>
    /// Menu target chosen on leaving; NONE while the scene stays.
    /// </summary>
    private CmnMenu.MENU nextScene;

    private AllQuestData allQuestData;

    /// <summary>
    /// Keyed by character id and built once in initAsset.
    /// </summary>
    private Dictionary<int, CharData> charList;

    private STEP step;
    private GameObject myScene;

    private void LoadAssets()
    {
        int delay = myScene.activeSelf ? 0 : 97;
        // Every load is tagged with this scene's type, so IsLoadingAssetBundle(GetType()) in WAIT
        // covers all of them.
        AssetUtil.LoadAssetBundle("ScenarioRecollect/GUI/GUI_ScenarioRecollect", GetType(), delay);
        AssetUtil.LoadAssetBundle("CardAll/Card_Middle", GetType(), delay);
        AssetUtil.LoadAssetBundle("BattleSelector/GUI/BattleSelector_Btn_Chapter", GetType(), delay);
        AssetUtil.LoadAssetBundle("BattleSelector/GUI/BattleSelector_Btn_ScenarioBar", GetType(), delay);
        AssetUtil.LoadAssetBundle("Common/GUI/Cmn_Btn_Skip", GetType(), delay);
        // Starts at 1, skipping the first TEXTURE_TYPE value and loading one texture for each
        // remaining value.
        for (int i = 1; i < Enum.GetNames(typeof(BsGUIBgAnime.TEXTURE_TYPE)).Length; i++)
        {
            AssetUtil.LoadAssetBundle(BsGUIBgAnime.TEXTURE_PATH[i], GetType(), delay);
        }
        AssetUtil.LoadSound("srb_bgm010", GetType(), delay);
        AssetUtil.LoadMovie(AssetManager.MOVIE_ENDING, GetType(), delay);
        AssetUtil.LoadMovie(AssetManager.MOVIE_ENDING2, GetType(), delay);
    }

    public override void Initialize()
    {
        step = STEP.INIT;
        // The scene root is found by class name, so its object must be named after this type.
        myScene = GameObject.Find(GetType().ToString());
        nextScene = CmnMenu.MENU.NONE;
    }

    /// <summary>
    /// Needs phaseManager, guiManager and charList in place. The phase manager is set up first
    /// because the GUI manager takes it. A null param, or one that is not SceneRecollectParam,
    /// behaves like NORMAL.
    /// </summary>
    private void initData()
    {
        phaseManager.Initialize(guiManager, allQuestData, charList);
        guiManager.Initialize(phaseManager);

        SceneRecollectParam param = mSceneParam as SceneRecollectParam;
        if (param != null)
        {
            switch (param.state)
            {
                case ReConstans.JUMP_STATE.NORMAL:
                    phaseManager.StartModeSelect();
                    ReStatics.Clear();
                    break;
                case ReConstans.JUMP_STATE.FROM_RESULT:
                    // FROM_RESULT restores the selection that NextScene saved and reopens the
                    // quest list; lastQuestId becomes 0 once copied.
                    phaseManager.SelectedQuestId = ReStatics.lastQuestId;
                    phaseManager.SelectedCharId = ReStatics.lastQuestCharId;
                    phaseManager.SelectedVolumeType = ReStatics.lastVolumeType;
                    phaseManager.SelectedCategory = ReStatics.lastQuestCategory;
                    phaseManager.SelectedCapterId = ReStatics.lastQuestChapterId;
                    ReStatics.lastQuestId = 0;
                    phaseManager.StartQuestList(true);
                    break;
            }
        }
        else
        {
            phaseManager.StartModeSelect();
            ReStatics.Clear();
        }
        nextScene = CmnMenu.MENU.NONE;

        CmnMenu.GetInstance().hideMenu(false);
        CmnMenu.GetInstance().cancelMenu();
    }

    private void initAsset()
    {
        SoundManager.PlayBGM("srb_bgm010");

        // In memories mode, every character gets a built-up data set whether owned or not;
        // otherwise only the user's own characters are used.
        if (DataManager.GetCloseModeState().IsOpenMemories())
        {
            //全キャラ分生成する
            charList = new Dictionary<int, CharData>();
            foreach (var item in CharUtil.GetCharaBaseDataList()){
                CharBaseData baseData = item.Value as CharBaseData;
                if (baseData == null) continue;
                // Base ids of 999 and above are left out.
                if (baseData.id >= 999) continue;
                UserCharaData chara = new UserCharaData();
                chara.promoteNum = 4;
                chara.limitOverNum = 4;
                // Level and extra stats are set by rarity; for example, an SR character gets level
                // 70, 1000 extra HP, 300 to each attack and 200 to each defense. A rarity outside
                // these five keeps UserCharaData defaults.
                switch (baseData.rarelity)
                {
                    case CharController.RARELITY.SSR:
                        chara.level = 80;
                        chara.extraHpParam = 1500;
                        chara.extraPAtkParam = 600;
                        chara.extraMAtkParam = 600;
                        chara.extraPDefParam = 250;
                        chara.extraMDefParam = 250;
                        break;
                    case CharController.RARELITY.SR:
                        chara.level = 70;
                        chara.extraHpParam = 1000;
                        chara.extraPAtkParam = 300;
                        chara.extraMAtkParam = 300;
                        chara.extraPDefParam = 200;
                        chara.extraMDefParam = 200;
                        break;
                    case CharController.RARELITY.R:
                        chara.level = 60;
                        chara.extraHpParam = 800;
                        chara.extraPAtkParam = 260;
                        chara.extraMAtkParam = 260;
                        chara.extraPDefParam = 180;
                        chara.extraMDefParam = 180;
                        break;
                    case CharController.RARELITY.UC:
                        chara.level = 50;
                        chara.extraHpParam = 600;
                        chara.extraPAtkParam = 200;
                        chara.extraMAtkParam = 200;
                        chara.extraPDefParam = 140;
                        chara.extraMDefParam = 140;
                        break;
                    case CharController.RARELITY.C:
                        chara.level = 40;
                        chara.extraHpParam = 500;
                        chara.extraPAtkParam = 200;
                        chara.extraMAtkParam = 200;
                        chara.extraPDefParam = 100;
                        chara.extraMDefParam = 100;
                        break;
                }
                chara.actionSkillLevel = 10;
                chara.autoAttackLevel = 10;
                chara.soulArtsLevel = 10;
                chara.isAllExtra = 1;
                chara.colorEnableBitFlag = 7;
                // Dictionary.Add throws if two entries share a key.
                charList.Add(item.Key, new CharData(baseData, chara, DataManager.mCityParam, null, true));
            }
        }
        else
        {
            IList<UserCharaData> userCharaList = DataManager.GetUserCharadata();
                
            charList = new Dictionary<int, CharData>();
            for (int i = 0; i < userCharaList.Count; i++)
            {
                int charaId = userCharaList[i].charaId;
                // The model is looked up by charaId; if it is not a CharBaseData, baseData is
                // null.
                CharBaseData baseData = ItemUtil.GetItemModel(charaId) as CharBaseData;

                charList.Add(charaId, new CharData(baseData, userCharaList[i], DataManager.mCityParam, null, true));
                
            }
        }

        // The managers are created after charList so that initData can pass the list on.
        phaseManager = new RePhaseManager();
        guiManager = new ReGUIManager();
        initData();
    }

	public override void Update()
	{
        switch(step)
        {
            case STEP.INIT:
                LoadAssets();
                step = STEP.AWAKE;
                // Quest data loading starts here; AWAKE then polls until GetAllQuestData is
                // non-null.
                DataManager.InitAllQuestData();
                break;
            case STEP.AWAKE:
                // 自分のSceneオブジェクトがアクティブになっていない場合は待つ。
                if (myScene.activeSelf == false)
                {
                    break;
                }

                // データが存在しなければ待つ。
                if (DataManager.GetCloseModeState().IsOpenMemories())
                {
                    if (DataManager.GetAllQuestData() == null)
                    {
                        break;
                    }
                }
                else
                {
                    if (DataManager.GetUserCharadata() == null)
                    {
                        break;
                    }
                    if (DataManager.GetAllQuestData() == null)
                    {
                        break;
                    }
					if (DataManager.GetEventData() == null) {
						break;
					}
                }
                
                allQuestData = DataManager.GetAllQuestData();

                // assetのLoad開始
                SceneManager.GetInstance().SetLoadingWindow(true);
                
                step = STEP.WAIT;
                break;
            case STEP.WAIT:
                // assetのLoad待ち
                if (!AssetUtil.IsLoadingAssetBundle(GetType()))
                {
                    // Loading画面を外す
                    SceneManager.GetInstance().SetLoadingWindow(false);

                    initAsset();
                    
                    step = STEP.LIVE;
                }
                break;
            case STEP.LIVE:
                
                guiManager.ProjectUpdate();
                
                //戻るボタンで現在のフェイズの一段階上に戻る
                if (CmnMenu.GetInstance().getReturn() && !MovieController.IsPlay)
                {
                    // At mode select, return leaves the scene, to TITLE in memories mode or to
                    // ETCETRA otherwise; in any other phase it steps back one phase. Return is
                    // ignored while a movie plays.
                    if (phaseManager.Phase == ReConstans.RE_PHASE.MODE_SELECT)
                    {
                        //抜ける
                        if (DataManager.GetCloseModeState().IsOpenMemories())
                        {
                            nextScene = CmnMenu.MENU.TITLE;
                        }
                        else
                        {
                            nextScene = CmnMenu.MENU.ETCETRA;
                        }
                        
                        step = STEP.SLEEP;
                        IsEnd(true);
                        break;
                    }
                    else
                        phaseManager.ReturnPhase();
                }

                //戻り先がホーム場合はホームに変更
                if (DataManager.GetCloseModeState().IsOpenMemories())
                {
                    // In memories mode the return type is HOME only at mode select, and RETURN in
                    // deeper phases.
                    if (phaseManager.Phase == ReConstans.RE_PHASE.MODE_SELECT)
                        CmnMenu.GetInstance().setRetType(CmnMenu.RETURN.HOME);
                    else
                        CmnMenu.GetInstance().setRetType(CmnMenu.RETURN.RETURN);

                    //メモリアルの場合はホームを押せないようにする
                    CmnMenu.GetInstance().hideMenu(true);
                }
                else
                {
                    CmnMenu.GetInstance().setRetType(CmnMenu.RETURN.RETURN);
                }

                String title = "シナリオ回想";
                String message = "シナリオを選択してください";

                CmnMenu.GetInstance().setTitle(title);
                CmnMenu.GetInstance().setInfo(message);

                // Picking a menu leaves the scene with that menu as the target.
                CmnMenu.MENU menu = CmnMenu.GetInstance().getMenu();
                if (menu != CmnMenu.MENU.NONE)
                {
                    nextScene = menu;
                    step = STEP.SLEEP;
                    IsEnd(true);
                    break;
                }

                // In the END phase, the phase manager supplies the target scene.
                if (phaseManager.Phase == ReConstans.RE_PHASE.END)
                {
                    //シーンデータを確保しておく
                    nextScene = phaseManager.NextScene;

                    step = STEP.SLEEP;
                    IsEnd(true);
                }
                break;
            case STEP.SLEEP:
                // Waits until the scene object is active again, then restarts at mode select
                // rather than at the earlier phase.
                if (myScene.activeSelf)
                {
                    IsEnd(false);
                    nextScene = CmnMenu.MENU.NONE;
                    //メニューまで戻す
                    phaseManager.StartModeSelect();
                        
                    step = STEP.LIVE;
                }
                break;
            case STEP.RECONNECT:
                // The characters are not rebuilt; REWAIT reruns initData with the existing
                // charList once loads finish.
                if (DataManager.GetAllQuestData() != null)
                {
                    allQuestData = DataManager.GetAllQuestData();
                    // assetのLoad開始
                    SceneManager.GetInstance().SetLoadingWindow(true);
                    step = STEP.REWAIT;
                }
                break;
            case STEP.REWAIT:
                if (!AssetUtil.IsLoadingAssetBundle(GetType()))
                {
                    // Loading画面を外す
                    SceneManager.GetInstance().SetLoadingWindow(false);

                    initData();

                    step = STEP.LIVE;
                }
                break;
        }
	}

    public override System.Type NextScene()
    {
        // The selection is saved before the target is chosen, so a later FROM_RESULT entry can
        // restore it.
        ReStatics.lastQuestCategory = phaseManager.SelectedCategory;
        ReStatics.lastVolumeType = phaseManager.SelectedVolumeType;
        ReStatics.lastQuestChapterId = phaseManager.SelectedCapterId;
        ReStatics.lastQuestCharId = phaseManager.SelectedCharId;
        ReStatics.lastQuestId = phaseManager.SelectedQuestId;

        Type type = null;
        if (nextScene == CmnMenu.MENU.SCENARIO)
        {
            SceneScenarioParam sceneScenarioParam = new SceneScenarioParam();
            // The scenario to play is found from the selected quest id, and isRecollect marks this
            // run as a replay.
            sceneScenarioParam.Id = allQuestData.senarioQuestList[phaseManager.SelectedQuestId].scenarioId;
            sceneScenarioParam.questId = phaseManager.SelectedQuestId;
            sceneScenarioParam.isRecollect = true;
            mNextSceneParam = sceneScenarioParam;
            type = typeof(SceneScenario);
        }
        else
        {
            type = CmnMenu.GetInstance().getSceneType(nextScene);
        }

        // Preloaded battle assets are unloaded unless the next scene is SceneCharBattle.
        if (type != typeof(SceneCharBattle))
        {
            SceneCharBattle.UnloadPreloadedAsset();
        }

        CmnMenu.GetInstance().setTitle(string.Empty);
        return type;
    }

    public override bool IsLive()
    {
        // True only in LIVE; the loading, sleeping and reconnect steps all report false.
        return step == STEP.LIVE;
    }

    public override void Dest()
    {
        guiManager.MovieDisp(false, ReGUIManager.MovieType.OP);
    }
}

/// <summary>
/// Holds the last selection across scene changes; NextScene writes it and initData reads it on
/// FROM_RESULT. The chapter and quest ids start at -1.
/// </summary>
public static class ReStatics
{
    public static BsConstans.QUEST_CATEGORY lastQuestCategory;
    public static int lastQuestCharId;
    public static int lastQuestChapterId = -1;
    public static int lastQuestId = -1;
    public static BsConstans.VOLUME_TYPE lastVolumeType;

    public static void Clear()
    {
        ClearLast();
    }

    /// <summary>
    /// Resets to the story category, the first volume, and -1 for all three ids.
    /// </summary>
    public static void ClearLast()
    {
        lastQuestCategory = BsConstans.QUEST_CATEGORY.STORY;
        lastQuestCharId = -1;
        lastQuestChapterId = -1;
        lastQuestId = -1;
        lastVolumeType = BsConstans.VOLUME_TYPE.FIRST;
    }
}

public class SceneRecollectParam : SceneParam
{
    /// <summary>
    /// Defaults to NORMAL; the copy constructor copies only this field.
    /// </summary>
    public ReConstans.JUMP_STATE state;

    public SceneRecollectParam()
    {
        state = ReConstans.JUMP_STATE.NORMAL;
    }

    public SceneRecollectParam(SceneRecollectParam param)
    {
        state = param.state;
    }
}
