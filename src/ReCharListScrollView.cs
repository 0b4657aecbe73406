/*
 * Shows character cards in a horizontal scroll list built on FitsScrollView, creating real card
 * objects for at most BsGUICharList.LOAD_NUM entries and holding null in every other slot of objs.
 * When the scroll's CurrentIndex changes, Update takes cards lying outside a window of LOAD_NUM
 * slots and moves them into empty slots inside it, then places and refills each one through
 * SetCardData. SetScrollLR starts a button-driven scroll that Update applies each frame, slowing
 * it until it stops or a drag cancels it. Initialize runs first, then SetData, because SetCardData
 * reads questCharList.
 */
using UnityEngine;
using System.Collections.Generic;


public class ReCharListScrollView : FitsScrollView
{ 
	/* *********************************************************
	 * パブリックメンバ変数
	 * *********************************************************/
	public	float	buttonSpeed		= 200f;
	/// <summary>
	/// Fraction of the button scroll speed removed each frame; at 0 the speed never drops, so the
	/// scroll never stops on its own.
	/// </summary>
	public	float	buttonBrakeRate = 0.2f;
	
	
	/* *********************************************************
	 * プライベートメンバ変数
	 * *********************************************************/
	
	//コールバックリスト
	private List<GameObject> buttonObjs;

	//キャラクターリスト
	private List<ReGUICharList.SortCharData> questCharList;
	
	//ロード管理用変数
	private int oldCurrentIndex;
	
	//スクロール管理用変数
	private float buttonNowSpeed;
	/// <summary>
	/// Direction of the button scroll on the panel's local x: +1 for the left button, -1 for the
	/// right.
	/// </summary>
	private float buttonSign;
	
	
	/* *********************************************************
	 * getter/setter
	 * *********************************************************/
	public	List<GameObject>	ButtonObjs
	{
		// The same list that SetData received and appended cards to; null until SetData runs.
		get { return	buttonObjs; }
	}
	
	
	/* *********************************************************
	 * メソッド
	 * *********************************************************/
	
	/**
	 * 初期化処理
	 */ 	
	public void Initialize(Camera inCamera, UIScrollBar inBar)
	{
		
		// The base setup runs first, so the cell size set below is not replaced by it.
		base.Initialize(inCamera, inBar);
		
		// カードサイズ変更に伴い調整
		Vector2 temp = new Vector2(198f, 465f);
		GridParam.cellHeight = temp.y;
		GridParam.cellWidth  = temp.x;
		
		// Update compares CurrentIndex against this value, so the first window move is measured
		// from index 0.
		oldCurrentIndex = 0;
		
		// 初期値設定
		buttonNowSpeed = 0.0f;
		buttonSign = 1f;
	}
	
	/**
	 * 更新処理
	 */ 	
	public void Update()
	{
		base.Update();
		
		// ロード処理
		if (objs.Count > BsGUICharList.LOAD_NUM)
		{
			// The sign of this difference picks the end that cards are taken from: a positive
			// value means the view moved forward, so the cards at the front are taken.
			int t_differNum = CurrentIndex - oldCurrentIndex;
			if (t_differNum != 0)
			{
				// オブジェクトの再配置
				int pointFront = CurrentIndex - BsGUICharList.LOAD_NUM_BACK;
				// The window starts LOAD_NUM_BACK slots before the current index and is clamped to
				// the list. For example, if LOAD_NUM were 10 and LOAD_NUM_BACK 3, with 30 slots
				// and index 25, the front is 22 and the back 32; the back is clamped to 30 and the
				// front becomes 20.
				if(pointFront < 0)
				{
					pointFront = 0;
				}
				int pointBack = pointFront + BsGUICharList.LOAD_NUM;
				if(pointBack > objs.Count)
				{
					pointBack = objs.Count;
					pointFront = pointBack - BsGUICharList.LOAD_NUM;
				}
				
				List<GameObject> refObjs = new List<GameObject>();
				if (t_differNum > 0)
				{
					// Takes every live card before the window front and empties its slot.
					for (int i = 0; i < objs.Count; i++)
					{
						if (i >= pointFront)
						{
							break;
						}
						
						if (objs[i] == null) continue;
						
						refObjs.Add(objs[i]);
						objs[i] = null;
						
					}
				}
				else
				{
					// Going backward, takes live cards from the end of the list down to the window
					// back.
					for (int i = objs.Count - 1; i >= 0; i--)
					{
						if (i < pointBack)
						{
							break;
						}
						
						if (objs[i] == null) continue;
						
						refObjs.Add(objs[i]);
						objs[i] = null;
					}
				}
				
				// Fills only the empty slots in the window, taking the most recently collected
				// card each time. Cards already in the window keep their slots, and the loop ends
				// once the pool is empty.
				for (int i = pointFront; i < pointFront + BsGUICharList.LOAD_NUM; i++)
				{
					if (refObjs.Count <= 0)
					{
						break;
					}
					
					if (objs[i] != null) continue;
					
					objs[i] = refObjs[refObjs.Count - 1];
					
					Vector3 temp = Vector3.zero;
					// A card's x position is GetOffset() times its slot index, so a moved card
					// lands where its new slot belongs.
					temp.x = GetOffset() * i;
					objs[i].transform.localPosition	= temp;
					
					refObjs.RemoveAt(refObjs.Count - 1);
					
					SetCardData(i);
				}
				
				oldCurrentIndex = CurrentIndex;
			}
		}
		
		// ドラッグ中はスクロールを止める
		if (touchData != null)
		{
			// A touch in progress cancels any button scroll.
			buttonNowSpeed = 0f;
		}
		
		// スクロール中はバーを表示
		if (buttonNowSpeed > 0f)
		{
			isDispBar = true;
		}
		
		// スクロールの更新
		if (buttonNowSpeed > 0f)
		{
			// Moves the panel by the current speed in the chosen direction.
			float x = panel.transform.localPosition.x;
			x += buttonNowSpeed * buttonSign;
			
			SetPosition(x);
			
			// Speed falls by buttonBrakeRate each frame: 200, then 160, then 128 and so on,
			// and stops once it drops below one unit per frame.
			buttonNowSpeed -= buttonNowSpeed * buttonBrakeRate;
			if (buttonNowSpeed < 1f)
			{
				buttonNowSpeed = 0f;
			}
		}
	}
	
	/**
	 * データの設定
	 */ 	
	public void SetData(List<ReGUICharList.SortCharData> inData, List<GameObject> inObj, GameObject inBaseObj, ReGUICharList inGui)
	{
		
		//データの取得とタグの付与
		questCharList = inData;
		//コールバック格納リスト
		buttonObjs = inObj;
		
		for (int i = 0; i < questCharList.Count; i++)
		{
			GameObject obj = null;
			// Only the first LOAD_NUM entries get a card. The other entries get null slots, so
			// objs.Count always matches the data count, and Update can later move cards into those
			// slots.
			if (i < BsGUICharList.LOAD_NUM)
			{
			
				obj = GameObject.Instantiate(inBaseObj) as GameObject;
				obj.SetActive(true);
				
				// Both the card and its info button get click handlers and a
				// BsGUIButtonCommonParam that SetCardData fills with the character id.
				obj.AddComponent<NGUIOnClick>().add(inGui.ClickButton);
				
				ProjectUtil.findObj(obj.transform, "Btn_info").gameObject.AddComponent<NGUIOnClick>().add(inGui.ClickInfoButton);
				
				
				obj.AddComponent<BsGUIButtonCommonParam>();
				ProjectUtil.findObj(obj.transform, "Btn_info").gameObject.AddComponent<BsGUIButtonCommonParam>();
				buttonObjs.Add(obj);
				// SetCardData looks the card up through objs[i], so it is called only after the
				// card is added.
				this.Add(obj);
				
				SetCardData(i);
			}
			else
			{
				objs.Add(null);
			}
		}
	}
	
	public void AllCardUpdate()
	{
		// Guards against a call made before the list exists.
		if (objs == null)
		{
			return;
		}
		
		for (int i = 0; i < objs.Count; i++)
		{
			if (objs[i] == null)
			{
				continue;
			}
			
			SetCardData(i);
		}
	}
	
	/// <summary>
	/// Returns without change for an index past the list or for an empty slot. Otherwise it builds
	/// the card from a level-1 user record with no limit-overs, no promotions and cleared city
	/// rates, and writes the character id to both buttons so the click handlers can tell which
	/// character was chosen.
	/// </summary>
	private void SetCardData(int index)
	{
		if (objs.Count <= index)
		{
			return;
		}
		if (objs[index] == null)
		{
			return;
		}
		
		GameObject obj = objs[index];
		
		
		CharQuestData data = questCharList[index].data;
		CharBaseData baseData = ItemUtil.GetItemModel(data.id) as CharBaseData;
		UserCharaData userData = null;

		if (userData == null)
		{
			userData = new UserCharaData();
			userData.charaId = data.id;
			userData.level = 1;
			userData.limitOverNum = 0;	
			userData.promoteItem = new bool[6];
			userData.promoteNum = 0;
		}
		
		CityRateParam cityParam;
		cityParam = new CityRateParam();
		cityParam.Clear();
		
		CharData charData = new CharData(baseData, userData, cityParam);
		
		
		
		BsGUIButtonCommonParam param = obj.GetComponent<BsGUIButtonCommonParam>();
		param.id = charData.id;
		param = ProjectUtil.findObj(obj.transform, "Btn_info").gameObject.GetComponent<BsGUIButtonCommonParam>();
		param.id = charData.id;
		
		obj.name = charData.charName;
		// The info button is shown only while IsOpenMemories reports true.
		ProjectUtil.findObj(obj.transform, "Btn_info").gameObject.SetActive(DataManager.GetCloseModeState().IsOpenMemories());
		ProjectUtil.findObj(obj.transform, "Card").gameObject.GetComponent<CharCardMiddle>().info = charData;
	}
	
	/**
	 * オブジェクトのスクロールの実行司令
	 * @params isL	左ならTrue, 右ならFalse
	 */
	public void SetScrollLR(bool isL)
	{
		isFitsNow = false;
		buttonNowSpeed = buttonSpeed;
		// Left scrolls toward positive x; Update then decays the speed starting from buttonSpeed.
		buttonSign = isL ? 1f : -1f;
	}
	
	//アクティブ数計算
	public override void CalcActiveObjNum()
	{
		// The bar size is one over the slot count, empty slots included. With 0 slots, the float
		// division gives infinity.
		activeObjNum = objs.Count;
		
		if (bar != null)
		{
			bar.barSize = (float)1/activeObjNum;
		}
	}
}
