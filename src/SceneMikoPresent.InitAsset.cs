/*
 * Loads the scene's two GUI prefab roots from asset bundles and builds every dialog of the scene
 * from them in one pass: top menu, present, scenario, craft and power-up, then render settings.
 * Each region looks up named children, caches them in fields of the partial class, and binds their
 * buttons to the class's Click handlers. Reusable row and icon templates are instantiated once and
 * parked under a hidden pool object, ready to be copied into the scroll lists. mScene must already
 * exist before initAsset runs, and the pool has to be created before the first template is
 * parented to it.
 */
using UnityEngine;
using System;
using AEAuth3;

public partial class SceneMikoPresent : AbstractScene
{
	/*
		@method : initAsset
		@param	: none
		@desc	: load asset & 初期化
	*/
	private void initAsset( )
	{
		#region 全体

		// GUIの読み込みを追加したら適宜追加してください
		Transform transAssetBase	= AssetUtil.InstantiateAssetBundle( "GUI_MikoPresent", mScene.transform ).transform;
		// The window root is loaded as a second, separate tree under mScene. Dialogs are fetched
		// from one root or the other, so each lookup below has to start from the tree that
		// actually holds that name.
		Transform transWindowBase	= AssetUtil.InstantiateAssetBundle( "GUI_MikoPresent_Window", mScene.transform ).transform;
		
		// Strips UIPlaySound from both loaded roots. The same destroyComponent call is repeated on
		// each template instantiated later, so none of the copies carries that component.
		ProjectUtil.destroyComponent<UIPlaySound>( transAssetBase );
		ProjectUtil.destroyComponent<UIPlaySound>( transWindowBase );
		
		// Each root has its own UICamera. Every FitsScrollView below is initialized with the
		// Camera that belongs to the same root it was found under: mCamGui for the asset tree,
		// mCamWin for the window tree.
		mCamGui = ProjectUtil.GetComponentFromObj<UICamera>( transAssetBase, "UICamera" );
		mCamWin = ProjectUtil.GetComponentFromObj<UICamera>( transWindowBase, "UICamera" );
		
		mAnmTop = ProjectUtil.GetComponentFromObj<Animation>( transAssetBase, "Top" );
		// Only the GameObject is cached for the background, not a component, so callers can toggle
		// it directly.
		mGuiBg	= ProjectUtil.findObj( transAssetBase, "Bg" ).gameObject;

		// 未使用部品のプール
		mUnUse		 = new GameObject( "UnUse" );
		// Deactivated before anything is parented to it. In Unity, a child of an inactive object
		// is inactive in the hierarchy, so every template stored here stays hidden and runs no
		// per-frame code until it is copied out.
		mUnUse.SetActive( false );
		// Parented to the scene root so the pool lives and is torn down with the rest of the
		// scene.
		mUnUse.transform.parent = mScene.transform;

		// トップダイアログのボタンイベント
		EventDelegate.Add( ProjectUtil.GetComponentFromObj<UIButton>( mAnmTop.transform, "Btn_top_mikopresent" ).onClick,	new EventDelegate.Callback( this.ClickPresent ) );
		// The four top-menu buttons each open one of the sections below; the accessory button is
		// routed to ClickPowerUp.
		EventDelegate.Add( ProjectUtil.GetComponentFromObj<UIButton>( mAnmTop.transform, "Btn_top_mikoscenario" ).onClick, new EventDelegate.Callback( this.ClickScenario ) );
		EventDelegate.Add( ProjectUtil.GetComponentFromObj<UIButton>( mAnmTop.transform, "Btn_top_mikocraft" ).onClick,	new EventDelegate.Callback( this.ClickCraft ) );
		EventDelegate.Add( ProjectUtil.GetComponentFromObj<UIButton>( mAnmTop.transform, "Btn_top_mikoaccessory" ).onClick,new EventDelegate.Callback( this.ClickPowerUp ) );
		
		#endregion
		#region みこプレゼント
		
		// 巫女セレクトのボタンバー
		mAnmSelector		 = ProjectUtil.GetComponentFromObj<Animation>( transAssetBase, "MikoPresent_Selector" );
		// null_info is a label inside the selector bar; the selector scroll, its label and the two
		// arrow objects are all looked up under the selector animation's transform.
		mLblSelector		 = ProjectUtil.GetComponentFromObj<UILabel>( mAnmSelector.transform, "null_info" );
		// ResetScrollGrid is added at runtime rather than found on the prefab, so the component is
		// present only after this line has run.
		mScrSelector		 = ProjectUtil.findObj( mAnmSelector.transform, "ScrollView" ).gameObject.AddComponent<ResetScrollGrid>();
		mArwSelectorL		 = ProjectUtil.findObj( mAnmSelector.transform, "yaji_01" ).gameObject;
		mArwSelectorR		 = ProjectUtil.findObj( mAnmSelector.transform, "yaji_02" ).gameObject;
		
		// Selector row template, created under the hidden pool and never shown directly.
		mBarSelector		 = AssetUtil.InstantiateAssetBundle( "MikoPresent_btn_mikoselect", this.mUnUse.transform );
		ProjectUtil.destroyComponent<UIPlaySound>( mBarSelector.transform );
		
		GameObject objBarButton  = ProjectUtil.findObj( mBarSelector.transform, "CharImage" ).gameObject;
		// Records the CharImage's local y as authored in the template, captured at load time
		// before any code can move it.
		mPosSelector			 = objBarButton.transform.localPosition.y;
		objBarButton.AddComponent<NGUIOnClick>();
		// The template's CharImage gets both a click receiver and a CharCardScenario, so copies
		// made from the template already carry both.
		objBarButton.AddComponent<CharCardScenario>();
		
		// プレゼント確認ダイアログ
		mGuiPresent			 = ProjectUtil.findObj( transWindowBase, "MikoPresent" ).gameObject;
		// The present dialog's close button and the scenario dialog's close button share the
		// ClickClose handler.
		EventDelegate.Add( ProjectUtil.GetComponentFromObj<UIButton>( mGuiPresent, "Btn_close" ).onClick, new EventDelegate.Callback( this.ClickClose ) );

		// 確認ダイアログ - 巫女
		objBarButton		 = ProjectUtil.findObj( ProjectUtil.findObj( mGuiPresent.transform, "Char" ), "CharImage" ).gameObject;
		mImgPreChar			 = objBarButton.AddComponent<CharCardScenario>();
		// Like the selector, the authored local y of this portrait is kept for later use.
		mPosPreChar			 = mImgPreChar.transform.localPosition.y;
		
		mLblPreChar			 = ProjectUtil.GetComponentFromObj<UILabel>( ProjectUtil.findObj( mGuiPresent.transform, "Mikoname" ), "tet_name" );
		
		// All four like/dislike colliders are siblings of the portrait, found through its parent
		// transform.
		mColMikoLike		 = ProjectUtil.GetComponentFromObj<BoxCollider>( mImgPreChar.transform.parent, "Miko_like" );
		mColMikoDislike		 = ProjectUtil.GetComponentFromObj<BoxCollider>( mImgPreChar.transform.parent, "Miko_dislike" );
		mColMelLike			 = ProjectUtil.GetComponentFromObj<BoxCollider>( mImgPreChar.transform.parent, "Melmel_like" );
		mColMelDislike		 = ProjectUtil.GetComponentFromObj<BoxCollider>( mImgPreChar.transform.parent, "Melmel_dislike" );
		
		mColMikoLike.gameObject.AddComponent<NGUIOnClick>().add( new NGUIOnClick.Callback( this.ClickMikoLike ) );
		mColMikoDislike.gameObject.AddComponent<NGUIOnClick>().add( new NGUIOnClick.Callback( this.ClickMikoDislike ) );
		// The Melmel like and dislike colliders are bound to the same two handlers as the Miko
		// ones, so a tap on either member of a pair reaches the same method.
		mColMelLike.gameObject.AddComponent<NGUIOnClick>().add( new NGUIOnClick.Callback( this.ClickMikoLike ) );
		mColMelDislike.gameObject.AddComponent<NGUIOnClick>().add( new NGUIOnClick.Callback( this.ClickMikoDislike ) );
		
		// 確認ダイアログ - テキスト
		mWinPreSerif		 = ProjectUtil.findObj( mGuiPresent.transform, "WindowSerif" );
		mLblPreSerif		 = ProjectUtil.GetComponentFromObj<UILabel>( mWinPreSerif, "txt_serif" );
		// The speech label starts blank so no text from the prefab shows before a line is chosen.
		mLblPreSerif.text	 = string.Empty;
		
		// 確認ダイアログ - アイテムを贈る
		mWinPrePresent		 = ProjectUtil.findObj( mGuiPresent.transform, "Windowpresent" );
		// For this window the x coordinate is recorded instead of y, again the authored local
		// value at load time.
		mPosPrePresent		 = mWinPrePresent.localPosition.x;

		mBtnPreMin			 = ProjectUtil.GetComponentFromObj<UIButton>( mWinPrePresent, "btn_min" );
		mBtnPreMinus		 = ProjectUtil.GetComponentFromObj<UIButton>( mWinPrePresent, "btn_minus" );
		mBtnPrePlus			 = ProjectUtil.GetComponentFromObj<UIButton>( mWinPrePresent, "btn_plus" );
		mBtnPreMax			 = ProjectUtil.GetComponentFromObj<UIButton>( mWinPrePresent, "btn_max" );

		// Min, minus, plus and max each get their own handler; the shared count label is cached
		// just below.
		EventDelegate.Add( mBtnPreMin.onClick,				new EventDelegate.Callback( this.ClickPreMin ) );
		EventDelegate.Add( mBtnPreMinus.onClick,			new EventDelegate.Callback( this.ClickPreMinus ) );
		EventDelegate.Add( mBtnPrePlus.onClick,				new EventDelegate.Callback( this.ClickPrePlus ) );
		EventDelegate.Add( mBtnPreMax.onClick,				new EventDelegate.Callback( this.ClickPreMax ) );
		
		// item_number is looked up twice in a row: first the child node, then a label of the same
		// name inside it.
		mDrpNum			 = ProjectUtil.GetComponentFromObj<UILabel>( ProjectUtil.findObj( mWinPrePresent, "item_number" ), "item_number" );
		
		// close_window is a plain object with no UIButton, so it gets an NGUIOnClick receiver
		// rather than an EventDelegate binding.
		ProjectUtil.findObj( mWinPrePresent, "close_window" ).gameObject.AddComponent<NGUIOnClick>().add( new NGUIOnClick.Callback( this.ClickPreClose ) );
		
		// 確認ダイアログ - 贈るボタン
		mGuiPreStatus		 = ProjectUtil.findObj( mGuiPresent.transform, "StatusAll" );
		mBtnPreGetItem		 = ProjectUtil.GetComponentFromObj<UIButton>( mGuiPreStatus, "Btn_getitem" );
		EventDelegate.Add( mBtnPreGetItem.onClick,		new EventDelegate.Callback( this.ClickPreReward ) );
		
		// 確認ダイアログ - 贈り物一覧
		mGuiPreList			 = ProjectUtil.findObj( mGuiPresent.transform, "ItemList" );
		
		// GetComponent is used here instead of AddComponent, so the FitsScrollView must already
		// exist on the prefab.
		mScrPresent			 = ProjectUtil.findObj( mGuiPreList, "ScrollView" ).GetComponent<FitsScrollView>();
		// The gift list sits under the window root, so it is given the window camera, and it
		// passes null because it has no scrollbar.
		mScrPresent.Initialize( mCamWin.GetComponent<Camera>(), null );
		// Unlike the craft lists, this view is left active straight after initialization.
		mScrPresent.SetActive( true );
		
		mSelMark			 = ProjectUtil.GetComponentFromObj<UISprite>( mGuiPreList, "img_circle" );
		mNonItem			 = ProjectUtil.GetComponentFromObj<UILabel>( mGuiPreList, "txt_nonItem" );
		
		// 確認ダイアログ - アイテム情報
		mGuiPreInfo			 = ProjectUtil.findObj( mGuiPresent.transform, "ItemInfo" );
		
		mSelAnounce			 = ProjectUtil.GetComponentFromObj<UISprite>( mGuiPreInfo, "ItemInfo_black" );
		mDrpAnounce			 = ProjectUtil.GetComponentFromObj<UILabel>( mGuiPreInfo, "txt_dropanounce" );
		
		// 確認ダイアログ - 報酬ダイアログ
		mWinPreRewardInfo	 = ProjectUtil.GetComponentFromObj<Animation>( mGuiPresent, "Window_ItemInfo" );
		// The reward info window's close button is found under the Animation's transform, the same
		// way the other animated windows are handled.
		EventDelegate.Add( ProjectUtil.GetComponentFromObj<UIButton>( mWinPreRewardInfo.transform, "btn_close" ).onClick, new EventDelegate.Callback( this.ClickPreRewardClose ) );

		// HsScroll is added at runtime, then limited to vertical movement and given an offset
		// value of 50.
		mScrPreRewardInfo	 = ProjectUtil.findObj( mWinPreRewardInfo.transform, "ScrollView" ).gameObject.AddComponent<HsScroll>();
		mScrPreRewardInfo.setMovement( HsScroll.MOVEMENT.VERTICAL );
		mScrPreRewardInfo.setOff( 50 );
		
		// Reset to zero so the first use of the reward window starts from a known value.
		mPosPreRewardInfo = 0;
		
		// Gift list row template, pooled like the others. HsDragScroll is added to it so each
		// copied row carries that component.
		mLstPresent = AssetUtil.InstantiateAssetBundle( "MikoPresent_btn_itemlist", mUnUse.transform );
		ProjectUtil.destroyComponent<UIPlaySound>( mLstPresent.transform );
		mLstPresent.AddComponent<HsDragScroll>();

		// 確認ダイアログ - 変動演出
		mAnmPreAuth							= ProjectUtil.GetComponentFromObj<NGUIAEImage>( mGuiPresent, "Auth_All" );

		// Reaction clips are copied out of the bundle with Instantiate, and the as-cast yields
		// null if the asset is not a SourceClip.
		mClipPreNormal						= UnityEngine.Object.Instantiate( AssetUtil.GetAssetBundle( "MikoPresent_Miko_reaction_normal" ) ) as SourceClip;
		mClipPreFine						= UnityEngine.Object.Instantiate( AssetUtil.GetAssetBundle( "MikoPresent_Miko_reaction_fine" ) ) as SourceClip;

		// The reaction player starts with no clip; since one of the two loaded reaction clips is
		// assigned later, autoPlay is set now and applies once a clip is in place.
		mAnmPreAuth.sourceClip				= null;
		mAnmPreAuth.autoPlay				= true;
		mAnmPreAuth.playLoop				= false;
		
		// Chained assignment: playInTime is set to 0 first, and that value is then assigned to
		// playOutTime.
		mAnmPreAuth.playOutTime				= mAnmPreAuth.playInTime =	0.0f;
		mAnmPreAuth.playSpeed				= 1.0f;
		mAnmPreAuth.playTime				= 0.0f;
		
		// The level-up player is configured like the reaction player, except that its sourceClip
		// is not cleared, so the clip authored on it stays.
		mAnmPreLvUp							= ProjectUtil.GetComponentFromObj<NGUIAEImage>( mGuiPresent.transform, "Auth_Lvup" );
		mAnmPreLvUp.autoPlay				= true;
		mAnmPreLvUp.playLoop				= false;
		
		mAnmPreLvUp.playOutTime				= mAnmPreLvUp.playInTime =	0.0f;
		mAnmPreLvUp.playSpeed				= 1.0f;
		mAnmPreLvUp.playTime				= 0.0f;
		
		mLblPreLvUp							= ProjectUtil.GetComponentFromObj<UILabel>( mGuiPresent, "txt_levupinfo" );

		// 確認ダイアログ - マスタ
		mMikoSerifData		 = AssetUtil.InstantiateAssetBundle( "MikoSerifData", mUnUse.transform ).GetComponent<MikoSerifData>();

		// アイテム情報マスタ
		mDrpItem			 = AssetUtil.InstantiateAssetBundle( "MikoPresent_ItemIcon", mScene.transform );
		ProjectUtil.destroyComponent<UIPlaySound>( mDrpItem.transform );

		// The Icon child is copied before any parts are removed from mDrpItem. The copy is a
		// separate object, so those later removals do not touch it.
		mIcnPresent			 = UnityEngine.Object.Instantiate<GameObject>( ProjectUtil.findObj( mDrpItem.transform, "Icon" ).gameObject );
		mIcnPresent.AddComponent<NGUIOnClick>();
		// Passing false keeps the copy's local transform values when it moves under the pool
		// instead of preserving its world position.
		mIcnPresent.transform.SetParent( mUnUse.transform, false );

		ProjectUtil.destroyObj ( mDrpItem.transform, "base" );
		ProjectUtil.destroyComponent<UIDragScrollView>( mDrpItem.transform );
		ProjectUtil.destroyComponent<BoxCollider>( mDrpItem.transform );

		// After base, the drag view and the collider are removed, the remaining item icon is moved
		// into the present dialog at its origin (local position zero).
		mDrpItem.transform.SetParent( mGuiPresent.transform, false );
		mDrpItem.transform.localPosition= Vector3.zero;

		#endregion
		#region 巫女シナリオ
		
		// The scenario dialog comes from the window root; its close button reuses ClickClose.
		mGuiScenario		 = ProjectUtil.findObj( transWindowBase, "MikoScenario" ).gameObject;
		EventDelegate.Add( ProjectUtil.GetComponentFromObj<UIButton>( mGuiScenario, "Btn_close" ).onClick, new EventDelegate.Callback( this.ClickClose ) );

		// シナリオダイアログ - バストアップ（1名のみ）
		mImgStoryChar		 = ProjectUtil.findObj( mGuiScenario.transform, "CharImage" ).gameObject.AddComponent<CharCardScenario>();
		mPosStoryChar		 = mImgStoryChar.transform.localPosition.y;
		
		// シナリオダイアログ - シナリオ一覧
		mWinStoryInfo		 = ProjectUtil.findObj( mGuiScenario.transform, "Window_Mikostory" );
		mScrStoryInfo		 = ProjectUtil.findObj( mWinStoryInfo, "ScrollView" ).gameObject.AddComponent<ResetScrollGrid>();
		// Scenario bar template for the scenario scroll list, pooled and stripped of UIPlaySound
		// like the other bars.
		mBarScenario		 = AssetUtil.InstantiateAssetBundle( "Mikopresent_Btn_ScenarioBar", mUnUse.transform );
		ProjectUtil.destroyComponent<UIPlaySound>( mBarScenario.transform );
		
		#endregion
		#region 巫女錬成
		
		// 錬成ダイアログ - 全体
		mGuiCraft			 = ProjectUtil.findObj( transAssetBase, "AcceCraft" ).gameObject;
				
		mBtnCraft			 = ProjectUtil.GetComponentFromObj<UIButton>( mGuiCraft, "btn_craft" );
		
		mScrRecipe			 = ProjectUtil.GetComponentFromObj<FitsScrollView>( mGuiCraft, "ScrollView" );
		// Sequence used for every craft list: initialize with a camera and an optional scrollbar,
		// enable, unlock, clear, then hide with SetActive(false) until the list is populated.
		mScrRecipe.Initialize( mCamGui.GetComponent<Camera>(), ProjectUtil.GetComponentFromObj<UIScrollBar>( mGuiCraft, "ScrollView_bar" ) );
		mScrRecipe.enabled = true;
		mScrRecipe.IsLock = false;
		mScrRecipe.Clear();
		mScrRecipe.SetActive(false);

		// 錬成ダイアログ - 上部 - レシピ情報
		mLblCraftRecipeName	 = ProjectUtil.GetComponentFromObj<UILabel>( mGuiCraft, "txt_recipe_name" );
		// The recipe name label is set to null, not string.Empty, so it shows nothing until a
		// recipe is chosen.
		mLblCraftRecipeName.text = null;
		
		// 錬成ダイアログ - 左部 - レシピ情報
		mCraftRecipeId		 = 0;
		// Chained assignment: both costs become 0.
		mCraftCostStone		 = mCraftCostGold = 0;
		mCraftCostEnough	 = mCraftEnough = false;
		
		mImgCraftChar		 = ProjectUtil.findObj( mGuiCraft.transform, "img_chara" ).gameObject.AddComponent<CharCardScenario>();
		
		// Gauge effect clips for star levels 2 to 4, plus max and overdrive, are copied from the
		// bundle in the same way as the reaction clips.
		mClipCraftGageS2	 = UnityEngine.Object.Instantiate( AssetUtil.GetAssetBundle( "MikoPresent_Craft_txtAuth_txt_star2" ) ) as SourceClip;
		mClipCraftGageS3	 = UnityEngine.Object.Instantiate( AssetUtil.GetAssetBundle( "MikoPresent_Craft_txtAuth_txt_star3" ) ) as SourceClip;
		mClipCraftGageS4	 = UnityEngine.Object.Instantiate( AssetUtil.GetAssetBundle( "MikoPresent_Craft_txtAuth_txt_star4" ) ) as SourceClip;
		
		mClipCraftGageMax	 = UnityEngine.Object.Instantiate( AssetUtil.GetAssetBundle( "MikoPresent_Craft_txtAuth_txt_max" ) ) as SourceClip;
		mClipCraftGageOver	 = UnityEngine.Object.Instantiate( AssetUtil.GetAssetBundle( "MikoPresent_Craft_txtAuth_txt_overdrive" ) ) as SourceClip;
		
		// 錬成ダイアログ - 右部 - 素材情報
		mCraftMikoId		 = 0;
		
		// 錬成ダイアログ - 錬成ボタンイベント
		EventDelegate.Add( mBtnCraft.onClick,				new EventDelegate.Callback( this.ClickCraftOk ) );
		// Craft OK, change and craft-up each get their own handler; the arrow buttons are bound
		// further down, under the shared section.
		EventDelegate.Add( ProjectUtil.GetComponentFromObj<UIButton>( mGuiCraft, "btn_change" ).onClick,	new EventDelegate.Callback( this.ClickCraftChange ) );
		EventDelegate.Add( ProjectUtil.GetComponentFromObj<UIButton>( mGuiCraft, "btn_craft_up" ).onClick,	new EventDelegate.Callback( this.ClickCraftUp ) );
		
		// レシピバー
		mBarRecipe			 = AssetUtil.InstantiateAssetBundle( "Mikocraft_Btn_bunner", mUnUse.transform );
		ProjectUtil.destroyComponent<UIPlaySound>( mBarRecipe.transform );
		mBarRecipe.AddComponent<NGUIOnClick>();
		// The template is moved to the layer of the list it will fill, so copies match the other
		// objects in that view.
		ProjectUtil.SetLayer( mBarRecipe, mScrRecipe.gameObject.layer );
		
		// 錬成素材スクロールリスト
		mScrCraftFront		 = ProjectUtil.findObj( ProjectUtil.findObj( mGuiCraft.transform, "craft_front" ), "craft_material" ).gameObject.AddComponent<ResetScrollGrid>();
		mScrCraftBack		 = ProjectUtil.GetComponentFromObj<FitsScrollView>( ProjectUtil.findObj( mGuiCraft.transform, "craft_back" ), "craft_material" );
		mScrCraftBack.Initialize( mCamGui.GetComponent<Camera>(), null );
		mScrCraftBack.enabled = true;
		mScrCraftBack.IsLock  = false;
		mScrCraftBack.Clear();
		mScrCraftBack.SetActive(false);
		
		// 錬成素材スクロールリスト用バー
		mMatCraftFront		 = AssetUtil.InstantiateAssetBundle( "Mikocraft_material_front", mUnUse.transform );
		ProjectUtil.destroyComponent<UIPlaySound>( mMatCraftFront.transform );
		ProjectUtil.SetLayer( mMatCraftFront, mScrCraftFront.gameObject.layer );
		
		// The back material template is loaded from Mikocraft_material_back, with item_base
		// removed.
		mMatCraftBack		 = AssetUtil.InstantiateAssetBundle( "Mikocraft_material_back", mUnUse.transform );
		ProjectUtil.destroyComponent<UIPlaySound>( mMatCraftBack.transform );
		ProjectUtil.destroyObj( mMatCraftBack.transform, "item_base" );
		ProjectUtil.SetLayer( mMatCraftBack, mScrCraftBack.gameObject.layer );

		// 錬成ダイアログ - 巫女変更ボタンイベント
		mBtnCraftYajiL		 = ProjectUtil.findObj( mGuiCraft.transform, "btn_yaji_L" ).gameObject;
		mBtnCraftYajiR		 = ProjectUtil.findObj( mGuiCraft.transform, "btn_yaji_R" ).gameObject;

		// 錬成巫女表情マスタ
		mMikoCraftFaceData	 = AssetUtil.InstantiateAssetBundle( "MikoCraftFaceData", mUnUse.transform ).GetComponent<MikoCraftFaceData>();
		
		// 錬成結果ダイアログ - 全体
		mGuiCraftRslt		 = ProjectUtil.findObj( transAssetBase, "AcceCraft_Result" ).gameObject;
		
		// The re-craft button is kept as a field so it can be toggled; its handler is bound with
		// the other result buttons.
		mGuiCraftRsltReBtn	 = ProjectUtil.findObj( mGuiCraftRslt.transform, "Btn_recraft" ).gameObject;
		mGuiCraftRsltBase	 = ProjectUtil.findObj( mGuiCraftRslt.transform, "Result" );

		// Btn_sns is found twice, once to bind ClickSNSShare and once to activate it, so the share
		// button is visible whatever its state in the prefab.
		EventDelegate.Add( ProjectUtil.findObj( mGuiCraftRsltBase.transform, "Btn_sns" ).GetComponent<UIButton>().onClick, new EventDelegate.Callback( this.ClickSNSShare ) );
		ProjectUtil.findObj( mGuiCraftRsltBase.transform, "Btn_sns" ).gameObject.SetActive (true);
		// ShareSocial is attached to the result base object and kept in mShareSocial.
		mShareSocial = mGuiCraftRsltBase.gameObject.AddComponent<ShareSocial> ();

		mAnmCraftRsltFront	 = ProjectUtil.GetComponentFromObj<NGUIAEImage>( mGuiCraftRslt, "Auth_front" );
		mAnmCraftRsltBack	 = ProjectUtil.GetComponentFromObj<NGUIAEImage>( mGuiCraftRslt, "Auth_back" );
		mAnmCraftRsltCutin	 = ProjectUtil.GetComponentFromObj<NGUIAEImage>( mGuiCraftRslt, "Auth_cutin" );

		// Front and back result clips for SSR and SR, plus three R clips, are each copied from the
		// bundle into separate fields.
		mClipCraftRsltFrontSSR = UnityEngine.Object.Instantiate( AssetUtil.GetAssetBundle( "MikoPresent_SSR_front" ) ) as SourceClip;
		mClipCraftRsltBackSSR = UnityEngine.Object.Instantiate( AssetUtil.GetAssetBundle( "MikoPresent_SSR_back" ) ) as SourceClip;
		mClipCraftRsltFrontSR = UnityEngine.Object.Instantiate( AssetUtil.GetAssetBundle( "MikoPresent_SR_front" ) ) as SourceClip;
		mClipCraftRsltBackSR = UnityEngine.Object.Instantiate( AssetUtil.GetAssetBundle( "MikoPresent_SR_back" ) ) as SourceClip;
		mClipCraftRsltR3	 = UnityEngine.Object.Instantiate( AssetUtil.GetAssetBundle( "MikoPresent_R_0003" ) ) as SourceClip;
		mClipCraftRsltR2	 = UnityEngine.Object.Instantiate( AssetUtil.GetAssetBundle( "MikoPresent_R_0002" ) ) as SourceClip;
		mClipCraftRsltR1	 = UnityEngine.Object.Instantiate( AssetUtil.GetAssetBundle( "MikoPresent_R_0001" ) ) as SourceClip;
		// The cut-in clip is saved from the component before the next line clears sourceClip;
		// reversing these two lines would leave mClipCraftRsltCutin null.
		mClipCraftRsltCutin  = mAnmCraftRsltCutin.sourceClip;
		
		// All three result players start with no clip and share the same autoPlay, no-loop, zero
		// in/out time, speed 1 and time 0 settings.
		mAnmCraftRsltFront.sourceClip = mAnmCraftRsltBack.sourceClip = mAnmCraftRsltCutin.sourceClip = null;
		mAnmCraftRsltFront.autoPlay   = mAnmCraftRsltBack.autoPlay   = mAnmCraftRsltCutin.autoPlay   = true;
		mAnmCraftRsltFront.playLoop   = mAnmCraftRsltBack.playLoop   = mAnmCraftRsltCutin.playLoop   = false;
		
		// One chained statement sets all six in/out times to 0, evaluated from right to left.
		mAnmCraftRsltFront.playOutTime = mAnmCraftRsltFront.playInTime = 
		mAnmCraftRsltBack.playOutTime  = mAnmCraftRsltBack.playInTime  =	
		mAnmCraftRsltCutin.playOutTime = mAnmCraftRsltCutin.playInTime =	0.0f;
		
		mAnmCraftRsltFront.playSpeed  = mAnmCraftRsltBack.playSpeed  = mAnmCraftRsltCutin.playSpeed  = 1.0f;
		mAnmCraftRsltFront.playTime   = mAnmCraftRsltBack.playTime   = mAnmCraftRsltCutin.playTime   = 0.0f;

		mImgCraftRsltCharIn	= ProjectUtil.findObj( mGuiCraftRslt.transform, "CharImage_cutin" ).gameObject.AddComponent<CharCardScenario>();
		mTexCraftRsltCutin	= ProjectUtil.GetComponentFromObj<UITexture>( mGuiCraftRslt, "chara_obi" );
		// The cut-in texture and the cut-in name field both start empty, so no character from the
		// prefab shows until one is set.
		mTexCraftRsltCutin.mainTexture	= null;
		mNamCraftRsltCutin	= null;

		mImgCraftRsltChar	= ProjectUtil.findObj( mGuiCraftRslt.transform, "CharImage" ).gameObject.AddComponent<CharCardScenario>();

		// 錬成変更確認用ダイアログ
		mWinCraftConfirm	 = ProjectUtil.GetComponentFromObj<Animation>( transWindowBase, "Window_CraftConfirmation" );
		
		// Like the craft dialog, the confirm window pairs a ResetScrollGrid list (before) with a
		// FitsScrollView (after); the after list uses mCamWin because this window comes from the
		// window root.
		mScrCraftBefore		 = ProjectUtil.findObj( ProjectUtil.findObj( mWinCraftConfirm.transform, "Before_iteminfo" ), "craft_material" ).gameObject.AddComponent<ResetScrollGrid>();
		mScrCraftAfter		 = ProjectUtil.GetComponentFromObj<FitsScrollView>( ProjectUtil.findObj( mWinCraftConfirm.transform, "After_iteminfo" ), "craft_material" );
		mScrCraftAfter.Initialize( mCamWin.GetComponent<Camera>(), null );
		mScrCraftAfter.enabled = true;
		mScrCraftAfter.IsLock  = false;
		mScrCraftAfter.Clear();
		mScrCraftAfter.SetActive(false);
		
		// A second copy of the same back-material asset, this time with num_percent removed
		// instead of item_base, used as the template for the after list.
		mMatCraftAfter		 = AssetUtil.InstantiateAssetBundle( "Mikocraft_material_back", mUnUse.transform );
		ProjectUtil.destroyComponent<UIPlaySound>( mMatCraftAfter.transform );
		ProjectUtil.destroyObj( mMatCraftAfter.transform, "num_percent" );
		ProjectUtil.SetLayer( mMatCraftAfter, mScrCraftAfter.gameObject.layer );
		
		// The confirm window has its own arrow pair, bound to ClickChoiceYajiL and
		// ClickChoiceYajiR in the shared section.
		mBtnChoiceYajiL		 = ProjectUtil.findObj( mWinCraftConfirm.transform, "btn_yaji_L" ).gameObject;
		mBtnChoiceYajiR		 = ProjectUtil.findObj( mWinCraftConfirm.transform, "btn_yaji_R" ).gameObject;
		
		// 錬成変更選択ダイアログ
		mWinCraftChoice		 = ProjectUtil.GetComponentFromObj<Animation>( transWindowBase, "Window_ItemChoice" );
		
		mImgCraftChoice		 = ProjectUtil.findObj ( mWinCraftChoice.transform, "img_chara" ).gameObject.AddComponent<CharCardScenario> ();
		// The choice list is taken with GetComponent on choice_bar and, unlike the other craft
		// lists, is neither unlocked nor cleared here, and is left active.
		mScrCraftChoice		 = ProjectUtil.findObj( mWinCraftChoice.transform, "choice_bar" ).GetComponent<FitsScrollView>();
		mScrCraftChoice.Initialize( mCamWin.GetComponent<Camera>(), ProjectUtil.findObj( mWinCraftChoice.transform, "Scroll_Bar" ).GetComponent<UIScrollBar>() );
		mScrCraftChoice.enabled = true;
		mScrCraftChoice.SetActive (true);
		
		mBarCraftChoice		 = AssetUtil.InstantiateAssetBundle( "MikoPresent_Btn_Bar", mUnUse.transform );
		ProjectUtil.destroyComponent<UIPlaySound>( mBarCraftChoice.transform );
		mBarCraftChoice.AddComponent<NGUIOnClick>();
		// Choice bar template gets NGUIOnClick and is moved onto the choice list's layer.
		ProjectUtil.SetLayer( mBarCraftChoice, mScrCraftChoice.gameObject.layer );
		
		// 錬成ステータス詳細確認用ダイアログ
		mWinCraftInfo		 = ProjectUtil.GetComponentFromObj<Animation>( transWindowBase, "Window_AcceInfo" );
		
		mScrCraftInfo		 = ProjectUtil.findObj( mWinCraftInfo.transform, "ScrollView" ).gameObject.AddComponent<ResetScrollGrid>();
		mBarCraftInfo		 = AssetUtil.InstantiateAssetBundle( "Mikocraft_AcceInfo_Stack", mUnUse.transform );
		ProjectUtil.destroyComponent<UIPlaySound>( mBarCraftInfo.transform );
		// The info bar takes the window's layer rather than the scroll view's, unlike the other
		// templates.
		ProjectUtil.SetLayer( mBarCraftInfo, mWinCraftInfo.gameObject.layer );
		
		// 錬成クエスト選択
		mWinCraftQuest		 = ProjectUtil.GetComponentFromObj<Animation>( transWindowBase, "Window_GetQuest" );

		mBtnCraftQuestBack	 = ProjectUtil.findObj( mWinCraftQuest.transform, "btn_back" ).gameObject;
		
		mLblCraftChapter	 = ProjectUtil.GetComponentFromObj<UILabel>( mWinCraftQuest.transform, "txt_questname" );
		// The ruins and multi buttons get NGUIToggle components added at runtime; both are bound
		// to ClickCraftQuestType further down.
		mBtnCraftQuestRuins	 = ProjectUtil.findObj( mWinCraftQuest.transform, "Btn_iseki" ).gameObject.AddComponent<NGUIToggle>();
		mBtnCraftQuestMulti	 = ProjectUtil.findObj( mWinCraftQuest.transform, "Btn_multi" ).gameObject.AddComponent<NGUIToggle>();

		mWinCraftQuestConfirm = ProjectUtil.GetComponentFromObj<Animation>( transWindowBase, "Window_GetQuest_Confirmation" );

		// The chapter selector follows the usual sequence: window camera, its own scrollbar,
		// enabled, unlocked, cleared and hidden.
		mScrCraftChapter	 = ProjectUtil.GetComponentFromObj<FitsScrollView>( mWinCraftQuest.transform, "Right_Selector" );
		mScrCraftChapter.Initialize( mCamWin.GetComponent<Camera>(), ProjectUtil.GetComponentFromObj<UIScrollBar>( mWinCraftQuest.transform, "Scroll_Bar" ) );
		mScrCraftChapter.enabled = true;
		mScrCraftChapter.IsLock		= false;
		mScrCraftChapter.Clear();
		mScrCraftChapter.SetActive(false);
		
		// The chapter and quest bar templates both take the chapter selector's layer, since both
		// are meant for that one list.
		mBarCraftChapter	 = AssetUtil.InstantiateAssetBundle( "MikoPresent_Btn_ChapterBar", mUnUse.transform );
		ProjectUtil.destroyComponent<UIPlaySound>( mBarCraftChapter.transform );
		mBarCraftChapter.AddComponent<NGUIOnClick>();
		ProjectUtil.SetLayer( mBarCraftChapter, mScrCraftChapter.gameObject.layer );
		
		mBarCraftQuest		 = AssetUtil.InstantiateAssetBundle( "MikoPresent_Btn_QuestBar", mUnUse.transform );
		ProjectUtil.destroyComponent<UIPlaySound>( mBarCraftQuest.transform );
		mBarCraftQuest.AddComponent<NGUIOnClick>();
		ProjectUtil.SetLayer( mBarCraftQuest, mScrCraftChapter.gameObject.layer );

		// 錬成結果確認 - 結果ダイアログ
		EventDelegate.Add( ProjectUtil.GetComponentFromObj<UIButton>( mGuiCraftRslt, "Btn_ok" ).onClick,		new EventDelegate.Callback( this.ClickCraftRsltOk ) );
		EventDelegate.Add( ProjectUtil.GetComponentFromObj<UIButton>( mGuiCraftRslt, "Btn_powerup" ).onClick,	new EventDelegate.Callback( this.ClickCraftRsltPup ) );
		EventDelegate.Add( ProjectUtil.GetComponentFromObj<UIButton>( mGuiCraftRslt, "Btn_equip" ).onClick,		new EventDelegate.Callback( this.ClickCraftRsltEquip ) );
		EventDelegate.Add( mGuiCraftRsltReBtn.GetComponent<UIButton>().onClick,								new EventDelegate.Callback( this.ClickCraftRsltRe ) );

		// 錬成変更確認用ダイアログ - ボタンイベント
		EventDelegate.Add( ProjectUtil.GetComponentFromObj<UIButton>( mWinCraftConfirm.transform, "Btn_yes" ).onClick,	new EventDelegate.Callback( this.ClickCraftYes ) );
		EventDelegate.Add( ProjectUtil.GetComponentFromObj<UIButton>( mWinCraftConfirm.transform, "Btn_no" ).onClick,	new EventDelegate.Callback( this.ClickCraftNo ) );

		// 錬成変更選択ダイアログ - ボタンイベント
		EventDelegate.Add( ProjectUtil.GetComponentFromObj<UIButton>( mWinCraftChoice.transform, "Btn_yes" ).onClick,	new EventDelegate.Callback( this.ClickCraftChoiceYes ) );
		EventDelegate.Add( ProjectUtil.GetComponentFromObj<UIButton>( mWinCraftChoice.transform, "Btn_no" ).onClick,	new EventDelegate.Callback( this.ClickCraftChoiceNo ) );
				
		// 錬成ステータス詳細確認用ダイアログ - ボタンイベント
		EventDelegate.Add( ProjectUtil.GetComponentFromObj<UIButton>( mWinCraftInfo.transform, "btn_close" ).onClick,	new EventDelegate.Callback( this.ClickCraftInfoClose ) );

		// 錬成クエスト選択ダイアログ - ボタンイベント
		EventDelegate.Add( ProjectUtil.GetComponentFromObj<UIButton>( mWinCraftQuest.transform, "btn_close" ).onClick,	new EventDelegate.Callback( this.ClickCraftQuestClose ) );
		
		// クエスト選択確認用ダイアログ - ボタンイベント
		EventDelegate.Add( ProjectUtil.GetComponentFromObj<UIButton>( mWinCraftQuestConfirm.transform, "Btn_yes" ).onClick,	new EventDelegate.Callback( this.ClickCraftQuestYes ) );
		EventDelegate.Add( ProjectUtil.GetComponentFromObj<UIButton>( mWinCraftQuestConfirm.transform, "Btn_no" ).onClick,	new EventDelegate.Callback( this.ClickCraftQuestNo ) );

		EventDelegate.Add( mBtnCraftQuestBack.GetComponent<UIButton>().onClick,			new EventDelegate.Callback( this.ClickCraftQuestBack ) );
		// Both quest-type toggles share one callback.
		mBtnCraftQuestRuins.add( new NGUIToggle.Callback( this.ClickCraftQuestType ) );
		mBtnCraftQuestMulti.add( new NGUIToggle.Callback( this.ClickCraftQuestType ) );
		
		// 共通部分
		EventDelegate.Add( mBtnCraftYajiL.GetComponent<UIButton>().onClick,				new EventDelegate.Callback( this.ClickCraftYajiL ) );
		EventDelegate.Add( mBtnCraftYajiR.GetComponent<UIButton>().onClick,				new EventDelegate.Callback( this.ClickCraftYajiR ) );

		EventDelegate.Add( mBtnChoiceYajiL.GetComponent<UIButton>().onClick,			new EventDelegate.Callback( this.ClickChoiceYajiL ) );
		EventDelegate.Add( mBtnChoiceYajiR.GetComponent<UIButton>().onClick,			new EventDelegate.Callback( this.ClickChoiceYajiR ) );
		
		// 演出関連
		
		// 演出用カメラ
		mCamCraft					= ProjectUtil.GetComponentFromObj<Camera>( transAssetBase, "Camera" );
		// With false, the camera keeps its local transform when moved from the asset root to the
		// scene root.
		mCamCraft.transform.SetParent( mScene.transform, false );
		
		// 機械演出
		mStgCraftIdle = AssetUtil.InstantiateAssetBundle( "craft_machine_idling_a", mScene.transform );
		mStgCraftAuth = AssetUtil.InstantiateAssetBundle( "st_gacha_craft_a", mScene.transform );
		mLgtCraft	  = AssetUtil.InstantiateAssetBundle( "Light_Craft_machine_idling_a", mScene.transform );
		
		// NameToLayer maps the Auth layer name to its index, and the mask shifts 1 by that index;
		// for a layer index of 8 the mask is 256, so this camera draws only that layer.
		mCamCraft.gameObject.layer = LayerMask.NameToLayer( "Auth" );
		mCamCraft.cullingMask	= 1 << mCamCraft.gameObject.layer;
		// A depth of 5 places it in Unity's camera order; cameras with higher depth draw later, on
		// top of lower ones.
		mCamCraft.depth			= 5;

		// The three stage objects are moved onto the Auth layer so they fall within this camera's
		// mask.
		ProjectUtil.SetLayer( mStgCraftIdle, mCamCraft.gameObject.layer );
		ProjectUtil.SetLayer( mStgCraftAuth, mCamCraft.gameObject.layer );
		ProjectUtil.SetLayer( mLgtCraft, mCamCraft.gameObject.layer );
		
		#endregion
		#region 巫女強化
		
		// 強化ダイアログ
		mAnmPwrupTop		 = ProjectUtil.GetComponentFromObj<Animation>( transAssetBase, "AccePowerUp_Top" );
		mAnmPwrup			 = ProjectUtil.GetComponentFromObj<Animation>( transAssetBase, "AccePowerUp" );
		
		// The power-up item list sits under Window_Right and gets a ResetScrollGrid added at
		// runtime.
		mScrPwrup			 = ProjectUtil.findObj( ProjectUtil.findObj( mAnmPwrup.transform, "Window_Right" ), "ScrollView" ).gameObject.AddComponent<ResetScrollGrid>();
		mBarPwrup			 = AssetUtil.InstantiateAssetBundle( "AccePowerup_ItemIconBar", mUnUse.transform );
		ProjectUtil.destroyComponent<UIPlaySound>( mBarPwrup.transform );
		ProjectUtil.SetLayer( mBarPwrup, mScrPwrup.gameObject.layer );
		
		// Only the GameObject of the item info window is cached; its close receiver is attached
		// further down.
		mGuiPwrupItem		 = ProjectUtil.findObj( mAnmPwrup.transform, "Window_ItemInfo" ).gameObject;
		
		// 結果ダイアログ
		mGuiPwrupRslt		 = ProjectUtil.findObj( transAssetBase, "AccePowerUp_Result" ).gameObject;
		mGuiPwrupRsltBase	 = ProjectUtil.findObj( mGuiPwrupRslt.transform, "Result" );
		
		mAnmPwrupRslt		 = ProjectUtil.GetComponentFromObj<NGUIAEImage>( mGuiPwrupRslt, "Auth_3Dauthadd" );
		
		// As with the cut-in, the clip is saved before sourceClip is cleared, so the result effect
		// can be assigned back later.
		mClipPwrupRslt		 = mAnmPwrupRslt.sourceClip;
		mAnmPwrupRslt.sourceClip = null;
		mAnmPwrupRslt.autoPlay   = true;
		mAnmPwrupRslt.playLoop   = false;
		
		mAnmPwrupRslt.playOutTime = mAnmPwrupRslt.playInTime =	0.0f;
		
		mAnmPwrupRslt.playSpeed  = 1.0f;
		mAnmPwrupRslt.playTime	 = 0.0f;
		
		// 確認ダイアログ
		mWinPwrupConFirm	 = ProjectUtil.GetComponentFromObj<Animation>( transWindowBase, "Window_PowerUp" );
		
		// The confirm window's before list and the icon stack template are paired by layer, as
		// with the other lists.
		mScrPwrupConfirm	 = ProjectUtil.findObj( ProjectUtil.findObj( mWinPwrupConFirm.transform, "Before_scrollview" ), "ScrollView" ).gameObject.AddComponent<ResetScrollGrid>();
		mIcnPwrup			 = AssetUtil.InstantiateAssetBundle( "Mikocraft_IconStack", mUnUse.transform );
		ProjectUtil.destroyComponent<UIPlaySound>( mIcnPwrup.transform );
		ProjectUtil.SetLayer( mIcnPwrup, mScrPwrupConfirm.gameObject.layer );
		
		// The change-star button is kept as a field, and its handler ClickChgStar is bound with
		// the other power-up buttons.
		mBtnChgStar			 = ProjectUtil.GetComponentFromObj<UIButton>( mAnmPwrup.transform, "Btn_changestar" );
		
		// 変更選択ダイアログ
		mWinSelStar			 = ProjectUtil.GetComponentFromObj<Animation>( transWindowBase, "Window_SelStar" );
		
		// 強化ダイアログ
		EventDelegate.Add( ProjectUtil.GetComponentFromObj<UIButton>( mAnmPwrupTop.transform, "Btn_powerup_only" ).onClick,	new EventDelegate.Callback( this.ClickPupSame ) );
		EventDelegate.Add( ProjectUtil.GetComponentFromObj<UIButton>( mAnmPwrupTop.transform, "Btn_powerup_many" ).onClick,	new EventDelegate.Callback( this.ClickPupDiff ) );
		EventDelegate.Add( ProjectUtil.GetComponentFromObj<UIButton>( mAnmPwrupTop.transform, "Btn_powerup_itemuse" ).onClick,	new EventDelegate.Callback( this.ClickPupForce ) );
		EventDelegate.Add( ProjectUtil.GetComponentFromObj<UIButton>( mAnmPwrup.transform, "btn_ok" ).onClick,			new EventDelegate.Callback( this.ClickPwrupOk ) );
		EventDelegate.Add( mBtnChgStar.onClick,																		new EventDelegate.Callback( this.ClickChgStar ) );
		
		// The item info window closes through an NGUIOnClick receiver, not a UIButton.
		ProjectUtil.findObj( mGuiPwrupItem.transform, "ItemInfoWindow" ).gameObject.AddComponent<NGUIOnClick>().add( new NGUIOnClick.Callback( this.ClickPwrupItemInfoClose ) );
		
		// The loop has no end condition of its own and stops at the first missing slot, relying on
		// findObj returning null. i=0 looks up itembase01, i=1 looks up itembase02, and so on; the
		// count is appended after a literal 0, so i=9 would look up itembase010.
		for( int i = 0; ; i++ )
		{
			Transform objPwrupItem = ProjectUtil.findObj( ProjectUtil.findObj( mAnmPwrup.transform, "Icon_many" ), "itembase0" + ( i + 1 ) );
			
			if( null == objPwrupItem )
			{
				break;
			}

			// Every slot found routes its ItemIcon to the same ClickPwrupItem handler.
			ProjectUtil.findObj( objPwrupItem, "ItemIcon" ).gameObject.AddComponent<NGUIOnClick>().add( new NGUIOnClick.Callback( this.ClickPwrupItem ) );
		}
		
		EventDelegate.Add( ProjectUtil.GetComponentFromObj<UIButton>( mWinPwrupConFirm.transform, "Btn_yes" ).onClick,	new EventDelegate.Callback( this.ClickPwrupYes ) );
		EventDelegate.Add( ProjectUtil.GetComponentFromObj<UIButton>( mWinPwrupConFirm.transform, "Btn_no" ).onClick,	new EventDelegate.Callback( this.ClickPwrupNo ) );
		
		// Starts at 1 and builds Sel_Star01, Sel_Star02 and so on until a lookup returns null;
		// each button found is bound to ClickChgStarRarelity, and none at all binds nothing.
		for( int i = 1; ; i++ )
		{
			UIButton btnSelStar = ProjectUtil.GetComponentFromObj<UIButton>( mWinSelStar.transform, "Sel_Star0" + i );
			
			if( null == btnSelStar )
			{
				break;
			}

			EventDelegate.Add( btnSelStar.onClick, new EventDelegate.Callback( this.ClickChgStarRarelity ) );
		}
		
		// 結果ダイアログ
		EventDelegate.Add( ProjectUtil.GetComponentFromObj<UIButton>( mGuiPwrupRslt, "Btn_ok" ).onClick,	new EventDelegate.Callback( this.ClickPwrupRsltOk ) );
		EventDelegate.Add( ProjectUtil.GetComponentFromObj<UIButton>( mGuiPwrupRslt, "Btn_equip" ).onClick,	new EventDelegate.Callback( this.ClickPwrupRsltEquip ) );
		
		// The caution text object is cached from Window_Right so it can be shown or hidden on its
		// own.
		mGuiPwrupCaution	 = ProjectUtil.findObj( ProjectUtil.findObj( mAnmPwrup.transform, "Window_Right" ), "txt_caution" ).gameObject;
		
		#endregion

		// レンダー設定
		mScene.AddComponent<RenderSettingParam>().Scene2Param();
		mRenderSetting		 = AssetUtil.InstantiateAssetBundle( "RenderSetting_Craft_machine_idling_a", mUnUse.transform ).GetComponent<RenderSettingParam>();
	}
}
