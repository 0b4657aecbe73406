/*
 * Drives the hero info scene's skill-level material counter and the accessory slot panel on the
 * partial SceneHeroInfo class. Clicking a slot sets mInfoAccessory to the 1-based slot and resets
 * every mInfoAcs* flag and counter. The click then opens an info window with yes/no buttons. From
 * there, slot release, removal or equipping each open a confirm window and send a DataManager
 * request. The mInfoAcs* flags act as one shared state machine: each entry point refuses to run
 * while another step is pending. After a request, mInfoAccessory is negated, so the close handlers
 * that test for a positive or zero value ignore it.
 */
using UnityEngine;
using System.Collections.Generic;

public partial class SceneHeroInfo : AbstractScene
{
	// 成長素材の数を設定
	void setSklupNum( Transform tmp, int n)
	{
		// 必要データ取得
		int bl = 1, bm = 1;
		AppConfig ac = DataManager.GetAppConfig ();
		// bl is the skill's current base level and bm its cap; a panel matching none of the three
		// keeps bl = bm = 1.
		if (tmp==mScnGrowthSklupSoul) {
			bl = mInfoData.soulArtsLevelBase;
			bool b_noSoulArtsLevel =(mInfoData.rarelity == CharController.RARELITY.UC || mInfoData.rarelity == CharController.RARELITY.C);
			GameObject skObj = CharBattleUtil.GetSkill(mInfoData.soulArts.actionObjectName);
			SoulArtsParameter[] saPms = skObj.GetComponents<SoulArtsParameter>();
			// Only the skill object's SoulArtsParameter components decide the cap: with none, bm
			// is 1 and the skill cannot be levelled.
			b_noSoulArtsLevel= (saPms.Length <= 0);
			bm = (b_noSoulArtsLevel) ? 1 : ac.maxSoulartsLevel;
		} else if (tmp==mScnGrowthSklupAct) {
			bl = mInfoData.actionSkillLevelBase;
			bm = ac.maxActionLevel;
		} else if (tmp==mScnGrowthSklupAuto) {
			bl = mInfoData.autoAttackLevelBase;
			bm = ac.maxAutoAttackLevel;
		}
		UILabel uNum = ProjectUtil.GetComponentFromObj<UILabel> (tmp, "num_use");
		int lv = int.Parse (uNum.text);
		if (n > 1) {
			lv = bm;
		} else if (n < -1) {
			lv = bl;
		} else {
			lv += n;
		}
		UILabel uMax = ProjectUtil.GetComponentFromObj<UILabel> (tmp, "num_ownuse"); // 現在のアイテム数 0/0
		// amax keeps the slash and everything after it; max parses the characters between the
		// slash and the last character, so the label must end with one character after the owned
		// count. Writing amax back later keeps that suffix for the next call.
		string amax = uMax.text.Substring (uMax.text.IndexOf ("/"));
		int max = int.Parse (amax.Substring (1, amax.Length - 2));
		// Each table entry j holds the material cost of reaching level j for each skill kind; a
		// missing level costs 0.
		System.Collections.Generic.Dictionary<int, UserLevelData.UserLevel> da = DataManager.GetUserLevelTable ();
		// 消費量
		int sil = 0, mx = bm, dsum = 0;
		// Walks level steps from bl, summing costs into sil until the target level lv is reached
		// or the owned count max would be exceeded; in the latter case mx becomes the last
		// affordable level. Example: bl=1, bm=5, step costs 2, 3, 5, 8, max=6, lv=4: i=1 gives
		// sil=2, i=2 gives sil=5, and at i=3 the sum 10 exceeds 6, so mx=3 and lv is clamped to 3.
		// On exit dsum holds the cost of the step after lv, 5 here.
		for (int i = bl; i < bm; i++) {
			int j = i + 1;
			dsum = 0;
			if (da.ContainsKey (j)) {
				if (tmp==mScnGrowthSklupSoul) {
					dsum = da [j].soulArtsExp;
				} else if (tmp==mScnGrowthSklupAct) {
					dsum = da [j].actionExp;
				} else if (tmp==mScnGrowthSklupAuto) {
					dsum = da [j].autoAttackExp;
				}
			}
			// Affordability is tested before the lv check, so mx is lowered only when a step up to
			// and including the one after lv is unaffordable; otherwise mx stays bm and the plus
			// button remains usable.
			if (sil + dsum > max) {
				mx = i;
				break;
			}
			if (i >= lv) break;
			sil += dsum;
		}
		// A target below bl breaks the loop at once with sil 0; the clamps here keep lv within
		// bl..mx.
		if (lv < bl) {
			lv= bl;
		} else if (lv > mx) {	// 使用数オーバー
			lv = mx;
		}
		// At the cap there is no next step, so the next-cost label shows 0.
		if (lv >= bm) dsum = 0;
		// 反映させる
		uNum.text = lv.ToString ();
		uMax.text = sil.ToString () + amax; // 消費量/
		ProjectUtil.GetComponentFromObj<UIButton>( tmp, "btn_plus" ).isEnabled = ( lv < mx );
		ProjectUtil.GetComponentFromObj<UIButton>( tmp, "btn_minus" ).isEnabled = ( lv > bl );
		ProjectUtil.GetComponentFromObj<UIButton>( tmp, "btn_max" ).isEnabled = ( lv < mx );
		ProjectUtil.GetComponentFromObj<UIButton>( tmp, "btn_min" ).isEnabled = ( lv > bl );
		ProjectUtil.GetComponentFromObj<UILabel>( tmp, "num_use_next" ).text = dsum.ToString () + "個";
		UILabel uCaut = ProjectUtil.GetComponentFromObj<UILabel> (tmp, "txt_caution");
		uCaut.gameObject.SetActive (lv >= mx);
		// The caution shows red when materials run out before the cap, yellow otherwise, and reads
		// as not usable when the cap is 1.
		uCaut.text = (mx < bm) ? "アイテムが足りません" : (bm > 1) ? "レベルＭＡＸ" : "使用不可";
		uCaut.color = (mx < bm) ? ProjectUtil.GetColorFromInt (255, 0, 0, 255) : ProjectUtil.GetColorFromInt (230, 255, 0, 255);
		// レベル表示
		UISprite uLvB = ProjectUtil.GetComponentFromObj<UISprite> (tmp, "skilllv_icon");
		// No level icon at base level 1 or below, a half icon while below the cap, a full one at
		// the cap.
		uLvB.spriteName = (bl <= 1) ? string.Empty : (bl < bm) ? "skilllvicon_color_half" : "skilllvicon_color";
		ProjectUtil.GetComponentFromObj<UILabel>( uLvB.transform, "num_lv" ).text = bl.ToString ();
	}

	// アクセサリ枠をクリック
	void ClickInfoAccessory( GameObject obj )
	{
		if(!btnOk()) {
			return;
		}
		// The slot index comes from the last character of the object's name, so a name ending in 2
		// gives slot 1; any other ending fails the range check and is ignored.
		int slt = obj.name[obj.name.Length-1] - '1';	// 枠
		if(slt < 0 || slt >= mInfoData.EquipAccessoryCategory.Length) {
			return;
		}
		// cY and cN are the x positions of the yes and no buttons; setting one to 0 centres it
		// when it is the only button shown.
		float cY = mPosAcsInfoYes;
		float cN = mPosAcsInfoNo;
		string yes = string.Empty;
		bool cNo = false;
		Transform win = ProjectUtil.findObj(mHeroInfoWinAcsInfo.transform, "windowall");
		UISprite cate = ProjectUtil.GetComponentFromObj<UISprite>(obj.transform, "icon_category");
		string plt = string.Empty;
		// The slot kind is read from which child is visible: the lock marker for a locked slot,
		// the category icon for an empty slot, the item icon for an equipped slot.
		if(ProjectUtil.findObj(obj.transform, "status_lock").gameObject.activeSelf) {
			// 存在しないスロット
			plt = setAcsSlotLock(slt);
			// Releasing is offered only for slot 0 or when the previous slot is no longer sealed,
			// and only if the user holds enough of item 80102 for this rarity and slot.
			if(slt<=0 || !mInfoData.userData.isAccessoryEquipSeal[slt-1]) {
				// 未解放、解放可能
				int cnt = CloneMstManager.GetInstance ().GetMstAccessoryConfig ().GetExpansionItemNum (mInfoData.rarelity, slt);
				ItemData itmD = DataManager.GetUserItem (80102);
				if(itmD != null && itmD.num >= cnt) yes = "解放する";
			}
			cY = 0;
		} else if(cate.gameObject.activeSelf) {
			// An empty slot whose equip-ok marker is mostly transparent does nothing: no window
			// opens and no state changes.
			Color clr = ProjectUtil.GetComponentFromObj<UISprite>(obj.transform, "status_equipok").color;
			if(clr.a > 0.5f) yes = "装備する";
			else return;
			cY = 0;
		} else if(ProjectUtil.findObj(obj.transform, "ItemIcon").gameObject.activeSelf) {
			// 装備可能かを確認
			if(checkAccessory(mInfoData.EquipAccessoryCategory[slt], mInfoData.id)) {
				yes = "付け替える";
			}
			else {
				cN = 0;
			}
			cNo = true;
		} else return;
		// Stored 1-based so that 0 means no slot is open and a negative value marks a sent
		// request.
		mInfoAccessory = slt + 1;
		mInfoAcsSel = null;
		mInfoAcsRelease=mInfoAcsRemoval=mInfoAcsRmvStone=mInfoAcsReplaceStone=mInfoAcsRmvConfirm=mInfoAcsEquip=mInfoAcsEquipConfirm=mInfoAcsOver=mInfoAcsReOk=mInfoAcsOverStone=mInfoAcsOverConfirm=false;
		mInfoAcsReplace=mInfoAcsReplaceConfirm=0;
		mInfoAcsReplaceBuy=0; mInfoAcsReplaceItm=0; mInfoAcsReplaceOwn=0; mInfoAcsReplaceCost=0;
		mInfoAcsRmvBuy=0; mInfoAcsReItm=0; mInfoAcsReOwn=0; mInfoAcsReCost=0;
		mInfoAcsOverItm=0; mInfoAcsOverOwn=0; mInfoAcsOverCost=0; mInfoAcsOverBuy=0;
		// 位置調整
		Vector3 v3 = win.localPosition;
		v3.y = obj.transform.localPosition.y;
		win.localPosition = v3;
		Transform bk = ProjectUtil.findObj(win, "Btn_no");
		v3 = bk.localPosition;
		v3.x = cN;
		bk.localPosition = v3;
		bk.gameObject.SetActive(cNo);
		string name = ProjectUtil.GetComponentFromObj<UILabel>(obj.transform, cNo?"txt_accename":"txt_slotname").text;
		ProjectUtil.GetComponentFromObj<UILabel>(win, "txt_name").text = name;
		bk = ProjectUtil.findObj(win, "None");
		bk.gameObject.SetActive(!cNo);
		// The name is cut just before the first 装備 found after its first character, and the cut
		// name is used in the not-owned message.
		int i = name.IndexOf("装備"); if(i > 0) name = name.Substring(0, i);
		// Lock conditions take priority; otherwise the message appears only when there is no yes
		// action.
		ProjectUtil.GetComponentFromObj<UILabel>(bk, "txt_info").text = string.IsNullOrEmpty(plt) ? string.IsNullOrEmpty(yes) ? name + "を所持していません" : string.Empty : plt;
		ProjectUtil.GetComponentFromObj<UISprite>(bk, "icon_category").spriteName = cate.spriteName;
		bk = ProjectUtil.findObj(win, "Btn_yes");
		v3 = bk.localPosition;
		v3.x = cY;
		bk.localPosition = v3;
		ProjectUtil.GetComponentFromObj<UILabel>(bk, "txt_yes").text = yes;
		bk.gameObject.SetActive(!string.IsNullOrEmpty(yes));
		bk = ProjectUtil.findObj(win, "Active");
		bk.gameObject.SetActive(cNo);
		// Passing 0 when the slot is not equipped makes makeAcsInfo blank every field.
		makeAcsInfo(bk, cNo ? mInfoData.userData.equipAccessory[slt] : 0);	// 2014/06/20
		// An empty, unlocked slot with an equip action skips the info window and opens the
		// selection list at once; ClickInfoAcsEquip plays its own click sound, so the sound is
		// played only on the other paths.
		if(!cNo && !string.IsNullOrEmpty(yes) && string.IsNullOrEmpty(plt)) {	// 2014/06/20 新規装備は、直接[選ぶ]反映
			ClickInfoAcsEquip();
		}else
		SoundManager.Play ("srb_se_click", false);
	}
	/**< 装備スロット未解放 */
	string setAcsSlotLock(int slt)
	{
		// Always states the expansion-item cost for this slot, using the same lookup as the
		// release cost.
		string sLock = "解放条件:" + ItemUtil.GetItemModel (80102).GetItemName()+"×"+ CloneMstManager.GetInstance ().GetMstAccessoryConfig ().GetExpansionItemNum (mInfoData.rarelity, slt).ToString();
		// Adds a second condition when the previous slot is still sealed; that slot is named by
		// its 1-based number, which equals slt.
		if(slt > 0 && slt < mInfoData.userData.isAccessoryEquipSeal.Length && mInfoData.userData.isAccessoryEquipSeal[slt-1]) {
			sLock += "\n"+"解放条件:"+"枠"+slt.ToString()+"の装備スロットを解放";
		}
		return sLock;
	}
	/**< アクセサリ情報 */
	void makeAcsInfo(Transform obj, int id)
	{
		// Any id that does not resolve to an ItemAccessory, 0 included, leaves item null and
		// clears all fields.
		ItemAccessory item = ItemUtil.GetItemModel (id) as ItemAccessory;
		ProjectUtil.GetComponentFromObj<UILabel> (obj, "txt_info").text = (item == null) ? null : item.ability.actionText;
		// n advances only when a label is filled, so positive stats pack into txt_statusup01, 02
		// and on in a fixed order with no gaps.
		int n=1;
		UILabel label = ProjectUtil.GetComponentFromObj<UILabel> (obj, "txt_statusup0"+n);
		if (item != null) {
			if (label != null && item.addCharParam.hp > 0) {
				label.text = "ＨＰ+" + item.addCharParam.hp;
				label = ProjectUtil.GetComponentFromObj<UILabel> (obj, "txt_statusup0"+(++n));
			}
			if (label != null && item.addCharParam.physicsAttack > 0) {
				label.text = "物理攻撃+" + item.addCharParam.physicsAttack.ToString ("0");
				label = ProjectUtil.GetComponentFromObj<UILabel> (obj, "txt_statusup0"+(++n));
			}
			if (label != null && item.addCharParam.magicAttack > 0) {
				label.text = "魔法攻撃+" + item.addCharParam.magicAttack.ToString ("0");
				label = ProjectUtil.GetComponentFromObj<UILabel> (obj, "txt_statusup0"+(++n));
			}
			if (label != null && item.addCharParam.physicsDefence > 0) {
				label.text = "物理防御+" + item.addCharParam.physicsDefence.ToString ("0");
				label = ProjectUtil.GetComponentFromObj<UILabel> (obj, "txt_statusup0"+(++n));
			}
			if (label != null && item.addCharParam.magicDefence > 0) {
				label.text = "魔法防御+" + item.addCharParam.magicDefence.ToString ("0");
				label = ProjectUtil.GetComponentFromObj<UILabel> (obj, "txt_statusup0"+(++n));
			}
			if (label != null && item.addCharParam.physicsReduceRate > 0) {
				// The percent format multiplies by 100, so a rate of 0.15 shows as 15%.
				label.text = "物防貫通+" + item.addCharParam.physicsReduceRate.ToString ("0%");
				label = ProjectUtil.GetComponentFromObj<UILabel> (obj, "txt_statusup0"+(++n));
			}
			if (label != null && item.addCharParam.magicReduceRate > 0) {
				label.text = "魔防貫通+" + item.addCharParam.magicReduceRate.ToString ("0%");
				label = ProjectUtil.GetComponentFromObj<UILabel> (obj, "txt_statusup0"+(++n));
			}
			if (label != null && item.addCharParam.avoidRate > 0) {
				label.text = "回避+" + item.addCharParam.avoidRate.ToString ("0%");
				label = ProjectUtil.GetComponentFromObj<UILabel> (obj, "txt_statusup0"+(++n));
			}
		}
		// Blanks the remaining numbered labels; this ends only when a lookup returns null, so it
		// relies on the lookup returning null for a missing child.
		while (label != null) {
			label.text = null;
			label = ProjectUtil.GetComponentFromObj<UILabel> (obj, "txt_statusup0"+(++n));
		}
		label = ProjectUtil.GetComponentFromObj<UILabel> (obj, "txt_name");
		if (label != null) {
			label.text = (item == null) ? null : item.GetItemName ();
		}
		ItemIcon.setItemIcon (ProjectUtil.findObj(obj, "ItemIcon"), item, null);
	}
	/**< 情報を閉じる */
	void ClickInfoAcsClose(GameObject obj)
	{
		// Only an open slot closes; a negative value from a sent request is left alone.
		if(mInfoAccessory > 0) {
			mInfoAccessory = 0;
			mInfoAcsSel = null;
			mInfoAcsRelease=mInfoAcsRemoval=mInfoAcsRmvStone=mInfoAcsReplaceStone=mInfoAcsRmvConfirm=mInfoAcsEquip=mInfoAcsEquipConfirm=mInfoAcsOver=mInfoAcsReOk=mInfoAcsOverStone=mInfoAcsOverConfirm=false;
			mInfoAcsReplace=mInfoAcsReplaceConfirm=0;
			mInfoAcsReplaceBuy=0; mInfoAcsReplaceItm=0; mInfoAcsReplaceOwn=0; mInfoAcsReplaceCost=0;
			mInfoAcsRmvBuy=0; mInfoAcsReItm=0; mInfoAcsReOwn=0; mInfoAcsReCost=0;
			mInfoAcsOverItm=0; mInfoAcsOverOwn=0; mInfoAcsOverCost=0; mInfoAcsOverBuy=0;
			SoundManager.Play ("srb_se_click", false);
		}
	}
	/**< 取外し */
	void ClickInfoAcsRe()
	{
		// Refuses to run while any other accessory step or confirmation is pending.
		if( mInfoAcsRelease || mInfoAcsRemoval || mInfoAcsRmvBuy != 0 || mInfoAcsRmvConfirm || mInfoAcsEquip || mInfoAcsEquipConfirm || mInfoAcsOver || 
			mInfoAcsReOk || mInfoAcsReplace != 0 || mInfoAcsReplaceBuy != 0 || mInfoAcsReplaceConfirm != 0 || mInfoAcsOverConfirm || mInfoAcsOverBuy != 0) {
			return;	// 他の選択が動作中
		}
		if(mInfoAccessory <= 0 || mInfoAccessory > mInfoData.EquipAccessoryCategory.Length) {
			return;
		}
		if(mInfoData.userData.equipAccessory[mInfoAccessory-1] <= 0) {
			return;
		}
		// 取り外し、英霊雫0/0で準備通知。付け替えは[選ぶ]後なので
		mInfoAcsRemoval = true;
		mInfoAcsRmvStone = false;
		ProjectUtil.GetComponentFromObj<UILabel>(mHeroInfoWinAcsOpen.transform, "txt_title").text = "アクセサリ取り外し";
		ProjectUtil.GetComponentFromObj<UILabel>(mHeroInfoWinAcsOpen.transform, "txt_info01").text = "以下のアクセサリを取り外します。よろしいですか？";
		ProjectUtil.GetComponentFromObj<UILabel>(mHeroInfoWinAcsOpen.transform, "txt_info02").text = "取り外したアクセサリは所持アイテムに戻り、再度装備可能です";
		Transform no = ProjectUtil.findObj(mHeroInfoWinAcsOpen.transform, "AcceInfo_active");
		no.gameObject.SetActive(true);
		makeAcsInfo(no, mInfoData.userData.equipAccessory[mInfoAccessory-1]);
		ProjectUtil.findObj(mHeroInfoWinAcsOpen.transform, "AcceInfo_none").gameObject.SetActive(false);
		mBtnAcsOpenSwitch.gameObject.SetActive(true);
		ProjectUtil.GetComponentFromObj<UILabel>(mBtnAcsOpenUse.transform, "txt_yes").text = "取り外す";
		// Must run after mInfoAcsRemoval is set, because the cost colour and the button state
		// depend on it.
		makeAcsRmvCost();
		SoundManager.Play ("srb_se_click", false);
	}
	/**< 取り外し開始後、必要コスト作成 */
	void makeAcsRmvCost()
	{
		Transform obj = ProjectUtil.findObj (mHeroInfoWinAcsOpen.transform, "Userown");
		// The cost item is chosen by mode: 80102 for slot release, 20002 for removal with stones,
		// 80103 for removal with items.
		mInfoAcsReItm = (mInfoAcsRelease) ? 80102 : (mInfoAcsRmvStone) ? 20002 : 80103;
		string sp = (mInfoAcsReItm == 80102)? "icon_acce_up" :
			(mInfoAcsReItm == 80103)? "icon_acce_separate" :
				(mInfoAcsReItm == 20002)? "icon_eireiseki" : string.Empty;
		ProjectUtil.GetComponentFromObj<UISprite>(mBtnAcsOpenUse.transform, "icon_use").spriteName = sp;
		ProjectUtil.GetComponentFromObj<UISprite>(obj.transform, "icon_use").spriteName = sp;
		// 使用、保有数
		ItemData item = DataManager.GetUserItem (mInfoAcsReItm);
		mInfoAcsReOwn = (item == null) ? 0 : item.num;
		ProjectUtil.GetComponentFromObj<UILabel>(obj.transform, "num_own").text = mInfoAcsReOwn.ToString ();
		MstAccessoryConfig mst = CloneMstManager.GetInstance ().GetMstAccessoryConfig ();
		int slt = mInfoAccessory - 1;
		ItemModel mdl = ItemUtil.GetItemModel (mInfoData.userData.equipAccessory[slt]);
		// Without the accessory config the cost falls back to 1. Release uses the same expansion
		// count that ClickInfoAccessory checked, and removal uses the recovery count for the
		// equipped accessory in the chosen mode.
		mInfoAcsReCost = (mst == null) ? 1 : (mInfoAcsRelease) ? mst.GetExpansionItemNum (mInfoData.rarelity, slt) : mst.GetRecoveryItemNum ((ItemAccessory)mdl, mInfoAcsRmvStone);
		string cl = (mInfoAcsRemoval && mInfoAcsRmvStone && mInfoAcsReOwn < mInfoAcsReCost) ? "[FF0000FF]" : string.Empty;	// 英霊雫不足赤文字　2014/11/29
		ProjectUtil.GetComponentFromObj<UILabel>(mBtnAcsOpenUse.transform, "num_use").text = cl + mInfoAcsReCost.ToString ();
		// [取り外す]有効状態　2014/11/29
		mBtnAcsOpenUse.isEnabled = (mInfoAcsReOwn >= mInfoAcsReCost || (mInfoAcsRemoval && mInfoAcsRmvStone));
		UILabel plt = ProjectUtil.GetComponentFromObj<UILabel>(mBtnAcsOpenUse.transform, "txt_caution");
		plt.gameObject.SetActive(mInfoAcsReOwn < mInfoAcsReCost);
		plt.text = ItemUtil.GetItemModel (mInfoAcsReItm).GetItemName ()+"が足りません";
	}
	/**< 完了 OK */
	void ClickInfoAcsReOk()
	{
		if(mInfoAcsRelease || mInfoAcsRemoval) {
			// Acts only once per confirmation: a sent request, a pending purchase prompt or an
			// open use confirmation blocks repeats.
			if(!mInfoAcsReOk && mInfoAcsRmvBuy == 0 && !mInfoAcsRmvConfirm) {
				if(mInfoAcsRelease) {
					// 装備箇所解放を実行
					int slt = mInfoAccessory - 1;
					mInfoAcsReOk = true;
					// mInfoAcsReq records which request was sent: 3 for release here, 2 for
					// removal in reqAcsRemove.
					mInfoAcsReq = 3;	// 解放
					mInfoAccessory = -mInfoAccessory;
					// プロトコル発行
					DataManager.RequestExpansionEquipFrame (mInfoData.id, slt);
					// ウィンドウに反映
					ProjectUtil.GetComponentFromObj<UILabel>(mHeroInfoWinAcsOpenOk.transform, "txt_title").text = "装備スロット解放";
					ProjectUtil.GetComponentFromObj<UILabel>(mHeroInfoWinAcsOpenOk.transform, "txt_result").text = "アクセサリ装備スロットを解放しました";
					Transform no = ProjectUtil.findObj(mHeroInfoWinAcsOpenOk.transform, "AcceInfo_none");
					no.gameObject.SetActive(true);
					ProjectUtil.GetComponentFromObj<UISprite>(no, "icon_category").spriteName = ProjectUtil.GetComponentFromObj<UISprite>(mHeroInfoWinAcsInfo.transform, "icon_category").spriteName;
					ProjectUtil.GetComponentFromObj<UILabel>(no, "txt_name").text = ProjectUtil.GetComponentFromObj<UILabel>(mHeroInfoWinAcsInfo.transform, "txt_name").text;
					ProjectUtil.findObj(mHeroInfoWinAcsOpenOk.transform, "AcceInfo_active").gameObject.SetActive(false);
					mInfoAcsRelease=mInfoAcsRemoval=false;
				} else if(mInfoAcsRmvStone && mInfoAcsReOwn < mInfoAcsReCost) {
					// 英霊雫を準備できない
					mInfoAcsRmvBuy = 1;
					CmnWindow.GetInstance().SetWindowContents(true, "確認", "英霊石が不足しています\n英霊石を購入しますか？", CmnWindow.BUTTON_TYPE.BUTTON_TYPE_YES_NO, true);
				} else if(mInfoAcsReCost > 0) {
					mInfoAcsRmvConfirm = true;
					CmnWindow.GetInstance().SetCmnWindowUseOpen(true, mInfoAcsReItm, mInfoAcsReOwn, mInfoAcsReCost);
					mInfoAcsRelease=mInfoAcsRemoval = false;
				} else {
					mInfoAcsRelease=mInfoAcsRemoval=false;
					reqAcsRemove();
					mInfoAccessory = -mInfoAccessory;
				}
				SoundManager.Play ("srb_se_click", false);
			}
		}
	}
	/**< 取り外し実行 */
	void reqAcsRemove()
	{
		int slt = mInfoAccessory - 1;
		mInfoAcsReOk = true;
		// The old id is read before the request so the result window can show the removed
		// accessory.
		int old_id = mInfoData.userData.equipAccessory[slt];
		mInfoAcsReq = 2;	// 取り外し
		DataManager.RequestRecoveryAccessory (mInfoData.id, slt, old_id, mInfoAcsRmvStone);
		ProjectUtil.GetComponentFromObj<UILabel>(mHeroInfoWinAcsOpenOk.transform, "txt_title").text = "アクセサリ取り外し";
		ProjectUtil.GetComponentFromObj<UILabel>(mHeroInfoWinAcsOpenOk.transform, "txt_result").text = "アクセサリを取り外しました";
		Transform act = ProjectUtil.findObj(mHeroInfoWinAcsOpenOk.transform, "AcceInfo_active");
		act.gameObject.SetActive(true);
		makeAcsInfo(act, old_id);
		ProjectUtil.findObj(mHeroInfoWinAcsOpenOk.transform, "AcceInfo_none").gameObject.SetActive(false);
	}
	/**< 取り外し英霊雫/土AC */
	void ClickInfoAcsReSwitch()
	{
		// Toggling is allowed only in removal mode before any prompt or request, and the cost is
		// then rebuilt for the new mode.
		if(mInfoAccessory > 0 && mInfoAcsRemoval && mInfoAcsRmvBuy == 0 && !mInfoAcsRmvConfirm && !mInfoAcsReOk) {
			mInfoAcsRmvStone = !mInfoAcsRmvStone;
			makeAcsRmvCost();
			SoundManager.Play ("srb_se_click", false);
		}
	}
	/**< 取外し終了 */
	void ClickInfoAcsReClose()
	{
		// Cancelling a release or removal closes the whole slot panel, not only the confirm
		// window.
		if(mInfoAcsRelease || mInfoAcsRemoval) {
			mInfoAccessory = 0;
			mInfoAcsSel = null;
			mInfoAcsRelease=mInfoAcsRemoval = false;
			mInfoAcsRmvStone = false;
			mInfoAcsReOwn = mInfoAcsReCost = 0;
			SoundManager.Play ("srb_se_click", false);
		}
	}
	/**< 完了メッセージ */
	void ClickInfoAcsOpenOk()
	{
		// Dismisses the result only after mInfoAccessory has returned to 0; the negated value set
		// by the request handlers blocks it.
		if(mInfoAcsReOk && mInfoAccessory == 0) {
			mInfoAcsReOk = false;
			SoundManager.Play ("srb_se_click", false);
		}
	}
	/**< 2014/06/09 装備 */
	void ClickInfoAcsEquip()
	{
		if( mInfoAcsRelease || mInfoAcsRemoval || mInfoAcsRmvBuy != 0 || mInfoAcsRmvConfirm || mInfoAcsEquip || mInfoAcsEquipConfirm || mInfoAcsOver || 
			mInfoAcsReOk || mInfoAcsReplace != 0 || mInfoAcsReplaceBuy != 0 || mInfoAcsReplaceConfirm != 0 || mInfoAcsOverBuy != 0 || mInfoAcsOverConfirm) {
			return;	// 他の選択が動作中
		}
		if(mInfoAccessory <= 0 || mInfoAccessory > mInfoData.EquipAccessoryCategory.Length) {
			return;
		}
		// An existing selection means the list is already built, so it is not rebuilt.
		if(mInfoAcsSel != null) {
			return;
		}
		ItemAccessory.Category cat = mInfoData.EquipAccessoryCategory [mInfoAccessory - 1];
		if(cat == ItemAccessory.Category.INVALID) {
			return;
		}
		// A sealed slot goes to the release confirmation instead, reusing the removal window and
		// makeAcsRmvCost with mInfoAcsRelease set.
		if(mInfoData.userData.isAccessoryEquipSeal[mInfoAccessory-1]) {
			// 解放
			mInfoAcsRelease = true;
			ProjectUtil.GetComponentFromObj<UILabel>(mHeroInfoWinAcsOpen.transform, "txt_title").text = "装備スロット解放";
			ProjectUtil.GetComponentFromObj<UILabel>(mHeroInfoWinAcsOpen.transform, "txt_info01").text = "装備スロットを解放します。よろしいですか？";
			ProjectUtil.GetComponentFromObj<UILabel>(mHeroInfoWinAcsOpen.transform, "txt_info02").text = string.Empty;
			Transform no = ProjectUtil.findObj(mHeroInfoWinAcsOpen.transform, "AcceInfo_none");
			no.gameObject.SetActive(true);
			ProjectUtil.GetComponentFromObj<UISprite>(no, "icon_category").spriteName = ProjectUtil.GetComponentFromObj<UISprite>(mHeroInfoWinAcsInfo.transform, "icon_category").spriteName;
			ProjectUtil.GetComponentFromObj<UILabel>(no, "txt_name").text = ProjectUtil.GetComponentFromObj<UILabel>(mHeroInfoWinAcsInfo.transform, "txt_name").text;
			ProjectUtil.findObj(mHeroInfoWinAcsOpen.transform, "AcceInfo_active").gameObject.SetActive(false);
			mBtnAcsOpenSwitch.gameObject.SetActive(false);	// 取り外しのみ英霊石/アクセAC 2014/11/28
			ProjectUtil.GetComponentFromObj<UILabel>(mBtnAcsOpenUse.transform, "txt_yes").text = "解放する";
			makeAcsRmvCost ();
		} else {
			// 選択リストを空に
			List<Transform> delList = new List<Transform> ();
			// Children are collected first and destroyed afterwards, so the loop over the list's
			// children does not run while the set changes.
			foreach(Transform child in mScrAcsSel.transform) {delList.Add (child);}
			foreach(Transform child in delList) {ProjectUtil.destroyObj (child.gameObject);}
			Transform sel = null;
			int n = 0;
			// 所持アイテムを検索
			List<ItemData> acs = new List<ItemData> ();
			foreach (ItemData item in DataManager.GetUserItemAccessory ().Values) {
				// Only owned accessories of the slot's category with a positive count are listed,
				// as fresh ItemData copies.
				if(item.num <= 0) continue;	// 個数ゼロは除外
				ItemAccessory accs = ItemUtil.GetItemModel (item.itemId) as ItemAccessory;
				if(accs == null || accs.category != cat) continue;
				acs.Add (new ItemData (item.itemId, item.num));
			}
			// 装備中の特定ヒーローの装備カテゴリの中の装備部を確認
			List<int> eqpLst = DataManager.GetEquipCategory (cat);
			// Accessories of this category worn by other heroes but not owned spare are added with
			// a negative count equal to the number of wearers; that sign later shows the equipped
			// mark, and the absolute value is displayed.
			foreach (int eId in eqpLst) {
				ItemData eq = acs.Find(item => {
					return item.itemId == eId;
				});
				if(eq == null) {
					List<int> eqCid = DataManager.GetEquipAccessory( eId );
					if(eqCid.Count > 0 && !eqCid.Contains(mInfoData.id)) acs.Add (new ItemData (eId, -eqCid.Count));
				}
			}
			// 所持アイテムをソート
			acs.Sort (sortItemAcs);
			// 現在装備アイテムをスキップ
			int oId = mInfoData.userData.equipAccessory[mInfoAccessory-1];
			// The accessory already in this slot is left out of the list.
			foreach (ItemData item in acs) {
				if (item.itemId == oId)
					continue;
				// Each instantiated row holds numbered stacks AcceIconStack01, 02 and so on; when
				// the next numbered stack is missing, a new row is created and numbering restarts
				// at 1.
				Transform stck = (sel == null) ? null : ProjectUtil.findObj (sel, "AcceIconStack0"+(++n));
				if(stck == null) {
					sel = (MonoBehaviour.Instantiate (mScnAcsItemList) as GameObject).transform;
					sel.SetParent (mScrAcsSel.transform, false);
					ProjectUtil.findObj(sel, "Current").gameObject.SetActive(false);
					n = 1;	// 装備中から
					stck = ProjectUtil.findObj(sel, "AcceIconStack0"+n);
				}
				// The stack is renamed to the item id, so the click handler can tell which
				// accessory was picked.
				stck.name = item.itemId.ToString ();
				ItemIcon.setItemIcon (ProjectUtil.findObj(stck, "ItemIcon"), ItemUtil.GetItemModel (item.itemId), null);
				ProjectUtil.GetComponentFromObj<UILabel>(stck, "num_stack").text = System.Math.Abs (item.num).ToString ();
				ProjectUtil.findObj(stck, "mark_equip").gameObject.SetActive (item.num < 0);
				stck.gameObject.AddComponent<NGUIOnClick>().add (ClickInfoAcsItem);
				// The first listed accessory becomes the default selection; if nothing is listed,
				// mInfoAcsSel stays null and no rows are made.
				if(mInfoAcsSel == null) mInfoAcsSel = stck;
			}
			// Destroys the unused stacks left in the last row, continuing from the current n until
			// a lookup finds none.
			while(sel != null) {
				Transform stck = ProjectUtil.findObj (sel, "AcceIconStack0"+(++n));
				if(stck == null) {
					sel = null;
				} else {
					ProjectUtil.destroyObj (stck.gameObject);
				}
			}
			// Enters equip mode, which blocks the other handlers, then fills the selection details
			// and resets the scroll view.
			mInfoAcsEquip = true;
			makeAcsSelInfo ();
			mScrAcsSel.Reset ();
		}
		SoundManager.Play ("srb_se_click", false);
	}
}
