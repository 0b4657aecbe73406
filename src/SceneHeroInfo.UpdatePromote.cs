/*
 * Runs the promote features of the hero info screen. SetInfoPromoteAllCost prices each row of the
 * use-all list in gold or stone and fills mPromoteUseAll and mPromoteStone. setPromoteExtra draws
 * one extra-stat icon. updatePromote advances the whole flow by one step per call. updatePromote
 * first settles the stone-purchase dialog, then sends queued mPromoteReq items through
 * DataManager.SetPromoteItem and moves them to mPromoteDone. Extra-stat gains run through the
 * mInfoPromoteEx stages -1, -2, -3 and below, and item releases run through mPromoteStep RELEASE,
 * AUTH, INFO or CONT, REBIRTH and back to NONE, each stage waiting for its effects to stop.
 */
using UnityEngine;
using System.Collections.Generic;

public partial class SceneHeroInfo : AbstractScene
{
	/// <summary>
	/// Rebuilds the use-all list for gold (stone false) or stone (stone true). It rebuilds
	/// mPromoteUseAll, the row types that will be used, and mPromoteStone, the total stone cost, so
	/// both must be current before the confirm window acts on them.
	/// </summary>
	private void SetInfoPromoteAllCost(bool stone)
	{
		string stoneSpr = stone ? "icon_eireiseki" : "icon_gold";

		// These are running balances: each row that is taken lowers them, so later rows are judged
		// against what is left after earlier rows.
		int own = DataManager.GetUserData().gold;
		int own2 = DataManager.GetUserData().GetHeroStone();

		mPromoteUseAll.Clear();
		mPromoteStone = 0;
		foreach(Transform tmp in mHeroInfoWinUseAllList.transform)
		{
			// The row's GameObject name must start with a digit, and that digit indexes
			// mPromoteAllCost. Index 0 of each cost list is read in gold mode and index 1 in stone
			// mode.
			int type = tmp.name[0] - '0';
			List<int> cost = mPromoteAllCost[type];

			ProjectUtil.findObj(tmp, "txt_info_nouse").gameObject.SetActive(stone);
			ProjectUtil.findObj(tmp, "ItemInfo").gameObject.SetActive(false);
			UILabel capLabel = ProjectUtil.GetComponentFromObj<UILabel>(tmp, "txt_caution");
			capLabel.gameObject.SetActive(!stone);

			// A row is usable only if its caution label is empty. Stone mode overrides this below.
			bool usable = string.IsNullOrEmpty(capLabel.text);
			UILabel useLabel = ProjectUtil.GetComponentFromObj<UILabel>(tmp, "gold_use");
			ProjectUtil.GetComponentFromObj<UISprite>(useLabel.transform, "icon_gold").spriteName = stoneSpr;
			useLabel.text = string.Empty;
			if(stone)
			{
				// In stone mode every row counts as usable and is always charged. A shortfall only
				// turns the number red, and own2 may go negative.
				if(own2 < cost[1])
				{
					useLabel.text += "[ff0000ff]";
				}

				// Example: 100 stones and row costs 30 then 80 give own2 70 then -10, with
				// mPromoteStone 110.
				own2 -= cost[1];
				mPromoteStone += cost[1];
				usable = true;
			}
			else
			{
				// In gold mode a row that costs more than the remaining gold is marked red and
				// dropped. A row that is affordable but has a caution text is dropped without
				// being charged.
				if(own < cost[0])
				{
					useLabel.text += "[ff0000ff]";
					usable = false;
				}
				else if(usable)
				{
					// Example: 1000 gold and costs 600 then 500 take the first row (own 400) and
					// reject the second, because 400 < 500.
					own -= cost[0];
				}
			}
			useLabel.text += cost[stone ? 1 : 0];

			if(usable)
			{
				mPromoteUseAll.Add(type);
			}

			ProjectUtil.findObj(tmp, "Disable").gameObject.SetActive(!usable);
			// Toggles the optional small icons 01 to 04 and stops at the first one that the row
			// does not have.
			for(int i = 1; i < 5; ++i)
			{
				Transform disable = ProjectUtil.findObj(tmp, "HeroInfo_Itemuse_small0" + i);
				if(disable == null) break;

				disable.gameObject.SetActive(!stone);
			}
		}

		// In stone mode own2 + mPromoteStone restores the starting stone count (10 + 110 = 100 in
		// the example above). It is shown in red when the stones ran out.
		mHeroInfoWinUseAllOwn.text = (own2 < 0 ? "[ff0000ff]" : string.Empty) + (stone ? own2 + mPromoteStone : DataManager.GetUserData().gold);
		// Gold need is the starting gold minus what is left, which equals the sum of the rows
		// taken (600 in the gold example).
		mHeroInfoWinUseAllNeed.text = (stone ? mPromoteStone : (DataManager.GetUserData().gold - own)).ToString();
		ProjectUtil.GetComponentFromObj<UILabel>(mHeroInfoWinUseAllConfirm.transform, "num_own").text = mHeroInfoWinUseAllOwn.text;
		ProjectUtil.GetComponentFromObj<UILabel>(mHeroInfoWinUseAllConfirm.transform, "num_use").text = mHeroInfoWinUseAllNeed.text;
		ProjectUtil.GetComponentFromObj<UISprite>(mHeroInfoWinUseAllOwn.transform.parent, "icon_gold").spriteName = stoneSpr;
		ProjectUtil.GetComponentFromObj<UISprite>(mBtnInfoWinUseAll.transform, "icon_gold").spriteName = stoneSpr;
		ProjectUtil.GetComponentFromObj<UISprite>(mHeroInfoWinUseAllConfirm.transform, "itemicon").spriteName = stoneSpr;
		mHeroInfoWinUseAllCurrent.text = mPromoteUseAll.Count.ToString();
		// The use-all button works only when at least one row was taken.
		mBtnInfoWinUseAll.isEnabled = mPromoteUseAll.Count > 0;
	}

	/// <summary>
	/// Draws one extra-stat icon from the value before the gain (now), its cap (max), the all-extra
	/// bonus (bns), the gain (add) and whether all stats are complete (full). An add of -1 is used
	/// by callers for the max and complete phases.
	/// </summary>
	private void setPromoteExtra(Transform tmp, int now, int max, int bns, int add, bool full, bool own)
	{
		UILabel status = ProjectUtil.GetComponentFromObj<UILabel>(tmp, "num_status");
		int val = now;
		// There are three text states. full shows max + bns. A reached cap shows max in green.
		// Otherwise the label shows progress including add.
		if(full)
		{
			status.text = "+" + (max + bns);
			status.color = ProjectUtil.GetColorFromInt(220, 255, 3, 255);
		}
		else if(now >= max)
		{
			status.text = "+" + max;
			status.color = ProjectUtil.GetColorFromInt(0, 255, 0, 255);
		}
		else
		{
			// Example: now 3, max 10, add 2 shows "+5/10" and fills the gauge to 0.5.
			if(add > 0)
			{
				val += add;
			}
			status.text = "+" + val + "/" + max;
			status.color = ProjectUtil.GetColorFromInt(255, 255, 255, 255);
		}

		UISprite gage = ProjectUtil.GetComponentFromObj<UISprite>(tmp, "gage");
		// In the full and capped states val stays equal to now. A max of zero gives an empty gauge
		// instead of dividing by zero.
		gage.fillAmount = max > 0 ? ((float)val / (float)max) : 0;
		gage.spriteName = now < max ? "rebirth_extra_gage_gage" : "rebirth_extra_gage_gage_act";
		UISprite bg = tmp.GetComponent<UISprite>();
		// Switches the background sprite between its _nor_ and _act_ variants by name. The sprite
		// name must contain one of those markers.
		bg.spriteName = now < max ? bg.spriteName.Replace("_act_", "_nor_") : bg.spriteName.Replace("_nor_", "_act_");
		// The small gain label shows "+add" for a gain, shows the bonus in the full state, and is
		// empty otherwise.
		ProjectUtil.GetComponentFromObj<UILabel>(tmp, "num_up").text = add > 0 ? "+" + add : (add < 0 && full) ? "+" + bns : string.Empty;
		AEAuth3.NGUIAEImage eff = ProjectUtil.GetComponentFromObj<AEAuth3.NGUIAEImage>(tmp, "Auth_Eff");
		// A negative add picks the full clip or the max clip; otherwise the increase clip is used.
		eff.sourceClip = add < 0 ? (full ? mClipPromoteExFull : mClipPromoteExMax) : mClipPromoteExUp;
		eff.gameObject.SetActive(true);
		eff.autoPlay = true;
		eff.playLoop = false;
		eff.playOutTime = eff.duration;
		// With add 0, playback starts at the clip's end. Otherwise it plays from the start.
		eff.playTime = eff.playInTime = (add == 0 ? eff.playOutTime : 0);
		// The badge shows only when checkExtra reports true and the stat is still below its cap.
		ProjectUtil.findObj(tmp, "Auth_badge").gameObject.SetActive(own && (now < max));
	}

	/// <summary>
	/// Each call performs at most one stage of the promote flow. Some branches return early so that
	/// later stages wait.
	/// </summary>
	private void updatePromote()
	{
		// A positive mInfoPromoteBuy means the yes/no dialog is open. Closing it or pressing NO
		// resets it to 0. YES sets it to -1 and opens the stone window; in both cases the dialog
		// contents are then cleared.
		if(mInfoPromoteBuy > 0)
		{
			if(!CmnWindow.GetInstance().isActive() || CmnWindow.GetInstance().BtnNO)
			{
				mInfoPromoteBuy = 0;
			}
			else if(CmnWindow.GetInstance().BtnYES)
			{
				mInfoPromoteBuy = -1;
				CmnWindow.GetInstance().SetEireiWindow(true, false);
			}

			if(mInfoPromoteBuy <= 0)
			{
				CmnWindow.GetInstance().SetWindowContents(false, "null_title", "null_text", CmnWindow.BUTTON_TYPE.BUTTON_TYPE_YES_NO);
			}
		}
		else if(mInfoPromoteBuy < 0 && !CmnWindow.GetInstance().isActive())
		{
			// This runs once the stone window has closed after YES. It recalculates the costs in
			// stone mode for the use-all list or for the single-item view.
			if(mInfoPromoteAll > 0)
			{
				SetInfoPromoteAllCost(true);
			}
			else
			{
				SetInfoPromoteCost(true);
			}

			mInfoPromoteBuy = 0;
		}

		// While any item-use window is open, nothing below runs. Queued requests wait until the
		// window closes.
		if(mHeroInfoWinUse.gameObject.activeSelf || mHeroInfoWinUseAll.gameObject.activeSelf || mHeroInfoWinUseAllConfirm.gameObject.activeSelf || mHeroInfoWinUseEx.gameObject.activeSelf)
		{
			return;
		}

		if(mPromoteReq.Count > 0)
		{
			// Every queued item is sent with the current promoteNum and with a flag that is true
			// when mPromoteStone is above zero. Each item then moves to mPromoteDone for the
			// release effect on a later call.
			int num = mInfoData.userData.promoteNum;
			foreach(int item in mPromoteReq)
			{
				DataManager.SetPromoteItem(mInfoData.id, item, mInfoData.promoteData.GetPromoteId(num, item), num, mPromoteStone > 0);
				mPromoteDone.Add(item);
			}
			mPromoteReq.Clear();

			return;
		}

		if(mInfoPromoteEx == -1)
		{
			// Waits until DataManager has finished updating, so that the rebuilt data below
			// includes the new extra values.
			if(DataManager.IsUpdating())
			{
				return;
			}

			// This snapshot is taken before mInfoData is replaced, so the difference can be
			// computed after the reload.
			int[] old = new int[]{
				mInfoData.userData.extraHpParam,
				mInfoData.userData.extraPAtkParam,
				mInfoData.userData.extraMAtkParam,
				mInfoData.userData.extraPDefParam,
				mInfoData.userData.extraMDefParam
			};
			int[] max = new int[]{
				mInfoData.promoteExtra.maxHpParam,
				mInfoData.promoteExtra.maxPAtkParam,
				mInfoData.promoteExtra.maxMAtkParam,
				mInfoData.promoteExtra.maxPDefParam,
				mInfoData.promoteExtra.maxMDefParam
			};
			int[] bns = new int[]{
				mInfoData.promoteExtra.bonusHpParam,
				mInfoData.promoteExtra.bonusPAtkParam,
				mInfoData.promoteExtra.bonusMAtkParam,
				mInfoData.promoteExtra.bonusPDefParam,
				mInfoData.promoteExtra.bonusMDefParam
			};
			bool allEx = mInfoData.userData.isAllExtra != 0;

			// サーバからとったデータじゃ計算されてないのでアイテムマスタから新しく
			UserCharaData ucd = DataManager.GetUserCharadata(mInfoData.id);
			CharBaseData cbd = ItemUtil.GetItemModel(mInfoData.id) as CharBaseData;
			if(ucd != null && cbd != null)
			{
				mInfoData = new CharData(cbd, ucd, DataManager.mCityParam, null, true);
			}

			int[] now = new int[]{
				mInfoData.userData.extraHpParam,
				mInfoData.userData.extraPAtkParam,
				mInfoData.userData.extraMAtkParam,
				mInfoData.userData.extraPDefParam,
				mInfoData.userData.extraMDefParam
			};
			Transform all = ProjectUtil.findObj(mHeroInfoRebirth.transform, "All01");
			Transform bsc = ProjectUtil.findObj(all, "BoardAll_Extra");
			mPromoteExDone.Clear();
			for(int i = 0; i < 5; ++i)
			{
				// Only stats that increased are animated and remembered. Example: old 3, new 5,
				// max 10 plays the increase effect showing "+5/10".
				int add = now[i] - old[i];
				if(add > 0)
				{
					mPromoteExDone.Add(i);

					setPromoteExtra(ProjectUtil.findObj(bsc, "Icon0" + (i + 1)), old[i], max[i], bns[i], add, false, checkExtra(i + 1));
				}
			}

			if(mPromoteExDone.Count > 0)
			{
				SoundManager.Play("srb_se_hero_status_up");
			}

			// The -1 stage does not return, so the promote-step code further down still runs in
			// this same call.
			--mInfoPromoteEx;
		}
		else if(mInfoPromoteEx == -2)
		{
			// すべての自動開放Aエフェクトを見て演出終了確認
			bool addEx = false;
			Transform all = ProjectUtil.findObj(mHeroInfoRebirth.transform, "All01");
			Transform bsc = ProjectUtil.findObj(all, "BoardAll_Extra");
			// Stops at the first icon whose effect is still playing. The stage stays at -2 until
			// all five have finished.
			for(int i = 1; !addEx && i <= 5; ++i)
			{
				if(ProjectUtil.GetComponentFromObj<AEAuth3.NGUIAEImage>(ProjectUtil.findObj(bsc, "Icon0" + i), "Auth_Eff").IsPlaying())
				{
					addEx = true;
				}
			}

			if(!addEx)
			{
				int[] max = new int[]{
					mInfoData.promoteExtra.maxHpParam,
					mInfoData.promoteExtra.maxPAtkParam,
					mInfoData.promoteExtra.maxMAtkParam,
					mInfoData.promoteExtra.maxPDefParam,
					mInfoData.promoteExtra.maxMDefParam
				};
				int[] bns = new int[]{
					mInfoData.promoteExtra.bonusHpParam,
					mInfoData.promoteExtra.bonusPAtkParam,
					mInfoData.promoteExtra.bonusMAtkParam,
					mInfoData.promoteExtra.bonusPDefParam,
					mInfoData.promoteExtra.bonusMDefParam
				};
				int[] now = new int[]{
					mInfoData.userData.extraHpParam,
					mInfoData.userData.extraPAtkParam,
					mInfoData.userData.extraMAtkParam,
					mInfoData.userData.extraPDefParam,
					mInfoData.userData.extraMDefParam
				};

				// Of the stats that just increased, those now at or above their cap replay in the
				// max state, using add -1 and full false.
				foreach(int i in mPromoteExDone)
				{
					if(now[i] >= max[i])
					{
						addEx = true;
						setPromoteExtra(ProjectUtil.findObj(bsc, "Icon0" + (i + 1)), now[i], max[i], bns[i], -1, false, checkExtra(i + 1));
					}
				}

				if(addEx)
				{
					SoundManager.Play("srb_se_hero_status_simple_max");
				}

				--mInfoPromoteEx;
			}
		}
		else if(mInfoPromoteEx == -3)
		{
			// 自動開放Aエフェクトを見て演出終了確認
			bool allNow = false;
			Transform all = ProjectUtil.findObj(mHeroInfoRebirth.transform, "All01");
			Transform bsc = ProjectUtil.findObj(all, "BoardAll_Extra");
			for(int i = 1; !allNow && i <= 5; ++i)
			{
				if(ProjectUtil.GetComponentFromObj<AEAuth3.NGUIAEImage>(ProjectUtil.findObj(bsc, "Icon0" + i), "Auth_Eff").IsPlaying())
				{
					allNow = true;
				}
			}

			if(!allNow)
			{
				// The all-complete effect runs only if the hero has isAllExtra set and some stat
				// increased in this run.
				allNow = mInfoData.userData.isAllExtra != 0 && mPromoteExDone.Count > 0;

				if(allNow)
				{
					int[] max = new int[]{
						mInfoData.promoteExtra.maxHpParam,
						mInfoData.promoteExtra.maxPAtkParam,
						mInfoData.promoteExtra.maxMAtkParam,
						mInfoData.promoteExtra.maxPDefParam,
						mInfoData.promoteExtra.maxMDefParam
					};
					int[] bns = new int[]{
						mInfoData.promoteExtra.bonusHpParam,
						mInfoData.promoteExtra.bonusPAtkParam,
						mInfoData.promoteExtra.bonusMAtkParam,
						mInfoData.promoteExtra.bonusPDefParam,
						mInfoData.promoteExtra.bonusMDefParam
					};
					int[] now = new int[]{
						mInfoData.userData.extraHpParam,
						mInfoData.userData.extraPAtkParam,
						mInfoData.userData.extraMAtkParam,
						mInfoData.userData.extraPDefParam,
						mInfoData.userData.extraMDefParam
					};

					// All five icons are redrawn in the full state, so each shows max + bonus.
					for(int i = 0; i < 5; ++i)
					{
						setPromoteExtra(ProjectUtil.findObj(bsc, "Icon0" + (i + 1)), now[i], max[i], bns[i], -1, true, checkExtra(i + 1));
					}

					AEAuth3.NGUIAEImage eff = ProjectUtil.GetComponentFromObj<AEAuth3.NGUIAEImage>(bsc, "Auth_Complete");
					eff.gameObject.SetActive(true);
					eff.playLoop = false;
					eff.autoPlay = true;
					eff.playTime = eff.playInTime = 0;
					eff.playOutTime = eff.duration;

					SoundManager.Play("srb_se_hero_status_all_max");
				}

				// This decrements even when nothing was complete, so the flow always reaches the
				// final wait.
				--mInfoPromoteEx;
			}
		}
		else if(mInfoPromoteEx < 0)
		{
			// すべての自動開放Aエフェクトを見て終了確認
			Transform all = ProjectUtil.findObj(mHeroInfoRebirth.transform, "All01");
			Transform bsc = ProjectUtil.findObj(all, "BoardAll_Extra");
			AEAuth3.NGUIAEImage complte = ProjectUtil.GetComponentFromObj<AEAuth3.NGUIAEImage>(bsc, "Auth_Complete");
			// The final stage also waits for the complete effect, but only while its object is
			// active.
			bool allNow = complte.gameObject.activeSelf && complte.IsPlaying();
			for(int i = 1; !allNow && i <= 5; ++i)
			{
				if(ProjectUtil.GetComponentFromObj<AEAuth3.NGUIAEImage>(ProjectUtil.findObj(bsc, "Icon0" + i), "Auth_Eff").IsPlaying())
				{
					allNow = true;
				}
			}

			if(!allNow)
			{
				setHeroInfo();
				mTexRichCard.info = mInfoData;

				mInfoPromoteEx = 0;
				mPromoteExDone.Clear();
			}

			// This always returns, so item-release steps do not start until the extra-stat flow
			// has finished and mInfoPromoteEx is back to 0.
			return;
		}

		// mPromoteDone values are indexes into mHeroInfoRebirthIcon. Each starts its open effect
		// from time 0 and hides its badge.
		if(mPromoteDone.Count > 0)
		{
			foreach(int item in mPromoteDone)
			{
				Transform tmp = mHeroInfoRebirthIcon[item].transform;
				AEAuth3.NGUIAEImage open = ProjectUtil.GetComponentFromObj<AEAuth3.NGUIAEImage>(tmp, "open");
				open.autoPlay = true;
				open.playTime = 0;
				open.gameObject.SetActive(true);
				ProjectUtil.findObj(tmp, "badge").gameObject.SetActive(false);
			}
			mPromoteDone.Clear();

			mPromoteStep = PROMOTE.RELEASE;
			SoundManager.Play("srb_se_item_equip");
			
			// These two fields are set to null here, after a release.
			mInfoSkill = null;
			mInfoAcsInfo = null;
		}
		else if(mPromoteStep == PROMOTE.RELEASE)
		{
			bool eff = false;
			// Icons 0 to 5 are scanned. Any open effect still playing holds the RELEASE step, and
			// effects that have stopped are hidden.
			for(int i = 0; i < 6; ++i)
			{
				AEAuth3.NGUIAEImage open = ProjectUtil.GetComponentFromObj<AEAuth3.NGUIAEImage>(mHeroInfoRebirthIcon[i], "open");
				if(open.gameObject.activeSelf)
				{
					if(open.IsPlaying())
					{
						eff = true;
						// Halfway point at 0.5 playback time: the icon switches to its _act_
						// sprite while the effect continues.
						if(open.playTime >= 0.5f)
						{
							UISprite sprite = mHeroInfoRebirthIcon[i].GetComponent<UISprite>();
							sprite.spriteName = sprite.spriteName.Replace("_nor_", "_act_");
						}
					}
					else
					{
						open.gameObject.SetActive(false);
					}
				}
			}

			if(!eff)
			{
				// Keeps the old promoteNum so that the reload below can show whether this release
				// raised the promote level.
				int prom = mInfoData.userData.promoteNum;
				int hjid = mInfoData.id;
				UserCharaData ucd = DataManager.GetUserCharadata(hjid);
				CharBaseData cbd = ItemUtil.GetItemModel(hjid) as CharBaseData;
				if(ucd != null && cbd != null)
				{
					mInfoData = new CharData(cbd, ucd, DataManager.mCityParam, null, true);
				}

				// An unchanged level means only the icons were released. The view is refreshed and
				// the flow ends.
				if(prom == mInfoData.userData.promoteNum)
				{
					setHeroInfo();
					mTexRichCard.info = mInfoData;
					
					mPromoteStep = PROMOTE.NONE;
				}
				else
				{
					// The level rose: all six icons switch to active, and the front and back
					// effects start together.
					for(int i = 0; i < 6; ++i)
					{
						UISprite sprite = mHeroInfoRebirthIcon[i].GetComponent<UISprite>();
						sprite.spriteName = sprite.spriteName.Replace("_nor_", "_act_");
					}

					mAnmRebirthFront.autoPlay = true;
					mAnmRebirthFront.playTime = 0;
					mAnmRebirthFront.gameObject.SetActive(true);
					mAnmRebirthBack.autoPlay = true;
					mAnmRebirthBack.playTime = 0;
					mAnmRebirthBack.gameObject.SetActive(true);
					SoundManager.Play("srb_se_awake_item_use");
					
					// Levels below 4 use setPromoteInfo and higher ones use setPromoteInfo2.
					// Example: a move from 2 to 3 calls setPromoteInfo.
					if(mInfoData.userData.promoteNum < 4)
					{
						setPromoteInfo();
					}
					else
					{
						setPromoteInfo2();
					}
					
					// mAnmRebirth is rewound and set to its full range here, but autoPlay stays
					// off until the INFO or CONT step starts it.
					mAnmRebirth.autoPlay = false;
					mAnmRebirth.playInTime = 0;
					mAnmRebirth.playOutTime = mAnmRebirth.duration;
					mAnmRebirth.playTime = 0;
					
					mPromoteStep = PROMOTE.AUTH;
				}
			}
		}
		else if(mPromoteStep == PROMOTE.AUTH)
		{
			// AUTH waits for both the front and back effects, hiding each one once it has stopped.
			bool eff = false;
			if(mAnmRebirthFront.gameObject.activeSelf)
			{
				if(mAnmRebirthFront.IsPlaying())
				{
					eff = true;
				}
				else
				{
					mAnmRebirthFront.gameObject.SetActive(false);
				}
			}

			if(mAnmRebirthBack.gameObject.activeSelf)
			{
				if(mAnmRebirthBack.IsPlaying())
				{
					eff = true;
				}
				else
				{
					mAnmRebirthBack.gameObject.SetActive(false);
				}
			}

			if(!eff)
			{
				SoundManager.Play("srb_se_hero_awake");
				if(!string.IsNullOrEmpty(mVoice))
				{
					SoundManager.PlayVoice(mVoice, VOICE_TYPE.PROMOTE01);
				}

				UILabel head = ProjectUtil.GetComponentFromObj<UILabel>(mHeroInfoWinRebirth, "txt_autoatackget");
				UILabel skln = ProjectUtil.GetComponentFromObj<UILabel>(mHeroInfoWinRebirth, "txt_autoatack");
				UILabel skld = ProjectUtil.GetComponentFromObj<UILabel>(mHeroInfoWinRebirth, "txt_autoatack_info");
				GameObject skljpn = ProjectUtil.findObj(mHeroInfoWinRebirth.transform, "base_skillname").gameObject;
				GameObject skleng = ProjectUtil.findObj(mHeroInfoWinRebirth.transform, "txt_label_skill").gameObject;
				UILabel aklabel = ProjectUtil.GetComponentFromObj<UILabel>(mHeroInfoWinRebirth, "txt_content");
				// The texts depend on the new promoteNum. Abilities and auto attacks are read only
				// when their lists have enough entries, otherwise the label gets null.
				switch(mInfoData.userData.promoteNum)
				{
				case 1:
					head.text = "アビリティ1解放！";
					skln.text = mInfoData.abilityList.Count > 0 ? mInfoData.abilityList[0].actionName : null;
					skld.text = mInfoData.abilityList.Count > 0 ? mInfoData.abilityList[0].actionText : null;
					aklabel.text = "モーション";
					break;
				case 2:
					head.text = "オートアタック強化！";
					skln.text = mInfoData.autoAttackList.Count > 0 ? mInfoData.autoAttackList[0].actionNameExt : null;
					skld.text = mInfoData.autoAttackList.Count > 0 ? mInfoData.autoAttackList[0].actionTextExt : null;
					aklabel.text = "ボイス";
					break;
				case 3:
					// For levels 3 and 4, the header is empty unless the rarity is SSR or SR, and
					// that choice routes the flow to the CONT window below.
					head.text = mInfoData.rarelity == CharController.RARELITY.SSR || mInfoData.rarelity == CharController.RARELITY.SR ? "アクション強化！" : string.Empty;
					skln.text = mInfoData.actionSkill.actionNameExt;
					skld.text = mInfoData.actionSkill.actionTextExt;
					aklabel.text = "モーション";
					break;
				case 4:
					head.text = mInfoData.rarelity == CharController.RARELITY.SSR || mInfoData.rarelity == CharController.RARELITY.SR ? "アビリティ２解放！" : string.Empty;
					skln.text = mInfoData.abilityList.Count > 1 ? mInfoData.abilityList[1].actionName : null;
					skld.text = mInfoData.abilityList.Count > 1 ? mInfoData.abilityList[1].actionText : null;
					aklabel.text = "ボイス";
					// This comparison depends on the order of the RARELITY enum values.
					if(mInfoData.rarelity >= CharController.RARELITY.SR)
					{
						aklabel.text += "、ソウルアーツ";
					}
					aklabel.text += "、カメラ機能";
					break;
				default:
					head.text = string.Empty;
					skln.text = string.Empty;
					skld.text = string.Empty;
					aklabel.text = string.Empty;
					break;
				}
				// The suffix is added in every case, so the content label is never empty, even for
				// the default case.
				aklabel.text += "　が解放されました";

				// With no header only the common window is shown, with the content text (CONT).
				// Otherwise the skill window with name labels is shown (INFO).
				if(string.IsNullOrEmpty(head.text))
				{
					ProjectUtil.GetComponentFromObj<UILabel>(mHeroInfoWinRebirthCmn, "txt_content").text = aklabel.text;

					mAnmRebirthWinCmn.sourceClip = mClipRebirthWin;
					mAnmRebirthWinCmn.playOutTime = 4f;
					mAnmRebirthWinCmn.autoPlay = true;
					mAnmRebirthWinCmn.playLoop = false;
					mAnmRebirthWinCmn.playInTime = 0;
					mAnmRebirthWinCmn.playTime = 0;

					mPromoteStep = PROMOTE.CONT;
				}
				else
				{
					skljpn.SetActive(true);
					skleng.SetActive(true);

					mAnmRebirthWin.sourceClip = mClipRebirthWin;
					mAnmRebirthWin.playOutTime = 4f;
					mAnmRebirthWin.autoPlay = true;
					mAnmRebirthWin.playLoop = false;
					mAnmRebirthWin.playInTime = 0;
					mAnmRebirthWin.playTime = 0;

					mPromoteStep = PROMOTE.INFO;

					if(!string.IsNullOrEmpty(skld.text))
					{
						// Only the first paragraph of the description is shown. Example: "A\n\nB"
						// becomes "A".
						int len = skld.text.IndexOf("\n\n");
						if(len >= 0)
						{
							skld.text = skld.text.Substring(0, len);
						}
					}
				}
			}
		}
		else if(mPromoteStep == PROMOTE.INFO)
		{
			// While playOutTime stays near the 4 set in AUTH, the window loops its tail from 3.5.
			// The stop check below is reached only when playOutTime falls outside 3.5 to 4.5.
			if(mAnmRebirthWin.playOutTime < 4.5f && mAnmRebirthWin.playOutTime > 3.5f)
			{
				if(mAnmRebirthWin.playTime > 3.5f)
				{
					mAnmRebirthWin.playInTime = 3.5f;
					mAnmRebirthWin.playLoop = true;
				}
			}
			else if(!mAnmRebirthWin.IsPlaying())
			{
				mAnmRebirthWin.autoPlay = false;
				// Below promote level 5 the rebirth animation plays next. At level 5 or above the
				// view is refreshed and the flow ends.
				if(mInfoData.userData.promoteNum < 5)
				{
					mAnmRebirth.autoPlay = true;
					mPromoteStep = PROMOTE.REBIRTH;
				}
				else
				{
					setHeroInfo();
					mTexRichCard.info = mInfoData;
					mPromoteStep = PROMOTE.NONE;
				}
			}
		}
		else if(mPromoteStep == PROMOTE.CONT)
		{
			// This mirrors the INFO step, but for the common window used when there is no header.
			if(mAnmRebirthWinCmn.playOutTime < 4.5f && mAnmRebirthWinCmn.playOutTime > 3.5f)
			{
				if(mAnmRebirthWinCmn.playTime > 3.5f)
				{
					mAnmRebirthWinCmn.playInTime = 3.5f;
					mAnmRebirthWinCmn.playLoop = true;
				}
			}
			else if(!mAnmRebirthWinCmn.IsPlaying())
			{
				mAnmRebirthWinCmn.autoPlay = false;
				if(mInfoData.userData.promoteNum < 5)
				{
					mAnmRebirth.autoPlay = true;
					mPromoteStep = PROMOTE.REBIRTH;
				}
				else
				{
					setHeroInfo();
					mTexRichCard.info = mInfoData;
					mPromoteStep = PROMOTE.NONE;
				}
			}
		}
		else if(mPromoteStep == PROMOTE.REBIRTH)
		{
			// When the rebirth animation stops, it is rewound and disabled, and the hero info view
			// is rebuilt from the reloaded mInfoData.
			if(!mAnmRebirth.IsPlaying())
			{
				mAnmRebirth.autoPlay = false;
				mAnmRebirth.playTime = 0;
				setHeroInfo();
				mTexRichCard.info = mInfoData;
				mPromoteStep = PROMOTE.NONE;
			}
		}
	}
}
