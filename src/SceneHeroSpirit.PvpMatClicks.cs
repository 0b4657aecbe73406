/*
 * Handles taps on the PvP medium selection, slot-info and auto-choose controls, and commits
 * pending picks back into the scene state. ClickPvpCardSel moves a main mode (PVPLVUP, PVPTAKE,
 * PVPPWRUP) into its base-selection mode and copies the committed base id into mPvpBaseTmp.
 * ClickPvpMatDecideSub later maps each selection mode back to its main mode, checking the pending
 * mPvpBaseTmp or mPvpMatTmp against mPvpList before copying it into mPvpBaseNo or mPvpMatNo, and
 * rebuilds the art slot widgets when the base or take material changes. The info handlers open a
 * detail popup by setting mPvpTakeSlotInfo and copying texts already written into slot widgets, so
 * they depend on that rebuild having run first. The choice handlers fill mPvpMatTmp by rarity and
 * filter toggles, capped at 20 entries.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public partial class SceneHeroSpirit : AbstractScene
{
	/// <summary>
	/// Commits the pending pick of the current selection mode and switches back to its main mode.
	/// Returns true when mMode was one of the six selection modes handled here, and false with no
	/// change otherwise. A pending id counts as usable only when its mPvpList entry has both user
	/// and data set and disable is 0; an unusable pick leaves the committed value in place.
	/// </summary>
	private bool ClickPvpMatDecideSub()
	{
		bool result = false;
		// Level-up base pick: an unusable pending base falls back to the committed one, so the
		// compare below then sees no change and nothing is rebuilt.
		if (this.mMode == SceneHeroSpirit.MODE.PVPLVUPBASE)
		{
			this.mMode = SceneHeroSpirit.MODE.PVPLVUP;
			if (this.mPvpList[this.mPvpBaseTmp].user == null || this.mPvpList[this.mPvpBaseTmp].data == null || this.mPvpList[this.mPvpBaseTmp].disable != 0)
			{
				this.mPvpBaseTmp = this.mPvpBaseNo;
			}
			// Only a real change of base resets the chosen slot and the material list, then
			// refreshes materials and the art slots for the new base.
			if (this.mPvpBaseNo != this.mPvpBaseTmp)
			{
				this.mPvpBaseNo = this.mPvpBaseTmp;
				this.mPvpLvupSlot = 0;
				this.mPvpMatNo = new List<long>();
				this.setPvpMat();
				Dictionary<int, UserLevelData.UserLevel> userLevelTable = DataManager.GetUserLevelTable();
				UserPvpMediumData user = this.mPvpList[this.mPvpBaseNo].user;
				int num = 0;
				// Fills art slots 1 to art from the ability list; a missing list entry becomes a
				// default AbilityData with id 0 and is shown as an empty slot. num is incremented
				// before the slot name is built, so index 0 maps to widget artslot1.
				while ((int)this.mPvpList[this.mPvpBaseNo].art > num)
				{
					UserPvpMediumData.AbilityData abilityData = (user.abilityList != null && user.abilityList.Length > num) ? user.abilityList[num] : default(UserPvpMediumData.AbilityData);
					num++;
					Transform transform = ProjectUtil.findObj(this.mScnPwrupPvpLvupBf, "artslot" + num.ToString());
					// Stops at the first slot widget that is missing or does not have exactly one
					// child, since the code below works on that single child.
					if (transform == null || transform.childCount != 1)
					{
						break;
					}
					// The slot's own label keeps the raw exp as text.
					transform.GetComponent<UILabel>().text = abilityData.exp.ToString();
					transform = transform.GetChild(0);
					transform.gameObject.SetActive(true);
					ItemPvpAbility itemPvpAbility = (abilityData.id > 0) ? (ItemUtil.GetItemModel(abilityData.id) as ItemPvpAbility) : null;
					UISprite componentFromObj = ProjectUtil.GetComponentFromObj<UISprite>(this.mScnPvpCardInfo, "Art");
					// Set abilities take the colours of the card info Art sprite; empty slots are
					// drawn in plain white.
					ProjectUtil.GetComponentFromObj<UISprite>(transform, "Art").color = ((abilityData.id > 0) ? componentFromObj.color : ProjectUtil.GetColorFromInt(255, 255, 255, 255));
					ProjectUtil.GetComponentFromObj<UISprite>(transform, "img_txtbase").color = ((abilityData.id > 0) ? ProjectUtil.GetComponentFromObj<UISprite>(componentFromObj.transform, "txtbase").color : ProjectUtil.GetColorFromInt(255, 255, 255, 255));
					// icon_srot is art_act only when the id resolved to an ItemPvpAbility model;
					// ClickPvpLvupInfo and ClickPvpTakeInfo check this sprite name before opening
					// the popup.
					ProjectUtil.GetComponentFromObj<UISprite>(transform, "icon_srot").spriteName = ((itemPvpAbility == null) ? "art_non" : "art_act");
					UILabel uILabel = ProjectUtil.GetComponentFromObj<UILabel>(transform, "txt_art_name");
					if (abilityData.id > 0)
					{
						UILabel componentFromObj2 = ProjectUtil.GetComponentFromObj<UILabel>(componentFromObj.transform, "txt_art_name");
						// An id with no matching model is shown as the id in angle brackets, e.g.
						// id 42 becomes <42>.
						uILabel.text = ((itemPvpAbility == null) ? ("<" + abilityData.id.ToString() + ">") : itemPvpAbility.GetItemName());
						uILabel.gradientBottom = componentFromObj2.gradientBottom;
						uILabel.gradientTop = componentFromObj2.gradientTop;
						uILabel.color = componentFromObj2.color;
					}
					else
					{
						// Empty slot: a fixed placeholder text in a grey-to-white gradient.
						uILabel.text = "設定なし";
						uILabel.gradientBottom = ProjectUtil.GetColorFromInt(161, 161, 161, 255);
						uILabel.gradientTop = ProjectUtil.GetColorFromInt(255, 255, 255, 255);
						uILabel.color = ProjectUtil.GetColorFromInt(255, 255, 255, 255);
					}
					uILabel = ProjectUtil.GetComponentFromObj<UILabel>(transform, "num_lv");
					// PadLeft(2) right-aligns single-digit levels, e.g. 5 becomes " 5".
					uILabel.text = abilityData.level.ToString().PadLeft(2);
					uILabel.gameObject.SetActive(abilityData.id > 0);
					// The skill object is fetched only to read its AbilityParameter components for
					// the description text, and is destroyed once that text is built.
					GameObject original = (itemPvpAbility == null) ? null : CharBattleUtil.GetSkill(itemPvpAbility.ability.actionObjectName);
					AbilityParameter[] actAbilityParameters = (original == null) ? null : original.GetComponents<AbilityParameter>();
					ProjectUtil.GetComponentFromObj<UILabel>(transform, "txt_info").text = ((itemPvpAbility == null) ? string.Empty : SceneHeroInfo.abilitySklMsg(itemPvpAbility.GetItemInfo(), actAbilityParameters, abilityData.level, null));
					if (original != null)
					{
						UnityEngine.Object.Destroy(original);
					}
					// Exp needed for the next level comes from the user level table entry for
					// level + 1; no entry gives 0, which the code below treats as max level.
					int num2 = userLevelTable.ContainsKey(abilityData.level + 1) ? userLevelTable[abilityData.level + 1].pvpMediumAbilityExp : 0;
					uILabel = ProjectUtil.GetComponentFromObj<UILabel>(transform, "num_next");
					int num3 = abilityData.exp;
					// Clamping keeps the remaining count from going negative. Example: 200 needed
					// with exp 150 shows 50 remaining and a 0.75 gauge; at max level the need is
					// 0, exp clamps to 0, the label shows 0 and the gauge is full.
					if (num3 > num2)
					{
						num3 = num2;
					}
					uILabel.text = (num2 - num3).ToString();
					uILabel.gameObject.SetActive(abilityData.id > 0);
					UISprite componentFromObj3 = ProjectUtil.GetComponentFromObj<UISprite>(transform, "img_expgage");
					componentFromObj3.fillAmount = ((num2 > 0) ? ((float)num3 / (float)num2) : 1f);
					componentFromObj3.gameObject.SetActive(abilityData.id > 0);
					// The level-up button appears only for a set ability that can still level;
					// txt_max replaces it at max level.
					ProjectUtil.findObj(transform, "Btn_ok").gameObject.SetActive(abilityData.id > 0 && num2 > 0);
					ProjectUtil.findObj(transform, "txt_max").gameObject.SetActive(abilityData.id > 0 && !(num2 > 0));
				}
				// Hides every slot widget after the last one filled, e.g. art 2 leaves slots 3
				// onwards hidden with exp text 0, until a slot lookup fails.
				while (true)
				{
					num++;
					Transform transform2 = ProjectUtil.findObj(this.mScnPwrupPvpLvupBf, "artslot" + num.ToString());
					if (transform2 == null || transform2.childCount != 1)
					{
						break;
					}
					transform2.GetComponent<UILabel>().text = "0";
					transform2 = transform2.GetChild(0);
					transform2.gameObject.SetActive(false);
				}
			}
			result = true;
			return result;
		}
		// Level-up material pick: keeps only pending ids that are still usable, in mPvpSort order
		// rather than tap order, and copies the result back into mPvpMatTmp.
		if (this.mMode == SceneHeroSpirit.MODE.PVPLVUPMAT)
		{
			this.mMode = SceneHeroSpirit.MODE.PVPLVUP;
			this.mPvpMatNo = new List<long>();
			foreach (long current in this.mPvpSort)
			{
				if (this.mPvpMatTmp.Contains(current) && this.mPvpList[current].user != null && this.mPvpList[current].data != null && this.mPvpList[current].disable == 0)
				{
					this.mPvpMatNo.Add(current);
				}
			}
			this.setPvpMat();
			this.mPvpMatTmp = new List<long>(this.mPvpMatNo);
			// setPvpLvupInfo(0L) recomputes the preview gauge and the lines after read its labels,
			// so it must run first; int.Parse needs num_lv_after to hold digits.
			this.setPvpLvupInfo(0L);
			Transform transform = ProjectUtil.findObj(this.mScnPvpLvup.transform, "ExpGage");
			int num4 = int.Parse(ProjectUtil.GetComponentFromObj<UILabel>(transform, "num_lv_after").text);
			// Copies the projected level, the plus text and both gauge fills from the preview into
			// the after panel.
			Transform transform3 = ProjectUtil.findObj(this.mScnPwrupPvpLvupAf.transform, "MikoCard_ArtSlot_After");
			ProjectUtil.GetComponentFromObj<UILabel>(transform3, "num_lv_after").text = num4.ToString();
			ProjectUtil.GetComponentFromObj<UILabel>(transform3, "num_plus").text = ProjectUtil.GetComponentFromObj<UILabel>(transform, "num_plus").text;
			ProjectUtil.GetComponentFromObj<UISprite>(transform3, "img_expgage_under").fillAmount = ProjectUtil.GetComponentFromObj<UISprite>(transform, "img_expgage_under").fillAmount;
			ProjectUtil.GetComponentFromObj<UISprite>(transform3, "img_expgage").fillAmount = ProjectUtil.GetComponentFromObj<UISprite>(transform, "img_expgage").fillAmount;
			UserPvpMediumData user2 = this.mPvpList[this.mPvpBaseNo].user;
			// mPvpLvupSlot is 1-based; 0 means no slot chosen and yields a default ability with id
			// 0, so the info text is emptied.
			UserPvpMediumData.AbilityData abilityData2 = (user2 != null && user2.abilityList != null && user2.abilityList.Length >= this.mPvpLvupSlot && this.mPvpLvupSlot > 0) ? user2.abilityList[this.mPvpLvupSlot - 1] : default(UserPvpMediumData.AbilityData);
			ItemPvpAbility itemPvpAbility2 = (abilityData2.id > 0) ? (ItemUtil.GetItemModel(abilityData2.id) as ItemPvpAbility) : null;
			GameObject original2 = (itemPvpAbility2 == null) ? null : CharBattleUtil.GetSkill(itemPvpAbility2.ability.actionObjectName);
			AbilityParameter[] actAbilityParameters = (original2 == null) ? null : original2.GetComponents<AbilityParameter>();
			// The colour string is passed only when the projected level exceeds the level shown in
			// num_lv, so an unchanged level keeps default colouring.
			string abilityColor = (num4 > int.Parse(ProjectUtil.GetComponentFromObj<UILabel>(transform3, "num_lv").text)) ? "13ff00" : null;
			ProjectUtil.GetComponentFromObj<UILabel>(transform3, "txt_info").text = ((itemPvpAbility2 == null) ? string.Empty : SceneHeroInfo.abilitySklMsg(itemPvpAbility2.GetItemInfo(), actAbilityParameters, num4, abilityColor));
			if (original2 != null)
			{
				UnityEngine.Object.Destroy(original2);
			}
			result = true;
			return result;
		}
		// Take base pick: as with level-up, an unusable pending base falls back to the committed
		// one.
		if (this.mMode == SceneHeroSpirit.MODE.PVPTAKEBASE)
		{
			this.mMode = SceneHeroSpirit.MODE.PVPTAKE;
			if (this.mPvpList[this.mPvpBaseTmp].user == null || this.mPvpList[this.mPvpBaseTmp].data == null || this.mPvpList[this.mPvpBaseTmp].disable != 0)
			{
				this.mPvpBaseTmp = this.mPvpBaseNo;
			}
			// If the committed base is unusable too, the base is cleared to 0 and the left panel
			// is left as it was.
			if (this.mPvpList[this.mPvpBaseTmp].user == null || this.mPvpList[this.mPvpBaseTmp].data == null || this.mPvpList[this.mPvpBaseTmp].disable != 0)
			{
				this.mPvpBaseNo = 0L;
			}
			else if (this.mPvpBaseNo != this.mPvpBaseTmp)
			{
				this.mPvpBaseNo = this.mPvpBaseTmp;
				this.mPvpTakeSlotL = 0;
				UserPvpMediumData user3 = this.mPvpList[this.mPvpBaseNo].user;
				int num5 = 0;
				while ((int)this.mPvpList[this.mPvpBaseNo].art > num5)
				{
					UserPvpMediumData.AbilityData abilityData3 = (user3.abilityList != null && user3.abilityList.Length > num5) ? user3.abilityList[num5] : default(UserPvpMediumData.AbilityData);
					num5++;
					// Left panel slots are widgets named MikoCard_ArtSlot1, MikoCard_ArtSlot2 and
					// so on under mScnPwrupPvpTakeL.
					Transform transform4 = ProjectUtil.findObj(this.mScnPwrupPvpTakeL, "MikoCard_ArtSlot" + num5.ToString());
					if (transform4 == null || transform4.childCount != 1)
					{
						break;
					}
					UILabel component = transform4.GetComponent<UILabel>();
					transform4 = transform4.GetChild(0);
					transform4.gameObject.SetActive(true);
					// The child is renamed to panel digit 0, slot number, a dash and the ability
					// id, e.g. slot 2 holding id 15 becomes 02-15.
					transform4.name = "0" + num5.ToString() + "-" + abilityData3.id.ToString();
					ItemPvpAbility itemPvpAbility3 = (abilityData3.id > 0) ? (ItemUtil.GetItemModel(abilityData3.id) as ItemPvpAbility) : null;
					UISprite componentFromObj4 = ProjectUtil.GetComponentFromObj<UISprite>(this.mScnPvpCardInfo, "Art");
					ProjectUtil.GetComponentFromObj<UISprite>(transform4, "Art").color = ((abilityData3.id > 0) ? componentFromObj4.color : ProjectUtil.GetColorFromInt(255, 255, 255, 255));
					ProjectUtil.GetComponentFromObj<UISprite>(transform4, "icon_srot").spriteName = ((itemPvpAbility3 == null) ? "art_non" : "art_act");
					UILabel uILabel2 = ProjectUtil.GetComponentFromObj<UILabel>(transform4, "txt_art_name");
					if (abilityData3.id > 0)
					{
						UILabel componentFromObj5 = ProjectUtil.GetComponentFromObj<UILabel>(componentFromObj4.transform, "txt_art_name");
						uILabel2.text = ((itemPvpAbility3 == null) ? ("<" + abilityData3.id.ToString() + ">") : itemPvpAbility3.GetItemName());
						uILabel2.gradientBottom = componentFromObj5.gradientBottom;
						uILabel2.gradientTop = componentFromObj5.gradientTop;
						uILabel2.color = componentFromObj5.color;
					}
					else
					{
						uILabel2.text = "設定なし";
						uILabel2.gradientBottom = ProjectUtil.GetColorFromInt(161, 161, 161, 255);
						uILabel2.gradientTop = ProjectUtil.GetColorFromInt(255, 255, 255, 255);
						uILabel2.color = ProjectUtil.GetColorFromInt(255, 255, 255, 255);
					}
					GameObject gameObject = ProjectUtil.findObj(transform4, "num_lv").gameObject;
					gameObject.SetActive(abilityData3.id > 0);
					gameObject.GetComponent<UILabel>().text = abilityData3.level.ToString().PadLeft(2);
					// Unlike the level-up panel, the next-level exp comes from
					// UserUtil.GetNextPvpMediumAbilityLevelExp; the clamp and gauge math is the
					// same, with 0 meaning max level, and this panel has no Btn_ok.
					int nextPvpMediumAbilityLevelExp = UserUtil.GetNextPvpMediumAbilityLevelExp(abilityData3.level);
					int num6 = abilityData3.exp;
					if (num6 > nextPvpMediumAbilityLevelExp)
					{
						num6 = nextPvpMediumAbilityLevelExp;
					}
					gameObject = ProjectUtil.findObj(transform4, "num_next").gameObject;
					gameObject.SetActive(abilityData3.id > 0);
					gameObject.GetComponent<UILabel>().text = (nextPvpMediumAbilityLevelExp - num6).ToString();
					float num7 = (nextPvpMediumAbilityLevelExp > 0) ? ((float)num6 / (float)nextPvpMediumAbilityLevelExp) : 1f;
					gameObject = ProjectUtil.findObj(transform4, "img_expgage").gameObject;
					gameObject.SetActive(abilityData3.id > 0);
					gameObject.GetComponent<UISprite>().fillAmount = num7;
					ProjectUtil.findObj(transform4, "txt_max").gameObject.SetActive(abilityData3.id > 0 && !(nextPvpMediumAbilityLevelExp > 0));
					GameObject original3 = (itemPvpAbility3 == null) ? null : CharBattleUtil.GetSkill(itemPvpAbility3.ability.actionObjectName);
					AbilityParameter[] actAbilityParameters = (original3 == null) ? null : original3.GetComponents<AbilityParameter>();
					// The slot's own label holds the description text; ClickPvpTakeInfo reads it
					// back through the child's parent.
					component.text = ((itemPvpAbility3 == null) ? string.Empty : SceneHeroInfo.abilitySklMsg(itemPvpAbility3.GetItemInfo(), actAbilityParameters, abilityData3.level, null));
					if (original3 != null)
					{
						UnityEngine.Object.Destroy(original3);
					}
				}
				// Hides the remaining slots and renames them with ability id 0.
				while (true)
				{
					num5++;
					Transform transform4 = ProjectUtil.findObj(this.mScnPwrupPvpTakeL, "MikoCard_ArtSlot" + num5.ToString());
					if (transform4 == null || transform4.childCount != 1)
					{
						break;
					}
					transform4 = transform4.GetChild(0);
					transform4.gameObject.SetActive(false);
					transform4.name = "0" + num5.ToString() + "-0";
				}
			}
			result = true;
			return result;
		}
		// Take material pick: only the first id of each list is used, so at most one material is
		// committed. An empty pending list gives 0, which is then looked up in mPvpList like any
		// other id.
		if (this.mMode == SceneHeroSpirit.MODE.PVPTAKEMAT)
		{
			this.mMode = SceneHeroSpirit.MODE.PVPTAKE;
			long userPvpMediumDbid = (this.mPvpMatTmp.Count > 0) ? this.mPvpMatTmp[0] : 0L;
			long num8 = (this.mPvpMatNo.Count > 0) ? this.mPvpMatNo[0] : 0L;
			// An unusable pending pick falls back to the current material; if that is unusable as
			// well, the material list is emptied.
			if (this.mPvpList[userPvpMediumDbid].user == null || this.mPvpList[userPvpMediumDbid].data == null || this.mPvpList[userPvpMediumDbid].disable != 0)
			{
				userPvpMediumDbid = num8;
			}
			if (this.mPvpList[userPvpMediumDbid].user == null || this.mPvpList[userPvpMediumDbid].data == null || this.mPvpList[userPvpMediumDbid].disable != 0)
			{
				this.mPvpMatNo = new List<long>();
			}
			else if (num8 != userPvpMediumDbid)
			{
				// A different usable pick replaces the material with it alone, resets the
				// right-side slot choice and rebuilds the right panel the same way as the left,
				// with panel digit 1 in the child names.
				this.mPvpMatNo = new List<long>();
				this.mPvpMatNo.Add(userPvpMediumDbid);
				this.mPvpTakeSlotR = 0;
				UserPvpMediumData user4 = this.mPvpList[this.mPvpMatNo[0]].user;
				int num9 = 0;
				while ((int)this.mPvpList[this.mPvpMatNo[0]].art > num9)
				{
					UserPvpMediumData.AbilityData abilityData4 = (user4.abilityList != null && user4.abilityList.Length > num9) ? user4.abilityList[num9] : default(UserPvpMediumData.AbilityData);
					num9++;
					Transform transform5 = ProjectUtil.findObj(this.mScnPwrupPvpTakeR, "MikoCard_ArtSlot" + num9.ToString());
					if (transform5 == null || transform5.childCount != 1)
					{
						break;
					}
					UILabel component2 = transform5.GetComponent<UILabel>();
					transform5 = transform5.GetChild(0);
					transform5.gameObject.SetActive(true);
					transform5.name = "1" + num9.ToString() + "-" + abilityData4.id.ToString();
					ItemPvpAbility itemPvpAbility4 = (abilityData4.id > 0) ? (ItemUtil.GetItemModel(abilityData4.id) as ItemPvpAbility) : null;
					UISprite componentFromObj6 = ProjectUtil.GetComponentFromObj<UISprite>(this.mScnPvpCardInfo, "Art");
					ProjectUtil.GetComponentFromObj<UISprite>(transform5, "Art").color = ((abilityData4.id > 0) ? componentFromObj6.color : ProjectUtil.GetColorFromInt(255, 255, 255, 255));
					ProjectUtil.GetComponentFromObj<UISprite>(transform5, "icon_srot").spriteName = ((itemPvpAbility4 == null) ? "art_non" : "art_act");
					UILabel uILabel3 = ProjectUtil.GetComponentFromObj<UILabel>(transform5, "txt_art_name");
					if (abilityData4.id > 0)
					{
						UILabel componentFromObj7 = ProjectUtil.GetComponentFromObj<UILabel>(componentFromObj6.transform, "txt_art_name");
						uILabel3.text = ((itemPvpAbility4 == null) ? ("<" + abilityData4.id.ToString() + ">") : itemPvpAbility4.GetItemName());
						uILabel3.gradientBottom = componentFromObj7.gradientBottom;
						uILabel3.gradientTop = componentFromObj7.gradientTop;
						uILabel3.color = componentFromObj7.color;
					}
					else
					{
						uILabel3.text = "設定なし";
						uILabel3.gradientBottom = ProjectUtil.GetColorFromInt(161, 161, 161, 255);
						uILabel3.gradientTop = ProjectUtil.GetColorFromInt(255, 255, 255, 255);
						uILabel3.color = ProjectUtil.GetColorFromInt(255, 255, 255, 255);
					}
					GameObject gameObject2 = ProjectUtil.findObj(transform5, "num_lv").gameObject;
					gameObject2.SetActive(abilityData4.id > 0);
					gameObject2.GetComponent<UILabel>().text = abilityData4.level.ToString().PadLeft(2);
					int nextPvpMediumAbilityLevelExp2 = UserUtil.GetNextPvpMediumAbilityLevelExp(abilityData4.level);
					int num10 = abilityData4.exp;
					if (num10 > nextPvpMediumAbilityLevelExp2)
					{
						num10 = nextPvpMediumAbilityLevelExp2;
					}
					gameObject2 = ProjectUtil.findObj(transform5, "num_next").gameObject;
					gameObject2.SetActive(abilityData4.id > 0);
					gameObject2.GetComponent<UILabel>().text = (nextPvpMediumAbilityLevelExp2 - num10).ToString();
					float num11 = (nextPvpMediumAbilityLevelExp2 > 0) ? ((float)num10 / (float)nextPvpMediumAbilityLevelExp2) : 1f;
					gameObject2 = ProjectUtil.findObj(transform5, "img_expgage").gameObject;
					gameObject2.SetActive(abilityData4.id > 0);
					gameObject2.GetComponent<UISprite>().fillAmount = num11;
					ProjectUtil.findObj(transform5, "txt_max").gameObject.SetActive(abilityData4.id > 0 && !(nextPvpMediumAbilityLevelExp2 > 0));
					GameObject original4 = (itemPvpAbility4 == null) ? null : CharBattleUtil.GetSkill(itemPvpAbility4.ability.actionObjectName);
					AbilityParameter[] actAbilityParameters = (original4 == null) ? null : original4.GetComponents<AbilityParameter>();
					component2.text = ((itemPvpAbility4 == null) ? string.Empty : SceneHeroInfo.abilitySklMsg(itemPvpAbility4.GetItemInfo(), actAbilityParameters, abilityData4.level, null));
					if (original4 != null)
					{
						UnityEngine.Object.Destroy(original4);
					}
				}
				while (true)
				{
					num9++;
					Transform transform5 = ProjectUtil.findObj(this.mScnPwrupPvpTakeR, "MikoCard_ArtSlot" + num9.ToString());
					if (transform5 == null || transform5.childCount != 1)
					{
						break;
					}
					transform5 = transform5.GetChild(0);
					transform5.gameObject.SetActive(false);
					transform5.name = "1" + num9.ToString() + "-0";
				}
			}
			result = true;
			return result;
		}
		// Power-up base pick: a changed base only resets the materials and refreshes them through
		// setPvpMat; no slot widgets are rebuilt here.
		if (this.mMode == SceneHeroSpirit.MODE.PVPPWRUPBASE)
		{
			this.mMode = SceneHeroSpirit.MODE.PVPPWRUP;
			if (this.mPvpList[this.mPvpBaseTmp].user == null || this.mPvpList[this.mPvpBaseTmp].data == null || this.mPvpList[this.mPvpBaseTmp].disable != 0)
			{
				this.mPvpBaseTmp = this.mPvpBaseNo;
			}
			if (this.mPvpBaseNo != this.mPvpBaseTmp)
			{
				this.mPvpBaseNo = this.mPvpBaseTmp;
				this.mPvpMatNo = new List<long>();
				this.setPvpMat();
			}
			result = true;
			return result;
		}
		// Power-up material pick uses the same filter as the level-up one but does not copy the
		// result back into mPvpMatTmp.
		if (this.mMode == SceneHeroSpirit.MODE.PVPPWRUPMAT)
		{
			this.mMode = SceneHeroSpirit.MODE.PVPPWRUP;
			this.mPvpMatNo = new List<long>();
			foreach (long current2 in this.mPvpSort)
			{
				if (this.mPvpMatTmp.Contains(current2) && this.mPvpList[current2].user != null && this.mPvpList[current2].data != null && this.mPvpList[current2].disable == 0)
				{
					this.mPvpMatNo.Add(current2);
				}
			}
			this.setPvpMat();
			result = true;
			return result;
		}
		// Any other mode is left untouched and reported as false.
		return result;
	}

	/// <summary>
	/// Opens the art detail popup for a slot tapped during level-up or take selection. The tap is
	/// ignored unless both btnOK checks pass, the tapped object is active and its icon is art_act,
	/// meaning the slot holds a resolved ability.
	/// </summary>
	private void ClickPvpLvupInfo(GameObject obj)
	{
		if (!this.btnOK1() || !this.btnOK2())
		{
			return;
		}
		if (this.mMode == SceneHeroSpirit.MODE.PVPLVUPBASE || this.mMode == SceneHeroSpirit.MODE.PVPLVUPMAT || this.mMode == SceneHeroSpirit.MODE.PVPTAKEBASE || this.mMode == SceneHeroSpirit.MODE.PVPTAKEMAT)
		{
			if (!obj.activeSelf)
			{
				return;
			}
			if (ProjectUtil.GetComponentFromObj<UISprite>(obj, "icon_srot").spriteName != "art_act")
			{
				return;
			}
			// mPvpTakeSlotInfo marks the popup as open; ClickPvpInfoClose clears it.
			this.mPvpTakeSlotInfo = true;
			// Popup base and title colours are copied from the card info Art sprite and its name
			// label, matching the slot styling.
			UISprite componentFromObj = ProjectUtil.GetComponentFromObj<UISprite>(this.mScnPvpCardInfo, "Art");
			UISprite componentFromObj2 = ProjectUtil.GetComponentFromObj<UISprite>(this.mScnResultPvpInfo, "base");
			componentFromObj2.color = componentFromObj.color;
			ProjectUtil.GetComponentFromObj<UISprite>(componentFromObj2.transform, "Sprite").color = ProjectUtil.GetComponentFromObj<UISprite>(componentFromObj.transform, "txtbase").color;
			UILabel componentFromObj3 = ProjectUtil.GetComponentFromObj<UILabel>(this.mScnResultPvpInfo, "title");
			componentFromObj3.text = "巫術";
			UILabel componentFromObj4 = ProjectUtil.GetComponentFromObj<UILabel>(componentFromObj.transform, "txt_art_name");
			componentFromObj3.gradientTop = componentFromObj4.gradientTop;
			componentFromObj3.gradientBottom = componentFromObj4.gradientBottom;
			componentFromObj3.color = componentFromObj4.color;
			// Name and description are copied from the tapped object's txt_name and info children,
			// so those must already be filled.
			ProjectUtil.GetComponentFromObj<UILabel>(this.mScnResultPvpInfo, "txt_name").text = ProjectUtil.GetComponentFromObj<UILabel>(obj, "txt_name").text;
			ProjectUtil.GetComponentFromObj<UILabel>(ProjectUtil.findObj(this.mScnResultPvpInfo.transform, "Active"), "txt_info").text = ProjectUtil.GetComponentFromObj<UILabel>(obj, "info").text;
			ProjectUtil.GetComponentFromObj<UILabel>(this.mScnResultPvpInfo, "txt_info").color = ProjectUtil.GetColorFromInt(180, 157, 188, 116);
			SoundManager.Play("srb_se_click", false, null, false);
		}
	}

	/// <summary>
	/// Opens the popup for the base medium's art during power-up base selection; nothing happens
	/// until a pending base id above 0 exists. Styling comes from MikoArt and txt_mikoart_name
	/// instead of Art.
	/// </summary>
	private void ClickPvpPwrupInfo(GameObject obj)
	{
		if (!this.btnOK1() || !this.btnOK2())
		{
			return;
		}
		if (this.mMode == SceneHeroSpirit.MODE.PVPPWRUPBASE)
		{
			if (this.mPvpBaseTmp <= 0L)
			{
				return;
			}
			this.mPvpTakeSlotInfo = true;
			UISprite componentFromObj = ProjectUtil.GetComponentFromObj<UISprite>(this.mScnPvpCardInfo, "MikoArt");
			UISprite componentFromObj2 = ProjectUtil.GetComponentFromObj<UISprite>(this.mScnResultPvpInfo, "base");
			componentFromObj2.color = componentFromObj.color;
			ProjectUtil.GetComponentFromObj<UISprite>(componentFromObj2.transform, "Sprite").color = ProjectUtil.GetComponentFromObj<UISprite>(componentFromObj.transform, "txtbase").color;
			UILabel componentFromObj3 = ProjectUtil.GetComponentFromObj<UILabel>(this.mScnResultPvpInfo, "title");
			componentFromObj3.text = "奥義";
			UILabel componentFromObj4 = ProjectUtil.GetComponentFromObj<UILabel>(componentFromObj.transform, "txt_mikoart_name");
			componentFromObj3.gradientTop = componentFromObj4.gradientTop;
			componentFromObj3.gradientBottom = componentFromObj4.gradientBottom;
			componentFromObj3.color = componentFromObj4.color;
			ProjectUtil.GetComponentFromObj<UILabel>(this.mScnResultPvpInfo, "txt_name").text = ProjectUtil.GetComponentFromObj<UILabel>(obj, "txt_name").text;
			ProjectUtil.GetComponentFromObj<UILabel>(ProjectUtil.findObj(this.mScnResultPvpInfo.transform, "Active"), "txt_info").text = ProjectUtil.GetComponentFromObj<UILabel>(obj, "info").text;
			// Uses a different fixed text colour from the art popups.
			ProjectUtil.GetComponentFromObj<UILabel>(this.mScnResultPvpInfo, "txt_info").color = ProjectUtil.GetColorFromInt(187, 180, 157, 255);
			SoundManager.Play("srb_se_click", false, null, false);
		}
	}

	/// <summary>
	/// Opens the popup for a take-panel slot in PVPTAKE mode. obj is the slot child, so the active
	/// check and the description both use its parent, whose label the take rebuild filled.
	/// </summary>
	private void ClickPvpTakeInfo(GameObject obj)
	{
		if (!this.btnOK1() || !this.btnOK2())
		{
			return;
		}
		if (this.mMode == SceneHeroSpirit.MODE.PVPTAKE)
		{
			if (!obj.transform.parent.gameObject.activeSelf)
			{
				return;
			}
			if (ProjectUtil.GetComponentFromObj<UISprite>(obj, "icon_srot").spriteName != "art_act")
			{
				return;
			}
			this.mPvpTakeSlotInfo = true;
			UISprite componentFromObj = ProjectUtil.GetComponentFromObj<UISprite>(this.mScnPvpCardInfo, "Art");
			UISprite componentFromObj2 = ProjectUtil.GetComponentFromObj<UISprite>(this.mScnResultPvpInfo, "base");
			componentFromObj2.color = componentFromObj.color;
			ProjectUtil.GetComponentFromObj<UISprite>(componentFromObj2.transform, "Sprite").color = ProjectUtil.GetComponentFromObj<UISprite>(componentFromObj.transform, "txtbase").color;
			UILabel componentFromObj3 = ProjectUtil.GetComponentFromObj<UILabel>(this.mScnResultPvpInfo, "title");
			componentFromObj3.text = "巫術";
			UILabel componentFromObj4 = ProjectUtil.GetComponentFromObj<UILabel>(componentFromObj.transform, "txt_art_name");
			componentFromObj3.gradientTop = componentFromObj4.gradientTop;
			componentFromObj3.gradientBottom = componentFromObj4.gradientBottom;
			componentFromObj3.color = componentFromObj4.color;
			// The name comes from txt_art_name here, not txt_name as in the other two info
			// handlers.
			ProjectUtil.GetComponentFromObj<UILabel>(this.mScnResultPvpInfo, "txt_name").text = ProjectUtil.GetComponentFromObj<UILabel>(obj, "txt_art_name").text;
			ProjectUtil.GetComponentFromObj<UILabel>(ProjectUtil.findObj(this.mScnResultPvpInfo.transform, "Active"), "txt_info").text = obj.transform.parent.GetComponent<UILabel>().text;
			ProjectUtil.GetComponentFromObj<UILabel>(this.mScnResultPvpInfo, "txt_info").color = ProjectUtil.GetColorFromInt(180, 157, 188, 116);
			SoundManager.Play("srb_se_click", false, null, false);
		}
	}

	/// <summary>
	/// Closes the popup only if one is open, so a stray close plays no sound.
	/// </summary>
	private void ClickPvpInfoClose(GameObject obj)
	{
		if (this.mPvpTakeSlotInfo)
		{
			this.mPvpTakeSlotInfo = false;
			SoundManager.Play("srb_se_click", false, null, false);
		}
	}

	/// <summary>
	/// Opens the auto-choose dialog, only during level-up material selection, and resets its
	/// toggles: C and UC on, R off, level and ability filters on.
	/// </summary>
	private void ClickPvpMatChoice()
	{
		if (!this.btnOK1() || !this.btnOK2())
		{
			return;
		}
		if (this.mMode == SceneHeroSpirit.MODE.PVPLVUPMAT)
		{
			this.mPvpChoice = true;
			this.mTglChoicePvpC.set(true);
			this.mTglChoicePvpUC.set(true);
			this.mTglChoicePvpR.set(false);
			this.mTglChoicePvpLv.set(true);
			this.mTglChoicePvpAbi.set(true);
			SoundManager.Play("srb_se_click", false, null, false);
		}
	}

	/// <summary>
	/// Replaces the pending material list with an automatic pick; the mode stays PVPLVUPMAT, so
	/// nothing is committed until ClickPvpMatDecideSub runs.
	/// </summary>
	private void ClickPvpMatChoiceOk()
	{
		if (this.mPvpChoice)
		{
			this.mPvpChoice = false;
			this.mPvpMatTmp = new List<long>();
			// When no rarity toggle is on, all three rarities are treated as selected.
			bool flag = !this.mTglChoicePvpC.get() && !this.mTglChoicePvpUC.get() && !this.mTglChoicePvpR.get();
			// Rarities are scanned C, UC, R in that order, each in mPvpSort order, so lower
			// rarities fill the 20-entry cap first. Example: with 25 matching C mediums the first
			// 20 are taken and UC and R are never reached.
			for (int i = 0; i < 3; i++)
			{
				if (this.mPvpMatTmp.Count >= 20)
				{
					break;
				}
				CharController.RARELITY rarelity = CharController.RARELITY.C;
				if (i == 1)
				{
					if (!flag && !this.mTglChoicePvpUC.get())
					{
						continue;
					}
					rarelity = CharController.RARELITY.UC;
				}
				else if (i == 2)
				{
					if (!flag && !this.mTglChoicePvpR.get())
					{
						continue;
					}
					rarelity = CharController.RARELITY.R;
				}
				else if (!flag && !this.mTglChoicePvpC.get())
				{
					continue;
				}
				foreach (long current in this.mPvpSort)
				{
					// Excluded: the current base, the medium set in the current PvP deck, and
					// locked mediums.
					if (current != this.mPvpBaseNo)
					{
						if (current != this.mDeckPvp[DataManager.CurrentDeckPvp].userPvpMediumDbid)
						{
							SceneHeroSpirit.pvpInfo pvpInfo = this.mPvpList[current];
							if (!pvpInfo.user.lockFlag)
							{
								if (pvpInfo.data.rarelity == rarelity)
								{
									// With the level filter on, only mediums whose soulArtsLevel
									// is at most 1 qualify.
									if (!this.mTglChoicePvpLv.get() || pvpInfo.user.soulArtsLevel <= 1)
									{
										// With the ability filter on, a medium qualifies when at
										// most one of its abilities has an id above 0; a null
										// ability list always passes.
										if (!this.mTglChoicePvpAbi.get() || !(pvpInfo.user.abilityList != null))
										{
											this.mPvpMatTmp.Add(current);
										}
										else
										{
											int num = 0;
											UserPvpMediumData.AbilityData[] abilityList = pvpInfo.user.abilityList;
											for (int j = 0; j < abilityList.Length; j++)
											{
												UserPvpMediumData.AbilityData abilityData = abilityList[j];
												if (abilityData.id > 0)
												{
													num++;
												}
											}
											if (num <= 1)
											{
												this.mPvpMatTmp.Add(current);
											}
										}
										// The inner break stops this rarity at the cap; the check
										// at the top of the outer loop stops the remaining
										// rarities.
										if (this.mPvpMatTmp.Count >= 20)
										{
											break;
										}
									}
								}
							}
						}
					}
				}
			}
			// Refreshes the level-up preview with the new pending list.
			this.setPvpLvupInfo(0L);
			SoundManager.Play("srb_se_decide", false, null, false);
		}
	}

	/// <summary>
	/// Closes the dialog without touching mPvpMatTmp.
	/// </summary>
	private void ClickPvpMatChoiceCancel()
	{
		if (this.mPvpChoice)
		{
			this.mPvpChoice = false;
			SoundManager.Play("srb_se_cancel", false, null, false);
		}
	}

	/// <summary>
	/// Toggles only respond while the dialog is open.
	/// </summary>
	private void ClickPvpMatChoiceTgl(NGUIToggle tgl)
	{
		if (this.mPvpChoice)
		{
			tgl.set(!tgl.get());
			SoundManager.Play("srb_se_click", false, null, false);
		}
	}

	/// <summary>
	/// Enters base selection from a main mode, copying the committed base into mPvpBaseTmp as the
	/// starting pick and setting mSortPvp.
	/// </summary>
	private void ClickPvpCardSel(GameObject obj)
	{
		if (!this.btnOK1() || !this.btnOK2())
		{
			return;
		}
		if (this.mMode == SceneHeroSpirit.MODE.PVPLVUP)
		{
			this.mMode = SceneHeroSpirit.MODE.PVPLVUPBASE;
			this.mSortPvp = true;
			this.mPvpBaseTmp = this.mPvpBaseNo;
			this.setPvpInfo(this.mPvpBaseTmp);
			// Level-up also seeds the pending materials from the committed ones and refreshes the
			// preview before selection starts.
			this.mPvpMatTmp = new List<long>(this.mPvpMatNo);
			this.setPvpLvupInfo(0L);
			SoundManager.Play("srb_se_click", false, null, false);
			return;
		}
		// Take only shows the base's info; pending materials are not touched.
		if (this.mMode == SceneHeroSpirit.MODE.PVPTAKE)
		{
			this.mMode = SceneHeroSpirit.MODE.PVPTAKEBASE;
			this.mSortPvp = true;
			this.mPvpBaseTmp = this.mPvpBaseNo;
			this.setPvpInfo(this.mPvpBaseTmp);
			SoundManager.Play("srb_se_click", false, null, false);
			return;
		}
		// Power-up refreshes through setPvpPwrupInfo instead of setPvpInfo.
		if (this.mMode == SceneHeroSpirit.MODE.PVPPWRUP)
		{
			this.mMode = SceneHeroSpirit.MODE.PVPPWRUPBASE;
			this.mSortPvp = true;
			this.mPvpBaseTmp = this.mPvpBaseNo;
			this.setPvpPwrupInfo();
			SoundManager.Play("srb_se_click", false, null, false);
		}
	}
}
