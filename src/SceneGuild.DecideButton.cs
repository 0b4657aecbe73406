/*
 * Turns one pass of pending guild-scene input into state changes, server requests and scene moves.
 * decideButton reads and clears the queued button (mButton) and touched object (mSelObj). It then
 * checks global overrides in a fixed order: the common menu, the home and jump flags on the common
 * window, an open menu, an open dialog's answer, the hero info scene and a quest picked in guild
 * chat. If none of these returns early, it dispatches on mMode and, inside each mode, on whichever
 * popup flag is set before plain buttons. Requests go through mData, usually paired with a
 * negative mInit, and a positive chgid left by the dispatch finally opens the hero spirit scene.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

/************************************************
 * ギルドシーン
 ***********************************************/
public partial class SceneGuild : AbstractScene {

	//----------------------------------------------
	// 決定ボタン処理
	//----------------------------------------------
	private void decideButton() {

		// ランキングボタン表示処理
		if (mAttend <= 0
			&& !mWinAttend.gameObject.activeSelf
			&& !mWinAttend.playAutomatically
			&& mEventRanking) {

			// While an event ranking is pending and no attendance window is up, the pressed button
			// is replaced. Outside MODE.MENU it becomes MENU, which the lobby turns into
			// MODE.MENU. Once there it becomes GLDRANK, which opens the guild ranking, whose
			// mEventRanking branch picks the ranking type and clears the flag. Over several calls
			// this walks the player to the event ranking.
			if (mMode != MODE.MENU) {
				mButton = BUTTON.MENU;
			}
			else {
				mButton = BUTTON.GLDRANK;
			}
		}
		
		// ボタン情報取得
		BUTTON btn = mButton;
		// Both inputs are cleared as soon as they are read, so a press or touch is handled by one
		// call only; every later branch works on the local copies btn and sel.
		mButton = BUTTON.NONE;

		// 選択オブジェクト
		Transform sel = mSelObj;
		mSelObj = null;

		// ギルドユーザー情報
		GuildUserData userdata = mData.getMyGuildUserData();

		// 基準日時
		DateTime basetime = TimeManager.Now;

		// メニュー移動
		CmnMenu.MENU nextMenu;
		// getMenu's result is stored in mNext, so any menu choice other than NONE becomes the next
		// destination and the call ends. Choosing GUILD, the scene already shown, is undone
		// instead: the menu is cancelled, mNext is reset and joined-guild data is re-requested
		// with MODE.INIT, restarting the scene in place.
		if ((mNext = nextMenu = CmnMenu.GetInstance().getMenu()) != CmnMenu.MENU.NONE) {
			if (mNext == CmnMenu.MENU.GUILD) {
				mNext = CmnMenu.MENU.NONE;
				CmnMenu.GetInstance().cancelMenu();
				mData.RequestGetJoinGuildData(true, true, false);
				mInit = -1;
				mMode = MODE.INIT;
				mMessage = true;
				mCheckChangeDay = false;
			}
			return;
		}

		// ホーム
		if (CmnWindow.GetInstance().mModeHome) {
			mNext = CmnMenu.MENU.HOME;
			CmnWindow.GetInstance().mModeHome = false;
			return;
		}

		// ジャンプ
		if (CmnWindow.GetInstance().mModeJump) {
			// A jump request from the common window reopens this scene for the limited-time join
			// request once the first-guild-open tutorial is finished. Before that, the player is
			// sent to the quest selector in its new-quest state. The flag is cleared in both
			// cases, so the jump fires once.
			if (DataManager.GetUserData().IsFinishSingleTutorial(UserData.SingleTutorial.ST_FirstGuildOpen)) {
				mData.RequestActionRequestJoinLimitedByUser();
				mInit = -1;
				mMode = MODE.INIT;
			}
			else {
				SceneBattleSelectorParam param = new SceneBattleSelectorParam();
				param.state = BsConstans.JUMP_STATE.FOR_NEW_QUEST;
				mNextSceneParam = param;
				mNext = CmnMenu.MENU.QUEST;
			}
			CmnWindow.GetInstance().mModeJump = false;
			return;
		}

		// メニュー表示中？
		if (CmnMenu.GetInstance().isMenu()) {
			// While the common menu is open, no scene input is handled. The menu is also closed at
			// once when a popup that must keep focus is up: the round table settings, attendance,
			// any mission window, or one of the no-guild modes whose notice leads home.
			if (mTableSetting
				|| mAttend > 0
				|| mMission != MISSION.NONE
				|| mMode == MODE.INDEPEND
				|| mMode == MODE.LEAVE
				|| mMode == MODE.BREAKUP) {
				CmnMenu.GetInstance().cancelMenu();
			}
			return;
		}

		// ウィンドウ対応”はい”
		if (CmnWindow.GetInstance().isActive()) {
			// A dialog's answer is folded into btn, so the mode branches handle it like a scene
			// button. Explicit YES, NO and OK presses also reset the window by calling
			// SetWindowContents with false. OK counts as NO, so an OK-only notice never confirms
			// anything. A window with no answer yet stops the call, which blocks all scene input
			// behind it.
			if (CmnWindow.GetInstance().IsModeOpenActive) {
				return;
			}

			// ウィンドウ決定中？
			else if (CmnWindow.GetInstance().BtnYES) {
				btn = BUTTON.YES;
				CmnWindow.GetInstance().SetWindowContents(false, "null_title", "null_text", CmnWindow.BUTTON_TYPE.BUTTON_TYPE_YES_NO, true);
			}
			else if (CmnWindow.GetInstance().BtnNO || CmnWindow.GetInstance().BtnOK) {
				btn = BUTTON.NO;
				CmnWindow.GetInstance().SetWindowContents(false, "null_title", "null_text", CmnWindow.BUTTON_TYPE.BUTTON_TYPE_YES_NO, true);
			}
			else if (CmnWindow.GetInstance().GetCmnWindowUseYesBtn()) {
				// These two answers map the same way, but the window is not reset here.
				btn = BUTTON.YES;
			}
			else if (CmnWindow.GetInstance().GetCmnWindowUseNoBtn()) {
				btn = BUTTON.NO;
			}

			// ウィンドウ表示中？
			else {
				return;
			}
		}

		// 情報表示中？
		if (SceneManager.GetInstance().IsActiveScene(typeof(SceneHeroInfo))) {
			// Input waits while the hero info scene, opened from the user info popup, is active.
			return;
		}

		// クエスト移動？
		GuildChatGUIManager.SelectedQuest multi = GuildChatManager.GetInstance().SelectedMultiQuest;
		// A quest chosen in guild chat takes priority over every mode. Only a guild member is sent
		// to the quest selector, in multi state when mMultiActive is set. The call ends either
		// way, so scene buttons are ignored while the selection has a positive quest ID.
		if (multi != null && multi.questId > 0) {
			if (mData.isJoinGuild()) {
				SceneBattleSelectorParam param = new SceneBattleSelectorParam();
				param.state = mMultiActive ? BsConstans.JUMP_STATE.FOR_MULTI : BsConstans.JUMP_STATE.NORMAL;
				param.fromGuildChat = true;
				param.jumpQuestId = multi.questId;
				param.isStamina = multi.isCost;

				// クエストへ移動
				mNextSceneParam = param;
				mNext = CmnMenu.MENU.QUEST;
			}
			return;
		}

		// 選択ＩＤ
		int chgid = -1;

		// 終了？
		bool end = CmnMenu.GetInstance().getReturn();

		// ギルド開放
		if (!DataManager.GetUserData().IsFinishSingleTutorial(UserData.SingleTutorial.ST_FirstGuildOpen)) {
			// Before mode dispatch, two first-visit tutorials come first. Until the guild-open
			// tutorial is finished, each call that gets this far opens its release window and
			// drops mRaid. After that, the first-guild info window is shown once and its tutorial
			// is marked done right here.
			CmnWindow.GetInstance().SetCmnWindowModeOpen(true, CmnWindowModeOpen.TYPE.GUILD_RELEASE);
			mRaid = false;
		}

		// ギルド初回
		else if (!DataManager.GetUserData().IsFinishSingleTutorial(UserData.SingleTutorial.ST_FirstGuild)) {
			CmnWindow.GetInstance().SetCmnWindowInfoOpen(true, CmnWindowInfoOpen.NOW_SCENE.GUILD_FIRST);
			DataManager.GetUserData().EndSingleTutorial(UserData.SingleTutorial.ST_FirstGuild);
		}

		// 入室
		else if (mMode == MODE.ENTRY) {

			// 検索中？
			if (mGldSearch) {
				// On the entry screen, popups are checked first (guild search, then guild
				// details), then one-time housekeeping, then join eligibility, then plain buttons.
				// The first match wins, so a pending check delays button handling by one call.
				decideGuildSearch(end, btn, sel);
			}

			// ギルド情報表示中？
			else if (mGuildInfo > 0) {

				if (end || btn == BUTTON.CLOSE) {											// ウィンドウ閉じる
					// mGuildInfo holds the guild ID shown in the details popup, and mGuildInfoType
					// says which list it came from: 0 recommended, 1 own join request, 2
					// invitation. Close, NO and YES all clear mGuildInfo, so the popup lasts for
					// one answer.
					mGuildInfo = 0;
				}
				else if (btn == BUTTON.NO) {
					// NO withdraws a request or declines an invitation through the same delete
					// call with a one-element list; for type 0 nothing is sent. Both sending paths
					// restart the scene with MODE.INIT so the lists reload.
					if (mGuildInfoType == 1) {												// リクエスト削除
						List<int> del = new List<int>();
						del.Add(mGuildInfo);

						mData.RequestActionDeleteRequestByUser(del);

						mInit = -1;
						mMode = MODE.INIT;

						SoundManager.Play("srb_se_click");
					}
					else if (mGuildInfoType == 2) {											// 招待削除
						List<int> del = new List<int>();
						del.Add(mGuildInfo);

						mData.RequestActionDeleteRequestByUser(del);

						mInit = -1;
						mMode = MODE.INIT;

						SoundManager.Play("srb_se_click");
					}
					mGuildInfo = 0;
				}
				else if (btn == BUTTON.YES) {
					// YES sends a join request for type 0, withdraws the request for type 1, or
					// accepts the invitation for type 2. Only the join request keeps the current
					// mode, setting mInit to -5 instead of reinitialising.
					if (mGuildInfoType == 0) {												// リクエスト
						mData.RequestActionRequestJoinByUser(mGuildInfo);
						mInit = -5;

						SoundManager.Play("srb_se_decide");
					}
					else if (mGuildInfoType == 1) {											// リクエスト削除
						List<int> del = new List<int>();
						del.Add(mGuildInfo);

						mData.RequestActionDeleteRequestByUser(del);

						mInit = -1;
						mMode = MODE.INIT;

						SoundManager.Play("srb_se_click");
					}
					else if (mGuildInfoType == 2) {											// 招待応諾
						mData.RequestActionJoinAcceptByUser(mGuildInfo);
						mInit = -1;
						mMode = MODE.INIT;

						SoundManager.Play("srb_se_click");
					}
					mGuildInfo = 0;
				}
			}

			// チュートリアル完了？
			else if (DataManager.GetUserData().IsFinishSingleTutorial(UserData.SingleTutorial.ST_JoinGuild)) {

				// Clears bit 48 of the single-tutorial flag word, then records the NONE tutorial.
				// This branch sits before every later check, so those run only on calls where
				// ST_JoinGuild reads as unfinished.
				DataManager.GetUserData().mSingleTutorialFlag &= ~(0x1L << 48);
				DataManager.GetUserData().EndSingleTutorial(UserData.SingleTutorial.NONE);
			}

			// ギルド権限が変更されている？
			else if (PlayerPrefs.GetInt(PREFS_GUILD_ROLE) != 3) {

				// The entry screen forces the stored role preference to 3. The lobby compares the
				// same key with (int)mRole to detect a role change after joining.
				PlayerPrefs.SetInt(PREFS_GUILD_ROLE, 3);
			}

			// ギルド期間ロック中？
			else if (mUnavailable) {
				// mUnavailable is set by the timeout branch below. So once the can't-rejoin notice
				// has been answered, the next call sends the player home.
				mNext = CmnMenu.MENU.HOME;
			}

			// タイムアウト
			else if (userdata.mineInfo == null || (!mRaid && !userdata.mineInfo.isEnableJoin(basetime)) || (mRaid && !userdata.mineInfo.isEnableJoinLimited(basetime))) {

				// Join eligibility fails with no mineInfo, or when the ordinary join check (or,
				// with mRaid, the limited join check) fails at basetime. Then the notice that
				// rejoining waits until midnight is shown, mUnavailable is latched and mRaid is
				// dropped.
				string str = "ギルドから脱退した当日中は" + "\n" + "ギルドへの再加入はできません" + "\n" + "0:00以降に再加入可能となります";

				CmnWindow.GetInstance().SetWindowContents(true, "確認", str, CmnWindow.BUTTON_TYPE.BUTTON_TYPE_OK, true);
				mUnavailable = true;
				mRaid = false;
			}

			// 期間限定で戻る？
			else if (mRaid) {
				// With mRaid set and joining allowed, the limited guild join window opens only if
				// a limited-time guild is available at basetime. mRaid is cleared either way, so
				// this runs once.
				if (mData.isEnableLimitedGuildByTime(basetime)) {
					CmnWindow.GetInstance().SetCmnWindowModeOpen(true, CmnWindowModeOpen.TYPE.GUILD_JOIN);	// 期間限定ギルド加入用
				}
				mRaid = false;
			}

			// 終了
			else if (end) {
				mNext = CmnMenu.MENU.HOME;
			}

			// ホーム
			else if (btn == BUTTON.HOME) {
				mNext = CmnMenu.MENU.HOME;

				SoundManager.Play("srb_se_click");
			}

			// 作成
			else if (btn == BUTTON.CREATE) {
				mMode = MODE.CREATE;

				SoundManager.Play("srb_se_click");
			}

			// 検索
			else if (btn == BUTTON.SEARCH) {
				mGldSearch = true;

				SoundManager.Play("srb_se_click");
			}

			// 招待削除
			else if (btn == BUTTON.REFUSE) {
				// REFUSE declines every invitation at once. mLstEntry[2] holds the invitation
				// rows, and each row name must be the guild ID as an integer, since int.Parse
				// throws on anything else. With no rows, nothing is sent.
				if (mLstEntry[2].Count > 0) {													// 招待
					List<int> del = new List<int>();

					foreach (Transform child in mLstEntry[2]) {
						del.Add(int.Parse(child.name));
					}

					mData.RequestActionDeleteRequestByUser(del);

					mInit = -1;
					mMode = MODE.INIT;

					SoundManager.Play("srb_se_click");
				}
			}

			// タブボタン
			else if (sel != null && sel.name.IndexOf("TabBtn_") == 0) {

				// Finds which entry tab toggle was touched by comparing transforms. A touch
				// outside mTglEntry (id -1) or on the current tab changes nothing.
				int id = -1;
				for (int i = 0; i < mTglEntry.Length; i++) {
					if (mTglEntry[i].transform == sel) {
						id = i;
						break;
					}
				}

				if (id >= 0 && id != mEntryTab) {
					mEntryTab = id;

					SoundManager.Play("srb_se_click");
				}
			}

			// ギルド詳細
			else if (sel != null && sel.name == "Btn_ok" && sel.parent != null) {

				// An OK button inside a list row opens that guild's details, and the row's
				// grandparent tells which list it is in. Scrolls 0 and 3 count as recommendations,
				// 1 as requests and 2 as invitations; any other parent gives -1 and does nothing.
				// The row name is parsed as the guild ID, and its member list is requested before
				// the popup takes answers.
				if (sel.parent.parent == mScrEntry[0].transform	|| sel.parent.parent == mScrEntry[3].transform) {			// オススメ
					mGuildInfoType = 0;
				}
				else if (sel.parent.parent == mScrEntry[1].transform) {						// リクエスト
					mGuildInfoType = 1;
				}
				else if (sel.parent.parent == mScrEntry[2].transform) {						// 招待
					mGuildInfoType = 2;
				}
				else {
					mGuildInfoType = -1;
				}

				if (mGuildInfoType >= 0) {
					mGuildInfo = int.Parse(sel.parent.name);
					mData.RequestGetUserListByChoiceGuild(mGuildInfo);
					mInit = -1;

					SoundManager.Play("srb_se_click");
				}
			}
		}

		// 編集
		else if (mMode == MODE.CREATE || mMode == MODE.EDIT) {
			
			// 入力中？
			if (mCommentEntry || mNameEntry) {
				// While a name or comment input is open, only end, NO and YES are handled. YES
				// copies the input's value into the matching label; EDITCREATE later sends the
				// labels, not the inputs.
				if (end || btn == BUTTON.NO) {						// 終了
					mNameEntry = mCommentEntry = false;
				}
				else if (btn == BUTTON.YES) {
					if (mNameEntry) {
						mLblEditName.text = mInpGuildName.value;
					}
					else if (mCommentEntry) {
						mLblEditComment.text = mInpGuildComment.value;
					}
					mNameEntry = mCommentEntry = false;
				}
			}

			// 終了
			else if (end) {
				// Leaving the editor returns to where it was opened: CREATE goes back to ENTRY,
				// EDIT goes back to SETTING.
				mMode = mMode == MODE.CREATE ? MODE.ENTRY : MODE.SETTING;
			}

			// 作成
			else if (btn == BUTTON.EDITCREATE) {
				if (mMode == MODE.CREATE) {
					// Creating sends the label texts with mPolicy and mRule and stores 1 under
					// PREFS_GUILD_ROLE at once; the lobby compares that key with (int)mRole to
					// decide whether to announce a master handover. Editing needs a known
					// mGuildId, and with 0 or less the button does nothing.
					mData.RequestActionEstablishGuild(mLblEditName.text, mPolicy, mRule, mLblEditComment.text);
					mInit = -3;

					SoundManager.Play("srb_se_click");

					PlayerPrefs.SetInt(PREFS_GUILD_ROLE, 1);		// マスター
				}
				else if (mGuildId > 0) {
					mData.RequestActionSettingGuildConfig(mGuildId, mLblEditName.text, mPolicy, mRule, mLblEditComment.text);
					mInit = -3;

					SoundManager.Play("srb_se_click");
				}
			}

			// ヒーロー
			else if (btn == BUTTON.EDITHERO) {
				// Only records the lobby hero's ID in chgid. The hero spirit scene opens after the
				// mode dispatch, with the LOBBY kind for this button.
				chgid = userdata.heroIdByLobby;

				SoundManager.Play("srb_se_click");
			}

			// ギルド名
			else if (btn == BUTTON.EDITNAME) {
				mNameEntry = true;

				SoundManager.Play("srb_se_click");
			}

			// ギルドコメント
			else if (btn == BUTTON.EDITCOMMENT) {
				mCommentEntry = true;

				SoundManager.Play("srb_se_click");
			}

			// ポリシー
			else if (sel != null && sel.parent == mGuiEditPolicy) {
				// Btn_01 to Btn_03 map to TYPE_1 to TYPE_3. Any other name stays NONE and is
				// ignored, as is a re-press of the current policy, so no click is played for
				// either.
				GuildActivityPolicy pol = GuildActivityPolicy.NONE;
				if (sel.name == "Btn_01") {
					pol = GuildActivityPolicy.TYPE_1;
				}
				else if (sel.name == "Btn_02") {
					pol = GuildActivityPolicy.TYPE_2;
				}
				else if (sel.name == "Btn_03") {
					pol = GuildActivityPolicy.TYPE_3;
				}

				if (mPolicy != pol && pol != GuildActivityPolicy.NONE) {
					mPolicy = pol;

					SoundManager.Play("srb_se_click");
				}
			}

			// 加入ルール
			else if (sel != null && sel.parent == mGuiEditRule) {
				// Same mapping for the join rule: Btn_01 AUTO, Btn_02 NEED_ACCEPT, Btn_03
				// NO_RECRUIT. Unknown names and the current rule are ignored.
				GuildApprovalRule rul = GuildApprovalRule.NONE;
				if (sel.name == "Btn_01") {
					rul = GuildApprovalRule.AUTO;
				}
				else if (sel.name == "Btn_02") {
					rul = GuildApprovalRule.NEED_ACCEPT;
				}
				else if (sel.name == "Btn_03") {
					rul = GuildApprovalRule.NO_RECRUIT;
				}

				if (mRule != rul && rul != GuildApprovalRule.NONE) {
					mRule = rul;

					SoundManager.Play("srb_se_click");
				}
			}
		}

		// ロビー
		else if (mMode == MODE.LOBBY) {
			// The lobby clears mRaid on every call. Its chain runs open popups first (join guide,
			// tower party prompt, round table, tower result, approval, attendance, comment input,
			// greeting, missions, user info). Then come tutorials and the role check, then queued
			// events (login approval, tower result, attendance), and finally the buttons. A button
			// press is therefore ignored while anything earlier is pending.
			mRaid = false;															// ギルドクエストに残る

			// 加入説明表示中？
			if (mJoin) {
				// Closing the join guide also opens the limited-time guild info when this is a
				// limited guild.
				if (end || btn == BUTTON.CLOSE) {									// 終了
					mJoin = false;

					if (mLimited) {
						CmnWindow.GetInstance().SetCmnWindowInfoOpen(true, CmnWindowInfoOpen.NOW_SCENE.GUILD_LIMITED);
					}
				}
			}

			// タワー専用パーティ編成へ移動
			else if (mFirstTowerParty) {
				// Set when the tower prompt below was shown. The next free call goes to the hero
				// spirit scene's guild party mode with guild kind 12 and mReturn TOWER, and clears
				// the flag so this fires once.
				mNext = CmnMenu.MENU.HERO_SPIRIT;

				SceneHeroSpiritParam param = new SceneHeroSpiritParam();
				param.mode = SceneHeroSpiritParam.MODE.GUILD_PARTY;
				param.guild = 12;
				mNextSceneParam = param;
				mReturn = BUTTON.TOWER;
				mChgHero = -1;
				mFirstTowerParty = false;
			}

			// ギルドラウンドテーブル設定表示中？
			else if (mTableSetting) {

				// The round table tutorial window appears on the first call after opening, marks
				// itself done and uses up that call's input. Close steps back one level: first
				// from a chosen entry (mTableSettingHero of 0 or more) to the overview, then out.
				// Touching an item under mWinTblSetHero reads the index from its parent's name.
				if (!DataManager.GetUserData().IsFinishSingleTutorial(UserData.SingleTutorial.ST_FirstGuildTable)) {
					CmnWindow.GetInstance().SetCmnWindowInfoOpen(true, CmnWindowInfoOpen.NOW_SCENE.GUILD_ROUNDTABLE);
					DataManager.GetUserData().EndSingleTutorial(UserData.SingleTutorial.ST_FirstGuildTable);
				}
				else if (end || btn == BUTTON.CLOSE) {								// 終了
					if (mTableSettingHero < 0) {
						mTableSetting = false;
					}
					else {
						mTableSettingHero = -1;
					}
				}
				else if (btn == BUTTON.HERO) {										// 装備
					// HERO closes the round table fully and switches to the hero equipment mode.
					mTableSetting = false;
					mTableSettingHero = -1;
					mMode = MODE.HERO;

					SoundManager.Play("srb_se_click");
				}
				else if (sel != null && sel.parent != null && sel.parent.parent == mWinTblSetHero) {	// ドット
					mTableSettingHero = int.Parse(sel.parent.name);

					SoundManager.Play("srb_se_click");
				}
			}

			// ギルドタワー結果表示中？
			else if (mTowerResult > 0) {
				// Input is ignored until the result animation has finished. TOWERRESULTITEM opens
				// the clear-floor reward web page and keeps the result shown.
				if (!mAuthTowerResult.IsPlaying()) {
					if (end) {
						mTowerResult = 0;													// 終了
					}
					else if (btn == BUTTON.CLOSE) {
						mTowerResult = 0;													// 閉じる

						SoundManager.Play("srb_se_click");
					}
					else if (btn == BUTTON.TOWERRESULTITEM) {
						CmnWindow.GetInstance().SetCmnWindowWebOpen(true, "guildtowerreward/floor.do", "クリアフロア数報酬", false);
					}
				}
			}

			// ギルド招待応諾
			else if (mApprove) {
				// The approval popup closes itself when its list is empty. REFUSE sends every
				// listed applicant's friend ID (the row names) in one delete call, and Btn01 or
				// Btn02 in a row accepts or deletes that one applicant. All three need a known
				// mGuildId and set mInit to -2.
				if (end || btn == BUTTON.CLOSE || mLstWinApproval.Count <= 0) {					// 閉じる
					mApprove = false;
				}
				else if (btn == BUTTON.REFUSE) {												// 拒否
					if (mGuildId > 0) {
						List<string> fid = new List<string>();

						foreach (Transform child in mLstWinApproval) {
							fid.Add(child.name);
						}

						mData.RequestActionDeleteRequestByGuild(mGuildId, fid);
						mInit = -2;

						SoundManager.Play("srb_se_click");
					}
				}
				else if (sel != null && sel.name == "Btn01" && sel.parent != null && sel.parent.parent == mScrWinApproval.transform) {		// 承認
					if (mGuildId > 0) {
						mData.RequestActionJoinAcceptByGuild(mGuildId, sel.parent.name);	// 加入
						mInit = -2;

						SoundManager.Play("srb_se_click");
					}
				}
				else if (sel != null && sel.name == "Btn02" && sel.parent != null && sel.parent.parent == mScrWinApproval.transform) {	// 削除
					if (mGuildId > 0) {
						List<string> del = new List<string>();
						del.Add(sel.parent.name);

						mData.RequestActionDeleteRequestByGuild(mGuildId, del);	// 招待削除
						mInit = -2;

						SoundManager.Play("srb_se_click");
					}
				}
			}

			// 出席表示中？
			else if (mAttend > 0) {
				// The attendance tutorial waits until the window's open animation has played out:
				// out time past 0.1, mAuthAttend idle, and mWinAttend active with its auto-play
				// done. Until that tutorial is finished, close is not handled here.
				if (!DataManager.GetUserData().IsFinishSingleTutorial(UserData.SingleTutorial.ST_FirstGuildAttend)) {
					if (mAuthAttend.playOutTime > 0.1f
						&& !mAuthAttend.IsPlaying()
						&& mWinAttend.gameObject.activeSelf
						&& mWinAttend.playAutomatically
						&& !mWinAttend.isPlaying) {

						CmnWindow.GetInstance().SetCmnWindowInfoOpen(true, CmnWindowInfoOpen.NOW_SCENE.GUILD_ATTENDANCE);
						DataManager.GetUserData().EndSingleTutorial(UserData.SingleTutorial.ST_FirstGuildAttend);
					}
				}
				else if (end || btn == BUTTON.CLOSE) {										// 終了
					mAttend = 0;
				}
			}

			// ユーザ情報表示中？
			else if (mUserEntry) {
				if (end || btn == BUTTON.NO) {												// 終了
					mUserEntry = false;
				}
				else if (btn == BUTTON.YES) {
					// YES stores the input text in both the label and userdata.guildComment, sends
					// the whole userdata, then closes the input.
					string str = mInpUserComment.value;
					mLblUserComment.text = userdata.guildComment = str;

					mData.RequestUpdateGuildUserData(userdata);
					mInit = -3;

					mUserEntry = false;

					SoundManager.Play("srb_se_click");
				}
			}

			// ギルド挨拶
			else if (mMessageEdit > 0) {
				// mMessageEdit is 1 while the greeting input is open, 0 when closed, and -1 after
				// a greeting was sent.
				if (end || btn == BUTTON.NO) {												// 終了
					mMessageEdit = 0;
				}
				else if (btn == BUTTON.YES) {
					mLblMessageEdit.text = mInpMessageEdit.value;
					mData.RequestActionSettingGuildInformation(mGuildId, mLblMessageEdit.text);

					mInit = -3;
					mMessageEdit = -1;

					SoundManager.Play("srb_se_click");
				}
			}

			// ギルド挨拶サニタイズ
			else if (mMessageEdit < 0) {												// サニタイズ
				// On the call after sending, an empty label closes the editor. A non-empty label
				// is put back into the input, editing reopens (1) and a colour-tagged warning
				// about invalid characters is shown.
				if (string.IsNullOrEmpty(mLblMessageEdit.text)) {
					mMessageEdit = 0;
				}
				else {
					mInpMessageEdit.value = mLblMessageEdit.text;
					mMessageEdit = 1;
					mLblMessageInfo.text = "[ff0000ff]不正な文字が含まれています";
				}
			}

			// ミッションクリア
			else if (mMission == MISSION.CLEAR) {
				if (end || btn == BUTTON.CLOSE) {										// 閉じる
					// Close is accepted only after the clear window's animation is done. It then
					// moves to the level-clear window if any level was cleared, otherwise to the
					// mission top. LEFT and RIGHT step mMissionPage and let setMissionClear
					// redraw.
					if (mWinMissionClear.playAutomatically && !ProjectUtil.isAnimation(mWinMissionClear)) {
						mMission = mMissionLvComp.Count > 0 ? MISSION.LVCOMP : (mMission = MISSION.TOP);
					}
				}
				else if (btn == BUTTON.LEFT) {											// 戻る
					mMissionPage--;
					setMissionClear();

					SoundManager.Play("srb_se_click");
				}
				else if (btn == BUTTON.RIGHT) {											// 進む
					mMissionPage++;
					setMissionClear();

					SoundManager.Play("srb_se_click");
				}
			}
			// ミッションレベルクリア
			else if (mMission == MISSION.LVCOMP) {
				if (end || btn == BUTTON.CLOSE) {										// 閉じる
					// Close waits until the level-clear animation loops and has played in for over
					// half a second. It then shows the all-clear window if the period label filled
					// by the information branch is non-empty, otherwise the mission top.
					if (mWinMissionLvCompAuth.playLoop && mWinMissionLvCompAuth.playInTime > 0.5f) {
						mMission = string.IsNullOrEmpty(ProjectUtil.GetComponentFromObj<UILabel>(mWinMissionAllComp.transform, "num_term").text) ? MISSION.TOP : MISSION.ALLCOMP;
					}
				}
				else if (btn == BUTTON.LEFT) {											// 戻る
					mMissionPage--;
					setMissionLvComp();

					SoundManager.Play("srb_se_click");
				}
				else if (btn == BUTTON.RIGHT) {											// 進む
					mMissionPage++;
					setMissionLvComp();

					SoundManager.Play("srb_se_click");
				}
			}
			// ミッション全クリア
			else if (mMission == MISSION.ALLCOMP) {
				if (end || btn == BUTTON.CLOSE) {										// 閉じる
					// The all-clear window closes straight to the mission top once its front
					// animation has played in for over a second.
					if (mWinMissionAllCompFront.playLoop && mWinMissionAllCompFront.playInTime > 1.0f) {
						mMission = MISSION.TOP;
					}
				}
			}

			// ミッション詳細表示
			else if (mMissionDetail >= 0) {
				// mMissionDetail holds the missionIndexId of the open detail, or -1 when none is
				// open.
				if (end || btn == BUTTON.CLOSE) {										// 閉じる
					if (mWinMissionInfo.playAutomatically && !ProjectUtil.isAnimation(mWinMissionInfo)) {
						mMissionDetail = -1;
					}
				}
				else if (sel != null && sel.name == "Btn_sequence") {					// シートの見方
					chkMissionSequence(sel);
				}
			}

			// ミッション表示
			else if (mMission == MISSION.TOP) {

				// The mission tutorial is shown once, only while the current season is shown, and
				// it uses up that call's input.
				if(!mMissionOld && !DataManager.GetUserData().IsFinishSingleTutorial(UserData.SingleTutorial.ST_FirstGuildMission))
				{
					CmnWindow.GetInstance().SetCmnWindowInfoOpen(true, CmnWindowInfoOpen.NOW_SCENE.GUILD_MISSION);
					DataManager.GetUserData().EndSingleTutorial(UserData.SingleTutorial.ST_FirstGuildMission);
				}
				else
				if (end || btn == BUTTON.CLOSE) {										// 閉じる
					// Close takes effect only when mWinMission is already active.
					if (mWinMission.activeSelf) {
						mMission = MISSION.NONE;
					}
				}
				else if (btn == BUTTON.SWITCH) {										// 切り替え
					mMissionItem = !mMissionItem;
					chgMissionPanel();

					SoundManager.Play("srb_se_click");
				}
				else if (btn == BUTTON.CHANGE) {										// 前月
					// 今月データがない時は移動しない
					if (
                        (mMissionOld ? 
							mData.getGuildMissionManager().getCurrentSeason() :
							mData.getGuildMissionManager().getPrevSeason()
						) != null
                    ) {
                        // CHANGE swaps between the current and previous season only if the season
                        // being switched to exists. With mMissionOld set, the target is the
                        // current season.
                        mMissionOld = !mMissionOld;
					    setMissionInfo();

					    SoundManager.Play("srb_se_click");
                    }
				}
				else if (btn == BUTTON.LEFT) {											// 戻る
					mMissionPage--;
					setMissionPanel();

					SoundManager.Play("srb_se_click");
				}
				else if (btn == BUTTON.RIGHT) {											// 進む
					mMissionPage++;
					setMissionPanel();

					SoundManager.Play("srb_se_click");
				}
				else if (sel != null && sel.name.IndexOf("Tabbtn0") == 0) {				// レベルタブ
					// Level tab names carry the level after the seven-character prefix, so
					// "Tabbtn03" gives level 3. Changing level returns to page 1.
					int lv = int.Parse(sel.name.Substring(7));
					if (mMissionLevel != lv) {
						mMissionLevel = lv;
						mMissionPage = 1;
						setMissionLevel();

						SoundManager.Play("srb_se_click");
					}
				}
				else if (sel != null && sel.name.IndexOf("Panel0") == 0) {				// 詳細
					// Panel names carry a 1-based slot after the six-character prefix. The list
					// index is (page - 1) × panels per page + slot - 1. For example, page 2 with 4
					// panels and "Panel03" gives 4 + 2 = 6, shown as "7.". The detail opens only
					// if allMissionList has an entry whose ID matches the one found at that index.
					GuildMissionSeasonData gsd = mMissionOld ? mData.getGuildMissionManager().getPrevSeason() : mData.getGuildMissionManager().getCurrentSeason();

					GuildMissionLevelData glv = gsd == null ? null : gsd.missionLevelList.Find(item => item.mstData.level == mMissionLevel);
					if (glv != null) {
						int idx = (mMissionPage - 1) * mBtnMissionPanel.Length;
						if (idx < 0) idx = 0;
						idx += int.Parse(sel.name.Substring(6)) - 1;

						int mid = -1;
						if (idx >= 0 && idx < glv.missionList.Count) {
							mid = glv.missionList[idx].missionIndexId;
						}
						GuildMissionOneData itm = gsd.allMissionList.Find(item => item.missionIndexId == mid);
						if (itm != null) {
							mMissionDetail = mid;

							SoundManager.Play("srb_se_click");
							UILabel lbl = ProjectUtil.GetComponentFromObj<UILabel>(mWinMissionInfo.transform, "num_mission");
							lbl.text = (itm == null ? "0" : (idx + 1).ToString()) + ".";
						}
					}
				}
				else if (sel != null && sel.name == "Btn_sequence") {					// シートの見方
					chkMissionSequence(sel);
				}
			}

			// インフォメーション
			else if (mMission != MISSION.NONE) {
				// Reached with mMission INIT after MISSION requested the data. It rebuilds the
				// clear lists from the current season (s = 0) and the previous season (s = 1),
				// skipping a missing one.
				mMissionClear = new Dictionary<string, GuildMissionOneData>();
                mMissionLvComp = new Dictionary<string, GuildMissionLevelData>();

				// 期間表示
				UILabel term = ProjectUtil.GetComponentFromObj<UILabel>(mWinMissionAllComp.transform, "num_term");
				term.text = string.Empty;

				for (int s = 0; s < 2; s++) {
					GuildMissionSeasonData season = s == 0 ? mData.getGuildMissionManager().getCurrentSeason() : mData.getGuildMissionManager().getPrevSeason();
					if (season == null) {
						continue;
					}

					// 全クリア
					if (season.clearStatus == GuildMissionClearStatus.NOW_CLEAR && season.rewardStatus == GuildMissionRewardStatus.NOW_GET) {
						// Each fully cleared season whose reward was just granted adds a period
						// line, newline-separated and formatted with Japanese culture. A non-empty
						// result later selects the all-clear window.
						if (!string.IsNullOrEmpty(term.text)) {
							term.text += "\n";
						}
						term.text += "期間:";
						term.text += season.mstData.startTime.ToString("M月d日H:mm～", new CultureInfo("ja-JP"));
						term.text += season.mstData.endTime.ToString("M月d日H:mm", new CultureInfo("ja-JP"));
					}

					// Level keys join a season letter and the level, like "C-3" for current level
					// 3 or "P-3" for previous. Mission keys add a per-level counter: "C-3-1",
					// "C-3-2". Dictionary.Add throws on a repeated key, so levels must be unique
					// within a season.
					string head = (s == 0 ? "C" : "P") + "-";
					foreach (GuildMissionLevelData lvdata in season.missionLevelList) {
						string key = head + lvdata.mstData.level.ToString();

						// レベルクリア
						if (lvdata.clearStatus == GuildMissionClearStatus.NOW_CLEAR && lvdata.rewardStatus == GuildMissionRewardStatus.NOW_GET) {
							mMissionLvComp.Add(key, lvdata);
						}

						key += "-";
						int cnt = 0;
						foreach (GuildMissionOneData one in lvdata.missionList) {
							// ミッションクリア
							if (one.clearStatus == GuildMissionClearStatus.NOW_CLEAR && one.rewardStatus == GuildMissionRewardStatus.NOW_GET) {
								cnt++;
								mMissionClear.Add(key + cnt.ToString(), one);
							}
						}
					}
				}

				// クリアが残っているか
				mBtnMissionClearL.SetActive(mMissionClear.Count > 1);
				mBtnMissionClearR.SetActive(mMissionClear.Count > 1);
				mBtnMissionLvCompL.SetActive(mMissionLvComp.Count > 1);
				mBtnMissionLvCompR.SetActive(mMissionLvComp.Count > 1);

                // Shows the mission clear window when any mission was just cleared, otherwise goes
                // straight to the mission top. LVCOMP and ALLCOMP are reached only by closing
                // CLEAR and then LVCOMP.
                mMission = mMissionClear.Count > 0 ? MISSION.CLEAR : MISSION.TOP;

				// バッジ消灯
				ProjectUtil.findObj(mBtnMission, "badge").gameObject.SetActive(false);

				// Clears the new-clear badge in the joined guild's mineInfo as well as on the
				// button.
				GuildBaseData gbData = mData.getJoinGuildBaseData();
				if (gbData != null && gbData.mineInfo != null) gbData.mineInfo.guildMissionBadgeByNewClear = false;
			}

			// ギルドユーザー情報
			else if (!string.IsNullOrEmpty(mUserInfo)) {
				// mUserInfo holds the key of the member whose info popup is open, null or empty
				// when closed.
				if (end || btn == BUTTON.CLOSE) {										// 終了
					mUserInfo = null;
				}
				else if (btn == BUTTON.USERINFOCOMMENT) {								// コメント
					mUserEntry = true;

					SoundManager.Play("srb_se_click");
				}
				else if (btn == BUTTON.USERINFOHEROCHG) {								// ヒーロー
					chgid = userdata.heroIdByLobby;

					SoundManager.Play("srb_se_click");
				}
				else if (btn == BUTTON.USERINFOHEROINF) {								// ヒーロー情報

					FriendUserData fund = null;
					// Hero info opens only for a member found in mUser with guild data. The
					// character is built from that member's dispCharaData, and a protagonist ID
					// gets the member's user name.
					if (mUser.TryGetValue(mUserInfo, out fund) && fund.guildData != null) {
						SceneHeroInfoParam param = new SceneHeroInfoParam();

						// 表示ユーザーデータを踏まえた処理に修正
						UserCharaData chr = fund.guildData.dispCharaData;
						param.infoData = new CharData(ItemUtil.GetItemModel(chr.charaId) as CharBaseData, chr, DataManager.mCityParam);
						if (DataManager.CheckProtagonistId(param.infoData.id)) {
							param.infoData.charName = fund.userName;
						}

						param.isView = true;
						SceneManager.GetInstance().ActiveScene(typeof(SceneHeroInfo), param);

						SoundManager.Play("srb_se_click");
					}
				}
			}

			// 加入チュートリアル
			else if (!DataManager.GetUserData().IsFinishSingleTutorial(UserData.SingleTutorial.ST_JoinGuild)) {
				// After the popups, first-visit steps run once each: the join guide, then the
				// lobby tutorial window.
				mJoin = true;
				DataManager.GetUserData().EndSingleTutorial(UserData.SingleTutorial.ST_JoinGuild);
			}

			// ギルドのチュートリアル
			else if (!DataManager.GetUserData().IsFinishSingleTutorial(UserData.SingleTutorial.ST_FirstGuildLobby)) {
				CmnWindow.GetInstance().SetCmnWindowInfoOpen(true, CmnWindowInfoOpen.NOW_SCENE.GUILD_LOBBY);
				DataManager.GetUserData().EndSingleTutorial(UserData.SingleTutorial.ST_FirstGuildLobby);
			}

			// ギルド権限が変更されている？
			else if (PlayerPrefs.GetInt(PREFS_GUILD_ROLE) != (int)mRole) {

				// When the stored role differs from mRole, the preference is updated, and a
				// handover notice is shown if the player is now master. After the entry screen
				// stored 3, the first lobby visit passes through here once.
				PlayerPrefs.SetInt(PREFS_GUILD_ROLE, (int)mRole);
				if (mRole == GuildUserRole.MASTER) {	// マスター変更メッセージ
					string str = "マスター委譲により" + "\n" + "あなたがマスターになりました";
					CmnWindow.GetInstance().SetWindowContents(true, "マスター委譲", str, CmnWindow.BUTTON_TYPE.BUTTON_TYPE_OK, true);
				}
			}

			// 終了
			else if (end) {
				mNext = CmnMenu.MENU.HOME;
			}

			// ホーム
			else if (btn == BUTTON.HOME) {
				mNext = CmnMenu.MENU.HOME;

				SoundManager.Play("srb_se_click");
			}

			// ウィンドウ閉じる
			else if (mLogin) {
				// mLogin is cleared on the first free call, and if applications are waiting the
				// approval popup opens next.
				mLogin = false;

				// 承認
				if (mLstWinApproval.Count > 0) {
					mApprove = true;
				}
			}

			// ギルドタワー結果
			else if (mTowerResult < 0) {
				// A negative mTowerResult opens the result popup and clears isDispResult on the
				// player's tower info when it exists.
				mTowerResult = 1;
				if (userdata.mineInfo != null && userdata.mineInfo.tower != null) userdata.mineInfo.tower.isDispResult = false;
			}

			// ギルド出席
			else if (mAttend < 0) {
				// A negative mAttend sends the attendance request and plays the window animation
				// from time zero.
				mData.RequestUserActionAttend();
				mInit = -1;

				mAuthAttend.playOutTime = 0.0f;
				mAuthAttend.playInTime = mAuthAttend.playTime = 0.0f;
				mAttend = 1;
			}
			// 出席連打防止
			else if (btn == BUTTON.LOGIN) {
				// LOGIN reopens the attendance window without sending anything, setting all
				// animation times to the full duration instead of zero.
				mAuthAttend.playOutTime = mAuthAttend.duration;
				mAuthAttend.playInTime = mAuthAttend.playTime = mAuthAttend.duration;
				mAttend = 1;

				SoundManager.Play("srb_se_click");
			}

			// メンバをホスト側へ
			else if (btn == BUTTON.RELOAD) {
				// Every shown member slot except index 0 that is not already on the out clip
				// switches to it, with its out time set to the clip's duration. mMemberSlot and
				// mMemberItvl are then reset to 1 and 0.
				for (int i = 1; i < mMemIdx.Length; i++) {
					if (mMemIdx[i] >= 0 && mMemAuth[i].sourceClip != mClipCharOut) {
						mMemAuth[i].sourceClip = mClipCharOut;
						mMemAuth[i].playTime = 0.0f;
						mMemAuth[i].playOutTime = mMemAuth[i].duration;
					}
				}
				mMemberSlot = 1;
				mMemberItvl = 0;

				SoundManager.Play("srb_se_click");
			}

			// ギルドラウンドテーブル
			else if (btn == BUTTON.TABLE) {
				// Reloads joined-guild data before opening the round table settings.
				mData.RequestGetJoinGuildData(false, false, false);
				mInit = -1;
				mTableSetting = true;

				SoundManager.Play("srb_se_click");
			}

			// ギルド装備
			else if (btn == BUTTON.HERO) {
				mMode = MODE.HERO;
				mCheckChangeDay = false;

				SoundManager.Play("srb_se_click");
			}

			// メンバ勧誘
			else if (btn == BUTTON.INVITE) {
				// Inviting from the lobby is limited to master and sub-master in a normal guild.
				// It runs the recommended search and opens INVITE2, whose end returns to the
				// lobby.
				if (mRole == GuildUserRole.MASTER || mRole == GuildUserRole.SUB_MASTER) {
					if (!mLimited) {							// 期間限定では抜ける
						memberSearch();						// 自動検索
						mMode = MODE.INVITE2;
						mMemberTab = -1;
						mCheckChangeDay = false;

						SoundManager.Play("srb_se_click");
					}
				}
			}

			// ギルド履歴
			else if (btn == BUTTON.LIMITED) {
				if (mLimited) {
					CmnWindow.GetInstance().SetCmnWindowInfoOpen(true, CmnWindowInfoOpen.NOW_SCENE.GUILD_LIMITED);

					SoundManager.Play("srb_se_click");
				}
			}

			// 協力バトル
			else if (btn == BUTTON.MULTI) {
				SceneBattleSelectorParam param = new SceneBattleSelectorParam();
				param.state = mMultiActive ? BsConstans.JUMP_STATE.FOR_MULTI : BsConstans.JUMP_STATE.NORMAL;
				param.fromGuildChat = false;
				param.jumpQuestId = 0;
				param.isStamina = false;

				mNextSceneParam = param;
				mNext = CmnMenu.MENU.QUEST;

				SoundManager.Play("srb_se_click");
			}

			// ガチャ
			else if (btn == BUTTON.SHOP) {
				mNext = CmnMenu.MENU.SHOP;
				// Also sets the shop's jump category to 12 before leaving.
				CmnWindow.GetInstance().mJumpShopCategoryId = 12;

				SoundManager.Play("srb_se_click");
			}

			// ギルド情報へ
			else if (btn == BUTTON.MENU) {
				mMode = MODE.MENU;
				mCheckChangeDay = false;

				SoundManager.Play("srb_se_click");
			}

			// ギルド施設強化
			else if (btn == BUTTON.POWERUP) {
				mMode = MODE.POWERUP;
				mCheckChangeDay = false;

				SoundManager.Play("srb_se_click");
			}

			// ギルドパーティ編成
			else if (btn == BUTTON.PARTY) {
				// mReturn keeps the pressed button and mChgHero is reset to -1 for the hero spirit
				// scene.
				mNext = CmnMenu.MENU.HERO_SPIRIT;

				SceneHeroSpiritParam param = new SceneHeroSpiritParam();
				param.mode = SceneHeroSpiritParam.MODE.GUILD_PARTY;
				param.guild = (int)SceneHeroSpiritParam.GUILD_KIND.RAID;
				mNextSceneParam = param;
				mReturn = btn;
				mChgHero = -1;

				SoundManager.Play("srb_se_click");
			}

			// ギルドタワー or ギルド結果
			else if (btn == BUTTON.TOWER) {
                // With the result badge visible, TOWER shows guild results (mTowerResult 11).
                // Otherwise, with the tower badge visible, it enters the guild tower once the
                // tower party tutorial is done; before that it shows a prompt and sets
                // mFirstTowerParty, so the next free call opens party setup. With neither badge
                // shown, nothing happens.
                if (mBadgeMenuResult.activeSelf) {
					mTowerResult = 11;		// ギルド履歴

					SoundManager.Play("srb_se_click");
				}

				else if (mBadgeMenuTower.activeSelf) {
					if (DataManager.GetUserData().IsFinishSingleTutorial(UserData.SingleTutorial.ST_FirstTowerParty)) {
						SceneBattleSelectorParam param = new SceneBattleSelectorParam();
						param.state = BsConstans.JUMP_STATE.FOR_GUILD_TOWER;

						mNextSceneParam = param;
						mNext = CmnMenu.MENU.QUEST;

						SoundManager.Play("srb_se_click");
					}
					else {
						mFirstTowerParty = true;
						string str = "タワーをプレイする前に、";
						str += "\nタワー専用パーティを編成しましょう。";
						str += "\n\nタワーのパーティ編成へ移動します。";
						CmnWindow.GetInstance().SetWindowContents(true, "タワー", str, CmnWindow.BUTTON_TYPE.BUTTON_TYPE_OK, true);
					}
				}
			}

			// ギルドレイド
			else if (btn == BUTTON.RAID) {
				SceneBattleSelectorParam param = new SceneBattleSelectorParam();
				param.state = BsConstans.JUMP_STATE.FOR_GUILD_RAID;

				mNextSceneParam = param;
				mNext = CmnMenu.MENU.QUEST;

				SoundManager.Play("srb_se_click");
			}

			// ギルドミッション
			else if (btn == BUTTON.MISSION) {
				// MISSION sets INIT and asks the mission manager for data; the information branch
				// builds the windows on a later call.
				mMission = MISSION.INIT;
				mData.getGuildMissionManager().RequesOpenMissionWindow(mGuildId);
				mInit = -1;

				SoundManager.Play("srb_se_click");
			}

			// ギルド挨拶
			else if (btn == BUTTON.MESSAGE) {
				// Only the master can edit the greeting; for others the button does nothing.
				if (mRole == GuildUserRole.MASTER) {
					mMessageEdit = 1;

					SoundManager.Play("srb_se_click");
				}
			}

			// メンバー情報
			else if (sel != null && sel.name == "CharImage") {
				// Maps the touched character image to its slot by transform. A slot playing the
				// out clip is ignored. The member key is the text of the UILabel on the parent of
				// that slot's info object.
				for (int i = 0; i < mMemChar.Length; i++) {
					if (sel.transform == mMemChar[i].transform) {
						if (mMemAuth[i].sourceClip != mClipCharOut) {
							mUserInfo = mMemInfo[i].parent.GetComponent<UILabel>().text;

							SoundManager.Play("srb_se_click");
						}
						break;
					}
				}
			}
		}

		// ギルド承認
		else if (mMode == MODE.APPROVAL) {
			// Same actions as the lobby approval popup but on mLstApproval and mScrApproval, and
			// end returns to SETTING.
			if (end) {												// 終了
				mMode = MODE.SETTING;
			}
			else if (btn == BUTTON.REFUSE) {						// 拒否
				if (mGuildId  > 0 && mLstApproval.Count > 0) {
					List<string> fid = new List<string>();

					foreach (Transform child in mLstApproval) {
						fid.Add(child.name);
					}

					mData.RequestActionDeleteRequestByGuild(mGuildId, fid);
					mInit = -2;

					SoundManager.Play("srb_se_click");
				}
			}
			else if (sel != null && sel.name == "Btn01" && sel.parent != null && sel.parent.parent == mScrApproval.transform) {	// 承認
				if (mGuildId > 0) {
					mData.RequestActionJoinAcceptByGuild(mGuildId, sel.parent.name);	// 加入
					mInit = -2;

					SoundManager.Play("srb_se_click");
				}
			}
			else if (sel != null && sel.name == "Btn02" && sel.parent != null && sel.parent.parent == mScrApproval.transform) {	// 削除
				if (mGuildId > 0) {
					List<string> fid = new List<string>();
					fid.Add(sel.parent.name);

					mData.RequestActionDeleteRequestByGuild(mGuildId, fid);	// 承認/削除
					mInit = -2;

					SoundManager.Play("srb_se_click");
				}
			}
		}

		// ギルドメニュー
		else if (mMode == MODE.MENU) {

			// 検索中？
			if (mGldSearch) {
				decideGuildSearch(end, btn, sel);
			}

			// ギルドメンバランキング？
			else if (mMemRanking) {
				if (end || btn == BUTTON.CLOSE) {							// 終了
					mMemRanking = false;
				}
				else if (sel != null && sel.name.IndexOf("Btn0") == 0) {	// ボタン
					// Ranking buttons carry a digit at index 4: "Btn01" gives type 0, "Btn03" type
					// 2.
					mMemRankingTyp = sel.name[4] - '1';
					setRankingMember();

					SoundManager.Play("srb_se_click");
				}
			}

			// ギルドランキング？
			else if (mGldRanking) {
				if (end || btn == BUTTON.CLOSE) {							// 終了
					mGldRanking = false;
				}
				else if (sel != null && sel.name.IndexOf("Btn0") == 0) {	// ボタン
					mGldRankingTyp = sel.name[4] - '1';
					setRankingGuild();

					SoundManager.Play("srb_se_click");
				}
				else if (mEventRanking) {									// イベントランキング
					// Reached when GLDRANK was forced by the event ranking. Type 3 is used when
					// the event list has rows, otherwise 0, and the flag is cleared so the forced
					// buttons stop.
					mGldRankingTyp = mLstRankingGuildEvent.Count > 0 ? 3 : 0;
					setRankingGuild();
					mEventRanking = false;

					SoundManager.Play("srb_se_click");
				}
			}

			// 終了
			else if (end) {
				mMode = MODE.LOBBY;
				mCheckChangeDay = false;
			}

			// 検索
			else if (btn == BUTTON.SEARCH) {
				mGldSearch = true;

				SoundManager.Play("srb_se_click");
			}

			// メンバ
			else if (btn == BUTTON.MEMBER) {
				mMode = MODE.MEMBER;

				SoundManager.Play("srb_se_click");
			}

			// メンバランキング
			else if (btn == BUTTON.MEMRANK) {
				mMemRanking = true;

				SoundManager.Play("srb_se_click");
			}

			// ギルドランキング
			else if (btn == BUTTON.GLDRANK) {
				mGldRanking = true;

				SoundManager.Play("srb_se_click");
			}

			// 設定
			else if (btn == BUTTON.SETTING) {
				mMode = MODE.SETTING;

				SoundManager.Play("srb_se_click");
			}
		}

		// 検索
		else if (mMode == MODE.SEARCH) {

			// 検索中？
			if (mGldSearch) {
				decideGuildSearch(end, btn, sel);
			}

			// ギルド情報表示中？
			else if (mGuildInfo > 0) {
				if (end || btn == BUTTON.CLOSE) {										// ウィンドウ閉じる
					mGuildInfo = 0;
				}
				else if (btn == BUTTON.YES) {
					if (mGuildInfoType == 0) {											// リクエスト
						mData.RequestActionRequestJoinByUser(mGuildInfo);
						mInit = -5;

						SoundManager.Play("srb_se_click");
					}
					mGuildInfo = 0;
				}
			}

			// 終了
			else if (end) {
				// Ending search returns to the guild menu for a member and to the entry screen
				// otherwise.
				mMode = mData.isJoinGuild() ? MODE.MENU : MODE.ENTRY;
			}

			// 検索
			else if (btn == BUTTON.SEARCH) {
				mGldSearch = true;

				SoundManager.Play("srb_se_click");
			}

			// 検索結果
			else if (sel != null && sel.name == "Btn_ok" && sel.parent != null) {
				if (sel.parent.parent == mScrSearch.transform) {					// 検索
					// A member opening details from search gets type 11, for which the YES branch
					// above sends nothing. A non-member gets type 0 and can request to join.
					mGuildInfoType = mData.isJoinGuild() ? 11 : 0;
				}
				else {
					mGuildInfoType = -1;
				}

				if (mGuildInfoType >= 0) {
					mGuildInfo = int.Parse(sel.parent.name);
					mData.RequestGetUserListByChoiceGuild(mGuildInfo);
					mInit = -1;

					SoundManager.Play("srb_se_click");
				}
			}
		}

		// メンバ
		else if (mMode == MODE.MEMBER) {

			// 強制脱退
			if (mRemove) {
				// The confirm dialogs answer on the next call. YES sends the removal or master
				// handover for mMemberSetting; any other answer just cancels. Both paths clear the
				// selection.
				if (btn == BUTTON.YES) {
					mData.RequestActionDefectionByGuild(mGuildId, mMemberSetting);
					mInit = -2;
				}

				mMemberSetting = null;
				mRemove = false;
			}

			// マスター委譲
			else if (mTransfer) {
				if (btn == BUTTON.YES) {
					mData.RequestActionRoleChange(GuildBasicManager.RoleChangeType.ExchangeMasterByMaster, mGuildId, mMemberSetting);
					mInit = -2;
				}

				mMemberSetting = null;
				mTransfer = false;
			}

			// メンバー操作
			else if (!string.IsNullOrEmpty(mMemberSetting)) {
				if (end || btn == BUTTON.CLOSE) {					// 終了
					mMemberSetting = null;
				}
				else if (btn == BUTTON.MEMBERREMOVE) {				// 強制脱退
					FriendUserData fund = null;
					if (mGuildId > 0 && mUser.TryGetValue(mMemberSetting, out fund)) {
						string str = "以下のメンバーを脱退させます" + "\n" + "よろしいですか";
						str += "\n\n名前：";
						str += fund.userName;

						mRemove = true;
						CmnWindow.GetInstance().SetWindowContents(true, "強制脱退", str, CmnWindow.BUTTON_TYPE.BUTTON_TYPE_YES_NO, true);

						SoundManager.Play("srb_se_click");
					}
				}
				else if (btn == BUTTON.MEMBERSUB) {					// 降格/副委譲
					FriendUserData fund = null;
					GuildBasicManager.RoleChangeType typ;
					if (mGuildId > 0 && mUser.TryGetValue(mMemberSetting, out fund)) {
						// MEMBERSUB promotes a plain member to sub-master and demotes anyone else.
						// The member must be found in mUser.
						if (fund.guildData != null && fund.guildData.role == GuildUserRole.MEMBER) {	// 副委譲
							typ = GuildBasicManager.RoleChangeType.Member2SumMastar;
						}
						else {											// 降格
							typ = GuildBasicManager.RoleChangeType.SumMastar2Member;
						}

						mData.RequestActionRoleChange(typ, mGuildId, mMemberSetting);
						mInit = -2;

						mMemberSetting = null;

						SoundManager.Play("srb_se_click");
					}
				}
				else if (btn == BUTTON.MEMBERMASTER) {				// マスター委譲
					FriendUserData fund = null;
					if (mGuildId > 0 && mUser.TryGetValue(mMemberSetting, out fund)) {
						string str = "以下のメンバーにマスターを譲ります" + "\n" + "よろしいですか";
						str += "\n" + "※自分はサブマスターになります";
						str += "\n\n名前：";
						str += fund.userName;

						mTransfer = true;
						CmnWindow.GetInstance().SetWindowContents(true, "マスター委譲", str, CmnWindow.BUTTON_TYPE.BUTTON_TYPE_YES_NO, true);

						SoundManager.Play("srb_se_click");
					}
				}
			}

			// フレンド申請中
			else if (mFriendApply) {
				// Waits until the friend request has a nonzero response and no window is open,
				// then reports it. Each known status picks its message; any other nonzero status
				// keeps the not-found text.
				if (DataManager.GetFriendAllData().responseStatus != 0 && !CmnWindow.GetInstance().isActive()) {			// モーダル終了

					string str = "該当するメンバーが見つかりませんでした";

					if (DataManager.GetFriendAllData().responseStatus == 1) {
						str = "フレンド申請をおこないました";
					}
					else if (DataManager.GetFriendAllData().responseStatus == 7) {
						str = "自分自身を申請することはできません";
					}
					else if (DataManager.GetFriendAllData().responseStatus == 6) {
						str = "既にフレンドです";
					}
					else if (DataManager.GetFriendAllData().responseStatus == 4) {
						str = "既に申請済みです";
					}
					else if (DataManager.GetFriendAllData().responseStatus == 3) {
						str = "フレンド数が上限のため" + "\n" + "申請できませんでした";
					}
					else if (DataManager.GetFriendAllData().responseStatus == 8) {
						str = "相手のフレンド数が上限のため" + "\n" + "申請できませんでした";
					}

					CmnWindow.GetInstance().SetWindowContents(true, "フレンド申請", str, CmnWindow.BUTTON_TYPE.BUTTON_TYPE_OK, true);
					mFriendApply = false;
				}
			}

			// フレンド申請確認中
			else if (!string.IsNullOrEmpty(mFriend)) {
				// mFriend holds the target's friend ID until the confirm dialog is answered; only
				// YES sends the request.
				if (btn == BUTTON.YES) {
					DataManager.SetFriendOfferRequest(mFriend);
					mFriendApply = true;
				}
				mFriend = null;
			}

			// ギルド権限が変更されている？
			else if (PlayerPrefs.GetInt(PREFS_GUILD_ROLE) != (int)mRole) {
				PlayerPrefs.SetInt(PREFS_GUILD_ROLE, (int)mRole);
			}

			// ギルドメニュー
			else if (end) {
				mMode = MODE.MENU;
			}

			// ソート切替
			else if(btn == BUTTON.SORT) {
				// Each press advances: ROLE, TIME, RANK, POWER, ATTEND, then back to ROLE. Only
				// master and sub-master get ATTEND; other members get ROLE there.
				mSortMember = (mSortMember == SORT.ROLE ? SORT.TIME :
								mSortMember == SORT.TIME ? SORT.RANK :
								mSortMember == SORT.RANK ? SORT.POWER :
								mSortMember == SORT.POWER ? SORT.ATTEND : SORT.ROLE);
				if (mSortMember == SORT.ATTEND && mRole != GuildUserRole.MASTER && mRole != GuildUserRole.SUB_MASTER) {
					mSortMember = SORT.ROLE;
				}

				// The sort is saved as its enum value plus 100 when mSortMemberUp is set, so a
				// sort whose value is 2 is stored as 102.
				int dt = (int)mSortMember;
				if (mSortMemberUp) {
					dt += 100;
				}
				PlayerPrefs.SetInt(PREFS_SORT_MEMBER, dt);

				sortMember();

				SoundManager.Play("srb_se_click");
			}
			// ソート昇降
			else if(btn == BUTTON.SORTDIR) {
				mSortMemberUp = !mSortMemberUp;
				int dt = (int)mSortMember;
				if (mSortMemberUp) {
					dt += 100;
				}
				PlayerPrefs.SetInt(PREFS_SORT_MEMBER, dt);

				sortMember();

				SoundManager.Play("srb_se_click");
			}

			// メンバ操作
			else if (sel != null && sel.name == "Btn02" && sel.parent != null && sel.parent.parent == mScrMember[4].transform) {  // メンバ
				// Rows in mScrMember[4]: Btn02 selects the member for the operation popup, and
				// Btn01 asks to send a friend request.
				mMemberSetting = sel.parent.name;

				SoundManager.Play("srb_se_click");
			}
			// フレンド申請
			else if (sel != null && sel.name =="Btn01" && sel.parent !=null && sel.parent.parent == mScrMember[4].transform) {
				FriendUserData fund = null;
				if (mUser.TryGetValue(sel.parent.name, out fund)) {
					mFriend = fund.friendId;

					string str = "以下のメンバーにフレンド申請します" + "\n" + "よろしいですか";
					str += "\n\n名前：";
					str += fund.userName;

					CmnWindow.GetInstance().SetWindowContents(true, "フレンド申請", str, CmnWindow.BUTTON_TYPE.BUTTON_TYPE_YES_NO, true);

					SoundManager.Play("srb_se_click");
				}
			}
		}

		// ギルド装備
		else if (mMode == MODE.HERO) {

			// ギルドラウンドテーブル設定表示中？
			if (mTableSetting) {

				if (!DataManager.GetUserData().IsFinishSingleTutorial(UserData.SingleTutorial.ST_FirstGuildTable)) {
					CmnWindow.GetInstance().SetCmnWindowInfoOpen(true, CmnWindowInfoOpen.NOW_SCENE.GUILD_ROUNDTABLE);
					DataManager.GetUserData().EndSingleTutorial(UserData.SingleTutorial.ST_FirstGuildTable);
				}
				else if (end || btn == BUTTON.CLOSE) {								// 終了
					if (mTableSettingHero < 0) {
						mTableSetting = false;
					}
					else {
						mTableSettingHero = -1;
					}
				}
				else if (btn == BUTTON.HERO) {										// 装備
					mTableSetting = false;
					mTableSettingHero = -1;

					SoundManager.Play("srb_se_click");
				}
				else if (sel != null && sel.parent != null && sel.parent.parent == mWinTblSetHero) {	// ドット
					mTableSettingHero = int.Parse(sel.parent.name);

					SoundManager.Play("srb_se_click");
				}
			}

			// 終了
			else if (end) {
				mMode = MODE.LOBBY;
				mCheckChangeDay = false;
			}

			// ヒーロー変更
			else if(btn == BUTTON.HEROTOWER || btn == BUTTON.HEROLOBBY || btn == BUTTON.HEROBUFF) {
				// Picks the hero slot to change. The scene switch happens after the dispatch, with
				// the guild kind chosen from the same button.
				if (btn == BUTTON.HEROTOWER) {
					chgid = userdata.heroIdByTower;
				}
				else if (btn == BUTTON.HEROLOBBY) {
					chgid = userdata.heroIdByLobby;
				}
				else if (btn == BUTTON.HEROBUFF) {
					chgid = userdata.heroIdByBuff;
				}
			}

			// ギルドラウンドテーブル設定
			else if (btn == BUTTON.TABLE) {
				mData.RequestGetJoinGuildData(false, false, false);
				mInit = -1;
				mTableSetting = true;

				SoundManager.Play("srb_se_click");
			}
		}

		// 設定
		else if (mMode == MODE.SETTING) {

			// 脱退
			if (mLeave) {
				// Leaving is sent only on YES. The master's notice is OK-only, and OK maps to NO,
				// so it never sends.
				if (btn == BUTTON.YES) {
					mData.RequestActionDefectionByUser(mGuildId);
					mInit = -1;
					mMode = MODE.LEAVE;
				}
				mLeave = false;
			}

			// 解散
			else if (mBreakup > 2) {
				// Dismantling is a three-step confirm kept in mBreakup. BREAKUP sets 1 with the
				// first dialog, and YES moves to 2 while any other answer resets to 0. At 2 the
				// second dialog is shown once the first has closed, setting 3. At 3 only YES sends
				// the dismantle. A non-master sees an OK-only notice, which resets to 0.
				if (btn == BUTTON.YES){
					mData.RequestActionDismantleGuild(mGuildId);
					mInit = -1;
					mMode = MODE.BREAKUP;
				}
				mBreakup = 0;
			}
			else if (mBreakup > 1) {
				if (!CmnWindow.GetInstance().isActive()) {
					string str = "この操作は取り消せません";
					str += "\n" + "本当によろしいですか";

					CmnWindow.GetInstance().SetWindowContents(true, "ギルド解散", str, CmnWindow.BUTTON_TYPE.BUTTON_TYPE_YES_NO, true);
					mBreakup = 3;
				}
			}
			else if (mBreakup > 0) {
				if (btn == BUTTON.YES) {
					mBreakup = 2;
				}
				else {
					mBreakup = 0;
				}
			}
			// マスター立候補
			else if (mCandi) {
				if (btn == BUTTON.YES && mGuildId > 0) {
					// Candidacy looks up the current master's friend ID in the member list and
					// sends the exchange only if one is found and it is not the player. Role 1 is
					// then stored at once.
					string fid = string.Empty;
					List<FriendUserData> list = mData.getJoinGuildMemberList();

					foreach (FriendUserData fdat in list) {
						if (fdat.guildData != null && fdat.guildData.role == GuildUserRole.MASTER) {
							fid = fdat.friendId;
							break;
						}
					}

					if (!string.IsNullOrEmpty(fid) && fid != DataManager.GetUserData().friendId) {
						mData.RequestActionRoleChange(GuildBasicManager.RoleChangeType.ExchangeMasterByMember, mGuildId, fid);
						mInit = -1;
						mMode = MODE.INIT;

						PlayerPrefs.SetInt(PREFS_GUILD_ROLE, 1);		// マスター
					}
				}
				mCandi = false;
			}
			// 終了
			else if (end) {
				mMode = MODE.MENU;
			}

			// 脱退
			else if (btn == BUTTON.LEAVE) {
				if (mGuildId > 0) {

					// The notice differs for the master and, for others, for a limited guild.
					// mLeave is set in every case, so the answer is read on the next call.
					if (mRole == GuildUserRole.MASTER) {
						string str = "マスターはギルドを脱退することはできません";
						str += "\n\n他のメンバーにマスターを委譲してから" + "\n" + "脱退してください";

						CmnWindow.GetInstance().SetWindowContents(true, "脱退", str, CmnWindow.BUTTON_TYPE.BUTTON_TYPE_OK, true);
					}
					else {
						string str = "所属しているギルドから脱退します" + "\n" + "よろしいですか";
						str += "\n\n※所持しているギルドストーンは無くなります";
						if (mLimited) {
							str += "\n※自分のタワー進行状況はリセットされますが" + "\n" + "　タワーコストは一部引き継がれます";
							str += "\n※脱退当日は期間限定ギルドへ加入できません" + "\n" + "　ただし、通常ギルドには加入できます";
						}
						else {
							str += "\n※自分のタワーの進行状況がリセットされます";
							str += "\n※脱退した日はギルド作成と加入ができません";
						}
						CmnWindow.GetInstance().SetWindowContents(true, "脱退", str, CmnWindow.BUTTON_TYPE.BUTTON_TYPE_YES_NO, true);
					}

					mLeave = true;

					SoundManager.Play("srb_se_click");
				}
			}

			// 解散
			else if (btn == BUTTON.BREAKUP) {
				if (mGuildId > 0) {
					if (mRole == GuildUserRole.MASTER) {
						string str = "ギルドを解散させます" + "\n" + "よろしいですか";
						str += "\n\n※所持しているギルドストーンは無くなります";
						str += "\n※自分のタワーの進行状況がリセットされます";
						str += "\n※解散した日はギルド作成と加入ができません";

						CmnWindow.GetInstance().SetWindowContents(true, "ギルド解散", str, CmnWindow.BUTTON_TYPE.BUTTON_TYPE_YES_NO, true);
					}
					else {
						string str = "マスター以外は解散できません";

						CmnWindow.GetInstance().SetWindowContents(true, "ギルド解散", str, CmnWindow.BUTTON_TYPE.BUTTON_TYPE_OK, true);
					}

					mBreakup = 1;

					SoundManager.Play("srb_se_click");
				}
			}

			// 編集
			else if (btn == BUTTON.EDIT) {
				if (mRole == GuildUserRole.MASTER) {
					mMode = MODE.EDIT;

					SoundManager.Play("srb_se_click");
				}
			}

			// 招待承認
			else if (btn == BUTTON.APPROVAL) {
				if (mRole == GuildUserRole.MASTER || mRole == GuildUserRole.SUB_MASTER) {
					mMode = MODE.APPROVAL;

					SoundManager.Play("srb_se_click");
				}
			}

			// 招待
			else if (btn == BUTTON.INVITE) {
				if (mRole == GuildUserRole.MASTER || mRole == GuildUserRole.SUB_MASTER) {
					if (!mLimited) {							// 期間限定では抜ける
						memberSearch();						// 自動検索
						mMode = MODE.INVITE;
						mMemberTab = -1;

						SoundManager.Play("srb_se_click");
					}
				}
			}

			// サブマスター
			else if (btn == BUTTON.SUBMASTER) {
				if (!mLimited) {
					// Toggles the flag locally and sends the whole userdata; this is skipped in a
					// limited guild.
					userdata.disableSubMaster = !userdata.disableSubMaster;
					mData.RequestUpdateGuildUserData(userdata);
					mInit = -1;

					SoundManager.Play("srb_se_click");
				}
			}

			// アクティビティ
			else if (btn == BUTTON.ACTIVITY) {
				userdata.disableActivityWrite = !userdata.disableActivityWrite;
				mData.RequestUpdateGuildUserData(userdata);
				mInit = -1;

				SoundManager.Play("srb_se_click");
			}

			// 立候補
			else if (btn == BUTTON.CANDI) {
				if (mGuildId > 0 && !mLimited) {
					string str = "マスターが長期間ログインしていません";
					str += "\n\n代わりにギルドのマスターになりますか？";

					CmnWindow.GetInstance().SetWindowContents(true, "マスター立候補", str, CmnWindow.BUTTON_TYPE.BUTTON_TYPE_YES_NO, true);
					mCandi = true;

					SoundManager.Play("srb_se_click");
				}
			}
		}

		// 勧誘
		else if (mMode == MODE.INVITE || mMode == MODE.INVITE2) {

			// 検索
			if (mMemSearch) {
				if (end || btn == BUTTON.CLOSE) {						// 終了
					mMemSearch = false;
				}
				else if (btn == BUTTON.SEARCH) {						// 一覧
					memberSearch();
					mMemSearch = false;

					SoundManager.Play("srb_se_decide");
				}
				else if (sel != null && sel.name.IndexOf("Btn_0") == 0 && sel.parent != null && sel.parent.name == "TowerLv") {		// タワー
					// Filter buttons under TowerLv, Rank and TotalPower read a digit at index 5,
					// so "Btn_02" gives 1. The click plays only when the value changes.
					int t_r = mMemSearchTlv;

					mMemSearchTlv = sel.name[5] - '1';
					if (t_r != mMemSearchTlv) {
						SoundManager.Play("srb_se_click");
					}
				}
				else if (sel != null && sel.name.IndexOf("Btn_0") == 0 && sel.parent != null && sel.parent.name == "Rank") {				// PLランク
					int t_r = mMemSearchRank;

					mMemSearchRank = sel.name[5] - '1';
					if (t_r != mMemSearchRank) {
						SoundManager.Play("srb_se_click");
					}
				}
				else if (sel != null && sel.name.IndexOf("Btn_0") == 0 && sel.parent != null && sel.parent.name == "TotalPower") {		// 戦力
					int t_r = mMemSearchPower;

					mMemSearchPower = sel.name[5] - '1';
					if (t_r != mMemSearchPower) {
						SoundManager.Play("srb_se_click");
					}
				}
			}

			// 終了
			else if (end) {
				mMode = mMode == MODE.INVITE ? MODE.SETTING : MODE.LOBBY;
			}

			// タブボタン
			else if (sel != null && sel.name.IndexOf("TabBtn_") == 0) {
				int id = -1;
				for (int i = 0; i < mTglMember.Length; i++) {
					if (mTglMember[i].transform == sel) {
						id = i;
						break;
					}
				}

				// The ID search toggle is checked separately from mTglMember and sets tab 5
				// directly. If it is not in mTglMember, id stays -1 and tab 5 is kept.
				if (mTglMemberIdSearch.transform == sel) {
					mMemberTab = 5;
				}

				if (id >= 0 && id != mMemberTab) {
					mMemberTab = id;

					SoundManager.Play("srb_se_click");
				}
			}

			// 検索
			else if (btn == BUTTON.SEARCH) {
				if (mMemberTab == 1) {									// 条件開始
					mMemSearch = true;

					SoundManager.Play("srb_se_click");
				}
				else if (mMemberTab == 5) {								// ＩＤ検索開始
					// With an empty input, the last searched ID is restored into the input and
					// label. Otherwise it becomes mIdSearch and is searched, unless it is the
					// player's own ID.
					if (string.IsNullOrEmpty(mInpIdSearch.value)) {
						mInpIdSearch.value = mLblIdSearch.text = mIdSearch;
					}
					else {
						string str = mInpIdSearch.value;
						mLblIdSearch.text = mIdSearch = str;

						if (mIdSearch == DataManager.GetUserData().friendId) {
							CmnWindow.GetInstance().SetWindowContents(true, "ＩＤ検索", "自分自身を検索することはできません", CmnWindow.BUTTON_TYPE.BUTTON_TYPE_OK, true);
						}
						else {
							mData.RequestSearchUserByFriendId(mIdSearch);
							mInit = -3;

							SoundManager.Play("srb_se_click");
						}
					}
				}
			}

			// ソート切替
			else if(btn == BUTTON.SORT) {
				// Cycles TOWER, RANK, POWER, and any other value restarts at TOWER. It is saved
				// like the member sort, plus 100 when mSortSearchUp is set.
				mSortSearch = (mSortSearch == SORT.TOWER ?	SORT.RANK :
								mSortSearch == SORT.RANK ?	SORT.POWER :
								SORT.TOWER);
				int dt = (int)mSortSearch;
				if (mSortSearchUp) {
					dt += 100;
				}
				PlayerPrefs.SetInt(PREFS_SORT_SEARCH, dt);

				sortSearch();

				SoundManager.Play("srb_se_click");
			}
			// ソート昇降
			else if(btn == BUTTON.SORTDIR) {
				mSortSearchUp = !mSortSearchUp;
				int dt = (int)mSortSearch;
				if (mSortSearchUp) {
					dt += 100;
				}
				PlayerPrefs.SetInt(PREFS_SORT_SEARCH, dt);

				sortSearch();

				SoundManager.Play("srb_se_click");
			}

			// 勧誘
			else if (sel != null && sel.name == "Btn01" && sel.parent != null) {
				// Invite rows come from the recommended, search, friend and ID search lists. The
				// target must be in mUser with guild data that allows requests. Rows in
				// mScrMember[2] withdraw an invitation instead.
				if (sel.parent.parent == mScrMember[0].transform ||							// オススメ
					sel.parent.parent == mScrMember[1].transform ||							// 検索
					sel.parent.parent == mScrMember[3].transform ||							// フレンド
					sel.parent.parent == mScrMemberIdSearch) {								// ＩＤ検索
					FriendUserData fund = null;
					if (mGuildId > 0 && mUser.TryGetValue(sel.parent.name, out fund)) {
						if (fund.guildData == null || fund.guildData.isRequestGuildDisable) {
							CmnWindow.GetInstance().SetWindowContents(true, "勧誘", "指定ユーザーがギルド加入条件を満たしてません", CmnWindow.BUTTON_TYPE.BUTTON_TYPE_OK, true);
						}
						else {
							mData.RequestActionRequestJoinByGuild(mGuildId, sel.parent.name);	// 勧誘
							mInit = -4;

							SoundManager.Play("srb_se_click");
						}
					}
				}
				else if (sel.parent.parent == mScrMember[2].transform) {					// 削除
					if (mGuildId > 0) {
						List<string> fid = new List<string>();
						fid.Add(sel.parent.name);

						mData.RequestActionDeleteRequestByGuild(mGuildId, fid);	// 招待削除
						mInit = -2;

						SoundManager.Play("srb_se_click");
					}
				}
			}
		}

		// パワーアップ
		else if (mMode == MODE.POWERUP) {
			// 結果
			if (mPwrupRslt != GuildFacilityId.NONE) {
				if (end || btn == BUTTON.CLOSE) {							// 終了閉じる
					// 次ステップあるなら押したら次に
					// ステップ終わりなら閉じる
					if (mPwrupItemRslt < mPwrupItem) {
						mPwrupItemRslt = mPwrupItem;
					}
					else {
						mPwrupRslt = GuildFacilityId.NONE;
					}
				}
			}
			// 確認
			else if (mPwrupConfirm) {
				if (btn == BUTTON.YES) {									// はい
					// Any answer ends the confirm. YES sends the upgrade with mPwrupItem items and
					// keeps the facility in mPwrupRslt for the result view.
					mData.RequestActionGrowFacility(mGuildId, mPwrup, mPwrupItem);
					mInit = -1;
					mPwrupRslt = mPwrup;
				}
				mPwrupConfirm = false;
				mPwrup = GuildFacilityId.NONE;
			}
			// 選択中
			else if (mPwrup != GuildFacilityId.NONE) {
				bool flag = false;
				if (end || btn == BUTTON.CLOSE) {							// 終了閉じる
					mPwrup = GuildFacilityId.NONE;
				}
				else if (btn == BUTTON.PWRUPOK) {							// 決定
					mPwrupConfirm = true;
					CmnWindow.GetInstance().SetCmnWindowUseOpen(true, 20012, mPwrupItemOwn, mPwrupItem, "確認", "以下のアイテムを使用して施設を強化します。\nよろしいですか？", false);

					SoundManager.Play("srb_se_click");
				}
				else if (btn == BUTTON.MIN) {								// 最小
					if (mPwrupItem > 1) {
						mPwrupItem = 1;

						SoundManager.Play("srb_se_click");
					}
					flag = true;
				}
				else if (btn == BUTTON.MINUS100) {							// -100
					if (mPwrupItem > 1) {
						// Minus 100 clamps at 1: 150 becomes 50, and 80 becomes 1.
						mPwrupItem -= 100;
						if (mPwrupItem < 1) mPwrupItem = 1;

						SoundManager.Play("srb_se_click");
					}
					flag = true;
				}
				else if (btn == BUTTON.MINUS) {								// -
					if (mPwrupItem > 1) {
						mPwrupItem--;

						SoundManager.Play("srb_se_click");
					}
					flag = true;
				}
				else if (btn == BUTTON.PLUS) {								// ＋
					if (mPwrupItem < mPwrupItemMax) {
						mPwrupItem++;

						SoundManager.Play("srb_se_click");
					}
					flag = true;
				}
				else if (btn == BUTTON.PLUS100) {							// +100
					if (mPwrupItem < mPwrupItemMax) {
						// Plus 100 clamps at mPwrupItemMax: with a max of 250, 180 becomes 250.
						mPwrupItem += 100;
						if (mPwrupItem > mPwrupItemMax) mPwrupItem = mPwrupItemMax;

						SoundManager.Play("srb_se_click");
					}
					flag = true;
				}
				else if (btn == BUTTON.MAX) {								// 最大
					if (mPwrupItem < mPwrupItemMax) {
						mPwrupItem = mPwrupItemMax;

						SoundManager.Play("srb_se_click");
					}
					flag = true;
				}
				else {														// スライダー
					// Any other input, including none, re-reads the slider. The count is value ×
					// max, truncated and clamped to 1..max; with max 250 and value 0.5 this gives
					// 125.
					if ((mPwrupItem = (int)(mSldPwrupItem.value * mPwrupItemMax)) < 1) {
						mPwrupItem = 1;
					}
					else if (mPwrupItem > mPwrupItemMax) {
						mPwrupItem = mPwrupItemMax;
					}
				}

				if (flag) {
					// After a button change the slider moves to (count + 0.5) / max, the middle of
					// that count's range, so truncating back gives the same count. For example,
					// 125 gives 0.502, and 0.502 × 250 = 125.5 truncates to 125. A max of 0 sets
					// 0.
					mSldPwrupItem.value = mPwrupItemMax > 0 ? (mPwrupItem + 0.5f) / mPwrupItemMax : 0.0f;
				}
			}

			// 施設強化チュートリアル
			else if (!DataManager.GetUserData().IsFinishSingleTutorial(UserData.SingleTutorial.ST_FirstGuildPowerup)) {
				CmnWindow.GetInstance().SetCmnWindowInfoOpen(true, CmnWindowInfoOpen.NOW_SCENE.GUILD_ENFORCE);
				DataManager.GetUserData().EndSingleTutorial(UserData.SingleTutorial.ST_FirstGuildPowerup);
			}
			// 終了
			else if (end) {
				mMode = MODE.LOBBY;
				mCheckChangeDay = false;
			}

			// 体力力強化
			else if (btn == BUTTON.PWRUPHP) {
				mPwrup = GuildFacilityId.HP;

				SoundManager.Play("srb_se_click");
			}

			// 物理防御補強
			else if (btn == BUTTON.PWRUPPYSIC) {
				mPwrup = GuildFacilityId.PHYSICS;

				SoundManager.Play("srb_se_click");
			}

			// 魔法防御補強
			else if (btn == BUTTON.PWRUPMAGIC) {
				mPwrup = GuildFacilityId.MAGIC;

				SoundManager.Play("srb_se_click");
			}
		}

		// 未所属
		else if (mMode == MODE.INDEPEND || mMode == MODE.LEAVE || mMode == MODE.BREAKUP) {

			// The first free call shows a not-in-guild, left or dissolved notice and sets mHome;
			// once it is answered, the next call goes home. Every call in these modes also clears
			// all popup state below, so no other window stays open.
			if (mHome) {
				mNext = CmnMenu.MENU.HOME;
			}
			else if (!CmnWindow.GetInstance().isActive()) {
				// 未所属
				string ttl = "エラー";
				string txt = "現在、ギルドに所属していません";

				if (mMode == MODE.LEAVE) {
					ttl = "脱退";
					txt = "ギルドから脱退しました";
				}

				if (mMode == MODE.BREAKUP) {
					ttl = "ギルド解散";
					txt = "ギルドを解散させました";
				}

				txt += "\n\nホームに戻ります";

				CmnWindow.GetInstance().SetWindowContents(true, ttl, txt, CmnWindow.BUTTON_TYPE.BUTTON_TYPE_OK, true);

				mHome = true;
			}

			// 全被ウィンドウ閉じる
			mGuildInfo = 0;				// ギルド情報
			mGldSearch = false;			// ギルド検索
			mNameEntry = mCommentEntry = false;
			mJoin = false;				// 加入
			mFirstTowerParty = false;	// タワー専用パーティ
			mTableSetting = false;		// ギルドラウンドテーブル設定
			mTableSettingHero = -1;		// ヒーロー選択
			mTowerResult = 0;			// ギルドタワー結果
			mApprove = false;			// ギルド承認
			mAttend = 0;				// ギルド出席
			mUserEntry = false;			// ユーザ入力中
			mUserInfo = null;			// ギルドユーザー情報
			mMemRanking = false;		// ギルドメンバランキング
			mGldRanking = false;		// ギルドランキング
			mMemberSetting = null;		// メンバー操作
			mRemove = false;			// 強制脱退
			mTransfer = false;			// マスター委譲
			mFriendApply = false;		// フレンド申請中
			mFriend = null;				// フレンド申請確認中
			mLeave = false;				// 脱退
			mBreakup = 0;				// 解散
			mCandi = false;				// マスター立候補
			mMemSearch = false;			// メンバー検索
			mPwrupRslt = GuildFacilityId.NONE;		// パワーアップ結果
			mPwrupConfirm = false;		// パワーアップ確認
			mPwrup = GuildFacilityId.NONE;			// パワーアップ選択
			mMission = MISSION.NONE;	// インフォメーション
			mMessageEdit = 0;			// ギルド挨拶
		}

		// ヒーロー変更
		if (chgid > 0) {
			mNext = CmnMenu.MENU.HERO_SPIRIT;

			SceneHeroSpiritParam param = new SceneHeroSpiritParam();
			param.mode = SceneHeroSpiritParam.MODE.GUILD;
			param.chara = chgid;

			if (btn == BUTTON.HEROBUFF) {
				param.guild = (int)SceneHeroSpiritParam.GUILD_KIND.BUFF;
			}
			else if (btn == BUTTON.EDITHERO || btn == BUTTON.HEROLOBBY || btn == BUTTON.USERINFOHEROCHG) {
				param.guild = (int)SceneHeroSpiritParam.GUILD_KIND.LOBBY;
			}
			else if (btn == BUTTON.HEROTOWER) {
				param.guild = (int)SceneHeroSpiritParam.GUILD_KIND.TOWER;
			}
			else {
				param.guild = (int)SceneHeroSpiritParam.GUILD_KIND.INIT;
			}

			mNextSceneParam = param;
			mReturn = btn;
			mChgHero = -1;

			SoundManager.Play("srb_se_click");
		}
	}
}
