/*
 * Shows a vertical list of point-threshold rewards, keeping at most LOAD_NUM row objects alive and
 * recycling them as the list scrolls. SetData with a list clears the view, creates objects for the
 * first LOAD_NUM entries and null slots for the rest, then finds the next unmet threshold. Each
 * frame Update moves objects that left the window around CurrentIndex into null slots that entered
 * it, and SetData(int) refills them from pointItemList at the same index. SetScrollLR starts a
 * fading button scroll that Update applies until it stops or a touch cancels it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class BsPreRaidRewardScrollView : FitsScrollView
{
	public static int LOAD_NUM_BACK = 3;
	public static int LOAD_NUM_FORWARD = 7;
	/// <summary>
	/// 3 rows before the current index, the current one and 7 after, so 11 objects at most.
	/// </summary>
	public static int LOAD_NUM = BsPreRaidRewardScrollView.LOAD_NUM_BACK + BsPreRaidRewardScrollView.LOAD_NUM_FORWARD + 1;
	/// <summary>
	/// Index i of this list always matches slot i of objs, whether that slot holds an object or
	/// null.
	/// </summary>
	private List<EventPointItem> pointItemList;
	/// <summary>
	/// CurrentIndex at the last recycle; Update reshuffles only when the two differ.
	/// </summary>
	private int oldCurrentIndex;
	public float buttonSpeed = 200f;
	public float buttonBrakeRate = 0.2f;
	private float buttonNowSpeed;
	private float buttonSign;
	/// <summary>
	/// Compared with each eventPoint for the clear mark and for nextPointIndex.
	/// </summary>
	private int point;
	private int nextPointIndex;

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
		// With no more rows than the window holds, every row already has its own object and
		// nothing needs recycling.
		if (this.objs.Count > BsPreRaidRewardScrollView.LOAD_NUM)
		{
			int indexDelta = this.CurrentIndex - this.oldCurrentIndex;
			if (indexDelta != 0)
			{
				int loadStart = 0;
				// Example with 20 rows: moving to index 5 gives loadStart 2 and loadEnd 13; at
				// index 18 loadEnd would be 26, so it is clamped to 20 and loadStart becomes 9,
				// keeping the window 11 wide.
				loadStart = this.CurrentIndex - BsPreRaidRewardScrollView.LOAD_NUM_BACK;
				if (loadStart < 0)
				{
					loadStart = 0;
				}
				int loadEnd = loadStart + BsPreRaidRewardScrollView.LOAD_NUM;
				if (loadEnd > this.objs.Count)
				{
					loadEnd = this.objs.Count;
					loadStart = loadEnd - BsPreRaidRewardScrollView.LOAD_NUM;
				}
				List<GameObject> pool = new List<GameObject>();
				// Forward scrolling frees objects before the window, backward scrolling frees
				// those after it, scanning only up to the window edge; moving from 0 to 5 pools
				// slots 0 and 1.
				if (indexDelta > 0)
				{
					for (int i = 0; i < this.objs.Count; i++)
					{
						if (i >= loadStart)
						{
							break;
						}
						if (!(this.objs[i] == null))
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
						if (j < loadEnd)
						{
							break;
						}
						if (!(this.objs[j] == null))
						{
							pool.Add(this.objs[j]);
							this.objs[j] = null;
						}
					}
				}
				// Pooled objects fill null slots inside the window, last pooled first, at y =
				// -offset * k; in the example slot 1's object lands at 11 and slot 0's at 12.
				for (int k = loadStart; k < loadStart + BsPreRaidRewardScrollView.LOAD_NUM; k++)
				{
					if (pool.Count <= 0)
					{
						break;
					}
					if (this.objs[k] == null)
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
		if (this.touchData != null)
		{
			this.buttonNowSpeed = 0f;
		}
		if (this.buttonNowSpeed > 0f)
		{
			float posY = base.panel.transform.localPosition.y;
			posY += this.buttonNowSpeed * this.buttonSign;
			this.SetPosition(posY);
			// The speed shrinks by buttonBrakeRate of itself each frame. With the defaults it goes
			// 200, 160, 128 and so on, and stops once it drops below one unit per frame.
			this.buttonNowSpeed -= this.buttonNowSpeed * this.buttonBrakeRate;
			if (this.buttonNowSpeed < 1f)
			{
				this.buttonNowSpeed = 0f;
			}
		}
	}

	public void SetData(List<EventPointItem> inPointItemList, Transform inBaseTrf, int inPoint)
	{
		this.pointItemList = inPointItemList;
		this.point = inPoint;
		this.Clear();
		this.nextPointIndex = 0;
		this.oldCurrentIndex = 0;
		this.CurrentIndex = 0;
		// Only the first LOAD_NUM entries get a copy of inBaseTrf; later ones get null so objs
		// keeps one slot per entry.
		for (int i = 0; i < this.pointItemList.Count; i++)
		{
			Transform transform = null;
			if (i < BsPreRaidRewardScrollView.LOAD_NUM)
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
		// nextPointIndex becomes the last j whose range from eventPoint of j-1 up to but not
		// including eventPoint of j holds point. With thresholds 10, 20, 30 and point 15 it is 1;
		// at 5 or 35 nothing matches and it stays 0.
		for (int j = 0; j < this.pointItemList.Count; j++)
		{
			bool isFirst = j <= 0;
			if (!isFirst)
			{
				bool isNextRange = this.point >= this.pointItemList[j - 1].eventPoint && this.point < this.pointItemList[j].eventPoint;
				if (isNextRange)
				{
					this.nextPointIndex = j;
				}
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
	/// Fills slot index from pointItemList[index]; an index past objs or an empty slot does
	/// nothing. Character rewards get a card built from the player's own data, or from a level 1
	/// placeholder when they have none; other rewards get the item icon.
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
				EventPointItem eventPointItem = this.pointItemList[index];
				transform.gameObject.SetActive(true);
				UILabel titleLabel = transform.Find("txt_title").GetComponent<UILabel>();
				string text = "累計討伐数　";
				text += eventPointItem.eventPoint;
				text += "体 達成報酬";
				titleLabel.text = text;
				Transform itemIconTrf = transform.Find("ItemIcon");
				ItemModel itemModel = ItemUtil.GetItemModel(eventPointItem.itemId);
				UILabel itemNameLabel = transform.transform.Find("txt_itemname").GetComponent<UILabel>();
				string itemNameText = itemModel.GetItemName();
				itemNameText += "×";
				itemNameText += eventPointItem.itemNum;
				itemNameLabel.text = itemNameText;
				int itemId = itemModel.GetItemId();
				bool isChara = ItemUtil.GetItemKind(itemId) == ItemKind.CHARA;
				if (isChara)
				{
					CharBaseData charBaseData = itemModel as CharBaseData;
					UserCharaData userCharaData = DataManager.GetUserCharadata(itemId);
					bool noUserData = userCharaData == null;
					if (noUserData)
					{
						userCharaData = new UserCharaData();
						userCharaData.charaId = itemId;
						userCharaData.level = 1;
						userCharaData.limitOverNum = 0;
						userCharaData.promoteItem = new bool[6];
						userCharaData.promoteNum = 0;
					}
					CityRateParam cityParam = new CityRateParam();
					cityParam.Clear();
					CharData info = new CharData(charBaseData, userCharaData, cityParam, null, true);
					ProjectUtil.findObj(transform.Find("Icon_Card"), "Card").GetComponent<CharCardIcon>().info = info;
					transform.Find("Icon_Card").gameObject.SetActive(true);
					transform.Find("ItemIcon").gameObject.SetActive(false);
				}
				else
				{
					ItemIcon.setItemIcon(transform.Find("ItemIcon"), itemModel, null);
					transform.Find("Icon_Card").gameObject.SetActive(false);
					transform.Find("ItemIcon").gameObject.SetActive(true);
				}
				// The clear mark shows once point reaches this row's threshold.
				transform.Find("mark_clear").gameObject.SetActive(this.point >= eventPointItem.eventPoint);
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
	/// Counts every entry, loaded or not, and sizes the bar to one row's share: 11 entries give a
	/// bar size of 1/11.
	/// </summary>
	public override void CalcActiveObjNum()
	{
		bool hasList = this.pointItemList != null;
		if (hasList)
		{
			this.activeObjNum = this.pointItemList.Count;
			bool hasBar = this.bar != null;
			if (hasBar)
			{
				this.bar.barSize = 1f / this.activeObjNum;
			}
		}
	}

	/// <summary>
	/// Uses the index found in SetData, so it must come after SetData.
	/// </summary>
	public void SetPositionNext()
	{
		this.SetPositionIndex(this.nextPointIndex);
	}
}
