/*
 * An auto toggle button: Initialize adds a toggle and a press trigger at run time, both starting
 * off. Each press flips IsOn, updates the toggle's look and plays a click sound.
 */
using UnityEngine;

public class ScenarioGUIAuto : ProjectBehaviour
{
    private NGUIToggle autoButton;
    private bool isOn;

	public bool IsOn
	{
		get
		{
			return isOn;
		}
	}

    #region ProjectBehaviour override 関数

    public override void Initialize()
    {
        //ボタンの初期化
        autoButton = gameObject.AddComponent<NGUIToggle>();
        autoButton.set(false);

        isOn = false;

        UIEventTrigger trigger = gameObject.AddComponent<UIEventTrigger>();

        EventDelegate.Add(trigger.onPress, PressHandler);

        gameObject.SetActive(true);
    }

    #endregion

    public void PressHandler()
    {
        // The flag and the toggle's look are flipped together, so IsOn always matches what the
        // button shows.
        isOn = !isOn;
        autoButton.set(isOn);

        SoundManager.Play("srb_se_click", false, null, false);
    }

    public void SetActive(bool isActive)
    {
        if (gameObject.activeSelf == isActive)
        {
            return;
        }

        gameObject.SetActive(isActive);
    }
}
