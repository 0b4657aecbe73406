/*
 * Handles the clicks and taps on the PvP card screens: levelling up one art slot, moving an
 * ability from a material card to the base card, powering up the base card's soul arts, and
 * selling cards. It also covers the result animations and the filter toggles. Control runs through
 * mMode: a "select" handler enters a material-picking mode, and an OK handler checks the base key
 * mPvpBaseNo and the material list mPvpMatNo, fills a confirm window and sets that action's
 * confirm counter to 1. The confirm OK handler then sets the counter to 2 and sends the request
 * through DataManager.GetPvpMediumManager(), while cancel puts it back to 0. mPvpList is indexed
 * both by mPvpBaseNo and by entries of mPvpMatNo, so it is keyed by card dbid.
 */
using UnityEngine;
using System.Collections.Generic;

// 守護発動スキルの育成・売却(ヒーロー精霊で実装)
public partial class SceneHeroSpirit : AbstractScene
{
	//表示されているカード(スロット)を長押しした場合の処理。（育成対象,吸収対象の選択中だけ有効）
	private void ClickPvpCardSelLong(GameObject obj)
	{
        // Unless both btnOK1 and btnOK2 return true, the tap is dropped without a sound; most
        // handlers below start with the same guard.
        if (!btnOK1() || !btnOK2())
            return;

		switch (mMode)
		{
			// Only the level-up and power-up modes react to a long press. The pressed obj is not
			// read, so the info scene always shows the current base card, mPvpList[mPvpBaseNo].
			case MODE.PVPLVUP:
			case MODE.PVPPWRUP:
				if (mPvpList[mPvpBaseNo].user == null || mPvpList[mPvpBaseNo].data == null)
					break;
				// The parameter object is kept in mMikoInfoParam and handed to ActiveScene, which
				// opens SceneMikoInfo with the base card's user data.
				mMikoInfoParam				= new SceneMikoInfoParam();
				mMikoInfoParam.pvpData		= mPvpList[mPvpBaseNo].user;
				mMikoInfoParam.isView		= true;
				mMikoInfoParam.retmode		= SceneMikoInfoParam.RETMODE.NONE;
				SceneManager.GetInstance().ActiveScene(typeof(SceneMikoInfo), mMikoInfoParam);
				break;
			default:
				break;
		}
	}

	// 進化素材選択
	private void ClickPvpMatSel(GameObject obj)
	{
        if (!btnOK1() || !btnOK2())
            return;
        switch (mMode)
        {
			case MODE.PVPLVUP:
	            // Level-up material picking needs both a base card and a slot already chosen by
	            // ClickPvpLvupSlot (mPvpLvupSlot is 1-based, so 0 means none).
	            if (mPvpBaseNo > 0 && mPvpLvupSlot > 0)
	            {
					mMode = MODE.PVPLVUPMAT;
					mSortPvp = true;
					// mPvpMatTmp starts as a new list copied from mPvpMatNo, so edits made during
					// picking go to the working list and not to mPvpMatNo itself.
					mPvpMatTmp = new List<long>(mPvpMatNo);
					setPvpLvupInfo(0);
		            SoundManager.Play("srb_se_click", false, null, false);
	            }
				break;
			case MODE.PVPTAKE:
				mMode = MODE.PVPTAKEMAT;
				mSortPvp = true;
				mPvpMatTmp = new List<long>(mPvpMatNo);
				// Take mode needs no base check here; setPvpInfo gets the first material's dbid,
				// or 0 when no material is picked yet.
				setPvpInfo(mPvpMatTmp.Count > 0 ? mPvpMatTmp[0] : 0);
	            SoundManager.Play("srb_se_click", false, null, false);
				break;
			case MODE.PVPPWRUP:
				if (mPvpBaseNo > 0)
				{
					mMode = MODE.PVPPWRUPMAT;
					mSortPvp = true;
					mPvpMatTmp = new List<long>(mPvpMatNo);
					// Fills the "before" level label from the base card's current soulArtsLevel
					// before power-up materials are picked.
					ProjectUtil.GetComponentFromObj<UILabel>(mScnPvpPwrup, "num_lv_befor").text = mPvpList[mPvpBaseNo].user.soulArtsLevel.ToString();
		            SoundManager.Play("srb_se_click", false, null, false);
				}
				break;
            default:
                break;
        }
	}

	// 進化(レベルアップ)スロット選択
	private void ClickPvpLvupSlot()
	{
        if (!btnOK1() || !btnOK2())
            return;
		if (mMode != MODE.PVPLVUP)
			return;
        // A slot can only be chosen once a base is set and while no slot is chosen yet; taps after
        // that are ignored.
        if (mPvpBaseNo <= 0 || mPvpLvupSlot > 0)
            return;
        if (mPvpList[mPvpBaseNo].user == null || mPvpList[mPvpBaseNo].data == null)
            return;
		if (UIButton.current == null)
			return;

		// The tapped button sits two levels under the slot root: its parent is the slot display
		// and the grandparent is the object named "artslotN".
		Transform slot = UIButton.current.transform.parent;
		if (slot == null)
			return;
		Transform slot2 = slot.parent;
		if (slot2 == null)
			return;
        if (slot2.name.IndexOf("artslot") != 0)
            return;
		// Only the single character at index 7 is read as the slot number, e.g. "artslot3" gives
		// '3' - '0' = 3.
		int n = slot2.name[7] - '0';
		// Slots numbered above the card's art count are refused, e.g. with art = 2 a tap on slot 3
		// returns here.
		if (mPvpList[mPvpBaseNo].art < n)
			return;
		if (ProjectUtil.GetComponentFromObj<UISprite>(slot2, "icon_srot").spriteName != "art_act")
			return;

		// A slot whose num_next label parses to 0 or less is refused; int.Parse throws if the
		// label is not numeric.
		if (int.Parse(ProjectUtil.GetComponentFromObj<UILabel>(slot2, "num_next").text) <= 0)
			return;

		// The slot is stored 1-based and picking starts over with an empty material list.
		// ClickPvpLvupConfirmOk later sends mPvpLvupSlot - 1.
		mPvpLvupSlot = n;
		mPvpMatNo = new List<long>();
		setPvpMat();

		// mPvpLvupOld keeps the slot's current level, parsed from its num_lv label.
		mPvpLvupOld		= int.Parse(ProjectUtil.GetComponentFromObj<UILabel>(slot, "num_lv").text);

		string soulartsTxt = slot2.GetComponent<UILabel>().text;
		
		// Copies the chosen slot's text, icon, name, level and info into the "after" preview. Both
		// num_lv and num_lv_after start at the current level, and num_plus starts at "+0", because
		// no material is picked yet.
		Transform targetObjy = ProjectUtil.findObj(mScnPwrupPvpLvupAf.transform, "MikoCard_ArtSlot_After");
		targetObjy.GetComponent<UILabel> ().text = soulartsTxt;
		ProjectUtil.GetComponentFromObj<UISprite>(targetObjy, "icon_srot").spriteName = ProjectUtil.GetComponentFromObj<UISprite>(slot, "icon_srot").spriteName;
		ProjectUtil.GetComponentFromObj<UILabel>(targetObjy, "txt_art_name").text = ProjectUtil.GetComponentFromObj<UILabel>(slot, "txt_art_name").text;
		UILabel lvNum		= ProjectUtil.GetComponentFromObj<UILabel>(targetObjy, "num_lv_after");
		string lvNumTxt	= ProjectUtil.GetComponentFromObj<UILabel>(slot, "num_lv").text;
		ProjectUtil.GetComponentFromObj<UILabel>(targetObjy, "num_lv").text = lvNumTxt;
		lvNum.text = lvNumTxt;
		ProjectUtil.GetComponentFromObj<UILabel>(targetObjy, "txt_info").text = ProjectUtil.GetComponentFromObj<UILabel>(slot, "txt_info").text;
		ProjectUtil.GetComponentFromObj<UILabel>(targetObjy, "num_plus").text = "+0";

		// Both the gauge fill and the under-gauge fill start at the slot's current fill, so the
		// preview shows no gain at first.
		UISprite mGage		= ProjectUtil.GetComponentFromObj<UISprite>(targetObjy, "img_expgage_under");
		float amount		= ProjectUtil.GetComponentFromObj<UISprite>(slot, "img_expgage").fillAmount;
		ProjectUtil.GetComponentFromObj<UISprite>(targetObjy, "img_expgage").fillAmount = amount;
		mGage.fillAmount	= amount;
		// The ExpGage panel of the level-up screen gets the same slot text, name and level.
		targetObjy = ProjectUtil.findObj(this.mScnPvpLvup.transform, "ExpGage");
		((UILabel)targetObjy.GetComponent<UILabel>()).text = soulartsTxt;
		ProjectUtil.GetComponentFromObj<UILabel>(targetObjy, "txt_art_name").text = ProjectUtil.GetComponentFromObj<UILabel>(slot, "txt_art_name").text;
		ProjectUtil.GetComponentFromObj<UILabel>(targetObjy, "num_lv").text = ProjectUtil.GetComponentFromObj<UILabel>(slot, "num_lv").text;
		
        mPvpMatTmp = new List<long>();
		setPvpLvupInfo(0);
        SoundManager.Play("srb_se_click", false, null, false);
	}

	private void ClickPvpLvupOk()
	{
        if (!btnOK1() || !btnOK2())
            return;
        switch (mMode)
        {
			case MODE.PVPLVUP:
		        // Level-up confirm needs a base card, at least one material and a chosen slot; if
		        // any is missing nothing opens.
		        if (mPvpBaseNo <= 0 || mPvpMatNo.Count <= 0)
		            break;
		        if (mPvpLvupSlot <= 0)
		            break;

				// A value of 1 means the confirm window is pending; the confirm OK and cancel
				// handlers act only on that value.
				mPvpLvupConfirm = 1;
				Transform afterSlot = ProjectUtil.findObj(mScnPwrupPvpLvupAf.transform, "MikoCard_ArtSlot_After");

				// The before and after levels are taken from the preview labels that
				// ClickPvpLvupSlot and setPvpLvupInfo filled.
				ProjectUtil.GetComponentFromObj<UILabel>(mWinLvupPvp.transform, "num_befor").text    = ProjectUtil.GetComponentFromObj<UILabel>(afterSlot, "num_lv").text;			//進化前のレベル
				ProjectUtil.GetComponentFromObj<UILabel>(mWinLvupPvp.transform, "num_after").text    = ProjectUtil.GetComponentFromObj<UILabel>(afterSlot, "num_lv_after").text;			//進化後のレベル
				ProjectUtil.GetComponentFromObj<UILabel>(mWinLvupPvp.transform, "num_goldbefor").text    = DataManager.GetUserData().gold.ToString();	//進化前の所持金
				// The cost is read back by parsing the preview's num_goldafter label, and the
				// window shows gold minus that cost, e.g. 10000 - 1500 = 8500.
				int ii = int.Parse(ProjectUtil.GetComponentFromObj<UILabel>(mScnPwrupPvpLvupAf.transform, "num_goldafter").text);
				ProjectUtil.GetComponentFromObj<UILabel>(mWinLvupPvp.transform, "num_goldafter").text    = (DataManager.GetUserData().gold-ii).ToString();	//進化後の所持金

				{					
					//特別なカードの計算
					int[] nss = new int[5];
					// Counts the selected material cards by rarelity. Index 0..4 feeds the c, uc,
					// r, sr and ssr labels, so a rarelity outside 0..4 would throw.
					foreach (var kvp in mPvpList)
					{
						if (kvp.Value.user == null || kvp.Value.data == null)
							continue;
		                // A card is counted only if its dbid is in mPvpMatNo; every entry of
		                // mPvpList is checked this way.
		                if (!mPvpMatNo.Contains(kvp.Value.user.dbid))
		                    continue;
						nss[(int)kvp.Value.data.rarelity]++;
					}
					ProjectUtil.GetComponentFromObj<UILabel>(mWinLvupPvp.transform, "num_card_ssr").text    = nss[4].ToString();
					ProjectUtil.GetComponentFromObj<UILabel>(mWinLvupPvp.transform, "num_card_sr").text     = nss[3].ToString();
					ProjectUtil.GetComponentFromObj<UILabel>(mWinLvupPvp.transform, "num_card_r").text      = nss[2].ToString();
					ProjectUtil.GetComponentFromObj<UILabel>(mWinLvupPvp.transform, "num_card_uc").text     = nss[1].ToString();
					ProjectUtil.GetComponentFromObj<UILabel>(mWinLvupPvp.transform, "num_card_c").text      = nss[0].ToString();
				}

		        SoundManager.Play("srb_se_click", false, null, false);
		        break;
            default:
                break;
        }
    }

	private void ClickPvpLvupCancel()
	{
        if (!btnOK1() || !btnOK2())
            return;
        switch (mMode)
        {
            case MODE.PVPLVUP:
                // Goes back to TOP2; the base, slot and material fields are left as they are.
                mMode = MODE.TOP2;
                SoundManager.Play("srb_se_click", false, null, false);
                break;
            default:
                break;
        }
	}

	// 吸収スロット選択
	private void ClickPvpTakeSlot(GameObject obj)
	{
        if (!btnOK1() || !btnOK2())
            return;
		if (mMode != MODE.PVPTAKE)
			return;

		// 非アクティブなスロットは選択不可
		if (!obj.transform.parent.gameObject.activeSelf)
			return;

		// In the slot's object name, the first character picks the side (0 is left, anything else
		// right) and the second is the slot number m. The characters from index 3 on are parsed as
		// the card's id.
		int n = obj.name[0] - '0';
		int m = obj.name[1] - '0';
		// 左スロット
		if (n == 0)
		{
			// When a right slot is already chosen, its card id is found and every left slot
			// MikoCard_ArtSlot1, 2, ... is scanned until findObj returns null. If a left slot
			// holds that id while the tapped one does not, the left choice is refused.
			bool ok = true;
			// 左選択されているカードと同じオブジェクトの場合は対象外
			if (mPvpTakeSlotR > 0)
			{
				int targetId = 0;
				// 選択オブジェクト
				Transform slotObj = ProjectUtil.findObj( mScnPwrupPvpTakeR, "MikoCard_ArtSlot" + mPvpTakeSlotR );
				// The id is read only when the slot has exactly one child; otherwise targetId
				// stays 0.
				if( slotObj != null && slotObj.childCount == 1 ){
					targetId = int.Parse(slotObj.GetChild(0).name.Substring(3));
				}

				// クリックされた対象objから、プラス文字を除去しパース(int)
				if (int.Parse(obj.name.Substring(3)) != targetId)
				{
					for (int j = 1; ; j++)
					{
						Transform o = ProjectUtil.findObj(mScnPwrupPvpTakeL, "MikoCard_ArtSlot" + j );
						if (o == null)
							break;
						if (o.childCount == 1 && int.Parse(o.GetChild(0).name.Substring(3)) == targetId) {
							ok = false;
							break;
						}
					}
				}
			}

			if (ok == true)
				mPvpTakeSlotL = m;
		}
		// 右スロット
		else
		{
			// カード選択されて、技選択されている
			if (ProjectUtil.GetComponentFromObj<UISprite>(obj, "icon_srot").spriteName == "art_act")
			{
				bool ok = true;
				// 右選択されているカードと同じオブジェクトの場合は対象外
				if (mPvpTakeSlotL > 0)
				{
					int targetId = 0;
					// Mirrors the left-side check: it finds the chosen left slot's id, and if the
					// tapped id differs, it scans the left slots for the tapped id and refuses the
					// choice on a match.
					Transform slotObj = ProjectUtil.findObj( mScnPwrupPvpTakeL, "MikoCard_ArtSlot" + mPvpTakeSlotL );
					// 選択されているカードのオブジェクトの取得
					if( slotObj != null && slotObj.childCount == 1 ){
						targetId = int.Parse(slotObj.GetChild(0).name.Substring(3));
					}
					int clickedId = int.Parse(obj.name.Substring(3));
					if (clickedId != targetId)
					{
						for (int j = 1; ; j++)
						{
							Transform o = ProjectUtil.findObj(mScnPwrupPvpTakeL, "MikoCard_ArtSlot" + j );
							if (o == null)
								break;
							if (o.childCount == 1 && int.Parse(o.GetChild(0).name.Substring(3)) == clickedId) {
								ok = false;
								break;
							}
						}
					}
				}

				if (ok == true)
					mPvpTakeSlotR = m;
			}
		}
        // The click sound plays even when the choice was refused.
        SoundManager.Play("srb_se_click", false, null, false);
	}

	private void ClickPvpTakeOk()
	{
        if (!btnOK1() || !btnOK2())
            return;
        switch (mMode)
        {
			case MODE.PVPTAKE:
		        // Take confirm needs a base, at least one material, and both a left and a right
		        // slot.
		        if (mPvpBaseNo <= 0 || mPvpMatNo.Count <= 0)
		            break;
		        if (mPvpTakeSlotL <= 0 || mPvpTakeSlotR <= 0)
		            break;

				mPvpTakeConfirm = 1;
				{
					Transform tmp;
					// left
					tmp = ProjectUtil.findObj(mScnPwrupPvpTakeL, "MikoCard_ArtSlot" + mPvpTakeSlotL );
					if (tmp != null && tmp.childCount == 1)
						tmp = tmp.GetChild(0);
					else
						tmp = null;
					Transform o = ProjectUtil.findObj(ProjectUtil.findObj(mWinTakePvp.transform, "befor_all"), "MikoCard_ArtSlot");
					//スロットが選択されており、技アクティブ状態か判定
					if (tmp == null)
					{
						o.gameObject.SetActive(false);		//対象技Noがセットされていない場合はオブジェクト非表示
					}
					else
					{
						o.gameObject.SetActive(true);		//技x2状態の場合(技選択状態)

						// Copies colour, icon, name with its gradient, level, next value and gauge
						// fill. The active flags of num_lv, num_next and img_expgage are copied
						// too, so hidden parts stay hidden.
						ProjectUtil.GetComponentFromObj<UISprite>(o, "Art").color = ProjectUtil.GetComponentFromObj<UISprite>(tmp, "Art").color;
						ProjectUtil.GetComponentFromObj<UISprite>(o, "icon_srot").spriteName = ProjectUtil.GetComponentFromObj<UISprite>(tmp, "icon_srot").spriteName;

						UILabel o2 = ProjectUtil.GetComponentFromObj<UILabel>(o, "txt_art_name");
						UILabel o0 = ProjectUtil.GetComponentFromObj<UILabel>(tmp, "txt_art_name");
						o2.text = o0.text;
						o2.color = o0.color;
						o2.gradientTop = o0.gradientTop;
						o2.gradientBottom = o0.gradientBottom;

						ProjectUtil.GetComponentFromObj<UILabel>(o, "num_lv").text = ProjectUtil.GetComponentFromObj<UILabel>(tmp, "num_lv").text;
						ProjectUtil.GetComponentFromObj<UILabel>(o, "num_next").text = ProjectUtil.GetComponentFromObj<UILabel>(tmp, "num_next").text;
						ProjectUtil.GetComponentFromObj<UISprite>(o, "img_expgage").fillAmount = ProjectUtil.GetComponentFromObj<UISprite>(tmp, "img_expgage").fillAmount;
            // ゲージフレーム以下のオブジェクトのアクティブステータスを同期させる
						((GameObject)(ProjectUtil.findObj(o, "num_lv")).gameObject).SetActive(((GameObject)(ProjectUtil.findObj(tmp, "num_lv")).gameObject).activeSelf);
						((GameObject)(ProjectUtil.findObj(o, "num_next")).gameObject).SetActive(((GameObject)(ProjectUtil.findObj(tmp, "num_next")).gameObject).activeSelf);
						((GameObject)(ProjectUtil.findObj(o, "img_expgage")).gameObject).SetActive(((GameObject)(ProjectUtil.findObj(tmp, "img_expgage")).gameObject).activeSelf);
					}
					//right
					tmp = ProjectUtil.findObj(this.mScnPwrupPvpTakeR, "MikoCard_ArtSlot" + mPvpTakeSlotR );
					if (tmp != null && tmp.childCount == 1)
						tmp = tmp.GetChild(0);
					else
						tmp = null;
					// The right slot goes into "after_all" the same way, but without colour,
					// gradient or active-flag syncing.
					o = ProjectUtil.findObj(ProjectUtil.findObj(mWinTakePvp.transform, "after_all"), "MikoCard_ArtSlot");
					if (tmp == null)
					{
						o.gameObject.SetActive(false);
					}
					else
					{
						o.gameObject.SetActive(true);
						ProjectUtil.GetComponentFromObj<UISprite>(o, "icon_srot").spriteName = ProjectUtil.GetComponentFromObj<UISprite>(tmp, "icon_srot").spriteName;
						ProjectUtil.GetComponentFromObj<UILabel>(o, "txt_art_name").text = ProjectUtil.GetComponentFromObj<UILabel>(tmp, "txt_art_name").text;
						ProjectUtil.GetComponentFromObj<UILabel>(o, "num_lv").text = ProjectUtil.GetComponentFromObj<UILabel>(tmp, "num_lv").text;
						ProjectUtil.GetComponentFromObj<UILabel>(o, "num_next").text = ProjectUtil.GetComponentFromObj<UILabel>(tmp, "num_next").text;
						ProjectUtil.GetComponentFromObj<UISprite>(o, "img_expgage").fillAmount = ProjectUtil.GetComponentFromObj<UISprite>(tmp, "img_expgage").fillAmount;
					}
				}

				//結果報告ユーザー情報
		        mWinTakePvpIconBf.info		= mPvpList[mPvpBaseNo].user;
				// Only the first material's user is shown as the "after" icon.
				mWinTakePvpIconAf.info		= mPvpMatNo.Count > 0 ? mPvpList[mPvpMatNo[0]].user : null;

				SoundManager.Play("srb_se_click", false, null, false);
			    break;
            default:
                break;
        }
    }

	private void ClickPvpPwrupOk()
	{
        if (!btnOK1() || !btnOK2())
            return;
        switch (mMode)
        {
			case MODE.PVPPWRUP:
		        if (mPvpBaseNo <= 0 || mPvpMatNo.Count <= 0)
		            break;

				mPvpPwrupConfirm = 1;

				ProjectUtil.GetComponentFromObj<UILabel>(mWinPwrupPvp.transform, "num_befor").text = ProjectUtil.GetComponentFromObj<UILabel>(mScnPwrupPvpPwrup, "num_befor").text;
				ProjectUtil.GetComponentFromObj<UILabel>(mWinPwrupPvp.transform, "num_after").text = ProjectUtil.GetComponentFromObj<UILabel>(mScnPwrupPvpPwrup, "num_after").text;

				ProjectUtil.GetComponentFromObj<UILabel>(mWinPwrupPvp.transform, "num_goldbefor").text = DataManager.GetUserData().gold.ToString();				//容量前のお金
				int ii = int.Parse(ProjectUtil.GetComponentFromObj<UILabel>(mScnPwrupPvpPwrup, "num_goldafter").text);
				ProjectUtil.GetComponentFromObj<UILabel>(mWinPwrupPvp.transform, "num_goldafter").text = (DataManager.GetUserData().gold-ii).ToString();		//容量続行後のお金

				SoundManager.Play("srb_se_click", false, null, false);
			    break;
            default:
                break;
        }
    }

	private void ClickPvpLvupConfirmOk()
	{
		// Confirm acts only on state 1 and checks the inputs again. If they are invalid the window
		// closes (0); if valid the state becomes 2 and the request is sent. The decide sound plays
		// in both cases.
		if (mPvpLvupConfirm == 1)
		{
	        if (mPvpBaseNo <= 0 || mPvpMatNo.Count <= 0 || mPvpLvupSlot <= 0)
	        {
				mPvpLvupConfirm = 0;
	        }
	        else
	        {
				mPvpLvupConfirm = 2;
				// The slot is sent 0-based, e.g. slot 1 becomes 0, together with the whole
				// material list.
				DataManager.GetPvpMediumManager().RequestActionRainForceAbility(mPvpBaseNo, mPvpLvupSlot - 1, mPvpMatNo);
	        }
	        SoundManager.Play("srb_se_decide", false, null, false);
		}
	}

	private void ClickPvpLvupConfirmCancel()
	{
		// Cancel works only while the window is pending (1); after the request (2) it does
		// nothing.
		if (mPvpLvupConfirm == 1)
		{
			mPvpLvupConfirm = 0;
            SoundManager.Play("srb_se_cancel", false, null, false);
		}
	}

	private void ClickPvpTakeConfirmOk()
	{
		if (mPvpTakeConfirm == 1)
		{
	        if (mPvpBaseNo <= 0 || mPvpMatNo.Count <= 0 || mPvpTakeSlotL <= 0 || mPvpTakeSlotR <= 0)
	        {
				mPvpTakeConfirm = 0;
	        }
	        else
	        {
				mPvpTakeConfirm = 2;
				// The result icon is set to the first material's user before the request is sent.
				// Only mPvpMatNo[0] takes part in the move, with both slots sent 0-based.
				mScnResultPvpTakeIcon.info = mPvpList[mPvpMatNo[0]].user;
				DataManager.GetPvpMediumManager().RequestActionMoveAbility(mPvpBaseNo, mPvpTakeSlotL - 1, mPvpMatNo[0], mPvpTakeSlotR - 1);
	        }
	        SoundManager.Play("srb_se_decide", false, null, false);
		}
	}

	private void ClickPvpTakeConfirmCancel()
	{
		// Unlike the level-up and power-up cancels, this resets any positive state, including 2.
		if (mPvpTakeConfirm > 0)
		{
			mPvpTakeConfirm = 0;
            SoundManager.Play("srb_se_cancel", false, null, false);
		}
	}

	private void ClickPvpPwrupConfirmOk()
	{
		if (mPvpPwrupConfirm == 1)
		{
	        if (mPvpBaseNo <= 0 || mPvpMatNo.Count <= 0)
	        {
				mPvpPwrupConfirm = 0;
	        }
	        else
	        {
				mPvpPwrupConfirm = 2;
				{
					// Before the request, the result animation's "befor" panel is filled with the
					// base card's current soul arts, so it shows the values from before the
					// power-up. If "befor" has exactly one child, that child is the panel used.
					Transform o = ProjectUtil.findObj(((Transform)mAnmResultPvpPwrup.transform), "befor");
					if (o.childCount == 1)
						o = o.GetChild(0);
					if (mPvpList[mPvpBaseNo].data == null || mPvpList[mPvpBaseNo].user == null)
						o.gameObject.SetActive(false);
					else
					{
						o.gameObject.SetActive(true);
						var data = mPvpList[mPvpBaseNo].data.pvpSoulArts;
						int lv = mPvpList[mPvpBaseNo].user.soulArtsLevel;
						// A skill object is fetched to read its SoulArtsParameter components; it
						// is destroyed once the labels and icons are set.
						GameObject skill = CharBattleUtil.GetSkill(data.actionObjectName);
						SoulArtsParameter[] parameters = skill == null ? null : skill.GetComponents<SoulArtsParameter>();
						ProjectUtil.GetComponentFromObj<UILabel>(o, "txt_mikoart_name").text = data.actionName;
						ProjectUtil.GetComponentFromObj<UILabel>(o, "txt_info").text = SceneHeroInfo.soulartsSklMsg(data.actionText, parameters, lv);
						// PadLeft(2) right-aligns one-digit values, e.g. 5 becomes " 5". A
						// negative cost is shown as "ALL".
						ProjectUtil.GetComponentFromObj<UILabel>(o, "num_lv").text = lv.ToString().PadLeft(2);
						ProjectUtil.GetComponentFromObj<UILabel>(o, "num_cost").text = data.cost < 0 ? "ALL" : data.cost.ToString().PadLeft(2);
						UISprite imgAtc = ProjectUtil.GetComponentFromObj<UISprite>(o, "img_atc");
						UISprite imgArt = ProjectUtil.GetComponentFromObj<UISprite>(o, "img_art");
						if (parameters == null || parameters.Length <= 0)
						{
							// With no parameters, both icons get a null sprite name.
							imgAtc.spriteName = null;
							imgArt.spriteName = null;
						}
						else
						{
							imgAtc.spriteName = string.Empty;
							// Keeps the last non-empty skill type name, but stops at the first one
							// containing "atack". If every name is empty, the sprite name stays
							// the empty string.
							for (int j = 0; j < parameters.Length; j++)
							{
								string skillTypeName = parameters[j].GetSkillTypeName();
								if (string.IsNullOrEmpty(skillTypeName))
									continue;
								imgAtc.spriteName = skillTypeName;
								if (imgAtc.spriteName.Contains("atack"))
									break;
							}
							// The icon name is built from the last five characters, e.g.
							// "xx_atack" gives "icon_skillkind_atack"; names shorter than five
							// characters are used as they are.
							if (imgAtc.spriteName.Length >= 5)
								imgAtc.spriteName = "icon_skillkind_" + imgAtc.spriteName.Substring(imgAtc.spriteName.Length - 5);
							// The art icon always comes from the first parameter.
							imgArt.spriteName = parameters[0].GetSkillIconName();
						}
						if (skill != null)
							Object.Destroy(skill);
					}
				}
				DataManager.GetPvpMediumManager().RequestActionRainForceSoularts(mPvpBaseNo, mPvpMatNo);
	        }
	        SoundManager.Play("srb_se_decide", false, null, false);
		}
	}

	private void ClickPvpPwrupConfirmCancel()
	{
		if (mPvpPwrupConfirm == 1)
		{
			mPvpPwrupConfirm = 0;
            SoundManager.Play("srb_se_cancel", false, null, false);
		}
	}

	private void ClickPvpResultLvupOk()
	{
		// Counts only once the result animation is looping (true when the pattern has ended, per
		// the comment below) and mPvpAuth is positive. It then increments mPvpAuth, the step
		// counter the skip handler also reads.
		if (mMode == MODE.PVPLVUPRSLT && mPvpAuth > 0 && mAnmResultPvpLvup.playLoop)
		{
			++mPvpAuth;
            SoundManager.Play("srb_se_click", false, null, false);
		}
	}

	private void ClickPvpResultTakeOk()
	{
		if (mMode == MODE.PVPTAKERSLT && mPvpAuth > 0 && mAnmResultPvpTake.playLoop)
		{
			++mPvpAuth;
            SoundManager.Play("srb_se_click", false, null, false);		
		}
	}

	private void ClickPvpResultPwrupOk()
	{
		if (mMode == MODE.PVPPWRUPRSLT && mPvpAuth > 0 && mAnmResultPvpPwrup.playLoop)
		{
			++mPvpAuth;
			SoundManager.Play("srb_se_click", false, null, false);
		}
	}

	private void ClickPvpResultSkip(GameObject obj)
	{
		// Skip works only at step 1. It jumps both result animations to 4.5 if they are still
		// before 4 and not looping, and stops the result sound.
		if (mPvpAuth == 1)
		{
			if (mMode == MODE.PVPLVUPRSLT)
			{
				// Level-up also needs the third animation's in-time under 1. If its out-time is
				// over 1, that animation jumps to its out-time.
				if (!mAnmResultPvpLvup.playLoop && mAnmResultPvpLvup.playTime < 4f && mAnmResultPvpLvup3.playInTime < 1f)
				{
					mAnmResultPvpLvup2.playTime = mAnmResultPvpLvup.playTime = 4.5f;
					if (mAnmResultPvpLvup3.playOutTime > 1f)
						mAnmResultPvpLvup3.playTime = mAnmResultPvpLvup3.playOutTime;
					SoundManager.Stop(mPvpRsltSE);
				}
			}
			else if (mMode == MODE.PVPTAKERSLT)
			{
				if (!mAnmResultPvpTake.playLoop && mAnmResultPvpTake.playTime < 4f)
				{
					mAnmResultPvpTake2.playTime = mAnmResultPvpTake.playTime = 4.5f;
					SoundManager.Stop(mPvpRsltSE);
				}
			}
			else if (mMode == MODE.PVPPWRUPRSLT)
			{
				if (!mAnmResultPvpPwrup.playLoop && mAnmResultPvpPwrup.playTime < 4f)		//.playLoop(アニメパターンが終了でtrue)
				{
					mAnmResultPvpPwrup2.playTime = mAnmResultPvpPwrup.playTime = 4.5f;
					SoundManager.Stop(mPvpRsltSE);
				}
			}
		}
	}

	private void ClickPvpSaleSel()
	{
        if (!btnOK1() || !btnOK2())
            return;
        switch (mMode)
        {
			case MODE.PVPSALE:
	            mMode = MODE.PVPSALESEL;
	            // clearFlag is called as the sale selection starts; the same call runs when a sale
	            // result is closed.
	            clearFlag();
				SoundManager.Play("srb_se_click", false, null, false);
				break;
            default:
                break;
        }
	}

	private void ClickPvpSaleOk()
	{
        if (!btnOK1() || !btnOK2())
            return;
        switch (mMode)
        {
			case MODE.PVPSALESEL:
	            // Sale needs at least one selected card but no base card.
	            if (mPvpMatNo.Count <= 0)
	                break;

				mPvpSaleConfirm = 1;
				//売却金額
				int[] nm = new int[5];
				int[] nc = new int[5];
				{
					UserPvpMediumManager m = DataManager.GetPvpMediumManager();
					foreach (var kvp in mPvpList)
					{
						if (kvp.Value.user == null || kvp.Value.data == null)
							continue;
		                if (!mPvpMatNo.Contains(kvp.Value.user.dbid))
		                    continue;

						var rar = m.GetPvpMediumRarity(kvp.Value.data.rarelity);
						++nm[(int)kvp.Value.data.rarelity];
						nc[(int)kvp.Value.data.rarelity] += rar.selPrice;
					}
				}
				ProjectUtil.GetComponentFromObj<UILabel>(mScnSalePvpConfirm, "num_item").text = DataManager.GetUserData().gold.ToString();
				ProjectUtil.GetComponentFromObj<UILabel>(ProjectUtil.findObj(mScnSalePvpConfirm.transform, "bar_ssr"), "num_gold").text = nc[4].ToString();
				ProjectUtil.GetComponentFromObj<UILabel>(mScnSalePvpConfirm, "num_card_ssr").text = nm[4].ToString() + "枚";
				ProjectUtil.GetComponentFromObj<UILabel>(ProjectUtil.findObj(mScnSalePvpConfirm.transform, "bar_sr"), "num_gold").text = nc[3].ToString();
				ProjectUtil.GetComponentFromObj<UILabel>(mScnSalePvpConfirm, "num_card_sr").text = nm[3].ToString() + "枚";
				ProjectUtil.GetComponentFromObj<UILabel>(ProjectUtil.findObj(mScnSalePvpConfirm.transform, "bar_r"), "num_gold").text = nc[2].ToString();
				ProjectUtil.GetComponentFromObj<UILabel>(mScnSalePvpConfirm, "num_card_r").text = nm[2].ToString() + "枚";
				ProjectUtil.GetComponentFromObj<UILabel>(ProjectUtil.findObj(mScnSalePvpConfirm.transform, "bar_uc"), "num_gold").text = nc[1].ToString();
				ProjectUtil.GetComponentFromObj<UILabel>(mScnSalePvpConfirm, "num_card_uc").text = nm[1].ToString() + "枚";
				ProjectUtil.GetComponentFromObj<UILabel>(ProjectUtil.findObj(mScnSalePvpConfirm.transform, "bar_c"), "num_gold").text = nc[0].ToString();
				ProjectUtil.GetComponentFromObj<UILabel>(mScnSalePvpConfirm, "num_card_c").text = nm[0].ToString() + "枚";

		        SoundManager.Play("srb_se_click", false, null, false);
	            break;
            default:
                break;
        }
	}

	private void ClickPvpSaleCancel()
	{
        if (!btnOK1() || !btnOK2())
            return;
        switch (mMode)
        {
			case MODE.PVPSALESEL:
	            // Returns to browsing without clearing mPvpMatNo.
	            mMode = MODE.PVPSALE;
	            SoundManager.Play("srb_se_click", false, null, false);
	            break;
            default:
                break;
        }
	}

	private void ClickPvpSaleConfirmOk()
	{
		if (mPvpSaleConfirm == 1)
		{
	        if (mPvpMatNo.Count <= 0) {
				mPvpSaleConfirm = 0;
			}
			else {
				mPvpSaleConfirm = 2;
	            // The whole selected list is sent in one sell request.
	            DataManager.GetPvpMediumManager().RequestActionSell(mPvpMatNo);
			}
	        SoundManager.Play("srb_se_decide", false, null, false);
		}
	}

	private void ClickPvpSaleConfirmCancel()
	{
		if (mPvpSaleConfirm == 1)
		{
			mPvpSaleConfirm = 0;
            SoundManager.Play("srb_se_cancel", false, null, false);
		}
	}

	private void ClickPvpSaleResultOk()
	{
		// Acts only in state 3, which differs from pending (1) and sent (2). It then resets to 0,
		// returns to PVPSALE and calls clearFlag.
		if (mPvpSaleConfirm == 3)
		{
			mPvpSaleConfirm = 0;
	        mMode = MODE.PVPSALE;
	        clearFlag();
            SoundManager.Play("srb_se_click", false, null, false);
		}
	}

	private void ClickSortFilterPvp(NGUIToggle tgl)
	{
        // Filter taps check only btnOK1.
        if (!btnOK1())
            return;
		bool flag = !tgl.get();
		// The enum member name is read from index 11 of the toggle's object name. Enum.Parse
		// throws if it matches no FILTER_PVP member.
		var idx = (FILTER_PVP)(int)System.Enum.Parse(typeof(FILTER_PVP), ((GameObject)tgl.gameObject).name.Substring(11));
		int msk = filterMaskPvp(idx);
        // Clears this filter's bits and sets them again only when turning on, so other filters
        // keep their bits. For example, 0b0110 with mask 0b0010 turned off gives 0b0100.
        DataManager.PvpFilter &= ~msk;
        if (flag) DataManager.PvpFilter |= msk;
        mSortPvp = true;
		tgl.set(flag);
        SoundManager.Play("srb_se_click", false, null, false);
	}

	private void ClickSortFilterPvpReset()
	{
        if (!btnOK1())
            return;
        // Clears every filter bit at once and asks for a re-sort; the toggle visuals are not
        // changed here.
        DataManager.PvpFilter = 0;
        mSortPvp = true;
        SoundManager.Play("srb_se_cancel", false, null, false);
	}

}
