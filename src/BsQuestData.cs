/*
 * Holds one quest's settings, rewards and related quest IDs in a serializable form. The default
 * constructor makes an open, new battle quest in normal mode with zero numbers and empty lists,
 * and the copy constructor takes every field from another instance.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class BsQuestData
{
	public int questId;

	public string scenarioId;

	public string questNumberName;

	public string questName;

	public int eventPoint;

	public BsConstans.QUEST_TYPE questType;

	public bool isOpen;

	public BsConstans.QUEST_STATE questState;

	public int difficulty;

	public int staminaConsume;

	public int clearTime;

	public List<int> first;

	public int waveNum;

	public List<int> enemyIdList;

	public List<int> itemIdList;

	public List<int> releaseQuestList;

	public QUEST_MODE mode;

	public List<int> modeQuestList;

	public int rewardUserExp;

	public int rewardHeroExp;

	public int rewardGold;

	public int firstClearItemId;

	public int firstClearItemNum;

	/// <summary>
	/// Lists start empty rather than null, so they can be counted or added to at once.
	/// </summary>
	public BsQuestData()
	{
		this.questId = 0;
		this.scenarioId = string.Empty;
		this.questNumberName = string.Empty;
		this.questName = string.Empty;
		this.eventPoint = 0;
		this.questType = BsConstans.QUEST_TYPE.BATTLE;
		this.isOpen = true;
		this.questState = BsConstans.QUEST_STATE.NEW;
		this.difficulty = 0;
		this.staminaConsume = 0;
		this.clearTime = 0;
		this.first = new List<int>();
		this.waveNum = 0;
		this.enemyIdList = new List<int>();
		this.itemIdList = new List<int>();
		this.releaseQuestList = new List<int>();
		this.mode = QUEST_MODE.NORMAL;
		this.modeQuestList = new List<int>();
		this.rewardUserExp = 0;
		this.rewardHeroExp = 0;
		this.rewardGold = 0;
		this.firstClearItemId = 0;
		this.firstClearItemNum = 0;
	}

	/// <summary>
	/// Plain fields are copied, but the five lists are assigned by reference, so the copy and data
	/// share them and a change to either one's list shows in both. A null data throws on the first
	/// read.
	/// </summary>
	public BsQuestData(BsQuestData data)
	{
		this.questId = data.questId;
		this.scenarioId = data.scenarioId;
		this.questNumberName = data.questNumberName;
		this.questName = data.questName;
		this.eventPoint = data.eventPoint;
		this.questType = data.questType;
		this.isOpen = data.isOpen;
		this.questState = data.questState;
		this.difficulty = data.difficulty;
		this.staminaConsume = data.staminaConsume;
		this.clearTime = data.clearTime;
		this.first = data.first;
		this.waveNum = data.waveNum;
		this.enemyIdList = data.enemyIdList;
		this.itemIdList = data.itemIdList;
		this.releaseQuestList = data.releaseQuestList;
		this.mode = data.mode;
		this.modeQuestList = data.modeQuestList;
		this.rewardUserExp = data.rewardUserExp;
		this.rewardHeroExp = data.rewardHeroExp;
		this.rewardGold = data.rewardGold;
		this.firstClearItemId = data.firstClearItemId;
		this.firstClearItemNum = data.firstClearItemNum;
	}
}
