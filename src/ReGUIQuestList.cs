/*
 * Builds and drives the list of quests for the chapter selected in RePhaseManager. UpdateData
 * copies that chapter's quests, skipping ENDING and ENDING2, and clones one button per quest from
 * an off-screen template. SetActive then labels the buttons in reverse order through DispUpdate,
 * scrolls to the requested quest or to the top, and shows the story and title, the character
 * texture or the common texture, depending on the category. ProjectUpdate keeps the highlighted
 * button in step with the scroll position and finishes the in and out animations. Initialize(...)
 * must run first, and UpdateData must run before SetActive.
 */
using UnityEngine;
using System.Collections.Generic;

public class ReGUIQuestList : ProjectBehaviour
{
	private RePhaseManager phaseManager;
	
	//クエストデータ
	private GameObject scrollObj; //ScrollViewのオブジェクト
	/// <summary>
	/// Template button, stripped of its unused children and parked at (-1000, -1000); each quest
	/// button is a clone of it.
	/// </summary>
	private GameObject listObj; //リストのベースオブジェクト
	/// <summary>
	/// Button i shows questDataList[Count - 1 - i], so the last quest sits at index 0.
	/// </summary>
	private List<GameObject> buttonObjs; //ボタンオブジェクト
	private List<QuestData> questDataList; //クエストリスト
	private FitsScrollView scrollCtrl; //スクロールViewのスクリプト

	
	//モデル、共通テクスチャ、テキスト
	private ReGUICharTexture charTex;
	private ReGUICmnTexture cmnTex;
	private ReGUIStory story;
	private ReGUITitle Title;
	
	private int currentIndex;
	
	/// <summary>
	/// -1 means no quest was requested; SetActive resets it to -1 after each use.
	/// </summary>
	private int startCurrentQuestId; //－１以外の場合、最初に表示する

	// =========================================================
	// アニメーションパラメータ
	// =========================================================
	private Animation anim;
	/// <summary>
	/// True while the out animation plays; ProjectUpdate hides the object once the animation ends.
	/// </summary>
	private bool 	  isOutAnim;

	public int StartCurrentQuestId {
		set {
			startCurrentQuestId = value;
		}
	}
	//カレントオブジェクトを設定
	private void SetObjCurrent(int inIndex, bool isActive)
	{
		// Only the btn_base sprite changes. The id read from the button must already be a valid
		// questDataList index, so DispUpdate has to have run.
		UISprite scrollButton = buttonObjs[inIndex].transform.Find("btn_base").GetComponent<UISprite>();
		int id = buttonObjs[inIndex].GetComponent<BsGUIButtonCommonParam>().id;
		BsConstans.QUEST_TYPE type = questDataList[id].questType;
		scrollButton.spriteName = isActive ? "Btn_scenariobar_act" : "Btn_scenariobar";
	}
	
	//使用しなくなったオブジェクトの破棄
	private void DestroyPartsObj(GameObject inObj)
	{
		// Only inactive objects are destroyed.
		if(!inObj.activeSelf)
		{
			ProjectUtil.destroyObj(inObj);
		}
	}
	
	//表示更新
	private void DispUpdate()
	{
		int index = 0;
		List<QuestData> questList = questDataList;
		// Labels the buttons in reverse quest order. With three quests, button 0 gets id 2, button
		// 1 gets id 1 and button 2 gets id 0. UpdateData created one button per quest, so each
		// index exists.
		for(int i = questDataList.Count - 1; i >= 0; i--)
		{
			buttonObjs[index].SetActive(true);
			buttonObjs[index].GetComponent<BsGUIButtonCommonParam>().id = i;
			buttonObjs[index].transform.Find("num_quest").GetComponent<UILabel>().text = questList[i].questNumberName;
			buttonObjs[index].transform.Find("txt_questname").GetComponent<UILabel>().text = questList[i].questName;
			SetObjCurrent(index, false);
			index++;
		}
		// Every button is first set to inactive, then the one at currentIndex is highlighted.
		SetObjCurrent(currentIndex, true);
	}

	//オブジェクトの入力を設定する
	private void SetScrollCollisionActive(bool inActive)
	{
		foreach(GameObject obj in buttonObjs)
		{
			obj.GetComponent<BoxCollider>().enabled = inActive;
		}
	}

	//初期化
	public override void Initialize()
	{

	}
	
	//初期化
	public void Initialize(RePhaseManager inPhaseManager, ReGUICharTexture inCharTex, ReGUICmnTexture inCmnTex, ReGUIStory inStory, ReGUITitle inTitle ,Camera inCamera)
	{
		// The object is shown while its parts are looked up, then hidden again below until
		// SetActive(true).
		gameObject.SetActive(true);
		phaseManager = inPhaseManager;
		charTex = inCharTex;
		cmnTex = inCmnTex;
		story = inStory;
		Title = inTitle;
		buttonObjs = new List<GameObject>();
		questDataList = null;
		scrollObj = ProjectUtil.findObj(transform, "ScrollView_quest").gameObject;
		anim = GetComponent<Animation>();
		scrollCtrl = scrollObj.GetComponent<FitsScrollView>();
		scrollCtrl.Initialize(inCamera, ProjectUtil.findObj(transform, "Scroll_Bar").GetComponent<UIScrollBar>());
		scrollCtrl.enabled = true;
		// The scroll stays hidden until SetActive shows the list.
		scrollCtrl.SetActive(false);
		currentIndex = 0;
		startCurrentQuestId = -1;
		gameObject.SetActive(false);
		isOutAnim = false;

		//リストのプレハブの取得
		listObj = AssetUtil.InstantiateAssetBundle("BattleSelector_Btn_ScenarioBar");
		ProjectUtil.destroyObj(listObj.transform, "fnt_clear");
		ProjectUtil.destroyObj(listObj.transform, "fnt_new");
		ProjectUtil.destroyObj(listObj.transform, "disable");
		ProjectUtil.destroyObj(listObj.transform, "ClearItem");
		UIWidget W = listObj.AddComponent<UIWidget>();
		W.depth = 2;
		listObj.SetActive(true);
		listObj.transform.position = new Vector3(-1000,-1000);
	}

	//毎フレームの更新
	public void ProjectUpdate()
	{
		if(isOutAnim)
		{
			if(!anim.isPlaying)
			{
				// The out animation has ended, so the object is hidden without playing an
				// animation again.
				SetActive(false, false);
				isOutAnim = false;
			}
		}
		else
		{
			if(!anim.isPlaying) 
			{
				// Colliders are turned off at the start of each animation, so taps do nothing
				// until it finishes.
				SetScrollCollisionActive(true);
			}
		}

		int index = scrollCtrl.CurrentIndex;
		// Only moves the highlight to a button that is shown.
		if(currentIndex != index && buttonObjs[index].activeInHierarchy)
		{
			SetObjCurrent(currentIndex, false);
			currentIndex = index;
			SetObjCurrent(currentIndex, true);
		}

	}

	//ボタンのコールバック
	public void ClickButtonScenario(GameObject obj)
	{
		int id = obj.GetComponent<BsGUIButtonCommonParam>().id;
		// The button's id is a questDataList index; GoScenario receives that quest's questId
		// instead.
		phaseManager.GoScenario(questDataList[id].questId);
		SoundManager.Play("srb_se_click", false);
	}
	
	//アクティブ設定
	public void SetActive(bool isActive, bool isAnim = true)
	{
		if(isAnim)
		{
			if(isActive)
			{
				gameObject.SetActive(true);
				anim.Play("Sq_Right_in");
				SetScrollCollisionActive(false);
				isOutAnim = false;
			}
			else
			{
				// The object stays active; ProjectUpdate hides it when this clip finishes.
				anim.Play("Sq_Right_out");
				SetScrollCollisionActive(false);
				isOutAnim = true;
			}
		}
		else
		{
			gameObject.SetActive(isActive);
		}

		scrollCtrl.SetActive(isActive);

		DispUpdate();

		List<QuestData> questList = questDataList;
		// This local hides the field of the same name, so the field is left as it is here and
		// ProjectUpdate moves the highlight once the scroll reports the new index.
		int currentIndex = 0;
		QuestData currentQuestData = null;
		int id = 0;
		if(startCurrentQuestId != -1)
		{
			// Looks for the button showing startCurrentQuestId and stops at the first hidden
			// button. If no match is found, the list opens at index 0.
			for(int i = 0; i < buttonObjs.Count; i++)
			{
				if(!buttonObjs[i].activeInHierarchy)
				{
					break;
				}
				id = buttonObjs[i].GetComponent<BsGUIButtonCommonParam>().id;
				currentQuestData = questList[id];
				if(startCurrentQuestId == currentQuestData.questId)
				{
					currentIndex = i;
					break;
				}
			}
		}
		scrollCtrl.SetPositionIndex(currentIndex);
		if(buttonObjs[currentIndex].activeInHierarchy)
		{
			id = buttonObjs[currentIndex].GetComponent<BsGUIButtonCommonParam>().id;
		}
		else
		{
			id = buttonObjs[currentIndex].GetComponent<BsGUIButtonCommonParam>().id;
		}
		ChapterData chapter = questDataList[id].chapter;
		// STORY shows the story and title with the chapter's text, CHAR shows the chapter
		// character's texture, and every other category shows the common texture, using the EVENT
		// variant for EVENT and SUB otherwise. Panels are switched only when isAnim is true.
		switch(phaseManager.SelectedCategory)
		{
		case BsConstans.QUEST_CATEGORY.STORY:
			if(isAnim)
			{
				charTex.SetActive(false, true);
				cmnTex.SetActive(false, true);
				story.SetActive(isActive, true);
				Title.SetActive(isActive, true);
			}
			if(isActive)
			{
				story.SetStoryText(chapter.flavorText);
				Title.SetTitleText(chapter.chapterTitle + chapter.chapterName);
			}
			break;
		case BsConstans.QUEST_CATEGORY.CHAR:
			if(isAnim)
			{
				charTex.SetActive(isActive, true);
				cmnTex.SetActive(false, true);
				story.SetActive(false, true);
				Title.SetActive(false, true);
			}
			if(isActive)
			{
				// chapter.charId must be a key in CharList.
				charTex.SetData(phaseManager.CharList[chapter.charId]);
			}
			break;
		default:
			if(isAnim)
			{
				charTex.SetActive(false, true);
				cmnTex.SetActive(isActive, true);
				story.SetActive(false, true);
				Title.SetActive(false, true);
			}
			if(isActive)
			{
				ReGUICmnTexture.TEX_TYPE type = ReGUICmnTexture.TEX_TYPE.SUB;
				if(phaseManager.SelectedCategory == BsConstans.QUEST_CATEGORY.EVENT)
				{
					type = ReGUICmnTexture.TEX_TYPE.EVENT;
				}
				cmnTex.SetData(type);
			}
			break;
		}
		startCurrentQuestId = -1;
	}
	
	//データの更新
	public void UpdateData()
	{
		// SelectedCapterId is used as a key into ChapterList, not as a position.
		List<QuestData> list = phaseManager.ChapterList[phaseManager.SelectedCapterId].questList;
		BsConstans.QUEST_CATEGORY category = phaseManager.ChapterList[phaseManager.SelectedCapterId].category;
		questDataList = new List<QuestData>();
		for(int i = 0; i < list.Count; i++)
		{
			// Ending quests are left out of the list.
			if(list[i].specialQuestType == BsConstans.SPECIAL_QUEST_TYPE.ENDING ||
			   list[i].specialQuestType == BsConstans.SPECIAL_QUEST_TYPE.ENDING2)
			{
				continue;
			}
			else
			{
				questDataList.Add(list[i]);
			}
		}
		currentIndex = 0;
		// The scroll view is cleared, and a new list replaces the previous buttons.
		scrollCtrl.Clear();
		buttonObjs = new List<GameObject>();
		int index = 0;
		for(int i = 0; i < questDataList.Count; i++)
		{
			QuestData data = questDataList [questDataList.Count - 1 - i];
			buttonObjs.Add(GameObject.Instantiate(listObj) as GameObject);
			// Button names are 1-based, for example Quest_Scenario_1 for index 0.
			buttonObjs[index].name = "Quest_Scenario_" + (index + 1);
			buttonObjs[index].transform.localPosition = Vector3.zero;
			buttonObjs[index].transform.localScale = Vector3.one;
			buttonObjs[index].AddComponent<NGUIOnClick>().add(ClickButtonScenario);
			buttonObjs[index].AddComponent<BsGUIButtonCommonParam>();
			scrollCtrl.Add(buttonObjs[index]);
			index++;
		}


	}
}
