/*
 * Resets the guild scene to a blank starting state and tears down what was built for it. initDisp
 * reads the scene parameter, returns every mode flag, selection and counter to its neutral value,
 * hides every panel and window, and turns off automatic playback on the animated ones. clrData
 * sets character card ids to zero and auth image play times to zero, then collects the generated
 * list rows and marks into one list, destroys them, and gives the list fields fresh empty lists.
 */
using System.Collections.Generic;
using UnityEngine;

public partial class SceneGuild : AbstractScene
{
    //
    //  機能実装
    //

    private void initDisp()
    {
        // The "as" cast gives null when no parameter was passed or it is another type, and the
        // next line then treats event ranking as off.
        SceneGuildParam param = mSceneParam as SceneGuildParam;
        mEventRanking = param != null ? param.isEventRanking : false;

        mTableSetting = false;
        mTableSettingHero = -1;
        mGldSearch = false;
        mMemSearch = false;
        mGuildInfo = 0;
        mGuildInfoType = 0;
        mApprove = false;
        mMemberTab = -1;
        mMemberSetting = null;
        mAttend = 0;
        mUserInfo = null;
        mPwrup = GuildFacilityId.NONE;
        mPwrupConfirm = false;
        mPwrupRslt = GuildFacilityId.NONE;
        mPwrupLvl = 0;
        mPwrupExp = 0;
        mPwrupItem = 0;
        mPwrupItemOwn = 0;
		mPwrupItemMax = 0;
        mPwrupItemRslt = 0;
        mPwrupLvlRslt = 0;
        mTowerResult = 0;
		mLeave = false;
		mBreakup = 0;
        // Chained assignments reset the guild and member ranking flags together, and likewise
        // their ranking type selectors.
        mGldRanking = mMemRanking = false;
        mMemRankingTyp = mGldRankingTyp = 0;
        mCandi = false;
		mJoin = false;
        mRemove = false;
        mTransfer = false;
        mFriend = null;
        mFriendApply = false;

        mHome = false;
        mMission = MISSION.NONE;
        mMissionDetail = -1;
        mMissionOld = false;
        mMissionLevel = 0;
        mMissionPage = 0;
        mMissionItem = false;
        mMissionClear = null;
        mMissionLvComp = null;

        mMessageEdit = 0;

        mUnavailable = false;
        // The chained assignment runs right to left, so the stored search id, the input field's
        // value and the label all end up as the same empty string.
        mLblIdSearch.text = mInpIdSearch.value = mIdSearch = string.Empty;

        mMultiActive = false;

        // Everything below starts hidden, so later code only needs to show the panels and windows
        // that the current state needs.
        mBtnHome.SetActive(false);
        mGuiEntry.SetActive(false);
        mGuiLobby.SetActive(false);
        mLblLobbyLmt.gameObject.SetActive(false);
        mBtnLobbyLmt.SetActive(false);
        mAnmLobbyMenu.gameObject.SetActive(false);
        mBadgeMenuApply.SetActive(false);
        mBadgeMenuTower.SetActive(false);
        mBadgeMenuResult.SetActive(false);
        mGuiApproval.SetActive(false);
        mGuiMember.SetActive(false);
        mGuiMenu.SetActive(false);
        mGuiEdit.SetActive(false);
        mGuiSearch.SetActive(false);
        mGuiHero.SetActive(false);
        mGuiSetting.SetActive(false);
        mGuiPowerup.SetActive(false);
        mWinMemberSearch.SetActive(false);
        mWinGuildSearch.SetActive(false);
        mWinGuildJoin.gameObject.SetActive(false);
        mWinMemberSetting.gameObject.SetActive(false);
        mWinGuildCheck.SetActive(false);
        mWinTableSetting.SetActive(false);
        mWinTblSetInfo.SetActive(false);
        mWinGuildInfo.SetActive(false);
        mWinApproval.gameObject.SetActive(false);
        mWinPowerup.gameObject.SetActive(false);
        mWinPowerupResult.gameObject.SetActive(false);
        mWinTextEntry.gameObject.SetActive(false);
        mWinRankingMember.SetActive(false);
        mWinRankingGuild.SetActive(false);
        mWinAttend.gameObject.SetActive(false);
        mWinUserInfo.gameObject.SetActive(false);
        mAuthTowerResult.gameObject.SetActive(false);

        // Automatic playback is turned off on these animated windows so that they don't run their
        // animations on their own when they are activated later.
        mWinGuildJoin.playAutomatically = false;
        mWinMemberSetting.playAutomatically = false;
        mWinApproval.playAutomatically = false;
        mWinPowerup.playAutomatically = false;
        mWinPowerupResult.playAutomatically = false;
        mWinTextEntry.playAutomatically = false;
        mWinAttend.playAutomatically = false;
        mWinUserInfo.playAutomatically = false;
        mAnmLobbyMenu.playAutomatically = false;

        mWinMission.SetActive(false);
        mWinMissionInfo.gameObject.SetActive(false);
        mWinMissionInfo.playAutomatically = false;
        mWinMissionClear.gameObject.SetActive(false);
        mWinMissionClear.playAutomatically = false;
        mWinMissionLvComp.SetActive(false);
        mWinMissionAllComp.SetActive(false);

        mGuiMessage.gameObject.SetActive(false);
        mGuiMessage.playAutomatically = false;
        mBtnMessageEdit.SetActive(false);
	}

    /// <summary>
    /// データ破棄
    /// </summary>
    private void clrData()
    {
        foreach (CharCardScenario cc in mMemChar) { cc.id = 0; }
        // Both play time fields are zeroed so that each auth image starts from a cleared playback
        // state.
        foreach (AEAuth3.NGUIAEImage auth in mMemAuth) { auth.playTime = auth.playOutTime = 0.0f; }
        foreach (CharCardScenario cc in mHero) { cc.id = 0; }
        mEditHero.id = 0;
        mMenuHero.id = 0;
        mSettingHero.id = 0;
        // The loop has no end condition and probes CharImage01, CharImage02 and so on; if only 01
        // to 03 exist, it clears three cards and stops when i reaches 4.
        for (int i = 1; ; ++i)
        {
            Transform t = ProjectUtil.findObj(mAuthTowerResult.transform, "CharImage" + i.ToString("D2"));
            if (t == null) { break; }
            CharCardScenario cc = t.GetComponent<CharCardScenario>();
            // A found object without a CharCardScenario is skipped, and the loop goes on to the
            // next number.
            if (cc != null) { cc.id = 0; }
        }

        // Every object to destroy is gathered first, so nothing is destroyed while the lists and
        // child collections are still being walked.
        List<Transform> lstDelete = new List<Transform>();
        for (int z = 0; z < mLstEntry.Length; ++z)
        {
            foreach (Transform t in mLstEntry[z])
            {
                lstDelete.Add(t);
            }
        }
        foreach (Transform t in mLstSearch)
        {
            lstDelete.Add(t);
        }
        foreach (Transform t in mLstApproval)
        {
            lstDelete.Add(t);
        }
        foreach (Transform t in mLstWinApproval)
        {
            lstDelete.Add(t);
        }
        for (int z = 0; z < mLstMember.Length; ++z)
        {
            foreach (Transform t in mLstMember[z])
            {
                lstDelete.Add(t);
            }
        }
        foreach (Transform t in mLstGuildCheck)
        {
            lstDelete.Add(t);
        }
        foreach (Transform t in mLstGuildInfo)
        {
            lstDelete.Add(t);
        }
        foreach (Transform t in mWinTblSetHero)
        {
            lstDelete.Add(t);
        }
        // Every child under the attendance reward grid is removed.
        foreach (Transform t in mGrdAttendReward.transform)
        {
            lstDelete.Add(t);
        }
        foreach (Transform t in mGuiLobbyTblBase)
        {
            // Only children named "mark" are removed from the lobby table base; all its other
            // children stay in place.
            switch (t.name)
            {
                case "mark":
                    lstDelete.Add(t);
                    break;
            }
        }
        foreach (Transform t in lstDelete)
        {
            ProjectUtil.destroyObj(t.gameObject);
        }

        // Each list field, and each slot of the entry and member arrays, gets a new empty list, so
        // no list keeps references to the objects just destroyed.
        for (int z = 0; z < mLstEntry.Length; ++z)
        {
            mLstEntry[z] = new List<Transform>();
        }
        mLstSearch = new List<Transform>();
        mLstApproval = new List<Transform>();
        mLstWinApproval = new List<Transform>();
        for (int z = 0; z < mLstMember.Length; ++z)
        {
            mLstMember[z] = new List<Transform>();
        }
        mLstGuildCheck = new List<Transform>();
        mLstGuildInfo = new List<Transform>();
    }
}
