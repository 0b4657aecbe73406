/*
 * Fills every panel of the hero info screen from mInfoData. It builds the awakening board for the
 * current stage and the bulk-awakening list, then the scenario bars and their unlock text, the
 * extra bonus board, the skill panels, the level and limit pips, the accessory slots, the held
 * promote-item grid and the voice and motion buttons. It writes the shared fields mPromoteAble,
 * mPromoteParam, mPromoteAllCost and mAuth, and calls SetInfoPromoteAllCost only after
 * mPromoteAllCost is filled. When DataManager.GetCloseModeState().IsOpenMemories() is true,
 * several branches differ: gold counts as zero, a fresh AppConfig is used, clear marks stay hidden
 * and unlabeled voices are never locked.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using AEAuth3;

/// <summary>
/// ヒーロー情報シーン クラス
/// </summary>
public partial class SceneHeroInfo : AbstractScene
{
	/// <summary>
	/// UI objects are found by child name under the scene's roots. The bulk list, the item grid and
	/// the skill panel positions are cleared or reset at the start of their sections, so calling
	/// this again rebuilds them instead of stacking new rows or shifts on old ones.
	/// </summary>
	private void setHeroInfo()
	{
		Transform mFrm = ProjectUtil.findObj(mHeroInfoRebirth.transform, "All01");
		mFrm = ProjectUtil.findObj(mFrm, "BoardAll");
		// nIdx is the awakening stage shown, capped at 3 and then at promoteNum. With promoteNum
		// 1, nIdx is 1, the board is shown and the page reads "2". With promoteNum 4, nIdx stays 3
		// and the board is hidden, because 3 >= 4 is false.
		int nIdx = 3;
		mFrm.gameObject.SetActive(nIdx >= mInfoData.userData.promoteNum);
		if (nIdx > mInfoData.userData.promoteNum)
			nIdx = mInfoData.userData.promoteNum;
		UILabel lblRevNum = ProjectUtil.GetComponentFromObj<UILabel>(mFrm, "num_page");
		lblRevNum.text = (nIdx + 1).ToString();

		// Becomes true once any slot of the shown stage is already awakened; it then drives the
		// Simbol_act_loop mark.
		bool bAct = false;
		// The old bulk-list rows are copied into a list before being destroyed, so the removal
		// does not run while the same transform is being enumerated.
		List<Transform> lstObj = new List<Transform>();
		foreach (Transform book in mHeroInfoWinUseAllList.transform)
		{
			lstObj.Add(book);
		}
		foreach (Transform item in lstObj)
		{
			ProjectUtil.destroyObj(item.gameObject);
		}
		mHeroInfoWinUseAllItemInfo = null;

		// Gold that the bulk list may still spend. Later rows see only what earlier affordable
		// rows leave over. When IsOpenMemories() is true this stays 0, so any row that costs gold
		// shows the gold caution.
		int nUseGold = 0;
		if (!DataManager.GetCloseModeState().IsOpenMemories())
		{
			nUseGold = DataManager.GetUserData().gold;
		}
		// Held count per material item id, read from DataManager.GetUserItemPromote on first use.
		// Each affordable row then subtracts what it uses, so later rows see the stock left after
		// earlier rows in slot order.
		Dictionary<int, int> haveNumDic = new Dictionary<int, int>();
		mPromoteAllCost.Clear();
		// Becomes false if any listed row has a second cost entry of 0 or less; it then hides
		// mBtnInfoWinUseAllSwitch.
		bool isBtnAct = true;
		// Six awakening slots per stage; GetPromoteId(nIdx, idx) picks each slot's item.
		for (int idx = 0; idx < 6; idx++)
		{
			ItemPromoteParam pItem = ItemUtil.GetItemModel(mInfoData.promoteData.GetPromoteId(nIdx, idx)) as ItemPromoteParam;
			UISprite sprEmblem1 = mHeroInfoRebirthIcon[idx].GetComponent<UISprite>();
			UISprite sprTeam = ProjectUtil.GetComponentFromObj<UISprite>(sprEmblem1.transform, "fnt_status");
			UISprite sprStatus = ProjectUtil.GetComponentFromObj<UISprite>(sprEmblem1.transform, "Eff_Icon");
			int nUp = 0;
			float fDownUp = 0;
			UILabel lblIcon = sprEmblem1.GetComponent<UILabel>();
			string statusT = string.Empty;
			// Each branch tests one stat and keeps its value in nUp for flat stats or fDownUp for
			// rates, stopping at the first positive one. If nothing is positive, the slot is
			// treated as HP. A slot with no item shows the empty icon and blank text.
			if (pItem == null)
			{
				sprEmblem1.spriteName = "rebirthicon_none";
				sprTeam.spriteName = string.Empty;
				sprStatus.spriteName = string.Empty;
				lblIcon.text = string.Empty;
			}
			else if ((nUp = pItem.physicsAttackParam) > 0)
			{
				// 物理攻撃アップ
				sprEmblem1.spriteName = "rebirthicon_nor_atack";
				sprTeam.spriteName = "fnt_icon_atack";
				sprStatus.spriteName = "icon_eff_atack";
				lblIcon.text = "物理攻撃";
				statusT = "物攻";
			}
			else if ((nUp = pItem.magicAttackParam) > 0)
			{
				// 魔法攻撃アップ
				sprEmblem1.spriteName = "rebirthicon_nor_m_atack";
				sprTeam.spriteName = "fnt_icon_m_atack";
				sprStatus.spriteName = "icon_eff_m_atack";
				lblIcon.text = "魔法攻撃";
				statusT = "魔攻";
			}
			else if ((nUp = pItem.physicsDefenceParam) > 0)
			{
				// 物理防御アップ
				sprEmblem1.spriteName = "rebirthicon_nor_guard";
				sprTeam.spriteName = "fnt_icon_guard";
				sprStatus.spriteName = "icon_eff_guard";
				lblIcon.text = "物理防御";
				statusT = "物防";
			}
			else if ((nUp = pItem.magicDefenceParam) > 0)
			{
				// 魔法防御アップ
				sprEmblem1.spriteName = "rebirthicon_nor_m_guard";
				sprTeam.spriteName = "fnt_icon_m_guard";
				sprStatus.spriteName = "icon_eff_m_guard";
				lblIcon.text = "魔法防御";
				statusT = "魔防";
			}
			else if ((fDownUp = pItem.physicsReduceRate) > 0)
			{
				// 物理防御貫通アップ
				sprEmblem1.spriteName = "rebirthicon_nor_pierce";
				sprTeam.spriteName = "fnt_icon_pierce";
				sprStatus.spriteName = "icon_eff_guard_pierce";
				lblIcon.text = "物防貫通";
				statusT = "物防貫通";
			}
			else if ((fDownUp = pItem.magicReduceRate) > 0)
			{
				// 魔法防御貫通アップ
				sprEmblem1.spriteName = "rebirthicon_nor_m_pierce";
				sprTeam.spriteName = "fnt_icon_m_pierce";
				sprStatus.spriteName = "icon_eff_m_pierce";
				lblIcon.text = "魔防貫通";
				statusT = "魔防貫通";
			}
			else if ((fDownUp = pItem.avoidRate) > 0)
			{
				// 回避率アップ
				sprEmblem1.spriteName = "rebirthicon_nor_speed";
				sprTeam.spriteName = "fnt_icon_speed";
				sprStatus.spriteName = "icon_eff_speed";
				lblIcon.text = "回避";
				statusT = "回避";
			}
			else
			{
				// ＨＰアップ
				nUp = pItem.hpParam;
				sprEmblem1.spriteName = "rebirthicon_nor_hp";
				sprTeam.spriteName = "fnt_icon_hp";
				sprStatus.spriteName = "icon_eff_hp";
				lblIcon.text = "ＨＰ";
				statusT = "ＨＰ";
			}

			// Rates are shown as percentages and flat stats as integers. For example, a rate of
			// 0.15 becomes "15%" and a flat stat of 120 becomes "120". The empty and HP cases
			// leave fDownUp at 0, so they fall to nUp.
			string upStr = (fDownUp > 0 ? fDownUp.ToString("0%") : nUp.ToString());

			// 覚醒アイコンまわり
			ProjectUtil.GetComponentFromObj<UISprite>(sprEmblem1.transform, "Icon").spriteName = sprEmblem1.spriteName;
			ProjectUtil.GetComponentFromObj<UISprite>(sprEmblem1.transform, "Eff_Icon01").spriteName =
			ProjectUtil.GetComponentFromObj<UISprite>(sprEmblem1.transform, "Eff_Icon02").spriteName = sprStatus.spriteName;
			ProjectUtil.GetComponentFromObj<UILabel>(sprEmblem1.transform, "txt_up").text = statusT + "+" + upStr;

			// 下部バナー周り
			Transform mUpItem = ProjectUtil.findObj(mFrm, "Upinfo0" + (idx + 1));
			// There are three cases. An empty slot hides its banner. An awakened slot, or any slot
			// on a board shown below promoteNum, gets the "_act_" sprite, hides its banner and is
			// left out of the bulk list. Otherwise the banner shows the bonus and the slot joins
			// the bulk list.
			if (pItem == null)
			{
				mUpItem.gameObject.SetActive(false);
				mPromoteAble[idx] = 1;
				mPromoteParam[idx] = null;
			}
			else if (nIdx != mInfoData.userData.promoteNum || mInfoData.userData.promoteItem[idx])
			{
				// Swaps "_nor_" for "_act_" in the sprite name, for example "rebirthicon_nor_hp"
				// becomes "rebirthicon_act_hp".
				sprEmblem1.spriteName = sprEmblem1.spriteName.Replace("_nor_", "_act_");
				mUpItem.gameObject.SetActive(false);
				bAct = true;
				mPromoteAble[idx] = 1;
				mPromoteParam[idx] = null;
			}
			else
			{
				mUpItem.gameObject.SetActive(true);
				ProjectUtil.GetComponentFromObj<UILabel>(mUpItem, "num_up").text = "+" + upStr;
				// The result of checkPromote for this promote id is kept per slot; a value of 0
				// turns the badge on just below.
				mPromoteAble[idx] = checkPromote(pItem.promoteId);
				mPromoteParam[idx] = pItem;
			}
			// Empty and awakened slots were set to 1 above, so they never show the badge.
			ProjectUtil.findObj(sprEmblem1.transform, "badge").gameObject.SetActive(mPromoteAble[idx] == 0);

			// 一括覚醒パネル
			if (mPromoteParam[idx] == null)
				continue;
			// Only slots with a stored ItemPromoteParam reach this point; each gets one row, named
			// by slot index and item id.
			GameObject aItemBase = GameObject.Instantiate(mUseAllBar) as GameObject;
			aItemBase.name = idx.ToString() + "-" + pItem.GetItemId().ToString();
			aItemBase.transform.SetParent(mHeroInfoWinUseAllList.transform, false);
			// 4個消費
			int nMatNum = 4;
			// A row has four material slots. Slots numbered above the material count are removed;
			// for 2 materials, slots 04 and 03 are removed and nMatNum ends at 2.
			for (; nMatNum > pItem.releaseMatItemList.Count; nMatNum--)
				ProjectUtil.destroyObj(aItemBase.transform, "HeroInfo_Itemuse_small0" + nMatNum);

			bool isMatOk = true;
			int cost = 0;
			Dictionary<int, int> matItems = new Dictionary<int, int>();
			cost = pItem.releaseGold;
			// Materials fill the remaining slots from the highest number down: with 2 materials,
			// the first goes to slot 02 and the second to slot 01. Materials beyond four are not
			// shown.
			foreach (ItemData item in pItem.releaseMatItemList)
			{
				if (nMatNum < 1)
					break;
				Transform aItem = ProjectUtil.findObj(aItemBase.transform, "HeroInfo_Itemuse_small0" + nMatNum);
				--nMatNum;
				ItemData pHaveItem = null;
				int nHaveNum = 0;
				// The first lookup of an id caches the user's held count, or 0 if the user has
				// none, in haveNumDic.
				if (!haveNumDic.TryGetValue(item.itemId, out nHaveNum))
				{
					if (DataManager.GetUserItemPromote().TryGetValue(item.itemId, out pHaveItem))
					{
						nHaveNum = pHaveItem.num;
					}
					haveNumDic.Add(item.itemId, nHaveNum);
				}
				// matItems holds how much of each id this row has already claimed, so a repeated
				// material in the same row sees only the remainder.
				if (matItems.ContainsKey(item.itemId))
				{
					nHaveNum -= matItems[item.itemId];
				}
				else
				{
					matItems.Add(item.itemId, 0);
				}
				UILabel lblNum = ProjectUtil.GetComponentFromObj<UILabel>(aItem, "num_use");
				lblNum.text = string.Empty;
				// Too few held marks the row short and shows the held count in red through an NGUI
				// colour tag. Only a satisfied requirement is added to this row's claim.
				if (nHaveNum < item.num)
				{
					// 個数が足りない
					lblNum.text += "[ff0000" + "ff]";
					isMatOk = false;
				}
				else
				{
					matItems[item.itemId] += item.num;
				}
				// For example, 3 held against 4 needed shows "3/4", with the 3 in red.
				lblNum.text += nHaveNum + "[ffffff" + "ff]/" + item.num;

				ItemModel pModel = ItemUtil.GetItemModel(item.itemId);
				Transform mIcon = ProjectUtil.findObj(aItem, "ItemIcon");
				ItemIcon.setItemIcon(mIcon, pModel);
				// Clicking a material icon calls ClickInfoPromoteAllItem.
				mIcon.gameObject.AddComponent<NGUIOnClick>().add(ClickInfoPromoteAllItem);

				// 名前
				lblNum = aItem.gameObject.AddComponent<UILabel>();
				lblNum.text = pModel.GetItemName();
				// A disabled UILabel added on the slot object holds the item name but is not
				// drawn.
				lblNum.enabled = false;
			}
			// コスト表示
			UILabel uiCaution = ProjectUtil.GetComponentFromObj<UILabel>(aItemBase, "txt_caution");
			// The material caution is set first; the gold caution replaces it only when the text
			// is still empty.
			uiCaution.text = isMatOk ? string.Empty : "覚醒結晶が足りません";
			// Only a row with enough gold and enough materials spends them. For example, with 5 of
			// an item held and two rows each needing 4, the first row shows 5/4 and leaves 1, and
			// the second row shows 1/4 in red.
			if (nUseGold < cost)
			{
				if (string.IsNullOrEmpty(uiCaution.text))
					uiCaution.text = "ゴールドが足りません";
				isMatOk = false;
			}
			else if (isMatOk)
			{
				nUseGold -= cost;
				foreach (KeyValuePair<int, int> item in matItems)
				{
					haveNumDic[item.Key] -= item.Value;
				}
			}
			// The per-slot cost pair is [gold cost, subCostStone], with the second entry forced to
			// 0 while mTutorial is not 0.
			List<int> stringData = new List<int>();
			stringData.Add( cost );
			stringData.Add( (mTutorial == 0) ? pItem.subCostStone : 0 );
			if( stringData[ 1 ] <= 0 )
			{
				isBtnAct = false;
			}
			
			// Keyed by slot index, so only slots listed in the bulk panel have an entry.
			mPromoteAllCost.Add(idx, stringData);
			
			// ステータス
			ProjectUtil.GetComponentFromObj<UISprite>(aItemBase, "Icon").spriteName = sprEmblem1.spriteName;
			ProjectUtil.GetComponentFromObj<UILabel>(aItemBase, "num_up").text = lblIcon.text + "+" + upStr;
			ProjectUtil.GetComponentFromObj<UILabel>(aItemBase, "txt_codename").text = lblIcon.text + "のコード";
		}
		// Shown only when every listed row had a positive second cost. With no rows, it stays
		// true.
		mBtnInfoWinUseAllSwitch.SetActive(isBtnAct);

		// mark
		ProjectUtil.findObj(mFrm, "Simbol_act_loop").gameObject.SetActive(bAct);

		// Reset runs once after all rows are added.
		mHeroInfoWinUseAllList.Reset();

		// The row count shown is the list's current child count.
		mHeroInfoWinUseAllMax.text = mHeroInfoWinUseAllList.transform.childCount.ToString();

		// 一括解放？
		if (!DataManager.GetCloseModeState().IsOpenMemories())
		{
			// Runs after mPromoteAllCost is filled for this stage, because it depends on those
			// entries.
			SetInfoPromoteAllCost(false);
		}

		// シナリオ
		CharQuestData charQuest = null;
		// A hero with no quest entry gets an empty CharQuestData, so everything below sees zero
		// chapters instead of null.
		if( !DataManager.GetAllQuestData().questCharList.TryGetValue(mInfoData.id, out charQuest)){
			//!1162 キャラクターシナリオに頭だけ配置した状態でシナリオ詳細画面を表示する
			charQuest = new CharQuestData();
		}
		int iPrg = 0;
		int iPrd = -1;
		// Up to three chapter bars are shown, numbered from 01. When IsOpenMemories() is true,
		// clear marks are always hidden.
		while (iPrg < 3 && iPrg < charQuest.chapterList.Count)
		{
			ChapterData aChapter = charQuest.chapterList[iPrg++];
			Transform aBar = ProjectUtil.findObj(mHeroInfoProfile.transform, "scenariobar_0" + iPrg);
			aBar.gameObject.SetActive(true);
			ProjectUtil.GetComponentFromObj<UILabel>(aBar, "txt_scenario").text = aChapter.chapterName;
			bool bClear = aChapter.GetIsAllClear(QUEST_MODE.NORMAL);
			// 記憶の書演出
			if(DataManager.GetCloseModeState().IsOpenMemories()){
				bClear = false;
			}
			ProjectUtil.findObj(aBar, "mark_clear").gameObject.SetActive(bClear);
			if (iPrg == nIdx)
				iPrd = iPrg - 1;
		}
		// After the loop, iPrg equals the number of bars shown; the pre-increment hides the rest
		// up to 03. With 1 chapter, bars 02 and 03 are hidden.
		while (++iPrg <= 3)
		{
			ProjectUtil.findObj(mHeroInfoProfile.transform, "scenariobar_0" + iPrg).gameObject.SetActive(false);
		}

		Transform mLockRebirth = ProjectUtil.findObj(mFrm, "mark_lock");
		mLockRebirth.gameObject.SetActive(false);
		// mark_max shows when the board is capped below the hero's promote count, that is, once
		// all four stages are done.
		ProjectUtil.findObj(mFrm, "mark_max").gameObject.SetActive(nIdx != mInfoData.userData.promoteNum);

		// キャラクターシナリオ

		UILabel uiLimit = ProjectUtil.GetComponentFromObj<UILabel>(mHeroInfoProfileQuest.transform, "txt_lock");
		// 覚醒段階・レベルの条件
		uiLimit.text = string.Empty;
		// Only the first chapter's conditions are checked. If nIdx is below the required stage,
		// the text asks for stage one or two to be completed, depending on whether the requirement
		// is above 1. A level requirement above the hero's level adds a level line.
		if (charQuest.chapterList.Count > 0)
		{
			// 覚醒段階
			int nel = charQuest.chapterList[0].openCharaPromoteNum;
			if (nIdx < nel)
				uiLimit.text += "覚醒第" + (nel > 1 ? "二" : "一") + "段階完了\n";
			// レベル
			nel = charQuest.chapterList[0].openCharaLevel;
			if (nel > mInfoData.userData.level)
				uiLimit.text += "Lv." + nel + "以上";
		}
		else
		{
			// シナリオがない
			uiLimit.text = "キャラシナリオがありません";
		}

		// シナリオが一つ以上存在し、条件を満たしていれば開ける
		mHeroInfoProfileQuest.isEnabled = string.IsNullOrEmpty(uiLimit.text);
		// The quest button is enabled only when the lock text stayed empty. It is hidden in view
		// mode and when IsOpenMemories() is true.
		mHeroInfoProfileQuest.gameObject.SetActive(!mIsView && !DataManager.GetCloseModeState().IsOpenMemories());
		uiLimit.gameObject.SetActive(!string.IsNullOrEmpty(uiLimit.text));
		ProjectUtil.findObj(mHeroInfoProfile.transform, "Info_CharScenario").gameObject.SetActive(charQuest.chapterList.Count > 0);

		// プロフィールまわり
		mHeroInfoRebirthAll.isEnabled = (nIdx == mInfoData.userData.promoteNum && !mLockRebirth.gameObject.activeSelf);
		// mark_lock was just deactivated, so activeSelf reads false here. The caution is empty
		// while stages remain and reads "all released" once the board is capped.
		ProjectUtil.GetComponentFromObj<UILabel>(mHeroInfoRebirthAll.transform, "txt_caution").text = nIdx == mInfoData.userData.promoteNum ? (mLockRebirth.gameObject.activeSelf ? "ロック中" : string.Empty) : "全て解放済み";
		// The bulk-awakening button appears only while promoteNum is below 4.
		mHeroInfoRebirthAll.gameObject.SetActive(mInfoData.userData.promoteNum < 4);
		mAnmRebirthFront.autoPlay = false;
		// While stages remain, both animations start at time 0; otherwise they are set to their
		// play-out time.
		mAnmRebirthFront.playTime = nIdx == mInfoData.userData.promoteNum ? 0.0f : mAnmRebirthFront.playOutTime;
		mAnmRebirthBack.autoPlay = false;
		mAnmRebirthBack.playTime = nIdx == mInfoData.userData.promoteNum ? 0.0f : mAnmRebirthBack.playOutTime;

		// 覚醒段階:超 ボーナスステータス
		mFrm = ProjectUtil.findObj(mHeroInfoRebirth.transform, "All01");
		mFrm = ProjectUtil.findObj(mFrm, "BoardAll_Extra");
		// The extra board shows only after all four stages (promoteNum above 3).
		mFrm.gameObject.SetActive(3 < mInfoData.userData.promoteNum);
		// A non-zero isAllExtra is passed to each of the five icons and also shows the
		// Auth_Complete image.
		bool isAuth = mInfoData.userData.isAllExtra != 0;
		// Each call passes the user's current extra value, its max and its bonus for one stat,
		// with Icon01 to Icon05 paired with checkExtra(1) to checkExtra(5).
		setPromoteExtra(ProjectUtil.findObj(mFrm, "Icon01"), mInfoData.userData.extraHpParam, mInfoData.promoteExtra.maxHpParam, mInfoData.promoteExtra.bonusHpParam, 0, isAuth, checkExtra(1));
		setPromoteExtra(ProjectUtil.findObj(mFrm, "Icon02"), mInfoData.userData.extraPAtkParam, mInfoData.promoteExtra.maxPAtkParam, mInfoData.promoteExtra.bonusPAtkParam, 0, isAuth, checkExtra(2));
		setPromoteExtra(ProjectUtil.findObj(mFrm, "Icon03"), mInfoData.userData.extraMAtkParam, mInfoData.promoteExtra.maxMAtkParam, mInfoData.promoteExtra.bonusMAtkParam, 0, isAuth, checkExtra(3));
		setPromoteExtra(ProjectUtil.findObj(mFrm, "Icon04"), mInfoData.userData.extraPDefParam, mInfoData.promoteExtra.maxPDefParam, mInfoData.promoteExtra.bonusPDefParam, 0, isAuth, checkExtra(4));
		setPromoteExtra(ProjectUtil.findObj(mFrm, "Icon05"), mInfoData.userData.extraMDefParam, mInfoData.promoteExtra.maxMDefParam, mInfoData.promoteExtra.bonusMDefParam, 0, isAuth, checkExtra(5));
		NGUIAEImage sprAuth = ProjectUtil.GetComponentFromObj<NGUIAEImage>(mFrm, "Auth_Complete");
		sprAuth.gameObject.SetActive(isAuth);
		sprAuth.playLoop = false;
		sprAuth.autoPlay = true;
		// All three times are set to the clip's duration, so the non-looping image starts at its
		// end state.
		sprAuth.playTime = sprAuth.playOutTime = sprAuth.playInTime = sprAuth.duration;

		mFrm = ProjectUtil.findObj(mHeroInfoRebirth.transform, "All02");
		// Both boards under All02 are hidden.
		ProjectUtil.findObj(mFrm, "BoardAll").gameObject.SetActive(false);
		ProjectUtil.findObj(mFrm, "BoardAll_Extra").gameObject.SetActive(false);


		// スキル関連
		AppConfig aConfig = null;
		// When IsOpenMemories() is true, level caps come from a newly created AppConfig instead of
		// the one held by DataManager.
		if (DataManager.GetCloseModeState().IsOpenMemories())
		{
			aConfig = new AppConfig();
		}
		else
		{
			aConfig = DataManager.GetAppConfig();
		}
		// SSR and SR heroes show the ability and action-skill panels; R heroes show only the
		// leader skill.
		bool bAbility = (mInfoData.rarelity == CharController.RARELITY.SSR || mInfoData.rarelity == CharController.RARELITY.SR);
		bool bLeader = mInfoData.rarelity == CharController.RARELITY.R;

		// リーダースキル関係
		GameObject skill = CharBattleUtil.GetSkill(mInfoData.soulArts.actionObjectName);
		// Soul arts exist only when the skill object carries at least one SoulArtsParameter.
		SoulArtsParameter[] soulArtsParameters = skill.GetComponents<SoulArtsParameter>();
		bool isSoulArt = soulArtsParameters.Length > 0;
		mFrm = ProjectUtil.findObj(mHeroInfoRebirth.transform, "Info_Skill");
		ProjectUtil.GetComponentFromObj<UILabel>(mFrm, "num_lv").text = mInfoData.userData.level.ToString();
		ProjectUtil.GetComponentFromObj<UILabel>(mFrm, "num_lv_max").text = "/" + mInfoData.maxLevel.ToString();
		for (int idx = 1; idx < 5; idx++)
		{
			// Pips 01 to 04 light up for each stage up to promoteNum.
			ProjectUtil.GetComponentFromObj<UISprite>(mFrm, "rebirth_memori0" + idx).spriteName = idx <= mInfoData.userData.promoteNum ? "hero_rebirth_memori_act" : "hero_rebirth_memori_nor";
		}
		ProjectUtil.findObj(mFrm, "rebirth03").gameObject.SetActive(bAbility);
		mHeroInfoRebirthAct.gameObject.SetActive(bAbility);
		ProjectUtil.findObj(mFrm, "rebirth04").gameObject.SetActive(bAbility);
		mHeroInfoRebirthAbi2.gameObject.SetActive(bAbility);
		// Positions are restored from the stored defaults first, so the shifts below apply to
		// fixed starting points rather than to previous results.
		Vector3 pos = mHeroInfoSkillInfoPos;
		mHeroInfoSkillLead.localPosition = mHeroInfoSkillLeadPos;
		mHeroInfoSkillSoul.localPosition = mHeroInfoSkillSoulPos;
		if (!bAbility && !bLeader)
		{
			// With no ability or leader panel, the info block moves up by the gap between the
			// leader and action panels.
			pos.y += mHeroInfoSkillLead.localPosition.y - mHeroInfoSkillAct.localPosition.y;
		}
		else if (!isSoulArt)
		{
			// Without soul arts, the info block moves by the leader-to-soul gap, and the leader
			// panel is moved to the soul panel's y position.
			pos.y += mHeroInfoSkillLead.localPosition.y - mHeroInfoSkillSoul.localPosition.y;

			Vector3 posEx = mHeroInfoSkillLead.localPosition;
			posEx.y -= (mHeroInfoSkillLead.localPosition.y - mHeroInfoSkillSoul.localPosition.y);
			mHeroInfoSkillLead.localPosition = posEx;
		}
		mHeroInfoSkillInfo.localPosition = pos;
		mHeroInfoSkillLead.gameObject.SetActive(bAbility || bLeader);
		// The soul panel shows only if soul arts exist and the leader panel is also shown.
		mHeroInfoSkillSoul.gameObject.SetActive(isSoulArt && (bAbility || bLeader));
		ProjectUtil.GetComponentFromObj<UILabel>(mHeroInfoSkillLead, "txt_skillname").text = mInfoData.leaderSkillName;
		mHeroInfoSkillLead.GetComponent<UILabel>().text = mInfoData.leaderSkillText;
		ProjectUtil.GetComponentFromObj<UILabel>(mHeroInfoSkillSoul, "txt_skillname").text = mInfoData.soulArts.actionName;
		// The soul arts description is built from the action text, the parameters and the user's
		// soul arts level; all of these reads happen before the skill object is destroyed below.
		mHeroInfoSkillSoul.GetComponent<UILabel>().text = soulartsSklMsg(mInfoData.soulArts.actionText, soulArtsParameters, mInfoData.userData.soulArtsLevel, false);

		UILabel uiLevel = ProjectUtil.GetComponentFromObj<UILabel>(mHeroInfoSkillSoul, "num_lv");
		uiLevel.text = mInfoData.userData.soulArtsLevel.ToString().PadLeft(2);
		// The level label is plain white while the base level is below the configured max. At or
		// above the max, it gets a different colour with a black outline.
		if (mInfoData.soulArtsLevelBase < aConfig.maxSoulartsLevel)
		{
			uiLevel.color = Color.white;
			uiLevel.effectColor = Color.white;
			uiLevel.effectStyle = UILabel.Effect.None;
		}
		else
		{
			uiLevel.color = ProjectUtil.GetColorFromInt(82, 255, 0);
			uiLevel.effectColor = Color.black;
			uiLevel.effectStyle = UILabel.Effect.Outline;
		}

		UILabel uiCost = ProjectUtil.GetComponentFromObj<UILabel>(mHeroInfoSkillSoul, "num_cost");
		int nCost = mInfoData.soulArts.cost;
		// A negative cost is shown as "ALL" in a smaller font; otherwise the cost is padded to two
		// characters.
		if (nCost < 0)
		{
			uiCost.fontSize = 18;
			uiCost.text = "ALL";
		}
		else
		{
			uiCost.fontSize = 20;
			uiCost.text = nCost.ToString().PadLeft(2);
		}

		UISprite sprLvIcon = ProjectUtil.GetComponentFromObj<UISprite>(mHeroInfoSkillSoul, "skilllv_icon");
		// A base level of 1 or less shows no icon, a base level below the max shows the half icon,
		// and the max shows the full icon.
		sprLvIcon.spriteName = mInfoData.soulArtsLevelBase <= 1 ? string.Empty : mInfoData.soulArtsLevelBase < aConfig.maxSoulartsLevel ? "skilllvicon_color_half" : "skilllvicon_color";
		ProjectUtil.GetComponentFromObj<UILabel>(sprLvIcon.transform, "num_lv").text = mInfoData.soulArtsLevelBase.ToString();

		UISprite sprIcon = ProjectUtil.GetComponentFromObj<UISprite>(mHeroInfoSkillSoul, "mark_type");
		UISprite sprSkill = ProjectUtil.GetComponentFromObj<UISprite>(mHeroInfoSkillSoul, "icon_skill");
		// With no parameters, both sprites are set to null. The null check guards against a null
		// array.
		if (soulArtsParameters == null || soulArtsParameters.Length <= 0)
		{
			sprIcon.spriteName = null;
			sprSkill.spriteName = null;
		}
		else
		{
			sprIcon.spriteName = string.Empty;
			// The type sprite ends up as the first non-empty type name containing "atack", or else
			// the last non-empty one. Its last five characters become the suffix: a name ending
			// "atack" gives "icon_skillkind_atack".
			for (int idx = 0; idx < soulArtsParameters.Length; idx++)
			{
				string body = soulArtsParameters[idx].GetSkillTypeName();
				if (string.IsNullOrEmpty(body))
					continue;
				sprIcon.spriteName = body;
				if (sprIcon.spriteName.Contains("atack"))
					break;
			}
			if (sprIcon.spriteName.Length >= 5)
				sprIcon.spriteName = "icon_skillkind_" + sprIcon.spriteName.Substring(sprIcon.spriteName.Length - 5);

			sprSkill.spriteName = soulArtsParameters[0].GetSkillIconName();
		}

		// In capture or view mode, no SoulArtsCode is read, so mAuth becomes null.
		SoulArtsCode soulArtsCode = (mIsCapture > 0 || mIsView) ?
		null :
		skill.GetComponent<SoulArtsCode>();
		mAuth = soulArtsCode == null ? null : soulArtsCode.authName;

		// The skill object is destroyed only after its parameters and code have been read.
		GameObject.Destroy(skill);
		skill = null;

		// The main action panel is active only for SSR and SR heroes at promoteNum 3 or more; the
		// rebirth-screen copy is always active.
		setSkillAct(mHeroInfoSkillAct, bAbility && mInfoData.userData.promoteNum >= 3,
		 mInfoData.actionSkill, mInfoData.userData.actionSkillLevel,
		 3, mInfoData.actionSkillLevelBase, aConfig.maxActionLevel);
		setSkillAct(mHeroInfoRebirthAct, true,
		 mInfoData.actionSkill, mInfoData.userData.actionSkillLevel,
		 3, mInfoData.actionSkillLevelBase, aConfig.maxActionLevel);
		// With an empty auto-attack list, a null action is passed.
		CharBaseData.ActionData attackSkill = mInfoData.autoAttackList.Count > 0 ? mInfoData.autoAttackList[0] : null;
		// The auto-attack panel needs promoteNum 2 or more; the rebirth copy is always active.
		setSkillAct(mHeroInfoSkillAuto, mInfoData.userData.promoteNum >= 2,
		 attackSkill, mInfoData.userData.autoAttackLevel,
		 2, mInfoData.autoAttackLevelBase, aConfig.maxAutoAttackLevel);
		setSkillAct(mHeroInfoRebirthAuto, true,
		 attackSkill, mInfoData.userData.autoAttackLevel,
		 2, mInfoData.autoAttackLevelBase, aConfig.maxAutoAttackLevel);
		// The second ability panel is hidden afterwards for heroes other than SSR and SR.
		setSkillAbi(mHeroInfoSkillAbi, 0);
		setSkillAbi(mHeroInfoSkillAbi2, 1);
		setSkillAbi(mHeroInfoRebirthAbi, 0);
		setSkillAbi(mHeroInfoRebirthAbi2, 1);
		mHeroInfoSkillAbi2.gameObject.SetActive(bAbility);

		// 詳細ステータスまわり
		ProjectUtil.GetComponentFromObj<UILabel>(mHeroInfoStat, "txt_illustratorname").text = mInfoData.illustratorName;
		ProjectUtil.GetComponentFromObj<UILabel>(mHeroInfoStat, "txt_castname").text = mInfoData.castName;
		setText(ProjectUtil.GetComponentFromObj<UILabel>(mHeroInfoProfile, "txt_story"), mInfoData.backgroundText);
		ProjectUtil.GetComponentFromObj<UILabel>(mHeroInfoProfile, "txt_writer_name").text = mInfoData.writerName;
		
		// レベルまわり
		ProjectUtil.GetComponentFromObj<UILabel>(mHeroInfoLevelInfo, "num_lv").text = mInfoData.userData.level.ToString();
		ProjectUtil.GetComponentFromObj<UILabel>(mHeroInfoLevelInfo, "num_lv_max").text = "/" + mInfoData.maxLevel.ToString();

		mFrm = ProjectUtil.findObj(mHeroInfoLevelInfo, "rebirthinfo");
		foreach (Transform item in mFrm)
		{
			if (item.name.IndexOf("rebirth_") == 0)
			{
				// The last character of a "rebirth_" child's name gives its 0-based index:
				// "rebirth_3" gives 2 and lights up when promoteNum is 3 or more.
				item.GetComponent<UISprite>().spriteName = (item.name[item.name.Length - 1] - '1') < mInfoData.userData.promoteNum ? "hero_rebirth_memori_act" : "hero_rebirth_memori_nor";
			}
		}

		mFrm = ProjectUtil.findObj(mHeroInfoLevelInfo, "limitoverinfo");
		foreach (Transform item in mFrm)
		{
			if (item.name.IndexOf("limitover_") == 0)
			{
				// The same indexing is used for limit-over pips, compared against limitOverNum.
				item.GetComponent<UISprite>().spriteName = (item.name[item.name.Length - 1] - '1') < mInfoData.userData.limitOverNum ? "hero_limit_memori_act" : "hero_limit_memori_nor";
			}
		}

		// パラメータ情報
		setParamInfo();

		ItemData itemData;
		int nOwn;
		// アクセサリースロット:神格覚醒解放
		if (DataManager.GetCloseModeState().IsOpenMemories())
		{
			mFrm = ProjectUtil.findObj(mHeroInfoStat.transform, "Info_Acce");
			// One slot and one bar per entry in EquipAccessoryCategory, numbered from 01.
			for (int idx = 0; idx < mInfoData.EquipAccessoryCategory.Length; idx++)
			{
				// アクセサリースロット
				UISprite sprAccSlot = ProjectUtil.GetComponentFromObj<UISprite>(mFrm, "AcceSlot0" + (idx + 1));
				// アクセサリーバー
				UISprite sprAccBar = ProjectUtil.GetComponentFromObj<UISprite>(mHeroInfoAccessory.transform, "AcceBar0" + (idx + 1));
				ItemAccessory.Category catAcc = mInfoData.EquipAccessoryCategory[idx];
				// 未指定
				if (catAcc == ItemAccessory.Category.INVALID)
				{
					// An unused slot is greyed out and all of its children are hidden.
					// status_equipok is made transparent instead of hidden, and both Auth clips
					// are cleared.
					sprAccSlot.spriteName = "acce_simple_slot_dis";
					sprAccBar.spriteName = "acce_slotbase_dis";
					foreach (Transform child in sprAccSlot.transform)
					{
						child.gameObject.SetActive(false);
					}
					foreach (Transform child in sprAccBar.transform)
					{
						if ((child.name == "status_equipok"))
							child.GetComponent<UISprite>().color = Color.clear;
						else
							child.gameObject.SetActive(false);
					}
					ProjectUtil.GetComponentFromObj<NGUIAEImage>(sprAccBar.transform, "Auth_Equip").sourceClip = null;
					ProjectUtil.GetComponentFromObj<NGUIAEImage>(sprAccBar.transform, "Auth_Unlock").sourceClip = null;
					continue;
				}
				else
					sprAccSlot.spriteName = "acce_simple_slot_nor";

				// 装備中アクセサリー 封印中は無視
				ItemAccessory accItem = mInfoData.userData.isAccessoryEquipSeal[idx] ? null : ItemUtil.GetItemModel(mInfoData.userData.equipAccessory[idx]) as ItemAccessory;
				// アクセサリーロック
				ProjectUtil.findObj(sprAccSlot.transform, "mark_lock").gameObject.SetActive(mInfoData.userData.isAccessoryEquipSeal[idx]);
				// A sealed slot shows lock marks, and any accessory equipped there is treated as
				// absent. Ready-to-equip shows only for an empty, unsealed slot that passes
				// checkAccessory.
				ProjectUtil.findObj(sprAccBar.transform, "status_lock").gameObject.SetActive(mInfoData.userData.isAccessoryEquipSeal[idx]);
				// 覚醒段階解放条件
				bool bPromoteLock = checkAccessory(catAcc, mInfoData.id);
				// 装着可能
				ProjectUtil.GetComponentFromObj<UISprite>(sprAccBar.transform, "status_equipok").color = !mInfoData.userData.isAccessoryEquipSeal[idx] && accItem == null && bPromoteLock ? Color.white : Color.clear;
				// スロット名
				UILabel lblAccBar = ProjectUtil.GetComponentFromObj<UILabel>(sprAccBar.transform, "txt_slotname");
				setAcsSlotName(lblAccBar, catAcc);
				// アクセサリー装備済み
				if (accItem == null)
				{
					// Empty slot: both category icons show the category's sprite, and the item
					// icons and name are hidden. The caution shows when the slot is unsealed but
					// fails checkAccessory.
					string imgSlot = "acce_slotbase_nor";
					sprAccBar.spriteName = imgSlot;
					UISprite sprCategory1 = ProjectUtil.GetComponentFromObj<UISprite>(sprAccSlot.transform, "icon_category");
					UISprite sprCategory = ProjectUtil.GetComponentFromObj<UISprite>(sprAccBar.transform, "icon_category");

					if (catAcc == ItemAccessory.Category.AMULET)
					{
						// @免罪符@
						sprCategory.spriteName = sprCategory1.spriteName = "acce_icon_amulet";
					}
					else if (catAcc == ItemAccessory.Category.ARTIFACT)
					{
						// +信条+
						sprCategory.spriteName = sprCategory1.spriteName = "acce_icon_artifact";
					}
					else if (catAcc == ItemAccessory.Category.JEWEL)
					{
						// |宝玉|
						sprCategory.spriteName = sprCategory1.spriteName = "acce_icon_jewel";
					}
					else if (catAcc == ItemAccessory.Category.LEGACY)
					{
						// |遺産|
						sprCategory.spriteName = sprCategory1.spriteName = "acce_icon_legacy";
					}
					else if (catAcc == ItemAccessory.Category.NECKLACE)
					{
						// |首飾|
						sprCategory.spriteName = sprCategory1.spriteName = "acce_icon_necklace";
					}
					else if (catAcc == ItemAccessory.Category.RING)
					{
						// |指輪|
						sprCategory.spriteName = sprCategory1.spriteName = "acce_icon_ring";
					}
					else
					{
						// Categories not listed above get a blank category sprite.
						sprCategory.spriteName = sprCategory1.spriteName = string.Empty;
					}
					sprCategory1.gameObject.SetActive(true);
					sprCategory.gameObject.SetActive(true);

					// アイコン
					ProjectUtil.findObj(sprAccSlot.transform, "ItemIcon").gameObject.SetActive(false);
					ProjectUtil.findObj(sprAccBar.transform, "ItemIcon").gameObject.SetActive(false);
					// アクセサリー名
					ProjectUtil.findObj(sprAccBar.transform, "txt_accename").gameObject.SetActive(false);
					// 装着不可警告
					ProjectUtil.findObj(sprAccBar.transform, "txt_caution").gameObject.SetActive(!mInfoData.userData.isAccessoryEquipSeal[idx] && !bPromoteLock);
				}
				else
				{
					sprAccBar.spriteName = "acce_slotbase_act";

					Transform mIcon = ProjectUtil.findObj(sprAccSlot.transform, "ItemIcon");
					Transform mIconBase = ProjectUtil.findObj(sprAccBar.transform, "ItemIcon");
					UILabel lblName = ProjectUtil.GetComponentFromObj<UILabel>(sprAccBar.transform, "txt_accename");
					// Equipped: both icons and the name show the accessory, and the category icons
					// and caution are hidden.
					ItemIcon.setItemIcon(mIcon, accItem);										ItemIcon.setItemIcon(mIconBase, accItem);										lblName.text = accItem.GetItemName();					mIcon.gameObject.SetActive(true);
					mIconBase.gameObject.SetActive(true);
					lblName.gameObject.SetActive(true);					// カテゴリアイコン
					ProjectUtil.findObj(sprAccSlot.transform, "icon_category").gameObject.SetActive(false);
					ProjectUtil.findObj(sprAccBar.transform, "icon_category").gameObject.SetActive(false);
					// 装着不可警告
					ProjectUtil.findObj(sprAccBar.transform, "txt_caution").gameObject.SetActive(false);
				}
				// All other slot and bar children are switched on. The ones set individually above
				// are skipped so their state stays. Auth_Equip and Auth_Unlock are switched off
				// and their clips cleared.
				foreach (Transform child in sprAccSlot.transform)
				{
					if (child.name == "mark_lock" || child.name == "icon_category" || child.name == "ItemIcon")
						continue;
					child.gameObject.SetActive(true);
				}
				foreach (Transform child in sprAccBar.transform)
				{
					if (child.name == "status_lock" || child.name == "status_equipok" || child.name == "icon_category" || child.name == "ItemIcon" || child.name == "txt_accename" || child.name == "txt_caution")
						continue;
					child.gameObject.SetActive(child.name != "Auth_Equip" && child.name != "Auth_Unlock");
				}
				ProjectUtil.GetComponentFromObj<NGUIAEImage>(sprAccBar.transform, "Auth_Equip").sourceClip = null;
				ProjectUtil.GetComponentFromObj<NGUIAEImage>(sprAccBar.transform, "Auth_Unlock").sourceClip = null;
			}
			// 装着アイテム
			itemData = DataManager.GetUserItem(80102);
			// A missing user item counts as 0 held.
			nOwn = itemData == null ? 0 : itemData.num;
			// リング
			ProjectUtil.GetComponentFromObj<UILabel>(ProjectUtil.findObj(mHeroInfoAccessory.transform, "ItemInfo_up"), "num_own").text = nOwn.ToString();
			itemData = DataManager.GetUserItem(80103);
			nOwn = itemData == null ? 0 : itemData.num;
			// ネックレス
			ProjectUtil.GetComponentFromObj<UILabel>(ProjectUtil.findObj(mHeroInfoAccessory.transform, "ItemInfo_separate"), "num_own").text = nOwn.ToString();
		}
		else
		{
			// アクセサリースロット:スロット固定スキル
			mFrm = ProjectUtil.findObj(mHeroInfoStat.transform, "Info_Acce");
			// Builds the same slots, bars and owned counts for the case where IsOpenMemories() is
			// false.
			for (int idx = 0; idx < mInfoData.EquipAccessoryCategory.Length; idx++)
			{
				// アクセサリースロット
				UISprite sprAccSlot = ProjectUtil.GetComponentFromObj<UISprite>(mFrm, "AcceSlot0" + (idx + 1));
				// アクセサリーバー
				UISprite sprAccBar = ProjectUtil.GetComponentFromObj<UISprite>(mHeroInfoAccessory.transform, "AcceBar0" + (idx + 1));
				ItemAccessory.Category catAcc = mInfoData.EquipAccessoryCategory[idx];
				// 未指定
				if (catAcc == ItemAccessory.Category.INVALID)
				{
					sprAccSlot.spriteName = "acce_simple_slot_dis";
					// An unused slot is greyed out and its children hidden, with status_equipok
					// made transparent and both Auth clips cleared.
					sprAccBar.spriteName = "acce_slotbase_dis";
					foreach (Transform child in sprAccSlot.transform)
					{
						child.gameObject.SetActive(false);
					}
					foreach (Transform child in sprAccBar.transform)
					{
						if ((child.name == "status_equipok"))
							child.GetComponent<UISprite>().color = Color.clear;
						else
							child.gameObject.SetActive(false);
					}
					ProjectUtil.GetComponentFromObj<NGUIAEImage>(sprAccBar.transform, "Auth_Equip").sourceClip = null;
					ProjectUtil.GetComponentFromObj<NGUIAEImage>(sprAccBar.transform, "Auth_Unlock").sourceClip = null;
					continue;
				}
				else
					sprAccSlot.spriteName = "acce_simple_slot_nor";

				// 装備中アクセサリー 封印中は無視
				ItemAccessory accItem = mInfoData.userData.isAccessoryEquipSeal[idx] ? null : ItemUtil.GetItemModel(mInfoData.userData.equipAccessory[idx]) as ItemAccessory;
				// アクセサリーロック
				ProjectUtil.findObj(sprAccSlot.transform, "mark_lock").gameObject.SetActive(mInfoData.userData.isAccessoryEquipSeal[idx]);
				// A sealed slot shows lock marks and its equipped accessory is ignored.
				// Ready-to-equip needs an empty, unsealed slot that passes checkAccessory.
				ProjectUtil.findObj(sprAccBar.transform, "status_lock").gameObject.SetActive(mInfoData.userData.isAccessoryEquipSeal[idx]);
				// 覚醒段階解放条件
				bool bPromoteLock = checkAccessory(catAcc, mInfoData.id);
				// 装着可能
				ProjectUtil.GetComponentFromObj<UISprite>(sprAccBar.transform, "status_equipok").color = !mInfoData.userData.isAccessoryEquipSeal[idx] && accItem == null && bPromoteLock ? Color.white : Color.clear;
				// スロット名
				UILabel lblAccBar = ProjectUtil.GetComponentFromObj<UILabel>(sprAccBar.transform, "txt_slotname");
				setAcsSlotName(lblAccBar, catAcc);

				// アクセサリー装備済み
				if (accItem == null)
				{
					// Empty slot: category icons show and item details are hidden. The caution
					// shows when the slot is unsealed but fails checkAccessory.
					string imgSlot = "acce_slotbase_nor";
					sprAccBar.spriteName = imgSlot;
					UISprite sprCategory1 = ProjectUtil.GetComponentFromObj<UISprite>(sprAccSlot.transform, "icon_category");
					UISprite sprCategory = ProjectUtil.GetComponentFromObj<UISprite>(sprAccBar.transform, "icon_category");

					if (catAcc == ItemAccessory.Category.AMULET)
					{
						// @免罪符@
						sprCategory.spriteName = sprCategory1.spriteName = "acce_icon_amulet";
					}
					else if (catAcc == ItemAccessory.Category.ARTIFACT)
					{
						// +信条+
						sprCategory.spriteName = sprCategory1.spriteName = "acce_icon_artifact";
					}
					else if (catAcc == ItemAccessory.Category.JEWEL)
					{
						// |宝玉|
						sprCategory.spriteName = sprCategory1.spriteName = "acce_icon_jewel";
					}
					else if (catAcc == ItemAccessory.Category.LEGACY)
					{
						// |遺産|
						sprCategory.spriteName = sprCategory1.spriteName = "acce_icon_legacy";
					}
					else if (catAcc == ItemAccessory.Category.NECKLACE)
					{
						// |首飾|
						sprCategory.spriteName = sprCategory1.spriteName = "acce_icon_necklace";
					}
					else if (catAcc == ItemAccessory.Category.RING)
					{
						// |指輪|
						sprCategory.spriteName = sprCategory1.spriteName = "acce_icon_ring";
					}
					else
					{
						sprCategory.spriteName = sprCategory1.spriteName = string.Empty;
					}
					sprCategory1.gameObject.SetActive(true);
					sprCategory.gameObject.SetActive(true);

					// アイコン
					ProjectUtil.findObj(sprAccSlot.transform, "ItemIcon").gameObject.SetActive(false);
					ProjectUtil.findObj(sprAccBar.transform, "ItemIcon").gameObject.SetActive(false);
					// アクセサリー名
					ProjectUtil.findObj(sprAccBar.transform, "txt_accename").gameObject.SetActive(false);
					// 装着不可警告
					ProjectUtil.findObj(sprAccBar.transform, "txt_caution").gameObject.SetActive(!mInfoData.userData.isAccessoryEquipSeal[idx] && !bPromoteLock);
				}
				else
				{
					sprAccBar.spriteName = "acce_slotbase_act";

					Transform mIcon = ProjectUtil.findObj(sprAccSlot.transform, "ItemIcon");
					Transform mIconBase = ProjectUtil.findObj(sprAccBar.transform, "ItemIcon");
					UILabel lblName = ProjectUtil.GetComponentFromObj<UILabel>(sprAccBar.transform, "txt_accename");
					// Equipped: both icons and the name show the accessory; the category icons and
					// caution are hidden.
					ItemIcon.setItemIcon(mIcon, accItem);					ItemIcon.setItemIcon(mIconBase, accItem);					lblName.text = accItem.GetItemName();					mIcon.gameObject.SetActive(true);
					mIconBase.gameObject.SetActive(true);
					lblName.gameObject.SetActive(true);					// カテゴリアイコン
					ProjectUtil.findObj(sprAccSlot.transform, "icon_category").gameObject.SetActive(false);
					ProjectUtil.findObj(sprAccBar.transform, "icon_category").gameObject.SetActive(false);
					// 装着不可警告
					ProjectUtil.findObj(sprAccBar.transform, "txt_caution").gameObject.SetActive(false);
				}
				// The remaining children are switched on, skipping those set above; the Auth
				// images are kept off and their clips cleared.
				foreach (Transform child in sprAccSlot.transform)
				{
					if (child.name == "mark_lock" || child.name == "icon_category" || child.name == "ItemIcon")
						continue;
					child.gameObject.SetActive(true);
				}
				foreach (Transform child in sprAccBar.transform)
				{
					if (child.name == "status_lock" || child.name == "status_equipok" || child.name == "icon_category" || child.name == "ItemIcon" || child.name == "txt_accename" || child.name == "txt_caution")
						continue;
					child.gameObject.SetActive(child.name != "Auth_Equip" && child.name != "Auth_Unlock");
				}
				ProjectUtil.GetComponentFromObj<NGUIAEImage>(sprAccBar.transform, "Auth_Equip").sourceClip = null;
				ProjectUtil.GetComponentFromObj<NGUIAEImage>(sprAccBar.transform, "Auth_Unlock").sourceClip = null;
			}
			// 装着アイテム
			itemData = DataManager.GetUserItem(80102);
			// A missing user item counts as 0 held.
			nOwn = itemData == null ? 0 : itemData.num;
			// リング
			ProjectUtil.GetComponentFromObj<UILabel>(ProjectUtil.findObj(mHeroInfoAccessory.transform, "ItemInfo_up"), "num_own").text = nOwn.ToString();
			itemData = DataManager.GetUserItem(80103);
			nOwn = itemData == null ? 0 : itemData.num;
			// ネックレス
			ProjectUtil.GetComponentFromObj<UILabel>(ProjectUtil.findObj(mHeroInfoAccessory.transform, "ItemInfo_separate"), "num_own").text = nOwn.ToString();
		}


		// アイテムリスト
		lstObj.Clear();
		foreach (Transform book in mHeroInfoWinItemList.transform)
		{
			lstObj.Add(book);
		}
		foreach (Transform item in lstObj)
		{
			ProjectUtil.destroyObj(item.gameObject);
		}

		int nMax = 4;
		GameObject aBase = null;
		// Held promote items are sorted with sortItemPrm, and items with a count of 0 or less are
		// skipped.
		List<ItemData> lstItem = new List<ItemData>(DataManager.GetUserItemPromote().Values);
		lstItem.Sort(sortItemPrm);

		foreach (ItemData item in lstItem)
		{
			if (item.num <= 0)
				continue;
			// 列のリセット
			if (++nMax > 4)
			{
				// Items are laid out four per row. nMax starts at 4, so the first shown item
				// creates a row. Six items fill row one and slots 01 and 02 of row two.
				aBase = GameObject.Instantiate(mItemBar) as GameObject;
				aBase.transform.SetParent(mHeroInfoWinItemList.transform, false);
				nMax = 1;
			}
			Transform mItem = ProjectUtil.findObj(aBase.transform, "HeroInfo_ItemOwn0" + nMax);
			ProjectUtil.GetComponentFromObj<UILabel>(mItem, "num_own").text = item.num.ToString();

			ItemModel pModel = ItemUtil.GetItemModel(item.itemId);
			ItemIcon.setItemIcon(ProjectUtil.findObj((mItem), "ItemIcon"), pModel);
			ProjectUtil.GetComponentFromObj<UILabel>(mItem, "txt_itemname").text = pModel.GetItemName();
		}
		// 残りを隠す
		if (aBase != null)
		{
			// Unused slots of the last row are hidden; with six items, slots 03 and 04 of row two.
			// With no items shown, no row exists and nothing is hidden.
			while (++nMax < 5)
				ProjectUtil.findObj(aBase.transform, "HeroInfo_ItemOwn0" + nMax).gameObject.SetActive(false);
		}
		mHeroInfoWinItemList.Reset();
		// 詳細の強化ステータス ここまで

		// ボイス情報の再設定
		UILabel uiLbl = ProjectUtil.GetComponentFromObj<UILabel>(mBtnInfoCharaSoulArts.transform, "txt_rebirth");
		// The required stage is read as the digit at position 4 of the label text. The button
		// locks while that stage is above promoteNum.
		bool bLimit = (uiLbl.text[4] - '0' > mInfoData.userData.promoteNum);
		uiLbl.transform.parent.gameObject.SetActive(bLimit);
		mBtnInfoCharaSoulArts.isEnabled = !bLimit;
		uiLbl = ProjectUtil.GetComponentFromObj<UILabel>(mBtnInfoCharaCamera.transform, "txt_rebirth02");
		// The camera labels keep the required stage digit at position 0.
		bLimit = (uiLbl.text[0] - '0' > mInfoData.userData.promoteNum);
		uiLbl.transform.parent.gameObject.SetActive(bLimit);
		mBtnInfoCharaCamera.isEnabled = !bLimit;
		ProjectUtil.findObj(mBtnInfoCharaCamera.transform, "txt_view").gameObject.SetActive(bLimit);
		ProjectUtil.findObj(mBtnInfoCharaCamera.transform, "txt_view_act").gameObject.SetActive(!bLimit);

		// 色違いの表示条件
		uiLbl = ProjectUtil.GetComponentFromObj<UILabel>(mBtnInfoColchgCamera.transform, "txt_rebirth02");
		bLimit = (uiLbl.text[0] - '0' > mInfoData.userData.promoteNum);
		uiLbl.transform.parent.gameObject.SetActive(bLimit);
		mBtnInfoColchgCamera.isEnabled = !bLimit;
		ProjectUtil.findObj(mBtnInfoColchgCamera.transform, "txt_view").gameObject.SetActive(bLimit);
		ProjectUtil.findObj(mBtnInfoColchgCamera.transform, "txt_view_act").gameObject.SetActive(!bLimit);

		// Each motion button whose name starts with "Btn_select" reads its required stage from
		// position 4 of its label.
		foreach (Transform item in mHeroInfoCharaMotion.transform)
		{
			if (item.name.IndexOf("Btn_select") == 0)
			{
				uiLbl = ProjectUtil.GetComponentFromObj<UILabel>(item, "txt_rebirth");
				bLimit = (uiLbl.text[4] - '0' > mInfoData.userData.promoteNum);
				uiLbl.transform.parent.gameObject.SetActive(bLimit);
				item.GetComponent<UIButton>().isEnabled = !bLimit;
			}
		}
		mFrm = ProjectUtil.findObj(mHeroInfoCharaVoice.transform, "ScrollView");
		VOICE_TYPE[] orderVoice = { VOICE_TYPE.ACTION_A, VOICE_TYPE.ACTION_B, VOICE_TYPE.ACTION_C };
		// The extended action object is used for SSR and SR heroes at promoteNum 3 or more. This
		// skill object is destroyed once startVoice has been read.
		skill = CharBattleUtil.GetSkill(mInfoData.actionSkill == null ? string.Empty : (bAbility && mInfoData.userData.promoteNum >= 3 ? mInfoData.actionSkill.actionObjectNameExt : mInfoData.actionSkill.actionObjectName));
		ActionParamBase action = skill.GetComponent<ActionParamBase>();
		if (action != null)
		{
			// The default order is A, B, C. A skill starting with B gives B, A, C, and one
			// starting with C gives C, A, B.
			if (action.startVoice == VOICE_TYPE.ACTION_B)
			{
				orderVoice[0] = VOICE_TYPE.ACTION_B;
				orderVoice[1] = VOICE_TYPE.ACTION_A;
			}
			else if (action.startVoice == VOICE_TYPE.ACTION_C)
			{
				orderVoice[0] = VOICE_TYPE.ACTION_C;
				orderVoice[1] = VOICE_TYPE.ACTION_A;
				orderVoice[2] = VOICE_TYPE.ACTION_B;
			}
		}
		GameObject.Destroy(skill);
		skill = null;
		// Counts the voices that have no stage label across all books, starting at 1, to pick
		// their entry in orderVoice.
		int nAoNm = 1;
		foreach (Transform book in mFrm)
		{
			foreach (Transform item in book)
			{
				uiLbl = ProjectUtil.GetComponentFromObj<UILabel>(item, "txt_rebirth");
				int nItm = 0;
				// Labels beginning with the stage text lock by the digit at position 4, the same
				// way as the buttons above.
				if (uiLbl.text.IndexOf("覚醒段階") == 0)
				{
					bLimit = (uiLbl.text[4] - '0' > mInfoData.userData.promoteNum);
				}
				else
				{
					if (DataManager.GetCloseModeState().IsOpenMemories())
					{
						bLimit = false;
					}
					else
					{
						// Voices without a stage label unlock only when the player has registered
						// an Dorbetor ID, the hero has promote level 2 or more, and the hero is at
						// max level.
						bLimit = !(DataManager.IsRegistDorbetorId() && mInfoData.userData.promoteNum >= 2 && mInfoData.userData.level >= CharBaseData.MaxLv(mInfoData.rarelity, mInfoData.charType, 0));
					}
					// Stage-labelled voices keep nItm at 0; unlabeled ones take the next count.
					nItm = nAoNm++;
				}
				uiLbl.transform.parent.gameObject.SetActive(bLimit);
				item.GetComponent<UIButton>().isEnabled = !bLimit;

				// ボイス名仕上げ
				uiLbl = ProjectUtil.GetComponentFromObj<UILabel>(item, "txt_label");
				// Everything after "]" in the label is replaced with the enum name from
				// orderVoice. An index of 3 or more wraps to 0, so the third unlabeled voice uses
				// orderVoice[0].
				int nNm = uiLbl.text.IndexOf("]ACTION_");
				if (nNm > 0)
				{
					if (nItm >= 3)
						nItm = 0;
					uiLbl.text = uiLbl.text.Substring(0, nNm + 1) + orderVoice[nItm];
				}
			}
		}

		// 色違い設定
		setColchgInfo();
	}
}
