/*
 * Wraps a sprite used as a fill gauge, starting empty, and sets its fill amount on request.
 */
using UnityEngine;

public class ScenarioGUIgauge : ProjectBehaviour
{
    private UISprite gauge;

    public override void Initialize()
    {
        gauge = gameObject.GetComponent<UISprite>();
        gauge.fillAmount = 0;

        gameObject.SetActive(true);
    }

    public void SetFillAmount(float inAmount)
    {
        gauge.fillAmount = inAmount;
    }
}
