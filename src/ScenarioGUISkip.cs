/*
 * Acts as the skip button. Pressing it fills the outline dialog with the scenario title and the
 * current seat's outline text, then shows the dialog, which handles the actual skip.
 */
using UnityEngine;

public class ScenarioGUISkip : ProjectBehaviour
{
    private ScenarioGUIOutLine outLine;
    private ScenarioManager scenarioManager;

    public override void Initialize()
    {
    }

    public void Initialize(ScenarioGUIOutLine inOutLine, ScenarioManager inScenarioManager)
    {
        outLine = inOutLine;
        scenarioManager = inScenarioManager;

        UIEventTrigger skipButton = gameObject.AddComponent<UIEventTrigger>();
        EventDelegate.Add(skipButton.onPress, PressHandler);

        gameObject.SetActive(false);
    }

    public void PressHandler()
    {
        outLine.SetTitle(scenarioManager.ScenarioData.titleName);

        // The index is clamped to the last seat when SeatIndex is past the end. For example, with
        // 3 seats and a SeatIndex of 5, seat 2 is used.
        int skipIndex = scenarioManager.ScenarioData.seatDatas.Count - 1;
        if (scenarioManager.ScenarioData.seatDatas.Count > scenarioManager.SeatIndex)
        {
            skipIndex = scenarioManager.SeatIndex;
        }

        outLine.SetText( scenarioManager.ScenarioData.seatDatas[skipIndex].outLineText );
        outLine.SetDisp(true);
        SoundManager.Play("srb_se_click");
    }

    public void SetActive(bool isActive)
    {
        if(gameObject.activeSelf == isActive) { return; }
        gameObject.SetActive(isActive);
    }

}
