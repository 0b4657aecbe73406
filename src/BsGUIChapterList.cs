/*
 * Shows the chapter buttons for the quest category selected in phaseManager as a scrollable list,
 * and keeps the side panels in step with the highlighted chapter. SetData picks the chapters for
 * the category and creates one button for each chapter that is open or belongs to CHAR. DispUpdate
 * then fills those buttons from chapterDataList, last chapter first, with filters for each
 * category, and hides the buttons left over. SetActive plays the in and out animations, picks the
 * starting button and sets up the side panels for the category. ProjectUpdate must run every
 * frame: it finishes the animations, follows the scroll position, drives the key-unlock dialog and
 * locks scrolling. Initialize with arguments must run first, then SetData and then
 * SetActive(true), because only SetData fills chapterDataList.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class BsGUIChapterList : ProjectBehaviour
{
	public BsGUIChapterList()
	{
		return;
	}

	
	/// <summary>
	/// Writing a chapter id looks that chapter up in phaseManager.ChapterList and copies its
	/// hard-dungeon flag and volume. The list then opens on the tab or volume that holds that
	/// chapter. SetActive reads the id once to choose the starting button, then sets it back to -1.
	/// </summary>
	public int StartCurrentChapterId
	{
		set
		{
			this.startCurrentChapterId = value;
			this.isDungeonHard = this.phaseManager.ChapterList[this.startCurrentChapterId].hardDungeon;
			this.dispVolumeType = this.phaseManager.ChapterList[this.startCurrentChapterId].volumeType;
			return;
		}
	}

	/// <summary>
	/// Highlights or clears one button by swapping its background sprite. inIndex is a slot in
	/// buttonObjs, not a chapter index, and must be in range.
	/// </summary>
	private void SetObjCurrent(int inIndex, bool isActive)
	{
		UISprite uISprite = this.buttonObjs[inIndex].transform.Find("Background").GetComponent<UISprite>();
		uISprite.spriteName = ((!isActive) ? "Btn_questbar" : "Btn_questbar_act");
		return;
	}

	/// <summary>
	/// Fills slot objIndex from chapter dataIndex and puts the slot back to a neutral state. The id
	/// is stored on the button, the highlight, hard mark, lock parts, caution text and score are
	/// hidden, and the badges and campaign labels are set from the chapter. Callers then switch on
	/// only the parts their category needs. The stored id is what ClickButton and ProjectUpdate
	/// later use to find the chapter.
	/// </summary>
	private void DispUpdatePart(int objIndex, GameObject lockObj, int dataIndex)
	{
		ChapterData chapterData = this.chapterDataList[dataIndex];
		this.buttonObjs[objIndex].GetComponent<BsGUIButtonCommonParam>().id = dataIndex;
		this.SetObjCurrent(objIndex, false);
		this.buttonObjs[objIndex].transform.Find("mark_hard").gameObject.SetActive(false);
		this.buttonObjs[objIndex].transform.Find("Background").gameObject.SetActive(true);
		ProjectUtil.findObj(this.buttonObjs[objIndex].transform, "mark_gaiden").gameObject.SetActive(chapterData.sideStory);
		this.buttonObjs[objIndex].transform.Find("txt_chapter").gameObject.SetActive(true);
		this.buttonObjs[objIndex].transform.Find("txt_chapter").GetComponent<UILabel>().text = chapterData.chapterTitle + chapterData.chapterName;
		Transform transform = this.buttonObjs[objIndex].transform.Find("mark_campaign");
		transform.gameObject.SetActive(true);
		// With both campaign flags set, both labels are shown and their alpha tweens restart from
		// the start. With one flag, only that label shows, without a tween. With neither flag, the
		// whole campaign mark is hidden.
		if (chapterData.isCampaignByStamina && chapterData.isCampaignByRelease)
		{
			Transform transform2 = transform.Find("txt_campagin01");
			transform2.gameObject.SetActive(true);
			TweenAlpha component = transform2.GetComponent<TweenAlpha>();
			component.enabled = true;
			component.ResetToBeginning();
			transform2 = transform.Find("txt_campagin02");
			transform2.gameObject.SetActive(true);
			component = transform2.GetComponent<TweenAlpha>();
			component.enabled = true;
			component.ResetToBeginning();
		}
		else if (chapterData.isCampaignByStamina)
		{
			transform.Find("txt_campagin01").gameObject.SetActive(false);
			Transform transform3 = transform.Find("txt_campagin02");
			transform3.gameObject.SetActive(true);
			transform3.GetComponent<TweenAlpha>().enabled = false;
			UILabel component2 = transform3.GetComponent<UILabel>();
			Color color = component2.color;
			color.a = 255;
			component2.color = color;
		}
		else if (chapterData.isCampaignByRelease)
		{
			transform.Find("txt_campagin02").gameObject.SetActive(false);
			Transform transform4 = transform.Find("txt_campagin01");
			transform4.gameObject.SetActive(true);
			transform4.GetComponent<TweenAlpha>().enabled = false;
			UILabel component3 = transform4.GetComponent<UILabel>();
			Color color2 = component3.color;
			color2.a = 255;
			component3.color = color2;
		}
		else
		{
			transform.gameObject.SetActive(false);
		}
		// The badge state is picked in priority order. NEW wins when the mode has any new quests.
		// COMPLETE comes next and applies only to STORY chapters whose complete count has reached
		// the maximum. CLEAR comes after that. NONE_CLEAR is the default.
		BsConstans.QUEST_STATE quest_STATE = BsConstans.QUEST_STATE.NONE_CLEAR;
		QUEST_MODE quest_MODE = this.mode;
		if (chapterData.GetNewNum(quest_MODE, false) > 0)
		{
			quest_STATE = BsConstans.QUEST_STATE.NEW;
		}
		else if (chapterData.category == BsConstans.QUEST_CATEGORY.STORY && chapterData.GetCompleteNum(quest_MODE) >= chapterData.GetCompleteMaxNum(quest_MODE))
		{
			quest_STATE = BsConstans.QUEST_STATE.COMPLETE;
		}
		else if (chapterData.GetIsAllClear(quest_MODE))
		{
			quest_STATE = BsConstans.QUEST_STATE.CLEAR;
		}
		// fnt_new depends on NONE_CLEAR, not on NEW. An open chapter in state NEW shows none of
		// the three badges, and an open chapter with nothing cleared shows fnt_new.
		this.buttonObjs[objIndex].transform.Find("fnt_new").gameObject.SetActive(quest_STATE == BsConstans.QUEST_STATE.NONE_CLEAR && chapterData.IsOpen());
		this.buttonObjs[objIndex].transform.Find("fnt_complete").gameObject.SetActive(quest_STATE == BsConstans.QUEST_STATE.COMPLETE);
		this.buttonObjs[objIndex].transform.Find("fnt_clear").gameObject.SetActive(quest_STATE == BsConstans.QUEST_STATE.CLEAR);
		lockObj.SetActive(false);
		this.buttonObjs[objIndex].transform.Find("txt_caution").gameObject.SetActive(false);
		this.buttonObjs[objIndex].transform.Find("lock_item").gameObject.SetActive(false);
		this.buttonObjs[objIndex].transform.Find("lock01").gameObject.SetActive(false);
		this.buttonObjs[objIndex].transform.Find("lock02").gameObject.SetActive(false);
		this.buttonObjs[objIndex].transform.Find("lock03").gameObject.SetActive(false);
		this.buttonObjs[objIndex].transform.Find("Score").gameObject.SetActive(false);
		return;
	}

	/// <summary>
	/// Each category branch walks chapterDataList from last to first and keeps a separate slot
	/// counter i, which moves on only when a button is actually shown. DispUpdatePart runs before
	/// the visibility check, so a chapter that is skipped leaves i where it was and the next
	/// chapter overwrites that slot. For example, chapters [A, B, C] with C closed: C is written to
	/// slot 0 and not counted, B overwrites slot 0 and is shown, and A goes to slot 1. The loop
	/// stops when every button is in use, and the while loop after it hides the slots that were not
	/// used.
	/// </summary>
	private void DispUpdate()
	{
		int i = 0;
		if (this.phaseManager.SelectedCategory == BsConstans.QUEST_CATEGORY.PROVE)
		{
			for (int j = this.chapterDataList.Count - 1; j >= 0; j--)
			{
				if (this.buttonObjs.Count <= i)
				{
					break;
				}
				GameObject gameObject = this.buttonObjs[i].transform.Find("Lock").gameObject;
				ChapterData chapterData = this.chapterDataList[j];
				// The today tab lists only the chapter of the current week. The other tab lists
				// every other chapter. After that, flag also requires that the current week is not
				// finished, and it chooses between a running countdown and a locked entry.
				bool flag = chapterData.chapterId == this.nowQuestProve.chapterId;
				if (flag && !this.isTabToday)
				{
					continue;
				}
				if (!flag && this.isTabToday)
				{
					continue;
				}
				flag = flag && !this.nowQuestProve.isPlayFinish;
				this.DispUpdatePart(i, gameObject, j);
				QuestProve.InfoByWeek infoById = this.questProve.GetInfoById(chapterData.chapterId);
				// A chapter is shown and counted only when the prove data has an entry for it and
				// the chapter is open. Otherwise the slot is reused.
				if (infoById != null)
				{
					if (chapterData.IsOpen())
					{
						this.buttonObjs[i].SetActive(true);
						GameObject gameObject2 = this.buttonObjs[i].transform.Find("txt_caution").gameObject;
						gameObject2.SetActive(true);
						if (flag)
						{
							DateTime endTime = this.nowQuestProve.GetEndTime(TimeManager.Now);
							TimeSpan value = endTime - TimeManager.Now;
							// Each unit is cut down to a whole number, and the largest non-zero
							// one is used. For example, 1 day 5 hours gives TotalDays 1.2, shown
							// as 1 with the day suffix. 20 hours gives 0 days, so 20 hours is
							// shown. 45 minutes falls through to the minutes branch.
							int num = (int)value.TotalDays;
							int num2 = (int)value.TotalHours;
							int num3 = (int)value.TotalMinutes;
							string text = string.Empty;
							text += "解放中　";
							text += "あと";
							if (num > 0)
							{
								text += num.ToString();
								text += "日";
							}
							else if (num2 > 0)
							{
								text += num2.ToString();
								text += "時間";
							}
							else
							{
								text += num3.ToString();
								text += "分";
							}
							gameObject2.GetComponent<UILabel>().text = text;
						}
						else
						{
							// A chapter that is not the current unfinished week is locked, and all
							// three badges that DispUpdatePart may have turned on are hidden.
							gameObject.SetActive(true);
							gameObject.transform.Find("base").gameObject.SetActive(true);
							gameObject.transform.Find("icon_lock").gameObject.SetActive(true);
							this.buttonObjs[i].transform.Find("fnt_new").gameObject.SetActive(false);
							this.buttonObjs[i].transform.Find("fnt_complete").gameObject.SetActive(false);
							this.buttonObjs[i].transform.Find("fnt_clear").gameObject.SetActive(false);
							DateTime startTime = infoById.GetStartTime(TimeManager.Now);
							// When the week's start lies in the future, the label counts down to
							// it, with the same unit choice as above. Otherwise the label shows a
							// fixed status chosen by isPlayFinish.
							if (startTime.CompareTo(TimeManager.Now) > 0)
							{
								TimeSpan value2 = startTime - TimeManager.Now;
								int num4 = (int)value2.TotalDays;
								int num5 = (int)value2.TotalHours;
								int num6 = (int)value2.TotalMinutes;
								string text2 = string.Empty;
								text2 += "解放まで";
								if (num4 > 0)
								{
									text2 += num4.ToString();
									text2 += "日";
								}
								else if (num5 > 0)
								{
									text2 += num5.ToString();
									text2 += "時間";
								}
								else
								{
									text2 += num6.ToString();
									text2 += "分";
								}
								gameObject2.GetComponent<UILabel>().text = text2;
							}
							else
							{
								string text3 = string.Empty;
								if (infoById.isPlayFinish)
								{
									text3 = "スコア獲得済み";
								}
								else
								{
									text3 = "未プレイ";
								}
								gameObject2.GetComponent<UILabel>().text = text3;
							}
						}
						// The score row is shown for every chapter that is listed, whether it is
						// locked or not.
						Transform transform = this.buttonObjs[i].transform.Find("Score");
						transform.gameObject.SetActive(true);
						QuestProve.InfoByWeek infoById2 = this.questProve.GetInfoById(chapterData.chapterId);
						transform.Find("num_score").GetComponent<UILabel>().text = infoById2.score.ToString();
						i++;
					}
				}
			}
			while (i < this.buttonObjs.Count)
			{
				this.buttonObjs[i].SetActive(false);
				i++;
			}
		}
		else if (this.phaseManager.SelectedCategory == BsConstans.QUEST_CATEGORY.DUNGEON)
		{
			for (int k = this.chapterDataList.Count - 1; k >= 0; k--)
			{
				if (this.buttonObjs.Count <= i)
				{
					break;
				}
				GameObject gameObject3 = this.buttonObjs[i].transform.Find("Lock").gameObject;
				ChapterData chapterData2 = this.chapterDataList[k];
				// The normal tab shows only chapters that are not hard, and the hard tab shows
				// only hard ones. isDungeonHard is set by ButtonDungeonTab or by the
				// StartCurrentChapterId setter.
				bool hardDungeon = chapterData2.hardDungeon;
				if (hardDungeon && !this.isDungeonHard)
				{
					continue;
				}
				if (!hardDungeon && this.isDungeonHard)
				{
					continue;
				}
				this.DispUpdatePart(i, gameObject3, k);
				if (chapterData2.IsOpen())
				{
					this.buttonObjs[i].SetActive(true);
					i++;
				}
			}
			while (i < this.buttonObjs.Count)
			{
				this.buttonObjs[i].SetActive(false);
				i++;
			}
		}
		else if (this.phaseManager.SelectedCategory == BsConstans.QUEST_CATEGORY.STORY)
		{
			for (int l = this.chapterDataList.Count - 1; l >= 0; l--)
			{
				if (this.buttonObjs.Count <= i)
				{
					break;
				}
				// Only chapters of the volume on display are placed. The others leave their slot
				// untouched.
				if (this.dispVolumeType == this.chapterDataList[l].volumeType)
				{
					GameObject gameObject4 = this.buttonObjs[i].transform.Find("Lock").gameObject;
					ChapterData chapterData3 = this.chapterDataList[l];
					this.DispUpdatePart(i, gameObject4, l);
					if (chapterData3.IsOpen())
					{
						this.buttonObjs[i].SetActive(true);
						// In HARD mode every shown chapter gets the hard mark. A chapter whose
						// hard quests are still closed also gets the lock base, but without the
						// lock icon. ClickButton refuses those chapters in HARD mode.
						this.buttonObjs[i].transform.Find("mark_hard").gameObject.SetActive(this.mode == QUEST_MODE.HARD);
						if (this.mode == QUEST_MODE.HARD && !chapterData3.IsOpenHard())
						{
							gameObject4.SetActive(true);
							gameObject4.transform.Find("base").gameObject.SetActive(true);
							gameObject4.transform.Find("icon_lock").gameObject.SetActive(false);
						}
						GameObject gameObject5 = this.buttonObjs[i].transform.Find("txt_caution").gameObject;
						// The caution line shows a fixed prefix followed by complete count / max
						// count for the current mode, for example 3/9.
						string text4 = "★★★　";
						text4 += chapterData3.GetCompleteNum(this.mode);
						text4 += "/";
						text4 += chapterData3.GetCompleteMaxNum(this.mode);
						gameObject5.GetComponent<UILabel>().text = text4;
						gameObject5.SetActive(true);
						i++;
					}
				}
			}
			while (i < this.buttonObjs.Count)
			{
				this.buttonObjs[i].SetActive(false);
				i++;
			}
		}
		else
		{
			// All other categories share this loop. DispUpdatePart runs for every chapter, and the
			// switch decides whether the slot is kept.
			for (int m = this.chapterDataList.Count - 1; m >= 0; m--)
			{
				if (this.buttonObjs.Count <= i)
				{
					break;
				}
				GameObject gameObject6 = this.buttonObjs[i].transform.Find("Lock").gameObject;
				ChapterData chapterData4 = this.chapterDataList[m];
				this.DispUpdatePart(i, gameObject6, m);
				switch (this.phaseManager.SelectedCategory)
				{
				// Every CHAR chapter is shown and counted, open or not. A closed one gets a lock
				// that lists why: the character level it needs, the awakening step it needs, or,
				// only if neither of those applies, the chapter of the quest that must be cleared
				// first.
				case BsConstans.QUEST_CATEGORY.CHAR:
					this.buttonObjs[i].SetActive(true);
					this.buttonObjs[i].transform.Find("txt_caution").gameObject.SetActive(false);
					if (!chapterData4.IsOpen())
					{
						List<string> list = new List<string>();
						CharData charData = this.phaseManager.CharList[chapterData4.charId];
						int openCharaLevel = chapterData4.openCharaLevel;
						if (openCharaLevel > charData.userData.level)
						{
							string text5 = string.Empty;
							text5 += "レベル";
							text5 += openCharaLevel.ToString();
							list.Add(text5);
						}
						int openCharaPromoteNum = chapterData4.openCharaPromoteNum;
						if (openCharaPromoteNum > charData.userData.promoteNum)
						{
							string text6 = string.Empty;
							text6 += "覚醒";
							text6 += openCharaPromoteNum.ToString();
							text6 += "段階目";
							list.Add(text6);
						}
						if (list.Count == 0)
						{
							int num7 = chapterData4.GetreleaseQuestId();
							// The release-quest reason is added only for a positive quest id that
							// phaseManager.QuestList holds. Otherwise the list stays empty, and
							// only the Lock object is turned on.
							if (num7 > 0 && this.phaseManager.QuestList.ContainsKey(num7))
							{
								string text7 = string.Empty;
								text7 += "【";
								text7 += this.phaseManager.QuestList[num7].chapter.chapterTitle;
								text7 += "】";
								text7 += "クリア";
								list.Add(text7);
							}
						}
						gameObject6.SetActive(true);
						// Two reasons fill the lock02 and lock03 rows and hide lock01. One reason
						// uses lock01 and hides the other two rows.
						if (list.Count == 2)
						{
							gameObject6.transform.Find("base").gameObject.SetActive(true);
							gameObject6.transform.Find("icon_lock").gameObject.SetActive(true);
							GameObject gameObject7 = this.buttonObjs[i].transform.Find("lock02").gameObject;
							gameObject7.SetActive(true);
							gameObject7.transform.Find("txt_unlock").gameObject.SetActive(true);
							gameObject7.transform.Find("txt_terms").gameObject.SetActive(true);
							gameObject7.transform.Find("txt_unlock").GetComponent<UILabel>().text = list[0];
							gameObject7 = this.buttonObjs[i].transform.Find("lock03").gameObject;
							gameObject7.SetActive(true);
							gameObject7.transform.Find("txt_unlock").gameObject.SetActive(true);
							gameObject7.transform.Find("txt_terms").gameObject.SetActive(true);
							gameObject7.transform.Find("txt_unlock").GetComponent<UILabel>().text = list[1];
							this.buttonObjs[i].transform.Find("lock01").gameObject.SetActive(false);
						}
						else if (list.Count == 1)
						{
							gameObject6.transform.Find("base").gameObject.SetActive(true);
							gameObject6.transform.Find("icon_lock").gameObject.SetActive(true);
							this.buttonObjs[i].transform.Find("lock02").gameObject.SetActive(false);
							this.buttonObjs[i].transform.Find("lock03").gameObject.SetActive(false);
							GameObject gameObject8 = this.buttonObjs[i].transform.Find("lock01").gameObject;
							gameObject8.SetActive(true);
							gameObject8.transform.Find("txt_unlock").gameObject.SetActive(true);
							gameObject8.transform.Find("txt_terms").gameObject.SetActive(true);
							gameObject8.transform.Find("txt_unlock").GetComponent<UILabel>().text = list[0];
						}
					}
					i++;
					break;
				case BsConstans.QUEST_CATEGORY.SUB:
				{
					// Chapters of type HERO_BIOGRAPHIES are hidden entirely outside their key-open
					// time. Other SUB chapters are shown when they are open.
					bool flag2 = chapterData4.chapterType == BsConstans.CHAPTER_TYPE.HERO_BIOGRAPHIES;
					flag2 = flag2 && !chapterData4.IsKeyOpenTime();
					if (chapterData4.IsOpen() && !flag2)
					{
						this.buttonObjs[i].SetActive(true);
						GameObject gameObject9 = this.buttonObjs[i].transform.Find("txt_caution").gameObject;
						if (chapterData4.chapterType == BsConstans.CHAPTER_TYPE.CANIPOD)
						{
							gameObject9.SetActive(true);
							// keyOpenEndTime is read as DateTime ticks, and the remaining time is
							// turned into text with the same day, hour and minute choice used
							// elsewhere.
							DateTime dateTime = new DateTime(chapterData4.keyOpenEndTime);
							TimeSpan value3 = dateTime - TimeManager.Now;
							int num8 = (int)value3.TotalDays;
							int num9 = (int)value3.TotalHours;
							int num10 = (int)value3.TotalMinutes;
							string text8 = string.Empty;
							text8 += "解放中　";
							text8 += "あと";
							if (num8 > 0)
							{
								text8 += num8.ToString();
								text8 += "日";
							}
							else if (num9 > 0)
							{
								text8 += num9.ToString();
								text8 += "時間";
							}
							else
							{
								text8 += num10.ToString();
								text8 += "分";
							}
							gameObject9.GetComponent<UILabel>().text = text8;
						}
						else if (chapterData4.IsKeyOpenTime())
						{
							gameObject9.SetActive(true);
							DateTime t = new DateTime(chapterData4.keyOpenEndTime);
							// While a release campaign runs, the countdown uses whichever end time
							// is later: the key-open end or the campaign end.
							if (chapterData4.isCampaignByRelease)
							{
								DateTime t2 = chapterData4.campaignEndTimeByRelease;
								if (t.CompareTo(t2) < 0)
								{
									t = t2;
								}
							}
							TimeSpan value4 = t - TimeManager.Now;
							int num11 = (int)value4.TotalDays;
							int num12 = (int)value4.TotalHours;
							int num13 = (int)value4.TotalMinutes;
							string text9 = string.Empty;
							text9 += "解放中　";
							text9 += "あと";
							if (num11 > 0)
							{
								text9 += num11.ToString();
								text9 += "日";
							}
							else if (num12 > 0)
							{
								text9 += num12.ToString();
								text9 += "時間";
							}
							else
							{
								text9 += num13.ToString();
								text9 += "分";
							}
							gameObject9.GetComponent<UILabel>().text = text9;
						}
						else
						{
							// The chapter is open but not unlocked by a key, so the lock and its
							// cost are shown. No key item and no stone price hides the cost. No
							// key item but a price shows the stone icon and the price. Otherwise
							// one of two key sprites is shown, chosen by whether keyItemId is
							// 20302, with a fixed count of 1.
							gameObject9.SetActive(false);
							gameObject6.SetActive(true);
							gameObject6.transform.Find("base").gameObject.SetActive(true);
							gameObject6.transform.Find("icon_lock").gameObject.SetActive(true);
							GameObject gameObject10 = this.buttonObjs[i].transform.Find("lock_item").gameObject;
							UISprite component = gameObject10.transform.Find("icon_item").GetComponent<UISprite>();
							UILabel component2 = gameObject10.transform.Find("num_key").GetComponent<UILabel>();
							if (chapterData4.keyItemId <= 0 && chapterData4.heroStonePrice <= 0)
							{
								gameObject10.SetActive(false);
							}
							else if (chapterData4.keyItemId <= 0)
							{
								this.buttonObjs[i].transform.Find("lock_item").gameObject.SetActive(true);
								component.spriteName = "icon_eireiseki";
								component2.text = chapterData4.heroStonePrice.ToString();
							}
							else if (chapterData4.keyItemId == 20302)
							{
								this.buttonObjs[i].transform.Find("lock_item").gameObject.SetActive(true);
								component.spriteName = "icon_key_glow";
								component2.text = "1";
							}
							else
							{
								this.buttonObjs[i].transform.Find("lock_item").gameObject.SetActive(true);
								component.spriteName = "icon_key_atr";
								component2.text = "1";
							}
						}
						i++;
					}
					break;
				}
				case BsConstans.QUEST_CATEGORY.MULTI:
					if (chapterData4.IsOpen())
					{
						this.buttonObjs[i].SetActive(true);
						GameObject gameObject11 = this.buttonObjs[i].transform.Find("txt_caution").gameObject;
						// A countdown is shown only during the key-open time, and only when the QR
						// event has not already enabled the mode. In that case the remaining time
						// comes from the schedule's out parameter, and the call's return value is
						// ignored. Otherwise the label is set to an empty string.
						if (chapterData4.IsKeyOpenTime())
						{
							gameObject11.SetActive(true);
							string text10 = string.Empty;
							DateTime now = TimeManager.Now;
							MultiModeSchedule multiModeSchedule = DataManager.GetAllQuestData().getMultiModeSchedule();
							if (!multiModeSchedule.isModeEnableByQrEvent(now))
							{
								TimeSpan remain;
								multiModeSchedule.isModeEnableBySchedule(now, out remain);
								int num14 = (int)remain.TotalDays;
								int num15 = (int)remain.TotalHours;
								int num16 = (int)remain.TotalMinutes;
								text10 += "あと";
								if (num14 > 0)
								{
									// The day count is clamped to 1..99, so 150 remaining days
									// show as 99.
									num14 = Mathf.Clamp(num14, 1, 99);
									text10 += num14.ToString();
									text10 += "日";
								}
								else if (num15 > 0)
								{
									text10 += num15.ToString();
									text10 += "時間";
								}
								else
								{
									text10 += num16.ToString();
									text10 += "分";
								}
							}
							gameObject11.GetComponent<UILabel>().text = text10;
						}
						i++;
					}
					break;
				default:
					if (chapterData4.IsOpen())
					{
						this.buttonObjs[i].SetActive(true);
						i++;
					}
					break;
				}
			}
			while (i < this.buttonObjs.Count)
			{
				this.buttonObjs[i].SetActive(false);
				i++;
			}
		}
		// The scroll view recounts the active buttons after the visibility changes. currentIndex
		// is then highlighted again, because DispUpdatePart cleared every highlight.
		this.scrollCtrl.CalcActiveObjNum();
		this.SetObjCurrent(this.currentIndex, true);
		return;
	}

	/// <summary>
	/// Turns the BoxCollider on every button on or off. SetActive turns them off while the in or
	/// out animation plays, and ProjectUpdate turns them back on when the in animation ends.
	/// </summary>
	private void SetScrollCollisionActive(bool inActive)
	{
		foreach (GameObject gameObject in this.buttonObjs)
		{
			gameObject.GetComponent<BoxCollider>().enabled = inActive;
		}
		return;
	}

	/// <summary>
	/// Does nothing. All setup is in the overload that takes the collaborators.
	/// </summary>
	public override void Initialize()
	{
		return;
	}

	/// <summary>
	/// Stores the collaborators, finds the child objects, and adds toggles and click handlers to
	/// the buttons. It then leaves the whole object and its optional buttons hidden, with every
	/// state field at its default. leftChapter may be null, and then the volume buttons are never
	/// created. Many other methods use leftChapter without a null check.
	/// </summary>
	public void Initialize(BsPhaseManager inPhaseManager, BsGUILeftChapter inLeftChapter, BsGUICmnTexture inCmnTex, BsGUICharTexture inCharTexture, BsGUISubSchedule inSubSchedule, BsGUISubItemList inSubItemList, BsGUILeftProve inLeftProve, Camera inCamera)
	{
		base.gameObject.SetActive(true);
		this.phaseManager = inPhaseManager;
		this.leftChapter = inLeftChapter;
		this.cmnTex = inCmnTex;
		this.charTexture = inCharTexture;
		this.subSchedule = inSubSchedule;
		this.subItemList = inSubItemList;
		this.leftProve = inLeftProve;
		this.buttonObjs = new List<GameObject>();
		this.chapterDataList = null;
		this.scrollObj = ProjectUtil.findObj(base.transform, "ScrollView_chapter").gameObject;
		this.normalBtnObj = base.transform.Find("Btn_normal").gameObject;
		this.hardBtnObj = base.transform.Find("Btn_hard").gameObject;
		this.scheduleBtnObj = base.transform.Find("Btn_Schedule").gameObject;
		this.tabButtonBase = base.transform.Find("TabbtnAll");
		this.tabTodayButton = this.tabButtonBase.Find("TabbtnToday").gameObject.AddComponent<NGUIToggle>();
		// BsGUIButtonCommonParam.check tells the shared tab handler which tab was tapped: true
		// means today and false means the other tab. ClickButtonTab compares it with isTabToday.
		this.tabTodayButton.gameObject.AddComponent<BsGUIButtonCommonParam>().check = true;
		this.tabTodayButton.gameObject.AddComponent<NGUIOnClick>().add(new NGUIOnClick.Callback(this.ClickButtonTab));
		this.tabOtherButton = this.tabButtonBase.Find("TabbtnOther").gameObject.AddComponent<NGUIToggle>();
		this.tabOtherButton.gameObject.AddComponent<BsGUIButtonCommonParam>().check = false;
		this.tabOtherButton.gameObject.AddComponent<NGUIOnClick>().add(new NGUIOnClick.Callback(this.ClickButtonTab));
		this.dungeonTab = base.transform.Find("TabbtnAll_remains");
		this.dungeonTabBtn = this.dungeonTab.Find("Btn_remains").gameObject.AddComponent<NGUIToggle>();
		this.dungeonTabBtn.set(true);
		this.dungeonTabBtn.gameObject.SetActive(true);
		// For the dungeon tabs, check false marks the normal button and true the hard one.
		// ClickButtonDungeonTab passes the value on to isDungeonHard.
		this.dungeonTabBtn.gameObject.AddComponent<BsGUIButtonCommonParam>().check = false;
		this.dungeonTabBtn.gameObject.AddComponent<NGUIOnClick>().add(new NGUIOnClick.Callback(this.ClickButtonDungeonTab));
		this.dungeonTabHardBtn = this.dungeonTab.Find("Btn_hard").gameObject.AddComponent<NGUIToggle>();
		this.dungeonTabHardBtn.set(false);
		this.dungeonTabHardBtn.gameObject.SetActive(true);
		this.dungeonTabHardBtn.gameObject.AddComponent<BsGUIButtonCommonParam>().check = true;
		this.dungeonTabHardBtn.gameObject.AddComponent<NGUIOnClick>().add(new NGUIOnClick.Callback(this.ClickButtonDungeonTab));
		this.dungeonTabHardLock = ProjectUtil.findObj(this.dungeonTabHardBtn.transform, "Iconlock").gameObject;
		if (this.leftChapter != null)
		{
			this.volumeBtn01 = ProjectUtil.findObj(this.leftChapter.transform, "Btn_volchange_1").gameObject;
			this.volumeBtn01.SetActive(false);
			this.volumeBtn01.AddComponent<NGUIOnClick>().add(new NGUIOnClick.Callback(this.ClickButtonVolume));
			this.volumeBtn02 = ProjectUtil.findObj(this.leftChapter.transform, "Btn_volchange_2").gameObject;
			this.volumeBtn02.SetActive(false);
			this.volumeBtn02.AddComponent<NGUIOnClick>().add(new NGUIOnClick.Callback(this.ClickButtonVolume));
		}
		this.anim = base.GetComponent<Animation>();
		// The difficulty and schedule buttons are turned on, given their handlers, and hidden
		// again. SetActive later shows them only when the category and progress allow it.
		this.normalBtnObj.SetActive(true);
		this.hardBtnObj.SetActive(true);
		this.scheduleBtnObj.SetActive(true);
		this.normalBtnObj.AddComponent<NGUIOnClick>().add(new NGUIOnClick.Callback(this.ClickButtonDifficulty));
		this.normalBtnObj.AddComponent<NGUIToggle>().set(false);
		this.hardBtnObj.AddComponent<NGUIOnClick>().add(new NGUIOnClick.Callback(this.ClickButtonDifficulty));
		this.hardBtnObj.AddComponent<NGUIToggle>().set(false);
		this.scheduleBtnObj.AddComponent<NGUIOnClick>().add(new NGUIOnClick.Callback(this.ClickButtonSchedule));
		this.normalBtnObj.SetActive(false);
		this.hardBtnObj.SetActive(false);
		this.scheduleBtnObj.SetActive(false);
		this.scrollCtrl = this.scrollObj.GetComponent<FitsScrollView>();
		// The scroll view gets the camera and the scroll bar. It starts inactive until SetActive
		// turns it on.
		this.scrollCtrl.Initialize(inCamera, ProjectUtil.findObj(base.transform, "Scroll_Bar").GetComponent<UIScrollBar>());
		this.scrollCtrl.enabled = true;
		this.scrollCtrl.SetActive(false);
		// Scrolling stays locked until tutorial step Max. ProjectUpdate recomputes this lock every
		// frame from the open windows.
		this.scrollCtrl.IsLock = (DataManager.GetUserData().TutorialNo < UserData.TutorialData.Max);
		this.currentIndex = 0;
		this.startCurrentChapterId = -1;
		this.mode = QUEST_MODE.NORMAL;
		// The object is hidden here. SetActive(true) turns it on again and plays the in animation.
		base.gameObject.SetActive(false);
		this.keyState = BsGUIChapterList.KEY_STATE.NONE;
		this.keyChapterId = 0;
		this.isOutAnim = false;
		this.requestCloud = UserData.SingleTutorial.NONE;
		this.isInAnim = false;
		this.questProve = null;
		this.nowQuestProve = null;
		this.tabButtonBase.gameObject.SetActive(false);
		this.isTabToday = true;
		this.dungeonTab.gameObject.SetActive(false);
		this.isDungeonHard = false;
		this.isDungeonHardOpen = false;
		this.dispVolumeType = BsConstans.VOLUME_TYPE.FIRST;
		this.isVokumeChaging = false;
		this.isStoryVolume = false;
		return;
	}

	/// <summary>
	/// Runs once per frame while the list is in use. The order matters: animation endings are
	/// handled first, then the volume switch and the current index, then the key dialog, and last
	/// the scroll lock.
	/// </summary>
	public void ProjectUpdate()
	{
		// The out animation only starts the hide, and the object is turned off here once the
		// animation stops playing. When the in animation ends, the colliders come back, and the
		// scroll object is turned off and on again so its components run OnDisable and OnEnable
		// once more.
		if (this.isOutAnim && !this.anim.isPlaying)
		{
			this.SetActive(false, false);
			this.isOutAnim = false;
		}
		else if (this.isInAnim && !this.anim.isPlaying)
		{
			this.SetScrollCollisionActive(true);
			this.scrollObj.SetActive(false);
			this.scrollObj.SetActive(true);
			this.isInAnim = false;
		}
		if (this.leftChapter != null)
		{
			// A requested cloud effect waits until this panel's animation has stopped, then plays
			// once and is cleared.
			if (!this.anim.isPlaying && this.requestCloud != UserData.SingleTutorial.NONE)
			{
				this.leftChapter.PlayCloud(this.requestCloud);
				this.requestCloud = UserData.SingleTutorial.NONE;
			}
			this.leftChapter.ProjectUpdate();
		}
		if (this.isVokumeChaging)
		{
			// A volume switch happens in two stages. At WAIT (the midpoint), the list is rebuilt
			// behind the animation. Back at NONE (out animation over), the switch finishes. leftChapter must be
			// non-null here because only its buttons start a switch.
			if (this.leftChapter.VaStep == BsGUILeftChapter.VOLUME_ANIME_STEP.WAIT)
			{
				this.VolumeDisp();
				this.leftChapter.PlayVolumeAnime(false);
			}
			else if (this.leftChapter.VaStep == BsGUILeftChapter.VOLUME_ANIME_STEP.NONE)
			{
				this.isVokumeChaging = false;
				this.leftChapter.StopVolumeAnime();
			}
		}
		// When the scroll view settles on a different visible slot, the highlight moves there and
		// the side panel is refreshed from that slot's chapter. Story and dungeon are chosen by
		// the chapter's category, and the other panels by the selected category. The scroll index
		// must lie within buttonObjs.
		int currentIndex = this.scrollCtrl.CurrentIndex;
		if (currentIndex != this.currentIndex && this.buttonObjs[currentIndex].activeInHierarchy)
		{
			this.SetObjCurrent(this.currentIndex, false);
			this.currentIndex = currentIndex;
			int id = this.buttonObjs[this.currentIndex].GetComponent<BsGUIButtonCommonParam>().id;
			this.SetObjCurrent(this.currentIndex, true);
			if (this.chapterDataList[id].category == BsConstans.QUEST_CATEGORY.STORY)
			{
				this.leftChapter.SetStoryText(this.chapterDataList[id].flavorText);
				this.leftChapter.SetStoryTex(this.chapterDataList[id].texPath);
				this.leftChapter.SetStoryPos(this.chapterDataList[id].bigMapPos, false);
			}
			else if (this.chapterDataList[id].category == BsConstans.QUEST_CATEGORY.DUNGEON)
			{
				List<QuestData> questList = this.chapterDataList[id].questList;
				// The dungeon panel shows the first-clear reward of the last quest in the chapter,
				// so questList must not be empty.
				this.leftChapter.SetDungeonData(this.chapterDataList[id].GetClearNum(QUEST_MODE.NORMAL, true), this.chapterDataList[id].GetquestNum(QUEST_MODE.NORMAL), this.chapterDataList[id].dungeonText, questList[questList.Count - 1].firstClearItemId);
			}
			else if (this.phaseManager.SelectedCategory == BsConstans.QUEST_CATEGORY.MULTI)
			{
				this.cmnTex.SetData(this.chapterDataList[id].texPath);
				DateTime t = new DateTime(this.chapterDataList[id].multiOpenEndTime);
				TimeSpan t2 = t - TimeManager.Now;
				MultiModeSchedule multiModeSchedule = DataManager.GetAllQuestData().getMultiModeSchedule();
				bool flag = multiModeSchedule.isModeEnableByQrEvent(TimeManager.Now);
				this.cmnTex.SetDataMulti(this.chapterDataList[id].flavorText, t2, flag);
			}
			else if (this.phaseManager.SelectedCategory == BsConstans.QUEST_CATEGORY.SUB)
			{
				this.cmnTex.SetData(this.chapterDataList[id].texPath);
			}
			else if (this.phaseManager.SelectedCategory == BsConstans.QUEST_CATEGORY.PROVE)
			{
				this.leftProve.SetChapterData(this.chapterDataList[id]);
			}
		}
		// The key state machine: ClickButton opens a dialog and sets USE_KEY, USE_STONE or
		// BUY_STONE. On YES the key is used and the state becomes WIAT. One frame later this check
		// rebuilds the list with SetData(pickUpId) and returns to NONE. The check comes before the
		// YES handling, so the rebuild always lands on the frame after the key call.
		if (this.keyState == BsGUIChapterList.KEY_STATE.WIAT)
		{
			this.SetData(this.pickUpId);
			this.keyState = BsGUIChapterList.KEY_STATE.NONE;
		}
		if (this.keyState != BsGUIChapterList.KEY_STATE.NONE && CmnWindow.GetInstance().isActive() && CmnWindow.GetInstance().BtnYES)
		{
			switch (this.keyState)
			{
			case BsGUIChapterList.KEY_STATE.USE_KEY:
				DataManager.UseQuestKey(this.keyChapterId, true);
				this.keyState = BsGUIChapterList.KEY_STATE.WIAT;
				break;
			case BsGUIChapterList.KEY_STATE.USE_STONE:
				DataManager.UseQuestKey(this.keyChapterId, false);
				this.keyState = BsGUIChapterList.KEY_STATE.WIAT;
				break;
			case BsGUIChapterList.KEY_STATE.BUY_STONE:
				// BUY_STONE opens the hero stone purchase window and goes straight back to NONE,
				// with no rebuild.
				CmnWindow.GetInstance().SetEireiWindow(true, false);
				this.keyState = BsGUIChapterList.KEY_STATE.NONE;
				break;
			}
			this.keyChapterId = 0;
			// The common window is reset and hidden, so the same YES is not handled again on a
			// later frame.
			CmnWindow.GetInstance().SetWindowContents(false, "null_title", "null_text", CmnWindow.BUTTON_TYPE.BUTTON_TYPE_YES_NO, true);
		}
		// Scrolling is locked while any overlay is up: the common window, the menu, the schedule,
		// the item list or a prove window. Panels that are null are left out.
		bool flag2 = CmnWindow.GetInstance().isActive();
		flag2 |= CmnMenu.GetInstance().isMenu();
		if (this.subSchedule != null)
		{
			flag2 |= this.subSchedule.isActiveAndEnabled;
		}
		if (this.subItemList != null)
		{
			flag2 |= this.subItemList.isActiveAndEnabled;
		}
		if (this.leftProve != null)
		{
			flag2 |= this.leftProve.IsOpenAnyWindow();
		}
		this.scrollCtrl.IsLock = flag2;
		return;
	}

	/// <summary>
	/// id is an index into chapterDataList, written to the button by DispUpdatePart. Taps on a
	/// closed CHAR chapter, or on a closed hard chapter in HARD mode, return without a sound. A SUB
	/// chapter outside its key-open time opens the unlock dialog. A PROVE chapter starts deck
	/// selection only for the current unfinished week. Every other tap opens the chapter's quest
	/// list.
	/// </summary>
	public void ClickButton(GameObject obj)
	{
		int id = obj.GetComponent<BsGUIButtonCommonParam>().id;
		if (id >= this.chapterDataList.Count)
		{
			return;
		}
		if (this.phaseManager.SelectedCategory == BsConstans.QUEST_CATEGORY.CHAR && !this.chapterDataList[id].IsOpen())
		{
			return;
		}
		if (this.mode == QUEST_MODE.HARD && !this.chapterDataList[id].IsOpenHard())
		{
			return;
		}
		SoundManager.Play("srb_se_click", false, null, false);
		if (this.phaseManager.SelectedCategory == BsConstans.QUEST_CATEGORY.SUB && !this.chapterDataList[id].IsKeyOpenTime())
		{
			DateTime dateTime = new DateTime(this.chapterDataList[id].validEndTime);
			DateTime now = TimeManager.Now;
			// keyOpenTerm is taken as minutes, and this value is the unlock time shown in the
			// dialog text.
			double num = (double)this.chapterDataList[id].keyOpenTerm;
			DateTime t = now + TimeSpan.FromMinutes(num);
			bool flag = false;
			if (flag)
			{
				TimeSpan value = dateTime - now;
				num = value.TotalMinutes;
			}
			string text = string.Empty;
			CmnWindow.BUTTON_TYPE type = CmnWindow.BUTTON_TYPE.BUTTON_TYPE_YES_NO;
			// The item name comes from the player's own copy of the key item when one exists, and
			// otherwise from the item table.
			ItemData userItem = DataManager.GetUserItem(this.chapterDataList[id].keyItemId);
			ItemModel itemModel2;
			if (userItem != null)
			{
				ItemModel itemModel = userItem.model;
				itemModel2 = itemModel;
			}
			else
			{
				itemModel2 = ItemUtil.GetItemModel(this.chapterDataList[id].keyItemId);
			}
			ItemModel itemModel3 = itemModel2;
			// A GUERRILLA chapter gets no dialog. It gets a server window whose button triggers a
			// REFRESH connect through CbOnClickButton.
			if (this.chapterDataList[id].chapterType == BsConstans.CHAPTER_TYPE.GUERRILLA)
			{
				SceneManager.GetInstance().SetServerWindow(true, new ResponseStatus("確認", "挑戦可能期間を過ぎています\n再読み込みを行います", ResponseStatus.ActionTypeMask.REFRESH, 50002), new CmnWindowServer.CbOnClickButton(this.CbOnClickButton));
			}
			else if (userItem != null && userItem.num > 0)
			{
				type = CmnWindow.BUTTON_TYPE.BUTTON_TYPE_YES_NO;
				text += itemModel3.GetItemName();
				text += "を使用して\nクエストを解放しますか\n\n";
				text += "解放時間：";
				text += num.ToString();
				text += "分";
				this.keyState = BsGUIChapterList.KEY_STATE.USE_KEY;
			}
			else if (this.chapterDataList[id].heroStonePrice <= 0)
			{
				type = CmnWindow.BUTTON_TYPE.BUTTON_TYPE_OK;
				text += "解放に必要な\n";
				text += itemModel3.GetItemName();
				text += "を所持していません\n\n";
				text += "必要アイテム：";
				text += itemModel3.GetItemName();
			}
			else if (DataManager.GetUserData().GetHeroStone() >= this.chapterDataList[id].heroStonePrice)
			{
				type = CmnWindow.BUTTON_TYPE.BUTTON_TYPE_YES_NO;
				text += "必要な";
				text += itemModel3.GetItemName();
				text += "を所持していません\n\n";
				text += "英霊石を";
				text += this.chapterDataList[id].heroStonePrice.ToString();
				text += "個使用して\nクエストを解放しますか\n\n";
				text += "解放時間：";
				text += num.ToString();
				text += "分";
				this.keyState = BsGUIChapterList.KEY_STATE.USE_STONE;
			}
			else
			{
				type = CmnWindow.BUTTON_TYPE.BUTTON_TYPE_YES_NO;
				text += "解放に必要なアイテムを所持していません\n\n";
				text += "必要アイテム：";
				text += itemModel3.GetItemName();
				text += "\nまたは英霊石";
				text += this.chapterDataList[id].heroStonePrice.ToString();
				text += "個\n\n";
				text += "解放時間：";
				text += num.ToString();
				text += "分\n\n";
				text += "英霊石を購入しますか";
				this.keyState = BsGUIChapterList.KEY_STATE.BUY_STONE;
			}
			if (flag)
			{
				text += "\n\n[FF0000]※クエストの挑戦可能時間が迫っているため、解放時間が制限されます。[-]";
			}
			CmnWindow.GetInstance().SetWindowContents(true, "クエスト解放", text, type, true);
			// keyChapterId is set in every SUB branch, including the GUERRILLA and OK-only ones.
			// ProjectUpdate uses it only when keyState is not NONE.
			this.keyChapterId = this.chapterDataList[id].chapterId;
		}
		else if (this.phaseManager.SelectedCategory == BsConstans.QUEST_CATEGORY.PROVE)
		{
			bool flag2 = this.chapterDataList[id].chapterId == this.nowQuestProve.chapterId;
			flag2 = (flag2 && !this.nowQuestProve.isPlayFinish);
			if (flag2)
			{
				QuestProve.InfoByWeek infoById = this.questProve.GetInfoById(this.chapterDataList[id].chapterId);
				// The deck slot for the relics is taken from the week's day of week. The common
				// window is cleared before the phase changes.
				DataManager.CurrentDeckRelics = ProjectUtil.ChangeDoW2Index(infoById.dayOfWeek);
				CmnWindow.GetInstance().SetWindowContents(false, "null_title", "null_text", CmnWindow.BUTTON_TYPE.BUTTON_TYPE_YES_NO, true);
				this.phaseManager.StartProveDeckSelect(this.chapterDataList[id].chapterId);
			}
		}
		else
		{
			this.phaseManager.StartQuestList(this.chapterDataList[id].chapterId);
		}
		return;
	}

	/// <summary>
	/// Taps on any object other than the two difficulty buttons are ignored. Choosing the mode that
	/// is already active returns without sound or redraw.
	/// </summary>
	public void ClickButtonDifficulty(GameObject obj)
	{
		QUEST_MODE quest_MODE = this.mode;
		if (obj == this.hardBtnObj)
		{
			this.mode = QUEST_MODE.HARD;
		}
		else
		{
			if (obj != this.normalBtnObj)
			{
				return;
			}
			this.mode = QUEST_MODE.NORMAL;
		}
		if (quest_MODE == this.mode)
		{
			return;
		}
		SoundManager.Play("srb_se_click", false, null, false);
		this.ChangeDifficulty();
		return;
	}

	/// <summary>
	/// Updates both toggles, writes the mode back to phaseManager so SetActive can restore it next
	/// time, and redraws the list under the new mode.
	/// </summary>
	public void ChangeDifficulty()
	{
		this.normalBtnObj.transform.GetComponent<NGUIToggle>().set(this.mode == QUEST_MODE.NORMAL);
		this.hardBtnObj.transform.GetComponent<NGUIToggle>().set(this.mode == QUEST_MODE.HARD);
		this.phaseManager.SelectedQuestMode = this.mode;
		this.DispUpdate();
		return;
	}

	public void ClickButtonSchedule(GameObject obj)
	{
		this.subSchedule.SetActive(true, true);
		SoundManager.Play("srb_se_click", false, null, false);
		return;
	}

	/// <summary>
	/// Ignores a tap on the tab that is already selected. Otherwise it switches to today (check
	/// true) or to the other tab.
	/// </summary>
	public void ClickButtonTab(GameObject obj)
	{
		BsGUIButtonCommonParam component = obj.GetComponent<BsGUIButtonCommonParam>();
		if (this.isTabToday == component.check)
		{
			return;
		}
		SoundManager.Play("srb_se_click", false, null, false);
		this.ButtonTab(component.check);
		return;
	}

	/// <summary>
	/// Redraws with the tab filter, scrolls back to currentIndex and shows that slot's chapter in
	/// the prove panel. currentIndex is not reset, so it must still be a valid slot after the
	/// redraw. leftProve must be set.
	/// </summary>
	public void ButtonTab(bool check)
	{
		this.isTabToday = check;
		this.tabTodayButton.set(this.isTabToday);
		this.tabOtherButton.set(!this.isTabToday);
		this.DispUpdate();
		this.scrollCtrl.SetPositionIndex(this.currentIndex);
		int id = this.buttonObjs[this.currentIndex].GetComponent<BsGUIButtonCommonParam>().id;
		this.leftProve.SetChapterData(this.chapterDataList[id]);
		return;
	}

	/// <summary>
	/// Until SetData has listed a hard dungeon, tapping the hard tab only shows an info window. A
	/// tap on the tab that is already active does nothing.
	/// </summary>
	public void ClickButtonDungeonTab(GameObject obj)
	{
		BsGUIButtonCommonParam component = obj.GetComponent<BsGUIButtonCommonParam>();
		if (!this.isDungeonHardOpen && component.check)
		{
			CmnWindow.GetInstance().SetWindowContents(true, "忘却されし虚空", "特定の遺跡を\n踏破すると解放されます", CmnWindow.BUTTON_TYPE.BUTTON_TYPE_OK, true);
			return;
		}
		if (this.isDungeonHard == component.check)
		{
			return;
		}
		SoundManager.Play("srb_se_click", false, null, false);
		this.ButtonDungeonTab(component.check);
		return;
	}

	/// <summary>
	/// Sets the hard filter, updates both toggles, redraws and refreshes the dungeon panel from the
	/// slot at currentIndex. The same questList rule as in ProjectUpdate applies.
	/// </summary>
	public void ButtonDungeonTab(bool check)
	{
		this.isDungeonHard = check;
		this.dungeonTabBtn.set(!this.isDungeonHard);
		this.dungeonTabHardBtn.set(this.isDungeonHard);
		this.DispUpdate();
		this.scrollCtrl.SetPositionIndex(this.currentIndex);
		int id = this.buttonObjs[this.currentIndex].GetComponent<BsGUIButtonCommonParam>().id;
		List<QuestData> questList = this.chapterDataList[id].questList;
		this.leftChapter.SetDungeonData(this.chapterDataList[id].GetClearNum(QUEST_MODE.NORMAL, true), this.chapterDataList[id].GetquestNum(QUEST_MODE.NORMAL), this.chapterDataList[id].dungeonText, questList[questList.Count - 1].firstClearItemId);
		return;
	}

	/// <summary>
	/// Switches between FIRST and SECOND and starts the volume animation. ProjectUpdate rebuilds
	/// the list when the animation reaches WAIT, and clears isVokumeChaging when it reaches NONE.
	/// </summary>
	public void ClickButtonVolume(GameObject obj)
	{
		SoundManager.Play("srb_se_click", false, null, false);
		BsConstans.VOLUME_TYPE type = (this.dispVolumeType != BsConstans.VOLUME_TYPE.FIRST) ? BsConstans.VOLUME_TYPE.FIRST : BsConstans.VOLUME_TYPE.SECOND;
		this.dispVolumeType = type;
		this.isVokumeChaging = true;
		this.leftChapter.PlayVolumeAnime(true);
		return;
	}

	/// <summary>
	/// Each volume button is shown only while the other volume is on display, and only when
	/// isStoryVolume is true. The list is redrawn and the story panel shows the slot at
	/// currentIndex.
	/// </summary>
	public void VolumeDisp()
	{
		this.volumeBtn01.gameObject.SetActive(this.dispVolumeType != BsConstans.VOLUME_TYPE.FIRST && this.isStoryVolume);
		this.volumeBtn02.gameObject.SetActive(this.dispVolumeType != BsConstans.VOLUME_TYPE.SECOND && this.isStoryVolume);
		this.DispUpdate();
		this.scrollCtrl.SetPositionIndex(this.currentIndex);
		int id = this.buttonObjs[this.currentIndex].GetComponent<BsGUIButtonCommonParam>().id;
		this.leftChapter.SetStoryText(this.chapterDataList[id].flavorText);
		this.leftChapter.SetStoryTex(this.chapterDataList[id].texPath);
		this.leftChapter.SetStoryPos(this.chapterDataList[id].bigMapPos, false);
		this.leftChapter.SetStoryVolume(this.dispVolumeType);
		return;
	}

	/// <summary>
	/// Finish callback of the refresh connect: closes the server window.
	/// </summary>
	private void ReSceneAction()
	{
		SceneManager.GetInstance().SetServerWindow(false, null, null);
		return;
	}

	/// <summary>
	/// Every button of the server window, whatever its actionType, asks SceneManager for a REFRESH
	/// connect that ends in ReSceneAction.
	/// </summary>
	private void CbOnClickButton(ResponseStatus.ActionTypeMask actionType)
	{
		SceneManager.GetInstance().RequestConnectAction(new SceneManager.ConnectActionData(SceneManager.ConnectActionData.Type.REFRESH, new SceneManager.ConnectActionData.CbFinish(this.ReSceneAction)));
		return;
	}

	/// <summary>
	/// With isAnim the in animation turns the object on at once, and the out animation leaves it to
	/// ProjectUpdate to turn off once the clip ends. The colliders stay off while either clip
	/// plays. Without isAnim the object is turned on or off at once. ProjectUpdate uses the path
	/// without animation to finish a hide.
	/// </summary>
	public void SetActive(bool isActive, bool isAnim = true)
	{
		if (isAnim)
		{
			if (isActive)
			{
				base.gameObject.SetActive(true);
				this.anim.Play("Sq_Right_in");
				this.SetScrollCollisionActive(false);
				this.isOutAnim = false;
				this.isInAnim = true;
				// If the selected category can no longer be played, a server window forces a
				// refresh. The rest of the setup still runs.
				if (!this.phaseManager.CheckCanPlay(this.phaseManager.SelectedCategory))
				{
					SceneManager.GetInstance().SetServerWindow(true, new ResponseStatus("クエスト情報更新", "クエスト公開情報が更新されたので\nTOPページに戻ります", ResponseStatus.ActionTypeMask.REFRESH, 50001), new CmnWindowServer.CbOnClickButton(this.CbOnClickButton));
				}
			}
			else
			{
				this.anim.Play("Sq_Right_out");
				this.SetScrollCollisionActive(false);
				this.isOutAnim = true;
			}
		}
		else
		{
			base.gameObject.SetActive(isActive);
		}
		// For PROVE the current week is loaded again. When no start chapter was given (id 0 or
		// below), the list starts on that week's chapter.
		if (this.phaseManager.SelectedCategory == BsConstans.QUEST_CATEGORY.PROVE)
		{
			this.questProve = DataManager.GetAllQuestData().questProve;
			this.nowQuestProve = this.questProve.GetCurrentInfo(TimeManager.Now);
			if (this.startCurrentChapterId <= 0)
			{
				this.startCurrentChapterId = this.nowQuestProve.chapterId;
			}
		}
		this.scrollCtrl.SetActive(isActive);
		int num = 0;
		int currentIndex = 0;
		// Once the second story volume can be played, the volume buttons become available. With no
		// start chapter and something cleared in volume two, the list opens on the second volume.
		// VolumeDisp redraws here, and any volume switch still pending is dropped.
		if (isActive && this.phaseManager.SelectedCategory == BsConstans.QUEST_CATEGORY.STORY && DataManager.GetAllQuestData().CheckCanPlayVolume(BsConstans.VOLUME_TYPE.SECOND))
		{
			if (this.startCurrentChapterId < 0 && DataManager.GetAllQuestData().CheckclearAnythingVolume(BsConstans.VOLUME_TYPE.SECOND))
			{
				this.dispVolumeType = BsConstans.VOLUME_TYPE.SECOND;
			}
			this.isStoryVolume = true;
			this.VolumeDisp();
			this.isVokumeChaging = false;
		}
		// Looks for the slot that matches the start chapter, or without one, the first open
		// chapter. Shown buttons are packed at the front by DispUpdate, so the search stops at the
		// first hidden one. If nothing matches, slot 0 is used. Here the local currentIndex holds
		// a chapter index, not a slot.
		if (this.startCurrentChapterId != -1)
		{
			for (int i = 0; i < this.buttonObjs.Count; i++)
			{
				if (!this.buttonObjs[i].activeInHierarchy)
				{
					break;
				}
				currentIndex = this.buttonObjs[i].GetComponent<BsGUIButtonCommonParam>().id;
				if (this.startCurrentChapterId == this.chapterDataList[currentIndex].chapterId)
				{
					num = i;
					break;
				}
			}
		}
		else
		{
			for (int j = 0; j < this.buttonObjs.Count; j++)
			{
				if (!this.buttonObjs[j].activeInHierarchy)
				{
					break;
				}
				currentIndex = this.buttonObjs[j].GetComponent<BsGUIButtonCommonParam>().id;
				if (this.chapterDataList[currentIndex].IsOpen())
				{
					num = j;
					break;
				}
			}
		}
		this.currentIndex = num;
		if (isActive)
		{
			// When the hard dungeon tab was preset, it is applied again so the list is redrawn
			// with the hard filter.
			if (this.isDungeonHard)
			{
				this.ButtonDungeonTab(this.isDungeonHard);
			}
			this.scrollCtrl.SetPositionIndex(this.currentIndex);
			currentIndex = this.buttonObjs[num].GetComponent<BsGUIButtonCommonParam>().id;
			// Hard mode is offered only from tutorial step TD_HardQuestOpenEnd and once some listed chapter has
			// hard quests open. Otherwise the mode is forced back to NORMAL.
			bool flag = DataManager.GetUserData().TutorialNo >= UserData.TutorialData.TD_HardQuestOpenEnd;
			if (flag)
			{
				flag = false;
				for (int k = 0; k < this.chapterDataList.Count; k++)
				{
					if (this.chapterDataList[k].IsOpenHard())
					{
						flag = true;
						break;
					}
				}
			}
			// Mode falls back to NORMAL. Only when hard mode is available are the difficulty
			// buttons shown and the mode saved in phaseManager restored. Both paths end in a
			// redraw.
			this.mode = QUEST_MODE.NORMAL;
			if (flag)
			{
				this.normalBtnObj.SetActive(true);
				this.hardBtnObj.SetActive(true);
				this.mode = this.phaseManager.SelectedQuestMode;
				this.ChangeDifficulty();
			}
			else
			{
				this.normalBtnObj.SetActive(false);
				this.hardBtnObj.SetActive(false);
				this.DispUpdate();
			}
		}
		// The schedule button stays hidden unless the SUB branch below shows it.
		this.scheduleBtnObj.SetActive(false);
		if (this.leftChapter != null)
		{
			this.leftChapter.StopVolumeAnime();
		}
		// Sets up the side panel for the category. Panel show and hide follow isAnim, and the
		// content is filled only when activating, from the chapter of the chosen starting slot.
		switch (this.phaseManager.SelectedCategory)
		{
		case BsConstans.QUEST_CATEGORY.STORY:
			if (isAnim)
			{
				this.leftChapter.SetStoryActive(true);
				this.leftChapter.SetDungeonActive(false);
				this.leftChapter.SetActive(isActive, true);
			}
			if (isActive)
			{
				this.leftChapter.SetStoryText(this.chapterDataList[currentIndex].flavorText);
				this.leftChapter.SetStoryTex(this.chapterDataList[currentIndex].texPath);
				this.leftChapter.SetStoryPos(this.chapterDataList[currentIndex].bigMapPos, false);
				this.leftChapter.SetStoryVolume(this.dispVolumeType);
			}
			break;
		case BsConstans.QUEST_CATEGORY.CHAR:
			if (isAnim)
			{
				this.charTexture.SetActive(isActive, true);
			}
			if (isActive)
			{
				this.charTexture.SetData(this.phaseManager.CharList[this.chapterDataList[currentIndex].charId]);
			}
			break;
		case BsConstans.QUEST_CATEGORY.MULTI:
			if (isActive)
			{
				this.cmnTex.SetData(this.chapterDataList[currentIndex].texPath);
				DateTime t = new DateTime(this.chapterDataList[currentIndex].multiOpenEndTime);
				TimeSpan t2 = t - TimeManager.Now;
				MultiModeSchedule multiModeSchedule = DataManager.GetAllQuestData().getMultiModeSchedule();
				bool flag2 = multiModeSchedule.isModeEnableByQrEvent(TimeManager.Now);
				this.cmnTex.SetDataMulti(this.chapterDataList[currentIndex].flavorText, t2, flag2);
				this.cmnTex.SetActiveMulti(true);
			}
			if (isAnim)
			{
				this.cmnTex.SetActive(isActive);
			}
			break;
		case BsConstans.QUEST_CATEGORY.SUB:
			if (isAnim)
			{
				this.leftChapter.SetDungeonActive(false);
				this.leftChapter.SetStoryActive(false);
				this.leftChapter.SetActive(isActive, true);
				this.cmnTex.SetActive(isActive);
			}
			if (isActive)
			{
				this.cmnTex.SetData(this.chapterDataList[currentIndex].texPath);
				this.cmnTex.SetActiveMulti(false);
				this.scheduleBtnObj.SetActive(true);
			}
			break;
		case BsConstans.QUEST_CATEGORY.DUNGEON:
			if (isAnim)
			{
				this.leftChapter.SetActive(isActive, true);
				this.leftChapter.SetStoryActive(false);
				this.leftChapter.SetDungeonActive(isActive);
				this.cmnTex.SetActive(isActive);
			}
			if (isActive)
			{
				this.cmnTex.SetData(this.chapterDataList[currentIndex].texPath);
				this.cmnTex.SetActiveMulti(false);
				this.leftChapter.IsDungeonChapter(true);
				List<QuestData> questList = this.chapterDataList[currentIndex].questList;
				this.leftChapter.SetDungeonData(this.chapterDataList[currentIndex].GetClearNum(QUEST_MODE.NORMAL, true), this.chapterDataList[currentIndex].GetquestNum(QUEST_MODE.NORMAL), this.chapterDataList[currentIndex].dungeonText, questList[questList.Count - 1].firstClearItemId);
			}
			break;
		case BsConstans.QUEST_CATEGORY.PROVE:
			if (isActive)
			{
				this.leftProve.SetProveData(this.questProve);
				this.leftProve.SetChapterData(this.chapterDataList[currentIndex]);
				// The list always opens on the today tab, which redraws the list and sets the
				// prove panel again.
				this.ButtonTab(true);
			}
			if (isAnim)
			{
				this.leftChapter.SetActive(false, true);
				this.leftProve.SetActive(isActive, true);
			}
			break;
		}
		// The start chapter is used up, so the next activation without the setter falls back to
		// the first open chapter.
		this.startCurrentChapterId = -1;
		return;
	}

	/// <summary>
	/// Stores inPickUpId for a later rebuild and loads fresh prove data for PROVE. It picks the
	/// chapter list for the category: the selected character's chapters for CHAR, chapters that
	/// pass IsOpenMulti for MULTI, every chapter except CANIPOD for SUB, and the whole category
	/// list otherwise. It then creates one button for each chapter that is CHAR or open. For
	/// example, 4 chapters with 3 open create 3 buttons. Mode goes back to NORMAL.
	/// </summary>
	public void SetData(int inPickUpId)
	{
		this.pickUpId = inPickUpId;
		if (this.phaseManager.SelectedCategory == BsConstans.QUEST_CATEGORY.PROVE)
		{
			this.questProve = DataManager.GetAllQuestData().questProve;
			this.nowQuestProve = this.questProve.GetCurrentInfo(TimeManager.Now);
		}
		this.mode = QUEST_MODE.NORMAL;
		List<ChapterData> list = null;
		if (this.phaseManager.SelectedCategory == BsConstans.QUEST_CATEGORY.CHAR)
		{
			list = this.phaseManager.QuestCharList[this.phaseManager.SelectedCharId].chapterList;
		}
		else if (this.phaseManager.SelectedCategory == BsConstans.QUEST_CATEGORY.MULTI)
		{
			list = new List<ChapterData>();
			foreach (ChapterData chapterData in this.phaseManager.AllQuestList[(int)this.phaseManager.SelectedCategory])
			{
				if (chapterData.IsOpenMulti(!this.phaseManager.SelectedIsSingleMulti))
				{
					list.Add(chapterData);
				}
			}
		}
		else if (this.phaseManager.SelectedCategory == BsConstans.QUEST_CATEGORY.SUB)
		{
			list = new List<ChapterData>();
			foreach (ChapterData chapterData2 in this.phaseManager.AllQuestList[(int)this.phaseManager.SelectedCategory])
			{
				if (chapterData2.chapterType != BsConstans.CHAPTER_TYPE.CANIPOD)
				{
					list.Add(chapterData2);
				}
			}
		}
		else
		{
			list = this.phaseManager.AllQuestList[(int)this.phaseManager.SelectedCategory];
		}
		if (this.leftChapter != null)
		{
			this.leftChapter.SetKeyActive(false);
		}
		this.chapterDataList = list;
		this.scrollCtrl.Clear();
		this.buttonObjs = new List<GameObject>();
		for (int i = 0; i < this.chapterDataList.Count; i++)
		{
			if (this.chapterDataList[i].category == BsConstans.QUEST_CATEGORY.CHAR || this.chapterDataList[i].IsOpen())
			{
				int count = this.buttonObjs.Count;
				// New buttons are loaded from the asset bundle, and the old list is replaced after
				// the scroll view is cleared. The id set here is the slot number, and DispUpdate
				// overwrites it with the chapter index.
				this.buttonObjs.Add(AssetUtil.InstantiateAssetBundle("BattleSelector_Btn_Chapter", null));
				BsGUIButtonCommonParam bsGUIButtonCommonParam = this.buttonObjs[count].AddComponent<BsGUIButtonCommonParam>();
				bsGUIButtonCommonParam.id = count;
				this.buttonObjs[count].AddComponent<NGUIOnClick>().add(new NGUIOnClick.Callback(this.ClickButton));
				UIWidget component = this.buttonObjs[count].AddComponent<UIWidget>();
				component.depth = 2;
				this.scrollCtrl.Add(this.buttonObjs[count]);
				// The hard dungeon tab is unlocked by any open hard dungeon chapter in the list.
				// The flag is set back to false only in Initialize.
				if (this.chapterDataList[i].category == BsConstans.QUEST_CATEGORY.DUNGEON && this.chapterDataList[i].hardDungeon)
				{
					this.isDungeonHardOpen = true;
				}
			}
		}
		this.tabButtonBase.gameObject.SetActive(this.phaseManager.SelectedCategory == BsConstans.QUEST_CATEGORY.PROVE);
		this.dungeonTab.gameObject.SetActive(this.phaseManager.SelectedCategory == BsConstans.QUEST_CATEGORY.DUNGEON);
		this.dungeonTabHardLock.SetActive(!this.isDungeonHardOpen);
		this.DispUpdate();
		// The SUB category also shows the key panel and refreshes its data, after leftChapter hid
		// it earlier in this method.
		if (this.phaseManager.SelectedCategory == BsConstans.QUEST_CATEGORY.SUB)
		{
			this.leftChapter.SetKeyActive(true);
			this.leftChapter.UpdateKeyData();
		}
		return;
	}

	/// <summary>
	/// Only stores the request. ProjectUpdate plays the cloud once this panel's animation has
	/// stopped.
	/// </summary>
	public void RequestCloud(UserData.SingleTutorial type)
	{
		this.requestCloud = type;
		return;
	}

	
	private BsPhaseManager phaseManager;

	
	private GameObject scrollObj;

	
	/// <summary>
	/// Chapter buttons in slot order. After DispUpdate the shown ones come first, followed by the
	/// hidden ones.
	/// </summary>
	private List<GameObject> buttonObjs;

	
	/// <summary>
	/// Chapters for the selected category. Button ids index into this list, and DispUpdate shows it
	/// from last to first.
	/// </summary>
	private List<ChapterData> chapterDataList;

	
	private FitsScrollView scrollCtrl;

	
	private BsGUILeftChapter leftChapter;

	
	private BsGUICmnTexture cmnTex;

	
	private BsGUICharTexture charTexture;

	
	private GameObject normalBtnObj;

	
	private GameObject hardBtnObj;

	
	private GameObject scheduleBtnObj;

	
	/// <summary>
	/// Slot in buttonObjs of the highlighted button, not a chapter index.
	/// </summary>
	private int currentIndex;

	
	/// <summary>
	/// Argument of the last SetData call, passed again when the list is rebuilt after a key or
	/// stone is used.
	/// </summary>
	private int pickUpId;

	
	private QUEST_MODE mode;

	
	private BsGUIChapterList.KEY_STATE keyState;

	
	/// <summary>
	/// Chapter id sent to UseQuestKey when the unlock dialog is confirmed. It is set back to 0 once
	/// the dialog is handled.
	/// </summary>
	private int keyChapterId;

	
	/// <summary>
	/// Chapter to start on when the list is activated. -1 means none, and it is reset after each
	/// SetActive.
	/// </summary>
	private int startCurrentChapterId;

	
	private Animation anim;

	
	private bool isOutAnim;

	
	private BsGUISubSchedule subSchedule;

	
	private BsGUISubItemList subItemList;

	
	/// <summary>
	/// NONE means no cloud effect is waiting.
	/// </summary>
	[NonSerialized]
	private UserData.SingleTutorial requestCloud;

	
	private bool isInAnim;

	
	private BsGUILeftProve leftProve;

	
	private QuestProve questProve;

	
	private QuestProve.InfoByWeek nowQuestProve;

	
	private Transform tabButtonBase;

	
	private NGUIToggle tabTodayButton;

	
	private NGUIToggle tabOtherButton;

	
	/// <summary>
	/// true shows only the current prove week, false shows every other week.
	/// </summary>
	private bool isTabToday;

	
	private Transform dungeonTab;

	
	private NGUIToggle dungeonTabBtn;

	
	private NGUIToggle dungeonTabHardBtn;

	
	private GameObject dungeonTabHardLock;

	
	private bool isDungeonHard;

	
	/// <summary>
	/// Set by SetData when an open hard dungeon is listed. Until then the hard dungeon tab only
	/// shows an info window.
	/// </summary>
	private bool isDungeonHardOpen;

	
	private BsConstans.VOLUME_TYPE dispVolumeType;

	
	private GameObject volumeBtn01;

	
	private GameObject volumeBtn02;

	
	/// <summary>
	/// true from a volume-button tap until the volume animation returns to NONE.
	/// </summary>
	private bool isVokumeChaging;

	
	/// <summary>
	/// true once the second story volume can be played, which lets VolumeDisp show the volume
	/// buttons.
	/// </summary>
	private bool isStoryVolume;

	
	/// <summary>
	/// States of the unlock dialog. ClickButton sets one of the three actions, ProjectUpdate
	/// handles YES, and WIAT is the one-frame wait before the list is rebuilt.
	/// </summary>
	private enum KEY_STATE
	{
		
		NONE,
		
		USE_KEY,
		
		USE_STONE,
		
		BUY_STONE,
		
		WIAT
	}
}
