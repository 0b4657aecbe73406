/*
 * Hosts a BsWebView inside a closable window. Each frame it closes the window when CmnWindow
 * closes or a server window is active. When the web view reports a non-NONE state, it copies that
 * state and ID into CmnWindow as jump info and then closes. It also applies any title the page
 * pushes.
 */
using UnityEngine;


public class CmnWindowWebview : ProjectBehaviour {

	[SerializeField] private UIButton mCloseBtn = null;
	[SerializeField] private GameObject mWindowSelf = null;
	[SerializeField] private BsWebView mBsWebView = null;

    public override void Initialize()
    {
        
    }

    // デリゲート登録.
	void Start () {
		EventDelegate.Add(mCloseBtn.onClick, new EventDelegate.Callback(ClickClose));

		// Reset so that a state left from an earlier page does not close the window on the first
		// frame.
		mBsWebView.State = BsWebView.STATE.NONE;
	}
	
	void Update () {
		if (CmnWindow.GetInstance().isClose() || SceneManager.GetInstance().IsActiveServerWindow()) {
			ClickClose();
		}

		if (mBsWebView.State != BsWebView.STATE.NONE) {
			CmnWindow.GetInstance().mWebJumpState = mBsWebView.State;
			CmnWindow.GetInstance().mJumpGachaId  = mBsWebView.ID;
			ClickClose();
		}

		if (mBsWebView.TitleString != null) {
			SetTitle(mBsWebView.TitleString);
			// Cleared after use, so each new title is applied only once.
			mBsWebView.TitleString = null;
		}

	}
	
	void ClickClose() {
		mWindowSelf.SetActive(false);
		CmnWindow.GetInstance().mWebViewStep = CmnWindow.INFO_OPEN_STEP.FINISH;
	}


	public void SetTitle(string title) {
		mWindowSelf.transform.Find("label_info").GetComponent<UILabel>().text = title;
	}

}
