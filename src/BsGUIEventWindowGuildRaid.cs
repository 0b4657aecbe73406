/*
 * Runs a group of guild-raid popup windows kept under one root object: boss info, buff info,
 * result, battle log, boss rank reload, a cut-in animation and a confirmation dialog. The
 * three-argument Initialize finds each window by child name, wires its buttons and hides
 * everything, storing each window at the array index equal to its WINDOW_GUILDRAID value.
 * ProjectUpdate must then run every frame. It finishes pending close animations, applies textures
 * once their asset bundles load, steps the cut-in state machine, and waits for the server after a
 * boss-change request before calling the checkFinish callback. The GuildRaidManager property must
 * be set before reload, log or animation methods run, and RewardData before a defeat cut-in ends.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

public class BsGUIEventWindowGuildRaid : ProjectBehaviour
{
	/// <summary>
	/// Invoked once a boss-change request finishes: false after the reload window has been closed,
	/// true when it stays open in reserve mode and is refreshed.
	/// </summary>
	public delegate void Callback(bool isDispOnly);
	/// <summary>
	/// The integer value of each member is its index into windowTrf, anim and isOutAnim;
	/// SetDataBossInfo reads windowTrf[0] directly, so BOSS_INFO has to remain the first member.
	/// </summary>
	public enum WINDOW_GUILDRAID
	{
		BOSS_INFO,
		BUFF_INFO,
		RISULT,
		BATTLE_LOG,
		BOSS_RELOAD,
		ANIMATION,
		CHECK,
	};
	/// <summary>
	/// Reward entries with this item id get special handling in the result window: their count is
	/// replaced by getAddRaidCoinNum and only the first such entry in the reward list is shown.
	/// </summary>
	private const int RAID_COIN_ITEM_ID = 20014;

	/// <summary>
	/// Supplied by Initialize and called only from ProjectUpdate's CHECK handling, after a
	/// boss-change request has finished.
	/// </summary>
	private Callback				checkFinish;
	private BsPhaseManager			phaseManager;
	private EventGuildRaidManager	guildRaidManager;

	/// <summary>
	/// Per-window arrays sized to the WINDOW_GUILDRAID count; windowTrf holds each window root,
	/// anim its Animation (null for ANIMATION), isOutAnim whether a close is pending.
	/// </summary>
	private Transform[]		windowTrf;
	private Animation[]		anim;
	/// <summary>
	/// True from a non-instant close until ProjectUpdate sees the window's Animation stop and
	/// deactivates it; isWindowActive already treats such a window as closed.
	/// </summary>
	private bool[]			isOutAnim;
	private int				windowNum;

	//==============================================
	// Animation画面
	//==============================================
	public enum ANIME_STATE
	{
		NONE,
		ENTRY,
		ENTRY_WAIT,
		DEATH,
		DEATH_WAIT,
	}
	/// <summary>
	/// Passed to StartAnime to choose between the boss appearance cut-in and the boss defeat
	/// cut-in.
	/// </summary>
	public enum ANIME_RQUEST_TYPE
	{
		ENTRY,
		DEATH,
	}
	/// <summary>
	/// NONE means no cut-in is running; IsAnimation reports any other value as an animation in
	/// progress.
	/// </summary>
	private ANIME_STATE			animeStep		;
	/// <summary>
	/// Set by a tap on the cut-in overlay or the back key, and consumed only in ENTRY_WAIT and
	/// DEATH_WAIT, where it jumps the cut-in to its out time; the load-waiting states reset it, so
	/// earlier taps are discarded.
	/// </summary>
	private bool				skipAnime		;
	private UITexture			bossInfoTex		;
	/// <summary>
	/// Path and pending flag for the boss-info image; while the flag is set and the window is
	/// shown, ProjectUpdate applies the texture as soon as the bundle reports loaded.
	/// </summary>
	private string				bossInfoTexPath	;
	private bool				isReqBossInfoTex;
	private AEAuth3.NGUIAEImage authEntry		;
	private AEAuth3.NGUIAEImage authDeath		;
	private UITexture			charTex			;
	/// <summary>
	/// Filled by StartAnime and read later by AnimeSeq (texture paths) and UpdateDataRisult
	/// (defeated enemy name and rank).
	/// </summary>
	private string				authBossTexPath	;
	private string				authCharTexPath	;
	private string				enemyName		;
	private int					enemyLevel		;

	//==============================================
	// ボスリロード
	//==============================================
	private FitsScrollView	scrollCtrl   = null;
	/// <summary>
	/// Scroll index of the highlighted bar; ProjectUpdate compares it with scrollCtrl.CurrentIndex
	/// each frame to move the highlight when the user scrolls.
	/// </summary>
	private int				currentIndex = 0;
	/// <summary>
	/// Mode of the reload window: true selects the rank of the next boss, false retires the current
	/// boss and resummons. It is only written at the end of UpdateReloadDispData.
	/// </summary>
	private bool			isReserve = false;
	/// <summary>
	/// innerLevel picked in ClickReloadBar; ClickCheck sends it with the request that matches
	/// isReserve.
	/// </summary>
	private int				selectLv	 = 0;
	/// <summary>
	/// Set by ClickCheck once a request is sent; ProjectUpdate keeps the CHECK dialog open while
	/// DataManager.IsUpdating and clears the flag when the reply has arrived.
	/// </summary>
	private bool			isReloadRequest = false;
	private UITexture		reloadInfoTex;
	private string			reloadInfoTexPath;
	private bool			isReqReloadInfoTex;
	/// <summary>
	/// Written by SetCheckInfo as "points after the change are not negative" and read in
	/// ProjectUpdate when a reserve request finishes; ClickReloadBar has a local of the same name
	/// that does not touch this field.
	/// </summary>
	private bool			isEnough = false;

	//==============================================
	// BUFF
	//==============================================
	public enum BUFF_TYPE
	{
		/// <summary>
		/// Values index tabList and are stored in each tab button's BsGUIButtonCommonParam.id,
		/// where BuffTabButton reads them back.
		/// </summary>
		GUILD_UP,
		HERO_CONDITION,
	}
	private NGUIToggle[] 	tabList;
	private BUFF_TYPE 		nowBuffType;

	//==============================================
	// 戦闘記録
	//==============================================
	private BsGuildRaidRankingScrollView	logScrollCtrl;
	/// <summary>
	/// Inactive row template handed to logScrollCtrl.SetData for every ranking refresh.
	/// </summary>
	private Transform						logBarTrf;
	private readonly int					logTabNum = 4;				// 現在と直近１～３
	/// <summary>
	/// Tab 0 shows the current boss; tabs 1 to 3 show history entries 0 to 2.
	/// </summary>
	private NGUIToggle[]					tglLog;
	private NGUIToggle						tglTotal;					// 累計表示ON
	private NGUIToggle						tglMax;						// 最大表示ON

	private int								logCurrent;					// ログ番号
	private bool							isTotal;					// 累計・最大

	//==============================================
	// 共通
	//==============================================
	private bool						isWaitBackKey;
	/// <summary>
	/// Only stored and exposed through IsBoss; nothing in this class reads it.
	/// </summary>
	private bool						isBoss;

	/// <summary>
	/// Reward data read by UpdateDataRisult when a defeat cut-in ends; it must be set before then
	/// or that method dereferences null.
	/// </summary>
	private EventGuildRaidManager.ReceiveReward	rewardData;

	/// <summary>
	/// Setup happens only in the three-argument overload below; this override does nothing.
	/// </summary>
	public override void Initialize () {}

	/// <summary>
	/// Must run once before any other method. Each window is found by a fixed child name; if a name
	/// is missing, Transform.Find returns null and the following GetComponent call throws.
	/// </summary>
	public void Initialize(
		BsPhaseManager inPhaseManager,
		Camera inCamera,
		Callback inCheckFinish
	)
	{
		phaseManager		= inPhaseManager;
		checkFinish			= inCheckFinish;

		// Counts the enum members, so a new WINDOW_GUILDRAID value grows the arrays automatically
		// but needs its own case below, otherwise the default branch leaves its slots null.
		windowNum			= System.Enum.GetNames(typeof(WINDOW_GUILDRAID)).Length;
		windowTrf			= new Transform[windowNum];
		anim				= new Animation[windowNum];
		isOutAnim			= new bool[windowNum];

		bool isNewEvent = DataManager.isEnableCollabByTime(TimeManager.Now);

		for ( int i=0; i<windowNum; ++i )
		{
			switch ( (WINDOW_GUILDRAID)i )
			{
			case WINDOW_GUILDRAID.BOSS_RELOAD:
				windowTrf[i] = transform.Find("Window_EnemyConfig");
				anim[i] = windowTrf[i].GetComponent<Animation>();
				windowTrf[i].gameObject.SetActive(false);

				// The reload scroll view shares the caller's camera; it is shown and hidden
				// together with the window in SetActiveWindow and ProjectUpdate.
				scrollCtrl = ProjectUtil.findObj(windowTrf[i], "ScrollView").GetComponent<FitsScrollView>();
				scrollCtrl.Initialize(inCamera, ProjectUtil.findObj(windowTrf[i], "ScrollView_bar").GetComponent<UIScrollBar>());
				scrollCtrl.enabled = true;
				reloadInfoTexPath	= string.Empty;
				reloadInfoTex		= ProjectUtil.findObj(windowTrf[i], "Img_Boss").GetComponent<UITexture>();
				isReqReloadInfoTex	= false;

				EventDelegate.Add(ProjectUtil.findObj(windowTrf[i], "Btn_close").GetComponent<UIButton>().onClick, CloseBossReload);

				EventDelegate.Add(ProjectUtil.findObj(windowTrf[i], "Btn_ok").GetComponent<UIButton>().onClick, ClickChangeBossReserve);
				// The toggle components added here to Btn_ok and Btn_retire are the ones
				// UpdateReloadDispData later finds with GetComponent and switches to mark the
				// active mode.
				ProjectUtil.findObj(windowTrf[i], "Btn_ok").gameObject.AddComponent<NGUIToggle>().set(false);

				EventDelegate.Add(ProjectUtil.findObj(windowTrf[i], "Btn_retire").GetComponent<UIButton>().onClick, ClickChangeBossReload);
				ProjectUtil.findObj(windowTrf[i], "Btn_retire").gameObject.AddComponent<NGUIToggle>().set(false);

				EventDelegate.Add(ProjectUtil.findObj(windowTrf[i], "Btn_iteminfo").GetComponent<UIButton>().onClick, ClickReloadItemDisp);

				isReloadRequest = false;
				break;
			case WINDOW_GUILDRAID.BUFF_INFO:
				{
					windowTrf[i]				= transform.Find("Window_RaidInfo");
					anim[i]						= windowTrf[i].GetComponent<Animation>();
					windowTrf[i].gameObject.SetActive(false);

					// Sized by the BUFF_TYPE count (two tabs) and indexed by BUFF_TYPE values; the
					// tab defaults to HERO_CONDITION.
					tabList						= new NGUIToggle[System.Enum.GetNames(typeof(BUFF_TYPE)).Length];
					tabList[(int)BUFF_TYPE.HERO_CONDITION]		= ProjectUtil.findObj(windowTrf[i], "Tabbtn_tableinfo").gameObject.AddComponent<NGUIToggle>();
					tabList[(int)BUFF_TYPE.GUILD_UP]			= ProjectUtil.findObj(windowTrf[i], "Tabbtn_guild").gameObject.AddComponent<NGUIToggle>();
					tabList[(int)BUFF_TYPE.HERO_CONDITION].gameObject.AddComponent<NGUIOnClick>().add(BuffTabButton);
					tabList[(int)BUFF_TYPE.GUILD_UP].gameObject.AddComponent<NGUIOnClick>().add(BuffTabButton);

					BsGUIButtonCommonParam button;
					// The id on each tab carries its BUFF_TYPE so the shared BuffTabButton handler
					// knows which tab was tapped.
					button = tabList[(int)BUFF_TYPE.HERO_CONDITION].gameObject.AddComponent<BsGUIButtonCommonParam>();
					button.id = (int)BUFF_TYPE.HERO_CONDITION;
					button = tabList[(int)BUFF_TYPE.GUILD_UP].gameObject.AddComponent<BsGUIButtonCommonParam>();
					button.id = (int)BUFF_TYPE.GUILD_UP;

					nowBuffType = BUFF_TYPE.HERO_CONDITION;

					EventDelegate.Add(ProjectUtil.findObj(windowTrf[i], "Btn_close").GetComponent<UIButton>().onClick, CloseBuffInfo);
				}
				break;
			case WINDOW_GUILDRAID.BOSS_INFO:
				windowTrf[i] = transform.Find("Window_EnemyInfo");
				anim[i] = windowTrf[i].GetComponent<Animation>();
				windowTrf[i].gameObject.SetActive(false);
				bossInfoTexPath = string.Empty;
				bossInfoTex = ProjectUtil.findObj(windowTrf[i], "Img_Enemy").GetComponent<UITexture>();
				isReqBossInfoTex = false;
				EventDelegate.Add(ProjectUtil.findObj(windowTrf[i], "Btn_close").GetComponent<UIButton>().onClick, CloseBossInfo);
				break;
			case WINDOW_GUILDRAID.BATTLE_LOG:
				windowTrf[i] = transform.Find("Window_RaidHistory");
				anim[i] = windowTrf[i].GetComponent<Animation>();
				windowTrf[i].gameObject.SetActive(false);
				{
					// The ranking scroll list lives under Right/Ranking; the tab buttons are
					// looked up under Left further down.
					Transform window = ProjectUtil.findObj(windowTrf[i], "Right").Find("Ranking");
					logScrollCtrl = ProjectUtil.findObj(window, "ScrollView_User").GetComponent<BsGuildRaidRankingScrollView>();
					logScrollCtrl.enabled = true;
					logScrollCtrl.Initialize(inCamera, ProjectUtil.findObj(window, "Scroll_Bar").GetComponent<UIScrollBar>());
					// One user-bar instance is built as a row template: unwanted children removed,
					// a card icon and a title object attached, then hidden.
					logBarTrf = AssetUtil.InstantiateAssetBundle("ProveRanking_UserBar").transform;

					//	JPではJPしかないので
					ProjectUtil.destroyObj(logBarTrf, "Guildname");
					ProjectUtil.destroyObj(logBarTrf, "icon_socarank");

					// CSV差し替え対応
					ProjectUtil.destroyObj(logBarTrf, "btn_info");

					// The card icon is created under this object, stripped of two children,
					// renamed and moved under the template's icon_chara slot without keeping world
					// position.
					Transform cardIcon					= AssetUtil.InstantiateAssetBundle("Card_Icon", transform).transform;
					cardIcon.localScale					= Vector3.one;
					ProjectUtil.SetLayer(cardIcon.gameObject, LayerMask.NameToLayer("CmnWindow"));
					ProjectUtil.findObj(cardIcon, "Card").gameObject.AddComponent<CharCardIcon>();
					ProjectUtil.destroyObj(cardIcon, "fnt_get");
					ProjectUtil.destroyObj(cardIcon, "gacha_info");
					cardIcon.gameObject.name			= "Card_Icon";			
					cardIcon.SetParent(logBarTrf.Find("icon_chara"), false);

					Transform userTitle = AssetUtil.InstantiateAssetBundle("UserTitle").transform;
					ProjectUtil.SetLayer(userTitle.gameObject, LayerMask.NameToLayer("CmnWindow"));
					userTitle.gameObject.name = "UserTitle";
					userTitle.SetParent(logBarTrf.Find("UserTitle"), false);

					// The template stays inactive and far off screen, since it only serves as the
					// source for rows built by logScrollCtrl.
					logBarTrf.gameObject.SetActive(false);
					logBarTrf.position = new Vector3(-1000, -1000);
					window = ProjectUtil.findObj(windowTrf[i], "Left");
					tglLog = new NGUIToggle[logTabNum];
					// Btn01 to Btn04 are attached in order, so array index j equals the log tab
					// number used by logCurrent.
					tglLog[0] = window.Find("Btn01").gameObject.AddComponent<NGUIToggle>();
					tglLog[1] = window.Find("Btn02").gameObject.AddComponent<NGUIToggle>();
					tglLog[2] = window.Find("Btn03").gameObject.AddComponent<NGUIToggle>();
					tglLog[3] = window.Find("Btn04").gameObject.AddComponent<NGUIToggle>();
					tglTotal = ProjectUtil.findObj(windowTrf[i], "Btn_AllDamage").gameObject.AddComponent<NGUIToggle>();
					tglMax = ProjectUtil.findObj(windowTrf[i], "Btn_MaxDamage").gameObject.AddComponent<NGUIToggle>();

					EventDelegate.Add(ProjectUtil.findObj(windowTrf[i], "Btn_close").GetComponent<UIButton>().onClick, CloseLog);
					for ( int j=0; j<logTabNum; ++j )
					{
						tglLog[j].gameObject.AddComponent<NGUIOnClick>().add(LogTabButton);
						BsGUIButtonCommonParam button = tglLog[j].gameObject.AddComponent<BsGUIButtonCommonParam>();
						// LogTabButton reads this id as the tab number.
						button.id = j;
					}
					tglTotal.gameObject.AddComponent<NGUIOnClick>().add(LogDamageTabButton);
					{
						BsGUIButtonCommonParam button = tglTotal.gameObject.AddComponent<BsGUIButtonCommonParam>();
						// check true marks the total-damage button and false the max-damage
						// button; LogDamageTabButton compares it with isTotal.
						button.check = true;
					}
					tglMax.gameObject.AddComponent<NGUIOnClick>().add(LogDamageTabButton);
					{
						BsGUIButtonCommonParam button = tglMax.gameObject.AddComponent<BsGUIButtonCommonParam>();
						button.check = false;
					}
					logCurrent = 0;
					isTotal = true;
				}
				break;
			case WINDOW_GUILDRAID.RISULT:
				windowTrf[i] = transform.Find("Window_Win");
				anim[i] = windowTrf[i].GetComponent<Animation>();
				windowTrf[i].gameObject.SetActive(false);
				EventDelegate.Add(ProjectUtil.findObj(windowTrf[i], "Btn_ok").GetComponent<UIButton>().onClick, CloseWin);
				break;
			case WINDOW_GUILDRAID.ANIMATION:
				// The cut-in window has no Animation component; its progress is tracked by
				// animeStep instead, and both cut-ins start hidden.
				windowTrf[i]	= transform.Find("Auth");
				authEntry		= windowTrf[i].Find("Auth_appear_Boss").GetComponent<AEAuth3.NGUIAEImage>();
				authDeath		= windowTrf[i].Find("Auth_down_Boss").GetComponent<AEAuth3.NGUIAEImage>();
				charTex			= ProjectUtil.findObj(authDeath.transform, "img_chara").GetComponent<UITexture>();
				charTex.mainTexture = null;
				charTex.material	= new Material(Shader.Find("SRB/CardKira"));
				CharUtil.setTex(charTex, null);
				authEntry.transform.gameObject.SetActive(false);
				authDeath.transform.gameObject.SetActive(false);

				// A UIButton is added on each cut-in's black overlay so a tap anywhere sets
				// skipAnime through ClickAuthReady.
				EventDelegate.Add(ProjectUtil.findObj(authEntry.transform, "black_over").gameObject.AddComponent<UIButton>().onClick, ClickAuthReady);
				EventDelegate.Add(ProjectUtil.findObj(authDeath.transform, "black_over").gameObject.AddComponent<UIButton>().onClick, ClickAuthReady);

				anim[i] = null;
				break;
			case WINDOW_GUILDRAID.CHECK:
				windowTrf[i] = transform.Find("Window_Confirmation");
				anim[i] = windowTrf[i].GetComponent<Animation>();
				windowTrf[i].gameObject.SetActive(false);
				EventDelegate.Add(ProjectUtil.findObj(windowTrf[i], "Btn_no").GetComponent<UIButton>().onClick, CloseCheck);
				EventDelegate.Add(ProjectUtil.findObj(windowTrf[i], "Btn_yes").GetComponent<UIButton>().onClick, ClickCheck);
				break;
			default:
				windowTrf[i] = null;
				anim[i] = null;
				break;
			}
			isOutAnim[i] = false;
		}
		animeStep = ANIME_STATE.NONE;
		skipAnime = false;
		isWaitBackKey = false;

		//自分自身は最初に閉じておく
		SetActive(false);
	}

	/// <summary>
	/// Each frame, for every window: first complete a pending close once its Animation has stopped,
	/// then run per-window polling, which is skipped for windows that are no longer active in the
	/// hierarchy.
	/// </summary>
	public void ProjectUpdate()
	{
		for ( int i=0; i<windowNum; ++i )
		{
			// A window closed with isAnim true but without a clip (CHECK) has a stopped Animation,
			// so it is deactivated on the next call.
			if ( isOutAnim[i] && anim[i] != null && !anim[i].isPlaying )
			{
				SetActiveWindow((WINDOW_GUILDRAID)i, false, false);
				isOutAnim[i] = false;
				switch ( (WINDOW_GUILDRAID)i )
				{
				case WINDOW_GUILDRAID.BOSS_RELOAD:
					scrollCtrl.SetActive(false);
					break;
				default:
					break;
				}
			}
			if ( windowTrf[i] != null && windowTrf[i].gameObject.activeInHierarchy )
			{
				switch ( (WINDOW_GUILDRAID)i )
				{
				case WINDOW_GUILDRAID.BOSS_RELOAD:
					// Applies the reload boss texture once its bundle has loaded; if
					// GetAssetBundle returns something other than a Texture, the as-cast leaves
					// the texture null.
					if ( isReqReloadInfoTex && AssetUtil.CheckAssetBundleLoaded(reloadInfoTexPath) )
					{
						object assetData = AssetUtil.GetAssetBundle(reloadInfoTexPath);
						reloadInfoTex.mainTexture = assetData != null ? assetData as Texture : null;
						isReqReloadInfoTex = false;
					}
					// Moves the highlight from the old bar to the new one and refreshes the reward
					// icons for the newly centred rank.
					if ( scrollCtrl.CurrentIndex != currentIndex )
					{
						UpdateCurrentDisp(currentIndex, (int)scrollCtrl.CurrentIndex);
						currentIndex = (int)scrollCtrl.CurrentIndex;
					}
					bool isCheck = isWindowActive(WINDOW_GUILDRAID.CHECK);
					// The rank list cannot be scrolled while the confirmation dialog is open.
					scrollCtrl.IsLock = isCheck;
					break;
				case WINDOW_GUILDRAID.BOSS_INFO:
					if ( isReqBossInfoTex && AssetUtil.CheckAssetBundleLoaded(bossInfoTexPath) )
					{
						object assetData = AssetUtil.GetAssetBundle(bossInfoTexPath);
						bossInfoTex.mainTexture = assetData != null ? assetData as Texture : null;
						isReqBossInfoTex = false;
					}
					break;
				case WINDOW_GUILDRAID.ANIMATION:
					AnimeSeq();
					break;
				// Active only after ClickCheck sent a request; the dialog stays up until the
				// server update ends.
				case WINDOW_GUILDRAID.CHECK:
					if ( isReloadRequest )
					{
						if ( DataManager.IsUpdating() )
						{
							//通信中は結果を待つ
							break;
						}
						isReloadRequest = false;
						SetActiveWindow(WINDOW_GUILDRAID.CHECK, false, true);
						// && binds tighter than ||, so this reads !isReserve || (no current enemy
						// && isEnough). A retire request always closes the reload window; a
						// reserve request closes it only when no boss is present and the confirmed
						// balance was not negative, otherwise the list is rebuilt in reserve mode.
						if ( isReserve == false || guildRaidManager.getCurrentEnemy() == null && isEnough == true )
						{
							checkFinish(false);
							SetActiveWindow(WINDOW_GUILDRAID.BOSS_RELOAD, false, true);
						}
						else
						{
							checkFinish(true);
							UpdateReloadData(true);
						}
					}
					break;
				default:
					break;
				}
			}
		}
	}

	/// <summary>
	/// A window counts as open only when active in the hierarchy (the root must be active too) and
	/// not in a pending close, so repeated close taps during a close animation are ignored.
	/// </summary>
	private bool isWindowActive(WINDOW_GUILDRAID typ)
	{
		return windowTrf[(int)typ].gameObject.activeInHierarchy && !isOutAnim[(int)typ];
	}

	//----------------------------------------------
	// ボスリロード
	//----------------------------------------------
	public void CloseBossReload()
	{
		// Guard against a second close while the window is already closing or hidden, which would
		// also replay the click sound.
		if ( isWindowActive(WINDOW_GUILDRAID.BOSS_RELOAD) == false )
		{
			return;
		}
		SetActiveWindow(WINDOW_GUILDRAID.BOSS_RELOAD, false, true);
		SoundManager.Play("srb_se_click", false, null, false);
	}

	//----------------------------------------------
	// ボスインフォ
	//----------------------------------------------
	public void CloseBossInfo()
	{
		if ( isWindowActive(WINDOW_GUILDRAID.BOSS_INFO) == false )
		{
			return;
		}
		SetActiveWindow(WINDOW_GUILDRAID.BOSS_INFO, false, true);
		SoundManager.Play("srb_se_click", false, null, false);
	}

	//----------------------------------------------
	// バフ
	//----------------------------------------------
	public void CloseBuffInfo()
	{
		if ( isWindowActive(WINDOW_GUILDRAID.BUFF_INFO) == false )
		{
			return;
		}
		SetActiveWindow(WINDOW_GUILDRAID.BUFF_INFO, false, true);
		SoundManager.Play("srb_se_click", false, null, false);
	}

	//----------------------------------------------
	// 勝利
	//----------------------------------------------
	public void CloseWin()
	{
		if ( isWindowActive(WINDOW_GUILDRAID.RISULT) == false )
		{
			return;
		}
		SetActiveWindow(WINDOW_GUILDRAID.RISULT, false, true);
		SoundManager.Play("srb_se_click", false, null, false);
	}

	//----------------------------------------------
	// 警告
	//----------------------------------------------
	public void CloseCheck()
	{
		// The dialog cannot be dismissed while a request is in flight, so ProjectUpdate still
		// finds it open when the reply arrives.
		if ( DataManager.IsUpdating() )
		{
			return;
		}
		if ( isWindowActive(WINDOW_GUILDRAID.CHECK) == false )
		{
			return;
		}
		SetActiveWindow(WINDOW_GUILDRAID.CHECK, false, true);
		SoundManager.Play("srb_se_click", false, null, false);
	}

	//----------------------------------------------
	// 戦闘記録
	//----------------------------------------------
	public void CloseLog()
	{
		if ( isWindowActive(WINDOW_GUILDRAID.BATTLE_LOG) == false )
		{
			return;
		}
		SetActiveWindow(WINDOW_GUILDRAID.BATTLE_LOG, false, true);
		SoundManager.Play("srb_se_click", false, null, false);
	}

	//----------------------------------------------
	// ボスリロードパネル
	//----------------------------------------------
	public void ClickChangeBossReserve()
	{
		// Switches the reload window to reserve mode; only the bars, cost labels and mode toggles
		// are refreshed, while titles, colours and texts keep the values from the last
		// UpdateReloadData call.
		UpdateReloadDispData(true);
		SoundManager.Play("srb_se_click", false, null, false);
	}
	public void ClickChangeBossReload()
	{
		UpdateReloadDispData(false);
		SoundManager.Play("srb_se_click", false, null, false);
	}
	/// <summary>
	/// Handles a tap on a rank bar. The bar id maps to list[Count-1-id]; for example, with 5 ranks,
	/// bar 0 is list[4]. Locked bars are ignored, and in reserve mode the already reserved rank is
	/// ignored too.
	/// </summary>
	public void ClickReloadBar(GameObject obj)
	{
		int index = obj.GetComponent<BsGUIButtonCommonParam>().id;
		bool disable = obj.GetComponent<BsGUIButtonCommonParam>().check;
		List<EventGuildRaidManager.EnemyMst> list = guildRaidManager.getEnemyMstList();
		int listIndex = list.Count -1 - index;

		if ( isReserve )
		{
			// The reserved rank's list index is its innerLevel minus one; for example, next
			// innerLevel 3 gives index 2, which is bar Count-3.
			int maxIndex = guildRaidManager.getnNextEnemyInnerLevel()-1;
			disable = disable || listIndex == maxIndex;
		}
		if ( disable )
		{
			return;
		}

		EventGuildRaidManager.EnemyMst inData = list[listIndex];
		// The change is allowed when it is free, when in reserve mode, or when points cover the
		// cost; for example, 100 points against a cost of 120 leaves -20, so a paid retire is
		// refused with a message.
		bool isEnough = guildRaidManager.isNoCostChange();
		isEnough = isEnough || isReserve;
		isEnough = isEnough || guildRaidManager.getRaidPoint() - inData.needRaidPoint >= 0;
		int nowLv = 0;
		if ( isReserve )
		{
			// In reserve mode, the "before" rank is the display level of the entry whose
			// innerLevel equals the next boss; if no entry matches, it stays 0.
			foreach ( EventGuildRaidManager.EnemyMst listData in guildRaidManager.getEnemyMstList() )
			{
				if ( listData.innerLevel == guildRaidManager.getnNextEnemyInnerLevel() )
				{
					nowLv = listData.dispLevel;
					break;
				}
			}
		}
		else
		{
			// With no current boss, the confirmation shows 0 as the current level.
			nowLv = guildRaidManager.getCurrentEnemy() != null ? guildRaidManager.getCurrentEnemy().mstData.dispLevel : 0;
		}

		if ( isEnough )
		{
			// isFirst is true only for a free retire; the point balance shown after the change is
			// points minus cost, and SetCheckInfo stores whether it is negative.
			SetCheckInfo(isReserve, !isReserve && guildRaidManager.isNoCostChange(), nowLv, inData.dispLevel, guildRaidManager.getRaidPoint(), guildRaidManager.getRaidPoint() - inData.needRaidPoint, guildRaidManager.getCurrentEnemy() != null);
			SetActiveWindow(WINDOW_GUILDRAID.CHECK, true, true);
			// The selection is stored only when the dialog opens; ClickCheck sends whatever was
			// last stored.
			selectLv = inData.innerLevel;
		}
		else
		{
			CmnWindow.GetInstance().SetWindowContents(true, "確認", "赤のコードが不足しているため\n変更できません", CmnWindow.BUTTON_TYPE.BUTTON_TYPE_OK, true);
		}
		SoundManager.Play("srb_se_click", false, null, false);
	}
	public void ClickCheck()
	{
		// Ignoring taps during an update stops a second request from being sent before the first
		// reply.
		if ( DataManager.IsUpdating() )
		{
			return;
		}
		if ( isReserve )
		{
			guildRaidManager.RequestChangeNextEnemy(selectLv);
		}
		else
		{
			guildRaidManager.RequestChangeNowEnemy(selectLv);
		}
		// ProjectUpdate's CHECK case picks this up and waits for DataManager to finish before
		// closing dialogs.
		isReloadRequest = true;
		SoundManager.Play("srb_se_click", false, null, false);
	}
	public void ClickReloadItemDisp()
	{
		if ( DataManager.IsUpdating() )
		{
			return;
		}
		// Toggles the reward icon panel of the reload window on and off.
		GameObject list = ProjectUtil.findObj(windowTrf[(int)WINDOW_GUILDRAID.BOSS_RELOAD], "item_base").gameObject;
		list.SetActive(!list.activeSelf);
		SoundManager.Play("srb_se_click", false, null, false);
	}

	//----------------------------------------------
	// Buff
	//----------------------------------------------
	public void BuffTabButton(GameObject obj)
	{
		BUFF_TYPE type = (BUFF_TYPE)obj.GetComponent<BsGUIButtonCommonParam>().id;
		// Tapping the already shown tab does nothing and plays no sound.
		if ( nowBuffType == type )
		{
			return;
		}
		ChangeBuffDisp(type);
		SoundManager.Play("srb_se_click", false, null, false);
	}

	//----------------------------------------------
	// BattleLog
	//----------------------------------------------
	public void LogTabButton(GameObject obj)
	{
		// Re-selecting the current log tab is ignored; otherwise the list is rebuilt while the
		// total/max choice is kept.
		int index = obj.GetComponent<BsGUIButtonCommonParam>().id;
		if ( logCurrent == index )
		{
			return;
		}
		SetLogData(index, isTotal);
		SoundManager.Play("srb_se_click", false, null, false);
	}
	public void LogDamageTabButton(GameObject obj)
	{
		// Rebuilds the current tab with the other ranking key, unless that key is already shown.
		bool totalDispCheck = obj.GetComponent<BsGUIButtonCommonParam>().check;
		if ( isTotal == totalDispCheck )
		{
			return;
		}
		SetLogData(logCurrent, totalDispCheck);
		SoundManager.Play("srb_se_click", false, null, false);
	}

	/// <summary>
	/// Only raises the flag; AnimeSeq applies it on its next step if a cut-in is in its waiting
	/// state.
	/// </summary>
	public void ClickAuthReady()
	{
		skipAnime = true;
	}


	public void SetActive(bool isActive)
	{
		gameObject.SetActive( isActive );
	}
	/// <summary>
	/// Uses activeSelf, so unlike isWindowActive a window in the middle of its close animation
	/// still counts as open; null slots are skipped.
	/// </summary>
	public bool IsActiveWindow()
	{
		bool result = false;
		foreach ( Transform trf in windowTrf )
		{
			if ( trf == null )
			{
				continue;
			}
			result |= trf.gameObject.activeSelf;
		}
		return result;
	}

	/// <summary>
	/// Opens or closes one window. ANIMATION, BUFF_INFO, BATTLE_LOG and BOSS_RELOAD always switch
	/// instantly whatever isAnim says; the others can play open or close clips.
	/// </summary>
	public virtual void SetActiveWindow(
		WINDOW_GUILDRAID inType,
		bool isActive,
		bool isAnim = true
	) {
		if ( inType == WINDOW_GUILDRAID.ANIMATION )
		{
			isAnim = false;
		}
		if ( inType == WINDOW_GUILDRAID.BUFF_INFO )
		{
			isAnim = false;
		}
		if ( inType == WINDOW_GUILDRAID.BATTLE_LOG )
		{
			isAnim = false;//アニメーションの仕込みができていない
		}
		if ( inType == WINDOW_GUILDRAID.BOSS_RELOAD )
		{
			isAnim = false;//アニメーションの仕込みができていない
		}

		int index = (int)inType;
		// Clearing the pending-close flag first means reopening a window during its close
		// animation cancels the deactivation ProjectUpdate would otherwise do.
		isOutAnim[index] = false;
		if ( isAnim == false )
		{
			if ( windowTrf[index] != null )
			{
				windowTrf[index].gameObject.SetActive(isActive);
				switch ( (WINDOW_GUILDRAID)inType )
				{
				case WINDOW_GUILDRAID.BOSS_RELOAD:
					scrollCtrl.SetActive(isActive);
					break;
				default:
					break;
				}
			}
		}
		else
		{
			// Opening with animation activates the window at once and plays the shared open clip
			// and sound for BOSS_INFO, RISULT and CHECK.
			if ( isActive )
			{
				windowTrf[index].gameObject.SetActive(true);
				switch ( inType )
				{
				case WINDOW_GUILDRAID.BOSS_RELOAD:
					anim[index].Play("cmn_window_open_black");
					scrollCtrl.SetActive(true);
					SoundManager.Play("srb_se_dialog_disp", false, null, false);
					break;
				case WINDOW_GUILDRAID.BOSS_INFO:
				case WINDOW_GUILDRAID.RISULT:
				case WINDOW_GUILDRAID.CHECK:
					anim[index].Play("cmn_window_open_black");
					SoundManager.Play("srb_se_dialog_disp", false, null, false);
					break;
				default:
					break;
				}
			}
			else
			{
				//要望の窓エフェクトに置き換え
				switch ( inType )
				{
				case WINDOW_GUILDRAID.BOSS_RELOAD:
					anim[index].Play("cmn_window_close_black");
					SoundManager.Play("srb_se_dialog_close", false, null, false);
					break;
				case WINDOW_GUILDRAID.BOSS_INFO:
				case WINDOW_GUILDRAID.RISULT:
					anim[index].Play("cmn_window_close_black");
					SoundManager.Play("srb_se_dialog_close", false, null, false);
					isOutAnim[index] = true;
					break;
				default:
					break;
				}
				isOutAnim[index] = true;
			}
		}
		// Closing BOSS_INFO drops a pending boss-info texture; opening it asks again for an image
		// not yet applied. Other windows leave the request alone.
		if ( inType == WINDOW_GUILDRAID.BOSS_INFO )
		{
			isReqBossInfoTex = isActive && !string.IsNullOrEmpty(bossInfoTexPath) && (bossInfoTex.mainTexture == null);
		}

		// The battle-log scroll view follows the window's visibility.
		switch(inType)
		{
		case WINDOW_GUILDRAID.BATTLE_LOG:	//アニメーションの仕込みができていない
			logScrollCtrl.SetActive(isActive);
			break;
		case WINDOW_GUILDRAID.BOSS_RELOAD:	//アニメーションの仕込みができていない
		default:
			break;
		}
	}

	/// <summary>
	/// Fills the boss-info window: HP, name, attribute icon, image and item list. RED, GREEN and
	/// BLUE each set an icon; any other attribute leaves the previous sprite.
	/// </summary>
	public void SetDataBossInfo(int mhp, string name, CharController.ATTRIBUTE attr, string image, List<ProtocolItemData> itemList)
	{
		UILabel label;
		label = ProjectUtil.findObj(windowTrf[0], "num_enemyhp").GetComponent<UILabel>();
		label.text = mhp.ToString();
		label = ProjectUtil.findObj(windowTrf[0], "txt_enemyname").GetComponent<UILabel>();
		label.text = name;

		bossInfoTexPath = image;
		// No load is started here. If the bundle is not loaded yet, the texture is cleared and
		// ProjectUpdate applies it once CheckAssetBundleLoaded reports the path loaded while the
		// window is shown.
		if ( AssetUtil.CheckAssetBundleLoaded(bossInfoTexPath) )
		{
			object assetData = AssetUtil.GetAssetBundle(bossInfoTexPath);
			bossInfoTex.mainTexture = assetData != null ? assetData as Texture : null;
			isReqBossInfoTex = false;
		}
		else
		{
			bossInfoTex.mainTexture = null;
			isReqBossInfoTex = true;
		}
		switch ( attr )
		{
		case CharController.ATTRIBUTE.RED:
			bossInfoTex.transform.Find("img_attribute").GetComponent<UISprite>().spriteName = "icon_atr_r";
			break;
		case CharController.ATTRIBUTE.GREEN:
			bossInfoTex.transform.Find("img_attribute").GetComponent<UISprite>().spriteName = "icon_atr_g";
			break;
		case CharController.ATTRIBUTE.BLUE:
			bossInfoTex.transform.Find("img_attribute").GetComponent<UISprite>().spriteName = "icon_atr_b";
			break;
		}
		label = ProjectUtil.findObj(windowTrf[0], "txt_itemname").GetComponent<UILabel>();
		string itemDisp = string.Empty;
		// Each item becomes one line of the form "・name×count" ending in a newline; a null or
		// empty list leaves the label empty.
		if ( itemList != null )
		{
			foreach ( var item in itemList )
			{
				itemDisp += "・";
				itemDisp += ItemUtil.GetItemModel(item.itemId).GetItemName();
				itemDisp += "×";
				itemDisp += item.num.ToString();
				itemDisp += "\n";
			}
		}
		label.text = itemDisp;
	}

	/// <summary>
	/// Rebuilds the reload window for one mode: bar count, rows, title, point total, boss image,
	/// texts and colours. A null enemy list is logged and nothing changes.
	/// </summary>
	public void UpdateReloadData(bool isReserve)
	{
		List<EventGuildRaidManager.EnemyMst> list = guildRaidManager.getEnemyMstList();
		if ( list == null )
		{
			Debug.LogError("敵リスト情報が不足しています");
			return;
		}
		//数の調整
		if ( scrollCtrl.GetObjNum() > list.Count )
		{
			scrollCtrl.Clear();
		}
		// Each new bar is named by its 1-based count and given a 0-based id; for example, 3 ranks
		// and no bars give bar_01 to bar_03 with ids 0 to 2.
		while ( scrollCtrl.GetObjNum() < list.Count )
		{
			GameObject obj = AssetUtil.InstantiateAssetBundle("GuildRaid_Bar");
			scrollCtrl.Add(obj);
			obj.name = "bar_" + scrollCtrl.GetObjNum().ToString("D2");
			obj.AddComponent<NGUIOnClick>().add(ClickReloadBar);
			BsGUIButtonCommonParam button = obj.AddComponent<BsGUIButtonCommonParam>();
			button.id = scrollCtrl.GetObjNum() - 1;
		}

		// Row contents and mode are set before the title and texts below, which read the isReserve
		// parameter, not the field.
		UpdateReloadDispData(isReserve);

		Transform trf;
		trf	= ProjectUtil.findObj(windowTrf[(int)WINDOW_GUILDRAID.BOSS_RELOAD], "titlebase");
		string rel = isReserve ? "召喚ボス設定" : "リタイア";
		trf.Find("label_info").GetComponent<UILabel>().text = rel;
		trf	= ProjectUtil.findObj(windowTrf[(int)WINDOW_GUILDRAID.BOSS_RELOAD], "num_raidpoint");
		trf.GetComponent<UILabel>().text = guildRaidManager.getRaidPoint().ToString();

		// ボス情報
		QuestData questData = phaseManager.QuestList[guildRaidManager.getEnemyMstList()[0].questId];
		reloadInfoTexPath = questData.chapter.texPath;
		// An empty path keeps the previous texture; if the bundle is already loading, no branch
		// runs and the pending flag keeps its old value.
		if ( string.IsNullOrEmpty(reloadInfoTexPath) )
		{
		}
		else if ( AssetUtil.CheckAssetBundleLoaded(reloadInfoTexPath) )
		{
			object assetData = AssetUtil.GetAssetBundle(reloadInfoTexPath);
			reloadInfoTex.mainTexture = assetData != null ? assetData as Texture : null;
			isReqReloadInfoTex = false;
		}
		else if ( !AssetUtil.IsLoadingAssetBundle(reloadInfoTexPath) )
		{
			// Starts the load under the SceneBattleSelector owner and lets ProjectUpdate apply the
			// texture when it completes.
			AssetUtil.LoadAssetBundle(reloadInfoTexPath, AssetManager.OWNER.SceneBattleSelector, 3);
			reloadInfoTex.mainTexture = null;
			isReqReloadInfoTex = true;
		}

		string coment0 = string.Empty;
		string coment3 = string.Empty;

		// Reserve mode uses blue backgrounds with a dark outline on the labels; retire mode uses
		// red with a dark red outline, along with different explanatory texts.
		if ( isReserve )
		{
			rel = "次回召喚させるボスのランクを選択することが出来ます";
			coment0 = "※最も高いランク選択時、ボスを倒すと自動で次のランクが選択されます";
			coment3 = "次回召喚させたいランクを選択してください";

			UISprite spr = ProjectUtil.findObj(windowTrf[(int)WINDOW_GUILDRAID.BOSS_RELOAD], "base").Find("txtbase").GetComponent<UISprite>();
			Color color;
			ColorUtility.TryParseHtmlString("#0095FFFF", out color);
			spr.color = color;
			spr = ProjectUtil.findObj(windowTrf[(int)WINDOW_GUILDRAID.BOSS_RELOAD], "titlebase").GetComponent<UISprite>();
			spr.color = color;
			UILabel label = ProjectUtil.findObj(windowTrf[(int)WINDOW_GUILDRAID.BOSS_RELOAD], "titlebase").Find("label_info").GetComponent<UILabel>();
			ColorUtility.TryParseHtmlString("#071A34FF", out color);
			label.effectColor = color;
			label = ProjectUtil.findObj(windowTrf[(int)WINDOW_GUILDRAID.BOSS_RELOAD], "txtbase").Find("txt_titel").GetComponent<UILabel>();
			label.effectColor = color;
		}
		else
		{
			rel = "現在のボスをリタイアし、再度召喚できます\n";
			rel = rel + "すでに挑戦済みのランクのみ選択可能です";
			coment0 = "※各ランク初回のみ赤のコードを消費せず再召喚できます";
			coment0 = coment0 + "\n※リタイアすると報酬は受け取れませんのでご注意ください";
			coment3 = "再召喚するランクを選択してください";

			UISprite spr = ProjectUtil.findObj(windowTrf[(int)WINDOW_GUILDRAID.BOSS_RELOAD], "base").Find("txtbase").GetComponent<UISprite>();
			Color color;
			ColorUtility.TryParseHtmlString("#FF0000FF", out color);
			spr.color = color;
			spr = ProjectUtil.findObj(windowTrf[(int)WINDOW_GUILDRAID.BOSS_RELOAD], "titlebase").GetComponent<UISprite>();
			spr.color = color;
			UILabel label = ProjectUtil.findObj(windowTrf[(int)WINDOW_GUILDRAID.BOSS_RELOAD], "titlebase").Find("label_info").GetComponent<UILabel>();
			ColorUtility.TryParseHtmlString("#330606FF", out color);
			label.effectColor = color;
			label = ProjectUtil.findObj(windowTrf[(int)WINDOW_GUILDRAID.BOSS_RELOAD], "txtbase").Find("txt_titel").GetComponent<UILabel>();
			label.effectColor = color;
		}
		trf = ProjectUtil.findObj(windowTrf[(int)WINDOW_GUILDRAID.BOSS_RELOAD], "txt_coment");
		trf.GetComponent<UILabel>().text = rel;
		trf = ProjectUtil.findObj(windowTrf[(int)WINDOW_GUILDRAID.BOSS_RELOAD], "txt_coment2");
		trf.GetComponent<UILabel>().text = coment0;
		trf = ProjectUtil.findObj(windowTrf[(int)WINDOW_GUILDRAID.BOSS_RELOAD], "txtbase");
		trf.Find("txt_titel").GetComponent<UILabel>().text = coment3;
	}
	/// <summary>
	/// Refreshes every bar for one mode and records the mode in isReserve. innerLevels are 1-based,
	/// so both limits are reduced by one to become list indexes.
	/// </summary>
	private void UpdateReloadDispData(bool inReserve)
	{
		List<EventGuildRaidManager.EnemyMst> list = guildRaidManager.getEnemyMstList();
		if ( list == null )
		{
			Debug.LogError("敵リスト情報が不足しています");
			return;
		}

		int maxIndex = 0;
		int nowIndex = 0;
		if ( inReserve )
		{
			maxIndex = guildRaidManager.getNextChangeEnableInnerLevel();
			nowIndex = guildRaidManager.getnNextEnemyInnerLevel();
		}
		else
		{
			maxIndex = guildRaidManager.getNowChangeEnableInnerLevel();
			// In retire mode with no current boss, level 1 (index 0) counts as current.
			nowIndex = guildRaidManager.getCurrentEnemy() != null ? guildRaidManager.getCurrentEnemy().mstData.innerLevel : 1;
		}
		maxIndex--;
		nowIndex--;

		for ( int i=0; i<scrollCtrl.GetObjNum(); i++ )
		{
			Transform trf = scrollCtrl.GetObj(i).transform;
			if ( i < list.Count )
			{
				trf.gameObject.SetActive(true);
				int listIndex = list.Count -1 - i;
				EventGuildRaidManager.EnemyMst inData = list[listIndex];

				// A rank above the unlocked limit is locked; for example, with 5 ranks and an
				// unlocked innerLevel of 3 (index 2), bars 0 and 1 (list[4], list[3]) are locked
				// and bar 2 (list[2]) is open.
				bool check = (maxIndex < listIndex);
				ProjectUtil.findObj(trf, "mark_lock").gameObject.SetActive(check);
				trf.gameObject.GetComponent<BsGUIButtonCommonParam>().check = check;
				ProjectUtil.findObj(trf, "txt_current").gameObject.SetActive(nowIndex == listIndex);
				ProjectUtil.findObj(trf, "challange").gameObject.SetActive(false);
				// If no row matches the current level, currentIndex keeps its previous value.
				if ( nowIndex == listIndex )
				{
					currentIndex = i;
				}

				ProjectUtil.findObj(trf, "num_level").GetComponent<UILabel>().text	= inData.dispLevel.ToString();
				ProjectUtil.findObj(trf, "num_maxhp").GetComponent<UILabel>().text	= inData.maxHp.ToString();
				string cost = string.Empty;
				// A free retire shows a cost of 0; an unaffordable cost is wrapped in NGUI colour
				// tags so it appears red.
				if ( !inReserve && guildRaidManager.isNoCostChange() )
				{
					cost = "0";
				}
				else if ( guildRaidManager.getRaidPoint() - inData.needRaidPoint < 0 )
				{
					cost += "[FF0000]";
					cost += inData.needRaidPoint.ToString();
					cost += "[-]";
				}
				else
				{
					cost += inData.needRaidPoint.ToString();
				}
				ProjectUtil.findObj(trf, "num_raidpoint").GetComponent<UILabel>().text = cost;
			}
			else
			{
				trf.gameObject.SetActive(false);
			}
		}
		// After recounting the active bars, the view scrolls to the current rank;
		// UpdateCurrentDisp clears bar 0's highlight, which the loop already hid, and highlights
		// the current bar.
		scrollCtrl.CalcActiveObjNum();
		scrollCtrl.SetPositionIndex(currentIndex);
		UpdateCurrentDisp(0, currentIndex);
		ProjectUtil.findObj(windowTrf[(int)WINDOW_GUILDRAID.BOSS_RELOAD], "Btn_ok").GetComponent<NGUIToggle>().set(inReserve);
		ProjectUtil.findObj(windowTrf[(int)WINDOW_GUILDRAID.BOSS_RELOAD], "Btn_retire").GetComponent<NGUIToggle>().set(!inReserve);
		// Assigned last, so the loop above depends only on the inReserve parameter.
		isReserve = inReserve;
	}
	/// <summary>
	/// Moves the "challange" highlight from bar oldNum to bar newNum (both must be valid bar
	/// indexes) and shows reward icons for the rank on newNum.
	/// </summary>
	private void UpdateCurrentDisp(int oldNum, int newNum)
	{
		GameObject			obj; 
		Transform			challange_base; 
		EventGuildRaidManager.EnemyMst	select;
		List<EventGuildRaidManager.EnemyMst>	list = guildRaidManager.getEnemyMstList();

		obj = scrollCtrl.GetObj(oldNum);
		challange_base = ProjectUtil.findObj(obj.transform, "challange");
		challange_base.gameObject.SetActive(false);

		obj = scrollCtrl.GetObj(newNum);
		challange_base = ProjectUtil.findObj(obj.transform, "challange");
		challange_base.gameObject.SetActive(true);
		select = list[list.Count -1 - newNum];

		challange_base = ProjectUtil.findObj(windowTrf[(int)WINDOW_GUILDRAID.BOSS_RELOAD], "item_base");
		// There are five icon slots, Img_itemicon01 to 05; slots past the reward count are hidden,
		// and rewards past the fifth are not shown.
		for ( int i=0; i<5; ++i )
		{
			if ( i < select.rewardList.Count )
			{
				ProjectUtil.findObj(challange_base, "Img_itemicon" + (i+1).ToString("D2")).gameObject.SetActive(true);
				ProtocolItemData rewardData = select.rewardList[i];
				ItemModel item		= ItemUtil.GetItemModel(rewardData.itemId);
				ItemIcon.setItemIcon(ProjectUtil.findObj(challange_base, "Img_itemicon" + (i+1).ToString("D2")), item);
			}
			else
			{
				ProjectUtil.findObj(challange_base, "Img_itemicon" + (i+1).ToString("D2")).gameObject.SetActive(false);
			}
		}
	}
	/// <summary>
	/// Fills the confirmation dialog. txt_info2 appears only for a free change, txt_info3 only in
	/// reserve mode with no boss present, and the point block only for a paid retire.
	/// </summary>
	private void SetCheckInfo(bool inReserve, bool isFirst, int beforeLv, int afterLv, int beforePt, int afterPt, bool isExist)
	{
		Transform trf;
		trf = windowTrf[(int)WINDOW_GUILDRAID.CHECK];
		
		string info = inReserve ? "次に召喚するボスのランクを変更しますか？" : "現在出現中のボスとの戦闘を終了し\n再召喚しますか？";
		ProjectUtil.findObj(trf, "txt_info1").GetComponent<UILabel>().text = info;
		ProjectUtil.findObj(trf, "txt_info2").gameObject.SetActive(isFirst);
		ProjectUtil.findObj(trf, "txt_info3").gameObject.SetActive(inReserve && !isExist);
		Transform level  = ProjectUtil.findObj(trf, "changelevel");
		ProjectUtil.findObj(level, "num_before").GetComponent<UILabel>().text = beforeLv.ToString();
		ProjectUtil.findObj(level, "num_after").GetComponent<UILabel>().text = afterLv.ToString();

		Transform point = ProjectUtil.findObj(trf, "usepoint");
		point.gameObject.SetActive(!inReserve && !isFirst);
		ProjectUtil.findObj(point, "num_before").GetComponent<UILabel>().text = beforePt.ToString() + "pt";
		ProjectUtil.findObj(point, "num_after").GetComponent<UILabel>().text = afterPt.ToString() + "pt";
		// Stored for ProjectUpdate, which uses it to decide whether a finished reserve request
		// closes the reload window.
		isEnough = afterPt >= 0;
	}

	//----------------------------------------------
	// Buff
	//----------------------------------------------
	public void UpdateBuffInfo()
	{
		Transform trf = windowTrf[(int)WINDOW_GUILDRAID.BUFF_INFO];

		GuildBasicManager manager = DataManager.getGuildBasicManager();
		GuildTowerUpParam upParam = manager.caclJoinGuildTowerUpParam(0);

		//施設クリアボーナス
		GuildTowerUpParam.Ratio ratio = upParam.facilityModClearBonus;
		Transform infoGuild = ProjectUtil.findObj(trf, "Guild");
		// Ratios are divided by 10 and shown with one decimal; for example, 25 is shown as
		// "＋2.5%".
		ProjectUtil.findObj(infoGuild, "num_statusup_hp").GetComponent<UILabel>().text = "＋" + (ratio.hp/10.0f).ToString("f1") + "%";
		ProjectUtil.findObj(infoGuild, "num_statusup_atk").GetComponent<UILabel>().text = "＋" + (ratio.physicsAttack/10.0f).ToString("f1") + "%";
		ProjectUtil.findObj(infoGuild, "num_statusup_guard").GetComponent<UILabel>().text = "＋" + (ratio.physicsDefence/10.0f).ToString("f1") + "%";
		ProjectUtil.findObj(infoGuild, "num_statusup_m_atk").GetComponent<UILabel>().text = "＋" + (ratio.magicAttack/10.0f).ToString("f1") + "%";
		ProjectUtil.findObj(infoGuild, "num_statusup_m_guard").GetComponent<UILabel>().text = "＋" + (ratio.magicDefence/10.0f).ToString("f1") + "%";

		//ラウンドテーブルボーナス
		ratio = upParam.roundTable;
		Transform infoTable = ProjectUtil.findObj(trf, "TableInfo");
		Transform tableInfo = ProjectUtil.findObj(infoTable, "tableinfo_top");
		if ( tableInfo != null )
		{
			// Bonuses above zero fill up to three slots in the fixed order HP, physical attack,
			// magic attack, physical defence, magic defence. The counter keeps rising past three,
			// but only three slots exist; for example, HP 0, attack 30, magic 10, defence 5 gives
			// 物理 +3.0%, 魔法 +1.0%, 物防 +0.5%.
			int currentBonus = 0;
			if ( ratio.hp > 0 )
			{
				currentBonus++;
				if ( currentBonus <= 3 )
				{
					ProjectUtil.findObj(infoTable, "txt_status" + currentBonus.ToString("D2")).GetComponent<UILabel>().text = "HP";
					ProjectUtil.findObj(infoTable, "num_statusup" + currentBonus.ToString("D2")).GetComponent<UILabel>().text = "＋" + (ratio.hp/10.0f).ToString("f1") + "%";
				}
			}
			if ( ratio.physicsAttack > 0 )
			{
				currentBonus++;
				if ( currentBonus <= 3 )
				{
					ProjectUtil.findObj(infoTable, "txt_status" + currentBonus.ToString("D2")).GetComponent<UILabel>().text = "物理";
					ProjectUtil.findObj(infoTable, "num_statusup" + currentBonus.ToString("D2")).GetComponent<UILabel>().text = "＋" + (ratio.physicsAttack/10.0f).ToString("f1") + "%";
				}
			}
			if ( ratio.magicAttack > 0 )
			{
				currentBonus++;
				if ( currentBonus <= 3 )
				{
					ProjectUtil.findObj(infoTable, "txt_status" + currentBonus.ToString("D2")).GetComponent<UILabel>().text = "魔法";
					ProjectUtil.findObj(infoTable, "num_statusup" + currentBonus.ToString("D2")).GetComponent<UILabel>().text = "＋" + (ratio.magicAttack/10.0f).ToString("f1") + "%";
				}
			}
			if ( ratio.physicsDefence > 0 )
			{
				currentBonus++;
				if ( currentBonus <= 3 )
				{
					ProjectUtil.findObj(infoTable, "txt_status" + currentBonus.ToString("D2")).GetComponent<UILabel>().text = "物防";
					ProjectUtil.findObj(infoTable, "num_statusup" + currentBonus.ToString("D2")).GetComponent<UILabel>().text = "＋" + (ratio.physicsDefence/10.0f).ToString("f1") + "%";
				}
			}
			if ( ratio.magicDefence > 0 )
			{
				currentBonus++;
				if ( currentBonus <= 3 )
				{
					ProjectUtil.findObj(infoTable, "txt_status" + currentBonus.ToString("D2")).GetComponent<UILabel>().text = "魔防";
					ProjectUtil.findObj(infoTable, "num_statusup" + currentBonus.ToString("D2")).GetComponent<UILabel>().text = "＋" + (ratio.magicDefence/10.0f).ToString("f1") + "%";
				}
			}
			// Shows slot n only when at least n bonuses were found.
			ProjectUtil.findObj(infoTable, "txt_status01").gameObject.SetActive(currentBonus > 0);
			ProjectUtil.findObj(infoTable, "num_statusup01").gameObject.SetActive(currentBonus > 0);
			ProjectUtil.findObj(infoTable, "txt_status02").gameObject.SetActive(currentBonus > 1);
			ProjectUtil.findObj(infoTable, "num_statusup02").gameObject.SetActive(currentBonus > 1);
			ProjectUtil.findObj(infoTable, "txt_status03").gameObject.SetActive(currentBonus > 2);
			ProjectUtil.findObj(infoTable, "num_statusup03").gameObject.SetActive(currentBonus > 2);

			//テーブルの情報取得
			GuildRoundTable roundTable = manager.getJoinGuildBaseData().mineInfo.guildRoundTable;
			int totalTable = roundTable.tableComplete.Count;
			int completeTable = 0;
			// The ring is divided evenly; for example, 6 tables give 60 degrees each, and zero
			// tables give 0 so nothing is divided by zero.
			float baseAngle = totalTable > 0 ? 360.0f / (float)totalTable : 0.0f;
			float currentAngle = 0.0f;

			// 背景の機械
			GameObject centerObj = ProjectUtil.findObj(infoTable, "tableinfo_center").gameObject;
			centerObj.GetComponent<UISprite>().spriteName = string.Empty;// 外側のゲージを非表示モードで置いてしまうので
			// The template position is made relative to the centre object, because every copy is
			// parented under a root sitting on that centre.
			Vector3 adjust = tableInfo.localPosition - centerObj.transform.localPosition;
			tableInfo.localPosition = adjust;

			// ベース(雰囲気を出すらしい)
			int objNo = 0;
			// Each table gets a root rotated by -angle holding a copy rotated by +angle. The
			// copy's offset swings around the centre while the two rotations cancel, leaving the
			// sprite upright. Tables with a non-empty list use the active sprite and are counted
			// as complete.
			foreach ( List<string> valueList in roundTable.tableComplete )
			{
				bool isOpen = false;
				if ( valueList != null && valueList.Count > 0 )
				{
					isOpen = true;
					completeTable++;
				}
				Transform root = new GameObject(objNo.ToString()).transform;
				root.gameObject.layer = tableInfo.gameObject.layer;
				root.SetParent(centerObj.transform ,false);
				root.localEulerAngles = new Vector3(0, 0, -currentAngle);
				GameObject temp = GameObject.Instantiate(tableInfo.gameObject) as GameObject;
				temp.GetComponent<UISprite>().spriteName = isOpen ? "tableinfo_act_big" : "tableinfo_base";
				temp.SetActive(true);
				temp.transform.localEulerAngles = new Vector3(0, 0, currentAngle);
				ProjectUtil.SetLayer(temp, root.gameObject.layer);
				temp.transform.SetParent(root, false);
				currentAngle += baseAngle;
			}
			// The template is destroyed once all copies exist; this block runs only when
			// tableinfo_top is found.
			GameObject.Destroy(tableInfo.gameObject);

			// テキスト
			ProjectUtil.GetComponentFromObj<UILabel>(infoTable, "num_open").text = completeTable.ToString() + "/" + roundTable.tableSize.ToString();
			ProjectUtil.findObj(infoTable, "txt_open").gameObject.SetActive(completeTable > 0);
		}
		ChangeBuffDisp(BUFF_TYPE.HERO_CONDITION);
	}
	/// <summary>
	/// Shows exactly one panel and updates both tab toggles and nowBuffType to match.
	/// </summary>
	public virtual void ChangeBuffDisp(BUFF_TYPE inType)
	{
		nowBuffType = inType;
		bool isGuild = inType == BUFF_TYPE.GUILD_UP;
		bool isTable = inType == BUFF_TYPE.HERO_CONDITION;
		Transform trf = windowTrf[(int)WINDOW_GUILDRAID.BUFF_INFO];
		ProjectUtil.findObj(trf, "TableInfo").gameObject.SetActive(isTable);
		ProjectUtil.findObj(trf, "Guild").gameObject.SetActive(isGuild);
		tabList[(int)BUFF_TYPE.HERO_CONDITION].set(isTable);
		tabList[(int)BUFF_TYPE.GUILD_UP].set(isGuild);
	}
	//----------------------------------------------
	// 戦闘記録
	//----------------------------------------------
	public void UpdateBattleLog()
	{
		// Without history, only tab 0 (the current boss) stays visible.
		if ( guildRaidManager.getHistoryEnemyList() == null )
		{
			for ( int i=1; i<logTabNum; ++i )
			{
				tglLog[i].gameObject.SetActive(false);
			}
		}
		else
		{
			for ( int i=1; i<logTabNum; ++i )
			{
				int histIndex = i-1;
				if ( histIndex < guildRaidManager.getHistoryEnemyList().Count )
				{
					tglLog[i].gameObject.SetActive(true);
					// History tabs are labelled counting back from the kill number; for example,
					// with 12 kills, tabs 1 to 3 read "12体目", "11体目" and "10体目".
					int no = guildRaidManager.getKillNum() - histIndex;
					tglLog[i].transform.Find("txt_friend").GetComponent<UILabel>().text = no.ToString() + "体目";
				}
				else
				{
					tglLog[i].gameObject.SetActive(false);
				}
			}
		}
		// Every refresh returns to the current-boss tab with total damage selected.
		SetLogData(0, true);
	}
	/// <summary>
	/// Rebuilds the ranking for one tab and key, after first syncing logCurrent, isTotal and every
	/// toggle.
	/// </summary>
	private void SetLogData(int index, bool inTotal)
	{
		logCurrent = index;
		isTotal = inTotal;
		for ( int i=0; i<logTabNum; ++i )
		{
			tglLog[i].set(i == logCurrent);
		}
		tglTotal.set(isTotal);
		tglMax.set(!isTotal);

		Transform trf;
		trf = ProjectUtil.findObj(windowTrf[(int)WINDOW_GUILDRAID.BATTLE_LOG], "txt_category");
		trf.GetComponent<UILabel>().text = isTotal ? "累計ダメージ" : "最大ダメージ";
		logScrollCtrl.gameObject.SetActive(true);
		ProjectUtil.findObj(windowTrf[(int)WINDOW_GUILDRAID.BATTLE_LOG], "txt_none").gameObject.SetActive(false);

		// 累計・最大の集計
		List<EventGuildRaidManager.GuildMemberInfo> dataList = new List<EventGuildRaidManager.GuildMemberInfo>();
		// Tab 0 shows "none" and returns when there is no current boss or it has no members.
		if ( logCurrent == 0 )
		{
			if ( guildRaidManager.getCurrentEnemy() == null || guildRaidManager.getCurrentEnemy().memberList.Count == 0 )
			{
				logScrollCtrl.gameObject.SetActive(false);
				logScrollCtrl.Clear();
				ProjectUtil.findObj(windowTrf[(int)WINDOW_GUILDRAID.BATTLE_LOG], "txt_none").gameObject.SetActive(true);
				return;
			}
			else
			{
				dataList.AddRange(guildRaidManager.getCurrentEnemy().memberList);
			}
		}
		else
		{
			// History tabs read entry logCurrent-1; an empty member list shows "none" and
			// continues with an empty list into SetData.
			if ( guildRaidManager.getHistoryEnemyList()[logCurrent-1].memberList.Count > 0 )
			{
				dataList.AddRange(guildRaidManager.getHistoryEnemyList()[logCurrent-1].memberList);
			}
			else
			{
				logScrollCtrl.gameObject.SetActive(false);
				logScrollCtrl.Clear();
				ProjectUtil.findObj(windowTrf[(int)WINDOW_GUILDRAID.BATTLE_LOG], "txt_none").gameObject.SetActive(true);
			}
		}

		//Sort
		if ( isTotal )
		{
			// Sorted by damage from highest to lowest; ties go to the earlier updateTimeByTick.
			// For example, A with 500 damage at tick 10 and B with 500 at tick 5 gives B before A.
			dataList.Sort((data1, data2)=> {
				int result = data2.totalDamage - data1.totalDamage;
				if ( result == 0 )
				{
					DateTime dataTime1 = new DateTime(data1.updateTimeByTick);
					DateTime dataTime2 = new DateTime(data2.updateTimeByTick);
					result = dataTime1.CompareTo(dataTime2);
				}
				return result;
			});
		}
		else
		{
			dataList.Sort((data1, data2)=> {
				int result = data2.maxDamage - data1.maxDamage;
				if ( result == 0 )
				{
					DateTime dataTime1 = new DateTime(data1.updateTimeByTick);
					DateTime dataTime2 = new DateTime(data2.updateTimeByTick);
					result = dataTime1.CompareTo(dataTime2);
				}
				return result;

			});
		}

		// Rows are built from the template, then the list is recounted and scrolled back to the
		// top.
		logScrollCtrl.SetData(dataList, logBarTrf, isTotal);
		logScrollCtrl.CalcActiveObjNum();
		logScrollCtrl.SetPositionIndex(0);
	}

	//----------------------------------------------
	// アニメーション
	//----------------------------------------------
	public void StartAnime(ANIME_RQUEST_TYPE type, int inLv, string inName, int inCharId = 0)
	{
		if ( isWaitBackKey )
		{
			isWaitBackKey = false;
		}
		SetActiveWindow(WINDOW_GUILDRAID.ANIMATION, true);
		// ここは自前仕込み
		authEntry.transform.gameObject.SetActive(false);
		authDeath.transform.gameObject.SetActive(false);
		// Every rank uses the image of the first enemy master entry.
		authBossTexPath = guildRaidManager.getEnemyMstList()[0].image;

		switch ( type )
		{
		case ANIME_RQUEST_TYPE.ENTRY:
			{
				UILabel lab;
				lab = ProjectUtil.findObj(authEntry.transform, "num_hp").GetComponent<UILabel>();
				// An entry cut-in reads the current enemy's HP, so a current enemy must exist.
				lab.text = "HP:" + guildRaidManager.getCurrentEnemy().nowHp.ToString();
				lab = ProjectUtil.findObj(authEntry.transform, "num_level").GetComponent<UILabel>();
				lab.text = inLv.ToString();
				lab = ProjectUtil.findObj(authEntry.transform, "txt_bossname").GetComponent<UILabel>();
				lab.text = inName;
				
				if ( !AssetUtil.CheckAssetBundleLoaded(authBossTexPath) && !AssetUtil.IsLoadingAssetBundle(authBossTexPath) )
				{
					AssetUtil.LoadAssetBundle(authBossTexPath, AssetManager.OWNER.SceneBattleSelector, 3);
				}
				animeStep = ANIME_STATE.ENTRY;						// 再生
				
			}
			break;
		case ANIME_RQUEST_TYPE.DEATH:
			{
				UILabel lab;
				lab = ProjectUtil.findObj(authDeath.transform, "txt_enemylevel").GetComponent<UILabel>();
				lab.text = inLv.ToString();
				lab = ProjectUtil.findObj(authDeath.transform, "txt_charaname").GetComponent<UILabel>();
				lab.text = inName;

				if ( !AssetUtil.CheckAssetBundleLoaded(authBossTexPath) && !AssetUtil.IsLoadingAssetBundle(authBossTexPath) )
				{
					AssetUtil.LoadAssetBundle(authBossTexPath, AssetManager.OWNER.SceneBattleSelector, 3);
				}

				// CharID
				authCharTexPath = "Textures/CharImage/Scenario/card_scenario_" + inCharId.ToString("D4");
				if ( !AssetUtil.CheckAssetBundleLoaded(authCharTexPath) && !AssetUtil.IsLoadingAssetBundle(authCharTexPath) )
				{
					AssetUtil.LoadAssetBundle(authCharTexPath, AssetManager.OWNER.SceneBattleSelector, 3);
				}

				enemyLevel		= inLv;
				QuestData questData = phaseManager.QuestList[guildRaidManager.getEnemyMstList()[0].questId];
				// The name on the result window comes from the quest's first enemy id; without
				// enemies it keeps the previous name, while inName goes to the cut-in's character
				// name label.
				if ( questData != null && questData.enemyIdList != null && questData.enemyIdList.Count > 0 )
				{
					CharBaseData baseData	= ItemUtil.GetItemModel(questData.enemyIdList[0]) as CharBaseData;
					enemyName = baseData.charName;
				}

				animeStep = ANIME_STATE.DEATH;						// 再生
			}
			break;
		}
		// Reset last so taps made before this call do not skip the new cut-in.
		skipAnime = false;
	}
	/// <summary>
	/// Returns true when the back key was consumed. In order, it swallows the key while waiting,
	/// skips animations, then closes the first open window among result, boss info, buff, check,
	/// reload and log.
	/// </summary>
	public bool CheckBackKey()
	{
		bool result = false;
		if ( isWaitBackKey )
		{
			result = true;
		}
		else if ( IsAnimation() )
		{
			result = true;
			// This branch also runs while a window open/close clip plays, in which case only the
			// skip flag is raised.
			ClickAuthReady();
		}
		else if ( isWindowActive(WINDOW_GUILDRAID.RISULT) )
		{
			result = true;
			SetActiveWindow(WINDOW_GUILDRAID.RISULT, false, true);
		}
		else if ( isWindowActive(WINDOW_GUILDRAID.BOSS_INFO) )
		{
			result = true;
			SetActiveWindow(WINDOW_GUILDRAID.BOSS_INFO, false, true);
		}
		else if ( isWindowActive(WINDOW_GUILDRAID.BUFF_INFO) )
		{
			result = true;
			SetActiveWindow(WINDOW_GUILDRAID.BUFF_INFO, false, true);
		}
		else if ( isWindowActive(WINDOW_GUILDRAID.CHECK) )
		{
			result = true;
			// Closes the dialog directly, without the DataManager.IsUpdating check that CloseCheck
			// makes.
			SetActiveWindow(WINDOW_GUILDRAID.CHECK, false, true);
		}
		else if ( isWindowActive(WINDOW_GUILDRAID.BOSS_RELOAD) )
		{
			result = true;
			SetActiveWindow(WINDOW_GUILDRAID.BOSS_RELOAD, false, true);
		}
		else if ( isWindowActive(WINDOW_GUILDRAID.BATTLE_LOG) )
		{
			result = true;
			SetActiveWindow(WINDOW_GUILDRAID.BATTLE_LOG, false, true);
		}
		return result;
	}

	/// <summary>
	/// True while any window Animation plays or a cut-in step is not NONE.
	/// </summary>
	public bool IsAnimation()
	{
		bool result = false;
		for ( int i=0; i<windowNum; ++i )
		{
			if ( anim[i] == null )
			{
				continue;
			}
			result |= anim[i].isPlaying;
		}
		result |= !(animeStep == ANIME_STATE.NONE);
		return result;
	}

	//----------------------------------------------
	// パブリックメンバ変数
	//----------------------------------------------	
	public EventGuildRaidManager GuildRaidManager
	{
		set { this.guildRaidManager = value; }
	}
	public bool IsWaitBackKey
	{
		set { isWaitBackKey = value; }
	}
	public bool IsBoss
	{
		get { return isBoss; }
		set { isBoss = value; }
	}
	public EventGuildRaidManager.ReceiveReward RewardData
	{
		get { return rewardData; }
		set { rewardData = value; }
	}

	//----------------------------------------------
	// アニメーション処理
	//----------------------------------------------
	private void AnimeSeq()
	{
		switch ( animeStep )
		{
		case ANIME_STATE.NONE:
			SetActiveWindow(WINDOW_GUILDRAID.ANIMATION, false, true);
			skipAnime = false;
			break;
		case ANIME_STATE.ENTRY:								// Open開始待ち
			// Waits until no bundle owned by SceneBattleSelector is still loading, so the boss
			// texture requested in StartAnime is ready before the cut-in appears.
			if ( !AssetUtil.IsLoadingAssetBundle(AssetManager.OWNER.SceneBattleSelector) )
			{
				authEntry.transform.gameObject.SetActive(true);
				object assetData = AssetUtil.GetAssetBundle(authBossTexPath);
				ProjectUtil.findObj(authEntry.transform, "img_enemy").GetComponent<UITexture>().mainTexture = assetData != null ? assetData as Texture : null;
				authEntry.playTime = 0;
				authEntry.playLoop = false;
				authEntry.Play();
				SoundManager.Play("srb_se_event_raid_cutin", false, null, false);
				animeStep = ANIME_STATE.ENTRY_WAIT;
				skipAnime = false;
			}
			break;
		case ANIME_STATE.ENTRY_WAIT:							// アニメOpen中
			if ( skipAnime )
			{
				// Skipping jumps the cut-in to its out time instead of stopping it, so its closing
				// part still plays.
				authEntry.playTime = authEntry.playOutTime;
				skipAnime = false;
			}
			if ( !authEntry.IsPlaying() )
			{
				animeStep = ANIME_STATE.NONE;
			}
			break;
		case ANIME_STATE.DEATH:								// Open開始待ち
			// Sets both the boss texture and the character texture before playing the defeat
			// cut-in.
			if ( !AssetUtil.IsLoadingAssetBundle(AssetManager.OWNER.SceneBattleSelector) )
			{
				authDeath.transform.gameObject.SetActive(true);
				object assetData = AssetUtil.GetAssetBundle(authBossTexPath);
				ProjectUtil.findObj(authDeath.transform, "img_enemy").GetComponent<UITexture>().mainTexture = assetData != null ? assetData as Texture : null;
				assetData = AssetUtil.GetAssetBundle(authCharTexPath);
				CharUtil.setTex(charTex, assetData, null);
				authDeath.playTime = 0;
				authDeath.playLoop = false;
				authDeath.Play();
				SoundManager.Play("srb_se_event_raid_crushing", false, null, false);
				animeStep = ANIME_STATE.DEATH_WAIT;
				skipAnime = false;
			}
			break;
		case ANIME_STATE.DEATH_WAIT:							// アニメOpen中
			if ( skipAnime )
			{
				authDeath.playTime = authDeath.playOutTime;
				skipAnime = false;
			}
			if ( !authDeath.IsPlaying() )
			{
				// The result text is filled before the window opens, so its open clip already
				// shows final values; the cut-in window closes on the next step through NONE.
				UpdateDataRisult();
				SetActiveWindow(WINDOW_GUILDRAID.RISULT, true, true);

				animeStep = ANIME_STATE.NONE;
			}
			break;
		default:
			break;
		}
	}

	/// <summary>
	/// Fills the result window: defeated enemy, rank, point multiplier, reward lines and an
	/// optional damage-ranking reward.
	/// </summary>
	private void UpdateDataRisult()
	{
		Transform trf = windowTrf[(int)WINDOW_GUILDRAID.RISULT];
		UILabel lab;
		lab = ProjectUtil.findObj(trf, "txt_info01").GetComponent<UILabel>();
		lab.text = enemyName + "を撃破！";
		lab = ProjectUtil.findObj(trf, "txt_info02").GetComponent<UILabel>();
		lab.text = "Rank" + enemyLevel.ToString();

		int ratioData = DataManager.GetEventData().getBonusRatio2(TimeManager.Now, true);
		int addCoin = DataManager.getGuildBasicManager().getEventGuildRaidManager().getAddRaidCoinNum();
		if ( ratioData > 0 )
		{
			// ratioData is an extra percentage shown as a multiplier: 150 gives "2.5倍", 125 gives
			// "2.25倍", 5 gives "1.05倍", and 100 gives "2倍".
			string sRate = (1+(ratioData/100)).ToString("D");
			int num = ratioData%100;
			if ( num > 0 )
			{
				sRate += ".";
				if ( (num%10) == 0 )
				{
					sRate += (num/10).ToString("D");
				}
				else
				{
					sRate += num.ToString("D2");
				}
			}
			sRate += "倍";
			ProjectUtil.findObj(trf, "txt_number").GetComponent<UILabel>().text = sRate;
			ProjectUtil.findObj(trf, "pointup").gameObject.SetActive(true);
		}
		else
		{
			ProjectUtil.findObj(trf, "pointup").gameObject.SetActive(false);
		}

		// The label is cleared, then each reward appends one "・name×count" line by reading the
		// label back.
		ProjectUtil.findObj(trf, "txt_itemname").GetComponent<UILabel>().text = string.Empty;

		List<ProtocolItemData> rewardList = rewardData.rewardList;
		bool isAddRaidGet = false;
		for ( int i=0; i<rewardList.Count; ++i )
		{
			ItemModel item = ItemUtil.GetItemModel(rewardList[i].itemId);
			int num = rewardList[i].num;
			// Only the first entry with this item id is shown, with its count replaced by addCoin;
			// later entries with the same id are skipped.
			if ( rewardList[i].itemId == RAID_COIN_ITEM_ID )
			{
				if ( isAddRaidGet == true )
				{
					continue;
				}
				isAddRaidGet = true;
				num = addCoin;
			}
			string itemWork = item.GetItemName() + "×" + num.ToString();
			string itemDisp = ProjectUtil.findObj(trf, "txt_itemname").GetComponent<UILabel>().text;
			itemDisp = itemDisp + "・" + itemWork + "\n";
			ProjectUtil.findObj(trf, "txt_itemname").GetComponent<UILabel>().text = itemDisp;
		}

		// The ranking reward applies the same count substitution for that item id; when it is
		// disabled only its heading is hidden.
		if ( rewardData.isEnableReceiveRankingReward )
		{
			ProjectUtil.findObj(trf, "txt_label_present").gameObject.SetActive(true);
			ItemModel item = ItemUtil.GetItemModel(rewardData.damageRankingReward.itemId);
			int num = rewardData.damageRankingReward.num;
			if ( rewardData.damageRankingReward.itemId == RAID_COIN_ITEM_ID )
			{
				num = addCoin;
			}
			string itemWork = item.GetItemName() + "×" + num.ToString();
			ProjectUtil.findObj(trf, "txt_itemname_ranking").GetComponent<UILabel>().text = itemWork;
		}
		else
		{
			ProjectUtil.findObj(trf, "txt_label_present").gameObject.SetActive(false);
		}
	}
}
