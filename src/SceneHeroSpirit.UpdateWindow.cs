/*
 * Drives the scene's modal dialogs and its top screen, and must be called repeatedly because each
 * window opens or closes over several calls. Each dialog is keyed to one state field: while the
 * field asks for it, the window is activated and plays its open animation; once the field is
 * cleared, it plays the close animation and is deactivated only after that animation has finished.
 * The window's playAutomatically flag is reused as an "opened" marker, so opening and the first
 * close step each run once per transition. updateTop shows or hides the top scene for the TOP and
 * TOP2 modes, sets its lock marks from tutorial progress, and fades in the hero and PvP textures.
 */
using UnityEngine;
using System.Collections.Generic;
using Ionic.Zlib;

public partial class SceneHeroSpirit : AbstractScene
{
    /// <summary>
    /// Works through the accessory-removal, name-change, boss-info, PvP level-up, take-back,
    /// power-up, sale, strategy and choice windows in that fixed order. Each is handled
    /// independently, so several can open or close during the same call.
    /// </summary>
    private void updateWindow()
    {
        // A pending REMOVE is promoted to RESULT only when no data update is running, the removal
        // window is hidden and no common window is open. This check comes before the open check
        // below, so the result window can open in the same call as the promotion.
        if (mAcsRmvConfirm == ACCERMV.REMOVE && !DataManager.IsUpdating() && !mWinAcceRmv.gameObject.activeSelf && !CmnWindow.GetInstance().isActive())
        {
            mAcsRmvConfirm = ACCERMV.RESULT;
        }
        if (mAcsRmvConfirm >= ACCERMV.CONFIRM)
        {
            // The open step runs when the window is hidden, or when it is active but its flag was
            // cleared by a close that has not finished. In the second case the open animation
            // restarts from the partly closed window.
            if (!mWinAcceRmv.gameObject.activeSelf || !mWinAcceRmv.playAutomatically)
            {
                mWinAcceRmv.gameObject.SetActive(true);
                // The rows are built once per opening, between activation and the open animation,
                // so the list is filled before it becomes visible.
                makeRemoveAcce();
                mWinAcceRmv.Play("cmn_window_open_black");
                mWinAcceRmv.playAutomatically = true;
                SoundManager.Play("srb_se_dialog_disp", false, null, false);
            }
            
            // Each row's card is attached to the scroll view and given hero data only while the
            // row lies inside the scroll range. Rows outside the range are parked under mUnUse and
            // their card data is cleared.
            foreach (Transform trsScrAcceRmv in mLstAcceRmv)
            {
                CharCardIcon ccaCard = ProjectUtil.GetComponentFromObj<CharCardIcon>(trsScrAcceRmv, "Card");
				if (mScrAcceRmv.chkIn(trsScrAcceRmv.localPosition.y, 0))
				{
					if (trsScrAcceRmv.parent != mScrAcceRmv.transform)
					{
						trsScrAcceRmv.SetParent(mScrAcceRmv.transform, false);
					}
					// The first four characters of the row name must parse as an index into
					// mHeroList. For example, a row named "0012…" shows mHeroList[12]. A name
					// shorter than four characters, or one that does not start with digits, makes
					// this line throw.
					ccaCard.info = mHeroList[int.Parse(trsScrAcceRmv.name.Substring(0, 4))].data;
				}
				else
				{
					if (trsScrAcceRmv.parent == mScrAcceRmv.transform)
					{
						trsScrAcceRmv.SetParent(mUnUse.transform, false);
					}
					ccaCard.info = null;
				}
            }
        }
        else if (mWinAcceRmv.gameObject.activeSelf)
        {
            // Closing takes two calls. The first plays the close animation and clears the flag. A
            // later call deactivates the window once ProjectUtil.isAnimation reports that the
            // animation is no longer playing.
            if (mWinAcceRmv.playAutomatically)
            {
                mWinAcceRmv.Play("cmn_window_close_black");
                mWinAcceRmv.playAutomatically = false;
                SoundManager.Play("srb_se_dialog_close", false, null, false);
            }
            else if (!ProjectUtil.isAnimation(mWinAcceRmv))
            {
                mWinAcceRmv.gameObject.SetActive(false);
            }
        }

		// Rows are destroyed only once the removal is over (NONE) and the window is fully hidden,
		// so the close animation never shows an empty list.
		if (mLstAcceRmv.Count > 0 && mAcsRmvConfirm == ACCERMV.NONE && !mWinAcceRmv.gameObject.activeSelf)
		{
			foreach (Transform trsScrAcceRmv in mLstAcceRmv)
			{
				ProjectUtil.destroyObj(trsScrAcceRmv.gameObject);
			}
			// The list is replaced rather than emptied, and the scroll size and position are reset
			// to zero, so the next makeRemoveAcce starts from an empty view.
			mLstAcceRmv = new List<Transform>();
			mScrAcceRmv.setSize(0);
			mScrAcceRmv.resetScroll(0);
		}

        // The name-change window stays open for as long as mNameChg holds a non-empty string.
        if (!string.IsNullOrEmpty(mNameChg))
        {
            if (!mWinNameChg.gameObject.activeSelf || !mWinNameChg.playAutomatically)
            {
                mWinNameChg.gameObject.SetActive(true);
                mWinNameChg.Play("cmn_window_open_black");
                mWinNameChg.playAutomatically = true;
                SoundManager.Play("srb_se_dialog_disp", false, null, false);
            }
        }
        else if (mWinNameChg.gameObject.activeSelf)
        {
            if (mWinNameChg.playAutomatically)
            {
                mWinNameChg.Play("cmn_window_close_black");
                mWinNameChg.playAutomatically = false;
                SoundManager.Play("srb_se_dialog_close", false, null, false);
            }
            else if (!ProjectUtil.isAnimation(mWinNameChg))
            {
                mWinNameChg.gameObject.SetActive(false);
            }
        }

        // A negative mBossInfo closes the boss window; zero or above keeps it open.
        if (mBossInfo >= 0)
        {
            if (!mWinBossInfo.gameObject.activeSelf || !mWinBossInfo.playAutomatically)
            {
                mWinBossInfo.gameObject.SetActive(true);
                mWinBossInfo.Play("cmn_window_open_black");
                mWinBossInfo.playAutomatically = true;
                SoundManager.Play("srb_se_dialog_disp", false, null, false);
            }
            // The boss image is loaded over several calls. The first call for a name adds a null
            // placeholder and starts the bundle load. Later calls store the bundle once AssetUtil
            // reports it loaded. A further call applies the texture and clears mBossInfoName,
            // which ends the polling.
            if (!string.IsNullOrEmpty(mBossInfoName))
            {
                if (mImgBossInfo.ContainsKey(mBossInfoName))
                {
                    if (mImgBossInfo[mBossInfoName] == null)//ダウンロードしているかチェック
                    {
                        if (AssetUtil.CheckAssetBundleLoaded(mBossInfoName))
                        {
                            mImgBossInfo[mBossInfoName] = AssetUtil.GetAssetBundle(mBossInfoName);
                        }
                    }
                    else
                    {
                        // When the name is already cached with a bundle, the texture is applied on
                        // the first call without loading again.
                        CharUtil.setTex(mTexBossInfo, mImgBossInfo[mBossInfoName], null, null);
                        mBossInfoName = null;
                    }
                }
                else
                {
                    // The placeholder is added before the load starts so that the following calls
                    // take the polling branch and do not request the same bundle twice.
                    mImgBossInfo.Add(mBossInfoName, null);
                    AssetUtil.LoadAssetBundle("Textures/CharImage/QuestInfo/" + mBossInfoName, this.GetType(), 0);
                }
            }
        }
        else if (mWinBossInfo.gameObject.activeSelf)
        {
            if (mWinBossInfo.playAutomatically)
            {
                mWinBossInfo.Play("cmn_window_close_black");
                mWinBossInfo.playAutomatically = false;
                SoundManager.Play("srb_se_dialog_close", false, null, false);
            }
            else if (!ProjectUtil.isAnimation(mWinBossInfo))
            {
                mWinBossInfo.gameObject.SetActive(false);
                // The texture is cleared only after the window is fully hidden, so the image stays
                // visible during the close animation.
                CharUtil.setTex(mTexBossInfo, null, null, null);
            }
        }

        // PvPレベルアップ
        if (mPvpLvupConfirm > 0)
        {
            // Any positive mPvpLvupConfirm keeps this window open; zero or below starts closing
            // it.
            if (!mWinLvupPvp.gameObject.activeSelf || !mWinLvupPvp.playAutomatically)
            {
                mWinLvupPvp.gameObject.SetActive(true);
                mWinLvupPvp.Play("cmn_window_open_black");
                mWinLvupPvp.playAutomatically = true;
                SoundManager.Play("srb_se_dialog_disp", false, null, false);
            }
        }
        else if (mWinLvupPvp.gameObject.activeSelf)
        {
            if (mWinLvupPvp.playAutomatically)
            {
                mWinLvupPvp.Play("cmn_window_close_black");
                mWinLvupPvp.playAutomatically = false;
                SoundManager.Play("srb_se_dialog_close", false, null, false);
            }
            else if (!ProjectUtil.isAnimation(mWinLvupPvp))
            {
                mWinLvupPvp.gameObject.SetActive(false);
            }
        }

        // PvP取回
        if (mPvpTakeConfirm > 0)
        {
            if (!mWinTakePvp.gameObject.activeSelf || !mWinTakePvp.playAutomatically)
            {
                mWinTakePvp.gameObject.SetActive(true);
                mWinTakePvp.Play("cmn_window_open_black");
                mWinTakePvp.playAutomatically = true;
                SoundManager.Play("srb_se_dialog_disp", false, null, false);
            }
        }
        else if (mWinTakePvp.gameObject.activeSelf)
        {
            if (mWinTakePvp.playAutomatically)
            {
                mWinTakePvp.Play("cmn_window_close_black");
                mWinTakePvp.playAutomatically = false;
                SoundManager.Play("srb_se_dialog_close", false, null, false);
            }
            else if (!ProjectUtil.isAnimation(mWinTakePvp))
            {
                mWinTakePvp.gameObject.SetActive(false);
                // The before and after icons are emptied only once the take-back window is fully
                // hidden.
                mWinTakePvpIconBf.info = null;
                mWinTakePvpIconAf.info = null;
            }
        }

        // PvP強化
        if (mPvpPwrupConfirm > 0)
        {
            if (!mWinPwrupPvp.gameObject.activeSelf || !mWinPwrupPvp.playAutomatically)
            {
                mWinPwrupPvp.gameObject.SetActive(true);
                mWinPwrupPvp.Play("cmn_window_open_black");
                mWinPwrupPvp.playAutomatically = true;
                SoundManager.Play("srb_se_dialog_disp", false, null, false);
            }
        }
        else if (mWinPwrupPvp.gameObject.activeSelf)
        {
            if (mWinPwrupPvp.playAutomatically)
            {
                mWinPwrupPvp.Play("cmn_window_close_black");
                mWinPwrupPvp.playAutomatically = false;
                SoundManager.Play("srb_se_dialog_close", false, null, false);
            }
            else if (!ProjectUtil.isAnimation(mWinPwrupPvp))
            {
                mWinPwrupPvp.gameObject.SetActive(false);
            }
        }

        // PvP売却
        if (mPvpSaleConfirm > 0)
        {
            if (!mWinSalePvp.gameObject.activeSelf || !mWinSalePvp.playAutomatically)
            {
                mWinSalePvp.gameObject.SetActive(true);
                mWinSalePvp.Play("cmn_window_open_black");
                mWinSalePvp.playAutomatically = true;
                SoundManager.Play("srb_se_dialog_disp", false, null, false);
            }
            // The window stays open across its stages while the sub-view changes: values 1 and 2
            // show the confirmation view, and 3 or more show the result view.
            mScnSalePvpConfirm.SetActive(mPvpSaleConfirm <= 2);
            mScnSalePvpResult.SetActive(mPvpSaleConfirm > 2);
        }
        else if (mWinSalePvp.gameObject.activeSelf)
        {
            if (mWinSalePvp.playAutomatically)
            {
                mWinSalePvp.Play("cmn_window_close_black");
                mWinSalePvp.playAutomatically = false;
                SoundManager.Play("srb_se_dialog_close", false, null, false);
            }
            else if (!ProjectUtil.isAnimation(mWinSalePvp))
            {
                mWinSalePvp.gameObject.SetActive(false);
            }
        }

        // PvP戦略設定：ヒーロが複数表示
        if (mPvpStrat == 2)
        {
            // mPvpStrat selects at most one of the two strategy windows: 2 selects the hero
            // window, and 3 or more selects the condition window. Moving from 2 to 3 starts
            // closing the hero window and opening the condition window in the same call.
            if (!mWinPvpStratHero.gameObject.activeSelf || !mWinPvpStratHero.playAutomatically)
            {
                mWinPvpStratHero.gameObject.SetActive(true);
                mWinPvpStratHero.Play("cmn_window_open_black");
                mWinPvpStratHero.playAutomatically = true;
                SoundManager.Play("srb_se_dialog_disp", false, null, false);
            }
        }
        else if (mWinPvpStratHero.gameObject.activeSelf)
        {
            if (mWinPvpStratHero.playAutomatically)
            {
                mWinPvpStratHero.Play("cmn_window_close_black");
                mWinPvpStratHero.playAutomatically = false;
                SoundManager.Play("srb_se_dialog_close", false, null, false);
            }
            else if (!ProjectUtil.isAnimation(mWinPvpStratHero))
            {
                mWinPvpStratHero.gameObject.SetActive(false);
            }
        }

        // PvP戦略設定：時間を設定
        if (mPvpStrat > 2)
        {
            if (!mWinPvpStratCond.gameObject.activeSelf || !mWinPvpStratCond.playAutomatically)
            {
                mWinPvpStratCond.gameObject.SetActive(true);
                mWinPvpStratCond.Play("cmn_window_open_black");
                mWinPvpStratCond.playAutomatically = true;
                SoundManager.Play("srb_se_dialog_disp", false, null, false);
            }
        }
        else if (mWinPvpStratCond.gameObject.activeSelf)
        {
            if (mWinPvpStratCond.playAutomatically)
            {
                mWinPvpStratCond.Play("cmn_window_close_black");
                mWinPvpStratCond.playAutomatically = false;
                SoundManager.Play("srb_se_dialog_close", false, null, false);
            }
            else if (!ProjectUtil.isAnimation(mWinPvpStratCond))
            {
                mWinPvpStratCond.gameObject.SetActive(false);
            }
        }

        // PvP取回確認
        if (mPvpChoice)
        {
            // The choice window is driven by a plain flag rather than a counter.
            if (!mWinChoicePvp.gameObject.activeSelf || !mWinChoicePvp.playAutomatically)
            {
                mWinChoicePvp.gameObject.SetActive(true);
                mWinChoicePvp.Play("cmn_window_open_black");
                mWinChoicePvp.playAutomatically = true;
                SoundManager.Play("srb_se_dialog_disp", false, null, false);
            }
        }
        else if (mWinChoicePvp.gameObject.activeSelf)
        {
            if (mWinChoicePvp.playAutomatically)
            {
                mWinChoicePvp.Play("cmn_window_close_black");
                mWinChoicePvp.playAutomatically = false;
                SoundManager.Play("srb_se_dialog_close", false, null, false);
            }
            else if (!ProjectUtil.isAnimation(mWinChoicePvp))
            {
                mWinChoicePvp.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Shows the top scene in either top mode and hides it in every other mode. Calls after the
    /// first one keep the hero and PvP menus in step with the mode and fade in the two portrait
    /// textures.
    /// </summary>
    private void updateTop()
    {
        if (mMode == MODE.TOP || mMode == MODE.TOP2)
        {
            if (!mScnTop.gameObject.activeSelf)
            {
                mScnTop.gameObject.SetActive(true);
                // マルチ開放チェック
                bool blRet = DataManager.GetUserData().TutorialNo >= UserData.TutorialData.TD_MultiQuestOpenEnd;
                mBtnMulti.isEnabled = blRet;
                ProjectUtil.findObj(mBtnMulti.transform, "mark_lock").gameObject.SetActive(!blRet);
                blRet = DataManager.GetUserData().IsFinishSingleTutorial(UserData.SingleTutorial.ST_ProveOpen);
                mBtnRelics.isEnabled = blRet;
                ProjectUtil.findObj(mBtnRelics.transform, "mark_lock").gameObject.SetActive(!blRet);

                // The hero-camera info window opens at most once, because the tutorial is marked
                // finished as soon as it is shown. Both btnOK checks must pass, and && stops
                // btnOK2 from running when btnOK1 fails.
                if (mPeep && !DataManager.GetUserData().IsFinishSingleTutorial(UserData.SingleTutorial.ST_FirstHeroCamera))
                {
                    if(btnOK1() && btnOK2())
                    {
                        CmnWindow.GetInstance().SetCmnWindowInfoOpen(true, CmnWindowInfoOpen.NOW_SCENE.HERO_CAMERA);
                        DataManager.GetUserData().EndSingleTutorial(UserData.SingleTutorial.ST_FirstHeroCamera);
                    }
                }

                blRet = DataManager.GetUserData().IsFinishSingleTutorial(UserData.SingleTutorial.ST_FirstPvpOpen);
                ProjectUtil.findObj(mScnMenuPvp.transform.parent, "mark_lock").gameObject.SetActive(!blRet);
            }
            else
            {
                bool change = false;
                // A change is detected when the hero menu's visibility disagrees with the mode, or
                // when autoPlay is still off. Activation happens in the branch above, so this sync
                // first runs on the next call.
                change |= (mMode == MODE.TOP) == !mScnMenuHero.activeSelf;
                change |= !mScnTop.autoPlay;
                if (change)
                {
                    // Animation timings are in seconds: 14f / 60f is about 0.233 and 28f / 60f
                    // about 0.467. In TOP, the play-in and play times are 0.233 and play-out is
                    // 0.467 if autoPlay was already on; otherwise all three are zero.
                    if (mMode == MODE.TOP)
                    {
                        if (mScnTop.autoPlay)
                        {
                            mScnTop.playInTime = mScnTop.playTime = 14f / 60f;
                            mScnTop.playOutTime = 28f / 60f;
                        }
                        else
                        {
                            mScnTop.playInTime = mScnTop.playTime = 0;
                            mScnTop.playOutTime = 0;
                        }
                    }
                    else
                    {
                        // In TOP2, play-out is always 14f / 60f. Play-in and play time are zero if
                        // autoPlay was already on, and 14f / 60f otherwise.
                        if (mScnTop.autoPlay)
                        {
                            mScnTop.playInTime = mScnTop.playTime = 0;
                            mScnTop.playOutTime = 14f / 60f;
                        }
                        else
                        {
                            mScnTop.playInTime = mScnTop.playTime = 14f / 60f;
                            mScnTop.playOutTime = 14f / 60f;
                        }
                    }
                    // Setting autoPlay here keeps the second change condition false on later
                    // calls. After that, only a mode and menu mismatch triggers the sync again.
                    mScnTop.autoPlay = true;
                    mScnMenuHero.SetActive(mMode == MODE.TOP);
                    mScnMenuPvp.SetActive(mMode == MODE.TOP2);
                }
            }

            // An id of zero forces the top hero to be chosen again, either because checkTopMember
            // requests it or because no hero is set yet.
            if (checkTopMember())
            {
                mTexTopHero.id = 0;
            }
            if (mTexTopHero.id == 0)
            {
                // CurrentIdx is lowered by one before ClickTopChar runs, so ClickTopChar sees the
                // already decremented index.
                DataManager.CurrentIdx--;
                ClickTopChar(mTexTopHero.gameObject);
            }
            UITexture uitexTarget = mTexTopHero.GetComponent<UITexture>();
            if (uitexTarget != null)
            {
                Color col = uitexTarget.color;
                // The portrait stays transparent until its texture exists. After that its alpha
                // rises by 0.1 per call, capped at 1, so it reaches full opacity about ten calls
                // after the texture appears.
                if (uitexTarget.mainTexture == null)
                {
                    col.a = 0f;
                }
                else
                {
                    col.a += 0.1f;
                    if (col.a > 1f)
                    {
                        col.a = 1f;
                    }
                }
                uitexTarget.color = col;
            }

            // The PvP entry is found through the current PvP deck's userPvpMediumDbid.
            pvpInfo pvpData = mPvpList[mDeckPvp[DataManager.CurrentDeckPvp].userPvpMediumDbid];
            // Integer division rounds the character id down to a multiple of mDeckSingleMax. For
            // example, charaId 7 with mDeckSingleMax 3 gives index 2 and id 6. A missing user
            // counts as id 0, and mDeckSingleMax of zero would throw here.
            int charaIndex = (pvpData.user == null ? 0 : pvpData.user.charaId) / mDeckSingleMax;
            mTexTopPvp.id = charaIndex * mDeckSingleMax;
            uitexTarget = mTexTopPvp.GetComponent<UITexture>();
            if (uitexTarget != null)
            {
                Color col = uitexTarget.color;
                if (uitexTarget.mainTexture == null)
                {
                    col.a = 0f;
                }
                else
                {
                    col.a += 0.1f;
                    if (col.a > 1f)
                    {
                        col.a = 1f;
                    }
                }
                uitexTarget.color = col;
            }
        }
        else if (mScnTop.gameObject.activeSelf)
        {
            // Leaving the top modes hides the top scene at once, without a close animation.
            mScnTop.gameObject.SetActive(false);
        }
    }
}
