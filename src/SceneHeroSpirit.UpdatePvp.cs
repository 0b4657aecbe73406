/*
 * Drives the PvP card screens of SceneHeroSpirit from one method that is run repeatedly. It sets
 * the mode prompt, turns a finished level-up, inheritance, power-up or sale request into a result
 * display, and places card icons into the visible scroll rows. It then recomputes each card's
 * enabled, selected and cost state and steps the result animations. Control passes from the
 * confirm flags (mPvpLvupConfirm, mPvpTakeConfirm, mPvpPwrupConfirm, mPvpSaleConfirm) into the
 * result modes, and the mPvpAuth counter advances the animations until mMode returns to a working
 * mode. Some values carry across calls through UI labels and pvpInfo entries, such as the stored
 * disable state used for ordering and the num_lv_after label read back as the power-up target
 * level.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public partial class SceneHeroSpirit : AbstractScene
{
	/// <summary>
	/// Takes no input and returns nothing, working only through fields. The result branches come
	/// first because they set mMode and mPvpRsltBase, which the layout, state loop and animation
	/// steps read later in the same call.
	/// </summary>
	private void updatePvp()
	{
		UserPvpMediumManager pvpMediumManager = DataManager.GetPvpMediumManager();
		// Only the prompt pair is written here. Any mode not listed, including the result and
		// confirm modes, falls to the final else and shows the collection prompt.
		if (this.mScnPvp.activeSelf)
		{
			if (this.mMode == SceneHeroSpirit.MODE.PVPPWRUPBASE)
			{
				this.mLblPvpInfo.text = "強化するカードを選択してください";
				this.mLblPvpMode.text = "ベースカード選択中";
			}
			else if (this.mMode == SceneHeroSpirit.MODE.PVPPWRUPMAT)
			{
				this.mLblPvpInfo.text = "合成に使用するカードを選択してください";
				this.mLblPvpMode.text = "素材カード選択中";
			}
			else if (this.mMode == SceneHeroSpirit.MODE.PVPLVUPBASE)
			{
				this.mLblPvpInfo.text = "強化したい巫術を持つカードを選択してください";
				this.mLblPvpMode.text = "ベースカード選択中";
			}
			else if (this.mMode == SceneHeroSpirit.MODE.PVPLVUPMAT)
			{
				this.mLblPvpInfo.text = "合成に使用するカードを選択してください";
				this.mLblPvpMode.text = "素材カード選択中";
			}
			else if (this.mMode == SceneHeroSpirit.MODE.PVPTAKEBASE)
			{
				this.mLblPvpInfo.text = "継承するカードを選択してください";
				this.mLblPvpMode.text = "継承カード選択中";
			}
			else if (this.mMode == SceneHeroSpirit.MODE.PVPTAKEMAT)
			{
				this.mLblPvpInfo.text = "素材となるカードを選択してください";
				this.mLblPvpMode.text = "素材カード選択中";
			}
			else if (this.mMode == SceneHeroSpirit.MODE.PVPSALESEL)
			{
				this.mLblPvpInfo.text = "売却するカードを選択してください";
				this.mLblPvpMode.text = "売却カード選択中";
			}
			else if (this.mMode == SceneHeroSpirit.MODE.PVPMIKOCHG)
			{
				this.mLblPvpInfo.text = "編成する巫女カードを選択してください";
				this.mLblPvpMode.text = "編成カード選択中";
			}
			else
			{
				this.mLblPvpInfo.text = "巫女カードは300枚まで所持できます";
				this.mLblPvpMode.text = "巫女カード一覧表示中";
			}
		}
		// At most one result branch runs per call, checked in the order level-up, inheritance,
		// power-up, sale. Each waits at flag value 2 until DataManager reports it is no longer
		// updating, so the result reads user data after the update has finished.
		if (this.mPvpLvupConfirm == 2)
		{
			if (!DataManager.IsUpdating())
			{
				// Resetting the flag to 0 makes this setup run once. mPvpRsltBase starts at 0 and
				// is set to the base card only if that card can still be improved; this later
				// decides whether selection restarts with the same card.
				this.mPvpLvupConfirm = 0;
				this.mMode = SceneHeroSpirit.MODE.PVPLVUPRSLT;
				this.mPvpRsltBase = 0L;
				Transform resultSlot = ProjectUtil.findObj(this.mAnmResultPvpLvup.transform, "MikoCard_ArtSlot_Result");
				// The result slot stays hidden when the base entry lacks data or user, or when the
				// leveled slot number mPvpLvupSlot exceeds the card's art slot count.
				if (this.mPvpList[this.mPvpBaseNo].data == null || this.mPvpList[this.mPvpBaseNo].user == null || (int)this.mPvpList[this.mPvpBaseNo].art < this.mPvpLvupSlot)
				{
					resultSlot.gameObject.SetActive(false);
				}
				else
				{
					resultSlot.gameObject.SetActive(true);
					UserPvpMediumData user = this.mPvpList[this.mPvpBaseNo].user;
					// mPvpLvupSlot is 1-based, so slot 1 reads abilityList[0]. A missing list or a
					// short array yields a default AbilityData whose id of 0 shows as unset.
					int index = this.mPvpLvupSlot - 1;
					UserPvpMediumData.AbilityData abilityData = user.abilityList != null && user.abilityList.Length > index ? user.abilityList[index] : default(UserPvpMediumData.AbilityData);
					this.mPvpLvupNew = (int)abilityData.level;
					ItemPvpAbility itemPvpAbility = (abilityData.id > 0) ? (ItemUtil.GetItemModel(abilityData.id) as ItemPvpAbility) : null;
					ProjectUtil.GetComponentFromObj<UISprite>(resultSlot, "icon_srot").spriteName = ((itemPvpAbility == null) ? "art_non" : "art_act");
					// Id 0 or less shows the unset text and a known ability shows its item name.
					// An id with no ItemPvpAbility model shows the raw id in angle brackets, e.g.
					// <1234>.
					ProjectUtil.GetComponentFromObj<UILabel>(resultSlot, "txt_art_name").text = ((abilityData.id <= 0) ? "設定なし" : ((itemPvpAbility != null) ? itemPvpAbility.GetItemName() : ("<" + abilityData.id + ">")));
					ProjectUtil.GetComponentFromObj<UILabel>(resultSlot, "num_lv").text = this.mPvpLvupOld.ToString().PadLeft(2);
					ProjectUtil.GetComponentFromObj<UILabel>(resultSlot, "num_lv_after").text = this.mPvpLvupNew.ToString().PadLeft(2);
					// The before gauge uses the old level's threshold and the experience text
					// still shown on the ExpGage label. int.Parse throws if that label does not
					// hold a plain integer.
					int nextPvpMediumAbilityLevelExp = UserUtil.GetNextPvpMediumAbilityLevelExp(this.mPvpLvupOld);
					int exp = int.Parse(ProjectUtil.GetComponentFromObj<UILabel>(this.mScnPvpLvup.transform, "ExpGage").text);
					// Clamping keeps the gauge from going past full, e.g. exp 150 against a
					// threshold of 100 becomes 100, giving a fill of 1.
					if (exp > nextPvpMediumAbilityLevelExp)
					{
						exp = nextPvpMediumAbilityLevelExp;
					}
					// A threshold of 0 or less is shown as a full gauge; otherwise, e.g., 30 of
					// 120 gives 0.25.
					this.mPvpLvupGageOld = ((nextPvpMediumAbilityLevelExp <= 0) ? 1f : ((float)exp / (float)nextPvpMediumAbilityLevelExp));
					// The after gauge repeats the same calculation with the new level's threshold
					// and the stored exp of the updated ability.
					nextPvpMediumAbilityLevelExp = UserUtil.GetNextPvpMediumAbilityLevelExp(this.mPvpLvupNew);
					int newExp = (int)abilityData.exp;
					if (newExp > nextPvpMediumAbilityLevelExp)
					{
						newExp = nextPvpMediumAbilityLevelExp;
					}
					this.mPvpLvupGageNew = ((nextPvpMediumAbilityLevelExp <= 0) ? 1f : ((float)newExp / (float)nextPvpMediumAbilityLevelExp));
					ProjectUtil.GetComponentFromObj<UISprite>(resultSlot, "img_expgage").fillAmount = this.mPvpLvupGageNew;
					// The GameObject from GetSkill is only read for its AbilityParameter
					// components and is destroyed below once the description text is built.
					GameObject skillObj = (itemPvpAbility == null) ? null : CharBattleUtil.GetSkill(itemPvpAbility.ability.actionObjectName);
					AbilityParameter[] assetParams = (skillObj == null) ? null : skillObj.GetComponents<AbilityParameter>();
					// The highlight color is passed only when the level rose, so an unchanged
					// level builds the description with a null color.
					string nextColor = (this.mPvpLvupNew <= this.mPvpLvupOld) ? null : "13ff00";
					ProjectUtil.GetComponentFromObj<UILabel>(resultSlot, "txt_info").text = ((itemPvpAbility == null) ? string.Empty : SceneHeroInfo.abilitySklMsg(itemPvpAbility.GetItemInfo(), assetParams, this.mPvpLvupNew, nextColor));
					if (skillObj != null)
					{
						UnityEngine.Object.Destroy(skillObj);
					}
					// A positive threshold at the new level means this slot can still gain levels,
					// so the base card is kept for another round.
					if (nextPvpMediumAbilityLevelExp > 0)
					{
						this.mPvpRsltBase = this.mPvpBaseNo;
					}
					// Otherwise the card's other slots within its art count are scanned. The loop
					// condition stops as soon as one set ability with a positive next threshold
					// marks the card as still improvable.
					for (int i = 0; this.mPvpRsltBase <= 0L && i < (int)this.mPvpList[this.mPvpBaseNo].art; i++)
					{
						if (i != index)
						{
							abilityData = ((user.abilityList != null && user.abilityList.Length > i) ? user.abilityList[i] : default(UserPvpMediumData.AbilityData));
							if (abilityData.id > 0)
							{
								if (UserUtil.GetNextPvpMediumAbilityLevelExp(abilityData.level) > 0)
								{
									this.mPvpRsltBase = this.mPvpBaseNo;
								}
							}
						}
					}
				}
			}
		}
		else if (this.mPvpTakeConfirm == 2)
		{
			if (!DataManager.IsUpdating())
			{
				// For the inheritance result, each of the card's art slots fills a result slot
				// object named with a numeric suffix starting at 1.
				this.mPvpTakeConfirm = 0;
				this.mMode = SceneHeroSpirit.MODE.PVPTAKERSLT;
				this.mPvpRsltBase = 0L;
				UserPvpMediumData takeUser = this.mPvpList[this.mPvpBaseNo].user;
				int slot = 0;
				while ((int)this.mPvpList[this.mPvpBaseNo].art > slot)
				{
					UserPvpMediumData.AbilityData ability = (takeUser.abilityList != null && takeUser.abilityList.Length > slot) ? takeUser.abilityList[slot] : default(UserPvpMediumData.AbilityData);
					// slot is incremented before the lookup, so array index 0 maps to suffix 1.
					// The final value of slot is the last suffix handled, and the hiding loop
					// below continues from there.
					slot++;
					Transform slotObj = ProjectUtil.findObj(this.mAnmResultPvpTake.transform, "MikoCard_ArtSlot" + slot);
					// Each slot object is expected to wrap exactly one child; any other shape, or
					// a missing object, ends the fill loop early.
					if (slotObj == null || slotObj.childCount != 1)
					{
						break;
					}
					slotObj = slotObj.GetChild(0);
					slotObj.gameObject.SetActive(true);
					ItemPvpAbility takeAbility = (ability.id > 0) ? (ItemUtil.GetItemModel(ability.id) as ItemPvpAbility) : null;
					UISprite infoArt = ProjectUtil.GetComponentFromObj<UISprite>(this.mScnPvpCardInfo, "Art");
					// A set ability copies the Art tint and the name label gradients and color
					// from the card info panel. An empty slot gets fixed white and grey colors
					// instead.
					ProjectUtil.GetComponentFromObj<UISprite>(slotObj, "Art").color = ((ability.id <= 0) ? ProjectUtil.GetColorFromInt(255, 255, 255, 255) : infoArt.color);
					ProjectUtil.GetComponentFromObj<UISprite>(slotObj, "icon_srot").spriteName = ((takeAbility == null) ? "art_non" : "art_act");
					UILabel nameLabel = ProjectUtil.GetComponentFromObj<UILabel>(slotObj, "txt_art_name");
					if (ability.id > 0)
					{
						UILabel infoName = ProjectUtil.GetComponentFromObj<UILabel>(infoArt.transform, "txt_art_name");
						nameLabel.text = ((takeAbility == null) ? ("<" + ability.id + ">") : takeAbility.GetItemName());
						nameLabel.gradientBottom = infoName.gradientBottom;
						nameLabel.gradientTop = infoName.gradientTop;
						nameLabel.color = infoName.color;
					}
					else
					{
						nameLabel.text = "設定なし";
						nameLabel.gradientBottom = ProjectUtil.GetColorFromInt(161, 161, 161, 255);
						nameLabel.gradientTop = ProjectUtil.GetColorFromInt(255, 255, 255, 255);
						nameLabel.color = ProjectUtil.GetColorFromInt(255, 255, 255, 255);
					}
					GameObject part = ProjectUtil.findObj(slotObj, "num_lv").gameObject;
					part.SetActive(ability.id > 0);
					part.GetComponent<UILabel>().text = ability.level.ToString().PadLeft(2);
					// Level, remaining exp and gauge are shown only for a set ability. E.g. a
					// threshold of 200 with exp 50 shows 150 remaining and a 0.25 fill; exp above
					// the threshold is clamped, so the remainder shows 0.
					int nextExp = UserUtil.GetNextPvpMediumAbilityLevelExp(ability.level);
					int exp = (int)ability.exp;
					if (exp > nextExp)
					{
						exp = nextExp;
					}
					part = ProjectUtil.findObj(slotObj, "num_next").gameObject;
					part.SetActive(ability.id > 0);
					UILabel nextLabel = part.GetComponent<UILabel>();
					int remaining = nextExp - exp;
					nextLabel.text = remaining.ToString();
					float fillAmount = (nextExp <= 0) ? 1f : ((float)exp / (float)nextExp);
					part = ProjectUtil.findObj(slotObj, "img_expgage").gameObject;
					part.SetActive(ability.id > 0);
					part.GetComponent<UISprite>().fillAmount = fillAmount;
					// img_act marks the slot the player chose on the left, compared against the
					// 1-based slot number.
					ProjectUtil.findObj(slotObj, "img_act").gameObject.SetActive((int)this.mPvpTakeSlotL == slot);
					// An empty slot after inheritance means the card can still take an ability, so
					// it becomes the restart base.
					if (ability.id <= 0)
					{
						this.mPvpRsltBase = this.mPvpBaseNo;
					}
				}
				// Every further slot object beyond the card's art count is hidden, stopping at the
				// first missing or misshaped one, so only this card's slots stay visible.
				while (true)
				{
					slot++;
					Transform restSlot = ProjectUtil.findObj(this.mAnmResultPvpTake.transform, "MikoCard_ArtSlot" + slot);
					if (restSlot == null || restSlot.childCount != 1)
					{
						break;
					}
					restSlot = restSlot.GetChild(0);
					restSlot.gameObject.SetActive(false);
				}
			}
		}
		else if (this.mPvpPwrupConfirm == 2)
		{
			if (!DataManager.IsUpdating())
			{
				this.mPvpPwrupConfirm = 0;
				this.mMode = SceneHeroSpirit.MODE.PVPPWRUPRSLT;
				this.mPvpRsltBase = 0L;
				// The after panel is used through its child when it has exactly one child, and
				// otherwise the after object itself is used.
				Transform afterObj = ProjectUtil.findObj(this.mAnmResultPvpPwrup.transform, "after");
				if (afterObj.childCount == 1)
				{
					afterObj = afterObj.GetChild(0);
				}
				if (this.mPvpList[this.mPvpBaseNo].data == null || this.mPvpList[this.mPvpBaseNo].user == null)
				{
					afterObj.gameObject.SetActive(false);
				}
				else
				{
					afterObj.gameObject.SetActive(true);
					// The soul arts definition comes from the base card's master data, while the
					// level comes from its user record, read after the update finished.
					CharBaseData.SoulArtsData pvpSoulArts = this.mPvpList[this.mPvpBaseNo].data.pvpSoulArts;
					int soulArtsLevel = this.mPvpList[this.mPvpBaseNo].user.soulArtsLevel;
					GameObject skillObj = CharBattleUtil.GetSkill(pvpSoulArts.actionObjectName);
					SoulArtsParameter[] soulParams = (skillObj == null) ? null : skillObj.GetComponents<SoulArtsParameter>();
					ProjectUtil.GetComponentFromObj<UILabel>(afterObj, "txt_mikoart_name").text = pvpSoulArts.actionName;
					ProjectUtil.GetComponentFromObj<UILabel>(afterObj, "txt_info").text = SceneHeroInfo.soulartsSklMsg(pvpSoulArts.actionText, soulParams, soulArtsLevel, false, "13ff00");
					ProjectUtil.GetComponentFromObj<UILabel>(afterObj, "num_lv").text = soulArtsLevel.ToString().PadLeft(2);
					// A negative cost is shown as ALL; other costs are padded to two characters.
					ProjectUtil.GetComponentFromObj<UILabel>(afterObj, "num_cost").text = ((pvpSoulArts.cost >= 0) ? pvpSoulArts.cost.ToString().PadLeft(2) : "ALL");
					UISprite kindSprite = ProjectUtil.GetComponentFromObj<UISprite>(afterObj, "img_atc");
					UISprite artSprite = ProjectUtil.GetComponentFromObj<UISprite>(afterObj, "img_art");
					// With no SoulArtsParameter components, both sprite names are cleared to null.
					if (soulParams == null || soulParams.Length <= 0)
					{
						kindSprite.spriteName = null;
						artSprite.spriteName = null;
					}
					else
					{
						kindSprite.spriteName = string.Empty;
						// The kind takes the first non-empty skill type name that contains atack,
						// or failing that the last non-empty one. If no name is non-empty it stays
						// an empty string.
						for (int k = 0; k < soulParams.Length; k++)
						{
							string skillTypeName = soulParams[k].GetSkillTypeName();
							if (!string.IsNullOrEmpty(skillTypeName))
							{
								kindSprite.spriteName = skillTypeName;
								if (kindSprite.spriteName.Contains("atack"))
								{
									break;
								}
							}
						}
						// Only the last five characters are kept as the icon suffix, so a type
						// name ending in atack yields icon_skillkind_atack. A name shorter than
						// five characters, including the empty one, is left unchanged.
						if (kindSprite.spriteName.Length >= 5)
						{
							kindSprite.spriteName = "icon_skillkind_" + kindSprite.spriteName.Substring(kindSprite.spriteName.Length - 5);
						}
						// In this branch the art icon always comes from the first parameter
						// component.
						artSprite.spriteName = soulParams[0].GetSkillIconName();
					}
					if (skillObj != null)
					{
						UnityEngine.Object.Destroy(skillObj);
					}
					// Below the server's maximum soul arts level the card can be powered up again,
					// so it becomes the restart base.
					if (soulArtsLevel < pvpMediumManager.GetPvpServerConfig().maxPvpSoulartsLevel)
					{
						this.mPvpRsltBase = this.mPvpBaseNo;
					}
				}
			}
		}
		else if (this.mPvpSaleConfirm == 2)
		{
			if (!DataManager.IsUpdating())
			{
				// The sale flag moves to 3 rather than 0, so this summary is built once and the
				// branch is skipped while the flag stays at 3.
				this.mPvpSaleConfirm = 3;
				// Gold before the sale is read back from the confirm panel, and the gain is
				// current gold minus it, e.g. 1000 before and 1600 now reports 600.
				int goldBefore = int.Parse(ProjectUtil.GetComponentFromObj<UILabel>(this.mScnSalePvpConfirm, "num_item").text);
				int soldCount = 0;
				string msg = ProjectUtil.GetComponentFromObj<UILabel>(this.mScnSalePvpConfirm, "num_card_ssr").text;
				// Each rarity count label ends in one suffix character that is dropped before
				// parsing. The five counts are summed into the sold total, and a label that is
				// empty or non-numeric makes parsing throw.
				soldCount += int.Parse(msg.Substring(0, msg.Length - 1));
				msg = ProjectUtil.GetComponentFromObj<UILabel>(this.mScnSalePvpConfirm, "num_card_sr").text;
				soldCount += int.Parse(msg.Substring(0, msg.Length - 1));
				msg = ProjectUtil.GetComponentFromObj<UILabel>(this.mScnSalePvpConfirm, "num_card_r").text;
				soldCount += int.Parse(msg.Substring(0, msg.Length - 1));
				msg = ProjectUtil.GetComponentFromObj<UILabel>(this.mScnSalePvpConfirm, "num_card_uc").text;
				soldCount += int.Parse(msg.Substring(0, msg.Length - 1));
				msg = ProjectUtil.GetComponentFromObj<UILabel>(this.mScnSalePvpConfirm, "num_card_c").text;
				soldCount += int.Parse(msg.Substring(0, msg.Length - 1));
				ProjectUtil.GetComponentFromObj<UILabel>(this.mScnSalePvpResult, "num_item").text = DataManager.GetUserData().gold.ToString();
				msg = "巫女カードを\n";
				// The bracketed hex tags color the numbers in the NGUI label, and [-] ends the
				// color.
				msg = msg + "[E6FF00FF]" + soldCount + "[-]枚売却して\n";
				msg = msg + "[E6FF00FF]" + (DataManager.GetUserData().gold - goldBefore) + "[-]Gを手に入れました";
				ProjectUtil.GetComponentFromObj<UILabel>(this.mScnSalePvpResult, "txt_itemsell").text = msg;
			}
		}
		// The card set in the current PvP deck is always placed first in the ordering and gets the
		// current marker in the state loop.
		long userDbid = this.mDeckPvp[DataManager.CurrentDeckPvp].userPvpMediumDbid;
		// Every entry first targets the hidden stock; only cards given a visible slot below get
		// another parent, and the actual reparent happens in the state loop.
		foreach (SceneHeroSpirit.pvpInfo info in this.mPvpList.Values)
		{
			info.parent = this.mCardStock;
		}
		// Only one scroll is laid out: the selection scroll if active, else the level-up scroll.
		// With neither active, every row returns to stock.
		HsScroll hsScroll = this.mScrPvpSel.gameObject.activeInHierarchy ? this.mScrPvpSel.GetComponent<HsScroll>() : (this.mScrPvpLvup.gameObject.activeInHierarchy ? this.mScrPvpLvup.GetComponent<HsScroll>() : null);
		int offset = 0;
		List<long> order = new List<long>();
		// Cards are ordered as the deck card, then the base card if different, then enabled cards,
		// then disabled ones, each group in mPvpRowList order. The enabled test uses info.disable
		// stored by the previous call, because this call's values are computed further down.
		if (this.mPvpRowList.Contains(userDbid))
		{
			order.Add(userDbid);
		}
		if (userDbid != this.mPvpBaseNo && this.mPvpRowList.Contains(this.mPvpBaseNo))
		{
			order.Add(this.mPvpBaseNo);
		}
		foreach (long dbid in this.mPvpRowList)
		{
			if (dbid != userDbid && dbid != this.mPvpBaseNo)
			{
				if (this.mPvpList[dbid].disable <= 0)
				{
					order.Add(dbid);
				}
			}
		}
		foreach (long dbid in this.mPvpRowList)
		{
			if (dbid != userDbid && dbid != this.mPvpBaseNo)
			{
				if (0 < this.mPvpList[dbid].disable)
				{
					order.Add(dbid);
				}
			}
		}
		// Each row shows six cards and offset advances by six per row whether the row is visible
		// or not, so the third row always shows order[12] to order[17]. Only rows whose y position
		// chkIn accepts hold icons; other rows go back to mCardStock.
		foreach (Transform row in this.mPvpRowObj)
		{
			if (hsScroll != null && hsScroll.chkIn(row.localPosition.y, 0f))
			{
				if (row.parent != hsScroll.transform)
				{
					row.SetParent(hsScroll.transform, false);
				}
				// In the last rows, columns past the end of order are left without a card.
				for (int col = 0; col < 6; col++)
				{
					int pos = offset + col;
					if (pos >= order.Count)
					{
						break;
					}
					this.mPvpList[order[pos]].parent = ProjectUtil.findObj(row, "MikoCard_Icon" + (col + 1));
				}
			}
			else if (row.parent != this.mCardStock)
			{
				row.SetParent(this.mCardStock, false);
			}
			offset += 6;
		}
		// Material lists use the same scheme with five cards per row, taken in mPvpSort order and
		// filtered to cards in mPvpMatList.
		hsScroll = (this.mScrPwrupPvpLvup.gameObject.activeInHierarchy ? this.mScrPwrupPvpLvup.GetComponent<HsScroll>() : (this.mScrPwrupPvpPwrup.gameObject.activeInHierarchy ? this.mScrPwrupPvpPwrup.GetComponent<HsScroll>() : null));
		offset = 0;
		order = new List<long>();
		foreach (long dbid in this.mPvpSort)
		{
			if (this.mPvpMatList.Contains(dbid))
			{
				order.Add(dbid);
			}
		}
		foreach (Transform row in this.mPvpMatObj)
		{
			if (hsScroll != null && hsScroll.chkIn(row.localPosition.y, 0f))
			{
				if (row.parent != hsScroll.transform)
				{
					row.SetParent(hsScroll.transform, false);
				}
				for (int col = 0; col < 5; col++)
				{
					int pos = offset + col;
					if (pos >= order.Count)
					{
						break;
					}
					this.mPvpList[order[pos]].parent = ProjectUtil.findObj(row, "MikoCard_Icon" + (col + 1));
				}
			}
			else if (row.parent != this.mCardStock)
			{
				row.SetParent(this.mCardStock, false);
			}
			offset += 5;
		}
		// On the inheritance screen, the base card and the first material are put into the left
		// and right card holders, overriding the row placement above.
		if (this.mMode == SceneHeroSpirit.MODE.PVPTAKE)
		{
			if (this.mPvpBaseNo > 0L)
			{
				this.mPvpList[this.mPvpBaseNo].parent = this.mScnPwrupPvpTakeCardL;
			}
			if (this.mPvpMatNo.Count > 0 && this.mPvpMatNo[0] > 0L)
			{
				this.mPvpList[this.mPvpMatNo[0]].parent = this.mScnPwrupPvpTakeCardR;
			}
		}
		int disabledCount = 0;
		int salePrice = 0;
		int selectCount = 0;
		int gold = 0;
		// lvupFull holds in material selection when the gauge's remaining exp label reads 0 or
		// less. Both flags parse label text and throw if it is not an integer.
		bool lvupFull = this.mMode == SceneHeroSpirit.MODE.PVPLVUPMAT && int.Parse(ProjectUtil.GetComponentFromObj<UILabel>(ProjectUtil.findObj(this.mScnPvpLvup.transform, "ExpGage"), "num_next").text) <= 0;
		// pwrupFull reads num_lv_after, which this method writes near its end, so it reflects the
		// material count from the previous call.
		bool pwrupFull = this.mMode == SceneHeroSpirit.MODE.PVPPWRUPMAT && int.Parse(ProjectUtil.GetComponentFromObj<UILabel>(this.mScnPvpPwrup, "num_lv_after").text) >= pvpMediumManager.GetPvpServerConfig().maxPvpSoulartsLevel;
		SceneHeroSpirit.pvpInfo baseInfo = this.mPvpList[this.mPvpBaseNo];
		// Entries lacking either user or data are skipped entirely, so they are neither shown,
		// counted nor charged.
		foreach (SceneHeroSpirit.pvpInfo info in this.mPvpList.Values)
		{
			if (info.user != null)
			{
				if (!(info.data == null))
				{
					// Icons are created once per entry when first needed: named by dbid, parked in
					// stock, wired to short and long click handlers, with their child widgets
					// cached on the entry.
					if (info.obj == null)
					{
						info.obj = UnityEngine.Object.Instantiate<GameObject>(this.mIconPvp).transform;
						info.obj.name = info.user.dbid.ToString();
						info.obj.SetParent(this.mCardStock, false);
						NGUIOnClick onClick = info.obj.gameObject.AddComponent<NGUIOnClick>();
						onClick.add(new NGUIOnClick.Callback(this.ClickPvpCard));
						onClick.addLong(new NGUIOnClick.Callback(this.ClickPvpCardLong));
						info.card = ProjectUtil.GetComponentFromObj<MikoCardIcon>(info.obj, "Card");
						info.mrk = ProjectUtil.findObj(info.obj, "fnt_new").gameObject;
						info.crnt = ProjectUtil.findObj(info.obj, "Label").gameObject;
						info.sel = ProjectUtil.findObj(info.obj, "Label_select").gameObject;
						info.selcol = ProjectUtil.GetComponentFromObj<UILabel>(info.sel.transform, "txt_select");
					}
					MstPvpMediumRarity rarity = pvpMediumManager.GetPvpMediumRarity(info.data.rarelity);
					bool isCurrent = info.user.dbid == userDbid;
					bool selected = false;
					// Costs: choosing a base for inheritance costs goldByAbMv; each chosen
					// material costs goldByAbRf for level-up or goldBySaRf for power-up. The sale
					// screen sums selPrice into salePrice instead.
					if (this.mMode == SceneHeroSpirit.MODE.PVPLVUPBASE || this.mMode == SceneHeroSpirit.MODE.PVPTAKEBASE || this.mMode == SceneHeroSpirit.MODE.PVPPWRUPBASE)
					{
						selected = (info.user.dbid == this.mPvpBaseTmp);
						if (selected && this.mMode == SceneHeroSpirit.MODE.PVPTAKEBASE)
						{
							gold += rarity.goldByAbMv;
						}
					}
					else if (this.mMode == SceneHeroSpirit.MODE.PVPLVUPMAT || this.mMode == SceneHeroSpirit.MODE.PVPPWRUPMAT)
					{
						selected = this.mPvpMatTmp.Contains(info.user.dbid);
						if (selected)
						{
							if (this.mMode == SceneHeroSpirit.MODE.PVPLVUPMAT)
							{
								gold += rarity.goldByAbRf;
							}
							else if (this.mMode == SceneHeroSpirit.MODE.PVPPWRUPMAT)
							{
								gold += rarity.goldBySaRf;
							}
						}
					}
					else if (this.mMode == SceneHeroSpirit.MODE.PVPLVUP || this.mMode == SceneHeroSpirit.MODE.PVPPWRUP)
					{
						if (this.mPvpMatNo.Contains(info.user.dbid))
						{
							if (this.mMode == SceneHeroSpirit.MODE.PVPLVUP)
							{
								gold += rarity.goldByAbRf;
							}
							else if (this.mMode == SceneHeroSpirit.MODE.PVPPWRUP)
							{
								gold += rarity.goldBySaRf;
							}
							selectCount++;
						}
					}
					else if (this.mMode == SceneHeroSpirit.MODE.PVPTAKE || this.mMode == SceneHeroSpirit.MODE.PVPTAKEMAT)
					{
						// In inheritance, the move cost is charged once, for the base card.
						if (info.user.dbid == this.mPvpBaseNo)
						{
							gold += rarity.goldByAbMv;
						}
						if (this.mMode == SceneHeroSpirit.MODE.PVPTAKEMAT)
						{
							selected = this.mPvpMatTmp.Contains(info.user.dbid);
						}
						else if (this.mMode == SceneHeroSpirit.MODE.PVPTAKE && this.mPvpMatNo.Contains(info.user.dbid))
						{
							selectCount++;
						}
					}
					else if (this.mMode == SceneHeroSpirit.MODE.PVPSALESEL)
					{
						selected = this.mPvpMatNo.Contains(info.user.dbid);
						if (selected)
						{
							salePrice += rarity.selPrice;
						}
					}
					// disable is 0 for selectable, 1 for not allowed in this mode, and -1 for a
					// capacity limit that still lets already selected cards be unselected. The
					// first matching rule wins.
					int disable = 0;
					if (this.mMode == SceneHeroSpirit.MODE.PVPMIKOCHG && (info.data.IsAlmightySoulArts() || isCurrent))
					{
						disable = 1;
					}
					else if ((this.mMode == SceneHeroSpirit.MODE.PVPLVUPBASE || this.mMode == SceneHeroSpirit.MODE.PVPTAKEBASE) && info.art <= 0)
					{
						disable = 1;
					}
					else if (this.mMode == SceneHeroSpirit.MODE.PVPPWRUPBASE && (string.IsNullOrEmpty(info.data.pvpSoulArts.actionObjectName) || info.data.IsAlmightySoulArts() || info.user.soulArtsLevel >= pvpMediumManager.GetPvpServerConfig().maxPvpSoulartsLevel))
					{
						disable = 1;
					}
					else if ((this.mMode == SceneHeroSpirit.MODE.PVPLVUPMAT || this.mMode == SceneHeroSpirit.MODE.PVPTAKEMAT || this.mMode == SceneHeroSpirit.MODE.PVPPWRUPMAT) && (info.user.dbid == this.mPvpBaseNo || info.user.lockFlag || isCurrent))
					{
						disable = 1;
					}
					else if (this.mMode == SceneHeroSpirit.MODE.PVPTAKEBASE && this.mPvpMatNo.Contains(info.user.dbid))
					{
						disable = 1;
					}
					else if (this.mMode == SceneHeroSpirit.MODE.PVPTAKEMAT && (int)info.art <= 0)
					{
						disable = 1;
					}
					else if (this.mMode == SceneHeroSpirit.MODE.PVPPWRUPMAT && (baseInfo.data == null || ((baseInfo.data.pvpSoulArts.actionObjectName != info.data.pvpSoulArts.actionObjectName) && !info.data.IsAlmightySoulArts())))
					{
						disable = 1;
					}
					else if (this.mMode == SceneHeroSpirit.MODE.PVPSALESEL && (info.user.lockFlag || isCurrent))
					{
						disable = 1;
					}
					else if (this.mMode == SceneHeroSpirit.MODE.PVPLVUPMAT && (this.mPvpMatTmp.Count >= 20 || lvupFull) && !selected)
					{
						disable = -1;
					}
					else if (this.mMode == SceneHeroSpirit.MODE.PVPPWRUPMAT && pwrupFull && !selected)
					{
						disable = -1;
					}
					// This test is inverted: the inner loop sets 1 when any other card shares this
					// card's soul arts or is almighty, then 1 - disable makes such a card
					// selectable. E.g. two cards with the same soul arts enable each other, while
					// a card with no partner ends at 1.
					if (disable == 0 && this.mMode == SceneHeroSpirit.MODE.PVPPWRUPBASE)
					{
						foreach (SceneHeroSpirit.pvpInfo other in this.mPvpList.Values)
						{
							if (other.user != null)
							{
								if (!(other.data == null))
								{
									if (info.user.dbid != other.user.dbid)
									{
										if (info.data.pvpSoulArts.actionObjectName == other.data.pvpSoulArts.actionObjectName || other.data.IsAlmightySoulArts())
										{
											disable = 1;
											break;
										}
									}
								}
							}
						}
						disable = 1 - disable;
					}
					// Level-up bases use the same inversion: a card is enabled only if one of its
					// art slots has a positive next threshold, meaning it can still level.
					if (disable == 0 && this.mMode == SceneHeroSpirit.MODE.PVPLVUPBASE)
					{
						for (int n = 0; n < (int)info.art; n++)
						{
							UserPvpMediumData.AbilityData slotAbility = (info.user.abilityList != null && info.user.abilityList.Length > n) ? info.user.abilityList[n] : default(UserPvpMediumData.AbilityData);
							if (UserUtil.GetNextPvpMediumAbilityLevelExp(slotAbility.level) > 0)
							{
								disable = 1;
								break;
							}
						}
						disable = 1 - disable;
					}
					// The icon is reparented only when its target changed, keeping its local
					// transform values.
					if (info.obj.parent != info.parent)
					{
						info.obj.SetParent(info.parent, false);
					}
					// Icons left in the stock get null card info; only placed icons show their
					// user data.
					info.card.info = ((info.parent != this.mCardStock) ? info.user : null);
					info.crnt.SetActive(isCurrent);
					// The tint is reapplied only when the disable value changes, and any nonzero
					// value dims the icon. mPvpIconOmit is passed through to SetColor.
					if (info.disable != disable)
					{
						info.disable = disable;
						Color color = (info.disable != 0) ? ProjectUtil.GetColorFromInt(90, 90, 90, 255) : ProjectUtil.GetColorFromInt(255, 255, 255, 255);
						ProjectUtil.SetColor(info.obj, color, mPvpIconOmit);
					}
					if (this.mSelect != null && selected)
					{
						info.selcol.color = this.mSelect.color;
					}
					info.sel.SetActive(selected);
					info.mrk.SetActive(pvpMediumManager.isNewCard(info.user.dbid));
					// Both 1 and -1 count as disabled for the selectable total.
					if (disable != 0)
					{
						disabledCount++;
					}
					if (selected)
					{
						selectCount++;
					}
				}
			}
		}
		// Shows selected over selectable, e.g. 50 sorted cards with 5 disabled and 3 selected
		// gives 3/45.
		ProjectUtil.GetComponentFromObj<UILabel>(this.mScnPvpSale, "num_select").text = selectCount + "/" + (this.mPvpSort.Count - disabledCount);
		ProjectUtil.GetComponentFromObj<UILabel>(this.mScnPvpSale, "num_gold").text = salePrice.ToString();
		ProjectUtil.GetComponentFromObj<UILabel>(this.mScnPvpLvup, "num_select").text = selectCount.ToString();
		// 20 matches the material limit used by the -1 rule.
		ProjectUtil.GetComponentFromObj<UILabel>(this.mScnPvpLvup, "txt_max").text = "/" + 20;
		ProjectUtil.GetComponentFromObj<UILabel>(this.mScnPvpLvup, "num_gold").text = gold.ToString();
		UIButton button = ProjectUtil.GetComponentFromObj<UIButton>(this.mScnPvpLvup, "Btn_ok");
		// A button is enabled only when something is selected and gold covers the total. The gold
		// warning shows when the button is disabled despite a selection, which here can only mean
		// a gold shortfall.
		button.isEnabled = (gold <= DataManager.GetUserData().gold && selectCount > 0);
		ProjectUtil.findObj(button.transform, "txt_gold").gameObject.SetActive(!button.isEnabled && selectCount > 0);
		ProjectUtil.GetComponentFromObj<UILabel>(this.mScnPvpPwrup, "num_gold").text = gold.ToString();
		button = ProjectUtil.GetComponentFromObj<UIButton>(this.mScnPvpPwrup, "Btn_ok");
		button.isEnabled = (gold <= DataManager.GetUserData().gold && selectCount > 0);
		ProjectUtil.findObj(button.transform, "txt_gold").gameObject.SetActive(!button.isEnabled && selectCount > 0);
		int baseLevel = (baseInfo.user == null) ? 0 : baseInfo.user.soulArtsLevel;
		// Each selected material raises the shown soul arts level by one, e.g. level 3 with 2
		// materials shows 5. This label is read back as pwrupFull on the next call.
		ProjectUtil.GetComponentFromObj<UILabel>(this.mScnPvpPwrup, "num_lv_after").text = (baseLevel + selectCount).ToString();
		ProjectUtil.GetComponentFromObj<UILabel>(this.mScnPwrupPvpPwrup, "num_befor").text = ((baseInfo.user == null) ? "--" : baseInfo.user.soulArtsLevel.ToString());
		ProjectUtil.GetComponentFromObj<UILabel>(this.mScnPwrupPvpPwrup, "num_after").text = ((baseInfo.user == null) ? "--" : (baseInfo.user.soulArtsLevel + selectCount).ToString());
		ProjectUtil.GetComponentFromObj<UILabel>(this.mScnPwrupPvpPwrup, "num_goldafter").text = gold.ToString();
		button = ProjectUtil.GetComponentFromObj<UIButton>(this.mScnPwrupPvpPwrup, "Btn_ok");
		button.isEnabled = (gold <= DataManager.GetUserData().gold && selectCount > 0);
		ProjectUtil.GetComponentFromObj<UILabel>(button.transform, "disable").text = ((selectCount <= 0) ? string.Empty : "ゴールドが足りません");
		ProjectUtil.GetComponentFromObj<UILabel>(this.mScnPwrupPvpLvupAf, "num_goldafter").text = gold.ToString();
		button = ProjectUtil.GetComponentFromObj<UIButton>(this.mScnPwrupPvpLvupAf, "Btn_ok");
		button.isEnabled = (gold <= DataManager.GetUserData().gold && selectCount > 0);
		ProjectUtil.GetComponentFromObj<UILabel>(button.transform, "disable").text = ((selectCount <= 0) ? string.Empty : "ゴールドが足りません");
		ProjectUtil.GetComponentFromObj<UILabel>(this.mScnPwrupPvpTake, "num_goldafter").text = gold.ToString();
		button = ProjectUtil.GetComponentFromObj<UIButton>(this.mScnPwrupPvpTake, "Btn_ok");
		// Inheritance also needs a base, a material and both left and right slots. The disable
		// text names the first missing step, in the order card, slots, gold.
		button.isEnabled = (gold <= DataManager.GetUserData().gold && this.mPvpBaseNo > 0L && selectCount > 0 && this.mPvpTakeSlotL > 0 && this.mPvpTakeSlotR > 0);
		ProjectUtil.GetComponentFromObj<UILabel>(button.transform, "disable").text = ((this.mPvpBaseNo > 0L && selectCount > 0) ? ((this.mPvpTakeSlotL > 0 && this.mPvpTakeSlotR > 0) ? "ゴールドが足りません" : "巫術を選択してください") : "巫女を選択してください");
		// mPvpAuth steps the result animations: 0 starts them and 1 switches them into a loop. Any
		// higher value, which this method never sets, plays the outro and then leaves the result
		// mode.
		if (this.mMode == SceneHeroSpirit.MODE.PVPLVUPRSLT)
		{
			if (this.mPvpAuth == 0)
			{
				this.mPvpAuth++;
				this.mAnmResultPvpLvup.autoPlay = this.mAnmResultPvpLvup2.autoPlay = this.mAnmResultPvpLvup3.autoPlay = true;
				this.mAnmResultPvpLvup.playLoop = this.mAnmResultPvpLvup2.playLoop = this.mAnmResultPvpLvup3.playLoop = false;
				// The clips start from 0 with an out point of 5 seconds; once past 4 seconds they
				// loop from 4 until the outro is requested.
				this.mAnmResultPvpLvup.playTime = this.mAnmResultPvpLvup2.playTime = this.mAnmResultPvpLvup.playInTime = this.mAnmResultPvpLvup2.playInTime = 0f;
				this.mAnmResultPvpLvup.playOutTime = this.mAnmResultPvpLvup2.playOutTime = 5f;
				this.mAnmResultPvpLvup3.playTime = this.mAnmResultPvpLvup3.playInTime = 0f;
				// The third clip runs past its short intro only when the level rose, with an out
				// point of 3.4 rather than 0. Later checks use playOutTime > 1 to detect this
				// case.
				this.mAnmResultPvpLvup3.playOutTime = ((this.mPvpLvupOld >= this.mPvpLvupNew) ? 0f : 3.4f);
				this.mPvpRsltSE = SoundManager.Play("srb_se_sortilege_good", false, null, false);
			}
			else if (this.mPvpAuth == 1)
			{
				if (!this.mAnmResultPvpLvup.playLoop && this.mAnmResultPvpLvup.playTime > 4f)
				{
					this.mAnmResultPvpLvup.playLoop = this.mAnmResultPvpLvup2.playLoop = true;
					this.mAnmResultPvpLvup.playInTime = this.mAnmResultPvpLvup2.playInTime = 4f;
				}
				// When the level rose, the third clip first plays up to 3.4. Once it stops, it
				// jumps to 3.5 with the shared out point and the level-up voice and sound play.
				// playInTime below 1 marks this jump as still pending.
				if (this.mAnmResultPvpLvup3.playOutTime > 1f)
				{
					if (this.mAnmResultPvpLvup3.playInTime < 1f)
					{
						if (!NGUIAEImageExt.IsPlaying(this.mAnmResultPvpLvup3))
						{
							this.mAnmResultPvpLvup3.playTime = this.mAnmResultPvpLvup3.playInTime = 3.5f;
							this.mAnmResultPvpLvup3.playOutTime = this.mAnmResultPvpLvup.playOutTime;
							SoundManager.LoadCueSheet(this.mPvpVoice);
							SoundManager.PlayVoice(this.mPvpVoice, PVPMEDIUM_VOICE_TYPE.LEVELUP01);
							SoundManager.Play("srb_se_sortilege_lvup", false, null, false);
						}
					}
					else if (!this.mAnmResultPvpLvup3.playLoop && this.mAnmResultPvpLvup3.playTime > 4f)
					{
						this.mAnmResultPvpLvup3.playLoop = true;
						this.mAnmResultPvpLvup3.playInTime = 4f;
					}
				}
			}
			else if (this.mAnmResultPvpLvup.playLoop)
			{
				this.mAnmResultPvpLvup.playLoop = this.mAnmResultPvpLvup2.playLoop = this.mAnmResultPvpLvup3.playLoop = false;
				this.mAnmResultPvpLvup.playTime = this.mAnmResultPvpLvup.playOutTime;
				this.mAnmResultPvpLvup2.playTime = this.mAnmResultPvpLvup2.playOutTime;
				this.mAnmResultPvpLvup.playOutTime = this.mAnmResultPvpLvup.duration;
				this.mAnmResultPvpLvup2.playOutTime = this.mAnmResultPvpLvup2.duration;
				if (this.mAnmResultPvpLvup3.playOutTime > 1f)
				{
					this.mAnmResultPvpLvup3.playTime = this.mAnmResultPvpLvup3.playOutTime;
					this.mAnmResultPvpLvup3.playOutTime = this.mAnmResultPvpLvup3.duration;
				}
			}
			else if (!NGUIAEImageExt.IsPlaying(this.mAnmResultPvpLvup))
			{
				this.mMode = SceneHeroSpirit.MODE.PVPLVUP;
				this.clearFlag();
				if (this.mPvpRsltBase > 0L)
				{
					this.mMode = SceneHeroSpirit.MODE.PVPLVUPBASE;
					this.mPvpBaseTmp = this.mPvpRsltBase;
					this.ClickPvpMatDecideSub();
				}
			}
		}
		else if (this.mMode == SceneHeroSpirit.MODE.PVPTAKERSLT)
		{
			if (this.mPvpAuth == 0)
			{
				this.mPvpAuth++;
				this.mAnmResultPvpTake.autoPlay = this.mAnmResultPvpTake2.autoPlay = true;
				this.mAnmResultPvpTake.playLoop = this.mAnmResultPvpTake2.playLoop = false;
				this.mAnmResultPvpTake.playTime = this.mAnmResultPvpTake2.playTime = this.mAnmResultPvpTake.playInTime = this.mAnmResultPvpTake2.playInTime = 0f;
				// Inheritance uses the same scheme with a 6-second out point, and the voice plays
				// when the loop begins at 4.
				this.mAnmResultPvpTake.playOutTime = this.mAnmResultPvpTake2.playOutTime = 6f;
				this.mPvpRsltSE = SoundManager.Play("srb_se_inheritance_good", false, null, false);
			}
			else if (this.mPvpAuth == 1)
			{
				if (!this.mAnmResultPvpTake.playLoop && this.mAnmResultPvpTake.playTime > 4f)
				{
					this.mAnmResultPvpTake.playLoop = this.mAnmResultPvpTake2.playLoop = true;
					this.mAnmResultPvpTake.playInTime = this.mAnmResultPvpTake2.playInTime = 4f;
					SoundManager.LoadCueSheet(this.mPvpVoice);
					SoundManager.PlayVoice(this.mPvpVoice, PVPMEDIUM_VOICE_TYPE.LEVELUP01);
				}
			}
			else if (this.mAnmResultPvpTake.playLoop)
			{
				this.mAnmResultPvpTake.playLoop = this.mAnmResultPvpTake2.playLoop = false;
				this.mAnmResultPvpTake.playTime = this.mAnmResultPvpTake.playOutTime;
				this.mAnmResultPvpTake2.playTime = this.mAnmResultPvpTake2.playOutTime;
				this.mAnmResultPvpTake.playOutTime = this.mAnmResultPvpTake.duration;
				this.mAnmResultPvpTake2.playOutTime = this.mAnmResultPvpTake2.duration;
			}
			else if (!NGUIAEImageExt.IsPlaying(this.mAnmResultPvpTake))
			{
				this.mMode = SceneHeroSpirit.MODE.PVPTAKE;
				this.clearFlag();
				// The inheritance result icon is also cleared so it no longer shows the card.
				this.mScnResultPvpTakeIcon.info = null;
				if (this.mPvpRsltBase > 0L)
				{
					this.mMode = SceneHeroSpirit.MODE.PVPTAKEBASE;
					this.mPvpBaseTmp = this.mPvpRsltBase;
					this.ClickPvpMatDecideSub();
				}
			}
		}
		else if (this.mMode == SceneHeroSpirit.MODE.PVPPWRUPRSLT)
		{
			if (this.mPvpAuth == 0)
			{
				this.mPvpAuth++;
				this.mAnmResultPvpPwrup.autoPlay = this.mAnmResultPvpPwrup2.autoPlay = true;
				this.mAnmResultPvpPwrup.playLoop = this.mAnmResultPvpPwrup2.playLoop = false;
				this.mAnmResultPvpPwrup.playTime = this.mAnmResultPvpPwrup2.playTime = this.mAnmResultPvpPwrup.playInTime = this.mAnmResultPvpPwrup2.playInTime = 0f;
				// Power-up uses the same scheme with a 5-second out point, and the voice plays
				// when the loop begins.
				this.mAnmResultPvpPwrup.playOutTime = this.mAnmResultPvpPwrup2.playOutTime = 5f;
				this.mPvpRsltSE = SoundManager.Play("srb_se_mystery_good", false, null, false);
			}
			else if (this.mPvpAuth == 1)
			{
				if (!this.mAnmResultPvpPwrup.playLoop && this.mAnmResultPvpPwrup.playTime > 4f)
				{
					this.mAnmResultPvpPwrup.playLoop = this.mAnmResultPvpPwrup2.playLoop = true;
					this.mAnmResultPvpPwrup.playInTime = this.mAnmResultPvpPwrup2.playInTime = 4f;
					SoundManager.LoadCueSheet(this.mPvpVoice);
					SoundManager.PlayVoice(this.mPvpVoice, PVPMEDIUM_VOICE_TYPE.LEVELUP01);
				}
			}
			else if (this.mAnmResultPvpPwrup.playLoop)
			{
				this.mAnmResultPvpPwrup.playLoop = this.mAnmResultPvpPwrup2.playLoop = false;
				this.mAnmResultPvpPwrup.playTime = this.mAnmResultPvpPwrup.playOutTime;
				this.mAnmResultPvpPwrup2.playTime = this.mAnmResultPvpPwrup2.playOutTime;
				this.mAnmResultPvpPwrup.playOutTime = this.mAnmResultPvpPwrup.duration;
				this.mAnmResultPvpPwrup2.playOutTime = this.mAnmResultPvpPwrup2.duration;
			}
			else if (!NGUIAEImageExt.IsPlaying(this.mAnmResultPvpPwrup))
			{
				this.mMode = SceneHeroSpirit.MODE.PVPPWRUP;
				this.clearFlag();
				if (this.mPvpRsltBase > 0L)
				{
					this.mMode = SceneHeroSpirit.MODE.PVPPWRUPBASE;
					this.mPvpBaseTmp = this.mPvpRsltBase;
					this.ClickPvpMatDecideSub();
				}
			}
		}
		else
		{
			// Outside the result modes, all result clips are stopped and rewound, and mPvpAuth
			// returns to 0 so the next result starts from its first step.
			this.mPvpAuth = 0;
			this.mAnmResultPvpLvup.autoPlay = this.mAnmResultPvpTake.autoPlay = this.mAnmResultPvpPwrup.autoPlay = false;
			this.mAnmResultPvpLvup.playLoop = this.mAnmResultPvpTake.playLoop = this.mAnmResultPvpPwrup.playLoop = false;
			this.mAnmResultPvpLvup.playTime = this.mAnmResultPvpLvup.playInTime = this.mAnmResultPvpLvup.playOutTime = 0f;
			this.mAnmResultPvpTake.playTime = this.mAnmResultPvpTake.playInTime = this.mAnmResultPvpTake.playOutTime = 0f;
			this.mAnmResultPvpPwrup.playTime = this.mAnmResultPvpPwrup.playInTime = this.mAnmResultPvpPwrup.playOutTime = 0f;
			this.mAnmResultPvpLvup2.autoPlay = this.mAnmResultPvpTake2.autoPlay = this.mAnmResultPvpPwrup2.autoPlay = false;
			this.mAnmResultPvpLvup2.playLoop = this.mAnmResultPvpTake2.playLoop = this.mAnmResultPvpPwrup2.playLoop = false;
			this.mAnmResultPvpLvup2.playTime = this.mAnmResultPvpLvup2.playInTime = this.mAnmResultPvpLvup2.playOutTime = 0f;
			this.mAnmResultPvpTake2.playTime = this.mAnmResultPvpTake2.playInTime = this.mAnmResultPvpTake2.playOutTime = 0f;
			this.mAnmResultPvpPwrup2.playTime = this.mAnmResultPvpPwrup2.playInTime = this.mAnmResultPvpPwrup2.playOutTime = 0f;
			this.mAnmResultPvpLvup3.autoPlay = false;
			this.mAnmResultPvpLvup3.playLoop = false;
			this.mAnmResultPvpLvup3.playTime = this.mAnmResultPvpLvup3.playInTime = this.mAnmResultPvpLvup3.playOutTime = 0f;
		}
		// The base character's voice sheet is loaded once while a result animation runs and
		// unloaded when none runs; an empty mPvpVoice means no sheet is loaded.
		if (this.mPvpAuth > 0)
		{
			if (this.mPvpBaseNo > 0L && this.mPvpList[this.mPvpBaseNo].user != null && string.IsNullOrEmpty(this.mPvpVoice))
			{
				this.mPvpVoice = SoundManager.CharaIdToSheet(this.mPvpList[this.mPvpBaseNo].user.charaId, CharController.CHAR_TYPE.HERO);
				AssetUtil.LoadSound(this.mPvpVoice, base.GetType(), 0);
			}
		}
		else if (!string.IsNullOrEmpty(this.mPvpVoice))
		{
			SoundManager.UnloadCueSheet(this.mPvpVoice);
			this.mPvpVoice = null;
		}
	}
}
