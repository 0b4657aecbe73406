/*
 * Runs the scroll-back log window. It adds text, dialogue, choice and narration entries to a
 * LogScrollView, opens and closes the window with sounds, and replays a voice when an entry is
 * pressed. The Initialize overload that takes a camera and two callbacks must run first. While the
 * window is open, ProjectUpdate closes it on a tap release when the OK button is hidden, and
 * closing hands the last voice name to the second callback.
 */
using UnityEngine;
using System.Collections.Generic;

public class ScenarioGUILog : ProjectBehaviour 
{
	
	public delegate void Callback( string inName );
	
	private GameObject scrollObj = null;
	private GameObject scrollBarObj = null;
	private List<GameObject> objs;
	private LogScrollView scrollCtrl;
	
	private GameObject buttonObj = null;
	
	private Callback playVoice;
	private Callback setVoiceName;
	private bool isTouchStart = false;
	
	/// <summary>
	/// isStart skips the first update after the window is reset, so the touch that opened it is not
	/// read as a close tap.
	/// </summary>
	private bool isStart;
	private bool isSkip;

	/// <summary>
	/// Set by the OK button; this class never clears it.
	/// </summary>
	public bool IsSkip {
		get {
			return isSkip;
		}
	}
	
	public override void Initialize(){}

	public void Initialize(Camera inCamera, Callback inCallback, Callback inCallback2)
	{
		objs = new List<GameObject>();

		scrollObj = gameObject.transform.Find("ScrollView").gameObject;
		scrollBarObj = gameObject.transform.Find("Scroll_Bar").gameObject;
		
		scrollCtrl = scrollObj.GetComponent<LogScrollView>();
		scrollCtrl.enabled = true;
		scrollCtrl.Initialize(inCamera, scrollBarObj.GetComponent<UIScrollBar>(), PressVoice);
		
		// 最初は表示しない
		scrollCtrl.SetActive(false);
		
		// OK
		buttonObj = transform.Find("Btn_ok").gameObject;
		UIEventTrigger trigger = buttonObj.AddComponent<UIEventTrigger>();
		EventDelegate.Add(trigger.onPress, SkipButton);
		
		isStart = false;
		isTouchStart = false;
		
		playVoice = inCallback;
		// Both callbacks are assigned before the SetActive call below, because closing calls
		// setVoiceName.
		setVoiceName = inCallback2;
		
		// Starts hidden without playing the close sound.
		SetActive(false, false);
	}
	
	public void ProjectUpdate ()
	{
		if(isStart == false)
		{
			isStart = true;
			return;
		}
		
		if (InputManager.GetTouchDataCount()>0)
		{
			TouchData all = InputManager.GetTouchData(0);
			// A touch that begins while the OK button is hidden arms the close. While the button
			// is showing, taps do not close the window.
			if ((buttonObj.activeInHierarchy == false) && (all.phase == INPUT_PHASE.BEGAN))
			{
				isTouchStart = true;
			}
			else
			{
				if ((isTouchStart == true)&&(all.phase == INPUT_PHASE.ENDED))
				{
					// タッチアップが他のフェーズを飛ばすことがある＆バーチャルパッドで離された場合を考慮
					if( all.isDrag == false )
					{
						SetActive(false);
					}
				}
			}
		}
	}

	public void SkipButton()
	{
		isSkip = true;
		
		SoundManager.Play("srb_se_click",false,null,false);
	}
	
	/// <summary>
	/// Replays the pressed entry's voice and clears both touch flags, so releasing that press does
	/// not close the log.
	/// </summary>
	public void PressVoice(GameObject obj)
	{
		string voice = obj.GetComponent<BsGUIButtonCommonParam>().str;
		
		playVoice(voice);
		
		isStart = false;
		isTouchStart = false;
	}
	
	public void SetButtonActive(bool isActive)
	{
		buttonObj.SetActive(isActive);
	}
	
	public bool GetButtonActive()
	{
		return buttonObj.activeInHierarchy;
	}
	
	public void SetActive(bool isActive, bool isSound = true)
	{
		gameObject.SetActive(isActive);
		scrollCtrl.SetActive(isActive);
		
		if(isActive == true)
		{
			scrollCtrl.CalcActiveObjNum();
			
			if(isSound == true)
			{
				SoundManager.Play("srb_se_dialog_disp",false,null,false);
			}
		}
		else
		{
			// Closing reports the scroll view's last voice name through the second callback.
			setVoiceName(scrollCtrl.LastVoiceName);
			
			if(isSound == true)
			{
				SoundManager.Play("srb_se_dialog_close",false,null,false);
			}
		}
		
		// Reset on every open and close, so the next update is skipped and a new touch must begin
		// before a release closes the window.
		isStart = false;
		isTouchStart = false;
	}
	
	public void AddText(string inName, string inText, string inVoice)
	{
		// Null or empty text adds nothing. An empty name stores a plain TEXT entry with no voice;
		// otherwise a SERIF entry keeps the name and voice.
		if(inText == null)
		{
			return;
		}
		if(inText == string.Empty)
		{
			return;
		}
		
		//テキスト
		if(string.IsNullOrEmpty(inName))
		{
			LogScrollView.LogData data = new LogScrollView.LogData();
			data.type = LogScrollView.LOG_TYPE.TEXT;
			data.text = inText;
			
			scrollCtrl.AddData(data);
		}
		//セリフ
		else
		{
			LogScrollView.LogData data = new LogScrollView.LogData();
			data.type = LogScrollView.LOG_TYPE.SERIF;
			data.name = inName;
			data.text = inText;
			data.voice = inVoice;
			
			scrollCtrl.AddData(data);
		}
	}
	
	/// <summary>
	/// Unlike AddText, choice and narration entries are added without checking for empty text.
	/// </summary>
	public void AddSelect(string inSelect)
	{
			LogScrollView.LogData data = new LogScrollView.LogData();
			data.type = LogScrollView.LOG_TYPE.SELECT;
			data.select = inSelect;
			
			scrollCtrl.AddData(data);
	}
	
	public void AddNaration(string inText, string inVoice)
	{
			LogScrollView.LogData data = new LogScrollView.LogData();
			data.type = LogScrollView.LOG_TYPE.NARATION;
			data.text = inText;
			data.voice = inVoice;
			
			scrollCtrl.AddData(data);
	}
	
	public int GetLogNum()
	{
		return scrollCtrl.GetObjNum();
	}
	
	public void SetPositionIndex(int inNum)
	{
		scrollCtrl.SetPositionIndex(inNum);
	}
}
