/*
 * Runs the per-frame accessory and colour-change logic of the hero info scene and handles its
 * menu, tab and skill-popup clicks. Click handlers only set flags such as mInfoReq, mMenu,
 * mInfoAccessory or mInfoSkill, and the update methods act on those flags on later frames.
 * Accessory and colour purchases share a three-state flag pattern: positive while a common-window
 * prompt is open, -1 after Yes until the window closes, then 0. Most click handlers check btnOk,
 * so they do nothing while a request, animation or dialog is pending. A confirmed accessory
 * request sets mInfoAccessory to the negated slot number until DataManager finishes updating.
 */
using UnityEngine;
using System;

public partial class SceneHeroInfo : AbstractScene{
	/// <summary>
	/// Returns the experience needed for the next level, or 0 once the hero is at maxLevel.
	/// </summary>
	int getNxtLvlExp(CharData dat, int now)
	{
		return now < dat.maxLevel ? CharUtil.GetNextLevelExp(dat.levelType, now) : 0;
	}
	/// <summary>
	/// Orders power-up items first by the ones digit of getPwrup, which is the attribute rank, then
	/// by the whole value, which adds exp. Example: for a red hero, a green item with exp 50 scores
	/// 502 and a blue one scores 503, so the green one sorts first; an item of the hero's own
	/// attribute scores 500 and comes before both.
	/// </summary>
	int sortPwrup(ItemData a, ItemData b)
	{
		int aa = getPwrup(a);
		int bb = getPwrup(b);
		int ret = (aa % 10).CompareTo(bb % 10);
		if (ret == 0)
		{
			ret = aa.CompareTo(bb);
		}
		return ret;
	}
	int getPwrup(ItemData itd)
	{
		// Items that are not ItemHeroExp keep 9, so they sort after every hero-exp item, whose
		// rank is 0 to 4.
		int ret = 9;
		ItemHeroExp model = ItemUtil.GetItemModel(itd.itemId) as ItemHeroExp;
		if (model != null)
		{
			// An item of the hero's own attribute gets rank 0, the best.
			if ((int)mInfoData.attribute == model.attribute)
			{
				ret = 0;
			}
			else if (mInfoData.attribute == CharController.ATTRIBUTE.RED)
			{
				if (model.attribute == (int)CharController.ATTRIBUTE.GREEN)
					ret = 2;
				else if (model.attribute == (int)CharController.ATTRIBUTE.BLUE)
					ret = 3;
				else
					ret = 1;
			}
			else if (mInfoData.attribute == CharController.ATTRIBUTE.GREEN)
			{
				if (model.attribute == (int)CharController.ATTRIBUTE.BLUE)
					ret = 2;
				else if (model.attribute == (int)CharController.ATTRIBUTE.RED)
					ret = 3;
				else
					ret = 1;
			}
			else if (mInfoData.attribute == CharController.ATTRIBUTE.BLUE)
			{
				if (model.attribute == (int)CharController.ATTRIBUTE.RED)
					ret = 2;
				else if (model.attribute == (int)CharController.ATTRIBUTE.GREEN)
					ret = 3;
				else
					ret = 1;
			}
			else
			{
				// Heroes whose attribute is not red, green or blue rank red items 2, green 3, blue
				// 4 and any other attribute 1.
				if (model.attribute == (int)CharController.ATTRIBUTE.RED)
					ret = 2;
				else if (model.attribute == (int)CharController.ATTRIBUTE.GREEN)
					ret = 3;
				else if (model.attribute == (int)CharController.ATTRIBUTE.BLUE)
					ret = 4;
				else
					ret = 1;
			}
			// Exp is multiplied by 10 so the rank stays in the ones digit and sortPwrup can split
			// the two with % 10.
			ret += (model.exp * 10);
		}
		return ret;
	}
	void updateAccessory()
	{
		// A negative mInfoAccessory marks a request already sent for slot -mInfoAccessory. Once
		// DataManager stops updating, that slot moves into mInfoAcsChg so its effect can play.
		if (mInfoAccessory < 0 && !DataManager.IsUpdating())
		{
			mInfoAcsChg = -mInfoAccessory;
			mInfoAccessory = 0;
			mInfoAcsSel = null;
		}
		// The refresh and effect wait until every accessory window, the colour-change window and
		// the common window are closed.
		if (mInfoAcsChg > 0 && !mHeroInfoWinAcsSel.gameObject.activeSelf && !mHeroInfoWinAcsOver.gameObject.activeSelf && !mHeroInfoWinAcsOpen.gameObject.activeSelf && !mHeroInfoWinAcsOpenOk.gameObject.activeSelf && !mHeroInfoWinAcsRpl.gameObject.activeSelf && !mHeroInfoWinAcsRplChk.gameObject.activeSelf && !mHeroInfoWinColchg.gameObject.activeSelf && !CmnWindow.GetInstance().isActive())
		{
			int _id = mInfoData.id;
			UserCharaData _ud = DataManager.GetUserCharadata(_id);
			CharBaseData _cd = ItemUtil.GetItemModel(_id) as CharBaseData;
			if (_ud != null && _cd != null)
			{
				// Rebuilds CharData from the latest user data. If either lookup fails, the old
				// mInfoData is kept and only redrawn.
				mInfoData = new CharData(_cd, _ud, DataManager.mCityParam, null, true);
			}
			setHeroInfo();
			// Slot bars are named "AcceBar0" plus the slot number, so slot 2 is "AcceBar02".
			Transform _tr = ProjectUtil.findObj(mHeroInfoAccessory.transform, "AcceBar0" + mInfoAcsChg.ToString());
			if (_tr != null)
			{
				AEAuth3.NGUIAEImage _img = null;
				// mInfoAcsReq above 1 plays the unlock clip. An equip request sets it to 1, which
				// plays the equip clip and sound.
				if (mInfoAcsReq > 1)
				{
					_img = ProjectUtil.GetComponentFromObj<AEAuth3.NGUIAEImage>(_tr, "Auth_Unlock");
					_img.sourceClip = mClipAcsUnlock;
				}
				else
				{
					_img = ProjectUtil.GetComponentFromObj<AEAuth3.NGUIAEImage>(_tr, "Auth_Equip");
					_img.sourceClip = mClipAcsEquip;
					SoundManager.Play("srb_se_item_equip", false, null, false);
				}
				// Plays the clip once from its start to its full duration.
				_img.playInTime = 0f;
				_img.playOutTime = _img.duration;
				_img.playTime = 0f;
				_img.gameObject.SetActive(true);
			}
			// Cleared so the effect starts only once per finished request.
			mInfoAcsChg = 0;
		}
		// Walks AcceBar01, AcceBar02 and so on until a bar is not found. Each finished effect is
		// hidden and its clip cleared, so the check stops matching it.
		for (int i = 1; ; i++)
		{
			Transform _tr = ProjectUtil.findObj(mHeroInfoAccessory.transform, "AcceBar0" + i.ToString());
			if (_tr == null)
				break;
			AEAuth3.NGUIAEImage _img = ProjectUtil.GetComponentFromObj<AEAuth3.NGUIAEImage>(_tr, "Auth_Equip");
			if (_img.gameObject.activeSelf && _img.sourceClip != null && !_img.IsPlaying())
			{
				_img.sourceClip = null;
				_img.gameObject.SetActive(false);
			}
			_img = ProjectUtil.GetComponentFromObj<AEAuth3.NGUIAEImage>(_tr, "Auth_Unlock");
			if (_img.gameObject.activeSelf && _img.sourceClip != null && !_img.IsPlaying())
			{
				_img.sourceClip = null;
				_img.gameObject.SetActive(false);
			}
		}
		// Handles the remove, equip, over and replace confirmation dialogs. Closing the dialog or
		// pressing No cancels every one of them and clears the slot and selection.
		if (mInfoAcsRmvConfirm || mInfoAcsEquipConfirm || mInfoAcsReplaceConfirm > 0 || mInfoAcsOverConfirm)
		{
			if (!CmnWindow.GetInstance().isCmnWindowUseActive() || CmnWindow.GetInstance().GetCmnWindowUseNoBtn())
			{
				mInfoAcsRmvConfirm = false;
				mInfoAcsEquipConfirm = false;
				mInfoAcsOverConfirm = false;
				mInfoAcsReplaceConfirm = 0;
				mInfoAccessory = 0;
				mInfoAcsSel = null;
			}
			else if (CmnWindow.GetInstance().GetCmnWindowUseYesBtn())
			{
				// Only one request is sent, checked in this order: remove, equip, over, replace.
				if (mInfoAcsRmvConfirm)
				{
					reqAcsRemove();
				}
				else if (mInfoAcsEquipConfirm)
				{
					mInfoAcsReq = 1;
					// The slot is passed zero-based, and the selected accessory id is parsed from
					// the selected GameObject's name.
					DataManager.RequestEquipAccessory(mInfoData.id, mInfoAccessory - 1, int.Parse(mInfoAcsSel.name), 0);
				}
				else if (mInfoAcsOverConfirm)
				{
					reqAcsOver();
				}
				else
				{
					reqAcsReplace(mInfoAcsReplaceConfirm);
				}
				// The negated slot is picked up at the top of this method on a later frame, once
				// the update finishes.
				mInfoAccessory = -mInfoAccessory;
				mInfoAcsRmvConfirm = false;
				mInfoAcsEquipConfirm = false;
				mInfoAcsOverConfirm = false;
				mInfoAcsReplaceConfirm = 0;
			}
		}
		// Purchase prompts: No or a closed window drops the flags to 0. Yes sets each pending flag
		// to -1 and opens the eirei window.
		if (mInfoAcsRmvBuy > 0 || mInfoAcsReplaceBuy > 0 || mInfoAcsOverBuy > 0)
		{
			if (!CmnWindow.GetInstance().isActive() || CmnWindow.GetInstance().BtnNO)
			{
				mInfoAcsRmvBuy = 0;
				mInfoAcsReplaceBuy = 0;
				mInfoAcsOverBuy = 0;
			}
			else if (CmnWindow.GetInstance().BtnYES)
			{
				if (mInfoAcsRmvBuy > 0)
				{
					mInfoAcsRmvBuy = -1;
				}
				if (mInfoAcsReplaceBuy > 0)
				{
					mInfoAcsReplaceBuy = -1;
				}
				if (mInfoAcsOverBuy > 0)
				{
					mInfoAcsOverBuy = -1;
				}
				CmnWindow.GetInstance().SetEireiWindow(true, false);
			}
			// When no prompt is still pending, the common window's contents are reset to
			// placeholder text.
			if (mInfoAcsRmvBuy <= 0 && mInfoAcsReplaceBuy <= 0 && mInfoAcsOverBuy <= 0)
			{
				CmnWindow.GetInstance().SetWindowContents(false, "null_title", "null_text", CmnWindow.BUTTON_TYPE.BUTTON_TYPE_YES_NO, true);
			}
		}
		else if (mInfoAcsRmvBuy < 0 || mInfoAcsReplaceBuy < 0 || mInfoAcsOverBuy < 0)
		{
			// After Yes, this waits for the common window to close, then rebuilds the cost display
			// for the chosen operation. It needs mInfoAccessory to hold a positive slot, because
			// it is used as slot minus one.
			if (!CmnWindow.GetInstance().isActive())
			{
				int _aid = mInfoData.userData.equipAccessory[mInfoAccessory - 1];
				int _nid = 0;
				if (mInfoAcsSel != null)
				{
					_nid = int.Parse(mInfoAcsSel.name);
				}
				if (mInfoAcsRmvBuy < 0)
				{
					makeAcsRmvCost();
				}
				if (mInfoAcsReplaceBuy < 0)
				{
					makeAcsReplaceCost(_aid, _nid);
				}
				if (mInfoAcsOverBuy < 0)
				{
					makeAcsOverCost(_aid);
				}
				mInfoAcsRmvBuy = 0;
				mInfoAcsReplaceBuy = 0;
				mInfoAcsOverBuy = 0;
			}
		}
	}
	void updateColchg()
	{
		// In memories mode the colour view count is changed locally and the soul count shows 0. In
		// the other mode the change goes through DataManager and the data is reloaded after the
		// update.
		if (DataManager.GetCloseModeState().IsOpenMemories())
		{
			// mColchgReq only requests a redraw here.
			if (mColchgReq)
			{
				mColchgReq = false;
				setHeroInfo();
			}
			else if (mIsColchg && mInfoData != null && mColchgMax > mInfoData.userData.colorViewNum)
			{
				mInfoData.userData.colorViewNum = mColchgMax;
				setHeroInfo();
			}
			// Once the scroll has reached the requested index, the request is cleared to -1,
			// meaning idle.
			if (mScrColchg.RequestIndex == mScrColchg.CurrentIndex)
			{
				mScrColchg.RequestIndex = -1;
			}
			// While the scroll is idle, the selection is taken from the current object. The
			// characters after its first four are parsed as a colour type, and 0 or less means no
			// colour. mColchgIdx ends as the 1-based list position of the match, or the list
			// length if no entry matches.
			if (mScrColchg.RequestIndex < 0)
			{
				GameObject _o = mScrColchg.GetObj(mScrColchg.CurrentIndex);
				int _type = int.Parse(_o.name.Substring(4));
				mColchgSel = null;
				mColchgIdx = 0;
				if (_type > 0)
				{
					foreach (MstCharaColor _mcc in mColchgLst)
					{
						mColchgIdx++;
						if (_mcc.colorType == _type)
						{
							mColchgSel = _mcc;
							break;
						}
					}
				}
			}
			// The current entry is shifted 20 units right and all others are placed at x = 0.
			int _max = mScrColchg.GetObjNum();
			for (int i = 0; i < _max; i++)
			{
				Transform _tr = mScrColchg.GetObj(i).transform;
				Vector3 _v = _tr.localPosition;
				_v.x = (i == mScrColchg.CurrentIndex ? 20f : 0f);
				_tr.localPosition = _v;
			}
			ProjectUtil.GetComponentFromObj<UILabel>(mHeroInfoColchg, "num_soul").text = "0";
			// Item 20011's owned count, or 0 when the user has none.
			ItemData _itd = DataManager.GetUserItem(20011);
			int _num = (_itd == null ? 0 : _itd.num);
			ProjectUtil.GetComponentFromObj<UILabel>(mHeroInfoColchg, "num_gildcoin").text = _num.ToString();
			if (mColchgSel == null)
			{
				mSprColchgRelease.spriteName = string.Empty;
			}
			else if (mColchgSel.costItemId == 20011)
			{
				mSprColchgRelease.spriteName = "icon_guildcoin";
			}
			else if (ItemDef.IsHeroStone(mColchgSel.costItemId))
			{
				mSprColchgRelease.spriteName = "icon_eireiseki";
			}
			else
			{
				mSprColchgRelease.spriteName = string.Empty;
			}
			int _n = (mColchgSel == null ? 0 : mColchgSel.costItemNum);
			// In this mode a hero-stone cost is always drawn in red.
			ProjectUtil.GetComponentFromObj<UILabel>(mSprColchgRelease.transform, "num_item").text = (mColchgSel != null && ItemDef.IsHeroStone(mColchgSel.costItemId) ? "[FF0000FF]" : string.Empty) + _n.ToString();
			// The "nothing" label appears only when the cost item is 20011 and fewer are owned
			// than the cost.
			mLblColchgNothing.gameObject.SetActive(mSprColchgRelease.gameObject.activeSelf && mColchgSel != null && mColchgSel.costItemId == 20011 && _num < _n);
			// Same three-state purchase flag as the accessory prompts. -1 returns to 0 once the
			// common window has closed.
			if (mColchgBuy > 0)
			{
				if (!CmnWindow.GetInstance().isActive() || CmnWindow.GetInstance().BtnNO)
				{
					mColchgBuy = 0;
				}
				else if (CmnWindow.GetInstance().BtnYES)
				{
					mColchgBuy = -1;
					CmnWindow.GetInstance().SetEireiWindow(true, false);
				}
				if (mColchgBuy <= 0)
				{
					CmnWindow.GetInstance().SetWindowContents(false, "null_title", "null_text", CmnWindow.BUTTON_TYPE.BUTTON_TYPE_YES_NO, true);
				}
			}
			else if (mColchgBuy < 0 && !CmnWindow.GetInstance().isActive())
			{
				mColchgBuy = 0;
			}
		}
		else
		{
			if (mColchgReq)
			{
				// While DataManager is updating, the rest of the panel refresh is skipped for this
				// frame.
				if (DataManager.IsUpdating())
					return;
				mColchgReq = false;
				UserCharaData _ud = DataManager.GetUserCharadata(mInfoData.id);
				CharBaseData _cd = ItemUtil.GetItemModel(mInfoData.id) as CharBaseData;
				if (_ud != null && _cd != null)
				{
					mInfoData = new CharData(_cd, _ud, DataManager.mCityParam, null, true);
				}
				setHeroInfo();
			}
			else if (mIsColchg && mInfoData != null && mColchgMax > mInfoData.userData.colorViewNum)
			{
				// Sends the new view count and sets mColchgReq, so a later frame reloads CharData
				// after the update.
				DataManager.SetCharaColorViewNum(mInfoData.id, mColchgMax);
				mColchgReq = true;
			}
			if (mScrColchg.RequestIndex == mScrColchg.CurrentIndex)
			{
				mScrColchg.RequestIndex = -1;
			}
			if (mScrColchg.RequestIndex < 0)
			{
				GameObject _o = mScrColchg.GetObj(mScrColchg.CurrentIndex);
				int _type = int.Parse(_o.name.Substring(4));
				mColchgSel = null;
				mColchgIdx = 0;
				if (_type > 0)
				{
					foreach (MstCharaColor _mcc in mColchgLst)
					{
						mColchgIdx++;
						if (_mcc.colorType == _type)
						{
							mColchgSel = _mcc;
							break;
						}
					}
				}
			}
			int _max = mScrColchg.GetObjNum();
			for (int i = 0; i < _max; i++)
			{
				Transform _tr = mScrColchg.GetObj(i).transform;
				Vector3 _v = _tr.localPosition;
				_v.x = (i == mScrColchg.CurrentIndex ? 20f : 0f);
				_tr.localPosition = _v;
			}
			// Unlike memories mode, the owned hero-stone count is shown and is used to colour the
			// cost.
			int _stone = DataManager.GetUserData().GetHeroStone();
			ProjectUtil.GetComponentFromObj<UILabel>(mHeroInfoColchg, "num_soul").text = _stone.ToString();
			ItemData _itd = DataManager.GetUserItem(20011);
			int _num = (_itd == null ? 0 : _itd.num);
			ProjectUtil.GetComponentFromObj<UILabel>(mHeroInfoColchg, "num_gildcoin").text = _num.ToString();
			if (mColchgSel == null)
			{
				mSprColchgRelease.spriteName = string.Empty;
			}
			else if (mColchgSel.costItemId == 20011)
			{
				mSprColchgRelease.spriteName = "icon_guildcoin";
			}
			else if (ItemDef.IsHeroStone(mColchgSel.costItemId))
			{
				mSprColchgRelease.spriteName = "icon_eireiseki";
			}
			else
			{
				mSprColchgRelease.spriteName = string.Empty;
			}
			int _n = (mColchgSel == null ? 0 : mColchgSel.costItemNum);
			// A hero-stone cost turns red only when it exceeds the stones owned. Example: 5 owned
			// and a cost of 10 shows "[FF0000FF]10".
			ProjectUtil.GetComponentFromObj<UILabel>(mSprColchgRelease.transform, "num_item").text = (mColchgSel != null && ItemDef.IsHeroStone(mColchgSel.costItemId) && _n > _stone ? "[FF0000FF]" : string.Empty) + _n.ToString();
			mLblColchgNothing.gameObject.SetActive(mSprColchgRelease.gameObject.activeSelf && mColchgSel != null && mColchgSel.costItemId == 20011 && _num < _n);
			if (mColchgBuy > 0)
			{
				if (!CmnWindow.GetInstance().isActive() || CmnWindow.GetInstance().BtnNO)
				{
					mColchgBuy = 0;
				}
				else if (CmnWindow.GetInstance().BtnYES)
				{
					mColchgBuy = -1;
					CmnWindow.GetInstance().SetEireiWindow(true, false);
				}
				if (mColchgBuy <= 0)
				{
					CmnWindow.GetInstance().SetWindowContents(false, "null_title", "null_text", CmnWindow.BUTTON_TYPE.BUTTON_TYPE_YES_NO, true);
				}
			}
			else if (mColchgBuy < 0 && !CmnWindow.GetInstance().isActive())
			{
				mColchgBuy = 0;
			}
		}
	}
	/// <summary>
	/// True only when the menu is closed, a status-or-later tab is shown with no tab change
	/// pending, and no promote, growth, accessory, rich, stat or item flow is in progress. No auth
	/// animation or common window may be active either.
	/// </summary>
	bool btnOk()
	{
		return !mMenu && mInfoType >= SceneHeroInfo.TYPE.STATUS && mInfoReq < SceneHeroInfo.TYPE.STATUS && mPromoteReq.Count <= 0 && mPromoteDone.Count <= 0 && mPromoteExDone.Count <= 0 && !mInfoStat && !mInfoPromote && !mInfoPromoteStone && mInfoPromoteBuy == 0 && mInfoPromoteAll <= 0 && mInfoPromoteEx == 0 && !mInfoItem && !mGrowthConfirm && mGrowthAuth <= 0 && mPromoteStep == SceneHeroInfo.PROMOTE.NONE && mInfoAccessory == 0 && mInfoAcsSel == null && !mInfoAcsAll && !mInfoRich && !SceneAuth.isPlay() && !CmnWindow.GetInstance().isActive();
	}
	public void ClickReturn()
	{
		ClickReturnSub(false);
	}
	/// <summary>
	/// bk additionally closes the motion and voice panels. During a tutorial, only the awake tab
	/// responds, by going to rebirth info. Tabs before STATUS do nothing.
	/// </summary>
	public void ClickReturnSub(bool bk)
	{
		if (mTutorial != SceneHeroInfo.TUTORIAL.NONE)
		{
			if (mInfoType == SceneHeroInfo.TYPE.AWAKE)
			{
				ClickInfoRebirthInfo();
			}
		}
		else if (mInfoType >= SceneHeroInfo.TYPE.STATUS)
		{
			// Nothing can be dismissed while promotion requests or results are still queued.
			if (mPromoteReq.Count > 0 || mPromoteDone.Count > 0 || mPromoteExDone.Count > 0)
				return;
			if (SceneAuth.isPlay())
			{
				// A playing auth animation is stopped, unless it is still loading.
				if (!SceneAuth.isLoad())
				{
					SceneAuth.stop();
					SoundManager.Play("srb_se_dialog_close", false, null, false);
				}
			}
			else if (mInfoRich)
			{
				ClickRich(mRich);
			}
			else if (mInfoStat || mInfoPromote || mInfoPromoteStone || mInfoPromoteAll > 0 || mInfoPromoteEx != 0 || mInfoAccessory != 0 || mInfoAcsRelease || mInfoAcsRemoval || mInfoAcsEquip || mInfoAcsReplace != 0 || mInfoAcsOver || mInfoAcsReOk || mInfoAcsAll || mInfoItem || mGrowthConfirm || (bk && (mInfoMotion || mInfoVoice) || mInfoColchgConfirm || mInfoColchgResult))
			{
				// Any open sub-window is closed by clearing every related flag and cost value at
				// once, so no partial dialog state remains.
				mInfoStat = false;
				mInfoPromote = false;
				mInfoPromoteStone = false;
				mInfoPromoteAll = 0;
				mInfoPromoteEx = 0;
				mInfoAccessory = 0;
				mInfoAcsSel = null;
				mInfoAcsAll = false;
				mInfoAcsRelease = mInfoAcsRemoval = mInfoAcsRmvStone = mInfoAcsReplaceStone = mInfoAcsEquip = mInfoAcsOver = mInfoAcsReOk = mInfoAcsOverStone = false;
				mInfoAcsReplace = 0;
				mInfoAcsReplaceItm = 0;
				mInfoAcsReplaceOwn = mInfoAcsReplaceCost = 0;
				mInfoAcsReItm = 0;
				mInfoAcsReOwn = mInfoAcsReCost = 0;
				mInfoAcsOverItm = 0;
				mInfoAcsOverOwn = mInfoAcsOverCost = 0;
				mInfoItem = false;
				mGrowthConfirm = false;
				mInfoMotion = false;
				mInfoVoice = false;
				mInfoColchgConfirm = mInfoColchgResult = false;
			}
			else if (mGrowthAuth <= 0 && mPromoteStep == SceneHeroInfo.PROMOTE.NONE)
			{
				// With nothing else open, mEnd is set to 1 only once, so the close sound does not
				// repeat.
				if (mEnd <= 0)
				{
					mEnd = 1;
					SoundManager.Play("srb_se_dialog_close", false, null, false);
				}
			}
			else if (mInfoType == SceneHeroInfo.TYPE.AWAKE)
			{
				ClickInfoRebirthInfo();
			}
		}
	}
	void ClickInfoMenu()
	{
		// Opening the menu requires btnOk. Closing it is always allowed.
		if (!btnOk() && !mMenu)
			return;
		mMenu = !mMenu;
		SoundManager.Play("srb_se_click", false, null, false);
	}
	void ClickInfoMenuPwr()
	{
		// Each menu entry needs the menu open, closes it, sets exactly one of mIsWakeup,
		// mIsAccessory and mIsColchg, and records the tab in mInfoReq. This one also stores the
		// current hero id in mGrowth.
		if (!mMenu)
			return;
		mMenu = false;
		mIsWakeup = true;
		mGrowth = mInfoData.id;
		mIsAccessory = false;
		mIsColchg = false;
		mInfoReq = SceneHeroInfo.TYPE.AWAKE;
		SoundManager.Play("srb_se_click", false, null, false);
	}
	void ClickInfoMenuAcs()
	{
		if (!mMenu)
			return;
		mMenu = false;
		mIsWakeup = false;
		mGrowth = 0;
		mIsAccessory = true;
		mIsColchg = false;
		mInfoReq = SceneHeroInfo.TYPE.ACCESSORY;
		SoundManager.Play("srb_se_click", false, null, false);
	}
	void ClickInfoMenuCol()
	{
		if (!mMenu)
			return;
		mMenu = false;
		mIsWakeup = false;
		mGrowth = 0;
		mIsAccessory = false;
		mIsColchg = true;
		// The colour change uses the CHARA tab. mIsColchg is the flag updateColchg checks before
		// raising the view count.
		mInfoReq = SceneHeroInfo.TYPE.CHARA;
		SoundManager.Play("srb_se_click", false, null, false);
	}
	void ClickInfoMenuClose(GameObject obj)
	{
		if (!mMenu)
			return;
		mMenu = false;
		SoundManager.Play("srb_se_cancel", false, null, false);
	}
	void ClickInfoStat(NGUIToggle tgl)
	{
		// Tab toggles only record the requested tab in mInfoReq. mInfoType is not changed here,
		// and reselecting the shown tab does nothing.
		if (btnOk() && mInfoType != SceneHeroInfo.TYPE.STATUS)
		{
			mInfoReq = SceneHeroInfo.TYPE.STATUS;
			SoundManager.Play("srb_se_click", false, null, false);
		}
	}
	void ClickInfoProf(NGUIToggle tgl)
	{
		if (btnOk() && mInfoType != SceneHeroInfo.TYPE.PROFILE)
		{
			mInfoReq = SceneHeroInfo.TYPE.PROFILE;
			SoundManager.Play("srb_se_click", false, null, false);
		}
	}
	void ClickInfoChar(NGUIToggle tgl)
	{
		if (btnOk() && mInfoType != SceneHeroInfo.TYPE.CHARA)
		{
			mInfoReq = SceneHeroInfo.TYPE.CHARA;
			SoundManager.Play("srb_se_click", false, null, false);
		}
	}
	void ClickInfoAwake(NGUIToggle tgl)
	{
		if (btnOk() && mInfoType != SceneHeroInfo.TYPE.AWAKE)
		{
			mInfoReq = SceneHeroInfo.TYPE.AWAKE;
			SoundManager.Play("srb_se_click", false, null, false);
		}
	}
	void ClickInfoLvup(NGUIToggle tgl)
	{
		if (btnOk() && mInfoType != SceneHeroInfo.TYPE.LVUP)
		{
			mInfoReq = SceneHeroInfo.TYPE.LVUP;
			SoundManager.Play("srb_se_click", false, null, false);
		}
	}
	void ClickInfoSklup(NGUIToggle tgl)
	{
		if (btnOk() && mInfoType != SceneHeroInfo.TYPE.SKLUP)
		{
			mInfoReq = SceneHeroInfo.TYPE.SKLUP;
			SoundManager.Play("srb_se_click", false, null, false);
		}
	}
	void ClickInfoLimit(NGUIToggle tgl)
	{
		if (btnOk() && mInfoType != SceneHeroInfo.TYPE.LIMIT)
		{
			mInfoReq = SceneHeroInfo.TYPE.LIMIT;
			SoundManager.Play("srb_se_click", false, null, false);
		}
	}
	void ClickInfoStat()
	{
		if (!btnOk())
			return;
		// Opening the stat window also closes the skill and accessory-info popups.
		mInfoStat = true;
		mInfoSkill = null;
		mInfoAcsInfo = null;
		SoundManager.Play("srb_se_dialog_disp", false, null, false);
	}
	void ClickInfoStatClose()
	{
		if (mInfoStat)
		{
			mInfoStat = false;
			SoundManager.Play("srb_se_dialog_close", false, null, false);
		}
	}
	void ClickInfoSkill(GameObject obj)
	{
		if (!btnOk())
			return;
		string _s = ProjectUtil.GetComponentFromObj<UILabel>(obj, "txt_skillname").text;
		// Tapping the skill that is already shown closes its popup. Skills are matched by their
		// name text.
		if (!string.IsNullOrEmpty(mInfoSkill) && mInfoSkill == _s)
		{
			mInfoSkill = null;
			SoundManager.Play("srb_se_dialog_close", false, null, false);
			return;
		}
		mInfoSkill = _s;
		// The rebirth title is used when mark_rebirth is visible, or when it is hidden but
		// mark_lock is visible. Otherwise, including when either marker is not found, the plain
		// title is used.
		Transform _tr = ProjectUtil.findObj(obj.transform, "mark_rebirth");
		if (_tr != null && !_tr.gameObject.activeSelf)
		{
			_tr = ProjectUtil.findObj(obj.transform, "mark_lock");
			if (_tr != null && !_tr.gameObject.activeSelf)
			{
				_tr = null;
			}
		}
		UILabel _lbl = null;
		if (_tr == null)
		{
			_lbl = ProjectUtil.GetComponentFromObj<UILabel>(mHeroInfoWinSkill, "txt_title");
			(ProjectUtil.findObj(mHeroInfoWinSkill.transform, "txt_title_rebirth")).gameObject.SetActive(false);
		}
		else
		{
			_lbl = ProjectUtil.GetComponentFromObj<UILabel>(mHeroInfoWinSkill, "txt_title_rebirth");
			(ProjectUtil.findObj(mHeroInfoWinSkill.transform, "txt_title")).gameObject.SetActive(false);
		}
		_lbl.text = ProjectUtil.GetComponentFromObj<UILabel>(obj, "txt_title").text;
		_lbl.gameObject.SetActive(true);
		ProjectUtil.GetComponentFromObj<UILabel>(mHeroInfoWinSkill, "txt_skillname").text = _s;
		UILabel _lblLabel = ProjectUtil.GetComponentFromObj<UILabel>(mHeroInfoWinSkill, "txt_label_lv");
		UILabel _lbl2 = ProjectUtil.GetComponentFromObj<UILabel>(obj, "num_lv");
		// The level caption is hidden when the source skill has no num_lv label.
		_lblLabel.gameObject.SetActive(_lbl2 != null);
		ProjectUtil.GetComponentFromObj<UILabel>(mHeroInfoWinSkill, "num_lv").text = (_lbl2 == null ? string.Empty : _lbl2.text);
		_lbl2 = ProjectUtil.GetComponentFromObj<UILabel>(obj, "num_cost");
		_lblLabel = ProjectUtil.GetComponentFromObj<UILabel>(mHeroInfoWinSkill, "num_cost");
		_lblLabel.text = (_lbl2 == null ? string.Empty : _lbl2.text);
		// A cost of "ALL" uses font size 20, and other costs use 22.
		_lblLabel.fontSize = (_lbl2 != null && _lbl2.text == "ALL" ? 20 : 22);
		_lblLabel = ProjectUtil.GetComponentFromObj<UILabel>(mHeroInfoWinSkill, "txt_label_cost");
		_lblLabel.text = (_lbl2 == null ? string.Empty : ProjectUtil.GetComponentFromObj<UILabel>(obj, "txt_label_cost").text);
		// The first three characters of the cost label choose the cool-time caption: "Act" gives
		// ActionCoolTime, "Aut" gives AutoattackCoolTime, and anything else gives an empty
		// caption.
		ProjectUtil.GetComponentFromObj<UILabel>(mHeroInfoWinSkill, "txt_label_cost02").text = string.IsNullOrEmpty(_lblLabel.text) ? string.Empty : (_lblLabel.text.Substring(0, 3) == "Act" ? "ActionCoolTime" : (_lblLabel.text.Substring(0, 3) == "Aut" ? "AutoattackCoolTime" : string.Empty));
		UISprite _spr = ProjectUtil.GetComponentFromObj<UISprite>(obj, "mark_type");
		ProjectUtil.GetComponentFromObj<UISprite>(mHeroInfoWinSkill, "mark_type").spriteName = (_spr == null ? null : _spr.spriteName);
		_spr = ProjectUtil.GetComponentFromObj<UISprite>(obj, "icon_skill");
		ProjectUtil.GetComponentFromObj<UISprite>(mHeroInfoWinSkill, "icon_skill").spriteName = (_spr == null ? null : _spr.spriteName);
		// The description comes from the UILabel on the clicked object itself, not from a child.
		ProjectUtil.GetComponentFromObj<UILabel>(mHeroInfoWinSkill, "txt_skillinfo").text = obj.GetComponent<UILabel>().text;
		SoundManager.Play("srb_se_dialog_disp", false, null, false);
	}
	void ClickInfoSkillClose(GameObject obj)
	{
		if (!string.IsNullOrEmpty(mInfoSkill))
		{
			mInfoSkill = null;
			SoundManager.Play("srb_se_dialog_close", false, null, false);
		}
	}
	void ClickInfoSkillAct()
	{
		if (mInfoType < SceneHeroInfo.TYPE.STATUS)
		{
			return;
		}
		// _f is true when the rebirth mark is shown or the lock mark is hidden.
		bool _f = ProjectUtil.findObj(mHeroInfoSkillAct, "mark_rebirth").gameObject.activeSelf;
		if (!_f)
		{
			_f = !ProjectUtil.findObj(mHeroInfoSkillAct, "mark_lock").gameObject.activeSelf;
		}
		setSkillAct(mHeroInfoSkillAct, _f, mInfoData.actionSkill, mInfoData.userData.actionSkillLevel, 3, mInfoData.actionSkillLevelBase, DataManager.GetAppConfig().maxActionLevel);
		SoundManager.Play("srb_se_click", false, null, false);
	}
	void ClickInfoSkillAuto()
	{
		if (mInfoType < SceneHeroInfo.TYPE.STATUS)
		{
			return;
		}
		bool _f = ProjectUtil.findObj(mHeroInfoSkillAuto, "mark_rebirth").gameObject.activeSelf;
		if (!_f)
		{
			_f = !ProjectUtil.findObj(mHeroInfoSkillAuto, "mark_lock").gameObject.activeSelf;
		}
		// Uses the first auto-attack entry, or null when the hero has none.
		CharBaseData.ActionData _ad = (mInfoData.autoAttackList.Count > 0 ? mInfoData.autoAttackList[0] : null);
		setSkillAct(mHeroInfoSkillAuto, _f, _ad, mInfoData.userData.autoAttackLevel, 2, mInfoData.autoAttackLevelBase, DataManager.GetAppConfig().maxAutoAttackLevel);
		SoundManager.Play("srb_se_click", false, null, false);
	}
}
