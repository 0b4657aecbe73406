/*
 * Shows a place name by setting the label and playing its animation. A child "event" marker shows
 * the prologue or epilogue badge that matches the given event type.
 */
using UnityEngine;

public class ScenarioGUIPlaceName : ProjectBehaviour
{
    private UILabel textLabel;
    private Animation anime;

    private GameObject eventObj;

    public override void Initialize()
    {
        gameObject.SetActive(false);

        anime = GetComponent<Animation>();
        anime.playAutomatically = false;

        textLabel = GetComponent<UILabel>();
        textLabel.text = string.Empty;

        eventObj = transform.Find("event").gameObject;
    }

    public void dispText(string inText, ScenarioConstans.PLACE_NAME_EVENT_TYPE isEvent)
    {
        gameObject.SetActive(true);

        textLabel.text = inText;
        anime.Play();

        // NONE hides the whole marker. Any other type shows it, with only the matching child
        // active.
        eventObj.SetActive(isEvent != ScenarioConstans.PLACE_NAME_EVENT_TYPE.NONE);
        eventObj.transform.Find("prologue").gameObject.SetActive(isEvent == ScenarioConstans.PLACE_NAME_EVENT_TYPE.PROLOGUE);
        eventObj.transform.Find("epilogue").gameObject.SetActive(isEvent == ScenarioConstans.PLACE_NAME_EVENT_TYPE.EPILOGUE);
    }

}
