/*
 * Click handlers for the item-works screen in the city scene, along with the return button and the
 * tutorial setup. In break mode, chosen items are copied into a confirmation grid and sent as
 * compose request kind 1. In make mode, a dialog is filled from the chosen shop entry, lets the
 * player pick a count, and sends request kind 2. The fields mItemWorks, mItemBreak, mItemMake and
 * mItemList act as shared mode state. Each entry handler refuses to run unless item works is open
 * and no other sub-mode is active. ClickReturn unwinds these modes one layer per press.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public partial class SceneCity : AbstractScene
{
	/** アイテム分解処理.	*/
	private void ClickItemBreak()
	{
		// Break mode can be entered only from plain item works: no break is pending or submitted,
		// no make dialog is open, and list mode is off.
		if (mItemWorks <= 0 || mItemBreak != 0 || mItemMake > 0 || mItemList)
		{
			return;
		}

		// The old confirmation rows are gathered into a list before any is destroyed, so the loop
		// does not walk the hierarchy it is removing from.
		List<Transform> childs = new List<Transform>();
		foreach (Transform chkList in mScrItemBreakChk.transform)
		{
			childs.Add(chkList);
		}

		foreach (Transform chkList in childs)
		{
			ProjectUtil.destroyObj(chkList.gameObject);
		}

		// Starting at 10 makes the first used item always create a new row. cnt then runs 1 to 5
		// inside each row, so seven used items fill Item01 to Item05 of row one and Item01 to
		// Item02 of row two.
		int cnt = 10;
		Transform chk = null;
		foreach (Transform item in mScrItemBreak.transform)
		{
			// Items with a use count of zero or less are left out of both the total and the grid.
			int itemuse = int.Parse(ProjectUtil.GetComponentFromObj<UILabel> (item, "num_use").text);
			if (itemuse <= 0)
			{
				continue;
			}
			
			// The total counts use times num_make, so 3 used with num_make 2 adds 6; this total
			// becomes the mode value.
			mItemBreak += itemuse * int.Parse(ProjectUtil.GetComponentFromObj<UILabel>(item, "num_make").text);
			
			if (cnt >= 5)
			{
				chk = (UnityEngine.Object.Instantiate(mBarItemBreakChk) as GameObject).transform;
				chk.SetParent(mScrItemBreakChk.transform, false);
				cnt = 0;
			}
			
			cnt++;
			
			Transform icon = (UnityEngine.Object.Instantiate(mGuiItemStack) as GameObject).transform;
			// The source name is split at the first '-': the part before becomes the icon name,
			// which ClickItemBreakDone parses as the request id, and the part after is the model
			// id used to draw the icon.
			int pos = item.name.IndexOf('-');
			icon.name = item.name.Substring(0, pos);
			ItemIcon.setItemIcon(icon, ItemUtil.GetItemModel(Int32.Parse(item.name.Substring(pos + 1))));
			ProjectUtil.GetComponentFromObj<UILabel> (icon, "num_stack").text = itemuse.ToString();
			icon.localPosition = Vector3.zero;
			// cnt picks the slot by name, so cnt 3 goes into "Item03" of the current row.
			icon.SetParent(ProjectUtil.findObj(chk, "Item" + cnt.ToString("D2")), false);
		}
		
		// If nothing was chosen, mItemBreak stays 0 and break mode does not open.
		if (mItemBreak > 0)
		{
			mScrItemBreakChk.Reset();
			SoundManager.Play("srb_se_click");
		}
	}

	/** アイテム分解処理の決定.	*/
	private void ClickItemBreakDone()
	{
		// A positive mItemBreak means the confirmation is showing and has not been submitted yet.
		if (mItemBreak > 0)
		{
			List<ItemComposeShopEndCmd.ProtocolComposeItemData> protocolItem =
					new List<ItemComposeShopEndCmd.ProtocolComposeItemData>();
			
			foreach (Transform chkList in mScrItemBreakChk.transform)
			{
				foreach (Transform item in chkList)
				{
					// Slots left empty in the last row hold no icon and are skipped.
					if (item.childCount <= 0)
					{
						continue;
					}
					
					Transform icon = item.GetChild(0);
					
					ItemComposeShopEndCmd.ProtocolComposeItemData pItem = new ItemComposeShopEndCmd.ProtocolComposeItemData();
					pItem.id = int.Parse(icon.name);
					pItem.itemNum = int.Parse(ProjectUtil.GetComponentFromObj<UILabel> (icon, "num_stack").text);
					protocolItem.Add(pItem);
				}
			}
			
			// Request kind 1 carries the break list; ClickItemMakeDone sends kind 2 for making.
			DataManager.SetItemComposeRequest(1, protocolItem);
			
			// After submitting, the total is stored as -1 - total, so 6 becomes -7. The value
			// stays nonzero, which keeps the entry handlers blocked, and fails every > 0 check, so
			// neither Done nor Cancel can act on it again.
			mItemBreak = -1 - mItemBreak;
			SoundManager.Play("srb_se_decide");
		}
	}

	/** アイテム分解処理のキャンセル.	*/
	private void ClickItemBreakCancel()
	{
		if (mItemBreak > 0)
		{
			// Cancel only applies before submission and returns to plain item works.
			mItemBreak = 0;
			SoundManager.Play("srb_se_cancel");
		}
	}

	/** アイテム合成処理.	*/
	private void ClickItemMake()
	{
		if (mItemWorks <= 0 || mItemBreak != 0 || mItemMake > 0 || mItemList)
		{
			return;
		}

		// The shop entry is found from the clicked button's parent, so a click without a current
		// button or a parent does nothing.
		if (UIButton.current == null || UIButton.current.transform.parent == null)
		{
			return;
		}

		// The parent name has the form "index-itemId", so "3-1050" gives index 3 and item id 1050.
		// Both must match a shop entry.
		string name = UIButton.current.transform.parent.name;
		int pos = name.IndexOf('-');
		int index = int.Parse(name.Substring(0, pos));
		int itemid = int.Parse(name.Substring(pos + 1));

		ItemComposeShopOneData itemShop = null;
		IList<ItemComposeShopOneData> list = DataManager.GetItemComposeShopData().getComposeShopList();
		foreach (ItemComposeShopOneData item in list)
		{
			if (item.index == index && item.itemId == itemid)
			{
				itemShop = item;
				break;
			}
		}
		
		if (itemShop == null)
		{
			return;
		}

		// endTime is stored in DateTime binary form, and the remaining time is measured against
		// TimeManager.Now.
		DateTime tmp = DateTime.FromBinary(itemShop.endTime);
		TimeSpan endtime = tmp - TimeManager.Now;

		// A negative exchangeable count means no limit, which the label below shows as 無制限. The
		// value is narrowed further below.
		mItemMakeAble = itemShop.getExchangeableNum();
		mItemMake = itemShop.itemId;
		mItemMakeIdx = itemShop.index;
		mItemMakeOwn = 0;

		// mItemMakeOwn is the owned amount of the material item, composeItemId, and stays 0 when
		// the user holds none.
		ItemData itemOwn = null;
		if (DataManager.GetUserItemCommon().TryGetValue(itemShop.composeItemId, out itemOwn) == true)
		{
			mItemMakeOwn = itemOwn.num;
		}
		
		mItemMakeNed = itemShop.composeItemNum;

		Transform o;
		o = ProjectUtil.findObj(mWinItemMakeSetting.transform, "ItemMake_Btn_makebar");
		ItemModel model = ItemUtil.GetItemModel(itemShop.itemId);
		ItemIcon.setItemIcon(ProjectUtil.findObj(o, "icon_item"), model);
		ProjectUtil.GetComponentFromObj<UILabel> (o, "txt_itemname").text = model.GetItemName();
		ProjectUtil.GetComponentFromObj<UILabel> (o, "txt_iteminfo").text = model.GetItemInfo();
		itemOwn = null;
		// The owned count of the product falls back to mComposeCollaboItem and then to 0 when the
		// user's item table has no entry.
		if (DataManager.GetUserItemCommon().TryGetValue(itemShop.itemId, out itemOwn) == false)
		{
			if (mComposeCollaboItem.ContainsKey(itemShop.itemId) == true)
			{
				itemOwn = new ItemData(itemShop.itemId, mComposeCollaboItem[itemShop.itemId]);
			}
			else 
			{
				itemOwn = new ItemData(itemShop.itemId, 0);
			}
		}
		ProjectUtil.GetComponentFromObj<UILabel>(o, "num_stack").text = "所持数  " + itemOwn.num.ToString();
		// From here on, model refers to the material, which the need_item and have_item labels
		// below use.
		model = ItemUtil.GetItemModel(itemShop.composeItemId);
		ItemIcon.setItemIcon(ProjectUtil.findObj(o, "img_item"), model);
		ProjectUtil.GetComponentFromObj<UILabel> (o, "num_item").text = mItemMakeNed.ToString();
		ProjectUtil.GetComponentFromObj<UILabel> (o, "num_itemchange").text = mItemMakeAble < 0 ? "無制限" : mItemMakeAble.ToString() + "回";
		// An end year of 2030 or later is treated as having no deadline, and the time number is
		// left blank.
		ProjectUtil.GetComponentFromObj<UILabel> (o, "txt_itemtime_at").text = (tmp.Year < 2030) ? "あと" : " 無期限";
		UILabel num_item = ProjectUtil.GetComponentFromObj<UILabel> (o, "num_itemtime");
		if (tmp.Year >= 2030)
		{
			num_item.text = string.Empty;
		}
		else if (endtime.TotalDays >= 1)
		{
			num_item.text = endtime.Days.ToString() + "日";
		}
		else if (endtime.TotalHours >= 1)
		{
			num_item.text = endtime.Hours.ToString() + "時間";
		}
		else
		{
			num_item.text = endtime.Minutes.ToString() + "分";
		}

		ProjectUtil.GetComponentFromObj<UILabel> (ProjectUtil.findObj (mWinItemMakeSetting.transform, "need_item"), "txt_itemname").text = "必要な" + model.GetItemName();
		o = ProjectUtil.findObj(mWinItemMakeSetting.transform, "have_item");
		ItemIcon.setItemIcon(ProjectUtil.findObj(o, "img_item"), model);
		ProjectUtil.GetComponentFromObj<UILabel> (o, "num_item").text = mItemMakeOwn.ToString() + "個";

		// Integer division limits the count to what the materials cover: owning 7 with 3 needed
		// gives 2. An unlimited or larger shop limit is cut down to this value.
		int max = mItemMakeOwn / mItemMakeNed;
		if (mItemMakeAble < 0 || mItemMakeAble > max)
		{
			mItemMakeAble = max;
		}
		// -2 resets the count to 1 and refreshes the labels and the slider before the dialog
		// appears.
		ClickItemMakeNum(-2);
		mWinItemMakeSetting.SetActive(true);
		mWinItemMakeResult.SetActive(false);
		SoundManager.Play("srb_se_click");
	}

	/** アイテム合成数の設定.	*/
	private void ClickItemMakeNum(int num)
	{
		UILabel need_num = ProjectUtil.GetComponentFromObj<UILabel> (ProjectUtil.findObj (mWinItemMakeSetting.transform, "item_change"), "num_change");
		UILabel need_item = ProjectUtil.GetComponentFromObj<UILabel> (ProjectUtil.findObj (mWinItemMakeSetting.transform, "need_item"), "num_change");
		
		// num selects the action: above 1 sets the maximum, 1 adds one, -1 subtracts one, below -1
		// sets the minimum, and 0 only re-applies the clamp to the current label value.
		int count = int.Parse(need_num.text);
		if (num > 1)
		{
			count = mItemMakeAble;
		}
		else if (num > 0)
		{
			count++;
		}
		else if (num < -1)
		{
			count = 1;
		}
		else if (num < 0)
		{
			count--;
		}
		// The upper bound is at least 1, so the count never drops below 1 even when mItemMakeAble
		// is 0. With a limit of 4, pressing plus at 4 stays at 4.
		count = Mathf.Clamp(count, 1, Mathf.Max(1, mItemMakeAble));
		
		need_num.text = count.ToString();
		// The needed-material label shows count times the amount per make, so 2 makes needing 3
		// each shows 6.
		need_item.text = (count * mItemMakeNed).ToString();

		if (mItemMakeAble > 0)
		{
			// The slider is left unchanged when nothing can be made, which also avoids dividing by
			// zero.
			mSldItemMakeSetting.value = (float)count / (float)mItemMakeAble;
		}
	}

	/** アイテム合成数の最大値.	*/
	private void ClickItemMakeMax()
	{
		// Unlike the entry handlers, the count buttons need an active make selection and the
		// setting dialog to be visible.
		if (mItemWorks <= 0 || mItemBreak != 0 || mItemMake <= 0 || mItemList || mWinItemMakeSetting.activeSelf == false)
		{
			return;
		}

		ClickItemMakeNum(2);
		SoundManager.Play("srb_se_click");
	}
	
	/** アイテム合成数の加算.	*/
	private void ClickItemMakePlus()
	{
		if (mItemWorks <= 0 || mItemBreak != 0 || mItemMake <= 0 || mItemList || mWinItemMakeSetting.activeSelf == false)
		{
			return;
		}

		ClickItemMakeNum(1);
		SoundManager.Play("srb_se_click");
	}
	
	/** アイテム合成数の減算.	*/
	private void ClickItemMakeMinus()
	{
		if (mItemWorks <= 0 || mItemBreak != 0 || mItemMake <= 0 || mItemList || mWinItemMakeSetting.activeSelf == false)
		{
			return;
		}

		ClickItemMakeNum(-1);
		SoundManager.Play("srb_se_click");
	}
	
	/** アイテム合成数の最小値.	*/
	private void ClickItemMakeMin()
	{
		if (mItemWorks <= 0 || mItemBreak != 0 || mItemMake <= 0 || mItemList || mWinItemMakeSetting.activeSelf == false)
		{
			return;
		}
		
		ClickItemMakeNum(-2);
		SoundManager.Play("srb_se_click");
	}

	/** アイテム合成処理の決定.	*/
	private void ClickItemMakeDone()
	{
		if (mItemMake > 0 && mWinItemMakeSetting.activeSelf == true && mItemMakeAble > 0)
		{
			// The count is read back from the label that ClickItemMakeNum wrote, so the label is
			// the only store of the chosen count.
			int count = int.Parse(ProjectUtil.GetComponentFromObj<UILabel> (ProjectUtil.findObj (mWinItemMakeSetting.transform, "item_change"), "num_change").text);
			if (count > 0)
			{
				List<ItemComposeShopEndCmd.ProtocolComposeItemData> protocolItem =
					new List<ItemComposeShopEndCmd.ProtocolComposeItemData>();
				
				ItemComposeShopEndCmd.ProtocolComposeItemData item = new ItemComposeShopEndCmd.ProtocolComposeItemData();
				// The request id is the shop entry index, not the item id.
				item.id = mItemMakeIdx;
				item.itemNum = count;
				protocolItem.Add(item);
				
				DataManager.SetItemComposeRequest(2, protocolItem);
				
				// Only the dialog is hidden; mItemMake stays set, which keeps other modes blocked
				// until ClickItemMakeResult or a cancel clears it. mItemMakeReqNum remembers how
				// many were requested.
				mWinItemMakeSetting.SetActive(false);
				SoundManager.Play("srb_se_decide");
				
				mItemMakeReqNum = count;
			}
			else
			{
				mItemMake = 0;
				mItemMakeReqNum = 0;
				SoundManager.Play("srb_se_cancel");
			}
		}
	}
	
	/** アイテム合成処理のキャンセル.	*/
	private void ClickItemMakeCancel()
	{
		if (mItemMake > 0)
		{
			mItemMake = 0;
			mItemMakeReqNum = 0;
			SoundManager.Play("srb_se_cancel");
		}
	}

	/** アイテム合成処理の結果クリック.	*/
	private void ClickItemMakeResult()
	{
		// The result click counts only while the result window is showing, and it ends make mode.
		if (mItemMake > 0 && mWinItemMakeResult.activeSelf == true)
		{
			mItemMake = 0;
			mItemMakeReqNum = 0;
			SoundManager.Play("srb_se_click");
		}
	}
	
	/** アイテム合成リストモード.	*/
	private void ClickItemList()
	{
		if (mItemWorks <= 0 || mItemBreak != 0 || mItemMake > 0 || mItemList)
		{
			return;
		}
		
		mItemList = true;
		SoundManager.Play("srb_se_click");
	}
	
	/** アイテム合成リストモード終了.	*/
	private void ClickItemListClose()
	{
		if (mItemList)
		{
			mItemList = false;
			SoundManager.Play("srb_se_cancel");
		}
	}

	private void ClickDorbetorIDOpen()
	{
		mWinDorbetorID = true;
		SoundManager.Play("srb_se_click");
	}

	private void ClickDorbetorIDCancel()
	{
		mWinDorbetorID = false;
		SoundManager.Play("srb_se_cancel");
	}

	private void ClickDorbetorIDTitle()
	{
		// Going to the title happens only when no other menu change is already queued.
		if (mNext == CmnMenu.MENU.NONE)
		{
			mNext = CmnMenu.MENU.TITLE;
			SoundManager.Play("srb_se_click");
		}
	}

	/** 警告メッセージの再生.	*/
	private void setWarning(string msg)
	{
		// mWarning stays set until ClickReturn clears it.
		mWarning = true;
		
		mGuiWarningMsg.text = msg;
	}

	/// <summary>
	/// Linear search by dataId that returns the first match, or null when none matches.
	/// </summary>
	private UserCityFacility getUserFacility(int id)
	{
		foreach (UserCityFacility fac in mUserFacility)
		{
			if (id == fac.dataId)
			{
				return fac;
			}
		}
		return null;
	}
	
	/** 戻る.	*/
	private void ClickReturn()
	{
		// Return does nothing during the tutorial, while mGoHome is set, or while a collect-all is
		// running.
		if (mTutorial != TUTORIAL.NONE || mGoHome)
		{
			return;
		}

		if (mCollectAll != null)
		{
			return;
		}

		// An open common window takes the press: no state changes, but cancelFacility still runs.
		if (CmnWindow.GetInstance().isActive() == true)
		{
		}
		else if (mWarning)
		{
			mWarning = false;
		}
		else if (mChar)
		{
			ClickChar(null);
		}
		else if (mCategory != CATEGORY.NONE)
		{
			mCategory = CATEGORY.NONE;
		}
		else if (mPlacement > 0)
		{
			mPlacement = 0;
		}
		else if (mBtmStorage || mBtmInfo || mBtmUpgrade || mBtmComplete || mBtmCreate)
		{
			mBtmStorage = false;
			mBtmInfo = false;
			mBtmUpgrade = false;
			mBtmUpgradeBuyStone = 0;
			mBtmComplete = false;
			mBtmCreate = false;
		}
		else if (mEffect)
		{
			mEffect = false;
		}
		else if (mFriendData != null)
		{
			mNext = mFriendMode ? CmnMenu.MENU.FRIEND : CmnMenu.MENU.SELECT;
		}
		else if (mFriendMode)
		{
			mFriendMode = false;
		}
		else if (mWinDorbetorID)
		{
			mWinDorbetorID = false;
		}
		else if (mItemWorks > 0)
		{
			// Inside item works, break mode closes first, then make, then list mode, and only
			// after that item works itself.
			if (mItemBreak > 0)
			{
				mItemBreak = 0;
			}
			else if (mItemMake > 0)
			{
				mItemMake = 0;
			}
			else if (mItemList)
			{
				mItemList = false;
			}
			else
			{
				mItemWorks = 0;
			}
		}
		else
		{
			mNext = CmnMenu.MENU.HOME;
		}

		// cancelFacility runs after every press that gets past the early guards.
		mField.cancelFacility ();
	}


// チュートリアル用.

	private void initTutorial()
	{
		// Every tutorial reference is cleared first, so it stays null when the mask is not loaded
		// below.
		mTutorial = TUTORIAL.NONE;

		mTutorialMask = null;
		mTutorialColli = null;
		mTutorialMenu = null;
		mTutorialInfo = null;
		mTutorialMsg = null;
		mTutorialSuccess = null;
		mTutorialBlack = null;
		mTutorialTouch = null;
		mTutorialFrame = null;
		mTutorialArrow = null;
		mTutorialBtn = null;
		
		mTutorialClick = false;

		// The tutorial overlay is loaded only before the second chapter. The collision and frame
		// objects get click callbacks to ClickTutorial and ClickTutorialFrame.
		if (DataManager.GetUserData().TutorialNo < UserData.TutorialData.TD_2ndChapter)
		{
			mTutorialMask = AssetUtil.InstantiateAssetBundle("GUI_Tutorial_City", mScene.transform);
			ProjectUtil.destroyComponent<UIPlaySound>(mTutorialMask.transform);
			ProjectUtil.SetLayer(mTutorialMask, mGuiWindow.layer);
			mTutorialMask.transform.SetParent(mGuiRoot.transform, false);
			mTutorialColli = ProjectUtil.findObj(mTutorialMask.transform, "collision").gameObject;
			mTutorialColli.AddComponent<NGUIOnClick>().add(new NGUIOnClick.Callback(ClickTutorial));
			mTutorialInfo = ProjectUtil.findObj(mTutorialMask.transform, "Window_info").gameObject;
			mTutorialMsg = ProjectUtil.GetComponentFromObj<UILabel>(mTutorialInfo, "txt_window_info");
			mTutorialTouch = ProjectUtil.findObj(mTutorialInfo.transform, "txt_touch").gameObject;
			mTutorialSuccess = ProjectUtil.findObj(mTutorialMask.transform, "tutorial_success").gameObject;
			mTutorialBlack = ProjectUtil.findObj(mTutorialMask.transform, "BlackOver").gameObject;
			mTutorialFrame = ProjectUtil.findObj(mTutorialMask.transform, "Act_frame01").gameObject;
			mTutorialFrame.AddComponent<NGUIOnClick>().add(new NGUIOnClick.Callback(ClickTutorialFrame));
			mTutorialArrow = ProjectUtil.findObj(mTutorialMask.transform, "img_yajirushi").gameObject;
		}
	}

	private void setTutorial()
	{
		// Any earlier tutorial menu object is destroyed before a new state is chosen.
		mField.setTutorial(0);

		if (mTutorialMenu != null)
		{
			ProjectUtil.destroyObj(mTutorialMenu);
			mTutorialMenu = null;
		}
		
		mTutorial = TUTORIAL.NONE;
		
		Transform btm = ProjectUtil.findObj(mAnmRightBtn.transform, "BtnAll");
		
		// The tutorial is skipped once past step TD_CityEnd, in the first chapter, or when visiting a
		// friend, and the side buttons are re-enabled.
		if (DataManager.GetUserData().TutorialNo > UserData.TutorialData.TD_CityEnd ||
		    DataManager.GetUserData().TutorialNo == UserData.TutorialData.TD_1stChapter ||
		    mFriendData != null)
		{
			if (mTutorialMask != null)
			{
				mTutorialMask.SetActive(false);
			}

			foreach (Transform bbb in btm)
			{
				bbb.GetComponent<UIButton>().isEnabled = true;
			}

			return;
		}

		// mGoHome is set while the tutorial runs, which blocks ClickReturn, and the side buttons
		// are disabled.
		mGoHome = true;
		foreach (Transform bbb in btm)
		{
			bbb.GetComponent<UIButton>().isEnabled = false;
		}
		
		// The saved tutorial step picks the start state. Any other step sends the scene home.
		switch (DataManager.GetUserData().TutorialNo)
		{
		case UserData.TutorialData.TD_CityOpen:	mTutorial = TUTORIAL.OPEN_START; break;
		case UserData.TutorialData.TD_CityBuild: mTutorial = TUTORIAL.BUILD_START; break;
		case UserData.TutorialData.TD_CityGold: mTutorial = TUTORIAL.GOLD_START; break;
		case UserData.TutorialData.TD_CityUpgrade: mTutorial = TUTORIAL.UPGRADE_START; break;
		case UserData.TutorialData.TD_CityEnd: mTutorial = TUTORIAL.END_START; break;
		default: mNext = CmnMenu.MENU.HOME; break;
		}
		
		// All sub-parts are hidden and only the mask and collider are shown; updateTutorial then
		// runs with the chosen start state.
		mTutorialInfo.SetActive(false);
		mTutorialArrow.SetActive(false);
		mTutorialBlack.SetActive(false);
		mTutorialFrame.SetActive(false);
		mTutorialSuccess.SetActive(false);
		mTutorialMask.SetActive(true);
		mTutorialColli.SetActive(true);

		updateTutorial();
	}
}
