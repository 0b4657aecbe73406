/*
 * Runs the hero growth screen through one method that does a step of work on each call and relies
 * on repeated calls to move forward. While mGrowth is positive, it rebuilds the item rows when
 * mGrowthList is set. While mGrowthAuth is zero, it previews the level, experience and limit-over
 * count that the chosen item counts would give, and it clamps those counts. Once mGrowthAuth is
 * positive, it steps through states 1 to 5 of a result animation that counts up from the values
 * saved during preview to the refreshed hero data. Row labels also hold state: num_use, num_own
 * and num_need are parsed back into numbers, and each row's name holds its item id.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public partial class SceneHeroInfo : AbstractScene
{
	private void updateGrowth()
	{
		if(this.mGrowth > 0)
		{
			// This branch runs on the first call after mGrowth turns positive. It only stores the
			// id and resets the sequence state, and because of the else-if the list rebuild waits
			// for a later call.
			if(this.mTexGrowthAuth.id == 0)
			{
				this.mTexGrowthAuth.id = this.mGrowth;
				this.mGrowthAuth = 0;
			}
			else if(this.mGrowthList)
			{
				this.mLblGrowth.text = this.mInfoType != SceneHeroInfo.TYPE.LIMIT ? "使用する経験値アイテム" : "使用する限界突破アイテム";
				List<Transform> list = new List<Transform>();
				// The children are gathered into a list before they are destroyed, so the loop
				// does not enumerate the hierarchy while rows are being removed from it.
				foreach(Transform transform in this.mScrGrowth.transform)
				{
					list.Add(transform);
				}
				foreach(Transform current2 in list)
				{
					ProjectUtil.destroyObj(current2.gameObject);
				}
				this.mGrowthList = false;
				// LIMIT lists limit-over items and every other type lists experience items. For
				// LIMIT, item 20004 is appended on its own when the user holds it.
				this.mGrowthItem = new List<ItemData>(this.mInfoType==SceneHeroInfo.TYPE.LIMIT?DataManager.GetUserItemHeroLimitOver().Values:DataManager.GetUserItemHeroExp().Values);
				if(this.mInfoType == SceneHeroInfo.TYPE.LIMIT)
				{
					ItemData userItem = DataManager.GetUserItem(20004);
					if(userItem != null)
					{
						this.mGrowthItem.Add(userItem);
					}
				}
				// list2 maps item ids to the count each limit-over step needs for this hero's
				// rarity. Outside LIMIT it is empty, so num stays 0 for every row.
				List<ItemData> list2 = this.mInfoType!=SceneHeroInfo.TYPE.LIMIT?new List<ItemData>():DataManager.GetHeroLimitOverItemInfo(this.mInfoData.rarelity);
				if(this.mInfoType == SceneHeroInfo.TYPE.LVUP)
				{
					this.mGrowthItem.Sort(new Comparison<ItemData>(this.sortPwrup));
				}
				this.mScrGrowth.GetComponent<UIGrid>().cellHeight = this.mInfoType!=SceneHeroInfo.TYPE.LIMIT?this.mSizGrowthBar:this.mSizGrowthBarBig;
				foreach(ItemData current3 in this.mGrowthItem)
				{
					// Items with no stock or no model get no row.
					if(current3.num <= 0)
					{
						continue;
					}
					ItemModel itemModel = ItemUtil.GetItemModel(current3.itemId);
					if(itemModel == null)
					{
						continue;
					}
					int num = 0;
					if(this.mInfoType == SceneHeroInfo.TYPE.LIMIT)
					{
						// A LIMIT row appears only for item 20004 or an item whose rarity equals
						// the hero's, and only when list2 gives it a need above zero.
						if(itemModel.GetItemId() != 20004 && (int)this.mInfoData.rarelity != itemModel.GetRarity())
						{
							continue;
						}
						foreach(ItemData current4 in list2)
						{
							if(current4.itemId == current3.itemId)
							{
								num = current4.num;
								break;
							}
						}
						if(num <= 0)
						{
							continue;
						}
					}
					Transform transform2 = UnityEngine.Object.Instantiate<GameObject>(this.mInfoType!=SceneHeroInfo.TYPE.LIMIT?this.mScnGrowthBar:this.mScnGrowthBarBig).transform;
					// The row name holds the item id in four digits. The LVUP preview parses it
					// back, so id 42 becomes "0042" and then 42 again.
					transform2.name = current3.itemId.ToString("D4");
					ProjectUtil.GetComponentFromObj<UILabel>(transform2, "txt_itemname").text = itemModel.GetItemName();
					ItemIcon.setItemIcon(ProjectUtil.findObj(transform2, "icon_item"), itemModel, null);
					ProjectUtil.GetComponentFromObj<UILabel>(transform2, "num_own").text = current3.num.ToString();
					ProjectUtil.GetComponentFromObj<UILabel>(transform2, "num_use").text = "0";
					EventDelegate.Add(ProjectUtil.GetComponentFromObj<UIButton>(transform2, "btn_plus").onClick, new EventDelegate.Callback(this.ClickGrowthPlus));
					EventDelegate.Add(ProjectUtil.GetComponentFromObj<UIButton>(transform2, "btn_minus").onClick, new EventDelegate.Callback(this.ClickGrowthMinus));
					EventDelegate.Add(ProjectUtil.GetComponentFromObj<UIButton>(transform2, "btn_max").onClick, new EventDelegate.Callback(this.ClickGrowthMax));
					EventDelegate.Add(ProjectUtil.GetComponentFromObj<UIButton>(transform2, "btn_min").onClick, new EventDelegate.Callback(this.ClickGrowthMin));
					// The num_need label exists only in the big-row prefab. Its text is the count
					// plus a one-character suffix, which readers strip with Substring, so "3個" is
					// read back as 3.
					UILabel componentFromObj = ProjectUtil.GetComponentFromObj<UILabel>(transform2, "num_need");
					if(componentFromObj != null)
					{
						componentFromObj.text = num.ToString() + "個";
					}
					componentFromObj = ProjectUtil.GetComponentFromObj<UILabel>(transform2, "num_limitover");
					if(componentFromObj != null)
					{
						componentFromObj.text = "１回";
					}
					transform2.SetParent(this.mScrGrowth.transform, false);
				}
				// Clearing mScrGrowthUse means no row is treated as last-touched after a rebuild.
				this.mScrGrowth.Reset(null);
				this.mScrGrowthUse = null;
				// The caution text shows only when no row was created.
				ProjectUtil.findObj(this.mScnGrowthLvup.transform, "txt_caution").gameObject.SetActive(this.mScrGrowth.transform.childCount <= 0);
				UISprite componentFromObj2 = ProjectUtil.GetComponentFromObj<UISprite>(this.mLblGrowthMax.transform, "base");
				if(this.mInfoType == SceneHeroInfo.TYPE.LIMIT)
				{
					this.mLblGrowthMax.text = "限界突破MAX";
					this.mLblGrowthMax.gradientTop = ProjectUtil.GetColorFromInt(255, 146, 229, 255);
					this.mLblGrowthMax.effectColor = ProjectUtil.GetColorFromInt(179, 0, 145, 255);
					componentFromObj2.color = ProjectUtil.GetColorFromInt(255, 146, 242, 255);
					// In LIMIT the MAX badge shows at four or more limit-overs. Otherwise it shows
					// when the level has reached maxLevel.
					this.mLblGrowthMax.gameObject.SetActive(this.mInfoData.userData.limitOverNum >= 4);
				}
				else
				{
					this.mLblGrowthMax.text = "レベルMAX";
					this.mLblGrowthMax.gradientTop = ProjectUtil.GetColorFromInt(255, 248, 146, 255);
					this.mLblGrowthMax.effectColor = ProjectUtil.GetColorFromInt(179, 168, 0, 255);
					componentFromObj2.color = ProjectUtil.GetColorFromInt(255, 248, 146, 255);
					this.mLblGrowthMax.gameObject.SetActive(this.mInfoData.userData.level >= this.mInfoData.maxLevel);
				}
			}
			// If mGrowth does not resolve to a CharBaseData, the preview is hidden and the saved
			// start values are zeroed.
			CharBaseData charBaseData = ItemUtil.GetItemModel(this.mGrowth) as CharBaseData;
			if(charBaseData == null)
			{
				this.mScnGrowthStat.SetActive(false);
				this.mGrowthLvl = 0;
				this.mGrowthExp = 0;
				this.mGrowthLmt = 0;
			}
			else
			{
				// The preview is recomputed on every call while no result sequence runs. The
				// mGrowthLvl, mGrowthExp and mGrowthLmt saved here are the starting point the
				// result animation later counts from.
				if(this.mGrowthAuth <= 0)
				{
					// flag means the cap (four limit-overs or the max level) would be reached and
					// disables plus and max. flag2 means at least one item is counted and enables
					// confirm.
					bool flag = false;
					this.mScnGrowthStat.SetActive(true);
					this.mGrowthLvl = this.mInfoData.userData.level;
					this.mGrowthExp = this.mInfoData.userData.exp;
					this.mGrowthLmt = this.mInfoData.userData.limitOverNum;
					string text = this.mInfoData.userData.level.ToString().PadLeft(2) + "/";
					// The colour tag before the max level depends on the limit-over count, with
					// one colour for zero, one for 1 to 3 and one for 4 or more.
					text += (this.mGrowthLmt <= 0) ? "[ffffffff]" : ((this.mGrowthLmt >= 4) ? "[00ff00ff]" : "[ffff00ff]");
					ProjectUtil.GetComponentFromObj<UILabel>(this.mScnGrowthStat, "num_lv_before").text = text + this.mInfoData.maxLevel.ToString().PadLeft(2);
					ProjectUtil.GetComponentFromObj<UILabel>(this.mScnGrowthStat, "num_total_before").text = this.mInfoData.totalPoint.ToString().PadLeft(5);
					int num2 = this.mGrowthLmt;
					bool flag2 = false;
					List<Transform> list3 = new List<Transform>();
					// mScrGrowthUse is moved to the end of the order. Earlier rows then claim the
					// remaining capacity first, and the last-touched row is the one trimmed.
					foreach(Transform transform3 in this.mScrGrowth.transform)
					{
						if(this.mScrGrowthUse != transform3)
						{
							list3.Add(transform3);
						}
					}
					if(this.mScrGrowthUse != null)
					{
						list3.Add(this.mScrGrowthUse);
					}
					if(this.mInfoType == SceneHeroInfo.TYPE.LIMIT)
					{
						foreach(Transform current5 in list3)
						{
							int num3 = int.Parse(ProjectUtil.GetComponentFromObj<UILabel>(current5, "num_use").text);
							if(num3 <= 0)
							{
								continue;
							}
							UILabel componentFromObj3 = ProjectUtil.GetComponentFromObj<UILabel>(current5, "num_need");
							// A row without num_need gets a need of 99999999, so it never
							// completes a limit-over step.
							int num4 = (componentFromObj3 == null) ? 99999999 : int.Parse(componentFromObj3.text.Substring(0, componentFromObj3.text.Length - 1));
							int num5 = 0;
							// Only whole multiples of the need are consumed, up to four
							// limit-overs. For example, with need 3, a request of 7 and a count of
							// 0, the loop takes 3 then 6, leaves 1 unused and writes back 6.
							while(num2 < 4 && num5 < num3)
							{
								if(num3 - num5 < num4)
								{
									break;
								}
								num2++;
								num5 += num4;
							}
							if(num5 > 0)
							{
								flag2 = true;
							}
							// Writing the consumed amount back clamps the row's displayed count to
							// what actually applies.
							ProjectUtil.GetComponentFromObj<UILabel>(current5, "num_use").text = num5.ToString();
						}
						if(num2 >= 4)
						{
							flag = true;
						}
					}
					// The projected max level uses the projected limit-over count, so a planned
					// limit-over raises the cap for the LVUP preview.
					int num6 = CharBaseData.MaxLv(charBaseData.rarelity, charBaseData.charType, num2);
					int num7 = this.mGrowthLvl;
					int num8 = 0;
					int num9 = this.mGrowthExp;
					int nxtLvlExp = this.getNxtLvlExp(this.mInfoData, num7);
					if(this.mInfoType == SceneHeroInfo.TYPE.LVUP)
					{
						foreach(Transform current6 in list3)
						{
							int num10 = int.Parse(ProjectUtil.GetComponentFromObj<UILabel>(current6, "num_use").text);
							if(num10 <= 0)
							{
								continue;
							}
							int itemid = int.Parse(current6.name);
							int num11 = 0;
							ItemHeroExp itemHeroExp = ItemUtil.GetItemModel(itemid) as ItemHeroExp;
							if(itemHeroExp != null)
							{
								// A unit counts only while there is a next-level requirement and
								// the level is below the cap. Units past the cap are dropped from
								// the row's count.
								while(nxtLvlExp > 0 && num7 < num6 && num11 < num10)
								{
									// An item whose attribute matches the hero's gives expBonus
									// instead of exp.
									int num12 = (int)this.mInfoData.attribute == itemHeroExp.attribute ? itemHeroExp.expBonus : itemHeroExp.exp;
									num8 += num12;
									num9 += num12;
									num11++;
									// Overflow carries across several levels. For example, with
									// exp 50, a next level at 100 and an item worth 80, exp
									// becomes 130, then the level rises and 30 remains.
									while(nxtLvlExp > 0 && num7 < num6 && num9 >= nxtLvlExp)
									{
										num9 -= nxtLvlExp;
										num7++;
										nxtLvlExp = this.getNxtLvlExp(this.mInfoData, num7);
									}
								}
								if(num11 > 0)
								{
									flag2 = true;
								}
							}
							// A row whose item is not an ItemHeroExp is written back as 0.
							ProjectUtil.GetComponentFromObj<UILabel>(current6, "num_use").text = num11.ToString();
						}
						if(num7 >= num6)
						{
							flag = true;
						}
					}
					this.mBtnGrowthConfirm.isEnabled = flag2;
					ProjectUtil.GetComponentFromObj<UILabel>(this.mScnGrowthStat, "num_charexp").text = (num8 <= 0) ? string.Empty : ("+" + num8.ToString());
					text = num7.ToString().PadLeft(2) + "/";
					text += (num2 <= 0) ? "[ffffffff]" : ((num2 >= 4) ? "[00ff00ff]" : "[ffff00ff]");
					ProjectUtil.GetComponentFromObj<UILabel>(this.mScnGrowthStat, "num_lv_after").text = text + num6.ToString().PadLeft(2);
					// num8 is reused here to hold the experience still needed for the next level,
					// and the text stays empty when that is zero or less.
					num8 = nxtLvlExp - num9;
					ProjectUtil.GetComponentFromObj<UILabel>(this.mScnGrowthStat, "txt_nextlv").text = ((num8 <= 0) ? string.Empty : ("次のレベルまで" + num8.ToString()));
					// The gauge fill is exp divided by the next requirement, capped at 1. It stays
					// full when there is no requirement.
					float num13 = 1f;
					if(nxtLvlExp > 0)
					{
						if((num13 = (float)num9 / (float)nxtLvlExp) > 1f)
						{
							num13 = 1f;
						}
					}
					UISprite componentFromObj4 = ProjectUtil.GetComponentFromObj<UISprite>(this.mScnGrowthStat, "userexp_gage_gage");
					componentFromObj4.fillAmount = num13;
					// A copy of the user data with the projected level, exp and limit-over count
					// builds a CharData, whose totalPoint becomes the "after" total.
					UserCharaData userCharaData = new UserCharaData(this.mInfoData.userData);
					userCharaData.level = num7;
					userCharaData.exp = num9;
					userCharaData.limitOverNum = num2;
					CharData charData = new CharData(charBaseData, userCharaData, DataManager.mCityParam, null, true);
					ProjectUtil.GetComponentFromObj<UILabel>(this.mScnGrowthStat, "num_total_after").text = charData.totalPoint.ToString().PadLeft(5);
					Transform transform4 = ProjectUtil.findObj(this.mScnGrowthStat.transform, "limitover");
					Transform transform5 = ProjectUtil.findObj(transform4, "memori_before");
					Transform transform6 = ProjectUtil.findObj(transform4, "memori_after");
					// There are four limit-over pips, each lit when its index is at or below the
					// before or after count.
					for(int i = 1; i <= 4; i++)
					{
						ProjectUtil.GetComponentFromObj<UISprite>(transform5, "memori0" + i.ToString()).spriteName = ((this.mInfoData.userData.limitOverNum < i) ? "hero_limit_memori_nor" : "hero_limit_memori_act");
						ProjectUtil.GetComponentFromObj<UISprite>(transform6, "memori0" + i.ToString()).spriteName = ((num2 < i) ? "hero_limit_memori_nor" : "hero_limit_memori_act");
					}
					componentFromObj4.gameObject.SetActive(this.mInfoType == SceneHeroInfo.TYPE.LVUP);
					transform4.gameObject.SetActive(this.mInfoType == SceneHeroInfo.TYPE.LIMIT);
					// Plus and max need no cap, spare stock and at least one need's worth left.
					// For example, 5 owned, 3 used and a need of 3 disables them. Minus and min
					// need a count above zero.
					foreach(Transform transform7 in this.mScrGrowth.transform)
					{
						int num14 = int.Parse(ProjectUtil.GetComponentFromObj<UILabel>(transform7, "num_own").text);
						int num15 = int.Parse(ProjectUtil.GetComponentFromObj<UILabel>(transform7, "num_use").text);
						UILabel componentFromObj5 = ProjectUtil.GetComponentFromObj<UILabel>(transform7, "num_need");
						int num16 = (componentFromObj5 == null) ? 0 : int.Parse(componentFromObj5.text.Substring(0, componentFromObj5.text.Length - 1));
						flag2 = (!flag && num15 < num14 && num14 - num15 >= num16);
						ProjectUtil.GetComponentFromObj<UIButton>(transform7, "btn_max").isEnabled = flag2;
						ProjectUtil.GetComponentFromObj<UIButton>(transform7, "btn_plus").isEnabled = flag2;
						flag2 = (num15 > 0);
						ProjectUtil.GetComponentFromObj<UIButton>(transform7, "btn_minus").isEnabled = flag2;
						ProjectUtil.GetComponentFromObj<UIButton>(transform7, "btn_min").isEnabled = flag2;
					}
					// A negative mSklup sets up the three skill-up panels once and then sets
					// mSklup to 0, so the setup repeats only after mSklup is set back to -1.
					if(this.mSklup < 0)
					{
						this.mSklup = 0;
						ItemData userItem2 = DataManager.GetUserItem(125003);
						int num17 = (userItem2 == null) ? 0 : userItem2.num;
						ProjectUtil.GetComponentFromObj<UILabel>(this.mScnGrowthSklupSoul, "num_ownuse").text = "0/" + num17.ToString() + "個";
						ProjectUtil.GetComponentFromObj<UILabel>(this.mScnGrowthSklupSoul, "num_use").text = this.mInfoData.soulArtsLevelBase.ToString();
						this.setSklupNum(this.mScnGrowthSklupSoul, -2);
						bool active = this.mInfoData.rarelity == CharController.RARELITY.UC || this.mInfoData.rarelity == CharController.RARELITY.C;
						GameObject skill = CharBattleUtil.GetSkill(this.mInfoData.soulArts.actionObjectName);
						SoulArtsParameter[] components = skill.GetComponents<SoulArtsParameter>();
						// The cover is shown when the soul arts skill object has no
						// SoulArtsParameter components. The rarity check on the line above is
						// overwritten by this value.
						active = (components.Length <= 0);
						ProjectUtil.findObj(ProjectUtil.findObj(this.mScnGrowthSklupSoul, "Lv"), "Cover").gameObject.SetActive(active);
						ProjectUtil.findObj(ProjectUtil.findObj(this.mScnGrowthSklupSoul, "UseItem"), "Cover").gameObject.SetActive(active);
						userItem2 = DataManager.GetUserItem(125001);
						num17 = ((userItem2 == null) ? 0 : userItem2.num);
						ProjectUtil.GetComponentFromObj<UILabel>(this.mScnGrowthSklupAct, "num_ownuse").text = "0/" + num17.ToString() + "個";
						ProjectUtil.GetComponentFromObj<UILabel>(this.mScnGrowthSklupAct, "num_use").text = this.mInfoData.actionSkillLevelBase.ToString();
						this.setSklupNum(this.mScnGrowthSklupAct, -2);
						userItem2 = DataManager.GetUserItem(125002);
						num17 = ((userItem2 == null) ? 0 : userItem2.num);
						ProjectUtil.GetComponentFromObj<UILabel>(this.mScnGrowthSklupAuto, "num_ownuse").text = "0/" + num17.ToString() + "個";
						ProjectUtil.GetComponentFromObj<UILabel>(this.mScnGrowthSklupAuto, "num_use").text = this.mInfoData.autoAttackLevelBase.ToString();
						this.setSklupNum(this.mScnGrowthSklupAuto, -2);
						this.mBtnGrowthSklup.enabled = false;
					}
					else if(this.mSklup > 0 && !DataManager.IsUpdating())
					{
						// After a skill-up, the result sequence starts only once DataManager is no
						// longer updating. mSklup goes back to -1 so the panels are set up again
						// afterwards.
						this.mSklup = -1;
						this.mGrowthAuth = 1;
					}
				}
			}
		}
		else
		{
			// When mGrowth drops to zero or below, everything the screen set up is cleared once,
			// keyed on the texture id.
			if(this.mTexGrowthAuth.id > 0)
			{
				this.mTexGrowthAuth.id = 0;
				this.mGrowthAuth = 0;
				this.mGrowthLvl = 0;
				this.mGrowthExp = 0;
				this.mGrowthLmt = 0;
				this.mScrGrowthUse = null;
			}
		}
		// From here on runs the result sequence, where mGrowthAuth is the step number.
		if(this.mGrowth > 0 && this.mGrowthAuth > 0)
		{
			this.mScnGrowthAuth.SetActive(true);
			if(this.mGrowthAuth == 1)
			{
				// num18 selects the clip in mClipGrowthFront and mClipGrowthBack. It stays 3 for
				// LIMIT, 3 selects the limit atlas and a negative value means not ready yet.
				int num18 = 3;
				if(this.mInfoType == SceneHeroInfo.TYPE.LVUP)
				{
					// Response status 0 gives -1, so the state stays at 1 and the status is
					// checked again on the next call. Statuses 2 and 3 give clips 1 and 2, and any
					// other status gives 0.
					switch(DataManager.GetHeroGrowItemResponseStatus())
					{
					case 0:
						num18 = -1;
						break;
					case 2:
						num18 = 1;
						break;
					case 3:
						num18 = 2;
						break;
					default:
						num18 = 0;
						break;
					}
				}
				else if(this.mInfoType == SceneHeroInfo.TYPE.SKLUP)
				{
					num18 = 0;
					// The "before" skill levels are read from mInfoData before it is replaced with
					// the refreshed data below.
					ProjectUtil.GetComponentFromObj<UILabel>(ProjectUtil.findObj(this.mScnGrowthRsltSkill, "SoulArts"), "num_lv_before").text = this.mInfoData.soulArtsLevelBase.ToString();
					ProjectUtil.GetComponentFromObj<UILabel>(ProjectUtil.findObj(this.mScnGrowthRsltSkill, "ActionSkill"), "num_lv_before").text = this.mInfoData.actionSkillLevelBase.ToString();
					ProjectUtil.GetComponentFromObj<UILabel>(ProjectUtil.findObj(this.mScnGrowthRsltSkill, "AutoAction"), "num_lv_before").text = this.mInfoData.autoAttackLevelBase.ToString();
				}
				this.mScnGrowthRsltInfo.gameObject.SetActive(this.mInfoType != SceneHeroInfo.TYPE.SKLUP);
				this.mScnGrowthRsltPower.gameObject.SetActive(this.mInfoType != SceneHeroInfo.TYPE.SKLUP);
				this.mScnGrowthRsltLevel.gameObject.SetActive(this.mInfoType != SceneHeroInfo.TYPE.SKLUP);
				this.mScnGrowthRsltSkill.gameObject.SetActive(this.mInfoType == SceneHeroInfo.TYPE.SKLUP);
				this.mSndGrowthRslt = null;
				if(num18 >= 0)
				{
					// mInfoData is rebuilt from the updated user data. The preview's mGrowthLvl,
					// mGrowthExp and mGrowthLmt still hold the old values for counting up.
					int id = this.mInfoData.id;
					UserCharaData userCharadata = DataManager.GetUserCharadata(id);
					CharBaseData charBaseData2 = ItemUtil.GetItemModel(id) as CharBaseData;
					if(userCharadata != null && charBaseData2 != null)
					{
						this.mInfoData = new CharData(charBaseData2, userCharadata, DataManager.mCityParam, null, true);
					}
					this.mTexGrowthAuth.gameObject.SetActive(true);
					this.mScnGrowthRslt.SetActive(true);
					this.mAnmGrowthAuthFront.atlas = (this.mAnmGrowthAuthBack.atlas = ((num18 >= 3) ? this.mAtlasGrowthAuthLimit : this.mAtlasGrowthAuthPower));
					this.mAnmGrowthAuthFront.sourceClip = this.mClipGrowthFront[num18];
					this.mAnmGrowthAuthBack.sourceClip = this.mClipGrowthBack[num18];
					this.mAnmGrowthAuthFront.autoPlay = (this.mAnmGrowthAuthBack.autoPlay = true);
					this.mAnmGrowthAuthFront.playLoop = (this.mAnmGrowthAuthBack.playLoop = true);
					this.mAnmGrowthAuthFront.playInTime = (this.mAnmGrowthAuthBack.playInTime = 0f);
					// At first both clips loop over the span from 0 to 6.
					this.mAnmGrowthAuthFront.playOutTime = (this.mAnmGrowthAuthBack.playOutTime = 6f);
					this.mAnmGrowthAuthFront.playTime = (this.mAnmGrowthAuthBack.playTime = 0f);
					if(num18 == 0)
					{
						this.mSndGrowthRslt = "srb_se_lvup_good";
					}
					else if(num18 == 1)
					{
						this.mSndGrowthRslt = "srb_se_lvup_verygood";
					}
					else if(num18 == 2)
					{
						this.mSndGrowthRslt = "srb_se_lvup_specialgood";
					}
					// mSndGrowthRslt stays null only for clip 3, which picks the limit-over use
					// sound. Any other clip plays the experience use sound.
					SoundManager.Play(string.IsNullOrEmpty(this.mSndGrowthRslt) ? "srb_se_limitover_item_use" : "srb_se_exp_item_use", false, null, false);
					this.mAnmGrowthRsltUp.autoPlay = false;
					this.mAnmGrowthRsltUp.playTime = 0f;
					ProjectUtil.GetComponentFromObj<UILabel>(ProjectUtil.findObj(this.mScnGrowthRsltSkill, "SoulArts"), "num_lv_after").text = this.mInfoData.soulArtsLevelBase.ToString();
					ProjectUtil.GetComponentFromObj<UILabel>(ProjectUtil.findObj(this.mScnGrowthRsltSkill, "ActionSkill"), "num_lv_after").text = this.mInfoData.actionSkillLevelBase.ToString();
					ProjectUtil.GetComponentFromObj<UILabel>(ProjectUtil.findObj(this.mScnGrowthRsltSkill, "AutoAction"), "num_lv_after").text = this.mInfoData.autoAttackLevelBase.ToString();
					this.mGrowthAuth++;
				}
				// The click flag is cleared even while waiting for the response, so a click made
				// during the wait does not skip a later step.
				this.mGrowthAuthClick = false;
			}
			else if(this.mGrowthAuth == 2)
			{
				// In state 2 a click skips the result sound. Otherwise the sound plays once the
				// front clip passes 2.2.
				if(this.mGrowthAuthClick)
				{
					this.mGrowthAuth++;
				}
				else if(this.mAnmGrowthAuthFront.playTime >= 2.2f)
				{
					if(!string.IsNullOrEmpty(this.mSndGrowthRslt))
					{
						SoundManager.Play(this.mSndGrowthRslt, false, null, false);
					}
					this.mGrowthAuth++;
				}
			}
			else if(this.mGrowthAuth == 3)
			{
				// In state 3 a click jumps both clips to the range from 7 to the end and starts
				// the level-up sound or voice for the type.
				if(this.mGrowthAuthClick)
				{
					this.mGrowthAuth++;
					this.mAnmGrowthAuthFront.playInTime = (this.mAnmGrowthAuthBack.playInTime = 7f);
					this.mAnmGrowthAuthFront.playOutTime = (this.mAnmGrowthAuthBack.playOutTime = this.mAnmGrowthAuthBack.duration);
					this.mAnmGrowthAuthFront.playTime = (this.mAnmGrowthAuthBack.playTime = 7f);
					if(this.mInfoType == SceneHeroInfo.TYPE.LVUP)
					{
						this.mGrowthSE = SoundManager.Play("srb_se_exp_bar_extend", false, null, false);
						// The voice plays only if the refreshed level is above the start level
						// saved during preview.
						if(this.mInfoData.userData.level > this.mGrowthLvl && !string.IsNullOrEmpty(this.mVoice))
						{
							SoundManager.PlayVoice(this.mVoice, VOICE_TYPE.LEVELE_UP01);
						}
					}
					else if(this.mInfoType == SceneHeroInfo.TYPE.SKLUP)
					{
						if(!string.IsNullOrEmpty(this.mVoice))
						{
							SoundManager.PlayVoice(this.mVoice, VOICE_TYPE.LEVELE_UP01);
						}
					}
					else if(this.mInfoData.userData.limitOverNum > this.mGrowthLmt && !string.IsNullOrEmpty(this.mVoice))
					{
						SoundManager.PlayVoice(this.mVoice, VOICE_TYPE.LIMIT_OVER01);
					}
					this.mGrowthAuthClick = false;
				}
				else if(this.mAnmGrowthAuthFront.playTime >= 4f)
				{
					// Until the click arrives, the loop start moves to 4 once the clip passes 4,
					// so it loops from 4 to 6 instead of replaying from 0.
					this.mAnmGrowthAuthFront.playInTime = (this.mAnmGrowthAuthBack.playInTime = 4f);
				}
			}
			else if(this.mGrowthAuth == 4)
			{
				if(this.mGrowthAuthClick)
				{
					// In state 4 a click snaps the counters to the final values, which meets the
					// finish check below at once.
					this.mGrowthExp = this.mInfoData.userData.exp;
					this.mGrowthLvl = this.mInfoData.userData.level;
				}
				// The count-up ends once both the level and exp reach the refreshed values. Any
				// overshoot is replaced by the exact values before moving to state 5.
				if(this.mGrowthLvl >= this.mInfoData.userData.level && this.mGrowthExp >= this.mInfoData.userData.exp)
				{
					this.mGrowthExp = this.mInfoData.userData.exp;
					this.mGrowthLvl = this.mInfoData.userData.level;
					if(this.mInfoType == SceneHeroInfo.TYPE.LVUP)
					{
						SoundManager.Stop(this.mGrowthSE);
					}
					this.mGrowthAuth++;
					this.mGrowthAuthClick = false;
					this.mAnmGrowthRsltUp.autoPlay = false;
					this.mAnmGrowthRsltUp.playTime = 0f;
				}
			}
			else if(this.mGrowthAuth >= 5)
			{
				if(this.mGrowthAuthClick)
				{
					// In state 5 a click ends the sequence. Setting 0 makes the else branch below
					// run once on this same call.
					this.mAnmGrowthAuthFront.autoPlay = (this.mAnmGrowthAuthBack.autoPlay = false);
					this.mAnmGrowthAuthFront.playTime = (this.mAnmGrowthAuthBack.playTime = 0f);
					this.mTexGrowthAuth.gameObject.SetActive(false);
					this.mScnGrowthRslt.SetActive(false);
					this.mGrowthAuth = 0;
				}
			}
			if(this.mGrowthAuth > 0)
			{
				// This part runs on the same call after any state change above, so the labels
				// always show the current count-up values.
				CharBaseData charBaseData3 = ItemUtil.GetItemModel(this.mGrowth) as CharBaseData;
				if(charBaseData3 == null)
				{
					this.mGrowthExp = this.mInfoData.userData.exp;
					this.mGrowthLvl = this.mInfoData.userData.level;
				}
				else
				{
					int num19 = this.getNxtLvlExp(this.mInfoData, this.mGrowthLvl);
					if(this.mGrowthAuth == 4)
					{
						// Exp grows by twice the current level's requirement per unit of
						// DeltaTime, so one level fills in about half a unit, with at least 1 per
						// call. For example, a requirement of 1000 and a delta of 0.016 adds 32.
						int i = (int)((float)num19*2f*TimeManager.DeltaTime);
						if(i < 1)
						{
							i = 1;
						}
						this.mGrowthExp += i;
					}
					// The level never goes past the refreshed level. The state 4 check above
					// catches the final level's exp.
					while(this.mGrowthExp >= num19 && this.mGrowthLvl < this.mInfoData.userData.level)
					{
						this.mGrowthExp -= num19;
						this.mGrowthLvl++;
						num19 = this.getNxtLvlExp(this.mInfoData, this.mGrowthLvl);
						SoundManager.Play("srb_se_hero_lv_up_info", false, null, false);
						this.mAnmGrowthRsltUp.autoPlay = true;
						this.mAnmGrowthRsltUp.playTime = 0f;
					}
					ProjectUtil.GetComponentFromObj<UILabel>(this.mScnGrowthRsltLevel, "num_lv_current").text = this.mGrowthLvl.ToString();
					// The colour tag uses the refreshed limit-over count.
					string text2 = "/" + ((this.mInfoData.userData.limitOverNum <= 0) ? "[ffffffff]" : ((this.mInfoData.userData.limitOverNum >= 4) ? "[00ff00ff]" : "[ffff00ff]"));
					ProjectUtil.GetComponentFromObj<UILabel>(this.mScnGrowthRsltLevel, "num_lv_max").text = text2 + this.mInfoData.maxLevel.ToString();
					float num20 = 1f;
					if(num19 > 0)
					{
						if((num20 = (float)this.mGrowthExp / (float)num19) > 1f)
						{
							num20 = 1f;
						}
					}
					UISprite componentFromObj6 = ProjectUtil.GetComponentFromObj<UISprite>(this.mScnGrowthRsltPower, "userexp_gage_gage");
					componentFromObj6.fillAmount = num20;
					componentFromObj6.gameObject.SetActive(this.mInfoType == SceneHeroInfo.TYPE.LVUP);
					Transform transform8 = ProjectUtil.findObj(this.mScnGrowthRsltPower, "limitover");
					transform8.gameObject.SetActive(this.mInfoType == SceneHeroInfo.TYPE.LIMIT);
					for(int i = 1; i <= 4; i++)
					{
						// Pips gained in this growth use the _act object. For example, going from
						// 1 to 3 limit-overs lights pips 2 and 3 that way, while the others show a
						// sprite based on the old count.
						bool active2 = this.mGrowthLmt < i && this.mInfoData.userData.limitOverNum >= i;
						ProjectUtil.findObj(transform8, "memori0" + i.ToString() + "_act").gameObject.SetActive(active2);
						UISprite componentFromObj7 = ProjectUtil.GetComponentFromObj<UISprite>(transform8, "memori0" + i.ToString());
						componentFromObj7.gameObject.SetActive(!active2);
						componentFromObj7.spriteName = ((this.mGrowthLmt < i) ? "hero_limit_memori_nor" : "hero_limit_memori_act");
					}
					// Only the level and exp are replaced, so stats use the refreshed limit-over
					// count at the counted-up level.
					UserCharaData userCharaData2 = new UserCharaData(this.mInfoData.userData);
					userCharaData2.level = this.mGrowthLvl;
					userCharaData2.exp = this.mGrowthExp;
					CharData charData2 = new CharData(charBaseData3, userCharaData2, DataManager.mCityParam, null, true);
					int num14 = charData2.totalCharParam.hp;
					// Float stats are rounded with the "0" format and parsed back to whole numbers
					// for display and subtraction.
					int num21 = int.Parse(charData2.totalCharParam.physicsAttack.ToString("0"));
					int num22 = int.Parse(charData2.totalCharParam.magicAttack.ToString("0"));
					int num23 = int.Parse(charData2.totalCharParam.physicsDefence.ToString("0"));
					int num24 = int.Parse(charData2.totalCharParam.magicDefence.ToString("0"));
					int num25 = charData2.totalPoint;
					ProjectUtil.GetComponentFromObj<UILabel>(this.mScnGrowthRsltInfo, "num_hp_current").text = num14.ToString();
					ProjectUtil.GetComponentFromObj<UILabel>(this.mScnGrowthRsltInfo, "num_atk_current").text = num21.ToString();
					ProjectUtil.GetComponentFromObj<UILabel>(this.mScnGrowthRsltInfo, "num_m_atk_current").text = num22.ToString();
					ProjectUtil.GetComponentFromObj<UILabel>(this.mScnGrowthRsltInfo, "num_guard_current").text = num23.ToString();
					ProjectUtil.GetComponentFromObj<UILabel>(this.mScnGrowthRsltInfo, "num_m_guard_current").text = num24.ToString();
					ProjectUtil.GetComponentFromObj<UILabel>(this.mScnGrowthRsltInfo, "num_total").text = num25.ToString();
					// The differences from the mGrowthHp to mGrowthTtl baselines give the "(+n)"
					// gain labels.
					num14 -= this.mGrowthHp;
					num21 -= this.mGrowthAtk;
					num22 -= this.mGrowthAtkM;
					num23 -= this.mGrowthDef;
					num24 -= this.mGrowthDefM;
					num25 -= this.mGrowthTtl;
					ProjectUtil.GetComponentFromObj<UILabel>(this.mScnGrowthRsltInfo, "num_hp_up").text = "(+" + num14.ToString() + ")";
					ProjectUtil.GetComponentFromObj<UILabel>(this.mScnGrowthRsltInfo, "num_atk_max").text = "(+" + num21.ToString() + ")";
					ProjectUtil.GetComponentFromObj<UILabel>(this.mScnGrowthRsltInfo, "num_m_atk_max").text = "(+" + num22.ToString() + ")";
					ProjectUtil.GetComponentFromObj<UILabel>(this.mScnGrowthRsltInfo, "num_guard_max").text = "(+" + num23.ToString() + ")";
					ProjectUtil.GetComponentFromObj<UILabel>(this.mScnGrowthRsltInfo, "num_m_guard_max").text = "(+" + num24.ToString() + ")";
					ProjectUtil.GetComponentFromObj<UILabel>(this.mScnGrowthRsltInfo, "num_total_up").text = "(+" + num25.ToString() + ")";
					// This sums the exp still left to count. For example, at level 5 with exp 30,
					// a next level at 100, and a final state of level 6 with exp 20, it gives 70 +
					// 20 = 90, shown as "+90".
					int num26 = this.mGrowthExp;
					int num27 = this.mGrowthLvl;
					int num28 = 0;
					while(num27 < this.mInfoData.userData.level)
					{
						num28 += num19 - num26;
						num26 = 0;
						num27++;
						num19 = this.getNxtLvlExp(this.mInfoData, num27);
					}
					num28 += this.mInfoData.userData.exp - num26;
					ProjectUtil.GetComponentFromObj<UILabel>(this.mScnGrowthRsltPower, "num_userexp").text = (num28 <= 0) ? string.Empty : ("+" + num28.ToString());
				}
			}
			else
			{
				// This runs once, on the call that ended the sequence. mGrowthList makes the next
				// call rebuild the rows for the new stock, and the hero info and card are
				// refreshed with the new data.
				this.mGrowthAuthClick = false;
				this.mGrowthList = true;
				this.setHeroInfo();
				this.mTexRichCard.info = this.mInfoData;
			}
		}
		else
		{
			this.mScnGrowthAuth.SetActive(false);
		}
		// The growth panel shows only for LVUP, LIMIT or SKLUP while no result sequence runs.
		// SKLUP uses the skill-up subpanel and the other types use the item list.
		this.mScnGrowth.SetActive((this.mInfoType==SceneHeroInfo.TYPE.LVUP | this.mInfoType==SceneHeroInfo.TYPE.LIMIT | this.mInfoType==SceneHeroInfo.TYPE.SKLUP) && this.mGrowth > 0 && this.mGrowthAuth <= 0);
		this.mScnGrowthLvup.SetActive(this.mScnGrowth.activeSelf && this.mInfoType != SceneHeroInfo.TYPE.SKLUP);
		this.mScnGrowthSklup.SetActive(this.mScnGrowth.activeSelf && this.mInfoType == SceneHeroInfo.TYPE.SKLUP);
		if(this.mGrowthConfirm)
		{
			// playAutomatically doubles as the dialog's opened marker, so the open animation and
			// sound start only once per opening.
			if(!this.mScnGrowthInfo.gameObject.activeSelf || !this.mScnGrowthInfo.playAutomatically)
			{
				this.mScnGrowthInfo.gameObject.SetActive(true);
				this.mScnGrowthInfo.Play("cmn_window_open_black");
				this.mScnGrowthInfo.playAutomatically = true;
				SoundManager.Play("srb_se_dialog_disp", false, null, false);
			}
		}
		else if(this.mScnGrowthInfo.gameObject.activeSelf)
		{
			// Closing takes several calls: the first plays the close animation and clears the
			// marker, and the object is hidden only after the animation stops.
			if(this.mScnGrowthInfo.playAutomatically)
			{
				this.mScnGrowthInfo.Play("cmn_window_close_black");
				this.mScnGrowthInfo.playAutomatically = false;
				SoundManager.Play("srb_se_dialog_close", false, null, false);
			}
			else if(!this.mScnGrowthInfo.isPlaying)
			{
				this.mScnGrowthInfo.gameObject.SetActive(false);
			}
		}
		// The first campaign banner needs mIsWakeup and a nonzero campaign type. The second also
		// needs LVUP.
		this.mCampaign1.SetActive(this.mIsWakeup && DataManager.GetInstance().HereGrowCampaignType != 0);
		this.mCampaign2.SetActive(this.mCampaign1.activeSelf && this.mInfoType == SceneHeroInfo.TYPE.LVUP);
	}
}
