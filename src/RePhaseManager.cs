/*
 * Holds the recollection menu's current phase and the player's choices of category, character,
 * volume, chapter and quest, and moves between the mode select, character list, chapter list and
 * quest list screens that ReGUIManager supplies. Each Start method updates the choices and the
 * target screen's data first, then calls RequestPhaseJump, which hides the old phase's screen,
 * shows the new one and updates the background through SetBgDisp. ReturnPhase steps back one
 * screen. GoScenario and FinishAllPhase move to END, leaving NextScene and SelectedQuestId for the
 * caller. Initialize must run before any other call.
 */
using UnityEngine;
using System.Collections.Generic;

public class RePhaseManager
{
	//フェイズ
	private ReConstans.RE_PHASE phase;
	
	//マネージャ
	private ReGUIManager guiManager;

	//クエストデータ
	private AllQuestData allQuestData;
	/// <summary>
	/// Keyed by character id; ReGUIQuestList looks entries up by chapter.charId.
	/// </summary>
	private Dictionary<int, CharData> charList;

	//クエスト情報
	private BsConstans.QUEST_CATEGORY selectedCategory;
	private int selectedCharId;
	private BsConstans.VOLUME_TYPE selectedVolumeType;
	/// <summary>
	/// A key into scenarioChapterList, not a position in it.
	/// </summary>
	private int selectedCapterId;
	private int selectedQuestId;
	
	//どのクエストを始めるか
	private CmnMenu.MENU nextScene;

	//フェイズゲッター
	public ReConstans.RE_PHASE Phase
	{
		get{return phase;}
	}
	//ネクストシーンゲッター
	public CmnMenu.MENU NextScene
	{
		get{return nextScene;}
	}
	//クエストタイプ
	public BsConstans.QUEST_CATEGORY SelectedCategory
	{
		get{return selectedCategory;}
		set{selectedCategory = value;}
	}
	//選択されたキャラ
	public int SelectedCharId
	{
		get{return selectedCharId;}
		set{selectedCharId = value;}
	}
	public BsConstans.VOLUME_TYPE SelectedVolumeType
	{
		get{return selectedVolumeType;}
		set{selectedVolumeType = value;}
	}
	//選択されたチャプタ
	public int SelectedCapterId
	{
		get{return selectedCapterId;}
		set{selectedCapterId = value;}
	}
	//選択されたクエスト
    public int SelectedQuestId
	{
		get{return selectedQuestId;}
		set{selectedQuestId = value;}
	}

	//データのゲッター
	public List<ChapterData>[] AllQuestList
	{
		get{return allQuestData.allRecollectionScenarioList;}
	}
	public Dictionary<int, CharQuestData> QuestCharList
	{
		get{return allQuestData.senarioQuestCharList;}
	}
	public Dictionary<int, ChapterData> ChapterList
	{
		get{return allQuestData.scenarioChapterList;}
	}
	public Dictionary<int, QuestData> QuestList
	{
		get{return allQuestData.senarioQuestList;}
	}
	public Dictionary<int, CharData> CharList
	{
		get{return charList;}
	}

	//初期化
	public void Initialize(ReGUIManager inGuiManager, AllQuestData inAllQuestData, Dictionary<int, CharData> inCharList)
	{
		// START has no screen, so the first jump has nothing to hide.
		phase = ReConstans.RE_PHASE.START;
		guiManager = inGuiManager;
		allQuestData = inAllQuestData;
		charList = inCharList;

		selectedCategory = BsConstans.QUEST_CATEGORY.STORY;
		selectedCharId = 0;
		selectedCapterId = 0;
		selectedQuestId = 0;
		
		nextScene = CmnMenu.MENU.SCENARIO;
	}
	
	//フェーズの変更を設定
	private void RequestPhaseJump(ReConstans.RE_PHASE inPhase)
	{
		// Jumping to the current phase does nothing, not even a background change.
		if(phase == inPhase) return;
		
		// The old phase is kept so SetBgDisp can compare the backgrounds before and after the
		// jump.
		ReConstans.RE_PHASE oldPhase = phase;
		switch(phase)
		{
		// START and END match no case, so no screen is hidden or shown for them.
		case ReConstans.RE_PHASE.MODE_SELECT :	guiManager.GetModeSelectIncetance().SetActive(false); break;
		case ReConstans.RE_PHASE.CHAR_SELECT :	guiManager.GetCharListIncetance().SetActive(false); break;
		case ReConstans.RE_PHASE.CHAPTER_LIST:	guiManager.GetChapterListIncetance().SetActive(false); break;
		case ReConstans.RE_PHASE.QUEST_LIST	 :	guiManager.GetQuestListIncetance().SetActive(false); break;
		}
		phase = inPhase;
		switch(phase)
		{
		case ReConstans.RE_PHASE.MODE_SELECT :	guiManager.GetModeSelectIncetance().SetActive(true); break;
		case ReConstans.RE_PHASE.CHAR_SELECT :	guiManager.GetCharListIncetance().SetActive(true); break;
		case ReConstans.RE_PHASE.CHAPTER_LIST:	guiManager.GetChapterListIncetance().SetActive(true); break;
		case ReConstans.RE_PHASE.QUEST_LIST	 :	guiManager.GetQuestListIncetance().SetActive(true); break;
		}

		// The background uses selectedCategory, which callers set before the jump.
		SetBgDisp(selectedCategory, oldPhase, phase);
	}
	
	//最初の画面
	public void StartModeSelect()
	{
		RequestPhaseJump(ReConstans.RE_PHASE.MODE_SELECT);
		// The choices are cleared only after the jump, so the background was picked using the
		// previous category.
		ClearSelected();
		nextScene = CmnMenu.MENU.SCENARIO;
	}

	//キャラ一覧画面
	public void StartCharSelect()
	{
		selectedCategory = BsConstans.QUEST_CATEGORY.CHAR;
		// The starting character is set before UpdateData so the list can open on the character
		// chosen last.
		guiManager.GetCharListIncetance().StartCurrentCharId = selectedCharId;
		guiManager.GetCharListIncetance().UpdateData();
		RequestPhaseJump(ReConstans.RE_PHASE.CHAR_SELECT);
	}

	//第一章一覧画面（タイプを指定する）
	public void StartChapterList(BsConstans.QUEST_CATEGORY inCategory, int inCharId = 0, BsConstans.VOLUME_TYPE inVolType = BsConstans.VOLUME_TYPE.FIRST)
	{
		selectedCategory = inCategory;
		selectedCharId = inCharId;
		selectedVolumeType = inVolType;
		StartChapterList();
	}

	//第一章一覧画面（タイプを指定しない）
	public void StartChapterList()
	{
		// Data is loaded before the jump because showing a screen reads its data; the quest list's
		// SetActive reads questDataList, for example.
		guiManager.GetChapterListIncetance().UpdateData();
		RequestPhaseJump(ReConstans.RE_PHASE.CHAPTER_LIST);
	}

	//シナリオ一覧画面（チャプタを指定する）
	public void StartQuestList(int inId)
	{
		selectedCapterId = inId;
		StartQuestList(false);
	}
	
	//シナリオ一覧画面
	public void StartQuestList(bool isLastQuest = false)
	{
		if(isLastQuest)
		{
			// The list opens on the last chosen quest only when isLastQuest is true; otherwise it
			// opens at index 0.
			guiManager.GetQuestListIncetance().StartCurrentQuestId = selectedQuestId;
		}
		guiManager.GetQuestListIncetance().UpdateData();
		RequestPhaseJump(ReConstans.RE_PHASE.QUEST_LIST);
	}
	
	//終了
	public void FinishAllPhase()
	{
		RequestPhaseJump(ReConstans.RE_PHASE.END);
	}
	
	//シナリオ開始
	public void GoScenario(int inId)
	{
		selectedQuestId = inId;
		RequestPhaseJump(ReConstans.RE_PHASE.END);
	}
	
	//戻り遷移
	public void ReturnPhase()
	{
		switch(phase)
		{
		case ReConstans.RE_PHASE.START			:
			break;
		case ReConstans.RE_PHASE.MODE_SELECT	:
			// Leaving mode select sets HOME and END directly, without RequestPhaseJump, so no
			// screen is hidden and the background does not change.
			nextScene = CmnMenu.MENU.HOME;
			phase = ReConstans.RE_PHASE.END;
			break;
		case ReConstans.RE_PHASE.CHAR_SELECT :
			StartModeSelect();
			break;
		case ReConstans.RE_PHASE.CHAPTER_LIST:
			// The chapter list goes back to the character list only for the CHAR category.
			if(selectedCategory == BsConstans.QUEST_CATEGORY.CHAR)
			{
				StartCharSelect();
			}
			else
			{
				StartModeSelect();
			}
			break;
		case ReConstans.RE_PHASE.QUEST_LIST	:
			// The chapter list reopens on the chapter that was just left; selectedCapterId must be
			// a key in the list.
			guiManager.GetChapterListIncetance().StartCurrentChapterId = allQuestData.scenarioChapterList[selectedCapterId].chapterId;
			StartChapterList();
			break;
		case ReConstans.RE_PHASE.END :
			break;
		}
	}
	
	//選択を解除
	public void ClearSelected()
	{
		selectedCategory = BsConstans.QUEST_CATEGORY.STORY;
		selectedCharId = 0;
		selectedCapterId = 0;
		selectedQuestId = 0;
	}
	
	//背景の設定
	public void SetBgDisp(BsConstans.QUEST_CATEGORY inCategory, ReConstans.RE_PHASE inBefore, ReConstans.RE_PHASE inAfter)
	{
		// GetBgType gives NONE only for the quest list in STORY, and NONE means the selected
		// chapter's map is loaded instead. For example, going from CHAPTER_LIST to QUEST_LIST in
		// STORY changes CHARQUEST to NONE, so the map fades in; in CHAR, both sides are CHARQUEST
		// and no fade plays.
		ReGUIBgAnime.TEXTURE_TYPE beforeType = GetBgType(inCategory, inBefore);
		ReGUIBgAnime.TEXTURE_TYPE afterType =  GetBgType(inCategory, inAfter);
		
		//各自の背景を設定
		if(beforeType != ReGUIBgAnime.TEXTURE_TYPE.NONE)
		{
			guiManager.GetBgAnimeIncetance().SetTexture(beforeType, true);
		}
		else //指定なしのばあいにチャプタのマップを読み込む
		{
			// Needs selectedCapterId to be a key in ChapterList, even when it still holds the
			// cleared value 0.
			guiManager.GetBgAnimeIncetance().SetTexture(ChapterList[selectedCapterId].mapPath, true);
		}
		
		if(afterType != ReGUIBgAnime.TEXTURE_TYPE.NONE)
		{
			guiManager.GetBgAnimeIncetance().SetTexture(afterType, false);
		}
		else
		{
			guiManager.GetBgAnimeIncetance().SetTexture(ChapterList[selectedCapterId].mapPath, false);
		}
		
		//アニメーションは共通フェードで固定
		ReGUIBgAnime.ANIMATION_TYPE animaType = ReGUIBgAnime.ANIMATION_TYPE.CMN_FADE;
		
		//テクスチャが違う場合アニメーションを再生する
		if(beforeType != afterType)
		{
			guiManager.GetBgAnimeIncetance().SetAnimation(animaType);
		}
	}
	
	//タイプと現在のフェーズから、背景のタイプを割り出す
	private ReGUIBgAnime.TEXTURE_TYPE GetBgType(BsConstans.QUEST_CATEGORY inCategory, ReConstans.RE_PHASE inPhase)
	{
		ReGUIBgAnime.TEXTURE_TYPE type = ReGUIBgAnime.TEXTURE_TYPE.NONE;
		
		// Every pair other than STORY with QUEST_LIST uses CHARQUEST, START and END included.
		if(inCategory == BsConstans.QUEST_CATEGORY.STORY && inPhase == ReConstans.RE_PHASE.QUEST_LIST)
		{
			type = ReGUIBgAnime.TEXTURE_TYPE.NONE;
		}
		else
		{
			type = ReGUIBgAnime.TEXTURE_TYPE.CHARQUEST;
		}
		return type;
	}
}
