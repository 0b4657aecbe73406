/*
 * Lays out and refreshes two horizontally scrolling card lists, one for heroes and one for miko,
 * and supplies the comparers that order the heroes. The comparers take keys of mHeroList and fall
 * back to sortCommon for a deterministic tie order. setHeroStat fills each heroInfo's deck,
 * current, touch, cost and round-table lock fields, which updateHero later reads to drive overlays
 * and touch areas. updateHero and updateMiko create card objects only for visible positions, with
 * a per-call creation budget in some modes, and park cards that are out of view under mCardStock
 * for reuse. sortMiko assigns miko positions and the scroll size before updateMiko places the
 * cards.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public partial class SceneHeroSpirit : AbstractScene
{
	/// <summary>
	/// Compares two mHeroList keys by deck membership: each hero gets a rank from the decks holding
	/// its charaId, and the two ranks decide the order. Heroes in no deck keep a sentinel rank and
	/// so sort after every hero that is in a deck, in either direction.
	/// </summary>
	private int sortParty(int a, int b)
	{
		int result = 0;
		// The hundreds digit of HeroSort selects the direction, with 0 meaning descending. The
		// same setting's last two digits pick the displayed stat in updateHero.
		bool descending = DataManager.HeroSort / 100 == 0;
		if (descending)
		{
			// The descending branch keeps the highest rank that matches, so -1 marks a hero found
			// in no deck.
			int rankA = -1;
			int rankB = -1;
			for (int i = 0; i < this.mDeckSingle.Count; i++)
			{
				// The tier for the deck type being edited is 900, so its members come first. For
				// example, outside the listed modes a hero in single deck 2 ranks 902, while a
				// hero only in tower deck 0 ranks 400 and sorts after it.
				int rank = i + ((this.mMode != SceneHeroSpirit.MODE.MULTI && this.mMode != SceneHeroSpirit.MODE.MULTICHG && this.mMode != SceneHeroSpirit.MODE.TOWER && this.mMode != SceneHeroSpirit.MODE.TOWERCHG && this.mMode != SceneHeroSpirit.MODE.PVPPARTY && this.mMode != SceneHeroSpirit.MODE.PVPCHG && this.mMode != SceneHeroSpirit.MODE.RELICS && this.mMode != SceneHeroSpirit.MODE.RELICSCHG) ? 900 : 600);
				foreach (int charaId in this.mDeckSingle[i].charaId)
				{
					bool hitA = charaId == a && rankA <= rank;
					if (hitA)
					{
						rankA = rank;
					}
					bool hitB = charaId == b && rankB <= rank;
					if (hitB)
					{
						rankB = rank;
					}
				}
			}
			for (int j = 0; j < this.mDeckRelics.Count; j++)
			{
				int rank = j + ((this.mMode == SceneHeroSpirit.MODE.RELICS || this.mMode == SceneHeroSpirit.MODE.RELICSCHG) ? 900 : 500);
				foreach (int charaId in this.mDeckRelics[j].charaId)
				{
					bool hitA = charaId == a && rankA <= rank;
					if (hitA)
					{
						rankA = rank;
					}
					bool hitB = charaId == b && rankB <= rank;
					if (hitB)
					{
						rankB = rank;
					}
				}
			}
			for (int k = 0; k < this.mDeckTower.Count; k++)
			{
				int rank = k + ((this.mMode == SceneHeroSpirit.MODE.TOWER || this.mMode == SceneHeroSpirit.MODE.TOWERCHG) ? 900 : 400);
				foreach (int charaId in this.mDeckTower[k].charaId)
				{
					bool hitA = charaId == a && rankA <= rank;
					if (hitA)
					{
						rankA = rank;
					}
					bool hitB = charaId == b && rankB <= rank;
					if (hitB)
					{
						rankB = rank;
					}
				}
			}
			for (int l = 0; l < this.mDeckMulti.Count; l++)
			{
				for (int m = 0; m < this.mDeckMulti[l].Count; m++)
				{
					// The multi rank adds m times mDeckSingleMax to the job index l, so each
					// sub-deck m gets its own offset inside the multi tier.
					int rank = l + m * mDeckSingleMax + ((this.mMode == SceneHeroSpirit.MODE.MULTI || this.mMode == SceneHeroSpirit.MODE.MULTICHG) ? 900 : 300);
					foreach (int charaId in this.mDeckMulti[l][m].charaId)
					{
						bool hitA = charaId == a && rankA <= rank;
						if (hitA)
						{
							rankA = rank;
						}
						bool hitB = charaId == b && rankB <= rank;
						if (hitB)
						{
							rankB = rank;
						}
					}
				}
			}
			for (int n = 0; n < this.mDeckPvp.Count; n++)
			{
				int rank = n + ((this.mMode == SceneHeroSpirit.MODE.PVPPARTY || this.mMode == SceneHeroSpirit.MODE.PVPCHG) ? 900 : 200);
				foreach (int charaId in this.mDeckPvp[n].charaId)
				{
					bool hitA = charaId == a && rankA <= rank;
					if (hitA)
					{
						rankA = rank;
					}
					bool hitB = charaId == b && rankB <= rank;
					if (hitB)
					{
						rankB = rank;
					}
				}
			}
			// The operands are swapped, so a higher rank gives a negative result and that hero is
			// placed first.
			result = rankB.CompareTo(rankA);
		}
		else
		{
			// The ascending branch keeps the lowest matching rank, so 999 stands for a hero found
			// in no deck and sorts after all decked heroes.
			int rankA = 999;
			int rankB = 999;
			for (int i = 0; i < this.mDeckSingle.Count; i++)
			{
				// The tiers are reversed here: the deck type being edited uses 100 and the others
				// 200 to 600. Lower ranks come first, so the edited deck still leads the list.
				int rank = i + ((this.mMode == SceneHeroSpirit.MODE.MULTI || this.mMode == SceneHeroSpirit.MODE.MULTICHG || this.mMode == SceneHeroSpirit.MODE.TOWER || this.mMode == SceneHeroSpirit.MODE.TOWERCHG || this.mMode == SceneHeroSpirit.MODE.PVPPARTY || this.mMode == SceneHeroSpirit.MODE.PVPCHG || this.mMode == SceneHeroSpirit.MODE.RELICS || this.mMode == SceneHeroSpirit.MODE.RELICSCHG) ? 200 : 100);
				foreach (int charaId in this.mDeckSingle[i].charaId)
				{
					bool hitA = charaId == a && rankA >= rank;
					if (hitA)
					{
						rankA = rank;
					}
					bool hitB = charaId == b && rankB >= rank;
					if (hitB)
					{
						rankB = rank;
					}
				}
			}
			for (int j = 0; j < this.mDeckRelics.Count; j++)
			{
				int rank = j + ((this.mMode == SceneHeroSpirit.MODE.RELICS || this.mMode == SceneHeroSpirit.MODE.RELICSCHG) ? 100 : 300);
				foreach (int charaId in this.mDeckRelics[j].charaId)
				{
					bool hitA = charaId == a && rankA >= rank;
					if (hitA)
					{
						rankA = rank;
					}
					bool hitB = charaId == b && rankB >= rank;
					if (hitB)
					{
						rankB = rank;
					}
				}
			}
			for (int k = 0; k < this.mDeckTower.Count; k++)
			{
				int rank = k + ((this.mMode == SceneHeroSpirit.MODE.TOWER || this.mMode == SceneHeroSpirit.MODE.TOWERCHG) ? 100 : 400);
				foreach (int charaId in this.mDeckTower[k].charaId)
				{
					bool hitA = charaId == a && rankA >= rank;
					if (hitA)
					{
						rankA = rank;
					}
					bool hitB = charaId == b && rankB >= rank;
					if (hitB)
					{
						rankB = rank;
					}
				}
			}
			for (int l = 0; l < this.mDeckMulti.Count; l++)
			{
				for (int m = 0; m < this.mDeckMulti[l].Count; m++)
				{
					int rank = l + m * mDeckSingleMax + ((this.mMode == SceneHeroSpirit.MODE.MULTI || this.mMode == SceneHeroSpirit.MODE.MULTICHG) ? 100 : 500);
					foreach (int charaId in this.mDeckMulti[l][m].charaId)
					{
						bool hitA = charaId == a && rankA >= rank;
						if (hitA)
						{
							rankA = rank;
						}
						bool hitB = charaId == b && rankB >= rank;
						if (hitB)
						{
							rankB = rank;
						}
					}
				}
			}
			for (int n = 0; n < this.mDeckPvp.Count; n++)
			{
				int rank = n + ((this.mMode == SceneHeroSpirit.MODE.PVPPARTY || this.mMode == SceneHeroSpirit.MODE.PVPCHG) ? 100 : 600);
				foreach (int charaId in this.mDeckPvp[n].charaId)
				{
					bool hitA = charaId == a && rankA >= rank;
					if (hitA)
					{
						rankA = rank;
					}
					bool hitB = charaId == b && rankB >= rank;
					if (hitB)
					{
						rankB = rank;
					}
				}
			}
			result = rankA.CompareTo(rankB);
		}
		// Equal ranks, including two heroes that are in no deck, pass 0 to sortCommon. That skips
		// the direction flip and goes straight to its fixed tiebreak chain.
		bool tie = result == 0;
		if (tie)
		{
			result = this.sortCommon(0, a, b);
		}
		return result;
	}

	private int sortWakeup(int a, int b)
	{
		// Each single-stat comparer passes an ascending CompareTo of one field to sortCommon,
		// which flips it when descending and breaks ties. For example, wakeup 3 against 5 gives
		// -1, which becomes 1 when descending, so the hero with 5 is placed first.
		return this.sortCommon(this.mHeroList[a].wakeup.CompareTo(this.mHeroList[b].wakeup), a, b);
	}

	private int sortEquipable(int a, int b)
	{
		return this.sortCommon(this.mHeroList[a].acsopn.CompareTo(this.mHeroList[b].acsopn), a, b);
	}

	private int sortAccegrade(int a, int b)
	{
		return this.sortCommon(this.mHeroList[a].acseqp.CompareTo(this.mHeroList[b].acseqp), a, b);
	}

	private int sortActionskill(int a, int b)
	{
		return this.sortCommon(this.mHeroList[a].user.actionSkillLevel.CompareTo(this.mHeroList[b].user.actionSkillLevel), a, b);
	}

	private int sortAutoatack(int a, int b)
	{
		return this.sortCommon(this.mHeroList[a].user.autoAttackLevel.CompareTo(this.mHeroList[b].user.autoAttackLevel), a, b);
	}

	private int sortSoularts(int a, int b)
	{
		return this.sortCommon(this.mHeroList[a].user.soulArtsLevel.CompareTo(this.mHeroList[b].user.soulArtsLevel), a, b);
	}

	private int sortRecommend(int a, int b)
	{
		// Orders heroes for the recommend view. An optional attribute grouping comes first, then
		// one stat in descending order, then sortCommon's tiebreak. None of it consults HeroSort's
		// direction.
		CharData dataA = this.mHeroList[a].data;
		CharData dataB = this.mHeroList[b].data;
		int result = 0;
		// mRecommend packs two choices: the remainder by mDeckSingleMax, minus one, selects the
		// attribute grouping, and the quotient selects the stat. A remainder of 0 makes this -1,
		// so grouping is skipped.
		int attrShift = this.mRecommend % mDeckSingleMax - 1;
		bool byAttribute = attrShift >= 0 && attrShift < 3;
		if (byAttribute)
		{
			// Attributes other than GREEN and BLUE map to order 0. After the rotation below, a
			// remainder of 1 puts those heroes first, 2 puts GREEN first and 3 puts BLUE first.
			attrShift = 3 - attrShift;
			int orderA = 0;
			bool greenA = dataA.attribute == CharController.ATTRIBUTE.GREEN;
			if (greenA)
			{
				orderA = 1;
			}
			else
			{
				bool blueA = dataA.attribute == CharController.ATTRIBUTE.BLUE;
				if (blueA)
				{
					orderA = 2;
				}
			}
			int orderB = 0;
			bool greenB = dataB.attribute == CharController.ATTRIBUTE.GREEN;
			if (greenB)
			{
				orderB = 1;
			}
			else
			{
				bool blueB = dataB.attribute == CharController.ATTRIBUTE.BLUE;
				if (blueB)
				{
					orderB = 2;
				}
			}
			// Trace for remainder 2: attrShift is 1, then 3 - 1 = 2. GREEN becomes (2+1)%3 = 0,
			// BLUE becomes (2+2)%3 = 1 and the others become (2+0)%3 = 2, so GREEN leads.
			orderA = (attrShift + orderA) % 3;
			orderB = (attrShift + orderB) % 3;
			result = orderA.CompareTo(orderB);
		}
		// Quotients 2 to 6 pick hp, physics attack, magic attack, physics defence or magic
		// defence. Any other value falls back to totalPoint.
		int paramType = this.mRecommend / mDeckSingleMax;
		bool tie = result == 0;
		if (tie)
		{
			bool byHp = paramType == 2;
			if (byHp)
			{
				// dataB is compared against dataA, so higher stats come first.
				result = dataB.totalCharParam.hp.CompareTo(dataA.totalCharParam.hp);
			}
			else
			{
				bool byPhysicsAttack = paramType == 3;
				if (byPhysicsAttack)
				{
					result = dataB.totalCharParam.physicsAttack.CompareTo(dataA.totalCharParam.physicsAttack);
				}
				else
				{
					bool byMagicAttack = paramType == 4;
					if (byMagicAttack)
					{
						result = dataB.totalCharParam.magicAttack.CompareTo(dataA.totalCharParam.magicAttack);
					}
					else
					{
						bool byPhysicsDefence = paramType == 5;
						if (byPhysicsDefence)
						{
							result = dataB.totalCharParam.physicsDefence.CompareTo(dataA.totalCharParam.physicsDefence);
						}
						else
						{
							bool byMagicDefence = paramType == 6;
							if (byMagicDefence)
							{
								result = dataB.totalCharParam.magicDefence.CompareTo(dataA.totalCharParam.magicDefence);
							}
							else
							{
								result = dataB.totalPoint.CompareTo(dataA.totalPoint);
							}
						}
					}
				}
			}
		}
		bool stillTie = result == 0;
		if (stillTie)
		{
			result = this.sortCommon(0, a, b);
		}
		return result;
	}

	/// <summary>
	/// Shared final step for the comparers. A nonzero r is a primary comparison and is only negated
	/// when HeroSort asks for descending. A zero r runs the tiebreak chain instead, which never
	/// flips.
	/// </summary>
	private int sortCommon(int r, int a, int b)
	{
		int result = r;
		if (result != 0)
		{
			bool descending = DataManager.HeroSort / 100 == 0;
			if (descending)
			{
				result = -result;
			}
		}
		else
		{
			SceneHeroSpirit.heroInfo infoA = this.mHeroList[a];
			SceneHeroSpirit.heroInfo infoB = this.mHeroList[b];
			// Each comparison is assigned to result and tested in the same step, so the first
			// field that differs decides. The order is rarity, level, promoteNum and then
			// totalPoint, each higher first.
			bool sameRarity = (result = infoB.data.rarelity.CompareTo(infoA.data.rarelity)) == 0;
			if (sameRarity)
			{
				bool sameLevel = (result = infoB.data.userData.level.CompareTo(infoA.data.userData.level)) == 0;
				if (sameLevel)
				{
					bool samePromote = (result = infoB.data.userData.promoteNum.CompareTo(infoA.data.userData.promoteNum)) == 0;
					if (samePromote)
					{
						bool samePoint = (result = infoB.data.totalPoint.CompareTo(infoA.data.totalPoint)) == 0;
						if (samePoint)
						{
							// The last resort compares the dictionary keys themselves. Two
							// distinct keys therefore never compare equal, which keeps the
							// ordering total and repeatable.
							result = a.CompareTo(b);
						}
					}
				}
			}
		}
		return result;
	}

	/// <summary>
	/// Syncs hero card objects with the scroll position. A card is created lazily when its slot is
	/// in view, its labels, overlays and mode-specific widgets are refreshed, and cards out of view
	/// are moved to mCardStock. It then updates the arrow buttons and the scroll bar.
	/// </summary>
	private void updateHero()
	{
		HsScroll scroll = this.mScrHero.GetComponent<HsScroll>();
		// The scroll size gets an extra 120 while the accessory-removal panel is shown.
		scroll.setSizOff(this.mAcsRmv ? 120f : 0f);
		float scrollPos = scroll.getPos();
		// count is the budget of new card objects this call may create. In the listed modes it is
		// effectively unlimited; in every other mode only one card is created per call, so the
		// list fills in over successive calls.
		int count = ((this.mMode == SceneHeroSpirit.MODE.PARTYCHG || this.mMode == SceneHeroSpirit.MODE.RELICSCHG || this.mMode == SceneHeroSpirit.MODE.MULTICHG || this.mMode == SceneHeroSpirit.MODE.GROWTH || this.mMode == SceneHeroSpirit.MODE.ACCESSORY || this.mMode == SceneHeroSpirit.MODE.LIST || this.mMode == SceneHeroSpirit.MODE.GUILD || this.mMode == SceneHeroSpirit.MODE.COLCHG || this.mMode == SceneHeroSpirit.MODE.TOWERCHG || this.mMode == SceneHeroSpirit.MODE.PVPCHG) ? 999999 : 1);
		bool limited = count <= 1;
		if (limited)
		{
			// In single-card modes the scroll is reset on every call.
			scroll.Reset();
		}
		bool infoActive = this.isActiveInfo();
		// Coming from battle, every touch area is disabled, and the battle hero's card is forced
		// visible below, even when its position is outside the view.
		bool fromBattle = this.mFromBattleChara > 0;
		if (fromBattle)
		{
			infoActive = true;
		}
		foreach (SceneHeroSpirit.heroInfo heroInfo in this.mHeroList.Values)
		{
			bool noData = heroInfo.data == null;
			if (!noData)
			{
				// A pos of 1 or less is treated as unplaced, so that hero is never shown unless it
				// is the forced battle hero.
				bool visible = heroInfo.pos > 1f && scroll.chkIn(heroInfo.pos, 0f);
				bool isBattleChara = this.mFromBattleChara == heroInfo.data.userData.charaId;
				if (isBattleChara)
				{
					visible = true;
				}
				bool show = visible;
				if (show)
				{
					bool needCreate = heroInfo.obj == null;
					if (needCreate)
					{
						// Post-decrement: with count 1, the first missing card passes the check (1
						// <= 0 is false) and count drops to 0, so the next missing card is
						// skipped. Cards that already exist are never counted.
						bool overBudget = count-- <= 0;
						if (overBudget)
						{
							continue;
						}
					}
					int charaId = heroInfo.data.userData.charaId;
					bool create = heroInfo.obj == null;
					if (create)
					{
						heroInfo.obj = UnityEngine.Object.Instantiate<GameObject>(this.mCardH).transform;
						// The object name is the charaId padded to four digits; for example, 12
						// becomes "0012".
						heroInfo.obj.name = charaId.ToString("D4");
						heroInfo.card = ProjectUtil.GetComponentFromObj<CharCardMiddle>(heroInfo.obj, "Card");
						heroInfo.tch = ProjectUtil.GetComponentFromObj<UISprite>(heroInfo.obj, "Touch");
						heroInfo.mark = ProjectUtil.findObj(heroInfo.obj, "fnt_new").gameObject;
						heroInfo.equip = ProjectUtil.findObj(heroInfo.obj, "Equip").gameObject;
						heroInfo.eqpitm = ProjectUtil.findObj(heroInfo.equip.transform, "Equip_Item").gameObject;
						heroInfo.eqpex = ProjectUtil.findObj(heroInfo.equip.transform, "Equip_ItemEx").gameObject;
						heroInfo.eqpacs = ProjectUtil.findObj(heroInfo.equip.transform, "Acce_Item").gameObject;
						heroInfo.eqpcol = ProjectUtil.findObj(heroInfo.equip.transform, "Color_Item").gameObject;
						heroInfo.eqpcolnew = ProjectUtil.findObj(heroInfo.eqpcol.transform, "img_new").gameObject;
						heroInfo.simple = ProjectUtil.findObj(heroInfo.obj, "Simple").gameObject;
						heroInfo.splskl = ProjectUtil.findObj(heroInfo.obj, "skillinfo").gameObject;
						heroInfo.splacs = ProjectUtil.findObj(heroInfo.obj, "AcceInfo").gameObject;
						heroInfo.splcol = ProjectUtil.findObj(heroInfo.obj, "ColorInfo").gameObject;
						heroInfo.cost = ProjectUtil.findObj(heroInfo.obj, "Cost").gameObject;
						heroInfo.acsrmv = ProjectUtil.findObj(heroInfo.obj, "Mark_select").gameObject;
						ProjectUtil.findObj(heroInfo.obj, "txt_tablelock").gameObject.SetActive(true);
						NGUIOnClick onClick = heroInfo.obj.GetComponent<NGUIOnClick>();
						onClick.add(new NGUIOnClick.Callback(this.ClickCard));
						onClick.addLong(new NGUIOnClick.Callback(this.ClickCardLong));
						// The zero position makes the unplaced check below true, so a new card
						// gets its position and overlays set on its first pass.
						heroInfo.obj.localPosition = Vector3.zero;
					}
					bool reparent = heroInfo.obj.parent != this.mScrHero;
					if (reparent)
					{
						heroInfo.obj.SetParent(this.mScrHero, false);
					}
					// Draw priority depends on the distance from the scroll origin in card widths,
					// capped at 40, so pri stays within 40 to 80. Example: pos 500, scrollPos -100
					// and card width 200 give 2, so pri is 42.
					int depth = (int)((heroInfo.pos + scrollPos) / this.mCardSize.x);
					depth = Mathf.Abs(depth);
					bool clamp = depth > 40;
					if (clamp)
					{
						depth = 40;
					}
					heroInfo.card.pri = depth + 40;
					heroInfo.card.promote = heroInfo.promote;
					heroInfo.card.extra = heroInfo.extra;
					heroInfo.card.accessory = heroInfo.accessory;
					heroInfo.card.cost = heroInfo.costnum;
					heroInfo.card.info = heroInfo.data;
					// The position and the overlays are written only while the card sits below x =
					// 1. A card that is parked keeps its local position, so these overlays are not
					// rewritten when it returns to view.
					bool unplaced = heroInfo.obj.localPosition.x < 1f;
					if (unplaced)
					{
						heroInfo.obj.localPosition = new Vector3(heroInfo.pos, 0f, 0f);
						// Blackover covers the hero being replaced and any hero that has a
						// round-table lock message. Status_current marks the other members of the
						// edited party or any hero that is in a deck.
						ProjectUtil.findObj(heroInfo.obj, "Blackover").gameObject.SetActive((heroInfo.current && !heroInfo.touch) || !string.IsNullOrEmpty(heroInfo.tblinf));
						ProjectUtil.findObj(heroInfo.obj, "Status_current").gameObject.SetActive((heroInfo.current && heroInfo.touch) || heroInfo.deck > 0);
						ProjectUtil.findObj(heroInfo.obj, "Status_select").gameObject.SetActive(heroInfo.current && !heroInfo.touch);
						ProjectUtil.GetComponentFromObj<UILabel>(heroInfo.obj, "txt_tablelock").text = heroInfo.tblinf;
					}
					string powerLabel = "英霊力";
					int powerValue = heroInfo.data.totalPoint;
					// The last two digits of HeroSort choose the stat shown on the card: 5 to 9
					// show one parameter, and anything else shows totalPoint.
					int sortKey = DataManager.HeroSort % 100;
					bool sortHp = sortKey == 5;
					if (sortHp)
					{
						powerLabel = "ＨＰ";
						powerValue = heroInfo.data.totalCharParam.hp;
					}
					else
					{
						bool sortPhysicsAttack = sortKey == 6;
						if (sortPhysicsAttack)
						{
							powerLabel = "物攻";
							// The stat is formatted with no decimals and parsed back, so the float
							// shown is rounded to an int rather than truncated.
							powerValue = int.Parse(heroInfo.data.totalCharParam.physicsAttack.ToString("0"));
						}
						else
						{
							bool sortMagicAttack = sortKey == 7;
							if (sortMagicAttack)
							{
								powerLabel = "魔攻";
								powerValue = int.Parse(heroInfo.data.totalCharParam.magicAttack.ToString("0"));
							}
							else
							{
								bool sortPhysicsDefence = sortKey == 8;
								if (sortPhysicsDefence)
								{
									powerLabel = "物防";
									powerValue = int.Parse(heroInfo.data.totalCharParam.physicsDefence.ToString("0"));
								}
								else
								{
									bool sortMagicDefence = sortKey == 9;
									if (sortMagicDefence)
									{
										powerLabel = "魔防";
										powerValue = int.Parse(heroInfo.data.totalCharParam.magicDefence.ToString("0"));
									}
								}
							}
						}
					}
					ProjectUtil.GetComponentFromObj<UILabel>(heroInfo.obj, "txt_power").text = powerLabel;
					ProjectUtil.GetComponentFromObj<UILabel>(heroInfo.obj, "num_power").text = powerValue.ToString().PadLeft(5);
					// The touch area is shown only for heroes setHeroStat marked touchable, and
					// only while neither the info panel nor the common menu is open.
					bool touchable = heroInfo.touch && !infoActive && !CmnMenu.GetInstance().isMenu();
					// While the tutorial mask is active, only the card whose id matches
					// mTutorialHero can be touched.
					bool tutorialBlocked = touchable && this.mTutorialMask != null && this.mTutorialMask.activeSelf && charaId != this.mTutorialHero;
					if (tutorialBlocked)
					{
						touchable = false;
					}
					bool hasTouch = this.mTouch != null;
					if (hasTouch)
					{
						heroInfo.tch.color = this.mTouch.color;
					}
					heroInfo.tch.gameObject.SetActive(touchable);
					bool equipMode = this.mMode == SceneHeroSpirit.MODE.GROWTH || this.mMode == SceneHeroSpirit.MODE.ACCESSORY || this.mMode == SceneHeroSpirit.MODE.COLCHG;
					heroInfo.equip.SetActive(equipMode);
					// In GROWTH mode, the regular equipment item shows below promoteNum 4 and the
					// extra item from 4 upward, so exactly one of them is visible.
					heroInfo.eqpitm.SetActive(this.mMode == SceneHeroSpirit.MODE.GROWTH && heroInfo.data.userData.promoteNum < 4);
					heroInfo.eqpex.SetActive(this.mMode == SceneHeroSpirit.MODE.GROWTH && heroInfo.data.userData.promoteNum >= 4);
					heroInfo.eqpacs.SetActive(this.mMode == SceneHeroSpirit.MODE.ACCESSORY);
					heroInfo.eqpcol.SetActive(this.mMode == SceneHeroSpirit.MODE.COLCHG);
					heroInfo.simple.SetActive(!equipMode);
					heroInfo.splskl.SetActive(this.mMode == SceneHeroSpirit.MODE.PARTYCHG || this.mMode == SceneHeroSpirit.MODE.RELICSCHG || this.mMode == SceneHeroSpirit.MODE.MULTICHG || (this.mMode == SceneHeroSpirit.MODE.GUILD && this.mFromGuild == 3) || this.mMode == SceneHeroSpirit.MODE.TOWERCHG || this.mMode == SceneHeroSpirit.MODE.PVPCHG);
					// The accessory and color info panels are hidden only in GUILD mode when
					// mFromGuild is not 3.
					heroInfo.splacs.SetActive(this.mMode != SceneHeroSpirit.MODE.GUILD || this.mFromGuild == 3);
					heroInfo.splcol.SetActive(this.mMode != SceneHeroSpirit.MODE.GUILD || this.mFromGuild == 3);
					heroInfo.mark.SetActive(DataManager.isNewHero(charaId));
					heroInfo.cost.SetActive(this.mMode == SceneHeroSpirit.MODE.TOWERCHG || (this.mMode == SceneHeroSpirit.MODE.GUILD && this.mFromGuild == 3));
					heroInfo.eqpcolnew.SetActive(heroInfo.col > heroInfo.data.userData.colorViewNum);
					// The removal mark is looked up by data.id, not by charaId.
					heroInfo.acsrmv.SetActive(this.mAcsRmvLst.ContainsKey(heroInfo.data.id));
				}
				else
				{
					bool hasObj = heroInfo.obj != null;
					if (hasObj)
					{
						heroInfo.card.info = null;
						// Out-of-view cards keep their object and cached child references and are
						// only moved under mCardStock, so the same heroInfo reuses them when it
						// scrolls back.
						bool toStock = heroInfo.obj.parent != this.mCardStock;
						if (toStock)
						{
							heroInfo.obj.SetParent(this.mCardStock, false);
						}
						heroInfo.tch.gameObject.SetActive(false);
						heroInfo.mark.SetActive(false);
					}
				}
			}
		}
		// Holding exactly one arrow button pushes the scroll by a fixed step; holding both cancels
		// out because left is checked first and needs right to be released.
		bool leftPressed = this.mScrHeroLeft.state == UIButtonColor.State.Pressed;
		if (leftPressed)
		{
			bool rightReleased = this.mScrHeroRight.state != UIButtonColor.State.Pressed;
			if (rightReleased)
			{
				scroll.forceScroll(5000f);
			}
		}
		else
		{
			bool rightPressed = this.mScrHeroRight.state == UIButtonColor.State.Pressed;
			if (rightPressed)
			{
				scroll.forceScroll(-5000f);
			}
		}
		// The arrow limits are inset by half a card. When maxPos is not above minPos the content
		// fits, and both arrows are hidden.
		float minPos = scroll.getMin() + this.mCardSize.x * 0.5f;
		float maxPos = scroll.getMax() - this.mCardSize.x * 0.5f;
		this.mScrHeroLeft.gameObject.SetActive(scrollPos < maxPos && maxPos > minPos);
		this.mScrHeroRight.gameObject.SetActive(scrollPos > minPos && maxPos > minPos);
		Vector3 localPosition = this.mPosHeroRight;
		bool acsRmv = this.mAcsRmv;
		if (acsRmv)
		{
			// The right arrow moves 255 to the left while the accessory-removal panel is open.
			localPosition.x -= 255f;
		}
		this.mScrHeroRight.transform.localPosition = localPosition;
		// The scroll bar is shown only while the scroll is moving.
		ProjectUtil.findObj(this.mScnAll.transform, "Scroll Bar").gameObject.SetActive(scroll.isMove());
	}

	/// <summary>
	/// Recomputes each hero's display state before the cards are refreshed. It records whether the
	/// hero is in the active deck (2) or another deck (1), which hero is being replaced, which
	/// heroes may be touched, the guild tower cost, and any round-table lock text. It also lights
	/// the new-color badge on the color button.
	/// </summary>
	private void setHeroStat()
	{
		List<int> deckPositions = new List<int>();
		List<int> cuurentPositions = new List<int>();
		// Deck membership is gathered only in the listing modes. PvP decks are not scanned, so in
		// these modes PvP-only heroes keep deck 0.
		bool deckMode = this.mMode == SceneHeroSpirit.MODE.GROWTH || this.mMode == SceneHeroSpirit.MODE.ACCESSORY || this.mMode == SceneHeroSpirit.MODE.LIST || this.mMode == SceneHeroSpirit.MODE.COLCHG;
		if (deckMode)
		{
			for (int i = 0; i < this.mDeckSingle.Count; i++)
			{
				foreach (int id in this.mDeckSingle[i].charaId)
				{
					bool valid = id > 0;
					if (valid)
					{
						bool isCurrentDeck = i == DataManager.CurrentDeck;
						if (isCurrentDeck)
						{
							cuurentPositions.Add(id);
						}
						else
						{
							deckPositions.Add(id);
						}
					}
				}
			}
			for (int j = 0; j < this.mDeckRelics.Count; j++)
			{
				foreach (int id in this.mDeckRelics[j].charaId)
				{
					bool valid = id > 0;
					if (valid)
					{
						bool isCurrentDeck = j == DataManager.CurrentDeckRelics;
						if (isCurrentDeck)
						{
							cuurentPositions.Add(id);
						}
						else
						{
							deckPositions.Add(id);
						}
					}
				}
			}
			for (int k = 0; k < this.mDeckTower.Count; k++)
			{
				foreach (int id in this.mDeckTower[k].charaId)
				{
					bool valid = id > 0;
					if (valid)
					{
						bool isCurrentDeck = k == DataManager.CurrentDeckTower;
						if (isCurrentDeck)
						{
							cuurentPositions.Add(id);
						}
						else
						{
							deckPositions.Add(id);
						}
					}
				}
			}
			for (int l = 0; l < this.mDeckMulti.Count; l++)
			{
				for (int m = 0; m < this.mDeckMulti[l].Count; m++)
				{
					foreach (int id in this.mDeckMulti[l][m].charaId)
					{
						bool valid = id > 0;
						if (valid)
						{
							// A multi deck is active only when both the job index and the multi
							// index match.
							bool isCurrentDeck = l == DataManager.CurrentDeckJob && m == DataManager.CurrentDeckMulti;
							if (isCurrentDeck)
							{
								cuurentPositions.Add(id);
							}
							else
							{
								deckPositions.Add(id);
							}
						}
					}
				}
			}
		}
		int currentId = -1;
		List<GuildRoundTable.HeroCondition> conditions = null;
		List<int> currentParty = new List<int>();
		// The first positive change slot, checked in the order single, relics, multi, tower, PvP,
		// decides which deck is being edited. The mChg values are one-based slot numbers, so 1
		// reads charaId[0].
		bool chgSingle = this.mChgDeckSingle > 0;
		if (chgSingle)
		{
			UserDeck userDeck = this.mDeckSingle[DataManager.CurrentDeck];
			currentId = userDeck.charaId[this.mChgDeckSingle - 1];
			foreach (int id in userDeck.charaId)
			{
				bool valid = id > 0;
				if (valid)
				{
					currentParty.Add(id);
				}
			}
		}
		else
		{
			bool chgRelics = this.mChgDeckRelics > 0;
			if (chgRelics)
			{
				UserDeck userDeck2 = this.mDeckRelics[DataManager.CurrentDeckRelics];
				currentId = userDeck2.charaId[this.mChgDeckRelics - 1];
				foreach (int id in userDeck2.charaId)
				{
					bool valid = id > 0;
					if (valid)
					{
						currentParty.Add(id);
					}
				}
			}
			else
			{
				// Multi slots 1 and 2 are hero slots; larger values are medium slots and are
				// handled by sortMiko instead.
				bool chgMulti = this.mChgDeckMulti > 0 && this.mChgDeckMulti <= 2;
				if (chgMulti)
				{
					UserDeckMulti userDeckMulti = this.mDeckMulti[DataManager.CurrentDeckJob][DataManager.CurrentDeckMulti];
					currentId = userDeckMulti.charaId[this.mChgDeckMulti - 1];
					foreach (int id in userDeckMulti.charaId)
					{
						bool valid = id > 0;
						if (valid)
						{
							currentParty.Add(id);
						}
					}
				}
				else
				{
					bool chgTower = this.mChgDeckTower > 0;
					if (chgTower)
					{
						UserDeck userDeck3 = this.mDeckTower[DataManager.CurrentDeckTower];
						currentId = userDeck3.charaId[this.mChgDeckTower - 1];
						foreach (int id in userDeck3.charaId)
						{
							bool valid = id > 0;
							if (valid)
							{
								currentParty.Add(id);
							}
						}
					}
					else
					{
						bool chgPvp = this.mChgDeckPvp > 0;
						if (chgPvp)
						{
							UserDeckPvp userDeckPvp = this.mDeckPvp[DataManager.CurrentDeckPvp];
							currentId = userDeckPvp.charaId[this.mChgDeckPvp - 1];
							foreach (int id in userDeckPvp.charaId)
							{
								bool valid = id > 0;
								if (valid)
								{
									currentParty.Add(id);
								}
							}
						}
						else
						{
							// A guild change has no party list. A mFromGuild of 1 also loads the
							// round-table hero conditions, but only when the joined guild data has
							// them.
							bool chgGuild = this.mChgGuild >= 0;
							if (chgGuild)
							{
								currentId = this.mChgGuild;
								bool fromRoundTable = this.mFromGuild == 1;
								if (fromRoundTable)
								{
									GuildBaseData joinGuildBaseData = DataManager.getGuildBasicManager().getJoinGuildBaseData();
									bool hasRoundTable = joinGuildBaseData != null && joinGuildBaseData.mineInfo != null && joinGuildBaseData.mineInfo.guildRoundTable != null;
									if (hasRoundTable)
									{
										conditions = joinGuildBaseData.mineInfo.guildRoundTable.getHeroConditionList();
									}
								}
							}
						}
					}
				}
			}
		}
		bool col = false;
		GuildTowerConfig guildTowerConfig = DataManager.getGuildBasicManager().getGuildTowerConfig();
		foreach (SceneHeroSpirit.heroInfo item in this.mHeroList.Values)
		{
			// The flags are reset for every entry, including those without data, so nothing
			// carries over from an earlier call.
			item.deck = 0;
			item.current = false;
			item.touch = false;
			bool noData = item.data == null;
			if (!noData)
			{
				int charaId = item.data.userData.charaId;
				bool inCurrent = cuurentPositions.Contains(charaId);
				if (inCurrent)
				{
					item.deck = 2;
				}
				else
				{
					bool inDeck = deckPositions.Contains(charaId);
					if (inDeck)
					{
						item.deck = 1;
					}
				}
				// The hero being replaced stays non-touchable, which gives it Blackover and
				// Status_select. An empty slot yields currentId 0, which still counts as a change
				// below.
				bool isCurrent = charaId == currentId;
				if (isCurrent)
				{
					item.current = true;
				}
				else
				{
					// During any change every other hero becomes touchable, and members of the
					// edited party are flagged current so they show Status_current. With no change
					// (currentId -1), no hero is touchable.
					bool changing = currentId >= 0;
					if (changing)
					{
						item.current = currentParty.Contains(charaId);
						item.touch = true;
					}
				}
				bool newColor = item.col > item.data.userData.colorViewNum;
				if (newColor)
				{
					col = true;
				}
				// costnum is -1 outside GUILD mode and 0 when no tower config exists.
				item.costnum = ((this.mMode == SceneHeroSpirit.MODE.GUILD) ? ((guildTowerConfig == null) ? 0 : guildTowerConfig.getTowerCharaCost(item.data.userData, true)) : (-1));
				item.tblinf = null;
				bool hasConditions = conditions != null;
				if (hasConditions)
				{
					// A hero missing from the condition list gets a fixed message. Otherwise each
					// unmet level or promote requirement adds its own line, separated by newlines.
					GuildRoundTable.HeroCondition heroCondition = conditions.Find((GuildRoundTable.HeroCondition condition) => condition.charaId == charaId);
					bool notTarget = heroCondition == null;
					if (notTarget)
					{
						item.tblinf = "円卓支援対象の\n英霊ではありません";
					}
					else
					{
						item.tblinf = string.Empty;
						bool lowLevel = heroCondition.level > item.data.userData.level;
						if (lowLevel)
						{
							bool hasText = !string.IsNullOrEmpty(item.tblinf);
							if (hasText)
							{
								item.tblinf += "\n";
							}
							item.tblinf += "レベルが足りません";
						}
						bool lowPromote = heroCondition.promoteNum > item.data.userData.promoteNum;
						if (lowPromote)
						{
							bool hasText = !string.IsNullOrEmpty(item.tblinf);
							if (hasText)
							{
								item.tblinf += "\n";
							}
							item.tblinf += "覚醒段階が足りません";
						}
					}
					// A non-empty tblinf disables touch; tblinf stays null when there are no
					// conditions, and an empty string means every condition is met.
					bool locked = !string.IsNullOrEmpty(item.tblinf);
					if (locked)
					{
						item.touch = false;
					}
				}
			}
		}
		// The color button's badge shows when any hero has a col above its colorViewNum.
		ProjectUtil.findObj(this.mBtnColor.transform, "img_new").gameObject.SetActive(col);
	}

	/// <summary>
	/// Rebuilds the miko layout. All positions are cleared and every card is parked, the medium
	/// being replaced is put first, and the rest follow by GetMikoSort in descending order, one
	/// card width apart. It then sizes the scroll and scrolls toward mInfoNo.
	/// </summary>
	private void sortMiko()
	{
		foreach (SceneHeroSpirit.mikoInfo info in this.mMikoList.Values)
		{
			// A pos of 0 keeps a miko hidden in updateMiko, so any entry skipped below stays out
			// of view.
			info.pos = 0f;
			bool hasObj = info.obj != null;
			if (hasObj)
			{
				info.obj.SetParent(this.mCardStock, false);
			}
		}
		SceneHeroSpirit.mikoInfo selected = null;
		bool chgMedium = this.mChgDeckMulti > 2;
		if (chgMedium)
		{
			UserDeckMulti userDeckMulti = this.mDeckMulti[DataManager.CurrentDeckJob][DataManager.CurrentDeckMulti];
			// Medium slots follow the two hero slots, so mChgDeckMulti 3 reads mediumId[0] and 4
			// reads mediumId[1].
			int mediumId = userDeckMulti.mediumId[this.mChgDeckMulti - 1 - 2];
			bool valid = mediumId > 0;
			if (valid)
			{
				selected = this.mMikoList[mediumId];
			}
		}
		List<int> ids = new List<int>();
		foreach (SceneHeroSpirit.mikoInfo info in this.mMikoList.Values)
		{
			bool isSelected = info == selected;
			if (!isSelected)
			{
				bool noData = info.data == null;
				if (!noData)
				{
					ids.Add(info.data.id);
				}
			}
		}
		ids.Sort((int a, int b) => CharUtil.GetMikoSort(b).CompareTo(CharUtil.GetMikoSort(a)));
		// The first card centre sits half a card plus 20 in from the edge.
		float posX = this.mCardSize.x * 0.5f + 20f;
		bool hasSelected = selected != null;
		if (hasSelected)
		{
			selected.pos = posX;
			posX += this.mCardSize.x;
			bool hasObj = selected.obj != null;
			if (hasObj)
			{
				// Resetting the local position to zero lets updateMiko's unplaced check move the
				// card to its new pos.
				selected.obj.localPosition = Vector3.zero;
			}
		}
		float scrollTo = 0f;
		foreach (int id in ids)
		{
			SceneHeroSpirit.mikoInfo info = this.mMikoList[id];
			bool isInfo = this.mInfoNo == id;
			if (isInfo)
			{
				// The scroll target is set one card width before the info miko, so that card does
				// not land at the very edge.
				scrollTo = posX - this.mCardSize.x;
			}
			info.pos = posX;
			posX += this.mCardSize.x;
			bool hasObj = info.obj != null;
			if (hasObj)
			{
				info.obj.localPosition = Vector3.zero;
			}
		}
		HsScroll scroll = this.mScrMiko.GetComponent<HsScroll>();
		// The size ends half a card plus 40 beyond the last centre. Example: width 200 and three
		// cards at 120, 320 and 520 leave posX at 720, so the size is 660.
		scroll.setSize(posX - this.mCardSize.x * 0.5f + 40f);
		// The clamp uses negated bounds, which keeps the target within the scroll range before
		// resetScroll applies it.
		scrollTo = Mathf.Clamp(scrollTo, -scroll.getMax(), -scroll.getMin());
		scroll.resetScroll(scrollTo);
	}

	/// <summary>
	/// Miko counterpart of updateHero: it creates cards lazily within the same kind of budget, sets
	/// priority and overlays, parks cards that are out of view and drives the miko arrows. Both
	/// user and data must be present for a card to appear.
	/// </summary>
	private void updateMiko()
	{
		HsScroll scroll = this.mScrMiko.GetComponent<HsScroll>();
		float scrollPos = scroll.getPos();
		// Creation is unlimited only in MIKO and MIKOCHG modes; otherwise one card is created per
		// call and the scroll is reset each time.
		int count = ((this.mMode == SceneHeroSpirit.MODE.MIKOCHG || this.mMode == SceneHeroSpirit.MODE.MIKO) ? 999999 : 1);
		bool limited = count <= 1;
		if (limited)
		{
			scroll.Reset();
		}
		bool infoActive = this.isActiveInfo();
		// Coming from battle only disables touch here; no miko card is forced visible.
		bool fromBattle = this.mFromBattleChara > 0;
		if (fromBattle)
		{
			infoActive = true;
		}
		foreach (SceneHeroSpirit.mikoInfo mikoInfo in this.mMikoList.Values)
		{
			bool noData = mikoInfo.user == null || mikoInfo.data == null;
			if (!noData)
			{
				bool visible = mikoInfo.pos > 1f && scroll.chkIn(mikoInfo.pos, 0f);
				if (visible)
				{
					bool needCreate = mikoInfo.obj == null;
					if (needCreate)
					{
						bool overBudget = count-- <= 0;
						if (overBudget)
						{
							continue;
						}
					}
					int id = mikoInfo.data.id;
					bool create = mikoInfo.obj == null;
					if (create)
					{
						mikoInfo.obj = UnityEngine.Object.Instantiate<GameObject>(this.mCardM).transform;
						mikoInfo.obj.name = id.ToString("D4");
						mikoInfo.card = ProjectUtil.GetComponentFromObj<CharCardMiddle>(mikoInfo.obj, "Card");
						mikoInfo.tch = ProjectUtil.GetComponentFromObj<UISprite>(mikoInfo.obj, "Touch");
						mikoInfo.mark = ProjectUtil.findObj(mikoInfo.obj, "fnt_new").gameObject;
						NGUIOnClick onClick = mikoInfo.obj.GetComponent<NGUIOnClick>();
						onClick.add(new NGUIOnClick.Callback(this.ClickCard));
						onClick.addLong(new NGUIOnClick.Callback(this.ClickCardLong));
						mikoInfo.obj.localPosition = Vector3.zero;
					}
					bool reparent = mikoInfo.obj.parent != this.mScrMiko;
					if (reparent)
					{
						mikoInfo.obj.SetParent(this.mScrMiko, false);
					}
					int depth = (int)((mikoInfo.pos + scrollPos) / this.mCardSize.x);
					depth = Mathf.Abs(depth);
					bool clamp = depth > 40;
					if (clamp)
					{
						depth = 40;
					}
					mikoInfo.card.pri = depth + 40;
					mikoInfo.card.userMiko = mikoInfo.user;
					mikoInfo.card.miko = mikoInfo.data;
					// As with heroes, the overlays are set only on first placement, while the card
					// is still at local x below 1.
					bool unplaced = mikoInfo.obj.localPosition.x < 1f;
					if (unplaced)
					{
						mikoInfo.obj.localPosition = new Vector3(mikoInfo.pos, 0f, 0f);
						ProjectUtil.findObj(mikoInfo.obj, "Blackover").gameObject.SetActive(mikoInfo.current && !mikoInfo.touch);
						ProjectUtil.findObj(mikoInfo.obj, "Status_current").gameObject.SetActive(mikoInfo.current && mikoInfo.touch);
						ProjectUtil.findObj(mikoInfo.obj, "Status_select").gameObject.SetActive(mikoInfo.current && !mikoInfo.touch);
					}
					bool touchable = mikoInfo.touch && !infoActive && !CmnMenu.GetInstance().isMenu();
					// The tutorial restriction compares the miko id with mTutorialHero.
					bool tutorialBlocked = touchable && this.mTutorialMask != null && this.mTutorialMask.activeSelf && id != this.mTutorialHero;
					if (tutorialBlocked)
					{
						touchable = false;
					}
					bool hasTouch = this.mTouch != null;
					if (hasTouch)
					{
						mikoInfo.tch.color = this.mTouch.color;
					}
					mikoInfo.tch.gameObject.SetActive(touchable);
					mikoInfo.mark.SetActive(DataManager.isNewMiko(id));
				}
				else
				{
					bool hasObj = mikoInfo.obj != null;
					if (hasObj)
					{
						mikoInfo.card.miko = null;
						bool toStock = mikoInfo.obj.parent != this.mCardStock;
						if (toStock)
						{
							mikoInfo.obj.SetParent(this.mCardStock, false);
						}
						mikoInfo.tch.gameObject.SetActive(false);
						mikoInfo.mark.SetActive(false);
					}
				}
			}
		}
		bool leftPressed = this.mScrMikoLeft.state == UIButtonColor.State.Pressed;
		if (leftPressed)
		{
			bool rightReleased = this.mScrMikoRight.state != UIButtonColor.State.Pressed;
			if (rightReleased)
			{
				scroll.forceScroll(5000f);
			}
		}
		else
		{
			bool rightPressed = this.mScrMikoRight.state == UIButtonColor.State.Pressed;
			if (rightPressed)
			{
				scroll.forceScroll(-5000f);
			}
		}
		// The arrow visibility uses the same half-card inset as the hero list, and both arrows
		// hide when the content fits.
		float minPos = scroll.getMin() + this.mCardSize.x * 0.5f;
		float maxPos = scroll.getMax() - this.mCardSize.x * 0.5f;
		this.mScrMikoLeft.gameObject.SetActive(scrollPos < maxPos && maxPos > minPos);
		this.mScrMikoRight.gameObject.SetActive(scrollPos > minPos && maxPos > minPos);
	}
}
