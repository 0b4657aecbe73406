using UnityEngine;

/// <summary>
/// The quest selector's top page (mode select), shown in the MODE_SELECT phase: one button a mode
/// that comes back here (story, character, event, sub, multi, dungeon, prove), and the board-game
/// button, whose IsJumpRequest asks the selector to leave for the board game.
/// </summary>
public class BsGUIModeSelect : ProjectBehaviour
{
	BsPhaseManager phaseManager;

	// モードボタン
	UIButton storyButton;
	UIButton charButton;
	UIButton eventButton;
	UIButton subButton;
	UIButton multiButton;
	UIButton dungeonButton;
	UIButton proveButton;

	// アニメーション
	Animation anim;
	bool isOutAnim;

	// A second tap is ignored until the page is shown again.
	bool isBtnDown;

	bool isJumpRequest;

	public bool IsJumpRequest
	{
		get { return isJumpRequest; }
		set { isJumpRequest = value; }
	}

	//--------------------------------------------
	// 初期化
	//--------------------------------------------
	public override void Initialize()
	{
		// 何もしない
	}

	public void Initialize(BsPhaseManager inPhaseManager)
	{
		phaseManager = inPhaseManager;
		isJumpRequest = false;

		// The buttons' names on the art are guesses: no other code names them.
		storyButton = AddButton("Btn_story", ClickStory);
		charButton = AddButton("Btn_char", ClickChar);
		eventButton = AddButton("Btn_event", ClickEvent);
		subButton = AddButton("Btn_sub", ClickSub);
		multiButton = AddButton("Btn_multi", ClickMulti);
		dungeonButton = AddButton("Btn_dungeon", ClickDungeon);
		proveButton = AddButton("Btn_prove", ClickProve);
		AddButton("Btn_melmelsearch", ClickMelmel);

		// The page starts hidden; the MODE_SELECT phase shows it.
		gameObject.SetActive(false);

		anim = GetComponent<Animation>();
		isOutAnim = false;
	}

	UIButton AddButton(string name, EventDelegate.Callback onClick)
	{
		UIButton button = transform.Find(name).GetComponent<UIButton>();
		EventDelegate.Add(button.onClick, onClick);
		return button;
	}

	//--------------------------------------------
	// ボタン表示: each mode opens on the checks the selector already makes for it
	//--------------------------------------------
	void UpdateBtnState()
	{
		storyButton.isEnabled = phaseManager.CheckCanPlay(BsConstans.QUEST_CATEGORY.STORY);
		charButton.isEnabled = phaseManager.CheckCanPlay(BsConstans.QUEST_CATEGORY.CHAR);
		subButton.isEnabled = phaseManager.CheckCanPlay(BsConstans.QUEST_CATEGORY.SUB);
		dungeonButton.isEnabled = phaseManager.CheckCanPlay(BsConstans.QUEST_CATEGORY.DUNGEON);
		proveButton.isEnabled = phaseManager.CheckCanPlay(BsConstans.QUEST_CATEGORY.PROVE);
		// Multi only in its schedule (as the selector's FOR_MULTI start), the event page while the
		// event or its result runs (as FOR_EVENT).
		MultiModeSchedule schedule = DataManager.GetAllQuestData().getMultiModeSchedule();
		multiButton.isEnabled = phaseManager.CheckCanPlay(BsConstans.QUEST_CATEGORY.MULTI)
			&& (schedule.isModeEnableByQrEvent(TimeManager.Now) || schedule.isModeEnableBySchedule(TimeManager.Now));
		eventButton.isEnabled = phaseManager.AllQuestList[(int)BsConstans.QUEST_CATEGORY.EVENT].Count > 0
			&& (DataManager.IsEventEnable() || DataManager.IsEventResultEnable());
	}

	//------------------------------------------------------------
	// プロジェクト固有の時間変化による更新
	//------------------------------------------------------------
	public void ProjectUpdate()
	{
		// 移動アニメーションが終了していたら非表示
		if (isOutAnim && !anim.isPlaying) {
			SetActive(false, false);
			isOutAnim = false;
		}
	}

	bool Tap()
	{
		if (isBtnDown) {
			return false;
		}
		isBtnDown = true;
		SoundManager.Play("srb_se_click");
		return true;
	}

	public void ClickStory()	{ if (Tap()) phaseManager.StartChapterList(BsConstans.QUEST_CATEGORY.STORY); }
	public void ClickChar()		{ if (Tap()) phaseManager.StartCharSelect(); }
	public void ClickSub()		{ if (Tap()) phaseManager.StartChapterList(BsConstans.QUEST_CATEGORY.SUB); }
	public void ClickMulti()	{ if (Tap()) phaseManager.StartMasterSelect(); }
	public void ClickDungeon()	{ if (Tap()) phaseManager.StartChapterList(BsConstans.QUEST_CATEGORY.DUNGEON); }
	public void ClickProve()	{ if (Tap()) phaseManager.StartChapterList(BsConstans.QUEST_CATEGORY.PROVE); }
	public void ClickMelmel()	{ if (Tap()) isJumpRequest = true; }

	public void ClickEvent()
	{
		if (!Tap()) {
			return;
		}
		// The event types with a page open it; the others go straight to their quests.
		switch (DataManager.GetEventData().eventType) {
		case EventData.Type.INVASION:
		case EventData.Type.SEPARATE:
		case EventData.Type.RAID:
		case EventData.Type.CHALLENGE:
			phaseManager.StartEventPage();
			break;
		default:
			phaseManager.StartEventQuestList();
			break;
		}
	}

	public void SetActive(bool isActive, bool isAnim = true)
	{
		if (isAnim) {
			if (isActive) {
				gameObject.SetActive(true);
				anim.Play("Sq_Cmn_in");
				isOutAnim = false;
			}
			else {
				// Stays shown until ProjectUpdate sees the out-animation end.
				anim.Play("Sq_Cmn_out");
				isOutAnim = true;
			}
		}
		else {
			gameObject.SetActive(isActive);
		}

		if (isActive) {
			isBtnDown = false;
			isJumpRequest = false;
			UpdateBtnState();
		}
	}
}
