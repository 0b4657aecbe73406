/*
 * Offers one or two choice buttons and records which one is pressed. StartSelect fills the labels,
 * places the buttons and shows the panel. A press stores the row, hides the panel and plays a
 * click, and callers poll SelectedRow for the answer.
 */
using UnityEngine;

public class ScenarioGUISelect : ProjectBehaviour
{
    private UILabel selectLabel1;
    private GameObject selectObj1;
    private UILabel selectLabel2;
    private GameObject selectObj2;
    private int selectedRow;
    public int SelectedRow { get { return selectedRow; } }
    private bool isSingle;
    private Vector3 singlePos;
    private Vector3 doublePosOne;
    private Vector3 doublePosTwo;

    public override void Initialize()
    {
        selectObj1 = transform.Find("Btn_Choice01").gameObject;
        selectObj2 = transform.Find("Btn_Choice02").gameObject;

        doublePosOne = selectObj1.transform.localPosition;
        doublePosTwo = selectObj2.transform.localPosition;

        // In single mode the only button sits at the midpoint of the two double-mode positions.
        singlePos = (doublePosOne + doublePosTwo) * 0.5f;

        UIEventTrigger btn1 = selectObj1.AddComponent<UIEventTrigger>();
        UIEventTrigger btn2 = selectObj2.AddComponent<UIEventTrigger>();

        EventDelegate.Add(btn1.onPress, PressHandler1);
        EventDelegate.Add(btn2.onPress, PressHandler2);

        GameObject obj1 = selectObj1.transform.Find("txt_choice").gameObject;
        GameObject obj2 = selectObj2.transform.Find("txt_choice").gameObject;

        selectLabel1 = obj1.GetComponent<UILabel>();
        selectLabel2 = obj2.GetComponent<UILabel>();

        gameObject.SetActive(false);
        // -1 means no choice has been made yet. StartSelect resets the value to -1 for each new
        // prompt.
        selectedRow = -1;
    }

    public void StartSelect( string text1, string text2, bool inSingle)
    {
        selectLabel1.text = text1;
        selectLabel2.text = text2;
        selectedRow = -1;
        isSingle = inSingle;

        // In single mode the second button is hidden, so only row 0 can be chosen.
        selectObj2.SetActive(inSingle == false);

        if(inSingle)
        {
            selectObj1.transform.localPosition = singlePos;
        }
        else
        {
            selectObj1.transform.localPosition = doublePosOne;
            selectObj2.transform.localPosition = doublePosTwo;
        }

        gameObject.SetActive(true);
    }

    public void PressHandler1()
    {
        // Row 0 is the first button and row 1 is the second.
        selectedRow = 0;
        gameObject.SetActive(false);
        SoundManager.Play("srb_se_click");
    }

    public void PressHandler2()
    {
        selectedRow = 1;
        gameObject.SetActive(false);
        SoundManager.Play("srb_se_click");
    }
}
