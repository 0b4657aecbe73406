/*
 * Drives the guild raid event page: when shown it reads the raid manager and draws the boss,
 * points, stamina and guild bonuses, and each frame it moves the boss display through a chain of
 * flags. A finishing-blow result found in SetActive sets isDethAuthReq, ProjectUpdate plays the
 * defeat animation, then sets isCallRequest, waits for the data manager to stop updating, plays an
 * entry animation when the boss id differs from oldId, and finally redraws through DispUpdate. The
 * boss image loads as an asset bundle that SetBossTex starts and ProjectUpdate polls. Initialize
 * must run before SetActive(true), and SetActive(true) before ProjectUpdate, because the latter
 * reads guildRaidManager, which only SetActive assigns.
 */
using System;
using UnityEngine;

/// <summary>
///  イベント > ギルド討伐戦 ページ処理
/// </summary>
public class BsGUIEventPageGuildRaid : BsGUIEventPage
{
    /// <summary>新ボスPlayerPrefsキー</summary>
	public static readonly string RAID_BOSS_NEW = "RaidBossNew";


	/// <summary>ギルド討伐戦 マネージャデータ</summary>
	private EventGuildRaidManager guildRaidManager;
	/// <summary>ギルド討伐戦 ウィンドウ</summary>
	private BsGUIEventWindowGuildRaid eventWindow;
    /// <summary>スタミナ確認 ウィンドウ</summary>
    private BsGUIStaminaWindowCheck staminaWindow;
	/// <summary>取締役に用事あり</summary>
	public bool IsJumpRequest{ get { return isJumpRequest; } set { isJumpRequest = value; } }
	/// <summary>取締役に用事あり フラグ</summary>
	private bool isJumpRequest = false;

    /// <summary>サバのリクエスト要求（一回限り）</summary>
	private bool isCallRequest = false;
    /// <summary>ボスキャラ表示用</summary>
	private UITexture bossTex;
	/// <summary>紐付く画像ファイルのパス</summary>
	private string bossTexPath = null;
	/// <summary>シーケンス</summary>
	private BsGUIEventPage.STEP bossStep = BsGUIEventPage.STEP.FINISH;
	/// <summary>リクエスト後のみIN処理を通す（ボスデータ更新待ち</summary>
	private bool isBOssEntry;
	/// <summary>トドメ時キャラID</summary>
	private int charId = 0;
	/// <summary>トドメ時プレイヤー名</summary>
	private string pName = string.Empty;
	/// <summary>トドメ演出待ちリセット内容</summary>
	private EventGuildRaidManager.ReceiveReward rewardData;
	/// <summary>トドメ演出要求</summary>
	private bool isDethAuthReq;
	/// <summary>トドメ演出OKでやや遅れて更新</summary>
	private bool isDethAuth;
	/// <summary>ボス情報</summary>
	private CharBaseData bossData;
	/// <summary>ボス前情報</summary>
	private long oldId = 0;

	/// <summary>
	///  コンストラクタ
	/// </summary>
	public BsGUIEventPageGuildRaid() : base()
	{

	}

	/// <summary>
	/// ボス画像を更新する
	/// </summary>
	private void SetBossTex(string texPath)
	{
		// Asking for the image already held does nothing, so bossStep keeps its state and no
		// reload starts.
		if(this.bossTexPath == texPath)
		{
			return;
		}
		//アンロード 現在（デフォ合わせ） 
		if (this.bossTexPath != null)
		{
			// The previous bundle is released before the path is replaced, so only one boss image
			// bundle is held by this page at a time.
			AssetUtil.UnloadAssetBundle(this.bossTexPath,AssetManager.OWNER.SceneBattleSelector,true);
			this.bossTexPath = null;
		}
		this.bossTexPath = texPath;
		// Clearing the texture keeps the old boss from showing while the new bundle loads.
		this.bossTex.mainTexture = null;
		
		// A load starts only when the bundle is neither loaded nor already loading, which avoids a
		// second request for the same path.
		if(!AssetUtil.CheckAssetBundleLoaded(this.bossTexPath) && !AssetUtil.IsLoadingAssetBundle(this.bossTexPath))
		{
			// Loading ボスキャラ
			AssetUtil.LoadAssetBundle(this.bossTexPath,AssetManager.OWNER.SceneBattleSelector,3);
		}
		// ProjectUpdate polls this state each frame and assigns the texture once the bundle is
		// loaded.
		this.bossStep = STEP.TEX_LOADING;
	}	

	/// <summary>
	/// 初期化
	/// </summary>
	public void Initialize(BsPhaseManager inPhaseManager, BsGUIEventWindowGuildRaid inEventWindow, BsGUIStaminaWindowCheck inStaminaWindow)
	{
		// Sets up references, button callbacks and the flag chain; must run once before the page
		// is shown.
		this.phaseManager = inPhaseManager;
        this.staminaWindow = inStaminaWindow;

		// 参照取得
		this.leftTrf = ProjectUtil.findObj(this.transform, "Left");
		this.rightTrf = ProjectUtil.findObj(this.transform, "Right");
		this.animLeft = leftTrf.GetComponent<Animation>();
		this.animRight = rightTrf.GetComponent<Animation>();
		// スケジュールボタン
		EventDelegate.Add(ProjectUtil.findObj(transform, "Btn_Schedule").GetComponent<UIButton>().onClick,new EventDelegate.Callback(ClickBunner));
		// 表示フラグ
		this.texPath = null;
		this.step = STEP.FINISH;
		this.eventWindow = inEventWindow;

		//----------------
		//ボタン処理
		EventDelegate.Add(ProjectUtil.findObj(transform, "Btn_shop").GetComponent<UIButton>().onClick, new EventDelegate.Callback(ClickGoShop));
		EventDelegate.Add(ProjectUtil.findObj(rightTrf, "EnemyInfo").Find("btn_info").GetComponent<UIButton>().onClick, new EventDelegate.Callback(ClickBossInfo));
		EventDelegate.Add(ProjectUtil.findObj(transform, "Btn_playinfo").GetComponent<UIButton>().onClick, new EventDelegate.Callback(ClickPlayInfo));
		EventDelegate.Add(ProjectUtil.findObj(leftTrf, "Btn_challenge").GetComponent<UIButton>().onClick, new EventDelegate.Callback(ClickAtk));
		EventDelegate.Add(ProjectUtil.findObj(rightTrf, "Btn_PreRaid").GetComponent<UIButton>().onClick, new EventDelegate.Callback(ClickPreRaid));
		EventDelegate.Add(ProjectUtil.findObj(rightTrf, "btn_setthing").GetComponent<UIButton>().onClick, new EventDelegate.Callback(ClickBossReserve));
		EventDelegate.Add(ProjectUtil.findObj(rightTrf, "btn_retire").GetComponent<UIButton>().onClick, new EventDelegate.Callback(ClickBossReload));
		EventDelegate.Add(ProjectUtil.findObj(leftTrf, "StatusInfo").Find("btn_info").GetComponent<UIButton>().onClick, new EventDelegate.Callback(ClickBuff));
		EventDelegate.Add(ProjectUtil.findObj(leftTrf, "RaidPoint").Find("btn_info").GetComponent<UIButton>().onClick, new EventDelegate.Callback(ClickLog));

		// ボス表示用パーツ取得
		bossTex = ProjectUtil.findObj(transform, "Img_Enemy").GetComponent<UITexture>();

		// ランク表示をクリア
		Transform lv = ProjectUtil.findObj(rightTrf, "num_level");
		// Both rank decoration sprites start blank until DispUpdateBoss picks one from the boss
		// level rank.
		var v = ProjectUtil.findObj(lv, "dec");
		v.GetComponent<UISprite>().spriteName = string.Empty;
		v.Find("dec_level").GetComponent<UISprite>().spriteName = string.Empty;


		// Resets every flag of the defeat/entry sequence so the page starts with no animation
		// pending.
		this.isCallRequest = false;
		this.charId = 0;
		this.pName = string.Empty;
		this.isDethAuthReq = false;
		this.isDethAuth = false;

		// 画像情報キャッシュクリア
		bossTexPath = null;
		bossStep = BsGUIEventPage.STEP.FINISH;
		// ハジメデータ状態にする
		isBOssEntry = false;
		// 討伐確認情報クリア
		rewardData = default(EventGuildRaidManager.ReceiveReward);
	}

	/// <summary>
	/// UPDATE時の処理
	/// </summary>
	public override void ProjectUpdate()
	{
		base.ProjectUpdate();

		var now = TimeManager.Now;

		// チュートリアルを表示するかどうか
		if (!CmnWindow.GetInstance().isActive () &&
			DataManager.GetAllEventData().GetEventPreRaidManager().isDispTutorial())
		{
			// チュートリアルを表示する
			CmnWindow.GetInstance ().SetCmnWindowInfoOpen (true, CmnWindowInfoOpen.NOW_SCENE.RAID);

			// チュートリアル表示済みにする
			DataManager.GetAllEventData().GetEventPreRaidManager().RequestFinishTutorial();
		}

		// Leaving the guild ends this phase and sends the player to the guild menu before any raid
		// data is read.
		if(!DataManager.GetUserEventData().isJoinGuild)
		{
			// ギルド参加していない
			// ギルド画面へ遷移する
			this.phaseManager.NextScene = CmnMenu.MENU.GUILD;
			this.phaseManager.Phase = BsConstans.BS_PHASE.END;
			return;
		}
		if(CmnWindow.GetInstance ().BtnOK)
		{
			CmnWindow.GetInstance ().SetWindowContents(false,"null_title","null_text",CmnWindow.BUTTON_TYPE.BUTTON_TYPE_YES_NO,true);
		}

		// ボス画像表示制御
		switch(bossStep)
		{
		// Once loaded, the bundle object becomes the boss texture; a non-Texture object yields
		// null through the as cast. FINISH is what lets the delayed DispUpdate below run.
		case BsGUIEventPage.STEP.TEX_LOADING:
			if(AssetUtil.CheckAssetBundleLoaded(bossTexPath))
			{
				object ob = AssetUtil.GetAssetBundle(this.bossTexPath);
				bossTex.mainTexture = ob == null ? null : ob as Texture;
				bossStep = BsGUIEventPage.STEP.FINISH;
			}
			break;
		case BsGUIEventPage.STEP.FINISH:
			break;
		}

		// Returning here while any window is open is what serializes the sequence: each flag below
		// only advances after the previous animation window has closed.
		if(eventWindow.IsActiveWindow())
		{
			// アニメ表示　中はほかの操作は不可
			return;
		}
		// 個別メッセージウィンドウ中は操作させない
		if (CmnWindow.GetInstance().isActive())
		{
			// アニメ表示　中はほかの操作は不可
			return;
		}

		// The defeated boss's inner level is turned into its display level by scanning the master
		// list; the last match wins and no match leaves 0. For example, enemyInnerLevel 5 matching
		// an entry with dispLevel 10 gives level 10.
		if(isDethAuthReq)
		{
			// 即更新
			// どの特攻演出を出すかレベルコンバート
			int level = 0;
			foreach(EventGuildRaidManager.EnemyMst data in guildRaidManager.getEnemyMstList())
			{
				if(data.innerLevel == rewardData.enemyInnerLevel)
				{
					level =data.dispLevel;
				}
			}
			// pName and charId were picked in SetActive as the member with the highest damage on
			// the defeated boss.
			eventWindow.StartAnime(BsGUIEventWindowGuildRaid.ANIME_RQUEST_TYPE.DEATH,level,pName,charId);
			isDethAuthReq = false;
			isDethAuth = true;
		}
		// Runs on a later frame, once the defeat animation window has closed.
		if(isDethAuth && !eventWindow.IsActiveWindow())
		{
			//更新指示
			isCallRequest = true;
			isDethAuth = false;
			// Setting oldId to -1 makes the id comparison below treat the current boss as new, so
			// an entry animation follows the defeat animation.
			oldId = -1;
		}
		// Waits until the data manager has finished the raid request sent by BossCallRequest
		// before reading the current boss.
		if(isCallRequest && !DataManager.IsUpdating())
		{
			// ボス情報　更新待ち
			if (guildRaidManager.getCurrentEnemy() != null )
			{
				if(guildRaidManager.getCurrentEnemy().enemyId != oldId)
				{
					//ボス登場時概念
					QuestData questData = phaseManager.QuestList[guildRaidManager.getCurrentEnemy().questId];
					string bossName = string.Empty;
					if( questData != null && questData.enemyIdList != null && questData.enemyIdList.Count > 0)
					{
						bossData = ItemUtil.GetItemModel(questData.enemyIdList[0]) as CharBaseData;
						bossName = bossData.charName;
					}
					eventWindow.StartAnime(BsGUIEventWindowGuildRaid.ANIME_RQUEST_TYPE.ENTRY,guildRaidManager.getCurrentEnemy().mstData.dispLevel,bossName);
					// Stores the history count plus one as the entry-seen marker. With 3 bosses in
					// history, 4 is stored; SetActive replays the entry only when the stored value
					// is not above the history count, so 4 <= 3 skips it until a fourth boss
					// enters history.
					int num = guildRaidManager.getHistoryEnemyList().Count + 1;
					PlayerPrefs.SetInt(RAID_BOSS_NEW,num);
				}
			}
			// Set even when no boss exists or the id is unchanged, so the display is always
			// redrawn after a request.
			isBOssEntry = true;
			isCallRequest = false;
		}

		// The redraw waits for the entry animation to close and for any image load to finish;
		// DispUpdate may start a new load, but isBOssEntry is cleared so it does not loop.
		if(isBOssEntry && !eventWindow.IsActiveWindow() && bossStep ==  BsGUIEventPage.STEP.FINISH)
		{
			DispUpdate();
			isBOssEntry = false;
		}

		// スタミナは変動対象のため都度
		if(guildRaidManager.getCurrentEnemy() != null)
		{
			// Stamina is redrawn every frame while a boss exists because it changes over time
			// without a DispUpdate call.
			var staminaTrf = ProjectUtil.findObj(leftTrf,"PossibleAtc");
			int num = guildRaidManager.getStaminaNum();
			staminaTrf.Find("num_now").GetComponent<UILabel>().text = num.ToString();
			num = guildRaidManager.getMasterData().maxStamina;
			staminaTrf.Find("num_possible").GetComponent<UILabel>().text = "/" + num.ToString();
		}
	}
	// 取締役室に行く処理
	public void ClickGoShop()
	{
		// Every click handler ignores input while a defeat animation is pending; most also wait
		// for the left panel animation.
		if (this.animLeft.isPlaying)
		{
			return;
		}
		// 出撃時は遷移不可
		if(isDethAuthReq)
		{
			return;
		}
		// シーンはガワだけなのでシーン遷移させず
		// GUI処理に対する遷移を行うのでフラグ立てて
		isJumpRequest = true;
		SoundManager.Play("srb_se_click",false,null);
	}
	// ボス情報表示
	public void ClickBossInfo()
	{
		if (this.animLeft.isPlaying)
		{
			return;
		}
		// 出撃時は遷移不可
		if(isDethAuthReq)
		{
			return;
		}
		// bossData was filled by the last boss draw; the info button is only enabled while a boss
		// exists.
		eventWindow.SetDataBossInfo(
			guildRaidManager.getCurrentEnemy().mstData.maxHp,
			bossData.charName,
			bossData.attribute,
			guildRaidManager.getCurrentEnemy().mstData.image,
			guildRaidManager.getCurrentEnemy().mstData.rewardList);
		eventWindow.SetActiveWindow(BsGUIEventWindowGuildRaid.WINDOW_GUILDRAID.BOSS_INFO, true);
		SoundManager.Play("srb_se_click",false,null);
	}
	// 出撃ボタン
	public void ClickAtk()
	{
		// 出撃時は遷移不可
		if(isDethAuthReq)
		{
			return;
		}
		// With no stamina the recovery window opens instead of a battle, told whether item 22014
		// is absent or has a count of zero or less.
		if(guildRaidManager.getStaminaNum() < 1)
		{
			// スタミナ不足の為、スタミナ回復ウィンドウ表示！
			const int itemID = 22014;
			ItemData item = DataManager.GetUserItem(itemID);
			bool isItemNone = (item == null)||(0 >= item.num);
            this.staminaWindow.SetData(isItemNone, itemID, BsGUIStaminaWindowCheck.STAMINA_TYPE.GUILD_RAID);
            this.staminaWindow.SetActive(true);
		}
		else
		{
			phaseManager.SelectedIsUseBonusAtk = false;
			// Starts the friend list for the current boss's quest; the click sound plays in both
			// branches.
			phaseManager.StartFriendList(guildRaidManager.getCurrentEnemy().questId,0,false);
		}
		SoundManager.Play("srb_se_click",false,null);
	}
	// 特殊ルール確認ボタン
	public void ClickPlayInfo()
	{
		// 出撃時は遷移不可
		if(isDethAuthReq)
		{
			return;
		}
		CmnWindow.GetInstance().SetCmnWindowInfoOpen(true, CmnWindowInfoOpen.NOW_SCENE.RAID);
		SoundManager.Play("srb_se_click",false,null);
	}
	// 天空デッキ ギルド対戦（プリレイド）へ
	public void ClickPreRaid()
	{
		if(isDethAuthReq)
		{
			return;
		}
		// Marks the jump as going to the pre-raid deck screen through IsForPreRaid.
		isJumpRequest = true;
		// 天空デッキ　判別情報をセット
		this.phaseManager.IsForPreRaid = true;
		SoundManager.Play("srb_se_click",false,null);
	}
	// ボス予約
	public void ClickBossReserve()
	{
		if(isDethAuthReq)
		{
			return;
		}
		if (this.animLeft.isPlaying)
		{
			return;
		}
		// Reserve and reload open the same window; the bool passed to UpdateReloadData tells it
		// which mode to show.
		eventWindow.UpdateReloadData(true);
		eventWindow.SetActiveWindow(BsGUIEventWindowGuildRaid.WINDOW_GUILDRAID.BOSS_RELOAD, true);
		SoundManager.Play("srb_se_click",false,null);
	}
	// ボス更新
	public void ClickBossReload()
	{
		if (this.animLeft.isPlaying)
		{
			return;
		}
		eventWindow.UpdateReloadData(false);
		eventWindow.SetActiveWindow(BsGUIEventWindowGuildRaid.WINDOW_GUILDRAID.BOSS_RELOAD, true);
		SoundManager.Play("srb_se_click",false,null);
	}
	// ギルド施設　サマリ
	public void ClickBuff()
	{
		if(isDethAuthReq)
		{
			return;
		}
		if (this.animLeft.isPlaying)
		{
			return;
		}
		eventWindow.SetActiveWindow(BsGUIEventWindowGuildRaid.WINDOW_GUILDRAID.BUFF_INFO, true);
		SoundManager.Play("srb_se_click",false,null);
	}
	// ギルド討伐戦　討伐戦の記録
	public void ClickLog()
	{
		if(isDethAuthReq)
		{
			return;
		}
		if (this.animLeft.isPlaying)
		{
			return;
		}
		eventWindow.SetActiveWindow(BsGUIEventWindowGuildRaid.WINDOW_GUILDRAID.BATTLE_LOG, true);
		SoundManager.Play("srb_se_click",false,null);
	}


	/// <summary>
	/// 表示タイプをセット
	/// </summary>
	/// <param name="isActive">表示状態</param>
	/// <param name="isAnim">アニメーションをするかどうか</param>
	public override void SetActive(bool isActive, bool isAnim = true)
	{
		base.SetActive(isActive,isAnim);	
		eventWindow.SetActive(isActive);
		
		if(isActive)
		{
			// The manager is fetched on every show, so data replaced while hidden is picked up
			// here.
			guildRaidManager = DataManager.getGuildBasicManager().getEventGuildRaidManager();
			
			eventWindow.GuildRaidManager = guildRaidManager;
			eventWindow.UpdateBuffInfo();
			eventWindow.UpdateBattleLog();

			//セットテクスチャ
			SetTexWeb(guildRaidManager.getMasterData().titleImage);
			// 開催期間を表示
			string day = ProjectUtil.DateTime2Text(DataManager.GetEventData().startTime);
			// The season label reads start time, a full-width tilde, then end time.
			day += "～";
			day += ProjectUtil.DateTime2Text(DataManager.GetEventData().endTime);
			ProjectUtil.findObj(leftTrf, "txt_season").GetComponent<UILabel>().text = day;

			// The pending reward result is read here and decides whether the defeat sequence
			// plays.
			rewardData = DataManager.getGuildBasicManager().getEventGuildRaidManager().getAndClearReceiveReward();

			bool isReward = (null != rewardData && rewardData.isEnableReceiveReward);
			if(isReward)
			{
				// A defeat animation needs the latest history boss with at least one member;
				// otherwise isReward is dropped and the normal display is used.
				if( guildRaidManager.getHistoryEnemyList() != null
				&& 0 < guildRaidManager.getHistoryEnemyList().Count
				&& guildRaidManager.getHistoryEnemyList()[0].memberList != null
				&& 0 < guildRaidManager.getHistoryEnemyList()[0].memberList.Count)
				{
					// ループで一番大きいユーザーを特定
					int num = 0;
					foreach(EventGuildRaidManager.GuildMemberInfo member in guildRaidManager.getHistoryEnemyList()[0].memberList)
					{
						// A strict greater-than keeps the first member among equal damage and
						// never picks one with zero or less. Damages 300, 500, 500 choose the
						// second member.
						if(num < member.totalDamage)
						{
							num = member.totalDamage;
							FriendUserData fData = DataManager.getGuildBasicManager().getJoinGuildMember(member.friendId);
							this.charId = fData.charaData.charaId;
							this.pName = fData.userName;
						}
					}
				}
				else
				{
					isReward = false;
				}
			}

			// DispUpdate(true) draws the defeated-boss layout, and isDethAuthReq makes
			// ProjectUpdate start the defeat animation while clicks are blocked.
			if(isReward)
			{
				//トドメリセット演出あり
				DispUpdate(true);
				// 演出指示
				eventWindow.RewardData = rewardData;
				isDethAuthReq= true;
				isDethAuth = false;
			}
			else
			{
				DispUpdate();
				// 入場演出を見てないよ
				if(PlayerPrefs.GetInt(RAID_BOSS_NEW) <= guildRaidManager.getHistoryEnemyList().Count)
				{
					isCallRequest = true;
					oldId = -1;
				}
				isDethAuth = false;
			}
		}
		else
		{
			// ボス画像キャッシュを破棄（見えないところで消す）
			bossTex.mainTexture = null;
			bossStep = BsGUIEventPage.STEP.FINISH;
			if (this.bossTexPath != null)
			{
				AssetUtil.UnloadAssetBundle(this.bossTexPath,AssetManager.OWNER.SceneBattleSelector,true);
				this.bossTexPath = null;
			}
		}
	}

	/// <summary>
	/// 常にチェックし続けない仕様のため、DispUpdateだけでは更新しない項目は毎フレームチェック
	/// </summary>
	public void DispUpdate(bool isReward = false)
	{
		// 所有Pt
		var item = ProjectUtil.findObj(rightTrf,"Ownitem");
		// Item 20014's count is shown as the owned points, with 0 when the user has none.
		var itemData = DataManager.GetUserItem(20014);
		int num = itemData != null ? itemData.num : 0;
		item.Find("num_own").GetComponent<UILabel>().text = num.ToString();
		// イベントPt
		item = ProjectUtil.findObj(leftTrf,"RaidPoint");
		num = guildRaidManager.getRaidPoint();
		item.Find("num_raidpoint").GetComponent<UILabel>().text = num.ToString();
		// ボスルーム
		item = ProjectUtil.findObj(rightTrf, "Down_Info");
		item.Find("num_down").GetComponent<UILabel>().text = guildRaidManager.getKillNum().ToString();
		// ギルド施設情報をギルド丸っとから取得
		GuildTowerUpParam guildTower = DataManager.getGuildBasicManager().caclJoinGuildTowerUpParam(0);
		// Facility clear bonus and round table ratios are added; each value is divided by 10 and
		// shown with one decimal, so hp 125 becomes "＋12.5%".
		GuildTowerUpParam.Ratio addAll = guildTower.facilityModClearBonus + guildTower.roundTable;
		//数値反映
		Transform trf = ProjectUtil.findObj(leftTrf, "StatusInfo");
		trf.Find("num_statusup_hp").GetComponent<UILabel>().text = "＋" + (addAll.hp / 10f).ToString("f1") + "%";
		trf.Find("num_statusup_atk").GetComponent<UILabel>().text = "＋" + (addAll.physicsAttack / 10f).ToString("f1") + "%";
		trf.Find("num_statusup_guard").GetComponent<UILabel>().text = "＋" + (addAll.physicsDefence / 10f).ToString("f1") + "%";
		trf.Find("num_statusup_m_atk").GetComponent<UILabel>().text = "＋" + (addAll.magicAttack / 10f).ToString("f1") + "%";
		trf.Find("num_statusup_m_guard").GetComponent<UILabel>().text = "＋" + (addAll.magicDefence / 10f).ToString("f1") + "%";

		//スタミナ
		var staminaTrf = ProjectUtil.findObj(leftTrf,"PossibleAtc");
		num = guildRaidManager.getStaminaNum();
		staminaTrf.Find("num_now").GetComponent<UILabel>().text = num.ToString();
		num = guildRaidManager.getMasterData().maxStamina;
		staminaTrf.Find("num_possible").GetComponent<UILabel>().text = "/" + num.ToString();

		// 予約系はギルドマスター以上のみ有効
		bool isRole = DataManager.getGuildBasicManager().getMyGuildUserData().role == GuildUserRole.MASTER;
		isRole |= DataManager.getGuildBasicManager().getMyGuildUserData().role == GuildUserRole.SUB_MASTER;
		ProjectUtil.findObj(rightTrf,"btn_setthing").gameObject.SetActive(isRole);
		ProjectUtil.findObj(rightTrf,"btn_retire").gameObject.SetActive(isRole);

		// ボス情報　ボス存在しない情報
		ProjectUtil.findObj(rightTrf,"EnemyInfo").Find("txt_noenemy").gameObject.SetActive(false);

		if(isReward)
		{
			// 倒し済演出
			DispUpdateReward();
		}
		else
		{
			// 通常ボス表示
			DispUpdateBoss();
		}

		// バトルログ
		eventWindow.UpdateBattleLog();
	}

	/// <summary>
	/// Draws the live boss when one exists, or the next boss and the points still needed when none
	/// does, and records the drawn boss id in oldId.
	/// </summary>
	private void DispUpdateBoss()
	{
		// 現在出現中のボスが存在する場合
		if (guildRaidManager.getCurrentEnemy() != null )
		{
			//テクスチャ
			SetBossTex(guildRaidManager.getCurrentEnemy().mstData.image);

			//ボス名表示
			Transform trf;
			trf = ProjectUtil.findObj(rightTrf, "num_level");
			trf.GetComponent<UILabel>().text = guildRaidManager.getCurrentEnemy().mstData.dispLevel.ToString();
			trf = ProjectUtil.findObj(trf, "dec");
			string spriteStr = string.Empty;
			int id = guildRaidManager.getCurrentEnemy().mstData.levelRank;
			// Level ranks 1 to 3 choose small, mid and big wing sprites; any other rank leaves
			// both sprites blank.
			switch (id)
			{
			case 1:
				spriteStr = "dec_wing_small";
				break;
			case 2:
				spriteStr = "dec_wing_mid";
				break;
			case 3:
				spriteStr = "dec_wing_big";
				break;
			}
			trf.GetComponent<UISprite>().spriteName = spriteStr;
			trf.Find("dec_level").GetComponent<UISprite>().spriteName = spriteStr;

			//ボスQUESTデータ
			QuestData questData = phaseManager.QuestList[guildRaidManager.getCurrentEnemy().questId];
			if( questData != null)
			{
				if( questData.enemyIdList != null && questData.enemyIdList.Count > 0)
				{
					bossData = ItemUtil.GetItemModel(questData.enemyIdList[0]) as CharBaseData;

					trf = ProjectUtil.findObj(rightTrf, "EnemyInfo");
					Transform name = trf.Find("txt_enemyname");
					UILabel uILabel = name.GetComponent<UILabel>();
					uILabel.text = bossData.charName;
					switch ( bossData.attribute )
					{
					case CharController.ATTRIBUTE.RED:
						trf.Find("img_attribute").GetComponent<UISprite>().spriteName = "icon_atr_r";
						break;
					case CharController.ATTRIBUTE.GREEN:
						trf.Find("img_attribute").GetComponent<UISprite>().spriteName = "icon_atr_g";
						break;
					case CharController.ATTRIBUTE.BLUE:
						trf.Find("img_attribute").GetComponent<UISprite>().spriteName = "icon_atr_b";
						break;
					}
					ProjectUtil.findObj(rightTrf, "EnemyInfo").Find("img_attribute").gameObject.SetActive(true);

					//物理属性HP
					float hp = 0;
					// With maxHp zero or less the gauge stays empty; otherwise nowHp 2500 of 10000
					// fills it to 0.25, clamped to 0..1.
					if (guildRaidManager.getCurrentEnemy().mstData.maxHp > 0)
					{
						hp = (float)(guildRaidManager.getCurrentEnemy().nowHp) / (float)(guildRaidManager.getCurrentEnemy().mstData.maxHp);
						hp = Mathf.Clamp(hp, 0.0f, 1.0f);
					}
					ProjectUtil.findObj(rightTrf, "Enemyhp_gage").GetComponent<UISprite>().fillAmount = hp;
					string str = guildRaidManager.getCurrentEnemy().nowHp.ToString();
					str += "/";
					str += guildRaidManager.getCurrentEnemy().mstData.maxHp.ToString();
					trf.Find("num_hp").GetComponent<UILabel>().text = str;
				}
				else
				{
					Debug.LogError("討伐戦　クエスト情報がありません");
				}
			}
			
			ProjectUtil.findObj(leftTrf,"Btn_challenge").GetComponent<UIButton>().enabled = true;
			ProjectUtil.findObj(rightTrf, "btn_retire").GetComponent<UIButton>().enabled = true;
			ProjectUtil.findObj(rightTrf, "EnemyInfo").Find("btn_info").GetComponent<UIButton>().enabled = true;

			// 参加人数等を表示
			int num = guildRaidManager.getCurrentEnemy().memberList.Count;
			int enemyTotalAddNum = 0;
			foreach(EventGuildRaidManager.GuildMemberInfo member in guildRaidManager.getCurrentEnemy().memberList)
			{
				enemyTotalAddNum += member.attackNum;
			}
			ProjectUtil.findObj(rightTrf, "num_join").GetComponent<UILabel>().text = num.ToString();
			ProjectUtil.findObj(rightTrf, "num_allatc").GetComponent<UILabel>().text = enemyTotalAddNum.ToString();

			ProjectUtil.findObj(transform,"Bg_particle").gameObject.SetActive(true);

			// ボスID保存 入場演出待ちチェック
			oldId = guildRaidManager.getCurrentEnemy().enemyId;
		}
		else
		{

			// ボスが存在しない場合はボスHPを表示しない（非表示にする）
			ProjectUtil.findObj(leftTrf,"Btn_challenge").GetComponent<UIButton>().enabled = false;
			ProjectUtil.findObj(rightTrf, "btn_retire").GetComponent<UIButton>().enabled = false;
			// The boss info button is turned off here and turned back on in the boss branch above.
			// After a no-boss state, it stays off until a boss is shown again.
			ProjectUtil.findObj(rightTrf, "EnemyInfo").Find("btn_info").GetComponent<UIButton>().enabled = false;
			ProjectUtil.findObj(rightTrf, "EnemyInfo").Find("img_attribute").gameObject.SetActive(false);

			ProjectUtil.findObj(transform,"Bg_particle").gameObject.SetActive(false);

			// ボスが存在しない表示をON
			Transform trf;
			trf= ProjectUtil.findObj(rightTrf, "EnemyInfo").Find("txt_noenemy");
			trf.gameObject.SetActive(true);

			// 次のボス情報を取得
			foreach(EventGuildRaidManager.EnemyMst data in guildRaidManager.getEnemyMstList())
			{
				// Only the master entry for the next inner level is shown; the loop stops at the
				// first match.
				if(data.innerLevel == guildRaidManager.getnNextEnemyInnerLevel())
				{
					// 表示側に反映
					var label = ProjectUtil.findObj(trf,"num_level").GetComponent<UILabel>();
					label.text = data.dispLevel.ToString();
					label = ProjectUtil.findObj(trf,"num_needpoint").GetComponent<UILabel>();
					int num = data.needRaidPoint;
					// Needed points are the entry's needRaidPoint minus the guild's raid points,
					// shown as is, so 5000 - 3200 gives "1800pt" and an exceeded target gives zero
					// or a negative value.
					num -= guildRaidManager.getRaidPoint();
					label.text = num.ToString() + "pt";
					break;
				}
			}
			// ボスID保持をクリア
			oldId = 0;

		}// ボス処理終わり
	}
	// ボス討伐完了表示
	private void DispUpdateReward()
	{
		// The challenge button stays disabled here; it is enabled again only when DispUpdateBoss
		// redraws a live boss after the defeat sequence.
		ProjectUtil.findObj(leftTrf,"Btn_challenge").GetComponent<UIButton>().enabled = false;
		// 現在出現中のボスが存在する場合
		if (guildRaidManager.getCurrentEnemy() != null )
		{
			//テクスチャ
			SetBossTex(guildRaidManager.getCurrentEnemy().mstData.image);

			//ボス名表示
			Transform trf;
			// Unlike the normal draw, the rank decoration sprites are left as they were.
			int num = guildRaidManager.getCurrentEnemy().mstData.dispLevel;
			ProjectUtil.findObj(rightTrf, "num_level").GetComponent<UILabel>().text = num.ToString();

			//ボスQUESTデータ
			QuestData questData = phaseManager.QuestList[guildRaidManager.getCurrentEnemy().questId];
			if( questData != null)
			{
				if( questData.enemyIdList != null && questData.enemyIdList.Count > 0)
				{
					bossData = ItemUtil.GetItemModel(questData.enemyIdList[0]) as CharBaseData;

					trf = ProjectUtil.findObj(rightTrf, "EnemyInfo");
					Transform name = trf.Find("txt_enemyname");
					UILabel uILabel = name.GetComponent<UILabel>();
					uILabel.text = bossData.charName;
					switch ( bossData.attribute )
					{
					case CharController.ATTRIBUTE.RED:
						trf.Find("img_attribute").GetComponent<UISprite>().spriteName = "icon_atr_r";
						break;
					case CharController.ATTRIBUTE.GREEN:
						trf.Find("img_attribute").GetComponent<UISprite>().spriteName = "icon_atr_g";
						break;
					case CharController.ATTRIBUTE.BLUE:
						trf.Find("img_attribute").GetComponent<UISprite>().spriteName = "icon_atr_b";
						break;
					}
					ProjectUtil.findObj(rightTrf, "EnemyInfo").Find("img_attribute").gameObject.SetActive(true);

					//物理属性HP
					float hp = 0;
					if (guildRaidManager.getCurrentEnemy().mstData.maxHp > 0)
					{
						hp = (float)(guildRaidManager.getCurrentEnemy().nowHp) / (float)(guildRaidManager.getCurrentEnemy().mstData.maxHp);
						hp = Mathf.Clamp(hp, 0.0f, 1.0f);
					}
					ProjectUtil.findObj(rightTrf, "Enemyhp_gage").GetComponent<UISprite>().fillAmount = hp;
					string str = guildRaidManager.getCurrentEnemy().nowHp.ToString();
					str += "/";
					str += guildRaidManager.getCurrentEnemy().mstData.maxHp.ToString();
					trf.Find("num_hp").GetComponent<UILabel>().text = str;
				}
				else
				{
					Debug.LogError("討伐戦　クエスト情報がありません");
				}
			}
			// イベントpt関係はデータ更新された上で再度呼ばれるのでここでは何も処理をしない
			// ボスID保存 入場演出待ちチェック 演出待ちボスIDを保存
			oldId = guildRaidManager.getCurrentEnemy().enemyId;

		}
		else
		{
			// ボス情報を削除する
			ProjectUtil.findObj(rightTrf, "EnemyInfo").Find("img_attribute").gameObject.SetActive(false);
			oldId = 0;
		}
	}

	/// <summary>
	/// ボスデータ問い合わせ（更新待ちへ即移行）
	/// </summary>
	/// <param name="isDispOnly">表示更新のみ（演出回避）</param>
	public void BossCallRequest(bool isDispOnly)
	{
		// With isDispOnly false the raid data is requested and ProjectUpdate waits for it,
		// comparing the new boss id with oldId to decide on the entry animation.
		if(!isDispOnly)
		{
			// ボスデータ更新待ち
			DataManager.getGuildBasicManager().RequestGuildRaid();
			isCallRequest = true;
			// The event window is told to wait on the back key while the request is pending.
			eventWindow.IsWaitBackKey = true;
		}//演出付き
		else
		{
			// 演出なしで表示を更新
			DispUpdate();
		}
	}
}
