/*
 * Per-update view logic for the guild scene: each method shows its panel while mMode selects it
 * and hides it otherwise, so all of them can be called every update regardless of mode. The lobby
 * method also fades its menu and message in and out, sets badges and button states, and rotates
 * guild members through character slots one at a time. The approval, search and member methods
 * keep only rows that fall inside their scroll view parented to it and move the rest under mUnUse.
 */
using UnityEngine;

public partial class SceneGuild : AbstractScene {
	void updateLobby() {
        // playAutomatically acts as a shown flag: true after the "In" clip starts, false after the
        // "Out" clip starts, and the object is deactivated on a later call once the out animation
        // has finished or the mode has left LOBBY.
        if(mGuiLobby.activeSelf && !CmnMenu.GetInstance().isMenu() && !CmnMenu.GetInstance().isMenuBtn()) {
            if(!mAnmLobbyMenu.gameObject.activeSelf || !mAnmLobbyMenu.playAutomatically) {
                mAnmLobbyMenu.gameObject.SetActive(true);
                mAnmLobbyMenu.Play("GuildMenu_In");
                mAnmLobbyMenu.playAutomatically = true;
            }
        }
        else if(mAnmLobbyMenu.gameObject.activeSelf) {
            if(mAnmLobbyMenu.playAutomatically) {
                mAnmLobbyMenu.Play("GuildMenu_Out");
                mAnmLobbyMenu.playAutomatically = false;
            }
            else if(!ProjectUtil.isAnimation(mAnmLobbyMenu) || mMode != MODE.LOBBY)
                mAnmLobbyMenu.gameObject.SetActive(false);
        }
        // Same in/out pattern as the lobby menu; the edit button is shown only to the guild
        // master.
        if(mGuiLobby.activeSelf && mMessage) {
            if(!mGuiMessage.gameObject.activeSelf || !mGuiMessage.playAutomatically) {
                mGuiMessage.gameObject.SetActive(true);
                mGuiMessage.Play("Home_challange_open");
                mGuiMessage.playAutomatically = true;
            }
            mBtnMessageEdit.SetActive(mRole == GuildUserRole.MASTER);
        }
        else if(mGuiMessage.gameObject.activeSelf) {
            if(mGuiMessage.playAutomatically) {
                mGuiMessage.Play("Home_challange_close");
                mGuiMessage.playAutomatically = false;
            }
            else if(!ProjectUtil.isAnimation(mGuiMessage) || mMode != MODE.LOBBY)
                mGuiMessage.gameObject.SetActive(false);
        }
        mBadgeMenuTower.SetActive(mData.isEnableTower(TimeManager.Now));
        // Tower and result badges never show together: the result badge needs the tower to be
        // closed and a recorded floor above 0, and the tower button is enabled if either badge is
        // showing.
        mBadgeMenuResult.SetActive(!mBadgeMenuTower.activeSelf && mTowerResultFloor > 0);
        mBtnMenuMulti.isEnabled = mMultiActive;
        mBtnMenuTower.isEnabled = mBadgeMenuTower.activeSelf || mBadgeMenuResult.activeSelf;
        mBadgeTowerCost.SetActive(mBadgeMenuTower.activeSelf);
        // Raid info is dropped unless events are enabled and the current event's id matches it, so
        // a stale raid disables the raid button and its badge.
        EventRaidHomeInfo ev = DataManager.getEventRaidHomeInfo();
        if(ev != null) {
            if(DataManager.IsEventEnable()) {
                if(DataManager.GetAllEventData().GetEventData().eventId != ev.eventId)
                    ev = null;
            }
            else
                ev = null;
        }
        mBtnMenuRaid.isEnabled = ev != null;
        mBadgeMenuRaid.SetActive(ev != null && (ev.enemyStatus == EventRaidHomeInfo.EnemyStatus.ALIVE_LOOK || ev.enemyStatus == EventRaidHomeInfo.EnemyStatus.ALIVE_NO_LOOK));
        if(mMode == MODE.LOBBY) {
            if(!mGuiLobby.activeSelf)
				mGuiLobby.SetActive(true);
            // Member rotation runs only while no user info, attend, approval, table setting, tower
            // result, join, mission or message-edit state is pending.
            if(string.IsNullOrEmpty(mUserInfo) && mAttend <= 0 && !mApprove && !mTableSetting && mTowerResult <= 0 && !mJoin && mMission == 0 && mMessageEdit == 0) {
				bool bClip = false;
                int iJoin = mData.getJoinGuildMemberList().Count;
                int iBlank = -1;
                for(int i=0; i<mMemIdx.Length; i++) {
                    // A displayed character whose out time has run below 0.1 gets it reset to the
                    // clip duration, and the appearance sound plays once.
                    if(mMemChar[i].id > 0 && mMemAuth[i].playOutTime < 0.1f && mMemChar[i].isDisp()) {
                        mMemAuth[i].playOutTime = mMemAuth[i].duration;
						SoundManager.Play("srb_se_hero_appearance");
                    }
                    // Slot 0 is never emptied, refilled or rotated; the checks below cover slots 1
                    // and up.
                    if(i <= 0)
                        continue;
                    if(mMemIdx[i] < 0) {
                        // iBlank keeps the first empty slot; while the message is shown only odd
                        // slots count, because even slots are cleared then.
                        if(iBlank < 0 && (!mMessage || (i & 1) == 1))
                            iBlank = i;
                    }
                    else if(mMemAuth[i].sourceClip == mClipCharOut) {
                        bClip = true;
                        if(mMemAuth[i].IsPlaying())
                            continue;
                        setMember(i, null);
                        mMemIdx[i] = -1;
                    }
                    else if(mMessage && (i & 1) == 0 || !mMessage && i >= iJoin) {
                        bClip = true;
                        mMemAuth[i].sourceClip = mClipCharOut;
                        mMemAuth[i].playTime = 0f;
                        mMemAuth[i].playOutTime = mMemAuth[i].duration;
                    }
                }
                // While any slot is still leaving, no new member is placed this update.
                if(bClip)
                    iBlank = -1;
                // Searches cyclically from mMemberIdx for a member not in any slot; when found,
                // mMemberIdx becomes -1 so the block below runs. Example: 3 members, mMemberIdx 1,
                // slots hold 1 and 2, so the search goes 1, 2, wraps to 0, finds it free, and
                // mMemberIdx becomes 0. If it wraps back to the start, every member is on screen
                // and nothing changes.
                int iNext = mMemberIdx;
                for(;;) {
                    bClip = false;
                    for(int i=0; i<mMemIdx.Length; i++) {
                        if(mMemIdx[i] == iNext) {
                            bClip = true;
                        }
                    }
                    if(!bClip) {
                        mMemberIdx = -1;
                        break;
                    }
                    if(++iNext >= iJoin)
                        iNext = 0;
                    if(iNext == mMemberIdx)
                        break;
                }
                if(mMemberIdx < 0) {
                    mMemberIdx = iNext;
                    // With a free slot, a member is placed only after more than 15 updates since
                    // the last change; slot and member indexes then advance, the slot wrapping to
                    // 1 so slot 0 is skipped.
                    if(iBlank > 0) {
                        if(mMemberItvl > 15) {
                            mMemberSlot = iBlank;
                            setMember(mMemberSlot, mData.getJoinGuildMemberList()[mMemberIdx]);
                            mMemIdx[mMemberSlot] = mMemberIdx;
                            mMemberItvl = 0;
                            if(++mMemberSlot>=mMemIdx.Length)
                                mMemberSlot = 1;
                            if(++mMemberIdx>=iJoin)
                                mMemberIdx = 0;
                        }
                    }
                    else if( mMemberItvl > 150) {
                        if(mMessage && (mMemberSlot & 1) == 0) {
                            if(++mMemberSlot>=mMemIdx.Length)
                                mMemberSlot = 1;
                        }
                        if(mMemAuth[mMemberSlot].sourceClip != mClipCharOut) {
                            mMemAuth[mMemberSlot].sourceClip = mClipCharOut;
                            mMemAuth[mMemberSlot].playTime = 0f;
                            mMemAuth[mMemberSlot].playOutTime = mMemAuth[mMemberSlot].duration;
                        }
                    }
                }
                // The interval stops counting at 3000, so it cannot grow without limit.
                if(mMemberItvl < 3000)
                    mMemberItvl++;
            }
            
        }
        else if(mGuiLobby.activeSelf)
            mGuiLobby.SetActive(false);
    }

    void updateApproval() {
        if(mMode == MODE.APPROVAL) {
            if(!mGuiApproval.activeSelf)
                mGuiApproval.SetActive(true);
            foreach(Transform tra in mLstApproval) {
                // chkIn tests the row's local y against the visible range; SetParent with false
                // keeps the local position, so the next chkIn check uses the same y.
                if(mScrApproval.chkIn(tra.localPosition.y, 0f)) {
                    if(tra.parent != mScrApproval.transform)
                        tra.SetParent(mScrApproval.transform, false);
                }
                else if(tra.parent == mScrApproval.transform)
                    tra.SetParent(mUnUse.transform, false);
            }
        }
        else if(mGuiApproval.activeSelf)
            mGuiApproval.SetActive(false);
    }

    void updateMenu() {
        mGuiMenu.SetActive(mMode == MODE.MENU);
    }

    void updatePowerup() {
        mGuiPowerup.SetActive(mMode == MODE.POWERUP);
    }

    void updateSearch() {
        if(mMode == MODE.SEARCH) {
            if(!mGuiSearch.activeSelf)
                mGuiSearch.SetActive(true);
            foreach(Transform tra in mLstSearch) {
                if(mScrSearch.chkIn(tra.localPosition.y, 0f)) {
                    if(tra.parent != mScrSearch.transform)
                        tra.SetParent(mScrSearch.transform, false);
                }
                else if(tra.parent == mScrSearch.transform)
                    tra.SetParent(mUnUse.transform, false);
            }
        }
        else if(mGuiSearch.activeSelf)
            mGuiSearch.SetActive(false);
    }

    void updateMember() {
        if(mMode == MODE.MEMBER || mMode == MODE.INVITE || mMode == MODE.INVITE2) {
            if(!mGuiMember.activeSelf)
                mGuiMember.SetActive(true);
            // MEMBER mode always uses tab 4; the invite modes pick a tab only when none is set or
            // tab 4 is left over, preferring tab 2, then tab 3, when they have entries, else tab
            // 0.
            if(mMode == MODE.MEMBER)
                mMemberTab = 4;
            else if(mMemberTab < 0 || mMemberTab == 4) {
                mMemberTab = 0;
                if(mLstMember[2].Count > 0)
                    mMemberTab = 2;
                else if(mLstMember[3].Count > 0)
                    mMemberTab = 3;
            }
            mGuiMemberSort.SetActive(mMemberTab == 4);
            mGuiMemberInvite.SetActive(mMemberTab != 4);
            mGuiMemberInviteSort.SetActive(mMemberTab == 1);
            mGuiMemberInviteIdSearch.SetActive(mMemberTab == 5);
            mScrMember[4].transform.parent.gameObject.SetActive(mMemberTab == 4);
            // Tab 4 rows are culled here as well as in the loop below, so they stay culled
            // whatever the toggle count.
            foreach(Transform tra in mLstMember[4]) {
                if(mScrMember[4].chkIn(tra.localPosition.y, 0f)) {
                    if(tra.parent != mScrMember[4].transform)
                        tra.SetParent(mScrMember[4].transform, false);
                }
                else if(tra.parent == mScrMember[4].transform)
                    tra.SetParent(mUnUse.transform, false);
            }
            for(int i=0; i<mTglMember.Length; i++) {
                mTglMember[i].set(mMemberTab == i);
                mScrMember[i].transform.parent.gameObject.SetActive(mMemberTab == i);
                foreach(Transform tra in mLstMember[i]) {
                    if(mScrMember[i].chkIn(tra.localPosition.y, 0f)) {
                        if(tra.parent != mScrMember[i].transform)
                            tra.SetParent(mScrMember[i].transform, false);
                    }
                    else if(tra.parent == mScrMember[i].transform)
                        tra.SetParent(mUnUse.transform, false);
                }
            }
            mTglMemberIdSearch.set(mMemberTab == 5);
            // ID search results are always parented to their container, without visibility
            // culling.
            foreach(Transform tra in mLstMember[5]) {
                if(tra.parent != mScrMemberIdSearch)
                    tra.SetParent(mScrMemberIdSearch, false);
            }
            // The empty-list text depends on the active tab and is cleared whenever that tab has
            // entries.
            if(mLstMember[mMemberTab].Count > 0)
                mLblMember.text = string.Empty;
            else if(mMemberTab == 0) {
                mLblMember.text = "おすすめがいません";
            }
            else if(mMemberTab == 1) {
                mLblMember.text = "該当するユーザーがいません";
            }
            else if(mMemberTab == 2) {
                mLblMember.text = "勧誘中のユーザーはいません";
            }
            else if(mMemberTab == 3) {
                mLblMember.text = "フレンドがいません";
            }
            else if(mMemberTab == 4) {
                mLblMember.text = "メンバーがいません";
            }
            else if(mMemberTab == 5) {
                // Before any search runs, the prompt shows only while the input is empty; once a
                // search has run with no results, the not-found text shows.
                mLblMember.text = string.IsNullOrEmpty(mIdSearch) ? (string.IsNullOrEmpty(mInpIdSearch.value) ? "ＩＤを入力してください" : string.Empty) : "該当するユーザーがいません";
            }
            else
                mLblMember.text = string.Empty;
        }
        else if(mGuiMember.activeSelf)
            mGuiMember.SetActive(false);

    }

    void updateHero() {
        mGuiHero.SetActive(mMode == MODE.HERO);
    }

    void updateSetting() {
        mGuiSetting.SetActive(mMode == MODE.SETTING);
        // These sub-panels are switched on role and mLimited whatever the mode, so at most one
        // role panel is active, and none while mLimited holds.
        mGuiSettingMaster.SetActive(!mLimited && mRole == GuildUserRole.MASTER);
        mGuiSettingSub.SetActive(!mLimited && mRole == GuildUserRole.SUB_MASTER);
        mGuiSettingMember.SetActive(!mLimited && mRole == GuildUserRole.MEMBER);
        mGuiSettingLimit.SetActive(mLimited);
    }

    void updateEdit() {
        if(mMode == MODE.CREATE || mMode == MODE.EDIT) {
            // Setup runs only on the call that opens the panel: create mode resets policy to
            // TYPE_1, rule to AUTO, and blanks name and comment, while edit keeps the current
            // values.
            if(!mGuiEdit.activeSelf) {
                mGuiEdit.SetActive(true);
                mBtnEditCreate.text = mMode == MODE.CREATE ? "作成する" : "設定する";
                mBtnEditChange.SetActive(mMode != MODE.CREATE);
                mLblEditLvl.gameObject.SetActive(mMode != MODE.CREATE);
                if(mMode == MODE.CREATE) {
                    mPolicy = GuildActivityPolicy.TYPE_1;
                    mRule = GuildApprovalRule.AUTO;
                    mLblEditName.text = string.Empty;
                    mLblEditComment.text = string.Empty;
                }
            }
            // Toggles are refreshed from mPolicy and mRule on every call, so changing those fields
            // is enough to update the selection.
            mTglEditPolicy[0].set(mPolicy == GuildActivityPolicy.TYPE_1);
            mTglEditPolicy[1].set(mPolicy == GuildActivityPolicy.TYPE_2);
            mTglEditPolicy[2].set(mPolicy == GuildActivityPolicy.TYPE_3);
            mTglEditRule[0].set(mRule == GuildApprovalRule.AUTO);
            mTglEditRule[1].set(mRule == GuildApprovalRule.NEED_ACCEPT);
            mTglEditRule[2].set(mRule == GuildApprovalRule.NO_RECRUIT);
    
            // In create mode an empty name or comment label gets the placeholder text back, so the
            // label never stays blank.
            if(mMode == MODE.CREATE) {
                if(string.IsNullOrEmpty(mLblEditName.text))
                    mLblEditName.text = "入力してください";
                if(string.IsNullOrEmpty(mLblEditComment.text))
                    mLblEditComment.text = "入力してください";
            }

        }
        else if(mGuiEdit.activeSelf)
            mGuiEdit.SetActive(false);
    }
}
