/*
 * Window shown when stamina or exploration points run short, listing ways to recover: a first
 * button for the hero stone, then one button for each owned recovery item of the matching
 * category. SetActive stores the dungeon flag, rebuilds the list through UpdateDisp and plays the
 * open clip with the button colliders off. ProjectUpdate turns the colliders back on when the clip
 * ends, finishes animated closes and refreshes every owned-count label each frame. ClickButton
 * opens BsGUIStaminaWindowCheck for dungeon mode, the common stamina window for normal mode, or
 * the stone-shortage window when stones are too few. The fields that the other methods use are set
 * by Initialize(check, camera).
 */
using UnityEngine;
using System.Collections.Generic;

public class BsGUIStaminaWindow : ProjectBehaviour
{
	private GameObject						scrollObj;
	private GameObject						scrollBarObj;
	private FitsScrollView					scrollCtrl;	
	private List<GameObject>				buttonObjs;
	private BsGUIStaminaWindowCheck			staminaWindowCheck;
	private Animation						anim;
	private bool							isOutAnim;
	private bool							isInAnim;
	private bool							isDungeon;
	private UILabel							title;
	private NGUIAnimationUpdatePanel		animUpdate;
	
	private void UpdateDisp()
	{
		// The list is rebuilt from scratch on each open. ProjectUpdate relies on index 0 being the
		// stone button and on every later index carrying an item id.
		scrollCtrl.Clear();
		buttonObjs.Clear();
		
		// タイトル
		title.text = isDungeon == true ? "探索ポイント" : "スタミナ";
		title.text += "が足りません";
		
		// 英霊石
		buttonObjs.Add(AssetUtil.InstantiateAssetBundle("BattleSelector_Btn_ItemUseBar"));
		ItemModel stoneModel = ItemUtil.GetItemModel(20002);
		buttonObjs[0].transform.Find("txt_itemname").GetComponent<UILabel>().text = stoneModel.GetItemName();
		ItemIcon.setItemIcon(buttonObjs[0].transform.Find("icon_item"), stoneModel);

		// Stone cost depends on the mode. In dungeon mode, the label becomes the item name plus
		// "(N個消費)", with N taken from dungeonStaminaHeroStonePrice.
		int consumptionStaminaStone = isDungeon == true ? DataManager.GetAppConfig().dungeonStaminaHeroStonePrice : DataManager.GetAppConfig().staminaHeroStonePrice;
		buttonObjs[0].transform.Find("txt_itemname").GetComponent<UILabel>().text += "(" + consumptionStaminaStone + "個消費)";
		
		BsGUIButtonCommonParam paramCom	= buttonObjs[0].AddComponent<BsGUIButtonCommonParam>();
		// ClickButton reads this id to tell the stone button apart from the item buttons.
		paramCom.id						= stoneModel.GetItemId();
		
		buttonObjs[0].AddComponent<NGUIOnClick>().add(ClickButton);
		scrollCtrl.Add(buttonObjs[0]);

		// スタミナドロップのアイテム分ボタン生成
		Dictionary<int, ItemData> items = null;
		if(isDungeon == true){
			items = DataManager.GetUserItemStaminaByCategory(UserData.StaminaInfoType.DUNGEON);
		} else {
			items = DataManager.GetUserItemStaminaByCategory(UserData.StaminaInfoType.NORMAL);
		}

		foreach(ItemData data in items.Values)
		{
			// Items with zero or negative count get no button, so buttonObjs indices do not line
			// up with positions in items.
			if(data.num <= 0){
				continue;
			}
			buttonObjs.Add(AssetUtil.InstantiateAssetBundle("BattleSelector_Btn_ItemUseBar"));
			
			int buttonNum = buttonObjs.Count - 1; 
			buttonObjs[buttonNum].transform.Find("txt_itemname").GetComponent<UILabel>().text	= data.model.GetItemName();
			ItemIcon.setItemIcon(buttonObjs[buttonNum].transform.Find("icon_item"), data.model);
			
			BsGUIButtonCommonParam buttonParamCom	= buttonObjs[buttonNum].AddComponent<BsGUIButtonCommonParam>();
			buttonParamCom.id						= data.itemId;
			
			buttonObjs[buttonNum].AddComponent<NGUIOnClick>().add(ClickButton);
			scrollCtrl.Add(buttonObjs[buttonNum]);
		}
	
		scrollCtrl.CalcActiveObjNum();	
	}

	/// <summary>
	/// Turning off every button's BoxCollider makes taps ignored while the open clip plays;
	/// ProjectUpdate turns them back on afterward.
	/// </summary>
	private void SetScrollCollisionActive(bool inActive) 
	{
		foreach(GameObject obj in buttonObjs){
			obj.GetComponent<BoxCollider>().enabled = inActive;
		}
	}
	
	//////////////////////////////////////////////////////
	// 初期化
	//////////////////////////////////////////////////////
	public override void Initialize()
	{
	
	}
	
	/// <summary>
	/// Wires the close button, sets up the scroll view with the given camera and scroll bar, and
	/// adds a disabled NGUIAnimationUpdatePanel. The check window passed in here is the one opened
	/// for dungeon recovery.
	/// </summary>
	public void Initialize(BsGUIStaminaWindowCheck inStaminaWindowCheck, Camera inCamera)
	{
		staminaWindowCheck	= inStaminaWindowCheck;
		
		gameObject.SetActive(false);
		
		EventDelegate.Add(ProjectUtil.findObj(gameObject.transform, "Btn_close").GetComponent<UIButton>().onClick, ClickButtonCancel);
		
		scrollObj		= ProjectUtil.findObj(transform, "ScrollView").gameObject;
		scrollBarObj	= ProjectUtil.findObj(transform, "Scroll_Bar").gameObject;
		scrollCtrl		= scrollObj.GetComponent<FitsScrollView>();
		scrollCtrl.enabled	= true;
		scrollCtrl.Initialize(inCamera, scrollBarObj.GetComponent<UIScrollBar>());
		scrollCtrl.SetActive(false);
		
		buttonObjs = new List<GameObject>();
		
		anim				= GetComponent<Animation>();
		isOutAnim			= false;
		isInAnim 			= false;
		
		animUpdate			= gameObject.AddComponent<NGUIAnimationUpdatePanel>();
		animUpdate.enabled	= false;

		title				= ProjectUtil.findObj(gameObject.transform, "Title").GetComponent<UILabel>();
	}

	//////////////////////////////////////////////////////
	// 毎フレーム更新
	//////////////////////////////////////////////////////
	public void ProjectUpdate()
	{
		// The panel helper runs only on frames where a clip is playing.
		animUpdate.enabled	= anim.isPlaying;
		
		if(isOutAnim == true && anim.isPlaying == false){
			SetActive(false, false, false);
			isOutAnim = false;
		}
		else if(isInAnim == true && anim.isPlaying == false){
			SetScrollCollisionActive(true);
			scrollObj.SetActive(false);
			scrollObj.SetActive(true);
			isInAnim = false;
		}

		// 個数更新
		if(buttonObjs.Count > 0){
			GameObject numObj	= buttonObjs[0].transform.Find("num_own").gameObject;
			string num			= DataManager.GetUserData().GetHeroStone().ToString();
			numObj.GetComponent<UILabel>().text = num;
		}
		
		// The loop starts at 1 because index 0 is the stone button, whose count comes from the
		// user's hero stone total rather than from an item record.
		for(int i=1; i<buttonObjs.Count; i++){
			BsGUIButtonCommonParam component = buttonObjs[i].GetComponent<BsGUIButtonCommonParam>();
			ItemData data = DataManager.GetUserItem(component.id);
			
			GameObject numObj	= buttonObjs[i].transform.Find("num_own").gameObject;
			string num			= data.num.ToString();
			numObj.GetComponent<UILabel>().text = num;
		}
	}
	
	public void SetActive(bool isActive, bool inDungeon, bool isAnim = true)
	{
		if(isAnim == true){
			if(isActive == true){
				gameObject.SetActive(true);
				
				anim.Stop();
				
				SetScrollCollisionActive(false);
				
				isOutAnim 		= false;
				isInAnim		= true;
				
				anim.Play("cmn_window_open_black");
				SoundManager.Play("srb_se_dialog_disp", false);
			}
			else{
				anim.Play("cmn_window_close_black");
				SoundManager.Play("srb_se_dialog_close", false);
				
				isOutAnim = true;
			}
		}
		else{
			gameObject.SetActive(isActive);
		}

		// isDungeon must be set before UpdateDisp, which uses it for the title, the stone price
		// and the item category. A close called with inDungeon false also resets it.
		isDungeon = inDungeon;

		// On close, the scroll view is deactivated at once, while the window object stays active
		// until the close clip ends.
		scrollCtrl.SetActive(isActive);
		if (isActive) {
			UpdateDisp();
			scrollCtrl.SetPositionIndex(0);
		}

	}
	
	public void ClickButton(GameObject obj)
	{
		int itemId = obj.GetComponent<BsGUIButtonCommonParam>().id;
		// 20002 is the hero stone id that UpdateDisp gives to the first button.
		if(itemId == 20002) {
			int consumptionStaminaStone = isDungeon == true ? DataManager.GetAppConfig().dungeonStaminaHeroStonePrice : DataManager.GetAppConfig().staminaHeroStonePrice;

			// With a price of 5 and 3 owned stones, the stone-shortage window opens and this
			// window stays open.
			if(DataManager.GetUserData().GetHeroStone() >= consumptionStaminaStone) {
				if (isDungeon) {
					staminaWindowCheck.SetActive(true);
					staminaWindowCheck.SetData(true, 0, BsGUIStaminaWindowCheck.STAMINA_TYPE.DUNGEON);
				} else {
					CmnWindow.GetInstance().SetStaminaWindow(true, itemId, UserData.StaminaInfoType.NORMAL);
				}
				// The second argument is inDungeon, and the close is animated.
				SetActive(false, false);
			} else {
				CmnWindow.GetInstance().SetEireiWindow(true, false);
			}
			
		} else {
			if (isDungeon) {
				staminaWindowCheck.SetActive(true);
				staminaWindowCheck.SetData(false, itemId, BsGUIStaminaWindowCheck.STAMINA_TYPE.DUNGEON);
			} else {
				CmnWindow.GetInstance().SetStaminaWindow(true, itemId, UserData.StaminaInfoType.NORMAL);
			}
			SetActive(false, false);
		}
		
		SoundManager.Play("srb_se_click", false);
	}
	
	public void ClickButtonCancel()
	{
		SetActive(false, false);
	}
}
