/*
 * Vertical scroll list of tower floors that keeps at most LOAD_NUM card objects and recycles them
 * as the current index moves. SetData instantiates cards for the first LOAD_NUM quests and pads
 * objs with nulls, so objs has one slot per quest. Each Update compares CurrentIndex with the
 * index seen last, or reacts to a reset from SetPositionIndex. It pulls cards out of slots outside
 * the window, places them in empty slots inside it and refills them through SetQuestData.
 * SetScrollUD starts a button-driven glide that decays each frame and stops on touch.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class BsTowerScrollView : FitsScrollView
{
	private List<QuestData> questDataList;
	private int oldCurrentIndex;
	private float buttonNowSpeed;
	private float buttonSign;
	/// <summary>
	/// Set by SetPositionIndex so the next Update recycles every card, however far the index moved.
	/// </summary>
	private bool isReset;
	public float buttonSpeed = 80.0f;
	public float buttonBrakeRate = 0.2f;

	public List<GameObject> Objs
	{
		get { return objs; }
	}

	public void Initialize(Camera inCamera, UIScrollBar inBar)
	{
		base.Initialize(inCamera, inBar);
		oldCurrentIndex = 0;
		buttonNowSpeed = 0.0f;
		buttonSign = 1.0f;
		isReset = false;
	}

	public void Update()
	{
		base.Update();

		// With LOAD_NUM or fewer quests every slot already holds a card, so nothing is recycled.
		if(objs.Count > BsGUITowerQuestList.LOAD_NUM)
		{
			int moveNum = CurrentIndex - oldCurrentIndex;
			if(moveNum != 0 || isReset)
			{
				// The window covers LOAD_NUM slots starting LOAD_NUM_BACK before the current
				// index, clamped to the list; if LOAD_NUM were 10 and LOAD_NUM_BACK 3, index 15 of
				// 20 gives start 12, end 22, then end 20 and start 10.
				int start = CurrentIndex - BsGUITowerQuestList.LOAD_NUM_BACK;
				if(start < 0) { start = 0; }
				int end = start + BsGUITowerQuestList.LOAD_NUM;
				if(end > objs.Count)
				{
					end = objs.Count;
					start = end - BsGUITowerQuestList.LOAD_NUM;
				}

				List<GameObject> changeObjs = new List<GameObject>();

				// モーションが変わったら問答無用で全部変える
				if(isReset)
				{
					for(int i = 0 ; i < objs.Count ; i++)
					{
						if(objs[i] == null) { continue; }

						changeObjs.Add(objs[i]);
						objs[i] = null;
					}

					isReset = false;
				}
				else if(moveNum > 0)
				{
					// 新しい要素を生成するため、作成済みオブジェクトを保存
					for(int i = 0 ; i < objs.Count ; i++)
					{
						if(i >= start) { break; }
						if(objs[i] == null) { continue; }

						changeObjs.Add(objs[i]);
						objs[i] = null;
					}
				}
				else
				{
					// 新しい要素を生成するため、作成済みオブジェクトを保存
					for(int i = objs.Count - 1 ; i >= 0 ; i--)
					{
						if(i < end) { break; }
						if(objs[i] == null) { continue; }

						changeObjs.Add(objs[i]);
						objs[i] = null;
					}
				}

				// 新しい要素を生成
				for(int i = start ; i < start + BsGUITowerQuestList.LOAD_NUM ; i++)
				{
					// Cards are taken from the end of changeObjs; filling stops when they run out,
					// and slots that still hold a card keep it.
					if(changeObjs.Count <= 0) { break; }
					if(objs[i] != null) { continue; }

					objs[i] = changeObjs[changeObjs.Count - 1];

					Vector3 pos = Vector3.zero;
					// Slot i sits at y = -offset × i, so the list grows downward.
					pos.y = -GetOffset() * i;
					objs[i].transform.localPosition = pos;

					changeObjs.RemoveAt(changeObjs.Count - 1);

					// カードの情報設定
					SetQuestData(i);
				}

				//保存しておく
				oldCurrentIndex = CurrentIndex;
			}
		}

		// タッチ入ったら止める.
		if(touchData != null)
		{
			// A touch cancels any button glide.
			buttonNowSpeed = 0.0f;
		}

		// ボタン移動
		if(buttonNowSpeed > 0.0f)
		{
			float nowPos = panel.transform.localPosition.y;
			nowPos += (float)(buttonNowSpeed) * buttonSign;
			SetPosition(nowPos);
			// The speed shrinks by buttonBrakeRate each frame. At 80 and 0.2 it goes 80, 64, 51.2,
			// and so on. It stops once it drops below one unit per frame.
			buttonNowSpeed -= ((float)buttonNowSpeed * buttonBrakeRate);
			if(buttonNowSpeed < 1.0f)
			{
				buttonNowSpeed = 0.0f;
			}
		}
	}

	public void SetData(List<QuestData> inData, GameObject inBaseObj)
	{
		questDataList = inData;

		for(int i = 0 ; i < questDataList.Count ; i++)
		{
			GameObject obj = null;
			if(i < BsGUITowerQuestList.LOAD_NUM)
			{
				obj = (GameObject)GameObject.Instantiate(inBaseObj);
				obj.AddComponent<BsGUIButtonCommonParam>();

				Add(obj);

				// カードの情報設定
				SetQuestData(i);
			}
			else
			{
				objs.Add(null);
			}
		}
	}

	public void AllQuestUpdate()
	{
		if(objs == null) { return; }

		for(int i = 0 ; i < objs.Count ; ++i)
		{
			if(objs[i] == null) { continue; }

			SetQuestData(i);
		}
	}

	private void SetQuestData(int index)
	{
		if(objs.Count <= index){ return; }
		if(objs[index] == null){ return; }
		GameObject obj = objs[index];

		// Slots run in reverse of questDataList, so with 30 quests slot 0 shows quest 29; floor
		// info is looked up by that same quest index.
		int questIndex = questDataList.Count - 1 - index;

		QuestData data = questDataList[questIndex];

		GuildTowerInfo.FloorInfo floorInfo = DataManager.getGuildBasicManager().getGuildTowerInfo().GetFloorInfo(questIndex);
		GuildUserTower tower = DataManager.getGuildBasicManager().getMyGuildUserData().mineInfo.tower;

		// 階数
		ProjectUtil.findObj(obj.transform, "num_floor").GetComponent<UILabel>().text = GuildTowerConfig.getHierarchyName(floorInfo.hierarchyNum);

		// 挑戦中は鍵を非表示
		ProjectUtil.findObj(obj.transform, "mark_lock").gameObject.SetActive((floorInfo.hierarchyNum > tower.playEnableHierarchy));

		// プレイ可能階の場合には "挑戦中" マーク表示
		ProjectUtil.findObj(obj.transform, "challange").gameObject.SetActive((floorInfo.hierarchyNum == tower.playEnableHierarchy));
		ProjectUtil.findObj(obj.transform, "mark_first").gameObject.SetActive((floorInfo.hierarchyNum == tower.playEnableHierarchy) && tower.isPlayEnableHierarchyFirst);

		//攻略中のフロアであるかのチェック.
		bool userMarkActive = (floorInfo.arrivalMemberList != null) && (floorInfo.arrivalMemberList.Count > 0);
		ProjectUtil.findObj(obj.transform, "mark_user").gameObject.SetActive(userMarkActive);

		// お手伝い
		ProjectUtil.findObj(obj.transform, "num_help").gameObject.SetActive((floorInfo.helpNum > 0));
		ProjectUtil.findObj(obj.transform, "num_help").GetComponent<UILabel>().text = floorInfo.helpNum.ToString() + "人";

		// ラリー
		ProjectUtil.findObj(obj.transform, "mark_lowrarity").gameObject.SetActive(data.difficulty == 1);

		//警戒クエスト
		ProjectUtil.findObj(obj.transform, "mark_enemycaution").gameObject.SetActive(data.difficulty == 100);

		//お手伝い階層クリアで無料シューティング権利が発生している場合、かつお手伝い階層クリア時に来訪していた場合。
		//ハート横に「無料」のアイコンを表示させます
		bool isHelpTicket = (floorInfo.hierarchyNum < tower.playEnableHierarchy) && DataManager.getGuildBasicManager().getMyGuildUserData().mineInfo.isTowerFreePlay;
		ProjectUtil.findObj(obj.transform, "mark_help").gameObject.SetActive(isHelpTicket);

		// 貯金
		GuildBasicManager manager = DataManager.getGuildBasicManager();
		GuildTowerUpParam param = manager.caclJoinGuildTowerUpParam(floorInfo.hierarchyNum);
		// clearBonus is scaled by 1000, so 1500 gives 1.5 and the label "救援回数\nボーナス\n1.5倍"; the
		// label is hidden unless the ratio exceeds 1.
		float buffRatio = param.clearBonus / 1000.0f;
		ProjectUtil.findObj(obj.transform, "num_bonus").gameObject.SetActive((buffRatio > 1.0f));
		string saveText = "救援回数\nボーナス\n" + buffRatio.ToString() + "倍";
		ProjectUtil.findObj(obj.transform, "num_bonus").GetComponent<UILabel>().text = saveText;

		// レアリティ
		ProjectUtil.findObj(obj.transform, "mark_cost").gameObject.SetActive((floorInfo.dt >= 0));
		string rarity = String.Empty;
		switch(floorInfo.dt)
		{
			case 0: rarity = "mark_c"; break;
			case 1: rarity = "mark_uc"; break;
			case 2: rarity = "mark_r"; break;
			case 3: rarity = "mark_sr"; break;
			case 4: rarity = "mark_ssr"; break;
		}
		ProjectUtil.findObj(obj.transform, "mark_cost").GetComponent<UISprite>().spriteName = rarity;

		// 属性
		String attrSprite = String.Empty;
		switch(data.questAttribute)
		{
			case BsConstans.QUEST_ATTRIBUTE.SOL: attrSprite = "icon_atr_r"; break;
			case BsConstans.QUEST_ATTRIBUTE.LUNA: attrSprite = "icon_atr_b"; break;
			case BsConstans.QUEST_ATTRIBUTE.TERA: attrSprite = "icon_atr_g"; break;
			case BsConstans.QUEST_ATTRIBUTE.LUNA_SOL: attrSprite = "icon_atr_br"; break;
			case BsConstans.QUEST_ATTRIBUTE.SOL_TERA: attrSprite = "icon_atr_rg"; break;
			case BsConstans.QUEST_ATTRIBUTE.TERA_LUNA: attrSprite = "icon_atr_gb"; break;
			case BsConstans.QUEST_ATTRIBUTE.ALL: attrSprite = "icon_atr_all"; break;
			case BsConstans.QUEST_ATTRIBUTE.NONE: attrSprite = String.Empty; break;
		}
		ProjectUtil.findObj(obj.transform, "icon_atr").GetComponent<UISprite>().spriteName = attrSprite;
	}

	// カードの上下移動をセット
	public void SetScrollUD(bool isD)
	{
		isFitsNow = false;
		buttonNowSpeed = buttonSpeed;
		// isD true gives a negative sign, so the glide lowers the panel's y position.
		buttonSign = (isD)? -1.0f: 1.0f;
	}

	public override void CalcActiveObjNum()
	{
		// Counts null slots too, so 20 quests give a bar size of 0.05 however many cards exist.
		activeObjNum = objs.Count;

		if(bar != null)
		{
			bar.barSize = 1.0f / activeObjNum;
		}
	}
	public override void SetPositionIndex(int inIndex)
	{
		base.SetPositionIndex(inIndex);
		// After the base class repositions, the flag makes the next Update rebuild every card
		// around the new index.
		isReset = true;
	}
}
