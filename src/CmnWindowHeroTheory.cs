/*
 * Shows a window with two tabs for limited items: Limit groups still-enabled items by how many
 * months ahead they fall and also shows the held count of item 100001, while History lists up to
 * six disabled items with their dates. Update drives a phase counter. Phase 0 requests the list
 * from DataManager, phase 1 waits until DataManager stops updating and then stores the list and
 * shows the Limit tab, and phase 2 calls ClickClose whenever CmnWindow reports closing. ResetLimit
 * and ResetHistory zero and hide the labels before a tab fills them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class CmnWindowHeroTheory : ProjectBehaviour
{

	[SerializeField] private Transform mWindow;
	[SerializeField] private UIButton mHistoryBtn;
	[SerializeField] private UIButton mLimitBtn;
	[SerializeField] private UIButton mCloseBtn;


	public override void Initialize(){}

	/// <summary>
	/// 0 means request, 1 means wait for data, 2 means watch for closing; Start sets it to 0.
	/// </summary>
	private int phase;
	/// <summary>
	/// Captured once in Start, so the month buckets in showLimit are measured from the time the
	/// window opened.
	/// </summary>
	private DateTime nowTime;
	/// <summary>
	/// Replaced in phase 1 by the DataManager result, which both tabs check for null.
	/// </summary>
	private List<UserLimitItem> heroTheoryList = new List<UserLimitItem>();

	private void Start()
	{
		// Zeroes and hides the Limit labels so that nothing stale shows before the data arrives.
		ResetLimit(false);
		EventDelegate.Add(mCloseBtn.onClick, ClickClose);
		EventDelegate.Add(mLimitBtn.onClick, ClicklLimit);
		EventDelegate.Add(mHistoryBtn.onClick, ClickHistory);
		this.phase = 0;
		heroTheoryList.Clear();
		nowTime = TimeManager.Now;
	}

	private void Update ()
	{
		switch (phase)
		{
		case 0:
			//リストを取ってくる
			DataManager.GetInstance().RequestGetUserLimitItem();
			ResetLimit(false);
			this.phase++;
			CmnWindow.GetInstance().isClose();
			break;
		case 1:
			// The window stays in phase 1, frame after frame, until DataManager is no longer
			// updating.
			if (!DataManager.IsUpdating())
			{
				//リストを取得
				heroTheoryList = DataManager.GetInstance().GetUserLimitItemList();
				//ここから処理開始
				showLimit();
				this.phase++;
			}
			CmnWindow.GetInstance().isClose();
			break;
		case 2:
			if(CmnWindow.GetInstance().isClose())
			{
				ClickClose();
			}
			break;
		default:
			CmnWindow.GetInstance().isClose();
			break;
		}
	}
	private void ClickClose()
	{
		
		// Only a call made while the step is LIVE switches it to FINISH and plays the sound, so
		// repeated calls from phase 2 have no further effect.
		if ( CmnWindow.GetInstance().mWindowHeroTheoryStep == CmnWindow.INFO_OPEN_STEP.LIVE )
		{
			CmnWindow.GetInstance().mWindowHeroTheoryStep = CmnWindow.INFO_OPEN_STEP.FINISH;
			SoundManager.Play("srb_se_cancel", false, null, false);
		}
	}
	private void ClicklLimit()
	{
		SoundManager.Play("srb_se_click", false, null, false);
		showLimit();
	}
	private void showLimit()
	{
		// The tab being shown has its own button disabled and the other one enabled.
		mHistoryBtn.isEnabled = true;
		mLimitBtn.isEnabled = false;
		ResetLimit(true);
		Transform limitObj = mWindow.Find("Limit_ALL");
		limitObj.gameObject.SetActive(true);
		mWindow.Find("History_ALL").gameObject.SetActive(false);
		// Shows "0" when the user holds none of item 100001.
		limitObj.Find("right_All").Find("base_item").Find("num_item").GetComponent<UILabel>().text = DataManager.GetUserItem(100001) != null ? DataManager.GetUserItem(100001).num.ToString() : "0";
		limitObj.Find("right_All").Find("base_item").Find("num_item").gameObject.SetActive(true);
		if (heroTheoryList == null)
		{
			return;
		}
		foreach (UserLimitItem data in heroTheoryList)
		{
			if(data.enable)
			{
				// Compares months only, ignoring years and days, and wraps negative results by 12.
				// For example, now November (11) and limit February (2) gives 2 - 11 = -9, then
				// +12 = 3, so List_03. A result of 0 or above 6 falls to default and is not shown.
				int month = data.limitTime.Month - nowTime.Month;
				if(month < 0){
					month += 12;
				}
				switch (month)
				{
				case 1:
					// Each item overwrites its bucket label, so with two items in the same month
					// the later one's count is what remains. Bucket 1 is also mirrored into the
					// right-hand New label.
					limitObj.Find("List_01").Find("null_point01").GetComponent<UILabel>().text = data.num.ToString();
					limitObj.Find("right_All").Find("base_info").Find("null_point_New").GetComponent<UILabel>().text = data.num.ToString();
					break;
				case 2:
					limitObj.Find("List_02").Find("null_point02").GetComponent<UILabel>().text = data.num.ToString();
					break;
				case 3:
					limitObj.Find("List_03").Find("null_point03").GetComponent<UILabel>().text = data.num.ToString();
					break;
				case 4:
					limitObj.Find("List_04").Find("null_point04").GetComponent<UILabel>().text = data.num.ToString();
					break;
				case 5:
					limitObj.Find("List_05").Find("null_point05").GetComponent<UILabel>().text = data.num.ToString();
					break;
				case 6:
					limitObj.Find("List_06").Find("null_point06").GetComponent<UILabel>().text = data.num.ToString();
					break;
				default:
					break;
				}
			}
		}
	}

	private void ClickHistory()
	{
		SoundManager.Play("srb_se_click", false, null, false);
		mHistoryBtn.isEnabled = false;
		mLimitBtn.isEnabled = true;
		ResetHistory(false);
		mWindow.Find("Limit_ALL").gameObject.SetActive(false);
		Transform historyObj = mWindow.Find("History_ALL");
		historyObj.gameObject.SetActive(true);
		// Collects the disabled items, keeping the list's order.
		List<UserLimitItem> userLimitItem = new List<UserLimitItem>();
		if(heroTheoryList == null)
		{
			return;
		}
		foreach(UserLimitItem data in heroTheoryList)
		{
			if(!data.enable)
			{
				userLimitItem.Add(data);
			}
		}

		// With up to six items, rows fill from List_0N down to List_01. With 3 items, item 0 goes
		// to List_03 and item 2 to List_01, so the last item is at the top.
		if (userLimitItem.Count <=6)
		{
			for (int i = 1; i <= userLimitItem.Count; i++)
			{
				string targetListNo = "List_0" + (userLimitItem.Count - i + 1).ToString();
				string targetNo = "null_point0" + (userLimitItem.Count - i + 1).ToString();
				historyObj.Find(targetListNo).Find(targetNo).gameObject.SetActive(true);
				historyObj.Find(targetListNo).Find(targetNo).GetComponent<UILabel>().text = userLimitItem[i - 1].num.ToString();
				historyObj.Find(targetListNo).Find("txt_Title").gameObject.SetActive(true);
				historyObj.Find(targetListNo).Find("txt_Title").GetComponent<UILabel>().text = userLimitItem[i - 1].limitTime.ToString("yyyy/MM/dd");
			}
		}
		else
		{
			// With more than six items, only the last six are shown. With 10 items, index 4 goes
			// to List_06 and index 9 to List_01, matching the ordering above.
			for (int i = 0; i < 6; i++)
			{
				string targetListNo = "List_0" + (6 - i).ToString();
				string targetNo = "null_point0" + (6 - i).ToString();
				historyObj.Find(targetListNo).Find(targetNo).gameObject.SetActive(true);
				historyObj.Find(targetListNo).Find(targetNo).GetComponent<UILabel>().text = userLimitItem[userLimitItem.Count - (6 - i)].num.ToString();
				historyObj.Find(targetListNo).Find("txt_Title").gameObject.SetActive(true);
				historyObj.Find(targetListNo).Find("txt_Title").GetComponent<UILabel>().text = userLimitItem[userLimitItem.Count - (6 - i)].limitTime.ToString("yyyy/MM/dd");
			}
		}
	}

	/// <summary>
	/// Text is always reset to "0", while flag sets visibility. It is false in Start and in phase 0
	/// to hide the labels, and true in showLimit before the labels are filled.
	/// </summary>
	private void ResetLimit(bool flag)
	{
		Transform limitObj = mWindow.Find("Limit_ALL");
		limitObj.Find("List_01").Find("null_point01").GetComponent<UILabel>().text = "0";
		limitObj.Find("List_02").Find("null_point02").GetComponent<UILabel>().text = "0";
		limitObj.Find("List_03").Find("null_point03").GetComponent<UILabel>().text = "0";
		limitObj.Find("List_04").Find("null_point04").GetComponent<UILabel>().text = "0";
		limitObj.Find("List_05").Find("null_point05").GetComponent<UILabel>().text = "0";
		limitObj.Find("List_06").Find("null_point06").GetComponent<UILabel>().text = "0";
		limitObj.Find("right_All").Find("base_info").Find("null_point_New").GetComponent<UILabel>().text = "0";
		limitObj.Find("right_All").Find("base_item").Find("num_item").GetComponent<UILabel>().text = "0";
		limitObj.Find("List_01").Find("null_point01").gameObject.SetActive(flag);
		limitObj.Find("List_02").Find("null_point02").gameObject.SetActive(flag);
		limitObj.Find("List_03").Find("null_point03").gameObject.SetActive(flag);
		limitObj.Find("List_04").Find("null_point04").gameObject.SetActive(flag);
		limitObj.Find("List_05").Find("null_point05").gameObject.SetActive(flag);
		limitObj.Find("List_06").Find("null_point06").gameObject.SetActive(flag);
		limitObj.Find("right_All").Find("base_info").Find("null_point_New").gameObject.SetActive(flag);
		limitObj.Find("right_All").Find("base_item").Find("num_item").gameObject.SetActive(flag);

	}
	/// <summary>
	/// Titles are hidden too, and the fill loops activate only the rows they write, so unused rows
	/// stay hidden.
	/// </summary>
	private void ResetHistory(bool flag)
	{
		Transform historyObj = mWindow.Find("History_ALL");
		historyObj.Find("List_01").Find("null_point01").GetComponent<UILabel>().text = "0";
		historyObj.Find("List_02").Find("null_point02").GetComponent<UILabel>().text = "0";
		historyObj.Find("List_03").Find("null_point03").GetComponent<UILabel>().text = "0";
		historyObj.Find("List_04").Find("null_point04").GetComponent<UILabel>().text = "0";
		historyObj.Find("List_05").Find("null_point05").GetComponent<UILabel>().text = "0";
		historyObj.Find("List_06").Find("null_point06").GetComponent<UILabel>().text = "0";
		historyObj.Find("List_01").Find("null_point01").gameObject.SetActive(flag);
		historyObj.Find("List_02").Find("null_point02").gameObject.SetActive(flag);
		historyObj.Find("List_03").Find("null_point03").gameObject.SetActive(flag);
		historyObj.Find("List_04").Find("null_point04").gameObject.SetActive(flag);
		historyObj.Find("List_05").Find("null_point05").gameObject.SetActive(flag);
		historyObj.Find("List_06").Find("null_point06").gameObject.SetActive(flag);
		historyObj.Find("List_01").Find("txt_Title").gameObject.SetActive(flag);
		historyObj.Find("List_02").Find("txt_Title").gameObject.SetActive(flag);
		historyObj.Find("List_03").Find("txt_Title").gameObject.SetActive(flag);
		historyObj.Find("List_04").Find("txt_Title").gameObject.SetActive(flag);
		historyObj.Find("List_05").Find("txt_Title").gameObject.SetActive(flag);
		historyObj.Find("List_06").Find("txt_Title").gameObject.SetActive(flag);
	}
}
