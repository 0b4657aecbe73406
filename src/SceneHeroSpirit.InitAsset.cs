/*
 * Builds the whole UI of this scene in one pass. Prefabs are loaded from asset bundles under the
 * scene root, and their child objects and components are cached in fields. Template objects are
 * stripped, cloned into fixed slots and put on the right layer, and then every button, toggle,
 * click, long-press and drag hook is wired to the scene's handlers. Some templates are cloned, so
 * each edit to a template must happen before the clones that should inherit it and after the
 * clones that should not. The templates end up under an inactive holder so they stay hidden while
 * later code copies them. Most lookups use exact child names, and several loops find their slot
 * count by probing numbered names until a lookup returns null.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using AEAuth3;

public partial class SceneHeroSpirit : AbstractScene
{
	/// <summary>
	/// Must run once, before any handler it registers can fire: every field it fills is read by
	/// those handlers, and the sort callbacks and resetPosition are called near its end.
	/// </summary>
	private void initAsset()
	{
		// Each prefab is instantiated as a child of mScene. The nine reusable templates among them
		// (tactical row, bars, condition button, card, icons, card info) stay there until the end
		// of this method, when they are moved under mUnUse.
		this.mScnHero = AssetUtil.InstantiateAssetBundle("GUI_Hero", this.mScene.transform);
		this.mScnHeroOpt = AssetUtil.InstantiateAssetBundle("GUI_HeroOpt", this.mScene.transform);
		this.mScnTactical = AssetUtil.InstantiateAssetBundle("Btn_position_preset", this.mScene.transform);
		this.mBarAcceRmv = AssetUtil.InstantiateAssetBundle("AcceRemove_Bar", this.mScene.transform);
		this.mBarPvp = AssetUtil.InstantiateAssetBundle("MikoCard_Icon_List", this.mScene.transform);
		this.mBarPvpMat = AssetUtil.InstantiateAssetBundle("MikoCard_Confirm_List", this.mScene.transform);
		this.mBtnPvpStatCond = AssetUtil.InstantiateAssetBundle("PvP_Btn_condition", this.mScene.transform);
		this.mCard = AssetUtil.InstantiateAssetBundle("Card_Middle", this.mScene.transform);
		this.mIcon = AssetUtil.InstantiateAssetBundle("Card_Icon", this.mScene.transform);
		this.mIconPvp = AssetUtil.InstantiateAssetBundle("MikoCard_Icon", this.mScene.transform);
		this.mScnPvpCardInfo = AssetUtil.InstantiateAssetBundle("CardInfo", this.mScene.transform);
		// The card view components are added to the "Card" child of each template before any clone
		// is made, so every later Instantiate of mCard, mIcon or mIconPvp already carries a
		// CharCardMiddle, CharCardIcon or MikoCardIcon.
		ProjectUtil.findObj(this.mCard.transform, "Card").gameObject.AddComponent<CharCardMiddle>();
		ProjectUtil.findObj(this.mIcon.transform, "Card").gameObject.AddComponent<CharCardIcon>();
		ProjectUtil.findObj(this.mIconPvp.transform, "Card").gameObject.AddComponent<MikoCardIcon>();
		// The holder for templates and stock objects. It is deactivated below and takes every
		// template at the end, so anything parented under it is not shown.
		this.mUnUse = new GameObject("UnUse");
		// Components removed from a template here are also absent from all later clones of it.
		// Icons lose their BoxCollider and UIDragScrollView too, so clones of mIcon do not react
		// to touch unless a collider is added back.
		ProjectUtil.destroyComponent<UIPlaySound>(this.mScnHero.transform);
		ProjectUtil.destroyComponent<UIPlaySound>(this.mScnHeroOpt.transform);
		ProjectUtil.destroyComponent<UIPlaySound>(this.mCard.transform);
		ProjectUtil.destroyComponent<UIPlaySound>(this.mIcon.transform);
		ProjectUtil.destroyComponent<BoxCollider>(this.mIcon.transform);
		ProjectUtil.destroyComponent<UIDragScrollView>(this.mIcon.transform);
		ProjectUtil.destroyComponent<UIPlaySound>(this.mIconPvp.transform);
		ProjectUtil.destroyComponent<UIDragScrollView>(this.mIconPvp.transform);
		ProjectUtil.destroyComponent<UIPlaySound>(this.mScnTactical.transform);
		ProjectUtil.destroyComponent<UIPlaySound>(this.mBarAcceRmv.transform);
		ProjectUtil.destroyComponent<UIDragScrollView>(this.mBarAcceRmv.transform);
		ProjectUtil.destroyComponent<UIPlaySound>(this.mBarPvp.transform);
		ProjectUtil.destroyComponent<UIDragScrollView>(this.mBarPvp.transform);
		ProjectUtil.destroyComponent<UIPlaySound>(this.mBarPvpMat.transform);
		ProjectUtil.destroyComponent<UIDragScrollView>(this.mBarPvpMat.transform);
		ProjectUtil.destroyComponent<UIPlaySound>(this.mBtnPvpStatCond.transform);
		ProjectUtil.destroyObj(this.mIcon.transform, "fnt_get");
		ProjectUtil.destroyObj(this.mIcon.transform, "gacha_info");
		ProjectUtil.destroyObj(this.mIcon.transform, "mark_eventbonus");
		this.mUnUse.SetActive(false);
		// Each template is moved onto the layer of the root it will be shown under, the main root
		// or the option root. Clones placed under that root then match the layer its UICamera
		// uses.
		ProjectUtil.SetLayer(this.mScnTactical, this.mScnHeroOpt.layer);
		ProjectUtil.SetLayer(this.mBarAcceRmv, this.mScnHeroOpt.layer);
		ProjectUtil.SetLayer(this.mBarPvp, this.mScnHero.layer);
		ProjectUtil.SetLayer(this.mBarPvpMat, this.mScnHero.layer);
		ProjectUtil.SetLayer(this.mBtnPvpStatCond, this.mScnHeroOpt.layer);
		ProjectUtil.SetLayer(this.mScnPvpCardInfo, this.mScnHero.layer);
		this.mUnUse.transform.parent = this.mScene.transform;
		// The deck panel and its sub-panels and tab bars are cached. The tab containers found here
		// are searched again further down for the individual "TabbtnNN" toggles.
		this.mScnDeck = ProjectUtil.findObj(this.mScnHero.transform, "CurrentDeck").gameObject;
		this.mScnDeckSingle = ProjectUtil.findObj(this.mScnDeck.transform, "bg_single").gameObject;
		this.mScnDeckMulti = ProjectUtil.findObj(this.mScnDeck.transform, "MultiAll").gameObject;
		this.mBtnDeckSingle = ProjectUtil.findObj(this.mScnDeck.transform, "Tabbtn_Single").gameObject;
		this.mBtnDeckRelics = ProjectUtil.findObj(this.mScnDeck.transform, "Tabbtn_Relics").gameObject;
		this.mBtnDeckMulti = ProjectUtil.findObj(this.mScnDeck.transform, "Tabbtn_Multi").gameObject;
		this.mScrDeck = ProjectUtil.findObj(this.mScnDeck.transform, "ScrollView");
		this.mScnDeckStat = ProjectUtil.findObj(this.mScnHero.transform, "CurrentDeck_Status").gameObject;
		this.mScnDeckCost = ProjectUtil.findObj(this.mScnDeck.transform, "Cost").gameObject;
		// The top header is read as an NGUIAEImage. Its two character images get a
		// CharCardScenario each, and the two menu highlights are the "Add_Sellect" children under
		// the hero and soul menu buttons; their parents' UIButtons are hooked up further down.
		this.mScnTop = ProjectUtil.GetComponentFromObj<NGUIAEImage>(this.mScnHero.transform, "HeroTop_new");
		this.mTexTopHero = ProjectUtil.findObj(this.mScnTop.transform, "CharImage").gameObject.AddComponent<CharCardScenario>();
		this.mTexTopPvp = ProjectUtil.findObj(this.mScnTop.transform, "MikoCardImage").gameObject.AddComponent<CharCardScenario>();
		this.mScnMenuHero = ProjectUtil.findObj(ProjectUtil.findObj(this.mScnTop.transform, "Btn_HeroMenu"), "Add_Sellect").gameObject;
		this.mScnMenuPvp = ProjectUtil.findObj(ProjectUtil.findObj(this.mScnTop.transform, "Btn_SoulMenu"), "Add_Sellect").gameObject;
		this.mBtnMulti = ProjectUtil.GetComponentFromObj<UIButton>(this.mScnTop.transform, "Btn_PartyMulti");
		this.mBtnRelics = ProjectUtil.GetComponentFromObj<UIButton>(this.mScnTop.transform, "Btn_PartyRelics");
		this.mBtnColor = ProjectUtil.GetComponentFromObj<UIButton>(this.mScnTop.transform, "Btn_Color");
		this.mScnParty = ProjectUtil.findObj(this.mScnHero.transform, "Party").gameObject;
		this.mScnDeckStatPvp = ProjectUtil.findObj(this.mScnParty.transform, "CurrentDeck_Status_single").gameObject;
		this.mScnDeckMiko = ProjectUtil.findObj(this.mScnParty.transform, "MikoInfo").gameObject;
		{
			// One mIconPvp clone is turned into the deck's miko card. Its labels and "fnt_new" are
			// removed, it goes under "MikoCard" on the MikoInfo layer, and its depths are offset
			// by the MikoInfo sprite's depth so it draws relative to that panel. The clone keeps
			// its BoxCollider, which lets the tap and long-press callbacks receive input.
			GameObject work = (GameObject)GameObject.Instantiate(this.mIconPvp);
			ProjectUtil.destroyComponent<UIPlaySound>(work.transform);
			ProjectUtil.destroyComponent<UIDragScrollView>(work.transform);
			ProjectUtil.destroyObj(work.transform, "Label");
			ProjectUtil.destroyObj(work.transform, "Label_select");
			ProjectUtil.destroyObj(work.transform, "fnt_new");
			ProjectUtil.SetLayer(work, this.mScnDeckMiko.layer);
			work.transform.SetParent(ProjectUtil.findObj(this.mScnDeckMiko.transform, "MikoCard"), false);
			ProjectUtil.OffsetDepth(work.transform, this.mScnDeckMiko.GetComponent<UISprite>().depth);
			this.mTexDeckMiko = ProjectUtil.GetComponentFromObj<MikoCardIcon>(work, "Card");
			NGUIOnClick onClick = work.AddComponent<NGUIOnClick>();
			onClick.add(new NGUIOnClick.Callback(ClickPvpMikoDeck));
			onClick.addLong(new NGUIOnClick.Callback(ClickPvpMikoDeckLong));
			this.mSprDeckMikoTouch = ProjectUtil.GetComponentFromObj<UISprite>(this.mScnDeckMiko, "Touch");
		}
		// The party panel buttons are cached. mBtnPosition, mBtnLeader and mBtnNameChg are kept as
		// Transforms and mBtnRecommend as a UIButton, so later handler registration goes through
		// GetComponent for the first group.
		this.mBtnMain = ProjectUtil.GetComponentFromObj<UIButton>(this.mScnDeck.transform, "Btn_main");
		this.mBtnTactical = ProjectUtil.findObj(this.mScnParty.transform, "PositionAll").gameObject;
		this.mBtnCostInfo = ProjectUtil.findObj(this.mScnParty.transform, "CostInfo").gameObject;
		this.mBtnPosition = ProjectUtil.findObj(this.mScnParty.transform, "Btn_party_position");
		this.mBtnRecommend = ProjectUtil.GetComponentFromObj<UIButton>(this.mScnParty, "Btn_party_recommend");
		this.mSprRecommend = ProjectUtil.GetComponentFromObj<UISprite>(this.mBtnRecommend.transform, "Background");
		this.mTxtRecommend = ProjectUtil.GetComponentFromObj<UILabel>(this.mBtnRecommend.transform, "txt_recomend");
		this.mBtnLeader = ProjectUtil.findObj(this.mScnParty.transform, "Btn_party_leader");
		this.mBtnNameChg = ProjectUtil.findObj(this.mScnParty.transform, "Btn_namechange");
		this.mSprNameChg = ProjectUtil.GetComponentFromObj<UISprite>(this.mBtnNameChg, "Background");
		this.mTxtNameChg = ProjectUtil.GetComponentFromObj<UILabel>(this.mBtnNameChg, "txt");
		// The starting Y positions of three party buttons are recorded so later layout code can
		// return them to place. The recommend value is shifted by 10: a button at y = -200 is
		// stored as -190.
		mPosPosition = mBtnPosition.localPosition.y;
		mPosLeader = mBtnLeader.localPosition.y;
		mPosRecommend = mBtnRecommend.transform.localPosition.y + 10;
		// A marker inside the multi-deck panel. It is kept as a Transform so its position can be
		// changed later.
		mPosBtnJob = ProjectUtil.findObj(mScnDeckMulti.transform, "mark_current");
		mScnAll = ProjectUtil.findObj(mScnHero.transform, "Hero_All").gameObject;
		mScrHero = ProjectUtil.findObj(mScnAll.transform, "ScrollView");
		mScnSort = ProjectUtil.findObj(mScnAll.transform, "SortWindow").gameObject;
		// The filter bar has separate Normal and Accessory variants. Each has its own current-sort
		// label and direction arrow ("img_yaji"), cached in matching field pairs.
		Transform filterBtn = ProjectUtil.findObj(mScnAll.transform, "FilterBtn");
		mScnFilterNorm = ProjectUtil.findObj(filterBtn, "Normal").gameObject;
		mScnFilterNormMore = ProjectUtil.findObj(mScnFilterNorm.transform, "txt_setting").gameObject;
		mScnFilterAcce = ProjectUtil.findObj(filterBtn, "Accessory").gameObject;
		mScnFilterOpt = ProjectUtil.findObj(mScnAll.transform, "FilterWindow").gameObject;
		mLblSortNorm = ProjectUtil.GetComponentFromObj<UILabel>(mScnFilterNorm, "txt_sort_current");
		mLblSortAcce = ProjectUtil.GetComponentFromObj<UILabel>(mScnFilterAcce, "txt_sort_current");
		mTrsSortNorm = ProjectUtil.findObj(mScnFilterNorm.transform, "img_yaji");
		mTrsSortAcce = ProjectUtil.findObj(mScnFilterAcce.transform, "img_yaji");
		mScnAcceRmv = ProjectUtil.findObj(mScnAll.transform, "AcceWindow").gameObject;
		// Btn_accceremove serves in three ways: its "Add" child is kept as a GameObject, its Label
		// is kept, and its own UIButton is hooked to ClickAcsRmv further down.
		Transform trs02 = ProjectUtil.findObj(mScnFilterAcce.transform, "Btn_accceremove");
		mBtnAcceRmv = ProjectUtil.findObj(trs02, "Add").gameObject;
		mLblAcceRmv = ProjectUtil.GetComponentFromObj<UILabel>(trs02, "Label");
		mBtnAcceRmvDone = ProjectUtil.GetComponentFromObj<UIButton>(mScnAcceRmv, "Btn_ok");
		// The NGUIToggle is created and set to false before its callback is added further down.
		// The initial set(false) therefore runs before ClickAcsRmvAllFilter is attached to it.
		mTglAcceRmvFilter = ProjectUtil.findObj(mScnAcceRmv.transform, "Btn_filter").gameObject.AddComponent<NGUIToggle>();
		mTglAcceRmvFilter.set(false);
		mScnAcceRmvInf = ProjectUtil.findObj(mScnFilterAcce.transform, "txt_info").gameObject;
		mLblHeroNum = ProjectUtil.GetComponentFromObj<UILabel>(mScnAll, "num_hero");
		mLblAcceRmvSel = ProjectUtil.GetComponentFromObj<UILabel>(mScnAcceRmv, "num_select");
		// The chained assignment clears four labels right to left, so no text from the prefab
		// shows before data is loaded.
		mLblAcceRmvSel.text = mLblHeroNum.text = mLblSortAcce.text = mLblSortNorm.text = string.Empty;
		// Each Animation window found on the option root goes through initAnimation right after
		// lookup; the same pattern repeats for every later popup window.
		mWinAcceRmv = ProjectUtil.GetComponentFromObj<Animation>(mScnHeroOpt, "Window_acceremove");
		ProjectUtil.initAnimation(mWinAcceRmv);
		// A vertical HsScroll is added to the accessory-removal list with an offset of 95. The
		// other scroll views below use other offsets and directions.
		mScrAcceRmv = ProjectUtil.findObj(mWinAcceRmv.transform, "ScrollView").gameObject.AddComponent<HsScroll>();
		mScrAcceRmv.setMovement(HsScroll.MOVEMENT.VERTICAL);
		mScrAcceRmv.setOff(95f);
		mBtnAcceRmvOk = ProjectUtil.GetComponentFromObj<UIButton>(mWinAcceRmv.transform, "Btn_use");
		mBtnAcceRmvSwitch = ProjectUtil.findObj(mWinAcceRmv.transform, "Btn_Switch").gameObject;
		mBtnAcceRmvRslt = ProjectUtil.GetComponentFromObj<UIButton>(mWinAcceRmv.transform, "Btn_ok");
		mInfAcceRmv = ProjectUtil.GetComponentFromObj<UILabel>(mWinAcceRmv.transform, "txt_info");
		// The height of the bar template's collider is read here, before any bar is cloned. Code
		// that stacks bars in the list can use it as the row height.
		mSizBarRmv = mBarAcceRmv.GetComponent<BoxCollider>().size.y;
		mBarAcceRmv.AddComponent<HsDragScroll>();
		// One icon is cloned into the bar template's "CardIcon" slot, so each bar later copied
		// from mBarAcceRmv brings its own icon. This clone is taken before mIcon loses its level
		// and wakeup children further down, so it keeps them.
		GameObject iconWork = (GameObject)GameObject.Instantiate(mIcon);
		ProjectUtil.SetLayer(iconWork, mBarAcceRmv.layer);
		iconWork.transform.SetParent(ProjectUtil.findObj(mBarAcceRmv.transform, "CardIcon"), false);
		mLstAcceRmv = new List<Transform>();
		// The scroll button group is activated here. Its left and right buttons are cached, along
		// with the right button's start position so it can be put back after moving.
		ProjectUtil.findObj(mScnAll.transform, "ScrollBtns").gameObject.SetActive(true);
		mScrHeroLeft = ProjectUtil.GetComponentFromObj<UIButton>(mScnAll, "Btn_scroll_L");
		mScrHeroRight = ProjectUtil.GetComponentFromObj<UIButton>(mScnAll, "Btn_scroll_R");
		mPosHeroRight = mScrHeroRight.transform.localPosition;
		mScnMiko = ProjectUtil.findObj(mScnHero.transform, "Miko_All").gameObject;
		mScrMiko = ProjectUtil.findObj(mScnMiko.transform, "ScrollView");
		mScrMikoLeft = ProjectUtil.GetComponentFromObj<UIButton>(mScnMiko, "Btn_scroll_L");
		mScrMikoRight = ProjectUtil.GetComponentFromObj<UIButton>(mScnMiko, "Btn_scroll_R");
		mScnPvp = ProjectUtil.findObj(mScnHero.transform, "Card_All").gameObject;
		// The card list panel's info and mode labels and its sub-windows (select, filter, sort,
		// sale, level-up, power-up, info) are cached. The select and level-up scroll views get
		// their HsScroll further down.
		mLblPvpInfo = ProjectUtil.GetComponentFromObj<UILabel>(ProjectUtil.findObj(mScnPvp.transform, "MikoCard"), "txt_info");
		mLblPvpMode = ProjectUtil.GetComponentFromObj<UILabel>(mLblPvpInfo.transform, "txt_mode");
		mScnPvpSel = ProjectUtil.findObj(mScnPvp.transform, "SelectWindow").gameObject;
		mScrPvpSel = ProjectUtil.findObj(mScnPvpSel.transform, "ScrollView");
		mScnPvpFilter = ProjectUtil.findObj(mScnPvp.transform, "FilterWindow").gameObject;
		mScnPvpSort = ProjectUtil.findObj(mScnPvp.transform, "SortWindow").gameObject;
		mScnPvpSale = ProjectUtil.findObj(mScnPvp.transform, "SaleWindow").gameObject;
		mScnPvpLvup = ProjectUtil.findObj(mScnPvp.transform, "ArtPworUpWindow").gameObject;
		mScrPvpLvup = ProjectUtil.findObj(mScnPvpLvup.transform, "ScrollView");
		// A UILabel is added to the "ExpGage" object and disabled at once. As a disabled widget it
		// draws nothing.
		ProjectUtil.findObj(mScnPvpLvup.transform, "ExpGage").gameObject.AddComponent<UILabel>().enabled = false;
		mScnPvpPwrup = ProjectUtil.findObj(mScnPvp.transform, "MikoArtWindow").gameObject;
		mScnPvpInfo = ProjectUtil.findObj(mScnPvp.transform, "ArtInfoWindow").gameObject;
		mScnPvpInfoSoul = ProjectUtil.findObj(mScnPvp.transform, "MikoArtInfoWindow").gameObject;
		mScnPvpSaleBtn = ProjectUtil.findObj(mScnPvp.transform, "Btn_sell").gameObject;
		mLblPvpNum = ProjectUtil.GetComponentFromObj<UILabel>(mScnPvp, "num_hero");
		mScnPvpFilterMore = ProjectUtil.findObj(mScnPvp.transform, "txt_setting").gameObject;
		mLblSortPvp = ProjectUtil.GetComponentFromObj<UILabel>(mScnPvp, "txt_sort_current");
		mLblSortPvp.text = string.Empty;
		mTrsSortPvp = ProjectUtil.findObj(mScnPvp.transform, "img_yaji");
		// The card power-up screen is cached. "card_base" is the tap target for choosing a card
		// and gets its click and long-press handlers further down.
		mScnPwrupPvp = ProjectUtil.findObj(mScnHero.transform, "Card_PworUp").gameObject;
		mScnPwrupPvpCardSel = ProjectUtil.findObj(mScnPwrupPvp.transform, "card_base").gameObject;
		mScnPwrupPvpCardTch = ProjectUtil.findObj(mScnPwrupPvpCardSel.transform, "txt").gameObject;
		mScnPwrupPvpCard = ProjectUtil.findObj(mScnPwrupPvp.transform, "card").gameObject;
		// A separate MikoCard_Rich is made for the power-up screen. It is put on that screen's
		// layer, loses its sound and collider, and its "Card" child gets the MikoCardRich view
		// cached as mScnPwrupPvpCardRich.
		Transform cardRich = AssetUtil.InstantiateAssetBundle("MikoCard_Rich", this.mScene.transform).transform;
		ProjectUtil.SetLayer(cardRich.gameObject, this.mScnPwrupPvpCard.layer);
		ProjectUtil.destroyComponent<UIPlaySound>(cardRich);
		ProjectUtil.destroyComponent<BoxCollider>(cardRich);
		cardRich.SetParent(mScnPwrupPvpCard.transform, false);
		mScnPwrupPvpCardRich = ProjectUtil.findObj(cardRich, "Card").gameObject.AddComponent<MikoCardRich>();
		mScnPwrupPvpLvup = ProjectUtil.findObj(mScnPwrupPvp.transform, "ArtPworUp").gameObject;
		mScnPwrupPvpLvupBf = ProjectUtil.findObj(mScnPwrupPvpLvup.transform, "befor_All");
		mScnPwrupPvpLvupAf = ProjectUtil.findObj(mScnPwrupPvpLvup.transform, "after_All").gameObject;
		mScnPwrupPvpLvupAfTch = ProjectUtil.findObj(mScnPwrupPvpLvupAf.transform, "txt").gameObject;
		ProjectUtil.findObj(mScnPwrupPvpLvupAf.transform, "MikoCard_ArtSlot_After").gameObject.AddComponent<UILabel>().enabled = false;
		{
			// The number of slots comes from the prefab: names "artslot1", "artslot2" and so on
			// are tried until one is missing. Each slot found gets a disabled UILabel and a fresh
			// MikoCard_ArtSlot child on the level-up layer. This loop must run before the later
			// loop that looks up "Btn_ok" under the same slots.
			for (int i = 1; ; i++)
			{
				Transform trs = ProjectUtil.findObj(mScnPwrupPvpLvupBf, "artslot" + i);
				if (trs == null)
				{
					break;
				}
				trs.gameObject.AddComponent<UILabel>().enabled = false;
				GameObject work = AssetUtil.InstantiateAssetBundle("MikoCard_ArtSlot", null);
				work.transform.SetParent(trs, false);
				ProjectUtil.destroyComponent<UIPlaySound>(work.transform);
				ProjectUtil.destroyComponent<UIDragScrollView>(work.transform);
				ProjectUtil.SetLayer(work, mScnPwrupPvpLvup.layer);
			}
		}
		mScrPwrupPvpLvup = ProjectUtil.findObj(mScnPwrupPvpLvup.transform, "ScrollView");
		mScnPwrupPvpPwrup = ProjectUtil.findObj(mScnPwrupPvp.transform, "MikoArtPworUp").gameObject;
		mScnPwrupPvpPwrupBf = ProjectUtil.findObj(mScnPwrupPvpPwrup.transform, "txt_befor").gameObject;
		mScnPwrupPvpPwrupAf = ProjectUtil.findObj(mScnPwrupPvpPwrup.transform, "txt_after").gameObject;
		mScrPwrupPvpPwrup = ProjectUtil.findObj(mScnPwrupPvpPwrup.transform, "ScrollView");
		mScnPwrupPvpTake = ProjectUtil.findObj(mScnPwrupPvp.transform, "InheritArt").gameObject;
		mScnPwrupPvpTakeL = ProjectUtil.findObj(mScnPwrupPvpTake.transform, "Left_All");
		mScnPwrupPvpTakeTchL = ProjectUtil.GetComponentFromObj<UISprite>(mScnPwrupPvpTakeL, "img_purasu");
		mScnPwrupPvpTakeCardL = ProjectUtil.findObj(mScnPwrupPvpTakeL, "icon_position");
		mScnPwrupPvpTakeR = ProjectUtil.findObj(mScnPwrupPvpTake.transform, "Right_All");
		mScnPwrupPvpTakeTchR = ProjectUtil.GetComponentFromObj<UISprite>(mScnPwrupPvpTakeR, "img_purasu");
		mScnPwrupPvpTakeCardR = ProjectUtil.findObj(mScnPwrupPvpTakeR, "icon_position");
		// The inherit screen has two sides, i = 0 for Left_All and i = 1 for Right_All. Each
		// side's "MikoCard_ArtSlotN" placeholders get one MikoCard_ArtSlot_inherit child. These
		// children are the single children that the later click-wiring loop checks for and hooks.
		for (int i = 0; i < 2; i++)
		{
			for (int s = 1; ; s++)
			{
				Transform trs = ProjectUtil.findObj(i == 0 ? mScnPwrupPvpTakeL : mScnPwrupPvpTakeR, "MikoCard_ArtSlot" + s);
				if (trs == null)
				{
					break;
				}
				trs.gameObject.AddComponent<UILabel>().enabled = false;
				GameObject work = AssetUtil.InstantiateAssetBundle("MikoCard_ArtSlot_inherit", null);
				work.transform.SetParent(trs, false);
				// The clone's name is the side index, then the slot number, then "-0". For side 1,
				// slot 2 the name is "12-0". For side 0, slot 12 it would be "012-0".
				work.name = i.ToString() + s + "-0";
				ProjectUtil.destroyComponent<UIPlaySound>(work.transform);
				ProjectUtil.destroyComponent<UIDragScrollView>(work.transform);
				ProjectUtil.SetLayer(work, mScnPwrupPvpTake.layer);
			}
		}
		// The result root is activated first so its children can be reached. The info window is
		// then taken from it, and after that the field is set to the "Auth" child. From here on
		// mScnResultPvp means Auth, including for the layer and the "Bg_Auth" lookup further down.
		mScnResultPvp = ProjectUtil.findObj(mScnHero.transform, "Window_CardAll").gameObject;
		mScnResultPvp.SetActive(true);
		mScnResultPvpInfo = ProjectUtil.findObj(mScnResultPvp.transform, "Window_ArtInfo").gameObject;
		mScnResultPvp = ProjectUtil.findObj(mScnResultPvp.transform, "Auth").gameObject;
		mAnmResultPvpLvup = ProjectUtil.GetComponentFromObj<NGUIAEImage>(mScnResultPvp, "ArtPworUp_Result");
		mAnmResultPvpTake = ProjectUtil.GetComponentFromObj<NGUIAEImage>(mScnResultPvp, "InheritArt_Result");
		{
			// The inherit result animation is filled the same way as the slot loops above. Each
			// "MikoCard_ArtSlotN" found gets an inherit slot clone with no sound, collider or drag
			// scroll, on the Auth layer.
			for (int i = 1; ; i++)
			{
				Transform trs = ProjectUtil.findObj(mAnmResultPvpTake.transform, "MikoCard_ArtSlot" + i);
				if (trs == null)
				{
					break;
				}
				Transform work = (AssetUtil.InstantiateAssetBundle("MikoCard_ArtSlot_inherit", null) as GameObject).transform;
				work.SetParent(trs, false);
				ProjectUtil.destroyComponent<UIPlaySound>(work);
				ProjectUtil.destroyComponent<BoxCollider>(work);
				ProjectUtil.destroyComponent<UIDragScrollView>(work);
				ProjectUtil.SetLayer(work.gameObject, mScnResultPvp.layer);
			}
		}
		mAnmResultPvpPwrup = ProjectUtil.GetComponentFromObj<NGUIAEImage>(mScnResultPvp, "MikoArtPworUp_Result");
		// The "MikoArt" block of the card info template is copied twice, into the "befor" and
		// "after" anchors of the power-up result. The copies are made from the template while it
		// still sits under the scene.
		Transform trsMikoArt = ProjectUtil.findObj(mScnPvpCardInfo.transform, "MikoArt");
		{
			Transform work = (GameObject.Instantiate(trsMikoArt.gameObject) as GameObject).transform;
			ProjectUtil.destroyComponent<UIPlaySound>(work);
			ProjectUtil.destroyComponent<BoxCollider>(work);
			ProjectUtil.destroyComponent<UIDragScrollView>(work);
			work.SetParent(ProjectUtil.findObj(mAnmResultPvpPwrup.transform, "befor"), false);
			work = (GameObject.Instantiate(trsMikoArt.gameObject) as GameObject).transform;
			ProjectUtil.destroyComponent<UIPlaySound>(work);
			ProjectUtil.destroyComponent<BoxCollider>(work);
			ProjectUtil.destroyComponent<UIDragScrollView>(work);
			work.SetParent(ProjectUtil.findObj(mAnmResultPvpPwrup.transform, "after"), false);
		}
		// Each result animation has a nested "WindowAll" image holding a "Card" anchor. The
		// level-up one also has its own "LevelUpAnime" image, cached as the third level.
		mAnmResultPvpLvup2 = ProjectUtil.GetComponentFromObj<NGUIAEImage>(mAnmResultPvpLvup.transform, "WindowAll");
		mAnmResultPvpTake2 = ProjectUtil.GetComponentFromObj<NGUIAEImage>(mAnmResultPvpTake.transform, "WindowAll");
		mAnmResultPvpPwrup2 = ProjectUtil.GetComponentFromObj<NGUIAEImage>(mAnmResultPvpPwrup.transform, "WindowAll");
		mAnmResultPvpLvup3 = ProjectUtil.GetComponentFromObj<NGUIAEImage>(mAnmResultPvpLvup2.transform, "LevelUpAnime");
		mScnResultPvpLvupCard = ProjectUtil.findObj(mAnmResultPvpLvup2.transform, "Card");
		mScnResultPvpTakeCard = ProjectUtil.findObj(mAnmResultPvpTake2.transform, "Card");
		mScnResultPvpPwrupCard = ProjectUtil.findObj(mAnmResultPvpPwrup2.transform, "Card");
		{
			// An icon for the inherit result is made the same way as the deck miko icon, but on
			// the Auth layer, placed under "Icon_1", and with no depth offset or click handlers.
			GameObject work = (GameObject)GameObject.Instantiate(mIconPvp);
			ProjectUtil.destroyComponent<UIPlaySound>(work.transform);
			ProjectUtil.destroyComponent<UIDragScrollView>(work.transform);
			ProjectUtil.destroyObj(work.transform, "Label");
			ProjectUtil.destroyObj(work.transform, "Label_select");
			ProjectUtil.destroyObj(work.transform, "fnt_new");
			ProjectUtil.SetLayer(work, mScnResultPvp.layer);
			work.transform.SetParent(ProjectUtil.findObj(mAnmResultPvpTake2.transform, "Icon_1"), false);
			mScnResultPvpTakeIcon = ProjectUtil.GetComponentFromObj<MikoCardIcon>(work, "Card");
		}
		// The sale window holds the confirmation ("item") and result ("txt_ok") panels. Their
		// Yes/No and OK buttons are wired further down.
		mWinSalePvp = ProjectUtil.GetComponentFromObj<Animation>(mScnHeroOpt, "Window_SellConfirmation");
		ProjectUtil.initAnimation(mWinSalePvp);
		mScnSalePvpConfirm = ProjectUtil.findObj(mWinSalePvp.transform, "item").gameObject;
		mScnSalePvpResult = ProjectUtil.findObj(mWinSalePvp.transform, "txt_ok").gameObject;
		mWinPwrupPvp = ProjectUtil.GetComponentFromObj<Animation>(mScnHeroOpt, "Window_MikoArtPworUp");
		ProjectUtil.initAnimation(mWinPwrupPvp);
		mWinLvupPvp = ProjectUtil.GetComponentFromObj<Animation>(mScnHeroOpt, "Window_ArtPworUp");
		ProjectUtil.initAnimation(mWinLvupPvp);
		mWinChoicePvp = ProjectUtil.GetComponentFromObj<Animation>(mScnHeroOpt, "Window_BulkChoice");
		ProjectUtil.initAnimation(mWinChoicePvp);
		// Five toggles of the bulk-choice window are created here. All of them share
		// ClickPvpMatChoiceTgl, registered further down.
		mTglChoicePvpC = ProjectUtil.findObj(mWinChoicePvp.transform, "Btn_filter_C").gameObject.AddComponent<NGUIToggle>();
		mTglChoicePvpUC = ProjectUtil.findObj(mWinChoicePvp.transform, "Btn_filter_UC").gameObject.AddComponent<NGUIToggle>();
		mTglChoicePvpR = ProjectUtil.findObj(mWinChoicePvp.transform, "Btn_filter_R").gameObject.AddComponent<NGUIToggle>();
		mTglChoicePvpLv = ProjectUtil.findObj(mWinChoicePvp.transform, "Btn_filter_lv1").gameObject.AddComponent<NGUIToggle>();
		mTglChoicePvpAbi = ProjectUtil.findObj(mWinChoicePvp.transform, "Btn_filter_artslot").gameObject.AddComponent<NGUIToggle>();
		mWinTakePvp = ProjectUtil.GetComponentFromObj<Animation>(mScnHeroOpt, "Window_InheritArt");
		ProjectUtil.initAnimation(mWinTakePvp);
		{
			// Two icon clones show the before and after cards of the inherit confirmation. Each
			// loses its collider, so it takes no touch input. Its depth is offset by the
			// "MikoCardIcon_base" sprite found under the anchor it was just parented to, which is
			// why the offset comes after SetParent.
			GameObject work = (GameObject)GameObject.Instantiate(mIconPvp);
			ProjectUtil.destroyComponent<UIPlaySound>(work.transform);
			ProjectUtil.destroyComponent<BoxCollider>(work.transform);
			ProjectUtil.destroyComponent<UIDragScrollView>(work.transform);
			ProjectUtil.destroyObj(work.transform, "Label");
			ProjectUtil.destroyObj(work.transform, "Label_select");
			ProjectUtil.destroyObj(work.transform, "fnt_new");
			ProjectUtil.SetLayer(work, mWinTakePvp.gameObject.layer);
			work.transform.SetParent(ProjectUtil.findObj(ProjectUtil.findObj(mWinTakePvp.transform, "befor_all"), "icon_position"), false);
			ProjectUtil.OffsetDepth(work.transform, ProjectUtil.GetComponentFromObj<UISprite>(work.transform.parent, "MikoCardIcon_base").depth);
			mWinTakePvpIconBf = ProjectUtil.GetComponentFromObj<MikoCardIcon>(work, "Card");
		}
		{
			GameObject work = (GameObject)GameObject.Instantiate(mIconPvp);
			ProjectUtil.destroyComponent<UIPlaySound>(work.transform);
			ProjectUtil.destroyComponent<BoxCollider>(work.transform);
			ProjectUtil.destroyComponent<UIDragScrollView>(work.transform);
			ProjectUtil.destroyObj(work.transform, "Label");
			ProjectUtil.destroyObj(work.transform, "Label_select");
			ProjectUtil.destroyObj(work.transform, "fnt_new");
			ProjectUtil.SetLayer(work, mWinTakePvp.gameObject.layer);
			work.transform.SetParent(ProjectUtil.findObj(ProjectUtil.findObj(mWinTakePvp.transform, "after_all"), "icon_position"), false);
			ProjectUtil.OffsetDepth(work.transform, ProjectUtil.GetComponentFromObj<UISprite>(work.transform.parent, "MikoCardIcon_base").depth);
			mWinTakePvpIconAf = ProjectUtil.GetComponentFromObj<MikoCardIcon>(work, "Card");
		}
		// The position editor has separate single and multi layouts with their own drag panels.
		// Their drop slots get HsDragDropItem ranges near the end of this method.
		mScnPosition = ProjectUtil.findObj(mScnHeroOpt.transform, "PositionWindow").gameObject;
		mScnPositionSingle = ProjectUtil.findObj(mScnPosition.transform, "Single").gameObject;
		mScnPositionMulti = ProjectUtil.findObj(mScnPosition.transform, "Multi").gameObject;
		mDrgPositionSingle = ProjectUtil.findObj(mScnHeroOpt.transform, "DragPanel").gameObject;
		mDrgPositionMulti = ProjectUtil.findObj(mScnHeroOpt.transform, "DragPanel_multi").gameObject;
		mScnPositionPreset = ProjectUtil.findObj(mScnPositionSingle.transform, "window_preset").gameObject;
		mScnAuto = ProjectUtil.findObj(mScnHeroOpt.transform, "Auto_Deck").gameObject;
		mScnAutoSel = ProjectUtil.findObj(mScnAuto.transform, "SelectBtn").gameObject;
		mScnAutoDeck = ProjectUtil.findObj(mScnAuto.transform, "Deck").gameObject;
		mLblAuto = ProjectUtil.GetComponentFromObj<UILabel>(mScnAuto, "txt_info");
		mLeaderChange = ProjectUtil.findObj(mScnHeroOpt.transform, "LeaderChange").gameObject;
		mBtnLeaderChange = ProjectUtil.findObj(mLeaderChange.transform, "Btn_yes");
		// The three total labels are cleared with one chained assignment, as are the party name
		// label and the name input's prompt.
		mAllPower1 = ProjectUtil.GetComponentFromObj<UILabel>(mScnTop.transform, "num_total01");
		mAllPower2 = ProjectUtil.GetComponentFromObj<UILabel>(mScnTop.transform, "num_total02");
		mAllPower3 = ProjectUtil.GetComponentFromObj<UILabel>(mScnTop.transform, "num_total03");
		mAllPower3.text = mAllPower2.text = mAllPower1.text = string.Empty;
		mLblPartyName = ProjectUtil.GetComponentFromObj<UILabel>(mScnDeck, "txt_partyname");
		mLblPartyName.text = string.Empty;
		mWinNameChg = ProjectUtil.GetComponentFromObj<Animation>(this.mScnHeroOpt, "Window_txtfield");
		ProjectUtil.initAnimation(mWinNameChg);
		mInpNameChg = ProjectUtil.GetComponentFromObj<UIInput>(mWinNameChg.transform, "Input_partyname");
		ProjectUtil.GetComponentFromObj<UILabel>(mInpNameChg.transform, "Label").text = "入力してください";
		mWinBossInfo = ProjectUtil.GetComponentFromObj<Animation>(mScnHeroOpt, "Window_bossinfo");
		ProjectUtil.initAnimation(mWinBossInfo);
		// The boss icon texture loses its prefab texture and gets a new material built from the
		// "SRB/CardKira" shader. Then CharUtil.setTex is called with every texture argument null.
		mTexBossInfo = ProjectUtil.GetComponentFromObj<UITexture>(mWinBossInfo.transform, "enemy_icon");
		mTexBossInfo.mainTexture = null;
		mTexBossInfo.material = new Material(Shader.Find("SRB/CardKira"));
		CharUtil.setTex(mTexBossInfo, null, null, null);
		mScnPvpStrat = ProjectUtil.findObj(mScnHeroOpt.transform, "Window_PvPSetting").gameObject;
		{
			// The PvP setting window gets its own Card_Icon and MikoCard_Icon, loaded fresh from
			// the bundles rather than cloned from the templates. Each has its collider removed and
			// its own view component added; the miko icon also loses its "lock" child.
			Transform work = AssetUtil.InstantiateAssetBundle("Card_Icon", this.mScene.transform).transform;
			ProjectUtil.destroyComponent<UIPlaySound>(work);
			ProjectUtil.destroyComponent<BoxCollider>(work);
			ProjectUtil.destroyComponent<UIDragScrollView>(work);
			ProjectUtil.destroyObj(work, "fnt_get");
			ProjectUtil.destroyObj(work, "gacha_info");
			ProjectUtil.destroyObj(work, "mark_eventbonus");
			ProjectUtil.SetLayer(work.gameObject, mScnPvpStrat.layer);
			work.SetParent(ProjectUtil.findObj(mScnPvpStrat.transform, "CardIcon"), false);
			mTexPvpStratHiro = ProjectUtil.findObj(work, "Card").gameObject.AddComponent<CharCardIcon>();
		}
		{
			Transform work = AssetUtil.InstantiateAssetBundle("MikoCard_Icon", this.mScene.transform).transform;
			ProjectUtil.SetLayer(work.gameObject, mScnPvpStrat.layer);
			ProjectUtil.destroyComponent<UIPlaySound>(work);
			ProjectUtil.destroyComponent<BoxCollider>(work);
			ProjectUtil.destroyComponent<UIDragScrollView>(work);
			ProjectUtil.destroyObj(work, "Label");
			ProjectUtil.destroyObj(work, "Label_select");
			ProjectUtil.destroyObj(work, "fnt_new");
			ProjectUtil.destroyObj(work, "lock");
			work.SetParent(ProjectUtil.findObj(mScnPvpStrat.transform, "MikoCardIcon"), false);
			mTexPvpStratMiko = ProjectUtil.findObj(work, "Card").gameObject.AddComponent<MikoCardIcon>();
		}
		mWinPvpStratHero = ProjectUtil.GetComponentFromObj<Animation>(mScnHeroOpt, "Window_PvPHeroSetting");
		ProjectUtil.initAnimation(mWinPvpStratHero);
		// The depth of the "inbase" sprite is read once and applied to each character icon in the
		// loop below, so every icon gets the same offset.
		int md;
		{
			UISprite spr = ProjectUtil.GetComponentFromObj<UISprite>(mWinPvpStratHero.transform, "inbase");
			md = spr.depth;
		}
		mTexPvpStratHiroLst = new List<CharCardIcon>();
		// The character slots "icon_chara01", "icon_chara02" and so on are filled until one is
		// missing; a tenth slot would need the name "icon_chara010". mTexPvpStratHiroLst follows
		// slot order, index 0 being icon_chara01. Every icon keeps its collider and calls the same
		// ClickPvpStratHeroChar, so the handler has to tell icons apart by the sender it receives.
		for (int i = 1; ; i++)
		{
			Transform stratHiroCharBase = ProjectUtil.findObj(mWinPvpStratHero.transform, "icon_chara0" + i);
			if (stratHiroCharBase == null)
			{
				break;
			}

			Transform work = AssetUtil.InstantiateAssetBundle("Card_Icon", this.mScene.transform).transform;
			ProjectUtil.destroyComponent<UIPlaySound>(work);
			ProjectUtil.destroyComponent<UIDragScrollView>(work);
			ProjectUtil.destroyObj(work, "fnt_get");
			ProjectUtil.destroyObj(work, "gacha_info");
			ProjectUtil.destroyObj(work, "mark_eventbonus");
			ProjectUtil.SetLayer(work.gameObject, mScnPvpStrat.layer);
			ProjectUtil.OffsetDepth(work, md);
			work.SetParent(stratHiroCharBase, false);
			mTexPvpStratHiroLst.Add(ProjectUtil.findObj(work, "Card").gameObject.AddComponent<CharCardIcon>());
			work.gameObject.AddComponent<NGUIOnClick>().add(new NGUIOnClick.Callback(ClickPvpStratHeroChar));
		}
		mTrsPvpStratLeader = ProjectUtil.findObj(mWinPvpStratHero.transform, "mark_leader");
		mTrsPvpStratCrnt = ProjectUtil.findObj(mWinPvpStratHero.transform, "mark_current");
		mWinPvpStratCond = ProjectUtil.GetComponentFromObj<Animation>(mScnHeroOpt, "Window_PvPConditionSetting");
		ProjectUtil.initAnimation(mWinPvpStratCond);
		mCamera = ProjectUtil.GetComponentFromObj<UICamera>(mScnHero, "UICamera");
		mOptCamera = ProjectUtil.GetComponentFromObj<UICamera>(mScnHeroOpt, "UICamera");
		// Here the handlers for the top menu are attached. The two menu callbacks hang on the
		// parent UIButtons of the "Add_Sellect" highlights cached earlier.
		mTexTopHero.gameObject.AddComponent<NGUIOnClick>().add(new NGUIOnClick.Callback(this.ClickTopChar));
		EventDelegate.Add(mScnMenuHero.transform.parent.GetComponent<UIButton>().onClick, this.ClickTopHero);
		EventDelegate.Add(mScnMenuPvp.transform.parent.GetComponent<UIButton>().onClick, this.ClickTopPvp);
		EventDelegate.Add(ProjectUtil.GetComponentFromObj<UIButton>(mScnTop.transform, "Btn_HeroAll").onClick, this.ClickList);
		EventDelegate.Add(ProjectUtil.GetComponentFromObj<UIButton>(mScnTop.transform, "Btn_Party").onClick, this.ClickParty);
		EventDelegate.Add(mBtnMulti.onClick, ClickMulti);
		EventDelegate.Add(mBtnRelics.onClick, ClickRelics);
		EventDelegate.Add(ProjectUtil.GetComponentFromObj<UIButton>(mScnTop.transform, "Btn_Powerup").onClick, ClickGrowth);
		EventDelegate.Add(ProjectUtil.GetComponentFromObj<UIButton>(mScnTop.transform, "Btn_Accessories").onClick, ClickAccessory);
		EventDelegate.Add(mBtnColor.onClick, ClickColchg);
		EventDelegate.Add(ProjectUtil.GetComponentFromObj<UIButton>(mScnTop.transform, "Btn_SoulParty").onClick, ClickPvpParty);
		EventDelegate.Add(ProjectUtil.GetComponentFromObj<UIButton>(mScnTop.transform, "Btn_ArtPworUp").onClick, ClickPvpLvup);
		EventDelegate.Add(ProjectUtil.GetComponentFromObj<UIButton>(mScnTop.transform, "Btn_InheritArt").onClick, ClickPvpTake);
		EventDelegate.Add(ProjectUtil.GetComponentFromObj<UIButton>(mScnTop.transform, "Btn_MikoArtPworUp").onClick, ClickPvpPwrup);
		EventDelegate.Add(ProjectUtil.GetComponentFromObj<UIButton>(mScnTop.transform, "Btn_CardAll").onClick, ClickPvpSale);
		EventDelegate.Add(ProjectUtil.GetComponentFromObj<UIButton>(mScnTop.transform, "Btn_Info").onClick, ClickPvpInfo);
		// One toggle per single deck is built, from "Tabbtn01" up to mDeckSingleMax via the "D2"
		// format: i = 0 gives "Tabbtn01" and i = 9 gives "Tabbtn10". The result of findObj is used
		// without a null check, so the prefab needs that many tabs. Each tab's main marker is
		// hidden and its party label cleared.
		mTabBtnSingle = new List<NGUIToggle>();
		mTabBtnMain = new GameObject[mDeckSingleMax];
		mTabBtnName = new UILabel[mDeckSingleMax];
		for (int i = 0; i < mDeckSingleMax; i++)
		{
			Transform trs = ProjectUtil.findObj(this.mBtnDeckSingle.transform, "Tabbtn" + (i + 1).ToString("D2"));
			GameObject objTab = trs.gameObject;
			NGUIToggle toggle = objTab.AddComponent<NGUIToggle>();
			toggle.add(new NGUIToggle.Callback(this.ClickDeckTabSingle));
			mTabBtnSingle.Add(toggle);
			mTabBtnMain[i] = ProjectUtil.findObj(toggle.transform, "mark_main").gameObject;
			mTabBtnMain[i].SetActive(false);
			mTabBtnName[i] = ProjectUtil.GetComponentFromObj<UILabel>(toggle.transform, "num_party");
			mTabBtnName[i].text = string.Empty;
		}
		mTabBtnRelics = new List<NGUIToggle>();
		// The relic deck bar needs exactly seven tabs and the multi deck bar exactly six. List
		// indices follow the tab numbers, starting at 0 for "Tabbtn01".
		for (int i = 0; i < 7; i++)
		{
			Transform trs = ProjectUtil.findObj(this.mBtnDeckRelics.transform, "Tabbtn" + (i + 1).ToString("D2"));
			GameObject objTab = trs.gameObject;
			NGUIToggle toggle = objTab.AddComponent<NGUIToggle>();
			toggle.add(new NGUIToggle.Callback(this.ClickDeckTabRelics));
			mTabBtnRelics.Add(toggle);
		}
		mTabBtnMulti = new List<NGUIToggle>();
		mTabBtnNameMulti = new UILabel[6];
		for (int i = 0; i < 6; i++)
		{
			Transform trs = ProjectUtil.findObj(this.mBtnDeckMulti.transform, "Tabbtn" + (i + 1).ToString("D2"));
			GameObject objTab = trs.gameObject;
			NGUIToggle toggle = objTab.AddComponent<NGUIToggle>();
			toggle.add(new NGUIToggle.Callback(this.ClickDeckTabMulti));
			mTabBtnMulti.Add(toggle);
			mTabBtnNameMulti[i] = ProjectUtil.GetComponentFromObj<UILabel>(toggle.transform, "num_party");
			mTabBtnNameMulti[i].text = string.Empty;
		}
		mTabBtnJob = new List<NGUIToggle>();
		// The three job toggles are added in Left, Center, Right order, which makes them indices
		// 0, 1 and 2 of mTabBtnJob. All three share ClickJob.
		NGUIToggle jobToggle = ProjectUtil.findObj(this.mScnDeckMulti.transform, "btn_Left").gameObject.AddComponent<NGUIToggle>();
		jobToggle.add(new NGUIToggle.Callback(this.ClickJob));
		mTabBtnJob.Add(jobToggle);
		jobToggle = ProjectUtil.findObj(this.mScnDeckMulti.transform, "btn_Center").gameObject.AddComponent<NGUIToggle>();
		jobToggle.add(new NGUIToggle.Callback(this.ClickJob));
		mTabBtnJob.Add(jobToggle);
		jobToggle = ProjectUtil.findObj(this.mScnDeckMulti.transform, "btn_Right").gameObject.AddComponent<NGUIToggle>();
		jobToggle.add(new NGUIToggle.Callback(this.ClickJob));
		mTabBtnJob.Add(jobToggle);
		EventDelegate.Add(this.mBtnMain.onClick, ClickMain);
		EventDelegate.Add(this.mBtnPosition.GetComponent<UIButton>().onClick, this.ClickPosition);
		mBtnTactical.AddComponent<NGUIOnClick>().add(new NGUIOnClick.Callback(this.ClickTacticalForm));
		EventDelegate.Add(mBtnRecommend.onClick, ClickRecommend);
		EventDelegate.Add(mBtnLeader.GetComponent<UIButton>().onClick, this.ClickLeader);
		EventDelegate.Add(mBtnNameChg.GetComponent<UIButton>().onClick, this.ClickNameChg);
		// The single and multi position windows use different button names for confirming
		// ("Btn_yes" and "Btn_ok"), but both call the same ClickPositionOk and ClickPositionReset.
		EventDelegate.Add(ProjectUtil.GetComponentFromObj<UIButton>(mScnPositionSingle, "Btn_yes").onClick, ClickPositionOk);
		EventDelegate.Add(ProjectUtil.GetComponentFromObj<UIButton>(mScnPositionSingle, "Btn_reset").onClick, ClickPositionReset);
		EventDelegate.Add(ProjectUtil.GetComponentFromObj<UIButton>(mScnPositionMulti, "Btn_ok").onClick, ClickPositionOk);
		EventDelegate.Add(ProjectUtil.GetComponentFromObj<UIButton>(mScnPositionMulti, "Btn_reset").onClick, ClickPositionReset);
		// Four toggles of the auto-deck selector share ClickAutoAtr and six share ClickAutoStat.
		// The cancel button of the selector and the No button of the deck preview both call
		// ClickAutoNo.
		ProjectUtil.findObj(mScnAutoSel.transform, "Btn_all").gameObject.AddComponent<NGUIToggle>().add(ClickAutoAtr);
		ProjectUtil.findObj(mScnAutoSel.transform, "Btn_sol").gameObject.AddComponent<NGUIToggle>().add(ClickAutoAtr);
		ProjectUtil.findObj(mScnAutoSel.transform, "Btn_tera").gameObject.AddComponent<NGUIToggle>().add(ClickAutoAtr);
		ProjectUtil.findObj(mScnAutoSel.transform, "Btn_luna").gameObject.AddComponent<NGUIToggle>().add(ClickAutoAtr);
		ProjectUtil.findObj(mScnAutoSel.transform, "Btn_allhero").gameObject.AddComponent<NGUIToggle>().add(ClickAutoStat);
		ProjectUtil.findObj(mScnAutoSel.transform, "Btn_hp").gameObject.AddComponent<NGUIToggle>().add(ClickAutoStat);
		ProjectUtil.findObj(mScnAutoSel.transform, "Btn_atk").gameObject.AddComponent<NGUIToggle>().add(ClickAutoStat);
		ProjectUtil.findObj(mScnAutoSel.transform, "Btn_matk").gameObject.AddComponent<NGUIToggle>().add(ClickAutoStat);
		ProjectUtil.findObj(mScnAutoSel.transform, "Btn_guard").gameObject.AddComponent<NGUIToggle>().add(ClickAutoStat);
		ProjectUtil.findObj(mScnAutoSel.transform, "Btn_mguard").gameObject.AddComponent<NGUIToggle>().add(ClickAutoStat);
		EventDelegate.Add(ProjectUtil.GetComponentFromObj<UIButton>(this.mScnAutoSel, "btn_ok").onClick, ClickAutoOk);
		EventDelegate.Add(ProjectUtil.GetComponentFromObj<UIButton>(this.mScnAutoSel, "btn_cancel").onClick, ClickAutoNo);
		EventDelegate.Add(ProjectUtil.GetComponentFromObj<UIButton>(this.mScnAutoDeck, "btn_yes").onClick, ClickAutoYes);
		EventDelegate.Add(ProjectUtil.GetComponentFromObj<UIButton>(this.mScnAutoDeck, "btn_no").onClick, ClickAutoNo);
		// The confirm button in the leader-change panel calls the same ClickLeader as the party's
		// leader button.
		EventDelegate.Add(mBtnLeaderChange.GetComponent<UIButton>().onClick, this.ClickLeader);
		EventDelegate.Add(ProjectUtil.GetComponentFromObj<UIButton>(this.mScnFilterNorm, "Btn_Sort").onClick, this.ClickSort);
		EventDelegate.Add(ProjectUtil.GetComponentFromObj<UIButton>(this.mScnFilterAcce, "Btn_Sort").onClick, this.ClickSort);
		EventDelegate.Add(trs02.GetComponent<UIButton>().onClick, this.ClickAcsRmv);
		mTglFilter = new List<NGUIToggle>();
		// One toggle is made per FILTER value, looked up as "Btn_filter_" plus the enum name.
		// Enum.GetValues returns values sorted by their numeric value, so mTglFilter[k] belongs to
		// the k-th value in that order, and each enum name must match a child under mScnAll.
		foreach (FILTER id in Enum.GetValues(typeof(FILTER)))
		{
			NGUIToggle tgl = ProjectUtil.findObj(this.mScnAll.transform, "Btn_filter_" + Enum.GetName(typeof(FILTER), id)).gameObject.AddComponent<NGUIToggle>();
			tgl.add(new NGUIToggle.Callback(ClickSortFilter));
			mTglFilter.Add(tgl);
		}
		mTglFilter2 = new List<NGUIToggle>();
		foreach (FILTER2 id in Enum.GetValues(typeof(FILTER2)))
		{
			NGUIToggle tgl = ProjectUtil.findObj(this.mScnAll.transform, "Btn_filter_" + Enum.GetName(typeof(FILTER2), id)).gameObject.AddComponent<NGUIToggle>();
			tgl.add(new NGUIToggle.Callback(ClickSortFilter2));
			mTglFilter2.Add(tgl);
		}
		EventDelegate.Add(ProjectUtil.GetComponentFromObj<UIButton>(this.mScnFilterNorm, "Btn_reset").onClick, this.ClickSortFilterReset);
		EventDelegate.Add(ProjectUtil.GetComponentFromObj<UIButton>(this.mScnFilterNorm, "Btn_morefilter").onClick, this.ClickSortFilterOpt);
		EventDelegate.Add(ProjectUtil.GetComponentFromObj<UIButton>(this.mScnFilterOpt, "Btn_reset").onClick, this.ClickSortFilterOptReset);
		foreach (SORT_TYPE id in Enum.GetValues(typeof(SORT_TYPE)))
		{
			ProjectUtil.findObj(this.mScnSort.transform, "Btn_sort_" + Enum.GetName(typeof(SORT_TYPE), id)).gameObject.AddComponent<NGUIToggle>().add(new NGUIToggle.Callback(ClickSortType));
		}
		// Right after its toggles exist, each sort callback is called once with a null sender. The
		// direction toggles follow the same pattern, and so do the PvP pair further down.
		ClickSortType(null);
		foreach (SORT_DIR id in Enum.GetValues(typeof(SORT_DIR)))
		{
			ProjectUtil.findObj(this.mScnSort.transform, "Btn_" + Enum.GetName(typeof(SORT_DIR), id)).gameObject.AddComponent<NGUIToggle>().add(new NGUIToggle.Callback(ClickSortDir));
		}
		ClickSortDir(null);
		EventDelegate.Add(ProjectUtil.GetComponentFromObj<UIButton>(this.mScnAcceRmv, "Btn_allselect").onClick, this.ClickAcsRmvAllSelect);
		EventDelegate.Add(ProjectUtil.GetComponentFromObj<UIButton>(this.mScnAcceRmv, "Btn_allcancel").onClick, this.ClickAcsRmvAllCancel);
		mTglAcceRmvFilter.add(new NGUIToggle.Callback(ClickAcsRmvAllFilter));
		EventDelegate.Add(mBtnAcceRmvDone.onClick, ClickAcsRmvDone);
		EventDelegate.Add(ProjectUtil.GetComponentFromObj<UIButton>(mWinAcceRmv.transform, "Btn_Close").onClick, ClickAcsRmvClose);
		EventDelegate.Add(mBtnAcceRmvOk.onClick, ClickAcsRmvOk);
		EventDelegate.Add(mBtnAcceRmvSwitch.GetComponent<UIButton>().onClick, ClickAcsRmvSwitch);
		EventDelegate.Add(mBtnAcceRmvRslt.onClick, ClickAcsRmvRslt);
		EventDelegate.Add(ProjectUtil.GetComponentFromObj<UIButton>(mWinNameChg.transform, "Btn_yes").onClick, ClickNameChgYes);
		EventDelegate.Add(ProjectUtil.GetComponentFromObj<UIButton>(mWinNameChg.transform, "Btn_no").onClick, ClickNameChgNo);
		EventDelegate.Add(ProjectUtil.GetComponentFromObj<UIButton>(mWinBossInfo.transform, "Btn_close").onClick, this.ClickBossInfoClose);
		mTabBossInfo = new List<NGUIToggle>();
		// The boss info window needs exactly seven "TabbtnNN" children; the loop does no null
		// check.
		for (int i = 0; i < 7; i++)
		{
			Transform trs = ProjectUtil.findObj(this.mWinBossInfo.transform, "Tabbtn" + (i + 1).ToString("D2"));
			GameObject objTab = trs.gameObject;
			NGUIToggle toggle = objTab.AddComponent<NGUIToggle>();
			toggle.add(new NGUIToggle.Callback(this.ClickTabBossInfo));
			mTabBossInfo.Add(toggle);
		}
		// Several PvP windows share ClickPvpMatDecide for their "Btn_ok". The cancel lookups use
		// the names "Btn_ cancel", with a space, so they match only children named exactly that
		// way.
		EventDelegate.Add(ProjectUtil.GetComponentFromObj<UIButton>(mScnPvpLvup, "Btn_ok").onClick, ClickPvpMatDecide);
		EventDelegate.Add(ProjectUtil.GetComponentFromObj<UIButton>(mScnPvpLvup, "Btn_ cancel").onClick, ClickPvpMatChoice);
		EventDelegate.Add(ProjectUtil.GetComponentFromObj<UIButton>(mScnPvpPwrup, "Btn_ok").onClick, ClickPvpMatDecide);
		EventDelegate.Add(ProjectUtil.GetComponentFromObj<UIButton>(mScnPvpInfo, "Btn_ok").onClick, ClickPvpMatDecide);
		{
			// Each "ArtSlotN" in the info window, and each one under the level-up "mini_info",
			// gets a tap handler and a hidden child object named "info" holding an empty UILabel.
			for (int i = 1; ; i++)
			{
				Transform trs = ProjectUtil.findObj(mScnPvpInfo.transform, "ArtSlot" + i);
				if (trs == null)
				{
					break;
				}
				trs.gameObject.AddComponent<NGUIOnClick>().add(new NGUIOnClick.Callback(this.ClickPvpLvupInfo));
				GameObject work = new GameObject("info");
				work.transform.SetParent(trs, false);
				work.AddComponent<UILabel>().text = string.Empty;
				work.SetActive(false);
			}
		}
		{
			Transform trsSlots = ProjectUtil.findObj(mScnPvpLvup.transform, "mini_info");
			for (int i = 1; ; i++)
			{
				Transform trs = ProjectUtil.findObj(trsSlots, "ArtSlot" + i);
				if (trs == null)
				{
					break;
				}
				trs.gameObject.AddComponent<NGUIOnClick>().add(new NGUIOnClick.Callback(this.ClickPvpLvupInfo));
				GameObject work = new GameObject("info");
				work.transform.SetParent(trs, false);
				work.AddComponent<UILabel>().text = string.Empty;
				work.SetActive(false);
			}
		}
		EventDelegate.Add(ProjectUtil.GetComponentFromObj<UIButton>(mScnPvpInfoSoul, "Btn_ok").onClick, ClickPvpMatDecide);
		{
			Transform trs = ProjectUtil.findObj(this.mScnPvpInfoSoul.transform, "MikoArtSlot");
			trs.gameObject.AddComponent<NGUIOnClick>().add(new NGUIOnClick.Callback(this.ClickPvpPwrupInfo));
			GameObject work = new GameObject("info");
			work.transform.SetParent(trs, false);
			work.AddComponent<UILabel>().text = string.Empty;
			work.SetActive(false);
		}
		{
			// The card-selection area takes a tap and a long press. The left inherit base also
			// selects a card, while the right base, the level-up "sozai_base" and the whole
			// power-up panel pick material through ClickPvpMatSel.
			NGUIOnClick onClick = mScnPwrupPvpCardSel.AddComponent<NGUIOnClick>();
			onClick.add(new NGUIOnClick.Callback(ClickPvpCardSel));
			onClick.addLong(new NGUIOnClick.Callback(ClickPvpCardSelLong));
		}
		ProjectUtil.findObj(mScnPwrupPvpLvupAf.transform, "sozai_base").gameObject.AddComponent<NGUIOnClick>().add(new NGUIOnClick.Callback(ClickPvpMatSel));
		ProjectUtil.findObj(mScnPwrupPvpTakeL, "MikoCardIcon_base").gameObject.AddComponent<NGUIOnClick>().add(new NGUIOnClick.Callback(ClickPvpCardSel));
		ProjectUtil.findObj(mScnPwrupPvpTakeR, "MikoCardIcon_base").gameObject.AddComponent<NGUIOnClick>().add(new NGUIOnClick.Callback(ClickPvpMatSel));
		mScnPwrupPvpPwrup.AddComponent<NGUIOnClick>().add(new NGUIOnClick.Callback(this.ClickPvpMatSel));
		{
			// The "Btn_ok" of every level-up slot is wired to ClickPvpLvupSlot. This walks the
			// same "artslotN" names as the earlier loop that put a MikoCard_ArtSlot clone under
			// each slot.
			for (int i = 1; ; i++)
			{
				Transform trs = ProjectUtil.findObj(mScnPwrupPvpLvupBf, "artslot" + i);
				if (trs == null)
				{
					break;
				}
				EventDelegate.Add(ProjectUtil.GetComponentFromObj<UIButton>(trs, "Btn_ok").onClick, ClickPvpLvupSlot);
			}
		}
		{
			for (int i = 0; i < 2; i++)
			{
				for (int s = 1; ; s++)
				{
					Transform trs = ProjectUtil.findObj(i == 0 ? mScnPwrupPvpTakeL : mScnPwrupPvpTakeR, "MikoCard_ArtSlot" + s);
					if (trs == null)
					{
						break;
					}
					// A click handler is added only where the placeholder has exactly one child,
					// the inherit slot cloned into it earlier. The handler goes on that child,
					// with a tap for slot selection and a long press for info. Placeholders with
					// no child or several children are skipped.
					if (trs.childCount != 1)
					{
						continue;
					}
					NGUIOnClick onClick = trs.GetChild(0).gameObject.AddComponent<NGUIOnClick>();
					onClick.add(new NGUIOnClick.Callback(ClickPvpTakeSlot));
					onClick.addLong(new NGUIOnClick.Callback(ClickPvpTakeInfo));
				}
			}
		}
		ProjectUtil.findObj(mScnResultPvpInfo.transform, "collision").gameObject.AddComponent<NGUIOnClick>().add(new NGUIOnClick.Callback(ClickPvpInfoClose));
		EventDelegate.Add(ProjectUtil.GetComponentFromObj<UIButton>(mScnPwrupPvpLvupAf, "Btn_ok").onClick, ClickPvpLvupOk);
		EventDelegate.Add(ProjectUtil.GetComponentFromObj<UIButton>(mScnPwrupPvpLvupAf, "Btn_no").onClick, ClickPvpLvupCancel);
		EventDelegate.Add(ProjectUtil.GetComponentFromObj<UIButton>(mScnPwrupPvpTake, "Btn_ok").onClick, ClickPvpTakeOk);
		EventDelegate.Add(ProjectUtil.GetComponentFromObj<UIButton>(mScnPwrupPvpPwrup, "Btn_ok").onClick, ClickPvpPwrupOk);
		EventDelegate.Add(ProjectUtil.GetComponentFromObj<UIButton>(mWinLvupPvp.transform, "Btn_yes").onClick, ClickPvpLvupConfirmOk);
		EventDelegate.Add(ProjectUtil.GetComponentFromObj<UIButton>(mWinLvupPvp.transform, "Btn_no").onClick, ClickPvpLvupConfirmCancel);
		EventDelegate.Add(ProjectUtil.GetComponentFromObj<UIButton>(mWinTakePvp.transform, "Btn_yes").onClick, ClickPvpTakeConfirmOk);
		EventDelegate.Add(ProjectUtil.GetComponentFromObj<UIButton>(mWinTakePvp.transform, "Btn_no").onClick, ClickPvpTakeConfirmCancel);
		EventDelegate.Add(ProjectUtil.GetComponentFromObj<UIButton>(mWinPwrupPvp.transform, "Btn_yes").onClick, ClickPvpPwrupConfirmOk);
		EventDelegate.Add(ProjectUtil.GetComponentFromObj<UIButton>(mWinPwrupPvp.transform, "Btn_no").onClick, ClickPvpPwrupConfirmCancel);
		EventDelegate.Add(ProjectUtil.GetComponentFromObj<UIButton>(mAnmResultPvpLvup.transform, "Btn_ok").onClick, ClickPvpResultLvupOk);
		EventDelegate.Add(ProjectUtil.GetComponentFromObj<UIButton>(mAnmResultPvpTake.transform, "Btn_ok").onClick, ClickPvpResultTakeOk);
		EventDelegate.Add(ProjectUtil.GetComponentFromObj<UIButton>(mAnmResultPvpPwrup.transform, "Btn_ok").onClick, ClickPvpResultPwrupOk);
		// Tapping the result background is routed to ClickPvpResultSkip. Since mScnResultPvp now
		// refers to Auth, this "Bg_Auth" is looked up under Auth.
		ProjectUtil.findObj(mScnResultPvp.transform, "Bg_Auth").gameObject.AddComponent<NGUIOnClick>().add(new NGUIOnClick.Callback(ClickPvpResultSkip));
		EventDelegate.Add(ProjectUtil.GetComponentFromObj<UIButton>(mScnPvp, "Btn_sort").onClick, this.ClickSort);
		EventDelegate.Add(ProjectUtil.GetComponentFromObj<UIButton>(mScnPvp, "Btn_morefilter").onClick, this.ClickSortFilterOpt);
		EventDelegate.Add(mScnPvpSaleBtn.GetComponent<UIButton>().onClick, ClickPvpSaleSel);
		EventDelegate.Add(ProjectUtil.GetComponentFromObj<UIButton>(mScnPvpSale, "Btn_ok").onClick, ClickPvpSaleOk);
		EventDelegate.Add(ProjectUtil.GetComponentFromObj<UIButton>(mScnPvpSale, "Btn_ cancel").onClick, ClickPvpSaleCancel);
		EventDelegate.Add(ProjectUtil.GetComponentFromObj<UIButton>(mScnSalePvpConfirm, "Btn_yes").onClick, ClickPvpSaleConfirmOk);
		EventDelegate.Add(ProjectUtil.GetComponentFromObj<UIButton>(mScnSalePvpConfirm, "Btn_no").onClick, ClickPvpSaleConfirmCancel);
		EventDelegate.Add(ProjectUtil.GetComponentFromObj<UIButton>(mScnSalePvpResult, "Btn_yes").onClick, ClickPvpSaleResultOk);
		{
			Transform work = ProjectUtil.findObj(mScnPvp.transform, "MikoCard");
			EventDelegate.Add(ProjectUtil.GetComponentFromObj<UIButton>(work, "Btn_reset").onClick, ClickSortFilterPvpReset);
			EventDelegate.Add(ProjectUtil.GetComponentFromObj<UIButton>(mScnPvpFilter, "Btn_reset").onClick, ClickSortFilterOptPvpReset);
			mTglFilterPvp = new List<NGUIToggle>();
			// Each FILTER_PVP toggle is looked up first in the card list's "MikoCard" area and, if
			// absent there, in the filter window. mTglFilterPvp keeps enum order whichever place
			// the button was found in.
			foreach (FILTER_PVP id in Enum.GetValues(typeof(FILTER_PVP)))
			{
				string name = "Btn_filter_" + Enum.GetName(typeof(FILTER_PVP), id);
				Transform trsWork = ProjectUtil.findObj(work, name);
				if (trsWork == null)
				{
					trsWork = ProjectUtil.findObj(mScnPvpFilter.transform, name);
				}
				NGUIToggle tgl = trsWork.gameObject.AddComponent<NGUIToggle>();
				tgl.add(new NGUIToggle.Callback(ClickSortFilterPvp));
				mTglFilterPvp.Add(tgl);
			}
		}
		foreach (SORT_PVP id in Enum.GetValues(typeof(SORT_PVP)))
		{
			ProjectUtil.findObj(this.mScnPvpSort.transform, "Btn_sort_" + Enum.GetName(typeof(SORT_PVP), id)).gameObject.AddComponent<NGUIToggle>().add(new NGUIToggle.Callback(ClickSortTypePvp));
		}
		ClickSortTypePvp(null);
		foreach (SORT_DIR id in Enum.GetValues(typeof(SORT_DIR)))
		{
			ProjectUtil.findObj(this.mScnPvpSort.transform, "Btn_" + Enum.GetName(typeof(SORT_DIR), id)).gameObject.AddComponent<NGUIToggle>().add(new NGUIToggle.Callback(ClickSortDirPvp));
		}
		ClickSortDirPvp(null);
		EventDelegate.Add(ProjectUtil.GetComponentFromObj<UIButton>(mScnPvpStrat, "btn_yes").onClick, ClickPvpStratOk);
		EventDelegate.Add(ProjectUtil.GetComponentFromObj<UIButton>(mScnPvpStrat, "btn_no").onClick, ClickPvpStratCancel);
		{
			Transform work = ProjectUtil.findObj(mScnPvpStrat.transform, "HeroSetting");
			EventDelegate.Add(ProjectUtil.GetComponentFromObj<UIButton>(ProjectUtil.findObj(work, "SkillInfo"), "Btn_change").onClick, ClickPvpStratHero);
			EventDelegate.Add(ProjectUtil.GetComponentFromObj<UIButton>(ProjectUtil.findObj(work, "Condition"), "Btn_change").onClick, ClickPvpStratHeroCond);
			work = ProjectUtil.findObj(mScnPvpStrat.transform, "MikoSetting");
			EventDelegate.Add(ProjectUtil.GetComponentFromObj<UIButton>(ProjectUtil.findObj(work, "Condition"), "Btn_change").onClick, ClickPvpStratMikoCond);
		}
		EventDelegate.Add(ProjectUtil.GetComponentFromObj<UIButton>(mWinPvpStratHero.transform, "btn_ok").onClick, ClickPvpStratHeroOk);
		EventDelegate.Add(ProjectUtil.GetComponentFromObj<UIButton>(mWinPvpStratCond.transform, "btn_ok").onClick, ClickPvpStratCondOk);
		EventDelegate.Add(ProjectUtil.GetComponentFromObj<UIButton>(mWinChoicePvp.transform, "Btn_yes").onClick, ClickPvpMatChoiceOk);
		EventDelegate.Add(ProjectUtil.GetComponentFromObj<UIButton>(mWinChoicePvp.transform, "Btn_no").onClick, ClickPvpMatChoiceCancel);
		mTglChoicePvpC.add(new NGUIToggle.Callback(ClickPvpMatChoiceTgl));
		mTglChoicePvpUC.add(new NGUIToggle.Callback(ClickPvpMatChoiceTgl));
		mTglChoicePvpR.add(new NGUIToggle.Callback(ClickPvpMatChoiceTgl));
		mTglChoicePvpLv.add(new NGUIToggle.Callback(ClickPvpMatChoiceTgl));
		mTglChoicePvpAbi.add(new NGUIToggle.Callback(ClickPvpMatChoiceTgl));
		// The deck card template is a clone of mCard named "DECK". It takes taps through
		// NGUIOnClick but has no drag scroll, and most status overlays are removed. It is shifted
		// right by half a card width: with mCardSize.x = 200 its x becomes 100.
		this.mCardD = (GameObject)GameObject.Instantiate(this.mCard);
		this.mCardD.name = "DECK";
		ProjectUtil.destroyComponent<UIPlaySound>(this.mCardD.transform);
		this.mCardD.AddComponent<NGUIOnClick>();
		this.mCardD.transform.localPosition = new Vector3(this.mCardSize.x * 0.5f, 0f, 0f);
		ProjectUtil.destroyObj(this.mCardD.transform, "Blackover");
		ProjectUtil.destroyObj(this.mCardD.transform, "Equip");
		ProjectUtil.destroyObj(this.mCardD.transform, "Status_current");
		ProjectUtil.destroyObj(this.mCardD.transform, "Status_select");
		ProjectUtil.destroyObj(this.mCardD.transform, "Status_lock");
		ProjectUtil.destroyObj(this.mCardD.transform, "Scenario");
		ProjectUtil.destroyObj(this.mCardD.transform, "txt_friend");
		ProjectUtil.destroyObj(this.mCardD.transform, "fnt_new");
		ProjectUtil.destroyObj(this.mCardD.transform, "Rebirth");
		ProjectUtil.destroyObj(this.mCardD.transform, "num_progress");
		ProjectUtil.destroyObj(this.mCardD.transform, "mark_eventbonus");
		ProjectUtil.destroyObj(this.mCardD.transform, "mark_guest");
		ProjectUtil.destroyObj(this.mCardD.transform, "Mark_select");
		ProjectUtil.destroyObj(this.mCardD.transform, "txt_tablelock");
		this.mCardD.transform.SetParent(this.mUnUse.transform, false);
		// The five member slots start empty. All their view fields are null until deck cards are
		// placed into them.
		mMemberInfo = new List<memberInfo>();
		for (int i = 0; i < 5; i++)
		{
			memberInfo mmbr = new memberInfo();
			mmbr.obj = null;
			mmbr.card = null;
			mmbr.touch = null;
			mmbr.leader = null;
			mmbr.cost = null;
			mmbr.sa = null;
			mMemberInfo.Add(mmbr);
		}
		// "CardStock" is an inactive holder under mUnUse, where card objects can be kept out of
		// view.
		mCardStock = new GameObject("CardStock").transform;
		mCardStock.parent = this.mUnUse.transform;
		mCardStock.gameObject.SetActive(false);
		// Both horizontal lists get an HsScroll with an offset of -640. The "HERO" template gets a
		// tap and a drag-scroll hook, so dragging a card scrolls the list. Its collider is resized
		// to mCardSize in x and y, and z is kept.
		mScrHero.gameObject.AddComponent<HsScroll>().setOff(-640f);
		mCardH = (GameObject)GameObject.Instantiate(mCard);
		mCardH.name = "HERO";
		ProjectUtil.destroyComponent<UIPlaySound>(mCardH.transform);
		mCardH.AddComponent<NGUIOnClick>();
		mCardH.AddComponent<HsDragScroll>();
		mCardH.transform.localPosition = Vector3.zero;
		ProjectUtil.destroyObj(mCardH.transform, "Status_lock");
		ProjectUtil.destroyObj(mCardH.transform, "Scenario");
		ProjectUtil.destroyObj(mCardH.transform, "txt_leader");
		ProjectUtil.destroyObj(mCardH.transform, "txt_friend");
		ProjectUtil.destroyObj(mCardH.transform, "Rebirth");
		ProjectUtil.destroyObj(mCardH.transform, "num_progress");
		ProjectUtil.destroyObj(mCardH.transform, "mark_eventbonus");
		ProjectUtil.destroyObj(mCardH.transform, "mark_guest");
		ProjectUtil.destroyObj(mCardH.transform, "miko_lv");
		ProjectUtil.destroyObj(mCardH.transform, "mark_sa");
		BoxCollider col = mCardH.GetComponent<BoxCollider>();
		Vector3 vec3 = col.size;
		vec3.x = this.mCardSize.x;
		vec3.y = this.mCardSize.y;
		col.size = vec3;
		mCardH.transform.SetParent(this.mUnUse.transform, false);
		mScrMiko.gameObject.AddComponent<HsScroll>().setOff(-640f);
		// The "MIKO" template is another mCard clone for the miko list. Many more children are
		// removed than for "HERO", among them cost, power, rarity, job icons and accessory info,
		// and its collider gets the same resize to mCardSize.
		mCardM = (GameObject)GameObject.Instantiate(this.mCard);
		mCardM.name = "MIKO";
		ProjectUtil.destroyComponent<UIPlaySound>(mCardM.transform);
		mCardM.AddComponent<NGUIOnClick>();
		mCardM.AddComponent<HsDragScroll>();
		mCardM.transform.localPosition = Vector3.zero;
		ProjectUtil.destroyObj(mCardM.transform, "Atr");
		ProjectUtil.destroyObj(mCardM.transform, "Position");
		ProjectUtil.destroyObj(mCardM.transform, "Equip");
		ProjectUtil.destroyObj(mCardM.transform, "Status_lock");
		ProjectUtil.destroyObj(mCardM.transform, "Scenario");
		ProjectUtil.destroyObj(mCardM.transform, "txt_leader");
		ProjectUtil.destroyObj(mCardM.transform, "txt_friend");
		ProjectUtil.destroyObj(mCardM.transform, "Rebirth");
		ProjectUtil.destroyObj(mCardM.transform, "num_progress");
		ProjectUtil.destroyObj(mCardM.transform, "mark_eventbonus");
		ProjectUtil.destroyObj(mCardM.transform, "mark_guest");
		ProjectUtil.destroyObj(mCardM.transform, "Cost");
		ProjectUtil.destroyObj(mCardM.transform, "txt_slush");
		ProjectUtil.destroyObj(mCardM.transform, "num_lv_max");
		ProjectUtil.destroyObj(mCardM.transform, "txt_power");
		ProjectUtil.destroyObj(mCardM.transform, "num_power");
		ProjectUtil.destroyObj(mCardM.transform, "wakeup");
		ProjectUtil.destroyObj(mCardM.transform, "skillinfo");
		ProjectUtil.destroyObj(mCardM.transform, "icon_skillkind");
		ProjectUtil.destroyObj(mCardM.transform, "img_rarity");
		ProjectUtil.destroyObj(mCardM.transform, "jobicon01");
		ProjectUtil.destroyObj(mCardM.transform, "jobicon02");
		ProjectUtil.destroyObj(mCardM.transform, "AcceInfo");
		ProjectUtil.destroyObj(mCardM.transform, "ColorInfo");
		ProjectUtil.destroyObj(mCardM.transform, "Auth_Limitover");
		ProjectUtil.destroyObj(mCardM.transform, "Auth_Limitover_color");
		ProjectUtil.destroyObj(mCardM.transform, "Mark_select");
		ProjectUtil.destroyObj(mCardM.transform, "txt_tablelock");
		ProjectUtil.destroyObj(mCardM.transform, "mark_sa");
		ProjectUtil.destroyObj(mCardM.transform, "mark_explus");
		BoxCollider colM = mCardM.GetComponent<BoxCollider>();
		Vector3 vecM = colM.size;
		vecM.x = this.mCardSize.x;
		vecM.y = this.mCardSize.y;
		colM.size = vecM;
		mCardM.transform.SetParent(this.mUnUse.transform, false);
		// These children are removed from mIcon only now, after every clone of it made in this
		// method. Those clones, such as the accessory bar icon, keep them; any later clone of
		// mIcon lacks them. The template is also moved to the option layer.
		ProjectUtil.destroyObj(mIcon.transform, "wakeup");
		ProjectUtil.destroyObj(mIcon.transform, "num_lv");
		ProjectUtil.destroyObj(mIcon.transform, "txt_lv");
		ProjectUtil.destroyObj(mIcon.transform, "mark_explus");
		ProjectUtil.SetLayer(mIcon, mScnHeroOpt.layer);
		mDrgPositionSingle.AddComponent<HsScroll>();
		mDrgIconSingle = new List<iconInfo>();
		mPositionSingle = new int[5];
		// The single-position drag range runs from the x of "Card_position01" to that of
		// "Card_position05". Each slot found by probing "Card_position0N" gets an HsDragDropItem
		// limited to that range, and mDrgIconSingle gets one null entry per slot.
		this.mMinPositionSgl = ProjectUtil.findObj(mDrgPositionSingle.transform, "Card_position01").localPosition.x;
		this.mMaxPositionSgl = ProjectUtil.findObj(mDrgPositionSingle.transform, "Card_position05").localPosition.x;
		{
			for (int i = 1; ; i++)
			{
				Transform work = ProjectUtil.findObj(mDrgPositionSingle.transform, "Card_position0" + i);
				if (work == null)
				{
					break;
				}
				work.gameObject.AddComponent<HsDragDropItem>().setRange(mMinPositionSgl, mMaxPositionSgl);
				mDrgIconSingle.Add(null);
			}
		}
		mDrgPositionMulti.AddComponent<HsScroll>();
		mDrgIconMulti = new List<iconInfo>();
		mPositionMulti = new int[4];
		// The multi layout has two hero slots and two miko slots, each pair with its own x range
		// taken from its two endpoints. The miko slots also get an initialized NGUIDepth and a
		// CharCardIcon whose miko is set to null.
		Transform wkp1 = ProjectUtil.findObj(mDrgPositionMulti.transform, "Card_position01");
		Transform wkp2 = ProjectUtil.findObj(mDrgPositionMulti.transform, "Card_position02");
		this.mMinPositionMlt = wkp1.localPosition.x;
		this.mMaxPositionMlt = wkp2.localPosition.x;
		wkp1.gameObject.AddComponent<HsDragDropItem>().setRange(mMinPositionMlt, mMaxPositionMlt);
		wkp2.gameObject.AddComponent<HsDragDropItem>().setRange(mMinPositionMlt, mMaxPositionMlt);
		mDrgIconMulti.Add(null);
		mDrgIconMulti.Add(null);
		wkp1 = ProjectUtil.findObj(mDrgPositionMulti.transform, "Card_position_miko01");
		wkp2 = ProjectUtil.findObj(mDrgPositionMulti.transform, "Card_position_miko02");
		this.mMinPositionMik = wkp1.localPosition.x;
		this.mMaxPositionMik = wkp2.localPosition.x;
		wkp1.gameObject.AddComponent<NGUIDepth>().Initialize();
		wkp2.gameObject.AddComponent<NGUIDepth>().Initialize();
		wkp1.gameObject.AddComponent<HsDragDropItem>().setRange(mMinPositionMik, mMaxPositionMik);
		wkp2.gameObject.AddComponent<HsDragDropItem>().setRange(mMinPositionMik, mMaxPositionMik);
		wkp1.gameObject.AddComponent<CharCardIcon>().miko = null;
		wkp2.gameObject.AddComponent<CharCardIcon>().miko = null;
		// resetPosition runs only after the drag slot lists and the position arrays exist.
		resetPosition();
		Transform trsList = ProjectUtil.findObj(mScnPositionPreset.transform, "ScrollView");
		// One preset row is built per tactical form that is not PvP. A row is named after the
		// form's index in the full list, so names can skip numbers: if entry 2 is PvP, the rows
		// are "0", "1", "3". A level label is shown on every row except index 0.
		IList<TacticalFormData.TacticalFormParam> paramAll = TacticalForm.GetTacticalFormParamAll();
		mTabTactical = new List<NGUIToggle>();
		for (int i = 0; i < paramAll.Count; i++)
		{
			if (paramAll[i].isPvp)
			{
				continue;
			}

			Transform work = (GameObject.Instantiate(mScnTactical) as GameObject).transform;
			ProjectUtil.destroyComponent<UIPlaySound>(work);
			work.SetParent(trsList, false);
			work.name = i.ToString();
			ProjectUtil.GetComponentFromObj<UILabel>(work, "txt_positionname").text = paramAll[i].formName;
			int lv = TacticalForm.GetNowLevel(paramAll[i].form);
			{
				Transform wClv = work.Find("Lv_base");
				if (wClv != null)
				{
					if (i > 0 && !paramAll[i].isPvp)
					{
						wClv.gameObject.SetActive(true);
						ProjectUtil.GetComponentFromObj<UILabel>(wClv, "txt_positionlv").text = "Lv." + lv.ToString();
					}
					else
					{
						wClv.gameObject.SetActive(false);
					}
				}
			}
			// Each of the five position marks gets a color from that slot's coefficients at the
			// current level. hp counts coefficients above 1 and down counts those below 1. Both
			// counts nonzero gives yellow, only hp gives blue, only down gives red, and neither,
			// or a slot past the end of param, gives gray. For example, hpCoeff 1.2 with
			// physicsAttackCoeff 0.9 gives hp = 1 and down = 1, so yellow.
			for (int j = 0; j < 5; j++)
			{
				UISprite sprWork = ProjectUtil.GetComponentFromObj<UISprite>(work, "position0" + (j + 1));
				int hp = 0, down = 0;
				if (paramAll[i].param != null && j < paramAll[i].param.Length)
				{
					TacticalFormData.TacticalFormParamOne pone = paramAll[i].GetParam(j, lv);
					if (pone.hpCoeff > 1f)
					{
						hp++;
					}
					else if (pone.hpCoeff < 1f)
					{
						down++;
					}
					if (pone.physicsAttackCoeff > 1f)
					{
						hp++;
					}
					else if (pone.physicsAttackCoeff < 1f)
					{
						down++;
					}
					if (pone.physicsDefenceCoeff > 1f)
					{
						hp++;
					}
					else if (pone.physicsDefenceCoeff < 1f)
					{
						down++;
					}
					if (pone.magicAttackCoeff > 1f)
					{
						hp++;
					}
					else if (pone.magicAttackCoeff < 1f)
					{
						down++;
					}
					if (pone.magicDefenceCoeff > 1f)
					{
						hp++;
					}
					else if (pone.magicDefenceCoeff < 1f)
					{
						down++;
					}
				}
				sprWork.spriteName = (hp > 0 ? (down > 0 ? "position_eff_mini_yellow" : "position_eff_mini_blue") : (down > 0 ? "position_eff_mini_red" : "position_eff_mini_gray"));
			}
			// Every preset row shares ClickTactical and has its "mark_new" hidden. mTabTactical
			// keeps only non-PvP rows, so its index can differ from the number in the row's name.
			NGUIToggle tgl = work.gameObject.AddComponent<NGUIToggle>();
			tgl.add(new NGUIToggle.Callback(ClickTactical));
			mTabTactical.Add(tgl);
			ProjectUtil.findObj(tgl.transform, "mark_new").gameObject.SetActive(false);
		}
		{
			Transform trsWork = ProjectUtil.findObj(mScnPositionSingle.transform, "window_position");
			mLblTactical = ProjectUtil.GetComponentFromObj<UILabel>(trsWork, "txt_positonname");
			mLblTactical.text = string.Empty;
			mEffTactical = new List<UISprite>();
			for (int i = 0; i < 5; i++)
			{
				mEffTactical.Add(ProjectUtil.GetComponentFromObj<UISprite>(trsWork, "position_eff0" + (i + 1)));
			}
		}
		// The "RECO" template is an mCard clone for the recommendation preview. Its touch child
		// and collider-related overlays are removed, and it is put on the auto-deck layer.
		mCardR = (GameObject)GameObject.Instantiate(this.mCard);
		mCardR.name = "RECO";
		ProjectUtil.destroyComponent<UIPlaySound>(mCardR.transform);
		ProjectUtil.destroyObj(mCardR.transform, "Equip");
		ProjectUtil.destroyObj(mCardR.transform, "Blackover");
		ProjectUtil.destroyObj(mCardR.transform, "Touch");
		ProjectUtil.destroyObj(mCardR.transform, "Status_current");
		ProjectUtil.destroyObj(mCardR.transform, "Status_select");
		ProjectUtil.destroyObj(mCardR.transform, "Status_lock");
		ProjectUtil.destroyObj(mCardR.transform, "Scenario");
		ProjectUtil.destroyObj(mCardR.transform, "txt_friend");
		ProjectUtil.destroyObj(mCardR.transform, "fnt_new");
		ProjectUtil.destroyObj(mCardR.transform, "Rebirth");
		ProjectUtil.destroyObj(mCardR.transform, "num_progress");
		ProjectUtil.destroyObj(mCardR.transform, "mark_eventbonus");
		ProjectUtil.destroyObj(mCardR.transform, "mark_guest");
		ProjectUtil.destroyObj(mCardR.transform, "Cost");
		ProjectUtil.destroyObj(mCardR.transform, "miko_lv");
		ProjectUtil.destroyObj(mCardR.transform, "Mark_select");
		ProjectUtil.destroyObj(mCardR.transform, "txt_tablelock");
		ProjectUtil.destroyObj(mCardR.transform, "mark_sa");
		mCardR.transform.SetParent(this.mUnUse.transform, false);
		ProjectUtil.SetLayer(mCardR, this.mScnAuto.layer);
		mRecommendList = new List<recommendInfo>();
		for (int i = 0; i < 5; i++)
		{
			recommendInfo rec = new recommendInfo();
			rec.obj = null;
			rec.card = null;
			mRecommendList.Add(rec);
		}
		// Five leader entries are built from "Btn_leaderselect01" to "05". All of them share
		// ClickLeaderMember, and each starts with an empty skill text and its current marker
		// hidden.
		mLeaderList = new List<leaderInfo>();
		for (int i = 0; i < 5; i++)
		{
			leaderInfo ldr = new leaderInfo();
			ldr.pos = ProjectUtil.findObj(this.mLeaderChange.transform, "Btn_leaderselect0" + (i + 1));
			ldr.pos.gameObject.AddComponent<NGUIOnClick>().add(new NGUIOnClick.Callback(ClickLeaderMember));
			ldr.obj = null;
			ldr.card = null;
			ldr.skill = ProjectUtil.GetComponentFromObj<UILabel>(ldr.pos, "txt_leaderskill_info");
			ldr.skill.text = string.Empty;
			ldr.current = ProjectUtil.findObj(ldr.pos, "img_current").gameObject;
			ldr.current.SetActive(false);
			mLeaderList.Add(ldr);
		}
		{
			// Each PvP scroll view gets a vertical HsScroll with its own offset: 150 for
			// selection, 80 for the level-up list, 30 and 60 for the two power-up lists.
			HsScroll component = mScrPvpSel.gameObject.AddComponent<HsScroll>();
			component.setMovement(HsScroll.MOVEMENT.VERTICAL);
			component.setOff(150f);
			component = mScrPvpLvup.gameObject.AddComponent<HsScroll>();
			component.setMovement(HsScroll.MOVEMENT.VERTICAL);
			component.setOff(80f);
			component = mScrPwrupPvpLvup.gameObject.AddComponent<HsScroll>();
			component.setMovement(HsScroll.MOVEMENT.VERTICAL);
			component.setOff(30f);
			component = mScrPwrupPvpPwrup.gameObject.AddComponent<HsScroll>();
			component.setMovement(HsScroll.MOVEMENT.VERTICAL);
			component.setOff(60f);
		}
		// The PvP bars and the icon template get drag-scroll hooks, and the icon template moves
		// onto the bar's layer, so bar and icon clones scroll their list together.
		mBarPvp.AddComponent<HsDragScroll>();
		mBarPvpMat.AddComponent<HsDragScroll>();
		mBarPvpMat.AddComponent<NGUIOnClick>();
		mIconPvp.AddComponent<HsDragScroll>();
		ProjectUtil.SetLayer(mIconPvp, mBarPvp.layer);
		// Last, every template is moved under the inactive mUnUse. Clones made from them later
		// start inactive unless they are parented elsewhere and activated.
		mScnTactical.transform.parent = this.mUnUse.transform;
		mBarAcceRmv.transform.parent = this.mUnUse.transform;
		mBarPvp.transform.parent = this.mUnUse.transform;
		mBarPvpMat.transform.parent = this.mUnUse.transform;
		mBtnPvpStatCond.transform.parent = this.mUnUse.transform;
		mCard.transform.parent = this.mUnUse.transform;
		mIcon.transform.parent = this.mUnUse.transform;
		mIconPvp.transform.parent = this.mUnUse.transform;
		mScnPvpCardInfo.transform.parent = this.mUnUse.transform;
	}
}
