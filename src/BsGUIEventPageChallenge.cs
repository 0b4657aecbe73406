/*
 * Runs the challenge-quest event page: it shows owned items, the boss chosen by selectIndex, its
 * unlock costs and the sortie or open buttons, and sequences server updates with result, door-open
 * and boss-entry windows. SetActive(true) must come after Initialize and before ProjectUpdate,
 * because it assigns challengeManager and starts the enemy update request. ProjectUpdate runs once
 * per update and is a poll loop over shared flags: isInRequest, isDispRequest, isOpenCheckWindow,
 * isCallRequest and isBOssEntry, plus the boss texture load step. DispUpdate refreshes the whole
 * page and picks selectIndex. BossDispUpdate redraws the selected boss and sets btnState,
 * isKeyOpen and isPtOpen, which ClickKeyOpen, ClickPtOpen and ClickOpen then read. btnEnable is
 * cleared at the start of each ProjectUpdate and set again only at its end, so most click handlers
 * do nothing while a window is open or a request is pending.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/**
 * チャレンジクエストページ
 */
public class BsGUIEventPageChallenge : BsGUIEventPage
{
  /// <summary>
  /// BossDispUpdate sets this to DISABLE or OPEN_KEY. ClickKeyOpen and ClickPtOpen refine it into
  /// the open or shortage states. ClickOpen passes it to the window, and ProjectUpdate sends a key
  /// open only when it equals OPEN_KEY.
  /// </summary>
  public enum BTN_STATE
  {
    DISABLE,          // 不許可(赤スタイル)
    OPEN_KEY,         // 扉カギOK
    OPEN_POINT,       // 祝詞OK
    POINT_SHORT_KEY,  // 扉カギ不足
    POINT_SHORT_POINT,// 祝詞不足
  }

  /// <summary>
  /// Indexed by the display level from getDispLevel in BossDispUpdate, so that level must be 0 to
  /// 4. The mini variant below is indexed by selectIndex in DispUpdate.
  /// </summary>
  public static readonly string[] ENEMY_RANK_SPR_NAME = { "challenge_lv_02", "challenge_lv_03", "challenge_lv_04", "challenge_lv_05", "challenge_lv_06" };
  public static readonly string[] ENEMY_RANK_MINI_SPR_NAME = { "img_lv2", "img_lv3", "img_lv4", "img_lv5", "img_lv6" };
  public static readonly string[] ENEMY_RANK_NAME = { "中級", "上級", "超級", "伝承級", "神将級" };
  /// <summary>
  /// Indexed by best rank + 1, so a best rank of -1 gives "challenge_rank_non". For example, a best
  /// rank of 2 gives index 3, "challenge_rank_a".
  /// </summary>
  public static readonly string[] CLEAR_RANK_SPR_NAME = { "challenge_rank_non", "challenge_rank_ss", "challenge_rank_s", "challenge_rank_a", "challenge_rank_b", "challenge_rank_c" };
  public static readonly string[] CLEAR_RANK_NAME = { "SS", "S", "A", "B", "C" };

  /// <summary>
  /// Stays null until SetActive(true) assigns it. ProjectUpdate, DispUpdate and the click handlers
  /// all dereference it without a check.
  /// </summary>
  private EventChallengeManager challengeManager = null;
  private BsGUIEventWindowChallenge eventWindow = null;
  /// <summary>
  /// Only ClickGoShop sets this to true. It is read and reset through IsJumpRequest.
  /// </summary>
  private bool isJumpRequest = false;
  /// <summary>
  /// Set after a door open is confirmed, or by BossCallRequest. ProjectUpdate consumes it once
  /// DataManager has stopped updating and no window is active, and then starts the entry animation.
  /// </summary>
  private bool isCallRequest = false;
  /* ボステキスチャ */
  private UITexture bossTex;
  private string bossTexPath;
  /// <summary>
  /// TEX_LOADING while the boss asset bundle loads. ProjectUpdate polls it and switches to FINISH
  /// once the texture is assigned.
  /// </summary>
  private BsGUIEventPage.STEP bossStep = BsGUIEventPage.STEP.FINISH;
  /// <summary>
  /// Set when the entry animation starts. ProjectUpdate clears it after the boss texture has
  /// finished loading and the window animation has left the IN state.
  /// </summary>
  private bool isBOssEntry = false;
  /// <summary>
  /// True from activation until the enemy update finishes. While DataManager is still updating,
  /// ProjectUpdate returns early, which also skips the texture polling and the button enabling.
  /// </summary>
  private bool isInRequest = false;
  private bool isDispRequest = false;
  /// <summary>
  /// Rebuilt on every ProjectUpdate: false on entry, true only when the method reaches its end.
  /// </summary>
  private bool btnEnable = false;
  /// <summary>
  /// Index into the quest id list, status list, best rank lists and master per-difficulty data. The
  /// arrow buttons clamp it to 0..statusList.Count-1, and DispUpdate can overwrite it with the
  /// current enemy's difficulty.
  /// </summary>
  private int selectIndex = 0;
  /// <summary>
  /// While this is non-null, DispUpdate keeps the selection on the defeated boss's difficulty.
  /// ProjectUpdate clears it after showing the result window.
  /// </summary>
  private EventChallengeManager.ReceiveReward rewardData = null;
  /// <summary>
  /// Once a result has been shown, DispUpdate no longer jumps to the highest unlocked boss. Only
  /// Initialize resets this.
  /// </summary>
  private bool isDispReward = false;

  private GameObject lBtnObj;
  private GameObject rBtnObj;
  private UIButton atkBtn;
  private UIButton keyBtn;
  private UIButton ptBtn;

  private BTN_STATE btnState = BTN_STATE.DISABLE;

  /// <summary>
  /// isKeyOpen and isPtOpen are written only on BossDispUpdate's ready branch. When the boss is not
  /// ready they keep their old values, and btnState DISABLE then decides the outcome instead.
  /// </summary>
  private bool isKeyOpen = false;
  private bool isPtOpen = false;

  /// <summary>
  /// Set by ClickOpen for the two open states. ProjectUpdate watches the window's OpenState until
  /// it reads YES or NO.
  /// </summary>
  private bool isOpenCheckWindow = false;

  private ShareSocial shareSocial = null;

  //------------------------------------
  // プロパティ
  //------------------------------------
  public bool IsJumpRequest {
    get { return this.isJumpRequest; }
    set { this.isJumpRequest = value; }
  }

  //------------------------------------
  // メソッド
  //------------------------------------

  /**
   * テクスチャロード
   */
  private void SetBossTex(string texPath)
  {
    // 同じ場合は何もしない
    if (this.bossTexPath == texPath)
    {
      return;
    }

    // 破棄処理
    if (this.bossTexPath != null)
    {
      // Unloads the previous bundle under the same owner it was loaded with, so switching bosses
      // does not keep the old bundle.
      AssetUtil.UnloadAssetBundle(this.bossTexPath, AssetManager.OWNER.SceneBattleSelector, true);
      this.bossTexPath = null;
    }

    // ロード開始
    this.bossTexPath = texPath;
    // Clears the image so the previous boss is not shown while the new one loads.
    this.bossTex.mainTexture = null;
    // Starts a load only when the bundle is neither loaded nor loading, so a bundle that is
    // already present is simply picked up by the polling in ProjectUpdate.
    if (!AssetUtil.CheckAssetBundleLoaded(this.bossTexPath) && !AssetUtil.IsLoadingAssetBundle(this.bossTexPath))
    {
      AssetUtil.LoadAssetBundle(this.bossTexPath, AssetManager.OWNER.SceneBattleSelector, 3);
    }
    this.bossStep = BsGUIEventPage.STEP.TEX_LOADING;
  }
  
  // 初期化処理(初回のみ呼ばれる)
  public void Initialize(BsPhaseManager inPhaseManager, BsGUIEventWindowChallenge inEventWindow)
  {
    this.phaseManager = inPhaseManager;
    // Many lookups below, and in DispUpdate, are relative to these two halves of the page.
    this.leftTrf = ProjectUtil.findObj(this.transform, "Left");
    this.rightTrf = ProjectUtil.findObj(this.transform, "Right");
    this.animLeft = this.leftTrf.GetComponent<Animation>();
    this.animRight = this.rightTrf.GetComponent<Animation>();

    //ShareSocial component
    shareSocial = this.gameObject.AddComponent<ShareSocial>();

    /* バナー */
    EventDelegate.Add(ProjectUtil.findObj(this.leftTrf, "Cmn_Texture").gameObject.AddComponent<UIButton>().onClick, this.ClickBunner);
    /* テクスチャ */
    this.texPath = null;
    // The banner texture is loaded by SetTex in SetActive, not here.
    this.step = BsGUIEventPage.STEP.FINISH;

    // イベントウィンドウ
    this.eventWindow = inEventWindow;

    // ボタン設定
    this.lBtnObj = ProjectUtil.findObj(this.rightTrf, "btn_left").gameObject;
    this.rBtnObj = ProjectUtil.findObj(this.rightTrf, "btn_right").gameObject;
    this.atkBtn = ProjectUtil.findObj(this.rightTrf, "btn_center").GetComponent<UIButton>();
    this.keyBtn = ProjectUtil.findObj(this.rightTrf, "btn_key").GetComponent<UIButton>();
    this.ptBtn = ProjectUtil.findObj(this.rightTrf, "btn_pt").GetComponent<UIButton>();
    EventDelegate.Add(ProjectUtil.findObj(this.leftTrf, "Btn_top").GetComponent<UIButton>().onClick, this.ClickTop);
    // Hidden by default. DispUpdate shows it only when no quest of kind 1 or 2 is open.
    ProjectUtil.findObj(this.leftTrf, "Btn_top").gameObject.SetActive(false);
    EventDelegate.Add(ProjectUtil.findObj(this.leftTrf, "Btn_shop").GetComponent<UIButton>().onClick, this.ClickGoShop);
    EventDelegate.Add(ProjectUtil.findObj(this.rightTrf, "EnemyInfo").Find("btn_info").GetComponent<UIButton>().onClick, this.ClickBossInfo);
    EventDelegate.Add(ProjectUtil.findObj(this.leftTrf, "Btn_playinfo").GetComponent<UIButton>().onClick, this.ClickPlayInfo);
    EventDelegate.Add(this.atkBtn.onClick, this.ClickAtk);
    EventDelegate.Add(this.keyBtn.onClick, this.ClickKeyOpen);
    EventDelegate.Add(this.ptBtn.onClick, this.ClickPtOpen);
    EventDelegate.Add(ProjectUtil.findObj(this.leftTrf, "Btn_eventquest").GetComponent<UIButton>().onClick, this.ClickQuest);
    EventDelegate.Add(this.lBtnObj.GetComponent<UIButton>().onClick, this.ClickLBtn);
    EventDelegate.Add(this.rBtnObj.GetComponent<UIButton>().onClick, this.ClickRBtn);
    
    // Target image for SetBossTex and for the loading step in ProjectUpdate.
    this.bossTex = ProjectUtil.findObj(this.rightTrf, "img_enemy").GetComponent<UITexture>();

    //twitterEnableType : 0が無効・1が本番
    if (AppConfig.TwitterEnableType.DISABLE == DataManager.GetAppConfig().twitterEnableType ||
       0 >= DataManager.GetEventData().twitterEnable)
    {
      ProjectUtil.findObj(this.transform, "Btn_sns").gameObject.SetActive(false);
    }
    else
    {
      //TwitterEnableType === VALID
      EventDelegate.Add(ProjectUtil.findObj(this.transform, "Btn_sns").GetComponent<UIButton>().onClick, this.ClickSNS);
    }

    // 初期化
    this.isCallRequest = false;  // 呼び出し要求あり？
    this.isInRequest = false;    // 受け取り通信中？
    this.isDispRequest = false;  // 表示更新要求
    this.bossTexPath = null;
    this.bossStep = BsGUIEventPage.STEP.FINISH;
    this.isBOssEntry = false;
    this.btnEnable = false;
    this.selectIndex = 0;
    this.btnState = BTN_STATE.DISABLE;
    this.isKeyOpen = false;
    this.isPtOpen = false;
    this.isOpenCheckWindow = false;
    this.isDispReward = false;
  }
  
  // UP前処理(親から呼ばれる)
  public override void ProjectUpdate()
  {
    // Cleared first, so every early return below leaves the buttons locked for this update.
    this.btnEnable = false;
    base.ProjectUpdate();
    DateTime now = TimeManager.Now;
    // チュートリアル
    if (!CmnWindow.GetInstance().isActive() && this.challengeManager.isDispTutorial())
    {
      CmnWindow.GetInstance().SetCmnWindowInfoOpen(true, CmnWindowInfoOpen.NOW_SCENE.CHALLENGE);
      this.challengeManager.RequestFinishTutorial();
    }

    // ボスが出て自分の前に登場
    if ((this.isBOssEntry) && (this.bossStep == BsGUIEventPage.STEP.FINISH) && (this.eventWindow.AnimeState != BsGUIEventWindowChallenge.ANIME_STATE.IN))
    {
      this.DispUpdate();
      this.isBOssEntry = false;
      this.eventWindow.ReStartAnimation();
    }

    // ウィンドウ表示中は動かさない
    if(this.eventWindow.IsActiveWindow())
    {
      return ;
    }
    // The response is handled once, on the first update after DataManager stops updating.
    if(this.isInRequest)
    {
      if(!DataManager.IsUpdating())
      {
        // 所持アイテムをクリア
        this.rewardData = this.challengeManager.getAndClearReceiveReward();
        if(null != rewardData)
        {
          this.DispUpdate();
          // questStatus 2 shows the "boss vanished" message. questStatus 1 is a defeat and opens
          // the result window. Any other status only schedules a refresh.
          if(2 == this.rewardData.enemyInfo.questStatus)
          {
            // 逃げられた
            string messageText = string.Empty;
            messageText += "ボスの気配が消えました・・・";
            CmnWindow.GetInstance().SetWindowContents(true, string.Empty, messageText, CmnWindow.BUTTON_TYPE.BUTTON_TYPE_OK, true);
          }
          else if(1 == this.rewardData.enemyInfo.questStatus)
          {
            // 討伐

            int clearCount = 0;
            for(;clearCount < this.challengeManager.getStatusList().Count;clearCount++)
            {
              if(0 == this.challengeManager.getStatusList()[clearCount])
              {
                break;
              }
            }
            // eventChallengeLevel is recorded by ClickAtk at sortie. If the clear count has grown
            // since then, for example from 2 to 3, a new difficulty was unlocked, so the result
            // window gets ClickRBtn as a callback to move the selection right.
            if(0 <= BsStatics.eventChallengeLevel &&
               clearCount >  BsStatics.eventChallengeLevel)
            {
              this.eventWindow.SetDataRisult(this.rewardData, ClickRBtn);
            }
            else
            {
              this.eventWindow.SetDataRisult(this.rewardData, null);
            }
            this.eventWindow.SetActiveWindow(BsGUIEventWindowChallenge.WINDOW_CHALLENGE.RISULT, true, true);
            this.rewardData = null;
            this.isDispReward = true;
          }
        }
        // A refresh is always requested after a response, even when there is no reward.
        this.isInRequest = false;
        this.isDispRequest = true;
      }
      else
      {
        return ;
      }
    }

    // 表示更新中
    if(this.isDispRequest && !this.eventWindow.IsActiveWindow())
    {
      this.DispUpdate();
      this.isDispRequest = false;
    }

    // 開錠処理中
    if(this.isOpenCheckWindow)
    {
      if(BsGUIEventWindowChallenge.OPEN_STATE.YES == this.eventWindow.OpenState)
      {
        // Sends the open request for the quest at selectIndex: true means the keys are spent,
        // false means the points are spent. isCallRequest then starts the boss entry once the
        // update completes.
        this.challengeManager.RequestOpenDoor(this.challengeManager.getQuestIdList()[this.selectIndex],(BTN_STATE.OPEN_KEY == this.btnState));
        CmnWindow.GetInstance().SetWindowContents(false, "null_title", "null_text", CmnWindow.BUTTON_TYPE.BUTTON_TYPE_YES_NO, true);
        this.isOpenCheckWindow = false;
        this.isCallRequest = true;
      }else
      if(BsGUIEventWindowChallenge.OPEN_STATE.NO == this.eventWindow.OpenState)
      {
        // A NO answer closes the common window and sends nothing.
        CmnWindow.GetInstance().SetWindowContents(false, "null_title", "null_text", CmnWindow.BUTTON_TYPE.BUTTON_TYPE_YES_NO, true);
        this.isOpenCheckWindow = false;
      }
    }

    // ERROR時のウィンドウのOKボタンを押したタイミングのチェック
    if(CmnWindow.GetInstance().BtnOK)
    {
      CmnWindow.GetInstance().SetWindowContents(false, "null_title", "null_text", CmnWindow.BUTTON_TYPE.BUTTON_TYPE_YES_NO, true);
    }

    // ステップ表示
    switch(this.bossStep)
    {
    case BsGUIEventPage.STEP.TEX_LOADING:
      if (AssetUtil.CheckAssetBundleLoaded(this.bossTexPath) == true)
      {
        // ロード完了
        object tmpObject = AssetUtil.GetAssetBundle(this.bossTexPath);
        // A missing asset leaves the texture empty but still ends the loading step.
        this.bossTex.mainTexture = (tmpObject != null) ? (Texture)tmpObject : null;
        this.bossStep = BsGUIEventPage.STEP.FINISH;
      }
      break;
    case BsGUIEventPage.STEP.FINISH:break;
    }

    // ウィンドウ表示中
    if(this.eventWindow.IsActiveWindow())
    {
      return ;
    }
    // エントリウィンドウ
    if(this.isCallRequest && !DataManager.IsUpdating())
    {
      this.isBOssEntry = true;
      this.eventWindow.StartAnimation();
      this.isCallRequest = false;
    }
    this.btnEnable = true;
  }
  /**
   * 魔法石ショップへ遷移させる
   */
  public void ClickGoShop()
  {
    // ボタンを押せない状態であれば押下不可能
    if (this.btnEnable == false)
    {
      return;
    }
    // Only sets the flag; the actual transition is left to whoever reads IsJumpRequest.
    this.isJumpRequest = true;

    SoundManager.Play("srb_se_click", false, null);
  }
  /**
   * ボスに付与されているキャラ情報を表示する。
   */
  public void ClickBossInfo()
  {
    if (this.btnEnable == false)
    {
      return;
    }
    // Uses the first enemy id of the selected quest as the boss character, and the master
    // challenge quest at selectIndex for the window data.
    QuestData quest = this.phaseManager.QuestList[this.challengeManager.getQuestIdList()[this.selectIndex]];
    if (null != quest && null != quest.enemyIdList && 0 < quest.enemyIdList.Count)
    {
      CharBaseData charData = ItemUtil.GetItemModel(quest.enemyIdList[0]) as CharBaseData;
      this.eventWindow.SetActiveWindow(BsGUIEventWindowChallenge.WINDOW_CHALLENGE.BOSS_INFO, true, true);
      this.eventWindow.SetDataBossInfo(this.challengeManager.getMasterData().getChallengeQuest(this.selectIndex), charData.charName, charData.attribute);
    }

    SoundManager.Play("srb_se_click", false, null);
  }
  /**
   * ボスクエスト出撃処理。
   */
  public void ClickAtk()
  {
    if (this.btnEnable == false)
    {
      return;
    }
    int questId = this.challengeManager.getQuestIdList()[this.selectIndex];
    // Sorties into the quest of the enemy currently spawned, not into the selected quest, and only
    // when that quest is in QuestList.
    if(null != this.challengeManager.getEnemyInfo() && this.phaseManager.QuestList.ContainsKey(this.challengeManager.getEnemyInfo().questId))
    {
      this.phaseManager.SelectedIsBossChallenge = true;
      this.phaseManager.StartFriendList(this.challengeManager.getEnemyInfo().questId, 0,false);
    }

    // Same leading-non-zero count as in ProjectUpdate. It is stored so that the clear count after
    // the battle can be compared with it.
    int clearCount = 0;
    for(;clearCount < this.challengeManager.getStatusList().Count;clearCount++)
    {
      if(0 == this.challengeManager.getStatusList()[clearCount])
      {
        break;
      }
    }
    BsStatics.eventChallengeLevel = clearCount;

    SoundManager.Play("srb_se_click", false, null);
  }

  public void ClickKeyOpen()
  {
    // A DISABLE state is kept, so ClickOpen shows the unmet condition. Otherwise the state becomes
    // OPEN_KEY or POINT_SHORT_KEY, depending on whether the keys cover the cost.
    if(BTN_STATE.DISABLE != this.btnState)
    {
      this.btnState = (this.isKeyOpen)?BTN_STATE.OPEN_KEY:BTN_STATE.POINT_SHORT_KEY;
    }
    this.ClickOpen();
  }

  public void ClickPtOpen()
  {
    if(BTN_STATE.DISABLE != this.btnState)
    {
      // Same as ClickKeyOpen, but for points: OPEN_POINT when isPtOpen is set, POINT_SHORT_POINT
      // otherwise.
      this.btnState = (this.isPtOpen)?BTN_STATE.OPEN_POINT:BTN_STATE.POINT_SHORT_POINT;
    }
    this.ClickOpen();
  }

  public void ClickOpen()
  {
    if (this.btnEnable == false)
    {
      return;
    }
    DateTime now = TimeManager.Now;
    QuestData quest = this.phaseManager.QuestList[this.challengeManager.getQuestIdList()[this.selectIndex]];
    // 難度
    int difficulty  = this.challengeManager.getMasterData().getDispLevel(quest.questId);
    // 必要ランク
    int beforeDispLevel;
    // beforeDispLevel receives the previous quest's display level from getNeedOpenRank and is passed on to the open window.
    int needRank = this.challengeManager.getMasterData().getNeedOpenRank(this.selectIndex,out beforeDispLevel);

    // 攻撃回数
    int needNum = 0;
    string itemResourceId = string.Empty;
    int limit = 0;
    bool isEnemy = false;
    int noticeShort = 0;
    // The open states fill in the cost, the attack limit and whether an enemy is already out, and
    // then arm the YES/NO polling. The shortage states fill in the cost and the shortfall, and
    // leave limit at 0.
    switch(this.btnState)
    {
    case BTN_STATE.DISABLE: //-------------------
        if(0> needRank)
        {
          UnityEngine.Debug.LogError("チャレンジイベントのボスクエスト解放条件が不明です");
        }
      break;

    case BTN_STATE.OPEN_POINT: //-------------------
      needNum = this.challengeManager.getMasterData().getNeedChallengePoint(this.selectIndex);
      limit = this.challengeManager.getMasterData().getChallengeQuest(this.selectIndex).challengeCount;
      itemResourceId = "challenge_pt";
      int dummyIndex = 0;
      isEnemy = this.challengeManager.isCurrentEnemy(out dummyIndex);
      // 選択ウィンドウのフラグをONにする。
      this.isOpenCheckWindow = true;
      break;
    case BTN_STATE.OPEN_KEY: //------------------
      needNum = this.challengeManager.getMasterData().getNeedKeyNum(this.selectIndex);
      limit = this.challengeManager.getMasterData().getChallengeQuest(this.selectIndex).challengeCount;
      itemResourceId = "challenge_key";
      int dummyIndex2 = 0;
      isEnemy = this.challengeManager.isCurrentEnemy(out dummyIndex2);
      // 選択ウィンドウのフラグをONにする。
      this.isOpenCheckWindow = true;
      break;
      
    case BTN_STATE.POINT_SHORT_POINT: //------------------
      needNum = this.challengeManager.getMasterData().getNeedChallengePoint(this.selectIndex);
      // Shortfall: for example, a cost of 5 points with 3 held gives noticeShort 2.
      noticeShort = needNum - this.challengeManager.getChallengePoint();
      itemResourceId = "challenge_pt";
      break;
    case BTN_STATE.POINT_SHORT_KEY: //------------------
      needNum = this.challengeManager.getMasterData().getNeedKeyNum(this.selectIndex);
      // This is the same item id that DispUpdate writes into num_key and that BossDispUpdate
      // compares with needKeyNum. A missing item counts as 0.
      int itemId = 22015;
      ItemData item = DataManager.GetUserItem(itemId);
      int num = (null != item)?item.num:0;
      itemResourceId = "challenge_key";
      noticeShort = needNum - num;
      break;
    }
    // ウィンドウオープン
    this.eventWindow.SetOpenData(this.btnState, difficulty, beforeDispLevel, needRank, needNum, itemResourceId, limit, isEnemy,noticeShort);
    this.eventWindow.SetActiveWindow(BsGUIEventWindowChallenge.WINDOW_CHALLENGE.OPEN, true, true);

    SoundManager.Play("srb_se_click", false, null);
  }

  /**
   * プレイヤーの説明ウィンドウを表示
   */
  public void ClickPlayInfo()
  {
    if (this.btnEnable == false)
    {
      return;
    }
    CmnWindow.GetInstance().SetCmnWindowInfoOpen(true, CmnWindowInfoOpen.NOW_SCENE.CHALLENGE);

    SoundManager.Play("srb_se_click", false, null);
  }
  /*
   * 画面左移動
   */
  public void ClickLBtn()
  {
    // The arrows do not check btnEnable. They clamp the index and redraw only the boss section.
    this.selectIndex--;
    if(0 > this.selectIndex)
    {
      this.selectIndex = 0;
    }
    this.BossDispUpdate();
    SoundManager.Play("srb_se_click", false, null);
  }

  /*
   * 画面右移動
   */
  public void ClickRBtn()
  {
    this.selectIndex++;
    // Clamps to the last entry of the status list, which is the same bound BossDispUpdate uses to
    // hide the right arrow.
    if(this.challengeManager.getStatusList().Count <= this.selectIndex)
    {
      this.selectIndex = this.challengeManager.getStatusList().Count - 1;
    }
    this.BossDispUpdate();
    SoundManager.Play("srb_se_click", false, null);
  }

  //SNSボタンのイベントハンドラ
  public void ClickSNS()
  {
    // Always shares with the fixed scene value EVENT_BERSERK and argument 0.
    shareSocial.ShareTwitter(ShareSocial.SELECT_SCENE.EVENT_BERSERK, 0);
  }

  /*
   * 戻り
   */
  public void ClickTop()
  {
    this.phaseManager.StartModeSelect();

    SoundManager.Play("srb_se_click", false, null);
  }

  // SetActive
  public override void SetActive(bool isActive,bool isAnim = true)
  {
    // The event window is shown or hidden together with the page.
    base.SetActive(isActive, isAnim);
    this.eventWindow.SetActive(isActive);
    if (isActive)
    {
      // リレー情報のうちチャレンジクエストの情報を取得する
      this.challengeManager = DataManager.GetAllEventData().GetEventChallengeManager();
      this.eventWindow.ChallengeManager = this.challengeManager;

      // 情報更新要求  
      this.challengeManager.RequestUpdateEnemy();
      this.isInRequest = true;

      // タイトル画像設定
      SetTex(DataManager.GetAllEventData().GetEventData().bannerPath);
      
      // Writes the event period as "start～end" into txt_season.
      string dateText = ProjectUtil.DateTime2Text(DataManager.GetEventData().startTime);
      dateText += "～";
      dateText += ProjectUtil.DateTime2Text(DataManager.GetEventData().endTime);
      ProjectUtil.findObj(this.leftTrf, "txt_season").GetComponent<UILabel>().text = dateText;

      // Reset on each activation; ClickAtk sets it to true when sorting out.
      this.phaseManager.SelectedIsBossChallenge = false;
    }
    else
    {
      // Deactivation also drops the boss texture, stops polling for it and unloads its bundle. As
      // a result, the next SetBossTex call always loads again.
      this.bossTex.mainTexture = null;
      this.bossStep = BsGUIEventPage.STEP.FINISH;
      if (this.bossTexPath != null)
      {
        AssetUtil.UnloadAssetBundle(this.bossTexPath, AssetManager.OWNER.SceneBattleSelector, true);
        this.bossTexPath = null;
      }

      this.rewardData = null;
    }
  }

  /**
   * 画面更新
   */
  public void DispUpdate()
  {
    // 所持制限アイテム数
    Transform trf = ProjectUtil.findObj(this.leftTrf, "Ownitem");
    // Shows the count of item 20016 in num_own, or 0 if the user has none.
    int itemId = 20016;
    ItemData item = DataManager.GetUserItem(itemId);
    int num = (null != item)?item.num:0;
    trf.Find("num_own").GetComponent<UILabel>().text = num.ToString();

    // 撃破数
    num = this.challengeManager.getTotalKillNum();
    ProjectUtil.findObj(this.leftTrf, "num_crush").GetComponent<UILabel>().text = num.ToString();

    // 水瓶の欠片・扉カギ
    trf = ProjectUtil.findObj(this.rightTrf, "Item");
    int itemId2 = 22015;
    ItemData item2 = DataManager.GetUserItem(itemId2);
    int num2 = (null != item2)?item2.num:0;
    trf.Find("num_key").GetComponent<UILabel>().text = "×" + num2.ToString();
    num = this.challengeManager.getChallengePoint();
    trf.Find("num_pt").GetComponent<UILabel>().text = "×" + num.ToString();
    // イベントクエストボタンの表示
    bool clearFlg = false;
    bool isOpenChapter = false;
    int chapterId  = 0;
    // Takes the first open chapter of AllQuestList[2]. If none is open, chapterId stays 0 and
    // ChapterList[0] is used.
    List<ChapterData> questBtllList = this.phaseManager.AllQuestList[2];
    for( int i = 0 ; i < questBtllList.Count ; i++ ){
      if(questBtllList[i].IsOpen()){
        chapterId = questBtllList[i].chapterId;
        break;
      }
    }
    List<QuestData> questBtllDetailList = this.phaseManager.ChapterList[chapterId].questList;
    for (int i = 0; i < questBtllDetailList.Count; i++)
    {
      int kind = DataManager.GetAllEventData().GetEventChallengeManager().getMasterData().getQuestKind(questBtllDetailList[i].questId);
      // The NEW badge is shown only when an open quest of kind 1 or 2 is still in the NEW state.
      // The event quest button is shown when any such quest is open, and the top button is shown
      // otherwise.
      if ((kind == 1)||(kind == 2)) // 高難易度・通常は閉鎖対象
      {
        if (questBtllDetailList[i].isOpen)
        {
          isOpenChapter = true;
          if (questBtllDetailList[i].questState == BsConstans.QUEST_STATE.NEW) // 見てなければNEW表示
          {
            clearFlg = true;
            break;
          }
        } 
      }
    }
    ProjectUtil.findObj(this.leftTrf, "Btn_eventquest").Find("New").gameObject.SetActive(clearFlg);
    ProjectUtil.findObj(this.leftTrf, "Btn_eventquest").gameObject.SetActive(isOpenChapter);
    ProjectUtil.findObj(this.leftTrf, "Btn_top").gameObject.SetActive(!isOpenChapter);

    // モンスター出現前後の画面の更新
    ProjectUtil.findObj(this.rightTrf, "enemy_on").gameObject.SetActive(false);
    // 背景エフェクトの表示更新
    ProjectUtil.findObj(this.transform, "BgEff_normal").gameObject.SetActive(true);
    ProjectUtil.findObj(this.transform, "BgEff_enemy").gameObject.SetActive(false);
    ProjectUtil.findObj(this.leftTrf, "Current status").Find("num_attack").GetComponent<UILabel>().text = "攻撃回数：--回";
    int enemyIndex = 0;
    if(this.challengeManager.isCurrentEnemy(out enemyIndex))
    {
      if(null != this.challengeManager.getEnemyInfo())
      {
        if(this.phaseManager.QuestList.ContainsKey(this.challengeManager.getEnemyInfo().questId))
        {
          QuestData quest = this.phaseManager.QuestList[this.challengeManager.getEnemyInfo().questId];

          ProjectUtil.findObj(this.rightTrf, "enemy_on").gameObject.SetActive(true);
          // ボス画像
          this.SetBossTex(this.challengeManager.getEnemyInfo().image);
          // 自分の選択が現在出現目標の難易度にする。
          this.selectIndex = this.challengeManager.getEnemyInfo().difficulty;
          // HP
          float hp = 1f;
          // HP gauge ratio: for example, nowHp 300 and maxHp 1200 give 0.25. A maxHp of 0 or less
          // leaves the gauge full.
          if(0 < this.challengeManager.getEnemyInfo().maxHp)
          {
            hp = (float)this.challengeManager.getEnemyInfo().nowHp / (float)this.challengeManager.getEnemyInfo().maxHp;
            hp = Mathf.Clamp(hp,0.0f,1.0f);
          }
          ProjectUtil.findObj(this.rightTrf, "Enemyhp_gage").GetComponent<UISprite>().fillAmount = hp;
          // BGエフェクト
          ProjectUtil.findObj(this.transform, "BgEff_normal").gameObject.SetActive(false);
          ProjectUtil.findObj(this.transform, "BgEff_enemy").gameObject.SetActive(true);
          string text = "攻撃回数：";
          text += this.challengeManager.getEnemyInfo().battleCount.ToString();
          text += "回";
          ProjectUtil.findObj(this.leftTrf, "Current status").Find("num_attack").GetComponent<UILabel>().text = text;
          ProjectUtil.findObj(this.leftTrf, "Current status").Find("img_rank").GetComponent<UISprite>().spriteName = ENEMY_RANK_MINI_SPR_NAME[this.selectIndex];

          GameObject limitObj = ProjectUtil.findObj(this.transform, "attacklimt").gameObject;
          // 最大攻撃回数
          int challengeLimit = this.challengeManager.getMasterData().getChallengeQuest(this.selectIndex).challengeCount;
          // The remaining-attack display is hidden when the difficulty has no limit
          // (challengeCount 0).
          limitObj.SetActive((0 < challengeLimit));
          // 残攻撃回数
          int dispNum = challengeLimit - this.challengeManager.getEnemyInfo().battleCount;
          limitObj.transform.Find("num_attacklimit").GetComponent<UILabel>().text = "残攻撃回数：" + dispNum.ToString() + "回";
        }
      }else
      {
        UnityEngine.Debug.LogError("チャレンジクエスト　クエスト情報がありません");
      }
    }
    else
    {
      // 撃破エフェクトを見るのに必要になるので撃破したボスが誰かは残しておく
      if (null != this.rewardData)
      {
        this.selectIndex = this.rewardData.enemyInfo.difficulty;
      }
      else if(!this.isDispReward)
      {
        // Scans down from the last difficulty and stops at the first status of 1 or more. For
        // example, statuses {1,1,0} select 1, and all zeros end at 0.
        this.selectIndex = this.challengeManager.getStatusList().Count - 1;
        for(;0 < this.selectIndex;this.selectIndex--)
        {
          if(1 > this.challengeManager.getStatusList()[this.selectIndex])
          {
            continue;
          }
          break;
        }
      }
    }
    this.BossDispUpdate();
  }
  /**
   * ボス選択部分の表示更新
   */
  public void BossDispUpdate()
  {
    Transform trf;
    int num;
    string text = null;
    // ボス
    QuestData quest = this.phaseManager.QuestList[this.challengeManager.getQuestIdList()[this.selectIndex]];
    bool isReady = false;
    if (null != quest)
    {
      if(null != quest.enemyIdList && 0 < quest.enemyIdList.Count)
      {
        CharBaseData charData = ItemUtil.GetItemModel(quest.enemyIdList[0]) as CharBaseData;
        Transform tmpTrf = ProjectUtil.findObj(this.rightTrf, "txt_enemyname");
        tmpTrf.GetComponent<UILabel>().text = charData.charName;
        // Attributes other than red, green and blue leave the sprite name null.
        switch(charData.attribute)
        {
        case CharController.ATTRIBUTE.RED  : text = "icon_atr_r";break;
        case CharController.ATTRIBUTE.GREEN: text = "icon_atr_g";break;
        case CharController.ATTRIBUTE.BLUE : text = "icon_atr_b";break;
        }
        ProjectUtil.findObj(this.rightTrf, "img_attribute").GetComponent<UISprite>().spriteName = text;
        // 難度
        num = this.challengeManager.getMasterData().getDispLevel(quest.questId);
        ProjectUtil.findObj(this.rightTrf, "enemy_rank").GetComponent<UISprite>().spriteName = ENEMY_RANK_SPR_NAME[num];
          
        // 出現条件未達成
        isReady = (0 != this.challengeManager.getStatusList()[this.selectIndex]);
        ProjectUtil.findObj(this.rightTrf, "enemy_disable").gameObject.SetActive(!isReady);
        // 必要数情報
        int needKeyNum = this.challengeManager.getMasterData().getNeedKeyNum(this.selectIndex);
        int needNum = this.challengeManager.getMasterData().getNeedChallengePoint(this.selectIndex);
        trf = ProjectUtil.findObj(this.rightTrf, "txt_cost");
        ProjectUtil.findObj(trf, "txt_key").GetComponent<UILabel>().text = "×" + needKeyNum.ToString();
        ProjectUtil.findObj(trf, "txt_pt").GetComponent<UILabel>().text  = "×" + needNum.ToString();

        // 矢印表示制御
        this.lBtnObj.SetActive((0 < this.selectIndex));
        this.rBtnObj.SetActive((this.selectIndex < (this.challengeManager.getStatusList().Count - 1)));

        // 過去最高の結果
        num = this.challengeManager.getBestRankList()[this.selectIndex];
        ProjectUtil.findObj(this.rightTrf, "img_score").GetComponent<UISprite>().spriteName = CLEAR_RANK_SPR_NAME[num + 1];
        num = this.challengeManager.getBestBattleCountList()[this.selectIndex];
        text = "最短攻撃回数：";
        // A best count of 0 or less means no clear yet, so "--" is shown.
        if(0 >= num)
        {
          text += "--";
        }
        else
        {
          text += num.ToString();
        }
        text += "回";
        ProjectUtil.findObj(this.rightTrf, "num_bestscore").GetComponent<UILabel>().text = text;

    //----------------------------------------
    // 出撃ボタンの表示管理

        // 討伐対象ボスが出現中かを調べる表示
        int index = -1;
        // 鍵情報
        int itemId = 22015;
        ItemData item = DataManager.GetUserItem(itemId);
        int keyNum = (null != item)?item.num:0;

        // 出撃ボタン
        Transform atkBtnTrf = ProjectUtil.findObj(this.rightTrf, "btn_center");
        // ポイントボタン
        Transform ptBtnTrf = ProjectUtil.findObj(this.rightTrf, "btn_pt");
        // カギボタン
        Transform keyBtnTrf = ProjectUtil.findObj(this.rightTrf, "btn_key");
        // The attack button appears only when the spawned boss is the selected one. Otherwise the
        // key and point open buttons are shown.
        if(this.challengeManager.isCurrentEnemy(out index) && index == this.selectIndex)
        {
          ProjectUtil.findObj(atkBtnTrf, "disable").gameObject.SetActive(false);
          ProjectUtil.findObj(atkBtnTrf, "num_number").GetComponent<UILabel>().text = "0";
          atkBtnTrf.gameObject.SetActive(true);
          ptBtnTrf.gameObject.SetActive(false);
          keyBtnTrf.gameObject.SetActive(false);
        }
        else
        {
          atkBtnTrf.gameObject.SetActive(false);
          ptBtnTrf.gameObject.SetActive(true);
          keyBtnTrf.gameObject.SetActive(true);

          // READY操作
          if(!isReady)
          {
            // 出撃できない
            this.btnState = BTN_STATE.DISABLE;
            ProjectUtil.findObj(ptBtnTrf, "disable").gameObject.SetActive(true);
            ProjectUtil.findObj(ptBtnTrf, "disable").GetComponent<UILabel>().text = "条件を満たしていません";
            ProjectUtil.findObj(ptBtnTrf, "num_number").GetComponent<UILabel>().text = needNum.ToString();

            ProjectUtil.findObj(keyBtnTrf, "disable").gameObject.SetActive(true);
            ProjectUtil.findObj(keyBtnTrf, "disable").GetComponent<UILabel>().text = "条件を満たしていません";
            ProjectUtil.findObj(keyBtnTrf, "num_number").GetComponent<UILabel>().text = needKeyNum.ToString();
          }
          else
          {
            // 開錠ボタンとして表示
            this.btnState = BTN_STATE.OPEN_KEY;
            // The key button is enabled when the held count of item 22015 covers needKeyNum;
            // otherwise it shows that item's name as missing.
            if(keyNum >= needKeyNum)
            {
              this.isKeyOpen = true;
              ProjectUtil.findObj(keyBtnTrf, "disable").gameObject.SetActive(false);
              ProjectUtil.findObj(keyBtnTrf, "num_number").GetComponent<UILabel>().text = needKeyNum.ToString();
            }
            else
            {
              this.isKeyOpen = false;              
              string itemName = ItemUtil.GetItemModel(22015).GetItemName();
              ProjectUtil.findObj(keyBtnTrf, "disable").gameObject.SetActive(true);
              ProjectUtil.findObj(keyBtnTrf, "disable").GetComponent<UILabel>().text = itemName + "が足りません";
              ProjectUtil.findObj(keyBtnTrf, "num_number").GetComponent<UILabel>().text = needKeyNum.ToString();
            }

            // The point button is enabled when the challenge points cover needNum.
            if(this.challengeManager.getChallengePoint() >= needNum)
            {
              this.isPtOpen = true;
              ProjectUtil.findObj(ptBtnTrf, "disable").gameObject.SetActive(false);
              ProjectUtil.findObj(ptBtnTrf, "num_number").GetComponent<UILabel>().text = needNum.ToString();
            }
            else
            {
              this.isPtOpen = false;
              ProjectUtil.findObj(ptBtnTrf, "disable").gameObject.SetActive(true);
              ProjectUtil.findObj(ptBtnTrf, "disable").GetComponent<UILabel>().text = "祝詞の欠片が足りません";
              ProjectUtil.findObj(ptBtnTrf, "num_number").GetComponent<UILabel>().text = needNum.ToString();
            }
          }
        }
      }else
      {
        UnityEngine.Debug.LogError("チャレンジクエスト　クエスト情報がありません");
      }
    }
  }
  /**
   * ボス呼び出し
   */
  public void BossCallRequest()
  {
    // Arms the same entry path as a confirmed door open. Whether IsWaitBackKey is used by the
    // window is not shown here.
    this.isCallRequest = true;
    this.eventWindow.IsWaitBackKey = true;
  }
};
