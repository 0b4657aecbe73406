/*
 * Builds the whole city screen when the scene starts by instantiating its UI prefabs from asset
 * bundles under mScene, then caching the child objects and components that the rest of SceneCity
 * works with. Prefabs used only as templates are parked under an inactive "UnUse" holder.
 * UIPlaySound components are stripped from the main trees, drag and scroll helpers are added, and
 * button, toggle and tween callbacks are wired to the class's Click handlers. After that the
 * CityField prefab is created and seeded with the user's areas (ual) and facilities (ufl), and the
 * facility dictionaries and lists start empty. mScene must exist before initAsset runs, and
 * mFriendData must already be set, because its null check decides the mode passed to the field.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using AEAuth3;

public partial class SceneCity : AbstractScene
{
	/**
	 * 
	 * 建物アセットの読み込みから生成まで
	 * 
	 */
	private void initAsset(List<UserCityArea> ual, List<UserCityFacility> ufl)
	{
		/* 建物アセットの読み込み */

		// 街コネクト読み込み
		this.mGuiRoot = AssetUtil.InstantiateAssetBundle("GUI_City", mScene.transform);
		// 街コネクトオプション系読み込み
		this.mGuiOpt = AssetUtil.InstantiateAssetBundle("GUI_CityOpt", mScene.transform);
		// 街コネクトWindow系読み込み
		this.mGuiWindow = AssetUtil.InstantiateAssetBundle("GUI_CityWindow", mScene.transform);
		// ItemIconStack読み込み
		this.mGuiItemStack = AssetUtil.InstantiateAssetBundle("ItemIconStack_City",mScene.transform);
		// "Get"読み込み
		this.mGuiGet = AssetUtil.InstantiateAssetBundle("City_get_icon", mScene.transform);
		// "Time"読み込み
		this.mGuiTime = AssetUtil.InstantiateAssetBundle("City_gage_time", mScene.transform);
		// "LvUp"読み込み
		this.mGuiLvUp = AssetUtil.InstantiateAssetBundle("City_mark_buildup", mScene.transform);
		// "Arrange"読み込み
		this.mGuiArrange = AssetUtil.InstantiateAssetBundle("City_arrangebutton", mScene.transform);
		// "City_anim_complete"読み込み
		this.mAnimComplete = AssetUtil.InstantiateAssetBundle("City_anim_complete", mScene.transform);
		// "City_anim_coinget"読み込み
		this.mAnimCoinget = AssetUtil.InstantiateAssetBundle("City_anim_coinget", mScene.transform);
		// "FacilityInfo"読み込み
		this.mGuiFacilityInfo = AssetUtil.InstantiateAssetBundle("Btn_scroll_city_lineup", mScene.transform);
		// "CardIcon"読み込み
		this.mCardIcon = AssetUtil.InstantiateAssetBundle("Card_Icon", mScene.transform);
		// "FriendBar"読み込み
		this.mGuiFriendBar = AssetUtil.InstantiateAssetBundle("Friend_Btn_FriendBar", mScene.transform);
		// UserTitle読み込み
		AssetUtil.InstantiateAssetBundle("UserTitle", mScene.transform).transform.SetParent(ProjectUtil.findObj(mGuiFriendBar.transform, "UserTitle"), false);
		// A second, separate UserTitle instance goes under the "UserTitle" child of mGuiRoot. Both
		// lookups need their host prefab to be instantiated first, so these lines must stay below
		// the mGuiRoot and mGuiFriendBar instantiations. Passing false to SetParent keeps the
		// prefab's local position, rotation and scale instead of its world placement.
		AssetUtil.InstantiateAssetBundle("UserTitle", mScene.transform).transform.SetParent(ProjectUtil.findObj(mGuiRoot.transform, "UserTitle"), false);
		// オプションBGのみ
		this.mGuiLuce = AssetUtil.InstantiateAssetBundle("City_c_luche_icon", mScene.transform);
		// The three character icons are reparented under mGuiIcon further down and get NGUIOnClick
		// handlers (ClickLuce, ClickRenato, ClickMiranda) near the end of the method.
		this.mGuiRenato = AssetUtil.InstantiateAssetBundle("City_c_renato_icon", mScene.transform);
		// This is the last of the three icons. If another one is added, it needs the same
		// reparenting and click wiring.
		this.mGuiMiranda = AssetUtil.InstantiateAssetBundle("City_c_miranda_icon", mScene.transform);
		/*本来ここでは無いが、クリック判定の為に活かしておく。*/
		mBarItemBreak = AssetUtil.InstantiateAssetBundle("ItemMake_Btn_breakbar",mScene.transform);
		// Like mBarItemBreak, the make bar, check bar and item list bar are parked under mUnUse
		// right after creation. They get their layer and drag setup in the item workshop section.
		mBarItemMake = AssetUtil.InstantiateAssetBundle("ItemMake_Btn_makebar",mScene.transform);
		// The check bar's layer is later set to match the Window_ItemMake_Check window.
		mBarItemBreakChk = AssetUtil.InstantiateAssetBundle("ItemMake_ItemCheckBar",mScene.transform);
		// The item list bar's layer is later set to match the Window_ItemAll scroll view.
		mBarItemList = AssetUtil.InstantiateAssetBundle("ItemMake_ItemList",mScene.transform);

		/* ここからアセットの親子関係の設定 */

		// (動的ロードでいらなくなった)アセットの格納場所
		this.mUnUse = new GameObject("UnUse");
		// Deactivating the holder makes every object parented under it inactive in the hierarchy.
		// Templates placed here stay loaded but are not rendered and get no Update calls.
		this.mUnUse.SetActive(false);
		// Assigning transform.parent keeps world position. This differs from the SetParent(...,
		// false) calls used elsewhere, but a freshly created GameObject sits at the origin, so the
		// result is the same here.
		this.mUnUse.transform.parent = mScene.transform;

		// アイコンの設定
		this.mGuiIcon = new GameObject("Icon").transform;
		// The "Icon" container lives under the main GUI root, so the character icons parented into
		// it are shown with the main screen.
		this.mGuiIcon.SetParent(mGuiRoot.transform, false);

		// アイテムスタック系
		this.mGuiItemStack.transform.SetParent(mUnUse.transform, false);
		// The Get marker and the time gauge are hidden templates, like the item stack above them.
		this.mGuiGet.transform.SetParent(mUnUse.transform, false);
		// Everything moved into mUnUse from here on stays invisible until something reparents it
		// or makes a copy.
		this.mGuiTime.transform.SetParent(mUnUse.transform, false);
		// lvUp
		this.mGuiLvUp.transform.SetParent(mUnUse.transform, false);
		// 建設完了アニメーション
		this.mAnimComplete.transform.SetParent(mUnUse.transform, false);
		// Coinの回収アニメーション
		this.mAnimCoinget.transform.SetParent(mUnUse.transform, false);
		// カードアイコン
		this.mCardIcon.transform.SetParent(mUnUse.transform, false);
		// フレンドバー
		this.mGuiFriendBar.transform.SetParent(mUnUse.transform, false);
		// キャラクリ用
		this.mGuiLuce.transform.SetParent(mGuiIcon.transform, false);
		// Unlike the templates, the character icons go under mGuiIcon, which is active, so they
		// stay visible.
		this.mGuiRenato.transform.SetParent(mGuiIcon.transform, false);
		// mGuiIcon was created under mGuiRoot, so this icon ends up inside the main GUI tree.
		this.mGuiMiranda.transform.SetParent(mGuiIcon.transform, false);
		/*アイテム工房系*/
		//破壊・作成系
		this.mBarItemBreak.transform.SetParent(mUnUse.transform, false);
		// The item workshop bars are hidden templates, just like the stack and animation prefabs
		// above.
		this.mBarItemMake.transform.SetParent(mUnUse.transform, false);
		//破壊チェック用
		this.mBarItemBreakChk.transform.SetParent(mUnUse.transform, false);
		//アイテムリスト用
		this.mBarItemList.transform.SetParent(mUnUse.transform, false);
		/* UIPlaySoundの破棄 */
		ProjectUtil.destroyComponent<UIPlaySound>(mGuiRoot.transform);
		// ProjectUtil.destroyComponent<UIPlaySound> is applied to each major root. mGuiItemStack,
		// mGuiGet, mGuiTime, mGuiLvUp, the two animations and the character icons are not in this
		// group.
		ProjectUtil.destroyComponent<UIPlaySound>(mGuiOpt.transform);
		// The window prefab holds the info, upgrade, caution, completion, item workshop and SEGA
		// ID dialogs found further down.
		ProjectUtil.destroyComponent<UIPlaySound>(mGuiWindow.transform);
		// The facility info template is handled here before it is moved into the inactive
		// "Facility Place" holder.
		ProjectUtil.destroyComponent<UIPlaySound>(mGuiFacilityInfo.transform);
		// The arrange buttons are treated like the other roots, even though they are reparented
		// under mGuiRoot only later.
		ProjectUtil.destroyComponent<UIPlaySound>(mGuiArrange.transform);
		// The friend bar template also loses its UIDragScrollView and several buttons further
		// down.
		ProjectUtil.destroyComponent<UIPlaySound>(mGuiFriendBar.transform);
		// The card icon template also loses its UIDragScrollView and three child objects further
		// down.
		ProjectUtil.destroyComponent<UIPlaySound>(mCardIcon.transform);
		// The four item workshop bars follow; each is a template parked under mUnUse.
		ProjectUtil.destroyComponent<UIPlaySound>(mBarItemBreak.transform);
		// This is the make bar, which pairs with mScrItemMake.
		ProjectUtil.destroyComponent<UIPlaySound>(mBarItemMake.transform);
		// This is the check bar for the break confirmation window.
		ProjectUtil.destroyComponent<UIPlaySound>(mBarItemBreakChk.transform);
		// This is the item list bar for Window_ItemAll.
		ProjectUtil.destroyComponent<UIPlaySound>(mBarItemList.transform);

		// cardIconのタップに対応させる
		ProjectUtil.findObj(mCardIcon.transform, "Card").gameObject.AddComponent<CharCardIcon>().info = null;

		// 不要オブジェクトの削除
		ProjectUtil.destroyObj(mCardIcon.transform, "fnt_get");
		// The "fnt_get", "gacha_info" and "mark_eventbonus" children are removed by name from the
		// card icon template. A name that does not match the prefab is handled by
		// ProjectUtil.destroyObj.
		ProjectUtil.destroyObj(mCardIcon.transform, "gacha_info");
		// This is the last child removed from the card icon template.
		ProjectUtil.destroyObj(mCardIcon.transform, "mark_eventbonus");

		// フレンドバー上のボタン削除
		ProjectUtil.destroyObj(mGuiFriendBar.transform, "Btn_ok");
		// The OK, NG and remove buttons are removed from the friend bar template, so its
		// "Btn_city" child is the button left for HsDragScroll further down.
		ProjectUtil.destroyObj(mGuiFriendBar.transform, "Btn_ng");
		// This is the last button removed from the friend bar template.
		ProjectUtil.destroyObj(mGuiFriendBar.transform, "Btn_remove");

		// mGuiFriendBarをmGuiOptと同レイヤーにする。
		ProjectUtil.SetLayer(mGuiFriendBar, mGuiOpt.layer);
		
		/**
		 * 
		 * 建物のコールバック登録から
		 * 
		 */

		/* アセット取得 */

		// カメラ
		this.mGuiCamera = ProjectUtil.GetComponentFromObj<UICamera>(mGuiRoot, "UICamera");
		// The Camera is read from the same GameObject as the UICamera, so mCamera depends on the
		// "UICamera" lookup succeeding first.
		this.mCamera = this.mGuiCamera.GetComponent<Camera>();
		
		//Friendバー
		this.mGuiFriend = ProjectUtil.findObj(mGuiRoot.transform, "FriendBar").gameObject;

		// 右ゲージ
		this.mAnmGage = ProjectUtil.GetComponentFromObj<Animation>(mGuiRoot.transform, "Right_gages");

		// 木材アニメーション
		this.mAnmWoodUp = ProjectUtil.GetComponentFromObj<Animation>(ProjectUtil.findObj(this.mAnmGage.transform, "Mat_wood"), "num_up");

		// 鉱石アニメーション
		this.mAnmStoneUp = ProjectUtil.GetComponentFromObj<Animation>(ProjectUtil.findObj(this.mAnmGage.transform, "Mat_stone"), "num_up");

		// リンカアニメーション
		this.mAnmGemUp = ProjectUtil.GetComponentFromObj<Animation>(ProjectUtil.findObj(this.mAnmGage.transform, "Mat_gem"), "num_up");

		// 右側のボタン群
		this.mAnmRightBtn = ProjectUtil.GetComponentFromObj<Animation>(mGuiRoot.transform, "Right_button");

		// 街コネクトボタン
		this.mGuiRightCity = ProjectUtil.findObj(mAnmRightBtn.transform, "Btn_City").gameObject;

		// ともだちボタン
		this.mBtnRightFriend = ProjectUtil.GetComponentFromObj<UIButton>(mAnmRightBtn.transform, "Btn_Friend");

		// 一括獲得ボタン
		this.mBtnRightGetAll = ProjectUtil.GetComponentFromObj<UIButton>(mAnmRightBtn.transform, "Btn_GetAll");
		
		// 左側のボタン群
		this.mAnmLeftBtn = ProjectUtil.GetComponentFromObj<Animation>(mGuiRoot.transform, "Left_button");

		// アイテム工房ボタン
		this.mBtnLeftItemMake = ProjectUtil.GetComponentFromObj<UIButton>(mAnmLeftBtn.transform, "Btn_itemmake");

		// 下部ボタン群
		this.mAnmBtm = ProjectUtil.GetComponentFromObj<Animation>(mGuiRoot, "Bottom_btns");

		// 街の名前表記
		this.mGuiBtmName = ProjectUtil.GetComponentFromObj<UILabel>(mAnmBtm.transform, "txt_cityname");

		// 街に配置する物のためのグリッド
		this.mGuiBtmGrid = ProjectUtil.findObj(mAnmBtm.transform, "Grid").gameObject.AddComponent<ResetScrollGrid>();

		// 施設情報
		this.mGuiBtmInfo = ProjectUtil.findObj(mAnmBtm.transform, "001_btn_city_info").gameObject;

		// 建造物詳細
		this.mGuiBtmUpgrade = ProjectUtil.findObj(mAnmBtm.transform, "002_btn_city_upgrade").gameObject;

		// ストレージ
		this.mGuiBtmStorage = ProjectUtil.findObj(mAnmBtm.transform, "003_btn_city_storage").gameObject;

		// 取得ボタン
		this.mGuiBtmGet = ProjectUtil.findObj(mAnmBtm.transform, "004_btn_city_get").gameObject;

		// キャンセルボタン
		var c = ProjectUtil.findObj(mAnmBtm.transform, "005_btn_city_cancel").gameObject;

		// 建築完了
		this.mGuiBtmFinish = ProjectUtil.findObj(mAnmBtm.transform, "006_btn_city_finish").gameObject;

		// 新規建築
		this.mGuiBtmCreate = ProjectUtil.findObj(mAnmBtm.transform, "007_btn_city_create").gameObject;

		// 移動
		this.mGuiBtmMove = ProjectUtil.findObj(mAnmBtm.transform, "008_btn_city_move").gameObject;

		// キャンセルボタンの非活性化
		c.SetActive(false);

		// 建物施設アニメーション
		this.mGuiFacility = ProjectUtil.GetComponentFromObj<Animation>(mGuiOpt, "CityCreate");

		// 位置調整ゲージ
		this.mGuiFacilityGage = ProjectUtil.findObj(mGuiFacility.transform, "GageAll").gameObject;

		// 決定
		this.mGuiFacilityReturn = ProjectUtil.findObj(mGuiFacility.transform, "Btn_Return").gameObject;

		// 建造物リスト
		this.mGuiFacilityList = ProjectUtil.findObj(mGuiFacility.transform, "ScrollView_city").gameObject.AddComponent<HsScroll>();
		// setOff is given 0 here, while the friend list scroll further down gets 100. The two
		// scroll views use different values.
		this.mGuiFacilityList.setOff(0);
		// Transform.Find searches only the direct children of ScrollBar_Clear for an object named
		// exactly "Scroll Bar".
		this.mGuiFacilityListBar = ProjectUtil.findObj(mGuiFacility.transform, "ScrollBar_Clear").Find("Scroll Bar");
		// mGuiFacilityInfoのドラックに対応させる
		this.mGuiFacilityInfo.AddComponent<HsDragScroll>();
		// HsDragScroll goes both on the info template root and on its Btn_info child.
		ProjectUtil.findObj(mGuiFacilityInfo.transform, "Btn_info").gameObject.AddComponent<HsDragScroll>();

		// タブ
		this.mGuiTab = ProjectUtil.findObj(mGuiFacility.transform, "Storage_Tabbtn");

		// 生産フィルター
		this.mGuiCategoryProduct = ProjectUtil.findObj(mGuiFacility.transform, "Btn_category_product");

		// 強化フィルター
		this.mGuiCategoryBuildup = ProjectUtil.findObj(mGuiFacility.transform, "Btn_categoty_buildup");

		// 格納フィルター
		this.mGuiCategoryStorage = ProjectUtil.findObj(mGuiFacility.transform, "Btn_category_storage");

		// 元のテキスト
		this.mLblCategory = ProjectUtil.GetComponentFromObj<UILabel>(mGuiFacility.transform, "txt_category");

		// 元のテキストをコピー
		this.mStrCategory = string.Copy(this.mLblCategory.text);

		// ともだちリスト
		this.mGuiFriendList = ProjectUtil.findObj(mGuiOpt.transform, "FriendList").gameObject;
		// A separate HsScroll is added to the friend list's ScrollView and set to vertical
		// movement. It is configured apart from the facility list scroll.
		this.mScrFriend = ProjectUtil.findObj(mGuiFriendList.transform, "ScrollView").gameObject.AddComponent<HsScroll>();
		// This sets vertical movement. The facility list above has no setMovement call here.
		this.mScrFriend.setMovement(HsScroll.MOVEMENT.VERTICAL);
		// The value 100 passed to setOff differs from the 0 used for the facility and item scroll
		// views.
		this.mScrFriend.setOff(100);

		// mGuiFriendBarのドラックに対応させる
		this.mGuiFriendBar.AddComponent<HsDragScroll>();
		// Like the info template, the friend bar gets HsDragScroll on both its root and its
		// "Btn_city" child.
		ProjectUtil.findObj(mGuiFriendBar.transform, "Btn_city").gameObject.AddComponent<HsDragScroll>();

		// cardIconのドラックに対応させる
		this.mCardIcon.AddComponent<HsDragScroll>();
		
		// UIDragScrollView破壊有り(街-施設接近問題)
		ProjectUtil.destroyComponent<UIDragScrollView>(mGuiFriendBar.transform);

		// 閉じるボタン
		this.mGuiOptClose = ProjectUtil.findObj(mGuiOpt.transform, "Btn_Close").gameObject;

		//FriendBarのサイズ保管
		this.mFriendBarSize = mGuiFriendBar.GetComponent<BoxCollider>().size.y;

		// UIDragScrollView破壊
		ProjectUtil.destroyComponent<UIDragScrollView>(mCardIcon.transform);

		// 施設設計図情報
		this.mGuiInfo = ProjectUtil.findObj(mGuiWindow.transform, "Window_FacilityInfo").GetComponent<Animation>();
		// The Window_FacilityInfo labels and objects are each looked up by child name under the
		// window's Animation. Renaming a child in the prefab breaks the matching line.
		this.mGuiInfoName = ProjectUtil.findObj(mGuiInfo.transform, "txt_cityname").GetComponent<UILabel>();
		// The current level label is num_lv, and the maximum level label is num_lv_Max on the next
		// line.
		this.mGuiInfoLevel = ProjectUtil.findObj(mGuiInfo.transform, "num_lv").GetComponent<UILabel>();
		// This is the maximum level label.
		this.mGuiInfoLevelMax = ProjectUtil.findObj(mGuiInfo.transform, "num_lv_Max").GetComponent<UILabel>();
		// This is the description text label.
		this.mGuiInfoInfo = ProjectUtil.findObj(mGuiInfo.transform, "txt_info").GetComponent<UILabel>();
		// Info_Relics, Info_Create, Info_Product and Info_Buildup are kept as GameObjects rather
		// than components.
		this.mGuiInfoRelics = ProjectUtil.findObj(mGuiInfo.transform, "Info_Relics").gameObject;
		// This is the Info_Create block.
		this.mGuiInfoCreate = ProjectUtil.findObj(mGuiInfo.transform, "Info_Create").gameObject;
		// This is the Info_Product block.
		this.mGuiInfoProduct = ProjectUtil.findObj(mGuiInfo.transform, "Info_Product").gameObject;
		// This is the Info_Buildup block.
		this.mGuiInfoBuildup = ProjectUtil.findObj(mGuiInfo.transform, "Info_Buildup").gameObject;
		// The info window keeps "Lvup" as a GameObject. The upgrade window instead takes a label
		// nested inside its own "Lvup".
		this.mGuiInfoLvup = ProjectUtil.findObj(mGuiInfo.transform, "Lvup").gameObject;
		// The facility image is a UITexture.
		this.mGuiInfoImg = ProjectUtil.findObj(mGuiInfo.transform, "Img_facility").GetComponent<UITexture>();

		// 建造物アップグレード
		this.mGuiUpgrade = ProjectUtil.findObj(mGuiWindow.transform, "Window_Facilitybuildup").GetComponent<Animation>();
		// The upgrade window uses the same child names as the info window for name, level, max
		// level and text.
		this.mGuiUpgradeName = ProjectUtil.findObj(mGuiUpgrade.transform, "txt_cityname").GetComponent<UILabel>();
		// This is the upgrade window's current level label.
		this.mGuiUpgradeLevel = ProjectUtil.findObj(mGuiUpgrade.transform, "num_lv").GetComponent<UILabel>();
		// This is the upgrade window's maximum level label.
		this.mGuiUpgradeLevelMax = ProjectUtil.findObj(mGuiUpgrade.transform, "num_lv_Max").GetComponent<UILabel>();
		// This is the upgrade window's description label.
		this.mGuiUpgradeInfo = ProjectUtil.findObj(mGuiUpgrade.transform, "txt_info").GetComponent<UILabel>();
		// This is the upgrade window's Info_Product block.
		this.mGuiUpgradeProduct = ProjectUtil.findObj(mGuiUpgrade.transform, "Info_Product").gameObject;
		// This is the upgrade window's Info_Buildup block.
		this.mGuiUpgradeBuildup = ProjectUtil.findObj(mGuiUpgrade.transform, "Info_Buildup").gameObject;
		// The lookup is two steps: first the "Lvup" object, then "txt_lvup_rank" inside it.
		this.mGuiUpgradeLvup = ProjectUtil.findObj(ProjectUtil.findObj(mGuiUpgrade.transform, "Lvup"), "txt_lvup_rank").GetComponent<UILabel>();
		// This is the upgrade window's facility image.
		this.mGuiUpgradeImg = ProjectUtil.findObj(mGuiUpgrade.transform, "Img_facility").GetComponent<UITexture>();
		// ResetScrollGrid is added to ItemGrid here rather than in the prefab.
		this.mGuiUpgradeItem = ProjectUtil.findObj(mGuiUpgrade.transform, "ItemGrid").gameObject.AddComponent<ResetScrollGrid>();
		// This is the caution text label.
		this.mGuiUpgradeCaution = ProjectUtil.findObj(mGuiUpgrade.transform, "txt_caution").GetComponent<UILabel>();
		// The upgrade and switch buttons are kept as fields so they can be wired to ClickUpgrade
		// and ClickUpgradeSwitch below.
		this.mGuiUpgradeOK = ProjectUtil.findObj(mGuiUpgrade.transform, "Btn_upgrade").GetComponent<UIButton>();
		// This is the switch button.
		this.mGuiUpgradeSwitch = ProjectUtil.findObj(mGuiUpgrade.transform, "Btn_Switch").GetComponent<UIButton>();

		// 建造物アップグレード警告
		this.mGuiCaution = ProjectUtil.findObj(mGuiWindow.transform, "Window_Facilitycaution").GetComponent<Animation>();
		// The caution window's name label is looked up as "txt_city_name", unlike the
		// "txt_cityname" used by the other windows.
		this.mGuiCautionName = ProjectUtil.findObj(mGuiCaution.transform, "txt_city_name").GetComponent<UILabel>();
		// This is the caution window's level label.
		this.mGuiCautionLevel = ProjectUtil.findObj(mGuiCaution.transform, "num_lv").GetComponent<UILabel>();
		// The caution window has two message labels.
		this.mGuiCautionMsg1 = ProjectUtil.findObj(mGuiCaution.transform, "txt_window_info01").GetComponent<UILabel>();
		// This is the second caution message label.
		this.mGuiCautionMsg2 = ProjectUtil.findObj(mGuiCaution.transform, "txt_window_info02").GetComponent<UILabel>();
		// This is the "txt_lv" object in the caution window.
		this.mGuiCautionLv = ProjectUtil.findObj(mGuiCaution.transform, "txt_lv").gameObject;

		// 施設建造完了
		this.mGuiComplete = ProjectUtil.findObj(mGuiWindow.transform, "Window_Facilitycompletion").GetComponent<Animation>();
		// The completion window's name and level labels are looked up under its own Animation.
		this.mGuiCompleteName = ProjectUtil.findObj(mGuiComplete.transform, "txt_cityname").GetComponent<UILabel>();
		// This is the completion window's level label.
		this.mGuiCompleteLevel = ProjectUtil.findObj(mGuiComplete.transform, "num_lv").GetComponent<UILabel>();
		// The completion OK button is wired to ClickCompletion below.
		this.mGuiCompleteOK = ProjectUtil.findObj(mGuiComplete.transform, "Btn_completion").GetComponent<UIButton>();

		// 購入確認
		this.mGuiBuyStone = ProjectUtil.findObj(mGuiWindow.transform, "Window_Info_stone").gameObject;

		// 効果まとめ
		this.mGuiEffect = ProjectUtil.findObj(mGuiWindow.transform, "Window_Effectall").GetComponent<Animation>();

		// インフォ
		this.mGuiWarning = ProjectUtil.findObj(mGuiWindow.transform, "Window_Info").gameObject;
		// The message label is taken from inside the Window_Info object whose click is routed to
		// ClickWarning below.
		this.mGuiWarningMsg = ProjectUtil.GetComponentFromObj<UILabel>(mGuiWarning, "txt_window_info");

		// 街の整理
		this.mGuiArrange.transform.SetParent(mGuiRoot.transform, false);

		// OKボタン
		this.mGuiArrangeOK = ProjectUtil.findObj(mGuiArrange.transform, "btn_arrange_ok").gameObject;

		// キャンセルボタン
		this.mGuiArrangeCancel = ProjectUtil.findObj(mGuiArrange.transform, "btn_arrange_cancel").gameObject;

		// AutoPlayの設定
		mAnimComplete.GetComponent<NGUIAEImage>().autoPlay = true;

		// AutoPlayの設定
		ProjectUtil.findComponent<Animation>(mAnimCoinget.transform).playAutomatically = true;

		// キャラ読み込み
		this.mImgFacility = new Dictionary<string, Texture>();
		// Both character animators come from the options prefab; Auth_bgmove drives the
		// background.
		this.mAnmChar = ProjectUtil.GetComponentFromObj<NGUIAEImage>(mGuiOpt, "Auth_CharIn");
		// This is the background animator.
		this.mAnmCharBg = ProjectUtil.GetComponentFromObj<NGUIAEImage>(mGuiOpt, "Auth_bgmove");
		// Instantiate makes a clone of each asset bundle object. The "as" cast leaves the field
		// null if the object is not a SourceClip.
		this.mClipCharLeft = UnityEngine.Object.Instantiate(AssetUtil.GetAssetBundle("City_CharIn_Left")) as SourceClip;
		// This clone is for the right-side clip.
		this.mClipCharRight = UnityEngine.Object.Instantiate(AssetUtil.GetAssetBundle("City_CharIn_Right")) as SourceClip;
		// This clone is for the left-side info clip.
		this.mClipCharInfo = UnityEngine.Object.Instantiate(AssetUtil.GetAssetBundle("City_CharIn_Left_Info")) as SourceClip;

		// With no clip assigned, the character animation has nothing to play until code elsewhere
		// sets sourceClip.
		this.mAnmChar.sourceClip = null;
		// Autoplay with no looping means an assigned clip plays through once.
		this.mAnmChar.autoPlay = true;
		// Looping is turned off.
		this.mAnmChar.playLoop = false;
		// The chained assignment sets both playOutTime and playInTime to 0.
		this.mAnmChar.playInTime = this.mAnmChar.playOutTime = 0;

		// The background animator gets the same autoplay, no-loop and zero in/out settings as the
		// character animator, except that its sourceClip is left unchanged.
		this.mAnmCharBg.autoPlay = true;
		// Looping is turned off for the background.
		this.mAnmCharBg.playLoop = false;
		// Both background times are set to 0.
		this.mAnmCharBg.playInTime = this.mAnmCharBg.playOutTime = 0;

		// CharCardScenario is added to the CharImage child at runtime.
		this.mCharChar = ProjectUtil.findObj(this.mAnmChar.transform, "CharImage").gameObject.AddComponent<CharCardScenario>();
		// The location and line labels are cleared so no prefab placeholder text shows before the
		// first character appears.
		this.mCharLocation = ProjectUtil.GetComponentFromObj<UILabel>(this.mAnmChar.transform, "txt_location");
		// The location label is cleared.
		this.mCharLocation.text = null;
		// This is the character's line label.
		this.mCharSerif = ProjectUtil.GetComponentFromObj<UILabel>(this.mAnmChar.transform, "txt_serif");
		// The line label is cleared.
		this.mCharSerif.text = null;
		// The background texture and its cached name both start empty.
		this.mCharBg = ProjectUtil.GetComponentFromObj<UITexture>(mAnmChar.transform, "Bg");
		// The background texture is cleared.
		this.mCharBg.mainTexture = null;
		// This is the cached background name.
		this.mCharBgName = null;

		// 発展度
		this.mLblDevlop1 = ProjectUtil.GetComponentFromObj<UILabel>(ProjectUtil.findObj(mGuiRoot.transform, "MarcotInfo"), "num_precent01");
		// All three development labels are looked up under the same "MarcotInfo" child of
		// mGuiRoot.
		this.mLblDevlop2 = ProjectUtil.GetComponentFromObj<UILabel>(ProjectUtil.findObj(mGuiRoot.transform, "MarcotInfo"), "num_precent02");
		// This is the maximum development label.
		this.mLblDevlopMax = ProjectUtil.GetComponentFromObj<UILabel>(ProjectUtil.findObj(mGuiRoot.transform, "MarcotInfo"), "num_max");
		// The chained assignment clears the max, first and second development labels in one
		// statement.
		this.mLblDevlop2.text = this.mLblDevlop1.text = this.mLblDevlopMax.text = null;

		// アイテム工房
		this.mGuiItemWorks = ProjectUtil.findObj(mGuiOpt.transform, "ItemMake").gameObject;
		// The item workshop panel comes from the options prefab. Its break button is the "btn_ok"
		// child.
		this.mBtnItemBreak = ProjectUtil.findObj(mGuiItemWorks.transform, "btn_ok").gameObject;
		// Both tab toggles are NGUIToggle components added at runtime.
		this.mTglItemBreak = ProjectUtil.findObj(mGuiItemWorks.transform, "Tabbtn_break").gameObject.AddComponent<NGUIToggle>();
		// This is the make tab toggle.
		this.mTglItemMake = ProjectUtil.findObj(mGuiItemWorks.transform, "Tabbtn_make").gameObject.AddComponent<NGUIToggle>();
		// The break and make tabs share one callback, ClickTabItemWorks.
		this.mTglItemBreak.add(this.ClickTabItemWorks);
		// The make tab uses the same callback.
		this.mTglItemMake.add(this.ClickTabItemWorks);
		// This is the "info_adjustment" object.
		this.mInfoAdjustText = ProjectUtil.findObj(mGuiItemWorks.transform,"info_adjustment").gameObject;

		//  アイテム工房エフェクト関係のセットアップ
		this.mAnmItemWorksChara = ProjectUtil.GetComponentFromObj<Animation>(mGuiItemWorks,"LeftAll");
		// Autoplay is turned off and initAnimation is run, so the workshop character animation
		// only runs when started by code.
		this.mAnmItemWorksChara.playAutomatically = false;
		// initAnimation is run on the character animation.
		ProjectUtil.initAnimation(mAnmItemWorksChara);
		// The flag starts false.
		this.mAnmItemWorksCharaAnim = false;
		// Both local positions are recorded here, before any animation has moved Left_Break or
		// Left_Make.
		this.mItemWorksCharaBreakInitialPos = ProjectUtil.findObj(mAnmItemWorksChara.transform,"Left_Break").localPosition;
		// This is the Left_Make starting position.
		this.mItemWorksCharaMakeInitialPos = ProjectUtil.findObj(mAnmItemWorksChara.transform,"Left_Make").localPosition;

		// The break list scroll view is found two levels down: ScrollView_break, then ScrollView.
		this.mScrItemBreak = ProjectUtil.findObj(ProjectUtil.findObj(mGuiItemWorks.transform,"ScrollView_break"),"ScrollView").gameObject.AddComponent<HsScroll>();
		// Movement is vertical.
		this.mScrItemBreak.setMovement(HsScroll.MOVEMENT.VERTICAL);
		// setOff is given 0.
		this.mScrItemBreak.setOff(0);
		// The bar template's UIDragScrollView is replaced by HsDragScroll to match the HsScroll
		// added to the list.
		ProjectUtil.destroyComponent<UIDragScrollView>(mBarItemBreak.transform);
		// HsDragScroll is added to the break bar.
		this.mBarItemBreak.AddComponent<HsDragScroll>();
		// The bar template is given the scroll view's layer.
		ProjectUtil.SetLayer(mBarItemBreak,mScrItemBreak.gameObject.layer);

		// The make list gets the same setup as the break list: vertical HsScroll, setOff(0), drag
		// component swap and layer match.
		this.mScrItemMake = ProjectUtil.findObj(ProjectUtil.findObj(mGuiItemWorks.transform,"ScrollView_make"),"ScrollView").gameObject.AddComponent<HsScroll>();
		// Movement is vertical.
		this.mScrItemMake.setMovement(HsScroll.MOVEMENT.VERTICAL);
		// setOff is given 0.
		this.mScrItemMake.setOff(0);
		// The make bar's UIDragScrollView is removed.
		ProjectUtil.destroyComponent<UIDragScrollView>(mBarItemMake.transform);
		// HsDragScroll is added to the make bar.
		this.mBarItemMake.AddComponent<HsDragScroll>();
		// The make bar takes the make scroll view's layer.
		ProjectUtil.SetLayer(mBarItemMake,mScrItemMake.gameObject.layer);

		// The break confirmation window gets initAnimation. Its ScrollView gets a ResetScrollGrid,
		// not an HsScroll.
		this.mAnmItemBreak = ProjectUtil.GetComponentFromObj<Animation>(mGuiWindow,"Window_ItemMake_Check");
		// initAnimation is run on the confirmation window.
		ProjectUtil.initAnimation(mAnmItemBreak);
		// ResetScrollGrid is added to the confirmation window's ScrollView.
		this.mScrItemBreakChk = ProjectUtil.findObj(mAnmItemBreak.transform,"ScrollView").gameObject.AddComponent<ResetScrollGrid>();
		// The check bar template takes the window's layer.
		ProjectUtil.SetLayer(mBarItemBreakChk,mAnmItemBreak.gameObject.layer);

		// The exchange window has an "item" setting panel with min, minus, plus, max and yes
		// buttons plus a slider, and a separate "txt_ok" result panel.
		this.mAnmItemMake = ProjectUtil.GetComponentFromObj<Animation>(mGuiWindow,"Window_ItemMake_Exchange");
		// initAnimation is run on the exchange window.
		ProjectUtil.initAnimation(mAnmItemMake);
		// This is the "item" setting panel.
		this.mWinItemMakeSetting = ProjectUtil.findObj(mAnmItemMake.transform,"item").gameObject;
		// This is the min button.
		this.mBtnItemMakeSettingMin = ProjectUtil.GetComponentFromObj<UIButton>(mWinItemMakeSetting,"btn_min");
		// This is the minus button.
		this.mBtnItemMakeSettingMinus = ProjectUtil.GetComponentFromObj<UIButton>(mWinItemMakeSetting,"btn_minus");
		// This is the plus button.
		this.mBtnItemMakeSettingPlus = ProjectUtil.GetComponentFromObj<UIButton>(mWinItemMakeSetting,"btn_plus");
		// This is the max button.
		this.mBtnItemMakeSettingMax = ProjectUtil.GetComponentFromObj<UIButton>(mWinItemMakeSetting,"btn_max");
		// This is the yes button.
		this.mBtnItemMakeSettingYes = ProjectUtil.GetComponentFromObj<UIButton>(mWinItemMakeSetting,"Btn_yes");
		// This is the quantity slider.
		this.mSldItemMakeSetting = ProjectUtil.GetComponentFromObj<UISlider>(mWinItemMakeSetting,"Item_slider");
		// This is the "txt_ok" result panel.
		this.mWinItemMakeResult = ProjectUtil.findObj(mAnmItemMake.transform,"txt_ok").gameObject;

		// The item list window gets the same setup as the check window: initAnimation,
		// ResetScrollGrid and a layer match for its bar template.
		this.mAnmItemList = ProjectUtil.GetComponentFromObj<Animation>(mGuiWindow,"Window_ItemAll");
		// initAnimation is run on the item list window.
		ProjectUtil.initAnimation(mAnmItemList);
		// ResetScrollGrid is added to the item list's ScrollView.
		this.mScrItemList = ProjectUtil.findObj(mAnmItemList.transform,"ScrollView").gameObject.AddComponent<ResetScrollGrid>();
		// The item list bar takes the scroll view's layer.
		ProjectUtil.SetLayer(mBarItemList,mScrItemList.gameObject.layer);

		// The Window_SEGAIDrogin01 animation is prepared, and its open flag starts false.
		this.mAnmDorbetorID = ProjectUtil.GetComponentFromObj<Animation>(mGuiWindow,"Window_SEGAIDrogin01");
		// initAnimation is run on this window.
		ProjectUtil.initAnimation(mAnmDorbetorID);
		// The flag starts false.
		this.mWinDorbetorID = false;

		// Window_Info is a plain GameObject, so clicks go through an added NGUIOnClick rather than
		// a UIButton.
		mGuiWarning.AddComponent<NGUIOnClick>().add(this.ClickWarning);

		// From here, EventDelegate.Add attaches handlers to the UIButton onClick lists of the
		// objects cached above. Each lookup must match a prefab child name, and each handler runs
		// in addition to any delegates already in the list.
		EventDelegate.Add(mGuiRightCity.GetComponent<UIButton>().onClick, ClickPlacement);

		// ClickFriend is attached to the friend button.
		EventDelegate.Add(mBtnRightFriend.onClick, ClickFriend);

		// ClickGetAll is attached to the get-all button.
		EventDelegate.Add(mBtnRightGetAll.onClick, ClickGetAll);

		// The facility effect button is looked up only here and is not kept in a field.
		EventDelegate.Add(ProjectUtil.GetComponentFromObj<UIButton>(mAnmRightBtn.transform, "Btn_FacilityEffect").onClick, ClickEffect);

		// ClickFacilityReturn is attached to the return button.
		EventDelegate.Add(mGuiFacilityReturn.GetComponent<UIButton>().onClick, ClickFacilityReturn);

		// ClickOptClose is attached to the options close button.
		EventDelegate.Add(mGuiOptClose.GetComponent<UIButton>().onClick, ClickOptClose);

		// The three category filter buttons each get their own handler.
		EventDelegate.Add(this.mGuiCategoryProduct.GetComponent<UIButton>().onClick, ClickCategoryProduct);

		// ClickCategoryBuildup is attached to the buildup filter.
		EventDelegate.Add(this.mGuiCategoryBuildup.GetComponent<UIButton>().onClick, ClickCategoryBuildup);

		// ClickCategoryStorage is attached to the storage filter.
		EventDelegate.Add(this.mGuiCategoryStorage.GetComponent<UIButton>().onClick, ClickCategoryStorage);

		// The three tabs use added NGUIToggle components rather than UIButton.onClick.
		ProjectUtil.findObj(mGuiTab, "Btn_tab_all").gameObject.AddComponent<NGUIToggle>().add(ClickTabAll);

		// ClickTabProduct is attached to the product tab.
		ProjectUtil.findObj(mGuiTab, "Btn_tab_product").gameObject.AddComponent<NGUIToggle>().add(ClickTabProduct);

		// ClickTabBuildup is attached to the buildup tab.
		ProjectUtil.findObj(mGuiTab, "Btn_tab_buildup").gameObject.AddComponent<NGUIToggle>().add(ClickTabBuildup);

		// ClickArrangeOk is attached to the arrange OK button.
		EventDelegate.Add(mGuiArrangeOK.GetComponent<UIButton>().onClick, ClickArrangeOk);

		// ClickArrangeCancel is attached to the arrange cancel button.
		EventDelegate.Add(mGuiArrangeCancel.GetComponent<UIButton>().onClick, ClickArrangeCancel);

		// Both the OK and cancel buttons also send their UIPlayTween onFinished to FinishkArrange,
		// so that handler runs after either button's tween ends.
		EventDelegate.Add(mGuiArrangeOK.GetComponent<UIPlayTween>().onFinished, FinishkArrange);

		// The cancel button's tween finish is routed to FinishkArrange as well.
		EventDelegate.Add(mGuiArrangeCancel.GetComponent<UIPlayTween>().onFinished, FinishkArrange);

		// The bottom buttons map one to one to the ClickBtm handlers. The cancel button found
		// earlier gets no handler and is deactivated.
		EventDelegate.Add(mGuiBtmInfo.GetComponent<UIButton>().onClick, ClickBtmInfo);

		// ClickBtmUpgrade is attached to the upgrade button.
		EventDelegate.Add(mGuiBtmUpgrade.GetComponent<UIButton>().onClick, ClickBtmUpgrade);

		// ClickBtmStorage is attached to the storage button.
		EventDelegate.Add(mGuiBtmStorage.GetComponent<UIButton>().onClick, ClickBtmStorage);

		// ClickBtmGet is attached to the get button.
		EventDelegate.Add(mGuiBtmGet.GetComponent<UIButton>().onClick, ClickBtmGet);

		// ClickBtmFinish is attached to the finish button.
		EventDelegate.Add(mGuiBtmFinish.GetComponent<UIButton>().onClick, ClickBtmFinish);

		// ClickBtmCreate is attached to the create button.
		EventDelegate.Add(mGuiBtmCreate.GetComponent<UIButton>().onClick, ClickBtmCreate);

		// ClickBtmMove is attached to the move button.
		EventDelegate.Add(mGuiBtmMove.GetComponent<UIButton>().onClick, ClickBtmMove);

		// Each window's close button is found inside that window and not stored.
		EventDelegate.Add(ProjectUtil.GetComponentFromObj<UIButton>(mGuiInfo.transform, "Btn_close").onClick, ClickInfoClose);

		// ClickUpgradeClose is attached to the upgrade window's close button.
		EventDelegate.Add(ProjectUtil.GetComponentFromObj<UIButton>(mGuiUpgrade.transform, "Btn_close").onClick, ClickUpgradeClose);

		// ClickUpgrade is attached to the upgrade OK button.
		EventDelegate.Add(this.mGuiUpgradeOK.onClick, ClickUpgrade);

		// ClickUpgradeSwitch is attached to the switch button.
		EventDelegate.Add(this.mGuiUpgradeSwitch.onClick, ClickUpgradeSwitch);

		// ClickCautionYes is attached to the caution window's yes button.
		EventDelegate.Add(ProjectUtil.GetComponentFromObj<UIButton>(mGuiCaution.transform, "Btn_yes").onClick, ClickCautionYes);

		// ClickCautionNo is attached to the caution window's no button.
		EventDelegate.Add(ProjectUtil.GetComponentFromObj<UIButton>(mGuiCaution.transform, "Btn_no").onClick, ClickCautionNo);

		// ClickCompletionClose is attached to the completion window's close button.
		EventDelegate.Add(ProjectUtil.GetComponentFromObj<UIButton>(mGuiComplete.transform, "Btn_close").onClick, ClickCompletionClose);

		// ClickCompletion is attached to the completion OK button.
		EventDelegate.Add(this.mGuiCompleteOK.onClick, ClickCompletion);

		// The purchase confirmation window reuses the completion handlers: yes calls
		// ClickCompletion and no calls ClickCompletionClose.
		EventDelegate.Add(ProjectUtil.GetComponentFromObj<UIButton>(mGuiBuyStone,"Btn_yes").onClick, ClickCompletion);

		// The purchase window's no button calls ClickCompletionClose.
		EventDelegate.Add(ProjectUtil.GetComponentFromObj<UIButton>(mGuiBuyStone,"Btn_no").onClick, ClickCompletionClose);

		// ClickEffectClose is attached to the effect window's close button.
		EventDelegate.Add(ProjectUtil.GetComponentFromObj<UIButton>(mGuiEffect.transform, "Btn_close").onClick, ClickEffectClose);

		// Taps on the character overlay's "blackover" child go to ClickChar through an added
		// NGUIOnClick.
		ProjectUtil.findObj(mAnmChar.transform, "blackover").gameObject.AddComponent<NGUIOnClick>().add(ClickChar);
		// ClickLuce is attached to the first character icon.
		this.mGuiLuce.AddComponent<NGUIOnClick>().add(ClickLuce);
		// ClickRenato is attached to the second character icon.
		this.mGuiRenato.AddComponent<NGUIOnClick>().add(ClickRenato);
		// ClickMiranda is attached to the third character icon.
		this.mGuiMiranda.AddComponent<NGUIOnClick>().add(ClickMiranda);
		// The item workshop handlers follow: open, close, break, item list, break confirmation,
		// and the quantity controls of the exchange window.
		EventDelegate.Add(this.mBtnLeftItemMake.onClick,ClickItemWorks);
		// ClickItemWorksClose is attached to the workshop close button.
		EventDelegate.Add(ProjectUtil.GetComponentFromObj<UIButton>(mGuiItemWorks,"Btn_close").onClick,ClickItemWorksClose);
		// ClickItemBreak is attached to the break button.
		EventDelegate.Add(this.mBtnItemBreak.GetComponent<UIButton>().onClick,ClickItemBreak);
		// ClickItemList is attached to the item info button.
		EventDelegate.Add(ProjectUtil.GetComponentFromObj<UIButton>(mGuiItemWorks,"Btn_iteminfo").onClick,ClickItemList);
		// ClickItemBreakDone is attached to the confirmation yes button.
		EventDelegate.Add(ProjectUtil.GetComponentFromObj<UIButton>(mAnmItemBreak.transform,"Btn_yes").onClick,ClickItemBreakDone);
		// ClickItemBreakCancel is attached to the confirmation no button.
		EventDelegate.Add(ProjectUtil.GetComponentFromObj<UIButton>(mAnmItemBreak.transform,"Btn_no").onClick,ClickItemBreakCancel);
		// ClickItemMakeMax is attached to the max button.
		EventDelegate.Add(this.mBtnItemMakeSettingMax.onClick, ClickItemMakeMax);
		// ClickItemMakePlus is attached to the plus button.
		EventDelegate.Add(this.mBtnItemMakeSettingPlus.onClick, ClickItemMakePlus);
		// ClickItemMakeMinus is attached to the minus button.
		EventDelegate.Add(this.mBtnItemMakeSettingMinus.onClick, ClickItemMakeMinus);
		// ClickItemMakeMin is attached to the min button.
		EventDelegate.Add(this.mBtnItemMakeSettingMin.onClick, ClickItemMakeMin);
		// ClickItemMakeDone is attached to the yes button.
		EventDelegate.Add(this.mBtnItemMakeSettingYes.onClick, ClickItemMakeDone);
		// ClickItemMakeCancel is attached to the setting panel's no button.
		EventDelegate.Add(ProjectUtil.GetComponentFromObj<UIButton>(mWinItemMakeSetting,"Btn_no").onClick, ClickItemMakeCancel);
		// The result panel's yes button goes to ClickItemMakeResult.
		EventDelegate.Add(ProjectUtil.GetComponentFromObj<UIButton>(mWinItemMakeResult,"Btn_yes").onClick,ClickItemMakeResult);
		// ClickItemListClose is attached to the item list close button.
		EventDelegate.Add(ProjectUtil.GetComponentFromObj<UIButton>(mAnmItemList.transform,"Btn_Close").onClick,ClickItemListClose);
		// The SEGA ID window's no button calls ClickDorbetorIDCancel, and yes calls
		// ClickDorbetorIDTitle.
		EventDelegate.Add(ProjectUtil.GetComponentFromObj<UIButton>(mAnmDorbetorID.transform,"Btn_no").onClick,ClickDorbetorIDCancel);
		// ClickDorbetorIDTitle is attached to the yes button.
		EventDelegate.Add(ProjectUtil.GetComponentFromObj<UIButton>(mAnmDorbetorID.transform,"Btn_yes").onClick,ClickDorbetorIDTitle);

		/**
		 * 
		 * 建物の生成から
		 * 
		 */
		
		// フィールド
		this.mField = AssetUtil.InstantiateAssetBundle("CityField", mScene.transform).GetComponent<CityFieldManager>();
		// Initialize is called before initData, so the field is set up before data is loaded into
		// it.
		this.mField.Initialize();
		// The third argument is true exactly when mFriendData is non-null, which is why
		// mFriendData must be assigned before initAsset runs.
		this.mField.initData(ual, ufl, !(this.mFriendData == null));

		// 所持施設リスト
		this.mOwnFacility = new Dictionary<int, int>();

		// 施設建造コスト
		this.mCostFacility = new Dictionary<int, BuildCost>();

		// 建造経過時間
		this.mTimeFacility = new Dictionary<int, GameObject>();

		// 完成フラグ
		this.mCompFacility = new Dictionary<int, GameObject>();

		// 建造物アイコン
		this.mIconFacility = new Dictionary<int, GameObject>();

		// LvUp
		this.mLvUpFacility = new Dictionary<int, GameObject>();

		// 格納施設
		this.mStorageFacility = new Dictionary<int, int>();

		// 施設合成Lv
		this.mComposeLevel = 0;

		// The coin-get map starts empty, like the other facility maps above, and is keyed by int.
		this.mCoinget = new Dictionary<int, GameObject>();

		// 施設情報まとめ先
		this.mFacilityPlace = (new GameObject("Facility Place")).transform;
		// "Facility Place" is created under mScene.
		this.mFacilityPlace.SetParent(mScene.transform, false);
		// The holder is deactivated, so the facility info template placed in it is inactive in the
		// hierarchy.
		this.mFacilityPlace.gameObject.SetActive(false);
		// The info template moves in after the holder is disabled.
		this.mGuiFacilityInfo.transform.SetParent(mFacilityPlace, false);
		// The product, buildup and storage lists start empty.
		this.mFacilityProduct = new List<GameObject>();
		// This is the buildup list.
		this.mFacilityBuildup = new List<GameObject>();
		// This is the storage list.
		this.mFacilityStorage = new List<GameObject>();
		// CityCharData is instantiated directly under the inactive mUnUse holder, so its
		// GameObject is never active in the hierarchy.
		this.mCharData = AssetUtil.InstantiateAssetBundle("CityCharData", mUnUse.transform).GetComponent<CityCharData>();
		// ともだちリスト
		this.mFriendList = new List<FriendList>();
		// The collaboration item map starts empty, keyed and valued by int.
		this.mComposeCollaboItem = new Dictionary<int, int>();
	}
}
