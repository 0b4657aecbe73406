/*
 * Keeps the city screen in sync with game state: it marks facilities that can be upgraded, answers
 * taps on locked areas, and shows or hides each panel and dialog. checkLvUp creates or destroys
 * one level-up icon per qualifying facility, keyed by dataId in mLvUpFacility. checkArea turns a
 * touched closed area into a message window and records the result in mAreaInfo. updateDisp reads
 * mode flags (mPlacement, mFriendMode, mItemWorks, the mBtm* dialog flags) and steps each
 * Animation-driven panel. It uses playAutomatically as a "shown" flag. A panel hides by playing
 * its out clip on one call and deactivating on a later call once the clip ends, so updateDisp has
 * to be called repeatedly.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System;
using System.Security.Cryptography;
using Ionic.Zlib;			// 解凍用

public partial class SceneCity : AbstractScene {
	// 施設/アイコンの更新
	void checkLvUp() {
		// Holds the dataIds that qualify on this pass; any icon whose id is missing here is
		// destroyed after the loop. In a friend's city the list stays empty, so every icon is
		// removed.
		List<int>	ownFacility = new List<int>();
		if(mFriendData == null) {
			// 配置済み施設なら
			foreach(UserCityFacility uf in mUserFacility) {
				// 配置済みフィールド？
				if(uf.areaId < 0 || uf.status != (int)SceneCity.FACILITY_STATUS.IN_SERVICE) {
					// Skips facilities with a negative areaId or a status other than IN_SERVICE.
					continue;
				}
				// 施設データを調べて建物じゃない場合はスルー
				ProtocolMstCityFacilityPackData facilityPack = GetCityFacilityData(uf.facilityId);
				if(facilityPack == null ||
				   uf.level >= facilityPack.csvCityFacilityData.maxLevel) {
					// Skips facilities with no master data or already at maxLevel.
					continue;
				}
				// 現在のレベルから1つ上のレベル情報を取得
				CityFacilityLevel facilityLevelData = facilityPack.csvCityFacilityLevelList.Find(
					delegate(CityFacilityLevel dat) {
						// Looks up the row for the next level; a facility at level 3 needs a row
						// with level 4.
						return dat.level == uf.level+1;
					}
				);
				// テーブルがおかしい、ユーザーランクでレベルアップできない場合
				if(facilityLevelData == null || facilityLevelData.upConditionUserRank > DataManager.GetUserData().userLevel) {
					// A missing next-level row or a user level below upConditionUserRank
					// disqualifies the facility.
					continue;
				}
				// ゴールドの総量を計算する
				int	needGold = 0;
				// Cleared by any short material, but the loop does not break, so gold from every
				// slot is still added up.
				bool needMaterial = true;
				// needMaterialValue and needMaterial are parallel arrays read with the same index
				// i.
				for(int i=0;i<facilityLevelData.needMaterialValue.Length;i++) {
					int num2		= facilityLevelData.needMaterialValue[i];
					if(num2 <= 0) {
						// Amounts of zero or less mark unused slots and are ignored.
						continue;
					}
					int itemID		= facilityLevelData.needMaterial[i];
					// ゴールドならゴールド確認に回す
					if(itemID == ItemDef.ITEM_ID_GOOLD) {
						// Gold slots are summed and checked once against the user's gold; slots of
						// 500 and 300 need 800 gold in total.
						needGold	+= num2;
						continue;
					}
					// 所持数を取得して足りなければ成長可能でない
					ItemData item = null;
					// An item the user does not own at all counts as a shortage, the same as too
					// few.
					if(!DataManager.GetUserItemCommon().TryGetValue(itemID,out item) ||
					   item.num < num2) {
						needMaterial = false;
					}
				}
				// 素材かゴールドが足りなければ成長可能でない
				if(!needMaterial || needGold > DataManager.GetUserData().gold) {
					continue;
				}
				// チュートリアル中はこの施設を強化できない
				if(mTutorial != TUTORIAL.NONE &&
				   mTutorial < TUTORIAL.UPGRADE_START &&
				   uf.facilityId == 40002) {
					// While a tutorial is running and has not reached UPGRADE_START, facility
					// 40002 never gets the icon.
					continue;
				}
				// チュートリアルが終了していない場合は強化できない
				if(facilityPack.csvCityFacilityData.facilityType == 0 &&
				   DataManager.GetUserData().TutorialNo < UserData.TutorialData.TD_SubQuestOpen) {
					// Facilities of facilityType 0 qualify only once TutorialNo reaches
					// TD_SubQuestOpen.
					continue;
				}
				// 持ってるリストに追加
				ownFacility.Add(uf.dataId);
				// 表示されていない場合は、強化可能をつける
				if(!mLvUpFacility.ContainsKey(uf.dataId)) {
					// Creates the icon only the first time; later passes reuse it. A dataId of 42
					// gives the name "lvup_00042". SetParent with false keeps the prefab's local
					// transform under mGuiIcon.
					GameObject obj	= UnityEngine.Object.Instantiate(mGuiLvUp) as GameObject;
					obj.name = "lvup_" + uf.dataId.ToString("D5");
					obj.transform.SetParent(mGuiIcon, false);
					mLvUpFacility.Add(uf.dataId,obj);
				}
				// A qualifying icon stays alive but is hidden during placement, friend mode or
				// item works.
				mLvUpFacility[uf.dataId].SetActive(mPlacement <= 0 && !mFriendMode && mItemWorks <= 0);
			}
		}
		// 消すやつを調べる
		List<int>	delList = new List<int>();
		// Stale keys are gathered first because the dictionary cannot be changed while its keys
		// are enumerated.
		foreach(int uid in mLvUpFacility.Keys) {
			if(!ownFacility.Contains(uid)) {
				delList.Add(uid);
			}
		}
		foreach(int uid in delList) {
			ProjectUtil.destroyObj(mLvUpFacility[uid]);
			mLvUpFacility[uid] = null;
			mLvUpFacility.Remove(uid);
		}
	}
	// フィールドチェック
	void checkArea() {
		// Acts only in the user's own city, when a touch was found, and while no common window is
		// open, so a second dialog is never stacked.
		CityAreaData data = mField.getTouchArea();
		if(mFriendData == null && data != null && !CmnWindow.GetInstance().isActive()) {
			UserCityArea area = null;
			// Areas without an entry in mUserArea are ignored.
			if(mUserArea.TryGetValue(data.areaId,out area)) {
				// 未開放の場合
				if(area.status == (int)SceneCity.AREA_STATUS.CLOSE) {
					string	info	= string.Empty;
					// 解放可能
					if(data.openHeadquatersLevel <= mBaseLevel) {
						// 通常会話
						mAreaInfo	= data.areaId;
						info		= "新しいエリアを解放します"; 
					} else {
						// 本部レベル足りない
						mAreaInfo	= -data.areaId;
						// When the required level is above mBaseMax, a generic "not yet" message
						// replaces the level requirement.
						if(data.openHeadquatersLevel > mBaseMax) {
							info	= "まだ解放できないエリアです";
						} else {
							info	= "[ff0000ff]レリクスのLvが" + data.openHeadquatersLevel + "以上で解放できます";
						}
					}
					// Opens the message window with a single OK button.
					CmnWindow.GetInstance().SetWindowContents( true,"エリア解放",info,CmnWindow.BUTTON_TYPE.BUTTON_TYPE_OK,true);
				}
			}
		}
	}
	// 表示更新
	void updateDisp() {
		// チュートリアルマスクチェック
		bool		tutorialMask	= mTutorial != TUTORIAL.NONE && mTutorialMask != null && !mTutorialMask.activeSelf;
		// ワーニング表示
		mGuiWarning.SetActive(mWarning);
		// 左右ボタンの表示
		bool	userBtn	=
			mArrangeID <= 0 &&
			mPlacement == 0 &&
			(!mFriendMode || mFriendData != null) &&
			mItemWorks <= 0 &&
			!tutorialMask &&
			(mTutorial != TUTORIAL.NONE || mFriendData != null || mGreeting) &&
			!mChar;
		// チュートリアルが終了していないと終了
		if(DataManager.GetUserData().TutorialNo < UserData.TutorialData.TD_CityOpen) {
			// An unfinished TD_CityOpen tutorial step hides the side buttons whatever the other
			// flags say.
			userBtn	= false;
		}
		// 一括回収中は表示しない
		if(mCollectAll != null) {
			// A bulk collection in progress (mCollectAll set) also hides them.
			userBtn	= false;
		}
		// 左右ボタンの表示
		if(userBtn) {
			// Show branch: the in clip replays when the object is inactive or its flag was
			// cleared, so a button interrupted mid-out comes back in.
			if(!mAnmRightBtn.gameObject.activeSelf || !mAnmRightBtn.playAutomatically) {
				mAnmRightBtn.gameObject.SetActive(true);
				mAnmRightBtn.Play("City_RightButton_in");
				mAnmRightBtn.playAutomatically	= true;
			}
			if(!mAnmLeftBtn.gameObject.activeSelf || !mAnmLeftBtn.playAutomatically) {
				mAnmLeftBtn.gameObject.SetActive(true);
				mAnmLeftBtn.Play("City_LeftButton_in");
				mAnmLeftBtn.playAutomatically	= true;
			}
		} else {
			// Hide is two-step: the first call plays the out clip and clears the flag, and later
			// calls deactivate the object once isPlaying is false.
			if(mAnmRightBtn.gameObject.activeSelf) {
				if(mAnmRightBtn.playAutomatically) {
					mAnmRightBtn.Play("City_RightButton_out");
					mAnmRightBtn.playAutomatically	= false;
				} else if(!mAnmRightBtn.isPlaying) {
					mAnmRightBtn.gameObject.SetActive(false);
				}
			}
			if(mAnmLeftBtn.gameObject.activeSelf) {
				if(mAnmLeftBtn.playAutomatically) { 
					mAnmLeftBtn.Play("City_LeftButton_out");
					mAnmLeftBtn.playAutomatically	= false;
				} else if(!mAnmLeftBtn.isPlaying) {
					mAnmLeftBtn.gameObject.SetActive(false);
				}
			}
		}
		// フレンドモード中は消す
		mGuiRightCity.SetActive(mFriendData == null);
		// These city-only buttons are hidden while a friend's city is shown.
		mBtnRightFriend.gameObject.SetActive(mFriendData == null);
		mBtnRightGetAll.gameObject.SetActive(mFriendData == null);
		mBtnLeftItemMake.gameObject.SetActive(mFriendData == null);
		// カテゴリ表示
		if(mPlacement > 0) {
			// The facility panel plays its in clip only when activated, but closes at once with no
			// out clip.
			if(!mGuiFacility.gameObject.activeSelf) {
				mGuiFacility.gameObject.SetActive(true);
				mGuiFacility.Play("City_01create_in");
			}
		} else if(mGuiFacility.gameObject.activeSelf) {
			mGuiFacility.gameObject.SetActive(false);
		}
		// 戻るボタンON/OFF
		mGuiOptClose.SetActive(mPlacement > 0 || (mFriendMode && mFriendData == null));
		mGuiFacilityReturn.SetActive(mCategory != CATEGORY.NONE);
		// ゲージ表示
		if(userBtn && mFriendData == null) {
			// Unlike the buttons, the gauge shows with the "_out" clip and hides with the "_in"
			// clip; keep that pairing if the clips change.
			if(!mAnmGage.gameObject.activeSelf || !mAnmGage.playAutomatically) {
				mAnmGage.gameObject.SetActive(true);
				mAnmGage.Play("City_RightGage_out");
				mAnmGage.playAutomatically	= true;
			}
		} else if(mAnmGage.gameObject.activeSelf) {
			if(mAnmGage.playAutomatically) {
				mAnmGage.Play("City_RightGage_in");
				mAnmGage.playAutomatically	= false;
			} else if(!mAnmGage.isPlaying) {
				mAnmGage.gameObject.SetActive(false);
			}
		}
		// 施設アイコンの下部のメニュー
		bool	bottomMenu =
			mSelFacility != null &&
			mArrangeID <= 0 &&
			!mBtmInfo &&
			!mBtmUpgrade &&
			!mBtmStorage &&
			!mBtmComplete &&
			!mBtmCreate;
		// A new selection first closes the current bottom menu. Only once it is inactive is
		// mOldFacility updated and the menu rebuilt, and the next call then plays the in clip. If
		// the selection becomes null, mOldFacility turns null and setGuiBtm is not called.
		if(mSelFacility != mOldFacility || !bottomMenu) {
			if(mAnmBtm.gameObject.activeSelf) {
				if(mAnmBtm.playAutomatically) {
					mAnmBtm.Play("City_BottomBtn_out");
					mAnmBtm.playAutomatically = false;
				} else if(!mAnmBtm.isPlaying) {
					mAnmBtm.gameObject.SetActive(false);
				}
			} else {
				if(mSelFacility != mOldFacility) {
					if((mOldFacility = mSelFacility) != null) {
						setGuiBtm();
					}
				}
			}
		} else if(bottomMenu) {
			if(!mAnmBtm.gameObject.activeSelf || !mAnmBtm.playAutomatically) {
				mAnmBtm.gameObject.SetActive(true);
				mAnmBtm.Play("City_BottomBtn_in");
				mAnmBtm.playAutomatically = true;
			}
		}
		// 移転設置ボタンの表示
		mGuiArrange.SetActive(mArrange > 0 || mArrangeID > 0);
		// With mArrange equal to 1, OK is enabled unconditionally; otherwise the field decides
		// whether the chosen position is valid.
		mGuiArrangeOK.GetComponent<UIButton>().isEnabled = (mArrange == 1 ? true : mField.isValidSelPos());
		// Cancel is disabled during any tutorial.
		mGuiArrangeCancel.GetComponent<UIButton>().isEnabled = (mTutorial == TUTORIAL.NONE);
		// 施設操作
		if(mBtmInfo) {
			// Same open/close pattern as the side buttons, plus open and close sounds; the
			// sections below repeat it.
			if(!mGuiInfo.gameObject.activeSelf || !mGuiInfo.playAutomatically) {
				mGuiInfo.gameObject.SetActive(true);
				mGuiInfo.Play("cmn_window_open_black");
				mGuiInfo.playAutomatically	= true;
				SoundManager.Play("srb_se_dialog_disp");
			}
		} else if(mGuiInfo.gameObject.activeSelf) {
			if(mGuiInfo.playAutomatically) {
				mGuiInfo.Play("cmn_window_close_black");
				mGuiInfo.playAutomatically	= false;
				SoundManager.Play("srb_se_dialog_close");
			} else if(!mGuiInfo.isPlaying) {
				mGuiInfo.gameObject.SetActive(false);
			}
		}
		// 強化
		if(mBtmUpgrade) {
			if(!mGuiUpgrade.gameObject.activeSelf || !mGuiUpgrade.playAutomatically) {
				mGuiUpgrade.gameObject.SetActive(true);
				mGuiUpgrade.Play("cmn_window_open_black");
				mGuiUpgrade.playAutomatically	= true;
				SoundManager.Play("srb_se_dialog_disp");
			}
		} else if(mGuiUpgrade.gameObject.activeSelf) {
			if(mGuiUpgrade.playAutomatically) {
				mGuiUpgrade.Play("cmn_window_close_black");
				mGuiUpgrade.playAutomatically	= false;
				SoundManager.Play("srb_se_dialog_close");
			} else if(!mGuiUpgrade.isPlaying) {
				mGuiUpgrade.gameObject.SetActive(false);
			}
		}
		// 強化ウェイト
		if(mBtmUpgradeBuyStone < 0) {
			// 待ち
			if(!CmnWindow.GetInstance().isActive()) {
				// A negative mBtmUpgradeBuyStone waits for the common window to close, then
				// refreshes the upgrade costs and returns to 0.
				setGuiLvUpCostInfo();
				mBtmUpgradeBuyStone	= 0;
			}
		} else if(mBtmUpgradeBuyStone > 0) {
			// ウィンドウ待ち
			if(!CmnWindow.GetInstance().isActive()) {
				// A positive value waits on a yes/no window; if that window is already gone, the
				// wait ends.
				mBtmUpgradeBuyStone	= 0;
			} else {
				if(CmnWindow.GetInstance().BtnNO) {
					mBtmUpgradeBuyStone	= 0;
				} else if(CmnWindow.GetInstance().BtnYES) {
					// YES moves to the negative state and opens the stone window, so the costs are
					// refreshed after it closes.
					mBtmUpgradeBuyStone	= -1;
					CmnWindow.GetInstance().SetEireiWindow(true);
				}
				if(mBtmUpgradeBuyStone <= 0) {
					// When the state leaves the waiting value, the yes/no window is hidden (first
					// argument false).
					CmnWindow.GetInstance().SetWindowContents(false,"null_title","null_text",CmnWindow.BUTTON_TYPE.BUTTON_TYPE_YES_NO,true);
				}
			}
		}
		// 収納
		if(mBtmStorage) {
			if(!mGuiCaution.gameObject.activeSelf || !mGuiCaution.playAutomatically) {
				mGuiCaution.gameObject.SetActive(true);
				mGuiCaution.Play("cmn_window_open_black");
				mGuiCaution.playAutomatically	= true;
				SoundManager.Play("srb_se_dialog_disp");
			}
		} else if(mGuiCaution.gameObject.activeSelf) {
			if(mGuiCaution.playAutomatically) {
				mGuiCaution.Play("cmn_window_close_black");
				mGuiCaution.playAutomatically	= false;
				SoundManager.Play("srb_se_dialog_close");
			} else if(!mGuiCaution.isPlaying) {
				mGuiCaution.gameObject.SetActive(false);
			}
		}
		// カテゴリで調整する
		mGuiCautionLv.SetActive(!string.IsNullOrEmpty(mGuiCautionLevel.text));
		// 完成表示
		if((mBtmComplete && mCompleteStone <= DataManager.GetUserData().GetHeroStone()) || mBtmCreate) {
			// Create always opens this dialog; complete opens it only when hero stones cover
			// mCompleteStone. Otherwise the buy-stone object below shows instead: 10 needed with 7
			// owned shows buy, not complete.
			if(!mGuiComplete.gameObject.activeSelf || !mGuiComplete.playAutomatically) {
				mGuiComplete.gameObject.SetActive(true);
				mGuiComplete.Play("cmn_window_open_black");
				mGuiComplete.playAutomatically	= true;
				SoundManager.Play("srb_se_dialog_disp");
			}
		} else if(mGuiComplete.gameObject.activeSelf) {
			if(mGuiComplete.playAutomatically) {
				mGuiComplete.Play("cmn_window_close_black");
				mGuiComplete.playAutomatically	= false;
				SoundManager.Play("srb_se_dialog_close");
			} else if(!mGuiComplete.isPlaying) {
				mGuiComplete.gameObject.SetActive(false);
			}
		}
		// 購入ボタン
		mGuiBuyStone.SetActive(mBtmComplete && mCompleteStone > DataManager.GetUserData().GetHeroStone());
		//ボタンかあみの表示
		mGuiIcon.gameObject.SetActive(!mField.isHold());
		// フレンド情報
		mGuiFriend.SetActive(mFriendData != null);
		// The common menu info is hidden while viewing a friend or during bulk collection.
		CmnMenu.GetInstance().hideInfo(mFriendData != null || mCollectAll != null);
		// フレンド表示
		mGuiFriendList.SetActive(mFriendMode && mFriendData == null);
		// リストが非表示だったらリセット
		if(!mGuiFriendList.activeSelf) {
			// Resetting the scroll whenever the list is hidden makes it reopen at its start.
			mScrFriend.Reset();
		}
		// 効果定表示
		if(mEffect) {
			if(!mGuiEffect.gameObject.activeSelf || !mGuiEffect.playAutomatically) {
				mGuiEffect.gameObject.SetActive(true);
				mGuiEffect.Play("cmn_window_open_black");
				mGuiEffect.playAutomatically	= true;
				SoundManager.Play("srb_se_dialog_disp");
			}
		} else if(mGuiEffect.gameObject.activeSelf) {
			if(mGuiEffect.playAutomatically) {
				mGuiEffect.Play("cmn_window_close_black");
				mGuiEffect.playAutomatically	= false;
				SoundManager.Play("srb_se_dialog_close");
			} else if(!mGuiEffect.isPlaying) {
				mGuiEffect.gameObject.SetActive(false);
			}
		}
		// 建築物リスト
		bool	createBar	= false;
		// A category change takes priority; a tab change is handled only when the category is
		// unchanged.
		if(mCategory != mCategoryOld) {
			// The slide clip plays only during placement. The out clip depends on the previous
			// category and the in clip on the new one.
			if(mPlacement > 0) {
				// 建物選択中
				string	anmName	= string.Empty;
				if(mCategory == CATEGORY.NONE) {
					anmName = (mCategoryOld == CATEGORY.STORAGE ? "City_03storage_out" : "City_02facility_out");
				} else {
					anmName = (mCategory == CATEGORY.STORAGE ? "City_03storage_in"  : "City_02facility_in");
				}
				mGuiFacility.Play(anmName);
			}
			// カテゴリ取得
			mLblCategory.text = mStrCategory;
			if(mCategory == CATEGORY.PRODUCT) {
				// Categories other than these three keep the default mStrCategory text.
				mLblCategory.text = "生産施設";
			} else if(mCategory == CATEGORY.BUILDUP) {
				mLblCategory.text = "強化施設";
			} else if(mCategory == CATEGORY.STORAGE) {
				mLblCategory.text = "保管庫";
			}
			// 施設バーの配置
			if(mCategory != CATEGORY.NONE) {
				// Bars of the chosen category are lined up in the list at steps of
				// mFacilityBarSize (0, 200, 400 for a size of 200); the other category's bars are
				// parked under mFacilityPlace.
				float	xpos				= 0.0f;
				Transform	productParent	= (mCategory == CATEGORY.PRODUCT ? mGuiFacilityList.transform : mFacilityPlace);
				foreach(GameObject obj in mFacilityProduct) {
					obj.transform.SetParent(productParent,false);
					obj.transform.localPosition	= new Vector3(xpos,0.0f,0.0f);
					xpos	+= mFacilityBarSize;
				}
				xpos				= 0.0f;
				Transform	buildParent	= (mCategory == CATEGORY.BUILDUP ? mGuiFacilityList.transform : mFacilityPlace);
				foreach(GameObject obj in mFacilityBuildup) {
					obj.transform.SetParent(buildParent,false);
					obj.transform.localPosition	= new Vector3(xpos,0.0f,0.0f);
					xpos	+= mFacilityBarSize;
				}
				// Selects the "all" tab, then sets mTab and mTabOld to NONE so the tab branch does
				// not fire again next call.
				ClickTab(ProjectUtil.GetComponentFromObj<NGUIToggle>(mGuiTab, "Btn_tab_all"));
				mTabOld	= mTab = TAB.NONE;
				// Rebuilds storage and returns every row to its Default view with InfoAll hidden.
				setStorage();
				foreach(Transform trans in mGuiFacilityList.transform) {
					ProjectUtil.findObj(trans,"Default").gameObject.SetActive(true);
					ProjectUtil.findObj(trans,"InfoAll").gameObject.SetActive(false);
				}
				createBar					= true;
			}
			mCategoryOld	= mCategory;
		} else if(mTab != mTabOld) {
			// A tab change alone repeats the row reset and rebuild without moving bars between
			// parents.
			setStorage();
			foreach(Transform trans in mGuiFacilityList.transform) {
				ProjectUtil.findObj(trans,"Default").gameObject.SetActive(true);
				ProjectUtil.findObj(trans,"InfoAll").gameObject.SetActive(false);
			}
			mTabOld			= mTab;
			createBar		= true;
		}
		// スクロールバー表示
		mGuiFacilityListBar.gameObject.SetActive(mCategory != CATEGORY.NONE && mGuiFacilityList.isMove());
		if(createBar) {
			mGuiFacilityList.Reset();
			// Content length is bar size times row count plus a 40 margin; 5 rows of 200 give
			// 1040.
			mGuiFacilityList.setSize(mFacilityBarSize * mGuiFacilityList.transform.childCount + 40.0f);
			mGuiFacilityList.resetScroll(0.0f);
			// The info text shows only when a category is open and its list has no rows.
			ProjectUtil.findObj(mGuiFacility.transform,"txt_info").gameObject.SetActive(
				mCategory != CATEGORY.NONE && 
				!(mGuiFacilityList.transform.childCount > 0));
		}
		// けんせつ施設、ぞうせつ施設のマーク確認
		bool		castMark	= false;
		bool		upperMark	= false;
		// A category gets a "new" mark when any listed, movable facility is owned fewer times than
		// its allowed count.
		IList<ProtocolMstCityFacilityPackData> 	facilityPack0	= GetCityFacilityData();
		if(facilityPack0 != null) {
			foreach(ProtocolMstCityFacilityPackData pack in facilityPack0) {
				if(pack.csvCityFacilityData.isMove == 0) {
					continue;
				}
				if(pack.csvCityFacilityData.isDispList == 0) {
					continue;
				}
				BuildNum facilityNum	= null;
				if(!mNumFacility.TryGetValue(
					pack.csvCityFacilityData.facilityId,
					out facilityNum)) {
					// Facilities with no count entry in mNumFacility cannot raise a mark.
					continue;
				}
				int	ownNum	= 0;
				if(!mOwnFacility.TryGetValue(
					pack.csvCityFacilityData.facilityId,
					out ownNum)) {
					// Facilities missing from mOwnFacility count as owned 0 times.
					ownNum	= 0;
				}
				if(ownNum < facilityNum.num) {
					if(pack.csvCityFacilityData.facilityType == (int)SceneCity.FACILITY_TYPE.STORAGE ||
					   pack.csvCityFacilityData.facilityType == (int)SceneCity.FACILITY_TYPE.PRODUCT ||
					   pack.csvCityFacilityData.facilityType == (int)SceneCity.FACILITY_TYPE.COMPOSE) {
						// Storage, product and compose types mark the build tab; buildup types
						// mark the upgrade tab.
						castMark	= true;
					} else if(pack.csvCityFacilityData.facilityType == (int)SceneCity.FACILITY_TYPE.BUILDUP) {
						upperMark	= true;
					}
				}
			}
		}
		// カテゴリようにいたのでタブにつける
		ProjectUtil.findObj(mGuiCategoryProduct,"mark_new").gameObject.SetActive(castMark);
		ProjectUtil.findObj(mGuiCategoryBuildup,"mark_new").gameObject.SetActive(upperMark);
		ProjectUtil.findObj(mGuiCategoryStorage,"mark_new").gameObject.SetActive(false);
		// The right city button carries a mark when either tab does.
		ProjectUtil.findObj(mGuiRightCity.transform,"mark_new").gameObject.SetActive(castMark || upperMark);
		// 生産
		foreach(GameObject obj in mFacilityProduct) {
			bool	mark = false;
			BuildNum facilityNum	= null;
			// Bar names must be one leading character followed by a facility id; a name like
			// "p123" looks up 123, and a non-numeric tail makes int.Parse throw.
			if(mNumFacility.TryGetValue(int.Parse(obj.name.Substring(1)),out facilityNum)) {
				mark	= facilityNum.mark;
			}
			ProjectUtil.findObj(obj.transform,"mark_new").gameObject.SetActive(mark);
		}
		// 強化
		foreach(GameObject obj in mFacilityBuildup) {
			bool	mark = false;
			BuildNum facilityNum	= null;
			if(mNumFacility.TryGetValue(int.Parse(obj.name.Substring(1)),out facilityNum)) {
				mark	= facilityNum.mark;
			}
			ProjectUtil.findObj(obj.transform,"mark_new").gameObject.SetActive(mark);
		}
		// 保管庫
		foreach(GameObject obj in mFacilityStorage) {
			// Storage bars never show the mark.
			ProjectUtil.findObj(obj.transform,"mark_new").gameObject.SetActive(false);
		}
		// アイテムクリエイション
		if(mItemWorks > 0) {
			if(!mGuiItemWorks.activeSelf) {
				// On opening, both toggles clear, both lists show, saved scroll positions return
				// to 0, and the lists are rebuilt.
				mGuiItemWorks.SetActive(true);
				mTglItemBreak.set(false);
				mTglItemMake.set(false);
				mScrItemBreak.transform.parent.gameObject.SetActive(true);		// リストの表示非表示をスロットではなくリストの表示を切り替える
				mScrItemMake.transform.parent.gameObject.SetActive(true);
				mItemMakeScr = mItemBreakScr = 0;
				setItemWorks();
				SoundManager.Play("srb_se_dialog_disp");
			} else {
				// トグル切り替え
				if((mItemWorks == 1) != mTglItemBreak.get()) {
					mAnmItemWorksChara.playAutomatically	= true;
					// The switch clip is skipped while mAnmItemWorksCharaAnim is false, and the
					// flag is set afterwards.
					if(mAnmItemWorksCharaAnim) {
						mAnmItemWorksChara.Play((mItemWorks == 1 ? "ItemMake_Left_Swith02" : "ItemMake_Left_Swith01"));
					}
					mAnmItemWorksCharaAnim = true;
					mBtnItemBreak.SetActive(mItemWorks == 1);
					mTglItemBreak.set(mItemWorks == 1);
					mTglItemMake.set(mItemWorks == 2);
					mScrItemBreak.transform.parent.gameObject.SetActive(mItemWorks == 1);		// リストの表示非表示をスロットではなくリストの表示を切り替える
					mScrItemMake.transform.parent.gameObject.SetActive(mItemWorks == 2);
				}
				// playAutomatically serves as a one-shot flag here: the mode voice plays once,
				// after the character clip ends.
				if(mAnmItemWorksChara.playAutomatically && !ProjectUtil.isAnimation(mAnmItemWorksChara)) {
					mAnmItemWorksChara.playAutomatically = false;
					SoundManager.Play((mItemWorks == 1 ? "srb_cv_adm_renato" : "srb_cv_adm_marinka"));
				}
				if(mBtnItemBreak.activeSelf) {
					bool	useActive	= false;
					foreach(Transform item in mScrItemBreak.transform) {
						// Break is enabled only when some row's num_use label holds a number above
						// 0; a label that is not a number makes int.Parse throw.
						if(int.Parse(ProjectUtil.GetComponentFromObj<UILabel>(item,"num_use").text) > 0) {
							useActive	= true;
							break;
						}
					}
					mBtnItemBreak.GetComponent<UIButton>().isEnabled = useActive;
				}
				// Scroll positions are saved on each call while the panel is open.
				mItemBreakScr = mScrItemBreak.getPos();
				mItemMakeScr = mScrItemMake.getPos();
			}
		} else if(mGuiItemWorks.activeSelf) {
			// 切り替え中でなないならリセット
			mGuiItemWorks.SetActive(false);
			// Closing resets both scrolls, stops the character clip and puts Left_Break and
			// Left_Make back at their initial positions.
			mScrItemBreak.Reset();
			mScrItemMake.Reset();
			SoundManager.Play("srb_se_dialog_close");
			mAnmItemWorksChara.playAutomatically	= false;
			mAnmItemWorksChara.Stop();
			ProjectUtil.findObj(mAnmItemWorksChara.transform,"Left_Break").localPosition = mItemWorksCharaBreakInitialPos;
			ProjectUtil.findObj(mAnmItemWorksChara.transform,"Left_Make").localPosition = mItemWorksCharaMakeInitialPos;
		}
		// キャラ
		if(mItemWorks > 0 && mItemBreak > 0) {
			// These three dialogs wait on ProjectUtil.isAnimation instead of isPlaying before
			// deactivating.
			if(!mAnmItemBreak.gameObject.activeSelf || !mAnmItemBreak.playAutomatically) {
				mAnmItemBreak.gameObject.SetActive(true);
				mAnmItemBreak.Play("cmn_window_open_black");
				mAnmItemBreak.playAutomatically = true;
				SoundManager.Play("srb_se_dialog_disp");
			}
		} else if(mAnmItemBreak.gameObject.activeSelf) {
			if(mAnmItemBreak.playAutomatically) {
				mAnmItemBreak.Play("cmn_window_close_black");
				mAnmItemBreak.playAutomatically = false;
				SoundManager.Play("srb_se_dialog_close");
			} else if(!ProjectUtil.isAnimation(mAnmItemBreak)) {
				mAnmItemBreak.gameObject.SetActive(false);
			}
		}
		if(mItemWorks > 0 && mItemMake > 0) {
			if(!mAnmItemMake.gameObject.activeSelf || !mAnmItemMake.playAutomatically) {
				mAnmItemMake.gameObject.SetActive(true);
				mAnmItemMake.Play("cmn_window_open_black");
				mAnmItemMake.playAutomatically = true;
				SoundManager.Play("srb_se_dialog_disp");
			}
			// The result window is filled once: it becomes active at the end of this block, and it
			// waits until DataManager is not updating.
			if(!mWinItemMakeResult.activeSelf && !mWinItemMakeSetting.activeSelf && !DataManager.IsUpdating()) {
				// 課金通貨で所持上限なら錬成結果を出さない
				ItemData item	= null;
				// Items not in the inventory take their count from mComposeCollaboItem, or 0; with
				// compose status 1 the requested amount is added first.
				if(!DataManager.GetUserItemCommon().TryGetValue(mItemMake,out item)) {
					if(mComposeCollaboItem.ContainsKey(mItemMake)) {
						// 前回値と成功値のハイブリット
						if(DataManager.GetComposeStatus() == 1) {
							mComposeCollaboItem[mItemMake] += mItemMakeReqNum;
						}
						item	= new ItemData(mItemMake,mComposeCollaboItem[mItemMake]);
					} else {
						item	= new ItemData(mItemMake,0);
					}
				}
				ItemModel	        model	= ItemUtil.GetItemModel(mItemMake);
				ItemIcon.setItemIcon(ProjectUtil.findObj(mWinItemMakeResult.transform,"img_item"),model,null);
				// Compose status 4 swaps in the message that the item is at its holding limit.
				bool				full	= DataManager.GetComposeStatus() == 4;
				ProjectUtil.GetComponentFromObj<UILabel>(mWinItemMakeResult,"txt_itemname").text	= (full ? "所持上限に達するため" : (string)model.GetItemName());
				ProjectUtil.GetComponentFromObj<UILabel>(mWinItemMakeResult,"txt_exchange").text	= (full ? "錬成できませんでした" : "を錬成しました");
				ProjectUtil.GetComponentFromObj<UILabel>(mWinItemMakeResult,"num_item").text		= item.num.ToString();
				mWinItemMakeResult.SetActive(true);
			}
			if(mWinItemMakeSetting.activeSelf) {
				// Slider value times mItemMakeAble, rounded, clamped to at least 1 and at most
				// max(1, able): 0.5 of 7 gives 4, and 0 gives 1.
				int num	= Mathf.Clamp((int)(mSldItemMakeSetting.value * mItemMakeAble + 0.5f),1,Mathf.Max(1,mItemMakeAble));
				ProjectUtil.GetComponentFromObj<UILabel>(ProjectUtil.findObj(mWinItemMakeSetting.transform,"item_change"),"num_change").text = num.ToString();
				ProjectUtil.GetComponentFromObj<UILabel>(ProjectUtil.findObj(mWinItemMakeSetting.transform,"need_item"),"num_change").text = (num * mItemMakeNed).ToString();
				mBtnItemMakeSettingMax.isEnabled	= (num < mItemMakeAble);
				mBtnItemMakeSettingPlus.isEnabled	= (num < mItemMakeAble);
				mBtnItemMakeSettingMinus.isEnabled	= (num > 1);
				mBtnItemMakeSettingMin.isEnabled	= (num > 1);
				// With nothing craftable the count still shows 1, but Yes is disabled, the caution
				// shows and the slider moves to full.
				mBtnItemMakeSettingYes.isEnabled	= (num > 0 && mItemMakeAble > 0);
				ProjectUtil.findObj(mBtnItemMakeSettingYes.transform,"txt_caution").gameObject.SetActive(mItemMakeAble <= 0);
				// 錬成できない場合はMaxに戻す
				if(mItemMakeAble <= 0) {
					mSldItemMakeSetting.value = 1.0f;
				}
			}
		} else if(mAnmItemMake.gameObject.activeSelf) {
			if(mAnmItemMake.playAutomatically) {
				mAnmItemMake.Play("cmn_window_close_black");
				mAnmItemMake.playAutomatically = false;
				SoundManager.Play("srb_se_dialog_close");
				// 錬成結果を閉じた場合は錬成可能数を再取得する
				if(mWinItemMakeResult.activeSelf) {
					setItemWorks();
				}
			} else if(!ProjectUtil.isAnimation(mAnmItemMake)) {
				mAnmItemMake.gameObject.SetActive(false);
			}
		}
		// 分解結果
		if(mItemWorks > 0 && mItemList) {
			if(!mAnmItemList.gameObject.activeSelf || !mAnmItemList.playAutomatically) {
				// The list is filled before the open clip plays.
				setItemList();
				mAnmItemList.gameObject.SetActive(true);
				mAnmItemList.Play("cmn_window_open_black");
				mAnmItemList.playAutomatically = true;
				SoundManager.Play("srb_se_dialog_disp");
			}
		} else if(mAnmItemList.gameObject.activeSelf) {
			if(mAnmItemList.playAutomatically) {
				mAnmItemList.Play("cmn_window_close_black");
				mAnmItemList.playAutomatically = false;
				SoundManager.Play("srb_se_dialog_close");
			} else if(!ProjectUtil.isAnimation(mAnmItemList)) {
				mAnmItemList.gameObject.SetActive(false);
			}
		}
		// SEGAID
		if(mWinDorbetorID) {
			// Same dialog pattern, driven by mWinDorbetorID.
			if(!mAnmDorbetorID.gameObject.activeSelf || !mAnmDorbetorID.playAutomatically) {
				mAnmDorbetorID.gameObject.SetActive(true);
				mAnmDorbetorID.Play("cmn_window_open_black");
				mAnmDorbetorID.playAutomatically = true;
				SoundManager.Play("srb_se_dialog_disp");
			}
		} else if(mAnmDorbetorID.gameObject.activeSelf) {
			if(mAnmDorbetorID.playAutomatically) {
				mAnmDorbetorID.Play("cmn_window_close_black");
				mAnmDorbetorID.playAutomatically = false;
				SoundManager.Play("srb_se_dialog_close");
			} else if(!ProjectUtil.isAnimation(mAnmDorbetorID)) {
				mAnmDorbetorID.gameObject.SetActive(false);
			}
		}
	}
}
