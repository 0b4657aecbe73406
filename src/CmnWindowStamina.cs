/*
 * Lets the player choose how many stamina items to use, with a slider and plus, minus, max and min
 * buttons. The count is then passed to CmnWindow's use-confirmation window. ItemID must be set and
 * SetUseStaminaInfo called first: it computes the recovery per use, the largest count mMaxNum and
 * the slider step. After that, Update derives mNumUse from the slider each frame, enables or
 * disables the buttons, and shows stamina before and after, capped at 999. Item 20002 is counted
 * in steps of five, each step recovering the full maximum stamina; other items count one by one.
 * Closing is signalled through CmnWindow's mWindowStaminaStep.
 */
using UnityEngine;

public class CmnWindowStamina : ProjectBehaviour
{
	//フィールド値======================================
	[SerializeField]
	private GameObject mWindow;
	//ウィンドウ
	[SerializeField]
	private Transform mWindowItem;
	//アイテム表示ウィンドウ
	[SerializeField]
	private Transform mBaseItem;
	//アイテム情報表示
	[SerializeField]
	private UIButton mYesBtn;
	//Yesボタン
	[SerializeField]
	private UIButton mNoBtn;
	//Noボタン
	[SerializeField]
	private UISlider mSlideBar;
	//上昇値変動バー
	private float mSlideMinUnit;
	//１上昇時のバー変動量

	//マイナスボタン
	[SerializeField]
	private UIButton mBtnMinus;
	//プラスボタン
	[SerializeField]
	private UIButton mBtnPlus;
	//最大ボタン
	[SerializeField]
	private UIButton mBtnMax;
	//最小ボタン
	[SerializeField]
	private UIButton mBtnMin;

	/// <summary>
	/// Write-only. It must be set before SetUseStaminaInfo, which reads it for every lookup.
	/// </summary>
	public int ItemID
	{
		set
		{
			mItemId = value;
		}
	}
	private int mItemId;
	/// <summary>
	/// Largest selectable count, accumulated in SetUseStaminaInfo. Update and the button handlers
	/// compare mNumUse against it.
	/// </summary>
	private int mMaxNum;
	//上昇最大量を量る値
	private int mRecoverNum;
	//1回の回復量
	private int mNumUse = 1;


	//プロパティ========================================
	//メソッド==========================================

	//-----------------------------
	//! 初期化.
	//-----------------------------
	public override void Initialize()
	{

	}

	//-----------------------------
	//! Unityスクリプト Start処理.
	//-----------------------------
	private void Start()
	{
		EventDelegate.Add(mYesBtn.onClick, ClickYes);
		EventDelegate.Add(mNoBtn.onClick, ClickNo);

		EventDelegate.Add(mBtnPlus.onClick, ClickPlus);
		EventDelegate.Add(mBtnMinus.onClick, ClickMinus);
		EventDelegate.Add(mBtnMax.onClick, ClickMax);
		EventDelegate.Add(mBtnMin.onClick, ClickMin);
	}

	private void Update()
	{

		// A close request from CmnWindow acts like the No button.
		if (CmnWindow.GetInstance().isClose())
		{
			ClickNo();
		}
	
		if (mItemId == 20002) // 英霊石で回復なら
		{
			// The stamina cap check runs only when a single step of five is the most that can be
			// chosen.
			if (mMaxNum == 5)  // すでにスタミナが999なら
			{
				if (DataManager.GetUserData().getStaminaInfo().stamina == 999)
				{
					mYesBtn.isEnabled = false;
					ProjectUtil.findObj(mYesBtn.transform, "txt_staminaover").gameObject.SetActive(true);
					ProjectUtil.findObj(mYesBtn.transform, "txt_staminaover").GetComponent<UILabel>().text = "スタミナが上限に\n達しています";
				}
				else
				{
					mYesBtn.isEnabled = true;
					ProjectUtil.findObj(mYesBtn.transform, "txt_staminaover").gameObject.SetActive( false );
				}


				// Runs after the cap test, so when both conditions hold the shortage message
				// replaces the cap message.
				if (DataManager.GetUserItem(20002).num < mMaxNum)
				{
					mYesBtn.isEnabled = false;
					ProjectUtil.findObj(mYesBtn.transform, "txt_staminaover").gameObject.SetActive(true);
					ProjectUtil.findObj(mYesBtn.transform, "txt_staminaover").GetComponent<UILabel>().text = "英霊石が足りません";
				}
			}

			// Minus and min are disabled at the lowest count, which is five for this item.
			if (mNumUse == 0 || mNumUse == 5 )
			{
				mBtnMinus.isEnabled = false;
				mBtnMin.isEnabled = false;
			}
			else
			{
				mBtnMinus.isEnabled = true;
				mBtnMin.isEnabled = true;
			}
		}
		else // 通常アイテムなら
		{
			// For other items, the cap check runs only when one use is the most that can be
			// chosen.
			if (mMaxNum == 1)
			{
				if (DataManager.GetUserData().getStaminaInfo().stamina == 999)
				{
					mYesBtn.isEnabled = false;
					ProjectUtil.findObj(mYesBtn.transform, "txt_staminaover").gameObject.SetActive(true);
				}
				else
				{
					mYesBtn.isEnabled = true;
					ProjectUtil.findObj(mYesBtn.transform, "txt_staminaover").gameObject.SetActive(false);
				}
			}
			if (mNumUse == 0 || mNumUse == 1)
			{
				mBtnMinus.isEnabled = false;
				mBtnMin.isEnabled = false;
			}
			else
			{
				mBtnMinus.isEnabled = true;
				mBtnMin.isEnabled = true;
			}
		}

		// Plus and max are disabled once the count reaches mMaxNum.
		if (mMaxNum == mNumUse)
		{
			mBtnPlus.isEnabled = false;
			mBtnMax.isEnabled = false;
		}
		else
		{
			mBtnPlus.isEnabled = true;
			mBtnMax.isEnabled = true;
		}


		// The slider value is turned into a count in steps of five. For example, with mMaxNum 20
		// the step is 0.25, so slider 0.5 gives round(2) * 5 = 10. Values below one step snap back
		// to one step.
		if (mItemId == 20002) // 英霊石による計算
		{
			if (mSlideBar.value >= 1)
			{
				mNumUse = mMaxNum;
			}
			else if (mSlideBar.value < mSlideMinUnit)
			{
				mNumUse = 5;
				mSlideBar.value = mSlideMinUnit;
			}
			else
			{
				mNumUse = (int)Mathf.Round(mSlideBar.value / mSlideMinUnit)*5;
			}
		}
		else // 通常計算
		{
			// Counts are single here. For example, with mMaxNum 4 the step is 0.25, so slider 0.6
			// gives round(2.4) = 2.
			if (mSlideBar.value >= 1)
			{
				mNumUse = mMaxNum;
			}
			else if (mSlideBar.value < mSlideMinUnit)
			{
				mNumUse = 1;
				mSlideBar.value = mSlideMinUnit;
					}
				else
				{
					mNumUse = (int)Mathf.Round(mSlideBar.value / mSlideMinUnit);
				}
		}


		// 最終使用数の反映
		mWindowItem.Find("item_change").Find("num_change").GetComponent<UILabel>().text = mNumUse.ToString();
		// 現在表示されているスタミナと回復量の反映
		mWindowItem.Find("base_stamina").Find("num_puls_before").GetComponent<UILabel>().text = DataManager.GetUserData().getStaminaInfo().stamina.ToString();
		mWindowItem.Find("base_stamina").Find("num_have_before").GetComponent<UILabel>().text = DataManager.GetUserData().getStaminaInfo().max.ToString();
		int staminaAfter = 0;
		// For item 20002 each group of five recovers mRecoverNum. For example, stamina 100 with
		// max 120 and 10 stones gives 100 + 120 * 2 = 340.
		if(  mItemId == 20002 )
		{ staminaAfter = DataManager.GetUserData().getStaminaInfo().stamina + (mRecoverNum * (mNumUse / 5)); }
		else
		{ staminaAfter = DataManager.GetUserData().getStaminaInfo().stamina + (mRecoverNum * mNumUse); }

		 // The after-value shown is capped at 999.
		 if ( staminaAfter >= 999 )
		{ staminaAfter = 999; }
		mWindowItem.Find("base_stamina").Find("num_puls_after").GetComponent<UILabel>().text = staminaAfter.ToString();
		mWindowItem.Find("base_stamina").Find("num_have_after").GetComponent<UILabel>().text = DataManager.GetUserData().getStaminaInfo().max.ToString();
	}



	public void SetUseStaminaInfo()
	{
		//アイテムアイコンを表示
		ItemIcon.setItemIcon(mBaseItem.Find("img_item"), ItemUtil.GetItemModel(mItemId), null);
		//表示している所持数を現在の所持数で上書き
		mBaseItem.Find("num_item").GetComponent<UILabel>().text = DataManager.GetUserItem(mItemId).num.ToString() + "個";
		// Item 20002 recovers the full maximum stamina per step, and its count starts at five.
		if (mItemId == 20002)  // 英霊石で回復する場合
		{
			mRecoverNum = DataManager.GetUserData().getStaminaInfo().max;
			ProjectUtil.findObj(mWindow.transform, "txt_eireisekiinfo").gameObject.SetActive(true);
			mNumUse = 5;
		}
		else
		{
			ItemStamina model = ItemUtil.GetItemModel(mItemId) as ItemStamina;
			// A staminaVal of zero is treated as a full recovery, using the maximum stamina
			// instead.
			if (model.staminaVal == 0) // 超回復薬なら
			{
				mRecoverNum = DataManager.GetUserData().getStaminaInfo().max;
				//このままでは計算が狂うので一旦最大値を入れる
			}
			else
			{
				mRecoverNum = model.staminaVal;
			}
			ProjectUtil.findObj(mWindow.transform, "txt_eireisekiinfo").gameObject.SetActive(false);
			mNumUse = 1;
		}






		//以下、バーの調整時に必要な値を算出
		if (mItemId == 20002) //　英霊石回復の場合
		{
			// With mMaxNum at zero, this starts it at five. Each further step is added only while
			// the stamina before it stays below 999 and enough stones remain. For example, stamina
			// 100, max 300 and 12 stones: step 1 gives 400 and mMaxNum becomes 10; step 2 gives
			// 700, but 15 is more than 12, so mMaxNum stays 10.
			mMaxNum += 5; // 一応初期値を５に
			//ここから最大使用数を算出
			//アイテムの個数を加算
			for (int i = 1; i <= (DataManager.GetUserItem(mItemId).num / 5); ++i)
			{
				int test = DataManager.GetUserData().getStaminaInfo().stamina + (mRecoverNum * i);
				if (test >= 999) { break; }
				if (mMaxNum + 5 <= DataManager.GetUserItem(mItemId).num)
				{
					mMaxNum += 5;
				}
			}
		}
		else //　通常計算
		{
			// Counts uses until one reaches 999, and that last use is included. For example,
			// stamina 900, recovery 50 and 5 items: use 1 gives 950, use 2 gives 1000, so mMaxNum
			// is 2.
			for (int i = 1; i <= DataManager.GetUserItem(mItemId).num; ++i)
			{
				int test = DataManager.GetUserData().getStaminaInfo().stamina + (mRecoverNum * i);
				mMaxNum++;
				if (test >= 999)
				{
					break;
				}
			}
		}

		// One slider unit per count. For item 20002 one unit covers five. For example, mMaxNum 20
		// gives 0.05 * 5 = 0.25.
		mSlideMinUnit = 1.0f / mMaxNum;// バーの１当たりの値を算出
		if (mItemId == 20002)
		{ mSlideMinUnit = mSlideMinUnit * 5; }// 英霊石なら補正を掛ける

		// The slider starts at one step, which matches the starting count of one, or five for item
		// 20002.
		mSlideBar.value = mSlideMinUnit;

		if (mItemId == 20002)
		{
			mWindow.transform.Find("txt_info").GetComponent<UILabel>().text = "英霊石をいくつ使用して\nスタミナを回復しますか？";
		}
		else
		{
			mWindow.transform.Find("txt_info").GetComponent<UILabel>().text = "スタミナ回復薬をいくつ使用して\nスタミナを回復しますか？";
		}

	}
	//===================================================
	//ボタンコールバック系==============================

	public void CloseWindow()
	{
		// Sets FINISH whatever the current step, unlike ClickNo, which requires LIVE.
		CmnWindow.GetInstance().mWindowStaminaStep = CmnWindow.INFO_OPEN_STEP.FINISH;
	}

	private void ClickYes()
	{
		if (CmnWindow.GetInstance().mWindowStaminaStep == CmnWindow.INFO_OPEN_STEP.LIVE)
		{
			CmnWindow.GetInstance().mWindowStaminaStep = CmnWindow.INFO_OPEN_STEP.FINISH;
			SoundManager.Play("srb_se_decide");

			// The chosen count and the number owned are passed on to the confirmation window that
			// performs the use.
			CmnWindow.GetInstance().SetCmnWindowUseOpen(true, mItemId, DataManager.GetUserItem(mItemId).num, mNumUse, "確認", "以下のアイテムを使用して\nスタミナを回復します" ,true);
		}
	}

	private void ClickNo()
	{
		if (CmnWindow.GetInstance().mWindowStaminaStep == CmnWindow.INFO_OPEN_STEP.LIVE)
		{
			CmnWindow.GetInstance().mWindowStaminaStep = CmnWindow.INFO_OPEN_STEP.FINISH;
			SoundManager.Play("srb_se_cancel");
		}
	}

	private void ClickPlus()
	{
		// The slider is moved to match the new count, so the next Update derives the same count
		// from it.
		if (mNumUse < mMaxNum)
		{
			if (mItemId == 20002)
			{
				mNumUse+=5;
				mSlideBar.value = mSlideMinUnit * (mNumUse/5);
			}
			else
			{
				mNumUse++;
				mSlideBar.value = mSlideMinUnit * mNumUse;
			}
			SoundManager.Play("srb_se_click");
		}
	}


	private void ClickMinus()
	{
		if (mNumUse > 0)
		{
			if (mItemId == 20002)
			{
				mNumUse-=5;
				mSlideBar.value = mSlideMinUnit * (mNumUse/5);
			}
			else
			{
				mNumUse--;
				mSlideBar.value = mSlideMinUnit * mNumUse;
			}

		}
		SoundManager.Play("srb_se_click");
	}

	private void ClickMax()
	{
		// Slider value 1 makes Update set the count to mMaxNum as well.
		mNumUse = mMaxNum;
		mSlideBar.value = 1f;
		SoundManager.Play("srb_se_click");
	}

	private void ClickMin()
	{
		// Resets to the lowest count and one slider step, matching the starting values from
		// SetUseStaminaInfo.
		if (mItemId == 20002) { mNumUse = 5; }
		else { mNumUse = 1; }
		mSlideBar.value = mSlideMinUnit;
		SoundManager.Play("srb_se_click");
	}

}
