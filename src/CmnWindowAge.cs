/*
 * Drives a modal age-check window as a small per-frame state machine: mShowType picks the flow and
 * mSceneCnt the step within it. Start looks up the six content pages under mWindowSelf, hides them
 * and wires the three buttons. ClickOK and ClickChange only advance mSceneCnt, and Update, running
 * every frame, shows the pages and buttons for the current step. The final step of most flows
 * reports completion by setting CmnWindow's mWindowAgeStep to FINISH, and closing does the same.
 * InitWindow must run after Start and before each reuse, so the flow restarts from step 0 with
 * every page hidden.
 */
using UnityEngine;
using System;

public class CmnWindowAge : ProjectBehaviour
{
	// ウインドウタイプ
	public enum TYPE
	{
		FIRST_BUY,	// 初回購入-年齢確認
		LIMITOVER,	// 年齢オーバー
		CHANGE_AGE,	// 年齢変更
		CANIPOD,	// アニポットへのサインイン
        DEBUG,      // デバッグ用
		MAX,
	};

	// 初回購入時の年齢確認
	[SerializeField] private UIButton mCloseBtn;
	[SerializeField] private UIButton mOkBtn;
	[SerializeField] private UIButton mChangeBtn;
    [SerializeField] private GameObject mWindowSelf;

    private GameObject mPageFirst01;
    private GameObject mPageFirst02;
	private GameObject mPageAgeDram;
    private GameObject mPageError;
	private GameObject mPageChange01;
	private GameObject mPageChange02;

    /// <summary>
    /// Current step within the flow, raised by ClickOK, ClickChange and Update's final steps, which
    /// push it past the last case so that completion runs only once.
    /// </summary>
    public int mSceneCnt;
	public TYPE mShowType;

	public override void Initialize(){
	}

	void Start(){
        // The page fields are assigned only here, so InitWindow and Update depend on Start having
        // run first.
        mPageFirst01 = ProjectUtil.findObj (mWindowSelf.transform, "contents_first_01").gameObject;
		mPageFirst02 = ProjectUtil.findObj (mWindowSelf.transform, "contents_first_02").gameObject;
        mPageAgeDram = ProjectUtil.findObj (mWindowSelf.transform, "contents_age_dram").gameObject;
        mPageError = ProjectUtil.findObj (mWindowSelf.transform, "contents_error").gameObject;
		mPageChange01 = ProjectUtil.findObj (mWindowSelf.transform, "contents_change_01").gameObject;
		mPageChange02 = ProjectUtil.findObj (mWindowSelf.transform, "contents_change_02").gameObject;

        mPageFirst01.SetActive(false);
		mPageFirst02.SetActive(false);
		mPageAgeDram.SetActive(false);
		mPageError.SetActive(false);
		mPageChange01.SetActive(false);
		mPageChange02.SetActive(false);

		EventDelegate.Add(mCloseBtn.onClick, ClickClose);
		EventDelegate.Add(mOkBtn.onClick, ClickOK);
		EventDelegate.Add(mChangeBtn.onClick, ClickChange);
	}

	/// <summary>
	/// Visibility for the current step is applied again every frame rather than once per
	/// transition, so each case only hides the page of the step just before it.
	/// </summary>
	void Update(){
        switch (mShowType)
        {
            case TYPE.FIRST_BUY:
                switch (mSceneCnt)
                {
                    // Example: step 0 shows the first page with OK; OK makes it 1, which swaps to
                    // the date drum with the change button; pressing that saves the birthday and
                    // makes it 2; OK makes it 3, which finishes once and moves to 4, where no case
                    // matches.
                    case 0:
                        mPageFirst01.SetActive(true);
                        mOkBtn.gameObject.SetActive(true);
                        mChangeBtn.gameObject.SetActive(false);
                        break;
                    case 1:
                        mPageFirst01.SetActive(false);
                        mPageAgeDram.SetActive(true);
                        mOkBtn.gameObject.SetActive(false);
                        mChangeBtn.gameObject.SetActive(true);
                        break;
                    case 2:
                        mPageAgeDram.SetActive(false);
                        mPageFirst02.SetActive(true);
                        mOkBtn.gameObject.SetActive(true);
                        mChangeBtn.gameObject.SetActive(false);
                        break;
                    case 3:
                        // Sets isAfterOpenEireiWindow for CmnWindow to act on once this window is
                        // done.
                        CmnWindow.GetInstance().mWindowAgeStep = CmnWindow.INFO_OPEN_STEP.FINISH;
                        CmnWindow.GetInstance().isAfterOpenEireiWindow = true;
                        mSceneCnt++;
                        break;
                    default:
                        break;
                }
                break;
            case TYPE.LIMITOVER:
                switch (mSceneCnt)
                {
                    case 0:
                        mPageError.SetActive(true);
                        mOkBtn.gameObject.SetActive(true);
                        mChangeBtn.gameObject.SetActive(false);
                        break;
                    case 1:
                        CmnWindow.GetInstance().mWindowAgeStep = CmnWindow.INFO_OPEN_STEP.FINISH;
                        CmnWindow.GetInstance().isAfterOpenEireiWindow = true;
                        mSceneCnt++;
                        break;
                    default:
                        break;
                }
                break;
			case TYPE.CHANGE_AGE:
				switch (mSceneCnt)
				{
				case 0:
					mPageChange01.SetActive(true);
					mOkBtn.gameObject.SetActive(true);
					mChangeBtn.gameObject.SetActive(false);
					break;

				case 1:
					mPageChange01.SetActive(false);
					mPageAgeDram.SetActive(true);
					mOkBtn.gameObject.SetActive(false);
					mChangeBtn.gameObject.SetActive(true);
					break;

				case 2:
					mPageAgeDram.SetActive(false);
					mPageChange02.SetActive(true);
					mChangeBtn.gameObject.SetActive(false);
					mOkBtn.gameObject.SetActive(true);
					break;

				case 3:
					// Unlike FIRST_BUY and LIMITOVER, finishing here leaves isAfterOpenEireiWindow
					// untouched.
					CmnWindow.GetInstance().mWindowAgeStep = CmnWindow.INFO_OPEN_STEP.FINISH;
					mSceneCnt++;
					break;

				default:
					break;
				}
				break;
			case TYPE.CANIPOD:
				switch (mSceneCnt)
				{
				case 0:
					mPageChange01.SetActive(true);
					mOkBtn.gameObject.SetActive(true);
					mChangeBtn.gameObject.SetActive(false);
					break;

				case 1:
					mPageChange01.SetActive(false);
					mPageAgeDram.SetActive(true);
					mOkBtn.gameObject.SetActive(false);
					mChangeBtn.gameObject.SetActive(true);
					break;

				case 2:
					mPageAgeDram.SetActive(false);
					mPageChange02.SetActive(true);
					mChangeBtn.gameObject.SetActive(false);
					mOkBtn.gameObject.SetActive(true);
					break;

				// Sent once, because the increment moves to the polling step on the next frame.
				case 3:
				{
					// プロダクト更新開始通知の送信.
					PurchaseManager.GetInstance().SetupProduct();
					mSceneCnt++;
					break;
				}

				case 4:
				{
					// プロダクト更新の完了待ち.
					if (PurchaseManager.GetInstance().IsFinishSetupProduct())
					{
						CmnWindow.GetInstance().mWindowAgeStep = CmnWindow.INFO_OPEN_STEP.FINISH;
						mSceneCnt++;
					}
					break;
				}

				default:
					break;
				}
				break;

            case TYPE.DEBUG: // デバック用
                // Only shows the drum page; mSceneCnt is ignored in this flow, though the buttons
                // still change it.
                mPageAgeDram.SetActive(true);
                break;

			default:
				break;
		}

		// 閉じる要求があれば閉じる
		if(CmnWindow.GetInstance().isClose()){
			ClickClose();
		}
	}

	/**********************************************
	 * 閉じる
	 **********************************************/
	void ClickClose()
	{
        // Closing leaves mSceneCnt and the pages as they are; InitWindow resets them.
        CmnWindow.GetInstance().mWindowAgeStep = CmnWindow.INFO_OPEN_STEP.FINISH;
	}

	/**********************************************
	 * OKボタン
	 **********************************************/
	void ClickOK()
	{
		// Update applies the new step on its next frame.
		mSceneCnt ++;

        SoundManager.Play("srb_se_click", false);
	}

	/**********************************************
	 * 変更ボタン
	 **********************************************/
	void ClickChange()
	{
        // 一応設定してから飛ぶ
        mPageAgeDram.GetComponent<CmnWindowCheckAgeDram>().OnStoppedMovingYear();
        // Commits the drum's current year and month before they are read, so a value still being
        // scrolled is taken as shown.
        mPageAgeDram.GetComponent<CmnWindowCheckAgeDram>().OnStoppedMovingMonth();
		// birthMonth is zero-based here: a value of 3 becomes month 4, giving the first day of
		// April of birthYear at midnight UTC. A month outside 0 to 11 makes the DateTime
		// constructor throw.
		int month   = mPageAgeDram.GetComponent<CmnWindowCheckAgeDram> ().birthMonth + 1;
		int year    = mPageAgeDram.GetComponent<CmnWindowCheckAgeDram> ().birthYear;
        var date    = new System.DateTime(year, month, 1, 0, 0 ,0 ,System.DateTimeKind.Utc);
        DataManager.SetUserBirthday(date);

		mSceneCnt ++;

        SoundManager.Play("srb_se_decide", false);
	}

	/// <summary>
	/// Call this before showing the window again, because Update never hides the page of a flow's
	/// last visible step.
	/// </summary>
	public void InitWindow(){
		// 一応全部非表示に
        mPageFirst01.SetActive(false);
		mPageFirst02.SetActive(false);
		mPageAgeDram.SetActive(false);
		mPageError.SetActive(false);
		mPageChange01.SetActive(false);
		mPageChange02.SetActive(false);
		// シーン初期化
		mSceneCnt = 0;
	}
};
