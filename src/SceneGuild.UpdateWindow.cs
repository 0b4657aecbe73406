/*
 * Keeps every popup window of the guild scene in step with the scene's flag and selection fields,
 * and it is meant to be called over and over: each call compares a flag with the window's current
 * state and only opens, refreshes or closes what differs. Windows driven through their animation
 * component use playAutomatically as an "opened" marker, so contents are filled once on opening,
 * and closing takes two calls: the first plays the close animation and clears the marker, a later
 * one deactivates the window after the animation stops. Plain GameObject windows switch on or off
 * in a single call. Some windows wait for others: the facility result waits for the facility
 * window to be gone, and the four mission windows wait for one another. Mission-level, facility
 * and tower counters also advance a step on each call while their windows are open.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

public partial class SceneGuild : AbstractScene {
	/// <summary>
	/// Keeps no local state across calls; the flag fields say what should be shown and the windows'
	/// own active and marker state say what has already been done.
	/// </summary>
	private void updateWindow() {
		// The three entry flags share one text-entry window; if more than one is set, name entry
		// wins, then guild comment, then user comment.
		if (mNameEntry || mCommentEntry || mUserEntry) {
			// The second test lets a window that is still fading out (active but with its marker
			// cleared) be reopened and refilled when an entry flag is set again.
			if (!mWinTextEntry.gameObject.activeSelf || !mWinTextEntry.playAutomatically) {
				string title = string.Empty;
				int limit = 0;
				// Each branch seeds its input from the label currently on screen, so editing
				// starts from the shown value, and hides the other two inputs so only one field is
				// visible.
				if (mNameEntry) {
					title = "ギルド名";
					limit = mInpGuildName.characterLimit;
					mInpGuildName.value = mLblEditName.text;
					mInpGuildName.gameObject.SetActive(true);
					mInpGuildComment.gameObject.SetActive(false);
					mInpUserComment.gameObject.SetActive(false);
				} else if (mCommentEntry) {
					title = "コメント";
					limit = mInpGuildComment.characterLimit;
					mInpGuildComment.value = mLblEditComment.text;
					mInpGuildComment.gameObject.SetActive(true);
					mInpGuildName.gameObject.SetActive(false);
					mInpUserComment.gameObject.SetActive(false);
				} else if (mUserEntry) {
					title = "コメント";
					limit = mInpUserComment.characterLimit;
					mInpUserComment.value = mLblUserComment.text;
					mInpUserComment.gameObject.SetActive(true);
					mInpGuildName.gameObject.SetActive(false);
					mInpGuildComment.gameObject.SetActive(false);
				}
				// The title suffix depends only on whether the mode is CREATE; every other mode
				// gets the second suffix.
				ProjectUtil.GetComponentFromObj<UILabel>(mWinTextEntry.transform, "txt_title").text = title + ((mMode == MODE.CREATE) ? "設定" : "変更");
				ProjectUtil.GetComponentFromObj<UILabel>(mWinTextEntry.transform, "txt_info01").text = title + "を入力してください";
				// The limit comes from the chosen input's characterLimit, so an input limited to
				// 16 shows 16 in this line.
				ProjectUtil.GetComponentFromObj<UILabel>(mWinTextEntry.transform, "txt_info02").text = "全角" + limit + "文字以内で入力してください";
				mWinTextEntry.gameObject.SetActive(true);
				mWinTextEntry.playAutomatically = true;
				mWinTextEntry.Play("cmn_window_open_black");
				SoundManager.Play("srb_se_dialog_disp");
			}
		} else {
			// Closing is two-phase: the first call plays the close animation and clears the
			// marker, later calls deactivate the window once isPlaying turns false.
			if (mWinTextEntry.gameObject.activeSelf) {
				if (mWinTextEntry.playAutomatically) {
					mWinTextEntry.playAutomatically = false;
					mWinTextEntry.Play("cmn_window_close_black");
					SoundManager.Play("srb_se_dialog_close");
				} else if (!mWinTextEntry.isPlaying) {
					mWinTextEntry.gameObject.SetActive(false);
				}
			}
		}

		// The guild search window switches on and off with SetActive alone, without an open or
		// close animation.
		if (mGldSearch) {
			if (!mWinGuildSearch.activeSelf) {
				ProjectUtil.GetComponentFromObj<UILabel>(mTglGuildSearchPolicy[0].transform, "txt").text = GuildBaseData.getActivityPolicyStr(GuildActivityPolicy.TYPE_1);
				ProjectUtil.GetComponentFromObj<UILabel>(mTglGuildSearchPolicy[1].transform, "txt").text = GuildBaseData.getActivityPolicyStr(GuildActivityPolicy.TYPE_2);
				ProjectUtil.GetComponentFromObj<UILabel>(mTglGuildSearchPolicy[2].transform, "txt").text = GuildBaseData.getActivityPolicyStr(GuildActivityPolicy.TYPE_3);
				ProjectUtil.GetComponentFromObj<UILabel>(mTglGuildSearchRule[0].transform, "txt").text = GuildBaseData.getGuildApprovalRuleStr(GuildApprovalRule.AUTO);
				ProjectUtil.GetComponentFromObj<UILabel>(mTglGuildSearchRule[1].transform, "txt").text = GuildBaseData.getGuildApprovalRuleStr(GuildApprovalRule.NEED_ACCEPT);
				ProjectUtil.GetComponentFromObj<UILabel>(mTglGuildSearchMember[0].transform, "txt").text = "1～10人";
				ProjectUtil.GetComponentFromObj<UILabel>(mTglGuildSearchMember[1].transform, "txt").text = "11～20人";
				// The third bracket's upper bound depends on isJoinGuild: 30 when in a guild, 29
				// otherwise.
				ProjectUtil.GetComponentFromObj<UILabel>(mTglGuildSearchMember[2].transform, "txt").text = "21～" + (mData.isJoinGuild() ? 30 : 29) + "人";
				mWinGuildSearch.SetActive(true);
				SoundManager.Play("srb_se_dialog_disp");
			}
			// The toggles are refreshed on every call while the window is open, so they follow the
			// selection fields at once; the last toggle in each group stands for NONE, so the
			// policy and member arrays need four entries and the rule array three.
			mTglGuildSearchPolicy[0].set(mGldSearchPolicy == GuildActivityPolicy.TYPE_1);
			mTglGuildSearchPolicy[1].set(mGldSearchPolicy == GuildActivityPolicy.TYPE_2);
			mTglGuildSearchPolicy[2].set(mGldSearchPolicy == GuildActivityPolicy.TYPE_3);
			mTglGuildSearchPolicy[3].set(mGldSearchPolicy == GuildActivityPolicy.NONE);
			mTglGuildSearchRule[0].set(mGldSearchRule == GuildApprovalRule.AUTO);
			mTglGuildSearchRule[1].set(mGldSearchRule == GuildApprovalRule.NEED_ACCEPT);
			mTglGuildSearchRule[2].set(mGldSearchRule == GuildApprovalRule.NONE);
			// Member values 1 to 3 light toggles 0 to 2, and 0 lights toggle 3; any other value
			// leaves every member toggle off.
			mTglGuildSearchMember[0].set(mGldSearchMember == 1);
			mTglGuildSearchMember[1].set(mGldSearchMember == 2);
			mTglGuildSearchMember[2].set(mGldSearchMember == 3);
			mTglGuildSearchMember[3].set(mGldSearchMember == 0);
		} else {
			if (mWinGuildSearch.activeSelf) {
				mWinGuildSearch.SetActive(false);
				SoundManager.Play("srb_se_dialog_close");
			}
		}

		if (mMemSearch) {
			if (!mWinMemberSearch.activeSelf) {
				mWinMemberSearch.SetActive(true);
				SoundManager.Play("srb_se_dialog_disp");
			}
			// Each toggle is on exactly when its index equals the selected value, so a value
			// outside the array leaves the whole group off.
			for (int index = 0; index < mTglMemberSearchTlv.Length; index++) {
				mTglMemberSearchTlv[index].set(mMemSearchTlv == index);
			}
			for (int index = 0; index < mTglMemberSearchRank.Length; index++) {
				mTglMemberSearchRank[index].set(mMemSearchRank == index);
			}
			for (int index = 0; index < mTglMemberSearchPower.Length; index++) {
				mTglMemberSearchPower[index].set(mMemSearchPower == index);
			}
		} else {
			if (mWinMemberSearch.activeSelf) {
				mWinMemberSearch.SetActive(false);
				SoundManager.Play("srb_se_dialog_close");
			}
		}

		// The table setting window, like the search windows, opens and closes at once, playing
		// only a sound.
		if (mTableSetting) {
			if (!mWinTableSetting.activeSelf) {
				mWinTableSetting.SetActive(true);
				SoundManager.Play("srb_se_dialog_disp");
			}
		} else {
			if (mWinTableSetting.activeSelf) {
				mWinTableSetting.SetActive(false);
				SoundManager.Play("srb_se_dialog_close");
			}
		}

		// The hero info sub-window needs both the table flag and a hero index of zero or more; it
		// is built once on opening, so a new index is only shown after it has closed and opened
		// again.
		if (mTableSetting && mTableSettingHero >= 0) {
			if (!mWinTblSetInfo.activeSelf) {
				mWinTblSetInfo.SetActive(true);
				GuildRoundTable guildRoundTable = mData.getJoinGuildBaseData().mineInfo.guildRoundTable;
				// The same index is used on the condition list and on tableComplete, so it must be
				// in range for both.
				GuildRoundTable.HeroCondition heroCondition = guildRoundTable.getHeroConditionList()[mTableSettingHero];
				List<string> friendIdList = guildRoundTable.tableComplete[mTableSettingHero];
				// A null friend list counts as empty, which later marks the hero as not set.
				if (friendIdList == null) {
					friendIdList = new List<string>();
				}

				CharBaseData charBaseData = ItemUtil.GetItemModel(heroCondition.charaId) as CharBaseData;
				// An unknown model is swapped for an empty CharBaseData so CharData is never built
				// on null.
				if (charBaseData == null) {
					charBaseData = new CharBaseData{};
				}

				// A user record is made up only for display: limitOverNum fixed at 4, level and
				// promoteNum taken from the table's condition.
				UserCharaData userCharaData = new UserCharaData{};
				userCharaData.limitOverNum = 4;
				userCharaData.level = heroCondition.level;
				userCharaData.promoteNum = heroCondition.promoteNum;

				CharData info = new CharData(charBaseData, userCharaData, new CityRateParam(), null, true);
				ProjectUtil.GetComponentFromObj<UILabel>(mWinTblSetInfo, "txt_name").text = info.charName;
				ProjectUtil.GetComponentFromObj<UILabel>(mWinTblSetInfo, "txt_version").text = info.variationName;
				// Rarities C to SSR map to their name sprites; any other rarity leaves the sprite
				// name empty.
				string rarityName = string.Empty;
				if(info.rarelity == CharController.RARELITY.C) {
					rarityName = "fnt_heroname_c";
				} else if(info.rarelity == CharController.RARELITY.UC) {
					rarityName = "fnt_heroname_uc";
				} else if(info.rarelity == CharController.RARELITY.R) {
					rarityName = "fnt_heroname_r";
				} else if(info.rarelity == CharController.RARELITY.SR) {
					rarityName = "fnt_heroname_sr";
				} else if(info.rarelity == CharController.RARELITY.SSR) {
					rarityName = "fnt_heroname_ssr";
				}
				ProjectUtil.GetComponentFromObj<UISprite>(mWinTblSetInfo, "img_rarity").spriteName = rarityName;
				ProjectUtil.GetComponentFromObj<UILabel>(mWinTblSetInfo, "num_lv").text = "" + info.userData.level;
				Transform rebirth = ProjectUtil.findObj(mWinTblSetInfo.transform, "Rebirth");
				// Pips memori01 to memori04 light when promoteNum reaches their number; with
				// promoteNum 2, pips 01 and 02 are lit and 03 and 04 show the base sprite.
				for (int index = 1; index <= 4; index++) {
					ProjectUtil.GetComponentFromObj<UISprite>(rebirth, "memori0" + index).spriteName = (info.userData.promoteNum < index) ? "img_wakeup_base" : "img_wakeup";
				}

				// A fresh copy of the card icon is made on each opening and stripped of its extra
				// child objects; it is named icon because the close path finds and destroys it by
				// that name.
				Transform cardIcon = GameObject.Instantiate(mCardIcon).transform;
				ProjectUtil.destroyObj(cardIcon, "Auth_Limitover");
				ProjectUtil.destroyObj(cardIcon, "Auth_Limitover_color");
				ProjectUtil.destroyObj(cardIcon, "num_lv");
				ProjectUtil.destroyObj(cardIcon, "wakeup");
				ProjectUtil.destroyObj(cardIcon, "AcceInfo");
				ProjectUtil.destroyObj(cardIcon, "SkllLv");
				ProjectUtil.destroyObj(cardIcon, "mark_explus");
				ProjectUtil.SetLayer(cardIcon.gameObject, mWinTblSetInfo.layer);
				ProjectUtil.OffsetDepth(cardIcon, 560);
				cardIcon.SetParent(ProjectUtil.findObj(mWinTblSetInfo.transform, "card_icon"), false);
				cardIcon.name = "icon";
				ProjectUtil.GetComponentFromObj<CharCardIcon>(cardIcon, "Card").info = info;
				// Old rows are gathered into a list before destroying them so the removal does not
				// change the child list while it is being enumerated.
				List<Transform> removeList = new List<Transform>();
				foreach(Transform child in mScrWinTblSetInfo.transform) {
					removeList.Add(child);
				}
				foreach(Transform child in removeList) {
					ProjectUtil.destroyObj(child.gameObject);
				}

				// Ids missing from mUser are skipped, so only known users get a row.
				foreach(string id in friendIdList) {
					FriendUserData friend = null;
					if(!mUser.TryGetValue(id, out friend)) {
						continue;
					}
					Transform bar = GameObject.Instantiate(mBarUser).transform;
					bar.SetParent(mScrWinTblSetInfo.transform, false);
					bar.GetComponent<UILabel>().text = friend.userName;
				}
				mScrWinTblSetInfo.Reset();
				// The set or unset state rests only on whether any row exists under the scroll,
				// and it chooses the none label, the base sprite colour and the status text
				// together.
				bool isSetting = mScrWinTblSetInfo.transform.childCount > 0;
				ProjectUtil.findObj(mWinTblSetInfo.transform, "txt_usernone").gameObject.SetActive(!isSetting);
				ProjectUtil.GetComponentFromObj<UISprite>(mWinTblSetInfo, "base_text").spriteName = (isSetting) ? "guildinfo_textbase_bule" : "guildinfo_textbase_red";
				ProjectUtil.GetComponentFromObj<UILabel>(mWinTblSetInfo, "txt_none").text = (isSetting) ? "設定済み" : "未設定";

				SoundManager.Play("srb_se_dialog_disp");
			}
		} else {
			// Closing destroys the copied icon and all user rows, so the next opening starts from
			// an empty panel.
			if (mWinTblSetInfo.activeSelf) {
				mWinTblSetInfo.SetActive(false);
				ProjectUtil.destroyObj(ProjectUtil.findObj(ProjectUtil.findObj(mWinTblSetInfo.transform, "card_icon"), "icon").gameObject);
				List<Transform> removeList = new List<Transform>();
				foreach(Transform child in mScrWinTblSetInfo.transform) {
					removeList.Add(child);
				}
				foreach(Transform child in removeList) {
					ProjectUtil.destroyObj(child.gameObject);
				}
				SoundManager.Play("srb_se_dialog_close");
			}
		}

		// mGuildInfoType below 10 picks this check window and above 10 the info window below;
		// exactly 10 opens neither, and both need a guild id above zero.
		if (mGuildInfo > 0 && mGuildInfoType < 10) {
			if (!mWinGuildCheck.activeSelf) {
				mWinGuildCheck.SetActive(true);
				// Type 2 shows the yes and no pair; any other type shows the single request
				// button, whose label is one text for type 1 and another otherwise.
				mBtnGuildCheckYes.SetActive(mGuildInfoType == 2);
				mBtnGuildCheckNo.SetActive(mGuildInfoType == 2);
				mBtnGuildCheckReq.SetActive(mGuildInfoType != 2);
				ProjectUtil.GetComponentFromObj<UILabel>(mBtnGuildCheckReq, "txt_yes").text = (mGuildInfoType == 1) ? "取り消す" : "申請する";
				GuildBaseData guildBaseData = null;
				// An id missing from mGuild passes null to setGuildInfo.
				if (!mGuild.TryGetValue(mGuildInfo, out guildBaseData)) {
					guildBaseData = null;
				}
				setGuildInfo(ProjectUtil.findObj(mWinGuildCheck.transform, "GuildCmn_guildbar"), guildBaseData);
				SoundManager.Play("srb_se_dialog_disp");
			}
			// On every call, rows whose local y passes chkIn are moved under the scroll and all
			// others are parked under mUnUse; the parent checks skip rows already where they
			// belong.
			foreach (Transform transform in mLstGuildCheck) {
				if (mScrGuildCheck.chkIn(transform.localPosition.y, 0f)) {
					if (transform.parent != mScrGuildCheck.transform) {
						transform.SetParent(mScrGuildCheck.transform, false);
					}
				} else {
					if (transform.parent == mScrGuildCheck.transform) {
						transform.SetParent(mUnUse.transform, false);
					}
				}
			}
		} else {
			if (mWinGuildCheck.activeSelf) {
				mWinGuildCheck.SetActive(false);
				SoundManager.Play("srb_se_dialog_close");
			}
		}

		// The same open and row-culling scheme as the check window, chosen by types above 10 and
		// with no button setup.
		if (mGuildInfo > 0 && mGuildInfoType > 10) {
			if (!mWinGuildInfo.activeSelf) {
				mWinGuildInfo.SetActive(true);
				GuildBaseData guildBaseData = null;
				if (!mGuild.TryGetValue(mGuildInfo, out guildBaseData)) {
					guildBaseData = null;
				}
				setGuildInfo(ProjectUtil.findObj(mWinGuildInfo.transform, "GuildCmn_guildbar"), guildBaseData);
				SoundManager.Play("srb_se_dialog_disp");
			}
			foreach (Transform transform in mLstGuildInfo) {
				if (mScrGuildInfo.chkIn(transform.localPosition.y, 0f)) {
					if (transform.parent != mScrGuildInfo.transform) {
						transform.SetParent(mScrGuildInfo.transform, false);
					}
				} else {
					if (transform.parent == mScrGuildInfo.transform) {
						transform.SetParent(mUnUse.transform, false);
					}
				}
			}
		} else {
			if (mWinGuildInfo.activeSelf) {
				mWinGuildInfo.SetActive(false);
				SoundManager.Play("srb_se_dialog_close");
			}
		}

		if (mApprove) {
			if (!mWinApproval.gameObject.activeSelf || !mWinApproval.playAutomatically) {
				mWinApproval.gameObject.SetActive(true);
				mWinApproval.playAutomatically = true;
				mWinApproval.Play("cmn_window_open_black");
				SoundManager.Play("srb_se_dialog_disp");
			}
			// Row culling runs as soon as the window is active, including while its open animation
			// plays.
			if (mWinApproval.gameObject.activeSelf) {
				foreach (Transform transform in mLstWinApproval) {
					if (mScrWinApproval.chkIn(transform.localPosition.y, 0f)) {
						if (transform.parent != mScrWinApproval.transform) {
							transform.SetParent(mScrWinApproval.transform, false);
						}
					} else {
						if (transform.parent == mScrWinApproval.transform) {
							transform.SetParent(mUnUse.transform, false);
						}
					}
				}
			}
		} else {
			if (mWinApproval.gameObject.activeSelf) {
				if (mWinApproval.playAutomatically) {
					mWinApproval.playAutomatically = false;
					mWinApproval.Play("cmn_window_close_black");
					SoundManager.Play("srb_se_dialog_close");
				} else if (!mWinApproval.isPlaying) {
					mWinApproval.gameObject.SetActive(false);
				}
			}
		}

		// The member window needs a member id and neither the remove nor the transfer flag;
		// setting either flag closes it through the else branch.
		if ((!string.IsNullOrEmpty(mMemberSetting) && !mRemove) && !mTransfer) {
			if (!mWinMemberSetting.gameObject.activeSelf || !mWinMemberSetting.playAutomatically) {
				mWinMemberSetting.gameObject.SetActive(true);
				mWinMemberSetting.playAutomatically = true;
				mWinMemberSetting.Play("cmn_window_open_black");
				SoundManager.Play("srb_se_dialog_disp");
				// The FriendBar container is emptied before a fresh bar is added, so reopening
				// never stacks bars.
				Transform lstMemberSetting = ProjectUtil.findObj(mWinMemberSetting.transform, "FriendBar");
				List<Transform> lstRemove = new List<Transform>();
				foreach (Transform transform in lstMemberSetting) {
					lstRemove.Add(transform);
				}
				foreach (Transform child in lstRemove) {
					ProjectUtil.destroyObj(child.gameObject);
				}

				// --------------------------------------------------
				// サブマスター委任設定
				FriendUserData userData = null;

				// By default the member is not a sub-master and the button is disabled; only a
				// member found in mUser with guild data can change either.
				bool alreadySubMaster = false;
				bool disableSubMaster = true;


				// メンバーのプロフィール情報を見て判断する
				if(mUser.TryGetValue(mMemberSetting, out userData)) {
					Transform bar = makeUserBar(userData);
					ProjectUtil.SetLayer(bar.gameObject, lstMemberSetting.gameObject.layer);
					bar.SetParent(lstMemberSetting, false);

					// ステート
					ProjectUtil.findObj(lstMemberSetting, "Btn01").gameObject.SetActive(false);
					ProjectUtil.findObj(lstMemberSetting, "Btn02").gameObject.SetActive(false);

					// サブマスターボタンの状態を判定する
					if(userData.guildData != null) {
						// SUB_MASTER marks the member as already holding the role; MEMBER without
						// disableSubMaster enables the button; any other role, such as MASTER,
						// keeps it disabled.
						if(userData.guildData.role == GuildUserRole.SUB_MASTER) {
							alreadySubMaster = true;
						} else if(userData.guildData.role == GuildUserRole.MEMBER && userData.guildData.disableSubMaster == false) {
							disableSubMaster = false;
						}
					}
				}

				UIButton setSubMasterButton = ProjectUtil.GetComponentFromObj<UIButton>(mWinMemberSetting.transform, "Btn_submaster");
				UILabel setSubMasterLabel = ProjectUtil.GetComponentFromObj<UILabel>(setSubMasterButton.transform, "txt_yes");
				// A current sub-master always gets an enabled button with the release label;
				// everyone else gets the assign label, enabled only when eligible.
				if(alreadySubMaster) {
					setSubMasterButton.isEnabled = true;
					setSubMasterLabel.text = "サブマスター解除";
				} else {
					setSubMasterButton.isEnabled = !disableSubMaster;
					setSubMasterLabel.text = "サブマスター委任";
				}
			}
		} else {
			if (mWinMemberSetting.gameObject.activeSelf) {
				if (mWinMemberSetting.playAutomatically) {
					mWinMemberSetting.playAutomatically = false;
					mWinMemberSetting.Play("cmn_window_close_black");
					SoundManager.Play("srb_se_dialog_close");
				} else if (!mWinMemberSetting.isPlaying) {
					mWinMemberSetting.gameObject.SetActive(false);
					// The bars are destroyed only after the close animation has finished, in the
					// same call that deactivates the window.
					Transform lstMemberSetting = ProjectUtil.findObj(mWinMemberSetting.transform, "FriendBar");
					List<Transform> lstRemove = new List<Transform>();
					foreach (Transform transform in lstMemberSetting) {
						lstRemove.Add(transform);
					}
					foreach (Transform child in lstRemove) {
						ProjectUtil.destroyObj(child.gameObject);
					}
				}
			}
		}

		// The attendance window opens while mAttend is above zero; the stamp animation on
		// mAuthAttend is started later, in a separate call.
		if (mAttend > 0) {
			if (!mWinAttend.gameObject.activeSelf || !mWinAttend.playAutomatically) {
				mWinAttend.gameObject.SetActive(true);
				mWinAttend.playAutomatically = true;
				mWinAttend.Play("cmn_window_open_black");
				SoundManager.Play("srb_se_dialog_disp");
				List<ItemData> itemList = mData.getRecvAttendRewardList();
				// A reward list that is null or empty counts as no reward and picks the second
				// text.
				bool exists = itemList != null && itemList.Count > 0;
				UILabel txtNone = ProjectUtil.GetComponentFromObj<UILabel>(mWinAttend.transform, "txt_present_none");
				txtNone.text = (exists) ? "昨日の報酬は受取済みです" : "昨日の報酬はありません";
				// The received label shows only when rewards exist and the stamp has not yet run,
				// that is while its playOutTime is below 0.1.
				exists = mAuthAttend.playOutTime < 0.1f && exists;
				ProjectUtil.findObj(mWinAttend.transform, "txt_present_get").gameObject.SetActive(exists);
				txtNone.gameObject.SetActive(!exists);
			} else {
				// This fires after the open animation stops; setting playOutTime to the full
				// duration both plays the stamp and, for any duration of 0.1 or more, keeps this
				// branch from firing again.
				if (mAuthAttend.playOutTime < 0.1f && mWinAttend.gameObject.activeSelf && mWinAttend.playAutomatically && !mWinAttend.isPlaying) {
					mAuthAttend.playOutTime = mAuthAttend.duration;
					SoundManager.Play("srb_se_attendance_stamp");
				}
			}
		} else {
			if (mWinAttend.gameObject.activeSelf) {
				if (mWinAttend.playAutomatically) {
					mWinAttend.playAutomatically = false;
					mWinAttend.Play("cmn_window_close_black");
					SoundManager.Play("srb_se_dialog_close");
				} else if (!mWinAttend.isPlaying) {
					mWinAttend.gameObject.SetActive(false);
				}
			}
		}

		// --------------------------------------------------
		// ユーザー情報ポップ
		if(!string.IsNullOrEmpty(mUserInfo)) {
			// The user info window uses its own open and close clips instead of the shared
			// black-window ones.
			if(!mWinUserInfo.gameObject.activeSelf || mWinUserInfo.playAutomatically == false) {
				mWinUserInfo.gameObject.SetActive(true);
				mWinUserInfo.playAutomatically = true;
				mWinUserInfo.Play("UserInfo_Open");
				SoundManager.Play("srb_se_dialog_disp");

				// 見つからなければダミーのユーザーで表示する
				FriendUserData userData = null;
				if(mUser.TryGetValue(mUserInfo, out userData) == false) {
					userData = FriendUserData.CreateDummyData();
				}

				// --------------------------------------------------
				// ギルド以外はギルド以外の情報をつかう

				GuildUserData guildUserData = userData.guildData;

				// ヒーローID
				mWinUserInfoHero.id = (guildUserData == null) ? userData.charaData.charaId : guildUserData.dispCharaData.charaId;

				// ユーザー名
				ProjectUtil.GetComponentFromObj<UILabel>(mWinUserInfo.transform, "txt_username").text = userData.userName;

				// ギルド役職
				UISprite sprMarkPosition = ProjectUtil.GetComponentFromObj<UISprite>(mWinUserInfo.transform, "mark_position");
				// Master and sub-master get a position mark; no guild data and any other role
				// leave the sprite name empty.
				if(guildUserData == null) {
					sprMarkPosition.spriteName = string.Empty;
				} else if(guildUserData.role == GuildUserRole.MASTER) {
					sprMarkPosition.spriteName = "mark_userinfo_master";
				} else if(guildUserData.role == GuildUserRole.SUB_MASTER) {
					sprMarkPosition.spriteName = "mark_userinfo_submaster";
				} else {
					sprMarkPosition.spriteName = string.Empty; // member
				}

				// フレンドコメント
				ProjectUtil.GetComponentFromObj<UILabel>(mWinUserInfo.transform, "txt_comment").text = userData.comment;

				// ギルドコメント
				mLblUserComment.text = (guildUserData == null) ? string.Empty : guildUserData.guildComment;

				// ヒーロー総戦闘力
				ProjectUtil.GetComponentFromObj<UILabel>(mWinUserInfo.transform, "num_power").text = userData.totalHeroPower.ToString("#,0");

				// 自分のレベル
				ProjectUtil.GetComponentFromObj<UILabel>(mWinUserInfo.transform, "num_rank").text = userData.userLevel.ToString();

				// ギルドのレベル
				ProjectUtil.GetComponentFromObj<UILabel>(mWinUserInfo.transform, "num_tlv").text = (guildUserData == null) ? "0" : guildUserData.guildLevel.ToString();

				// 称号
				ControlUserTitle userTitle = ProjectUtil.findComponent<ControlUserTitle>(ProjectUtil.findObj(mWinUserInfo.transform, "UserTitle"));
				userTitle.SetNickNameID(userData.frontNicknameId, userData.backNicknameId, userData.setNicknameId);


				// ボタン状態
				mBtnUserInfoComment.SetActive(mUserInfo == DataManager.GetUserData().friendId);
				// Together with the line above, the comment and hero-change buttons appear only
				// for the player's own friendId, while the hero info button appears only for other
				// users.
				mBtnUserInfoHeroChg.SetActive(mUserInfo == DataManager.GetUserData().friendId);
				mBtnUserInfoHeroInf.SetActive(mUserInfo != DataManager.GetUserData().friendId);

			}
		} else {
			if(mWinUserInfo.gameObject.activeSelf) {
				if(mWinUserInfo.playAutomatically) {
					mWinUserInfo.playAutomatically = false;
					mWinUserInfo.Play("UserInfo_Close");
					SoundManager.Play("srb_se_dialog_close");
				} else if(!mWinUserInfo.isPlaying) {
					
					mWinUserInfo.gameObject.SetActive(false);
					// The hero id is cleared only after the close animation ends, so the hero
					// stays on screen while the window fades out.
					mWinUserInfoHero.id = 0;
				}
			}
		}

		// --------------------------------------------------
		// 施設強化

		if (mPwrup != GuildFacilityId.NONE && !mPwrupConfirm) {
			// The facility window needs a chosen facility and no pending confirmation; setting
			// mPwrupConfirm closes it. On opening, the item count starts at 1 and its maximum at
			// the owned count.
			if (!mWinPowerup.gameObject.activeSelf || !mWinPowerup.playAutomatically) {
				mWinPowerup.gameObject.SetActive(true);
				mWinPowerup.playAutomatically = true;
				mWinPowerup.Play("cmn_window_open_black");
				SoundManager.Play("srb_se_dialog_disp");
				mPwrupItem = 1;
				mPwrupItemMax = mPwrupItemOwn;
				mSldPwrupItem.value = 0;
				GuildBaseData gb = mData.getJoinGuildBaseData();
				GuildFacilityData gf = null;
				// A facility missing from the guild's map gives null, so level and exp start at 0
				// and the before panels get null.
				if (!gb.guildFacilityMap.TryGetValue(mPwrup, out gf)) {
					gf = null;
				}
				mPwrupLvl = (gf != null) ? gf.level : 0;
				mPwrupExp = (gf != null) ? gf.exp : 0;
				setFacilityBefore(mWinPowerup.transform, gf);
				// The result window's before panel is filled here too, so it already holds the
				// starting state when that window opens later.
				setFacilityBefore(mWinPowerupResult.transform, gf);
			}
			// The counts and buttons are refreshed on every call while the window is active,
			// fade-in included.
			if (mWinPowerup.gameObject.activeSelf) {
				mLblPwrupItem.text = "" + mPwrupItem;
				mLblPwrupItemOwn.text = "" + mPwrupItemOwn;
				mLblPwrupItemAfter.text = "" + (mPwrupItemOwn - mPwrupItem);
				// The decrease buttons work only above 1 and the increase buttons only below the
				// current maximum.
				mBtnPwrupMin.isEnabled = 1 < mPwrupItem;
				mBtnPwrupMinus100.isEnabled = 1 < mPwrupItem;
				mBtnPwrupMinus.isEnabled = 1 < mPwrupItem;
				mBtnPwrupPlus.isEnabled = mPwrupItem < mPwrupItemMax;
				mBtnPwrupPlus100.isEnabled = mPwrupItem < mPwrupItemMax;
				mBtnPwrupMax.isEnabled = mPwrupItem < mPwrupItemMax;
				// Copies are passed because setFacilityAfter takes both by ref and may change
				// them; the scene's own level and count stay as they were.
				int pwrupTmp = mPwrupLvl;
				int itemTmp = mPwrupItem;
				int expTmp = setFacilityAfter(mWinPowerup.transform, mPwrup, ref pwrupTmp, ref itemTmp);
				// When no exp remains, the count is cut by what setFacilityAfter left in itemTmp
				// and becomes the new maximum; with 10 items and 3 left over, count and maximum
				// both become 7.
				if (expTmp <= 0) {
					mPwrupItem -= itemTmp;
					mPwrupItemMax = mPwrupItem;
					// Count and maximum never fall below 1; if itemTmp equals the whole count,
					// both are reset from 0 to 1.
					if (mPwrupItemMax < 1) {
						mPwrupItemMax = 1;
						mPwrupItem = 1;
					}
				}
			}
		} else {
			if (mWinPowerup.gameObject.activeSelf) {
				if (mWinPowerup.playAutomatically) {
					mWinPowerup.playAutomatically = false;
					mWinPowerup.Play("cmn_window_close_black");
					SoundManager.Play("srb_se_dialog_close");
				} else if (!mWinPowerup.isPlaying) {
					mWinPowerup.gameObject.SetActive(false);
				}
			}
		}

		// The result window opens only after the facility window is fully inactive, so it waits
		// out the close animation; on opening its timers are zeroed and the counters restart from
		// 0 items at the old level.
		if (mPwrupRslt != GuildFacilityId.NONE) {
			if (!mWinPowerupResult.gameObject.activeSelf || !mWinPowerupResult.playAutomatically) {
				if (!mWinPowerup.gameObject.activeSelf) {
					mWinPowerupResult.gameObject.SetActive(true);
					mWinPowerupResult.playAutomatically = true;
					mWinPowerupResult.Play("cmn_window_open_black");
					SoundManager.Play("srb_se_dialog_disp");
					mAuthPowerupResult.playOutTime = mAuthPowerupResult.playInTime = mAuthPowerupResult.playTime = 0;
					mPwrupItemRslt = 0;
					mPwrupLvlRslt = mPwrupLvl;
				}
			}
			// The tally runs on every call while a result is set, even before the window opens.
			int pwrupTmp = mPwrupLvl;
			int itemTmp = mPwrupItemRslt;
			// If no exp remains the tally jumps to the full count; otherwise it grows by exp
			// divided by 30 times the duration, so with a 2 second duration (60 steps) and 120 exp
			// it adds 2 per call. Under 2 steps, all exp is added at once, and the tally never
			// passes mPwrupItem.
			int expTmp = setFacilityAfter(mWinPowerupResult.transform, mPwrupRslt, ref pwrupTmp, ref itemTmp);
			if (expTmp <= 0) {
				mPwrupItemRslt = mPwrupItem;
			} else {
				int loop = (int)(30f * mAuthPowerupResult.duration);
				if (loop < 2) {
					mPwrupItemRslt += expTmp;
				} else {
					mPwrupItemRslt += expTmp / loop;
				}
				if (mPwrupItemRslt > mPwrupItem) {
					mPwrupItemRslt = mPwrupItem;
				}
			}
			// Each time a higher level is reached, the shown level is raised and the result
			// animation restarts from 0 to its full duration.
			if (mPwrupLvlRslt < pwrupTmp) {
				mPwrupLvlRslt = pwrupTmp;
				mAuthPowerupResult.playTime = 0;
				mAuthPowerupResult.playOutTime = mAuthPowerupResult.duration;
			}
		} else {
			if (mWinPowerupResult.gameObject.activeSelf) {
				if (mWinPowerupResult.playAutomatically) {
					mWinPowerupResult.playAutomatically = false;
					mWinPowerupResult.Play("cmn_window_close_black");
					SoundManager.Play("srb_se_dialog_close");
				} else if (!mWinPowerupResult.isPlaying) {
					mWinPowerupResult.gameObject.SetActive(false);
					mAuthPowerupResult.playOutTime = mAuthPowerupResult.playInTime = mAuthPowerupResult.playTime = 0;
				}
			}
		}

		// --------------------------------------------------
		// タワー報酬

		if (mTowerResult > 0) {
			// The result opens when inactive, or again once its out time drops below 0.1. A value
			// under 10 starts both layers at 0 for the full intro; 10 or more starts them at the
			// out time, skipping the intro with a plain dialog sound.
			if (!mAuthTowerResult.gameObject.activeSelf || (mAuthTowerResult.playOutTime < 0.1F)) {
				mAuthTowerResult.gameObject.SetActive(true);
				mAuthTowerResult.playOutTime = mAuthTowerResult.duration;
				mAuthTowerResult.playInTime = mAuthTowerResult.playTime = (mTowerResult < 10) ? 0F : mAuthTowerResult.playOutTime;
				mAuthTowerResultBack.playOutTime = mAuthTowerResultBack.duration;
				mAuthTowerResultBack.playInTime = mAuthTowerResultBack.playTime = (mTowerResult < 10) ? 0F : mAuthTowerResultBack.playOutTime;
				if (mTowerResult < 10) {
					SoundManager.Play("srb_se_tower_season_end");
				} else {
					SoundManager.Play("srb_se_dialog_disp");
				}
			}
			// The floor counts up from 0 at playTime 2 to the full value at 2.5 and is truncated
			// to an int; at 2.25 with floor 40 it shows 20.
			float scoa = Mathf.Clamp01((mAuthTowerResult.playTime - 2F) / 0.5F) * mTowerResultFloor;
			ProjectUtil.GetComponentFromObj<UILabel>(mAuthTowerResult.transform, "num_scoa").text = "" + (int)scoa;
		} else {
			// This window has no close animation: it is hidden at once and both layers' timers are
			// zeroed.
			if (mAuthTowerResult.gameObject.activeSelf) {
				mAuthTowerResult.gameObject.SetActive(false);
				mAuthTowerResult.playOutTime = mAuthTowerResult.playInTime = mAuthTowerResult.playTime = 0;
				mAuthTowerResultBack.playOutTime = mAuthTowerResultBack.playInTime = mAuthTowerResultBack.playTime = 0;
				SoundManager.Play("srb_se_dialog_close");
			}
		}

		// --------------------------------------------------
		// ギルドメンバーランキング

		if (mMemRanking) {
			// The member ranking window and its scroll are switched on and off together, with no
			// animation.
			if (!mWinRankingMember.activeSelf) {
				mWinRankingMember.SetActive(true);
				SoundManager.Play("srb_se_dialog_disp");
				mScrRankingMember.SetActive(true);
			}
			// The toggle whose index equals mMemRankingTyp is on; a type outside the array leaves
			// all off.
			for (int index = 0; index < mTglRankingMember.Length; index++) {
				mTglRankingMember[index].set(mMemRankingTyp == index);
			}
		} else {
			if (mWinRankingMember.activeSelf) {
				mWinRankingMember.SetActive(false);
				SoundManager.Play("srb_se_dialog_close");
				mScrRankingMember.SetActive(false);
			}
		}

		// --------------------------------------------------
		// ギルドランキング

		if (mGldRanking) {
			// Same scheme as the member ranking, driven by mGldRanking and mGldRankingTyp.
			if (!mWinRankingGuild.activeSelf) {
				mWinRankingGuild.SetActive(true);
				SoundManager.Play("srb_se_dialog_disp");
				mScrRankingGuild.SetActive(true);
			}
			for (int index = 0; index < mTglRankingGuild.Length; index++) {
				mTglRankingGuild[index].set(mGldRankingTyp == index);
			}
		} else {
			if (mWinRankingGuild.activeSelf) {
				mWinRankingGuild.SetActive(false);
				SoundManager.Play("srb_se_dialog_close");
				mScrRankingGuild.SetActive(false);
			}
		}

		// --------------------------------------------------
		// ギルド入会

		if (mJoin) {
			// The join window carries no content of its own here; it only opens and closes with
			// the shared black-window animations.
			if (!mWinGuildJoin.gameObject.activeSelf || !mWinGuildJoin.playAutomatically) {
				mWinGuildJoin.gameObject.SetActive(true);
				mWinGuildJoin.playAutomatically = true;
				mWinGuildJoin.Play("cmn_window_open_black");
				SoundManager.Play("srb_se_dialog_disp");
			}
		} else {
			if (mWinGuildJoin.gameObject.activeSelf) {
				if (mWinGuildJoin.playAutomatically) {
					mWinGuildJoin.playAutomatically = false;
					mWinGuildJoin.Play("cmn_window_close_black");
					SoundManager.Play("srb_se_dialog_close");
				} else if (!mWinGuildJoin.isPlaying) {
					mWinGuildJoin.gameObject.SetActive(false);
				}
			}
		}

		// --------------------------------------------------
		// マスター目標：目標リスト

		if (mMission == MISSION.TOP) {
			// The mission list opens only once the clear, level and all-complete windows are all
			// inactive; mMissionOld is true when there is no current season, and it chooses the
			// prior season for the detail view.
			if (!mWinMission.activeSelf && !mWinMissionClear.gameObject.activeSelf && !mWinMissionLvComp.activeSelf && !mWinMissionAllComp.activeSelf) {
				mWinMission.SetActive(true);
				SoundManager.Play("srb_se_dialog_disp");
				mMissionOld = (mData.getGuildMissionManager().getCurrentSeason() == null);
				setMissionBase();
				mMissionItem = false;
				chgMissionPanel();
			}
			// mMissionLevel is 1-based: level 3 lights toggle 2, and level 0 leaves every toggle
			// off.
			int level = mMissionLevel - 1;
			for (int index = 0; index < mTglMissionLevel.Length; index++) {
				mTglMissionLevel[index].set(level == index);
			}
		} else {
			if (mWinMission.activeSelf) {
				mWinMission.SetActive(false);
				SoundManager.Play("srb_se_dialog_close");
			}
		}

		// --------------------------------------------------
		// マスター目標：目標詳細

		if (mMissionDetail >= 0) {
			if (!mWinMissionInfo.gameObject.activeSelf || !mWinMissionInfo.playAutomatically) {
				mWinMissionInfo.gameObject.SetActive(true);
				mWinMissionInfo.playAutomatically = true;
				mWinMissionInfo.Play("cmn_window_open_black");
				SoundManager.Play("srb_se_dialog_disp");
				// The detail reads the prior season when mMissionOld is set, else the current one;
				// a null season or no mission with matching missionIndexId leaves data null, and
				// each field below handles that.
				GuildMissionSeasonData season = mMissionOld ? mData.getGuildMissionManager().getPrevSeason() : mData.getGuildMissionManager().getCurrentSeason();
				GuildMissionOneData data = (season == null) ? null : season.allMissionList.Find((GuildMissionOneData item) => ((item.missionIndexId == mMissionDetail)));
				ProjectUtil.GetComponentFromObj<UILabel>(mWinMissionInfo.transform, "txt_mission").text = (data == null) ? string.Empty : data.mstData.title;
				ProjectUtil.GetComponentFromObj<UILabel>(mWinMissionInfo.transform, "num_lv").text = "Lv." + mMissionLevel;
				bool alreadyComp = false;
				bool alreadyLock = false;
				// Lock and complete come from whether the level toggle's mark children are active,
				// and are read only for a level from 1 to the toggle count.
				if (mMissionLevel > 0 && mMissionLevel <= mTglMissionLevel.Length) {
					Transform problem = ProjectUtil.findObj(mTglMissionLevel[mMissionLevel - 1].transform, "mark_lock");
					if (problem != null && problem.gameObject.activeSelf) {
						alreadyLock = true;
					}
					problem = ProjectUtil.findObj(mTglMissionLevel[mMissionLevel - 1].transform, "mark_complete");
					if (problem != null && problem.gameObject.activeSelf) {
						alreadyComp = true;
					}
				}
				bool clearOn = (data != null) && (data.clearStatus == GuildMissionClearStatus.FINISH_CLEAR || data.clearStatus == GuildMissionClearStatus.NOW_CLEAR);
				// The sequence button gets NONE for no data, an old season, a cleared, completed
				// or locked mission; only an open, live mission gets its own transferType.
				setMissionSequence(mBtnMissionInfoSeq, (data == null || mMissionOld || clearOn || alreadyComp || alreadyLock) ? GuildMissionOneMstData.TransferType.NONE : data.mstData.transferType);
				ProjectUtil.findObj(mWinMissionInfo.transform, "mark_clear").gameObject.SetActive(clearOn);
				string stateStr = string.Empty;
				if (data != null) {
					// A status text appears only for NOW_GET or FINISH_GET, and FINISH_GET without
					// FINISH_CLEAR gets an extra prefix in front.
					if (data.rewardStatus == GuildMissionRewardStatus.NOW_GET || data.rewardStatus == GuildMissionRewardStatus.FINISH_GET) {
						stateStr = "受取済み";
						if (data.rewardStatus == GuildMissionRewardStatus.FINISH_GET && data.clearStatus != GuildMissionClearStatus.FINISH_CLEAR) {
							stateStr = "前のギルドで" + stateStr;
						}
					}
				}
				ProjectUtil.GetComponentFromObj<UILabel>(mWinMissionInfo.transform, "txt_get").text = stateStr;
				ProjectUtil.GetComponentFromObj<UILabel>(mWinMissionInfo.transform, "num_progress").text = ((data == null) ? "0/0" : data.clearNum + "/" + data.mstData.needNum);
				// The gauge is clearNum over needNum, so 3 of 12 fills 0.25; a needNum of 0 or no
				// data gives 0 and avoids dividing by zero.
				ProjectUtil.GetComponentFromObj<UISprite>(mWinMissionInfo.transform, "progressgage_gage").fillAmount = (data != null && data.mstData.needNum > 0) ? (float)data.clearNum / (float)data.mstData.needNum : 0f;
				ItemModel itemData = ((data == null) ? null : ItemUtil.GetItemModel(data.mstData.rewardItemId));
				ItemIcon.setItemIcon(ProjectUtil.findObj(mWinMissionInfo.transform, "ItemIcon"), itemData, null);
				// itemData is null whenever data is null, so data is never null where the reward
				// count is read.
				ProjectUtil.GetComponentFromObj<UILabel>(mWinMissionInfo.transform, "txt_itemname").text = ((itemData == null) ? "無し" : (itemData.GetItemName() + "×" + data.mstData.rewardItemNum));
				List<GuildMissionOneData.RankingData> rankingDataList = (data == null) ? null : data.rankingList;
				if (rankingDataList == null) {
					rankingDataList = new List<GuildMissionOneData.RankingData>();
				}
				// Rankers fill slots Ranking01, Ranking02 and so on by name; users missing from
				// mUser take no slot, and filling stops at the first missing slot.
				int rankingIndex = 1;
				foreach (GuildMissionOneData.RankingData rankingData in rankingDataList) {
					FriendUserData fud = null;
					if (!mUser.TryGetValue(rankingData.friendId, out fud)) {
						continue;
					}
					Transform ranking = ProjectUtil.findObj(mWinMissionInfo.transform, "Ranking0" + rankingIndex++);
					if (ranking == null) {
						break;
					}
					ranking.gameObject.SetActive(true);
					ProjectUtil.GetComponentFromObj<UILabel>(ranking, "txt_username").text = fud.userName;
					ProjectUtil.GetComponentFromObj<UILabel>(ranking, "num_progress").text = "" + rankingData.score;
				}
				// The slots after the last filled one are hidden until a name is not found; with
				// five slots and two known users, 01 and 02 show, 03 to 05 are hidden and the
				// search stops at 06.
				while (true) {
					Transform ranking = ProjectUtil.findObj(mWinMissionInfo.transform, "Ranking0" + rankingIndex++);
					if (ranking == null) {
						break;
					}
					ranking.gameObject.SetActive(false);
				}
			}
		} else {
			if (mWinMissionInfo.gameObject.activeSelf) {
				if (mWinMissionInfo.playAutomatically) {
					mWinMissionInfo.playAutomatically = false;
					mWinMissionInfo.Play("cmn_window_close_black");
					SoundManager.Play("srb_se_dialog_close");
				} else if (!ProjectUtil.isAnimation(mWinMissionInfo)) {
					mWinMissionInfo.gameObject.SetActive(false);
				}
			}
		}

		// --------------------------------------------------
		// マスター目標：クリア報酬受取

		if (mMission == MISSION.CLEAR) {
			// The clear window waits until the level and all-complete windows are inactive, and
			// each opening starts at page 1.
			if (!mWinMissionClear.gameObject.activeSelf || !mWinMissionClear.playAutomatically) {
				if (!mWinMissionLvComp.activeSelf && !mWinMissionAllComp.activeSelf) {
					mWinMissionClear.gameObject.SetActive(true);
					mWinMissionClear.playAutomatically = true;
					mWinMissionClear.Play("cmn_window_open_black");
					SoundManager.Play("srb_se_dialog_disp");
					mMissionPage = 1;
					setMissionClear();
				}
			}
		} else {
			if (mWinMissionClear.gameObject.activeSelf) {
				if (mWinMissionClear.playAutomatically) {
					mWinMissionClear.playAutomatically = false;
					mWinMissionClear.Play("cmn_window_close_black");
					SoundManager.Play("srb_se_dialog_close");
				} else if (!ProjectUtil.isAnimation(mWinMissionClear)) {
					mWinMissionClear.gameObject.SetActive(false);
				}
			}
		}

		// --------------------------------------------------
		// マスター目標：レベル達成

		if (mMission == MISSION.LVCOMP) {
			// This window uses the playLoop flag of its animation component as its opened marker;
			// on opening, playback starts at 0 with the out time at 2.0.
			if (!mWinMissionLvComp.activeSelf || !mWinMissionLvCompAuth.playLoop) {
				if (!mWinMissionClear.gameObject.activeSelf && !mWinMissionAllComp.activeSelf) {
					mWinMissionLvCompAuth.playLoop = true;
					mWinMissionLvCompAuth.playTime = mWinMissionLvCompAuth.playInTime = 0F;
					mWinMissionLvCompAuth.playOutTime = 2.0F;
					mWinMissionLvComp.SetActive(true);
					SoundManager.Play("srb_se_dialog_disp");
					mMissionPage = 1;
					setMissionLvComp();
				}
			}
			// Once playTime passes 1.0, playInTime is moved to 1.0; the check against 0.5 makes
			// this happen only once per opening.
			if (mWinMissionLvCompAuth.playInTime < 0.5F && mWinMissionLvCompAuth.playTime > 1.0F) {
				mWinMissionLvCompAuth.playInTime = 1.0F;
			}
		} else {
			if (mWinMissionLvComp.activeSelf) {
				// Closing stops the loop, jumps playTime to the old out time (2.0 as set on
				// opening) and runs on to the full duration; the window is hidden once IsPlaying
				// is false.
				if (mWinMissionLvCompAuth.playLoop) {
					mWinMissionLvCompAuth.playLoop = false;
					mWinMissionLvCompAuth.playTime = mWinMissionLvCompAuth.playOutTime;
					mWinMissionLvCompAuth.playOutTime = mWinMissionLvCompAuth.duration;
					SoundManager.Play("srb_se_dialog_close");
				} else if (!mWinMissionLvCompAuth.IsPlaying()) {
					mWinMissionLvComp.SetActive(false);
				}
			}
		}

		// --------------------------------------------------
		// マスター目標：達成報酬表示

		if (mMission == MISSION.ALLCOMP) {
			// The front and back layers are driven together; on opening both start at 0 with an
			// out time of 3, and only the front layer's state is checked.
			if (!mWinMissionAllComp.activeSelf || !mWinMissionAllCompFront.playLoop) {
				if (!mWinMissionClear.gameObject.activeSelf && !mWinMissionLvComp.activeSelf) {
					mWinMissionAllCompFront.playLoop = mWinMissionAllCompBack.playLoop = true;
					mWinMissionAllCompFront.playInTime = mWinMissionAllCompBack.playInTime = mWinMissionAllCompFront.playTime = mWinMissionAllCompBack.playTime = 0F;
					mWinMissionAllCompFront.playOutTime = mWinMissionAllCompBack.playOutTime = 3F;
					mWinMissionAllComp.SetActive(true);
					SoundManager.Play("srb_se_dialog_disp");
				}
			}
			// After playTime passes 2.0, both layers' playInTime is moved to 2.0 once, guarded by
			// the check against 1.0.
			if (mWinMissionAllCompFront.playInTime < 1.0F && mWinMissionAllCompFront.playTime > 2.0F) {
				mWinMissionAllCompFront.playInTime = mWinMissionAllCompBack.playInTime = 2.0F;
			}
		} else {
			if (mWinMissionAllComp.activeSelf) {
				// Closing ends both loops, jumps them to the front's out time and plays on to the
				// front's duration; the window hides when the front stops.
				if (mWinMissionAllCompFront.playLoop) {
					mWinMissionAllCompFront.playLoop = mWinMissionAllCompBack.playLoop = false;
					mWinMissionAllCompFront.playTime = mWinMissionAllCompBack.playTime = mWinMissionAllCompFront.playOutTime;
					mWinMissionAllCompFront.playOutTime = mWinMissionAllCompBack.playOutTime = mWinMissionAllCompFront.duration;
					SoundManager.Play("srb_se_dialog_close");
				} else if (!mWinMissionAllCompFront.IsPlaying()) {
					mWinMissionAllComp.SetActive(false);
				}
			}
		}

		// --------------------------------------------------
		// ギルドメッセージ編集

		if (mMessageEdit != 0) {
			// Any value but zero opens the editor; on opening, the input and the edit label both
			// take the current message text.
			if (!mWinMessageEdit.gameObject.activeSelf || !mWinMessageEdit.playAutomatically) {
				mInpMessageEdit.value = mLblMessageEdit.text = mLblMessage.text;
				mLblMessageInfo.text = "メッセージを入力してください";
				mWinMessageEdit.gameObject.SetActive(true);
				mWinMessageEdit.playAutomatically = true;
				mWinMessageEdit.Play("cmn_window_open_black");
				SoundManager.Play("srb_se_dialog_disp");
			}
		} else {
			if (mWinMessageEdit.gameObject.activeSelf) {
				if (mWinMessageEdit.playAutomatically) {
					mWinMessageEdit.playAutomatically = false;
					mWinMessageEdit.Play("cmn_window_close_black");
					SoundManager.Play("srb_se_dialog_close");
				} else if (!ProjectUtil.isAnimation(mWinMessageEdit)) {
					mWinMessageEdit.gameObject.SetActive(false);
				}
			}
		}
	}
}
