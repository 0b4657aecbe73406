/*
 * Shows narration text with a typewriter reveal and turns taps on a separate touch object into
 * flags that the scenario code polls. Initialize must run first, because it reads the text-speed
 * option and attaches the click handler to that touch object.
 */
using UnityEngine;

public class ScenarioGUINarration : ProjectBehaviour
{
    private UILabel textLabel;
    private TypewriterEffect typewriter;
    private bool isTouch = false;
    private bool isLongTouch = false;
    private NGUIOnClick nguiOnClick = null;
    private Animation anime;
    private bool isFlash = false;

    public override void Initialize()
    {

    }

    public void Initialize(GameObject touchObj)
    {
        gameObject.SetActive(false);

        anime = GetComponent<Animation>();


        textLabel = GetComponent<UILabel>();
        textLabel.text = string.Empty;
        typewriter = GetComponent<TypewriterEffect>();

        // Option value 1 reveals 60 characters per second, and every other value reveals 20. Value
        // 2 also turns on flash mode below, which makes the speed irrelevant.
        if (DataManager.GetOptionData().senarioText == 1)
        {
            typewriter.charsPerSecond = 60;
        }
        else
        {
            typewriter.charsPerSecond = 20;
        }

        // In flash mode, dispText finishes the typewriter at once, so each line appears whole.
        isFlash = DataManager.GetOptionData().senarioText == 2;

        touchObj.SetActive(true);
        nguiOnClick = touchObj.AddComponent<NGUIOnClick>();
        nguiOnClick.add(Press);
        nguiOnClick.addLong(LongPress);
        isTouch = false;
        isLongTouch = false;

    }

    public void dispText(string inText)
    {
        textLabel.text = inText;
        typewriter.ResetToBeginning();
        if(isFlash)
        {
            typewriter.Finish();
        }
    }

    public void dispFull()
    {
        typewriter.Finish();
    }

    public bool isDisplayingNow()
    {
        return typewriter.isActive;
    }

    public void Press(GameObject obj)
    {

        // Taps are ignored while this narration object or a parent is inactive, so a tap on the
        // shared touch object does not register here then.
        if (!gameObject.activeInHierarchy)
        {
            return;
        }

        isTouch = true;
    }
    public void LongPress(GameObject obj)
    {
        if (!gameObject.activeInHierarchy)
        {
            return;
        }

        isLongTouch = true;
    }

    public bool GetTouch()
    {
        // The flag is cleared once it has been read, so each tap gives one true result.
        bool answer = isTouch;
        isTouch = false;
        return answer;
    }

    public bool GetIsLongTouch()
    {
        // A long press lasts only while the button is held: once NGUIOnClick reports no press, the
        // flag drops back to false.
        if( (nguiOnClick != null) && (nguiOnClick.IsPress == false) )
        {
            isLongTouch = false;
        }
        return isLongTouch;
    }

}
