/*
 * Builds the hero information screen in one pass. It instantiates the main GUI prefab and a set of
 * row and icon templates from asset bundles, parks the templates under a hidden "UnUse" object,
 * and caches the children, components and animation clips the other parts of SceneHeroInfo work
 * with. The tabs, menus, rebirth board, power-up, skill-up, accessory, costume and item windows
 * all come from children of mHeroInfo, so every lookup depends on that prefab's hierarchy names.
 * The 3D preview gets its own "3Dmodel" root with a rotation pivot, camera, lights and a single
 * culling layer, and a stage and sky are loaded near the end. Step order matters wherever a later
 * step clones, reparents or reads an earlier result, and click handlers are registered once here.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;

using AEAuth3;
using UnityStandardAssets.ImageEffects;

//========================================
// ヒーロー情報
//========================================
public partial class SceneHeroInfo : AbstractScene
{
	//--------------------------------------------------------------------------
	// AssetBundle読み込み初期化
	void initAsset()
	{
		// 画面構造体の生成
		mHeroInfo     = AssetUtil.InstantiateAssetBundle( "GUI_HeroInfo", mScene.transform );
		// Every template is first created under mScene's transform. Most are then moved under
		// mUnUse, mHeroInfo stays where it is, and mRich is later moved under the card slot.
		mRich         = AssetUtil.InstantiateAssetBundle( "Card_Rich", mScene.transform );
		mIcon         = AssetUtil.InstantiateAssetBundle( "Card_Icon", mScene.transform );
		mUseAllBar    = AssetUtil.InstantiateAssetBundle( "HeroInfo_List_ItemUse", mScene.transform );
		mItemBar      = AssetUtil.InstantiateAssetBundle( "HeroInfo_List_Itemown", mScene.transform );
		mItem         = AssetUtil.InstantiateAssetBundle( "HeroInfo_ItemOwn", mScene.transform );
		mScnGrowthBar = AssetUtil.InstantiateAssetBundle( "HeroPowerup_ItemBar", mScene.transform );
		mScnGrowthBarBig =AssetUtil.InstantiateAssetBundle( "HeroPowerup_ItemBar_Big", mScene.transform );
		mScnGrowthChkBar = AssetUtil.InstantiateAssetBundle( "HeroPowerup_ItemCheckBar", mScene.transform );
		mScnGrowthItem= AssetUtil.InstantiateAssetBundle( "ItemIconStack", mScene.transform );
		mScnAcsItemList = AssetUtil.InstantiateAssetBundle( "AcceIconList", mScene.transform );
		mScnAcsRplList = AssetUtil.InstantiateAssetBundle( "AcceEquipChange_HeroList", mScene.transform );
		mScnColchg    = AssetUtil.InstantiateAssetBundle( "Btn_ColorSelect", mScene.transform );
		// Clears the preview model state, so later code starts with no model, no model name,
		// colour index 0, no option objects and no voice.
		mModel        = null;
		mModelName    = null;
		mModelCol     = 0;
		// Only indices 0 and 1 are cleared, so mOption and mOptionName must already be arrays with
		// at least two slots, or these assignments throw.
		mOption[ 0 ]     = mOption[ 1 ] = null;
		mOptionName[ 0 ]   = mOptionName[ 1 ] = null;
		mVoice        = null;
		// 表示オブジェクトのみ使う
		mUnUse       = new GameObject( "UnUse" );
		// Deactivating mUnUse makes all of its children inactive in the hierarchy, so the
		// templates parked there stay invisible and only copies placed elsewhere can show.
		// SetParent with false keeps each template's local position, rotation and scale as they
		// are, instead of recomputing them for the new parent.
		mUnUse.SetActive( false );
		mUnUse.transform.parent = mScene.transform;
		mIcon.transform.SetParent( mUnUse.transform, false );
		mUseAllBar.transform.SetParent( mUnUse.transform, false );
		mItemBar.transform.SetParent( mUnUse.transform, false );
		mItem.transform.SetParent( mUnUse.transform, false );
		mScnGrowthBar.transform.SetParent( mUnUse.transform, false );
		mScnGrowthBarBig.transform.SetParent( mUnUse.transform, false );
		mScnGrowthChkBar.transform.SetParent( mUnUse.transform, false );
		mScnGrowthItem.transform.SetParent( mUnUse.transform, false );
		mScnAcsItemList.transform.SetParent( mUnUse.transform, false );
		mScnAcsRplList.transform.SetParent( mUnUse.transform, false );
		mScnColchg.transform.SetParent( mUnUse.transform, false );
		// Row heights are read from the templates' BoxColliders while the templates are still
		// untouched. All three prefabs must carry a BoxCollider, or GetComponent returns null and
		// the .size access throws.
		mSizGrowthBar = mScnGrowthBar.GetComponent<BoxCollider>().size.y;
		mSizGrowthBarBig = mScnGrowthBarBig.GetComponent<BoxCollider>().size.y;
		mSizAcsRplList = mScnAcsRplList.GetComponent<BoxCollider>().size.y;
		// 画面レンダリング設定
		mScene.AddComponent<RenderSettingParam>().Scene2Param();
		mRenderSetting     = AssetUtil.InstantiateAssetBundle( "RenderSetting_HeroCmn", mUnUse.transform ).GetComponent<RenderSettingParam>();
		// mCamera is needed again by the costume scroll view's Initialize call further down, so it
		// has to be resolved before that section.
		mCamera            = mHeroInfo.GetComponentFromObj<UICamera>( "UICamera" );
		mBlur              = mCamera.GetComponent<Blur>();
		mHeroInfo.transform.destroyComponent<UIPlaySound>();
		// ボタンのサウンドはここで無効に
		mUseAllBar.transform.destroyComponent<UIPlaySound>();
		mItemBar.transform.destroyComponent<UIPlaySound>();
		mItem.transform.destroyComponent<UIPlaySound>();
		mScnGrowthBar.transform.destroyComponent<UIPlaySound>();
		mScnGrowthBarBig.transform.destroyComponent<UIPlaySound>();
		mScnGrowthChkBar.transform.destroyComponent<UIPlaySound>();
		mScnGrowthItem.transform.destroyComponent<UIPlaySound>();
		mScnAcsItemList.transform.destroyComponent<UIPlaySound>();
		mScnAcsRplList.transform.destroyComponent<UIPlaySound>();
		// In the accessory swap row template, UIDragScrollView is replaced by HsDragScroll. This
		// matches the HsScroll that is set up on the accessory swap window's scroll view.
		mScnAcsRplList.transform.destroyComponent<UIDragScrollView>();
		mScnAcsRplList.AddComponent<HsDragScroll>();
		mScnColchg.transform.destroyComponent<UIPlaySound>();
		// Icon部品の使い方が違うので
		mIcon.transform.destroyComponent<UIPlaySound>();
		// These edits to mIcon, including the CharCardIcon added to its Card child, happen before
		// the two copies made for the accessory swap check window, so those copies carry them too.
		mIcon.transform.destroyComponent<UIDragScrollView>();
		mIcon.transform.destroyObj( "fnt_get" );
		mIcon.transform.destroyObj( "gacha_info" );
		mIcon.transform.destroyObj( "mark_eventbonus" );
		mIcon.transform.findObj( "Card" ).gameObject.AddComponent<CharCardIcon>();
		// パネル深度設定
		mIcon.SetLayer( mHeroInfo.layer );
		mScnGrowthBar.SetLayer( mHeroInfo.layer );
		mScnGrowthBarBig.SetLayer( mHeroInfo.layer );
		mScnGrowthChkBar.SetLayer( mHeroInfo.layer );
		mScnGrowthItem.SetLayer( mHeroInfo.layer );
		mScnAcsItemList.SetLayer( mHeroInfo.layer );
		mScnAcsRplList.SetLayer( mHeroInfo.layer );
		mScnColchg.SetLayer( mHeroInfo.layer );
		mUseAllBar.SetLayer( mHeroInfo.layer );
		mItemBar.SetLayer( mHeroInfo.layer );
		mItem.SetLayer( mHeroInfo.layer );
		// いくつか省略の名前にしておく
		mUseAllBar.name = "UseAllBar";
		mItemBar.name = "ItemBar";
		mItem.name = "Item";
		// 伸縮できるようにしておく
		mScnGrowthItem.AddComponent<UILabel>().enabled = false;
		
		//========================================================
		// 手持ちキャンセル
		//========================================================
		mHeroReturn = mHeroInfo.transform.findObj( "Btn_Close" ).gameObject;
		mHeroInfoWhite = mHeroInfo.transform.findObj( "Bg_White" ).gameObject;
		
		//========================================================
		// ヒーローの各部情報
		//========================================================
		mHeroInfoMenu = mHeroInfo.transform.findObj( "HeroInfoMenu" ).gameObject;
		// mPnlHeroInfoMenu and mAnmHeroInfoMenu both come from the HeroInfoMenu object. Its
		// Animation is prepared once through initAnimation before any handler can use it.
		mPnlHeroInfoMenu = mHeroInfoMenu.GetComponent<UIPanel>();
		mAnmHeroInfoMenu = mHeroInfoMenu.GetComponentFromObj<Animation>( "Anim" );
		mAnmHeroInfoMenu.initAnimation();
		mBtnHeroInfoMenuPwr = mHeroInfoMenu.GetComponentFromObj<UIButton>( "Btn_Powerup" );
		mBtnHeroInfoMenuAcs = mHeroInfoMenu.GetComponentFromObj<UIButton>( "Btn_Accesories" );
		mBtnHeroInfoMenuCol = mHeroInfoMenu.GetComponentFromObj<UIButton>( "Btn_Color" );
		mHeroInfoStat = mHeroInfo.transform.findObj( "StatusInfo" ).gameObject;
		mHeroInfoStatAcs = mHeroInfoStat.transform.findObj( "Info_Acce" ).gameObject;
		mHeroInfoStatSkl = mHeroInfoStat.transform.findObj( "Info_Skill" ).gameObject;
		mHeroInfoStatIlst = mHeroInfoStat.transform.findObj( "CardInfo_illust" ).gameObject;
		mHeroInfoStatCast = mHeroInfoStat.transform.findObj( "CardInfo_cast" ).gameObject;
		mHeroInfoStatLbl = mHeroInfoStat.GetComponentFromObj<UILabel>( "txt_label_skill" );
		mHeroInfoStatInfo = mHeroInfoStat.transform.findObj( "Info_Status" );
		mHeroInfoLevelInfo = mHeroInfoStat.transform.findObj( "Info_Level" );
		mHeroInfoSkillInfo = mHeroInfoStat.transform.findObj( "SkillBarAll" );
		mHeroInfoSkillLead = mHeroInfoSkillInfo.transform.findObj( "SkillBar_leaderskill" );
		mHeroInfoSkillSoul = mHeroInfoSkillInfo.transform.findObj( "SkillBar_soularts" );
		mHeroInfoSkillAct = mHeroInfoSkillInfo.transform.findObj( "SkillBar_action" );
		mHeroInfoSkillAuto = mHeroInfoSkillInfo.transform.findObj( "SkillBar_autoatack" );
		mHeroInfoSkillAbi = mHeroInfoSkillInfo.transform.findObj( "SkillBar_ability01" );
		mHeroInfoSkillAbi2 = mHeroInfoSkillInfo.transform.findObj( "SkillBar_ability02" );
		// The original local positions of the whole skill block and of the leader and soul-arts
		// bars are saved here, while they still hold the prefab's layout values.
		mHeroInfoSkillInfoPos = mHeroInfoSkillInfo.localPosition;
		mHeroInfoSkillLeadPos = mHeroInfoSkillLead.localPosition;
		mHeroInfoSkillSoulPos = mHeroInfoSkillSoul.localPosition;
		mHeroInfoChara = mHeroInfo.transform.findObj( "CharInfo" ).gameObject;
		mHeroInfoCharaMotion = mHeroInfoChara.transform.findObj( "Info_Motion" ).gameObject;
		mHeroInfoCharaVoice = mHeroInfoChara.transform.findObj( "Info_Voice" ).gameObject;
		mBtnInfoCharaMotion = mHeroInfoChara.GetComponentFromObj<UIButton>( "Btn_motion" );
		mBtnInfoCharaVoice = mHeroInfoChara.GetComponentFromObj<UIButton>( "Btn_voice" );
		mBtnInfoCharaSoulArts = mHeroInfoChara.GetComponentFromObj<UIButton>( "Btn_soularts" );
		mBtnInfoCharaColchg = mHeroInfoChara.GetComponentFromObj<UIButton>( "Btn_colorinfo" );
		mBtnInfoCharaView = mHeroInfoChara.GetComponentFromObj<UIButton>( "Btn_view" );
		mBtnInfoCharaInvis = mHeroInfoChara.GetComponentFromObj<UIButton>( "Btn_invisible" );
		// The camera button gets an NGUIToggle added instead of using a UIButton, and its handler
		// is attached through the toggle's add method. The tab buttons further down follow the
		// same pattern.
		mBtnInfoCharaCamera = mHeroInfoChara.transform.findObj( "Btn_camera" ).gameObject.AddComponent<NGUIToggle>();
		// The current motion and voice labels are the txt_current children of their buttons.
		mLblInfoCharaMotion = mBtnInfoCharaMotion.transform.GetComponentFromObj<UILabel>( "txt_current" );
		mLblInfoCharaVoice = mBtnInfoCharaVoice.transform.GetComponentFromObj<UILabel>( "txt_current" );

		//========================================================
		// プロフィール
		//========================================================
		mHeroInfoProfile = mHeroInfo.transform.findObj( "ProfileInfo" ).gameObject;
		// The story label is given a text of a space, a line break and a space through setText,
		// before any hero data is shown.
		setText( mHeroInfoProfile.GetComponentFromObj<UILabel>( "txt_story" ), " \n " );
		mHeroInfoProfileQuest = mHeroInfoProfile.GetComponentFromObj<UIButton>( "Btn_charscenario" );
		
		//========================================================
		// 転生
		//========================================================
		mHeroInfoRebirth = mHeroInfo.transform.findObj( "RebirthInfo" ).gameObject;
		mAnmRebirth = mHeroInfoRebirth.GetComponentFromObj<NGUIAEImage>( "RebirthBoard" );
		// Instantiate makes separate copies of the clip assets for this scene. The as cast gives
		// null if the bundle asset is not a SourceClip.
		mClipRebirthLock = UnityEngine.Object.Instantiate( AssetUtil.GetAssetBundle( "HeroInfo_New_Rebirth_Changeboard_lock" ) ) as AEAuth3.SourceClip;
		mClipRebirthOpen = UnityEngine.Object.Instantiate( AssetUtil.GetAssetBundle( "HeroInfo_New_Rebirth_Changeboard_open" ) ) as AEAuth3.SourceClip;
		// The board starts on the locked clip with autoplay and looping off, so nothing plays
		// until other code starts it.
		mAnmRebirth.sourceClip = mClipRebirthLock;
		mAnmRebirth.autoPlay = false;
		mAnmRebirth.playLoop = false;
		// The front and back full-open effects are hidden and set not to autoplay or loop, ready
		// to be triggered later.
		mAnmRebirthFront = mHeroInfoRebirth.GetComponentFromObj<NGUIAEImage>( "Auth_Fullopen_front" );
		mAnmRebirthFront.gameObject.SetActive( false );
		mAnmRebirthFront.autoPlay = false;
		mAnmRebirthFront.playLoop = false;
		mAnmRebirthBack = mHeroInfoRebirth.GetComponentFromObj<NGUIAEImage>( "Auth_Fullopen_back" );
		mAnmRebirthBack.gameObject.SetActive( false );
		mAnmRebirthBack.autoPlay = false;
		mAnmRebirthBack.playLoop = false;
		mHeroInfoRebirthOpen = mHeroInfoRebirth.transform.findObj( "Auth_open" ).gameObject;
		// Auth_open and Auth_badge are moved out of the board into the hidden mUnUse to serve as
		// templates. Copies of them are placed on each of the six board icons further down, so
		// this move has to happen before that loop.
		mHeroInfoRebirthOpen.transform.SetParent( mUnUse.transform, false );
		NGUIAEImage tImg = mHeroInfoRebirthOpen.GetComponent<NGUIAEImage>();
		tImg.autoPlay = false;
		tImg.playLoop = false;
		mHeroInfoRebirthBadge = mHeroInfoRebirth.transform.findObj( "Auth_badge" ).gameObject;
		mHeroInfoRebirthBadge.transform.SetParent( mUnUse.transform, false );
		tImg = mHeroInfoRebirthBadge.GetComponent<NGUIAEImage>();
		tImg.autoPlay = false;
		tImg.playLoop = false;
		// The badge time is clamped to a floor of 0.1. A clip of 0 or 0.05 seconds gives 0.1, and
		// a clip of 0.8 keeps 0.8, so mHeroInfoRebirthBadgeTime is never below 0.1.
		float tTim = tImg.duration;
		mHeroInfoRebirthBadgeTime = tTim;
		if ( tTim < 0.1f )
		{
			mHeroInfoRebirthBadgeTime = 0.1f;
		}
		mHeroInfoRebirthAll = mHeroInfoRebirth.GetComponentFromObj<UIButton>( "Btn_allopen" );
		mHeroInfoRebirthQuest = mHeroInfoRebirth.GetComponentFromObj<UIButton>( "Btn_charscenario" );
		// These rebirth skill bars later get the same disabled UILabel and ClickInfoSkill handler
		// as the status skill bars.
		mHeroInfoRebirthAct  = mHeroInfoRebirth.transform.findObj( "SkillBar_action" );
		mHeroInfoRebirthAuto = mHeroInfoRebirth.transform.findObj( "SkillBar_autoatack" );
		mHeroInfoRebirthAbi  = mHeroInfoRebirth.transform.findObj( "SkillBar_ability01" );
		mHeroInfoRebirthAbi2  = mHeroInfoRebirth.transform.findObj( "SkillBar_ability02" );
		
		//========================================================
		// ヒーローパワーアップ
		//========================================================
		mScnGrowth = mHeroInfo.transform.findObj( "PoweupInfo" ).gameObject;
		mScnGrowthLvup = mScnGrowth.transform.findObj( "Lvup" ).gameObject;
		mLblGrowth = mScnGrowthLvup.GetComponentFromObj<UILabel>( "txt_title" );
		// Auth_HeroPowerUp is looked up from mHeroInfo, not from mScnGrowth, so the result
		// animation is found even though it sits outside PoweupInfo.
		mScnGrowthAuth = mHeroInfo.transform.findObj( "Auth_HeroPowerUp" ).gameObject;
		mScnGrowthStat = mScnGrowthLvup.transform.findObj( "StatusAll" ).gameObject;
		mLblGrowthMax = mScnGrowthStat.GetComponentFromObj<UILabel>( "mark_max" );
		mScnGrowthInfo = mScnGrowth.transform.GetComponentFromObj<Animation>( "Window_Info" );
		mTexGrowthAuth = mScnGrowthAuth.transform.findObj( "CharImage" ).gameObject.AddComponent<CharCardScenario>();
		mScrGrowth = mScnGrowthLvup.transform.findObj( "ScrollView" ).gameObject.AddComponent<ResetScrollGrid>();
		// mScrGrowthUse starts null. Only the level-up scroll view and the info window's scroll
		// view get a ResetScrollGrid here.
		mScrGrowthUse = null;
		mScrGrowthInfo = mScnGrowthInfo.transform.findObj( "ScrollView" ).gameObject.AddComponent<ResetScrollGrid>();
		mScnGrowthRslt = mScnGrowthAuth.transform.findObj( "Result" ).gameObject;
		mAnmGrowthAuthFront = mScnGrowthAuth.GetComponentFromObj<NGUIAEImage>( "Auth_Front" );
		mAnmGrowthAuthFront.autoPlay = false;
		mAnmGrowthAuthFront.playLoop = false;
		// The atlases that the front and back images carry in the prefab are saved in
		// mAtlasGrowthAuthPower and mAtlasGrowthAuthLimit before any other code changes those
		// images.
		mAtlasGrowthAuthPower = mAnmGrowthAuthFront.atlas;
		mAnmGrowthAuthBack = mScnGrowthAuth.GetComponentFromObj<NGUIAEImage>( "Auth_Back" );
		mAnmGrowthAuthBack.autoPlay = false;
		mAnmGrowthAuthBack.playLoop = false;
		mAtlasGrowthAuthLimit = mAnmGrowthAuthBack.atlas;
		mBtnGrowthConfirm = mScnGrowthLvup.GetComponentFromObj<UIButton>( "Btn_ok" );
		mScnGrowthRsltLevel = mScnGrowthRslt.transform.findObj( "window_uplevel" );
		mScnGrowthRsltInfo = mScnGrowthRslt.transform.findObj( "window_upinfo" );
		mScnGrowthRsltPower = mScnGrowthRslt.transform.findObj( "powerupinfo" );
		mScnGrowthRsltSkill = mScnGrowthRslt.transform.findObj( "window_upinfo_skill" );
		mAnmGrowthRsltUp = mScnGrowthRslt.GetComponentFromObj<NGUIAEImage>( "Levelup_anim" );
		mAnmGrowthRsltUp.autoPlay = false;
		mAnmGrowthRsltUp.playLoop = false;
		// The front and back arrays are index-matched. Entries 0 to 2 hold Result01 to Result03
		// and entry 3 holds the Rebirth clip, so one index picks a matching pair from both arrays.
		mClipGrowthFront = new AEAuth3.SourceClip[ 4 ];
		mClipGrowthFront[ 0 ] = UnityEngine.Object.Instantiate( AssetUtil.GetAssetBundle( "HeroPowerUp_HeroPowerup_Result01_Front" ) ) as AEAuth3.SourceClip;
		mClipGrowthFront[ 1 ] = UnityEngine.Object.Instantiate( AssetUtil.GetAssetBundle( "HeroPowerUp_HeroPowerup_Result02_Front" ) ) as AEAuth3.SourceClip;
		mClipGrowthFront[ 2 ] = UnityEngine.Object.Instantiate( AssetUtil.GetAssetBundle( "HeroPowerUp_HeroPowerup_Result03_Front" ) ) as AEAuth3.SourceClip;
		mClipGrowthFront[ 3 ] = UnityEngine.Object.Instantiate( AssetUtil.GetAssetBundle( "HeroPowerUp_HeroPowerup_Rebirth_Front" ) ) as AEAuth3.SourceClip;
		mClipGrowthBack = new AEAuth3.SourceClip[ 4 ];
		mClipGrowthBack[ 0 ] = UnityEngine.Object.Instantiate( AssetUtil.GetAssetBundle( "HeroPowerUp_HeroPowerup_Result01_Back" ) ) as AEAuth3.SourceClip;
		mClipGrowthBack[ 1 ] = UnityEngine.Object.Instantiate( AssetUtil.GetAssetBundle( "HeroPowerUp_HeroPowerup_Result02_Back" ) ) as AEAuth3.SourceClip;
		mClipGrowthBack[ 2 ] = UnityEngine.Object.Instantiate( AssetUtil.GetAssetBundle( "HeroPowerUp_HeroPowerup_Result03_Back" ) ) as AEAuth3.SourceClip;
		mClipGrowthBack[ 3 ] = UnityEngine.Object.Instantiate( AssetUtil.GetAssetBundle( "HeroPowerUp_HeroPowerup_Rebirth_Back" ) ) as AEAuth3.SourceClip;
		
		//========================================================
		// スキルレベルアップ
		//========================================================
		mScnGrowthSklup = mScnGrowth.transform.findObj( "SkillLvup" ).gameObject;
		mScnGrowthSklupSoul = mScnGrowthSklup.transform.findObj( "SoulArts" );
		// Each skill-up row's ItemIcon is filled once with an item model fetched by a fixed id,
		// with null as the third argument. The three rows use three different ids.
		ItemIcon.setItemIcon( mScnGrowthSklupSoul.findObj( "ItemIcon" ), ItemUtil.GetItemModel( 125003 ), null );
		mScnGrowthSklupAct = mScnGrowthSklup.transform.findObj( "ActionSkill" );
		ItemIcon.setItemIcon( mScnGrowthSklupAct.findObj( "ItemIcon" ), ItemUtil.GetItemModel( 125001 ), null );
		mScnGrowthSklupAuto = mScnGrowthSklup.transform.findObj( "AutoAction" );
		ItemIcon.setItemIcon( mScnGrowthSklupAuto.findObj( "ItemIcon" ), ItemUtil.GetItemModel( 125002 ), null );
		mBtnGrowthSklup = mScnGrowthSklup.GetComponentFromObj<UIButton>( "Btn_ok" );
		
		//========================================================
		// アクセサリ装備画面
		//========================================================
		mHeroInfoAccessory = mHeroInfo.transform.findObj( "AcceInfo" ).gameObject;

		//========================================================
		// 着せ替え
		//========================================================
		mHeroInfoColchg = mHeroInfo.transform.findObj( "ColorInfo" ).gameObject;
		mScrColchg = mHeroInfoColchg.GetComponentFromObj<FitsScrollView>( "ScrollView" );
		// The costume FitsScrollView is initialised with the Camera component on the NGUI camera
		// object and the window's scroll bar. It is then enabled, unlocked, emptied and hidden, so
		// it starts with no entries.
		mScrColchg.Initialize( mCamera.GetComponent<Camera>(), mHeroInfoColchg.GetComponentFromObj<UIScrollBar>( "Scroll Bar" ) );
		mScrColchg.enabled = true;
		mScrColchg.IsLock = false;
		mScrColchg.Clear();
		mScrColchg.SetActive( false );
		mBtnColchg = mHeroInfoColchg.GetComponentFromObj<UIButton>( "Btn_Done" );
		// The plate, nothing, current, release and choice parts of the done button are cached so
		// the button's look can be changed later without new lookups.
		mSprColchgPlate = mBtnColchg.transform.GetComponentFromObj<UISprite>( "Background" );
		mLblColchgNothing = mBtnColchg.transform.GetComponentFromObj<UILabel>( "txt_nothing" );
		mLblColchgCurrent = mBtnColchg.transform.GetComponentFromObj<UILabel>( "txt_current" );
		mSprColchgRelease = mBtnColchg.transform.GetComponentFromObj<UISprite>( "img_icon" );
		mLblColchgChoice = mBtnColchg.transform.GetComponentFromObj<UILabel>( "txt_choice" );
		mBtnInfoColchgView = mHeroInfoColchg.GetComponentFromObj<UIButton>( "Btn_view" );
		mBtnInfoColchgInvis = mHeroInfoColchg.GetComponentFromObj<UIButton>( "Btn_invisible" );
		mBtnInfoColchgCamera = mHeroInfoColchg.transform.findObj( "Btn_camera" ).gameObject.AddComponent<NGUIToggle>();
		
		//========================================================
		// ステータスウィンドウ
		//========================================================
		mHeroInfoWinStat = mHeroInfo.transform.findObj( "Window_Status" ).gameObject;
		
		//========================================================
		// スキルウィンドウ
		//========================================================
		mHeroInfoWinSkill = mHeroInfo.transform.findObj( "Window_SkillInfo" ).gameObject;
		
		//========================================================
		// アクセサリウィンドウ
		//========================================================
		mHeroInfoWinAccessory = mHeroInfo.transform.findObj( "Window_AcceInfo_Simple" ).gameObject;
		
		//========================================================
		// 転生ウィンドウ
		//========================================================
		mHeroInfoWinRebirth = mHeroInfo.transform.findObj( "Window_RebirthInfo" ).gameObject;
		mAnmRebirthWin = mHeroInfoWinRebirth.GetComponentFromObj<NGUIAEImage>( "Auth" );
		// There are two rebirth info windows, each with its own Auth image and its own ok handler
		// further down.
		mHeroInfoWinRebirthCmn = mHeroInfo.transform.findObj( "Window_RebirthInfo_cmn" ).gameObject;
		mAnmRebirthWinCmn = mHeroInfoWinRebirthCmn.GetComponentFromObj<NGUIAEImage>( "Auth" );
		mClipRebirthWin = UnityEngine.Object.Instantiate( AssetUtil.GetAssetBundle( "HeroInfo_New_Auth_RebirthInfo_window" ) ) as AEAuth3.SourceClip;
		mClipRebirthNon = UnityEngine.Object.Instantiate( AssetUtil.GetAssetBundle( "HeroInfo_New_Auth_RebirthInfo" ) ) as AEAuth3.SourceClip;
		// Both images start with no clip and with autoplay and looping off. The two clips loaded
		// just above are kept in fields to be assigned later.
		mAnmRebirthWin.sourceClip = mAnmRebirthWinCmn.sourceClip = null;
		mAnmRebirthWin.autoPlay = mAnmRebirthWinCmn.autoPlay = false;
		mAnmRebirthWin.playLoop = mAnmRebirthWinCmn.playLoop = false;
		
		//========================================================
		// アイテムウィンドウ
		//========================================================
		mHeroInfoWinItem = mHeroInfo.transform.GetComponentFromObj<Animation>( "Window_ItemAll" );
		mHeroInfoWinItemList = mHeroInfoWinItem.transform.findObj( "ScrollView" ).gameObject.AddComponent<ResetScrollGrid>();
		mHeroInfoWinUse = mHeroInfo.transform.GetComponentFromObj<Animation>( "Window_ItemUse" );
		// In the single-use window the list lives on the UseItem child, while the other item
		// windows use a ScrollView child.
		mHeroInfoWinUseList = mHeroInfoWinUse.transform.findObj( "UseItem" ).gameObject.AddComponent<ResetScrollGrid>();
		mHeroInfoWinUseOwn  = mHeroInfoWinUse.transform.GetComponentFromObj<UILabel>( "num_own" );
		mHeroInfoWinUseNeed = mHeroInfoWinUse.transform.GetComponentFromObj<UILabel>( "num_use" );
		mHeroInfoWinUseCaution = mHeroInfoWinUse.transform.GetComponentFromObj<UILabel>( "txt_caution" );
		mBtnInfoWinUse = mHeroInfoWinUse.transform.GetComponentFromObj<UIButton>( "Btn_use" );
		mBtnInfoWinUseSwitch = mHeroInfoWinUse.transform.findObj( "Btn_Switch" ).gameObject;
		mHeroInfoWinUseInfo = mHeroInfoWinUse.transform.findObj( "txt_useinfo" ).gameObject;
		mHeroInfoWinUseStone = mHeroInfo.transform.GetComponentFromObj<Animation>( "Window_ItemUse_after" );
		mHeroInfoWinUseAll = mHeroInfo.transform.GetComponentFromObj<Animation>( "Window_ItemUseAll" );
		mHeroInfoWinUseAllList = mHeroInfoWinUseAll.transform.findObj( "ScrollView" ).gameObject.AddComponent<ResetScrollGrid>();
		mHeroInfoWinUseAllOwn  = mHeroInfoWinUseAll.transform.GetComponentFromObj<UILabel>( "num_own" );
		mHeroInfoWinUseAllNeed = mHeroInfoWinUseAll.transform.GetComponentFromObj<UILabel>( "num_use" );
		mBtnInfoWinUseAll = mHeroInfoWinUseAll.transform.GetComponentFromObj<UIButton>( "Btn_use" );
		mBtnInfoWinUseAllSwitch = mHeroInfoWinUseAll.transform.findObj( "Btn_Switch" ).gameObject;
		mHeroInfoWinUseAllConfirm = mHeroInfo.transform.GetComponentFromObj<Animation>( "Window_ItemUseAll_check" );
		mBtnInfoWinUseAllConfirm = mHeroInfoWinUseAllConfirm.transform.GetComponentFromObj<UIButton>( "Btn_yes" );
		mHeroInfoWinUseAllCurrent = mHeroInfoWinUseAll.transform.GetComponentFromObj<UILabel>( "num_current" );
		mHeroInfoWinUseAllMax = mHeroInfoWinUseAll.transform.GetComponentFromObj<UILabel>( "num_max" );

		//========================================================
		// アイテムウィンドウ(超転生)
		//========================================================
		mHeroInfoWinUseEx = mHeroInfo.transform.GetComponentFromObj<Animation>( "Window_ItemUse_Ex" );
		mHeroInfoWinUseExList = mHeroInfoWinUseEx.transform.findObj( "ScrollView" ).gameObject.AddComponent<ResetScrollGrid>();
		mBtnInfoWinUseEx = mHeroInfoWinUseEx.transform.GetComponentFromObj<UIButton>( "Btn_use" );
		// WindowAll receives a disabled UILabel, the same pattern applied to ItemIconStack and to
		// the skill bars.
		mHeroInfoWinUseEx.transform.findObj( "WindowAll" ).gameObject.AddComponent<UILabel>().enabled = false;
		// Three separate clip copies are held for the super-rebirth step-up, gauge-max and
		// full-complete effects.
		mClipPromoteExUp = UnityEngine.Object.Instantiate( AssetUtil.GetAssetBundle( "HeroInfo_New_rebirth_ex_1up" ) ) as AEAuth3.SourceClip;
		mClipPromoteExMax = UnityEngine.Object.Instantiate( AssetUtil.GetAssetBundle( "HeroInfo_New_rebirth_ex_1up_gagemax" ) ) as AEAuth3.SourceClip;
		mClipPromoteExFull = UnityEngine.Object.Instantiate( AssetUtil.GetAssetBundle( "HeroInfo_New_rebirth_ex_1up_fullcomp" ) ) as AEAuth3.SourceClip;
		
		//========================================================
		// アクセサリ詳細
		//========================================================
		mHeroInfoWinAcsInfo = mHeroInfo.transform.findObj( "Window_AcceInfo" ).gameObject;
		// Only the x coordinates of the yes and no buttons are saved. Their y and z values are not
		// stored.
		mPosAcsInfoYes = mHeroInfoWinAcsInfo.transform.findObj( "Btn_yes" ).localPosition.x;
		mPosAcsInfoNo  = mHeroInfoWinAcsInfo.transform.findObj( "Btn_no" ).localPosition.x;
		
		//========================================================
		// アクセサリ選択
		mHeroInfoWinAcsAll = mHeroInfo.transform.findObj( "Window_AcceAll" ).gameObject;
		mHeroInfoWinAcsSel = mHeroInfo.transform.GetComponentFromObj<Animation>( "Window_AcceSelect" );
		mScrAcsSel = mHeroInfoWinAcsSel.transform.findObj( "ScrollView" ).gameObject.AddComponent<ResetScrollGrid>();
		
		//========================================================
		// アクセサリ交換
		mHeroInfoWinAcsRpl = mHeroInfo.transform.GetComponentFromObj<Animation>( "Window_AcceEquipChange" );
		// The accessory swap list uses HsScroll with vertical movement and setOff(30f), unlike the
		// ResetScrollGrid lists used elsewhere.
		mScrAcsRpl = mHeroInfoWinAcsRpl.transform.findObj( "ScrollView" ).gameObject.AddComponent<HsScroll>();
		mScrAcsRpl.setMovement( HsScroll.MOVEMENT.VERTICAL );
		mScrAcsRpl.setOff( 30f );
		mHeroInfoWinAcsRplChk = mHeroInfo.transform.GetComponentFromObj<Animation>( "Window_AcceEquipChange_Check" );
		// Two copies of mIcon go under CardIcon_before and CardIcon_after. Their new parents are
		// outside mUnUse, so they can show. They do not get the HsDragScroll and NGUIOnClick,
		// because those are added to mIcon only later.
		UnityEngine.Object.Instantiate( mIcon ).transform.SetParent( mHeroInfoWinAcsRplChk.transform.findObj( "CardIcon_before" ), false );
		UnityEngine.Object.Instantiate( mIcon ).transform.SetParent( mHeroInfoWinAcsRplChk.transform.findObj( "CardIcon_after" ), false );
		
		//========================================================
		// アクセサリ入れ替え
		mHeroInfoWinAcsOver = mHeroInfo.transform.GetComponentFromObj<Animation>( "Window_AcceOverwrite" );
		mHeroInfoWinAcsOpen = mHeroInfo.transform.GetComponentFromObj<Animation>( "Window_AcceOpen" );
		mBtnAcsOpenUse = mHeroInfoWinAcsOpen.transform.GetComponentFromObj<UIButton>( "Btn_use" );
		mBtnAcsOpenSwitch = mHeroInfoWinAcsOpen.transform.GetComponentFromObj<UIButton>( "Btn_Switch" );
		mHeroInfoWinAcsOpenOk = mHeroInfo.transform.GetComponentFromObj<Animation>( "Window_AcceOpenOK" );
		
		//========================================================
		// 着せ替えウィンドウ
		//========================================================
		mHeroInfoWinColchg = mHeroInfo.transform.GetComponentFromObj<Animation>( "Window_ColorInfo" );
		
		//========================================================
		// タブボタン背景
		//========================================================
		mHeroInfoTabBase = mHeroInfo.transform.findObj( "base_tabbtn" ).gameObject;
		mHeroInfoTabBaseLong = mHeroInfo.transform.findObj( "base_tabbtn_long" ).gameObject;
		
		// スキル表示のサイズを良い感じにする
		mHeroInfoSkillLead.gameObject.AddComponent<UILabel>().enabled = false;
		mHeroInfoSkillSoul.gameObject.AddComponent<UILabel>().enabled = false;
		mHeroInfoSkillAct.gameObject.AddComponent<UILabel>().enabled = false;
		mHeroInfoSkillAuto.gameObject.AddComponent<UILabel>().enabled = false;
		mHeroInfoSkillAbi.gameObject.AddComponent<UILabel>().enabled = false;
		mHeroInfoSkillAbi2.gameObject.AddComponent<UILabel>().enabled = false;
		mHeroInfoRebirthAct.gameObject.AddComponent<UILabel>().enabled = false;
		mHeroInfoRebirthAuto.gameObject.AddComponent<UILabel>().enabled = false;
		mHeroInfoRebirthAbi.gameObject.AddComponent<UILabel>().enabled = false;
		mHeroInfoRebirthAbi2.gameObject.AddComponent<UILabel>().enabled = false;
		
		//========================================================
		// カード（切り抜き画像）
		//========================================================
		// カードの表示
		mHeroInfoCard = mHeroInfo.transform.findObj( "Card" ).gameObject;
		//カード（肉弾）
		mRich.SetLayer( mHeroInfo.layer );
		// mRich takes mHeroInfo's layer first and then becomes a child of the Card slot, keeping
		// its local transform.
		mRich.transform.SetParent( mHeroInfoCard.transform, false );
		mTexRichCard = mRich.transform.findObj( "Card" ).gameObject.AddComponent<CharCardRich>();
		// info is set to null, so the rich card starts with no hero data until it is filled.
		mTexRichCard.info = null;
		// アイコンのドラッグ制御
		mIcon.AddComponent<HsDragScroll>();
		mIcon.AddComponent<NGUIOnClick>();
		
		//========================================================
		// 3Dモデル
		//========================================================
		mModelBase = new GameObject( "3Dmodel" );
		mModelBase.transform.SetParent( mScene.transform, false );
		mModelAll = mHeroInfo.transform.findObj( "ModelAll" ).gameObject;
		mModelObj = mModelAll.transform.findObj( "model" );
		mModelPos = mModelObj.localPosition;
		mLblViewUp = mBtnInfoCharaView.transform.GetComponentFromObj<UILabel>( "txt_view" );
		mLblInvis = mBtnInfoCharaInvis.transform.GetComponentFromObj<UILabel>( "txt_invisible" );
		mLblPeep = mBtnInfoCharaCamera.transform.GetComponentFromObj<UILabel>( "txt_view_onoff" );
		mLblViewUp2 = mBtnInfoColchgView.transform.GetComponentFromObj<UILabel>( "txt_view" );
		mLblInvis2 = mBtnInfoColchgInvis.transform.GetComponentFromObj<UILabel>( "txt_invisible" );
		mLblPeep2 = mBtnInfoColchgCamera.transform.GetComponentFromObj<UILabel>( "txt_view_onoff" );
		//カメラオブジェクトを作ってそこに張り付ける
		//-- カメラオブジェクト自体の回転はしない
		mModelRot = new GameObject( "CamRot" ).transform;
		mModelRot.SetParent( mModelBase.transform, false );
		mModelCam = mModelAll.GetComponentFromObj<Camera>( "Camera" );
		mModelCam.transform.SetParent( mModelRot, false );
		//ライトは子にしない
		mModelAll.transform.findObj( "Directional light_a" ).SetParent( mModelBase.transform, false );
		mModelAll.transform.findObj( "Directional light_b" ).SetParent( mModelBase.transform, false );
		// The foot effect is also placed under mModelBase, so the layer assignment below covers
		// it.
		mModelFoot = AssetUtil.InstantiateAssetBundle( "Ef_info_hero_foot", mModelBase.transform );
		
		//========================================================
		// ヒーロー情報の3Dカメラ設定、シーン上の位置
		//========================================================
		mModelBase.SetLayer( LayerMask.NameToLayer( "Ignore Raycast" ) );
		// 1 << layer turns a layer index into a single-bit mask. "Ignore Raycast" is built-in
		// layer 2, which gives a mask of 4, so mModelCam draws only objects on that one layer.
		mModelCam.cullingMask = 1 << mModelBase.layer;
		mAuthBack = mModelAll.transform.findObj( "blackover" ).gameObject;
		
		//========================================================
		// ボタンコンポーネント設定
		//========================================================

		// 情報メニューボタン
		mHeroInfoMenu.GetComponentFromObj<UIButton>( "Btn_Menu" ).onClick.Add( new EventDelegate( ClickInfoMenu ) );
		mBtnHeroInfoMenuPwr.onClick.Add( new EventDelegate( ClickInfoMenuPwr ) );
		mBtnHeroInfoMenuAcs.onClick.Add( new EventDelegate( ClickInfoMenuAcs ) );
		mBtnHeroInfoMenuCol.onClick.Add( new EventDelegate( ClickInfoMenuCol ) );
		// Tapping the menu's blackover backdrop calls ClickInfoMenuClose.
		mHeroInfoMenu.transform.findObj( "blackover" ).gameObject.AddComponent<NGUIOnClick>().add( ClickInfoMenuClose );
		

		// アイコン下部のタブ
		mHeroInfoBtnNorm = mHeroInfo.transform.findObj( "Tabbtn_default" ).gameObject;
		mHeroInfoBtnPwrup = mHeroInfo.transform.findObj( "TabBtns_PowerUp" ).gameObject;
		// There are two tab groups. The default group has three tabs (left, centre and right), and
		// the power-up group has four (01 to 04). Each tab is wrapped in an NGUIToggle with its
		// own handler.
		mHeroInfoBtnStat = mHeroInfoBtnNorm.transform.findObj( "Btn_tab_left" ).gameObject.AddComponent<NGUIToggle>();
		mHeroInfoBtnProf = mHeroInfoBtnNorm.transform.findObj( "Btn_tab_center" ).gameObject.AddComponent<NGUIToggle>();
		mHeroInfoBtnChar = mHeroInfoBtnNorm.transform.findObj( "Btn_tab_right" ).gameObject.AddComponent<NGUIToggle>();
		mHeroInfoBtnAwake = mHeroInfoBtnPwrup.transform.findObj( "Btn_tab01" ).gameObject.AddComponent<NGUIToggle>();
		mHeroInfoBtnLvup = mHeroInfoBtnPwrup.transform.findObj( "Btn_tab02" ).gameObject.AddComponent<NGUIToggle>();
		mHeroInfoBtnSklup = mHeroInfoBtnPwrup.transform.findObj( "Btn_tab03" ).gameObject.AddComponent<NGUIToggle>();
		mHeroInfoBtnLimit = mHeroInfoBtnPwrup.transform.findObj( "Btn_tab04" ).gameObject.AddComponent<NGUIToggle>();
		mHeroInfoBtnStat.add( ClickInfoStat );
		mHeroInfoBtnProf.add( ClickInfoProf );
		mHeroInfoBtnChar.add( ClickInfoChar );
		mHeroInfoBtnAwake.add( ClickInfoAwake );
		mHeroInfoBtnLvup.add( ClickInfoLvup );
		mHeroInfoBtnSklup.add( ClickInfoSklup );
		mHeroInfoBtnLimit.add( ClickInfoLimit );
		
		// ステータスウィンドウ表示ボタン
		mHeroInfoStat.GetComponentFromObj<UIButton>( "btn_info" ).onClick.Add( new EventDelegate( ClickInfoStat ) );

		//キャラクターシナリオ
		mHeroInfoProfileQuest.onClick.Add( new EventDelegate( ClickInfoCharscenario ) );
		
		// 着せ替え画面へ
		mBtnInfoCharaSoulArts.onClick.Add( new EventDelegate( ClickInfoSoulArts ) );
		mBtnInfoCharaColchg.onClick.Add( new EventDelegate( ClickInfoColchg ) );
		
		// キャラ情報ボタン
		mBtnInfoCharaMotion.onClick.Add( new EventDelegate( ClickInfoMotion ) );
		mBtnInfoCharaVoice.onClick.Add( new EventDelegate( ClickInfoVoice ) );
		mBtnInfoCharaView.onClick.Add( new EventDelegate( ClickInfoView ) );
		mBtnInfoCharaInvis.onClick.Add( new EventDelegate( ClickInfoInvis ) );
		mBtnInfoCharaCamera.add( ClickInfoCamera );
		
		// モーション
		mHeroInfoCharaMotion.GetComponentFromObj<UIButton>( "Btn_Close" ).onClick.Add( new EventDelegate( ClickInfoMotionClose ) );
		// Every direct child whose name starts with "Btn_select" gets ClickInfoMotionSet.
		// IndexOf(...) == 0 is a prefix test: "Btn_select03" matches and "xBtn_select" does not.
		// Children that don't match are skipped, so they need no UIButton.
		foreach ( Transform trm in mHeroInfoCharaMotion.transform )
		{
			if ( trm.name.IndexOf( "Btn_select" ) == 0 )
			{
				trm.GetComponent<UIButton>().onClick.Add( new EventDelegate( ClickInfoMotionSet ) );
			}
		}
		
		// ボイス
		mHeroInfoCharaVoice.GetComponentFromObj<UIButton>( "Btn_Close" ).onClick.Add( new EventDelegate( ClickInfoVoiceClose ) );
		Transform trmScl = mHeroInfoCharaVoice.transform.findObj( "ScrollView" );
		// Voice buttons sit two levels under ScrollView. Every grandchild gets ClickInfoVoiceSet
		// with no name check, so each one must have a UIButton, or GetComponent returns null and
		// the onClick access throws.
		foreach ( Transform trmChld in trmScl )
		{
			foreach ( Transform trm in trmChld )
			{
				trm.GetComponent<UIButton>().onClick.Add( new EventDelegate( ClickInfoVoiceSet ) );
			}
		}
		
		// レアリティー
		mRich.AddComponent<NGUIOnClick>().add( ClickRich );
		
		// カード
		mHeroInfoCard.transform.findObj( "bg" ).gameObject.AddComponent<NGUIOnClick>().add( ClickRichCard );	
		
		//回転可
		NGUIOnClick tClk = mModelObj.gameObject.AddComponent<NGUIOnClick>();
		tClk.add( ClickModel );
		tClk.addDrag( ClickModelDrag );

		// 戻るボタン
		mHeroReturn.GetComponent<UIButton>().onClick.Add( new EventDelegate( ClickReturn ) );
		
		// ステータス部分閉じるボタン
		mHeroInfoWinStat.GetComponentFromObj<UIButton>( "Btn_Close" ).onClick.Add( new EventDelegate( ClickInfoStatClose ) );
		
		//========================================================
		// 転生
		//========================================================
		// 盤面を複製する
		Transform trmFor;
		// Each direct child of All01 is copied under All02 and given back its original name, since
		// Instantiate names a copy with a "(Clone)" suffix. In each copy, direct children whose
		// names start with the three prefixes are collected first and removed afterwards, so the
		// child enumeration does not change while it runs.
		Transform trmBord1 = mHeroInfoRebirth.transform.findObj( "All01" );
		Transform trmBord2 = mHeroInfoRebirth.transform.findObj( "All02" );
		foreach ( Transform trm in trmBord1 )
		{
			GameObject tGOSet = GameObject.Instantiate( trm.gameObject );
			tGOSet.transform.SetParent( trmBord2, false );
			tGOSet.name = trm.name;
			List<Transform> tLstObj = new List<Transform>();
			foreach ( Transform trmChld in tGOSet.transform )
			{
				if ( ( trmChld.name.IndexOf( "Simbol_act" ) == 0 ) ||
					 ( trmChld.name.IndexOf( "mark_max" ) == 0 ) ||
					 ( trmChld.name.IndexOf( "Auth_Complete" ) == 0 ) )
				{
					tLstObj.Add( trmChld );
				}
			}
			foreach ( Transform trmChld in tLstObj )
			{
				trmChld.gameObject.destroyObj();
			}
		}
		// After copying, NGUIAELayerConstraint is removed from Simbol_nor under All02, and
		// OffsetDepth(-50) is applied to the copied board.
		trmBord2.findObj( "Simbol_nor" ).destroyComponent<NGUIAELayerConstraint>();
		trmBord2.OffsetDepth( -50 );
		mHeroInfoRebirthIcon = new List<GameObject>();
		// Only the six icons in All01's BoardAll get handlers. Their copies under All02 get none.
		trmBord1 = mHeroInfoRebirth.transform.findObj( "All01" ).findObj( "BoardAll" );
		// ii runs from 0 to 5, giving the names Icon01 to Icon06. All six must exist, or trmFor is
		// null and the next line throws. Icons are added to mHeroInfoRebirthIcon in this order, so
		// list index 0 is Icon01.
		for ( int ii = 0; ii < 6; ii++ )
		{
			trmFor = trmBord1.findObj( "Icon0" + ( ii + 1 ).ToString() );
			mHeroInfoRebirthIcon.Add( trmFor.gameObject );
			trmFor.gameObject.AddComponent<NGUIOnClick>().add( ClickInfoPromote );
			trmFor.gameObject.AddComponent<UILabel>().enabled = false;
			// The badge and open copies come from the templates moved to mUnUse earlier. They
			// start hidden and get the fixed names "badge" and "open" under each icon.
			GameObject gBdg = UnityEngine.Object.Instantiate( mHeroInfoRebirthBadge );
			gBdg.transform.SetParent( trmFor, false );
			gBdg.SetActive( false );
			gBdg.name = "badge";
			gBdg = UnityEngine.Object.Instantiate( mHeroInfoRebirthOpen );
			gBdg.transform.SetParent( trmFor, false );
			gBdg.SetActive( false );
			gBdg.name = "open";
		}
		//超転生
		trmBord1 = mHeroInfoRebirth.transform.findObj( "All01" ).findObj( "BoardAll_Extra" );
		// This loop has no upper bound. It wires Icon01, Icon02 and so on, and stops at the first
		// missing index, so the prefab decides how many extra icons there are. If there were no
		// Icon03, Icon04 and later would stay unwired.
		for ( int ii = 1; ; ii++ )
		{
			trmFor = trmBord1.findObj( "Icon0" + ii.ToString() );
			if ( trmFor == null )
			{
				break;
			}
			trmFor.gameObject.AddComponent<NGUIOnClick>().add( ClickInfoPromoteEx );
		}

		// アイテム画面 閉じるボタン
		mHeroInfoWinUse.transform.GetComponentFromObj<UIButton>( "Btn_Close" ).onClick.Add( new EventDelegate( ClickInfoPromoteClose ) );
		// The single-use window gets separate handlers for use, switch and close, and the stone
		// confirmation window gets yes and no.
		mBtnInfoWinUse.onClick.Add( new EventDelegate( ClickInfoPromoteRelease ) );
		mBtnInfoWinUseSwitch.GetComponent<UIButton>().onClick.Add( new EventDelegate( ClickInfoPromoteSwitch ) );
		mHeroInfoWinUseStone.transform.GetComponentFromObj<UIButton>( "Btn_yes" ).onClick.Add( new EventDelegate( ClickInfoPromoteStoneYes ) );
		mHeroInfoWinUseStone.transform.GetComponentFromObj<UIButton>( "Btn_no" ).onClick.Add( new EventDelegate( ClickInfoPromoteStoneNo ) );
		mHeroInfoRebirthAll.onClick.Add( new EventDelegate( ClickInfoPromoteAll ) );
		mHeroInfoRebirth.GetComponentFromObj<UIButton>( "Btn_iteminfo" ).onClick.Add( new EventDelegate( ClickInfoItemInfo ) );
		
		// 転生のシナリオ
		mHeroInfoRebirthQuest.onClick.Add( new EventDelegate( ClickInfoCharscenario ) );
		
		// アイテム画面 閉じるボタン
		mHeroInfoWinUseAll.transform.GetComponentFromObj<UIButton>( "Btn_Close" ).onClick.Add( new EventDelegate( ClickInfoPromoteAllClose ) );
		// In the use-all flow, Btn_use only opens the confirmation window through
		// ClickInfoPromoteAllConfirm. The actual release is ClickInfoPromoteAllRelease on that
		// window's yes button.
		mBtnInfoWinUseAll.onClick.Add( new EventDelegate( ClickInfoPromoteAllConfirm ) );
		mBtnInfoWinUseAllSwitch.GetComponent<UIButton>().onClick.Add( new EventDelegate( ClickInfoPromoteAllSwitch ) );
		mHeroInfoWinUseAllConfirm.transform.GetComponentFromObj<UIButton>( "Btn_no" ).onClick.Add( new EventDelegate( ClickInfoPromoteAllNo ) );
		mBtnInfoWinUseAllConfirm.onClick.Add( new EventDelegate( ClickInfoPromoteAllRelease ) );
		mHeroInfoWinUseEx.transform.GetComponentFromObj<UIButton>( "Btn_Close" ).onClick.Add( new EventDelegate( ClickInfoPromoteExClose ) );
		mBtnInfoWinUseEx.onClick.Add( new EventDelegate( ClickInfoPromoteExRelease ) );
		
		// アイテム情報部分閉じる
		mHeroInfoWinItem.transform.GetComponentFromObj<UIButton>( "Btn_Close" ).onClick.Add( new EventDelegate( ClickInfoItemInfoClose ) );

		// 転生部分閉じるボタン
		mHeroInfoWinRebirth.GetComponentFromObj<UIButton>( "Btn_ok" ).onClick.Add( new EventDelegate( ClickInfoRebirthInfo ) );
		// The two rebirth info windows use different ok handlers: ClickInfoRebirthInfo and
		// ClickInfoRebirthCont.
		mHeroInfoWinRebirthCmn.GetComponentFromObj<UIButton>( "Btn_ok" ).onClick.Add( new EventDelegate( ClickInfoRebirthCont ) );
		
		// 強化ボタン
		mBtnGrowthConfirm.onClick.Add( new EventDelegate( ClickGrowthConfirm ) );
		
		// 強化詳細
		mScnGrowthInfo.transform.GetComponentFromObj<UIButton>( "Btn_yes" ).onClick.Add( new EventDelegate( ClickGrowthOk ) );
		// Btn_yes and Btn_no in the growth detail window go to ClickGrowthOk and
		// ClickGrowthCancel.
		mScnGrowthInfo.transform.GetComponentFromObj<UIButton>( "Btn_no" ).onClick.Add( new EventDelegate( ClickGrowthCancel ) );
		
		// 詳細演出
		mScnGrowthAuth.transform.findComponent<BoxCollider>().gameObject.AddComponent<NGUIOnClick>().add( ClickGrowthAuth );

		// スキルアップ
		mBtnGrowthSklup.onClick.Add( new EventDelegate( ClickSklupOk ) );
		// All three skill rows (soul arts, action and auto) send plus, minus, max and min to the
		// same four handlers, so those handlers receive clicks from every row.
		mScnGrowthSklupSoul.GetComponentFromObj<UIButton>( "btn_plus" ).onClick.Add( new EventDelegate( ClickSklupPlus ) );
		mScnGrowthSklupSoul.GetComponentFromObj<UIButton>( "btn_minus" ).onClick.Add( new EventDelegate( ClickSklupMinus ) );
		mScnGrowthSklupSoul.GetComponentFromObj<UIButton>( "btn_max" ).onClick.Add( new EventDelegate( ClickSklupMax ) );
		mScnGrowthSklupSoul.GetComponentFromObj<UIButton>( "btn_min" ).onClick.Add( new EventDelegate( ClickSklupMin ) );
		mScnGrowthSklupAct.GetComponentFromObj<UIButton>( "btn_plus" ).onClick.Add( new EventDelegate( ClickSklupPlus ) );
		mScnGrowthSklupAct.GetComponentFromObj<UIButton>( "btn_minus" ).onClick.Add( new EventDelegate( ClickSklupMinus ) );
		mScnGrowthSklupAct.GetComponentFromObj<UIButton>( "btn_max" ).onClick.Add( new EventDelegate( ClickSklupMax ) );
		mScnGrowthSklupAct.GetComponentFromObj<UIButton>( "btn_min" ).onClick.Add( new EventDelegate( ClickSklupMin ) );
		mScnGrowthSklupAuto.GetComponentFromObj<UIButton>( "btn_plus" ).onClick.Add( new EventDelegate( ClickSklupPlus ) );
		mScnGrowthSklupAuto.GetComponentFromObj<UIButton>( "btn_minus" ).onClick.Add( new EventDelegate( ClickSklupMinus ) );
		mScnGrowthSklupAuto.GetComponentFromObj<UIButton>( "btn_max" ).onClick.Add( new EventDelegate( ClickSklupMax ) );
		mScnGrowthSklupAuto.GetComponentFromObj<UIButton>( "btn_min" ).onClick.Add( new EventDelegate( ClickSklupMin ) );
		
		// スキル詳細
		mHeroInfoSkillLead.gameObject.AddComponent<NGUIOnClick>().add( ClickInfoSkill );
		mHeroInfoSkillSoul.gameObject.AddComponent<NGUIOnClick>().add( ClickInfoSkill );
		mHeroInfoSkillAct.gameObject.AddComponent<NGUIOnClick>().add( ClickInfoSkill );
		mHeroInfoSkillAuto.gameObject.AddComponent<NGUIOnClick>().add( ClickInfoSkill );
		mHeroInfoSkillAbi.gameObject.AddComponent<NGUIOnClick>().add( ClickInfoSkill );
		mHeroInfoSkillAbi2.gameObject.AddComponent<NGUIOnClick>().add( ClickInfoSkill );
		mHeroInfoWinSkill.AddComponent<NGUIOnClick>().add( ClickInfoSkillClose );
		
		// アクセサリ詳細表示
		for ( int ii = 1; ; ii++ )
		{
			// Accessory slots are wired from AcceSlot01 upward until the first missing name.
			// Info_Acce is looked up again on each pass.
			trmFor = mHeroInfoStat.transform.findObj( "Info_Acce" ).findObj( "AcceSlot0" + ii.ToString() );
			if ( trmFor == null )
			{
				break;
			}
			trmFor.gameObject.AddComponent<NGUIOnClick>().add( ClickInfoAcsInfo );
		}
		// Tapping the collision object of the accessory screen calls ClickInfoAcsInfoClose.
		mHeroInfoWinAccessory.transform.findObj( "collision" ).gameObject.AddComponent<NGUIOnClick>().add( ClickInfoAcsInfoClose );
		
		// 転生スキル詳細
		mHeroInfoRebirthAct.gameObject.AddComponent<NGUIOnClick>().add( ClickInfoSkill );
		mHeroInfoRebirthAuto.gameObject.AddComponent<NGUIOnClick>().add( ClickInfoSkill );
		mHeroInfoRebirthAbi.gameObject.AddComponent<NGUIOnClick>().add( ClickInfoSkill );
		mHeroInfoRebirthAbi2.gameObject.AddComponent<NGUIOnClick>().add( ClickInfoSkill );
		
		// スキルパワーアップへ
		mHeroInfoSkillAct.transform.GetComponentFromObj<UIButton>( "Btn_change_rebirth" ).onClick.Add( new EventDelegate( ClickInfoSkillAct ) );
		mHeroInfoSkillAuto.transform.GetComponentFromObj<UIButton>( "Btn_change_rebirth" ).onClick.Add( new EventDelegate( ClickInfoSkillAuto ) );

		//========================================================
		// アクセサリ
		//========================================================
		mClipAcsUnlock = mClipAcsEquip = null;
		for ( int ii = 1; ; ii++ )
		{
			trmFor = mHeroInfoAccessory.transform.findObj( "AcceBar0" + ii.ToString() );
			if ( trmFor == null )
			{
				break;
			}
			trmFor.gameObject.AddComponent<NGUIOnClick>().add( ClickInfoAccessory );
			NGUIAEImage tAIm = trmFor.GetComponentFromObj<NGUIAEImage>( "Auth_Equip" );
			if ( mClipAcsEquip == null )
			{
				mClipAcsEquip = tAIm.sourceClip;
			}
			tAIm.sourceClip = null;
			tAIm.gameObject.SetActive( false );
			tAIm = trmFor.GetComponentFromObj<NGUIAEImage>( "Auth_Unlock" );
			if ( mClipAcsUnlock == null )
			{
				mClipAcsUnlock = tAIm.sourceClip;
			}
			tAIm.sourceClip = null;
			tAIm.gameObject.SetActive( false );
		}
		// In the accessory detail window, tapping outside calls ClickInfoAcsClose, yes equips and
		// no opens the replace flow.
		mHeroInfoWinAcsInfo.transform.findObj( "collision" ).gameObject.AddComponent<NGUIOnClick>().add( ClickInfoAcsClose );
		mHeroInfoWinAcsInfo.GetComponentFromObj<UIButton>( "Btn_yes" ).onClick.Add( new EventDelegate( ClickInfoAcsEquip ) );
		mHeroInfoWinAcsInfo.GetComponentFromObj<UIButton>( "Btn_no" ).onClick.Add( new EventDelegate( ClickInfoAcsRe ) );
		// The accessory open window and its OK window each get their own handlers.
		mBtnAcsOpenUse.onClick.Add( new EventDelegate( ClickInfoAcsReOk ) );
		mBtnAcsOpenSwitch.onClick.Add( new EventDelegate( ClickInfoAcsReSwitch ) );
		mHeroInfoWinAcsOpen.transform.GetComponentFromObj<UIButton>( "Btn_Close" ).onClick.Add( new EventDelegate( ClickInfoAcsReClose ) );
		mHeroInfoWinAcsOpenOk.transform.GetComponentFromObj<UIButton>( "Btn_ok" ).onClick.Add( new EventDelegate( ClickInfoAcsOpenOk ) );
		
		// 付け替え確認ウィンドウ
		mHeroInfoWinAcsSel.transform.GetComponentFromObj<UIButton>( "btn_ok" ).onClick.Add( new EventDelegate( ClickInfoAcsEquipOk ) );
		mHeroInfoWinAcsSel.transform.GetComponentFromObj<UIButton>( "Btn_Close" ).onClick.Add( new EventDelegate( ClickInfoAcsEquipClose ) );
		
		// アクセサリ全表示
		mHeroInfoWinAcsRpl.transform.GetComponentFromObj<UIButton>( "Btn_ok" ).onClick.Add( new EventDelegate( ClickInfoAcsRplOk ) );
		mHeroInfoWinAcsRpl.transform.GetComponentFromObj<UIButton>( "Btn_Close" ).onClick.Add( new EventDelegate( ClickInfoAcsRplClose ) );
		
		// 交換確認
		trmFor = mHeroInfoWinAcsRplChk.transform.findObj( "BtnAll" );
		trmFor.GetComponentFromObj<UIButton>( "Btn_yes" ).onClick.Add( new EventDelegate( ClickInfoAcsRplChkOk ) );
		trmFor.GetComponentFromObj<UIButton>( "Btn_no" ).onClick.Add( new EventDelegate( ClickInfoAcsRplClose ) );
		trmFor = mHeroInfoWinAcsRplChk.transform.findObj( "BtnAll_useitem" );
		trmFor.GetComponentFromObj<UIButton>( "Btn_use_itemuse" ).onClick.Add( new EventDelegate( ClickInfoAcsRplChkOk ) );
		trmFor.GetComponentFromObj<UIButton>( "Btn_Switch" ).onClick.Add( new EventDelegate( ClickInfoAcsRplChkSwitch ) );
		trmFor.GetComponentFromObj<UIButton>( "Btn_no" ).onClick.Add( new EventDelegate( ClickInfoAcsRplClose ) );
		
		// 入替確認
		mHeroInfoWinAcsOver.transform.GetComponentFromObj<UIButton>( "Btn_yes" ).onClick.Add( new EventDelegate( ClickInfoAcsOverYes ) );
		mHeroInfoWinAcsOver.transform.GetComponentFromObj<UIButton>( "Btn_no" ).onClick.Add( new EventDelegate( ClickInfoAcsOverNo ) );
		trmFor = mHeroInfoWinAcsOver.transform.findObj( "BtnAll_useitem" );
		trmFor.GetComponentFromObj<UIButton>( "Btn_use_itemuse" ).onClick.Add( new EventDelegate( ClickInfoAcsOverYes ) );
		trmFor.GetComponentFromObj<UIButton>( "Btn_Switch" ).onClick.Add( new EventDelegate( ClickInfoAcsOverChkSwitch ) );
		trmFor.GetComponentFromObj<UIButton>( "Btn_no" ).onClick.Add( new EventDelegate( ClickInfoAcsOverNo ) );
		
		// Window_AcceAll ボタン挙動
		mHeroInfoAccessory.GetComponentFromObj<UIButton>( "btn_info" ).onClick.Add( new EventDelegate( ClickInfoAcsAll ) );
		mHeroInfoWinAcsAll.GetComponentFromObj<UIButton>( "Btn_Close" ).onClick.Add( new EventDelegate( ClickInfoAcsAllClose ) );
		
		//========================================================
		// 着せ替え
		//========================================================
		mBtnColchg.onClick.Add( new EventDelegate( ClickColchgDone ) );
		// The costume screen has its own info and soul buttons, and its confirmation window has
		// yes, no and close-after-yes handlers.
		mHeroInfoColchg.GetComponentFromObj<UIButton>( "Btn_eireiinfo" ).onClick.Add( new EventDelegate( ClickInfoColchgInfo ) );
		mHeroInfoColchg.GetComponentFromObj<UIButton>( "Btn_soul" ).onClick.Add( new EventDelegate( ClickInfoColchgSoul ) );
		mHeroInfoWinColchg.transform.GetComponentFromObj<UIButton>( "Btn_yes" ).onClick.Add( new EventDelegate( ClickInfoColchgYes ) );
		mHeroInfoWinColchg.transform.GetComponentFromObj<UIButton>( "Btn_no" ).onClick.Add( new EventDelegate( ClickInfoColchgNo ) );
		mHeroInfoWinColchg.transform.GetComponentFromObj<UIButton>( "Btn_yes_close" ).onClick.Add( new EventDelegate( ClickInfoColchgClose ) );
		// The costume screen's view, invisible and camera controls reuse the character info
		// screen's ClickInfoView, ClickInfoInvis and ClickInfoCamera handlers.
		mBtnInfoColchgView.onClick.Add( new EventDelegate( ClickInfoView ) );
		mBtnInfoColchgInvis.onClick.Add( new EventDelegate( ClickInfoInvis ) );
		EventDelegate.Add( mBtnInfoColchgInvis.onClick, ClickInfoInvis );
		mBtnInfoColchgCamera.add( ClickInfoCamera );
		
		//モデルのカメラ位置
		mModelCamPos = mModelAll.transform.findObj( "CamPos" );
		// The CamPos marker is hidden, and only its z value is used. The camera is placed at (0,
		// 0, z) under mModelRot, turned 180 degrees about Y and given unit scale. The pivot is
		// reset to the origin with no rotation, and mModelNeckPos starts at 0.
		mModelCamPos.gameObject.SetActive( false );
		mModelNeckPos = 0f;
		mModelCam.transform.localPosition = new Vector3( 0f, 0f, mModelCamPos.localPosition.z );
		mModelCam.transform.localEulerAngles = new Vector3( 0f, 180f, 0f );
		mModelCam.transform.localScale = Vector3.one;
		mModelRot.localPosition = Vector3.zero;
		mModelRot.localRotation = Quaternion.identity;
		mModelRot.localScale = Vector3.one;
		
		//ステージの生成
		string tStg = "st_005_sa_a";
		// The fixed stage prefab is created under mScene and renamed to its id. Its placement
		// parent is looked up as "put_" plus that id, and the stage works without one, since a
		// null result skips the whole block.
		mAuthStage = AssetUtil.InstantiateAssetBundle( tStg, mScene.transform );
		mAuthStage.name = tStg;
		Transform tPutStg = mAuthStage.transform.findObj( "put_" + tStg );
		if ( tPutStg != null )
		{
			string tTreId = "put_grass_a";
			// Both source prefabs stay in the hidden mUnUse. Each placement child whose name
			// starts with tTreId gets a copy of gTree, and one starting with tGraId gets a copy of
			// gGras. Because of the else, a name matching tTreId never also receives the other
			// copy.
			GameObject gTree = AssetUtil.InstantiateAssetBundle( tTreId, mUnUse.transform );
			string tGraId = "put_tree_a";
			GameObject gGras = AssetUtil.InstantiateAssetBundle( tGraId, mUnUse.transform );
			foreach ( Transform tPut in tPutStg )
			{
				if ( tPut.name.IndexOf( tTreId ) == 0 )
				{
					UnityEngine.Object.Instantiate( gTree ).transform.SetParent( tPut, false );
				}
				else if ( tPut.name.IndexOf( tGraId ) == 0 )
				{
					UnityEngine.Object.Instantiate( gGras ).transform.SetParent( tPut, false );
				}
			}
		}
		// The stage and the sky are put on the "Auth" layer. That layer is outside the single
		// layer in the mask given to mModelCam above.
		mAuthStage.SetLayer( LayerMask.NameToLayer( "Auth" ) );
		
		//空の生成
		string tSky = "sky_noon_a";
		mAuthSky = AssetUtil.InstantiateAssetBundle( tSky, mScene.transform );
		mAuthSky.name = tSky;
		// The sky is created under mScene and named after its id, the same way as the stage.
		mAuthSky.SetLayer( LayerMask.NameToLayer( "Auth" ) );
		
		//キャンペーンマーク強化
		mCampaign1 = mHeroInfoBtnLvup.transform.findObj( "mark_campaign" ).gameObject;
		
		//キャンペーンマーク強化ウィンドウ
		mCampaign2 = mScnGrowthStat.transform.findObj( "mark_campaign" ).gameObject;
	}
}
