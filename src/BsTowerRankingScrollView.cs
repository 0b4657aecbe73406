/*
 * Shows a tower ranking as a recycled vertical list with one row per RankingInfo, taking its
 * window sizes from the LOAD_NUM constants of BsGUITowerWindow. SetData with a list clears the
 * view, creates rows for the first LOAD_NUM entries and null slots for the rest. Update moves
 * objects into newly visible slots as CurrentIndex changes, and SetData(int) fills each one from
 * rankingData at the same index. The rank shown is the list position plus one, so the list has to
 * arrive sorted best first.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class BsTowerRankingScrollView : FitsScrollView
{
	/// <summary>
	/// Pairs a player's data with the hierarchyNum value shown in the row's score label.
	/// </summary>
	public class RankingInfo
	{
		public FriendUserData info;

		public int hierarchyNum;

		public RankingInfo()
		{
			this.info = null;
			this.hierarchyNum = 0;
		}
	}

	/// <summary>
	/// Row sources in display order; index i maps to slot i of objs.
	/// </summary>
	private List<BsTowerRankingScrollView.RankingInfo> rankingData;

	private int oldCurrentIndex;

	public float buttonSpeed = 200f;

	public float buttonBrakeRate = 0.2f;

	private float buttonNowSpeed;

	private float buttonSign;

	public new void Initialize(Camera inCamera, UIScrollBar inBar)
	{
		base.Initialize(inCamera, inBar);
		this.oldCurrentIndex = 0;
		this.buttonNowSpeed = 0f;
		this.buttonSign = 1f;
	}

	public new void Update()
	{
		base.Update();
		// Only lists longer than the window need recycling; shorter ones keep one object per row.
		if (this.objs.Count > BsGUITowerWindow.LOAD_NUM)
		{
			int indexDelta = this.CurrentIndex - this.oldCurrentIndex;
			if (indexDelta != 0)
			{
				// The window starts LOAD_NUM_BACK rows before CurrentIndex, clamped at 0, and
				// spans LOAD_NUM rows, shifted back to end at the last row near the bottom.
				int loadStart = this.CurrentIndex - BsGUITowerWindow.LOAD_NUM_BACK;
				if (loadStart < 0)
				{
					loadStart = 0;
				}
				int loadEnd = loadStart + BsGUITowerWindow.LOAD_NUM;
				if (loadEnd > this.objs.Count)
				{
					loadEnd = this.objs.Count;
					loadStart = loadEnd - BsGUITowerWindow.LOAD_NUM;
				}
				List<GameObject> pool = new List<GameObject>();
				// Forward scrolling frees objects above the window, backward scrolling frees those
				// below it, scanning only up to the window edge.
				if (indexDelta > 0)
				{
					for (int i = 0; i < this.objs.Count; i++)
					{
						bool reachedStart = i >= loadStart;
						if (reachedStart)
						{
							break;
						}
						bool isEmptySlot = this.objs[i] == null;
						if (!isEmptySlot)
						{
							pool.Add(this.objs[i]);
							this.objs[i] = null;
						}
					}
				}
				else
				{
					for (int j = this.objs.Count - 1; j >= 0; j--)
					{
						bool reachedEnd = j < loadEnd;
						if (reachedEnd)
						{
							break;
						}
						bool isEmptySlot = this.objs[j] == null;
						if (!isEmptySlot)
						{
							pool.Add(this.objs[j]);
							this.objs[j] = null;
						}
					}
				}
				// Pooled objects fill null slots in the window, last pooled first, at y = -offset
				// * k, and then get that row's data.
				for (int k = loadStart; k < loadStart + BsGUITowerWindow.LOAD_NUM; k++)
				{
					bool poolEmpty = pool.Count <= 0;
					if (poolEmpty)
					{
						break;
					}
					bool isFilled = this.objs[k] != null;
					if (!isFilled)
					{
						this.objs[k] = pool[pool.Count - 1];
						Vector3 position = Vector3.zero;
						position.y = -this.GetOffset() * (float)k;
						this.objs[k].transform.localPosition = position;
						pool.RemoveAt(pool.Count - 1);
						this.SetData(k);
					}
				}
				this.oldCurrentIndex = this.CurrentIndex;
			}
		}
		// A touch cancels any running button scroll.
		bool isTouching = this.touchData != null;
		if (isTouching)
		{
			this.buttonNowSpeed = 0f;
		}
		bool isMoving = this.buttonNowSpeed > 0f;
		if (isMoving)
		{
			float posY = base.panel.transform.localPosition.y;
			posY += this.buttonNowSpeed * this.buttonSign;
			this.SetPosition(posY);
			this.buttonNowSpeed -= this.buttonNowSpeed * this.buttonBrakeRate;
			if (this.buttonNowSpeed < 1f)
			{
				this.buttonNowSpeed = 0f;
			}
		}
	}

	public void SetData(List<BsTowerRankingScrollView.RankingInfo> inRankingData, Transform inBaseTrf)
	{
		this.rankingData = inRankingData;
		this.Clear();
		for (int i = 0; i < this.rankingData.Count; i++)
		{
			Transform transform = null;
			// Rows beyond the first LOAD_NUM get null slots so objs keeps one slot per player.
			bool inLoadRange = i < BsGUITowerWindow.LOAD_NUM;
			if (inLoadRange)
			{
				transform = (UnityEngine.Object.Instantiate(inBaseTrf.gameObject) as GameObject).transform;
				transform.localPosition = Vector3.zero;
				this.Add(transform.gameObject);
				this.SetData(i);
			}
			else
			{
				this.objs.Add(null);
			}
		}
	}

	public void AllUpdate()
	{
		bool noObjs = this.objs == null;
		if (!noObjs)
		{
			for (int i = 0; i < this.objs.Count; i++)
			{
				bool isEmptySlot = this.objs[i] == null;
				if (!isEmptySlot)
				{
					this.SetData(i);
				}
			}
		}
	}

	/// <summary>
	/// Fills slot index with that player's comment, name, level, hierarchyNum, rank, card and
	/// titles; an index past objs or an empty slot does nothing.
	/// </summary>
	private void SetData(int index)
	{
		bool outOfRange = this.objs.Count <= index;
		if (!outOfRange)
		{
			bool isEmptySlot = this.objs[index] == null;
			if (!isEmptySlot)
			{
				Transform transform = this.objs[index].transform;
				FriendUserData info = this.rankingData[index].info;
				int hierarchyNum = this.rankingData[index].hierarchyNum;
				transform.gameObject.SetActive(true);
				transform.Find("txt_comment").GetComponent<UILabel>().text = info.comment;
				transform.Find("txt_friendname").GetComponent<UILabel>().text = info.userName;
				transform.Find("num_level").GetComponent<UILabel>().text = info.userLevel.ToString();
				transform.Find("num_score").GetComponent<UILabel>().text = hierarchyNum.ToString();
				Transform rankTrf = transform.Find("ranking_rank");
				// The medal image is turned back on first because a recycled object may have had
				// it hidden; indexes 0, 1 and 2 get medals 01 to 03 and any later row hides it
				// again.
				rankTrf.Find("img_top3").gameObject.SetActive(true);
				bool isFirstPlace = index == 0;
				if (isFirstPlace)
				{
					rankTrf.Find("img_top3").GetComponent<UISprite>().spriteName = "ranking_medal_01";
				}
				else
				{
					bool isSecondPlace = index == 1;
					if (isSecondPlace)
					{
						rankTrf.Find("img_top3").GetComponent<UISprite>().spriteName = "ranking_medal_02";
					}
					else
					{
						bool isThirdPlace = index == 2;
						if (isThirdPlace)
						{
							rankTrf.Find("img_top3").GetComponent<UISprite>().spriteName = "ranking_medal_03";
						}
						else
						{
							rankTrf.Find("img_top3").gameObject.SetActive(false);
						}
					}
				}
				// The rank is index + 1, so the object in slot 4 shows 5.
				rankTrf.Find("num_rank").GetComponent<UILabel>().text = (index + 1).ToString();
				// The you mark shows on the row whose friendId equals the current user's.
				transform.Find("mark_you").gameObject.SetActive(info.friendId == DataManager.GetUserData().friendId);
				CharCardIcon cardIcon = ProjectUtil.findObj(transform, "Card_Icon").Find("Card").GetComponent<CharCardIcon>();
				CharBaseData charBaseData = ItemUtil.GetItemModel(info.charaData.charaId) as CharBaseData;
				// The card uses the player's own chara data together with the city parameters held
				// by DataManager.
				CharData charData = new CharData(charBaseData, info.charaData, DataManager.mCityParam, null, true);
				cardIcon.info = charData;
				ControlUserTitle userTitle = ProjectUtil.findComponent<ControlUserTitle>(ProjectUtil.findObj(transform, "UserTitle"));
				userTitle.SetNickNameID(info.frontNicknameId, info.backNicknameId, info.setNicknameId);
			}
		}
	}

	/// <summary>
	/// Counts every player, loaded or not, and sizes the bar to one row's share: 50 players give a
	/// bar size of 1/50.
	/// </summary>
	public override void CalcActiveObjNum()
	{
		bool hasList = this.rankingData != null;
		if (hasList)
		{
			this.activeObjNum = this.rankingData.Count;
			bool hasBar = this.bar != null;
			if (hasBar)
			{
				this.bar.barSize = 1f / this.activeObjNum;
			}
		}
	}
}
