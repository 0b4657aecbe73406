/*
 * Shows or hides its object; it is hidden after Initialize and only changed when the requested
 * state differs from the current one.
 */
using UnityEngine;

public class ScenarioGUIFastDisp : ProjectBehaviour 
{
	public override void Initialize()
	{
		gameObject.SetActive(false);
	}
	
	public void SetActive(bool inActive)
	{
		if (gameObject.activeSelf != inActive)
		{
			gameObject.SetActive(inActive);
		}
	}
}
