/*
 * Shows one of three reward tables as a recycled vertical list: ranking ranges or score-rank
 * rewards from a QuestProveRewardPack, or high-score thresholds from a separate list. SetData or
 * SetDataHi stores the source and type, clears the view, and builds objects for the first rows of
 * the window and null slots for the rest. Update moves objects into newly visible slots, and
 * SetData(int) fills each one from the source chosen by type, using SetItem for the item entries
 * of ranking and score-rank rows. The window is 7 rows for the first two types and 11 for high
 * scores.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class BsProveRewardScrollView : FitsScrollView
{
	/// <summary>
	/// Chooses which source SetData(int) reads and which window size Update uses.
	/// </summary>
	public enum REWARD_TYPE
	{
		RANKING,
		SCORE_RANK,
		HI_SCORE
	}

	public static int LOAD_NUM_BACK = 2;

	public static int LOAD_NUM_FORWARD = 4;

	/// <summary>
	/// 2 back, the current row and 4 forward make 7 rows for ranking and score-rank lists.
	/// </summary>
	public static int LOAD_NUM = BsProveRewardScrollView.LOAD_NUM_BACK + BsProveRewardScrollView.LOAD_NUM_FORWARD + 1;

	public static int LOAD_NUM_HI_BACK = 3;

	public static int LOAD_NUM_HI_FORWARD = 7;

	/// <summary>
	/// 3 back, the current row and 7 forward make 11 rows for the high-score list.
	/// </summary>
	public static int LOAD_NUM_HI = BsProveRewardScrollView.LOAD_NUM_HI_BACK + BsProveRewardScrollView.LOAD_NUM_HI_FORWARD + 1;

	private QuestProveRewardPack rewardData;

	private List<QuestProveReward> hiRewardData;

	private BsProveRewardScrollView.REWARD_TYPE type;

	private int oldCurrentIndex;

	public float buttonSpeed = 200f;

	public float buttonBrakeRate = 0.2f;

	private float buttonNowSpeed;

	private float buttonSign;

	/// <summary>
	/// Templates for one reward entry and for a character card, stored by SetData and copied on
	/// demand by SetItem.
	/// </summary>
	private Transform itemPartsTrf;

	private Transform cardIconTrf;

	/// <summary>
	/// Compared with each highScoreBorder for the clear mark and the next target.
	/// </summary>
	private long hiScore;

	private int nextHiScoreIndex;

	/// <summary>
	/// Shows one reward in grid, reusing the child named item plus a two-digit index (item00,
	/// item01 and so on) or creating it from itemPartsTrf. The title mark shows only for nickname
	/// items. Character items get a card icon, created once under icon_chara and filled with the
	/// player's data or a level 1 placeholder; other items use icon_item and hide any card left
	/// from an earlier character.
	/// </summary>
	private void SetItem(Transform grid, ItemData data, int index)
	{
		Transform transform = grid.Find("item" + index.ToString("D2"));
		bool notFound = transform == null;
		if (notFound)
		{
			transform = (UnityEngine.Object.Instantiate(this.itemPartsTrf.gameObject) as GameObject).transform;
			transform.name = "item" + index.ToString("D2");
			transform.position = Vector3.zero;
			transform.localScale = Vector3.one;
			// Passing false keeps the zero position and unit scale as local values under grid.
			transform.SetParent(grid.transform, false);
		}
		transform.gameObject.SetActive(true);
		transform.Find("mark_usertitle").gameObject.SetActive(data.GetKind() == ItemKind.NICKNAME);
		UILabel itemNameLabel = transform.Find("txt_itemname").GetComponent<UILabel>();
		string text = data.model.GetItemName();
		text += "×";
		text += data.GetNum();
		itemNameLabel.text = text;
		Transform cardTrf = transform.Find("icon_chara").Find("cIcon");
		bool isChara = data.GetKind() == ItemKind.CHARA;
		if (isChara)
		{
			bool noCard = cardTrf == null;
			if (noCard)
			{
				cardTrf = (UnityEngine.Object.Instantiate(this.cardIconTrf.gameObject) as GameObject).transform;
				cardTrf.name = "cIcon";
				cardTrf.localPosition = Vector3.zero;
				cardTrf.SetParent(transform.Find("icon_chara"), false);
			}
			cardTrf.gameObject.SetActive(true);
			CharBaseData charBaseData = data.model as CharBaseData;
			UserCharaData userCharaData = DataManager.GetUserCharadata(data.itemId);
			bool noUserData = userCharaData == null;
			if (noUserData)
			{
				userCharaData = new UserCharaData();
				userCharaData.charaId = data.itemId;
				userCharaData.level = 1;
				userCharaData.limitOverNum = 0;
				userCharaData.promoteItem = new bool[6];
				userCharaData.promoteNum = 0;
			}
			CityRateParam cityParam = new CityRateParam();
			cityParam.Clear();
			CharData info = new CharData(charBaseData, userCharaData, cityParam, null, true);
			ProjectUtil.findObj(cardTrf, "Card").GetComponent<CharCardIcon>().info = info;
		}
		else
		{
			ItemIcon.setItemIcon(transform.Find("icon_item"), data.model, null);
			bool hasCard = cardTrf != null;
			if (hasCard)
			{
				cardTrf.gameObject.SetActive(false);
			}
		}
	}

	/// <summary>
	/// Resets the type to RANKING and stops any button scroll.
	/// </summary>
	public void Initialize(Camera inCamera, UIScrollBar inBar)
	{
		base.Initialize(inCamera, inBar);
		this.type = BsProveRewardScrollView.REWARD_TYPE.RANKING;
		this.oldCurrentIndex = 0;
		this.buttonNowSpeed = 0f;
		this.buttonSign = 1f;
	}

	public new void Update()
	{
		base.Update();
		// The window size follows the current type, so after SetDataHi the view recycles with 11
		// rows instead of 7.
		int loadNum = (this.type != BsProveRewardScrollView.REWARD_TYPE.HI_SCORE) ? BsProveRewardScrollView.LOAD_NUM : BsProveRewardScrollView.LOAD_NUM_HI;
		bool needsRecycle = this.objs.Count > loadNum;
		if (needsRecycle)
		{
			int indexDelta = this.CurrentIndex - this.oldCurrentIndex;
			bool moved = indexDelta != 0;
			if (moved)
			{
				int loadStart = 0;
				bool isHiScore = this.type == BsProveRewardScrollView.REWARD_TYPE.HI_SCORE;
				// Example for a 15-row ranking list moving to index 4: loadStart 2, loadEnd 9; at
				// index 14 loadEnd 16 is clamped to 15 and loadStart becomes 8.
				if (isHiScore)
				{
					loadStart = this.CurrentIndex - BsProveRewardScrollView.LOAD_NUM_HI_BACK;
				}
				else
				{
					loadStart = this.CurrentIndex - BsProveRewardScrollView.LOAD_NUM_BACK;
				}
				bool belowZero = loadStart < 0;
				if (belowZero)
				{
					loadStart = 0;
				}
				int loadEnd = loadStart + loadNum;
				bool pastEnd = loadEnd > this.objs.Count;
				if (pastEnd)
				{
					loadEnd = this.objs.Count;
					loadStart = loadEnd - loadNum;
				}
				List<GameObject> pool = new List<GameObject>();
				// Forward scrolling pools objects below loadStart, backward scrolling pools those
				// from loadEnd on; each scan stops at the window edge.
				bool forward = indexDelta > 0;
				if (forward)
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
				// Pooled objects fill the window's null slots from the end of the pool; once it
				// runs out, the remaining slots stay null.
				for (int k = loadStart; k < loadStart + loadNum; k++)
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
		bool isTouching = this.touchData != null;
		if (isTouching)
		{
			this.buttonNowSpeed = 0f;
		}
		// With the defaults a button scroll lasts 24 frames and covers about 995 units before the
		// speed falls under 1.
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

	/// <summary>
	/// Loads a ranking or score-rank table; any other type, including HI_SCORE, builds no rows
	/// here. The templates are stored before the row loop because SetData(int) reaches SetItem,
	/// which copies them.
	/// </summary>
	public void SetData(QuestProveRewardPack inRewardData, BsProveRewardScrollView.REWARD_TYPE inType, Transform inBaseTrf, Transform inPartsTrf, Transform inIconTrf)
	{
		this.rewardData = inRewardData;
		this.type = inType;
		this.itemPartsTrf = inPartsTrf;
		this.cardIconTrf = inIconTrf;
		this.Clear();
		this.oldCurrentIndex = 0;
		this.CurrentIndex = 0;
		BsProveRewardScrollView.REWARD_TYPE rewardType = this.type;
		if (rewardType != BsProveRewardScrollView.REWARD_TYPE.RANKING)
		{
			if (rewardType == BsProveRewardScrollView.REWARD_TYPE.SCORE_RANK)
			{
				for (int i = 0; i < this.rewardData.scoreRankRewardList.Count; i++)
				{
					Transform transform = null;
					// Rows past the 7-row window get a null slot so objs keeps one slot per
					// reward.
					bool inLoadRange = i < BsProveRewardScrollView.LOAD_NUM;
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
		}
		else
		{
			for (int j = 0; j < this.rewardData.rankingRewardList.Count; j++)
			{
				Transform rowTrf = null;
				bool inLoadRange = j < BsProveRewardScrollView.LOAD_NUM;
				if (inLoadRange)
				{
					rowTrf = (UnityEngine.Object.Instantiate(inBaseTrf.gameObject) as GameObject).transform;
					rowTrf.localPosition = Vector3.zero;
					this.Add(rowTrf.gameObject);
					this.SetData(j);
				}
				else
				{
					this.objs.Add(null);
				}
			}
		}
	}

	/// <summary>
	/// Loads the high-score table with up to 11 live rows. hiScore is stored before the loop so the
	/// first rows' clear marks already use it.
	/// </summary>
	public void SetDataHi(List<QuestProveReward> inHiRewardData, Transform inBaseTrf, long inHiScore)
	{
		this.hiRewardData = inHiRewardData;
		this.type = BsProveRewardScrollView.REWARD_TYPE.HI_SCORE;
		this.hiScore = inHiScore;
		this.Clear();
		this.nextHiScoreIndex = 0;
		this.oldCurrentIndex = 0;
		this.CurrentIndex = 0;
		for (int i = 0; i < this.hiRewardData.Count; i++)
		{
			Transform transform = null;
			bool inLoadRange = i < BsProveRewardScrollView.LOAD_NUM_HI;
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
		// nextHiScoreIndex becomes the last j with hiScore at least border j-1 and below border j.
		// With borders 100000 and 200000 and a score of 150000 it is 1; a score under the first
		// border or at or above the last leaves it 0.
		for (int j = 0; j < this.hiRewardData.Count; j++)
		{
			bool isFirst = j <= 0;
			if (!isFirst)
			{
				bool isNextRange = hiScore >= this.hiRewardData[j - 1].highScoreBorder && hiScore < this.hiRewardData[j].highScoreBorder;
				if (isNextRange)
				{
					this.nextHiScoreIndex = j;
				}
			}
		}
	}

	/// <summary>
	/// Redraws every loaded row for the current type; null slots are skipped.
	/// </summary>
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
	/// Fills slot index from the source for the current type; an index past objs or an empty slot
	/// does nothing.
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
				switch (this.type)
				{
				case BsProveRewardScrollView.REWARD_TYPE.RANKING:
				{
					QuestProveReward rankingReward = this.rewardData.rankingRewardList[index];
					transform.gameObject.SetActive(true);
					UILabel titleLabel = transform.Find("txt_title").GetComponent<UILabel>();
					string text = "ランク";
					// A one-rank range prints that rank once; otherwise rangeHigh and rangeLow are
					// joined by a separator.
					bool isSingleRank = rankingReward.rangeHigh == rankingReward.rangeLow;
					if (isSingleRank)
					{
						text = text + rankingReward.rangeHigh + "位";
					}
					else
					{
						text = text + rankingReward.rangeHigh + "位";
						text += "～";
						text = text + rankingReward.rangeLow + "位";
					}
					titleLabel.text = text;
					Transform grid = transform.Find("Grid");
					// Every item child is hidden first so entries left from a longer reward list
					// don't show; SetItem turns on only the ones it fills.
					foreach (Transform child in grid)
					{
						child.gameObject.SetActive(false);
					}
					for (int i = 0; i < rankingReward.itemList.Count; i++)
					{
						this.SetItem(grid, rankingReward.itemList[i], i);
					}
					break;
				}
				case BsProveRewardScrollView.REWARD_TYPE.SCORE_RANK:
				{
					QuestProveReward scoreRankReward = this.rewardData.scoreRankRewardList[index];
					transform.gameObject.SetActive(true);
					UILabel titleLabel = transform.Find("txt_title").GetComponent<UILabel>();
					string text = "スコアランク";
					// The name array is indexed by the rank's numeric value, so it matches the
					// rank only while Rank values run 0, 1, 2 in declaration order.
					text += Enum.GetNames(typeof(QuestProveUserData.Rank))[(int)scoreRankReward.rangeRank];
					titleLabel.text = text;
					Transform grid = transform.Find("Grid");
					foreach (Transform child in grid)
					{
						child.gameObject.SetActive(false);
					}
					for (int j = 0; j < scoreRankReward.itemList.Count; j++)
					{
						this.SetItem(grid, scoreRankReward.itemList[j], j);
					}
					break;
				}
				case BsProveRewardScrollView.REWARD_TYPE.HI_SCORE:
				{
					QuestProveReward hiScoreReward = this.hiRewardData[index];
					transform.gameObject.SetActive(true);
					UILabel titleLabel = transform.Find("txt_title").GetComponent<UILabel>();
					string text = "ハイスコア　";
					// Integer division by 10000 drops the remainder: a border of 125000 shows as
					// 12.
					text += hiScoreReward.highScoreBorder / 10000L;
					text += "万Pt 達成報酬";
					titleLabel.text = text;
					Transform itemIconTrf = transform.Find("ItemIcon");
					// Only the first item of a high-score reward is shown and there is no card
					// icon, so each of these rewards needs at least one item.
					ItemData itemData = hiScoreReward.itemList[0];
					UILabel itemNameLabel = transform.transform.Find("txt_itemname").GetComponent<UILabel>();
					string itemNameText = itemData.model.GetItemName();
					itemNameText += "×";
					itemNameText += itemData.GetNum();
					itemNameLabel.text = itemNameText;
					ItemIcon.setItemIcon(transform.Find("ItemIcon"), itemData.model, null);
					// The clear mark shows once hiScore reaches this row's border.
					transform.Find("mark_clear").gameObject.SetActive(this.hiScore >= hiScoreReward.highScoreBorder);
					break;
				}
				}
			}
		}
	}

	/// <summary>
	/// Starts a button scroll at buttonSpeed; true adds to the panel's y each frame, false
	/// subtracts.
	/// </summary>
	public void SetScrollLR(bool isL)
	{
		this.buttonNowSpeed = this.buttonSpeed;
		this.buttonSign = (isL ? 1f : -1f);
	}

	/// <summary>
	/// Counts all rows of the current type's list and sizes the bar to one row's share; a missing
	/// pack or list leaves activeObjNum as it was.
	/// </summary>
	public override void CalcActiveObjNum()
	{
		switch (this.type)
		{
		case BsProveRewardScrollView.REWARD_TYPE.RANKING:
		{
			bool noData = this.rewardData == null;
			if (noData)
			{
				return;
			}
			bool hasList = this.rewardData.rankingRewardList != null;
			if (hasList)
			{
				this.activeObjNum = this.rewardData.rankingRewardList.Count;
				bool hasBar = this.bar != null;
				if (hasBar)
				{
					this.bar.barSize = 1f / this.activeObjNum;
				}
			}
			break;
		}
		case BsProveRewardScrollView.REWARD_TYPE.SCORE_RANK:
		{
			bool noData = this.rewardData == null;
			if (noData)
			{
				return;
			}
			bool hasList = this.rewardData.scoreRankRewardList != null;
			if (hasList)
			{
				this.activeObjNum = this.rewardData.scoreRankRewardList.Count;
				bool hasBar = this.bar != null;
				if (hasBar)
				{
					this.bar.barSize = 1f / this.activeObjNum;
				}
			}
			break;
		}
		case BsProveRewardScrollView.REWARD_TYPE.HI_SCORE:
		{
			bool hasList = this.hiRewardData != null;
			if (hasList)
			{
				this.activeObjNum = this.hiRewardData.Count;
				bool hasBar = this.bar != null;
				if (hasBar)
				{
					this.bar.barSize = 1f / this.activeObjNum;
				}
			}
			break;
		}
		}
	}

	/// <summary>
	/// Uses the index found in SetDataHi, so it must come after SetDataHi.
	/// </summary>
	public void SetPositionHi()
	{
		this.SetPositionIndex(this.nextHiScoreIndex);
	}
}
