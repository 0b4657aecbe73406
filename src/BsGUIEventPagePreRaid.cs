/*
 * Drives the pre-raid event screen. SetActive(true) takes the event's pre-raid manager, asks it
 * for a fresh enemy update and raises isInRequest. ProjectUpdate runs every frame: it waits until
 * DataManager stops updating, shows any reward result, then calls DispUpdate to redraw the boss,
 * stamina, next-reward and raid-point panels. The boss image loads asynchronously: SetBossTex sets
 * bossStep to TEX_LOADING, and ProjectUpdate assigns the texture once the bundle is ready. Button
 * handlers act only when btnEnable is true, which ProjectUpdate sets only on frames where it
 * reaches its end with no window open and no request pending.
 */
using System;
using UnityEngine;

public class BsGUIEventPagePreRaid : BsGUIEventPage
{
	private EventPreRaidManager preRaidManager;

	private BsGUIEventWindowPreRaid eventWindow;

	private BsGUIStaminaWindowCheck staminaWindow;

	/// <summary>
	/// Set by ClickGoShop and ClickGuildRaid and exposed through IsJumpRequest; this class never
	/// clears it.
	/// </summary>
	private bool isJumpRequest;

	/// <summary>
	/// Set by BossCallRequest; ProjectUpdate turns it into isBOssEntry once DataManager.IsUpdating
	/// returns false.
	/// </summary>
	private bool isCallRequest;

	private UITexture bossTex;

	/// <summary>
	/// Path of the boss image bundle this page holds under the SceneBattleSelector owner; null
	/// means none is held, and the bundle is unloaded before the path changes or the page is
	/// hidden.
	/// </summary>
	private string bossTexPath;

	/// <summary>
	/// TEX_LOADING while the boss bundle is pending, FINISH otherwise; a boss-entry redraw waits
	/// for FINISH.
	/// </summary>
	private BsGUIEventPage.STEP bossStep;

	private bool isBOssEntry;

	/// <summary>
	/// True from SetActive(true) until the enemy update finishes; while the update is running,
	/// ProjectUpdate returns early, so buttons stay disabled.
	/// </summary>
	private bool isInRequest;

	/// <summary>
	/// Marks a redraw that is owed after the enemy update but held back until the result window
	/// closes.
	/// </summary>
	private bool isDispRequest;

	private CharBaseData bossData;

	/// <summary>
	/// Boss level shown by the last DispUpdate; at 0 no level-up effect plays. Example: oldLevel 3
	/// and boss level 4 plays the effect and stores 4.
	/// </summary>
	private long oldLevel;

	private AEAuth3.NGUIAEImage lvupAuth;

	/// <summary>
	/// Cleared at the start of every ProjectUpdate, so any early return leaves all buttons inert
	/// for that frame.
	/// </summary>
	private bool btnEnable;

	public bool IsJumpRequest
	{
		get
		{
			return this.isJumpRequest;
		}
		set
		{
			this.isJumpRequest = value;
		}
	}

	public long OldLevel
	{
		get
		{
			return this.oldLevel;
		}
		set
		{
			this.oldLevel = value;
		}
	}

	/// <summary>
	/// The early return stops a repeated DispUpdate with the same image from reloading it.
	/// Otherwise the method releases the previous bundle and blanks the texture so the old boss is
	/// not shown. It starts a load only if the bundle is neither loaded nor loading. Then it enters
	/// TEX_LOADING, and ProjectUpdate assigns the texture on a later frame.
	/// </summary>
	private void SetBossTex(string texPath)
	{
		if (this.bossTexPath == texPath)
		{
			return;
		}
		if (this.bossTexPath != null)
		{
			AssetUtil.UnloadAssetBundle(this.bossTexPath, AssetManager.OWNER.SceneBattleSelector, true);
			this.bossTexPath = null;
		}
		this.bossTexPath = texPath;
		this.bossTex.mainTexture = null;
		if (!AssetUtil.CheckAssetBundleLoaded(this.bossTexPath) && !AssetUtil.IsLoadingAssetBundle(this.bossTexPath))
		{
			AssetUtil.LoadAssetBundle(this.bossTexPath, AssetManager.OWNER.SceneBattleSelector, 3);
		}
		this.bossStep = BsGUIEventPage.STEP.TEX_LOADING;
	}

	/// <summary>
	/// Must run before SetActive or ProjectUpdate, which use the transforms, windows and textures
	/// cached here.
	/// </summary>
	public void Initialize(BsPhaseManager inPhaseManager, BsGUIEventWindowPreRaid inEventWindow, BsGUIStaminaWindowCheck inStaminaWindow)
	{
		this.phaseManager = inPhaseManager;
		this.staminaWindow = inStaminaWindow;
		this.leftTrf = ProjectUtil.findObj(base.transform, "Left");
		this.rightTrf = ProjectUtil.findObj(base.transform, "Right");
		this.animLeft = this.leftTrf.GetComponent<Animation>();
		this.animRight = this.rightTrf.GetComponent<Animation>();
		EventDelegate.Add(ProjectUtil.findObj(base.transform, "Btn_Schedule").GetComponent<UIButton>().onClick, new EventDelegate.Callback(this.ClickBunner));
		this.texPath = null;
		this.step = BsGUIEventPage.STEP.FINISH;
		this.eventWindow = inEventWindow;
		EventDelegate.Add(ProjectUtil.findObj(base.transform, "Btn_shop").GetComponent<UIButton>().onClick, new EventDelegate.Callback(this.ClickGoShop));
		EventDelegate.Add(ProjectUtil.findObj(this.rightTrf, "EnemyInfo").Find("btn_info").GetComponent<UIButton>().onClick, new EventDelegate.Callback(this.ClickBossInfo));
		EventDelegate.Add(ProjectUtil.findObj(base.transform, "Btn_playinfo").GetComponent<UIButton>().onClick, new EventDelegate.Callback(this.ClickPlayInfo));
		EventDelegate.Add(ProjectUtil.findObj(base.transform, "Btn_normal").GetComponent<UIButton>().onClick, new EventDelegate.Callback(this.ClickAtk));
		EventDelegate.Add(ProjectUtil.findObj(base.transform, "Btn_strong").GetComponent<UIButton>().onClick, new EventDelegate.Callback(this.ClickBonusAtk));
		EventDelegate.Add(ProjectUtil.findObj(this.rightTrf, "Btn_PreRaid").GetComponent<UIButton>().onClick, new EventDelegate.Callback(this.ClickGuildRaid));
		EventDelegate.Add(ProjectUtil.findObj(this.leftTrf, "btn_stronginfo").GetComponent<UIButton>().onClick, new EventDelegate.Callback(this.ClickBuff));
		this.bossTex = ProjectUtil.findObj(base.transform, "img_enemy").GetComponent<UITexture>();
		this.lvupAuth = ProjectUtil.findObj(this.rightTrf, "Eff_Towerup").GetComponent<AEAuth3.NGUIAEImage>();
		this.lvupAuth.gameObject.SetActive(false);
		// Builds one card icon under Next_Item/Icon_Card and strips the child objects named below.
		// DispUpdate later fills its CharCardIcon when the next reward is a character.
		GameObject obj = AssetUtil.InstantiateAssetBundle("Card_Icon", base.transform);
		obj.transform.localScale = Vector3.one;
		obj.name = "cardIcon";
		ProjectUtil.findObj(obj.transform, "Card").gameObject.AddComponent<CharCardIcon>();
		ProjectUtil.destroyObj(obj.transform, "wakeup");
		ProjectUtil.destroyObj(obj.transform, "txt_lv");
		ProjectUtil.destroyObj(obj.transform, "num_lv");
		ProjectUtil.destroyObj(obj.transform, "Auth_Limitover_color");
		ProjectUtil.destroyObj(obj.transform, "Auth_Limitover");
		ProjectUtil.destroyObj(obj.transform, "fnt_get");
		ProjectUtil.destroyObj(obj.transform, "gacha_info");
		ProjectUtil.destroyObj(obj.transform, "AcceInfo");
		ProjectUtil.destroyObj(obj.transform, "SkllLv");
		ProjectUtil.destroyObj(obj.transform, "mark_explus");
		Transform transform = ProjectUtil.findObj(this.leftTrf, "Next_Item");
		// Passing false keeps the local transform, so the scale of one set above survives
		// reparenting.
		obj.transform.SetParent(transform.Find("Icon_Card"), false);
		// Both reward icons stay hidden until DispUpdate knows the reward's kind.
		transform.Find("Icon_Card").gameObject.SetActive(false);
		transform.Find("ItemIcon").gameObject.SetActive(false);
		EventDelegate.Add(ProjectUtil.findObj(transform, "btn_info").GetComponent<UIButton>().onClick, new EventDelegate.Callback(this.ClickItemList));
		this.isCallRequest = false;
		this.isInRequest = false;
		this.isDispRequest = false;
		this.bossTexPath = null;
		this.bossStep = BsGUIEventPage.STEP.FINISH;
		this.isBOssEntry = false;
		this.btnEnable = false;
	}

	public override void ProjectUpdate()
	{
		this.btnEnable = false;
		base.ProjectUpdate();
		DateTime now = TimeManager.Now;
		// Without guild membership the page ends the phase and sends the player to the guild scene
		// with SceneGuild.mRaid set.
		if (!DataManager.GetUserEventData().isJoinGuild)
		{
			this.phaseManager.NextScene = CmnMenu.MENU.GUILD;
			SceneGuild.mRaid = true;
			this.phaseManager.Phase = BsConstans.BS_PHASE.END;
			return;
		}
		// The tutorial info window opens only when no common window is already open, and the
		// manager is told it has been shown.
		if (!CmnWindow.GetInstance().isActive() && DataManager.GetAllEventData().GetEventPreRaidManager().isDispTutorial())
		{
			CmnWindow.GetInstance().SetCmnWindowInfoOpen(true, CmnWindowInfoOpen.NOW_SCENE.RAID);
			DataManager.GetAllEventData().GetEventPreRaidManager().RequestFinishTutorial();
		}
		if (this.eventWindow.IsActiveWindow())
		{
			return;
		}
		// Waits for the enemy update started in SetActive. getAndClearReceiveReward consumes the
		// reward, so a result is shown at most once.
		if (this.isInRequest)
		{
			if (!DataManager.IsUpdating())
			{
				EventPreRaidManager.ReceiveReward andClearReceiveReward = this.preRaidManager.getAndClearReceiveReward();
				if (andClearReceiveReward != null && andClearReceiveReward.enemyInfo != null)
				{
					this.eventWindow.SetDataRisult(andClearReceiveReward);
					this.eventWindow.SetActiveWindow(BsGUIEventWindowPreRaid.WINDOW_PRERAID.RISULT, true, true);
				}
				this.isInRequest = false;
				// The redraw is deferred: the early return on an open window holds ProjectUpdate
				// back until the result window is closed.
				this.isDispRequest = true;
			}
			else
			{
				return;
			}
		}
		if (this.isDispRequest && !this.eventWindow.IsActiveWindow())
		{
			this.DispUpdate();
			this.isDispRequest = false;
		}
		StaminaCalcInfo.StaminaNowInfo staminaShotInfo = this.preRaidManager.getStaminaInfo().GetStaminaShotInfo(now);
		Transform transform = ProjectUtil.findObj(this.leftTrf, "PossibleAtc");
		// The recovery timer is hidden when the stack is full.
		if (staminaShotInfo.stackNum == staminaShotInfo.stackMaxNum)
		{
			transform.Find("num_time").gameObject.SetActive(false);
		}
		else
		{
			transform.Find("num_time").gameObject.SetActive(true);
			TimeSpan timeSpan = staminaShotInfo.nextRecoveryTime - now;
			// Remaining time is shown as mm:ss; for example, 4 minutes 7 seconds gives "04:07".
			string text = timeSpan.Minutes.ToString("D2") + ":" + (timeSpan.Seconds % 60).ToString("D2");
			transform.Find("num_time").GetComponent<UILabel>().text = text;
		}
		transform.Find("num_now").GetComponent<UILabel>().text = staminaShotInfo.stackNum.ToString();
		transform.Find("num_possible").GetComponent<UILabel>().text = "/" + staminaShotInfo.stackMaxNum.ToString();
		string text2 = "1";
		string text3 = this.preRaidManager.getMasterData().bonusStaminaNum.ToString();
		// [FF0000]…[-] is NGUI colour markup. The bonus cost turns red below 2 stacks, and the
		// normal cost of 1 turns red only at 0. Example: with 1 stack only the bonus cost is red.
		if (staminaShotInfo.stackNum < 2)
		{
			text3 = "[FF0000]" + text3 + "[-]";
			if (staminaShotInfo.stackNum < 1)
			{
				text2 = "[FF0000]" + text2 + "[-]";
			}
		}
		Transform transform3 = ProjectUtil.findObj(this.leftTrf, "Btn_normal");
		transform3.Find("num_usepoint").GetComponent<UILabel>().text = text2;
		transform3 = ProjectUtil.findObj(this.leftTrf, "Btn_strong");
		transform3.Find("num_usepoint").GetComponent<UILabel>().text = text3;
		if (CmnWindow.GetInstance().BtnOK)
		{
			CmnWindow.GetInstance().SetWindowContents(false, "null_title", "null_text", CmnWindow.BUTTON_TYPE.BUTTON_TYPE_YES_NO, true);
		}
		switch (this.bossStep)
		{
		// Polled each frame until the bundle reports loaded; a null bundle leaves the texture
		// null.
		case BsGUIEventPage.STEP.TEX_LOADING:
			if (AssetUtil.CheckAssetBundleLoaded(this.bossTexPath))
			{
				object assetBundle = AssetUtil.GetAssetBundle(this.bossTexPath);
				this.bossTex.mainTexture = ((!(assetBundle == null)) ? ((Texture)assetBundle) : null);
				this.bossStep = BsGUIEventPage.STEP.FINISH;
			}
			break;
		case BsGUIEventPage.STEP.FINISH:
			break;
		}
		if (this.eventWindow.IsActiveWindow())
		{
			return;
		}
		// A boss call has two stages: first wait for the data update to end, then wait for the
		// boss texture before redrawing.
		if (this.isCallRequest && !DataManager.IsUpdating())
		{
			this.isBOssEntry = true;
			this.isCallRequest = false;
		}
		if (this.isBOssEntry && this.bossStep == BsGUIEventPage.STEP.FINISH)
		{
			this.DispUpdate();
			this.isBOssEntry = false;
		}
		// Reached only when no earlier check returned, which makes this the one place buttons
		// become usable.
		this.btnEnable = true;
	}

	public void ClickGoShop()
	{
		if (!this.btnEnable)
		{
			return;
		}
		// Clicks are ignored while the left panel's animation is still playing.
		if (this.animLeft.isPlaying)
		{
			return;
		}
		this.isJumpRequest = true;
		SoundManager.Play("srb_se_click", false, null, false);
	}

	public void ClickBossInfo()
	{
		if (!this.btnEnable)
		{
			return;
		}
		if (this.animLeft.isPlaying)
		{
			return;
		}
		// Uses bossData, which only DispUpdate assigns from the quest's first enemy.
		this.eventWindow.SetDataBossInfo(this.preRaidManager.getBossInfo().maxHp, this.bossData.charName, this.bossData.attribute, this.preRaidManager.getBossInfo().image, this.preRaidManager.getBossInfo().rewardRaidPoint, this.preRaidManager.getBossInfo().rewardList);
		this.eventWindow.SetActiveWindow(BsGUIEventWindowPreRaid.WINDOW_PRERAID.BOSS_INFO, true, true);
		SoundManager.Play("srb_se_click", false, null, false);
	}

	public void ClickAtk()
	{
		if (!this.btnEnable)
		{
			return;
		}
		DateTime now = TimeManager.Now;
		StaminaCalcInfo.StaminaNowInfo staminaShotInfo = this.preRaidManager.getStaminaInfo().GetStaminaShotInfo(now);
		// With no stack, the stamina window opens instead of the battle. It is told whether the
		// user holds none of item 22013, meaning the item is missing or its count is at or below
		// 0.
		if (staminaShotInfo.stackNum < 1)
		{
			int num = 22013;
			ItemData userItem = DataManager.GetUserItem(num);
			bool notOwn = userItem == null || userItem.num <= 0;
			this.staminaWindow.SetData(notOwn, num, BsGUIStaminaWindowCheck.STAMINA_TYPE.PRE_RAID);
			this.staminaWindow.SetActive(true, true);
		}
		else
		{
			this.phaseManager.SelectedIsUseBonusAtk = false;
			// SelectedIsUseBonusAtk tells the phase manager which attack type to spend before the
			// friend list for the boss quest starts.
			this.phaseManager.StartFriendList(this.preRaidManager.getBossInfo().questId, 0, false);
		}
		SoundManager.Play("srb_se_click", false, null, false);
	}

	public void ClickBonusAtk()
	{
		if (!this.btnEnable)
		{
			return;
		}
		DateTime now = TimeManager.Now;
		StaminaCalcInfo.StaminaNowInfo staminaShotInfo = this.preRaidManager.getStaminaInfo().GetStaminaShotInfo(now);
		// The bonus attack needs bonusStaminaNum stacks; for example, with a cost of 3 and 2
		// stacks the stamina window opens.
		if (staminaShotInfo.stackNum < this.preRaidManager.getMasterData().bonusStaminaNum)
		{
			int num = 22013;
			ItemData userItem = DataManager.GetUserItem(num);
			bool notOwn = userItem == null || userItem.num <= 0;
			this.staminaWindow.SetData(notOwn, num, BsGUIStaminaWindowCheck.STAMINA_TYPE.PRE_RAID);
			this.staminaWindow.SetActive(true, true);
		}
		else
		{
			this.phaseManager.SelectedIsUseBonusAtk = true;
			this.phaseManager.StartFriendList(this.preRaidManager.getBossInfo().questId, 0, false);
		}
		SoundManager.Play("srb_se_click", false, null, false);
	}

	public void ClickPlayInfo()
	{
		if (!this.btnEnable)
		{
			return;
		}
		CmnWindow.GetInstance().SetCmnWindowInfoOpen(true, CmnWindowInfoOpen.NOW_SCENE.RAID);
		SoundManager.Play("srb_se_click", false, null, false);
	}

	public void ClickGuildRaid()
	{
		if (!this.btnEnable)
		{
			return;
		}
		this.isJumpRequest = true;
		this.phaseManager.IsForGuildRaid = true;
		SoundManager.Play("srb_se_click", false, null, false);
	}

	public void ClickBuff()
	{
		if (!this.btnEnable)
		{
			return;
		}
		this.eventWindow.SetActiveWindow(BsGUIEventWindowPreRaid.WINDOW_PRERAID.BUFF, true, true);
		SoundManager.Play("srb_se_click", false, null, false);
	}

	public void ClickItemList()
	{
		if (!this.btnEnable)
		{
			return;
		}
		this.eventWindow.SetActiveWindow(BsGUIEventWindowPreRaid.WINDOW_PRERAID.ITEM_LIST, true, true);
		SoundManager.Play("srb_se_click", false, null, false);
	}

	/// <summary>
	/// Activation is redirected to the prologue scenario while that quest is listed and neither
	/// CLEAR nor COMPLETE; the page and window then stay inactive.
	/// </summary>
	public override void SetActive(bool isActive, bool isAnim = true)
	{
		if (isActive)
		{
			int prologueQuestId = DataManager.GetAllEventData().GetEventPreRaidManager().getMasterData().prologueQuestId;
			if (this.phaseManager.QuestList.ContainsKey(prologueQuestId) && this.phaseManager.QuestList[prologueQuestId].questState != BsConstans.QUEST_STATE.CLEAR && this.phaseManager.QuestList[prologueQuestId].questState != BsConstans.QUEST_STATE.COMPLETE)
			{
				this.phaseManager.GoScenario(prologueQuestId);
				return;
			}
		}
		base.SetActive(isActive, isAnim);
		this.eventWindow.SetActive(isActive);
		if (isActive)
		{
			this.preRaidManager = DataManager.GetAllEventData().GetEventPreRaidManager();
			this.eventWindow.PreRaidManager = this.preRaidManager;
			this.eventWindow.UpdateBuffInfo();
			this.eventWindow.UpdateItemList();
			// The enemy update runs asynchronously; isInRequest makes ProjectUpdate wait for it
			// before drawing.
			this.preRaidManager.RequestUpdateEnemy();
			this.isInRequest = true;
			base.SetTexWeb(this.preRaidManager.getMasterData().titleImage);
			// The season label reads start～end from the event data.
			string text = ProjectUtil.DateTime2Text(DataManager.GetEventData().startTime);
			text = text + "～" + ProjectUtil.DateTime2Text(DataManager.GetEventData().endTime);
			ProjectUtil.findObj(this.leftTrf, "txt_season").GetComponent<UILabel>().text = text;
		}
		else
		{
			// Hiding the page releases the boss bundle and clears the path, so the next SetBossTex
			// call loads the image afresh.
			this.bossTex.mainTexture = null;
			this.bossStep = BsGUIEventPage.STEP.FINISH;
			if (this.bossTexPath != null)
			{
				AssetUtil.UnloadAssetBundle(this.bossTexPath, AssetManager.OWNER.SceneBattleSelector, true);
				this.bossTexPath = null;
			}
		}
	}

	/// <summary>
	/// Rebuilds every panel from preRaidManager, so SetActive(true) must already have assigned it.
	/// </summary>
	public void DispUpdate()
	{
		this.SetBossTex(this.preRaidManager.getBossInfo().image);
		Transform transform = ProjectUtil.findObj(this.rightTrf, "Ownitem");
		ItemData userItem = DataManager.GetUserItem(20014);
		// Shows the owned count of item 20014, or 0 when the user has none.
		int num = (userItem != null) ? userItem.num : 0;
		transform.Find("num_own").GetComponent<UILabel>().text = num.ToString();
		DateTime now = TimeManager.Now;
		StaminaCalcInfo.StaminaNowInfo staminaShotInfo = this.preRaidManager.getStaminaInfo().GetStaminaShotInfo(now);
		string text = "1";
		string text2 = this.preRaidManager.getMasterData().bonusStaminaNum.ToString();
		if (staminaShotInfo.stackNum < 2)
		{
			text2 = "[FF0000]" + text2 + "[-]";
			if (staminaShotInfo.stackNum < 1)
			{
				text = "[FF0000]" + text + "[-]";
			}
		}
		transform = ProjectUtil.findObj(this.leftTrf, "Btn_normal");
		transform.Find("num_usepoint").GetComponent<UILabel>().text = text;
		transform = ProjectUtil.findObj(this.leftTrf, "Btn_strong");
		transform.Find("num_usepoint").GetComponent<UILabel>().text = text2;
		// The effect plays only when a level was shown before and the new level is higher; the
		// level is stored afterwards for the next comparison.
		if (this.oldLevel > 0L && this.oldLevel < (long)this.preRaidManager.getBossInfo().level)
		{
			this.lvupAuth.gameObject.SetActive(true);
			this.lvupAuth.playTime = 0f;
			this.lvupAuth.Play();
			SoundManager.Play("srb_se_event_raid_level_up", false, null, false);
		}
		else
		{
			this.lvupAuth.gameObject.SetActive(false);
		}
		this.oldLevel = (long)this.preRaidManager.getBossInfo().level;
		ProjectUtil.findObj(this.rightTrf, "num_level").GetComponent<UILabel>().text = this.oldLevel.ToString();
		transform = ProjectUtil.findObj(this.rightTrf, "dec");
		string text3 = string.Empty;
		// levelRank values 1 to 3 select a wing sprite; any other value sets an empty sprite name.
		switch (this.preRaidManager.getBossInfo().levelRank)
		{
		case 1:
			text3 = "dec_wing_small";
			break;
		case 2:
			text3 = "dec_wing_mid";
			break;
		case 3:
			text3 = "dec_wing_big";
			break;
		}
		transform.GetComponent<UISprite>().spriteName = text3;
		transform.Find("dec_level").GetComponent<UISprite>().spriteName = text3;
		ProjectUtil.findObj(this.rightTrf, "eff_enemy").gameObject.SetActive(this.preRaidManager.getBossInfo().isStrongEnemy);
		int num2 = 0;
		int itemId = 0;
		int itemNum = 0;
		// Picks the first point item, in list order, whose threshold is above the kill count.
		// Example: thresholds 10, 20, 30 and 15 kills give 5 more kills for the 20 item. If no
		// threshold is higher, num2 stays 0 and the panel is left as it was.
		foreach (EventPointItem eventPointItem in DataManager.GetEventData().pointItemList)
		{
			if (eventPointItem.eventPoint <= this.preRaidManager.getKillNum())
			{
				continue;
			}
			num2 = eventPointItem.eventPoint - this.preRaidManager.getKillNum();
			itemId = eventPointItem.itemId;
			itemNum = eventPointItem.itemNum;
			break;
		}
		if (num2 > 0)
		{
			Transform transform2 = ProjectUtil.findObj(this.leftTrf, "Next_Item");
			ProjectUtil.findObj(transform2, "next_txt").Find("txt_next").GetComponent<UILabel>().text = num2.ToString();
			ItemModel itemModel = ItemUtil.GetItemModel(itemId);
			int itemId2 = (itemModel != null) ? itemModel.GetItemId() : 0;
			if (itemModel != null)
			{
				if (ItemUtil.GetItemKind(itemId2) == ItemKind.CHARA)
				{
					CharBaseData charaMst = itemModel as CharBaseData;
					UserCharaData userCharaData = DataManager.GetUserCharadata(itemId2);
					// A character the user doesn't own is shown as a level-1 card with no
					// limit-over and no promotions.
					if (userCharaData == null)
					{
						userCharaData = new UserCharaData();
						userCharaData.charaId = itemId2;
						userCharaData.level = 1;
						userCharaData.limitOverNum = 0;
						userCharaData.promoteItem = new bool[6];
						userCharaData.promoteNum = 0;
					}
					CityRateParam baseParam;
					baseParam = new CityRateParam();
					baseParam.Clear();
					CharData info = new CharData(charaMst, userCharaData, baseParam, null, true);
					ProjectUtil.findObj(transform2.Find("Icon_Card"), "Card").GetComponent<CharCardIcon>().info = info;
					transform2.Find("Icon_Card").gameObject.SetActive(true);
					transform2.Find("ItemIcon").gameObject.SetActive(false);
				}
				else
				{
					ItemIcon.setItemIcon(transform2.Find("ItemIcon"), itemModel, null);
					transform2.Find("Icon_Card").gameObject.SetActive(false);
					transform2.Find("ItemIcon").gameObject.SetActive(true);
				}
			}
			ProjectUtil.findObj(transform2, "txt_itemname").GetComponent<UILabel>().text = (itemModel != null) ? itemModel.GetItemName() : string.Empty;
			ProjectUtil.findObj(transform2, "num_raidpoint").GetComponent<UILabel>().text = "×" + itemNum.ToString();
		}
		// The boss name, attribute and HP come from the first enemy of the boss quest.
		QuestData questData = this.phaseManager.QuestList[this.preRaidManager.getBossInfo().questId];
		if (questData != null)
		{
			if (questData.enemyIdList != null && questData.enemyIdList.Count > 0)
			{
				this.bossData = (ItemUtil.GetItemModel(questData.enemyIdList[0]) as CharBaseData);
				transform = ProjectUtil.findObj(this.rightTrf, "EnemyInfo");
				Transform transform3 = transform.Find("txt_enemyname");
				transform3.GetComponent<UILabel>().text = this.bossData.charName;
				CharController.ATTRIBUTE attribute = this.bossData.attribute;
				// Red, green and blue select their icons; any other attribute leaves the previous
				// sprite.
				if (attribute != CharController.ATTRIBUTE.RED)
				{
					if (attribute != CharController.ATTRIBUTE.GREEN)
					{
						if (attribute == CharController.ATTRIBUTE.BLUE)
						{
							transform.Find("img_attribute").GetComponent<UISprite>().spriteName = "icon_atr_b";
						}
					}
					else
					{
						transform.Find("img_attribute").GetComponent<UISprite>().spriteName = "icon_atr_g";
					}
				}
				else
				{
					transform.Find("img_attribute").GetComponent<UISprite>().spriteName = "icon_atr_r";
				}
				float fillAmount = 0f;
				// The HP bar is nowHp/maxHp clamped to 0–1, and 0 when maxHp is not positive; for
				// example, 250/1000 gives 0.25.
				if (this.preRaidManager.getBossInfo().maxHp > 0)
				{
					fillAmount = (float)this.preRaidManager.getBossInfo().nowHp / (float)this.preRaidManager.getBossInfo().maxHp;
					fillAmount = Mathf.Clamp(fillAmount, 0f, 1f);
				}
				ProjectUtil.findObj(this.rightTrf, "Enemyhp_gage").GetComponent<UISprite>().fillAmount = fillAmount;
				string text4 = this.preRaidManager.getBossInfo().nowHp.ToString();
				text4 += "/";
				text4 += this.preRaidManager.getBossInfo().maxHp.ToString();
				transform.Find("num_hp").GetComponent<UILabel>().text = text4;
			}
			else
			{
				Debug.LogError("討伐戦　クエスト情報がありません");
			}
		}
		EventRaidHomeInfo eventRaidHomeInfo = DataManager.getEventRaidHomeInfo();
		bool activeInfo = false;
		if (eventRaidHomeInfo != null)
		{
			// The mini info on the guild raid button shows only while that enemy is ALIVE_NO_LOOK
			// or ALIVE_LOOK.
			activeInfo = (eventRaidHomeInfo.enemyStatus == EventRaidHomeInfo.EnemyStatus.ALIVE_NO_LOOK);
			activeInfo |= (eventRaidHomeInfo.enemyStatus == EventRaidHomeInfo.EnemyStatus.ALIVE_LOOK);
			ProjectUtil.findObj(this.rightTrf, "Btn_PreRaid").Find("base_miniinfo").gameObject.SetActive(activeInfo);
		}
		else
		{
			ProjectUtil.findObj(this.rightTrf, "Btn_PreRaid").Find("base_miniinfo").gameObject.SetActive(false);
		}
		transform = ProjectUtil.findObj(this.rightTrf, "raidpoint");
		Transform transform4 = ProjectUtil.findObj(this.rightTrf, "raidactive");
		int nextEnemyNeddRaidPoint = this.preRaidManager.getNextEnemyNeddRaidPoint();
		int num3 = nextEnemyNeddRaidPoint - this.preRaidManager.getTotalRaidPoint();
		// Shows "--" while an enemy is alive or no next requirement exists, and raidactive once
		// the total reaches the requirement. Otherwise it shows the remaining points; for example,
		// a need of 500 with 320 collected shows 180.
		if (activeInfo || nextEnemyNeddRaidPoint <= 0)
		{
			transform.Find("num_pt").GetComponent<UILabel>().text = "--";
			transform.gameObject.SetActive(true);
			transform4.gameObject.SetActive(false);
		}
		else if (num3 <= 0)
		{
			transform.gameObject.SetActive(false);
			transform4.gameObject.SetActive(true);
		}
		else
		{
			transform.Find("num_pt").GetComponent<UILabel>().text = num3.ToString();
			transform.gameObject.SetActive(true);
			transform4.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Raises the call flag for ProjectUpdate and sets the event window's IsWaitBackKey.
	/// </summary>
	public void BossCallRequest()
	{
		this.isCallRequest = true;
		this.eventWindow.IsWaitBackKey = true;
	}
}
