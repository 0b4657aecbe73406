/*
 * Runs the four pop-up windows of the event march lap screen: boss info, reward item list, buff
 * rates and result. Initialize must run first; it finds each window under this transform by name,
 * caches its Animation, hides it, wires its close button, and builds the highlight row used by the
 * reward list. SetActiveWindow opens and closes windows. An animated close only marks the window
 * as closing, and ProjectUpdate, run every frame, deactivates it once the clip stops and also
 * polls a pending boss image load. PreRaidManager must be set before UpdateDataRisult,
 * UpdateBuffInfo or UpdateItemList is called.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// イベント 進軍作戦 周回メイン画面
/// </summary>
public class SuGUIMainWindow : ProjectBehaviour
{
	/// <summary>メイン画面コントローラ通知コールバック</summary>
	public delegate void Callback();

	/// <summary>ウィンドウモード</summary>
	public enum WINDOW_PRERAID : int
	{
		/// <summary>
		/// Each value is also the index into windowTrf, anim and isOutAnim, and Initialize sizes
		/// those arrays from the number of names here. A new member needs its own case in
		/// Initialize, or its slots stay null.
		/// </summary>
		BOSS_INFO = 0,	// ボス情報
		ITEM_LIST,		// 報酬アイテム一覧
		BUFF,			// バフ強化割合
		RISULT,			// リザルト
	}

	private	BsPhaseManager			phaseManager;					// バトルフェーズ管理
	private EventPreRaidManager		preRaidManager;					// プリレイド管理
	private	BsPreRaidRewardScrollView	scrollCtrl;						// アイテム一覧スクロールビュー
	private Transform				itemHiTrf;						// アイテム一覧ハイライト
	private Transform[]				windowTrf;						// ウィンドウのTransform
	private	Animation[]				anim;							// ウィンドウのアニメーションアセット
	/// <summary>
	/// True while a close clip plays. The window is still active then, but isWindowActive already
	/// treats it as closed.
	/// </summary>
	private	bool[]					isOutAnim;						// ウィンドウがアニメーション後に非表示になるか
	private	int						windowNum;						// ウィンドウ数
	private UITexture				bossInfoTex;					// ボス情報の画像
	private	string					bossInfoTexPath;				// ボス情報の画像パス
	/// <summary>
	/// True while the boss image bundle at bossInfoTexPath is not yet loaded; ProjectUpdate polls
	/// it only while the boss window is shown.
	/// </summary>
	private bool					isReqBossInfoTex;				// ボス情報の画像リクエスト中
	/// <summary>
	/// While true, CheckBackKey reports the back key as handled without closing any window.
	/// </summary>
	private	bool					isWaitBackKey;					// BackKey 初回フラグ
	/// <summary>
	/// Only stored and returned through IsBoss; nothing else in this class reads it.
	/// </summary>
	private	bool					isBoss;							// 前のフェーズで表示されたボスのモンスターIDを覚えておくbool

	public EventPreRaidManager PreRaidManager { set { preRaidManager = value;	} }
	public bool IsWaitBackKey { set { isWaitBackKey = value; } }
	public bool IsBoss
	{
		get { return isBoss; }
		set { isBoss = value; }
	}


	/// <summary>
	/// Clears the result item label, then appends one line per reward in the form "・name×num\n".
	/// For example, rewards (A,3) and (B,1) give "・A×3\n・B×1\n". Unlike SetDataRisult, it gives
	/// item 20014 no special handling.
	/// </summary>
	private void UpdateDataRisult()
	{
		// 初期化
		ProjectUtil.findObj(windowTrf[(int)WINDOW_PRERAID.RISULT], "txt_itemname").GetComponent<UILabel>().text = string.Empty;

		List<ProtocolItemData> list = preRaidManager.getAndClearReceiveReward().rewardList;
		for (int i = 0; i < list.Count; i++)
		{
			var itemModel = ItemUtil.GetItemModel(list[i].itemId);
			string itemName = itemModel.GetItemName() + "×" + list[i].num.ToString();
			string text = ProjectUtil.findObj(windowTrf[(int)WINDOW_PRERAID.RISULT], "txt_itemname").GetComponent<UILabel>().text;

			text += "・" + itemName + "\n";
			
			ProjectUtil.findObj(windowTrf[(int)WINDOW_PRERAID.RISULT], "txt_itemname").GetComponent<UILabel>().text = text;
		}
	}


	/// <summary>初期化</summary>
	public override void Initialize()
	{
	}

	/// <summary>初期化</summary>
	/// <param name="inPhaseManager">バトルフェーズ</param>
	public void Initialize(BsPhaseManager inPhaseManager, Camera inCamera)
	{
		// Kept for SetDataRisult, which resolves the quest from phaseManager.QuestList.
		phaseManager = inPhaseManager;

		// ウィンドウ数
		windowNum = System.Enum.GetNames(typeof(WINDOW_PRERAID)).Length;
		// All three arrays are indexed by WINDOW_PRERAID value.
		windowTrf = new Transform[windowNum];
		anim = new Animation[windowNum];
		isOutAnim = new bool[windowNum];

		// 各ウィンドウ取得
		bool isOvertime = DataManager.isEnableCollabByTime(TimeManager.Now);	// コラボ中
		for (int i = 0; i < windowNum; i++)
		{
			switch ((WINDOW_PRERAID)i)
			{
				case WINDOW_PRERAID.BOSS_INFO:	// ボス情報
					windowTrf[i] = transform.Find("Window_EnemyInfo");
					anim[i] = windowTrf[i].GetComponent<Animation>();
					windowTrf[i].gameObject.SetActive(false);
					bossInfoTexPath = string.Empty;
					// windowTrf[0] is the boss window, because BOSS_INFO is 0.
					bossInfoTex = ProjectUtil.findObj(windowTrf[0], "Img_Enemy").GetComponent<UITexture>();
					isReqBossInfoTex = false;

					// ボタン登録
					EventDelegate.Add(ProjectUtil.findObj(windowTrf[i], "Btn_close").GetComponent<UIButton>().onClick, CloseBossInfo);
					break;

				case WINDOW_PRERAID.ITEM_LIST:	// アイテム一覧
					windowTrf[i] = transform.Find("Window_PreRaidItemAll");
					anim[i] = windowTrf[i].GetComponent<Animation>();
					windowTrf[i].gameObject.SetActive(false);

					// ボタン登録
					scrollCtrl = ProjectUtil.findObj(windowTrf[i], "ScrollView").GetComponent<BsPreRaidRewardScrollView>();
					scrollCtrl.enabled = true;
					scrollCtrl.Initialize(inCamera, ProjectUtil.findObj(windowTrf[i], "Scroll_Bar").GetComponent<UIScrollBar>());

					// ハイライトするアイテム
					itemHiTrf = AssetUtil.InstantiateAssetBundle("EventPreRaid_List_ScoreItem", null).transform;
					itemHiTrf.SetParent(gameObject.transform, false);
					itemHiTrf.gameObject.SetActive(false);
					itemHiTrf.position = new Vector3(-1000.0f, -1000.0f);

					// カードアイコンの初期化
					GameObject cardIcon = AssetUtil.InstantiateAssetBundle("Card_Icon", gameObject.transform);
					cardIcon.transform.localScale = Vector3.one;
					cardIcon.name = "cardIcon";
					ProjectUtil.findObj(cardIcon.transform, "Card").gameObject.AddComponent<CharCardIcon>();
					ProjectUtil.destroyObj(cardIcon.transform, "wakeup");
					ProjectUtil.destroyObj(cardIcon.transform, "txt_lv");
					ProjectUtil.destroyObj(cardIcon.transform, "num_lv");
					ProjectUtil.destroyObj(cardIcon.transform, "Auth_Limitover_color");
					ProjectUtil.destroyObj(cardIcon.transform, "Auth_Limitover");
					ProjectUtil.destroyObj(cardIcon.transform, "fnt_get");
					ProjectUtil.destroyObj(cardIcon.transform, "gacha_info");
					ProjectUtil.destroyObj(cardIcon.transform, "AcceInfo");
					ProjectUtil.destroyObj(cardIcon.transform, "SkllLv");
					ProjectUtil.destroyObj(cardIcon.transform, "mark_explus");
					cardIcon.transform.SetParent(itemHiTrf.Find("Icon_Card"), false);
					itemHiTrf.Find("Icon_Card").gameObject.SetActive(false);
					itemHiTrf.Find("ItemIcon").gameObject.SetActive(false);

					// ボタン登録
					EventDelegate.Add(ProjectUtil.findObj(windowTrf[i], "Btn_close").GetComponent<UIButton>().onClick, CloseItemList);
					break;

				case WINDOW_PRERAID.BUFF:	// バフ
					windowTrf[i] = transform.Find("Window_StrongInfo");
					anim[i] = windowTrf[i].GetComponent<Animation>();
					windowTrf[i].gameObject.SetActive(false);

					// ボタン登録
					EventDelegate.Add(ProjectUtil.findObj(windowTrf[i], "Btn_Close").GetComponent<UIButton>().onClick, CloseBuff);
					break;

				case WINDOW_PRERAID.RISULT:	// リザルト
					windowTrf[i] = transform.Find("Window_Win");
					anim[i] = windowTrf[i].GetComponent<Animation>();
					windowTrf[i].gameObject.SetActive(false);

					// ボタン登録
					EventDelegate.Add(ProjectUtil.findObj(windowTrf[i], "Btn_ok").GetComponent<UIButton>().onClick, ClickWinOk);
					break;

				default:
					windowTrf[i] = null;
					anim[i] = null;
					break;
			}

			// No window starts in the closing state.
			isOutAnim[i] = false;
		}

		isWaitBackKey = false;
		// The whole screen stays hidden until the owner calls SetActive(true).
		SetActive(false);
	}

	/// <summary>更新</summary>
	public void ProjectUpdate()
	{
		for (int i = 0; i < windowNum; i++)
		{
			// アニメーション終了による非表示
			if (isOutAnim[i])
			{
				// Once the close clip has stopped, the window is deactivated without animation,
				// which also clears its closing flag and, for the boss window, the image request.
				if ((anim[i] != null) && !anim[i].isPlaying)
				{
					SetActiveWindow((WINDOW_PRERAID)i, false, false);
					isOutAnim[i] = false;
				}
			}

			// 表示中
			if ((windowTrf[i] != null) && windowTrf[i].gameObject.activeInHierarchy)
			{
				// 更新
				object bundle;
				switch ((WINDOW_PRERAID)i)
				{
					case WINDOW_PRERAID.BOSS_INFO:
						if (isReqBossInfoTex)
						{
							// When the bundle is ready, its texture is assigned (null if the
							// bundle is null) and polling stops.
							if (AssetUtil.CheckAssetBundleLoaded(bossInfoTexPath))
							{
								bundle = AssetUtil.GetAssetBundle(bossInfoTexPath);
								bossInfoTex.mainTexture = bundle == null ? null : (Texture)bundle;
								isReqBossInfoTex = false;
							}
						}
						break;
				}
			}
		}
	}


	/// <summary>ウィンドウが表示中かチェック</summary>
	/// <param name="typ">ウィンドウ番号</param>
	private bool isWindowActive(WINDOW_PRERAID typ)
	{
		// A window that is mid-close counts as closed here, so a second click on close or back
		// does not restart its close clip.
		return (windowTrf[(int)typ].gameObject.activeInHierarchy) && (!isOutAnim[(int)typ]);
	}

	/// <summary>ボス情報ウィンドウを閉じる</summary>
	public void CloseBossInfo()
	{
		// 非表示中のため処理なし
		if (!isWindowActive(WINDOW_PRERAID.BOSS_INFO))
		{
			return;
		}

		// Closes with the close clip and click sound; the close clip's end is handled in
		// ProjectUpdate.
		SetActiveWindow(WINDOW_PRERAID.BOSS_INFO, false, true);
		SoundManager.Play("srb_se_click", false, null, false);
	}

	/// <summary>アイテム一覧ウィンドウを閉じる</summary>
	public void CloseItemList()
	{
		// 非表示中のため処理なし
		if (!isWindowActive(WINDOW_PRERAID.ITEM_LIST))
		{
			return;
		}

		// This window disappears at once, because SetActiveWindow forces isAnim off for ITEM_LIST.
		SetActiveWindow(WINDOW_PRERAID.ITEM_LIST, false, true);
		SoundManager.Play("srb_se_click", false, null, false);
	}

	/// <summary>バフウィンドウを閉じる</summary>
	public void CloseBuff()
	{
		// 非表示中のため処理なし
		if (!isWindowActive(WINDOW_PRERAID.BUFF))
		{
			return;
		}

		SetActiveWindow(WINDOW_PRERAID.BUFF, false, true);
		SoundManager.Play("srb_se_click", false, null, false);
	}

	/// <summary>リザルトウィンドウを閉じる</summary>
	public void ClickWinOk()
	{
		// 非表示中のため処理なし
		if (!isWindowActive(WINDOW_PRERAID.RISULT))
		{
			return;
		}

		SetActiveWindow(WINDOW_PRERAID.RISULT, false, true);
		SoundManager.Play("srb_se_click", false, null, false);
	}

	/// <summary>表示制御</summary>
	/// <param name="isActive">表示フラグ</param>
	public void SetActive(bool isActive)
	{
		// Toggles the whole screen; each window keeps its own active flag underneath.
		gameObject.SetActive(isActive);
	}

	/// <summary>いずれかのウィンドウが表示中か</summary>
	public bool IsActiveWindow()
	{
		bool isActive = false;
		foreach(var trf in windowTrf)
		{
			// Uses activeSelf, so a window still playing its close clip counts as shown here,
			// unlike in isWindowActive.
			isActive = isActive || trf.gameObject.activeSelf;
		}
		return isActive;
	}


	/// <summary>ウィンドウ表示制御</summary>
	/// <param name="inType">表示制御対象のウィンドウ</param>
	/// <param name="isActive">表示フラグ</param>
	public virtual void SetActiveWindow(WINDOW_PRERAID inType, bool isActive, bool isAnim = true)
	{
		int windowId = (int)inType;

		// アイテム一覧はアニメーションなし
		if (inType == WINDOW_PRERAID.ITEM_LIST)
		{
			// The item list never animates, so it opens and closes at once.
			isAnim = false;
		}

		// Clearing the flag first means that reopening a window during its close clip cancels the
		// pending hide in ProjectUpdate.
		isOutAnim[windowId] = false;
		if (isAnim)
		{
			if (isActive)
			{
				// The window is activated before its open clip is played.
				windowTrf[windowId].gameObject.SetActive(true);

				// アニメーション
				switch (inType)
				{
					case WINDOW_PRERAID.BOSS_INFO:
					case WINDOW_PRERAID.BUFF:
					case WINDOW_PRERAID.RISULT:
						anim[windowId].Play("cmn_window_open_black");
						SoundManager.Play("srb_se_dialog_disp", false, null, false);
						break;
				}
			}
			else
			{
				// The close clip plays while the object stays active; isOutAnim lets ProjectUpdate
				// deactivate it when the clip stops.
				switch (inType)
				{
					case WINDOW_PRERAID.BOSS_INFO:
					case WINDOW_PRERAID.BUFF:
					case WINDOW_PRERAID.RISULT:
						anim[windowId].Play("cmn_window_close_black");
						SoundManager.Play("srb_se_dialog_close", false, null, false);
						isOutAnim[windowId] = true;
						break;
				}
				isOutAnim[windowId] = true;
			}
		}
		else if (windowTrf[windowId] != null)
		{
			// The non-animated path simply switches the object, as ProjectUpdate does when a close
			// clip ends.
			windowTrf[windowId].gameObject.SetActive(isActive);
		}

		// 画像の破棄
		if (inType == WINDOW_PRERAID.BOSS_INFO)
		{
			// Polling is requested only when the window opens with a path set and no texture yet.
			// Closing always cancels it. For example, SetDataBossInfo with an unloaded bundle
			// leaves the texture null, so opening the window turns polling on.
			isReqBossInfoTex = isActive && !string.IsNullOrEmpty(bossInfoTexPath) && (bossInfoTex.mainTexture == null);
		}

		switch (inType)
		{
			case WINDOW_PRERAID.ITEM_LIST:	// アイテム一覧
				if (isActive)
				{
					// スクロールポジションを次のイベント座標にする
					scrollCtrl.SetPositionNext();
				}
				scrollCtrl.SetActive(isActive);	// スクロールバーに登録する前にセットしておく
				break;
		}
	}

	/// <summary>ボス情報画面の更新</summary>
	public void SetDataBossInfo(int mhp, string name, CharController.ATTRIBUTE attr, string image, int point, List<ProtocolItemData> itemList)
	{
		// mhp
		UILabel hp = ProjectUtil.findObj(windowTrf[(int)WINDOW_PRERAID.BOSS_INFO], "num_enemyhp").GetComponent<UILabel>();
		// The boss image is applied now if its bundle is loaded. Otherwise the texture is cleared
		// and the load is left pending for ProjectUpdate.
		hp.text = mhp.ToString();

		// name
		UILabel nameLabel = ProjectUtil.findObj(windowTrf[(int)WINDOW_PRERAID.BOSS_INFO], "txt_enemyname").GetComponent<UILabel>();
		nameLabel.text = name;

		// モンスター画像
		bossInfoTexPath = image;
		if (AssetUtil.CheckAssetBundleLoaded(bossInfoTexPath))
		{
			object bundle = AssetUtil.GetAssetBundle(bossInfoTexPath);
			bossInfoTex.mainTexture = bundle == null ? null : (Texture)bundle;
			isReqBossInfoTex = false;
		}
		else
		{
			bossInfoTex.mainTexture = null;
			isReqBossInfoTex = true;
		}

		// 属性
		switch (attr)
		{
			// Other attribute values leave the sprite from the previous call in place.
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

		// point
		var pointItem = ProjectUtil.findObj(windowTrf[(int)WINDOW_PRERAID.BOSS_INFO], "txt_itemname_point").GetComponent<UILabel>();
		pointItem.text = "赤のコード×" + point.ToString();
	
		// アイテム
		var itemText = ProjectUtil.findObj(windowTrf[(int)WINDOW_PRERAID.BOSS_INFO], "txt_itemname").GetComponent<UILabel>();

		string text = string.Empty;

		// A null list leaves the label empty; each item adds one line in the form "・name×num\n".
		if (itemList != null)
		{
			foreach (var item in itemList)
			{
				text += "・";
				text += ItemUtil.GetItemModel(item.itemId).GetItemName();
				text += "×";
				text += item.num.ToString();
				text += "\n";
			}
		}

		itemText.text = text;
	}

	// リザルト画面の更新
	public void SetDataRisult(EventPreRaidManager.ReceiveReward rewardData)
	{
		// クエストからモンスターIDを取得
		var quest = phaseManager.QuestList[rewardData.enemyInfo.questId];
		CharBaseData charData = null;
		if ((quest != null) && (quest.enemyIdList != null) && (quest.enemyIdList.Count > 0))
		{
			// The first enemy id of the quest is resolved through ItemUtil. If that fails, or the
			// model is not a CharBaseData, the name label keeps its earlier text.
			charData = ItemUtil.GetItemModel(quest.enemyIdList[0]) as CharBaseData;
		}

		Transform trf = windowTrf[(int)WINDOW_PRERAID.RISULT];
		if (charData != null) {
			var charName = ProjectUtil.findObj(trf, "txt_info01").GetComponent<UILabel>();
			charName.text = charData.charName;
		}
		UILabel uilabel = ProjectUtil.findObj(trf, "txt_info02").GetComponent<UILabel>();
		uilabel.text = "Lv" + rewardData.enemyLevel;

		// 進軍倍率アップ表示の処理追加
		string text2;
		// Shown as a multiplier of 1 + ratio/100 in integer steps, trimmed to one digit when the
		// hundredths digit is zero. For example, 150 gives "2.5倍", 25 gives "1.25倍", 5 gives
		// "1.05倍" and 200 gives "3倍". A ratio of zero or less hides pointup.
		int mBonusRatio2 = DataManager.GetEventData().getBonusRatio2(TimeManager.Now, true);
		int addRaidCoinNum = DataManager.GetAllEventData().GetEventPreRaidManager().getAddRaidCoinNum();
		if (mBonusRatio2 > 0)
		{
			string bonusRatio = (1 + mBonusRatio2 / 100).ToString("D");
			int num = mBonusRatio2 % 100;
			if (num > 0)
			{
				bonusRatio += ".";
				if (num % 10 == 0)
				{
					bonusRatio += (num / 10).ToString("D");
				}
				else
				{
					bonusRatio += num.ToString("D2");
				}
			}
			bonusRatio += "倍";
			ProjectUtil.findObj(trf, "txt_number").GetComponent<UILabel>().text = bonusRatio;
			ProjectUtil.findObj(trf, "pointup").gameObject.SetActive(true);
		}
		else
		{
			ProjectUtil.findObj(trf, "pointup").gameObject.SetActive(false);
		}

		// アイテム
		ProjectUtil.findObj(trf, "txt_itemname").GetComponent<UILabel>().text = string.Empty;

		List<ProtocolItemData> list = rewardData.rewardList;
		bool isRaidCoin = false;
		for (int i = 0; i < list.Count; i++)
		{
			var itemModel = ItemUtil.GetItemModel(list[i].itemId);
			int itemNum = list[i].num;
			// シェルターアイテム（ギルド進軍）コインはクエストの報酬にないのでここでセット
			if (list[i].itemId == 20014)
			{
				if (isRaidCoin)
				{
					continue;
				}
				isRaidCoin = true;
				itemNum = addRaidCoinNum;
			}
			string itemName = itemModel.GetItemName() + "×" + itemNum.ToString();
			text2 = ProjectUtil.findObj(trf, "txt_itemname").GetComponent<UILabel>().text;

			text2 += "・" + itemName + "\n";

			ProjectUtil.findObj(trf, "txt_itemname").GetComponent<UILabel>().text = text2;
		}

		// 赤のコードの乗算
		text2 = "赤のコード×" + rewardData.addGuildRaidPoint.ToString() + "pt";
		ProjectUtil.findObj(trf, "txt_itemname_point").GetComponent<UILabel>().text = text2;
	}

	// バフ強化率の更新
	public void UpdateBuffInfo()
	{
		var data = preRaidManager.getMasterData();
		Transform trf = windowTrf[(int)WINDOW_PRERAID.BUFF];

		// Master ratios are percentages where 100 means no bonus. For example, 120 shows "+20%"
		// and 120.5 shows "+20.5%", while the SP bonus is shown as a count.
		ProjectUtil.findObj(trf, "num_statusup_hp").GetComponent<UILabel>().text = "+" + (data.staminaBonusRatioByHp - 100.0f) + "%";
		ProjectUtil.findObj(trf, "num_statusup_atk").GetComponent<UILabel>().text = "+" + (data.staminaBonusRatioByPAtk - 100.0f) + "%";
		ProjectUtil.findObj(trf, "num_statusup_m_atk").GetComponent<UILabel>().text = "+" + (data.staminaBonusRatioByMAtk - 100.0f) + "%";
		ProjectUtil.findObj(trf, "num_statusup_guard").GetComponent<UILabel>().text = "+" + (data.staminaBonusRatioByPDef - 100.0f) + "%";
		ProjectUtil.findObj(trf, "num_statusup_m_guard").GetComponent<UILabel>().text = "+" + (data.staminaBonusRatioByMDef - 100.0f) + "%";
		ProjectUtil.findObj(trf, "num_statusup_spup").GetComponent<UILabel>().text = "+" + (float)data.staminaBonusAddBySp + "個";
	}

	// 報酬アイテム一覧の更新
	public void UpdateItemList()
	{
		// The list is cleared before new data is set, and the active object count is recalculated
		// only after the data and kill count are in.
		scrollCtrl.Clear();
		scrollCtrl.SetData(DataManager.GetEventData().pointItemList, itemHiTrf, preRaidManager.getKillNum());
		scrollCtrl.CalcActiveObjNum();
	}

	// ウィンドウ表示制御
	public bool CheckBackKey()
	{
		// Returns true when the back key is used up. While isWaitBackKey is set, nothing is
		// closed. Otherwise one window closes per press, in the order result, boss info, buff,
		// item list, with no click sound. Windows that are mid-close are skipped, so false means
		// nothing is open and the caller may act on the key.
		bool enableBack = false;

		// データ受信待ち中の初回
		if (isWaitBackKey)
		{
			enableBack = true;
		}
		else if (isWindowActive(WINDOW_PRERAID.RISULT))
		{
			enableBack = true;
			SetActiveWindow(WINDOW_PRERAID.RISULT, false, true);
		}
		else if (isWindowActive(WINDOW_PRERAID.BOSS_INFO))
		{
			enableBack = true;
			SetActiveWindow(WINDOW_PRERAID.BOSS_INFO, false, true);
		}
		else if (isWindowActive(WINDOW_PRERAID.BUFF))
		{
			enableBack = true;
			SetActiveWindow(WINDOW_PRERAID.BUFF, false, true);
		}
		else if (isWindowActive(WINDOW_PRERAID.ITEM_LIST))
		{
			enableBack = true;
			SetActiveWindow(WINDOW_PRERAID.ITEM_LIST, false, true);
		}

		return enableBack;
	}
}
