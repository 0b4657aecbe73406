/*
 * Runs the accessory and colour-change parts of the hero info scene. It covers picking an
 * accessory for a slot, equipping it into an empty slot, overwriting a filled slot for a removal
 * cost, and taking an accessory that other heroes hold. It also covers listing all equipped
 * accessories, unlocking or choosing a colour, and toggling the enlarged card view. The dialogs
 * share state through fields. mInfoAccessory holds the 1-based slot, and is negated once a request
 * is sent. mInfoAcsSel is the picked icon, whose name is the item id. mInfoAcsReplace is 0 when
 * idle, -1 while the holder list is shown, and a hero id in the check window.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// ヒーロー情報シーン.
/// </summary>
public partial class SceneHeroInfo : AbstractScene {
	/// <summary>
	/// Comparer that orders accessory items by their master sortIndex, then by ascending itemId.
	/// For example, two items with sortIndex 3 and ids 120 and 115 sort as 115 before 120. Both ids
	/// are expected to resolve to ItemAccessory models.
	/// </summary>
	private int sortItemAcs(ItemData a, ItemData b){
		ItemAccessory ai = ItemUtil.GetItemModel(a.itemId) as ItemAccessory;
		ItemAccessory bi = ItemUtil.GetItemModel(b.itemId) as ItemAccessory;
		int sort = ai.sortIndex.CompareTo(bi.sortIndex);
		if(sort == 0){
			sort = a.itemId.CompareTo(b.itemId);
		}
		return sort;
	}
	/// <summary>
	/// Only reacts while the equip window is open for a real slot, something is already selected,
	/// and the overwrite dialog is not showing. The old row's cursor is hidden before the selection
	/// moves.
	/// </summary>
	private void ClickInfoAcsItem(GameObject obj){
		if(mInfoAcsEquip && mInfoAccessory > 0 && mInfoAcsSel != null && !mInfoAcsOver){
			ProjectUtil.findObj(mInfoAcsSel.parent, "Current").gameObject.SetActive(false);
			mInfoAcsSel = obj.transform;
			makeAcsSelInfo();
			SoundManager.Play("srb_se_click", false, null, false);
		}
	}
	/// <summary>
	/// Moves the row's shared "Current" cursor to the selected icon's x position and parses the
	/// icon name as the item id. With no selection, the detail panel is filled for id 0.
	/// </summary>
	private void makeAcsSelInfo(){
		int acs = 0;
		if(mInfoAcsSel != null){
			Transform current = ProjectUtil.findObj(mInfoAcsSel.parent, "Current");
			current.gameObject.SetActive(true);
			Vector3 pos = current.localPosition;
			pos.x = mInfoAcsSel.localPosition.x;
			current.localPosition = pos;
			acs = int.Parse(mInfoAcsSel.name);
		}
		makeAcsInfo(ProjectUtil.findObj(mHeroInfoWinAcsSel.transform, "AcceInfo_Item"), acs);
	}
	/// <summary>
	/// Leads to one of three paths for the selected accessory. If none is in stock, it opens the
	/// list of heroes holding one. If the slot is already filled, it opens the overwrite dialog. If
	/// the slot is empty, it asks for plain confirmation.
	/// </summary>
	private void ClickInfoAcsEquipOk(){
		if(mInfoAcsEquip && mInfoAccessory > 0 && mInfoAcsSel != null && !mInfoAcsOver && !mInfoAcsEquipConfirm && mInfoAcsReplace == 0){
			mInfoAcsEquip = false;
			// The slot number is 1-based, so slot 2 reads equipAccessory[1].
			int index = mInfoAccessory - 1;
			int equip = mInfoData.userData.equipAccessory[index];
			int acs = int.Parse(mInfoAcsSel.name);
			ItemData item = DataManager.GetUserItem(acs);
			// A missing or zero stock means every copy is held by some hero, so the player must
			// take one from a holder.
			if(item == null || item.num <= 0){
				// -1 is the holder-list state that ClickInfoAcsRplOk and ClickInfoAcsRplIcon
				// require.
				mInfoAcsReplace = -1;
				makeAcsInfo(ProjectUtil.findObj(mHeroInfoWinAcsRpl.transform, "AcceInfo_Item"), acs);
				foreach(Transform lst in mInfoAcsRplLst){
					ProjectUtil.destroyObj(lst.gameObject);
				}
				mInfoAcsRplLst = new List<Transform>();
				mInfoAcsRplChar = new Dictionary<int, CharData>();
				mInfoAcsRpl = null;
				Transform clst = null;
				int cpos = 0;
				// Holders are listed in SceneHeroSpirit.HeroList order. Heroes without user or
				// master data are skipped.
				List<int> cllst = DataManager.GetEquipAccessory(acs);
				foreach(int c in SceneHeroSpirit.HeroList){
					if(!cllst.Contains(c)){
						continue;
					}
					UserCharaData ud = DataManager.GetUserCharadata(c);
					if(ud == null){
						continue;
					}
					CharBaseData cd = ItemUtil.GetItemModel(c) as CharBaseData;
					if(cd == null){
						continue;
					}
					// Each row prefab has slots named CardIcon01, CardIcon02 and so on. A new row
					// is made when no row exists yet or when the next slot lookup fails. For
					// example, with three slots per row, the fourth holder opens a second row at
					// CardIcon01.
					Transform crc;
					if(clst == null){
						crc = null;
					}
					else{
						crc = ProjectUtil.findObj(clst, "CardIcon0" + (++cpos).ToString());
					}
					if(crc == null){
						clst = (UnityEngine.Object.Instantiate(mScnAcsRplList) as GameObject).transform;
						clst.SetParent(mUnUse.transform, false);
						ProjectUtil.findObj(clst, "Current").gameObject.SetActive(false);
						cpos = 1;
						crc = ProjectUtil.findObj(clst, "CardIcon0" + cpos.ToString());
						mInfoAcsRplLst.Add(clst);
					}
					Transform icon = (UnityEngine.Object.Instantiate(mIcon) as GameObject).transform;
					icon.name = c.ToString();
					icon.GetComponent<NGUIOnClick>().add(ClickInfoAcsRplIcon);
					icon.SetParent(crc, false);
					// The first holder added becomes the default choice, so confirming works
					// without a tap.
					if(mInfoAcsRpl == null){
						mInfoAcsRpl = icon;
					}
					mInfoAcsRplChar.Add(c, new CharData(cd, ud, DataManager.mCityParam));
				}
				// After the last holder, the leftover slots in the final row are destroyed until
				// the lookup fails. For example, with four slots and one holder, slots 2 to 4 are
				// removed.
				while(clst != null){
					Transform crc = ProjectUtil.findObj(clst, "CardIcon0" + (++cpos).ToString());
					if(crc == null){
						clst = null;
					}
					else{
						ProjectUtil.destroyObj(crc.gameObject);
					}
				}
				// Rows are stacked downward by mSizAcsRplList, and the scroll size is the total
				// height. For example, three rows of 100 leave pos.y at -300, giving a size of
				// 300.
				Vector3 pos = Vector3.zero;
				foreach(Transform lst in mInfoAcsRplLst){
					lst.localPosition = pos;
					pos.y -= mSizAcsRplList;
				}
				mScrAcsRpl.setSize(-pos.y);
				mScrAcsRpl.resetScroll();
				makeAcsRplInfo();
			}
			else if(equip > 0){
				mInfoAcsOver = true;
				makeAcsInfo(ProjectUtil.findObj(mHeroInfoWinAcsOver.transform, "AcceInfo_Item01"), equip);
				makeAcsInfo(ProjectUtil.findObj(mHeroInfoWinAcsOver.transform, "AcceInfo_Item02"), acs);
				mInfoAcsOverStone = false;
				mInfoAcsOverItm   = 0;
				mInfoAcsOverOwn   = 0;
				mInfoAcsOverCost  = 0;
				mInfoAcsOverBuy   = 0;
				mInfoAcsOverConfirm = false;
				
				makeAcsOverCost(equip);
			}
			else{
				// The slot is empty. A note is added when removing this accessory later would need
				// a nonzero count of the non-stone recovery item.
				mInfoAcsEquipConfirm = true;
				string message = "以下のアクセサリを装備しますか？";
				MstAccessoryConfig acc = CloneMstManager.GetInstance().GetMstAccessoryConfig();
				ItemAccessory acs_model = ItemUtil.GetItemModel(acs) as ItemAccessory;
				if(acc != null && acs_model != null && acc.GetRecoveryItemNum(acs_model, false) > 0){
					message += "\n※取り外すには分離のルーンが必要です";
				}
				// item is non-null here, because the null or zero case took the first branch.
				CmnWindow.GetInstance().SetCmnWindowUseOpen(true, acs, item.num, 1, null, message);
			}
			SoundManager.Play("srb_se_click", false, null, false);
		}
	}
	private void ClickInfoAcsEquipClose(){
		if(mInfoAcsEquip){
			// Closing the equip window clears the slot and the selection.
			mInfoAccessory = 0;
			mInfoAcsSel = null;
			mInfoAcsEquip = false;
			SoundManager.Play("srb_se_click", false, null, false);
		}
	}
	/// <summary>
	/// With valid state there are three outcomes. If paying in stones and short, a purchase prompt
	/// opens, and mInfoAcsOverBuy blocks more taps. If the cost is positive, a use-item
	/// confirmation opens. If it is free, the request is sent at once. With stale state, the dialog
	/// just closes.
	/// </summary>
	private void ClickInfoAcsOverYes(){
		if(mInfoAcsOver){
			if(mInfoAccessory > 0 && mInfoAcsSel != null && mInfoAcsOverBuy == 0 && !mInfoAcsOverConfirm){
				if(mInfoAcsOverStone && mInfoAcsOverOwn < mInfoAcsOverCost){
					mInfoAcsOverBuy = 1;
					CmnWindow.GetInstance().SetWindowContents(true, "確認", "英霊石が不足しています\n英霊石を購入しますか？", CmnWindow.BUTTON_TYPE.BUTTON_TYPE_YES_NO, true);
				}
				else if(mInfoAcsOverCost > 0){
					mInfoAcsOverConfirm = true;
					CmnWindow.GetInstance().SetCmnWindowUseOpen(true, mInfoAcsOverItm, mInfoAcsOverOwn, mInfoAcsOverCost);
					mInfoAcsOver = false;
				}
				else{
					// reqAcsOver reads mInfoAccessory - 1, so it must run before the slot number
					// is negated.
					reqAcsOver();
					mInfoAcsOver = false;
					// Negating keeps the slot number (2 becomes -2) while every "> 0" guard in
					// this file then rejects taps.
					mInfoAccessory = -mInfoAccessory;
				}
				SoundManager.Play("srb_se_click", false, null, false);
			}
			else{
				mInfoAccessory = 0;
				mInfoAcsSel = null;
				mInfoAcsOver = false;
			}
			SoundManager.Play("srb_se_decide", false, null, false);
		}
	}
	private void ClickInfoAcsOverNo(){
		if(mInfoAcsOver){
			// Cancelling clears the slot, the selection and all cost state, so the next overwrite
			// starts in non-stone mode.
			mInfoAccessory = 0;
			mInfoAcsSel = null;
			mInfoAcsOver = false;
			mInfoAcsOverStone = false;
			mInfoAcsOverItm   = 0;
			mInfoAcsOverOwn   = 0;
			mInfoAcsOverCost  = 0;
			mInfoAcsOverBuy   = 0;
			mInfoAcsOverConfirm = false;
			SoundManager.Play("srb_se_cancel", false, null, false);
		}
	}
	/// <summary>
	/// Builds one request that equips the selected accessory into the slot and recovers the one
	/// currently there. The third argument is null because no other hero is involved, and the stone
	/// flag picks the payment.
	/// </summary>
	private void reqAcsOver(){
		int index = mInfoAccessory - 1;
		int equip = mInfoData.userData.equipAccessory[index];
		int acs = int.Parse(mInfoAcsSel.name);
		mInfoAcsReq = 1;
		DataManager.EquipAccessoryParam acsEq = new DataManager.EquipAccessoryParam(mInfoData.id, index, acs, 0);
		DataManager.RecoveryAccessoryParam acsRc = new DataManager.RecoveryAccessoryParam(mInfoData.id, index, equip);
		DataManager.RequestReplaceAccessory(acsEq, acsRc, null, mInfoAcsOverStone);
	}
	/// <summary>
	/// Fills AcceInfo_Item01, Item02 and onward for each slot, hiding the empty ones. The second
	/// loop hides any extra panels beyond the slot count. The caution text shows only when every
	/// slot is empty. For example, slots [5,0,7] show Item01 and Item03, hide Item02 and Item04
	/// onward, and turn the caution off.
	/// </summary>
	private void ClickInfoAcsAll(){
		if(!btnOk()){//カードの操作状態
			return;
		}
		mInfoAcsAll = true;
		SoundManager.Play("srb_se_click", false, null, false);
		int index = 0;
		bool nullflg = true;
		while(index < mInfoData.userData.equipAccessory.Length){
			int acs = mInfoData.userData.equipAccessory[index];
			// The pre-increment makes the panel names 1-based while index still walks the array.
			Transform acstrs = ProjectUtil.findObj(mHeroInfoWinAcsAll.transform, "AcceInfo_Item0" + (++index).ToString());
			if(acstrs == null){
				break;
			}
			makeAcsInfo(acstrs, acs);
			acstrs.gameObject.SetActive(acs > 0);
			if(acs > 0){
				nullflg = false;
			}
		}
		while(true){
			Transform acstrs = ProjectUtil.findObj(mHeroInfoWinAcsAll.transform, "AcceInfo_Item0" + (++index).ToString());
			if(acstrs == null){
				break;
			}
			acstrs.gameObject.SetActive(false);
		}
		ProjectUtil.findObj(mHeroInfoWinAcsAll.transform, "txt_caution").gameObject.SetActive(nullflg);
	}
	private void ClickInfoAcsAllClose(){
		if(mInfoAcsAll){
			mInfoAcsAll = false;
			SoundManager.Play("srb_se_click", false, null, false);
		}
	}
	/// <summary>
	/// Acts only in the holder-list state. With a holder chosen, that hero's id is stored, moving
	/// to the check state, and the check window is filled. Otherwise all replace state is reset to
	/// idle.
	/// </summary>
	private void ClickInfoAcsRplOk(){
		if(mInfoAcsReplace < 0){
			if(mInfoAccessory > 0 && mInfoAcsSel != null && mInfoAcsRpl != null){
				int equip = mInfoData.userData.equipAccessory[mInfoAccessory - 1];
				int acs = int.Parse(mInfoAcsSel.name);
				mInfoAcsReplace = int.Parse(mInfoAcsRpl.name);
				Transform before = ProjectUtil.findObj(mHeroInfoWinAcsRplChk.transform, "AcceInfo_before");
				Transform after  = ProjectUtil.findObj(mHeroInfoWinAcsRplChk.transform, "AcceInfo_after");
				Transform center = ProjectUtil.findObj(mHeroInfoWinAcsRplChk.transform, "AcceInfo_center");
				makeAcsInfo(before, acs);
				makeAcsInfo(after,  equip);
				makeAcsInfo(center, acs);
				UserCharaData rpluser = DataManager.GetUserCharadata(mInfoAcsReplace);
				if(rpluser == null){
					rpluser = new UserCharaData();
				}
				CharBaseData rpldata = ItemUtil.GetItemModel(mInfoAcsReplace) as CharBaseData;
				if(rpldata == null){
					rpldata = new CharBaseData();
				}
				ProjectUtil.GetComponentFromObj<CharCardIcon>(ProjectUtil.findObj(mHeroInfoWinAcsRplChk.transform, "CardIcon_before"), "Card").info = new CharData(rpldata, rpluser, DataManager.mCityParam);
				ProjectUtil.GetComponentFromObj<CharCardIcon>(ProjectUtil.findObj(mHeroInfoWinAcsRplChk.transform, "CardIcon_after") , "Card").info = mInfoData;
				// When this hero's slot is filled, the before and after panels are shown. When it
				// is empty, only the center panel is shown.
				before.gameObject.SetActive(equip > 0);
				after.gameObject.SetActive(equip > 0);
				center.gameObject.SetActive(equip <= 0);
				// The cost covers removing this slot's accessory as well as the chosen one from
				// its holder.
				makeAcsReplaceCost(equip, acs);
			}
			else{
				mInfoAccessory = 0;
				mInfoAcsSel = null;
				mInfoAcsReplace = 0;
				mInfoAcsReplaceStone = false;
				mInfoAcsReplaceItm = 0;
				mInfoAcsReplaceOwn = mInfoAcsReplaceCost = 0;
			}
			// The list selection is cleared in both branches, so returning to the list needs a
			// rebuild.
			mInfoAcsRpl = null;
			SoundManager.Play("srb_se_click", false, null, false);
		}
	}
	/// <summary>
	/// Picks the payment item from the stone flag, and the icon sprite follows that id. It then
	/// reads the owned count and computes the removal cost. When the cost is 0, the use-item group
	/// is replaced by plain yes and no buttons.
	/// </summary>
	private void makeAcsOverCost(int _AcsId){
		Transform okbtn  = ProjectUtil.findObj(mHeroInfoWinAcsOver.transform, "Btn_yes");
		Transform nobtn  = ProjectUtil.findObj(mHeroInfoWinAcsOver.transform, "Btn_no");
		Transform uibtn  = ProjectUtil.findObj(mHeroInfoWinAcsOver.transform, "BtnAll_useitem");
		Transform uibtnu = ProjectUtil.findObj(uibtn, "Btn_use_itemuse");
		Transform uiown  = ProjectUtil.findObj(uibtn, "Userown");
		mInfoAcsOverItm = mInfoAcsOverStone ? 20002 : 80103;
		string sprItem = mInfoAcsOverItm == 80103 ? "icon_acce_separate" : "icon_eireiseki";
		ProjectUtil.GetComponentFromObj<UISprite>(uibtnu, "icon_use").spriteName = sprItem;
		ProjectUtil.GetComponentFromObj<UISprite>(uiown, "icon_use").spriteName = sprItem;
		ItemData data = DataManager.GetUserItem(mInfoAcsOverItm);
		mInfoAcsOverOwn = data == null ? 0 : data.num;
		ProjectUtil.GetComponentFromObj<UILabel>(uiown, "num_own").text = mInfoAcsOverOwn.ToString();
		MstAccessoryConfig acc = CloneMstManager.GetInstance().GetMstAccessoryConfig();
		mInfoAcsOverCost = GetAcsRemoveCost(_AcsId,mInfoAcsOverStone);
		// NGUI colour markup turns the price red only in stone mode when short. For example,
		// owning 2 against a cost of 5 shows a red "5".
		string priceColor = mInfoAcsOverStone && mInfoAcsOverOwn < mInfoAcsOverCost ? "[FF0000FF]" : string.Empty;
		ProjectUtil.GetComponentFromObj<UILabel>(uibtnu, "num_use").text = priceColor + mInfoAcsOverCost.ToString();
		// In stone mode the button stays enabled even when short, because Yes then offers a stone
		// purchase. A non-stone shortfall disables it and shows the caution.
		uibtnu.GetComponent<UIButton>().isEnabled = mInfoAcsOverOwn >= mInfoAcsOverCost || mInfoAcsOverStone;
		ProjectUtil.findObj(uibtnu, "txt_caution").gameObject.SetActive(mInfoAcsOverOwn < mInfoAcsOverCost);
		okbtn.gameObject.SetActive(mInfoAcsOverCost <= 0);
		nobtn.gameObject.SetActive(mInfoAcsOverCost <= 0);
		uibtn.gameObject.SetActive(mInfoAcsOverCost > 0);
	}
	/// <summary>
	/// Same layout as makeAcsOverCost, but the cost is the sum for both accessories. For example, 3
	/// plus 0 for an empty slot gives 3. BtnAll replaces the use-item group when the total is 0.
	/// </summary>
	private void makeAcsReplaceCost(int _AcsId1, int _AcsId2){
		Transform btnall = ProjectUtil.findObj(mHeroInfoWinAcsRplChk.transform, "BtnAll");
		Transform uibtn  = ProjectUtil.findObj(mHeroInfoWinAcsRplChk.transform, "BtnAll_useitem");
		Transform uibtnu = ProjectUtil.findObj(uibtn, "Btn_use_itemuse");
		Transform uiown  = ProjectUtil.findObj(uibtn, "Userown");
		mInfoAcsReplaceItm = mInfoAcsReplaceStone ? 20002 : 80103;
		string sprItem = mInfoAcsReplaceItm == 80103 ? "icon_acce_separate" : "icon_eireiseki";
		ProjectUtil.GetComponentFromObj<UISprite>(uibtnu, "icon_use").spriteName = sprItem;
		ProjectUtil.GetComponentFromObj<UISprite>(uiown, "icon_use").spriteName = sprItem;
		ItemData data = DataManager.GetUserItem(mInfoAcsReplaceItm);
		mInfoAcsReplaceOwn = data == null ? 0 : data.num;
		ProjectUtil.GetComponentFromObj<UILabel>(uiown, "num_own").text = mInfoAcsReplaceOwn.ToString();
		MstAccessoryConfig acc = CloneMstManager.GetInstance().GetMstAccessoryConfig();
		mInfoAcsReplaceCost = GetAcsRemoveCost(_AcsId1,mInfoAcsReplaceStone) + GetAcsRemoveCost(_AcsId2,mInfoAcsReplaceStone);
		string priceColor = mInfoAcsReplaceStone && mInfoAcsReplaceOwn < mInfoAcsReplaceCost ? "[FF0000FF]" : string.Empty;
		ProjectUtil.GetComponentFromObj<UILabel>(uibtnu, "num_use").text = priceColor + mInfoAcsReplaceCost.ToString();
		uibtnu.GetComponent<UIButton>().isEnabled = mInfoAcsReplaceOwn >= mInfoAcsReplaceCost || mInfoAcsReplaceStone;
		ProjectUtil.findObj(uibtnu, "txt_caution").gameObject.SetActive(mInfoAcsReplaceOwn < mInfoAcsReplaceCost);
		btnall.gameObject.SetActive(mInfoAcsReplaceCost <= 0);
		uibtn.gameObject.SetActive(mInfoAcsReplaceCost > 0);
	}
	/// <summary>
	/// Returns 0 for id 0 or below (an empty slot) or when the config or model is missing.
	/// Otherwise the master config gives the count for the chosen payment mode.
	/// </summary>
	private int GetAcsRemoveCost(int _AcsId,bool _IsUseStone){
		MstAccessoryConfig acc = CloneMstManager.GetInstance().GetMstAccessoryConfig();
		int cost = 0;
		if(_AcsId > 0){
			ItemModel acs = ItemUtil.GetItemModel(_AcsId);
			cost = acc == null || acs == null ? 0 : acc.GetRecoveryItemNum((ItemAccessory)acs, _IsUseStone);
		}
		return cost;
	}
	private void ClickInfoAcsRplClose(){
		// Resets replace state from either the list or the check window.
		if(mInfoAcsReplace != 0){
			mInfoAccessory = 0;
			mInfoAcsSel = null;
			mInfoAcsReplace = 0;
			mInfoAcsReplaceStone = false;
			mInfoAcsReplaceItm = 0;
			mInfoAcsReplaceOwn = mInfoAcsReplaceCost = 0;
			mInfoAcsRpl = null;
			SoundManager.Play("srb_se_click", false, null, false);
		}
	}
	private void ClickInfoAcsRplIcon(GameObject obj){
		// Tapping the icon that is already selected does nothing. The cursor belongs to the icon's
		// grandparent row, because icons are parented to the slots.
		if(mInfoAcsReplace < 0 && mInfoAcsRpl != obj.transform){
			ProjectUtil.findObj(mInfoAcsRpl.parent.parent, "Current").gameObject.SetActive(false);
			mInfoAcsRpl = obj.transform;
			makeAcsRplInfo();
			SoundManager.Play("srb_se_click", false, null, false);
		}
	}
	private void makeAcsRplInfo(){
		if(mInfoAcsRpl != null){
			Transform current = ProjectUtil.findObj(mInfoAcsRpl.parent.parent, "Current");
			current.gameObject.SetActive(true);
			Vector3 pos = current.localPosition;
			// The cursor takes the slot's x, since each icon sits at its slot's origin.
			pos.x = mInfoAcsRpl.parent.localPosition.x;
			current.localPosition = pos;
		}
	}
	/// <summary>
	/// Mirrors ClickInfoAcsOverYes, except the chosen hero id is kept in mInfoAcsReplaceConfirm so
	/// it survives mInfoAcsReplace being reset to 0.
	/// </summary>
	private void ClickInfoAcsRplChkOk(){
		if(mInfoAccessory > 0 && mInfoAcsSel != null && mInfoAcsReplace > 0 && mInfoAcsReplaceBuy == 0 && mInfoAcsReplaceConfirm == 0){
			if(mInfoAcsReplaceStone && mInfoAcsReplaceOwn < mInfoAcsReplaceCost){
				mInfoAcsReplaceBuy = 1;
				CmnWindow.GetInstance().SetWindowContents(true, "確認", "英霊石が不足しています\n英霊石を購入しますか？", CmnWindow.BUTTON_TYPE.BUTTON_TYPE_YES_NO, true);
			}
			else if(mInfoAcsReplaceCost > 0){
				mInfoAcsReplaceConfirm = mInfoAcsReplace;
				CmnWindow.GetInstance().SetCmnWindowUseOpen(true, mInfoAcsReplaceItm, mInfoAcsReplaceOwn, mInfoAcsReplaceCost);
				mInfoAcsReplace = 0;
			}
			else{
				// Must run before the negation, because reqAcsReplace reads mInfoAccessory - 1.
				reqAcsReplace(mInfoAcsReplace);
				mInfoAcsReplace = 0;
				mInfoAccessory = -mInfoAccessory;
			}
			SoundManager.Play("srb_se_click", false, null, false);
		}
	}
	/// <summary>
	/// Requests equipping the selected accessory into this slot, recovering this slot's current
	/// accessory, and recovering the selected accessory from the holder.
	/// </summary>
	private void reqAcsReplace(int rpl){
		int index = mInfoAccessory - 1;
		int equip = mInfoData.userData.equipAccessory[index];
		int acs = int.Parse(mInfoAcsSel.name);
		DataManager.EquipAccessoryParam acsEq = new DataManager.EquipAccessoryParam(mInfoData.id, index, acs, 0);
		DataManager.RecoveryAccessoryParam acsRpl = new DataManager.RecoveryAccessoryParam(mInfoData.id, index, equip);
		index = 0;
		UserCharaData rpluser = DataManager.GetUserCharadata(rpl);
		if(rpluser != null){
			// Finds the holder's slot that holds the accessory. It falls back to slot 0 if none
			// matches or the holder's data is missing.
			for(int i=0; i<rpluser.equipAccessory.Length; i++){
				if(rpluser.equipAccessory[i] == acs){
					index = i;
					break;
				}
			}
		}
		DataManager.RecoveryAccessoryParam acsEq2 = new DataManager.RecoveryAccessoryParam(rpl, index, acs);
		DataManager.RequestReplaceAccessory(acsEq, acsRpl, acsEq2, mInfoAcsReplaceStone);
	}
	private void ClickInfoAcsRplChkSwitch(){
		if(mInfoAccessory > 0 && mInfoAcsSel != null && mInfoAcsReplace > 0 && mInfoAcsReplaceBuy == 0 && mInfoAcsReplaceConfirm == 0){
			// Flips the payment mode and recomputes the cost and buttons for both accessories.
			mInfoAcsReplaceStone = !mInfoAcsReplaceStone;
			int equip = mInfoData.userData.equipAccessory[mInfoAccessory - 1];
			int acs = int.Parse(mInfoAcsSel.name);
			makeAcsReplaceCost(equip, acs);
			SoundManager.Play("srb_se_click", false, null, false);
		}
	}
	/// <summary>
	/// Leaves colour mode for the character view. This is blocked while a confirmation, result or
	/// stone purchase prompt is pending.
	/// </summary>
	private void ClickInfoColchgInfo(){
		if(!btnOk()){//カードの操作状態
			return;
		}
		if(mInfoColchgConfirm || mInfoColchgResult){
			return;
		}
		if(mColchgBuy != 0){
			return;
		}
		if(mIsColchg){
			mIsColchg = false;
			mInfoReq = TYPE.CHARA;
			SoundManager.Play("srb_se_click", false, null, false);
		}
	}
	private void ClickInfoColchgSoul(){
		if(!btnOk()){//カードの操作状態
			return;
		}
		if(mInfoColchgConfirm || mInfoColchgResult){
			return;
		}
		if(mColchgBuy != 0){
			return;
		}
		if(!mIsColchg){
			return;
		}
		// Opens the stone window, but only while in colour mode.
		CmnWindow.GetInstance().SetEireiWindow(true);
		SoundManager.Play("srb_se_click", false, null, false);
	}
	private void ClickInfoColchgYes(){
		if(mColchgBuy != 0){
			return;
		}
		if(mInfoColchgConfirm){
			// The confirm flag is cleared first, so a repeat tap cannot send a second purchase.
			mInfoColchgConfirm = mInfoColchgResult = false;
			if(mColchgSel != null){
				DataManager.BuyCharaColor(mInfoData.id, mColchgSel.colorType);
				mColchgReq = true;
				mInfoColchgResult = true;
			}
		}
	}
	private void ClickInfoColchgNo(){
		// No and Close both just drop the colour confirmation and result flags.
		mInfoColchgConfirm = mInfoColchgResult = false;
	}
	private void ClickInfoColchgClose(){
		mInfoColchgConfirm = mInfoColchgResult = false;
	}
	/// <summary>
	/// The "Current" label chooses between two actions. If the choice label is visible, it applies
	/// the selected colour, using 0 when none is selected. If the release sprite is visible, it
	/// unlocks a colour. In memories mode the colour is written locally. Otherwise SetCharaColor is
	/// called.
	/// </summary>
	private void ClickColchgDone(){
		if(!btnOk()){//カードの操作状態
			return;
		}
		if(mInfoColchgConfirm || mInfoColchgResult){
			return;
		}
		if(mColchgBuy != 0){
			return;
		}
		if (DataManager.GetCloseModeState().IsOpenMemories()) {
			// 想い出ここから
			if(mLblColchgChoice.gameObject.activeSelf){
				mInfoData.userData.colorType = mColchgSel == null ? 0 : mColchgSel.colorType;
				mColchgReq = true;
			}
			else if(mSprColchgRelease.gameObject.activeSelf && mColchgSel != null){
				// A hero-stone cost is checked against the stone total and opens a purchase prompt
				// if short. Other costs are checked against item stock. A non-stone shortfall
				// opens nothing.
				bool ishero = ItemDef.IsHeroStone(mColchgSel.costItemId);
				int num = DataManager.GetUserData().GetHeroStone();
				if(ishero && num < mColchgSel.costItemNum){
					mColchgBuy = 1;
					CmnWindow.GetInstance().SetWindowContents(true, "確認", "英霊石が不足しています\n英霊石を購入しますか？", CmnWindow.BUTTON_TYPE.BUTTON_TYPE_YES_NO, true);
				}
				else{
					if(!ishero){
						ItemData item = DataManager.GetUserItem(mColchgSel.costItemId);
						num = item == null ? 0 : item.num;
					}
					if(num >= mColchgSel.costItemNum){
						mInfoColchgConfirm = true;
						ItemModel model = ItemUtil.GetItemModel(mColchgSel.costItemId);
						ItemIcon.setItemIcon(ProjectUtil.findObj(mHeroInfoWinColchg.transform, "img_itemicon"), model);
						ProjectUtil.GetComponentFromObj<UILabel>(mHeroInfoWinColchg.transform, "num_befor").text = num.ToString();
						// Shows the count before and after paying. For example, owning 10 with a
						// cost of 3 shows 10 and 7.
						ProjectUtil.GetComponentFromObj<UILabel>(mHeroInfoWinColchg.transform, "num_after").text = (num - mColchgSel.costItemNum).ToString();
						ProjectUtil.GetComponentFromObj<UILabel>(mHeroInfoWinColchg.transform, "txt_info_after").text = mColchgSel.colorName + "が解放されました";
						// The extra line depends on whether colorEnableBitFlag is still 0 for this
						// hero.
						ProjectUtil.GetComponentFromObj<UILabel>(ProjectUtil.findObj(mHeroInfoWinColchg.transform, "txt_info_after"), "txt_after_hosoku").text = (mInfoData.userData.colorEnableBitFlag == 0) ? "ステータスが上昇しました" : "ステータスは既に上昇済みです";
					}
				}
			}
			// 想い出ここまで
		} else {
			if(mLblColchgChoice.gameObject.activeSelf){
				//チェンジボタンで選択
				DataManager.SetCharaColor(mInfoData.id, mColchgSel == null ? 0 : mColchgSel.colorType);
				mColchgReq = true;
			}
			else if(mSprColchgRelease.gameObject.activeSelf && mColchgSel != null){
				//解放ボタンで選択
				bool ishero = ItemDef.IsHeroStone(mColchgSel.costItemId);
				int num = DataManager.GetUserData().GetHeroStone();
				if(ishero && num < mColchgSel.costItemNum){
					mColchgBuy = 1;
					CmnWindow.GetInstance().SetWindowContents(true, "確認", "英霊石が不足しています\n英霊石を購入しますか？", CmnWindow.BUTTON_TYPE.BUTTON_TYPE_YES_NO, true);
				}
				else{
					if(!ishero){
						ItemData item = DataManager.GetUserItem(mColchgSel.costItemId);
						num = item == null ? 0 : item.num;
					}
					if(num >= mColchgSel.costItemNum){
						mInfoColchgConfirm = true;
						ItemModel model = ItemUtil.GetItemModel(mColchgSel.costItemId);
						ItemIcon.setItemIcon(ProjectUtil.findObj(mHeroInfoWinColchg.transform, "img_itemicon"), model);
						ProjectUtil.GetComponentFromObj<UILabel>(mHeroInfoWinColchg.transform, "num_befor").text = num.ToString();
						ProjectUtil.GetComponentFromObj<UILabel>(mHeroInfoWinColchg.transform, "num_after").text = (num - mColchgSel.costItemNum).ToString();
						ProjectUtil.GetComponentFromObj<UILabel>(mHeroInfoWinColchg.transform, "txt_info_after").text = mColchgSel.colorName + "が解放されました";
						ProjectUtil.GetComponentFromObj<UILabel>(ProjectUtil.findObj(mHeroInfoWinColchg.transform, "txt_info_after"), "txt_after_hosoku").text = (mInfoData.userData.colorEnableBitFlag == 0) ? "ステータスが上昇しました" : "ステータスは既に上昇済みです";
					}
				}
			}
		}

		SoundManager.Play("srb_se_click", false, null, false);
	}
	/// <summary>
	/// While capturing, both views are forced closed. Otherwise the view toggles, and opening also
	/// requires btnOk. The animation runs on the tapped object's parent, and closing also drops the
	/// card flag.
	/// </summary>
	private void ClickRich(GameObject obj){
		if(mIsCapture > 0){
			mInfoRich = false;
			mInfoRichCard = false;
			return;
		}
		
		if(mInfoRich){
			mInfoRich = false;
		}
		else if(btnOk()){
			mInfoRich = true;
		}
		else{
			return;
		}
		GameObject parent = obj.transform.parent.gameObject;
		Animation anim = parent.GetComponent<Animation>();
		if(mInfoRich){
			anim.Play("cardrich_move");
			SoundManager.Play("srb_se_dialog_disp", false, null, false);
		}
		else{
			anim.Play("cardrich_move_back");
			mInfoRichCard = false;
			SoundManager.Play("srb_se_dialog_close", false, null, false);
		}
	}
	
	private void ClickRichCard(GameObject obj){
		if(mIsCapture > 0){
			mInfoRich = false;
			mInfoRichCard = false;
			return;
		}
		// The card flag can only turn on while the rich view is open. The sound plays only when
		// the flag actually changes, so a tap with both off stays silent.
		bool rich = mInfoRichCard;
		mInfoRichCard = mInfoRich && !mInfoRichCard;
		if(rich ^ mInfoRichCard){
			SoundManager.Play("srb_se_click", false, null, false);
		}
	}
	private void ClickInfoAcsOverChkSwitch(){
		// Flips between stone and item payment for the overwrite and recomputes the cost of the
		// accessory currently in the slot.
		if(mInfoAccessory > 0 && mInfoAcsOver && mInfoAcsOverBuy == 0 && !mInfoAcsOverConfirm){
			mInfoAcsOverStone = !mInfoAcsOverStone;
			int equip = mInfoData.userData.equipAccessory[mInfoAccessory - 1];
			makeAcsOverCost(equip);
			SoundManager.Play("srb_se_click", false, null, false);
		}
	}
}
