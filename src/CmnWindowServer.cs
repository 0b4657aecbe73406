/*
 * Shows a modal dialog for a server response, with up to two buttons chosen from the flags set in
 * a ResponseStatus, and reports the chosen action through a callback. Open builds the button
 * labels, and OpenInternal lays out either one centered button or a left and right pair. The owner
 * must call UpdateAction regularly: it advances the open and close animations and turns a
 * CmnWindow close request into the chosen back-key action. A click moves the dialog to CLOSE_WAIT,
 * where it stays until the owner calls Close to animate out or Reset to accept another click.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class CmnWindowServer : MonoBehaviour
{
	public delegate void CbOnClickButton(ResponseStatus.ActionTypeMask actionType);

	private enum Step
	{
		INVALID = 0,
		SLEEP,
		OPEN_START,
		OPEN,
		CLOSE_WAIT,
		CLOSE_START,
	}

	public GameObject			buttonC;
	public GameObject			buttonL;
	public GameObject			buttonR;
	public UILabel				mTxt;
	public UILabel				mTitleName;
	public Animation			mAnimation;
	
	private Step				mStep = Step.SLEEP;
	/// <summary>
	/// Parallel lists: the active button at index i reports currentButtonType[i] when clicked.
	/// </summary>
	private List<GameObject>	currentButton = new List<GameObject>();
	private List<ResponseStatus.ActionTypeMask> currentButtonType = new List<ResponseStatus.ActionTypeMask>();
	private CbOnClickButton		_cbOnClickButton;
	/// <summary>
	/// Action sent when CmnWindow reports a close request. INVALID means such requests are ignored.
	/// </summary>
	private ResponseStatus.ActionTypeMask androidBackKeyAction = ResponseStatus.ActionTypeMask.INVALID;
	
	public CbOnClickButton cbOnClickButton { set { _cbOnClickButton = value; } }
	public bool isActive { get { return mStep != Step.SLEEP; } }

	public void Open(ResponseStatus status)
	{
		List<string> buttonStr = new List<string>();
		currentButtonType.Clear();

		bool webview = false;

		androidBackKeyAction = ResponseStatus.ActionTypeMask.INVALID;
		// Flags are tested in the enum's declaration order, so the first two set flags become the
		// left and right buttons. A third set flag logs an error and is dropped.
		foreach (ResponseStatus.ActionTypeMask type in Enum.GetValues(typeof(ResponseStatus.ActionTypeMask)))
		{
			if (status.checkType(type))
			{
				if (currentButtonType.Count >= 2)
				{
					Debug.LogError("error : CmnWindowServer Open");
					break;
				}
				if (type == ResponseStatus.ActionTypeMask.MAINTE_WEB)
				{
					webview = true;
				}
				
				currentButtonType.Add(type);
			}
		}
		// webview is final here, because the first loop has checked every flag. Each label can
		// therefore depend on it, whatever the button order.
		for (int i = 0; i < currentButtonType.Count; ++i)
		{
			string str = string.Empty;
			switch (currentButtonType[i])
			{
			case ResponseStatus.ActionTypeMask.THROUGH:
				str = "OK";
				androidBackKeyAction = ResponseStatus.ActionTypeMask.THROUGH;
				break;
			case ResponseStatus.ActionTypeMask.REFRESH:
				str = "OK";
				androidBackKeyAction = ResponseStatus.ActionTypeMask.REFRESH;
				break;
			case ResponseStatus.ActionTypeMask.TITLE:
				// TITLE's label depends on context. With MAINTE_WEB set it reads as a restart.
				// Next to another button it reads as a title-screen label. As the only button it
				// reads OK and also becomes the back-key action.
				if (webview)
				{
					str = "再起動";
				}
				else if (currentButtonType.Count > 1)
				{
					str = "タイトルへ";
				}
				else
				{
					str = "OK";
					androidBackKeyAction = ResponseStatus.ActionTypeMask.TITLE;
				}
				break;
			case ResponseStatus.ActionTypeMask.RETRY:
				str = (webview) ? "再起動" : "再接続";
				break;
			case ResponseStatus.ActionTypeMask.STORE:
				str = "ストアへ";
				break;
			case ResponseStatus.ActionTypeMask.MAINTE_WEB:
				str = "ソルゼロ公式";
				break;
			}
			buttonStr.Add(str);
		}
		
		// The status id goes on its own line unless MAINTE_WEB is set; for example, message
		// "Error" with id 3 shows "Error\n(3)".
		OpenInternal(status.tit, status.msg + ((webview) ? string.Empty : string.Format("\n({0})", status.id)), buttonStr);
	}
	
	private void OpenInternal(string title, string txt, List<string> buttonStr)
	{
		gameObject.SetActive(true);
		mTitleName.text = title;
		mTxt.text = txt;
		buttonC.SetActive(false);
		buttonL.SetActive(false);
		buttonR.SetActive(false);
		currentButton.Clear();
		// Zero labels leave every button hidden. More than two cannot arrive, because Open stops
		// collecting at two.
		if (buttonStr.Count == 1)
		{
			currentButton.Add(buttonC);
		}
		else if (buttonStr.Count == 2)
		{
			currentButton.Add(buttonL);
			currentButton.Add(buttonR);
		}
		for (int i = 0; i < currentButton.Count; ++i)
		{
			currentButton[i].SetActive(true);
			currentButton[i].transform.FindChild("txt").GetComponent<UILabel>().text = buttonStr[i];
		}
		mAnimation.Play("cmn_window_open_black");
		SoundManager.Play("srb_se_dialog_disp");
		mStep = Step.OPEN_START;
	}

	public void Close()
	{
		// Has effect only after a click has moved the dialog to CLOSE_WAIT. In any other step it
		// returns without action.
		if (mStep != Step.CLOSE_WAIT)
		{
			return;
		}
		mAnimation.Play("cmn_window_close_black");
		SoundManager.Play("srb_se_dialog_close");
		mStep = Step.CLOSE_START;
	}

	public void Reset()
	{
		// Returns a dialog that is waiting after a click to OPEN, so it accepts input again
		// without replaying the open animation.
		if (mStep != Step.CLOSE_WAIT)
		{
			return;
		}
		mStep = Step.OPEN;
	}

	public void UpdateAction()
	{
		switch (mStep)
		{
		case Step.SLEEP:
			break;
		case Step.OPEN_START:
			if (!mAnimation.isPlaying)
			{
				mStep = Step.OPEN;
			}
			else if (TimeManager.Pause)
			{
				mStep = Step.OPEN;
				mAnimation.Stop();
				mAnimation["cmn_window_open_black"].time = 1;
			}
			break;
		case Step.OPEN:
			// A close request from CmnWindow behaves like pressing the button that owns
			// androidBackKeyAction. It needs a callback and a back-key action that is not INVALID.
			if (CmnWindow.GetInstance() != null && CmnWindow.GetInstance().isClose() && _cbOnClickButton != null
				&& androidBackKeyAction != ResponseStatus.ActionTypeMask.INVALID)
			{
				mStep = Step.CLOSE_WAIT;
				_cbOnClickButton.Invoke(androidBackKeyAction);
			}
			break;
		case Step.CLOSE_WAIT:
			break;
		case Step.CLOSE_START:
			if (!mAnimation.isPlaying)
			{
				mStep = Step.SLEEP;
				gameObject.SetActive(false);
			}
			else if (TimeManager.Pause)
			{
				mStep = Step.SLEEP;
				gameObject.SetActive(false);
			}
			break;
		}
	}

	// メッセージ
	public void OnClickButton()
	{
		// Only the first click in OPEN counts. Later clicks are ignored until Close or Reset.
		if (mStep == Step.OPEN)
		{
			mStep = Step.CLOSE_WAIT;
			if (_cbOnClickButton == null)
			{
				// With no callback, a click closes the dialog directly.
				Close();
			}
			else
			{
				// The clicked button is found by matching UIButton.current's name against the
				// active buttons. A press that matches nothing reports TITLE.
				int index = currentButton.FindIndex((GameObject item) => { return (item.name == UIButton.current.name); });
				if (index >= 0 && index < currentButtonType.Count)
				{
					SoundManager.Play("srb_se_decide");
					_cbOnClickButton.Invoke(currentButtonType[index]);
				}
				else
				{
					_cbOnClickButton.Invoke(ResponseStatus.ActionTypeMask.TITLE);
				}
			}
		}
	}
}
