/*
 * Top menu of the recollection screen. Initialize wires each button to a handler, and InitData
 * enables the scenario buttons according to whether phaseManager holds quests for their category.
 * The story, event and character buttons hand control to phaseManager at once, while the opening
 * and ending buttons only queue a movie that ProjectUpdate starts on the next update through the
 * movieDisp callback. isBtnDown latches after any accepted click and is cleared by a non-animated
 * SetActive or once the queued movie starts. Animated SetActive also shows or hides the shared
 * main texture panel, and showing sets the ending buttons' visibility from memories mode or
 * tutorial progress.
 */
using UnityEngine;

/// <summary>
/// モード選択
/// </summary>
public class ReGUIModeSelect : ProjectBehaviour
{
    RePhaseManager phaseManager = null;
    GameObject storyButtonObj = null;
    GameObject storyButton02Obj = null;
    GameObject eventButtonObj = null;
    GameObject charButtonObj = null;
    GameObject opButtonObj = null;
    GameObject edButtonObj = null;
    GameObject ed2ButtonObj = null;

    Animation anim = null;
    private bool isOutAnim = false;
    /// <summary>
    /// Matches ReGUIManager.MovieDisp, which the manager passes in.
    /// </summary>
    public delegate void Callback(bool isDisp, ReGUIManager.MovieType isMovieType);

    ReGUIMainTexture mainTex = null;
    private Callback movieDisp = null;
    /// <summary>
    /// Click latch; every handler returns early while it is set.
    /// </summary>
    private bool isBtnDown = false;
    private bool isMoveRequest = false;

    ReGUIManager.MovieType isMovieType;

    /// <summary>
    /// Runs only from Initialize, so the enabled states reflect the quest lists at that time.
    /// </summary>
    private void InitData()
    {
        isBtnDown = false;
        isMoveRequest = false;
        isMovieType = ReGUIManager.MovieType.OP;

        BsConstans.QUEST_CATEGORY cat = (BsConstans.QUEST_CATEGORY.STORY);
        // AllQuestList is indexed by the category cast to int; a button is enabled only when that
        // list has at least one quest.
        if (phaseManager.AllQuestList[(int)cat].Count > 0)
        {
            storyButtonObj.GetComponent<UIButton>().isEnabled = true;
        }
        else
        {
            storyButtonObj.GetComponent<UIButton>().isEnabled = false;
        }
		
		bool clearEvent = DataManager.GetAllQuestData().CheckclearAnythingVolume(BsConstans.VOLUME_TYPE.SECOND);
		BsConstans.QUEST_CATEGORY cat02 = (BsConstans.QUEST_CATEGORY.STORY);
		// The second volume opens when memories mode is open, or when the SECOND volume clear
		// check passes and the story list is non-empty. The attention label shows exactly while
		// the button stays disabled.
		if(DataManager.GetCloseModeState().IsOpenMemories() || (clearEvent && phaseManager.AllQuestList[(int)cat02].Count > 0))
		{
			storyButton02Obj.GetComponent<UIButton>().isEnabled = true;
			
			storyButton02Obj.transform.Find ("txt_attention").gameObject.SetActive(false);
			
		}
		else
		{
			storyButton02Obj.GetComponent<UIButton>().isEnabled = false;
			
			storyButton02Obj.transform.Find ("txt_attention").gameObject.SetActive(true);
		}

        //キャラ
        BsConstans.QUEST_CATEGORY cat03 = (BsConstans.QUEST_CATEGORY.CHAR);
        if (phaseManager.AllQuestList[(int)cat03].Count > 0)
        {
            charButtonObj.GetComponent<UIButton>().isEnabled = true;
        }
        else
        {
            charButtonObj.GetComponent<UIButton>().isEnabled = false;
        }

        BsConstans.QUEST_CATEGORY cat4 = (BsConstans.QUEST_CATEGORY.EVENT);
        if (phaseManager.AllQuestList[(int)cat4].Count > 0)
        {
            eventButtonObj.GetComponent<UIButton>().isEnabled = true;
        }
        else
        {
            eventButtonObj.GetComponent<UIButton>().isEnabled = false;
        }
    }
    /// <summary>
    /// Does nothing; the manager calls the overload below, which takes the phase manager, main
    /// texture and callback.
    /// </summary>
    public override void Initialize()
    {
    }
    public void Initialize(RePhaseManager inPhaseManager, ReGUIMainTexture inMainTex, Callback inMoveDisp)
    {
        phaseManager = inPhaseManager;
        mainTex = inMainTex;
        movieDisp = inMoveDisp;
        storyButtonObj = transform.Find("Btn_mainstory").gameObject;
		storyButton02Obj = transform.Find("Btn_mainstory02").gameObject;
        eventButtonObj = transform.Find("Btn_eventscenario").gameObject;
        charButtonObj = transform.Find("Btn_charscenario").gameObject;
        opButtonObj = transform.Find("Btn_opening").gameObject;
        edButtonObj = transform.Find("Btn_ending").gameObject;
        ed2ButtonObj = transform.Find("Btn_ending2").gameObject;

        anim = GetComponent<Animation>();

        EventDelegate.Add(storyButtonObj.GetComponent<UIButton>().onClick, ClickStory);
		EventDelegate.Add(storyButton02Obj.GetComponent<UIButton>().onClick, ClickStory02);
        EventDelegate.Add(eventButtonObj.GetComponent<UIButton>().onClick, ClickEvent);
        EventDelegate.Add(charButtonObj.GetComponent<UIButton>().onClick, ClickChar);
        EventDelegate.Add(opButtonObj.GetComponent<UIButton>().onClick, ClickOP);
        EventDelegate.Add(edButtonObj.GetComponent<UIButton>().onClick, ClickED);
        EventDelegate.Add(ed2ButtonObj.GetComponent<UIButton>().onClick, ClickED2);

        gameObject.SetActive(false);
        isOutAnim = false;
        
        // Must follow the lookups above, since it uses the button objects and phaseManager.
        InitData();
    }
    public void ProjectUpdate()
    {
        if (isOutAnim && !anim.isPlaying)
        {
            SetActive(false, false);
            isOutAnim = false;
        }

        //SE後に演出開始
        if (isMoveRequest)
        {
            SoundManager.Play("srb_se_click");
            movieDisp(true, isMovieType);     
            isMoveRequest = false;
            isBtnDown = false;
        }
    }
    /// <summary>
    /// Ignored while a click is latched or a movie is queued; otherwise it latches and hands
    /// control to the chapter list for the main story, first volume.
    /// </summary>
    public void ClickStory()
    {
        if (isBtnDown)
        {
            return;
        }
        if (isMoveRequest)
        {
            return;
        }

        isBtnDown = true;
        phaseManager.StartChapterList(BsConstans.QUEST_CATEGORY.STORY, 0, BsConstans.VOLUME_TYPE.FIRST);
        SoundManager.Play("srb_se_click");
    }
	
	public void ClickStory02()
    {
        if (isBtnDown)
        {
            return;
        }
        if (isMoveRequest)
        {
            return;
        }
			
        isBtnDown = true;
        phaseManager.StartChapterList(BsConstans.QUEST_CATEGORY.STORY, 0, BsConstans.VOLUME_TYPE.SECOND);
        SoundManager.Play("srb_se_click");
    }
    public void ClickEvent()
    {
        if (isBtnDown)
        {
            return;
        }
        if (isMoveRequest)
        {
            return;
        }

        isBtnDown = true;
        phaseManager.StartChapterList(BsConstans.QUEST_CATEGORY.EVENT, 0, BsConstans.VOLUME_TYPE.FIRST);
        SoundManager.Play("srb_se_click");
    }
    public void ClickChar()
    {
        if (isBtnDown)
        {
            return;
        }
        if (isMoveRequest)
        {
            return;
        }

        isBtnDown = true;
        phaseManager.StartCharSelect();
        SoundManager.Play("srb_se_click");
    }
    /// <summary>
    /// Checks only isBtnDown, which every queued request also sets, so a second movie cannot be
    /// queued before the first starts or the menu is reset.
    /// </summary>
    public void ClickOP()
    {
        if (isBtnDown)
        {
            return;
        }
        isMoveRequest = true;
        isMovieType = ReGUIManager.MovieType.OP;
        isBtnDown = true;
    }
    public void ClickED()
    {
        if (isBtnDown)
        {
            return;
        }
        isMoveRequest = true;
        isMovieType = ReGUIManager.MovieType.ENDING;
        isBtnDown = true;
    }
    public void ClickED2()
    {
        if (isBtnDown)
        {
            return;
        }
        isMoveRequest = true;
        isMovieType = ReGUIManager.MovieType.ENDING2;
        isBtnDown = true;
    }
    public void SetActive(bool isActive, bool isAnim = true)
    {
        if (isAnim)
        {
            if (isActive)
            {
                this.gameObject.SetActive(true);
                anim.Play("Sq_Right_in");
                isOutAnim = false;
                mainTex.SetActive(true, true);
            }
            else
            {
                anim.Play("Sq_Right_out");
                isOutAnim = true;
                mainTex.SetActive(false, true);
            }
        }
        else
        {
            // Only the non-animated path clears the latches, so the menu accepts clicks again
            // after being toggled this way.
            this.gameObject.SetActive(isActive);
            isMoveRequest = false;
            isBtnDown = false;
        }

        //メモリーモードが開放されたら解除
        if (isActive)
        {
            bool is13chaOpen = DataManager.GetCloseModeState().IsOpenMemories();
            bool is14chaOpen = DataManager.GetCloseModeState().IsOpenMemories();

            if (!is13chaOpen)
            {
                //============================================================
                //現在ここの判定条件がチュートリアル管理番号
                is13chaOpen = DataManager.GetUserData().TutorialNo >= UserData.TutorialData.TD_EndingMovie;
            }
            edButtonObj.SetActive(is13chaOpen);

            if (!is14chaOpen)
            {
                is14chaOpen = DataManager.GetUserData().TutorialNo >= UserData.TutorialData.TD_2ndEndingMovie;
            }
            ed2ButtonObj.SetActive(is14chaOpen);
        }
    }
}
