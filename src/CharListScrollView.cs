/*
 * Horizontal carousel of character cards that keeps at most LOAD_NUM card objects alive and
 * recycles them as CurrentIndex changes. SetData instantiates cards for the first LOAD_NUM
 * entries, wires each to the list GUI's ClickButton, appends them to the caller's list and pads
 * objs with nulls. Update moves cards from slots leaving the window into empty slots inside it and
 * refills them through SetCardData. SetScrollLR starts a decaying glide that a touch cancels.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class CharListScrollView : FitsScrollView
{
	// ボタンの参照.
	private List<GameObject> buttonObjs;

	// Listを一旦ここに入れるだけ.
	private List<BsGUICharList.SortCharData> questCharList;
	private Dictionary< int, CharData > charDataList;

	// 最後に見ていた要素リスト番号.
	private int oldCurrentIndex;

	// ボタンが動いてるスピード.
	private float buttonNowSpeed;
	private float buttonSign;

	// ボタンスクロールのスピード.
	public  float buttonSpeed = 200.0f;
	// ボタンスクロールのブレーキ加減.
	public  float buttonBrakeRate = 0.2f;

	public List<GameObject> ButtonObjs
	{
		get { return buttonObjs; }
	}

	public void Initialize(Camera inCamera, UIScrollBar inBar)
	{
		base.Initialize(inCamera, inBar);

		// カード間隔
		// 横のList限定 override.
		Vector2 card_size = new Vector2(198.0f, 465.0f );
		// Replaces the grid cell size with a fixed card size of 198 by 465.
		GridParam.cellHeight = card_size.y;
		GridParam.cellWidth = card_size.x;

		oldCurrentIndex = 0;
		buttonNowSpeed = 0.0f;
		buttonSign = 1.0f;
	}

	public void Update()
	{
		base.Update();

		if(objs.Count > BsGUICharList.LOAD_NUM)
		{
			int moveNum = CurrentIndex - oldCurrentIndex;
			// Only a change of index triggers recycling; this view has no reset flag.
			if(moveNum != 0)
			{
				// The window starts LOAD_NUM_BACK before the current index and is clamped so it
				// never runs past either end of objs.
				int start = CurrentIndex - BsGUICharList.LOAD_NUM_BACK;
				if(start < 0) { start = 0; }
				int end = start + BsGUICharList.LOAD_NUM;
				if(end > objs.Count)
				{
					end = objs.Count;
					start = end - BsGUICharList.LOAD_NUM;
				}

				// メモだけとる
				List<GameObject> changeObjs = new List<GameObject>();

				// 移動数が上なら上から交代
				if(moveNum > 0)
				{
					// 新しい要素を生成するため、作成済みオブジェクを保存
					for(int i = 0 ; i < objs.Count ; i++)
					{
						if(i >= start) { break; }
						if(objs[i] == null) { continue; }

						changeObjs.Add(objs[i]);
						objs[i] = null;
					}
				}
				// 移動数が下なら下から交代
				else
				{
					// 新しい要素を生成するため、作成済みオブジェクを保存
					for(int i = objs.Count - 1 ; i >= 0 ; i--)
					{
						if(i < end) { break; }
						if(objs[i] == null) { continue; }

						changeObjs.Add(objs[i]);
						objs[i] = null;
					}
				}

				// 新しい要素を生成
				for(int i = start ; i < start + BsGUICharList.LOAD_NUM ; i++)
				{
					if(changeObjs.Count <= 0) { break; }
					if(objs[i] != null) { continue; }

					objs[i] = changeObjs[changeObjs.Count - 1];

					Vector3 pos = Vector3.zero;
					// Slot i sits at x = offset × i, so the cards run rightward.
					pos.x = GetOffset() * (float)i;
					objs[i].transform.localPosition = pos;

					changeObjs.RemoveAt(changeObjs.Count - 1);

					// カードの情報設定
					SetCardData(i);
				}

				//保存しておく
				oldCurrentIndex = CurrentIndex;
			}
		}

		// タッチ入ったら止める.
		if(touchData != null)
		{
			buttonNowSpeed = 0.0f;
		}
		// スクロールバーを移動しているときは表示
		if(buttonNowSpeed > 0.0f)
		{
			// The scroll bar is kept visible while a button glide is running.
			isDispBar = true;
		}

		// ボタン移動
		if(buttonNowSpeed > 0.0f)
		{
			float nowPos = panel.transform.localPosition.x;
			nowPos += (float)(buttonNowSpeed) * buttonSign;
			SetPosition(nowPos);
			// The speed shrinks by buttonBrakeRate each frame: at 200 and 0.2 it goes 200, 160,
			// 128, and stops once below 1.
			buttonNowSpeed -= ((float)buttonNowSpeed * buttonBrakeRate);
			if(buttonNowSpeed < 1.0f)
			{
				buttonNowSpeed = 0.0f;
			}
		}
	}

	public void SetData(List<BsGUICharList.SortCharData> inData, List<GameObject> inObj, Dictionary< int, CharData > inCharList, GameObject inBaseObj, BsGUICharList inGui)
	{
		questCharList = inData;
		// This is the caller's list, so each card added below also appears there.
		buttonObjs = inObj;
		charDataList = inCharList;

		for(int i = 0 ; i < questCharList.Count; i++)
		{
			GameObject obj = null;
			if(i < BsGUICharList.LOAD_NUM)
			{
				obj = (GameObject)GameObject.Instantiate(inBaseObj);
				obj.SetActive( true );
				obj.AddComponent<NGUIOnClick>().add( new NGUIOnClick.Callback( inGui.ClickButton ) );
				obj.AddComponent<BsGUIButtonCommonParam>();
				buttonObjs.Add(obj);

				Add(obj);

				// カードの情報設定
				SetCardData(i);
			}
			else
			{
				objs.Add(null);
			}
		}
	}

	// 強制アップデート(進行度合いを反映させたい場合)
	public void AllCardUpdate()
	{
		if(objs == null){ return; }

		for(int i = 0 ; i < objs.Count ; ++i)
		{
			if(objs[i] == null){ continue; }

			SetCardData(i);
		}
	}

	private void SetCardData(int index)
	{
		if(objs.Count <= index){ return; }
		if(objs[index] == null){ return; }
		GameObject obj = objs[index];

		// 謎めいたリストを元の情報に戻して、その中キャラのリストも元の情報に戻す.
		CharQuestData quest = questCharList[index].data;
		// Slots map straight onto questCharList, and the character is looked up by the quest's id,
		// which must be a key of charDataList.
		CharData charaData = this.charDataList[ quest.id ];

		obj.name = charaData.charName;

		// 進行度合い
		GameObject statusUI = ProjectUtil.findObj( obj.transform, "num_progress" ).gameObject;
		statusUI.SetActive( true );
		statusUI.GetComponent<UILabel>().text = quest.GetProgressPer().ToString() + "%";

		// 新規キャラ
		ProjectUtil.findObj(statusUI.transform, "img_new").gameObject.SetActive((quest.GetRestQuestNum() > 0));

		// 背景ボタン
		bool check = quest.IsOpen();
		ProjectUtil.findObj(obj.transform, "Blackover").gameObject.SetActive(!check);

		// 派遣時の参加アイコン
		ProjectUtil.findObj(obj.transform, "Status_lock").gameObject.SetActive(!check);

		// ボタンコマンド送りようにセットしておく
		BsGUIButtonCommonParam gui = obj.GetComponent<BsGUIButtonCommonParam>();
		// The character id and open flag are stored on the card for the click handler's use.
		gui.id = charaData.id;
		gui.check = check;

		if(check == false)
		{
			string unlockstr = string.Empty;
			int needlevel = quest.GetNeedOpenLevel();
			// The unlock text lists only unmet needs: needing level 30 at level 25, with awakening
			// already met, gives "レベル30\n".
			if(needlevel > charaData.userData.level)
			{
				unlockstr = unlockstr + "レベル";
				unlockstr = unlockstr + needlevel.ToString();
				unlockstr = unlockstr + "\n";
			}
			int needpromote = quest.GetNeedOpenPromoteNum();
			if(needpromote > charaData.userData.promoteNum)
			{
				unlockstr = unlockstr + "覚醒";
				unlockstr = unlockstr + needpromote.ToString();
				unlockstr = unlockstr + "段階目";
				unlockstr = unlockstr + "\n";
			}
		
			ProjectUtil.GetComponentFromObj<UILabel>(obj.transform, "txt_unlock").text = unlockstr;
		}

		ProjectUtil.findObj( obj.transform, "Card" ).gameObject.GetComponent<CharCardMiddle>().info = charaData;
	}

	// カードの左右移動をセット
	public void SetScrollLR(bool isL)
	{
		isFitsNow = false;
		buttonNowSpeed = buttonSpeed;
		// isL true gives a positive sign, so the glide raises the panel's x position.
		buttonSign = (isL)? 1.0f: -1.0f;
	}

	public override void CalcActiveObjNum()
	{
		activeObjNum = objs.Count;

		if( bar != null )
		{
			// Counts null slots too, so the bar size is one over the total number of characters.
			bar.barSize = 1.0f / activeObjNum;
		}
	}
}
