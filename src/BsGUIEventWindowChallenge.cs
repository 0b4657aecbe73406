/*
 * Drives the popup windows of a challenge event screen: a boss info panel, a result panel, an OPEN
 * confirmation dialog and two full-screen animations. Initialize(BsPhaseManager, Camera) must run
 * first. It finds each window child by name, stores it in arrays indexed by WINDOW_CHALLENGE,
 * wires the buttons and hides everything. The owner fills a window with SetDataBossInfo,
 * SetDataRisult or SetOpenData, shows it with SetActiveWindow, and calls ProjectUpdate each frame
 * to finish close clips, assign a late-loading boss image and step the two animation state
 * machines. Callers read AnimeState and OpenState for progress and answers, and route the back key
 * through CheckBackKey.
 */
using UnityEngine;

public class BsGUIEventWindowChallenge : ProjectBehaviour
{
	/// <summary>
	/// Indexed by clear rank, from 0 (SS) to 4 (C); SetDataRisult picks the result sprite with
	/// rewardData.rank, so a rank outside 0..4 throws.
	/// </summary>
	public static readonly string[] CLEAR_RANK_SPR_NAME = new string[] {
		"challenge_rank_ss",
		"challenge_rank_s",
		"challenge_rank_a",
		"challenge_rank_b",
		"challenge_rank_c" };

	/// <summary>
	/// Child names of the rank icons inside the boss info condition label, in the same rank order;
	/// SetDataBossInfo shows one per condition line, so it can show at most five lines.
	/// </summary>
	public static readonly string[] CLEAR_RANK_OBJ_NAME = new string[] {
		"img_SS",
		"img_S",
		"img_A",
		"img_B",
		"img_C" };

	/// <summary>
	/// Each value is both a window id and the index into windowTrf, anim and isOutAnim; Initialize
	/// sizes those arrays from the number of names here, so a new value needs a matching case
	/// there.
	/// </summary>
	public enum WINDOW_CHALLENGE
	{
		BOSS_INFO = 0,
		RISULT,
		ANIMATION,
		OPEN,
		NEXT_ANIME,
	}

	/// <summary>
	/// Entry animation stages: IN plays the in clip, WAIT holds until ReStartAnimation, and OUT
	/// plays the out clip and then returns to NONE, which hides the window.
	/// </summary>
	public enum ANIME_STATE
	{
		NONE = 0,
		IN,
		WAIT,
		OUT
	};

	public enum NEXT_ANIME_STATE
	{
		NONE = 0,
		IN,
		OUT
	};

	/// <summary>
	/// Answer given in the OPEN window. Initialize and SetOpenData reset it to NONE, and it stays
	/// NONE if CheckBackKey closes the window.
	/// </summary>
	public enum OPEN_STATE
	{
		NONE = 0,
		YES,
		NO
	};

	public delegate void Callback();

	/// <summary>
	/// Set by SetDataRisult and invoked by NextAnimeSeq without a null check; ClickWinOk starts the
	/// next animation only when it is non-null.
	/// </summary>
	private Callback rBtn = null;
	private BsPhaseManager phaseManager;
	public EventChallengeManager ChallengeManager
	{
		set
		{
			challengeManager = value;
		}
	}
	public bool IsWaitBackKey
	{
		set
		{
			isWaitBackKey = value;
		}
	}

	public bool IsBoss
	{
		get
		{
			return isBoss;
		}
		set
		{
			isBoss = value;
		}
	}
	public ANIME_STATE AnimeState
	{
		get
		{
			return animeState;
		}
	}

	public OPEN_STATE OpenState
	{
		get
		{
			return openState;
		}
	}
	private EventChallengeManager challengeManager = null;
	/// <summary>
	/// windowTrf holds each window root. anim holds the open/close Animation only for the three
	/// dialog windows; the two animation windows keep theirs in entryAnime and nextAnime. isOutAnim
	/// marks a window whose close clip is playing, and ProjectUpdate hides it when the clip ends.
	/// </summary>
	private Transform[] windowTrf = null;
	private Animation[] anim = null;
	private bool[] isOutAnim = null;
	private int windowNum = 0;

	private ANIME_STATE animeState = ANIME_STATE.NONE;
	private bool skipAnime = false;
	private Animation entryAnime = null;

	private NEXT_ANIME_STATE nextAnimeState = NEXT_ANIME_STATE.NONE;
	private Animation nextAnime = null;

	private UITexture bossInfoTex = null;
	/// <summary>
	/// Bundle path of the boss image and whether ProjectUpdate must still poll for it; every
	/// SetActiveWindow call clears the flag.
	/// </summary>
	private string bossInfoTexPath = null;
	private bool isReqBossInfoTex = false;

	private OPEN_STATE openState = OPEN_STATE.NONE;
	/// <summary>
	/// Set from outside; while true, CheckBackKey swallows the back key. Each Start/ReStart
	/// animation method clears it.
	/// </summary>
	private bool isWaitBackKey = false;

	private bool isBoss = false;

	/// <summary>
	/// Runs each frame from ProjectUpdate, only while the ANIMATION window is active. In IN it
	/// moves to WAIT when the clip stops and stays there until ReStartAnimation. In OUT it hides
	/// the window when the clip stops, and in NONE it hides the window at once.
	/// </summary>
	private void AnimeSeq()
	{
		switch (animeState)
		{
			case ANIME_STATE.NONE:
				SetActiveWindow(WINDOW_CHALLENGE.ANIMATION, false, true);
				skipAnime = false;
				break;
			case ANIME_STATE.IN:
				if (!entryAnime.isPlaying)
				{
					animeState = ANIME_STATE.WAIT;
					skipAnime = false;
				}
				break;
			case ANIME_STATE.WAIT:
				break;
			case ANIME_STATE.OUT:
				if (!entryAnime.isPlaying)
				{
					animeState = ANIME_STATE.NONE;
					SetActiveWindow(WINDOW_CHALLENGE.ANIMATION, false, true);
					skipAnime = false;
				}
				break;
		}
	}

	/// <summary>
	/// Per-frame driver for the NEXT_ANIME window, with no wait stage. When the in clip stops, it
	/// runs the result callback and immediately starts the out clip, then hides the window when
	/// that clip stops.
	/// </summary>
	private void NextAnimeSeq()
	{
		switch (nextAnimeState)
		{
			case NEXT_ANIME_STATE.NONE:
				SetActiveWindow(WINDOW_CHALLENGE.NEXT_ANIME, false, true);
				skipAnime = false;
				break;
			case NEXT_ANIME_STATE.IN:
				if (!nextAnime.isPlaying)
				{
					nextAnimeState = NEXT_ANIME_STATE.OUT;
					// The callback fires between the in and out clips, while the animation window
					// is still showing.
					rBtn();
					ReStartNextAnimation();
					skipAnime = false;
				}
				break;
			case NEXT_ANIME_STATE.OUT:
				if (!nextAnime.isPlaying)
				{
					nextAnimeState = NEXT_ANIME_STATE.NONE;
					SetActiveWindow(WINDOW_CHALLENGE.NEXT_ANIME, false, true);
					skipAnime = false;
				}
				break;
		}
	}

	private void UpdateDataRisult()
	{
		ProjectUtil.findObj(windowTrf[(int)WINDOW_CHALLENGE.RISULT], "txt_itemname").GetComponent<UILabel>().text = string.Empty;
		var rewardList = challengeManager.getAndClearReceiveReward().rewardList;
		for (int i = 0; i < rewardList.Count; i++)
		{
			ItemModel item = ItemUtil.GetItemModel(rewardList[i].itemId);
			string txt = item.GetItemName() + "×" + rewardList[i].num;
			string style = ProjectUtil.findObj(windowTrf[(int)WINDOW_CHALLENGE.RISULT], "txt_itemname").GetComponent<UILabel>().text;
			style = style + "・" + txt + "\n";
			ProjectUtil.findObj(windowTrf[(int)WINDOW_CHALLENGE.RISULT], "txt_itemname").GetComponent<UILabel>().text = style;
		}
	}

	public override void Initialize()
	{
	}

	/// <summary>
	/// Must run before any other member is used, because every other method indexes the arrays
	/// built here. Each Transform.Find looks only at direct children, and a missing child throws at
	/// the GetComponent that follows. The object itself ends up hidden.
	/// </summary>
	public void Initialize(BsPhaseManager inPhaseManager, Camera inCamera)
	{
		phaseManager = inPhaseManager;

		// Five names give five slots; the default case below is reached only by an index without a
		// case.
		windowNum = System.Enum.GetNames(typeof(WINDOW_CHALLENGE)).Length;
		windowTrf = new Transform[windowNum];
		anim = new Animation[windowNum];
		isOutAnim = new bool[windowNum];
		var isEnableCollab = DataManager.isEnableCollabByTime(TimeManager.Now);

		// ウィンドウ
		for (int i = 0; i < windowNum; i++)
		{
			switch ((WINDOW_CHALLENGE)i)
			{
				case WINDOW_CHALLENGE.BOSS_INFO:
					windowTrf[i] = base.transform.Find("Window_EnemyInfo");
					anim[i] = windowTrf[i].GetComponent<Animation>();
					windowTrf[i].gameObject.SetActive(false);
					bossInfoTexPath = string.Empty;
					bossInfoTex = ProjectUtil.findObj(windowTrf[(int)WINDOW_CHALLENGE.BOSS_INFO], "Img_Enemy").GetComponent<UITexture>();
					isReqBossInfoTex = false;
					EventDelegate.Add(ProjectUtil.findObj(windowTrf[i], "Btn_close").GetComponent<UIButton>().onClick, new EventDelegate.Callback(CloseBossInfo));
					break;

				case WINDOW_CHALLENGE.RISULT:
					windowTrf[i] = base.transform.Find("Window_Win");
					anim[i] = windowTrf[i].GetComponent<Animation>();
					windowTrf[i].gameObject.SetActive(false);
					EventDelegate.Add(ProjectUtil.findObj(windowTrf[i], "Btn_ok").GetComponent<UIButton>().onClick, new EventDelegate.Callback(ClickWinOk));
					break;

				case WINDOW_CHALLENGE.ANIMATION:
					windowTrf[i] = base.transform.Find("anime_bossopen");
					entryAnime = windowTrf[i].GetComponent<Animation>();
					windowTrf[i].gameObject.SetActive(false);
					break;

				case WINDOW_CHALLENGE.OPEN:
					windowTrf[i] = base.transform.Find("window_rank");
					anim[i] = windowTrf[i].GetComponent<Animation>();
					windowTrf[i].gameObject.SetActive(false);
					openState = OPEN_STATE.NONE;
					EventDelegate.Add(ProjectUtil.findObj(windowTrf[i], "Btn_yes").GetComponent<UIButton>().onClick, new EventDelegate.Callback(ClicOpenYes));
					EventDelegate.Add(ProjectUtil.findObj(windowTrf[i], "Btn_no").GetComponent<UIButton>().onClick, new EventDelegate.Callback(ClicOpenNo));
					// The OK button is wired to ClicOpenNo, so dismissing an OPEN window that
					// shows only OK records NO.
					EventDelegate.Add(ProjectUtil.findObj(windowTrf[i], "Btn_ok").GetComponent<UIButton>().onClick, new EventDelegate.Callback(ClicOpenNo));
					break;

				case WINDOW_CHALLENGE.NEXT_ANIME:
					windowTrf[i] = base.transform.Find("window_dooropen");
					nextAnime = windowTrf[i].GetComponent<Animation>();
					windowTrf[i].gameObject.SetActive(false);
					break;

				default:
					windowTrf[i] = null;
					anim[i] = null;
					break;
			}
			isOutAnim[i] = false;
		}
		isWaitBackKey = false;
		SetActive(false);
	}

	/// <summary>
	/// Per-frame step called by the owner. For each window it first completes a pending close, then
	/// skips missing or hidden windows, then runs that window's polling or animation step.
	/// </summary>
	public void ProjectUpdate()
	{
		for (int i = 0; i < windowNum; i++)
		{
			if (isOutAnim[i])
			{
				// The two animation windows have no entry in anim, so no close completes here for
				// them; SetActiveWindow never starts one for them.
				if ((anim[i] != null) &&
					(!anim[i].isPlaying))
				{
					SetActiveWindow((WINDOW_CHALLENGE)i, false, false);
					isOutAnim[i] = false;
				}
			}

			if (windowTrf[i] == null)
			{
				continue;
			}

			if (!windowTrf[i].gameObject.activeInHierarchy)
			{
				continue;
			}

			switch ((WINDOW_CHALLENGE)i)
			{
				case WINDOW_CHALLENGE.BOSS_INFO:
					// The texture is assigned once the bundle requested by SetDataBossInfo has
					// loaded, and only while the boss info window is active; a null asset leaves
					// the image empty.
					if (isReqBossInfoTex == true)
					{
						if (AssetUtil.CheckAssetBundleLoaded(bossInfoTexPath) == true)
						{
							object owner = AssetUtil.GetAssetBundle(bossInfoTexPath);
							bossInfoTex.mainTexture = (owner != null) ? (Texture)owner : null;
							isReqBossInfoTex = false;
						}
					}
					break;

				case WINDOW_CHALLENGE.ANIMATION:
					AnimeSeq();
					break;

				case WINDOW_CHALLENGE.NEXT_ANIME:
					NextAnimeSeq();
					break;
			}
		}
	}

	/// <summary>
	/// True only for a window that is showing and not closing, so buttons and the back key ignore a
	/// window whose close clip is already running.
	/// </summary>
	private bool isWindowActive(WINDOW_CHALLENGE typ)
	{
		return windowTrf[(int)typ].gameObject.activeInHierarchy && !isOutAnim[(int)typ];
	}

	// ボス情報閉じるボタン
	public void CloseBossInfo()
	{
		if (!isWindowActive(WINDOW_CHALLENGE.BOSS_INFO))
		{
			return;
		}

		SetActiveWindow(WINDOW_CHALLENGE.BOSS_INFO, false);
		SoundManager.Play("srb_se_click");
	}

	// 結果表示の閉じるボタン
	public void ClickWinOk()
	{
		if (!isWindowActive(WINDOW_CHALLENGE.RISULT))
		{
			return;
		}
		SetActiveWindow(WINDOW_CHALLENGE.RISULT, false);
		// When a callback was supplied, the result window's close is followed by the next
		// animation, whose in clip ends by running that callback.
		if (rBtn != null)
		{
			StartNextAnimation();
		}
		SoundManager.Play("srb_se_click");
	}

	// 扉を開けるはい
	public void ClicOpenYes()
	{
		if (!isWindowActive(WINDOW_CHALLENGE.OPEN))
		{
			return;
		}
		// Recorded before closing, so the caller can read OpenState as soon as the close clip
		// starts.
		openState = OPEN_STATE.YES;
		SetActiveWindow(WINDOW_CHALLENGE.OPEN, false);
		SoundManager.Play("srb_se_click");
	}

	// 扉を開けるいいえ
	public void ClicOpenNo()
	{
		if (!isWindowActive(WINDOW_CHALLENGE.OPEN))
		{
			return;
		}
		openState = OPEN_STATE.NO;
		SetActiveWindow(WINDOW_CHALLENGE.OPEN, false);
		SoundManager.Play("srb_se_click");
	}

	// アクティブ設定
	public void SetActive(bool isActive)
	{
		gameObject.SetActive(isActive);
	}

	/// <summary>
	/// True if any window's own active flag is set, including a window still playing its close
	/// clip; this needs every slot to be non-null.
	/// </summary>
	public bool IsActiveWindow()
	{
		bool active = false;
		foreach (Transform trf in windowTrf)
		{
			active |= trf.gameObject.activeSelf;
		}
		return active;
	}

	/// <summary>
	/// Shows or hides one window. With isAnim, the dialog windows play the shared open or close
	/// clip with a sound. A close only starts the clip, and ProjectUpdate deactivates the window
	/// when it ends. The ANIMATION and NEXT_ANIME windows are always switched directly.
	/// </summary>
	public virtual void SetActiveWindow(WINDOW_CHALLENGE inType, bool isActive, bool isAnim = true)
	{
		int idx = (int)inType;

		if (inType == WINDOW_CHALLENGE.ANIMATION)
		{
			isAnim = false;
		}
		if (inType == WINDOW_CHALLENGE.NEXT_ANIME)
		{
			isAnim = false;
		}

		// Cleared first, so a show issued during a close cancels the pending deactivation.
		isOutAnim[idx] = false;
		if (isAnim)
		{
			if (isActive)
			{
				windowTrf[idx].gameObject.SetActive(true);
				switch (inType)
				{
					case WINDOW_CHALLENGE.BOSS_INFO:
					case WINDOW_CHALLENGE.RISULT:
					case WINDOW_CHALLENGE.OPEN:
						anim[idx].Play("cmn_window_open_black");
						SoundManager.Play("srb_se_dialog_disp");// オープン時SE
						break;
				}
			}
			else
			{
				switch (inType)
				{
					case WINDOW_CHALLENGE.BOSS_INFO:
					case WINDOW_CHALLENGE.RISULT:
					case WINDOW_CHALLENGE.OPEN:
						anim[idx].Play("cmn_window_close_black");
						SoundManager.Play("srb_se_dialog_close");// クローズ時SE
						isOutAnim[idx] = true;
						break;
				}
				isOutAnim[idx] = true;
			}
		}
		else
		{
			if (windowTrf[idx] != null)
			{
				windowTrf[idx].gameObject.SetActive(isActive);
			}
		}

		// Every call, for any window, stops the boss image poll. If a call follows an async load
		// started by SetDataBossInfo, the image stays unset until SetDataBossInfo runs again with
		// the bundle loaded.
		isReqBossInfoTex = false;
	}

	/// <summary>
	/// Fills the boss info window from master data. The image is set at once when its bundle is
	/// loaded. Otherwise an async load starts, the image is cleared and ProjectUpdate sets it
	/// later. Only the first drop item is shown, and an attribute other than red, green or blue
	/// leaves the previous icon.
	/// </summary>
	public void SetDataBossInfo(ProtocolMstEventChallengeQuest mstData, string name, CharController.ATTRIBUTE attr)
	{
		UILabel uiLabel = null;
		uiLabel = ProjectUtil.findObj(windowTrf[(int)WINDOW_CHALLENGE.BOSS_INFO], "num_enemyhp").GetComponent<UILabel>();
		uiLabel.text = mstData.maxhp.ToString();

		uiLabel = ProjectUtil.findObj(windowTrf[(int)WINDOW_CHALLENGE.BOSS_INFO], "txt_enemyname").GetComponent<UILabel>();
		uiLabel.text = name;

		bossInfoTexPath = mstData.enemyImage;
		if (AssetUtil.CheckAssetBundleLoaded(bossInfoTexPath) == true)
		{
			object owner = AssetUtil.GetAssetBundle(bossInfoTexPath);
			bossInfoTex.mainTexture = (owner != null) ? (Texture)owner : null;
			isReqBossInfoTex = false;
		}
		else
		{
			// 非同期ロード
			AssetUtil.LoadAssetBundle(bossInfoTexPath, AssetManager.OWNER.SceneBattleSelector, 3);
			bossInfoTex.mainTexture = null;
			isReqBossInfoTex = true;
		}

		switch (attr)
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

		uiLabel = ProjectUtil.findObj(windowTrf[(int)WINDOW_CHALLENGE.BOSS_INFO], "txt_itemname_point").GetComponent<UILabel>();
		if ((mstData.dropItemId != null) && (mstData.dropItemId.Count > 0) &&
			(mstData.dropItemNum != null) && (mstData.dropItemNum.Count > 0))
		{
			int itemId = mstData.dropItemId[0];
			ItemModel item = ItemUtil.GetItemModel(itemId);
			int num = mstData.dropItemNum[0];
			uiLabel.transform.Find("img_grace").GetComponent<UISprite>().atlas = item.GetIconAtlas();
			uiLabel.transform.Find("img_grace").GetComponent<UISprite>().spriteName = item.GetIconName();
			uiLabel.text = item.GetItemName() + "×" + num;
		}

		uiLabel = ProjectUtil.findObj(windowTrf[(int)WINDOW_CHALLENGE.BOSS_INFO], "txt_itemname").GetComponent<UILabel>();
		// All rank icons are hidden first, so only those matching the rebuilt lines show.
		for (int i = 0; i < CLEAR_RANK_OBJ_NAME.Length; i++)
		{
			uiLabel.transform.Find(CLEAR_RANK_OBJ_NAME[i]).gameObject.SetActive(false);
		}

		// Builds one attack-count line per rank. The first line uses only its end count: 'N times'
		// when that is 1, otherwise 'N or fewer'. The last uses only its start count, as 'N or
		// more'. Middle lines show start, or start～end when the two differ. For example, starts
		// [0,4,7] and ends [3,6,99] give '3 or fewer', '4～6' and '7 or more'. Each line except the
		// last needs an end value.
		if ((mstData.battleCountByRank != null) && (mstData.battleCountByRank.Count > 0)
			&& (mstData.battleCountByRankEnd != null) && (mstData.battleCountByRankEnd.Count > 0))
		{
			string txt = string.Empty;
			for (int i = 0; i < mstData.battleCountByRank.Count; i++)
			{
				if (i == 0)
				{
					if (mstData.battleCountByRankEnd[i] == 1)
					{
						txt = "・　　   攻撃回数" + mstData.battleCountByRankEnd[i] + "回\n";
					}
					else
					{
						txt = "・　　   攻撃回数" + mstData.battleCountByRankEnd[i] + "回以下\n";
					}
				}
				else if (i == mstData.battleCountByRank.Count - 1)
				{
					txt = txt + "・　　   攻撃回数" + mstData.battleCountByRank[i] + "回以上";
				}
				else
				{
					txt += "・　　   攻撃回数";
					if (mstData.battleCountByRank[i] == mstData.battleCountByRankEnd[i])
					{
						txt += mstData.battleCountByRank[i];
					}
					else
					{
						txt = txt + mstData.battleCountByRank[i] + "～" + mstData.battleCountByRankEnd[i];
					}
					txt += "回\n";
				}
				uiLabel.transform.Find(CLEAR_RANK_OBJ_NAME[i]).gameObject.SetActive(true);
			}
			uiLabel.text = txt;
			uiLabel.gameObject.SetActive(true);
		}
		else
		{
			uiLabel.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Fills the result window and keeps inCallback for the next animation. questId must be valid
	/// for phaseManager.QuestList, difficulty for ENEMY_RANK_NAME, and rank must be 0..4. The boss
	/// name comes from the quest's first enemy id and is left unchanged when none is found; only
	/// the first reward is shown.
	/// </summary>
	public void SetDataRisult(EventChallengeManager.ReceiveReward rewardData, Callback inCallback)
	{
		rBtn = inCallback;

		Transform prnObj = windowTrf[(int)WINDOW_CHALLENGE.RISULT];
		UILabel uiLabel = null;

		QuestData questData = phaseManager.QuestList[rewardData.enemyInfo.questId];
		CharBaseData baseData = null;
		if ((questData != null) && (questData.enemyIdList != null) && (questData.enemyIdList.Count > 0))
		{
			baseData = ItemUtil.GetItemModel(questData.enemyIdList[0]) as CharBaseData;
		}

		uiLabel = ProjectUtil.findObj(prnObj, "txt_info02").GetComponent<UILabel>();
		uiLabel.text = "【" + BsGUIEventPageChallenge.ENEMY_RANK_NAME[rewardData.enemyInfo.difficulty] + "】";

		if (baseData != null)
		{
			uiLabel = ProjectUtil.findObj(prnObj, "txt_info01").GetComponent<UILabel>();
			uiLabel.text = baseData.charName;
		}

		uiLabel = ProjectUtil.findObj(windowTrf[(int)WINDOW_CHALLENGE.RISULT], "txt_itemname_point").GetComponent<UILabel>();
		if ((rewardData.rewardList != null) && (rewardData.rewardList.Count > 0))
		{
			int itemId = rewardData.rewardList[0].itemId;
			ItemModel item = ItemUtil.GetItemModel(itemId);
			int num = rewardData.rewardList[0].num;
			uiLabel.transform.Find("img_grace").GetComponent<UISprite>().atlas = item.GetIconAtlas();
			uiLabel.transform.Find("img_grace").GetComponent<UISprite>().spriteName = item.GetIconName();
			uiLabel.text = item.GetItemName() + "×" + num;
		}

		UISprite sprite = ProjectUtil.findObj(windowTrf[(int)WINDOW_CHALLENGE.RISULT], "img_rank").GetComponent<UISprite>();
		sprite.spriteName = CLEAR_RANK_SPR_NAME[rewardData.rank];

		uiLabel = ProjectUtil.findObj(windowTrf[(int)WINDOW_CHALLENGE.RISULT], "txt_attack").GetComponent<UILabel>();
		uiLabel.text = "攻撃回数：" + rewardData.enemyInfo.battleCount + "回";
	}

	/// <summary>
	/// Sets up the OPEN window for one button state and clears OpenState. A canPlayNum above zero
	/// gives the red WARNING title, the first usage line, the info text and the remaining attack
	/// count. Otherwise the second usage line shows, except for DISABLE, whose unlock condition
	/// goes in the attack line. Yes and No appear only for OPEN_KEY and OPEN_POINT; every other
	/// state gets OK.
	/// </summary>
	public void SetOpenData(BsGUIEventPageChallenge.BTN_STATE btnState, int dispLevel, int beforeDispLevel, int needRank, int needNum, string itemSpr, int canPlayNum, bool isRetire, int diffNum)
	{
		openState = OPEN_STATE.NONE;
		Transform prnObj = windowTrf[(int)WINDOW_CHALLENGE.OPEN];

		bool isOpen = (0 < canPlayNum);

		string txtWarning = string.Empty;
		switch (btnState)
		{
			case BsGUIEventPageChallenge.BTN_STATE.DISABLE:
				txtWarning += BsGUIEventPageChallenge.ENEMY_RANK_NAME[beforeDispLevel] + "を";
				txtWarning += BsGUIEventPageChallenge.CLEAR_RANK_NAME[needRank] + "クリアで解放";
				break;
			case BsGUIEventPageChallenge.BTN_STATE.OPEN_KEY:
			case BsGUIEventPageChallenge.BTN_STATE.OPEN_POINT:
				// For example, needNum 30 yields ×30 followed by the confirmation question; the
				// item itself appears only as the itemSpr icon.
				txtWarning += "×" + needNum + "を使用します。よろしいですか";
				break;
			case BsGUIEventPageChallenge.BTN_STATE.POINT_SHORT_KEY:
			case BsGUIEventPageChallenge.BTN_STATE.POINT_SHORT_POINT:
				txtWarning += "×" + diffNum + "不足しています";
				break;
		}

		string titleSprName = (isOpen == true) ? "cmn_window_titlebase_red" : "cmn_window_titlebase";
		ProjectUtil.findObj(prnObj, "Title").GetComponent<UISprite>().spriteName = titleSprName;

		string txtTitle = (isOpen == true) ? "WARNING" : "扉を開ける";
		ProjectUtil.findObj(prnObj, "txt_title").GetComponent<UILabel>().text = txtTitle;

		ProjectUtil.findObj(prnObj, "img_rank").GetComponent<UISprite>().spriteName = BsGUIEventPageChallenge.ENEMY_RANK_SPR_NAME[dispLevel];

		Transform trf = null;

		// Both usage lines get the same text and icon; the visibility block below decides which
		// one shows.
		trf = ProjectUtil.findObj(prnObj, "txt_ptuse_01");
		trf.GetComponent<UILabel>().text = txtWarning;
		trf.Find("img_icon").GetComponent<UISprite>().spriteName = itemSpr;

		trf = ProjectUtil.findObj(prnObj, "txt_ptuse_02");
		trf.GetComponent<UILabel>().text = txtWarning;
		trf.Find("img_icon").GetComponent<UISprite>().spriteName = itemSpr;

		trf = ProjectUtil.findObj(prnObj, "txt_attack");
		if (btnState == BsGUIEventPageChallenge.BTN_STATE.DISABLE)
		{
			trf.GetComponent<UILabel>().text = txtWarning;
		}
		else
		{
			trf.GetComponent<UILabel>().text = "攻撃可能回数：" + canPlayNum + "回";
		}

		ProjectUtil.findObj(prnObj, "txt_ptuse_01").gameObject.SetActive(isOpen);
		ProjectUtil.findObj(prnObj, "txt_attack").gameObject.SetActive((isOpen == true) || (btnState == BsGUIEventPageChallenge.BTN_STATE.DISABLE));
		ProjectUtil.findObj(prnObj, "txt_ptuse_02").gameObject.SetActive((isOpen == false) && (btnState != BsGUIEventPageChallenge.BTN_STATE.DISABLE));


		ProjectUtil.findObj(prnObj, "txt_info").gameObject.SetActive(isOpen);
		ProjectUtil.findObj(prnObj, "txt_attention").gameObject.SetActive(isRetire);

		bool isOpenBtn = false;
		isOpenBtn |= (btnState == BsGUIEventPageChallenge.BTN_STATE.OPEN_KEY);
		isOpenBtn |= (btnState == BsGUIEventPageChallenge.BTN_STATE.OPEN_POINT);
		ProjectUtil.findObj(prnObj, "Btn_yes").gameObject.SetActive(isOpenBtn);
		ProjectUtil.findObj(prnObj, "Btn_no").gameObject.SetActive(isOpenBtn);
		ProjectUtil.findObj(prnObj, "Btn_ok").gameObject.SetActive(!isOpenBtn);
	}

	// 終了アニメ再生
	public void StartAnimation()
	{
		// Starts the entry sequence in IN. The caller waits for AnimeState to reach WAIT and then
		// calls ReStartAnimation to play the out clip.
		if (isWaitBackKey != false)
		{
			isWaitBackKey = false;
		}
		SetActiveWindow(WINDOW_CHALLENGE.ANIMATION, true);
		animeState = ANIME_STATE.IN;

		entryAnime.Play("Challenge_active_in");

		//終了アニメ時SE
		SoundManager.Play("srb_se_event_challenge_soulcode");
	}

	// アニメ再開
	public void ReStartAnimation()
	{
		if (isWaitBackKey != false)
		{
			isWaitBackKey = false;
		}
		// Ignored until the in clip has finished, so an early call cannot cut it short.
		if (animeState != ANIME_STATE.WAIT)
		{
			return;
		}
		SetActiveWindow(WINDOW_CHALLENGE.ANIMATION, true);
		animeState = ANIME_STATE.OUT;

		entryAnime.Play("Challenge_active_out");
	}

	// 終了アニメ再生
	public void StartNextAnimation()
	{
		if (isWaitBackKey != false)
		{
			isWaitBackKey = false;
		}
		// Plays the in clip of the NEXT_ANIME window; NextAnimeSeq takes over from here and needs
		// rBtn to be set.
		SetActiveWindow(WINDOW_CHALLENGE.NEXT_ANIME, true);
		nextAnimeState = NEXT_ANIME_STATE.IN;

		nextAnime.Play("Challenge_rankopen_in");

		//終了アニメ時SE
		SoundManager.Play("srb_se_challenge_grade_open");
	}

	// アニメ再開
	public void ReStartNextAnimation()
	{
		if (isWaitBackKey != false)
		{
			isWaitBackKey = false;
		}
		SetActiveWindow(WINDOW_CHALLENGE.ANIMATION, true);
		nextAnimeState = NEXT_ANIME_STATE.OUT;

		// Called by NextAnimeSeq when the in clip ends; NextAnimeSeq hides the window when this
		// out clip stops.
		nextAnime.Play("Challenge_rankopen_out");
	}

	/// <summary>
	/// Returns true when the back key was consumed. A set isWaitBackKey consumes it with no action.
	/// Otherwise it closes, in priority order, the result, boss info or OPEN window. Closing this
	/// way skips the next animation and callback that ClickWinOk runs, and leaves OpenState at
	/// NONE.
	/// </summary>
	public bool CheckBackKey()
	{
		bool isActive = false;
		if (isWaitBackKey == true)
		{
			// アニメ中
			isActive = true;
		}
		else if (isWindowActive(WINDOW_CHALLENGE.RISULT) == true)
		{
			isActive = true;
			// 結果ウィンドウ
			SetActiveWindow(WINDOW_CHALLENGE.RISULT, false);
		}
		else if (isWindowActive(WINDOW_CHALLENGE.BOSS_INFO) == true)
		{
			isActive = true;
			// ボス情報
			SetActiveWindow(WINDOW_CHALLENGE.BOSS_INFO, false);
		}
		else if (isWindowActive(WINDOW_CHALLENGE.OPEN) == true)
		{
			isActive = true;
			// 扉開ける
			SetActiveWindow(WINDOW_CHALLENGE.OPEN, false);
		}

		return isActive;
	}
}
