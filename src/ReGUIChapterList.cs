/*
 * Shows a scrolling list of chapters for the quest category chosen in the phase manager, and keeps
 * the side panels in step with the focused chapter. Initialize builds a hidden button template
 * once. UpdateData then loads the chapter list, clones one button per chapter and labels them
 * through DispUpdate. SetActive shows or hides the screen, picks the chapter to focus and switches
 * the story, character or common texture panels by category. ProjectUpdate finishes the hide
 * animation and follows the scroll position, and ClickButton turns a button's id, an index into
 * chapterDataList, into a quest-list request.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class ReGUIChapterList : ProjectBehaviour
{
	private enum KEY_STATE{
		NONE,
		USE_KEY,
		USE_STONE,
		BUY_STONE,
		WIAT
	};

	/// <summary>
	/// One-shot focus request: a chapter id to focus on the next SetActive call, which sets it back
	/// to -1.
	/// </summary>
	public int StartCurrentChapterId{ set{ startCurrentChapterId = value; } }

	private RePhaseManager phaseManager;
	private GameObject scrollObj;
	private GameObject listObj;
	private List<GameObject> buttonObjs;
	private List<ChapterData> chapterDataList;
	private FitsScrollView scrollCtrl;
	private ReGUIMainTexture mainTex;
	private ReGUICharTexture charTex;
	private ReGUICmnTexture cmnTex;
	private ReGUIStory story;
	/// <summary>
	/// Position in buttonObjs of the focused button, not a chapter data index; kept in step with
	/// scrollCtrl.CurrentIndex.
	/// </summary>
	private int currentIndex;
	private int startCurrentChapterId;
	private Animation anim;
	/// <summary>
	/// Set while the slide-out animation plays, so ProjectUpdate can deactivate the object once it
	/// ends.
	/// </summary>
	private bool isOutAnim;

	/// <summary>
	/// Swaps the background sprite of the button at position inIndex between the active bar and the
	/// normal bar.
	/// </summary>
	private void SetObjCurrent( int inIndex , bool isActive ){
		//挑戦中マーク
		int dataIndex = buttonObjs[inIndex].GetComponent<BsGUIButtonCommonParam>().id;
		UISprite spr = buttonObjs[inIndex].transform.Find("Background").GetComponent<UISprite>();
		spr.spriteName = (isActive == true) ? "Btn_questbar_act" : "Btn_questbar";
	}
	
	/// <summary>
	/// Buttons list chapters in reverse data order: button num gets data index Count-1-num, so with
	/// three chapters button 0 shows chapter 2 and button 2 shows chapter 0. The id written here
	/// replaces the position set in UpdateData, and ClickButton and SetActive use it to reach
	/// chapterDataList.
	/// </summary>
	private void DispUpdate(){
		int num = 0;
		for (int i = chapterDataList.Count - 1; i >= 0; --i) {
			// Chapters beyond the number of buttons are left without a button.
			if(buttonObjs.Count <= num){
				break;
			}
			ChapterData data = chapterDataList[i];
			
			//章タイトルを表示
			buttonObjs[num].GetComponent<BsGUIButtonCommonParam>().id = i;
			buttonObjs[num].transform.Find("txt_chapter").gameObject.SetActive( true );
			buttonObjs[num].transform.Find("txt_chapter").GetComponent<UILabel>().text = data.chapterTitle + data.chapterName;
			// The side-story mark is set on or off for every chapter, so a relabelled button never
			// keeps an earlier state.
			ProjectUtil.findObj( buttonObjs[num].transform , "mark_gaiden").gameObject.SetActive( data.sideStory );

			num++;
		}
		if( currentIndex < buttonObjs.Count ){
			SetObjCurrent( currentIndex , true );
		}
	}
	
	/// <summary>
	/// Colliders are off during the slide animations so buttons can't be tapped mid-transition;
	/// ProjectUpdate turns them back on once the animation stops.
	/// </summary>
	private void SetScrollCollisionActive(bool inActive){
		foreach( GameObject button in buttonObjs ) {
			button.GetComponent<BoxCollider>().enabled = inActive;
		}
	}

	public override void Initialize (){}

	/// <summary>
	/// Must run before the other methods. It caches the collaborators, sets up the scroll view
	/// unlocked and inactive, and builds the button template, leaving the screen hidden until
	/// SetActive.
	/// </summary>
	public void Initialize(RePhaseManager inPhaseManager,ReGUIMainTexture inMainTex,ReGUICharTexture inCharTex,ReGUICmnTexture inCmnTex,ReGUIStory inStory,UnityEngine.Camera inCamera)
	{
		gameObject.SetActive(true);
		phaseManager = inPhaseManager;
		mainTex = inMainTex;
		charTex = inCharTex;
		cmnTex = inCmnTex;
		story = inStory;
		//スクロール内オブジェクトの生成
		buttonObjs = new List<GameObject>();
		chapterDataList = null;
		scrollObj = ProjectUtil.findObj( transform , "ScrollView_chapter" ).gameObject;
		anim = GetComponent<Animation>();
		scrollCtrl = scrollObj.GetComponent<FitsScrollView>();
		scrollCtrl.Initialize(inCamera,ProjectUtil.findObj( transform , "Scroll_Bar" ).GetComponent<UIScrollBar>() );
		scrollCtrl.enabled = true;
		scrollCtrl.SetActive(false);
		scrollCtrl.IsLock = false;
		currentIndex = 0;
		startCurrentChapterId = -1;

		gameObject.SetActive(false);
		isOutAnim = false;

		// Template for every chapter button; parts this screen never shows are destroyed once
		// here, so the clones made in UpdateData lack them.
		listObj = AssetUtil.InstantiateAssetBundle( "BattleSelector_Btn_Chapter" , transform );

		ProjectUtil.destroyObj( listObj.transform , "fnt_clear" );
		ProjectUtil.destroyObj( listObj.transform , "fnt_new" );
		ProjectUtil.destroyObj( listObj.transform , "fnt_complete" );
		ProjectUtil.destroyObj( listObj.transform , "lock01" );
		ProjectUtil.destroyObj( listObj.transform , "lock02" );
		ProjectUtil.destroyObj( listObj.transform , "lock03" );
		ProjectUtil.destroyObj( listObj.transform , "Lock" );
		ProjectUtil.destroyObj( listObj.transform , "lock_item" );
		ProjectUtil.destroyObj( listObj.transform , "txt_caution" );
		ProjectUtil.destroyObj( listObj.transform , "mark_hard" );
		ProjectUtil.destroyObj( listObj.transform , "mark_campaign" );
		ProjectUtil.destroyObj( listObj.transform , "Score" );

		// Kept inactive and far off screen, so the template itself never shows or takes clicks.
		listObj.SetActive(false);
		listObj.transform.position = new Vector3(-1000,-1000);
	}
	
	public void ProjectUpdate(){
		if(isOutAnim && !anim.isPlaying){
			SetActive(false,false);
			isOutAnim = false;
		}else if(!anim.isPlaying){
			SetScrollCollisionActive(true);
		}
		int idx = scrollCtrl.CurrentIndex;
		// Reacts only when the scroll has settled on a different, active button; the side panel
		// then follows: story text for STORY, and the common texture of type SUB or EVENT for
		// those categories.
		if( currentIndex != idx && buttonObjs[idx].activeInHierarchy ){
			SetObjCurrent(currentIndex,false);
			currentIndex = idx;
			int chapterDataId = buttonObjs[currentIndex].GetComponent<BsGUIButtonCommonParam>().id;
			SetObjCurrent(currentIndex,true);
			if(phaseManager.SelectedCategory == BsConstans.QUEST_CATEGORY.STORY){
				story.SetStoryText( chapterDataList[chapterDataId].flavorText );
			}else if(phaseManager.SelectedCategory == BsConstans.QUEST_CATEGORY.SUB){
				cmnTex.SetData( ReGUICmnTexture.TEX_TYPE.SUB );
			}else if(phaseManager.SelectedCategory == BsConstans.QUEST_CATEGORY.EVENT){
				cmnTex.SetData( ReGUICmnTexture.TEX_TYPE.EVENT );
			}
		}
	}

	public void ClickButton(GameObject obj){
		int id = obj.GetComponent<BsGUIButtonCommonParam>().id;
		// Ids past the end of the current chapter list are ignored.
		if ( id >= chapterDataList.Count){
			return;
		}
		phaseManager.StartQuestList(chapterDataList[id].chapterId);
		SoundManager.Play( "srb_se_click" , false , null , false );
	}

	/// <summary>
	/// With isAnim the right-side in or out animation plays and colliders stay off until it
	/// finishes; without it the object is simply switched on or off.
	/// </summary>
	public void SetActive( bool isActive , bool isAnim = true ){
		if(isAnim){
			if(isActive){
				gameObject.SetActive(true);
				anim.Play("Sq_Right_in");
				SetScrollCollisionActive(false);
				isOutAnim = false;
			}else{
				anim.Play("Sq_Right_out");
				SetScrollCollisionActive(false);
				isOutAnim = true;
			}
		}else{
			gameObject.SetActive(isActive);
		}
		scrollCtrl.SetActive(isActive);

		int curIdx = 0;
		int dataIndex = 0;
		// The search walks the buttons in order and stops at the first inactive one. With a
		// requested chapter id it picks the button showing that chapter; otherwise it picks the
		// first chapter whose IsOpen is true. With no match the first button is focused. The ids
		// read here are those written by the last DispUpdate.
		if(startCurrentChapterId != -1){
			for(int i=0;i<buttonObjs.Count;i++){
				if(!buttonObjs[i].activeInHierarchy){
					break;
				}
				dataIndex = buttonObjs[i].GetComponent<BsGUIButtonCommonParam>().id;
				if( startCurrentChapterId == chapterDataList[dataIndex].chapterId ){
					curIdx = i;
					break;
				}
			}
		}else{
			for(int i=0;i<buttonObjs.Count;i++){
				if(!buttonObjs[i].activeInHierarchy){
					break;
				}
				dataIndex = buttonObjs[i].GetComponent<BsGUIButtonCommonParam>().id;
				if( chapterDataList[dataIndex].IsOpen() ){
					curIdx = i;
					break;
				}
			}		
		}
		currentIndex = curIdx;
		scrollCtrl.SetPositionIndex( currentIndex );

		dataIndex = buttonObjs[curIdx].GetComponent<BsGUIButtonCommonParam>().id;

		if(isActive){
			DispUpdate();
		}
		// Each category shows one panel and hides the others, but only when animating; the panel's
		// data is set only when showing.
		if(phaseManager.SelectedCategory == BsConstans.QUEST_CATEGORY.STORY){
			if(isAnim){
				mainTex.SetActive(isActive , true );
				charTex.SetActive(false , true );
				cmnTex.SetActive(false , true );
				story.SetActive(isActive , true );
			}
			if(isActive){
				story.SetStoryText( chapterDataList[dataIndex].flavorText );
			}
		}else if(phaseManager.SelectedCategory == BsConstans.QUEST_CATEGORY.CHAR){
			if(isAnim){
				mainTex.SetActive(false , true );
				charTex.SetActive(isActive , true );
				cmnTex.SetActive(false , true );
				story.SetActive(false , true );
			}
			if(isActive){
				// For CHAR, the chapter's charId is the key into CharList for the character
				// texture.
				charTex.SetData( phaseManager.CharList[ chapterDataList[dataIndex].charId ]);
			}
		}else{
			if(isAnim){
				mainTex.SetActive(false , true );
				charTex.SetActive(false , true );
				cmnTex.SetActive(isActive , true );
				story.SetActive(false , true );
			}
			if(isActive){
				// Categories other than STORY and CHAR use the common texture: EVENT for EVENT,
				// SUB otherwise.
				ReGUICmnTexture.TEX_TYPE type = ReGUICmnTexture.TEX_TYPE.SUB;
				if(phaseManager.SelectedCategory == BsConstans.QUEST_CATEGORY.EVENT){
					type = ReGUICmnTexture.TEX_TYPE.EVENT;
				}
				cmnTex.SetData(type);
			}
		}
		// Clears the request, so a later SetActive falls back to the first open chapter.
		startCurrentChapterId = -1;
	}

	/// <summary>
	/// CHAR takes the chapter list of the selected character, and any other category indexes
	/// AllQuestList by its enum value. STORY copies only chapters of the selected volume type into
	/// a new list; other categories use the loaded list itself.
	/// </summary>
	public void UpdateData(){
		// データを読み込む
		List<ChapterData> tempChapterData = null;
		if(phaseManager.SelectedCategory == BsConstans.QUEST_CATEGORY.CHAR){
			tempChapterData = phaseManager.QuestCharList[phaseManager.SelectedCharId].chapterList;
		}else{
			tempChapterData = phaseManager.AllQuestList[(int)phaseManager.SelectedCategory];
		}
		if(phaseManager.SelectedCategory == BsConstans.QUEST_CATEGORY.STORY){
			chapterDataList = new List<ChapterData>();
			foreach( ChapterData data in tempChapterData){
				if(data.volumeType != phaseManager.SelectedVolumeType){
					continue;
				}
				chapterDataList.Add(data);
			}
		}else{
			chapterDataList = tempChapterData;
		}

		// Rebuilds the buttons from scratch, one template clone per chapter, named Chapter_1,
		// Chapter_2 and so on.
		scrollCtrl.Clear();
		buttonObjs = new List<GameObject>();
		for(int i=0;i<chapterDataList.Count;++i){
			int idx = buttonObjs.Count;
			buttonObjs.Add( (GameObject)Instantiate(listObj) );
			buttonObjs[idx].name = "Chapter_"+(idx+1);
			buttonObjs[idx].transform.localPosition = Vector3.zero;
			buttonObjs[idx].transform.localScale = Vector3.one;
			buttonObjs[idx].SetActive(true);

			BsGUIButtonCommonParam param = buttonObjs[idx].AddComponent<BsGUIButtonCommonParam>() as BsGUIButtonCommonParam;
			// Placeholder id; DispUpdate below rewrites it with the reversed data index.
			param.id = idx;
			buttonObjs[idx].AddComponent<NGUIOnClick>().add( ClickButton );

			UIWidget widget = buttonObjs[idx].AddComponent<UIWidget>();
			widget.depth = 2;
			
			scrollCtrl.Add( buttonObjs[idx] );
		}
		// A focus left over from a longer list is reset to the first button.
		if( currentIndex >= buttonObjs.Count ){
			currentIndex = 0;
		}
		DispUpdate();
	}
}
