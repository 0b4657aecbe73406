/*
 * Shows a scrolling list of PvP reward rows for one of three reward lists (ranking places, score
 * ranks, or first-time rank-up rewards), chosen by the shared type field. The public SetData
 * builds only a small window of row objects and pads objs with nulls to the list length, so
 * objs[i] always lines up with entry i of the active list. Update then moves rows from slots that
 * left the window into empty slots inside it as CurrentIndex changes, and the private SetData(int)
 * refills each moved row. Update also applies the decaying left/right button scroll started by
 * SetScrollLR. Initialize and then the public SetData must run before Update can recycle anything.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class BsPVPRewardScrollView : FitsScrollView
{
	private QuestPvpManager pvpManager;

	private QuestPvpRewardPack rewardData;

	private BsGUIPVPWindow.ITEM_TYPE type;

	public float buttonSpeed = 200f;

	public float buttonBrakeRate = 0.2f;

	private int oldCurrentIndex;

	private float buttonNowSpeed;

	private float buttonSign;

	private Transform itemPartsTrf;

	public static int LOAD_NUM_BACK = 2;

	public static int LOAD_NUM_FORWARD = 4;

	/// <summary>
	/// Size of the recycled window for the ranking and score-rank lists: 2 rows behind the current
	/// one, the current row and 4 ahead, so 7 rows.
	/// </summary>
	public static int LOAD_NUM = BsPVPRewardScrollView.LOAD_NUM_BACK + BsPVPRewardScrollView.LOAD_NUM_FORWARD + 1;

	public static int LOAD_NUM_HI_BACK = 3;

	public static int LOAD_NUM_HI_FORWARD = 7;

	/// <summary>
	/// Larger window used only for the rank-up list: 3 + 7 + 1 = 11 rows.
	/// </summary>
	public static int LOAD_NUM_HI = BsPVPRewardScrollView.LOAD_NUM_HI_BACK + BsPVPRewardScrollView.LOAD_NUM_HI_FORWARD + 1;

	/// <summary>
	/// Index of the entry after the latest cleared rank-up reward seen by SetData(int).
	/// SetPositionHi scrolls to it.
	/// </summary>
	private int nextHiScoreIndex;

	/// <summary>
	/// Reuses the grid child named by index, such as "item03" for index 3, and clones itemPartsTrf
	/// only when that child is missing. Passing false to SetParent keeps the clone's local position
	/// and scale instead of its world values.
	/// </summary>
	private void SetItemList(Transform grid, ItemData data, int index)
	{
		Transform transform = grid.Find("item" + index.ToString("D2"));
		if (transform == null)
		{
			transform = UnityEngine.Object.Instantiate(this.itemPartsTrf.gameObject).transform;
			transform.name = "item" + index.ToString("D2");
			transform.position = Vector3.zero;
			transform.localScale = Vector3.one;
			transform.SetParent(grid.transform, false);
		}
		transform.gameObject.SetActive(true);
		transform.Find("mark_usertitle").gameObject.SetActive(data.GetKind() == ItemKind.NICKNAME);
		UILabel component = transform.Find("txt_itemname").GetComponent<UILabel>();
		string text = data.model.GetItemName();
		// Label reads as item name, then "×", then count, such as "name×5".
		text += "×";
		text += data.GetNum().ToString();
		component.text = text;
		ItemIcon.setItemIcon(transform.Find("icon_item"), data.model, null);
	}

	private void SetItem(Transform itemTrf, ItemData data)
	{
		// Fills one item cell like SetItemList, but on a given transform and without creating or
		// naming a child.
		ProjectUtil.findObj(itemTrf, "mark_usertitle").gameObject.SetActive(data.GetKind() == ItemKind.NICKNAME);
		ItemIcon.setItemIcon(ProjectUtil.findObj(itemTrf, "icon_item"), data.model, null);
		UILabel component = itemTrf.Find("txt_itemname").GetComponent<UILabel>();
		string text = data.model.GetItemName();
		text += "×";
		text += data.GetNum().ToString();
		component.text = text;
	}

	private void SetItemSingle(Transform itemTrf, ItemData data, bool isClear)
	{
		// The clear mark follows the caller's flag and is not read from the item data.
		ProjectUtil.findObj(itemTrf, "mark_clear").gameObject.SetActive(isClear);
		ItemIcon.setItemIcon(ProjectUtil.findObj(itemTrf, "ItemIcon"), data.model, null);
		UILabel component = itemTrf.Find("txt_itemname").GetComponent<UILabel>();
		string text = data.model.GetItemName();
		text += "×";
		text += data.GetNum().ToString();
		component.text = text;
	}

	public new void Initialize(Camera inCamera, UIScrollBar inBar)
	{
		base.Initialize(inCamera, inBar);
		// Starts as the ranking list and zeroes the recycling baseline and button speed, so
		// nothing moves until SetData or SetScrollLR run.
		this.type = BsGUIPVPWindow.ITEM_TYPE.RANKING;
		this.oldCurrentIndex = 0;
		this.buttonNowSpeed = 0f;
		this.buttonSign = 1f;
	}

	public new void Update()
	{
		base.Update();
		int num = (this.type != BsGUIPVPWindow.ITEM_TYPE.RANK_UP) ? BsPVPRewardScrollView.LOAD_NUM : BsPVPRewardScrollView.LOAD_NUM_HI;
		// When the list fits inside the window, every row already exists and nothing needs
		// recycling.
		if (this.objs.Count > num)
		{
			int num2 = this.CurrentIndex - this.oldCurrentIndex;
			if (num2 != 0)
			{
				int num3 = 0;
				if (this.type == BsGUIPVPWindow.ITEM_TYPE.RANK_UP)
				{
					// Window start is CurrentIndex minus the back count, clamped at 0. Trace with
					// 20 entries, window 7: moving to index 6 gives start 4 and end 11. At index
					// 18 the end of 25 is clamped to 20 and the start pulled back to 13, so the
					// window stays full.
					num3 = this.CurrentIndex - BsPVPRewardScrollView.LOAD_NUM_HI_BACK;
				}
				else
				{
					num3 = this.CurrentIndex - BsPVPRewardScrollView.LOAD_NUM_BACK;
				}
				if (num3 < 0)
				{
					num3 = 0;
				}
				int num4 = num3 + num;
				if (num4 > this.objs.Count)
				{
					num4 = this.objs.Count;
					num3 = num4 - num;
				}
				List<GameObject> list = new List<GameObject>();
				// Moving forward frees rows below the window start. Moving back frees rows at or
				// past the window end. A freed slot is set to null so it can take a row later.
				if (num2 > 0)
				{
					for (int i = 0; i < this.objs.Count; i++)
					{
						if (i >= num3)
						{
							break;
						}
						if (!(this.objs[i] == null))
						{
							list.Add(this.objs[i]);
							this.objs[i] = null;
						}
					}
				}
				else
				{
					for (int j = this.objs.Count - 1; j >= 0; j--)
					{
						if (j < num4)
						{
							break;
						}
						if (!(this.objs[j] == null))
						{
							list.Add(this.objs[j]);
							this.objs[j] = null;
						}
					}
				}
				// Freed rows go into the empty slots of the new window, each placed at -offset ×
				// slot on y and refilled for that slot. Occupied slots keep their rows.
				for (int k = num3; k < num3 + num; k++)
				{
					if (list.Count <= 0)
					{
						break;
					}
					if (!(this.objs[k] != null))
					{
						this.objs[k] = list[list.Count - 1];
						Vector3 localPosition = Vector3.zero;
						localPosition.y = -this.GetOffset() * (float)k;
						this.objs[k].transform.localPosition = localPosition;
						list.RemoveAt(list.Count - 1);
						this.SetData(k);
					}
				}
				// Recording the index here keeps the same move from being handled twice.
				this.oldCurrentIndex = this.CurrentIndex;
			}
		}
		if (this.touchData != null)
		{
			// A touch cancels any button-driven scroll.
			this.buttonNowSpeed = 0f;
		}
		if (this.buttonNowSpeed > 0f)
		{
			float num5 = this.panel.transform.localPosition.y;
			num5 += this.buttonNowSpeed * this.buttonSign;
			this.SetPosition(num5);
			// Speed decays geometrically. At 200 with a rate of 0.2 it goes 200, 160, 128, ... It
			// stops once it drops below one unit per frame.
			this.buttonNowSpeed -= this.buttonNowSpeed * this.buttonBrakeRate;
			if (this.buttonNowSpeed < 1f)
			{
				this.buttonNowSpeed = 0f;
			}
		}
	}

	public void SetData(QuestPvpManager inPvpManager, QuestPvpRewardPack inRewardData, BsGUIPVPWindow.ITEM_TYPE inType, Transform inBaseTrf, Transform inPartsTrf)
	{
		this.pvpManager = inPvpManager;
		this.rewardData = inRewardData;
		this.type = inType;
		this.itemPartsTrf = inPartsTrf;
		// Clear runs before both indices are reset, and the new rows are added after it.
		this.Clear();
		this.oldCurrentIndex = 0;
		this.CurrentIndex = 0;
		switch (this.type)
		{
		case BsGUIPVPWindow.ITEM_TYPE.RANKING:
			for (int i = 0; i < this.rewardData.rankingRewardList.Count; i++)
			{
				Transform transform = null;
				if (i < BsPVPRewardScrollView.LOAD_NUM)
				{
					transform = UnityEngine.Object.Instantiate(inBaseTrf.gameObject).transform;
					transform.localPosition = Vector3.zero;
					this.Add(transform.gameObject);
					this.SetData(i);
				}
				else
				{
					// Null placeholders keep objs as long as the reward list, so later slots can
					// receive recycled rows.
					this.objs.Add(null);
				}
			}
			break;
		case BsGUIPVPWindow.ITEM_TYPE.RANK:
			for (int j = 0; j < this.rewardData.scoreRankRewardList.Count; j++)
			{
				Transform transform2 = null;
				if (j < BsPVPRewardScrollView.LOAD_NUM)
				{
					transform2 = UnityEngine.Object.Instantiate(inBaseTrf.gameObject).transform;
					transform2.localPosition = Vector3.zero;
					this.Add(transform2.gameObject);
					this.SetData(j);
				}
				else
				{
					this.objs.Add(null);
				}
			}
			break;
		case BsGUIPVPWindow.ITEM_TYPE.RANK_UP:
		{
			// Reset before rows are filled, because SetData(int) advances it while filling rank-up
			// rows.
			this.nextHiScoreIndex = 0;
			for (int k = 0; k < this.rewardData.firstRankRewardList.Count; k++)
			{
				Transform transform3 = null;
				if (k < BsPVPRewardScrollView.LOAD_NUM_HI)
				{
					transform3 = UnityEngine.Object.Instantiate(inBaseTrf.gameObject).transform;
					transform3.localPosition = Vector3.zero;
					this.Add(transform3.gameObject);
					this.SetData(k);
				}
				else
				{
					this.objs.Add(null);
				}
			}
			break;
		}
		}
	}

	/// <summary>
	/// Refreshes every live row in place, for example after manager data changes. Null placeholders
	/// are skipped.
	/// </summary>
	public void AllUpdate()
	{
		if (this.objs == null)
		{
			return;
		}
		for (int i = 0; i < this.objs.Count; i++)
		{
			if (!(this.objs[i] == null))
			{
				this.SetData(i);
			}
		}
	}

	private void SetData(int index)
	{
		// Out-of-range indexes and empty placeholder slots are ignored.
		if (this.objs.Count <= index)
		{
			return;
		}
		if (this.objs[index] == null)
		{
			return;
		}
		Transform transform = this.objs[index].transform;
		switch (this.type)
		{
		case BsGUIPVPWindow.ITEM_TYPE.RANKING:
		{
			QuestPvpReward questPvpReward = this.rewardData.rankingRewardList[index];
			transform.gameObject.SetActive(true);
			UILabel component = transform.Find("txt_title").GetComponent<UILabel>();
			string text = "ランク";
			// Shows one place when both bounds match, otherwise a range. With rangeHigh 4 and
			// rangeLow 10 the title reads "ランク4位～10位".
			if (questPvpReward.rangeHigh == questPvpReward.rangeLow)
			{
				text = text + questPvpReward.rangeHigh.ToString() + "位";
			}
			else
			{
				text = text + questPvpReward.rangeHigh.ToString() + "位";
				text += "～";
				text = text + questPvpReward.rangeLow.ToString() + "位";
			}
			component.text = text;
			Transform transform2 = transform.Find("Grid");
			// Every grid cell is hidden first, and only cells for this entry's items are shown
			// again. Cells left over from an entry with more items stay hidden.
			foreach (Transform transform3 in transform2)
			{
				transform3.gameObject.SetActive(false);
			}
			for (int i = 0; i < questPvpReward.itemList.Count; i++)
			{
				this.SetItemList(transform2, questPvpReward.itemList[i], i);
			}
			transform2.GetComponent<UIGrid>().Reposition();
			break;
		}
		case BsGUIPVPWindow.ITEM_TYPE.RANK:
		{
			QuestPvpReward questPvpReward2 = this.rewardData.scoreRankRewardList[index];
			QuestPvpUserDataMine mineInfo = this.pvpManager.getMineInfo();
			transform.gameObject.SetActive(true);
			UILabel component2 = transform.Find("txt_title").GetComponent<UILabel>();
			QuestPvpUserData.Rank rangeRank = questPvpReward2.rangeRank;
			string str = string.Empty;
			int num = 0;
			switch (rangeRank)
			{
			case QuestPvpUserData.Rank.D3:
			case QuestPvpUserData.Rank.D2:
			case QuestPvpUserData.Rank.D1:
				// Within each group of three ranks, the numeral is 3 minus the rank's offset from
				// the group base (0, 3, 6, 9 or 12). A rank cast to 7 in the third group gives 3 -
				// (7 - 6) = 2, so Ⅱ. A result outside 1..3 adds no numeral.
				num = 3 - (int)rangeRank;
				str = "ブロンズ";
				break;
			case QuestPvpUserData.Rank.C3:
			case QuestPvpUserData.Rank.C2:
			case QuestPvpUserData.Rank.C1:
				num = 3 - ((int)rangeRank - 3);
				str = "シルバー";
				break;
			case QuestPvpUserData.Rank.B3:
			case QuestPvpUserData.Rank.B2:
			case QuestPvpUserData.Rank.B1:
				num = 3 - ((int)rangeRank - 6);
				str = "ゴールド";
				break;
			case QuestPvpUserData.Rank.A3:
			case QuestPvpUserData.Rank.A2:
			case QuestPvpUserData.Rank.A1:
				num = 3 - ((int)rangeRank - 9);
				str = "プラチナ";
				break;
			case QuestPvpUserData.Rank.S3:
			case QuestPvpUserData.Rank.S2:
			case QuestPvpUserData.Rank.S1:
				num = 3 - ((int)rangeRank - 12);
				str = "レジェンド";
				break;
			}
			switch (num)
			{
			case 1:
				str += "Ⅰ";
				break;
			case 2:
				str += "Ⅱ";
				break;
			case 3:
				str += "Ⅲ";
				break;
			}
			str += "(必要ポイント";
			// The points shown come from the manager's border table, looked up by this row's rank.
			long num2 = this.pvpManager.getScoreRankBorder()[rangeRank];
			str += num2.ToString();
			str += ")";
			component2.text = str;
			Transform transform4 = transform.Find("Grid");
			foreach (Transform transform5 in transform4)
			{
				transform5.gameObject.SetActive(false);
			}
			for (int j = 0; j < questPvpReward2.itemList.Count; j++)
			{
				this.SetItemList(transform4, questPvpReward2.itemList[j], j);
			}
			transform4.GetComponent<UIGrid>().Reposition();
			break;
		}
		case BsGUIPVPWindow.ITEM_TYPE.RANK_UP:
		{
			QuestPvpReward questPvpReward3 = this.rewardData.firstRankRewardList[index];
			QuestPvpUserDataMine mineInfo2 = this.pvpManager.getMineInfo();
			transform.gameObject.SetActive(true);
			UILabel component3 = transform.Find("txt_title").GetComponent<UILabel>();
			QuestPvpUserData.Rank rangeRank2 = questPvpReward3.rangeRank;
			string str2 = string.Empty;
			int num3 = 0;
			switch (rangeRank2)
			{
			case QuestPvpUserData.Rank.D3:
			case QuestPvpUserData.Rank.D2:
			case QuestPvpUserData.Rank.D1:
				num3 = 3 - (int)rangeRank2;
				str2 = "ブロンズ";
				break;
			case QuestPvpUserData.Rank.C3:
			case QuestPvpUserData.Rank.C2:
			case QuestPvpUserData.Rank.C1:
				num3 = 3 - ((int)rangeRank2 - 3);
				str2 = "シルバー";
				break;
			case QuestPvpUserData.Rank.B3:
			case QuestPvpUserData.Rank.B2:
			case QuestPvpUserData.Rank.B1:
				num3 = 3 - ((int)rangeRank2 - 6);
				str2 = "ゴールド";
				break;
			case QuestPvpUserData.Rank.A3:
			case QuestPvpUserData.Rank.A2:
			case QuestPvpUserData.Rank.A1:
				num3 = 3 - ((int)rangeRank2 - 9);
				str2 = "プラチナ";
				break;
			case QuestPvpUserData.Rank.S3:
			case QuestPvpUserData.Rank.S2:
			case QuestPvpUserData.Rank.S1:
				num3 = 3 - ((int)rangeRank2 - 12);
				str2 = "レジェンド";
				break;
			}
			switch (num3)
			{
			case 1:
				str2 += "Ⅰ";
				break;
			case 2:
				str2 += "Ⅱ";
				break;
			case 3:
				str2 += "Ⅲ";
				break;
			}
			str2 += " 達成報酬";
			component3.text = str2;
			if (questPvpReward3.itemList.Count > 0)
			{
				// A row counts as cleared when its rank compares at or below the rank whose
				// first-rank reward was already sent. Because only filled rows reach this line,
				// nextHiScoreIndex reflects the loaded rows only.
				bool flag = rangeRank2 <= this.pvpManager.GetSendFirstRankRewardRank();
				if (flag && index + 1 < this.rewardData.firstRankRewardList.Count)
				{
					this.nextHiScoreIndex = index + 1;
				}
				// Only the first item of a rank-up reward is shown.
				this.SetItemSingle(transform, questPvpReward3.itemList[0], flag);
			}
			break;
		}
		}
	}

	/// <summary>
	/// Restarts the glide at full buttonSpeed each press. Left adds to the panel's y and right
	/// subtracts, and Update applies and decays the speed.
	/// </summary>
	public void SetScrollLR(bool isL)
	{
		this.buttonNowSpeed = this.buttonSpeed;
		this.buttonSign = ((!isL) ? -1f : 1f);
	}

	public override void CalcActiveObjNum()
	{
		switch (this.type)
		{
		case BsGUIPVPWindow.ITEM_TYPE.RANKING:
			if (this.rewardData == null)
			{
				break;
			}
			if (this.rewardData.rankingRewardList != null)
			{
				this.activeObjNum = this.rewardData.rankingRewardList.Count;
				if (this.bar != null)
				{
					// The bar handle covers one entry's share of the list. 20 entries give 0.05.
					// With no reward data, activeObjNum keeps its previous value.
					this.bar.barSize = 1f / this.activeObjNum;
				}
			}
			break;
		case BsGUIPVPWindow.ITEM_TYPE.RANK:
			if (this.rewardData == null)
			{
				break;
			}
			if (this.rewardData.scoreRankRewardList != null)
			{
				this.activeObjNum = this.rewardData.scoreRankRewardList.Count;
				if (this.bar != null)
				{
					this.bar.barSize = 1f / this.activeObjNum;
				}
			}
			break;
		case BsGUIPVPWindow.ITEM_TYPE.RANK_UP:
			if (this.rewardData == null)
			{
				break;
			}
			if (this.rewardData.firstRankRewardList != null)
			{
				this.activeObjNum = this.rewardData.firstRankRewardList.Count;
				if (this.bar != null)
				{
					this.bar.barSize = 1f / this.activeObjNum;
				}
			}
			break;
		}
	}

	/// <summary>
	/// Jumps to the entry after the latest cleared rank-up reward, or 0 if none was cleared.
	/// </summary>
	public void SetPositionHi()
	{
		this.SetPositionIndex(this.nextHiScoreIndex);
	}
}
