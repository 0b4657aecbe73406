/*
 * Builds and drives a scrolling list of quest buttons for the chapter selected in the phase
 * manager. SetData filters that chapter's quests into two index-aligned lists, normal and hard. It
 * then instantiates one button per open quest, or for dungeon chapters up to UNIT_NUM reusable
 * buttons paged by tabs. SetActive picks the difficulty, has DispUpdate fill every button's labels
 * and icons, scrolls to a focus quest and prepares the side panels. ProjectUpdate runs each frame
 * to finish slide animations, follow the scroll control's current index and lock scrolling while
 * overlays are open. Initialize must run first, and SetData must run before SetActive(true).
 */
using System;
using UnityEngine;
using System.Collections.Generic;

//========================================================================================
/*!
@brief	クエスト一覧GUI
 */
//========================================================================================
public class BsGUIQuestList : ProjectBehaviour {

	/// <summary>
	/// Dungeon chapters page their quests in tabs of this size, and SetData creates at most this
	/// many buttons, reusing them for every tab. The tab and position arithmetic in SetActive and
	/// SetData also writes 10 directly in places, so those must change together with this constant.
	/// </summary>
	private const int			UNIT_NUM = 10;					//!<1タブあたりのクエスト数

	private BsPhaseManager		phaseManager;			//!<フェーズ管理
	private BsGUIQuestDetail	questDetail;			//!<クエスト詳細GUI
	private BsGUIStaminaWindow 			staminaWindow;			//!<スタミナ回復GUI
	private BsGUIStaminaWindowCheck		staminaWindowCheck;		//!<スタミナ回復確認GUI
	private GameObject			scrollObj;						//!<スクロールオブジェクト
	/// <summary>
	/// Rebuilt by SetData in display order: index 0 is the top of the scroll view and holds the
	/// newest (highest-index) quest. Each button's BsGUIButtonCommonParam id is an index into
	/// normalQuestDataList and hardQuestDataList, not a quest ID.
	/// </summary>
	private List<GameObject>	buttonObjs;						//!<ボタンオブジェクト配列
	/// <summary>
	/// The chapter's quests after the category-specific filtering in SetData; the normal and hard
	/// lists are derived from it.
	/// </summary>
	private List<QuestData>		questDataList;					//!<クエストデータ配列
	/// <summary>
	/// Index-aligned with hardQuestDataList: SetData adds exactly one entry to each list for every
	/// quest it keeps, so index i names the same slot in either mode.
	/// </summary>
	private List<QuestData>		normalQuestDataList;			//!<ノーマルクエストデータ配列
	/// <summary>
	/// Entry i is the hard counterpart of normal entry i when one exists in the same chapter;
	/// otherwise it is the same QuestData as the normal entry.
	/// </summary>
	private List<QuestData>		hardQuestDataList;				//!<ハードクエストデータ配列
	private FitsScrollView		scrollCtrl;						//!<スクロールコントロール
	private GameObject			normalBtnObj;					//!<ノーマルボタンオブジェクト
	private GameObject			hardBtnObj;						//!<ハードボタンオブジェクト
	private BsGUILeftChapter	leftChapter;					//!<左サイドチャプター表示
	private BsGUICmnTexture		cmnTex;							//!<共通テクスチャGUI
	private BsGUICharTexture	charTexture;					//!<キャラクターテクスチャGUI
	private BsGUIEventDisp		eventDisp;						//!<イベント表示GUI
	/// <summary>
	/// Index into buttonObjs of the highlighted button, kept in step with scrollCtrl.CurrentIndex
	/// by ProjectUpdate.
	/// </summary>
	private int					currentIndex;					//!<アクティブボタン番号
	private QUEST_MODE			mode;							//!<クエストモード
	private int					pickUpId;						//!<ピックアップキャラID
	/// <summary>
	/// -1 means no requested focus. SetActive reads this value and resets it to -1 at its end, so
	/// the setter must be called before each SetActive(true) that should focus a particular quest.
	/// </summary>
	private int					startCurrentQuestId;			//!<開始時の選択クエストID
	private Animation			anim;							//!<アニメーション
	/// <summary>
	/// isOutAnim and isInAnim are set by SetActive while a slide animation plays. ProjectUpdate
	/// clears them once the animation stops, then either finishes the hide or re-enables the button
	/// colliders.
	/// </summary>
	private bool				isOutAnim;						//!<アウトアニメ中フラグ
	private bool				isInAnim;						//!<インアニメ中フラグ
	/// <summary>
	/// Template card icon built once in Initialize and parked off screen; SetData clones it into
	/// buttons whose first-clear reward is a character.
	/// </summary>
	private GameObject			cardIconObj;					//!<キャラ画像
	private Transform			tabButtonBase;					//!<タブボタンのベース
	/// <summary>
	/// Holds toggles only for the tabs in use, in tab order, so tabButton[i] belongs to tab i.
	/// </summary>
	private List<NGUIToggle>	tabButton;						//!<タブボタン配列
	/// <summary>
	/// Zero-based tab shown in a dungeon chapter; the quests shown start at list index
	/// tabIndex*UNIT_NUM.
	/// </summary>
	private int					tabIndex;						//!<タブ番号
	private BsGUISubItemList	subItemList;					//!<サブアイテム表示(支給アイテム用)
	private BsGUIQuestStory		questStory;						//!<クエストストーリー表示
	private BsGUIEventResultWindow	eventResult;				//!<イベント参加不可ストーリー

	public int StartCurrentQuestId
	{
		set { startCurrentQuestId = value; }
	}

	/// <summary>
	/// Swaps the bar sprite of button inIndex between its highlighted (_act) and normal variants.
	/// The quest is found by the button's id in normalQuestDataList whatever the mode, so the
	/// choice follows the normal entry's type and state. Battle bars use the "last" art for a
	/// group-parent quest that is neither CLEAR nor COMPLETE, and plain quest-bar art otherwise;
	/// other quest types use scenario-bar art.
	/// </summary>
	private void SetObjCurrent(int inIndex, bool isActive)
	{
		UISprite btnSprite		= buttonObjs[inIndex].transform.Find("btn_base").GetComponent<UISprite>();
		int index				= buttonObjs[inIndex].GetComponent<BsGUIButtonCommonParam>().id;
		BsConstans.QUEST_TYPE questType = normalQuestDataList[index].questType;
		if(questType == BsConstans.QUEST_TYPE.BATTLE)
		{
			if( normalQuestDataList[index].specialQuestType == BsConstans.SPECIAL_QUEST_TYPE.GROUP_PARENT &&
				normalQuestDataList[index].questState != BsConstans.QUEST_STATE.CLEAR &&
				normalQuestDataList[index].questState != BsConstans.QUEST_STATE.COMPLETE)
			{
				btnSprite.spriteName = (isActive) ? "Btn_questbar_last_act" : "Btn_questbar_last_nor";
			}
			else
			{
				btnSprite.spriteName = (isActive) ? "Btn_questbar_act" : "Btn_questbar";
			}
		}
		else
		{
			btnSprite.spriteName = (isActive) ? "Btn_scenariobar_act" : "Btn_scenariobar";
		}
	}

	/// <summary>
	/// Destroys inObj only when the object itself is inactive; an active object is left untouched.
	/// </summary>
	private void DestroyPartsObj(GameObject inObj)
	{
		if(!inObj.activeSelf)
		{
			ProjectUtil.destroyObj(inObj);
		}
	}

	//--------------------------------------------------------------------
	/*!
	@brief	データの更新
	 */
	//--------------------------------------------------------------------
	private void DispUpdate()
	{
		// Fills every button from the current mode's list using one of two layouts. Dungeon
		// chapters show one tab of at most UNIT_NUM quests on the fixed button pool, hide the
		// leftover buttons, recompute currentIndex and return early. Every other category walks
		// the whole normal list from newest to oldest and skips unopened quests; the set of open
		// quests must match the buttons SetData created. Both layouts end by highlighting
		// currentIndex.
		int buttonNum = 0;
		
		// Only dungeon chapters use the paged layout; every other category falls through to the
		// full-list layout below.
		if(phaseManager.SelectedCategory == BsConstans.QUEST_CATEGORY.DUNGEON)
		{
			List<QuestData> questList = (mode == QUEST_MODE.HARD) ? hardQuestDataList : normalQuestDataList;
			// areaQuestNum is the number of quests on this tab: UNIT_NUM, or the remainder on a
			// partial last tab. Example: with 25 quests on tab 2, 30 > 25, so 25 % 10 = 5 quests.
			// The remainder is taken from the normal list's count, which SetData keeps equal to
			// the hard list's count.
			int areaQuestNum = UNIT_NUM;
			if( (tabIndex+1) * UNIT_NUM > questList.Count)
			{
				areaQuestNum = normalQuestDataList.Count % UNIT_NUM;
			}
			// Defaults the highlight to the last button, which holds the tab's lowest-numbered
			// quest, for the case where no quest on the tab is open. The loop replaces it with the
			// first open quest found from the top.
			currentIndex = (areaQuestNum-1);
			// Seeds the left panel with the tab's first quest; the loop overwrites this with the
			// highest open quest on the tab.
			leftChapter.SetDungeonQuestData(questList[tabIndex*UNIT_NUM]);
			bool isFind = false;
			for(int i=0; i < areaQuestNum; ++i)
			{
				// Buttons run from newest to oldest: button i shows quest tabIndex*UNIT_NUM +
				// (areaQuestNum-i-1). Example: on tab 2 with 5 quests, i=0 shows 24 and i=4 shows
				// 20.
				int orderNum = tabIndex*UNIT_NUM + (areaQuestNum-i-1);
				buttonObjs[buttonNum].SetActive(true);
				if(!isFind && questList[orderNum].isOpen)
				{
					currentIndex = i;
					leftChapter.SetDungeonQuestData(questList[orderNum]);
					isFind = true;
				}
				// Both the bar and its info button carry the list index, so ClickButtonBattle and
				// DetailClickButton can find the quest again.
				buttonObjs[buttonNum].GetComponent<BsGUIButtonCommonParam>().id = orderNum;
				GameObject btnInfo = ProjectUtil.findObj(buttonObjs[buttonNum].transform, "btn_info").gameObject;
				btnInfo.GetComponent<BsGUIButtonCommonParam>().id = orderNum;
				btnInfo.SetActive(true);
				ProjectUtil.findObj(buttonObjs[buttonNum].transform, "num_quest").GetComponent<UILabel>().text = questList[orderNum].questNumberName;
				ProjectUtil.findObj(buttonObjs[buttonNum].transform, "Questnuminfo").gameObject.SetActive(true);
				buttonObjs[buttonNum].transform.Find("txt_questname").GetComponent<UILabel>().text = questList[orderNum].questName;
				buttonObjs[buttonNum].transform.Find("txt_questname").gameObject.SetActive(true);
				// Display state precedence is NEW first, then COMPLETE for a story-chapter quest
				// at maximum stars, then CLEAR; any other state counts as NONE_CLEAR.
				BsConstans.QUEST_STATE clearState = BsConstans.QUEST_STATE.NONE_CLEAR;
				if(questList[orderNum].questState == BsConstans.QUEST_STATE.NEW)
				{
					clearState = BsConstans.QUEST_STATE.NEW;
				}
				else if( (questList[orderNum].chapter.category == BsConstans.QUEST_CATEGORY.STORY) && questList[orderNum].IsStarMax())
				{
					clearState = BsConstans.QUEST_STATE.COMPLETE;
				}
				else if(questList[orderNum].questState == BsConstans.QUEST_STATE.CLEAR)
				{
					clearState = BsConstans.QUEST_STATE.CLEAR;
				}

				// NEW shows only on an open quest, so locked dungeon quests never carry it.
				buttonObjs[buttonNum].transform.Find("fnt_new").gameObject.SetActive( (clearState == BsConstans.QUEST_STATE.NEW) && questList[orderNum].isOpen );
				buttonObjs[buttonNum].transform.Find("fnt_complete").gameObject.SetActive( clearState == BsConstans.QUEST_STATE.COMPLETE );
				buttonObjs[buttonNum].transform.Find("fnt_clear").gameObject.SetActive( clearState == BsConstans.QUEST_STATE.CLEAR );

				// The dungeon layout always shows the clear-time block and never the star block.
				buttonObjs[buttonNum].transform.Find("ClearInfo").gameObject.SetActive(false);
				buttonObjs[buttonNum].transform.Find("ClearTime").gameObject.SetActive(true);

				if( clearState == BsConstans.QUEST_STATE.CLEAR ||
					clearState == BsConstans.QUEST_STATE.COMPLETE )
				{
					// Clamped to 0–5999 seconds so the label never exceeds 99:59. Example: 125
					// becomes 2 min 5 s and shows "2:05"; seconds are zero-padded, minutes are
					// not.
					int clearTime = Mathf.Clamp(questList[orderNum].clearTime, 0, 5999);
					int clearMin = clearTime / 60;
					int clearSec = clearTime % 60;
					ProjectUtil.findObj(buttonObjs[buttonNum].transform, "num_cleartime").GetComponent<UILabel>().text = clearMin.ToString() + ":" + clearSec.ToString("D2");
				}
				else
				{
					ProjectUtil.findObj(buttonObjs[buttonNum].transform, "num_cleartime").GetComponent<UILabel>().text = "--:--";
				}
	
				string questStamina = questList[orderNum].staminaConsume.ToString();
				// Stamina labels are hidden for dungeon quests; ClickButtonBattle gates dungeon
				// entry on dungeon stamina instead.
				buttonObjs[buttonNum].transform.Find("num_stamina").gameObject.SetActive(false);
				buttonObjs[buttonNum].transform.Find("txt_stamina").gameObject.SetActive(false);
			
				buttonObjs[buttonNum].transform.Find("num_difficult").GetComponent<UILabel>().text = questList[orderNum].difficulty.ToString();
				buttonObjs[buttonNum].transform.Find("num_difficult").gameObject.SetActive(true);
				// Maps the quest attribute to an attribute icon sprite. NONE, and any value not
				// listed, leaves the sprite name empty.
				string icon_atrName = string.Empty;
				switch(questList[orderNum].questAttribute)
				{
					case BsConstans.QUEST_ATTRIBUTE.SOL:		icon_atrName = "icon_atr_r";		break;
					case BsConstans.QUEST_ATTRIBUTE.LUNA:		icon_atrName = "icon_atr_b";		break;
					case BsConstans.QUEST_ATTRIBUTE.TERA:		icon_atrName = "icon_atr_g";		break;
					case BsConstans.QUEST_ATTRIBUTE.LUNA_SOL:	icon_atrName = "icon_atr_br";		break;
					case BsConstans.QUEST_ATTRIBUTE.SOL_TERA:	icon_atrName = "icon_atr_rg";		break;
					case BsConstans.QUEST_ATTRIBUTE.TERA_LUNA:	icon_atrName = "icon_atr_gb";		break;
					case BsConstans.QUEST_ATTRIBUTE.ALL:		icon_atrName = "icon_atr_all";		break;
					case BsConstans.QUEST_ATTRIBUTE.NONE:		icon_atrName = string.Empty;		break;
				}
				buttonObjs[buttonNum].transform.Find("icon_atr").GetComponent<UISprite>().spriteName = icon_atrName;

				// The stamina number is tinted when the chapter runs a stamina-reduction campaign
				// and is white otherwise.
				Color tmpColor = Color.white;
				if(questList[orderNum].chapter.isCampaignByStamina)
				{
					ColorUtility.TryParseHtmlString("#E6FF00", out tmpColor);
				}
				buttonObjs[buttonNum].transform.Find("num_stamina").GetComponent<UILabel>().color = tmpColor;

				// スタミナ減少キャンペーンの場合
				if(questList[orderNum].chapter.isCampaignByStamina)
				{
					ProjectUtil.findObj(buttonObjs[buttonNum].transform, "txt_campagin").GetComponent<UILabel>().text = "消費スタミナ減少";
					buttonObjs[buttonNum].transform.Find("mark_campaign").gameObject.SetActive(true);
				}
				else
				{
					buttonObjs[buttonNum].transform.Find("mark_campaign").gameObject.SetActive(false);
				}

				// A null ItemModel means there is no first-clear reward to show, and the whole
				// ClearItem block is hidden.
				ItemModel itemModel = ItemUtil.GetItemModel(questList[orderNum].firstClearItemId);
				if(itemModel != null)
				{
					GameObject clearItemObj = buttonObjs[buttonNum].transform.Find("ClearItem").gameObject;
					clearItemObj.SetActive(true);
					UISprite clearItemSprite = clearItemObj.transform.Find("ItemIcon").GetComponent<UISprite>();
					GameObject clearCardObj	 = clearItemObj.transform.Find("CardIcon").gameObject;
					Color iconColor = Color.white;
					// Before the quest is cleared, the "before" caption shows at full colour. Once
					// it is cleared, the "after" caption shows and the icon is greyed with
					// #5A5A5A.
					if(clearState == BsConstans.QUEST_STATE.NEW || clearState == BsConstans.QUEST_STATE.NONE_CLEAR)
					{
						clearItemObj.transform.Find("fnt_item_before").gameObject.SetActive(true);
						clearItemObj.transform.Find("fnt_item_after" ).gameObject.SetActive(false);
					}
					else
					{
						clearItemObj.transform.Find("fnt_item_before").gameObject.SetActive(false);
						clearItemObj.transform.Find("fnt_item_after" ).gameObject.SetActive(true);
						ColorUtility.TryParseHtmlString("#5A5A5A", out iconColor);
					}
				
					// Character rewards use the cloned card icon instead of the item sprite, and
					// all five card parts get the same tint.
					if(ItemUtil.GetItemKind(questList[orderNum].firstClearItemId) == ItemKind.CHARA)
					{
						clearItemSprite.gameObject.SetActive(false);
						clearCardObj.SetActive(true);
						CharBaseData charBaseData = itemModel as CharBaseData;
						UserCharaData charData = DataManager.GetUserCharadata(questList[orderNum].firstClearItemId);
						// 手持ちにない場合は仮のデータを作成
						if(charData == null)
						{
							// The placeholder is level 1 with zero limit-over and promotion counts
							// and a six-slot promoteItem array, so the card can be built for a
							// character the user does not own.
							charData = new UserCharaData();
							charData.charaId			= questList[orderNum].firstClearItemId;
							charData.level				= 1;
							charData.limitOverNum		= 0;
							charData.promoteItem		= new bool[6];
							charData.promoteNum			= 0;
						}
						CityRateParam cityRateParam;
						cityRateParam = new CityRateParam();
						cityRateParam.Clear();
						CharData info = new CharData(charBaseData, charData, cityRateParam, null, true);
						ProjectUtil.findObj(clearCardObj.transform,"Card").GetComponent<CharCardIcon> ().info = info;
						ProjectUtil.findObj(clearCardObj.transform, "Frame").GetComponent<UITexture>().color  = iconColor;
						ProjectUtil.findObj(clearCardObj.transform, "Card").GetComponent<UITexture>().color   = iconColor;
						ProjectUtil.findObj(clearCardObj.transform, "Rarity").GetComponent<UISprite>().color  = iconColor;
						ProjectUtil.findObj(clearCardObj.transform, "Atr").GetComponent<UISprite>().color     = iconColor;
						ProjectUtil.findObj(clearCardObj.transform, "Position").GetComponent<UISprite>().color = iconColor;
					}
					else
					{
						clearItemSprite.gameObject.SetActive(true);
						clearCardObj.SetActive(false);
						ItemIcon.setItemIcon(clearItemSprite.transform, itemModel);
						clearItemSprite.color = iconColor;
					}
				}
				else
				{
					GameObject clerItemObj = buttonObjs[buttonNum].transform.Find("ClearItem").gameObject;
					clerItemObj.SetActive(false);
				}

				// Five restriction flags are counted to choose a mark. Two or more collapse to the
				// generic conditional label on mark_party. With exactly one flag, a one-time quest
				// shows mark_once and a guest quest shows mark_guest; both reset markNum so
				// mark_party stays hidden. Any other single flag writes its own label into
				// mark_party.
				bool isPartyFixed		= questList[orderNum].IsDummyDeck();
				bool isOnce				= (questList[orderNum].questDisableType != BsConstans.QUEST_DISABLE_TYPE.NONE);
				bool isGuest			= questList[orderNum].IsGuest();
				bool isDisableContinue	= questList[orderNum].disableContinue;
				bool isSubMemberDisable	= questList[orderNum].disableHelper;
				int markNum = 0;
				markNum += (isPartyFixed) ? 1 : 0;
				markNum += (isOnce) ? 1 : 0;
				markNum += (isGuest) ? 1 : 0;
				markNum += (isDisableContinue) ? 1 : 0;
				markNum += (isSubMemberDisable) ? 1 : 0;
				string partyFixText = string.Empty;

				// mark_once and mark_guest are cleared first because the same buttons are redrawn
				// for every tab and mode change.
				buttonObjs[buttonNum].transform.Find("mark_once").gameObject.SetActive(false);
				buttonObjs[buttonNum].transform.Find("mark_guest").gameObject.SetActive(false);

				if(markNum >= 2)
				{
					partyFixText = "条件付き";
					buttonObjs[buttonNum].transform.Find("mark_party").Find("txt_party").GetComponent<UILabel>().text = partyFixText;
				}
				else if(markNum > 0)
				{
					if(isOnce)
					{
						buttonObjs[buttonNum].transform.Find("mark_once").gameObject.SetActive(true);
						markNum = 0;
					}
					else if(isGuest)
					{
						buttonObjs[buttonNum].transform.Find("mark_guest").gameObject.SetActive(true);
						markNum = 0;
					}
					else
					{
						// 1つであれば
						if(isPartyFixed)	partyFixText = "パーティ固定";
						if(isDisableContinue)	partyFixText = "コンティニュー不可";
						if(isSubMemberDisable) partyFixText = "サブメンバー不可";
						buttonObjs[buttonNum].transform.Find("mark_party").Find("txt_party").GetComponent<UILabel>().text = partyFixText;
					}
				}
				// At this point markNum > 0 means either several flags or a single flag that uses
				// mark_party.
				buttonObjs[buttonNum].transform.Find("mark_party").gameObject.SetActive(markNum > 0);
				buttonObjs[buttonNum].transform.Find("mark_hard").gameObject.SetActive(mode == QUEST_MODE.HARD);

				// 仲間
				int friendNum = questList[orderNum].chapter.GetQuestClearFriend(questList[orderNum].questId);
				bool friendActive = (friendNum > 0);
				Transform dungeonInfo = buttonObjs[buttonNum].transform.Find("DungeonInfo");
				dungeonInfo.gameObject.SetActive(friendActive);
				dungeonInfo.Find("num_user").GetComponent<UILabel>().text = friendNum.ToString();

				// Questnuminfo was switched on earlier in this iteration and is turned off again
				// here, so the dungeon layout ends with it hidden.
				ProjectUtil.findObj(buttonObjs[buttonNum].transform, "Questnuminfo").gameObject.SetActive(false);
				// Unopened dungeon quests still get a button, covered by the Lock overlay, while
				// the lock icon itself stays hidden.
				buttonObjs[buttonNum].transform.Find("Lock").gameObject.SetActive( !questList[orderNum].isOpen );
				ProjectUtil.findObj(buttonObjs[buttonNum].transform, "icon_lock").gameObject.SetActive(false);
				// Every button is reset to its normal sprite here; the chosen one is highlighted
				// after the loop.
				SetObjCurrent(buttonNum, false);
				buttonNum++;
			}
			// Leftover pool buttons are hidden when the tab holds fewer than UNIT_NUM quests.
			for(; buttonNum < buttonObjs.Count; buttonNum++)
			{
				buttonObjs[buttonNum].SetActive(false);
			}
			SetObjCurrent(currentIndex, true);
			return;
		}

		// questDatas is the current mode's list, but the open check and the loop bounds use
		// normalQuestDataList. The lists are index-aligned, and SetData created buttons for the
		// same open normal entries in the same newest-first order, so buttonNum advances in step
		// with buttonObjs.
		List<QuestData> questDatas = (mode == QUEST_MODE.HARD) ? hardQuestDataList : normalQuestDataList;
		for(int i = normalQuestDataList.Count-1; i >= 0; i--)
		{
			if(normalQuestDataList[i].isOpen == false)
			{
				continue;
			}
			buttonObjs[buttonNum].SetActive(true);
			if(questDatas[i].questType == BsConstans.QUEST_TYPE.BATTLE)
			{
				// An uncleared group-parent battle is drawn as a stripped placeholder: almost
				// every element is hidden, leaving only the name, the stamina and a "??"
				// difficulty.
				if( questDatas[i].specialQuestType == BsConstans.SPECIAL_QUEST_TYPE.GROUP_PARENT &&
					questDatas[i].questState != BsConstans.QUEST_STATE.CLEAR &&
					questDatas[i].questState != BsConstans.QUEST_STATE.COMPLETE)
				{
					buttonObjs[buttonNum].GetComponent<BsGUIButtonCommonParam>().id = i;
					ProjectUtil.findObj(buttonObjs[buttonNum].transform,"ClearItem").gameObject.SetActive(false);
					ProjectUtil.findObj(buttonObjs[buttonNum].transform,"btn_info").gameObject.SetActive(false);
					ProjectUtil.findObj(buttonObjs[buttonNum].transform,"fnt_complete").gameObject.SetActive(false);
					ProjectUtil.findObj(buttonObjs[buttonNum].transform, "fnt_new").gameObject.SetActive(false);
					ProjectUtil.findObj(buttonObjs[buttonNum].transform,"fnt_clear").gameObject.SetActive(false);
					ProjectUtil.findObj(buttonObjs[buttonNum].transform,"mark_hard").gameObject.SetActive(false);
					ProjectUtil.findObj(buttonObjs[buttonNum].transform,"icon_atr").gameObject.SetActive(false);
					ProjectUtil.findObj(buttonObjs[buttonNum].transform,"mark_party").gameObject.SetActive(false);
					ProjectUtil.findObj(buttonObjs[buttonNum].transform, "DungeonInfo").gameObject.SetActive(false);
					ProjectUtil.findObj(buttonObjs[buttonNum].transform,"Questnuminfo").gameObject.SetActive(false);
					ProjectUtil.findObj(buttonObjs[buttonNum].transform, "ClearTime").gameObject.SetActive(false);
					ProjectUtil.findObj(buttonObjs[buttonNum].transform, "ClearInfo").gameObject.SetActive(false);
					ProjectUtil.findObj(buttonObjs[buttonNum].transform, "Lock").gameObject.SetActive(false);
					ProjectUtil.findObj(buttonObjs[buttonNum].transform, "base_quest").gameObject.SetActive(false);
					buttonObjs[buttonNum].transform.Find("txt_questname").GetComponent<UILabel>().text = questDatas[i].questName;
					buttonObjs[buttonNum].transform.Find("txt_questname").gameObject.SetActive(true);
					string questStamina = questDatas[i].staminaConsume.ToString();
					// In a multi-player chapter a non-host enters without paying stamina, so the
					// stamina shown is 0.
					if( phaseManager.SelectedCategory == BsConstans.QUEST_CATEGORY.MULTI &&
						!phaseManager.SelectedIsMaster)
					{
						questStamina = "0";
					}
					buttonObjs[buttonNum].transform.Find("num_stamina").GetComponent<UILabel>().text = questStamina;
					buttonObjs[buttonNum].transform.Find("num_stamina").gameObject.SetActive(true);
				
					buttonObjs[buttonNum].transform.Find("num_difficult").GetComponent<UILabel>().text = "??";
					buttonObjs[buttonNum].transform.Find("num_difficult").gameObject.SetActive(true);
				}
				else
				{
					buttonObjs[buttonNum].GetComponent<BsGUIButtonCommonParam>().id = i;
					GameObject btnInfo = ProjectUtil.findObj(buttonObjs[buttonNum].transform, "btn_info").gameObject;
					btnInfo.GetComponent<BsGUIButtonCommonParam>().id = i;
					btnInfo.SetActive(true);
					ProjectUtil.findObj(buttonObjs[buttonNum].transform, "num_quest").GetComponent<UILabel>().text = questDatas[i].questNumberName;
					ProjectUtil.findObj(buttonObjs[buttonNum].transform, "Questnuminfo").gameObject.SetActive(true);
					buttonObjs[buttonNum].transform.Find("txt_questname").GetComponent<UILabel>().text = questDatas[i].questName;
					buttonObjs[buttonNum].transform.Find("txt_questname").gameObject.SetActive(true);
					// Same NEW/COMPLETE/CLEAR precedence as in the dungeon layout.
					BsConstans.QUEST_STATE clearState = BsConstans.QUEST_STATE.NONE_CLEAR;
					if(questDatas[i].questState == BsConstans.QUEST_STATE.NEW)
					{
						clearState = BsConstans.QUEST_STATE.NEW;
					}
					else if( (questDatas[i].chapter.category == BsConstans.QUEST_CATEGORY.STORY) && questDatas[i].IsStarMax())
					{
						clearState = BsConstans.QUEST_STATE.COMPLETE;
					}
					else if(questDatas[i].questState == BsConstans.QUEST_STATE.CLEAR)
					{
						clearState = BsConstans.QUEST_STATE.CLEAR;
					}

					buttonObjs[buttonNum].transform.Find("fnt_new").gameObject.SetActive( clearState == BsConstans.QUEST_STATE.NEW && questDatas[i].isOpen );
					buttonObjs[buttonNum].transform.Find("fnt_complete").gameObject.SetActive( clearState == BsConstans.QUEST_STATE.COMPLETE );
					buttonObjs[buttonNum].transform.Find("fnt_clear").gameObject.SetActive( clearState == BsConstans.QUEST_STATE.CLEAR );

					// スペシャルクエストは再戦と言った文字を消す
					if(questDatas[i].specialQuestType == BsConstans.SPECIAL_QUEST_TYPE.OUTBREAK)
					{
						buttonObjs[buttonNum].transform.Find("fnt_new").gameObject.SetActive(false);
						buttonObjs[buttonNum].transform.Find("fnt_complete").gameObject.SetActive(false);
						buttonObjs[buttonNum].transform.Find("fnt_clear").gameObject.SetActive(false);
					}

					buttonObjs[buttonNum].transform.Find("ClearInfo").gameObject.SetActive(false);
					buttonObjs[buttonNum].transform.Find("ClearTime").gameObject.SetActive(true);

					if( clearState == BsConstans.QUEST_STATE.CLEAR ||
						clearState == BsConstans.QUEST_STATE.COMPLETE )
					{
						// Same minutes:seconds format as the dungeon layout, capped at 99:59.
						int clearTime = Mathf.Clamp(questDatas[i].clearTime, 0, 5999);
						int clearMin = clearTime / 60;
						int clearSec = clearTime % 60;
						ProjectUtil.findObj(buttonObjs[buttonNum].transform, "num_cleartime").GetComponent<UILabel>().text = clearMin.ToString() + ":" + clearSec.ToString("D2");
					}
					else
					{
						ProjectUtil.findObj(buttonObjs[buttonNum].transform, "num_cleartime").GetComponent<UILabel>().text = "--:--";
					}

					string questStamina = questDatas[i].staminaConsume.ToString();
					if( phaseManager.SelectedCategory == BsConstans.QUEST_CATEGORY.MULTI &&
						!phaseManager.SelectedIsMaster)
					{
						questStamina = "0";
					}
					buttonObjs[buttonNum].transform.Find("num_stamina").GetComponent<UILabel>().text = questStamina;
					buttonObjs[buttonNum].transform.Find("num_stamina").gameObject.SetActive(true);
					buttonObjs[buttonNum].transform.Find("num_difficult").GetComponent<UILabel>().text = questDatas[i].difficulty.ToString();
					buttonObjs[buttonNum].transform.Find("num_difficult").gameObject.SetActive(true);
					string icon_atrName = string.Empty;
					switch(questDatas[i].questAttribute)
					{
						case BsConstans.QUEST_ATTRIBUTE.SOL:		icon_atrName = "icon_atr_r";		break;
						case BsConstans.QUEST_ATTRIBUTE.LUNA:		icon_atrName = "icon_atr_b";		break;
						case BsConstans.QUEST_ATTRIBUTE.TERA:		icon_atrName = "icon_atr_g";		break;
						case BsConstans.QUEST_ATTRIBUTE.LUNA_SOL:	icon_atrName = "icon_atr_br";		break;
						case BsConstans.QUEST_ATTRIBUTE.SOL_TERA:	icon_atrName = "icon_atr_rg";		break;
						case BsConstans.QUEST_ATTRIBUTE.TERA_LUNA:	icon_atrName = "icon_atr_gb";		break;
						case BsConstans.QUEST_ATTRIBUTE.ALL:		icon_atrName = "icon_atr_all";		break;
						case BsConstans.QUEST_ATTRIBUTE.NONE:		icon_atrName = string.Empty;		break;
					}
					buttonObjs[buttonNum].transform.Find("icon_atr").GetComponent<UISprite>().spriteName = icon_atrName;

					Color tmpColor = Color.white;
					if(questDatas[i].chapter.isCampaignByStamina)
					{
						ColorUtility.TryParseHtmlString("#E6FF00", out tmpColor);
					}
					buttonObjs[buttonNum].transform.Find("num_stamina").GetComponent<UILabel>().color = tmpColor;

				
					// スタミナ減少キャンペーンの場合
					if(questDatas[i].chapter.isCampaignByStamina)
					{
						// Unlike the dungeon layout, this one hides txt_campagin01 and stops the
						// alpha tween on txt_campagin02 rather than setting a caption.
						ProjectUtil.findObj(buttonObjs[buttonNum].transform, "txt_campagin01").gameObject.SetActive(false);
						ProjectUtil.findObj(buttonObjs[buttonNum].transform, "txt_campagin02").GetComponent<TweenAlpha>().enabled = false;
						buttonObjs[buttonNum].transform.Find("mark_campaign").gameObject.SetActive(true);
					}
					else
					{
						buttonObjs[buttonNum].transform.Find("mark_campaign").gameObject.SetActive(false);
					}

					ItemModel itemModel = ItemUtil.GetItemModel(questDatas[i].firstClearItemId);
					if(itemModel != null)
					{
						GameObject clearItemObj = buttonObjs[buttonNum].transform.Find("ClearItem").gameObject;
						clearItemObj.SetActive(true);
						UISprite clearItemSprite = clearItemObj.transform.Find("ItemIcon").GetComponent<UISprite>();
						GameObject clearCardObj	 = clearItemObj.transform.Find("CardIcon").gameObject;
						Color iconColor = Color.white;
						// isLastCondMin marks an uncleared LAST-type special quest. Its reward
						// icons are set up as usual and then both are hidden, leaving only the
						// "before" caption.
						bool isLastCondMin = false;
						if(clearState == BsConstans.QUEST_STATE.NEW || clearState == BsConstans.QUEST_STATE.NONE_CLEAR)
						{
							clearItemObj.transform.Find("fnt_item_before").gameObject.SetActive(true);
							clearItemObj.transform.Find("fnt_item_after" ).gameObject.SetActive(false);
							if(questDatas[i].specialQuestType == BsConstans.SPECIAL_QUEST_TYPE.LAST)
							{
								isLastCondMin = true;
							}
						}
						else
						{
							clearItemObj.transform.Find("fnt_item_before").gameObject.SetActive(false);
							clearItemObj.transform.Find("fnt_item_after" ).gameObject.SetActive(true);
							ColorUtility.TryParseHtmlString("#5A5A5A", out iconColor);
						}
				
						if(ItemUtil.GetItemKind(questDatas[i].firstClearItemId) == ItemKind.CHARA)
						{
							clearItemSprite.gameObject.SetActive(false);
							clearCardObj.SetActive(true);
							CharBaseData charBaseData = itemModel as CharBaseData;
							UserCharaData charData = DataManager.GetUserCharadata(questDatas[i].firstClearItemId);
							// 手持ちにない場合は仮のデータを作成
							if(charData == null)
							{
								charData = new UserCharaData();
								charData.charaId			= questDatas[i].firstClearItemId;
								charData.level				= 1;
								charData.limitOverNum		= 0;
								charData.promoteItem		= new bool[6];
								charData.promoteNum			= 0;
							}
							CityRateParam cityRateParam;
							cityRateParam = new CityRateParam();
							cityRateParam.Clear();
							CharData info = new CharData(charBaseData, charData, cityRateParam, null, true);
							ProjectUtil.findObj(clearCardObj.transform,"Card").GetComponent<CharCardIcon> ().info = info;
							ProjectUtil.findObj(clearCardObj.transform, "Frame").GetComponent<UITexture>().color  = iconColor;
							ProjectUtil.findObj(clearCardObj.transform, "Card").GetComponent<UITexture>().color   = iconColor;
							ProjectUtil.findObj(clearCardObj.transform, "Rarity").GetComponent<UISprite>().color  = iconColor;
							ProjectUtil.findObj(clearCardObj.transform, "Atr").GetComponent<UISprite>().color     = iconColor;
							ProjectUtil.findObj(clearCardObj.transform, "Position").GetComponent<UISprite>().color = iconColor;
						}
						else
						{
							clearItemSprite.gameObject.SetActive(true);
							clearCardObj.SetActive(false);
							ItemIcon.setItemIcon(clearItemSprite.transform, itemModel);
							clearItemSprite.color = iconColor;
						}
						if(isLastCondMin)
						{
							clearItemSprite.gameObject.SetActive(false);
							clearCardObj.SetActive(false);
						}
					}
					else
					{
						GameObject clerItemObj = buttonObjs[buttonNum].transform.Find("ClearItem").gameObject;
						clerItemObj.SetActive(false);
					}

					bool isPartyFixed		= questDatas[i].IsDummyDeck();
					bool isOnce				= (questDatas[i].questDisableType != BsConstans.QUEST_DISABLE_TYPE.NONE);
					bool isGuest			= questDatas[i].IsGuest();
					bool isDisableContinue	= questDatas[i].disableContinue;
					bool isSubMemberDisable	= questDatas[i].disableHelper;
					int markNum = 0;
					markNum += (isPartyFixed) ? 1 : 0;
					markNum += (isOnce) ? 1 : 0;
					markNum += (isGuest) ? 1 : 0;
					markNum += (isDisableContinue) ? 1 : 0;
					markNum += (isSubMemberDisable) ? 1 : 0;
					string partyFixText = string.Empty;

					buttonObjs[buttonNum].transform.Find("mark_once").gameObject.SetActive(false);
					buttonObjs[buttonNum].transform.Find("mark_guest").gameObject.SetActive(false);

					if(markNum >= 2)
					{
						partyFixText = "条件付き";
						buttonObjs[buttonNum].transform.Find("mark_party").Find("txt_party").GetComponent<UILabel>().text = partyFixText;
					}
					else if(markNum > 0)
					{
						if(isOnce)
						{
							buttonObjs[buttonNum].transform.Find("mark_once").gameObject.SetActive(true);
							markNum = 0;
						}
						else if(isGuest)
						{
							buttonObjs[buttonNum].transform.Find("mark_guest").gameObject.SetActive(true);
							markNum = 0;
						}
						else
						{
							// 1つであれば
							if(isPartyFixed)
							{
								partyFixText = "パーティ固定";
							}
							if(isDisableContinue)	partyFixText = "コンティニュー不可";
							if(isSubMemberDisable) partyFixText = "サブメンバー不可";
							buttonObjs[buttonNum].transform.Find("mark_party").Find("txt_party").GetComponent<UILabel>().text = partyFixText;
						}
					}
					buttonObjs[buttonNum].transform.Find("mark_party").gameObject.SetActive(markNum > 0);
					// Lock is cleared by default; the STORY case below may set it again in hard
					// mode.
					buttonObjs[buttonNum].transform.Find("Lock").gameObject.SetActive(false);
					buttonObjs[buttonNum].transform.Find("mark_hard").gameObject.SetActive(mode == QUEST_MODE.HARD);
					buttonObjs[buttonNum].transform.Find("DungeonInfo").gameObject.SetActive(false);
					// jobicon_leader stays hidden unless the MULTI case below shows the leader's
					// class icon.
					buttonObjs[buttonNum].transform.Find("jobicon_leader").gameObject.SetActive(false);
					switch(questDatas[i].chapter.category)
					{
						// Story quests show up to three star icons from starNum in place of the
						// clear time; for example, starNum 2 lights the first two.
						case BsConstans.QUEST_CATEGORY.STORY:
							buttonObjs[buttonNum].transform.Find("ClearInfo").gameObject.SetActive(true);
							buttonObjs[buttonNum].transform.Find("ClearTime").gameObject.SetActive(false);
							ProjectUtil.findObj(buttonObjs[buttonNum].transform, "icon_star01").gameObject.SetActive(questDatas[i].starNum > 0);
							ProjectUtil.findObj(buttonObjs[buttonNum].transform, "icon_star02").gameObject.SetActive(questDatas[i].starNum > 1);
							ProjectUtil.findObj(buttonObjs[buttonNum].transform, "icon_star03").gameObject.SetActive(questDatas[i].starNum > 2);
							// In hard mode, a slot whose entry is not actually HARD (no hard
							// counterpart was found) is locked and stripped of its text, reward
							// and info button.
							if(mode == QUEST_MODE.HARD && questDatas[i].mode != QUEST_MODE.HARD)
							{
								buttonObjs[buttonNum].transform.Find("Lock").gameObject.SetActive(true);
								ProjectUtil.findObj(buttonObjs[buttonNum].transform, "icon_lock").gameObject.SetActive(false);
								buttonObjs[buttonNum].transform.Find("txt_questname").gameObject.SetActive(false);
								buttonObjs[buttonNum].transform.Find("num_quest").gameObject.SetActive(false);
								buttonObjs[buttonNum].transform.Find("fnt_clear").gameObject.SetActive(false);
								buttonObjs[buttonNum].transform.Find("num_cleartime").gameObject.SetActive(false);
								btnInfo.SetActive(false);
								buttonObjs[buttonNum].transform.Find("num_stamina").gameObject.SetActive(false);
								buttonObjs[buttonNum].transform.Find("num_difficult").gameObject.SetActive(false);
								buttonObjs[buttonNum].transform.Find("ClearItem").gameObject.SetActive(false);
								buttonObjs[buttonNum].transform.Find("base_cleartime").gameObject.SetActive(false);
							}
							else if(mode == QUEST_MODE.HARD && questDatas[i].isOpen == false)
							{
								btnInfo.SetActive(false);
								buttonObjs[buttonNum].transform.Find("Lock").gameObject.SetActive(true);
								ProjectUtil.findObj(buttonObjs[buttonNum].transform, "icon_lock").gameObject.SetActive(false);
							}
							else
							{
								buttonObjs[buttonNum].transform.Find("Lock").gameObject.SetActive(false);
							}
							break;
						case BsConstans.QUEST_CATEGORY.MULTI:
							buttonObjs[buttonNum].transform.Find("jobicon_leader").gameObject.SetActive(true);
							string tankName = string.Empty;
							// The leader icon comes from the class at multiClassLeaderIndex in
							// multiClassList; an unlisted class leaves the sprite name empty.
							switch(questDatas[i].multiClassList[questDatas[i].multiClassLeaderIndex])
							{
								case MediumData.MATCHING_CLASS.ATTACKER:
									tankName = "jobicon_atacker";
									break;
								case MediumData.MATCHING_CLASS.TANKER:
									tankName = "jobicon_defender";
									break;
								case MediumData.MATCHING_CLASS.HEALER:
									tankName = "jobicon_healer";
									break;
								default: break;
							}
							buttonObjs[buttonNum].transform.Find("jobicon_leader").GetComponent<UISprite>().spriteName = tankName;
							break;
						default: break;
					}
				}
			}
			else
			{
				// Scenario bars have fewer elements: number, name, NEW and CLEAR captions from the
				// raw quest state, the reward, and the disable overlay turned off. They have no
				// info button, which matches SetData wiring one only for battle bars.
				buttonObjs[buttonNum].GetComponent<BsGUIButtonCommonParam>().id = i;
				buttonObjs[buttonNum].transform.Find("num_quest").GetComponent<UILabel>().text = questDatas[i].questNumberName;
				buttonObjs[buttonNum].transform.Find("txt_questname").GetComponent<UILabel>().text = questDatas[i].questName;
				buttonObjs[buttonNum].transform.Find("fnt_new").gameObject.SetActive(questDatas[i].questState == BsConstans.QUEST_STATE.NEW);
				buttonObjs[buttonNum].transform.Find("fnt_clear").gameObject.SetActive(questDatas[i].questState == BsConstans.QUEST_STATE.CLEAR);
				ItemModel itemModel = ItemUtil.GetItemModel(questDatas[i].firstClearItemId);
				if(itemModel != null)
				{
					GameObject clearItemObj = buttonObjs[buttonNum].transform.Find("ClearItem").gameObject;
					clearItemObj.SetActive(true);
					UISprite clearItemSprite = clearItemObj.transform.Find("ItemIcon").GetComponent<UISprite>();
					GameObject clearCardObj	 = clearItemObj.transform.Find("CardIcon").gameObject;
					// Here the raw questState decides the before/after caption, whereas battle
					// bars use the derived clearState.
					BsConstans.QUEST_STATE clearState = questDatas[i].questState;
					Color iconColor = Color.white;
					bool isLastCondMin = false;
					if(clearState == BsConstans.QUEST_STATE.NEW || clearState == BsConstans.QUEST_STATE.NONE_CLEAR)
					{
						clearItemObj.transform.Find("fnt_item_before").gameObject.SetActive(true);
						clearItemObj.transform.Find("fnt_item_after" ).gameObject.SetActive(false);
						if(questDatas[i].specialQuestType == BsConstans.SPECIAL_QUEST_TYPE.LAST)
						{
							isLastCondMin = true;
						}
					}
					else
					{
						clearItemObj.transform.Find("fnt_item_before").gameObject.SetActive(false);
						clearItemObj.transform.Find("fnt_item_after" ).gameObject.SetActive(true);
						ColorUtility.TryParseHtmlString("#5A5A5A", out iconColor);
					}
				
					if(ItemUtil.GetItemKind(questDatas[i].firstClearItemId) == ItemKind.CHARA)
					{
						clearItemSprite.gameObject.SetActive(false);
						clearCardObj.SetActive(true);
						CharBaseData charBaseData = itemModel as CharBaseData;
						UserCharaData charData = DataManager.GetUserCharadata(questDatas[i].firstClearItemId);
						// 手持ちにない場合は仮のデータを作成
						if(charData == null)
						{
							charData = new UserCharaData();
							charData.charaId			= questDatas[i].firstClearItemId;
							charData.level				= 1;
							charData.limitOverNum		= 0;
							charData.promoteItem		= new bool[6];
							charData.promoteNum			= 0;
						}
						CityRateParam cityRateParam;
						cityRateParam = new CityRateParam();
						cityRateParam.Clear();
						CharData info = new CharData(charBaseData, charData, cityRateParam, null, true);
						ProjectUtil.findObj(clearCardObj.transform,"Card").GetComponent<CharCardIcon> ().info = info;
						ProjectUtil.findObj(clearCardObj.transform, "Frame").GetComponent<UITexture>().color  = iconColor;
						ProjectUtil.findObj(clearCardObj.transform, "Card").GetComponent<UITexture>().color   = iconColor;
						ProjectUtil.findObj(clearCardObj.transform, "Rarity").GetComponent<UISprite>().color  = iconColor;
						ProjectUtil.findObj(clearCardObj.transform, "Atr").GetComponent<UISprite>().color     = iconColor;
						ProjectUtil.findObj(clearCardObj.transform, "Position").GetComponent<UISprite>().color = iconColor;
					}
					else
					{
						clearItemSprite.gameObject.SetActive(true);
						clearCardObj.SetActive(false);
						ItemIcon.setItemIcon(clearItemSprite.transform, itemModel);
						clearItemSprite.color = iconColor;
					}
					if(isLastCondMin)
					{
						clearItemSprite.gameObject.SetActive(false);
						clearCardObj.SetActive(false);
					}
				}
				else
				{
					GameObject clerItemObj = buttonObjs[buttonNum].transform.Find("ClearItem").gameObject;
					clerItemObj.SetActive(false);
				}
				buttonObjs[buttonNum].transform.Find("disable").gameObject.SetActive(false);
			}
			// Each open quest processed uses exactly one button.
			SetObjCurrent(buttonNum, false);
			buttonNum++;	
		}
		// This layout does not recompute currentIndex; it keeps the value set by SetData (0) or by
		// scrolling.
		SetObjCurrent(currentIndex, true);
	}
	
	/// <summary>
	/// Enables or disables every button's BoxCollider; SetActive uses it to block taps while a
	/// slide animation plays.
	/// </summary>
	private void SetScrollCollisionActive(bool inActive)
	{
		foreach(GameObject obj in buttonObjs)
		{
			obj.GetComponent<BoxCollider>().enabled = inActive;
		}
	}

	//--------------------------------------------------------------------
	/*!
	@brief	初期化
	 */
	//--------------------------------------------------------------------
	public override void Initialize(){}
	/// <summary>
	/// Stores the companion GUIs and finds the child objects; it must run before any other member.
	/// The parameterless override does nothing, so this overload does the setup. The object is
	/// activated for setup and deactivated at the end, leaving the list hidden and empty until
	/// SetData and SetActive fill and show it.
	/// </summary>
	public void Initialize(
										BsPhaseManager inPhaseManager,
										BsGUIQuestDetail inQuestDetail,
										BsGUIStaminaWindow inStaminaWindow,
										BsGUIStaminaWindowCheck inStaminaWindowCheck,
										BsGUILeftChapter inLeftChapter,
										BsGUICmnTexture inCmnTex,
										BsGUICharTexture inCharTexture,
										BsGUIEventDisp inEventDisp,
										Camera inCamera,
										BsGUISubItemList inSubItemList,
										BsGUIQuestStory inQuestStory,
										BsGUIEventResultWindow inEventResult)
	{
		base.gameObject.SetActive(true);
		phaseManager			= inPhaseManager;		//!<フェーズ管理
		questDetail 			= inQuestDetail;		//!<クエスト詳細GUI
		staminaWindow 			= inStaminaWindow;			//!<スタミナ回復GUI
		staminaWindowCheck 		= inStaminaWindowCheck;		//!<スタミナ回復確認GUI
		leftChapter				= inLeftChapter;		//!<左サイドチャプター表示
		cmnTex					= inCmnTex;				//!<共通テクスチャGUI
		charTexture				= inCharTexture;		//!<キャラクターテクスチャGUI
		eventDisp				= inEventDisp;			//!<イベント表示GUI
		subItemList				= inSubItemList;		//!<サブアイテム表示(支給アイテム用)
		questStory				= inQuestStory;			//!<クエストストーリー表示
		eventResult				= inEventResult;		//!<イベント参加不可ストーリー
		buttonObjs				= new List<GameObject>();		//!<ボタンオブジェクト配列
		questDataList 			= null;							//!<クエストデータ配列
		normalQuestDataList		= null;							//!<クエストデータ配列
		hardQuestDataList		= null;							//!<クエストデータ配列
		mode					= QUEST_MODE.NORMAL;			//!<クエストモード
		scrollObj				= ProjectUtil.findObj(gameObject.transform,"ScrollView_quest").gameObject;			//!<スクロールオブジェクト
		normalBtnObj			= gameObject.transform.Find("Btn_normal").gameObject;	//!<ノーマルボタンオブジェクト
		hardBtnObj				= gameObject.transform.Find("Btn_hard").gameObject;		//!<ハードボタンオブジェクト
		tabButtonBase			= gameObject.transform.Find("TabbtnAll");		//!<タブボタンのベース
		anim					= GetComponent<Animation>();

		normalBtnObj.SetActive(true);
		hardBtnObj.SetActive(true);
		// Both difficulty buttons share ClickButtonDifficulty, which tells them apart by
		// reference. Their toggles start off and ChangeDifficulty sets them later.
		normalBtnObj.AddComponent<NGUIOnClick>().add(ClickButtonDifficulty);
		normalBtnObj.AddComponent<NGUIToggle>().set(false);

		hardBtnObj.AddComponent<NGUIOnClick>().add(ClickButtonDifficulty);
		hardBtnObj.AddComponent<NGUIToggle>().set(false);
		normalBtnObj.SetActive(false);
		hardBtnObj.SetActive(false);
		
		// The Ownitem block opens the event page when tapped; SetData shows it only during a
		// challenge event.
		ProjectUtil.findObj(base.transform,"Ownitem").gameObject.AddComponent<NGUIOnClick>().add(ClickChallengeEvent);

		scrollCtrl = scrollObj.GetComponent<FitsScrollView>();		//!<スクロールコントロール
		// The scroll view is bound to the supplied camera and scroll bar. The component is
		// enabled, but the view stays hidden until SetActive.
		scrollCtrl.Initialize(
			inCamera,
			ProjectUtil.findObj(gameObject.transform, "Scroll_Bar").GetComponent<UIScrollBar>()
		);
		scrollCtrl.enabled = true;
		scrollCtrl.SetActive(false);
		currentIndex 	= 0;		//!<アクティブボタン番号
		startCurrentQuestId = -1;	//!<開始時の選択クエストID
		gameObject.SetActive(false);
		isOutAnim = false;			//!<アウトアニメ中フラグ
		//キャラ画像の生成＆座標調節
		cardIconObj = AssetUtil.InstantiateAssetBundle("Card_Icon",transform.parent);
		cardIconObj.transform.localScale = Vector3.one;
		ProjectUtil.findObj(cardIconObj.transform, "Card").gameObject.AddComponent<CharCardIcon>();
		ProjectUtil.destroyObj(cardIconObj.transform, "wakeup");
		ProjectUtil.destroyObj(cardIconObj.transform, "txt_lv");
		ProjectUtil.destroyObj(cardIconObj.transform, "num_lv");
		ProjectUtil.destroyObj(cardIconObj.transform, "Auth_Limitover_color");
		ProjectUtil.destroyObj(cardIconObj.transform, "Auth_Limitover");
		ProjectUtil.destroyObj(cardIconObj.transform, "fnt_get");
		ProjectUtil.destroyObj(cardIconObj.transform, "gacha_info");
		ProjectUtil.destroyObj(cardIconObj.transform, "AcceInfo");
		ProjectUtil.destroyObj(cardIconObj.transform, "SkllLv");
		ProjectUtil.destroyObj(cardIconObj.transform, "mark_explus");
		cardIconObj.SetActive(false);
		cardIconObj.transform.position = new Vector3(-1000,-1000);

		tabButtonBase.gameObject.SetActive(false);
		tabIndex		= 0;
		isInAnim		= false;
	}

	//--------------------------------------------------------------------
	/*!
	@brief	アップデート
	 */
	//--------------------------------------------------------------------
	public void ProjectUpdate()
	{
		// The owner must call this every frame. When the out animation stops, the object is hidden
		// without animation through SetActive(false, false). When the in animation stops, the
		// button colliders come back, and the scroll object is deactivated and reactivated so its
		// components' disable and enable handlers run.
		if(isOutAnim && !anim.isPlaying)
		{
			SetActive(false, false);
			isOutAnim = false;
		}
		else if(isInAnim && !anim.isPlaying)
		{
			SetScrollCollisionActive(true);
			scrollObj.SetActive(false);
			scrollObj.SetActive(true);
			isInAnim = false;
		}
		// Follows the scroll control's current index. A change is accepted only when the target
		// button is active in the hierarchy, which filters out pool buttons hidden on a short
		// dungeon tab.
		int nextCurrentIndex = scrollCtrl.CurrentIndex;
		if( currentIndex != nextCurrentIndex &&
			buttonObjs[nextCurrentIndex].activeInHierarchy)
		{
			SetObjCurrent(currentIndex, false);
			currentIndex = nextCurrentIndex;
			// The id is a list index and is looked up in the normal or hard list according to
			// mode.
			int questId = buttonObjs[currentIndex].GetComponent<BsGUIButtonCommonParam>().id;
			QuestData questData = null;
			if(mode == QUEST_MODE.NORMAL)
			{
				questData = normalQuestDataList[questId];
			}
			else
			{
				questData = hardQuestDataList[questId];
			}
			SetObjCurrent(currentIndex, true);
			// Only dungeon quests push their data to the left chapter panel when the highlight
			// moves.
			if(questData.chapter.category == BsConstans.QUEST_CATEGORY.DUNGEON)
			{
				leftChapter.SetDungeonQuestData(questData);
			}
		}

		//各GUIがアクティブ中はロックする
		bool isLock;
		// The list stays locked before tutorial step TD_1stChapter, and while any overlay window or menu is
		// open.
		isLock  = (DataManager.GetUserData().TutorialNo < UserData.TutorialData.TD_1stChapter);
		isLock |= questDetail.isActiveAndEnabled;
		// Each optional companion adds to the lock only when it is present and active.
		if(staminaWindow != null)
		{
			isLock |= staminaWindow.isActiveAndEnabled;
		}
		if(staminaWindowCheck != null)
		{
			isLock |= staminaWindowCheck.isActiveAndEnabled;
		}
		if(leftChapter != null)
		{
			isLock |= leftChapter.IsActiveAndEnabled();
		}
		isLock |= CmnWindow.GetInstance().isActive();
		isLock |= CmnMenu.GetInstance().isMenu();

		if(subItemList != null)
		{
			isLock |= subItemList.isActiveAndEnabled;
		}
		if(eventResult != null)
		{
			isLock |= eventResult.isActiveAndEnabled;
		}

		// The lock is recomputed every frame, so it lifts on the first frame after the last
		// overlay closes.
		scrollCtrl.IsLock = isLock;
	}

	//--------------------------------------------------------------------
	/*!
	@brief	クリック：詳細ボタン
	@param	obj	
	 */
	//--------------------------------------------------------------------
	public void DetailClickButton(GameObject obj)
	{
		// The info button's id selects the quest from the normal or hard list according to mode.
		// The detail window is given a null second argument and then opened.
		int questId = obj.GetComponent<BsGUIButtonCommonParam>().id;
		if(mode == QUEST_MODE.NORMAL)
		{
			questDetail.SetData(normalQuestDataList[questId], null);
		}
		else
		{
			questDetail.SetData(hardQuestDataList[questId], null);
		}
		questDetail.SetActive(true, true);
		
		SoundManager.Play("srb_se_click");
	}

	//--------------------------------------------------------------------
	/*!
	@brief	クリック：バトルボタン
	@param	obj	
	 */
	//--------------------------------------------------------------------
	public void ClickButtonBattle(GameObject obj)
	{
		// Ignores taps on unopened quests and, in hard mode, on slots without a real hard quest;
		// these are the same slots DispUpdate locks.
		int questId = obj.GetComponent<BsGUIButtonCommonParam>().id;
		QuestData questData = null;
		if(mode == QUEST_MODE.NORMAL)
		{
			questData = normalQuestDataList[questId];
		}
		else
		{
			questData = hardQuestDataList[questId];
		}
		if(questData.isOpen ==  false)
		{
			return;
		}
		if(mode == QUEST_MODE.HARD && questData.mode != QUEST_MODE.HARD)
		{
			return;
		}
		SoundManager.Play("srb_se_click");
		StaminaInfo userStamina = DataManager.GetUserData().getStaminaInfo();
		int questStaminaConsume = questData.staminaConsume;
		// A quest that costs more than the user's maximum stamina can never be entered, so an
		// OK-only notice is shown instead of the recovery window.
		if( questStaminaConsume > userStamina.max)
		{
			CmnWindow.GetInstance().SetWindowContents(true, string.Empty, "消費スタミナが最大値を超えるため\n参加できません", CmnWindow.BUTTON_TYPE.BUTTON_TYPE_OK, true);
			return;
		}
		// Entry is allowed when current stamina covers the cost, or always for a non-host in a
		// multi chapter. Dungeons ignore both rules and require only that dungeon stamina is above
		// zero. Example: cost 10, stamina 8, max 50 is refused unless the player is a multi
		// non-host.
		bool isMoveNext = (questStaminaConsume <= userStamina.stamina);
		isMoveNext |=
			(phaseManager.SelectedCategory == BsConstans.QUEST_CATEGORY.MULTI &&
			 !phaseManager.SelectedIsMaster);
		if(phaseManager.SelectedCategory == BsConstans.QUEST_CATEGORY.DUNGEON)
		{
			isMoveNext = (DataManager.GetUserData().getStaminaDungeonInfo().stamina > 0);
		}

		if(isMoveNext)
		{
			// Routing: multi quests go to class selection; dungeon, fixed-party and no-helper
			// quests go straight to deck selection with -1 as the first argument; all others go
			// through the friend list.
			if(phaseManager.SelectedCategory == BsConstans.QUEST_CATEGORY.MULTI)
			{
				phaseManager.StartClassSelect(questData.questId, true);
			}
			else if(
				(phaseManager.SelectedCategory == BsConstans.QUEST_CATEGORY.DUNGEON) ||
				(questData.IsDummyDeck()) || 
				(questData.disableHelper)	//サブメンバー出撃不可
				)
			{
				phaseManager.StartDeckSelect(-1, questData.questId);
			}
			else
			{
				phaseManager.StartFriendList(questData.questId, 0, false);
			}
		}
		else
		{
			// 99 is the remaining time passed when no end date applies. SUB, MULTI and EVENT
			// replace it with the whole minutes left until their end; for example, 90 min 40 s
			// left gives 90. The DateTime(long) constructor reads keyOpenEndTime and
			// multiOpenEndTime as tick counts.
			staminaWindowCheck.SetRestTime(99);
			if(phaseManager.SelectedCategory == BsConstans.QUEST_CATEGORY.SUB)
			{
				DateTime now = TimeManager.Now;
				DateTime eventEnd = new DateTime(questData.chapter.keyOpenEndTime);
				TimeSpan sub = eventEnd - now;
				int restTime = (int)sub.TotalMinutes;
				staminaWindowCheck.SetRestTime(restTime);
			}
			else if(phaseManager.SelectedCategory == BsConstans.QUEST_CATEGORY.MULTI)
			{
				DateTime now = TimeManager.Now;
				DateTime multiEnd = new DateTime(questData.chapter.multiOpenEndTime);
				TimeSpan sub = multiEnd - now;
				int restTime = (int)sub.TotalMinutes;
				staminaWindowCheck.SetRestTime(restTime);
			}
			else if(phaseManager.SelectedCategory == BsConstans.QUEST_CATEGORY.EVENT)
			{
				// An event without an end time keeps the default value of 99.
				DateTime? eventEnd = questData.chapter.getEndTimeByEvent();
				if(eventEnd.HasValue)
				{ 
					TimeSpan sub = eventEnd.Value - TimeManager.Now;
					int restTime = (int)sub.TotalMinutes;
					staminaWindowCheck.SetRestTime(restTime);
				}
			}
			// The stamina window's second argument is true only for dungeon chapters.
			staminaWindow.SetActive(true, (phaseManager.SelectedCategory == BsConstans.QUEST_CATEGORY.DUNGEON), true);
		}
	}

	//--------------------------------------------------------------------
	/*!
	@brief	クリック：シナリオボタン
	@param	obj	
	 */
	//--------------------------------------------------------------------
	public void ClickButtonScenario(GameObject obj)
	{
		int questId = obj.GetComponent<BsGUIButtonCommonParam>().id;
		// The id is read from normalQuestDataList regardless of mode.
		phaseManager.GoScenario(normalQuestDataList[questId].questId);
		SoundManager.Play("srb_se_click");
	}

	//--------------------------------------------------------------------
	/*!
	@brief	クリック：難易度ボタン
	@param	obj	
	 */
	//--------------------------------------------------------------------
	public void ClickButtonDifficulty(GameObject obj)
	{
		// Compares obj by reference against the two stored buttons. Any other object leaves the
		// mode unchanged, so the call returns without playing a sound.
		QUEST_MODE newMode = mode;
		if(obj == hardBtnObj)
		{
			newMode = QUEST_MODE.HARD;
		}
		else if(obj == normalBtnObj)
		{
			newMode = QUEST_MODE.NORMAL;
		}
		if(newMode == mode)
		{
			return;
		}

		SoundManager.Play("srb_se_click");
		mode = newMode;
		ChangeDifficulty();
	}

	// 難易度変更
	public void ChangeDifficulty()
	{
		// Syncs both toggles to mode and stores it in the phase manager, where SetActive restores
		// it on the next show, then redraws every button.
		normalBtnObj.transform.GetComponent<NGUIToggle>().set(mode == QUEST_MODE.NORMAL);
		hardBtnObj.transform.GetComponent<NGUIToggle>().set(mode == QUEST_MODE.HARD);
		phaseManager.SelectedQuestMode = mode;
		DispUpdate();
	}

	//--------------------------------------------------------------------
	/*!
	@brief	イベントへ挑戦する
	@param	obj	
	 */
	//--------------------------------------------------------------------
	public void ClickChallengeEvent(GameObject obj)
	{
		// Hides the common texture, both its normal and multi parts, and the left chapter panel
		// before the phase manager switches to the event page.
		cmnTex.SetActiveMulti(false);
		cmnTex.SetActive(false);
		leftChapter.SetActive(false, true);
		phaseManager.StartEventPage();
	}


	//--------------------------------------------------------------------
	/*!
	@brief	クリック：タブ
	@param	

	@return	void
	*/
	//--------------------------------------------------------------------
	public void ClickButtonTab(GameObject obj)
	{
		// A tab's id is its zero-based index, assigned in SetData; tapping the current tab does
		// nothing.
		BsGUIButtonCommonParam btnCommonParam = obj.GetComponent<BsGUIButtonCommonParam>();
		if(tabIndex == btnCommonParam.id)
		{
			return;
		}
		SoundManager.Play("srb_se_click");
		ButtonTab(btnCommonParam.id);
	}
	public void ButtonTab(int id)
	{
		// Redraws the tab and scrolls to currentIndex, which DispUpdate has just set to the tab's
		// highest open quest, or to its last button when none is open. SetActive also calls this
		// to open the tab that holds the focus quest.
		tabIndex = id;
		for(int i = 0; i < tabButton.Count; ++i)
		{
			tabButton[i].set(i == tabIndex);
		}
		DispUpdate();
		scrollCtrl.SetPositionIndex(currentIndex);
	}

	//--------------------------------------------------------------------
	/*!
	@brief	表示、非表示
	@param	isActive	アクティブフラグ
	 */
	//--------------------------------------------------------------------
	public void SetActive(bool isActive, bool isAnim = true)
	{
		// Shows or hides the list. With isAnim, the slide animation plays and colliders stay off
		// until ProjectUpdate sees it finish, and an animated hide leaves the actual deactivation
		// to ProjectUpdate. Without isAnim, the object switches at once. On show, it decides
		// whether hard mode is available, redraws, scrolls to a focus quest and sets up the side
		// panels; SetData must already have run for the current chapter.
		isInAnim = false;
		isOutAnim = false;
		if(isAnim)
		{
			if(isActive)
			{
				gameObject.SetActive(true);
				anim.Play("Sq_Right_in");
				//当たり判定をいったん消しアニメーション後つけなおす
				SetScrollCollisionActive(false);
				isInAnim = true;
			}
			else
			{
				anim.Play("Sq_Right_out");
				//当たり判定をいったん消しアニメーション後つけなおす
				SetScrollCollisionActive(false);
				isOutAnim = true;
			}
		}
		else
		{
			gameObject.SetActive(isActive);
		}
		
		scrollCtrl.SetActive(isActive);

		if(isActive)
		{
			// The difficulty buttons can appear only from tutorial step TD_HardQuestOpenEnd, and only if some hard
			// slot is open and truly HARD.
			bool isExistsHard = (DataManager.GetUserData().TutorialNo >= UserData.TutorialData.TD_HardQuestOpenEnd);
			if(isExistsHard)
			{
				isExistsHard = false;
				for(int i = 0; i < hardQuestDataList.Count; ++i)
				{
					if(hardQuestDataList[i].isOpen && (hardQuestDataList[i].mode == QUEST_MODE.HARD))
					{
						isExistsHard = true;
						break;
					}
				}
			}
			// Mode falls back to NORMAL unless hard is available. When it is, the phase manager's
			// last mode is restored and ChangeDifficulty redraws; otherwise DispUpdate redraws
			// directly.
			mode = QUEST_MODE.NORMAL;
			if(isExistsHard)
			{
				normalBtnObj.SetActive(true);
				hardBtnObj.SetActive(true);
				mode = phaseManager.SelectedQuestMode;
				ChangeDifficulty();
			}
			else
			{
				normalBtnObj.SetActive(false);
				hardBtnObj.SetActive(false);
				DispUpdate();
			}

			// The list is chosen after the mode is final, so focus lookups match the list
			// DispUpdate drew.
			List<QuestData> questList = (mode == QUEST_MODE.NORMAL)
											? normalQuestDataList
											: hardQuestDataList;
			int position = 0;
			QuestData focusQuest = null;
			int orderNum = 0;
			if(phaseManager.SelectedCategory == BsConstans.QUEST_CATEGORY.DUNGEON)
			{
				// Dungeon focus defaults to the highest open quest. A requested
				// startCurrentQuestId is then searched from there downward, so a requested quest
				// above the highest open one is not found.
				for(int i = questList.Count-1; i >= 0; --i)
				{
					if(questList[i].isOpen == false)
					{
						continue;
					}
					focusQuest = questList[i];
					orderNum = i;
					break;
				}
				if(startCurrentQuestId != -1)
				{
					for(int i = orderNum; i >= 0; --i)
					{
						if(startCurrentQuestId != questList[i].questId)
						{
							continue;
						}
						focusQuest = questList[i];
						orderNum = i;
						break;
					}
				}
				// Converts a list index to a tab as (orderNum + 10) / 10 - 1; for example,
				// orderNum 23 falls on tab 2. position is the button within that tab, counted from
				// the top because buttons run newest-first.
				int tabNum = (orderNum + UNIT_NUM) / UNIT_NUM;
				ButtonTab(tabNum - 1);
				// On the partial last tab the button count is Count % 10. Example: 25 quests and
				// orderNum 23 give 5 - 1 - 3 = 1. On a full tab, orderNum 13 gives 9 - 3 = 6, and
				// button 6 shows 10 + (10 - 6 - 1) = 13.
				if(orderNum / 10 == (questList.Count / 10))
				{
					position = questList.Count % UNIT_NUM - 1 - (orderNum % UNIT_NUM);
				}
				else
				{
					position = UNIT_NUM-1-(orderNum % UNIT_NUM);
				}
				scrollCtrl.SetPositionIndex(position);
			}
			else
			{
				// Non-dungeon focus defaults to position 0, the newest open quest. A requested
				// quest is searched among the active buttons, and the search stops at the first
				// inactive one.
				if(startCurrentQuestId != -1)
				{
					for(int i = 0; i < buttonObjs.Count; ++i)
					{
						if(buttonObjs[i].activeInHierarchy == false)
						{
							break;
						}
						orderNum = buttonObjs[i].GetComponent<BsGUIButtonCommonParam>().id;
						focusQuest = questList[orderNum];
						if(startCurrentQuestId == focusQuest.questId)
						{
							position = i;
							break;
						}
					}
				}
				else if(phaseManager.SelectedQuestMode == QUEST_MODE.HARD)
				{
					// In hard mode with no requested quest, the first button is taken, later
					// scenario bars are passed over, and the search stops at the first open
					// battle.
					bool isFind = false;
					for(int i = 0; i < buttonObjs.Count; ++i)
					{
						if(buttonObjs[i].activeInHierarchy == false)
						{
							break;
						}
						int buttonObjIndex = buttonObjs[i].GetComponent<BsGUIButtonCommonParam>().id;
						focusQuest = questList[buttonObjIndex];
						if( focusQuest.questType == BsConstans.QUEST_TYPE.SCENARIO && isFind)
						{
							continue;
						}
						position = i;
						orderNum = buttonObjIndex;
						isFind = true;
						if( focusQuest.questType == BsConstans.QUEST_TYPE.BATTLE &&
							focusQuest.isOpen)
						{
							break;
						}
					}
				}
				scrollCtrl.SetPositionIndex(position);
				// orderNum is read again from the chosen button, so focusQuest matches what is on
				// screen.
				orderNum = buttonObjs[position].GetComponent<BsGUIButtonCommonParam>().id;
			}
			focusQuest = questList[orderNum];

			// The time-remaining block is hidden by default and shown only by SUB and by non-QR
			// MULTI below.
			ProjectUtil.findObj(transform, "Subquest_timeinfo").gameObject.SetActive(false);
			if(phaseManager.SelectedCategory == BsConstans.QUEST_CATEGORY.STORY)
			{
			}
			else if(phaseManager.SelectedCategory == BsConstans.QUEST_CATEGORY.DUNGEON)
			{
				cmnTex.SetData(focusQuest.chapter.texPath);
				cmnTex.SetActiveMulti(false);
				leftChapter.IsDungeonChapter(false);
				List<QuestData> tmpQuestList = focusQuest.chapter.questList;
				// The left panel gets the chapter's normal-mode clear count and quest count, its
				// text, and the first-clear item of the chapter's last quest.
				leftChapter.SetDungeonData(focusQuest.chapter.GetClearNum(QUEST_MODE.NORMAL, true),
											focusQuest.chapter.GetquestNum(QUEST_MODE.NORMAL),
											focusQuest.chapter.dungeonText,
											tmpQuestList[tmpQuestList.Count-1].firstClearItemId);
				leftChapter.SetDungeonQuestData(focusQuest);
				leftChapter.SetChapterData(focusQuest.chapter);
				leftChapter.SetKeyActive(false);
			}
			else if(phaseManager.SelectedCategory == BsConstans.QUEST_CATEGORY.SUB)
			{
				// Sub chapters show the key panel and a countdown to the chapter's key-open end.
				cmnTex.SetData(focusQuest.chapter.texPath);
				cmnTex.SetActiveMulti(false);
				leftChapter.SetKeyActive(true);
				leftChapter.UpdateKeyData();
				ProjectUtil.findObj(transform, "Subquest_timeinfo").gameObject.SetActive(true);
				// The deadline is the key-open end, moved later when a release campaign ends after
				// it.
				DateTime endTime = new DateTime(focusQuest.chapter.keyOpenEndTime);
				if(focusQuest.chapter.isCampaignByRelease)
				{
					DateTime campaignEndTime = focusQuest.chapter.campaignEndTimeByRelease;
					if(endTime.CompareTo(campaignEndTime) < 0)
					{
						endTime = campaignEndTime;
					}
				}
				TimeSpan timeSpan = endTime - TimeManager.Now;
				// The remaining time shows the largest whole unit above zero, each value
				// truncated. Examples: 1 day 5 hours shows 1 day; 5 hours 30 min shows 5 hours; 45
				// min shows 45 minutes. A past deadline gives a zero or negative minute count.
				int restDay = (int)timeSpan.TotalDays;
				int restHour = (int)timeSpan.TotalHours;
				int restMin = (int)timeSpan.TotalMinutes;
				string strMulti = string.Empty;
				strMulti += "解放中　";
				strMulti += "あと";
				if(restDay > 0)
				{
					strMulti += restDay.ToString();
					strMulti += "日";
				}
				else if(restHour > 0)
				{
					strMulti += restHour.ToString();
					strMulti += "時間";
				}
				else
				{
					strMulti += restMin.ToString();
					strMulti += "分";
				}
				ProjectUtil.findObj(transform,"txt_time").GetComponent<UILabel>().text = strMulti;
			}
			else if(phaseManager.SelectedCategory == BsConstans.QUEST_CATEGORY.MULTI)
			{
				cmnTex.SetData(focusQuest.chapter.texPath);
				cmnTex.SetActiveMulti(true);
				DateTime now = TimeManager.Now;
				MultiModeSchedule multiSchedule = DataManager.GetAllQuestData().getMultiModeSchedule();
				// QR/local co-op mode has no countdown. Otherwise the schedule supplies the
				// remaining time, which is formatted like the SUB countdown.
				bool isMultiQr = multiSchedule.isModeEnableByQrEvent(now);
				// 通信マルチの場合
				if(isMultiQr == false)
				{
					ProjectUtil.findObj(transform, "Subquest_timeinfo").gameObject.SetActive(true);
					TimeSpan timeSpan;
					multiSchedule.isModeEnableBySchedule(now, out timeSpan);
					int restDay = (int)timeSpan.TotalDays;
					int restHour = (int)timeSpan.TotalHours;
					int restMin = (int)timeSpan.TotalMinutes;
					string strMulti = string.Empty;
					strMulti += "解放中　";
					strMulti += "あと";
					if(restDay > 0)
					{
						strMulti += restDay.ToString();
						strMulti += "日";
					}
					else if(restHour > 0)
					{
						strMulti += restHour.ToString();
						strMulti += "時間";
					}
					else
					{
						strMulti += restMin.ToString();
						strMulti += "分";
					}
					ProjectUtil.findObj(transform,"txt_time").GetComponent<UILabel>().text = strMulti;
				}
				// URLスキーマなどの生LAN側協力の場合
				else
				{
					ProjectUtil.findObj(transform,"Subquest_timeinfo").gameObject.SetActive(false);
				}
				
			}
			else if(phaseManager.SelectedCategory == BsConstans.QUEST_CATEGORY.CHAR)
			{
				// CharList is indexed by the chapter's charId.
				CharData charBase = phaseManager.CharList[focusQuest.chapter.charId];
				charTexture.SetData(charBase);
			}
			else if(phaseManager.SelectedCategory == BsConstans.QUEST_CATEGORY.EVENT)
			{
			}
			// The difficulty buttons stay visible only for story chapters.
			if(phaseManager.SelectedCategory != BsConstans.QUEST_CATEGORY.STORY)
			{
				normalBtnObj.SetActive(false);
				hardBtnObj.SetActive(false);
			}
		}

		// On an animated hide, the story and character panels are closed whatever the category,
		// before the category switch below runs.
		if(isAnim && !isActive)
		{
			if(questStory != null && questStory.isActiveAndEnabled)
			{
				questStory.SetActive(false, true);
			}

			if(charTexture != null && charTexture.isActiveAndEnabled)
			{
				charTexture.SetActive(false, true);
			}
		}
		// Companion panels follow the list only when animated; an instant SetActive leaves them as
		// they are.
		switch(phaseManager.SelectedCategory)
		{
		case BsConstans.QUEST_CATEGORY.STORY:
			if(isAnim) questStory.SetActive(isActive, true);	
			break;
		case BsConstans.QUEST_CATEGORY.CHAR:
			if(isAnim) charTexture.SetActive(isActive, true);
			break;
		case BsConstans.QUEST_CATEGORY.MULTI:
			if(isAnim)
			{
				cmnTex.SetActive(isActive);
				if(isActive)
				{
					// Multi chapters pass the common texture the chapter's flavour text, the time
					// left until its multi-open end, and whether QR mode is on.
					int chpaterId = phaseManager.SelectedChapterId;
					cmnTex.SetData(phaseManager.ChapterList[chpaterId].texPath);
					DateTime openEndDate = new DateTime(phaseManager.ChapterList[chpaterId].multiOpenEndTime);
					TimeSpan timeSpan = openEndDate - TimeManager.Now;
					MultiModeSchedule multiSchedule = DataManager.GetAllQuestData().getMultiModeSchedule();
					bool isMultiQr = multiSchedule.isModeEnableByQrEvent(TimeManager.Now);
					cmnTex.SetDataMulti(phaseManager.ChapterList[chpaterId].flavorText, timeSpan, isMultiQr);
				}
			}
			break;
		case BsConstans.QUEST_CATEGORY.SUB:
			if(isAnim)
			{
				// Sub and dungeon chapters share the left panel and differ only in whether its
				// dungeon part is shown.
				leftChapter.SetActive(isActive, true);
				leftChapter.SetDungeonActive(false);
				leftChapter.SetStoryActive(false);
				cmnTex.SetActive(isActive);
			}
			break;
		case BsConstans.QUEST_CATEGORY.DUNGEON:
			if(isAnim)
			{
				leftChapter.SetActive(isActive, true);
				leftChapter.SetDungeonActive(true);
				leftChapter.SetStoryActive(false);
				cmnTex.SetActive(isActive);
			}
			break;
		case BsConstans.QUEST_CATEGORY.EVENT:
			if(isAnim)
			{
				eventDisp.SetActive(isActive, true);
				// In a challenge event, the event display also receives the current challenge
				// point.
				if(DataManager.GetEventData().eventType == EventData.Type.CHALLENGE)
				{
					int itemId = 22015;		//arrivalの扱いを間違えないようにitemid固定
					ItemData arrivalItemData = DataManager.GetUserItem(itemId);
					// The owned count of the fixed item id is passed along with the challenge
					// point; it is 0 when the user has none.
					int arrivalCount = (arrivalItemData != null) ? arrivalItemData.num : 0;
					eventDisp.SetChallengeData(DataManager.GetAllEventData().GetEventChallengeManager().getChallengePoint(), arrivalCount);
				}
				
			}
			break;
		default: break;
		}

		// The requested focus applies to this call only.
		startCurrentQuestId = -1;
	}

	//--------------------------------------------------------------------
	/*!
	@brief	データのセット
	@param	inPickUpId	ピックアップキャラID
	 */
	//--------------------------------------------------------------------
	public void SetData(int inPickUpId)
	{
		// Rebuilds the quest lists and the button pool for the selected chapter; call it before
		// SetActive(true). Mode resets to NORMAL and both difficulty buttons are hidden, except
		// that story chapters show the normal one. Category filtering runs first, then the
		// normal/hard split, then button creation after scrollCtrl.Clear.
		pickUpId = inPickUpId;
		List<QuestData> inChapterQuestList = phaseManager.ChapterList[phaseManager.SelectedChapterId].questList;
		BsConstans.QUEST_CATEGORY category = phaseManager.ChapterList[phaseManager.SelectedChapterId].category;
		mode = QUEST_MODE.NORMAL;
		normalBtnObj.SetActive(false);
		hardBtnObj.SetActive(false);
		if(questStory != null)
		{
			questStory.SetActive(false, false);
		}
		switch(phaseManager.SelectedCategory)
		{
		case BsConstans.QUEST_CATEGORY.STORY:
			normalBtnObj.SetActive(true);
			questStory.SetData(phaseManager.ChapterList[phaseManager.SelectedChapterId]);
			break;
		case BsConstans.QUEST_CATEGORY.EVENT:
			{
				// Event list order: in challenge events, quests of challenge kind 0 are removed
				// first. Then come battles and cleared scenarios in their original order, then the
				// outbreak quest if one is set, then uncleared scenarios. SEPARATE events drop
				// scenarios entirely. Because buttons are shown newest-first, the entries appended
				// last appear at the top.
				List<QuestData> eventQuestList = new List<QuestData>(inChapterQuestList);
				inChapterQuestList = new List<QuestData>();
				if(DataManager.GetEventData().eventType == EventData.Type.CHALLENGE)
				{
					// Removing from the end keeps the remaining indices valid during the loop.
					for(int i = eventQuestList.Count-1; i >= 0; --i)
					{
						int questKind = DataManager.GetAllEventData().GetEventChallengeManager().getMasterData().getQuestKind(eventQuestList[i].questId);
						if(questKind == 0)
						{
							eventQuestList.RemoveAt(i);
						}
					}
				}
				bool isExistsRaid = (DataManager.GetEventData().eventType == EventData.Type.SEPARATE);
				for(int i = 0; i < eventQuestList.Count; ++i)
				{
					if(isExistsRaid && (eventQuestList[i].questType == BsConstans.QUEST_TYPE.SCENARIO))
					{
						continue;
					}
					if(eventQuestList[i].questType == BsConstans.QUEST_TYPE.SCENARIO)
					{
						if(eventQuestList[i].questState != BsConstans.QUEST_STATE.CLEAR)
						{
							continue;
						}
					}
					inChapterQuestList.Add(eventQuestList[i]);
				}
				if(DataManager.getEventOutbreakQuestId() > 0)
				{

					int eventOutbreakQuestId = DataManager.getEventOutbreakQuestId();
					// The outbreak quest is looked up by ID in the phase manager's quest table and
					// is added only when the lookup is non-null.
					QuestData castQuestData = phaseManager.QuestList[eventOutbreakQuestId];

					if(castQuestData != null)
					{
						inChapterQuestList.Add(castQuestData);
					}
				}

				for(int i = 0; i < eventQuestList.Count; ++i)
				{
					if(isExistsRaid)
					{
						continue;
					}
					if(eventQuestList[i].questType == BsConstans.QUEST_TYPE.BATTLE)
					{
						continue;
					}
					if(eventQuestList[i].questState == BsConstans.QUEST_STATE.CLEAR)
					{
						continue;
					}
					inChapterQuestList.Add(eventQuestList[i]);
				}
			}
			break;
		case BsConstans.QUEST_CATEGORY.MULTI:
			{
				List<QuestData> multiQuestList = inChapterQuestList;
				inChapterQuestList = new List<QuestData>();
				// Matching play drops quests blocked for matching, and single play drops quests
				// blocked for single play.
				for(int i = 0; i < multiQuestList.Count; ++i)
				{
					if( !phaseManager.SelectedIsSingleMulti &&
						multiQuestList[i].isBlockMultiMatch)
					{
						continue;
					}
					if( phaseManager.SelectedIsSingleMulti &&
						multiQuestList[i].isBlockMultiSingle)
					{
						continue;
					}
					inChapterQuestList.Add(multiQuestList[i]);
				}
			}
			break;
		default: break;
		}
		questDataList = inChapterQuestList;
		currentIndex = 0;
		normalQuestDataList = new List<QuestData>();
		hardQuestDataList = new List<QuestData>();
		// Splits the quests into index-aligned lists. Skipped entries are HARD quests (they enter
		// only as counterparts), group members whose parent is still NEW or NONE_CLEAR, and
		// ENDING/ENDING2 quests.
		for(int i = 0; i < questDataList.Count; ++i)
		{
			if(questDataList[i].mode == QUEST_MODE.HARD)
			{
				continue;
			}
			if(	(questDataList[i].specialQuestType != BsConstans.SPECIAL_QUEST_TYPE.GROUP_PARENT) &&
				(questDataList[i].belongQuestId > 0))
			{
				BsConstans.QUEST_STATE belongQuestState = phaseManager.QuestList[questDataList[i].belongQuestId].questState;
				if( belongQuestState == BsConstans.QUEST_STATE.NEW ||
					belongQuestState == BsConstans.QUEST_STATE.NONE_CLEAR)
				{
					continue;
				}
			}
			if( questDataList[i].specialQuestType == BsConstans.SPECIAL_QUEST_TYPE.ENDING ||
				questDataList[i].specialQuestType == BsConstans.SPECIAL_QUEST_TYPE.ENDING2)
			{
				continue;
			}

			normalQuestDataList.Add(questDataList[i]);
			if(questDataList[i].questType == BsConstans.QUEST_TYPE.BATTLE)
			{
				bool isContains = false;
				QuestData findQuestData = null;
				// modeQuestList[1] is the candidate hard quest ID. It is used only if it exists in
				// the global table, belongs to the same chapter and is not NORMAL; otherwise the
				// normal quest fills the hard slot. Scenarios always fill their hard slot with
				// themselves.
				if(DataManager.GetAllQuestData().questList.ContainsKey(questDataList[i].modeQuestList[1]))
				{
					findQuestData = DataManager.GetAllQuestData().questList[questDataList[i].modeQuestList[1]];
					isContains = (findQuestData.chapter == questDataList[i].chapter) &&
								 (findQuestData.mode != QUEST_MODE.NORMAL);
				}
				if(isContains)
				{
					hardQuestDataList.Add(findQuestData);
				}
				else
				{
					hardQuestDataList.Add(questDataList[i]);
				}
			}
			else
			{
				hardQuestDataList.Add(questDataList[i]);
			}
		}

		// イベントチャレンジかどうかの判定
		bool isChallenge = DataManager.IsEventEnable() &&
							(DataManager.GetEventData().eventType == EventData.Type.CHALLENGE) &&
							(DataManager.GetAllEventData().GetEventChallengeManager() != null)&&
							(
							phaseManager.SelectedCategory == BsConstans.QUEST_CATEGORY.STORY ||
							phaseManager.SelectedCategory == BsConstans.QUEST_CATEGORY.SUB ||
							phaseManager.SelectedCategory == BsConstans.QUEST_CATEGORY.CHAR);

		// Ownitem shows the current challenge point only during a challenge event viewed from a
		// story, sub or character chapter.
		Transform ownItem = ProjectUtil.findObj(transform, "Ownitem");
		ownItem.gameObject.SetActive(isChallenge);
		if(isChallenge)
		{
			string nowValue = DataManager.GetAllEventData().GetEventChallengeManager().getChallengePoint().ToString();
			ProjectUtil.findObj(ownItem, "num_own").GetComponent<UILabel>().text = nowValue;
		}

		int buttonNum = 0;
		scrollCtrl.Clear();
		buttonObjs		= new List<GameObject>();
		if(category == BsConstans.QUEST_CATEGORY.DUNGEON)
		{
			tabButtonBase.gameObject.SetActive(true);
			// Dungeon pool: min(Count, 10) identical battle bars. Each bar gets a cloned card icon
			// under CardIcon, depth offsets of 100 for the clone and 101 for the "after" caption,
			// and click handlers for the bar and its info button.
			int btnNum = Mathf.Clamp(questDataList.Count, 0, UNIT_NUM);
			for(int i=0; i < btnNum; ++i)
			{
				buttonObjs.Add(AssetUtil.InstantiateAssetBundle("BattleSelector_Btn_QuestBar", null));
				
				UIWidget widget	 = buttonObjs[buttonNum].AddComponent<UIWidget>();
				widget.depth = 2;
				buttonObjs[buttonNum].name = "Quest_Battle_" + (buttonNum + 1);

				GameObject btnItem = UnityEngine.Object.Instantiate(cardIconObj) as GameObject;
				btnItem.SetActive(true);
				btnItem.name = "battleIcon";
				ProjectUtil.OffsetDepth(btnItem.transform, 100);
				btnItem.transform.SetParent(ProjectUtil.findObj(buttonObjs[buttonNum].transform,"CardIcon"));
				ProjectUtil.OffsetDepth(ProjectUtil.findObj(buttonObjs[buttonNum].transform,"fnt_item_after"), 101);
				btnItem.transform.localPosition = Vector3.zero;
				btnItem.transform.localScale = Vector3.one;
				buttonObjs[buttonNum].AddComponent<BsGUIButtonCommonParam>();
				GameObject btnInfo = null;
				btnInfo = ProjectUtil.findObj(buttonObjs[buttonNum].transform, "btn_info").gameObject;
				btnInfo.AddComponent<BsGUIButtonCommonParam>();

				buttonObjs[buttonNum].AddComponent<NGUIOnClick>().add(ClickButtonBattle);
				btnInfo.AddComponent<NGUIOnClick>().add(DetailClickButton);

				scrollCtrl.Add(buttonObjs[buttonNum]);
				buttonNum++;
			}
			// Ceiling division: 25 quests make 3 tabs and 30 make 3. Only 5 tab objects exist, so
			// tabs past the fifth are never shown.
			int tabNum = (questDataList.Count + UNIT_NUM - 1) / UNIT_NUM;
			int questNumAtLastTab = questDataList.Count % UNIT_NUM;
			tabButton = new List<NGUIToggle>();
			for(int i=0; i < 5; ++i)
			{
				// Tab objects are named Tabbtn01 to Tabbtn05. Components are added only when
				// missing because the same tab objects are reused each time SetData runs.
				Transform	tabButtonObj = tabButtonBase.Find("Tabbtn" + (i+1).ToString("D2"));
				if(i >= tabNum)
				{
					tabButtonObj.gameObject.SetActive(false);
					continue;
				}
				tabButtonObj.gameObject.SetActive(true);
				if(tabButtonObj.gameObject.GetComponent<BsGUIButtonCommonParam>() == null)
				{
					tabButtonObj.gameObject.AddComponent<BsGUIButtonCommonParam>().id = i;
				}
				if(tabButtonObj.GetComponent<NGUIOnClick>() == null)
				{
					tabButtonObj.gameObject.AddComponent<NGUIOnClick>().add(ClickButtonTab);
				}
				if(tabButtonObj.GetComponent<NGUIToggle>() == null)
				{
					tabButton.Add(tabButtonObj.gameObject.AddComponent<NGUIToggle>());
				}
				else
				{
					tabButton.Add(tabButtonObj.gameObject.GetComponent<NGUIToggle>());
				}
				// Tab 0 starts selected, and tabIndex is reset to match.
				tabButton[i].set(i == 0);
				string tabText = string.Empty;
				// Labels are 1-based two-digit ranges. With 25 quests: tab 0 reads 01～10, tab 1
				// reads 11～20, and tab 2 (equal to 25/10) reads 21～25. With 30 quests, tab 2 is
				// full and reads 21～30.
				if(i < questDataList.Count/10)
				{
					tabText = (i*10+1).ToString("D2");
					tabText+= "～";
					tabText+= ((i+1)*10).ToString("D2");
				}
				else if(i == questDataList.Count/10)
				{
					tabText = (i*10+1).ToString("D2");
					tabText+= "～";
					tabText+= (i*10+questNumAtLastTab).ToString("D2");
				}
				tabButtonObj.transform.Find("num_area").GetComponent<UILabel>().text = tabText;
			}
			tabIndex = 0;
		}
		else
		{
			tabButtonBase.gameObject.SetActive(false);
			// Non-dungeon pool: one button per open normal entry, walking from the last entry to
			// the first so the newest quest is button 0, the same order DispUpdate uses. Battle
			// and scenario bars use different prefabs and click handlers. Only battle bars get an
			// info button, and only character rewards get a card clone.
			for(int i = 0; i < normalQuestDataList.Count; ++i)
			{
				QuestData tmpQuestData = normalQuestDataList[normalQuestDataList.Count-1-i];
				if(tmpQuestData.isOpen == false)
				{
					continue;
				}
				if(tmpQuestData.questType == BsConstans.QUEST_TYPE.BATTLE)
				{
					buttonObjs.Add(AssetUtil.InstantiateAssetBundle("BattleSelector_Btn_QuestBar", null));
					buttonObjs[buttonNum].name = "Quest_Battle_" + (buttonNum + 1);
				}
				else
				{
					buttonObjs.Add(AssetUtil.InstantiateAssetBundle("BattleSelector_Btn_ScenarioBar", null));
					buttonObjs[buttonNum].name = "Quest_Scenario_" + (buttonNum + 1);
				}

				UIWidget widget	 = buttonObjs[buttonNum].AddComponent<UIWidget>();
				widget.depth = 2;

				if(ItemUtil.GetItemKind(tmpQuestData.firstClearItemId) == ItemKind.CHARA)
				{
					GameObject btnItem = UnityEngine.Object.Instantiate(cardIconObj) as GameObject;
					btnItem.SetActive(true);
					btnItem.name = "battleIcon";
					ProjectUtil.OffsetDepth(btnItem.transform, 100);
					btnItem.transform.SetParent(ProjectUtil.findObj(buttonObjs[buttonNum].transform,"CardIcon"));
					ProjectUtil.OffsetDepth(ProjectUtil.findObj(buttonObjs[buttonNum].transform,"fnt_item_after"), 101);
					btnItem.transform.localPosition = Vector3.zero;
					btnItem.transform.localScale = Vector3.one;
				}
				buttonObjs[buttonNum].AddComponent<BsGUIButtonCommonParam>();
				GameObject btnInfo = null;
				if(tmpQuestData.questType == BsConstans.QUEST_TYPE.BATTLE)
				{
					btnInfo = ProjectUtil.findObj(buttonObjs[buttonNum].transform, "btn_info").gameObject;
					btnInfo.AddComponent<BsGUIButtonCommonParam>();
				}

				if(tmpQuestData.questType == BsConstans.QUEST_TYPE.BATTLE)
				{
					buttonObjs[buttonNum].AddComponent<NGUIOnClick>().add(ClickButtonBattle);
					btnInfo.AddComponent<NGUIOnClick>().add(DetailClickButton);
				}
				else
				{
					buttonObjs[buttonNum].AddComponent<NGUIOnClick>().add(ClickButtonScenario);
				}

				scrollCtrl.Add(buttonObjs[buttonNum]);
				buttonNum++;
			}
		}
	}
}
