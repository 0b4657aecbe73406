/*
 * Runs the dialogue window: a speaker name plate, typewriter text, a "next" marker, optional shake
 * animations and a voice replay button. Initialize reads the text-speed option and wires taps on a
 * separate touch object into polled flags. It also remembers the base font size and position that
 * each dispText call restores. The voice button passes the name last given to SetActiveVoiceButton
 * to the caller's callback.
 */
using UnityEngine;

public class ScenarioGUITextWindow : ProjectBehaviour
{
    private GameObject nameObj;
    private GameObject nextObj;
    private UILabel nameLabel;
    private UILabel textLabel;
    private int textBaseSize;
    private TypewriterEffect typewriter;
    private bool isTouch = false;
    private bool isLongTouch = false;
    private NGUIOnClick nguiOnClick = null;
    private Animation anime;
    private bool isFlash = false;

    private GameObject voiceObj;
    private Callback playVoice;

    private Vector3 basePos;
    private string voiceName;

    public static readonly string[] TEXT_EFFECT_ANIME_NAME = { "serif_shake01", "serif_shake02" };

    public override void Initialize()
    {

    }

    public void Initialize(GameObject touchObj, Callback inPlayVoice)
    {

        gameObject.SetActive(true);

        nameObj = gameObject.transform.Find("namebase").gameObject;
        nextObj = gameObject.transform.Find("img_next").gameObject;

        GameObject nowObj = nameObj.transform.Find("txt_name").gameObject;
        nameLabel = nowObj.GetComponent<UILabel>();
        nameLabel.text = string.Empty;

        nowObj = gameObject.transform.Find("txt_serif").gameObject;

        anime = GetComponent<Animation>();
        textLabel = nowObj.GetComponent<UILabel>();
        textLabel.text = string.Empty;
        // The base size is stored so that each size multiplier applies to it, not to the previous
        // size.
        textBaseSize = textLabel.fontSize;
        typewriter = nowObj.GetComponent<TypewriterEffect>();

        if (DataManager.GetOptionData().senarioText == 1)
        {
            typewriter.charsPerSecond = 60;
        }
        else
        {
            typewriter.charsPerSecond = 20;
        }

        isFlash = DataManager.GetOptionData().senarioText == 2;

        nameObj.SetActive(false);
        nextObj.SetActive(false);

        touchObj.SetActive(true);
        nguiOnClick = touchObj.AddComponent<NGUIOnClick>();
        nguiOnClick.add(Press);
        nguiOnClick.addLong(LongPress);
        isTouch = false;
        isLongTouch = false;
        playVoice = inPlayVoice;
        voiceObj = transform.Find("btn_voice").gameObject;
        voiceObj.AddComponent<NGUIOnClick>().add(PressVoice);
        voiceObj.SetActive(false);

        gameObject.SetActive(false);

        // The position is captured here so that dispText can undo any offset left by a shake
        // animation.
        basePos = transform.localPosition;
        voiceName = string.Empty;

    }

    public void dispText(string inName, string inText, ScenarioConstans.TEXT_EFFECT_TYPE type, ScenarioConstans.TEXT_SIZE_TYPE sizeType)
    {
        // An empty name hides the name plate.
        nameObj.SetActive(inName != string.Empty);
        nameLabel.text = inName;        
		// The text is wrapped in NGUI colour markup and followed by a full-width space.
		textLabel.text = "[000000]" + inText + "[-]　";
        // The font size is the base size times the TextSize entry for sizeType. For example, a
        // base of 30 and an entry of 1.5 give 45.
        textLabel.fontSize = (int)(textBaseSize * ScenarioConstans.TextSize[(int)sizeType]);

        typewriter.ResetToBeginning();
        if (isFlash)
        {
            typewriter.Finish();
        }

        // Stopping the animation and resetting the position keeps a previous shake from carrying
        // over to the new line.
        anime.Stop();
        transform.localPosition = basePos;
        // Type 0 plays no effect. Type 1 plays serif_shake01, and type 2 plays serif_shake02.
        if ((int)type > 0)
        {
            anime.Play(TEXT_EFFECT_ANIME_NAME[(int)type - 1]);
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

    public void SetDispNext(bool isDisp)
    {
        nextObj.SetActive(isDisp);
    }

    public void Press(GameObject obj)
    {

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

    public void PressVoice(GameObject obj)
    {
        // voiceName is whatever SetActiveVoiceButton last stored, and it starts empty.
        playVoice(voiceName);
    }

    public bool GetTouch()
    {
        // The flag is read once and then cleared, so each tap counts once.
        bool answer = isTouch;
        isTouch = false;
        return answer;
    }

    public bool GetIsLongTouch()
    {
        // The long-press flag stays true only while NGUIOnClick still reports the button as held.
        if ((nguiOnClick != null) && (nguiOnClick.IsPress == false))
        {
            isLongTouch = false;
        }
        return isLongTouch;
    }

    public void SetActiveVoiceButton( bool isActive, string inVoiceName )
    {
        voiceObj.SetActive(isActive);
        voiceName = inVoiceName;
    }

    public delegate void Callback(string inName);
}
