/*
 * Drives the left-hand panel of the guild tower screen. It shows guild and season figures, and for
 * the selected floor it shows members, stat bonuses, the first-clear reward and whether the
 * challenge is allowed. Initialize wires the buttons and hides the panel. SetActive(true) shows
 * the panel and the tower window together and refreshes the guild-wide data through UpdateAllData.
 * SetQuestInfo fills in the floor-specific part and stores the quest and floor that the button
 * callbacks pass on to the phase manager, the detail window and the tower window. When IsEffect is
 * set before showing, the floor-up effect plays, and ProjectUpdate writes the real floor count
 * after it.
 */
using UnityEngine;

public class BsGUILeftTower : ProjectBehaviour {

	private enum STEP : int
	{
		
		TEX_LOAD_REQUEST = 0,
		TEX_LOADING,
		FINISH,
	}

	public struct KeySet
	{
		public UISprite spr;
		public UILabel label;
	}

	//----------------------------------------
	//変数
	// 
	//各種Ui
	private BsPhaseManager phaseManager = null;
	private BsGUIQuestDetail questDetail;
	private BsGUITowerWindow towerWindow;

	//_internal
	private QuestData questData;
	/// <summary>
	/// Stored by SetQuestInfo. The quest, detail, buff and member buttons read it, so SetQuestInfo
	/// must run before they can be pressed.
	/// </summary>
	private GuildTowerInfo.FloorInfo floorInfo;
	public static float DUNGEON_TEXT_POS_Y_TOP = 74;
	public static float DUNGEON_TEXT_POS_Y_BOT = -210;

	private Animation anim;
	private bool isOutAnim = false;

	private AEAuth3.NGUIAEImage authEffect;
	/// <summary>
	/// Set from outside before SetActive(true). UpdateAllData uses it once to play the floor-up
	/// effect and then clears it.
	/// </summary>
	private bool isEffect = false;
	public bool IsEffect {set{isEffect = value;}}
	/// <summary>
	/// True while the effect is playing and the shown floor count is still one lower than the real
	/// one.
	/// </summary>
	private bool isFloorSet = false;

	private bool isHelpPlay = false;

	//----------------------------------------
	//初期化
	public override void Initialize()
	{
	}

	//オリジナル初期化
	public void Initialize(BsPhaseManager inPhaseManager, BsGUIQuestDetail inQuestDetail, BsGUITowerWindow inTowerWindow)
	{
		phaseManager = inPhaseManager;
		questDetail = inQuestDetail;
		towerWindow = inTowerWindow;

		// The panel starts hidden; SetActive(true) shows it and fills in its data.
		gameObject.SetActive(false);
		anim = GetComponent<Animation>();

		//ボタンレイアウト
		ProjectUtil.findObj(transform, "Btn_ok").gameObject.AddComponent<NGUIOnClick>().add(this.QuestButton);
		ProjectUtil.findObj(transform, "btn_questinfo").gameObject.AddComponent<NGUIOnClick>().add(this.DetaiButton);
		ProjectUtil.findObj(transform, "Btn_present").gameObject.AddComponent<NGUIOnClick>().add(this.RewardButton);
		ProjectUtil.findObj(transform, "Btn_ranking").gameObject.AddComponent<NGUIOnClick>().add(this.RankingButton);
		ProjectUtil.findObj(transform, "StatusInfo").Find("btn_info").gameObject.AddComponent<NGUIOnClick>().add(this.BuffButton);
		ProjectUtil.findObj(transform, "MemberInfo").Find("btn_info").gameObject.AddComponent<NGUIOnClick>().add(this.MemberButton);

		authEffect = ProjectUtil.findObj(transform, "Eff_Towerup").GetComponent<AEAuth3.NGUIAEImage>();
		isEffect = false;
	}

	//----------------------------------------
	//更新
	public void ProjectUpdate()
	{
		if(isOutAnim && !anim.isPlaying)
		{
			SetActive(false,false);
			isOutAnim = false;
		}

		//フロア数だけまだ更新できないので後で更新する
		if (isFloorSet && authEffect.playTime > 1.0f)
		{
			GuildBasicManager data = DataManager.getGuildBasicManager();

			//共通部分の数値更新
			Transform guildInfo = ProjectUtil.findObj(transform, "GuildInfo");
			ProjectUtil.findObj(guildInfo, "num_floor").GetComponent<UILabel>().text = data.getJoinGuildBaseData().towerTotalClearFloor.ToString();

			isFloorSet = false;
		}
	}

	//外部操作
	//リレー1：全体のアクティブ変更
	public void SetActive(bool isActive, bool isAnim = true)
	{
		// Showing or hiding ignores isAnim: this object and the tower window are switched together
		// at once.
		this.gameObject.SetActive(isActive);
		towerWindow.SetActive(isActive);

		//常にリセット
		if (isActive)
		{
			//彼専用のデータがたくさんあるので
			UpdateAllData();
		}
	}

	//リレー2-1：クエストボタン
	public void QuestButton(GameObject obj)
	{
		if (!questData.isOpen)
		{
			return;
		}

		GuildUserTower userTower = DataManager.getGuildBasicManager().getMyGuildUserData().mineInfo.tower;
		// Free play applies only to floors below the current playable floor, and only when the
		// tower free-play flag is set. The result goes to the phase manager before the friend list
		// opens.
		bool isCanFree = (floorInfo.hierarchyNum < userTower.playEnableHierarchy);
		isCanFree &= DataManager.getGuildBasicManager().getMyGuildUserData().mineInfo.isTowerFreePlay;
		phaseManager.SelectedIsTowerHelp = isCanFree;

		phaseManager.StartFriendList(
			questData.questId, 
		    floorInfo.hierarchyNum,
		    userTower.isPlayEnableHierarchyFirst
			);
		SoundManager.Play("srb_se_click", false);
	}

	//リレー2-2：詳細ボタン
	public void DetaiButton(GameObject obj)
	{
		questDetail.SetData(questData, floorInfo);
		questDetail.SetActive(true, true);
		SoundManager.Play("srb_se_click", false);
	}

	//リレー2-3：報酬一覧ボタン
	public void RewardButton(GameObject obj)
	{
		// Opens the reward list page in the common web window with a fixed title.
		string URL = "guildtowerreward/floor.do";
		string html = "報酬一覧";

		if(!System.String.IsNullOrEmpty(html))
		{
			SoundManager.Play("srb_se_click", false);
			CmnWindow.GetInstance().SetCmnWindowWebOpen(true, URL, html);
		}
	}

	//リレー2-4：順位ボタン
	public void RankingButton(GameObject obj)
	{
		towerWindow.UpdateRankingInfo();
		towerWindow.SetActiveWindow(BsGUITowerWindow.WINDOW_TYPE.RANKING, true);
		SoundManager.Play("srb_se_click", false);
	}
	//リレー2-5：バフボタン
	public void BuffButton(GameObject obj)
	{
		towerWindow.SetBuffInfo(questData, floorInfo);
		towerWindow.SetActiveWindow(BsGUITowerWindow.WINDOW_TYPE.BUFF, true);
		SoundManager.Play("srb_se_click", false);
	}
	//リレー2-6：参加メンバーボタン
	public void MemberButton(GameObject obj)
	{
		towerWindow.SetMemberInfo(floorInfo);
		towerWindow.SetActiveWindow(BsGUITowerWindow.WINDOW_TYPE.MEMBER, true);
		SoundManager.Play("srb_se_click", false);
	}

	//初回のみトップボタンが押された際に更新したい情報をまとめて更新
	public void UpdateAllData()
	{
		Transform guildInfo = ProjectUtil.findObj(transform, "GuildInfo");
		Transform towerInfo = ProjectUtil.findObj(transform, "TowerInfo");
		GuildBasicManager data = DataManager.getGuildBasicManager();

		//共通部分の数値更新
		int floor = data.getJoinGuildBaseData().towerTotalClearFloor;
		// While the effect is pending, shows one floor fewer, e.g. 12 cleared shows 11, until
		// ProjectUpdate writes 12.
		floor -= (isEffect) ? 1:0 ;
		ProjectUtil.findObj(guildInfo, "num_floor").GetComponent<UILabel>().text = floor.ToString();
		ProjectUtil.findObj(guildInfo, "txt_guidname").GetComponent<UILabel>().text = data.getJoinGuildBaseData().guildName;
		ProjectUtil.findObj(guildInfo, "num_glv").GetComponent<UILabel>().text = data.getJoinGuildBaseData().guildTotalLevel.ToString();
		ProjectUtil.findObj(towerInfo, "num_cost").GetComponent<UILabel>().text = data.getMyGuildUserData().mineInfo.tower.guildStamina.ToString();

		System.DateTime startTime = DataManager.getGuildBasicManager().getGuildTowerConfig().startTime;
		System.DateTime endTime = DataManager.getGuildBasicManager().getGuildTowerConfig().endtTime;
		string startTimeStr = ProjectUtil.DateTime2Text(startTime);
		startTimeStr += "～";
		string endTimeStr = ProjectUtil.DateTime2Text(endTime);
		// The season label reads start time, "～", end time.
		startTimeStr += endTimeStr;
		ProjectUtil.findObj(transform, "txt_season").GetComponent<UILabel>().text = startTimeStr;

		if (isEffect)
		{
			authEffect.gameObject.SetActive(true);
			authEffect.playInTime = 0.0f;
			authEffect.Play();
			isEffect = false;//1回で再生情報をリセット
			isFloorSet = true;	//フロアのみ後で変更する
		}
		else
		{
			isFloorSet = false;
		}

		// Saves the current playable floor in a static field for use outside this panel.
		BsStatics.lastEnableHierarchy = DataManager.getGuildBasicManager().getMyGuildUserData().mineInfo.tower.playEnableHierarchy;

		Transform btnLimitedToguilBattle = ProjectUtil.findObj(transform, "txt_caution_limited");
		btnLimitedToguilBattle.gameObject.SetActive(data.getJoinGuildBaseData()!=null && data.getJoinGuildBaseData().isLimitedGuild);
	}

	//個別表示情報の設定（背景フロア選択用）
	public void SetQuestInfo(QuestData inQuest, GuildTowerInfo.FloorInfo inFloor, bool isClearDisp)
	{
		questData = inQuest;
		floorInfo = inFloor;

		//右クエストウインドウデータ生成
		Transform towerInfo = ProjectUtil.findObj(transform, "TowerInfo");
		GuildBasicManager data = DataManager.getGuildBasicManager();

		//主要部分
		ProjectUtil.findObj(towerInfo, "txt_guidname").GetComponent<UILabel>().text = GuildTowerConfig.getHierarchyName(floorInfo.hierarchyNum);

		//参加メンバー情報
		Transform memberInfo = ProjectUtil.findObj(towerInfo, "MemberInfo");
		bool isNextMember = false;
		// Clears all three name slots first, so names from a previously selected floor do not
		// remain.
		for (int i = 0; i < 3; ++i )
		{
			ProjectUtil.findObj(memberInfo, "txt_membernamer" + (i+1).ToString("D2")).GetComponent<UILabel>().text = string.Empty;
		}
		if (floorInfo.arrivalMemberList != null)
		{
			ProjectUtil.findObj(memberInfo, "num_member").GetComponent<UILabel>().text = floorInfo.arrivalMemberList.Count.ToString() + "人";
			int i = 0;
			foreach (string userName in floorInfo.arrivalMemberList)
			{
				if (floorInfo.arrivalMemberList.Count <= i)
				{
					break;
				}
				if (3 <= i)
				{
					break;
				}

				FriendUserData info1 = data.getJoinGuildMember(userName);
				// A name that no longer resolves to a current guild member is skipped.
				if (info1 == null)
				{
					continue;
				}
				// The slot index only advances for names that resolve, so an unknown name does not
				// leave a gap between shown names.
				UILabel memberText = ProjectUtil.findObj(memberInfo, "txt_membernamer" + (i + 1).ToString("D2")).GetComponent<UILabel>();
				memberText.text = info1.userName;
				++i;
			}

			// Counts every listed name, including unresolved ones; "and more" and the member
			// button are only available when there are more than three.
			isNextMember = 3 < floorInfo.arrivalMemberList.Count;
			ProjectUtil.findObj(memberInfo, "txt_andmore").gameObject.SetActive(isNextMember);
		}
			
		ProjectUtil.findObj(memberInfo, "btn_info").GetComponent<BoxCollider>().enabled = isNextMember;
		ProjectUtil.findObj(memberInfo, "btn_info").transform.Find("disable").gameObject.SetActive(!isNextMember);
		
		//上昇ステータス
		GuildTowerUpParam tUp = data.caclJoinGuildTowerUpParam(floorInfo.hierarchyNum);	//階層からステータス変動が求まる
		GuildTowerUpParam.Ratio allRatio = tUp.facilityModClearBonus + tUp.roundTable;
		Transform statusUp = ProjectUtil.findObj(towerInfo, "StatusInfo");
		// Ratios are divided by 10 and shown with one decimal, e.g. 25 becomes "＋2.5%".
		statusUp.Find("num_statusup_hp").GetComponent<UILabel>().text = "＋" + (allRatio.hp / 10.0f).ToString("f1") + "%";
		statusUp.Find("num_statusup_atk").GetComponent<UILabel>().text = "＋" + (allRatio.physicsAttack / 10.0f).ToString("f1") + "%";
		statusUp.Find("num_statusup_guard").GetComponent<UILabel>().text = "＋" + (allRatio.physicsDefence / 10.0f).ToString("f1") + "%";
		statusUp.Find("num_statusup_m_atk").GetComponent<UILabel>().text = "＋" + (allRatio.magicAttack / 10.0f).ToString("f1") + "%";
		statusUp.Find("num_statusup_m_guard").GetComponent<UILabel>().text = "＋" + (allRatio.magicDefence / 10.0f).ToString("f1") + "%";

		//初回報酬
		GameObject iObj = ProjectUtil.findObj(towerInfo, "ItemInfo").gameObject;
		iObj.SetActive(true);
		UISprite itemIcon = iObj.transform.Find("ItemIcon").GetComponent<UISprite>();
		ItemModel item = ItemUtil.GetItemModel(questData.firstClearItemId);
		int clearFloor = data.getMyGuildUserData().mineInfo.tower.clearHierarchyBySeason;
		Color z;
		// Once the season's cleared floor count reaches this floor, the reward is marked as got
		// and the icon is greyed.
		if (clearFloor >= floorInfo.hierarchyNum)
		{
			iObj.transform.Find("mark_get").gameObject.SetActive(true);
			ColorUtility.TryParseHtmlString("#969696", out z);
		}
		else
		{
			iObj.transform.Find("mark_get").gameObject.SetActive(false);
			z = Color.white;
		}
		// A character reward is only logged as an error and leaves the icon as it was; other kinds
		// set the icon and tint.
		if (ItemUtil.GetItemKind(questData.firstClearItemId) == ItemKind.CHARA)
		{
			Debug.LogError("ギルドタワー初回報酬にキャラは設定できません");
		}
		else
		{
			itemIcon.gameObject.SetActive(true);
			ItemIcon.setItemIcon(itemIcon.transform, item);
			itemIcon.color = z;
		}
		//挑戦ボタンのコライダー
		GuildUserTower userTower = data.getMyGuildUserData().mineInfo.tower;
		// The challenge is allowed on the current playable floor, e.g. floor 5 when
		// playEnableHierarchy is 5. Lower floors are allowed only with the free-play flag, and
		// higher floors never.
		bool coll = (floorInfo.hierarchyNum == userTower.playEnableHierarchy);
		coll |= (floorInfo.hierarchyNum < userTower.playEnableHierarchy) && DataManager.getGuildBasicManager().getMyGuildUserData().mineInfo.isTowerFreePlay;
		ProjectUtil.findObj(towerInfo, "Btn_ok").GetComponent<BoxCollider>().enabled = coll;//プレイ可能階層かどうか

		//クリア報酬表示
		Transform clearInfo = ProjectUtil.findObj(towerInfo, "ClearInfo");
		clearInfo.gameObject.SetActive(isClearDisp);
		int nextNum = data.getGuildTowerConfig().getFacilityNextNumByClearNum(floorInfo.gfcn);
		ProjectUtil.findObj(clearInfo, "num_clear").GetComponent<UILabel>().text = nextNum.ToString();
	}

	//ウインドウが開いているか
	public bool isWindowActive()
	{
		// True when any tower sub-window or the quest detail window is open.
		bool isActive = towerWindow.isWindowActive();
		isActive |= questDetail.isActiveAndEnabled;
		return isActive;
	}
}
