/*
 * Drives the matching-lobby screen for three players (left, center, right), and then the fade-out
 * that plays before the match starts. Initialize must run first: it looks up all UI nodes and
 * builds one PlayerInfo per slot. The caller feeds per-player deck and user data through
 * SetPlayerInfo, which loads card and model asset bundles for that player. StartFadeOut turns each
 * player's first two characters into 3D CharModels under a shared render camera and starts both
 * fade animations. ProjectUpdate advances those models and animations each frame, and Dest
 * destroys the models and the camera.
 */
using UnityEngine;
using System.Collections.Generic;
using AEAuth3;

public class MatchingGUIManager : ProjectBehaviour
{

	// ------------------------------
	// public methods
	// ------------------------------

	public bool IsButtonOK
	{
		get
		{
			bool ret = isButtonOK;
			isButtonOK = false;
			return ret;
		}
	}

	public bool IsButtonNG
	{
		get
		{
			bool ret = isButtonNG;
			isButtonNG = false;
			return ret;
		}
	}

	public bool ButtonOKEnabled
	{
		get
		{
			return buttonOK.isEnabled;
		}
		set
		{
			buttonOK.isEnabled = value;
		}
	}

	public bool ButtonNGEnabled
	{
		get
		{
			return buttonNG.isEnabled;
		}
		set
		{
			buttonNG.isEnabled = value;
		}
	}

	public UIButton FilterButton
	{
		get
		{
			return filterButton;
		}
	}

	public UILabel FilterText
	{
		get
		{
			return filterText;
		}
	}

	public bool FilterButtonEnabled
	{
		get
		{
			return filterOn.activeSelf;
		}
		set
		{
			filterOn.SetActive( value );
			filterOff.SetActive( !value );
		}
	}



	public override void Initialize()
	{
	}

	/// <summary>
	/// Expects inMultiClassList to hold at least three entries, used in left, center, right order
	/// for player slots 0 to 2. inMultiLeaderPos is the slot index whose deck supplies the leader
	/// skill text. Both buttons start disabled and their flags cleared, so the caller must enable
	/// them explicitly.
	/// </summary>
	public void Initialize( MediumData.MATCHING_CLASS[] inMultiClassList, int inMultiLeaderPos )
	{
		Transform infoTransform = transform.Find( "Matching" );
		Transform authTransform = transform.Find( "Auth_Matching" );
		Transform authAddTransform = authTransform.Find( "Add" );

		buttonOK = ProjectUtil.GetComponentFromObj<UIButton>( infoTransform, "Btn_yes" );
		buttonNG = ProjectUtil.GetComponentFromObj<UIButton>( infoTransform, "Btn_no" );
		EventDelegate.Add( buttonOK.onClick, ClickButtonOK );
		EventDelegate.Add( buttonNG.onClick, ClickButtonNG );

		isButtonOK = isButtonNG = false;
		ButtonOKEnabled = false;
		ButtonNGEnabled = false;



		playerInfo = new List<PlayerInfo>();
		multiLeaderPos = inMultiLeaderPos;

		charImage = new List<UISprite>();
		charRenderTexture = new List<UITexture>();
		charModel = new List<CharModel>();
		// Clearing only depth lets the rendered models draw over what is already on screen. The
		// camera stays inactive until StartFadeOut activates it.
		charRenderCamera = AssetUtil.InstantiateAssetBundle( "RenderChara" );
		Camera cameraCmp = ProjectUtil.GetComponentFromObj<Camera>( charRenderCamera, "Camera" );
		cameraCmp.clearFlags = CameraClearFlags.Depth;
		cameraCmp.fieldOfView = CameraAdjustAspect.AdjustFieldOfView( cameraCmp.fieldOfView );
		charRenderCamera.SetActive( false );
		// Six slots cover three players with two characters each. Slot index is player * 2 +
		// character, and panel names are 1-based with two digits, for example CharPanel01 to
		// CharPanel06.
		for( int i=0; i<6; ++i )
		{
			charImage.Add( ProjectUtil.GetComponentFromObj<UISprite>( authTransform.Find( "CharPanel" + (i+1).ToString("D2") ), "CharImage" ) );
			charRenderTexture.Add( ProjectUtil.GetComponentFromObj<UITexture>( authAddTransform, "CharModel" + (i+1).ToString("D2") ) );
		}

		fadeOutAnim = authTransform.GetComponent<NGUIAEImage>();
		fadeOutAnimAdd = ProjectUtil.GetComponentFromObj<NGUIAEImage>( authAddTransform, "Auth" );
		// Both fade animations are rewound to their in-point and stopped, so they only start when
		// StartFadeOut calls Play.
		fadeOutAnim.playTime = fadeOutAnim.playInTime;
		fadeOutAnimAdd.playTime = fadeOutAnimAdd.playInTime;
		fadeOutAnim.Stop();
		fadeOutAnimAdd.Stop();
		fadeOutBlackOver = ProjectUtil.GetComponentFromObj<UISprite>( authAddTransform, "AllOver" );



		Transform cardOverTransform = infoTransform.Find( "CardOver" );
		GameObject jobLeftObj = infoTransform.Find( "Job_Left" ).gameObject;
		playerInfo.Add( new PlayerInfo(
				inMultiClassList[0],
				infoTransform.Find( "Job_Left" ),
				cardOverTransform.Find( "fnt_ok_left" ).gameObject,
				cardOverTransform.Find( "Window_Milkoskill_left" ).gameObject,
				authTransform.Find( "Base_Left" ).gameObject,
				authAddTransform.Find( "Namebase_Left" ).gameObject ) );
		playerInfo.Add( new PlayerInfo(
				inMultiClassList[1],
				infoTransform.Find( "Job_Center" ),
				cardOverTransform.Find( "fnt_ok_center" ).gameObject,
				cardOverTransform.Find( "Window_Milkoskill_center" ).gameObject,
				authTransform.Find( "Base_Center" ).gameObject,
				authAddTransform.Find( "Namebase_Center" ).gameObject ) );
		playerInfo.Add( new PlayerInfo(
				inMultiClassList[2],
				infoTransform.Find( "Job_Right" ),
				cardOverTransform.Find( "fnt_ok_right" ).gameObject,
				cardOverTransform.Find( "Window_Milkoskill_right" ).gameObject,
				authTransform.Find( "Base_Right" ).gameObject,
				authAddTransform.Find( "Namebase_Right" ).gameObject ) );


		Transform leaderSkillTransform = infoTransform.Find( "LeaderSkill" );
		leaderSkillName = ProjectUtil.GetComponentFromObj<UILabel>( leaderSkillTransform, "txt_leaderskill" );
		leaderSkillName.text = string.Empty;
		leaderSkillInfo = ProjectUtil.GetComponentFromObj<UILabel>( leaderSkillTransform, "txt_leaderskill_info" );
		leaderSkillInfo.text = string.Empty;

		readyWaitTitle = ProjectUtil.GetComponentFromObj<UILabel>( infoTransform, "label_time" );
		readyWaitSec = ProjectUtil.GetComponentFromObj<UILabel>( infoTransform, "num_time" );
		SetReadyWait( false );

		Transform filterBaseTransform = infoTransform.Find( "Filter" ).Find( "Base" );
		filterButton = ProjectUtil.GetComponentFromObj<UIButton>( filterBaseTransform, "Btn_off" );
		filterText = ProjectUtil.GetComponentFromObj<UILabel>( filterBaseTransform, "txt_filter_on" );
		filterOn = filterBaseTransform.gameObject;
		filterOff = filterBaseTransform.parent.Find( "off" ).gameObject;
		filterOn.SetActive( false );
		filterOff.SetActive( false );

		// SetSaInfo returns early when the active state already matches. The object's state is
		// therefore read here before it is set inactive.
		saInfoObj = infoTransform.Find( "SAInfo" ).gameObject;
		saInfoText = ProjectUtil.GetComponentFromObj<UILabel>( saInfoObj, "txt_sainfo" );
		SetSaInfo( false );
	}

	/// <summary>
	/// Forwards the frame time to players and models, then moves each playing fade animation
	/// forward. Each animation's time is clamped at its out-point.
	/// </summary>
	public void ProjectUpdate( float deltaTime )
	{
		foreach( PlayerInfo pi in playerInfo )
		{
			pi.ProjectUpdate( deltaTime );
		}
		foreach( CharModel cm in charModel )
		{
			cm.ProjectUpdate( deltaTime );
		}

		if( fadeOutAnim.IsPlaying() )
		{
			fadeOutAnim.playTime = Mathf.Min( fadeOutAnim.playTime + deltaTime, fadeOutAnim.playOutTime );
		}
		if( fadeOutAnimAdd.IsPlaying() )
		{
			fadeOutAnimAdd.playTime = Mathf.Min( fadeOutAnimAdd.playTime + deltaTime, fadeOutAnimAdd.playOutTime );
		}
		// While the black overlay is visible, each model's base color is set to the inverse of the
		// overlay alpha. For example, alpha 0.25 gives gray 0.75, and alpha 1 gives black. Once
		// alpha reaches 0 the color is no longer touched.
		foreach( CharModel cm in charModel )
		{
			if( fadeOutBlackOver.color.a > 0.0f )
			{
				float color = 1.0f - fadeOutBlackOver.color.a;
				ModelManager.ReqBaseColor( cm.obj, new Color( color, color, color ) );
			}
		}
	}

	private void ClickButtonOK()
	{
		isButtonOK = true;
		SoundManager.Play( "srb_se_decide" );
	}

	private void ClickButtonNG()
	{
		isButtonNG = true;
		SoundManager.Play( "srb_se_cancel" );
	}

	/// <summary>
	/// Pausing the application is treated like pressing NG. Unlike a real click, no sound plays.
	/// </summary>
	private void OnApplicationPause( bool pauseStatus )
	{
		if( pauseStatus )
		{
			isButtonNG = true;
		}
	}

	/// <summary>
	/// プレイヤー情報セット
	/// </summary>
	public void SetPlayerInfo( int inPos, CharBattleEditDatas inDeckData, MultiDataManager.MultiUserData inUserData, bool inReady )
	{
		// Positions outside 0 to 2 are ignored.
		if( inPos < 0 || inPos >= playerInfo.Count ) { return; }

		PlayerInfo pi = playerInfo[inPos];
		bool isLeader = (inPos == multiLeaderPos);

		// A non-null deck means a player is present in this slot. Null means the slot was vacated,
		// so its assets are released and it returns to the waiting state.
		if( inDeckData != null )
		{
			pi.SetData( inDeckData, inUserData, inReady, isLeader );
			// The leader skill labels are filled only for the leader slot, and only when the
			// deck's leader index points into its character list.
			if( isLeader && inDeckData.leader >= 0 && inDeckData.leader < inDeckData.charDataList.Count )
			{
				CharBaseData baseData = ItemUtil.GetItemModel( inDeckData.charDataList[inDeckData.leader].charaId ) as CharBaseData;
				leaderSkillName.text = baseData.leaderSkillName;
				leaderSkillInfo.text = baseData.leaderSkillText;
			}
		}
		else
		{
			pi.Reset();
			SoundManager.Play( "srb_se_continue_no" );
			if( isLeader )
			{
				leaderSkillName.text = string.Empty;
				leaderSkillInfo.text = string.Empty;
			}
		}
	}

	/// <summary>
	/// Text is written only when the panel changes from hidden to shown. Calling again with a
	/// different inSw while already shown does not update the text.
	/// </summary>
	public void SetSaInfo( bool inActive, bool inSw = false )
	{
		if( saInfoObj.activeSelf == inActive ) { return; }

		saInfoObj.SetActive( inActive );
		if( inActive )
		{
			saInfoText.text = "ソウルアーツ演出" + (inSw ? "ON" : "OFF");
		}
	}

	public void SetReadyWait( bool inSw, float inWait = 0.0f )
	{
		// The countdown is rounded up and shown with two digits, for example 4.2 seconds shows as
		// "05". When off, it shows "--".
		if( inSw )
		{
			readyWaitSec.text = Mathf.CeilToInt( inWait ).ToString("D2");
		}
		else
		{
			readyWaitSec.text = "--";
		}
	}

	private void InstantiateOptionEffect( GameObject inObj, CharData inCharData, int inIndex )
	{
		// Skips indexes outside the character's effect list and empty effect names.
		if( inIndex < 0 || inIndex >= inCharData.optEffectList.Count ) { return; }
		if( string.IsNullOrEmpty( inCharData.optEffectList[ inIndex ] ) ) { return; }

		Transform transform = ModelManager.GetCharaOpt( inObj, inIndex );
		// The effect is attached only when the model has that attachment point and no child with
		// the effect's name exists yet, so repeated calls do not create duplicates.
		if( transform != null && transform.Find( inCharData.optEffectList[ inIndex ] ) == null )
		{
			EffectManager.InstantiateEffect( inCharData.optEffectList[ inIndex ], transform );
		}
	}

	public void StartFadeOut()
	{
		for( int i=0; i<Mathf.Min( 3, playerInfo.Count ); ++i )
		{
			PlayerInfo pi = playerInfo[i];

			// Only the first two characters per player are used. Their slot index i * 2 + j
			// selects both the card sprite and the model position. For example, the center
			// player's second character is index 3.
			for( int j=0; j<Mathf.Min( 2, pi.charData.Count ); ++j )
			{
				CharData cd = pi.charData[j];
				int index = i * 2 + j;

				UISprite sprite = charImage[ index ];
				// Card IDs are padded to four digits, so ID 12 loads "card_cb_0012". The sprite
				// keeps its previous atlas if the bundle fails to load.
				GameObject atlasObj = AssetUtil.InstantiateAssetBundle( "card_cb_" + cd.id.ToString("D4") );
				if( atlasObj != null )
				{
					sprite.atlas = atlasObj.GetComponent<UIAtlas>();
					sprite.spriteName = "card_" + cd.id.ToString("D4") + "_big";
				}

				GameObject charObj = AssetUtil.InstantiateAssetBundle( cd.modelPrefabName );
				if( charObj != null )
				{
					float[] posList = { 2.55f, 1.55f, 0.5f, -0.5f, -1.55f, -2.55f };
					charObj.transform.SetParent( charRenderCamera.transform, false );
					// Models are placed under the render camera at a per-slot horizontal offset.
					// Front-position characters sit at depth 2.5 and others at 2.3.
					charObj.transform.localPosition = new Vector3( posList[index], -0.5f, (cd.position == CharController.POSITION.FRONT ? 2.5f : 2.3f) );
					Vector3 vec = charRenderCamera.transform.Find( "Camera" ).position - charObj.transform.position;
					charObj.transform.rotation = Quaternion.LookRotation( vec );
					// Option effects are attached only when the character's level has reached the
					// value CharBaseData.MaxLv returns for its rarity and type.
					if( cd.userData.level >= CharBaseData.MaxLv( cd.rarelity, cd.charType, 4 ) )
					{
						InstantiateOptionEffect( charObj, cd, 0 );
						InstantiateOptionEffect( charObj, cd, 1 );
					}
					// The CharModel hides the object until its own timers reveal it. Its timers
					// run only while the card sprite is visible in the hierarchy.
					charModel.Add( new CharModel( charObj, sprite.gameObject ) );
				}
			}

			// This runs inside the outer loop, so the camera becomes active once at least one
			// player has been processed.
			charRenderCamera.SetActive( true );
		}

		fadeOutAnim.Play();
		fadeOutAnimAdd.Play();
	}

	/// <summary>
	/// Only the base animation is checked, so the added animation's state does not affect the
	/// result.
	/// </summary>
	public bool WaitFadeOut()
	{
		return !fadeOutAnim.IsPlaying();
	}

	/// <summary>
	/// Clears effects under option attachment points 0 to 4 on each model before destroying the
	/// model. The camera reference is then set to null, so calling Dest again does not destroy it
	/// twice.
	/// </summary>
	public void Dest()
	{
		foreach( CharModel cm in charModel )
		{
			for( int i=0; i<5; ++i )
			{
				Transform transform = ModelManager.GetCharaOpt( cm.obj, i );
				if( transform != null )
				{
					for( int j=0; j<transform.childCount; ++j )
					{
						EffectManager.Dest( transform.GetChild(j).gameObject );
					}
				}
			}
			AssetUtil.DestroyAssetBundle( cm.obj );
		}
		charModel.Clear();

		if( charRenderCamera != null )
		{
			AssetUtil.DestroyAssetBundle( charRenderCamera );
			charRenderCamera = null;
		}
	}



	// ------------------------------
	// private fields
	// ------------------------------

	private UIButton buttonOK;
	private UIButton buttonNG;
	private bool isButtonOK;
	private bool isButtonNG;

	private List<PlayerInfo> playerInfo;
	private int multiLeaderPos;

	private List<UISprite> charImage;
	private List<UITexture> charRenderTexture;
	private List<CharModel> charModel;
	private GameObject charRenderCamera;

	private UILabel leaderSkillName;
	private UILabel leaderSkillInfo;
	private UILabel readyWaitTitle;
	private UILabel readyWaitSec;
	private UIButton filterButton;
	private UILabel filterText;
	private GameObject filterOn;
	private GameObject filterOff;
	private GameObject saInfoObj;
	private UILabel saInfoText;
	private NGUIAEImage fadeOutAnim;
	private NGUIAEImage fadeOutAnimAdd;
	private UISprite fadeOutBlackOver;



	/// <summary>
	/// Holds one player slot's UI nodes and the data loaded for that player. It loads the player's
	/// assets in SetData and releases them in Reset.
	/// </summary>
	private class PlayerInfo
	{
		// ------------------------------
		// public methods
		// ------------------------------

		public PlayerInfo(
				 MediumData.MATCHING_CLASS inClass,
				 Transform inRootObj,
				 GameObject inReadyObj,
				 GameObject inSkillObj,
				 GameObject inFadeBaseObj,
				 GameObject inFadeNameObj )
		{
			infoRoot = inRootObj.Find( "InfoAll" ).gameObject;
			markMatching = inRootObj.Find( "mark_matching" ).gameObject;
			markYou = inRootObj.Find( "mark_you" ).gameObject;
			markLeader = inRootObj.Find( "mark_leader" ).gameObject;
			markReady = inReadyObj;
			skillDetail = inSkillObj;
			fadeUserName = ProjectUtil.GetComponentFromObj<UILabel>( inFadeNameObj, "txt_username" );
			deckData = null;
			charData = new List<CharData>();
			classSkillData = new List<MediumData.ClassSkillData>();

			matchingClass = inClass;
			UISprite titleSprite = ProjectUtil.GetComponentFromObj<UISprite>( inRootObj, "jobbase" );
			UISprite fadeSprite = inFadeBaseObj.GetComponent<UISprite>();
			UISprite fadeNameSprite = inFadeNameObj.GetComponent<UISprite>();
			titleSprite.spriteName = fadeSprite.spriteName = MediumData.GetClassSprName( inClass, "matching_base" );
			fadeNameSprite.spriteName = MediumData.GetClassSprName( inClass, "sa_playerbase" );

			// Each slot has two skill buttons and two card positions. A card prefab is built for
			// each position and stripped of the sub-objects this screen does not use.
			for( int i=0; i<2; ++i )
			{
				// ミコスキルボタンの生成
				Transform obj = infoRoot.transform.Find( "Btn_MikoSkill" + (i+1).ToString("D2") );
				obj.gameObject.AddComponent<NGUIOnClick>().add( ClickClassSkillOpen );

				UnityEngine.Animation animCmp = obj.GetComponent<UnityEngine.Animation>();
				if( animCmp != null )
				{
					animCmp.enabled = false;
				}

				// カードの生成
				GameObject cardObj = AssetUtil.InstantiateAssetBundle( "Card_Middle" );
				cardObj.name = "Card_Middle";
				ProjectUtil.findObj( cardObj.transform, "Card" ).gameObject.AddComponent<CharCardMiddle>().miko = null;
				cardObj.transform.SetParent( infoRoot.transform.Find( "Card" + (i+1).ToString("D2") ), false );
				ProjectUtil.destroyObj( cardObj.transform, "Cover" );
				ProjectUtil.destroyObj( cardObj.transform, "Touch" );
				ProjectUtil.destroyObj( cardObj.transform, "Equip" );
				ProjectUtil.destroyObj( cardObj.transform, "skillinfo" );
				ProjectUtil.destroyObj( cardObj.transform, "Rebirth" );
				ProjectUtil.destroyObj( cardObj.transform, "Blackover" );
				ProjectUtil.destroyObj( cardObj.transform, "Status_current" );
				ProjectUtil.destroyObj( cardObj.transform, "Status_select" );
				ProjectUtil.destroyObj( cardObj.transform, "Status_lock" );
				ProjectUtil.destroyObj( cardObj.transform, "num_progress" );
				ProjectUtil.destroyObj( cardObj.transform, "txt_friend" );
				ProjectUtil.destroyObj( cardObj.transform, "fnt_new" );
				ProjectUtil.destroyObj( cardObj.transform, "miko_lv" );
				ProjectUtil.destroyObj( cardObj.transform, "Cost" );
				ProjectUtil.destroyObj( cardObj.transform, "mark_eventbonus" );
				ProjectUtil.destroyObj( cardObj.transform, "mark_guest" );
				ProjectUtil.destroyObj( cardObj.transform, "Mark_select" );
				ProjectUtil.destroyObj( cardObj.transform, "txt_tablelock" );
				ProjectUtil.destroyObj( cardObj.transform, "mark_sa" );
			}
			// ミコスキルコメントウィンドウのボタンの生成
			skillDetail.transform.Find( "Base" ).gameObject.AddComponent<NGUIOnClick>().add( ClickClassSkillClose );

			// ユーザー称号
			GameObject userTitleObj = AssetUtil.InstantiateAssetBundle( "UserTitle" );
			if( userTitleObj != null )
			{
				userTitleObj.transform.SetParent( infoRoot.transform.Find( "UserTitle" ), false );
				userTitle = userTitleObj.GetComponent<ControlUserTitle>();
			}

			// Every slot starts in the waiting state: info hidden and only the matching mark
			// shown.
			Reset();
		}

		public void Reset()
		{
			infoRoot.SetActive( false );
			markMatching.SetActive( true );
			markYou.SetActive( false );
			markLeader.SetActive( false );
			markReady.SetActive( false );
			skillDetail.SetActive( false );

			// Unloads exactly the bundle paths and effects that SetData loaded, under the same
			// owner. Clearing the lists afterwards means a second Reset unloads nothing more.
			foreach( CharData cd in charData )
			{
				AssetUtil.UnloadAssetBundle( "Card/CharBattle/card_cb_" + cd.id.ToString("D4"), AssetManager.OWNER.MultiCoopPreload, true );
				AssetUtil.UnloadAssetBundle( "CharBattle/Char/" + cd.modelPrefabName, AssetManager.OWNER.MultiCoopPreload, true );
				for( int i=0; i<2; ++i )
				{
					if( i >= cd.optEffectList.Count ) { break; }
					if( !string.IsNullOrEmpty( cd.optEffectList[i] ) )
					{
						EffectManager.UnloadEffect( cd.optEffectList[i], AssetManager.OWNER.MultiCoopPreload );
					}
				}
			}

			deckData = null;
			charData.Clear();
			classSkillData.Clear();
		}

		/// <summary>
		/// Markers, names, title and ready state are refreshed on every call. The deck contents are
		/// copied and their assets loaded only on the first call after a Reset, because deckData
		/// blocks later calls.
		/// </summary>
		public void SetData( CharBattleEditDatas inDeckData, MultiDataManager.MultiUserData inUserData, bool inReady, bool isLeader )
		{
			// プレイヤー情報
			bool isMine = (inDeckData.MatchingIndex == MatchingManager.GetMyIdx()) ? true : false;

			// The join sound plays only for other players, and only while the slot was still
			// showing the matching mark, meaning on that player's first arrival.
			if( markMatching.activeSelf && !isMine )
			{
				SoundManager.Play( "srb_se_continue_yes" );
			}
			markMatching.SetActive( false );
			ProjectUtil.GetComponentFromObj<UILabel>( infoRoot, "txt_username" ).text = inUserData.userName;
			userTitle.SetNickNameID( inUserData.frontNicknameId, inUserData.backNicknameId, inUserData.setNicknameId );
			fadeUserName.text = inUserData.userName;
			infoRoot.SetActive( true );
			markYou.SetActive( isMine );
			markLeader.SetActive( isLeader );
			// The ready sound plays only on a change from not ready to ready.
			if( !markReady.activeSelf && inReady )
			{
				SoundManager.Play( "srb_se_ui_action_ready" );
			}
			markReady.SetActive( inReady );

			if( deckData != null ) { return; }
			deckData = inDeckData;

			// Card positions are named from 1, so character i goes into "Card" + (i+1). Only
			// Card01 and Card02 exist from the constructor.
			for( int i=0; i<inDeckData.charDataList.Count; ++i )
			{
				UserCharaData ucd = inDeckData.charDataList[i];
				CharData cd = new CharData(
						ItemUtil.GetItemModel( ucd.charaId ) as CharBaseData,
						ucd,
						inDeckData.CityParam,
						null,
						false );

				// For the protagonist character, the displayed name is replaced by the player's
				// own user name.
				if( DataManager.CheckProtagonistId( cd.id ) )
				{
					cd.charName = inUserData.userName;
				}
				charData.Add( cd );

				Transform trans = infoRoot.transform.Find( "Card" + (i+1).ToString("D2") ).Find( "Card_Middle" );
				CharCardMiddle ccm = ProjectUtil.GetComponentFromObj<CharCardMiddle>( trans, "Card" );
				UISprite mark = ProjectUtil.GetComponentFromObj<UISprite>( trans, "txt_leader" );
				if( isLeader && i == inDeckData.leader )
				{
					mark.gameObject.SetActive( true );
				}
				else
				{
					mark.gameObject.SetActive( false );
				}

				ccm.pri = 10;
				ccm.info = cd;
				AssetUtil.LoadAssetBundle( "Card/CharBattle/card_cb_" + cd.id.ToString("D4"), AssetManager.OWNER.MultiCoopPreload, 10 );
				AssetUtil.LoadAssetBundle( "CharBattle/Char/" + cd.modelPrefabName, AssetManager.OWNER.MultiCoopPreload, 10 );
				for( int j=0; j<2; ++j )
				{
					if( j >= cd.optEffectList.Count ) { break; }
					if( !string.IsNullOrEmpty( cd.optEffectList[j] ) )
					{
						EffectManager.ReqLoadEffect( cd.optEffectList[j], AssetManager.OWNER.MultiCoopPreload, 10 );
					}
				}
			}

			for( int i=0; i<inDeckData.mediumList.Count; ++i )
			{
				Transform btnTransform = infoRoot.transform.Find( "Btn_MikoSkill" + (i+1).ToString("D2") );

				UserMediumData umd = inDeckData.mediumList[i];
				MediumData mediumData = ItemUtil.GetItemModel( umd.charaId ) as MediumData;
				// The medium's skill is picked by this slot's matching class. The result is stored
				// in deck order, so button 01 maps to index 0 and button 02 to index 1.
				MediumData.ClassSkillData classSkillData = new MediumData.ClassSkillData( mediumData.classSkillList[ (int)matchingClass ], umd.charaId, umd.skillLevel );
				this.classSkillData.Add( classSkillData );

				ProjectUtil.GetComponentFromObj<UILabel>( btnTransform, "txt_mikoskill" + (i+1).ToString("D2") ).text = classSkillData.actionName;
			}
		}

		public void ProjectUpdate( float deltaTime )
		{

		}

		/// <summary>
		/// The button's name decides which skill is shown: a name containing "02" selects the
		/// second skill, and any other name selects the first.
		/// </summary>
		private void ClickClassSkillOpen( GameObject inObj )
		{
			UILabel detailLabel = ProjectUtil.GetComponentFromObj<UILabel>( skillDetail, "label_mikoskill" );
			UILabel label = ProjectUtil.GetComponentFromObj<UILabel>( inObj, (inObj.name.Contains("02")) ? "label_mikoskill02" : "label_mikoskill01" );
			detailLabel.text = label.text;
			detailLabel.color = label.color;

			MediumData.ClassSkillData data = classSkillData[ (inObj.name.Contains("02")) ? 1 : 0 ];
			ProjectUtil.GetComponentFromObj<UILabel>( skillDetail, "txt_mikoskill" ).text = data.actionName;
			// Only the text before the first blank line is shown. For example, "A\n\nB" displays
			// as "A".
			int index = data.actionText.IndexOf( "\n\n" );
			if( index < 0 )
			{
				ProjectUtil.GetComponentFromObj<UILabel>( skillDetail, "txt_skillinfo" ).text = data.actionText;
			}
			else
			{
				ProjectUtil.GetComponentFromObj<UILabel>( skillDetail, "txt_skillinfo" ).text = data.actionText.Remove( index );
			}

			skillDetail.SetActive( true );

			SoundManager.Play( "srb_se_click" );
		}

		private void ClickClassSkillClose( GameObject inObj )
		{
			skillDetail.SetActive( false );

			SoundManager.Play( "srb_se_click" );
		}

		public GameObject infoRoot;
		public GameObject markMatching;
		public GameObject markYou;
		public GameObject markLeader;
		public GameObject markReady;
		public GameObject skillDetail;
		public UILabel fadeUserName;
		public CharBattleEditDatas deckData;
		public List<CharData> charData;
		public List<MediumData.ClassSkillData> classSkillData;
		private MediumData.MATCHING_CLASS matchingClass;
		private ControlUserTitle userTitle;
	}

	/// <summary>
	/// Staggers a model's entrance with three one-shot countdowns: warp effect, then appearance
	/// with breath motion, then entry motion.
	/// </summary>
	private class CharModel
	{
		public CharModel( GameObject inObj, GameObject inRenderTexObj )
		{
			obj = inObj;
			renderTexObj = inRenderTexObj;
			effectWait = 0.001f;	// SetActiveしたモデルに対してエフェクト出すと透明で見えないので…
			appearWait = 0.25f;
			motionWait = 1.0f;

			obj.SetActive( false );
		}

		public void ProjectUpdate( float deltaTime )
		{
			// The countdowns run only while the card sprite is visible in the hierarchy, so timing
			// starts from the first visible frame.
			if( !renderTexObj.activeInHierarchy ) { return; }

			float time;

			// Each countdown fires once, on the frame it reaches zero. At 0.016 seconds per frame,
			// the effect fires on frame 1, the appearance on frame 16 and the entry motion on
			// frame 63.
			time = Mathf.Max( 0.0f, effectWait - deltaTime );
			if( effectWait > 0.0f && time <= 0.0f )
			{
				Transform trans = EffectManager.InstantiateEffect( "Ef_info_hero_warp" ).transform;
				trans.SetParent( obj.transform, false );
			}
			effectWait = time;

			time = Mathf.Max( 0.0f, appearWait - deltaTime );
			if( appearWait > 0.0f && time <= 0.0f )
			{
				obj.SetActive( true );
				ModelManager.ReqCharaAppear( obj, 0.25f );
				MotionManager.Play( obj, MotionManager.MOTION_TYPE.BREATH );
			}
			appearWait = time;

			time = Mathf.Max( 0.0f, motionWait - deltaTime );
			if( motionWait > 0.0f && time <= 0.0f )
			{
				MotionManager.Play( obj, MotionManager.MOTION_TYPE.ENTRY );
			}
			motionWait = time;
		}

		public GameObject obj;
		private GameObject renderTexObj;
		private float effectWait;
		private float appearWait;
		private float motionWait;
	}
}
