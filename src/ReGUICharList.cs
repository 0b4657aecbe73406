/*
 * Shows a character selection screen: a scrollable card list built from the phase manager's
 * character data, sorted by name and narrowed by attribute and rarity filter toggles. UpdateData
 * builds the sorted list and a card template once. UpdateSort feeds UpdateFilter, which rebuilds
 * the displayed subset, hands it to the scroll view and updates the shown/total counter. The
 * filter toggles keep on/off flags in FILTER_BTN order and fold them into two bitmasks. SetActive
 * and ProjectUpdate drive the slide animations, the focused card and left/right scrolling, and a
 * card click opens either the character's chapter list or the hero info scene.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class ReGUICharList : ProjectBehaviour
{
	/// <summary>
	/// LOAD_NUM is computed once at type initialization as 2 + 7 + 1 = 10; assigning the other two
	/// later does not change it.
	/// </summary>
	public static int LOAD_NUM_BACK = 2;
	public static int LOAD_NUM_FORWARD = 7;
	public static int LOAD_NUM = LOAD_NUM_BACK+LOAD_NUM_FORWARD+1;

	/// <summary>
	/// One character entry with its sort and filter keys. rarelity holds a single bit, 1 shifted by
	/// the rarity value, so it can be tested against filterRarelity.
	/// </summary>
	public class SortCharData{
		public CharQuestData data;
		public int sortNum;
		public int attribute;
		public int rarelity;
		public string name;
		
		public SortCharData(CharQuestData inData , int inSortNum , int inAttribute , int inRarelity , string inName ){
			data = inData;
			sortNum = inSortNum;
			attribute = inAttribute;
			rarelity = inRarelity;
			name = inName;
		}
	}

	/// <summary>
	/// The order matches the indices of filterBtnList and isFilterBtnList and the id placed on each
	/// filter button; the first three map to attributes, the rest to rarities.
	/// </summary>
	public enum FILTER_BTN{
		RED,
		GREEN,
		BLUE,
		C,
		UC,
		R,
		SR,
		SSR
	}

	public int StartCurrentCharId{ set{ startCurrentCharId = value; } }

	private RePhaseManager phaseManager;
	private GameObject scrollObj;
	private GameObject scrollBarObj;
	private GameObject cardObj;
	private List<GameObject> buttonObjs;
	/// <summary>
	/// Every listed character, in sort order; null until the first UpdateData, which uses that to
	/// build the list only once.
	/// </summary>
	private List<SortCharData> questCharList;
	/// <summary>
	/// Subset of questCharList that passes the current filters, in the same order.
	/// </summary>
	private List<SortCharData> questDispCharList;
	private ReCharListScrollView scrollCtrl;
	private int startCurrentCharId;
	private List<NGUIToggle> filterBtnList;
	private List<bool> isFilterBtnList;
	private Animation anim;
	private bool isOutAnim;
	private UIButton buttonL;
	private UIButton buttonR;

	/// <summary>
	/// Mask of selected attribute values; 0 means no attribute filter.
	/// </summary>
	private int filterAttribute;
	/// <summary>
	/// Mask of selected rarity bits; 0 means no rarity filter.
	/// </summary>
	private int filterRarelity;
	private bool isSortName;

	/// <summary>
	/// Sorts by name with ties broken by sortNum, or by sortNum alone, then reapplies the filter.
	/// The comparer returns a difference: ids 5 and 3 give 2, so id 3 sorts first.
	/// </summary>
	private void UpdateSort(){
		if (isSortName) {
			questCharList.Sort (
				delegate (SortCharData data1 , SortCharData data2) {
					int result = String.Compare(data1.name,data2.name);
					return (result == 0)?data1.sortNum - data2.sortNum:result;
				}
			);
		} else {
			questCharList.Sort (
				delegate (SortCharData data1 , SortCharData data2) {
					return data1.sortNum - data2.sortNum;
				}
			);			
		}
		UpdateFilter ();
	}

	private void UpdateFilter(){
		questDispCharList = new List<SortCharData>();
		foreach (SortCharData data in questCharList) {
			// A character passes if the mask is 0 or shares at least one bit with its value. With
			// R and SR selected, filterRarelity holds both bits, so a card of either rarity passes
			// while a C card is skipped.
			if(filterRarelity != 0 && (filterRarelity & data.rarelity) == 0){
				continue;
			}
			if(filterAttribute != 0 && (filterAttribute & data.attribute) == 0){
				continue;
			}
			questDispCharList.Add(data);
		}
		// The scroll view is cleared and refilled from the filtered list, then moved back to the
		// first card.
		scrollCtrl.Clear();
		buttonObjs.Clear();
		scrollCtrl.SetData(questDispCharList,buttonObjs,cardObj,this);
		scrollCtrl.CalcActiveObjNum();
		scrollCtrl.SetPositionIndex(0);
		
		// Counter reads shown over total, such as 12/40 when 12 of 40 characters pass.
		string numText = questDispCharList.Count.ToString();
		numText += "/";
		numText += questCharList.Count.ToString();
		ProjectUtil.findObj( transform , "num_hero" ).GetComponent<UILabel>().text = numText;
	}
	
	/// <summary>
	/// Sets all button colliders to inActive and each scroll card's NGUIAnimationUpdatePanel to the
	/// opposite, so the panel runs only while colliders are off during animations. Null cards and
	/// cards without that component are skipped.
	/// </summary>
	private void SetScrollCollisionActive(bool inActive){
		foreach( GameObject button in buttonObjs ) {
			button.GetComponent<BoxCollider>().enabled = inActive;
		}
		if (scrollCtrl.ButtonObjs == null){
			return;
		}
		foreach( GameObject buttonObj in scrollCtrl.ButtonObjs ) {
			if(buttonObj == null){
				continue;
			}
			NGUIAnimationUpdatePanel updateObj = buttonObj.GetComponent<NGUIAnimationUpdatePanel>();
			if(updateObj == null){
				continue;
			}			
			updateObj.enabled = !inActive;
		}
	}

	public override void Initialize (){}

	/// <summary>
	/// Must run before the other methods. It finds the scroll view, its bar and the scroll buttons,
	/// starts the scroll view inactive and adds a priDummy widget under it.
	/// </summary>
	public void Initialize(RePhaseManager inPhaseManager , UnityEngine.Camera inCamera)
	{
		gameObject.SetActive(false);
		phaseManager = inPhaseManager;
		questCharList = null;
		//スクロール内オブジェクトの生成
		buttonObjs = new List<GameObject>();
		scrollObj = transform.Find("ScrollView").gameObject;
		scrollBarObj = ProjectUtil.findObj( transform , "Scroll Bar" ).gameObject;
		anim = GetComponent<Animation>();
		scrollCtrl = scrollObj.GetComponent<ReCharListScrollView>();
		scrollCtrl.Initialize(inCamera,scrollBarObj.GetComponent<UIScrollBar>() );
		scrollCtrl.enabled = true;
		scrollCtrl.SetActive(false);

		GameObject dummyObj = AssetUtil.InstantiateEmptyGameObject( scrollObj.transform );
		dummyObj.AddComponent<UIWidget>();
		dummyObj.name = "priDummy";
		
		startCurrentCharId = -1;
		
		buttonL = ProjectUtil.findObj( transform , "Btn_scroll_L" ).gameObject.GetComponent<UIButton>();
		buttonR = ProjectUtil.findObj( transform , "Btn_scroll_R" ).gameObject.GetComponent<UIButton>();
		filterBtnList = new List<NGUIToggle>();
		isFilterBtnList = new List<bool>();
		// Builds one toggle per FILTER_BTN value in enum order, so list index i matches enum value
		// i; each starts off and carries id i for FilterBtn.
		for (int i = 0; i < Enum.GetNames (typeof(FILTER_BTN)).Length; ++i) {
			switch((FILTER_BTN)i){
			case FILTER_BTN.RED:
				filterBtnList.Add(ProjectUtil.findObj( transform , "Btn_filter_ten" ).gameObject.AddComponent<NGUIToggle>());
				break;
			case FILTER_BTN.GREEN:
				filterBtnList.Add(ProjectUtil.findObj( transform , "Btn_filter_chi" ).gameObject.AddComponent<NGUIToggle>());
				break;
			case FILTER_BTN.BLUE:
				filterBtnList.Add(ProjectUtil.findObj( transform , "Btn_filter_jin" ).gameObject.AddComponent<NGUIToggle>());
				break;
			case FILTER_BTN.C:
				filterBtnList.Add(ProjectUtil.findObj( transform , "Btn_filter_C" ).gameObject.AddComponent<NGUIToggle>());
				break;
			case FILTER_BTN.UC:
				filterBtnList.Add(ProjectUtil.findObj( transform , "Btn_filter_UC" ).gameObject.AddComponent<NGUIToggle>());
				break;
			case FILTER_BTN.R:
				filterBtnList.Add(ProjectUtil.findObj( transform , "Btn_filter_R" ).gameObject.AddComponent<NGUIToggle>());
				break;
			case FILTER_BTN.SR:
				filterBtnList.Add(ProjectUtil.findObj( transform , "Btn_filter_SR" ).gameObject.AddComponent<NGUIToggle>());
				break;
			case FILTER_BTN.SSR:
				filterBtnList.Add(ProjectUtil.findObj( transform , "Btn_filter_SSR" ).gameObject.AddComponent<NGUIToggle>());
				break;
		    }
			isFilterBtnList.Add(false);
			filterBtnList[i].set(isFilterBtnList[i]);
			filterBtnList[i].gameObject.AddComponent<NGUIOnClick>().add( FilterBtn );
			BsGUIButtonCommonParam param = filterBtnList[i].gameObject.AddComponent<BsGUIButtonCommonParam>();
			param.id = i;
		}
		ProjectUtil.findObj( transform , "Btn_reset" ).gameObject.AddComponent<NGUIOnClick>().add( ResetBtn );
		isOutAnim = false;
		filterAttribute = 0;
		filterRarelity = 0;
		// Name sort is the default.
		isSortName = true;
	}
	
	/// <summary>
	/// Finishes a hide once the out animation ends, or re-enables colliders once nothing plays.
	/// Only one scroll input is honoured per call, in the order left key, right key, left button,
	/// right button.
	/// </summary>
	public void ProjectUpdate()
	{
		if(isOutAnim && !anim.isPlaying){
			SetActive(false,false);
			isOutAnim = false;
		}else if(!anim.isPlaying){
			SetScrollCollisionActive(true);
		}
		if( Input.GetKey( UnityEngine.KeyCode.LeftArrow ) ){
			scrollCtrl.SetScrollLR(true);
		}else if( Input.GetKey( UnityEngine.KeyCode.RightArrow ) ){
			scrollCtrl.SetScrollLR(false);
		}
		else if(buttonL.state == UIButton.State.Pressed){			
			scrollCtrl.SetScrollLR(true);
		}else if(buttonR.state == UIButton.State.Pressed){			
			scrollCtrl.SetScrollLR(false);
		}
		// The left button shows only past the first card and the right only before the last;
		// SetColliActive gets false while either button is held.
		buttonL.gameObject.SetActive(scrollCtrl.CurrentIndex > 0 );
		buttonR.gameObject.SetActive(scrollCtrl.CurrentIndex < scrollCtrl.GetObjNum()-1 );
		scrollCtrl.SetColliActive(buttonL.state != UIButton.State.Pressed && buttonR.state != UIButton.State.Pressed );
	}

	public void ClickButton(GameObject obj){
		int id = obj.GetComponent<BsGUIButtonCommonParam>().id;
		
		// When IsOpenMemories is true and the character has no quest data, its hero info opens
		// instead; otherwise the chapter list for that character starts at the FIRST volume. The
		// button id is the key into CharList and QuestCharList.
		if( DataManager.GetCloseModeState().IsOpenMemories() && !phaseManager.QuestCharList.ContainsKey(id) ){
        	SceneHeroInfoParam param = new SceneHeroInfoParam();
			param.infoData = phaseManager.CharList[id];
        	param.isView = false;
        	param.isOffLine = true;
        	SceneManager.GetInstance().ActiveScene( typeof( SceneHeroInfo ) , param );
		}else{
			phaseManager.StartChapterList(BsConstans.QUEST_CATEGORY.CHAR,id,BsConstans.VOLUME_TYPE.FIRST);
		}
		SoundManager.Play( "srb_se_click" , false , null , false );
	}
	
	/// <summary>
	/// Always opens the hero info scene for the character keyed by the button's id.
	/// </summary>
	public void ClickInfoButton(GameObject obj){
		int id = obj.GetComponent<BsGUIButtonCommonParam>().id;

    	SceneHeroInfoParam param = new SceneHeroInfoParam();
		param.infoData = phaseManager.CharList[id];
    	param.isView = false;
    	param.isOffLine = true;
    	SceneManager.GetInstance().ActiveScene( typeof( SceneHeroInfo ) , param );
		SoundManager.Play( "srb_se_click" , false , null , false );
	}

	/// <summary>
	/// Flips the toggle's stored state and visual, then toggles the matching attribute or rarity
	/// bit, which re-filters the list.
	/// </summary>
	public void FilterBtn(GameObject obj){
		int num = obj.transform.GetComponent<BsGUIButtonCommonParam>().id;
		isFilterBtnList[num] = !isFilterBtnList[num];
		filterBtnList[num].set(isFilterBtnList[num]);
		switch((FILTER_BTN)num){
		case FILTER_BTN.RED:
			ClickAttributeFilter(CharController.ATTRIBUTE.RED);
			break;
		case FILTER_BTN.GREEN:
			ClickAttributeFilter(CharController.ATTRIBUTE.GREEN);
			break;
		case FILTER_BTN.BLUE:
			ClickAttributeFilter(CharController.ATTRIBUTE.BLUE);
			break;
		case FILTER_BTN.C:
			ClickRarelityFilter(CharController.RARELITY.C);
			break;
		case FILTER_BTN.UC:
			ClickRarelityFilter(CharController.RARELITY.UC);
			break;
		case FILTER_BTN.R:
			ClickRarelityFilter(CharController.RARELITY.R);
			break;
		case FILTER_BTN.SR:
			ClickRarelityFilter(CharController.RARELITY.SR);
			break;
		case FILTER_BTN.SSR:
			ClickRarelityFilter(CharController.RARELITY.SSR);
			break;
		}
		SoundManager.Play( "srb_se_click" , false , null , false );
	}
	public void ClickAttributeFilter(CharController.ATTRIBUTE inAttr){
		// XOR toggles, so a second click on the same attribute removes its value from the mask.
		filterAttribute ^= (int)inAttr;
		UpdateFilter();
	}
	public void ClickRarelityFilter(CharController.RARELITY inRare){
		// Uses the same shift as SortCharData.rarelity; rarity value 3, for example, toggles bit
		// 8.
		filterRarelity ^= (1<<(int)inRare);
		UpdateFilter();
	}
	/// <summary>
	/// Clears every toggle and both masks, so all characters show again.
	/// </summary>
	public void ResetBtn(GameObject obj){
		for(int i=0;i<isFilterBtnList.Count;i++){
			isFilterBtnList[i] = false;
			filterBtnList[i].set(isFilterBtnList[i]);
		}
		filterAttribute = 0;
		filterRarelity = 0;
		UpdateFilter();
		SoundManager.Play( "srb_se_cancel" , false , null , false );
	}

	/// <summary>
	/// An animated show plays the in animation and calls AllCardUpdate; an animated hide plays the
	/// out animation, and the deactivation happens later from ProjectUpdate. A non-animated hide
	/// also clears info on each card's CharCardMiddle.
	/// </summary>
	public void SetActive( bool isActive , bool isAnim = true ){
		if(isAnim){
			if(isActive){
				gameObject.SetActive(true);
				anim.Play("Sq_Heroall_in");
				SetScrollCollisionActive(false);
				scrollCtrl.AllCardUpdate();
				isOutAnim = false;
			}else{
				anim.Play("Sq_Heroall_out");
				SetScrollCollisionActive(false);
				isOutAnim = true;
			}
		}else{
			gameObject.SetActive(isActive);
			if(!isActive){
				scrollCtrl.SetActive(false);
				for(int i=0;i<scrollCtrl.GetObjNum();i++){
					if(scrollCtrl.GetObj(i) == null){
						continue;
					}
					GameObject card = ProjectUtil.findObj( scrollCtrl.GetObj(i).transform , "Card" ).gameObject;
					card.GetComponent<CharCardMiddle>().info = null;
				}
			}
		}
		if(isActive){
			scrollCtrl.SetActive(true);
		}

		int currentNo = 0;
		if( isActive ){
			// With a requested character id, focuses the first active card whose id matches;
			// otherwise, or with no match, the first card.
			if(startCurrentCharId != -1){
				for(int i=0;i<scrollCtrl.GetObjNum();i++){
					if( scrollCtrl.GetObj(i) == null ){
						continue;
					}
					if( !scrollCtrl.GetObj(i).activeInHierarchy ){
						continue;
					}
					BsGUIButtonCommonParam param = scrollCtrl.GetObj(i).GetComponent<BsGUIButtonCommonParam>();
					if( (param != null) && ( startCurrentCharId == param.id ) ){
						currentNo = i;
						break;
					}
				}
			}
			scrollCtrl.SetPositionIndex(currentNo);
		}
		// The request is one-shot and cleared on every call, shown or hidden.
		startCurrentCharId = -1;
	}

	public void UpdateData(){
		// Builds only once; later calls keep the existing list, sort order and filters.
		if (questCharList != null) {
			return;
		}

		// 親データ
		questCharList = new List<SortCharData> ();
		
		// When IsOpenMemories is true every character is listed, and those without quests get a
		// bare CharQuestData carrying only the id. Otherwise the list holds only characters that
		// have quest data and also appear in CharList.
		if (DataManager.GetCloseModeState ().IsOpenMemories ()) {
			foreach (int key in phaseManager.CharList.Keys){
				CharData charData = phaseManager.CharList [key];
				CharQuestData data = null;
				if(phaseManager.QuestCharList.ContainsKey(key)){
					data = phaseManager.QuestCharList[key];
				}else{
					data = new CharQuestData();
					data.id = key;
				}
				int sortNum = 0;
				// sortNum is the character id, so the id sort orders characters by id.
				sortNum += charData.id;
				int attribute = (int)charData.attribute;
				int rarelity = (1 << (int)charData.rarelity);
				questCharList.Add(new SortCharData( data , sortNum , attribute ,rarelity , charData.charName) );
			}
		} else {
			foreach (int key in phaseManager.QuestCharList.Keys) {
				CharQuestData data = phaseManager.QuestCharList [key];
				if (!phaseManager.CharList.ContainsKey (key)) {
					continue;
				}	
				CharData charData = phaseManager.CharList [key];
				int sortNum = 0;
				sortNum += charData.id;
				int attribute = (int)charData.attribute;
				int rarelity = (1 << (int)charData.rarelity);
				questCharList.Add (new SortCharData (data, sortNum, attribute, rarelity , charData.charName) );
			}
		}
		
		questCharList.Sort (
			delegate (SortCharData data1 , SortCharData data2) {
				return data1.sortNum - data2.sortNum;
			}
		);
		
		buttonObjs = new List<GameObject> ();
		
		// Card template for the scroll view. It is instantiated without a parent and then attached
		// with its local transform kept, hidden, and given a disabled animation update panel.
		// Parts this screen never shows are then destroyed.
		cardObj = AssetUtil.InstantiateAssetBundle ("Card_Middle", null);
		cardObj.transform.SetParent (transform, false);
		cardObj.SetActive (false);
		cardObj.AddComponent<NGUIAnimationUpdatePanel>().enabled = false;
		
		Vector3 pos = cardObj.transform.localPosition;
		pos.x = 0; 
		cardObj.transform.localPosition = pos;
		
		ProjectUtil.destroyObj (cardObj.transform, "Rebirth");
		ProjectUtil.destroyObj (cardObj.transform, "Auth_Limitover");
		ProjectUtil.destroyObj (cardObj.transform, "Auth_Limitover_color");
		ProjectUtil.destroyObj (cardObj.transform, "num_power");
		ProjectUtil.destroyObj (cardObj.transform, "num_lv");
		ProjectUtil.destroyObj (cardObj.transform, "Equip");
		ProjectUtil.destroyObj (cardObj.transform, "miko_lv");
		ProjectUtil.destroyObj (cardObj.transform, "Touch");		
		ProjectUtil.destroyObj (cardObj.transform, "Status_current");
		ProjectUtil.destroyObj (cardObj.transform, "Status_select");
		ProjectUtil.destroyObj (cardObj.transform, "txt_leader");
		ProjectUtil.destroyObj (cardObj.transform, "txt_friend");
		ProjectUtil.destroyObj (cardObj.transform, "fnt_new");
		ProjectUtil.destroyObj (cardObj.transform, "Blackover");
		ProjectUtil.destroyObj (cardObj.transform, "Status_lock");
		ProjectUtil.destroyObj (cardObj.transform, "img_rarity");
		ProjectUtil.destroyObj (cardObj.transform, "jobicon02");
		ProjectUtil.destroyObj (cardObj.transform, "jobicon01");
		ProjectUtil.destroyObj (cardObj.transform, "wakeup");
		ProjectUtil.destroyObj (cardObj.transform, "skillinfo");
		ProjectUtil.destroyObj (cardObj.transform, "Status_lock");
		ProjectUtil.destroyObj (cardObj.transform, "num_progress");
		ProjectUtil.destroyObj (cardObj.transform, "Cost");
		ProjectUtil.destroyObj (cardObj.transform, "Mark_select");
		ProjectUtil.destroyObj (cardObj.transform, "AcceInfo");
		ProjectUtil.destroyObj (cardObj.transform, "ColorInfo");
		ProjectUtil.destroyObj (cardObj.transform, "txt_tablelock");
		ProjectUtil.destroyObj (cardObj.transform, "mark_eventbonus");
		ProjectUtil.destroyObj (cardObj.transform, "icon_skillkind");
		ProjectUtil.destroyObj( cardObj.transform , "jobicon01");
		ProjectUtil.destroyObj( cardObj.transform , "jobicon02");
		ProjectUtil.destroyObj( cardObj.transform , "mark_sa");
		ProjectUtil.destroyObj( cardObj.transform , "mark_guest");
		ProjectUtil.destroyObj( cardObj.transform , "mark_explus");
		// The simple name plate is moved down and changed to a short 184 by 52 sprite.
		Transform simple = ProjectUtil.findObj (cardObj.transform, "Simple");
		pos = simple.localPosition;
		pos.y= -175;
		simple.localPosition = pos;
		UISprite sprite = ProjectUtil.findComponent<UISprite> (simple);
		sprite.spriteName = "card_base_simple_short";
		sprite.width = 184;
		sprite.height = 52;
		
		// SetActive later finds this component on each card's Card child to clear its info.
		ProjectUtil.findObj (cardObj.transform, "Card").gameObject.AddComponent<CharCardMiddle> ();

		// Re-sorts by name after the id sort above; UpdateSort then builds the displayed list.
		isSortName = true;
		UpdateSort ();
	}
}
