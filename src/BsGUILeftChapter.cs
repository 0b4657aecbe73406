/*
 * Drives a left-side panel of a quest selection screen with three regions: a key item counter, a
 * story area with a world-map texture and cloud effect, and a dungeon area showing stamina points,
 * a reward icon and enemy portraits. The three-argument Initialize must run first; it finds child
 * objects by name and caches them in fields that every other method relies on. ProjectUpdate is
 * polled each frame and advances the pending hide, the story texture load started by SetStoryTex,
 * and the volume banner animation driven by PlayVolumeAnime. Enemy portraits load asynchronously:
 * SetDungeonQuestData requests bundles and ProjectUpdate assigns them once all are loaded, while
 * hiding without animation unloads them.
 */
using UnityEngine;
using System.Collections.Generic;

public class BsGUILeftChapter : ProjectBehaviour {
	/// <summary>
	/// Pairs the icon sprite and count label of one key slot; Initialize fills two slots from
	/// children named with a two-digit suffix.
	/// </summary>
	public struct KeySet
	{
		public UISprite spr;
		public UILabel label;
	}

	private GameObject		keyObj;
	private GameObject		dungeonObj;
	private Animation		anim;
	/// <summary>
	/// Set when the out animation starts; ProjectUpdate hides the panel once that animation has
	/// stopped, then clears the flag.
	/// </summary>
	private bool			isOutAnim;

	KeySet[]				keys;
	Transform				storyTrf;
	UILabel					storyText;
	GameObject				mapObj;
	UILabel					storyVolumeText;

	/// <summary>
	/// Enemy ids to show for the current quest, index-aligned with enemyTexture.
	/// </summary>
	List<int>				monsterDispId;
	/// <summary>
	/// Every portrait bundle requested and not yet unloaded, without duplicates; used both to test
	/// readiness and to unload.
	/// </summary>
	List<int>				monsterId;
	UITexture[]				enemyTexture;
	/// <summary>
	/// False while portraits are pending; ProjectUpdate sets it back to true after assigning them.
	/// </summary>
	bool					isDispEnemy;

	BsGUIDungeonFriendList	dungeonFriend;
	BsGUISubItemList		subItemList;

	public static float		DUNGEON_TEXT_POS_Y_TOP	= 74f;
	public static float		DUNGEON_TEXT_POS_Y_BOT	= -210f;

	private enum STEP
	{
		TEX_LOAD_REQUEST = 0,
		TEX_LOADING,
		FINISH,
	}
	/// <summary>
	/// Runs TEX_LOAD_REQUEST, then TEX_LOADING, then FINISH.
	/// </summary>
	STEP					step;
	string					lastTexPath;
	UITexture				storyTexture;
	TweenPosition			storyTween;
	AEAuth3.NGUIAEImage		storyAuth;

	Animation				volumeAnime;
	public enum VOLUME_ANIME_STEP
	{
		NONE = 0,
		IN_ANIME,
		WAIT,
		OUT_ANIME,
	}
	/// <summary>
	/// Cycles NONE, IN_ANIME, WAIT, OUT_ANIME and back to NONE; PlayVolumeAnime starts each
	/// animation and ProjectUpdate moves on when one ends.
	/// </summary>
	VOLUME_ANIME_STEP		vaStep;
	public VOLUME_ANIME_STEP	VaStep	{ get{ return vaStep; } }


	/// <summary>
	/// All setup lives in the three-argument overload.
	/// </summary>
	public override void Initialize()
	{

	}

	/// <summary>
	/// Leaves both the panel and the volume banner inactive, so SetActive(true) is needed before
	/// anything is seen.
	/// </summary>
	public void Initialize(BsGUIDungeonFriendList inDungeonFriend, BsGUISubItemList inSubItemList, GameObject inVolumeAnime)
	{
		dungeonFriend	= inDungeonFriend;
		subItemList		= inSubItemList;
		volumeAnime		= inVolumeAnime.GetComponent<Animation>();
		volumeAnime.gameObject.SetActive(false);

		gameObject.SetActive(false);
		anim		= GetComponent<Animation>();
		keyObj		= gameObject.transform.Find("SubQuest_Keys").gameObject;
		storyTrf	= gameObject.transform.Find("MapAdd");
		storyText	= storyTrf.Find("txt_story").GetComponent<UILabel>();
		Transform	volTran	= storyTrf.Find("Vol_base");
		volTran.gameObject.SetActive(true);
		storyVolumeText = volTran.Find("txt_voltitle").GetComponent<UILabel>();
		mapObj		= gameObject.transform.Find("ClipMap").gameObject;
		isOutAnim	= false;
		keys		= new KeySet[2];

		for(int i=0; i<keys.Length; i++)
		{
			keys[i]			= new KeySet();
			// Index 0 builds the names "Icon_key01" and "num_key01".
			keys[i].spr		= keyObj.transform.Find("Icon_key" + (i+1).ToString("D2")).GetComponent<UISprite>();
			keys[i].label	= keyObj.transform.Find("num_key" + (i+1).ToString("D2")).GetComponent<UILabel>();
		}

		NGUIOnClick itemButton		= ProjectUtil.findObj(keyObj.transform, "Btn_iteminfo").gameObject.AddComponent<NGUIOnClick>();
		NGUIOnClick itemExpButton	= ProjectUtil.findObj(keyObj.transform, "Btn_iteminfo_code").gameObject.AddComponent<NGUIOnClick>();

		itemButton.add(ItemButton);
		itemExpButton.add(ItemExpButton);
		
		dungeonObj			= gameObject.transform.Find("DungeonAll").gameObject;
		// The icon is stripped of unwanted children and given a CharCardIcon before being cloned,
		// so the copy inherits both; both copies share the name "cardIcon", which SetDungeonData
		// searches for.
		GameObject cardIcon	= AssetUtil.InstantiateAssetBundle("Card_Icon", transform);
		cardIcon.transform.localScale = Vector3.one;
		cardIcon.name		= "cardIcon";

		Transform cardDummyTran = ProjectUtil.findObj(cardIcon.transform, "Card");
		cardDummyTran.gameObject.AddComponent<CharCardIcon>();
		
		ProjectUtil.destroyObj(cardIcon.transform, "wakeup");
		ProjectUtil.destroyObj(cardIcon.transform, "txt_lv");
		ProjectUtil.destroyObj(cardIcon.transform, "num_lv");
		ProjectUtil.destroyObj(cardIcon.transform, "Auth_Limitover_color");
		ProjectUtil.destroyObj(cardIcon.transform, "Auth_Limitover");
		ProjectUtil.destroyObj(cardIcon.transform, "fnt_get");
		ProjectUtil.destroyObj(cardIcon.transform, "gacha_info");
		ProjectUtil.destroyObj(cardIcon.transform, "AcceInfo");
		ProjectUtil.destroyObj(cardIcon.transform, "SkllLv");
		ProjectUtil.destroyObj(cardIcon.transform, "mark_explus");

		GameObject cardIcon2 = Object.Instantiate(cardIcon) as GameObject;
		cardIcon2.name		= "cardIcon";

		// Passing false keeps the icon's local transform values instead of its world position.
		cardIcon.transform.SetParent(dungeonObj.transform.Find("Dungeron_chapter").Find("Icon_Card"), false);
		cardIcon2.transform.SetParent(dungeonObj.transform.Find("Dungeon_quest").Find("Icon_Card"), false);
		
		enemyTexture	= new UITexture[2];
		for (int i = 0; i < 2; i++)
		{
			enemyTexture[i]						= (ProjectUtil.findObj(dungeonObj.transform, "enemy_icon" + ( i + 1 ).ToString( "D2" ))).GetComponent<UITexture>();
			enemyTexture[i].mainTexture			= null;
			// Each portrait gets its own new material instance.
			enemyTexture[i].material			= new Material(Shader.Find("SRB/CardKira"));
			CharUtil.setTex(enemyTexture[i], null);
		}

		NGUIOnClick friendButton	= ((dungeonObj.transform.Find("Dungeon_quest")).Find("Btn_cleartime")).gameObject.AddComponent<NGUIOnClick>();
		friendButton.add(FriendButton);

		monsterDispId			= new List<int>();
		monsterId				= new List<int>();
		isDispEnemy				= true;
		storyTrf.gameObject.SetActive(false);
		mapObj.SetActive(false);
		// FINISH with an empty path means ProjectUpdate loads nothing until SetStoryTex is called.
		step					= STEP.FINISH;
		lastTexPath				= string.Empty;

		Transform worldMapTran	= ProjectUtil.findObj(mapObj.transform, "WorldMap");
		storyTexture			= worldMapTran.GetComponent<UITexture>();
		storyTween				= worldMapTran.GetComponent<TweenPosition>();
		storyAuth				= worldMapTran.Find("Auth_kumo").GetComponent<AEAuth3.NGUIAEImage>();
		storyAuth.gameObject.SetActive(true);
		storyAuth.playLoop		= false;

		vaStep					= VOLUME_ANIME_STEP.NONE;
	}

	public void ProjectUpdate()
	{
		// Finishes a hide begun by SetActive(false); hiding without animation also unloads the
		// portrait bundles.
		if(isOutAnim && !anim.isPlaying)
		{
			SetActive(false, false);
			isOutAnim = false;
		}

		// Toggling the dungeon object off and on again each frame the panel animation plays makes
		// Unity run its components' disable and enable handling again.
		if(anim.isPlaying && dungeonObj.activeInHierarchy)
		{
			dungeonObj.SetActive(false);
			dungeonObj.SetActive(true);
		}

		if(dungeonObj.activeInHierarchy)
		{
			StaminaInfo	sInfo	= DataManager.GetUserData().getStaminaDungeonInfo();
			int stamina			= sInfo.stamina;
			int max				= sInfo.max;
			int time			= sInfo.time;

			// Five point icons: those at or past max are hidden, those below stamina are white,
			// the rest grey; stamina 2 and max 3 give two white, one grey and two hidden.
			for(int i=0; i<5; i++)
			{
				Transform imageTran	= ProjectUtil.findObj(dungeonObj.transform, "icon_point" + (i+1).ToString("D2"));
				imageTran.gameObject.SetActive(i < max);
				Color col;
				ColorUtility.TryParseHtmlString("#646464", out col);
				imageTran.GetComponent<UISprite>().color = (i < stamina) ? Color.white : col;
			}
			
			UILabel	timer		= ProjectUtil.findObj(dungeonObj.transform, "num_pointtime").GetComponent<UILabel>();
			// The timer is hidden only when stamina is full.
			timer.gameObject.SetActive(!(stamina == max));
			// time is split into minutes and two-digit seconds, so 125 gives "2:05" after the
			// prefix.
			string text			= "あと" + (time / 60).ToString() + ":" + (time % 60).ToString("D2");
			timer.text			= text;
		}

		if(!isDispEnemy)
		{
			bool isLoaded = true;
			// Every requested bundle must be loaded, not just the ones now displayed, before any
			// portrait is assigned.
			foreach(int monId in monsterId)
			{
				string texPath	= "Textures/CharImage/QuestInfo/card_questinfo_" + monId.ToString("D4");
				if(!AssetUtil.CheckAssetBundleLoaded(texPath))
				{
					isLoaded	= false;
					break;
				}
			}

			if(isLoaded)
			{
				// Entry i of monsterDispId goes to enemyTexture[i]; a bundle that returns null
				// leaves that portrait hidden.
				for(int i=0; i<monsterDispId.Count; i++)
				{
					string texPath	= "Textures/CharImage/QuestInfo/card_questinfo_" + monsterDispId[i].ToString("D4");
					if(AssetUtil.CheckAssetBundleLoaded(texPath))
					{
						Object tex	= AssetUtil.GetAssetBundle(texPath);
						if(tex != null)
						{
							CharUtil.setTex(enemyTexture[i], tex);
							enemyTexture[i].gameObject.SetActive(true);
						}
					}
				}
				// Set even when some textures were null, so the assignment is not retried.
				isDispEnemy	= true;
			}
		}

		switch(step)
		{
		case STEP.TEX_LOAD_REQUEST:
			// Requests the bundle only if it is neither loaded nor already loading; the step
			// advances either way, so an already-loaded bundle is picked up on the next frame.
			if(!AssetUtil.CheckAssetBundleLoaded(lastTexPath) && !AssetUtil.IsLoadingAssetBundle(lastTexPath))
			{
				AssetUtil.LoadAssetBundle(lastTexPath, AssetManager.OWNER.SceneBattleSelector, 3);
			}
			step		= STEP.TEX_LOADING;
			break;

		case STEP.TEX_LOADING:
			if(AssetUtil.CheckAssetBundleLoaded(lastTexPath))
			{
				object loadTex			= AssetUtil.GetAssetBundle(lastTexPath);
				storyTexture.mainTexture	= loadTex == null ? null : (Texture) loadTex;
				step					= STEP.FINISH;
			}
			break;

		case STEP.FINISH:
			// Nothing to do.
			break;
		}

		switch(vaStep)
		{
		// WAIT holds until PlayVolumeAnime is called again.
		case VOLUME_ANIME_STEP.IN_ANIME:
			if(!volumeAnime.isPlaying)
			{
				vaStep = VOLUME_ANIME_STEP.WAIT;
			}
			break;

		case VOLUME_ANIME_STEP.OUT_ANIME:
			if(!volumeAnime.isPlaying)
			{
				vaStep = VOLUME_ANIME_STEP.NONE;
			}
			break;
		}
	}

	/// <summary>
	/// With isAnim, showing activates the object and plays the in clip, while hiding plays the out
	/// clip and leaves the object active until ProjectUpdate sees the clip end. Without isAnim the
	/// change is immediate, and hiding also unloads every portrait bundle in monsterId and empties
	/// it, so the next SetDungeonQuestData requests them again.
	/// </summary>
	public void SetActive(bool isActive, bool isAnim = true)
	{
		if(isAnim)
		{
			if(isActive)
			{
				gameObject.SetActive(true);
				// Stop before Play restarts from the beginning even if the other clip is halfway
				// through; clearing isOutAnim cancels a pending hide.
				anim.Stop();
				anim.Play("Sq_Left_in");
				isOutAnim = false;
			}
			else
			{
				anim.Stop();
				anim.Play("Sq_Left_out");
				isOutAnim = true;
			}
		}
		else
		{
			gameObject.SetActive(isActive);
			if(!isActive)
			{
				foreach(int monId in monsterId)
				{
					string texPath	= "Textures/CharImage/QuestInfo/card_questinfo_" + monId.ToString("D4");
					AssetUtil.UnloadAssetBundle(texPath, GetType(), true);
				}
				monsterId.Clear();
			}
		}
	}

	public void ItemButton(GameObject obj)
	{
		// Differs from ItemExpButton only in the flag passed to UpdateData.
		subItemList.UpdateData(false);
		subItemList.SetActive(true, true);
		SoundManager.Play("srb_se_click", false, null, false);
	}
	
	public void ItemExpButton(GameObject obj)
	{
		subItemList.UpdateData(true);
		subItemList.SetActive(true, true);
		SoundManager.Play("srb_se_click", false, null, false);
	}

	public void SetStoryActive(bool isActive)
	{
		storyTrf.gameObject.SetActive(isActive);
		mapObj.SetActive(isActive);
	}

	public void SetStoryText(string inText)
	{
		storyText.text	= inText;
	}

	public void SetStoryVolume(BsConstans.VOLUME_TYPE inType)
	{
		switch(inType)
		{
		case BsConstans.VOLUME_TYPE.FIRST:
			storyVolumeText.text = "第１部";
			Color col;
			ColorUtility.TryParseHtmlString("#FFFFFF", out col);
			storyVolumeText.gradientTop = col;
			ColorUtility.TryParseHtmlString("#5DF1FF", out col);
			storyVolumeText.gradientBottom = col;
			ColorUtility.TryParseHtmlString("#031CD8", out col);
			storyVolumeText.effectColor	= col;
			break;
		
		case BsConstans.VOLUME_TYPE.SECOND:
			storyVolumeText.text = "第２部";
			Color col2;
			ColorUtility.TryParseHtmlString("#FFFFFF", out col2);
			storyVolumeText.gradientTop = col2;
			ColorUtility.TryParseHtmlString("#FF99D9", out col2);
			storyVolumeText.gradientBottom = col2;
			ColorUtility.TryParseHtmlString("#AA0A86", out col2);
			storyVolumeText.effectColor = col2;
			break;
		}
	}

	public void SetStoryTex(string inPath)
	{
		// Skips only when the same path is requested and its bundle is already loaded; a repeat
		// request while loading restarts the step, and ProjectUpdate does not request twice
		// because it checks IsLoadingAssetBundle.
		if(AssetUtil.CheckAssetBundleLoaded(lastTexPath) && inPath == lastTexPath)	return;
		step					= STEP.TEX_LOAD_REQUEST;
		lastTexPath				= inPath;
		// Cleared at once so the previous map is not shown while the new one loads.
		storyTexture.mainTexture = null;

		// 3Dチュートリアル挿入ストーリー
		float outTime = 0.1f;
		// 3D_CLOUD01
		if (!DataManager.GetUserData().IsFinishSingleTutorial(UserData.SingleTutorial.ST_CLOUD01))
		{
			// The first unfinished cloud tutorial, checked in order, picks the time: 0.1 for
			// CLOUD01, then 2.0 for CLOUD02, rising by 2 up to 14.0 for CLOUD08, and 16.0 once all
			// are finished.
			outTime = 0.1f;
		}
		// 3D_CLOUD02
		else if (!DataManager.GetUserData().IsFinishSingleTutorial(UserData.SingleTutorial.ST_CLOUD02))
		{
			outTime = 2.0f;
		}
		// 3D_CLOUD03
		else if (!DataManager.GetUserData().IsFinishSingleTutorial(UserData.SingleTutorial.ST_CLOUD03))
		{
			outTime = 4.0f;
		}
		// 3D_CLOUD04
		else if (!DataManager.GetUserData().IsFinishSingleTutorial(UserData.SingleTutorial.ST_CLOUD04))
		{
			outTime = 6.0f;
		}
		// 3D_CLOUD05
		else if (!DataManager.GetUserData().IsFinishSingleTutorial(UserData.SingleTutorial.ST_CLOUD05))
		{
			outTime = 8.0f;
		}
		// 3D_CLOUD06
		else if (!DataManager.GetUserData().IsFinishSingleTutorial(UserData.SingleTutorial.ST_CLOUD06))
		{
			outTime = 10.0f;
		}
		// 3D_CLOUD07
		else if (!DataManager.GetUserData().IsFinishSingleTutorial(UserData.SingleTutorial.ST_CLOUD07))
		{
			outTime = 12.0f;
		}
		// 3D_CLOUD08
		else if (!DataManager.GetUserData().IsFinishSingleTutorial(UserData.SingleTutorial.ST_CLOUD08))
		{
			outTime = 14.0f;
		}
		// 3D_FINISH
		else
		{
			outTime = 16.0f;
		}
		// Using one value for all three times matches the start time PlayCloud uses for that
		// stage, and the end time of CLOUD08 once all are finished.
		storyAuth.playTime = storyAuth.playInTime = storyAuth.playOutTime = outTime;

	}
	/// <summary>
	/// Values ordered before CLOUD01 or after CLOUD08 are ignored. Each stage plays from its start
	/// to its end time, two seconds apart, e.g. CLOUD03 from 4.0 to 6.0, and is then recorded as
	/// finished, so the next SetStoryTex selects the following stage.
	/// </summary>
	public void PlayCloud(UserData.SingleTutorial inType)
	{
		if(UserData.SingleTutorial.ST_CLOUD01 >  inType) return;
		if(UserData.SingleTutorial.ST_CLOUD08 <  inType) return;
		float createTime = 0.1f;
		float destTime = 0.1f;

		switch (inType)
		{
			case UserData.SingleTutorial.ST_CLOUD01:
				createTime = 0.1f;
				destTime = 2.0f;
				break;
			case UserData.SingleTutorial.ST_CLOUD02:
				createTime = 2.0f;
				destTime = 4.0f;
				break;
			case UserData.SingleTutorial.ST_CLOUD03:
				createTime = 4.0f;
				destTime = 6.0f;
				break;
			case UserData.SingleTutorial.ST_CLOUD04:
				createTime = 6.0f;
				destTime = 8.0f;
				break;
			case UserData.SingleTutorial.ST_CLOUD05:
				createTime = 8.0f;
				destTime = 10.0f;
				break;
			case UserData.SingleTutorial.ST_CLOUD06:
				createTime = 10.0f;
				destTime = 12.0f;
				break;
			case UserData.SingleTutorial.ST_CLOUD07:
				createTime = 12.0f;
				destTime = 14.0f;
				break;
			case UserData.SingleTutorial.ST_CLOUD08:
				createTime = 14.0f;
				destTime = 16.0f;
				break;
		}

		storyAuth.playTime		= storyAuth.playInTime = createTime;
		storyAuth.playOutTime	= destTime;

		storyAuth.Play();

		// ストーリー済みを記録
		DataManager.GetUserData().EndSingleTutorial(inType);
	}

	/// <summary>
	/// With isSoon the tween object is moved first, so the 0.25 second tween starts and ends at
	/// inPos; otherwise it moves from the current position.
	/// </summary>
	public void SetStoryPos(Vector3 inPos, bool isSoon = false)
	{
		if(isSoon)
		{
			storyTween.transform.localPosition	= inPos;
		}
		storyTween.from		= storyTween.transform.localPosition;
		storyTween.to		= inPos;
		storyTween.enabled	= true;
		storyTween.duration	= 0.25f;
		
		TweenPosition.Begin(storyTween.gameObject, storyTween.duration, storyTween.to);
	}

	public void SetKeyActive(bool isActive)
	{
		keyObj.SetActive(isActive);
	}

	/// <summary>
	/// Fills slots in the order the quest key collection enumerates, stopping after two. Item id
	/// 20302 gets its own sprite, and a key the user lacks shows 0.
	/// </summary>
	public void UpdateKeyData()
	{
		int		num	= 0;

		foreach(ItemQuestKey itemKey in DataManager.GetItemQuestKey().Values)
		{
			if(itemKey.GetItemId() == 20302)
			{
				keys[num].spr.spriteName = "icon_key_glow";
			}
			else
			{
				keys[num].spr.spriteName = "icon_key_atr";
			}
			ItemData	data = DataManager.GetUserItem(itemKey.itemId);
			int count = (data != null) ? data.num : 0;
			keys[num].label.text = count.ToString();
			
			++num;
			
			if(num >= keys.Length)
			{
				break;
			}
		}
	}
	
	public void SetDungeonActive(bool isActive)
	{
		dungeonObj.SetActive(isActive);
	}
	
	/// <summary>
	/// Shows exactly one of the two sub-panels.
	/// </summary>
	public void IsDungeonChapter(bool isChapter)
	{
		dungeonObj.transform.Find("Dungeron_chapter").gameObject.SetActive(isChapter);
		dungeonObj.transform.Find("Dungeon_quest").gameObject.SetActive(!isChapter);
	}
	
	/// <summary>
	/// Both sub-panels get the same text, icon and item name; only the chapter panel shows the
	/// count, so 3 and 10 give "3/10". A null item model leaves icons and names unchanged.
	/// </summary>
	public void SetDungeonData(int inClearNum, int inMaxNum, string inText, int inItemId)
	{
		Transform chapterTran	= dungeonObj.transform.Find("Dungeron_chapter");
		Transform questTran		= dungeonObj.transform.Find("Dungeon_quest");
		chapterTran.Find("txt_info").GetComponent<UILabel>().text	= inText;
		questTran.Find("txt_isekiinfo").GetComponent<UILabel>().text= inText;

		UILabel	numberLabel		= chapterTran.Find("num_area").GetComponent<UILabel>();
		numberLabel.text		= inClearNum.ToString() + "/" + inMaxNum.ToString();

		ItemModel itemModel		= ItemUtil.GetItemModel(inItemId);
		
		if(itemModel != null)
		{
			if (ItemUtil.GetItemKind(inItemId) == ItemKind.CHARA) {
				CharBaseData charBaseData	= itemModel as CharBaseData;
				UserCharaData charData		= DataManager.GetUserCharadata(inItemId);
				if(charData == null) {
					charData				= new UserCharaData();
					charData.charaId		= inItemId;
					charData.level			= 1;
					charData.limitOverNum	= 0;
					charData.promoteItem	= new bool[6];
					charData.promoteNum		= 0;
				}
				CityRateParam cityRateParam	= new CityRateParam();
				cityRateParam.Clear();
				CharData cData				= new CharData(charBaseData, charData, cityRateParam, null, true);
				Transform iconTran			= ProjectUtil.findObj(chapterTran, "cardIcon").Find("Card");
				iconTran.GetComponent<CharCardIcon>().info = cData;
				chapterTran.Find("Icon_Card").gameObject.SetActive(true);
				chapterTran.Find("Icon_Item").gameObject.SetActive(false);
				Transform iconTran2			= ProjectUtil.findObj(questTran, "cardIcon").Find("Card");
				iconTran2.GetComponent<CharCardIcon>().info = cData;
				questTran.Find("Icon_Card").gameObject.SetActive(true);
				questTran.Find("Icon_Item").gameObject.SetActive(false);
			}
			else
			{
				ItemIcon.setItemIcon(chapterTran.Find("Icon_Item"), itemModel, null);
				chapterTran.Find("Icon_Card").gameObject.SetActive(false);
				chapterTran.Find("Icon_Item").gameObject.SetActive(true);
				ItemIcon.setItemIcon(questTran.Find("Icon_Item"), itemModel, null);
				questTran.Find("Icon_Card").gameObject.SetActive(false);
				questTran.Find("Icon_Item").gameObject.SetActive(true);
			}
			chapterTran.Find("txt_itemname").GetComponent<UILabel>().text	= itemModel.GetItemName();
			questTran.Find("txt_itemname").GetComponent<UILabel>().text		= itemModel.GetItemName();
		}
	}

	/// <summary>
	/// Hides both portraits, then requests only bundles not already in monsterId; clearing
	/// isDispEnemy lets ProjectUpdate show them once all are loaded. A null or empty list leaves
	/// both portraits hidden.
	/// </summary>
	public void SetDungeonQuestData(QuestData inData)
	{
		enemyTexture[0].gameObject.SetActive(false);
		enemyTexture[1].gameObject.SetActive(false);
		monsterDispId.Clear();
		if(inData.pickupEnemyIdList != null)
		{
			for (int i = 0; i < inData.pickupEnemyIdList.Length; i++)
			{
				monsterDispId.Add(inData.pickupEnemyIdList[i]);
			}
			
			if(monsterDispId.Count > 0)
			{
				isDispEnemy			= false;
				
				for(int i=0; i<monsterDispId.Count; i++)
				{
					int monId		= monsterDispId[i];
					if(!monsterId.Contains(monId))
					{
						monsterId.Add(monId);
						string texPath	= "Textures/CharImage/QuestInfo/card_questinfo_" + monId.ToString("D4");
						AssetUtil.LoadAssetBundle(texPath, AssetManager.OWNER.SceneBattleSelector, 0);
					}
				}
			}
		}
	}

	public void FriendButton(GameObject obj)
	{
		dungeonFriend.SetActive(true, true);
		SoundManager.Play("srb_se_click", false, null, false);
	}

	/// <summary>
	/// Reports the friend list's state, not this panel's.
	/// </summary>
	public bool IsActiveAndEnabled()
	{
		return dungeonFriend.isActiveAndEnabled;
	}

	public void SetChapterData(ChapterData inData)
	{
		dungeonFriend.SetData(inData);
	}

	/// <summary>
	/// isReset restarts from the in animation; a call during IN_ANIME or OUT_ANIME does nothing.
	/// </summary>
	public void PlayVolumeAnime(bool isReset)
	{
		if(isReset)	vaStep = VOLUME_ANIME_STEP.NONE;
		
		switch(vaStep)
		{
		case VOLUME_ANIME_STEP.NONE:
			volumeAnime.gameObject.SetActive(true);
			SoundManager.Play("srb_se_mode_open_season2", false, null, false);
			volumeAnime.Play("Ver_change_in");
			vaStep = VOLUME_ANIME_STEP.IN_ANIME;
			break;

		case VOLUME_ANIME_STEP.WAIT:
			volumeAnime.Play("Ver_change_out");
			vaStep = VOLUME_ANIME_STEP.OUT_ANIME;
			break;
		}
	}

	/// <summary>
	/// Stops and hides the banner at once and resets the cycle, so the next PlayVolumeAnime starts
	/// with the in animation.
	/// </summary>
	public void StopVolumeAnime()
	{
		vaStep = VOLUME_ANIME_STEP.NONE;
		volumeAnime.Stop();
		volumeAnime.gameObject.SetActive(false);
	}
}
