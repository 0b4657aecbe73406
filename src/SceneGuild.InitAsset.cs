/*
 * Builds the whole guild screen once from asset bundles. It instantiates a main GUI prefab and a
 * window prefab under mScene, and parks row and icon templates under an inactive holder. It then
 * finds every widget the scene drives and caches it in SceneGuild fields, attaching scroll,
 * toggle, character-image and click components along the way, and configures the effect players.
 * Button and toggle events are wired last, to the Click handlers that are other members of this
 * partial class. The lookups must all run before the wiring, because several bindings reach their
 * UIButton through fields set earlier, and every lookup relies on the prefab holding a child with
 * exactly the given name.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using AEAuth3;
using LitJson;

public partial class SceneGuild : AbstractScene
{
	/// <summary>
	/// Returns nothing; its only output is the fields it assigns. It reads mScene, so mScene must
	/// already be set. Each findObj or GetComponentFromObj result is used straight away without a
	/// null check, so a missing prefab child stops the method at that line and leaves every later
	/// field unassigned.
	/// </summary>
	private void initAsset()
	{
		// guiX holds the screen panels (entry, lobby, member list, menu, edit, search, settings)
		// and winX holds the pop-up windows. Each prefab has its own UICamera, cached below, and
		// its own layer. The layer is later copied onto cloned templates, because a Unity camera
		// draws only the layers it culls.
		var guiX = AssetUtil.InstantiateAssetBundle("GUI_Guild", mScene.transform).transform;
		var winX = AssetUtil.InstantiateAssetBundle("GUI_GuildWindow", mScene.transform).transform;
		// UIPlaySound is stripped through ProjectUtil.destroyComponent from each instantiated
		// root. Every template instantiated below gets the same treatment, and so does the
		// mission-complete effect near the end.
		ProjectUtil.destroyComponent<UIPlaySound>(guiX);
		ProjectUtil.destroyComponent<UIPlaySound>(winX);

		// mCamGui is reused further down: the Camera component on its object is passed to both
		// ranking lists.
		mCamGui = ProjectUtil.GetComponentFromObj<UICamera>(guiX, "UICamera");
		mCamWin = ProjectUtil.GetComponentFromObj<UICamera>(winX, "UICamera");

		// The holder is deactivated before any template is parented to it, so the templates stay
		// hidden. A clone made with Object.Instantiate starts with no parent, and it only shows
		// once it is parented into an active slot.
		mUnUse = new GameObject("UnUse");
		mUnUse.SetActive(false);
		mUnUse.transform.parent = mScene.transform;

		// Each template is created once here. The code below clones mUserTitle and mCardIcon into
		// fixed slots, and the bar templates are kept in fields as they are.
		mBarGuild      = AssetUtil.InstantiateAssetBundle("Guild_GuildBar", mUnUse.transform);
		mBarFriend     = AssetUtil.InstantiateAssetBundle("Guild_FriendBar", mUnUse.transform);
		mBarRankUser   = AssetUtil.InstantiateAssetBundle("GuildRanking_UserBar", mUnUse.transform);
		mBarRankGuild  = AssetUtil.InstantiateAssetBundle("GuildRanking_GuildBar", mUnUse.transform);
		mBarAttendReward = AssetUtil.InstantiateAssetBundle("GuildAttend_ItemBar", mUnUse.transform);
		mBarUser       = AssetUtil.InstantiateAssetBundle("TableSet_UserList", mUnUse.transform);
		mUserTitle     = AssetUtil.InstantiateAssetBundle("UserTitle", mUnUse.transform);
		mCardIcon      = AssetUtil.InstantiateAssetBundle("Card_Icon", mUnUse.transform);
		// CharCardIcon is added to the Card child before any clone is taken, so every Instantiate
		// of mCardIcon below carries that component.
		ProjectUtil.findObj(mCardIcon.transform, "Card").gameObject.AddComponent<CharCardIcon>();

		ProjectUtil.destroyComponent<UIPlaySound>(mBarGuild.transform);
		ProjectUtil.destroyComponent<UIPlaySound>(mBarFriend.transform);
		ProjectUtil.destroyComponent<UIPlaySound>(mBarRankUser.transform);
		ProjectUtil.destroyComponent<UIPlaySound>(mBarRankGuild.transform);
		ProjectUtil.destroyComponent<UIPlaySound>(mBarAttendReward.transform);
		ProjectUtil.destroyComponent<UIPlaySound>(mBarUser.transform);
		ProjectUtil.destroyComponent<UIPlaySound>(mUserTitle.transform);
		ProjectUtil.destroyComponent<UIPlaySound>(mCardIcon.transform);

		// These three children are removed from the template itself rather than from each copy
		// made below.
		ProjectUtil.destroyObj(mCardIcon.transform, "fnt_get");
		ProjectUtil.destroyObj(mCardIcon.transform, "gacha_info");
		ProjectUtil.destroyObj(mCardIcon.transform, "mark_eventbonus");

		// Stores the height (size.y) of the guild bar's BoxCollider; the friend bar's height is
		// stored the same way further down. Each bar must carry a BoxCollider, because
		// GetComponent would otherwise return null and the .size read would throw.
		this.mSizGuildBar = mBarGuild.GetComponent<BoxCollider>().size.y;
		// HsDragScroll goes on the bar root and on its Btn_ok child. The friend bar and its Btn01
		// and Btn02 buttons get the same below.
		mBarGuild.AddComponent<HsDragScroll>();
		ProjectUtil.findObj(mBarGuild.transform, "Btn_ok").gameObject.AddComponent<HsDragScroll>();
		{
			// Guild-bar icon: a card-icon copy with seven status children removed and its
			// UIDragScrollView replaced by HsDragScroll. Its depth is raised by 10, and it is
			// placed under the bar's Card_Icon slot with worldPositionStays false, so it keeps its
			// local position, rotation and scale. It is renamed CardIcon so that lookups by that
			// name find it instead of the default "(Clone)" name.
			var temp = UnityEngine.Object.Instantiate(mCardIcon).transform;
			ProjectUtil.destroyObj(temp, "Auth_Limitover");
			ProjectUtil.destroyObj(temp, "Auth_Limitover_color");
			ProjectUtil.destroyObj(temp, "num_lv");
			ProjectUtil.destroyObj(temp, "wakeup");
			ProjectUtil.destroyObj(temp, "AcceInfo");
			ProjectUtil.destroyObj(temp, "SkllLv");
			ProjectUtil.destroyObj(temp, "mark_explus");
			ProjectUtil.destroyComponent<UIDragScrollView>(temp);
			temp.gameObject.AddComponent<HsDragScroll>();

			ProjectUtil.OffsetDepth(temp, 10);
			temp.SetParent(ProjectUtil.findObj(mBarGuild.transform, "Card_Icon"), false);
			temp.name = "CardIcon";
		}
		// SetLayer runs after the icon copy is attached and gives the bar guiX's layer. The friend
		// bar gets the same below.
		ProjectUtil.SetLayer(mBarGuild, guiX.gameObject.layer);

		this.mSizFriendBar = mBarFriend.GetComponent<BoxCollider>().size.y;
		// The friend bar gets its own copy of the user title, placed in its UserTitle slot with
		// its local transform kept.
		UnityEngine.Object.Instantiate(mUserTitle).transform.SetParent(ProjectUtil.findObj(mBarFriend.transform, "UserTitle"), false);
		mBarFriend.AddComponent<HsDragScroll>();
		ProjectUtil.findObj(mBarFriend.transform, "Btn01").gameObject.AddComponent<HsDragScroll>();
		ProjectUtil.findObj(mBarFriend.transform, "Btn02").gameObject.AddComponent<HsDragScroll>();
		{
			// Unlike the guild-bar icon, this copy keeps all its status children. Only its
			// UIDragScrollView is swapped for HsDragScroll, and its depth is raised by 20 so it
			// draws over the friend bar's icon_chara slot.
			var temp = UnityEngine.Object.Instantiate(mCardIcon).transform;
			ProjectUtil.destroyComponent<UIDragScrollView>(temp);
			temp.gameObject.AddComponent<HsDragScroll>();

			ProjectUtil.OffsetDepth(temp, 20);
			temp.SetParent(ProjectUtil.findObj(mBarFriend.transform, "icon_chara"), false);
			temp.name = "CardIcon";
		}
		ProjectUtil.SetLayer(mBarFriend, guiX.gameObject.layer);

		// The user-ranking bar gets a title copy and an icon that keeps both its status children
		// and its UIDragScrollView. This bar and the guild-ranking bar take winX's layer, whereas
		// the guild and friend bars take guiX's.
		UnityEngine.Object.Instantiate(mUserTitle).transform.SetParent(ProjectUtil.findObj(mBarRankUser.transform, "UserTitle"), false);
		{
			var temp = UnityEngine.Object.Instantiate(mCardIcon).transform;

			ProjectUtil.OffsetDepth(temp, 20);
			temp.SetParent(ProjectUtil.findObj(mBarRankUser.transform, "icon_chara"), false);
			temp.name = "CardIcon";
		}
		ProjectUtil.SetLayer(mBarRankUser, winX.gameObject.layer);

		{
			// Guild-ranking icon: the same seven children are removed as on the guild bar, but
			// UIDragScrollView is kept, and the depth offset is 110 rather than 10 or 20.
			var temp = UnityEngine.Object.Instantiate(mCardIcon).transform;
			ProjectUtil.destroyObj(temp, "Auth_Limitover");
			ProjectUtil.destroyObj(temp, "Auth_Limitover_color");
			ProjectUtil.destroyObj(temp, "num_lv");
			ProjectUtil.destroyObj(temp, "wakeup");
			ProjectUtil.destroyObj(temp, "AcceInfo");
			ProjectUtil.destroyObj(temp, "SkllLv");
			ProjectUtil.destroyObj(temp, "mark_explus");

			ProjectUtil.OffsetDepth(temp, 110);
			temp.SetParent(ProjectUtil.findObj(mBarRankGuild.transform, "Card_Icon"), false);
			temp.name = "CardIcon";
		}
		ProjectUtil.SetLayer(mBarRankGuild, winX.gameObject.layer);

		// Only the GameObject is kept here; the click binding near the end finds the UIButton on
		// its Cmn_Btn_return child.
		mBtnHome = ProjectUtil.findObj(guiX, "Btn_Home").gameObject;

		mGuiEntry = ProjectUtil.findObj(guiX, "GuildTop").gameObject;
		// "ScrollView0" + i gives ScrollView00 through ScrollView03. Each view gets a vertical
		// HsScroll with offset 0, and the txt_info label found under the view's parent is cached
		// in mLblEntry at the same index.
		mScrEntry = new HsScroll[4];
		mLblEntry = new GameObject[mScrEntry.Length];
		for (var i = 0; i < mScrEntry.Length; i++)
		{
			mScrEntry[i] = ProjectUtil.findObj(mGuiEntry.transform, "ScrollView0" + i).gameObject.AddComponent<HsScroll>();
			mScrEntry[i].setMovement(HsScroll.MOVEMENT.VERTICAL);
			mScrEntry[i].setOff(0);
			mLblEntry[i] = ProjectUtil.findObj(mScrEntry[i].transform.parent, "txt_info").gameObject;
		}
		// One Transform list per entry scroll view, sized from mScrEntry so that the three arrays
		// share indices 0 to 3.
		mLstEntry = new List<Transform>[mScrEntry.Length];
		for (var i = 0; i < mLstEntry.Length; i++)
		{
			mLstEntry[i] = new List<Transform>();
		}

		mGuiEntryCancel = ProjectUtil.findObj(mGuiEntry.transform, "AllCancel").gameObject;

		// The tab order fixes the index: 0 Recruit, 1 Request, 2 Invite, 3 Friend. Any code that
		// reads mTglEntry by index depends on this order.
		mTglEntry = new NGUIToggle[4];
		mTglEntry[0] = ProjectUtil.findObj(mGuiEntry.transform, "TabBtn_Recruit").gameObject.AddComponent<NGUIToggle>();
		mTglEntry[1] = ProjectUtil.findObj(mGuiEntry.transform, "TabBtn_Request").gameObject.AddComponent<NGUIToggle>();
		mTglEntry[2] = ProjectUtil.findObj(mGuiEntry.transform, "TabBtn_Invite").gameObject.AddComponent<NGUIToggle>();
		mTglEntry[3] = ProjectUtil.findObj(mGuiEntry.transform, "TabBtn_Friend").gameObject.AddComponent<NGUIToggle>();

		mGuiLobby = ProjectUtil.findObj(guiX, "GuildLobby").gameObject;
		{
			// The menu Animation is initialised through ProjectUtil.initAnimation before its
			// children are searched. The badge, the Multi, Tower and GuildRaid buttons, and
			// txt_log are all looked up beneath MenuAll rather than the whole lobby.
			mAnmLobbyMenu = ProjectUtil.GetComponentFromObj<Animation>(mGuiLobby, "MenuAll");
			ProjectUtil.initAnimation(mAnmLobbyMenu);
			mBadgeMenuApply = ProjectUtil.findObj(mAnmLobbyMenu.transform, "badge").gameObject;

			mBtnMenuMulti = ProjectUtil.GetComponentFromObj<UIButton>(mAnmLobbyMenu.transform, "Btn_Multi");

			mBtnMenuTower = ProjectUtil.GetComponentFromObj<UIButton>(mAnmLobbyMenu.transform, "Btn_Tower");
			// The three tower indicators are children of the Btn_Tower button itself: mark_open,
			// mark_result and Cost. The raid's mark_boss sits likewise under Btn_GuildRaid.
			mBadgeMenuTower = ProjectUtil.findObj(mBtnMenuTower.transform, "mark_open").gameObject;
			mBadgeMenuResult = ProjectUtil.findObj(mBtnMenuTower.transform, "mark_result").gameObject;
			mBadgeTowerCost = ProjectUtil.findObj(mBtnMenuTower.transform, "Cost").gameObject;

			mBtnMenuRaid = ProjectUtil.GetComponentFromObj<UIButton>(mAnmLobbyMenu.transform, "Btn_GuildRaid");
			mBadgeMenuRaid = ProjectUtil.findObj(mBtnMenuRaid.transform, "mark_boss").gameObject;

			ProjectUtil.findObj(mAnmLobbyMenu.transform, "txt_log").gameObject.AddComponent<GuildChatGUIActivity>();
		}
		mLblLobbyName = ProjectUtil.GetComponentFromObj<UILabel>(mGuiLobby, "txt_guildname");
		mLblLobbyLvl = ProjectUtil.GetComponentFromObj<UILabel>(mGuiLobby, "num_guildlv");
		mLblLobbyLmt = ProjectUtil.GetComponentFromObj<UILabel>(mGuiLobby, "num_term");
		mBtnLobbyLmt = ProjectUtil.findObj(mGuiLobby.transform, "Btn_guildinfo").gameObject;

		// All four per-member arrays have DISP_MEMBER entries. Slot 0 is the player's own entry,
		// found under You, then UserInfo; slots 1 upward come from User01, User02 and so on.
		mMemInfo = new Transform[DISP_MEMBER];
		mMemChar = new CharCardScenario[mMemInfo.Length];
		mMemAuth = new NGUIAEImage[mMemInfo.Length];
		mMemIdx = new int[mMemInfo.Length];
		mMemInfo[0] = ProjectUtil.findObj(ProjectUtil.findObj(mGuiLobby.transform, "You"), "UserInfo");
		// Tries User01 to User09, stopping at the first name that is missing. Names whose index is
		// at or beyond DISP_MEMBER are deactivated instead of stored. For example, with
		// DISP_MEMBER 5 and all nine present, User01 to User04 fill slots 1 to 4 and User05 to
		// User09 are hidden.
		for (var i = 1; i < 10; i++)
		{
			var temp = ProjectUtil.findObj(mGuiLobby.transform, "User0" + i);
			if (temp == null) break;
			if (i < mMemInfo.Length) mMemInfo[i] = ProjectUtil.findObj(temp, "UserInfo");
			else temp.gameObject.SetActive(false);
		}
		// Reads mMemInfo[i].parent for every index, so each slot must have been filled above. Each
		// slot root gets a disabled UILabel with empty text, which renders nothing. Each CharImage
		// gets a CharCardScenario, and each Auth_Eff has its timings zeroed and autoPlay on.
		// mMemIdx starts at -1.
		for (var i = 0; i < mMemIdx.Length; i++)
		{
			var label = mMemInfo[i].parent.gameObject.AddComponent<UILabel>();
			label.enabled = false;
			label.text = string.Empty;

			mMemChar[i] = ProjectUtil.findObj(mMemInfo[i].parent, "CharImage").gameObject.AddComponent<CharCardScenario>();
			mMemAuth[i] = ProjectUtil.GetComponentFromObj<NGUIAEImage>(mMemInfo[i].parent, "Auth_Eff");
			// The chained assignment sets playOutTime, playInTime and playTime to 0.0f in that
			// order; temp merely receives the same value.
			var temp = mMemAuth[i].playTime = mMemAuth[i].playInTime = mMemAuth[i].playOutTime = 0.0f;
			mMemAuth[i].autoPlay = true;
			mMemIdx[i] = -1;
		}
		// Instantiate makes a scene-owned copy of each bundle clip. The `as SourceClip` cast
		// yields null if the loaded asset is of another type.
		mClipCharIn  = UnityEngine.Object.Instantiate(AssetUtil.GetAssetBundle("Guild_CharIn")) as SourceClip;
		mClipCharOut = UnityEngine.Object.Instantiate(AssetUtil.GetAssetBundle("Guild_CharOut")) as SourceClip;

		// tabelinfo_top and tabelinfo_center are moved out of the table base and into the inactive
		// holder, which hides them without destroying them. mGuiLobbyTblMark keeps the reference
		// to the top one.
		mGuiLobbyTblBase = ProjectUtil.findObj(mGuiLobby.transform, "tabelinfobase");
		mGuiLobbyTblMark = ProjectUtil.findObj(mGuiLobbyTblBase.transform, "tabelinfo_top").gameObject;
		mGuiLobbyTblMark.transform.SetParent(mUnUse.transform, false);
		ProjectUtil.findObj(mGuiLobbyTblBase.transform, "tabelinfo_center").SetParent(mUnUse.transform, false);

		// The lobby table effect player has its prefab clip cleared, so it has nothing to play
		// until a clip is assigned. It is set to loop and autoplay.
		mAuthLobbyTbl = ProjectUtil.GetComponentFromObj<NGUIAEImage>(mGuiLobby, "Auth_Effectact");
		mAuthLobbyTbl.sourceClip = null;
		{
			var temp = mAuthLobbyTbl.playTime = mAuthLobbyTbl.playInTime = mAuthLobbyTbl.playOutTime = 0.0f;
			mAuthLobbyTbl.playLoop = true;
			mAuthLobbyTbl.autoPlay = true;
		}

		// The normal and max mini clips are instantiated and held in fields. mark_effectact is a
		// separate object, cached as a GameObject.
		mClipLobbyTblEff = UnityEngine.Object.Instantiate(AssetUtil.GetAssetBundle("TableEffectMini_act")) as SourceClip;
		mClipLobbyTblMax = UnityEngine.Object.Instantiate(AssetUtil.GetAssetBundle("TableEffectMini_act_max")) as SourceClip;
		mGuiLobbyTblEff = ProjectUtil.findObj(mGuiLobby.transform, "mark_effectact").gameObject;

		mGuiApproval = ProjectUtil.findObj(guiX, "Approval").gameObject;
		// The approval panel has a single vertical scroll with offset 0 and its own row list.
		mScrApproval = ProjectUtil.findObj(mGuiApproval.transform, "ScrollView").gameObject.AddComponent<HsScroll>();
		mScrApproval.setMovement(HsScroll.MOVEMENT.VERTICAL);
		mScrApproval.setOff(0);
		mLstApproval = new List<Transform>();

		mGuiMember = ProjectUtil.findObj(guiX, "MemberAll").gameObject;
		// The member panel's info text starts empty.
		mLblMember = ProjectUtil.GetComponentFromObj<UILabel>(mGuiMember, "txt_info");
		mLblMember.text = string.Empty;
		// Five member scroll views, ScrollView00 to ScrollView04, all vertical with offset 0.
		// mLstMember below holds six lists, so its index range is 0 to 5 while mScrMember's is 0
		// to 4.
		mScrMember = new HsScroll[5];
		for (var i = 0; i < mScrMember.Length; i++)
		{
			mScrMember[i] = ProjectUtil.findObj(mGuiMember.transform, "ScrollView0" + i).gameObject.AddComponent<HsScroll>();
			mScrMember[i].setMovement(HsScroll.MOVEMENT.VERTICAL);
			mScrMember[i].setOff(0);
		}
		mLstMember = new List<Transform>[6];
		for (var i = 0; i < mLstMember.Length; i++)
		{
			mLstMember[i] = new List<Transform>();
		}
		// Tab indices are 0 Recommend, 1 Search, 2 Invite and 3 Friend. The IDSearch tab is kept
		// in its own field but is wired to the same ClickToggle handler.
		mTglMember = new NGUIToggle[4];
		mTglMember[0] = ProjectUtil.findObj(mGuiMember.transform, "TabBtn_Recommend").gameObject.AddComponent<NGUIToggle>();
		mTglMember[1] = ProjectUtil.findObj(mGuiMember.transform, "TabBtn_Search").gameObject.AddComponent<NGUIToggle>();
		mTglMember[2] = ProjectUtil.findObj(mGuiMember.transform, "TabBtn_Invite").gameObject.AddComponent<NGUIToggle>();
		mTglMember[3] = ProjectUtil.findObj(mGuiMember.transform, "TabBtn_Friend").gameObject.AddComponent<NGUIToggle>();
		mTglMemberIdSearch = ProjectUtil.findObj(mGuiMember.transform, "TabBtn_IDSearch").gameObject.AddComponent<NGUIToggle>();
		// Sort controls exist twice: once for the member list (Sort) and once for the invite
		// search (Invite, then SortInfo). Each has a caption on Btn_sort/Label and up and down
		// arrow images. Both Btn_sort buttons call ClickSort and both Btn_yaji buttons call
		// ClickSortDir.
		mGuiMemberSort = ProjectUtil.findObj(mGuiMember.transform, "Sort").gameObject;
		mGuiMemberInvite = ProjectUtil.findObj(mGuiMember.transform, "Invite").gameObject;
		mGuiMemberInviteSort = ProjectUtil.findObj(mGuiMemberInvite.transform, "SortInfo").gameObject;
		mGuiMemberInviteIdSearch = ProjectUtil.findObj(mGuiMemberInvite.transform, "IDSearch").gameObject;
		mLblSortMember = ProjectUtil.GetComponentFromObj<UILabel>(ProjectUtil.findObj(mGuiMemberSort.transform, "Btn_sort"), "Label");
		mGuiSortMemberUp = ProjectUtil.findObj(mGuiMemberSort.transform, "img_yaji_up").gameObject;
		mGuiSortMemberDw = ProjectUtil.findObj(mGuiMemberSort.transform, "img_yaji_down").gameObject;
		mLblSortSearch = ProjectUtil.GetComponentFromObj<UILabel>(ProjectUtil.findObj(mGuiMemberInviteSort.transform, "Btn_sort"), "Label");
		mGuiSortSearchUp = ProjectUtil.findObj(mGuiMemberInviteSort.transform, "img_yaji_up").gameObject;
		mGuiSortSearchDw = ProjectUtil.findObj(mGuiMemberInviteSort.transform, "img_yaji_down").gameObject;
		mInpIdSearch = ProjectUtil.GetComponentFromObj<UIInput>(mGuiMemberInviteIdSearch, "Input_ID");
		mLblIdSearch = ProjectUtil.GetComponentFromObj<UILabel>(mInpIdSearch.transform, "num_id");
		// The chained assignment clears the num_id label first, then gives the input value that
		// same empty string, so both start blank.
		mInpIdSearch.value = mLblIdSearch.text = string.Empty;
		// Unlike the other mScr fields, this one is a plain Transform (the Null_FriendBar object),
		// not an HsScroll.
		mScrMemberIdSearch = ProjectUtil.findObj(mGuiMemberInviteIdSearch.transform, "Null_FriendBar");

		mGuiMenu = ProjectUtil.findObj(guiX, "GuildMenuTop").gameObject;
		// The menu top gets its own CharCardScenario and its own name, level and term labels,
		// separate from the lobby's labels with the same names.
		mMenuHero = ProjectUtil.findObj(mGuiMenu.transform, "CharImage").gameObject.AddComponent<CharCardScenario>();
		mLblMenuName = ProjectUtil.GetComponentFromObj<UILabel>(mGuiMenu, "txt_guildname");
		mLblMenuLvl = ProjectUtil.GetComponentFromObj<UILabel>(mGuiMenu, "num_guildlv");
		mLblMenuLmt = ProjectUtil.GetComponentFromObj<UILabel>(mGuiMenu, "num_term");

		mGuiEdit = ProjectUtil.findObj(guiX, "GuildEdit").gameObject;
		// mBtnEditCreate holds the txt_ok label inside Btn_create, not the button. The click
		// binding reaches the UIButton through the label's parent transform, so the label must
		// stay a direct child of that button.
		mBtnEditCreate = ProjectUtil.GetComponentFromObj<UILabel>(ProjectUtil.findObj(mGuiEdit.transform, "Btn_create"), "txt_ok");
		mBtnEditChange = ProjectUtil.findObj(mGuiEdit.transform, "Btn_herochange").gameObject;
		mEditHero = ProjectUtil.findObj(mGuiEdit.transform, "CharImage").gameObject.AddComponent<CharCardScenario>();
		mLblEditName = ProjectUtil.GetComponentFromObj<UILabel>(mGuiEdit, "txt_guildname");
		mLblEditLvl = ProjectUtil.GetComponentFromObj<UILabel>(mGuiEdit, "num_guildlv");
		mLblEditComment = ProjectUtil.GetComponentFromObj<UILabel>(mGuiEdit, "txt_comment");
		mGuiEditPolicy = ProjectUtil.findObj(mGuiEdit.transform, "info01");
		// Policy and rule toggles are found as Btn_01 to Btn_03 under info01 and info02; (i + 1)
		// gives the one-based suffix. Each starts unset through set(false).
		mTglEditPolicy = new NGUIToggle[3];
		for (var i = 0; i < mTglEditPolicy.Length; i++)
		{
			var temp = mTglEditPolicy[i] = ProjectUtil.findObj(mGuiEditPolicy.transform, "Btn_0" + (i + 1)).gameObject.AddComponent<NGUIToggle>();
			temp.set(false);
		}
		mGuiEditRule = ProjectUtil.findObj(mGuiEdit.transform, "info02");
		mTglEditRule = new NGUIToggle[3];
		for (var i = 0; i < mTglEditRule.Length; i++)
		{
			var temp = mTglEditRule[i] = ProjectUtil.findObj(mGuiEditRule.transform, "Btn_0" + (i + 1)).gameObject.AddComponent<NGUIToggle>();
			temp.set(false);
		}

		mGuiSearch = ProjectUtil.findObj(guiX, "GuildSearch").gameObject;
		mLblSearch = ProjectUtil.GetComponentFromObj<UILabel>(mGuiSearch, "txt_info");
		mScrSearch = ProjectUtil.findObj(mGuiSearch.transform, "ScrollView").gameObject.AddComponent<HsScroll>();
		mScrSearch.setMovement(HsScroll.MOVEMENT.VERTICAL);
		mScrSearch.setOff(0);
		mLstSearch = new List<Transform>();

		// Fixed order: 0 comes from Hero_Tower, 1 from Hero_Loby and 2 from Hero_Buff, each taking
		// the CharImage beneath it.
		mGuiHero = ProjectUtil.findObj(guiX, "HeroSetting").gameObject;
		mHero = new CharCardScenario[3];
		mHero[0] = ProjectUtil.findObj(ProjectUtil.findObj(mGuiHero.transform, "Hero_Tower"), "CharImage").gameObject.AddComponent<CharCardScenario>();
		mHero[1] = ProjectUtil.findObj(ProjectUtil.findObj(mGuiHero.transform, "Hero_Loby"), "CharImage").gameObject.AddComponent<CharCardScenario>();
		mHero[2] = ProjectUtil.findObj(ProjectUtil.findObj(mGuiHero.transform, "Hero_Buff"), "CharImage").gameObject.AddComponent<CharCardScenario>();

		// Four role panels are cached: Master, SubMaster, Member and Limited. The submaster labels
		// have three entries (Master, SubMaster, Member), and the activity labels have four,
		// adding Limited as index 3. The candidate buttons are index 0 from SubMaster and index 1
		// from Member.
		mGuiSetting = ProjectUtil.findObj(guiX, "GuildSetting").gameObject;
		mGuiSettingMaster = ProjectUtil.findObj(mGuiSetting.transform, "Master").gameObject;
		mGuiSettingSub = ProjectUtil.findObj(mGuiSetting.transform, "SubMaster").gameObject;
		mGuiSettingMember = ProjectUtil.findObj(mGuiSetting.transform, "Member").gameObject;
		mGuiSettingLimit = ProjectUtil.findObj(mGuiSetting.transform, "Limited").gameObject;
		mBtnSettingCandi = new GameObject[2];
		mBtnSettingCandi[0] = ProjectUtil.findObj(mGuiSettingSub.transform, "Btn_06").gameObject;
		mBtnSettingCandi[1] = ProjectUtil.findObj(mGuiSettingMember.transform, "Btn_06").gameObject;
		mLblSettingSubmaster = new UILabel[3];
		mLblSettingSubmaster[0] = ProjectUtil.GetComponentFromObj<UILabel>(ProjectUtil.findObj(mGuiSettingMaster.transform, "Btn_04"), "txt_onoff");
		mLblSettingSubmaster[1] = ProjectUtil.GetComponentFromObj<UILabel>(ProjectUtil.findObj(mGuiSettingSub.transform, "Btn_04"), "txt_onoff");
		mLblSettingSubmaster[2] = ProjectUtil.GetComponentFromObj<UILabel>(ProjectUtil.findObj(mGuiSettingMember.transform, "Btn_04"), "txt_onoff");
		mLblSettingActivity = new UILabel[4];
		mLblSettingActivity[0] = ProjectUtil.GetComponentFromObj<UILabel>(ProjectUtil.findObj(mGuiSettingMaster.transform, "Btn_05"), "txt_onoff");
		mLblSettingActivity[1] = ProjectUtil.GetComponentFromObj<UILabel>(ProjectUtil.findObj(mGuiSettingSub.transform, "Btn_05"), "txt_onoff");
		mLblSettingActivity[2] = ProjectUtil.GetComponentFromObj<UILabel>(ProjectUtil.findObj(mGuiSettingMember.transform, "Btn_05"), "txt_onoff");
		mLblSettingActivity[3] = ProjectUtil.GetComponentFromObj<UILabel>(ProjectUtil.findObj(mGuiSettingLimit.transform, "Btn_05"), "txt_onoff");
		mSettingHero = ProjectUtil.findObj(mGuiSetting.transform, "CharImage").gameObject.AddComponent<CharCardScenario>();

		mGuiPowerup     = ProjectUtil.findObj(guiX, "GuildPowerUp").gameObject;
		// Each pay button is found under its own stat group (Hp, Atack, Magic), all three by the
		// same name, Btn_pay.
		mBtnPwrupHp     = ProjectUtil.GetComponentFromObj<UIButton>(ProjectUtil.findObj(mGuiPowerup.transform, "Hp"), "Btn_pay");
		mBtnPwrupPysic  = ProjectUtil.GetComponentFromObj<UIButton>(ProjectUtil.findObj(mGuiPowerup.transform, "Atack"), "Btn_pay");
		mBtnPwrupMagic  = ProjectUtil.GetComponentFromObj<UIButton>(ProjectUtil.findObj(mGuiPowerup.transform, "Magic"), "Btn_pay");

		mWinMemberSearch = ProjectUtil.findObj(winX, "Window_MemberSearch").gameObject;
		// The member search window has three groups of five toggles, under TowerLv, Rank and
		// TotalPower, each found as Btn_01 to Btn_05 and each starting unset.
		mTglMemberSearchTlv = new NGUIToggle[5];
		mTglMemberSearchRank = new NGUIToggle[5];
		mTglMemberSearchPower = new NGUIToggle[5];
		for (var i = 0; i < mTglMemberSearchTlv.Length; i++)
		{
			var temp = mTglMemberSearchTlv[i] = ProjectUtil.findObj(ProjectUtil.findObj(mWinMemberSearch.transform, "TowerLv"), "Btn_0" + (i + 1)).gameObject.AddComponent<NGUIToggle>();
			temp.set(false);
		}
		for (var i = 0; i < mTglMemberSearchRank.Length; i++)
		{
			var temp = mTglMemberSearchRank[i] = ProjectUtil.findObj(ProjectUtil.findObj(mWinMemberSearch.transform, "Rank"), "Btn_0" + (i + 1)).gameObject.AddComponent<NGUIToggle>();
			temp.set(false);
		}
		for (var i = 0; i < mTglMemberSearchPower.Length; i++)
		{
			var temp = mTglMemberSearchPower[i] = ProjectUtil.findObj(ProjectUtil.findObj(mWinMemberSearch.transform, "TotalPower"), "Btn_0" + (i + 1)).gameObject.AddComponent<NGUIToggle>();
			temp.set(false);
		}

		mWinGuildSearch = ProjectUtil.findObj(winX, "Window_GuildSearch").gameObject;
		mInpGuildSearchName = ProjectUtil.GetComponentFromObj<UIInput>(mWinGuildSearch, "Input_name");
		// The guild-name input starts empty. The Policy group has 4 toggles, Approve has 3 and
		// Member has 4, and all start unset.
		mInpGuildSearchName.value = string.Empty;
		mTglGuildSearchPolicy = new NGUIToggle[4];
		mTglGuildSearchRule = new NGUIToggle[3];
		mTglGuildSearchMember = new NGUIToggle[4];
		for (var i = 0; i < mTglGuildSearchPolicy.Length; i++)
		{
			var temp = mTglGuildSearchPolicy[i] = ProjectUtil.findObj(ProjectUtil.findObj(mWinGuildSearch.transform, "Policy"), "Btn_0" + (i + 1)).gameObject.AddComponent<NGUIToggle>();
			temp.set(false);
		}
		for (var i = 0; i < mTglGuildSearchRule.Length; i++)
		{
			var temp = mTglGuildSearchRule[i] = ProjectUtil.findObj(ProjectUtil.findObj(mWinGuildSearch.transform, "Approve"), "Btn_0" + (i + 1)).gameObject.AddComponent<NGUIToggle>();
			temp.set(false);
		}
		for (var i = 0; i < mTglGuildSearchMember.Length; i++)
		{
			var temp = mTglGuildSearchMember[i] = ProjectUtil.findObj(ProjectUtil.findObj(mWinGuildSearch.transform, "Member"), "Btn_0" + (i + 1)).gameObject.AddComponent<NGUIToggle>();
			temp.set(false);
		}

		// Join-window icon: the copy is stripped the same way as the guild bar's. Its layer is set
		// on the copy itself, because the copy is created outside winX and Unity's SetParent does
		// not change a layer; then it is parented with depth offset 20.
		mWinGuildJoin = ProjectUtil.GetComponentFromObj<Animation>(winX, "Window_GuildJoin");
		{
			var temp = UnityEngine.Object.Instantiate(mCardIcon).transform;
			ProjectUtil.destroyObj(temp, "Auth_Limitover");
			ProjectUtil.destroyObj(temp, "Auth_Limitover_color");
			ProjectUtil.destroyObj(temp, "num_lv");
			ProjectUtil.destroyObj(temp, "wakeup");
			ProjectUtil.destroyObj(temp, "AcceInfo");
			ProjectUtil.destroyObj(temp, "SkllLv");
			ProjectUtil.destroyObj(temp, "mark_explus");

			ProjectUtil.OffsetDepth(temp, 20);
			ProjectUtil.SetLayer(temp.gameObject, mWinGuildJoin.gameObject.layer);
			temp.SetParent(ProjectUtil.findObj(mWinGuildJoin.transform, "Card_Icon"), false);
			temp.name = "CardIcon";
		}
		mWinMemberSetting = ProjectUtil.GetComponentFromObj<Animation>(winX, "Window_Membersetting");
		// In the guild-check window, btn_yes and btn_center both call ClickYes, btn_no calls
		// ClickNo, and the window has its own scroll and row list.
		mWinGuildCheck = ProjectUtil.findObj(winX, "Window_GuildCheck").gameObject;
		mScrGuildCheck = ProjectUtil.findObj(mWinGuildCheck.transform, "ScrollView").gameObject.AddComponent<HsScroll>();
		mScrGuildCheck.setMovement(HsScroll.MOVEMENT.VERTICAL);
		mScrGuildCheck.setOff(0);
		mLstGuildCheck = new List<Transform>();
		mBtnGuildCheckYes = ProjectUtil.findObj(mWinGuildCheck.transform, "btn_yes").gameObject;
		mBtnGuildCheckNo = ProjectUtil.findObj(mWinGuildCheck.transform, "btn_no").gameObject;
		mBtnGuildCheckReq = ProjectUtil.findObj(mWinGuildCheck.transform, "btn_center").gameObject;
		{
			// Same icon recipe as the join window, taking the guild-check window's layer.
			var temp = UnityEngine.Object.Instantiate(mCardIcon).transform;
			ProjectUtil.destroyObj(temp, "Auth_Limitover");
			ProjectUtil.destroyObj(temp, "Auth_Limitover_color");
			ProjectUtil.destroyObj(temp, "num_lv");
			ProjectUtil.destroyObj(temp, "wakeup");
			ProjectUtil.destroyObj(temp, "AcceInfo");
			ProjectUtil.destroyObj(temp, "SkllLv");
			ProjectUtil.destroyObj(temp, "mark_explus");

			ProjectUtil.OffsetDepth(temp, 20);
			ProjectUtil.SetLayer(temp.gameObject, mWinGuildCheck.gameObject.layer);
			temp.SetParent(ProjectUtil.findObj(mWinGuildCheck.transform, "Card_Icon"), false);
			temp.name = "CardIcon";
		}

		mWinTableSetting = ProjectUtil.findObj(winX, "Window_TableSetting").gameObject;
		// The character-info subwindow uses ResetScrollGrid rather than HsScroll. TableAll is
		// cached as mWinTblSetHero, and base_TableSetting is moved into the inactive holder.
		mWinTblSetInfo = ProjectUtil.findObj(mWinTableSetting.transform, "Window_CharInfo").gameObject;
		mScrWinTblSetInfo = ProjectUtil.findObj(mWinTblSetInfo.transform, "ScrollView").gameObject.AddComponent<ResetScrollGrid>();
		mWinTblSetHero = ProjectUtil.findObj(mWinTableSetting.transform, "TableAll");
		mWinTblSetBase = ProjectUtil.findObj(mWinTblSetHero, "base_TableSetting").gameObject;
		mWinTblSetBase.transform.SetParent(mUnUse.transform, false);
		// The table-setting effect has its prefab clip cleared and is set to loop and autoplay.
		// The none, act and act_max clips below are instantiated and held in fields.
		mAuthTableSetting = ProjectUtil.GetComponentFromObj<NGUIAEImage>(mWinTableSetting, "Auth_Eff");
		mAuthTableSetting.sourceClip = null;
		{
			var temp = mAuthTableSetting.playTime = mAuthTableSetting.playInTime = mAuthTableSetting.playOutTime = 0.0f;
			mAuthTableSetting.playLoop = true;
			mAuthTableSetting.autoPlay = true;
		}
		mClipTableSettingNone = UnityEngine.Object.Instantiate(AssetUtil.GetAssetBundle("TableEffect_none")) as SourceClip;
		mClipTableSettingEff  = UnityEngine.Object.Instantiate(AssetUtil.GetAssetBundle("TableEffect_act")) as SourceClip;
		mClipTableSettingMax  = UnityEngine.Object.Instantiate(AssetUtil.GetAssetBundle("TableEffect_act_max")) as SourceClip;
		{
			// Records the local y position and x scale of card_icon_half as they stand in the
			// prefab.
			var card = ProjectUtil.findObj(mWinTblSetHero, "card_icon_half");
			this.mWinTblSetIconPos = card.localPosition.y;
			this.mWinTblSetIconScl = card.localScale.x;
		}

		mWinGuildInfo = ProjectUtil.findObj(winX, "Window_GuildInfo").gameObject;
		mScrGuildInfo = ProjectUtil.findObj(mWinGuildInfo.transform, "ScrollView").gameObject.AddComponent<HsScroll>();
		mScrGuildInfo.setMovement(HsScroll.MOVEMENT.VERTICAL);
		mScrGuildInfo.setOff(0);
		mLstGuildInfo = new List<Transform>();
		{
			// Same icon recipe again, taking the guild-info window's layer.
			var temp = UnityEngine.Object.Instantiate(mCardIcon).transform;
			ProjectUtil.destroyObj(temp, "Auth_Limitover");
			ProjectUtil.destroyObj(temp, "Auth_Limitover_color");
			ProjectUtil.destroyObj(temp, "num_lv");
			ProjectUtil.destroyObj(temp, "wakeup");
			ProjectUtil.destroyObj(temp, "AcceInfo");
			ProjectUtil.destroyObj(temp, "SkllLv");
			ProjectUtil.destroyObj(temp, "mark_explus");

			ProjectUtil.OffsetDepth(temp, 20);
			ProjectUtil.SetLayer(temp.gameObject, mWinGuildInfo.gameObject.layer);
			temp.SetParent(ProjectUtil.findObj(mWinGuildInfo.transform, "Card_Icon"), false);
			temp.name = "CardIcon";
		}

		mWinApproval = ProjectUtil.GetComponentFromObj<Animation>(winX, "Window_ApprovalAll");
		mScrWinApproval = ProjectUtil.findObj(mWinApproval.transform, "ScrollView").gameObject.AddComponent<HsScroll>();
		mScrWinApproval.setMovement(HsScroll.MOVEMENT.VERTICAL);
		mScrWinApproval.setOff(0);
		mLstWinApproval = new List<Transform>();

		mWinPowerup = ProjectUtil.GetComponentFromObj<Animation>(winX, "Window_GuildPowerup");
		// Six step buttons (min, minus100, minus, plus, plus100, max), the change, own and after
		// labels, and the item slider are all cached from the powerup window.
		mBtnPwrupMin = ProjectUtil.GetComponentFromObj<UIButton>(mWinPowerup.transform, "btn_min");
		mBtnPwrupMinus100 = ProjectUtil.GetComponentFromObj<UIButton>(mWinPowerup.transform, "btn_minus100");
		mBtnPwrupMinus = ProjectUtil.GetComponentFromObj<UIButton>(mWinPowerup.transform, "btn_minus");
		mBtnPwrupPlus = ProjectUtil.GetComponentFromObj<UIButton>(mWinPowerup.transform, "btn_plus");
		mBtnPwrupPlus100 = ProjectUtil.GetComponentFromObj<UIButton>(mWinPowerup.transform, "btn_plus100");
		mBtnPwrupMax = ProjectUtil.GetComponentFromObj<UIButton>(mWinPowerup.transform, "btn_max");
		mLblPwrupItem = ProjectUtil.GetComponentFromObj<UILabel>(mWinPowerup.transform, "num_change");
		mLblPwrupItemOwn = ProjectUtil.GetComponentFromObj<UILabel>(mWinPowerup.transform, "num_own");
		mLblPwrupItemAfter = ProjectUtil.GetComponentFromObj<UILabel>(mWinPowerup.transform, "num_puls_after");
		mSldPwrupItem = ProjectUtil.GetComponentFromObj<UISlider>(mWinPowerup.transform, "Item_slider");

		mWinPowerupResult = ProjectUtil.GetComponentFromObj<Animation>(winX, "Window_GuildPowerup_after");
		// The level-up effect plays once from time zero: autoPlay is on and playLoop is off.
		mAuthPowerupResult = ProjectUtil.GetComponentFromObj<NGUIAEImage>(mWinPowerupResult.transform, "Auth_levelup");
		{
			var temp = mAuthPowerupResult.playTime = mAuthPowerupResult.playInTime = mAuthPowerupResult.playOutTime = 0.0f;
			mAuthPowerupResult.playLoop = false;
			mAuthPowerupResult.autoPlay = true;
		}

		mWinTextEntry = ProjectUtil.GetComponentFromObj<Animation>(winX, "Window_txtfield");
		// The guild name, guild comment and user comment inputs share one text-entry window. Its
		// Btn_yes and Btn_no call the same ClickYes and ClickNo handlers as the guild-check and
		// message-edit windows.
		mInpGuildName = ProjectUtil.GetComponentFromObj<UIInput>(mWinTextEntry.transform, "Input_guildname");
		mInpGuildComment = ProjectUtil.GetComponentFromObj<UIInput>(mWinTextEntry.transform, "Input_guildcomment");
		mInpUserComment = ProjectUtil.GetComponentFromObj<UIInput>(mWinTextEntry.transform, "Input_comment");

		mWinRankingMember = ProjectUtil.findObj(winX, "Window_UserRanking").gameObject;
		// Member ranking list: it is initialised with the Camera on mCamGui's object and the
		// window's Scroll_Bar, then enabled, unlocked, cleared and hidden. Its data list holds
		// FriendUserData, and its three toggles are named Btn01 to Btn03, without the underscore
		// used elsewhere.
		mScrRankingMember = ProjectUtil.GetComponentFromObj<GuildRankingMember>(mWinRankingMember, "ScrollView_User");
		mScrRankingMember.Initialize(mCamGui.GetComponent<UnityEngine.Camera>(), ProjectUtil.GetComponentFromObj<UIScrollBar>(mWinRankingMember, "Scroll_Bar"));
		mScrRankingMember.enabled = true;
		mScrRankingMember.IsLock = false;
		mScrRankingMember.Clear();
		mScrRankingMember.SetActive(false);
		mLstRankingMember = new List<FriendUserData>();
		mTglRankingMember = new NGUIToggle[3];
		for (var i = 0; i < mTglRankingMember.Length; i++)
		{
			var temp = mTglRankingMember[i] = ProjectUtil.findObj(mWinRankingMember.transform, "Btn0" + (i + 1)).gameObject.AddComponent<NGUIToggle>();
			temp.set(false);
		}
		mLblRankingMember = ProjectUtil.GetComponentFromObj<UILabel>(mWinRankingMember, "txt_category");
		mWinRankingGuild = ProjectUtil.findObj(winX, "Window_GuildRanking").gameObject;
		// The guild ranking gets the same setup sequence, with four GuildBaseData lists and four
		// toggles (Btn01 to Btn04), plus a category label and an info label.
		mScrRankingGuild = ProjectUtil.GetComponentFromObj<GuildRankingGuild>(mWinRankingGuild, "ScrollView_Guild");
		mScrRankingGuild.Initialize(mCamGui.GetComponent<UnityEngine.Camera>(), ProjectUtil.GetComponentFromObj<UIScrollBar>(mWinRankingGuild, "Scroll_Bar"));
		mScrRankingGuild.enabled = true;
		mScrRankingGuild.IsLock = false;
		mScrRankingGuild.Clear();
		mScrRankingGuild.SetActive(false);
		mLstRankingGuild = new List<GuildBaseData>();
		mLstRankingGuildLevel = new List<GuildBaseData>();
		mLstRankingGuildPower = new List<GuildBaseData>();
		mLstRankingGuildEvent = new List<GuildBaseData>();
		mTglRankingGuild = new NGUIToggle[4];
		for (var i = 0; i < mTglRankingGuild.Length; i++)
		{
			var temp = mTglRankingGuild[i] = ProjectUtil.findObj(mWinRankingGuild.transform, "Btn0" + (i + 1)).gameObject.AddComponent<NGUIToggle>();
			temp.set(false);
		}
		mLblRankingGuild = ProjectUtil.GetComponentFromObj<UILabel>(mWinRankingGuild, "txt_category");
		mLblRankingGuildInfo = ProjectUtil.GetComponentFromObj<UILabel>(mWinRankingGuild, "txt_info");

		mWinAttend = ProjectUtil.GetComponentFromObj<Animation>(winX, "Window_Attend");
		// The attend stamp plays once on autoPlay. The reward grid under Grid gets a
		// ResetScrollGrid.
		mAuthAttend = ProjectUtil.GetComponentFromObj<NGUIAEImage>(mWinAttend.transform, "Auth_Stamp");
		{
			var temp = mAuthAttend.playTime = mAuthAttend.playInTime = mAuthAttend.playOutTime = 0.0f;
			mAuthAttend.autoPlay = true;
			mAuthAttend.playLoop = false;
		}
		mGrdAttendReward = ProjectUtil.findObj(mWinAttend.transform, "Grid").gameObject.AddComponent<ResetScrollGrid>();
		
		mWinUserInfo = ProjectUtil.GetComponentFromObj<Animation>(winX, "Window_UserInfo");
		mWinUserInfoHero = ProjectUtil.findObj(mWinUserInfo.transform, "CharImage").gameObject.AddComponent<CharCardScenario>();
		mBtnUserInfoComment = ProjectUtil.findObj(mWinUserInfo.transform, "Btn_Left").gameObject;
		mBtnUserInfoHeroChg = ProjectUtil.findObj(mWinUserInfo.transform, "Btn_Right").gameObject;
		mBtnUserInfoHeroInf = ProjectUtil.findObj(mWinUserInfo.transform, "Btn_HeroInfo").gameObject;
		mLblUserComment = ProjectUtil.GetComponentFromObj<UILabel>(mWinUserInfo.transform, "txt_guildcomment");
		{
			// The user-info title copy gets its layer set before it is parented into the window's
			// UserTitle slot.
			var temp = UnityEngine.Object.Instantiate(mUserTitle).transform;

			ProjectUtil.SetLayer(temp.gameObject, mWinUserInfo.gameObject.layer);
			temp.SetParent(ProjectUtil.findObj(mWinUserInfo.transform, "UserTitle"), false);
		}

		// The tower-result window root is itself an NGUIAEImage, and its Auth_back child is a
		// second one. Both play once on autoPlay.
		mAuthTowerResult = ProjectUtil.GetComponentFromObj<NGUIAEImage>(winX, "Window_TowerResult");
		{
			var temp = mAuthTowerResult.playTime = mAuthTowerResult.playInTime = mAuthTowerResult.playOutTime = 0.0f;
			mAuthTowerResult.autoPlay = true;
			mAuthTowerResult.playLoop = false;
		}
		mAuthTowerResultBack = ProjectUtil.GetComponentFromObj<NGUIAEImage>(mAuthTowerResult.transform, "Auth_back");
		{
			var temp = mAuthTowerResultBack.playTime = mAuthTowerResultBack.playInTime = mAuthTowerResultBack.playOutTime = 0.0f;
			mAuthTowerResultBack.autoPlay = true;
			mAuthTowerResultBack.playLoop = false;
		}

		// The mission button lives in the lobby panel under guiX, while the mission windows below
		// come from winX.
		mBtnMission = ProjectUtil.findObj(mGuiLobby.transform, "Btn_guildmission");

		mWinMission = ProjectUtil.findObj(winX, "Window_GuildMission").gameObject;
		mBtnMissionSwitch = ProjectUtil.GetComponentFromObj<UIButton>(mWinMission, "Btn_switch");
		// Seven level tabs, Tabbtn01 to Tabbtn07, all start unset; six panels are found as Panel01
		// to Panel06.
		mTglMissionLevel = new NGUIToggle[7];
		for (var i = 0; i < mTglMissionLevel.Length; i++)
		{
			var temp = mTglMissionLevel[i] = ProjectUtil.findObj(mWinMission.transform, "Tabbtn0" + (i + 1)).gameObject.AddComponent<NGUIToggle>();
			temp.set(false);
		}
		mBtnMissionPanel = new UIButton[6];
		for (var i = 0; i < mBtnMissionPanel.Length; i++)
		{
			mBtnMissionPanel[i] = ProjectUtil.GetComponentFromObj<UIButton>(mWinMission.transform, "Panel0" + (i + 1));
		}
		// mBtnMissionL is taken from Btn_yaji_r and mBtnMissionR from Btn_yaji_l. The bindings
		// follow the fields, so the object named Btn_yaji_r calls ClickLeft. The clear and
		// level-complete windows use the same pairing.
		mBtnMissionL = ProjectUtil.findObj(mWinMission.transform, "Btn_yaji_r").gameObject;
		mBtnMissionR = ProjectUtil.findObj(mWinMission.transform, "Btn_yaji_l").gameObject;

		mWinMissionInfo = ProjectUtil.GetComponentFromObj<Animation>(winX, "Window_GuildMission_PanelInfo");
		ProjectUtil.initAnimation(mWinMissionInfo);
		mBtnMissionInfoSeq = ProjectUtil.findObj(mWinMissionInfo.transform, "Btn_sequence");

		mWinMissionClear = ProjectUtil.GetComponentFromObj<Animation>(winX, "Window_GuildMission_ClearInfo");
		ProjectUtil.initAnimation(mWinMissionClear);
		mBtnMissionClearL = ProjectUtil.findObj(mWinMissionClear.transform, "Btn_yaji_r").gameObject;
		mBtnMissionClearR = ProjectUtil.findObj(mWinMissionClear.transform, "Btn_yaji_l").gameObject;

		mWinMissionLvComp = ProjectUtil.findObj(winX, "Window_GuildMission_LvComplete").gameObject;
		// The arrow fields hold child 0 of each arrow object, and GetChild(0) throws if an arrow
		// has no child. The click bindings go back up to the parent's UIButton.
		mBtnMissionLvCompL = ProjectUtil.findObj(mWinMissionLvComp.transform, "Btn_yaji_r").GetChild(0).gameObject;
		mBtnMissionLvCompR = ProjectUtil.findObj(mWinMissionLvComp.transform, "Btn_yaji_l").GetChild(0).gameObject;
		mWinMissionLvCompAuth = ProjectUtil.GetComponentFromObj<NGUIAEImage>(mWinMissionLvComp, "Auth");
		{
			mWinMissionLvCompAuth.autoPlay = true;
			mWinMissionLvCompAuth.playLoop = false;
			var temp = mWinMissionLvCompAuth.playTime = mWinMissionLvCompAuth.playInTime = mWinMissionLvCompAuth.playOutTime = 0.0f;
		}

		// The all-complete effect is built under mScene, has its sounds, Challange and Dungeon
		// children removed, and gets both AE players set identically. Only then is it moved under
		// winX with worldPositionStays false.
		mWinMissionAllComp = AssetUtil.InstantiateAssetBundle("Cmn_Auth_complete", mScene.transform);
		ProjectUtil.destroyComponent<UIPlaySound>(mWinMissionAllComp.transform);
		ProjectUtil.destroyObj(mWinMissionAllComp.transform, "Challange");
		ProjectUtil.destroyObj(mWinMissionAllComp.transform, "Dungeon");
		mWinMissionAllCompFront = ProjectUtil.GetComponentFromObj<NGUIAEImage>(mWinMissionAllComp, "Auth_Front");
		mWinMissionAllCompBack = ProjectUtil.GetComponentFromObj<NGUIAEImage>(mWinMissionAllComp, "Auth_Back");
		mWinMissionAllCompFront.autoPlay = mWinMissionAllCompBack.autoPlay = true;
		mWinMissionAllCompFront.playLoop = mWinMissionAllCompBack.playLoop = false;
		mWinMissionAllCompFront.playTime = mWinMissionAllCompBack.playTime = 0.0f;
		mWinMissionAllCompFront.playInTime = mWinMissionAllCompBack.playInTime = 0.0f;
		mWinMissionAllCompFront.playOutTime = mWinMissionAllCompBack.playOutTime = 0.0f;
		mWinMissionAllComp.transform.SetParent(winX, false);

		// The message window is part of the lobby panel, not winX, and its Animation is
		// initialised before its label and edit button are cached.
		mGuiMessage = ProjectUtil.GetComponentFromObj<Animation>(mGuiLobby, "Window_message");
		ProjectUtil.initAnimation(mGuiMessage);
		mLblMessage = ProjectUtil.GetComponentFromObj<UILabel>(mGuiMessage.transform, "txt_message");
		mBtnMessageEdit = ProjectUtil.findObj(mGuiMessage.transform, "Btn_edit").gameObject;

		mWinMessageEdit = ProjectUtil.GetComponentFromObj<Animation>(winX, "Window_MessageEdit");
		ProjectUtil.initAnimation(mWinMessageEdit);
		mInpMessageEdit = ProjectUtil.GetComponentFromObj<UIInput>(mWinMessageEdit.transform, "Input_guildcomment");
		// The edit label is the Label child of the input, not of the window.
		mLblMessageEdit = ProjectUtil.GetComponentFromObj<UILabel>(mInpMessageEdit.transform, "Label");
		mLblMessageInfo = ProjectUtil.GetComponentFromObj<UILabel>(mWinMessageEdit.transform, "txt_info01");

		// The bindings start here. EventDelegate.Add appends the handler to each onClick list, so
		// every control below ends up with one handler from this method.
		EventDelegate.Add(ProjectUtil.GetComponentFromObj<UIButton>(mBtnHome, "Cmn_Btn_return").onClick, ClickHome);

		EventDelegate.Add(ProjectUtil.GetComponentFromObj<UIButton>(mGuiEntry, "Btn_create").onClick, ClickEntryCreate);
		EventDelegate.Add(ProjectUtil.GetComponentFromObj<UIButton>(mGuiEntry, "Btn_search").onClick, ClickEntrySearch);
		EventDelegate.Add(ProjectUtil.GetComponentFromObj<UIButton>(mGuiEntryCancel, "Cmn_Btn_no").onClick, ClickEntryRefuse);
		// ClickToggle is shared by every toggle group registered in this method, so a change to it
		// affects all of them.
		for (var i = 0; i < mTglEntry.Length; i++) mTglEntry[i].add(ClickToggle);

		EventDelegate.Add(ProjectUtil.GetComponentFromObj<UIButton>(mGuiLobby, "Btn_login").onClick, ClickLobbyLogin);
		EventDelegate.Add(ProjectUtil.GetComponentFromObj<UIButton>(mGuiLobby, "Btn_reload").onClick, ClickLobbyReload);
		EventDelegate.Add(ProjectUtil.GetComponentFromObj<UIButton>(mGuiLobby, "Btn_tableinfo").onClick, ClickLobbyTable);
		EventDelegate.Add(ProjectUtil.GetComponentFromObj<UIButton>(mGuiLobby, "Btn_herosetting").onClick, ClickLobbyHero);
		EventDelegate.Add(ProjectUtil.GetComponentFromObj<UIButton>(mGuiLobby, "Btn_invite").onClick, ClickLobbyInvite);
		EventDelegate.Add(mBtnLobbyLmt.GetComponent<UIButton>().onClick, ClickLobbyLimited);
		// Each member CharImage gets an NGUIOnClick that calls ClickObj, since these images are
		// not UIButtons.
		for (var i = 0; i < mMemChar.Length; i++) mMemChar[i].gameObject.AddComponent<NGUIOnClick>().add(ClickObj);
		EventDelegate.Add(mBtnMenuMulti.onClick, ClickLobbyMulti);
		EventDelegate.Add(ProjectUtil.GetComponentFromObj<UIButton>(mAnmLobbyMenu.transform, "Btn_Shop").onClick, ClickLobbyShop);
		EventDelegate.Add(ProjectUtil.GetComponentFromObj<UIButton>(mAnmLobbyMenu.transform, "Btn_GuildMenu").onClick, ClickLobbyMenu);
		EventDelegate.Add(ProjectUtil.GetComponentFromObj<UIButton>(mAnmLobbyMenu.transform, "Btn_Powerup").onClick, ClickLobbyPowerup);
		EventDelegate.Add(ProjectUtil.GetComponentFromObj<UIButton>(mAnmLobbyMenu.transform, "Btn_Party").onClick, ClickLobbyParty);
		EventDelegate.Add(mBtnMenuTower.onClick, ClickLobbyTower);
		EventDelegate.Add(mBtnMenuRaid.onClick, ClickLobbyRaid);

		for (var i = 0; i < mTglMember.Length; i++) mTglMember[i].add(ClickToggle);
		mTglMemberIdSearch.add(ClickToggle);
		EventDelegate.Add(ProjectUtil.GetComponentFromObj<UIButton>(mGuiMemberInviteSort, "Btn_edit").onClick, ClickInviteSearch);
		EventDelegate.Add(ProjectUtil.GetComponentFromObj<UIButton>(mGuiMemberSort, "Btn_sort").onClick, ClickSort);
		EventDelegate.Add(ProjectUtil.GetComponentFromObj<UIButton>(mGuiMemberSort, "Btn_yaji").onClick, ClickSortDir);
		EventDelegate.Add(ProjectUtil.GetComponentFromObj<UIButton>(mGuiMemberInviteSort, "Btn_sort").onClick, ClickSort);
		EventDelegate.Add(ProjectUtil.GetComponentFromObj<UIButton>(mGuiMemberInviteSort, "Btn_yaji").onClick, ClickSortDir);
		EventDelegate.Add(ProjectUtil.GetComponentFromObj<UIButton>(mGuiMemberInviteIdSearch, "Btn_ok").onClick, ClickInviteSearch);

		EventDelegate.Add(ProjectUtil.GetComponentFromObj<UIButton>(mGuiMenu, "Btn_search").onClick, ClickMenuSearch);
		EventDelegate.Add(ProjectUtil.GetComponentFromObj<UIButton>(mGuiMenu, "Btn_memberall").onClick, ClickMenuMember);
		EventDelegate.Add(ProjectUtil.GetComponentFromObj<UIButton>(mGuiMenu, "Btn_memberranking").onClick, ClickMenuMemRank);
		EventDelegate.Add(ProjectUtil.GetComponentFromObj<UIButton>(mGuiMenu, "Btn_guildranking").onClick, ClickMenuGldRank);
		EventDelegate.Add(ProjectUtil.GetComponentFromObj<UIButton>(mGuiMenu, "Btn_guildsetting").onClick, ClickMenuSetting);

		// The handlers are wired per role: Master has leave, breakup and Btn_01 to Btn_05;
		// SubMaster has leave and Btn_02 to Btn_05 plus its candidate button; Member has leave,
		// Btn_04, Btn_05 and candidate; Limited has only leave and Btn_05.
		EventDelegate.Add(ProjectUtil.GetComponentFromObj<UIButton>(mGuiSettingMaster, "Btn_leave").onClick, ClickSettingLeave);
		EventDelegate.Add(ProjectUtil.GetComponentFromObj<UIButton>(mGuiSettingMaster, "Btn_breakup").onClick, ClickSettingBreakup);
		EventDelegate.Add(ProjectUtil.GetComponentFromObj<UIButton>(mGuiSettingMaster, "Btn_01").onClick, ClickSettingEdit);
		EventDelegate.Add(ProjectUtil.GetComponentFromObj<UIButton>(mGuiSettingMaster, "Btn_02").onClick, ClickSettingApproval);
		EventDelegate.Add(ProjectUtil.GetComponentFromObj<UIButton>(mGuiSettingMaster, "Btn_03").onClick, ClickSettingInvite);
		EventDelegate.Add(ProjectUtil.GetComponentFromObj<UIButton>(mGuiSettingMaster, "Btn_04").onClick, ClickSettingSubmaster);
		EventDelegate.Add(ProjectUtil.GetComponentFromObj<UIButton>(mGuiSettingMaster, "Btn_05").onClick, ClickSettingActivity);
		EventDelegate.Add(ProjectUtil.GetComponentFromObj<UIButton>(mGuiSettingSub, "Btn_leave").onClick, ClickSettingLeave);
		EventDelegate.Add(ProjectUtil.GetComponentFromObj<UIButton>(mGuiSettingSub, "Btn_02").onClick, ClickSettingApproval);
		EventDelegate.Add(ProjectUtil.GetComponentFromObj<UIButton>(mGuiSettingSub, "Btn_03").onClick, ClickSettingInvite);
		EventDelegate.Add(ProjectUtil.GetComponentFromObj<UIButton>(mGuiSettingSub, "Btn_04").onClick, ClickSettingSubmaster);
		EventDelegate.Add(ProjectUtil.GetComponentFromObj<UIButton>(mGuiSettingSub, "Btn_05").onClick, ClickSettingActivity);
		EventDelegate.Add(mBtnSettingCandi[0].GetComponent<UIButton>().onClick, ClickSettingCandi);
		EventDelegate.Add(ProjectUtil.GetComponentFromObj<UIButton>(mGuiSettingMember, "Btn_leave").onClick, ClickSettingLeave);
		EventDelegate.Add(ProjectUtil.GetComponentFromObj<UIButton>(mGuiSettingMember, "Btn_04").onClick, ClickSettingSubmaster);
		EventDelegate.Add(ProjectUtil.GetComponentFromObj<UIButton>(mGuiSettingMember, "Btn_05").onClick, ClickSettingActivity);
		EventDelegate.Add(mBtnSettingCandi[1].GetComponent<UIButton>().onClick, ClickSettingCandi);
		EventDelegate.Add(ProjectUtil.GetComponentFromObj<UIButton>(mGuiSettingLimit, "Btn_leave").onClick, ClickSettingLeave);
		EventDelegate.Add(ProjectUtil.GetComponentFromObj<UIButton>(mGuiSettingLimit, "Btn_05").onClick, ClickSettingActivity);

		EventDelegate.Add(ProjectUtil.GetComponentFromObj<UIButton>(mGuiSearch, "Btn_edit").onClick, ClickSearch);

		EventDelegate.Add(ProjectUtil.GetComponentFromObj<UIButton>(ProjectUtil.findObj(mGuiHero.transform, "Hero_Tower"), "Btn_change").onClick, ClickHeroTower);
		EventDelegate.Add(ProjectUtil.GetComponentFromObj<UIButton>(ProjectUtil.findObj(mGuiHero.transform, "Hero_Loby"), "Btn_change").onClick, ClickHeroLobby);
		EventDelegate.Add(ProjectUtil.GetComponentFromObj<UIButton>(ProjectUtil.findObj(mGuiHero.transform, "Hero_Buff"), "Btn_change").onClick, ClickHeroBuff);
		EventDelegate.Add(ProjectUtil.GetComponentFromObj<UIButton>(ProjectUtil.findObj(mGuiHero.transform, "Hero_Buff"), "Btn_tableinfo").onClick, ClickHeroTable);

		EventDelegate.Add(mBtnPwrupHp.onClick, ClickPwrupHp);
		EventDelegate.Add(mBtnPwrupPysic.onClick, ClickPwrupPysic);
		EventDelegate.Add(mBtnPwrupMagic.onClick, ClickPwrupMagic);
		// The join window's OK button closes it through the shared ClickClose.
		EventDelegate.Add(ProjectUtil.GetComponentFromObj<UIButton>(mWinGuildJoin.transform, "Btn_ok").onClick, ClickClose);

		EventDelegate.Add(ProjectUtil.GetComponentFromObj<UIButton>(mWinMemberSearch, "Btn_close").onClick, ClickClose);
		EventDelegate.Add(ProjectUtil.GetComponentFromObj<UIButton>(mWinMemberSearch, "Btn_search").onClick, ClickSearch);
		for (var i = 0; i < mTglMemberSearchTlv.Length; i++) mTglMemberSearchTlv[i].add(ClickToggle);
		for (var i = 0; i < mTglMemberSearchRank.Length; i++) mTglMemberSearchRank[i].add(ClickToggle);
		for (var i = 0; i < mTglMemberSearchPower.Length; i++) mTglMemberSearchPower[i].add(ClickToggle);

		EventDelegate.Add(ProjectUtil.GetComponentFromObj<UIButton>(mWinGuildSearch, "Btn_close").onClick, ClickClose);
		EventDelegate.Add(ProjectUtil.GetComponentFromObj<UIButton>(mWinGuildSearch, "Btn_search").onClick, ClickSearch);
		for (var i = 0; i < mTglGuildSearchPolicy.Length; i++) mTglGuildSearchPolicy[i].add(ClickToggle);
		for (var i = 0; i < mTglGuildSearchRule.Length; i++) mTglGuildSearchRule[i].add(ClickToggle);
		for (var i = 0; i < mTglGuildSearchMember.Length; i++) mTglGuildSearchMember[i].add(ClickToggle);

		EventDelegate.Add(ProjectUtil.GetComponentFromObj<UIButton>(mWinTableSetting, "Btn_close").onClick, ClickClose);
		// The table-setting window's guild-hero button reuses the lobby's ClickLobbyHero handler.
		EventDelegate.Add(ProjectUtil.GetComponentFromObj<UIButton>(mWinTableSetting, "btn_guildhero").onClick, ClickLobbyHero);
		EventDelegate.Add(ProjectUtil.GetComponentFromObj<UIButton>(mWinTblSetInfo, "Btn_close").onClick, ClickClose);

		// Reaches the UIButton through the parent of the txt_ok label cached earlier.
		EventDelegate.Add(mBtnEditCreate.transform.parent.GetComponent<UIButton>().onClick, ClickEditCreate);
		EventDelegate.Add(mBtnEditChange.GetComponent<UIButton>().onClick, ClickEditHero);
		EventDelegate.Add(ProjectUtil.GetComponentFromObj<UIButton>(mGuiEdit, "Btn_edit_name").onClick, ClickEditName);
		EventDelegate.Add(ProjectUtil.GetComponentFromObj<UIButton>(mGuiEdit, "Btn_edit_comment").onClick, ClickEditComment);
		for (var i = 0; i < mTglEditPolicy.Length; i++) mTglEditPolicy[i].add(ClickToggle);
		for (var i = 0; i < mTglEditRule.Length; i++) mTglEditRule[i].add(ClickToggle);

		EventDelegate.Add(ProjectUtil.GetComponentFromObj<UIButton>(mWinTextEntry.transform, "Btn_yes").onClick, ClickYes);
		EventDelegate.Add(ProjectUtil.GetComponentFromObj<UIButton>(mWinTextEntry.transform, "Btn_no").onClick, ClickNo);

		EventDelegate.Add(ProjectUtil.GetComponentFromObj<UIButton>(mWinGuildCheck, "Btn_close").onClick, ClickClose);
		EventDelegate.Add(mBtnGuildCheckYes.GetComponent<UIButton>().onClick, ClickYes);
		EventDelegate.Add(mBtnGuildCheckNo.GetComponent<UIButton>().onClick, ClickNo);
		EventDelegate.Add(mBtnGuildCheckReq.GetComponent<UIButton>().onClick, ClickYes);

		EventDelegate.Add(ProjectUtil.GetComponentFromObj<UIButton>(mWinGuildInfo, "Btn_close").onClick, ClickClose);

		EventDelegate.Add(ProjectUtil.GetComponentFromObj<UIButton>(mWinMemberSetting.transform, "Btn_close").onClick, ClickClose);
		EventDelegate.Add(ProjectUtil.GetComponentFromObj<UIButton>(mWinMemberSetting.transform, "Btn_remove").onClick, ClickMemberRemove);
		EventDelegate.Add(ProjectUtil.GetComponentFromObj<UIButton>(mWinMemberSetting.transform, "Btn_submaster").onClick, ClickMemberSub);
		EventDelegate.Add(ProjectUtil.GetComponentFromObj<UIButton>(mWinMemberSetting.transform, "Btn_master").onClick, ClickMemberMaster);
		// Replaces the prefab caption of the Master button's txt_yes label with fixed text at
		// setup.
		ProjectUtil.GetComponentFromObj<UILabel>(ProjectUtil.findObj(mWinMemberSetting.transform, "Btn_master"), "txt_yes").text = "マスター委譲";

		// The approval panel's Btn_AllCancel and the approval window's Btn_allcancel both call
		// ClickRefuse, while Btn_hold only closes the window.
		EventDelegate.Add(ProjectUtil.GetComponentFromObj<UIButton>(mGuiApproval.transform, "Btn_AllCancel").onClick, ClickRefuse);
		EventDelegate.Add(ProjectUtil.GetComponentFromObj<UIButton>(mWinApproval.transform, "Btn_allcancel").onClick, ClickRefuse);
		EventDelegate.Add(ProjectUtil.GetComponentFromObj<UIButton>(mWinApproval.transform, "Btn_hold").onClick, ClickClose);

		EventDelegate.Add(ProjectUtil.GetComponentFromObj<UIButton>(mWinAttend.transform, "Btn_close").onClick, ClickClose);

		EventDelegate.Add(mBtnUserInfoComment.GetComponent<UIButton>().onClick, ClickUserInfoComment);
		EventDelegate.Add(mBtnUserInfoHeroChg.GetComponent<UIButton>().onClick, ClickUserInfoHeroChg);
		EventDelegate.Add(mBtnUserInfoHeroInf.GetComponent<UIButton>().onClick, ClickUserInfoHeroInf);
		// Tapping the whiteover object closes the user-info window through NGUIOnClick.
		ProjectUtil.findObj(mWinUserInfo.transform, "whiteover").gameObject.AddComponent<NGUIOnClick>().add(ClickClose);

		EventDelegate.Add(ProjectUtil.GetComponentFromObj<UIButton>(mWinPowerup.transform, "Btn_no").onClick, ClickClose);
		EventDelegate.Add(ProjectUtil.GetComponentFromObj<UIButton>(mWinPowerup.transform, "Btn_yes").onClick, ClickPwrupOk);
		EventDelegate.Add(mBtnPwrupMin.onClick, ClickPwrupMin);
		EventDelegate.Add(mBtnPwrupMinus100.onClick, ClickPwrupMinus100);
		EventDelegate.Add(mBtnPwrupMinus.onClick, ClickPwrupMinus);
		EventDelegate.Add(mBtnPwrupPlus.onClick, ClickPwrupPlus);
		EventDelegate.Add(mBtnPwrupPlus100.onClick, ClickPwrupPlus100);
		EventDelegate.Add(mBtnPwrupMax.onClick, ClickPwrupMax);
		EventDelegate.Add(ProjectUtil.GetComponentFromObj<UIButton>(mWinPowerupResult.transform, "Btn_yes").onClick, ClickClose);
		EventDelegate.Add(ProjectUtil.GetComponentFromObj<UIButton>(mAuthTowerResult.transform, "Btn_OK").onClick, ClickClose);
		// The tower-result OK button closes the window, and Btn_itemall calls
		// ClickTowerResultItem.
		EventDelegate.Add(ProjectUtil.GetComponentFromObj<UIButton>(mAuthTowerResult.transform, "Btn_itemall").onClick, ClickTowerResultItem);

		EventDelegate.Add(ProjectUtil.GetComponentFromObj<UIButton>(mWinRankingMember, "Btn_close").onClick, ClickClose);
		for (var i = 0; i < mTglRankingMember.Length; i++) mTglRankingMember[i].add(ClickToggle);

		EventDelegate.Add(ProjectUtil.GetComponentFromObj<UIButton>(mWinRankingGuild, "Btn_close").onClick, ClickClose);
		for (var i = 0; i < mTglRankingGuild.Length; i++) mTglRankingGuild[i].add(ClickToggle);

		EventDelegate.Add(mBtnMission.GetComponent<UIButton>().onClick, ClickMission);
		EventDelegate.Add(ProjectUtil.GetComponentFromObj<UIButton>(mWinMission, "Btn_close").onClick, ClickClose);
		for (var i = 0; i < mTglMissionLevel.Length; i++) mTglMissionLevel[i].add(ClickToggle);
		// The panel and its Btn_sequence child both call ClickBar. Each Btn_sequence also gets an
		// inactive TransferType child carrying a UILabel with empty text, parented with its local
		// transform kept and deactivated after parenting.
		for (var i = 0; i < mBtnMissionPanel.Length; i++)
		{
			EventDelegate.Add(mBtnMissionPanel[i].onClick, ClickBar);
			var temp = ProjectUtil.findObj(mBtnMissionPanel[i].transform, "Btn_sequence");
			EventDelegate.Add(temp.GetComponent<UIButton>().onClick, ClickBar);
			var trans = new GameObject("TransferType");
			trans.AddComponent<UILabel>().text = string.Empty;
			trans.transform.SetParent(temp, false);
			trans.SetActive(false);
		}
		EventDelegate.Add(mBtnMissionSwitch.onClick, ClickSwitch);
		EventDelegate.Add(ProjectUtil.GetComponentFromObj<UIButton>(mWinMission, "Btn_oldresult").onClick, ClickChange);
		EventDelegate.Add(mBtnMissionL.GetComponent<UIButton>().onClick, ClickLeft);
		EventDelegate.Add(mBtnMissionR.GetComponent<UIButton>().onClick, ClickRight);
		EventDelegate.Add(ProjectUtil.GetComponentFromObj<UIButton>(mWinMissionInfo.transform, "Btn_close").onClick, ClickClose);
		EventDelegate.Add(mBtnMissionInfoSeq.GetComponent<UIButton>().onClick, ClickBar);
		// Gives the info window's Btn_sequence the same inactive TransferType child as the panel
		// buttons, and it also calls ClickBar.
		var transInfo = new GameObject("TransferType");
		transInfo.AddComponent<UILabel>().text = string.Empty;
		transInfo.transform.SetParent(mBtnMissionInfoSeq, false);
		transInfo.SetActive(false);
		EventDelegate.Add(ProjectUtil.GetComponentFromObj<UIButton>(mWinMissionClear.transform, "Btn_close").onClick, ClickClose);
		EventDelegate.Add(mBtnMissionClearL.GetComponent<UIButton>().onClick, ClickLeft);
		EventDelegate.Add(mBtnMissionClearR.GetComponent<UIButton>().onClick, ClickRight);
		EventDelegate.Add(ProjectUtil.GetComponentFromObj<UIButton>(mWinMissionLvComp, "Btn_close").onClick, ClickClose);
		EventDelegate.Add(mBtnMissionLvCompL.transform.parent.GetComponent<UIButton>().onClick, ClickLeft);
		EventDelegate.Add(mBtnMissionLvCompR.transform.parent.GetComponent<UIButton>().onClick, ClickRight);
		// Tapping the front player of the all-complete effect closes it through NGUIOnClick.
		mWinMissionAllCompFront.gameObject.AddComponent<NGUIOnClick>().add(ClickClose);

		// The lobby Btn_message opens the message window and its Btn_close calls
		// ClickMessageClose. The message-edit window's yes and no buttons reuse the shared
		// ClickYes and ClickNo.
		EventDelegate.Add(ProjectUtil.GetComponentFromObj<UIButton>(mGuiLobby, "Btn_message").onClick, ClickMessage);
		EventDelegate.Add(ProjectUtil.GetComponentFromObj<UIButton>(mGuiMessage.transform, "Btn_close").onClick, ClickMessageClose);
		EventDelegate.Add(mBtnMessageEdit.GetComponent<UIButton>().onClick, ClickMessageEdit);
		EventDelegate.Add(ProjectUtil.GetComponentFromObj<UIButton>(mWinMessageEdit.transform, "Btn_no").onClick, ClickNo);
		EventDelegate.Add(ProjectUtil.GetComponentFromObj<UIButton>(mWinMessageEdit.transform, "Btn_yes").onClick, ClickYes);
	}
}
