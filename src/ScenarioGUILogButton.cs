/*
 * Opens the log window from a button press. It hides the log's OK button so that a tap closes the
 * window, shows the log with sound, scrolls using the current entry count and plays a click.
 */
using UnityEngine;

public class ScenarioGUILogButton : ProjectBehaviour 
{
	private ScenarioGUILog logWindow;
	
	public override void Initialize()
	{
	}
	
	public void Initialize(ScenarioGUILog log)
	{
		UIEventTrigger trigger = gameObject.AddComponent<UIEventTrigger>();
		EventDelegate.Add(trigger.onPress, PressHandler);
		
		logWindow = log;
		
		gameObject.SetActive(true);
	}
	
	public void PressHandler()
	{
		logWindow.SetButtonActive(false);
		logWindow.SetActive(true);
		
		logWindow.SetPositionIndex(logWindow.GetLogNum());
		
		SoundManager.Play("srb_se_click",false,null,false);
	}
}
