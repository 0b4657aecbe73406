/*
 * Click handlers for the city scene. Each one mostly sets scene state flags and counters, which
 * other code reads, and then plays a click sound. Most handlers first call btnOK, which allows
 * input only when no menu, window, warning, cut-in, bottom panel, fade, pending completion entry
 * or batch collection is active. Opening one bottom panel (info, upgrade, storage, complete,
 * create) clears the other panel flags. Field actions go through mField, and any facility id of
 * zero or more that they return is queued in mCmd. The item works breakdown reads its counts back
 * from the label texts of the scroll rows.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public partial class SceneCity : AbstractScene
{


	/** ボタン押下判定 */
	private bool btnOK()
	{
		// True only when every condition holds. Any open panel, placement or item-works mode above
		// 0, friend mode without loaded friend data, leftover completion entries, a scene fade, a
		// cut-in or a non-null batch collection list blocks the click. An mItemWorks of -1 still
		// passes.
		return	(mNext == CmnMenu.MENU.NONE &&
				mPlacement<=0 &&
				(mFriendMode==false || mFriendData!=null) &&
				mItemWorks<=0 &&
				!mEffect &&
				!mBtmInfo &&
				!mBtmUpgrade &&
				!mBtmStorage &&
				!mBtmComplete &&
				!mBtmCreate &&
				!CmnMenu.GetInstance().isMenu() &&
				!CmnWindow.GetInstance().isActive() &&
				!mWarning &&
				!cutIn() &&
				mCompFacility.Count<=0 &&
				mCompReq.Count<=0 &&
				!SceneManager.GetInstance().Fade &&
				mCollectAll==null);
	}


	/** 配置ボタン押下 */
	private void ClickPlacement()
	{
		if (btnOK())
		{
			// Entering placement mode turns off friend mode and item works, drops any selected
			// facility and open menu, and resets mArrange to its idle value 0.
			mPlacement = 1;
			mFriendMode = false;
			mItemWorks = 0;
			mField.cancelFacility();
			CmnMenu.GetInstance().cancelMenu();
			mArrange = 0;
			SoundManager.Play("srb_se_click", false, null, false);
			SoundManager.Play("srb_se_dialog_disp", false, null, false);
		}
	}


	/** 交換ボタン押下 */
	private void ClickFriend()
	{
		if (btnOK())
		{
			// Friend mode and placement mode exclude each other, and item works is closed as well.
			mFriendMode = true;
			mPlacement = 0;
			mItemWorks = 0;
			SoundManager.Play("srb_se_dialog_disp", false, null, false);
		}
	}


	/** 交換街ボタン押下 */
	private void ClickFriendCity()
	{
		// Ignored while a friend request is pending or when no UIButton triggered the call. The
		// button's parent object name is compared with each friendId, and the first match becomes
		// mFriendReq. If nothing matches, mFriendReq stays null and no sound plays.
		if (mFriendReq != null || UIButton.current==null)
		{
			return;
		}
		foreach (FriendUserData wUser in DataManager.GetFriendAllData().friendDataList)
		{
			if (wUser.friendId == UIButton.current.transform.parent.name)
			{
				mFriendReq = wUser;
				SoundManager.Play("srb_se_click", false, null, false);
				break;
			}
		}
	}


	/** 一括回収ボタン押下 */
	private void ClickGetAll()
	{
		// The sound plays only when chkCollectAll actually started a batch. Short-circuiting means
		// no list is built when btnOK fails.
		if (btnOK() && chkCollectAll())
		{
			SoundManager.Play("srb_se_click", false, null, false);
		}
	}


	/** 一括回収チェック */
	private bool chkCollectAll()
	{
		// A batch starts only when none is in progress and no single collection is running
		// (mCollect<=0). The player must also be in their own city, with no tutorial or going-home
		// step active and the field not already collecting.
		if (mCollectAll==null && mCollect<=0 && mFriendData==null && mTutorial==TUTORIAL.NONE && !mGoHome && !mField.isCollectAll())
		{
			mCollectAll = new List<UserCityFacility>();
			// One timestamp is taken so every facility is judged against the same moment.
			DateTime wDt = TimeManager.Now;
			foreach (UserCityFacility wUf in mUserFacility)
			{
				UserCityFacility wUfc = wUf;
				ProtocolMstCityFacilityPackData wCfp = GetCityFacilityData(wUfc.facilityId);
				// Only product-type facilities are considered, and ids with no master data are
				// skipped.
				if (wCfp == null || wCfp.csvCityFacilityData.facilityType!=(int)SceneCity.FACILITY_TYPE.PRODUCT)
				{
					continue;
				}
				// A work-type facility qualifies when it is WORKING and IsActionComplete at wDt
				// returns 0 or less. A positive result skips it.
				if (wCfp.csvCityFacilityData.isWorkType)
				{
					if (wUfc.status != (int)SceneCity.FACILITY_STATUS.WORKING)
					{
						continue;
					}
					if (wUfc.IsActionComplete(wDt) > 0)
					{
						continue;
					}
				}
				else
				{
					// Other product facilities must be in service and have a level row for their
					// current level with a positive effectValueB. They must also have at least one
					// product ready at wDt.
					if (wUfc.status != (int)SceneCity.FACILITY_STATUS.IN_SERVICE)
					{
						continue;
					}
					CityFacilityLevel wClr = wCfp.csvCityFacilityLevelList.Find(dat => dat.level == wUfc.level);
					if (wClr == null || wClr.effectValueB<=0)
					{
						continue;
					}
					if (wUfc.GetProductNum(wDt, wClr, 0) < 1)
					{
						continue;
					}
				}
				mCollectAll.Add(wUfc);
			}
			// Sorting fixes the collection order. The interval timer restarts at 0 and any
			// selected facility is dropped. True is returned even when no facility qualified and
			// the list is empty.
			mCollectAll.Sort(sortCollectAll);
			mCollectAllItvl = 0.0f;
			mField.cancelFacility();
			return true;
		}
		return false;
	}


	/** 回収リスト比較 */
	private int sortCollectAll(UserCityFacility a, UserCityFacility b)
	{
		// Packs the location into one key, e.g. areaId 2, posY 5, posX 7 gives 20507, so areas
		// sort first, then rows, then columns. This ordering holds while posX and posY stay below
		// 100. Equal keys fall back to dataId.
		int wA = (a.areaId * 10000) + (a.posY * 100) + a.posX;
		int wB = (b.areaId * 10000) + (b.posY * 100) + b.posX;
		int wRes = wA.CompareTo(wB);
		if (wRes == 0)
		{
			wRes = a.dataId.CompareTo(b.dataId);
		}
		return wRes;
	}


	/** 戻るボタン押下 */
	private void ClickFacilityReturn()
	{
		// Leaves the category view. Pressing it with no category open does nothing and plays no
		// sound.
		if (mCategory != CATEGORY.NONE)
		{
			mCategory = CATEGORY.NONE;
			SoundManager.Play("srb_se_click", false, null, false);
		}
	}


	/** クローズボタン押下 */
	private void ClickOptClose()
	{
		// Closes the placement or friend panel. Item works and bottom panels are untouched.
		if (mPlacement>0 || mFriendMode==true)
		{
			mPlacement = 0;
			mFriendMode = false;
			SoundManager.Play("srb_se_dialog_close", false, null, false);
		}
	}




	/** 効果情報ボタン押下 */
	private void ClickEffect()
	{
		if (!btnOK())
		{
			return;
		}

		// The effect panel stays open until ClickEffectClose, and it blocks btnOK meanwhile.
		mEffect = true;

		Transform wAll = ProjectUtil.findObj(mGuiEffect.transform, "WindowAll");
		wAll.GetComponentFromObj<UILabel>("num_gold").text = mSumGold.ToString();
		wAll.GetComponentFromObj<UILabel>("num_wood").text = mSumWood.ToString();
		wAll.GetComponentFromObj<UILabel>("num_stone").text = mSumStone.ToString();
		wAll.GetComponentFromObj<UILabel>("num_gem").text = mSumGem.ToString();
		// The own city shows DataManager.mCityParam. While visiting a friend (mFriendData set),
		// the friend's mFriendCity values are shown instead.
		CityRateParam wCityParam = mFriendData==null ? DataManager.mCityParam : mFriendCity;
		wAll.GetComponentFromObj<UILabel>("num_soularts").text = "+"+wCityParam.addSoulArtsLevel.ToString();
		wAll.GetComponentFromObj<UILabel>("num_managage").text = "+"+wCityParam.addSoulArtsGauge.ToString();
		wAll.GetComponentFromObj<UILabel>("num_actionskill").text = "+"+wCityParam.addActionSkillLevel.ToString();
		wAll.GetComponentFromObj<UILabel>("num_autoskill").text = "+"+wCityParam.addAutoAttackLevel.ToString();
		// Rates are shown as percentages with at most one decimal: 0.125 becomes +12.5% and 0.1
		// becomes +10%.
		wAll.GetComponentFromObj<UILabel>("num_hp").text = "+"+wCityParam.hp.ToString("0.#%");
		wAll.GetComponentFromObj<UILabel>("num_atk").text = "+"+wCityParam.attack.ToString("0.#%");
		wAll.GetComponentFromObj<UILabel>("num_guard").text = "+"+wCityParam.defence.ToString("0.#%");
		wAll.GetComponentFromObj<UILabel>("num_m_atk").text = "+"+wCityParam.magicAttack.ToString("0.#%");
		wAll.GetComponentFromObj<UILabel>("num_m_guard").text = "+"+wCityParam.magicDefence.ToString("0.#%");

		SoundManager.Play("srb_se_click", false, null, false);
	}


	/** 効果情報クローズボタン押下 */
	private void ClickEffectClose()
	{
		// Closing needs no btnOK check, because the open panel itself would make btnOK false.
		mEffect = false;
	}




	/** 生産ボタン押下 */
	private void ClickCategoryProduct()
	{
		// The category switch, and its sound, happen only when the category actually changes.
		if (mCategory != CATEGORY.PRODUCT)
		{
			mCategory = CATEGORY.PRODUCT;
			SoundManager.Play("srb_se_click", false, null, false);
		}
	}


	/** 建造ボタン押下 */
	private void ClickCategoryBuildup()
	{
		if (mCategory != CATEGORY.BUILDUP)
		{
			mCategory = CATEGORY.BUILDUP;
			SoundManager.Play("srb_se_click", false, null, false);
		}
	}


	/** 保管庫ボタン押下 */
	private void ClickCategoryStorage()
	{
		if (mCategory != CATEGORY.STORAGE)
		{
			mCategory = CATEGORY.STORAGE;
			SoundManager.Play("srb_se_click", false, null, false);
		}
	}




	/** ボタン初期化 */
	private void ClickTab(NGUIToggle tgl)
	{
		// Visits the direct children of mGuiTab whose names start with Btn_tab. Each toggle is set
		// on only if it is tgl, so just the pressed tab shows as selected.
		foreach (Transform wTf in mGuiTab)
		{
			if (wTf.name.IndexOf("Btn_tab") == 0)
			{
				NGUIToggle wTgl = wTf.GetComponent<NGUIToggle>();
				if (wTgl != null)
				{
					wTgl.set(wTgl==tgl);
				}
			}
		}
	}


	/** 全てタブ押下 */
	private void ClickTabAll(NGUIToggle tgl)
	{
		// Pressing the tab that is already current does nothing.
		if (mTab != TAB.ALL)
		{
			mTab = TAB.ALL;
			ClickTab(tgl);
			SoundManager.Play("srb_se_click", false, null, false);
		}
	}


	/** 生産タブ押下 */
	private void ClickTabProduct(NGUIToggle tgl)
	{
		if (mTab != TAB.PRODUCT)
		{
			mTab = TAB.PRODUCT;
			ClickTab(tgl);
			SoundManager.Play("srb_se_click", false, null, false);
		}
	}


	/** 建造タブ押下 */
	private void ClickTabBuildup(NGUIToggle tgl)
	{
		if (mTab != TAB.BUILDUP)
		{
			mTab = TAB.BUILDUP;
			ClickTab(tgl);
			SoundManager.Play("srb_se_click", false, null, false);
		}
	}


	/** 配置決定ボタン押下 */
	private void ClickArrangeOk()
	{
		// Confirm works only while a facility is being arranged (mArrangeID>0), no confirm or
		// cancel is pending (mArrange 0) and the field reports the selected position as valid.
		// mArrange becomes 1 after confirm and 2 after cancel, and FinishkArrange returns it to 0.
		if (mArrangeID > 0 && mArrange==0 && mField.isValidSelPos())
		{
			int wFaid = mField.settingFacility();
			// A negative id from settingFacility is not queued, but mArrange still becomes 1.
			if (wFaid >= 0)
			{
				mCmd.Add(wFaid);
			}
			mArrange = 1;
			SoundManager.Play("srb_se_decide", false, null, false);
		}
	}

	/** 配置キャンセルボタン押下 */
	private void ClickArrangeCancel()
	{
		// Cancel is refused during a tutorial, so arranging there can only end by confirming.
		if (mArrangeID > 0 && mArrange==0 && mTutorial==TUTORIAL.NONE)
		{
			mField.cancelFacility();
			mArrange = 2;
			SoundManager.Play("srb_se_cancel", false, null, false);
		}
	}


	/** 配置終了 */
	private void FinishkArrange()
	{
		mArrange = 0;
	}




	/** 施設アイコン押下 */
	private void ClickFacility()
	{
		// Works only in placement mode with no window or warning open. Icon names are one prefix
		// letter followed by the facility id, so Substring(1) on S12 gives 12. 'S' marks a stored
		// facility. Int32.Parse throws if the rest is not a number.
		if (UIButton.current!=null && mPlacement>0 && !CmnWindow.GetInstance().isActive() && mWarning==false)
		{
			int wFaid = Int32.Parse(UIButton.current.name.Substring(1));
			// For a buildable icon in the own city, the mark flag on its count entry is cleared.
			if (mFriendData==null && UIButton.current.name[0]!='S')
			{
				BuildNum wNum = null;
				if (mNumFacility.TryGetValue(wFaid, out wNum))
				{
					wNum.mark = false;
				}
			}

			// An active Default child means the icon shows its normal face. Otherwise the info
			// face is showing, and this click only flips it back.
			GameObject wDef = ProjectUtil.findObj(UIButton.current.transform, "Default").gameObject;
			if (wDef.activeSelf)
			{
				if (UIButton.current.name[0] == 'S')
				{	// 倉庫なら移動
					// Placement mode closes before a stored facility is handled.
					mPlacement = 0;
					UserCityFacility wUf = getUserFacility(wFaid);
					// Status is compared with the raw value 3 here. A storage-type facility in
					// that state, while icons exist, is never relocated. It starts a batch
					// collection instead and is remembered in mStoFacility only if that batch
					// started.
					if (wUf!=null && wUf.status == 3)
					{
						ProtocolMstCityFacilityPackData wCfp = GetCityFacilityData(wUf.facilityId);
						if (wCfp!=null && wCfp.csvCityFacilityData.facilityType==(int)SceneCity.FACILITY_TYPE.STORAGE && mIconFacility.Count>0)
						{
							if (chkCollectAll())
							{
								mStoFacility = wUf;
							}
							wUf = null;
						}
					}
					if (wUf != null)
					{
						mField.relocateFacility(wFaid);
					}
					SoundManager.Play("srb_se_click", false, null, false);
				}
				else
				{
					BuildCost wBlc = null;
					// Cost flags per facility: n must be true for another copy to be placed at
					// all, and b, g and s must all be true to build. Each false flag adds its
					// resource name to the warning, joined with と. For example, b and s false
					// gives レリクスLvと英霊石.
					if (mCostFacility.TryGetValue(wFaid, out wBlc))
					{
						if (wBlc.n)
						{
							if (wBlc.b && wBlc.g && wBlc.s)
							{	// 建造可能
								mPlacement = 0;
								mField.createFacility(wFaid);
							}
							else
							{	// 建造不可(コスト不足)
								string wCost = string.Empty;
								if (!wBlc.b)
								{
									wCost += "レリクスLv";
								}
								if (!wBlc.g)
								{
									if (!string.IsNullOrEmpty(wCost))
									{
										wCost += "と";
									}
									wCost += "ゴールド";
								}
								if (!wBlc.s)
								{
									if (!string.IsNullOrEmpty(wCost))
									{
										wCost += "と";
									}
									wCost += "英霊石";
								}
								setWarning(wCost+"が足りないので設置できません");
							}
						}
						else
						{	// 建造不可(最大設置数)
							setWarning("この施設はこれ以上設置できません");
						}
					}
					else
					{	// 建造不可(ありえない)
						// A facility with no cost entry gets a variant of the max-count warning.
						// Placement mode stays on in every warning case.
						setWarning("この施設はこれ以上設置できません!!");
					}

					SoundManager.Play("srb_se_click", false, null, false);
				}
			}
			else
			{
				// Restores the default face and hides InfoAll, undoing ClickFacilityInfo.
				wDef.SetActive(true);
				ProjectUtil.findObj(UIButton.current.transform, "InfoAll").gameObject.SetActive(false);
				SoundManager.Play("srb_se_click", false, null, false);
			}
		}
	}


	/** 施設アイコン外枠押下 */
	private void ClickFacilityInfo()
	{
		if (UIButton.current != null)
		{
			if (mFriendData == null && UIButton.current.name[0] != 'S')
			{
				// Here the button sits two levels below the icon, so the id comes from the
				// grandparent's name. The 'S' test still reads the button's own name.
				int wFaid = Int32.Parse(UIButton.current.transform.parent.parent.name.Substring(1));
				BuildNum wNum = null;
				if (mNumFacility.TryGetValue(wFaid, out wNum))
				{
					wNum.mark = false;
				}
			}
			// Hides the button's parent (the default face) and shows the InfoAll sibling under the
			// icon.
			Transform wTra = UIButton.current.transform.parent;
			wTra.gameObject.SetActive(false);
			ProjectUtil.findObj(wTra.parent, "InfoAll").gameObject.SetActive(true);
			SoundManager.Play("srb_se_click", false, null, false);
		}
	}


	/** 情報ボタン押下 */
	private void ClickBtmInfo()
	{
		if (!btnOK())
		{
			return;
		}
		// Opening the info panel clears the other bottom panel flags and any pending stone
		// purchase state. setGuiBtmInfo then fills it.
		mBtmInfo = true;
		mBtmUpgrade = false;
		mBtmUpgradeBuyStone = 0;
		mBtmStorage = false;
		mBtmComplete = false;
		mBtmCreate = false;
		setGuiBtmInfo();

		SoundManager.Play("srb_se_click", false, null, false);
	}


	/** 戻るボタン押下 */
	private void ClickInfoClose()
	{
		mBtmInfo = false;
	}


	/** Lvアップボタン押下 */
	private void ClickBtmUpgrade()
	{
		if (!btnOK())
		{
			return;
		}
		// Same exclusivity as the info panel. setGuiBtmInfo also serves the upgrade panel.
		mBtmUpgrade = true;
		mBtmUpgradeBuyStone = 0;
		mBtmInfo = false;
		mBtmStorage = false;
		mBtmComplete = false;
		mBtmCreate = false;
		setGuiBtmInfo();

		SoundManager.Play("srb_se_click", false, null, false);
	}


	/** Lvアップ戻るボタン押下 */
	private void ClickUpgradeClose()
	{
		// Leaving the upgrade panel also drops a pending stone purchase state.
		mBtmUpgrade = false;
		mBtmUpgradeBuyStone = 0;
	}


	/** Lvアップ最終ボタン押下 */
	private void ClickUpgrade()
	{
		if (!mBtmUpgrade)
		{
			return;
		}

		// Works on copies of the three check results, so a tutorial or stone payment can override
		// them without touching the stored flags.
		bool wRank = mUpgradeRank;
		bool wGold = mUpgradeGold;
		bool wMat = mUpgradeMat;

		if (mTutorial!=TUTORIAL.NONE)
		{
			// During a tutorial every check passes.
			wMat = wGold = wRank = true;
		}
		else if (mUpgradeStone)
		{	// 英霊石の決定
			// Paying with hero stones replaces the gold and material checks but not the rank
			// check. If the held stones are fewer than the cost, a yes/no purchase window opens
			// and mBtmUpgradeBuyStone becomes 1. The method returns with the panel still open.
			if (mUpgradeCostone > DataManager.GetUserData().GetHeroStone())
			{
				mBtmUpgradeBuyStone = 1;
				SoundManager.Play("srb_se_click", false, null, false);
				CmnWindow.GetInstance().SetWindowContents(true, "確認", "英霊石が不足しています\n英霊石を購入しますか？", CmnWindow.BUTTON_TYPE.BUTTON_TYPE_YES_NO, true);
				return;
			}
			wGold = wMat = true;
		}

		if (wRank && wGold && wMat)
		{
			// mUpgradeStone tells the field whether to pay with stones. A negative id is not
			// queued.
			int wFaid = mField.upgradeFacility(mUpgradeStone);
			if (wFaid >= 0)
			{
				mCmd.Add(wFaid);
			}
		}
		else
		{
			// The missing items are named in order, rank, gold and material, joined with と.
			string wCost = string.Empty;
			if (!wRank)
			{
				wCost += "ランク";
			}
			if (!wGold)
			{
				if (!string.IsNullOrEmpty(wCost))
				{
					wCost += "と";
				}
				wCost += "ゴールド";
			}
			if (!wMat)
			{
				if (!string.IsNullOrEmpty(wCost))
				{
					wCost += "と";
				}
				wCost += "素材";
			}
			setWarning("Lvアップに必要な"+wCost+"が足りません");
		}

		// The panel closes after either an upgrade or a warning.
		mBtmUpgrade = false;
		SoundManager.Play("srb_se_decide", false, null, false);
	}


	/** Lvアップ時英霊石切り替えボタン押下 */
	private void ClickUpgradeSwitch()
	{
		if (!mBtmUpgrade)
		{
			return;
		}
		// Switching is blocked while a stone purchase prompt is pending, and it is offered only
		// when a stone cost exists. It toggles the payment mode and redraws the cost display.
		if (mBtmUpgradeBuyStone!=0)
		{
			return;
		}
		if (mUpgradeCostone > 0)
		{
			mUpgradeStone = !mUpgradeStone;
			setGuiLvUpCostInfo();
			SoundManager.Play("srb_se_click", false, null, false);
		}
	}


	/** 保管ボタン押下 */
	private void ClickBtmStorage()
	{
		if (!btnOK())
		{
			return;
		}
		// Opens the storage confirmation. The actual storing happens in ClickCautionYes.
		mBtmStorage = true;
		mBtmInfo = false;
		mBtmUpgrade = false;
		mBtmUpgradeBuyStone = 0;
		mBtmComplete = false;
		mBtmCreate = false;

		mGuiCautionMsg1.text = "保管すると効果が失われますが、よろしいですか？";
		mGuiCautionMsg2.text = "※再配置すれば効果は再発揮されます";

		SoundManager.Play("srb_se_click", false, null, false);
	}


	/** 納品ボタン押下 */
	private void ClickBtmGet()
	{
		if (!btnOK())
		{
			return;
		}
		if (mSelFacility != null)
		{
			// Collects from the selected facility directly. No panel flag changes.
			collectMatrial(mSelFacility, false);
			SoundManager.Play("srb_se_click", false, null, false);
		}
	}


	/** 完成ボタン押下 */
	private void ClickBtmFinish()
	{
		if (!btnOK())
		{
			return;
		}
		mBtmComplete = true;
		mBtmStorage = false;
		mBtmInfo = false;
		mBtmUpgrade = false;
		mBtmUpgradeBuyStone = 0;
		mBtmCreate = false;

		SoundManager.Play("srb_se_click", false, null, false);
	}


	/** 生産ボタン押下 */
	private void ClickBtmCreate()
	{
		if (!btnOK())
		{
			return;
		}
		mBtmCreate = true;
		mBtmComplete = false;
		mBtmStorage = false;
		mBtmInfo = false;
		mBtmUpgrade = false;
		mBtmUpgradeBuyStone = 0;

		SoundManager.Play("srb_se_click", false, null, false);
	}


	/** 移動ボタン押下 */
	private void ClickBtmMove()
	{
		if (!btnOK())
		{
			return;
		}
		// Hands the selected facility to the field for moving and closes every bottom panel.
		mField.setHold();
		mBtmComplete = false;
		mBtmStorage = false;
		mBtmInfo = false;
		mBtmUpgrade = false;
		mBtmUpgradeBuyStone = 0;
		mBtmCreate = false;

		SoundManager.Play("srb_se_click", false, null, false);
	}



	/** 確認YESボタン押下 */
	private void ClickCautionYes()
	{
		// A storage-type facility is not stored while icons exist. The click tries a batch
		// collection instead, sets mStoFacility if one started, and clears mBtmStorage, which also
		// skips the storing block below.
		if (mBtmStorage && mSelFacility != null)
		{
			ProtocolMstCityFacilityPackData wCfp = GetCityFacilityData(mSelFacility.facilityId);
			if (wCfp!=null && wCfp.csvCityFacilityData.facilityType==(int)SceneCity.FACILITY_TYPE.STORAGE && mIconFacility.Count>0)
			{
				if (chkCollectAll())
				{
					mStoFacility = mSelFacility;
				}
				mBtmStorage = false;
				SoundManager.Play("srb_se_cancel", false, null, false);
			}

		}
		if (mBtmStorage)
		{
			// A negative id from storageFacility is not queued, but the panel still closes.
			int wFaid = mField.storageFacility();
			if (wFaid >= 0)
			{
				mCmd.Add(wFaid);
			}
			mBtmStorage = false;
			SoundManager.Play("srb_se_decide", false, null, false);
		}
	}


	/** 確認NOボタン押下 */
	private void ClickCautionNo()
	{
		if (mBtmStorage)
		{
			mBtmStorage = false;
			SoundManager.Play("srb_se_cancel", false, null, false);
		}
	}


	/** 完成確認OKボタン押下 */
	private void ClickCompletion()
	{
		if (mBtmComplete)
		{
			// Finishing costs mCompleteStone, and holding exactly that many is enough. The field
			// tries to finish a build first, and only if that returns a negative id does it try to
			// finish an upgrade.
			if (mCompleteStone <= DataManager.GetUserData().GetHeroStone())
			{
				int wFaid = mField.buildEndFacility(null);
				if (wFaid < 0)
				{
					wFaid = mField.upgradeEndFacility(null);
				}
				if (wFaid >= 0)
				{
					mCmd.Add(wFaid);
				}
				mField.cancelFacility();
			}
			else
			{	// 英霊石不足
				// Without enough stones, the stone window opens and the panel still closes below.
				CmnWindow.GetInstance().SetEireiWindow(true, false);
			}

			mBtmComplete = false;
			SoundManager.Play("srb_se_decide", false, null, false);
		}
		else if (mBtmCreate)
		{
			// Create is checked only when the complete panel is not open. It requests production
			// and drops the selection.
			int wFaid = mField.productionReqFacility();
			if (wFaid >= 0)
			{
				mCmd.Add(wFaid);
			}
			mField.cancelFacility();
			mBtmCreate = false;
			SoundManager.Play("srb_se_decide", false, null, false);
		}
	}


	/** 完成確認閉じるボタン押下 */
	private void ClickCompletionClose()
	{
		// Closes both confirmation panels, since they share the same OK and close buttons.
		mBtmComplete = false;
		mBtmCreate = false;
	}


	/** ワーニングボタン押下 */
	private void ClickWarning(GameObject obj)
	{
		mWarning = false;
	}


	/** 完了アイコン押下 */
	private void ClickIcon(GameObject obj)
	{
		// The facility id is the last five characters of the object name, so a name ending in
		// 00042 gives 42. Shorter names throw.
		int wFaid = Int32.Parse(obj.name.Substring(obj.name.Length-5));
		UserCityFacility wUf = getUserFacility(wFaid);
		if (wUf != null)
		{
			// WORKING facilities hand in production, and IN_SERVICE ones hand in material. Any
			// other status, or an unknown id, is ignored.
			if (wUf.status == (int)SceneCity.FACILITY_STATUS.WORKING)
			{
				collectProduction(wUf);
			}
			else if (wUf.status == (int)SceneCity.FACILITY_STATUS.IN_SERVICE)
			{
				collectMatrial(wUf, false);
			}
		}
	}


	/** キャラクターボタン押下 */
	private void ClickChar(GameObject obj)
	{
		// Dismisses the character only when playOutTime exceeds 0.5 and the animation is not
		// playing. mChar is cleared and playOutTime is set to the full duration.
		if (mChar && mAnmChar.gameObject.activeSelf && mAnmChar.playOutTime>0.5f && !mAnmChar.IsPlaying())
		{
			mChar = false;
			mAnmChar.playOutTime = mAnmChar.duration;
		}
	}


	/** ルーチェキャラクターボタン押下 */
	private void ClickLuce(GameObject obj)
	{
		// Ignored while the character animation object is active. Setting the flag makes cutIn()
		// true, which then blocks other clicks through btnOK.
		if (btnOK() && !mAnmChar.gameObject.activeSelf)
		{
			mCharLuce = true;
		}
	}


	/** レナトキャラクターボタン押下 */
	private void ClickRenato(GameObject obj)
	{
		if (btnOK() && !mAnmChar.gameObject.activeSelf)
		{
			mCharRenato = true;
		}
	}


	/** ミランダキャラクターボタン押下 */
	private void ClickMiranda(GameObject obj)
	{
		if (btnOK() && !mAnmChar.gameObject.activeSelf)
		{
			mCharMiranda = true;
		}
	}



	/** 錬金ボタン押下 */
	private void ClickItemWorks()
	{
		if (!btnOK())
		{
			return;
		}

		// With mComposeLevel above 0, the window opens on the break tab (mItemWorks 1) and every
		// break and make selection resets. Otherwise an OK window opens and mItemWorks becomes -1.
		// btnOK does not treat -1 as busy.
		if (mComposeLevel>0)
		{
			mItemWorks = 1;
			mFriendMode = false;
			mPlacement = 0;
			mItemBreak = 0;
			mItemMake = 0;
			mItemMakeIdx = 0;
			mItemMakeAble = 0;
			mItemMakeOwn = 0;
			mItemMakeNed = 0;
			mItemMakeReqNum = 0;
			mItemList = false;
			mItemAwakeStackMax = 0;
			mItemAwakeOwn = 0;
			mAnmItemWorksCharaAnim = false;
			mInfoAdjustText.SetActive(true);
			SoundManager.Play("srb_se_click", false, null, false);
		}
		else
		{
			CmnWindow.GetInstance().SetWindowContents(true, "錬成所について", "施設「アイテム錬成所」を配置することで\n使用することができます", CmnWindow.BUTTON_TYPE.BUTTON_TYPE_OK, true);
			mItemWorks = -1;
		}
	}


	/** 錬金窓閉ボタン押下 */
	private void ClickItemWorksClose()
	{
		// Only an open window (above 0) is closed, so a -1 value is left as it is.
		if (mItemWorks > 0)
		{
			mItemWorks = 0;
		}
	}


	/** タブボタン押下 */
	private void ClickTabItemWorks(NGUIToggle tgl)
	{
		// Refused while a break or make is running, the item list is open, the pressed toggle is
		// already on, or the chara animation is set to play automatically.
		if (mItemWorks <= 0 || mItemBreak!=0 || mItemMake>0 || mItemList)
		{
			return;
		}
		if (tgl.get())
		{
			return;
		}
		if (mAnmItemWorksChara.playAutomatically)
		{
			return;
		}
		// The break toggle gives 1 and any other toggle gives 2. The adjust text shows only on tab
		// 1.
		mItemWorks = (tgl==mTglItemBreak) ? 1 : 2;
		mInfoAdjustText.SetActive(mItemWorks==1);
		SoundManager.Play("srb_se_click", false, null, false);
	}


	/** 分解消費アイテム設定 */
	private void ClickItemBreakNum(UIButton btn, int num)
	{
		// The row for the button is two levels above it. A null button changes no row and only
		// recomputes the totals and button states.
		Transform wBar = (btn == null) ? null : btn.gameObject.transform.parent;
		if (wBar != null)
		{
			wBar = wBar.parent;
		}
		// Sums make times use over every other row, read from their label texts, to get the stacks
		// already committed.
		int wStackNum = 0;
		foreach (Transform wCom in mScrItemBreak.transform)
		{
			if (wCom != wBar)
			{
				wStackNum += Int32.Parse(wCom.GetComponentFromObj<UILabel>("num_make").text) * Int32.Parse(wCom.GetComponentFromObj<UILabel>("num_use").text);
			}
		}
		if (wBar != null)
		{
			int wStack = Int32.Parse(wBar.GetComponentFromObj<UILabel>("num_make").text);
			// How many more of this row fit: free stack room divided by this row's make count,
			// with integer division. Max 50, own 10, other rows 16 and make 3 give (50-10-16)/3 =
			// 8. Make labels must be non-zero, because a zero divisor throws.
			int wLimit = (mItemAwakeStackMax-mItemAwakeOwn-wStackNum) / wStack;
			int wNum = Int32.Parse(wBar.GetComponentFromObj<UILabel>("num_item").text);
			// The usable count is the smaller of the owned count and that limit.
			if (wNum > wLimit)
			{
				wNum = wLimit;
			}
			UILabel wUseNum = wBar.GetComponentFromObj<UILabel>("num_use");
			int wUse = Int32.Parse(wUseNum.text);
			// num codes: 3 is max, 2 is +100, 1 is +1, -1 is -1, -2 is -100 and -3 is zero. The
			// result is then clamped to 0..wNum. With use 5 and wNum 8, +100 gives 105, clamped to
			// 8.
			if (num > 2)
			{
				wUse = wNum;
			}
			else if (num > 0)
			{
				wUse += (num>1) ? 100 : 1;
			}
			else if (num < -2)
			{
				wUse = 0;
			}
			else if (num < 0)
			{
				wUse -= (num<-1) ? 100 : 1;
			}
			wUse = Mathf.Clamp(wUse, 0, wNum);
			wUseNum.text = wUse.ToString();
			wStackNum += wUse * wStack;
		}
		// The left panel shows the new grand total of stacks, e.g. ×24.
		ProjectUtil.findObj(mGuiItemWorks.transform, "Left_Break").GetComponentFromObj<UILabel>("num_item").text = "×"+wStackNum;

		// A second pass uses the updated total. Plus and max buttons are enabled only while the
		// row has unused items and at least one more stack fits. Minus and min buttons are enabled
		// while anything is used.
		foreach (Transform wCom in mScrItemBreak.transform)
		{
			int wStack = Int32.Parse(wCom.GetComponentFromObj<UILabel>("num_make").text);
			int wLimit = (mItemAwakeStackMax-mItemAwakeOwn-wStackNum) / wStack;
			int wNum = Int32.Parse(wCom.GetComponentFromObj<UILabel>("num_item").text);
			int wUse = Int32.Parse(wCom.GetComponentFromObj<UILabel>("num_use").text);
			wCom.GetComponentFromObj<UIButton>("btn_max").isEnabled = (wUse<wNum && wLimit>0);
			wCom.GetComponentFromObj<UIButton>("btn_plus100").isEnabled = (wUse<wNum && wLimit>0);
			wCom.GetComponentFromObj<UIButton>("btn_plus").isEnabled = (wUse<wNum && wLimit>0);
			wCom.GetComponentFromObj<UIButton>("btn_minus").isEnabled = (wUse>0);
			wCom.GetComponentFromObj<UIButton>("btn_minus100").isEnabled = (wUse>0);
			wCom.GetComponentFromObj<UIButton>("btn_min").isEnabled = (wUse>0);
		}
	}


	/** 分解消費MAXボタン */
	private void ClickItemBreakMax()
	{
		// The same guard as tab switching. Plain variants act on UIButton.current, while Loop
		// variants take the button from the given object.
		if (mItemWorks <= 0 || mItemBreak != 0 || mItemMake > 0 || mItemList)
		{
			return;
		}
		ClickItemBreakNum(UIButton.current, 3);
		SoundManager.Play("srb_se_click", false, null, false);
	}


	/** 分解消費＋ページ(100)ボタン */
	private void ClickItemBreakPlus100()
	{
		if (mItemWorks <= 0 || mItemBreak != 0 || mItemMake > 0 || mItemList)
		{
			return;
		}
		ClickItemBreakNum(UIButton.current, 2);
		SoundManager.Play("srb_se_click", false, null, false);
	}


	/** 分解消費＋ページ(100)ループボタン */
	private void ClickItemBreakPlus100Loop(GameObject obj)
	{
		if (mItemWorks <= 0 || mItemBreak != 0 || mItemMake > 0 || mItemList)
		{
			return;
		}
		UIButton wBtn = obj.GetComponent<UIButton>();
		ClickItemBreakNum(wBtn, 2);
		SoundManager.Play("srb_se_click", false, null, false);
	}


	/** 分解消費＋(1)ボタン */
	private void ClickItemBreakPlus()
	{
		if (mItemWorks <= 0 || mItemBreak != 0 || mItemMake > 0 || mItemList)
		{
			return;
		}
		ClickItemBreakNum(UIButton.current, 1);
		SoundManager.Play("srb_se_click", false, null, false);
	}


	/** 分解消費＋(1)ループボタン */
	private void ClickItemBreakPlusLoop(GameObject obj)
	{
		if (mItemWorks <= 0 || mItemBreak != 0 || mItemMake > 0 || mItemList)
		{
			return;
		}
		UIButton wBtn = obj.GetComponent<UIButton>();
		ClickItemBreakNum(wBtn, 1);
		SoundManager.Play("srb_se_click", false, null, false);
	}


	/** 分解消費－(1)ボタン */
	private void ClickItemBreakMinus()
	{
		if (mItemWorks <= 0 || mItemBreak != 0 || mItemMake > 0 || mItemList)
		{
			return;
		}
		ClickItemBreakNum(UIButton.current, -1);
		SoundManager.Play("srb_se_click", false, null, false);
	}


	/** 分解消費－(1)ループボタン */
	private void ClickItemBreakMinusLoop(GameObject obj)
	{
		if (mItemWorks <= 0 || mItemBreak != 0 || mItemMake > 0 || mItemList)
		{
			return;
		}
		UIButton wBtn = obj.GetComponent<UIButton>();
		ClickItemBreakNum(wBtn, -1);
		SoundManager.Play("srb_se_click", false, null, false);
	}


	/** 分解消費－ページ(100)ボタン */
	private void ClickItemBreakMinus100()
	{
		if (mItemWorks <= 0 || mItemBreak != 0 || mItemMake > 0 || mItemList)
		{
			return;
		}
		ClickItemBreakNum(UIButton.current, -2);
		SoundManager.Play("srb_se_click", false, null, false);
	}


	/** 分解消費－ページ(100)ループボタン */
	private void ClickItemBreakMinus100Loop(GameObject obj)
	{
		if (mItemWorks <= 0 || mItemBreak != 0 || mItemMake > 0 || mItemList)
		{
			return;
		}
		UIButton wBtn = obj.GetComponent<UIButton>();
		ClickItemBreakNum(wBtn, -2);
		SoundManager.Play("srb_se_click", false, null, false);
	}


	/** 分解消費MINボタン */
	private void ClickItemBreakMin()
	{
		if (mItemWorks <= 0 || mItemBreak != 0 || mItemMake > 0 || mItemList)
		{
			return;
		}
		ClickItemBreakNum(UIButton.current, -3);
		SoundManager.Play("srb_se_click", false, null, false);
	}




	/** アイテムリスト作成 */
	private void setItemList()
	{
		// Children are collected first and destroyed in a second loop, so the transform is not
		// changed while it is being enumerated.
		List<Transform> wTraRemove = new List<Transform>();
		foreach (Transform wTra in mScrItemList.transform)
		{
			wTraRemove.Add(wTra);
		}
		foreach (Transform wTra in wTraRemove)
		{
			ProjectUtil.destroyObj(wTra.gameObject);
		}

		// Each page has four slots, HeroInfo_ItemOwn01 to 04. Starting wPage at 4 makes the first
		// owned item create a page. With 6 items, page one is full, page two fills slots 1 and 2,
		// and slots 3 and 4 are hidden.
		int wPage = 4;
		GameObject wObjPage = null;
		List<ItemData> wHaveList = new List<ItemData>(DataManager.GetUserItemPromote().Values);
		wHaveList.Sort(sortItemList);
		foreach (ItemData i in wHaveList)
		{
			// Items held zero times or fewer get no slot.
			if (i.num <= 0)
			{
				continue;
			}
			if (++wPage > 4)
			{
				wObjPage = GameObject.Instantiate(mBarItemList) as GameObject;
				wObjPage.transform.SetParent(mScrItemList.transform, false);
				wPage = 1;
			}
			Transform wTra = ProjectUtil.findObj(wObjPage.transform, "HeroInfo_ItemOwn0" + wPage);
			wTra.GetComponentFromObj<UILabel>("num_own").text = i.num.ToString();
			ItemModel wIm = ItemUtil.GetItemModel(i.itemId);
			ItemIcon.setItemIcon(ProjectUtil.findObj(wTra, "ItemIcon"), wIm, null);
			wTra.GetComponentFromObj<UILabel>("txt_itemname").text = wIm.GetItemName();
		}
		if (wObjPage!=null)
		{
			while (++wPage < 5)
			{
				ProjectUtil.findObj(wObjPage.transform, "HeroInfo_ItemOwn0" + wPage).gameObject.SetActive(false);
			}
		}
		// Resets the scroll view after rebuilding. With no owned items the list is left empty.
		mScrItemList.Reset(null);
	}


	/** アイテムリスト比較 */
	private int sortItemList(ItemData a, ItemData b)
	{
		return sortItem(a.itemId, b.itemId);
	}

	private int sortItem(int a, int b)
	{
		// Items whose model is an ItemPromoteParam sort before the others, ordered by sortIndex.
		// Ties, and pairs where neither is one, fall back to ascending item id.
		ItemPromoteParam wAlp = ItemUtil.GetItemModel(a) as ItemPromoteParam;
		ItemPromoteParam wBlp = ItemUtil.GetItemModel(b) as ItemPromoteParam;
		int wRes = 0;
		if (wAlp == null)
		{
			wRes = (wBlp == null) ? 0 : 1;
		}
		else
		{
			if (wBlp == null)
			{
				wRes = -1;
			}
			else
			{
				wRes = wAlp.sortIndex.CompareTo(wBlp.sortIndex);
			}
		}
		if (wRes == 0)
		{
			wRes = a.CompareTo(b);
		}
		return wRes;
	}


	/** カットイン状態判定 */
	private bool cutIn()
	{
		// Any character, area or relics cut-in counts as busy. So does the own city outside a
		// tutorial until mGreeting becomes true.
		return	(mChar ||
				(mTutorial==TUTORIAL.NONE && mFriendData==null && !mGreeting) ||
				mNewArea ||
				mCharLuce ||
				mCharRenato ||
				mCharMiranda ||
				mCharRelics);
	}
}

/*EOF*/
