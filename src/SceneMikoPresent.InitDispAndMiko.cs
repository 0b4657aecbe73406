/*
 * Resets and drives the scene's top menu, its character selector and the flow for giving a
 * present. initDisp returns the scene to TOP mode: it clears the selection, craft and power-up
 * state, hides every panel and window, and destroys the list children built earlier. updateMenu
 * and updateMiko read mMode and play in or out clips. They use each animation's playAutomatically
 * as a "shown" flag and deactivate an object only after its out clip has stopped. updateCenterItem
 * handles dragging a present onto the character, then steps mAuth through DROP, START, REWARD,
 * SCENARIO and END. It holds at each step while a dialog or effect is active, and it previews the
 * level the chosen items would reach. getNextExp supplies the experience needed for the next level
 * from the character's level table.
 */
using UnityEngine;
using System.Collections.Generic;

public partial class SceneMikoPresent : AbstractScene {

	// 初期化
	private void initDisp() {

		// With the mode back at TOP, updateMenu plays the top menu in once the craft, power-up and
		// selector panels are inactive and no fade is pending.
		mMode = MODE.TOP;
        mCraftConfirm = false;
        mCraftBuy = 0;
        mCraftStone = false;
        mCraftChoice = false;
        mPupConfirm = false;
        mChgStar = false;
        mPupItemInfo = null;
        mPupStarRare = 0;

		// プレゼント画面
		clearSelMiko();
		mSelObj = null;
		mLongObj = null;
		mPreWarning = false;
		mPreBarSize = 140.0f;

        // クラフト用
        mCraftData = null;
        mImgCraftChar.id = 0;
        mCraftMikoId = 0;
        mImgCraftRsltCharIn.id = 0;
        mTexCraftRsltCutin.mainTexture = null;
        if (!string.IsNullOrEmpty(mNamCraftRsltCutin))
        {
            // The cut-in bundle is unloaded before its name is cleared. The null-or-empty check
            // skips the unload when no cut-in was loaded.
            AssetUtil.UnloadAssetBundle(mNamCraftRsltCutin, GetType());
            mNamCraftRsltCutin = null;
        }
        mImgCraftRsltChar.id = 0;
        mCraftVoice = null;
        mAuth3D = 0;
        mAuthDelay = -1.0f;
        mAuthSE = null;
        mAuthSkip = false;
        mSelCraftAcs = 0;
        mSelCraftAcsStar = 0;
        mSelCraftMat = 0;
        mSelCraftMulti = false;
        mSelCraftChapter = 0;
        mSelCraftQuest = 0;

        // GUI制御
        mAnmTop.playAutomatically = false;
        // playAutomatically is cleared together with the SetActive(false) calls below. The update
        // methods then treat every panel as hidden and play its In clip the next time it is
        // needed.
        mAnmSelector.playAutomatically = false;
        mWinPreRewardInfo.playAutomatically = false;

		mWinCraftConfirm.playAutomatically = false;
        mWinCraftChoice.playAutomatically = false;
		mWinCraftInfo.playAutomatically = false;
		mWinCraftQuest.playAutomatically = false;
		mWinCraftQuestConfirm.playAutomatically = false;

        mAnmPwrupTop.playAutomatically = false;
        mAnmPwrup.playAutomatically = false;
        mWinPwrupConFirm.playAutomatically = false;
        mWinSelStar.playAutomatically = false;

		mAnmTop.gameObject.SetActive(false);
		mAnmSelector.gameObject.SetActive(false);
		mArwSelectorL.SetActive(false);
		mArwSelectorR.SetActive(false);
		mGuiPresent.SetActive(false);
		mWinPreRewardInfo.gameObject.SetActive(false);
		mGuiScenario.SetActive(false);

        mGuiCraft.SetActive(false);
		mWinCraftConfirm.gameObject.SetActive(false);
        mWinCraftChoice.gameObject.SetActive(false);
		mWinCraftInfo.gameObject.SetActive(false);
		mWinCraftQuest.gameObject.SetActive(false);
		mWinCraftQuestConfirm.gameObject.SetActive(false);
        mGuiCraftRslt.SetActive(false);

        mAnmPwrupTop.gameObject.SetActive(false);
        mAnmPwrup.gameObject.SetActive(false);
        mGuiPwrupItem.SetActive(false);
        mGuiPwrupRslt.SetActive(false);
        mWinPwrupConFirm.gameObject.SetActive(false);
        mWinSelStar.gameObject.SetActive(false);
        mGuiPwrupCaution.SetActive(false);

		mAnmPreAuth.sourceClip = null;
		mAnmPreAuth.playOutTime = 1.0f;
		mAnmPreAuth.playSpeed = -1.0f;
		mAnmPreAuth.playTime = 0.0f;

		mAnmCraftRsltFront.sourceClip = mAnmCraftRsltCutin.sourceClip  = mAnmCraftRsltBack.sourceClip = null;
		mAnmCraftRsltFront.playOutTime = mAnmCraftRsltCutin.playOutTime = mAnmCraftRsltBack.playOutTime = 0;
        mAnmCraftRsltFront.playInTime = mAnmCraftRsltCutin.playInTime = mAnmCraftRsltBack.playInTime = 0;
        mAnmCraftRsltFront.playTime = mAnmCraftRsltCutin.playTime = mAnmCraftRsltBack.playTime = 0;
		mAnmCraftRsltFront.gameObject.SetActive(false);
		mAnmCraftRsltBack.gameObject.SetActive(false);
        mAnmCraftRsltCutin.gameObject.SetActive(false);
        // Each child of the result base is hidden along with the base itself. Activating the base
        // later therefore shows no children left on from an earlier result.
        foreach (Transform t in mGuiCraftRsltBase)
        {
            t.gameObject.SetActive(false);
        }
        mGuiCraftRsltBase.gameObject.SetActive(false);

        mAnmPwrupRslt.sourceClip = null;
        mAnmPwrupRslt.playOutTime = 0;
        mAnmPwrupRslt.playInTime = 0;
        mAnmPwrupRslt.playTime = 0;
        foreach (Transform t in mGuiPwrupRsltBase)
        {
            t.gameObject.SetActive(false);
        }
        mGuiPwrupRsltBase.gameObject.SetActive(false);

		// プレゼント画面の削除
		List<Transform> l = new List<Transform>();
		// Children of the five scroll containers are gathered first and destroyed in a separate
		// loop. destroyObj is never called while a transform's child list is being iterated.
		foreach (Transform t in mScrStoryInfo.transform)
		{
			l.Add(t);
		}
		foreach (Transform t in mScrCraftFront.transform)
		{
			l.Add(t);
		}
		foreach (Transform t in mScrCraftBefore.transform)
		{
			l.Add(t);
		}
        foreach (Transform t in mScrPwrup.transform)
        {
            l.Add(t);
        }
        foreach (Transform t in mScrPwrupConfirm.transform)
        {
            l.Add(t);
        }

        foreach (Transform t in l)
        {
			ProjectUtil.destroyObj(t.gameObject);
		}
		// Each reward entry object is destroyed before the list is emptied.
		foreach (Transform t in mPreRewardList) {
			ProjectUtil.destroyObj(t.gameObject);
		}
		mPreRewardList.Clear();
		mPreRewardList = new List<Transform>();

		mScrRecipe.Clear();
		mScrRecipe.SetActive(false);
		// The four indexed lists (recipe, craft back, craft after, chapter) are emptied, hidden
		// and given the same index reset.
		mScrRecipe.RequestIndex = -1;
		mScrRecipe.CurrentIndex = 0;
		mScrCraftBack.Clear();
		mScrCraftBack.SetActive(false);
		mScrCraftBack.RequestIndex = -1;
		mScrCraftBack.CurrentIndex = 0;
		mScrCraftAfter.Clear();
		mScrCraftAfter.SetActive(false);
		mScrCraftAfter.RequestIndex = -1;
		mScrCraftAfter.CurrentIndex = 0;
		mScrCraftChapter.Clear();
		mScrCraftChapter.SetActive(false);
		mScrCraftChapter.RequestIndex = -1;
		mScrCraftChapter.CurrentIndex = 0;

        mCraftRecipeId = 0;
        mCraftCostGold = mCraftCostStone = 0;
        mCraftEnough = mCraftCostEnough = false;
        mLstCraftChoice = new List<ProtocolItemData>();
        
        mCraftSoul = 0;
        mCraftSoulLimit = 1;

        mStgCraftIdle.SetActive(true);
        mStgCraftAuth.SetActive(false);

	}

	// 選択ボタンの表示制御
	private void updateMenu() {

		if (mMode == MODE.TOP) {

            // 画面を表示
			if (!mAnmTop.gameObject.activeSelf || !mAnmTop.playAutomatically) {
				// In TOP mode the menu waits until every other panel is inactive and no fade is
				// running. The top menu therefore appears only after those panels' out handling
				// has turned them off.
				if (!mGuiCraft.activeSelf && !mAnmPwrupTop.gameObject.activeSelf && !mAnmPwrup.gameObject.activeSelf && !mAnmSelector.gameObject.activeSelf && !SceneManager.GetInstance().Fade) {
					mAnmTop.gameObject.SetActive(true);
					mAnmTop.Play("MikoSq_Top_In");
					mAnmTop.playAutomatically = true;
					mGuiBg.SetActive(true);
					SceneManager.GetInstance().Fade = false;

                    // シナリオに新規解放があるか確認
                    bool bNew = false;
                    // Each owned character's level table is walked until the first entry above the
                    // character's level, so only reached levels are checked. For example, at level
                    // 3 with table levels 1 to 4, the entries for levels 1, 2 and 3 are checked.
                    // The scan stops at the first quest found in NEW state.
                    foreach (UserMediumData userData in DataManager.GetUserMediumdata())
                    {
                        List<MediumLevel> list = DataManager.GetMediumLevelList(userData.charaId);
                        if (list == null) continue;
                        foreach (MediumLevel mediumLevel in list)
                        {
                            if (userData.level < mediumLevel.level) break;
                            QuestData data = null;
                            if (DataManager.GetAllQuestData().questList.TryGetValue(mediumLevel.questId, out data) && data.questState == BsConstans.QUEST_STATE.NEW)
                            {
                                bNew = true;
                                break;
                            }
                        }
                        if (bNew) break;
                    }
                    // The marker is shown when any reached level's quest is still NEW (not played
                    // yet).
                    ProjectUtil.findObj(ProjectUtil.findObj(mAnmTop.transform, "Btn_top_mikoscenario"),"img_New").gameObject.SetActive(bNew);
				}
			}

		} else {

            // 画面を解除
			if (mAnmTop.gameObject.activeSelf) {
				// Leaving TOP takes two steps. The first call plays the Out clip and clears the
				// flag; a later call deactivates the object once the clip is no longer playing.
				if (mAnmTop.playAutomatically) {
					mAnmTop.Play("MikoSq_Top_Out");
					mAnmTop.playAutomatically = false;
                    if (mMode == MODE.CRAFT || mMode == MODE.PWRUPTOP)
                    {
                        // For CRAFT and PWRUPTOP the Fade flag is set. While it stays true,
                        // neither the TOP branch above nor the selector branch in updateMiko will
                        // show its panel.
                        SceneManager.GetInstance().Fade = true;
                    }
				} else {
					if (!mAnmTop.isPlaying) mAnmTop.gameObject.SetActive(false);
				}
			}

		}

	}

	// 巫女表示
	private void updateMiko() {

		// キャラリストを作成
		if (mScrSelector.gameObject.activeInHierarchy && mScrSelector.transform.childCount <= 0) {
			// The selector list is built only while the selector is visible and has no children.
			// btnInit becomes the entry that is centred first.
			Transform btnInit = null;
			// d maps character id to level. Dictionary.Add throws if the user data lists the same
			// charaId twice.
			Dictionary<int, int> d = new Dictionary<int, int>();
			foreach (UserMediumData m in DataManager.GetUserMediumdata()) {
				d.Add(m.charaId, m.level);
			}
			List<int> l = new List<int>(d.Keys);
			// a and b are swapped in the comparison, so characters with higher GetMikoSort values
			// come first.
			l.Sort((int a, int b) => {
				return CharUtil.GetMikoSort(b).CompareTo(CharUtil.GetMikoSort(a));
			});
			foreach (int id in l) {
				Transform t = UnityEngine.Object.Instantiate(mBarSelector).transform;
				t.SetParent(mScrSelector.transform, false);
				// Each bar is named with its character id. Later code reads the id back with
				// int.Parse(t.name).
				t.name = id.ToString();

				// 画像クリックイベント
				Transform tr = ProjectUtil.findObj(t, "CharImage");
				NGUIOnClick b = tr.GetComponent<NGUIOnClick>();
				b.add(ClickChar);
				// Every click handler starts disabled; the highlight loop below enables only the
				// centred entry's handler.
				b.enabled = false;

				// パラメーターを取得
				MediumData mm = ItemUtil.GetItemModel(id) as MediumData;
				ProjectUtil.GetComponentFromObj<UILabel>(t, "txt_mikoname").text = mm.charName;
				ProjectUtil.GetComponentFromObj<UILabel>(t, "txt_lv").text = d[id].ToString ();

				// 画像を設定
				CharCardScenario c = tr.GetComponent<CharCardScenario>();
				c.id = id;
				c.face = CharCardScenario.FACE.NORMAL;
				AssetUtil.LoadSound(SoundManager.CharaIdToSheet(id, CharController.CHAR_TYPE.HERO), GetType());

				// 初期巫女の決定
				if (mMikoReturn > 0) {
					// A pending return id picks that character's bar. Otherwise the bar with id
					// 2000 is picked. If neither exists, btnInit stays null when passed to Reset.
					if (id == mMikoReturn) btnInit = t;
				} else {
					if (id == 2000) btnInit = t; // 先見は最初に表示
				}
			}
			mScrSelector.Reset(btnInit);
		}

		// センターにいる人を強調表示する
		GameObject centerObject = mScrSelector.GetComponent<UICenterOnChild>().centeredObject;
		// No entry counts as centred while the list is being dragged, while a return target is
		// still pending, or when nothing is centred. In those cases every entry is drawn in the
		// dimmed style.
		Transform centerTransform = mScrSelector.GetComponent<UIScrollView>().isDragging || mMikoReturn > 0 || centerObject == null ? null : centerObject.transform;
		int n = 0;
		foreach (Transform tr in mScrSelector.transform) {
			bool b = (tr == centerTransform);
			Transform t = ProjectUtil.findObj(tr, "CharImage");

			// 選択無効化
			t.GetComponent<NGUIOnClick>().enabled = b;

			// 補正計算
			Vector3 vv = t.localPosition;
			vv.y = mPosSelector;
			// Entries that are not centred sit 45 units below mPosSelector and are scaled to 0.85.
			if (!b) vv.y -= 45.0f;
			t.localPosition = vv;
			t.localScale = b ? Vector3.one : new Vector3(0.85f, 0.85f, 0.85f);
			UITexture ut = t.GetComponent<UITexture>();
			Color cc = ut.color;
			// Alpha rises by 0.1 per call once a texture is present and is capped at 1. It is held
			// at 0 while the texture is missing. For example, 0.95 becomes 1.05 and is capped to
			// 1.0, so a fade from 0 takes about ten calls.
			float f = cc.a;
			if (ut.mainTexture == null) {
				f = 0;
			} else if ((f += 0.1f) > 1.0f) {
				f = 1.0f;
			}
			// The tint switches between white and mColSelector, while the faded alpha is kept.
			Color cc2 = b ? Color.white : mColSelector;
			cc2.a = f;
			ut.color = cc2;
			t.GetComponent<CharCardScenario>().face = b ? CharCardScenario.FACE.FINE : CharCardScenario.FACE.NORMAL;

			// 矢印の表示
			if (b) {
				// n is the centred entry's child index. With 6 children, index 1 hides the left
				// arrow and shows the right one (1 < 4); index 4 hides the right one.
				mArwSelectorL.SetActive(n > 1);
				mArwSelectorR.SetActive(n < mScrSelector.transform.childCount - 2);	// 右側にminiEmptyが2つついてるから考慮
			}
			n++;
		}

		// おいでからきて巫女選択画面だった場合、該当の巫女を渡す
		if (mMikoReturn > 0 && mScrSelector.transform.childCount > 0 && mAnmSelector.playAutomatically && !mAnmSelector.isPlaying) {
			// b stays true when the return target is already centred, or when no bar has its id,
			// and mMikoReturn is then cleared. If the bar exists but is not centred yet, CenterOn
			// is requested and the check repeats on a later call.
			bool b = true;
			foreach (Transform t in mScrSelector.transform) {
				if (int.Parse(t.name) == mMikoReturn) {
					mScrSelector.GetComponent<UICenterOnChild>().CenterOn(t);
					if (centerObject == t.gameObject) {
						mSelObj = t;
					} else {
						b = false;
					}
					break;
				}
			}
			if (b) mMikoReturn = 0;
		}

		// 表示
		if (mMode == MODE.PRESENT || mMode == MODE.SCENARIO) {
			if (!mAnmSelector.gameObject.activeSelf || !mAnmSelector.playAutomatically) {
				// The selector waits until updateMenu has deactivated the top menu after its Out
				// clip, and until no fade is set.
				if (!mAnmTop.gameObject.activeSelf && !SceneManager.GetInstance().Fade) {
					mAnmSelector.gameObject.SetActive(true);
					mAnmSelector.Play("MikoSq_Sel_In");
					mAnmSelector.playAutomatically = true;
					mGuiBg.SetActive(true);
					SceneManager.GetInstance().Fade = false;
					clearSelMiko();
					mSelObj = null;
				}
			}
			mLblSelector.text = (mMode == MODE.PRESENT ? "贈り物をする" : "シナリオを読む") + "相手を選んでください";

            // シナリオに新規解放があるか確認
            foreach (Transform t in mScrSelector.transform)
            {
                // The NEW marker uses the same reached-level scan as updateMenu, but per bar. In
                // PRESENT mode every marker is turned off.
                bool bNew = false;
                if (mMode == MODE.SCENARIO)
                {
                    int id = int.Parse(t.name);
                    UserMediumData userData = DataManager.GetUserMediumdata(id);
                    List<MediumLevel> list = DataManager.GetMediumLevelList(id);
                    if (userData != null && list != null)
                    {
                        foreach (MediumLevel mediumLevel in list)
                        {
                            if (userData.level < mediumLevel.level) break;
                            QuestData data = null;
                            if (DataManager.GetAllQuestData().questList.TryGetValue(mediumLevel.questId, out data) && data.questState == BsConstans.QUEST_STATE.NEW)
                            {
                                bNew = true;
                                break;
                            }
                        }
                    }
                }
                ProjectUtil.findObj(t, "img_New").gameObject.SetActive(bNew);
            }
		} else {
			if (mAnmSelector.gameObject.activeSelf) {
				if (mAnmSelector.playAutomatically) {
					mAnmSelector.Play("MikoSq_Sel_Out");
					mAnmSelector.playAutomatically = false;
					clearSelMiko();
					mSelObj = null;
				} else {
					if (!mAnmSelector.isPlaying) mAnmSelector.gameObject.SetActive(false);
				}
			}
		}
		// These panels show only while a character is selected and the mode matches.
		mGuiPresent.SetActive(mSelMiko != null && mMode == MODE.PRESENT );
		mGuiScenario.SetActive(mSelMiko != null && mMode == MODE.SCENARIO );

	}

	// アイテム表示などの更新処理
	private void updateCenterItem() {


		// ボイスが読み込まれる前に表示されてしまった場合はやり直し
		if (!string.IsNullOrEmpty(mMikoVoice) && string.IsNullOrEmpty(mLblPreSerif.text) && !AssetUtil.IsLoadingAssetBundle(mMikoVoice)) {
			// If a voice sheet is set, the line label is still empty and the bundle has finished
			// loading, the cue sheet is loaded, a placeholder line is set and the greeting voice
			// is played again.
			SoundManager.LoadCueSheet(mMikoVoice);
			mLblPreSerif.text = "こんにちわ";
			setMikoVoice (getMikoSerif (mMikoSerif.first), true);
		}

		// アイテムリストを作成
		if (mScrPresent.GetObjNum() <= 0) {
			updateItemPresent();
		}
		if (mSelItem == null) {
			mDrpClick = null;
		}

		// 選択個数の増減
		if (mSelNumAdd != 0) {
			// The pending delta is applied and the result clamped to 1..mSelOwn. For example, 3 +
			// (-5) gives -2, which becomes 1; with 4 owned, 3 + 3 gives 6, which becomes 4.
			if ((mSelNum += mSelNumAdd) < 1) {
				mSelNum = 1;
			} else if (mSelNum > mSelOwn) {
				mSelNum = mSelOwn;
			}
		}
		mSelNumAdd = 0;
		mSelMark.transform.SetParent(mSelItem == null ? mGuiPresent.transform : mSelItem.transform, true);

		// ドラッグ開始
		mDrpItem.SetActive(mDrpClick != null);
		if (mDrpClick == null) {
			// A drag starts only with an item selected, a click source present and no present flow
			// running. The press point must also be more than 64 units higher in y than the item's
			// screen position.
			if (mSelItem != null && mSelClick != null && mAuth == AUTH.NONE) {
				Vector3 v1 = mCamWin.GetComponent<Camera>().WorldToScreenPoint(mSelItem.transform.position);
				if (mSelClick.IsPress == true) {
					Vector2 v = mSelClick.pos;
					if (v.y > v1.y + 64) {
						mDrpClick = mSelClick;
					}
				}
			}
		} else {
			Vector2 v = mDrpClick.pos;
			// The drag icon follows the press point, offset by -48 in x and +48 in y before
			// conversion to world space.
			mDrpItem.transform.position = mCamWin.GetComponent<Camera>().ScreenToWorldPoint(new Vector3(v.x - 48, v.y + 48, 0));

			// ドラッグ完了
			if (mDrpClick.IsPress == false) {
				float fx = mDrpItem.transform.localPosition.x;
				float fy = mDrpItem.transform.localPosition.y;
				// A release inside local x (-170, 230) and y (-130, 230) counts as a drop; a
				// release elsewhere only cancels the drag. With mSelNum at 0 nothing is sent, but
				// the flow still enters DROP.
				if (fx > -170.0f && fx < 230.0f && fy > -130 && fy < 230) {
					if (mSelNum > 0) {
						DataManager.SetMikoPresent(mMikoId, mItemId, mSelNum);
					}
					mAuth = AUTH.DROP;
				}
				mDrpClick = null;
			}
		}

		// スクロールリストのロック制御
		mScrPresent.IsLock = (mDrpClick != null || mAuth != AUTH.NONE);

		// プレゼントボックスに送る
		if (mPreWarning || CmnWindow.GetInstance().isActive() || NGUIAEImageExt.IsPlaying(mAnmPreAuth)) {
			// エフェクト終了まで待機
		} else if (mAuth == AUTH.DROP) {

			// 選択数に基づいて送信
			if (mSelNum <= 0 || DataManager.GetMikoPresentResponsStatus() != 0) {

				// 親愛度を補正
				foreach (UserMediumData m in DataManager.GetUserMediumdata()) {
					// DROP waits here until the present response status becomes non-zero, unless
					// nothing was sent. After that, the level and experience are read back from
					// user data.
					if (m.charaId == mMikoId) {
						mMikoLv = m.level;
						mMikoExp = m.exp;
						break;
					}
				}

				// 報酬情報の作成
				makeRewardInfo();

				// シナリオ情報の作成
				makeStoryInfo();

				// レスポンスボイスの補正
				if ((mFavorite & mItemCat) != 0) {
					// The item is a favourite when mFavorite and mItemCat share any bit. For
					// example, 0b0101 & 0b0100 is non-zero, so the joyful clip, line and sound are
					// used.
					mAnmPreAuth.sourceClip = mClipPreFine;
					setMikoVoice (getMikoSerif (mMikoSerif.favorite), true);
					SoundManager.Play ("srb_se_present_joy");
				} else {
					mAnmPreAuth.sourceClip = mClipPreNormal;
					setMikoVoice (getMikoSerif (mMikoSerif.common), true);
					SoundManager.Play ("srb_se_present_normal");
				}

				// エフェクト再生
				mAnmPreAuth.playOutTime = mAnmPreAuth.duration;
				mAnmPreAuth.playSpeed = 1.0f;
				mAnmPreAuth.playTime = 0;

				// 認証成功
				mAuth = AUTH.START;

				// 画面演出
				if (mMikoOld < mMikoLv) {
					// The level-up banner gets a playOutTime of 2.0 only when the level rose. The
					// END step checks this value.
					mLblPreLvUp.text = mLblPreChar.text + "の親愛度がLV." + mMikoLv.ToString() + "になりました！";
					mAnmPreLvUp.playOutTime = 2.0f;
					ProjectUtil.GetComponentFromObj<UILabel>(mSelMiko, "txt_lv").text = mMikoLv.ToString();
					SoundManager.Play("srb_se_present_dear_up");
				} else {
					mAnmPreLvUp.playOutTime = 0.0f;
				}
				mAnmPreLvUp.playTime = 0;

				// アイテムが無くなっていたらリストから削除
				ItemData ud = null;
				int n = 0;
				// When none of the item remains, the selection mark is moved back under
				// mGuiPresent first, so it is not destroyed along with the item object.
				if (DataManager.GetUserItemMikoPresent().TryGetValue(mItemId, out ud)) {
					n = ud.num;
				}
				if (n <= 0) {
					mSelMark.transform.SetParent(mGuiPresent.transform, true);
					ProjectUtil.destroyObj(mSelItem);
					mScrPresent.SetPositionIndex(0);
				}
				if (DataManager.GetUserItem(mItemId).num == 0) {
					updateItemPresent();
				}
				mSelItem = null;
				mItemId = 0;
				mSelClick = null;
			}
		} else if (mAuth == AUTH.START) {

			// 特典アイテムの有無を確認
			int nEng = 0;
			// START totals the rewards for levels above mMikoOld up to mMikoLv. For example, old
			// level 2 and new level 4 covers levels 3 and 4. The highest skill level is kept, item
			// 20006 amounts are added to nEng, and other items are counted once per distinct id.
			List<int> lItm = new List<int>();
			int nSkill = 0;
			List<MediumLevel> lvl = DataManager.GetMediumLevelList(mMikoId);
			if (lvl == null) lvl = new List<MediumLevel>();
			foreach (MediumLevel lv in lvl) {

				// 未到達であれば中断
				if (lv.level > mMikoLv) break;

				// 既に受け取り済みであれば飛ばす
				if (lv.level <= mMikoOld) continue;

				// スキルレベル
				if (lv.skillLevel > nSkill) nSkill = lv.skillLevel;

				// 英霊石とアイテムへ別けて加算
				if (lv.itemList == null) continue;
				foreach (ItemData i in lv.itemList) {
					if (i.itemId == 20006) {
						nEng += i.num;
					} else {
						if (!lItm.Contains(i.itemId)) lItm.Add(i.itemId);
					}
				}
			}

			// 獲得アイテムに基づくメッセージの表示
			string s = string.Empty;
			if (nEng > 0) s += "英霊石×" + nEng.ToString() + "\n";
			if (lItm.Count > 0) s += "アイテム×" + lItm.Count.ToString() + "\n";
			if (!string.IsNullOrEmpty(s)) s += "をプレゼントボックスに送りました\n\n";
			if (nSkill > 0) s += mLblPreChar.text + "の\nサポートスキルがLV." + nSkill.ToString() + "になりました";
			if (!string.IsNullOrEmpty(s)) {
				// The dialog appears only if there is something to report. Setting mPreWarning
				// holds the flow in the waiting branch above while it stays true.
				CmnWindow.GetInstance().SetWindowContents(true, "親愛度　到達報酬", s, CmnWindow.BUTTON_TYPE.BUTTON_TYPE_OK, true);
				mPreWarning = true;
			}

			// 到達報酬達成のお知らせ
			mAuth = AUTH.REWARD;

		} else if (mAuth == AUTH.REWARD) {

			// シナリオ解禁の有無を確認
			QuestData qd = null;
			// TryGetValue sets qd to null on every miss. qd is therefore non-null only if a newly
			// reached level's quest exists, and the loop stops at the first such quest.
			List<MediumLevel> lvl = DataManager.GetMediumLevelList(mMikoId);
			if (lvl == null) lvl = new List<MediumLevel>();
			foreach (MediumLevel lv in lvl) {

				// 未到達であれば中断
				if (lv.level > mMikoLv) break;

				// 既に受け取り済みであれば飛ばす
				if (lv.level <= mMikoOld) continue;

				// クエストリストを確認
				if (DataManager.GetAllQuestData().questList.TryGetValue(lv.questId, out qd)) break;
			}

			// シナリオボタン表示
			if (qd != null) {
				CmnWindow.GetInstance().SetWindowContents(true, "親愛度　到達報酬", mLblPreChar.text + "の新たなシナリオが\n読めるようになりました！\n\nシナリオを読みにいきますか？", CmnWindow.BUTTON_TYPE.BUTTON_TYPE_YES_NO, true);
				mPreWarning = true;
			}

			// シナリオを読むボタン表示可否
			mAuth = AUTH.SCENARIO;

		} else if (mAuth == AUTH.SCENARIO) {

			// SCENARIO passes straight to END in a single call.
			mAuth = AUTH.END;

		} else if (mAuth == AUTH.END || mAuth == AUTH.JUMP) {

			// レベルアップ演出中に終了してしまった場合の補完
			if (mAnmPreLvUp.playOutTime > 1.5f && mAnmPreLvUp.playOutTime < 2.5f) {
				// A banner still carrying its level-up out time of about 2.0 has that time raised
				// to 3.0.
				mAnmPreLvUp.playOutTime = 3.0f;
			}

			// エフェクトの終了を待ってから解除
			if (!NGUIAEImageExt.IsPlaying(mAnmPreAuth) && !NGUIAEImageExt.IsPlaying(mAnmPreLvUp)) {

				// ジャンプ演出中であればシナリオへ移行
				if (mAuth == AUTH.JUMP) mMode = MODE.SCENARIO;

				// 上限時の警告表示
				if (mSelNum <= 0) {
					// A count of 0 at this point means no items were sent, so the "not consumed"
					// notice is shown.
					CmnWindow.GetInstance().SetWindowContents(true, string.Empty, "親愛度が上限に達しているため\nアイテムは消費されません", CmnWindow.BUTTON_TYPE.BUTTON_TYPE_OK, true);
					mPreWarning = true;
				}

				// 認証完了
				mAuth = AUTH.NONE;
				// The flow returns to idle with the effect and counts cleared. mMikoOld is then
				// brought up to mMikoLv, so the next present's rewards are counted only from above
				// the new level.
				mAnmPreAuth.sourceClip = null;
				mAnmPreAuth.playOutTime = 0.0f;
				mAnmPreAuth.playTime = 0;
				mSelNum = 0;
				mSelOwn = 0;

				// レベルの初期化
				mMikoOld = mMikoLv;

			}

		}

		// 親愛度関連の演出
		if (mAuth == AUTH.NONE || mAuth == AUTH.END) {

			// 親愛度の初期化
			int lvl = mMikoLv;
			// The projection adds the experience the selected items would give, using mItemExp2
			// for a favourite category. For example, 30 + 20 × 3 = 90.
			int exp = mMikoExp;

			// 消費予定分を加算
			if (mSelItem != null && mSelNum > 0) {
				if ((mFavorite & mItemCat) == 0) {
					exp += mItemExp * mSelNum;
				} else {
					exp += mItemExp2 * mSelNum;
				}
			}

			// 親愛度をバーに計算
			int nxtExp = getNextExp(lvl);
			// The solid meter shows the current experience against the next threshold, capped at
			// 1. It is full when getNextExp returns 0.
			float fExp = 1;
			if (nxtExp > 0) {
				if ((fExp = (float)mMikoExp / (float)nxtExp) > 1) {
					fExp = 1;
				}
			}

			// 親愛度の計算
			while (nxtExp > 0 && exp >= nxtExp) {
				// Projected experience carries over across levels. For example, at level 5 with a
				// threshold of 50, 90 exp becomes level 6 with 40 exp left. The solid meter drops
				// to 0 when the projected level is higher.
				exp -= nxtExp;
				lvl++;
				nxtExp = getNextExp(lvl);
			}
			if (lvl > mMikoLv) {
				fExp = 0;
			}
			ProjectUtil.GetComponentFromObj<UISprite>(mGuiPreStatus, "userexp_gage_meter").fillAmount = fExp;
			ProjectUtil.GetComponentFromObj<UILabel>(mGuiPreStatus, "null_lvup_after").text = lvl.ToString();
			// n is the experience still needed for the next level. When no next level exists,
			// nxtExp is 0 and n is -exp.
			int n = nxtExp - exp;

			// レベルアップ時の表記
			if (n > 0) {
				ProjectUtil.findObj(mGuiPreStatus, "txt_next").gameObject.SetActive(true);
				ProjectUtil.GetComponentFromObj<UILabel>(mGuiPreStatus, "null_nextexp").text = n.ToString();
			} else {
				ProjectUtil.findObj(mGuiPreStatus, "txt_next").gameObject.SetActive(false);

				// 現在値に応じて個数をリフレッシュ
				if (mSelItem != null) {
					int m = 0;
					if ((mFavorite & mItemCat) == 0) {
						m = mItemExp;
					} else {
						m = mItemExp2;
					}
					if (m > 0) {
						// When n is not positive, the count is reduced by n / m, which truncates
						// toward zero, and is floored at 0. For example, n = -45 and m = 20 gives
						// -2, so the count drops by two.
						if ((mSelNum += n / m) < 0) {
							mSelNum = 0;
						}
					} else {
						mSelNum = 0;
					}
				}
			}

			// 顕在的なレベルの補正
			if (mSelItem != null && mSelNum > 0) {
				// While items are selected, the current level moves to the "before" label and the
				// projected level shows in the "after" label.
				ProjectUtil.findObj(mGuiPreStatus, "null_level").gameObject.SetActive(false);
				GameObject g = ProjectUtil.findObj(mGuiPreStatus, "null_lvup_before").gameObject;
				g.SetActive(true);
				g.GetComponent<UILabel>().text = mMikoLv.ToString();
			} else {
				GameObject g = ProjectUtil.findObj(mGuiPreStatus, "null_level").gameObject;
				g.SetActive(true);
				g.GetComponent<UILabel>().text = mMikoLv.ToString();
				ProjectUtil.findObj(mGuiPreStatus, "null_lvup_before").gameObject.SetActive(false);
			}

			// 親愛度バーの仮反映
			fExp = 1;
			// The light meter shows the projected leftover experience against the projected next
			// threshold.
			if (nxtExp > 0) {
				if ((fExp = (float)exp / (float)nxtExp) > 1) {
					fExp = 1;
				}
			}
			ProjectUtil.GetComponentFromObj<UISprite>(mGuiPreStatus, "userexp_gage_light").fillAmount = fExp;

			// ボタンの反映
			mBtnPreMin.isEnabled = mSelNum > 1;
			// Minus buttons work above a count of 1. Plus and max work only while a next level
			// exists and the count is below the owned amount.
			mBtnPreMinus.isEnabled = mSelNum > 1;
			mBtnPrePlus.isEnabled = (nxtExp > 0 && mSelNum < mSelOwn);
			mBtnPreMax.isEnabled = (nxtExp > 0 && mSelNum < mSelOwn);

		}

		// 選択した個数の反映
		mDrpNum.text = mSelNum.ToString();

	}

	// 次のレベルまでの必要経験値を取得
	private int getNextExp(int lvl) {
		// Returns the exp of the table entry whose level equals lvl + 1 for mMikoId, or 0 when
		// there is no such entry. Callers treat 0 as "no further level". For example, lvl 4
		// returns the level-5 entry's exp.
		int nxtExp = 0;
		List<MediumLevel> list = DataManager.GetMediumLevelList(mMikoId);
		if (list == null) list = new List<MediumLevel>();
		lvl++;
		foreach (MediumLevel mlevel in list) {
			if (mlevel.level == lvl) {
				nxtExp = (int)mlevel.exp;
				break;
			}
		}
		return nxtExp;
	}

}
