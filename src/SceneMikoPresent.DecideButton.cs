/*
 * Handles one round of input for the character present scene, which covers gifting, story
 * playback, equipment crafting and power-up. It takes the button, tap target and long-press target
 * saved in mButton, mSelObj and mLongObj and clears them. It then sends the input down one
 * priority chain: a chosen menu first, then an open menu, then an active CmnWindow dialog, and
 * only then the scene's own buttons. Scene buttons change mMode and a set of nested flags that the
 * back and close handlers unwind one level at a time. Moving to another scene is requested by
 * setting mNext and mNextSceneParam.
 */
using UnityEngine;
using System.Collections.Generic;

public partial class SceneMikoPresent : AbstractScene {

	/// <summary>
	/// The pending input is read into locals and its fields are cleared before anything else, so
	/// each input is handled once even when no branch uses it. The whole body is one if/else chain,
	/// so at most one action runs per call and earlier branches win.
	/// </summary>
	void decideButton() {
		BUTTON button = mButton;
		mButton = BUTTON.NONE;

		Transform tHitBtn = mSelObj;
		mSelObj = null;
		Transform tLongBtn = mLongObj;
		mLongObj = null;

		// getMenu's result goes straight into mNext. If the chosen menu is this same scene, the
		// move is cancelled. Instead the scene returns to TOP and every craft, purchase and
		// power-up flag is cleared, which leaves no half-open state.
		if( (mNext = CmnMenu.GetInstance().getMenu()) != CmnMenu.MENU.NONE ) {			// ﾒﾆｭｰ

			if( mNext == CmnMenu.MENU.MIKOPRESENT ) {
				mNext = CmnMenu.MENU.NONE;
				CmnMenu.GetInstance().cancelMenu();
				mMode = MODE.TOP;
				mCraftConfirm = false;
				mCraftBuy = 0;
				mCraftStone = false;
				mCraftChoice = false;
				mPupConfirm = mChgStar = false;
				clearSelMiko();
				mCheckChangeDay = false;
			}
		}
		else
		if( CmnMenu.GetInstance().isMenu() ){

			// While the common menu is open, any nested state here (a selected character, a
			// confirm, star selection, item info or 3D playback) makes the menu cancel. The menu
			// can therefore not sit on top of those states. Item info is dropped in every case.
			if( mSelMiko != null || mCraftConfirm || mCraftChoice || mPupConfirm || mChgStar || 
				mPupItemInfo != null || mAuth3D > 0 ) {
				CmnMenu.GetInstance().cancelMenu();
			}
			mPupItemInfo = null;
		}
		else
		if( CmnWindow.GetInstance().isActive() ) {

			// Warning dialog: YES moves mAuth to JUMP, while NO or OK only dismiss it. Once
			// mPreWarning is false, the window is given placeholder contents with the false flag.
			// Each dialog in this method ends in that same way.
			if( mPreWarning ) {			// 警告
				if( CmnWindow.GetInstance().BtnYES ){
					mAuth = AUTH.JUMP;
					mPreWarning = false;
				}
				else if( CmnWindow.GetInstance().BtnNO || CmnWindow.GetInstance().BtnOK ){
					mPreWarning = false;
				}
				if( !mPreWarning ) {
					CmnWindow.GetInstance().SetWindowContents(
						false, "null_title", "null_text",
						CmnWindow.BUTTON_TYPE.BUTTON_TYPE_YES_NO,
						true );
				}
			}
			else
			if( mCraftBuy > 0 ) {							// 購入確認
				if( !CmnWindow.GetInstance().isActive() || CmnWindow.GetInstance().BtnNO ) {
					mCraftBuy = 0;
				}
				else if( CmnWindow.GetInstance().BtnYES ){
					mCraftBuy = -1;
					CmnWindow.GetInstance().SetEireiWindow( true, false );
				}
				if( mCraftBuy <= 0 ) {
					CmnWindow.GetInstance().SetWindowContents(
						false, "null_title", "null_text",
						CmnWindow.BUTTON_TYPE.BUTTON_TYPE_YES_NO,
						true );
				}
			}
		}
		else {

			// This branch runs only when no menu or window is active. A negative mCraftBuy
			// therefore means the purchase flow has just closed, so craft availability is rebuilt
			// with makeCraftOk before the counter is reset.
			mPreWarning = false;
			if( mCraftBuy < 0 ) {
				makeCraftOk();		// 再作成
			}
			mCraftBuy = 0;

			// mMikoReturn is set to the character id when a story is launched from this scene. A
			// nonzero value here puts the scene back into SCENARIO mode.
			if( mMikoReturn > 0 ) {									// ﾐｺ個別会話から戻った場合
				mMode = MODE.SCENARIO;
			}
			else
			if( CmnMenu.GetInstance().getReturn() ){				// back

				if( mAuth3D > 0 ) {										// 3D再生中
					mAuthSkip = true;										// 再生中止
				}
				else
				if( mAuth == AUTH.NONE ) {								// 認証終了
					if( mMode == MODE.TOP ) {
						mNext = CmnMenu.MENU.HOME;							// 通常会話終了
					}
					else
					if( mPreReward ) {
						mPreReward = false;									// ﾌﾟﾚｾﾞﾝﾄ報酬表示から戻る
					}
					else
					if( mSelMiko != null ) {
						clearSelMiko();										// 通常会話終了
					}
					else
					if( mCraftConfirm ) {
						mCraftConfirm = false;								// 作成確認から戻る
					}
					else
					if( mCraftChoice ) {
						mCraftChoice = false;								// 消費装備選択終了
					}
					else
					if( mSelCraftAcs > 0 ) {
						mSelCraftAcs = 0;									// 作成対象装備解除
					}
					else
					if( mSelCraftMat > 0 ) {
						// With a chapter already chosen, back returns to the chapter list through
						// makeCraftChapter and keeps the selected material. Only with no chapter
						// chosen is the material cleared.
						if( mSelCraftChapter > 0 ) {
							makeCraftChapter();			// クエスト選択から戻る
						}
						else {
							mSelCraftMat = 0;									// 作成素材解除
						}
					}
					else
					if( mMode == MODE.CRAFTRSLT ) {
						// The craft result screen goes back to CRAFT only when chkCraftRsltBtn
						// returns true. The power-up result below uses chkPwrupRsltBtn in the same
						// way.
						if( chkCraftRsltBtn() ){
							mMode = MODE.CRAFT;
						}
					}
					else
					if( mPupConfirm ) {
						mPupConfirm = false;								// 強化確認終了
					}
					else
					if( mChgStar ) {
						mChgStar = false;									// ステージ基準変更終了
					}
					else
					if( mPupItemInfo != null ) {
						mPupItemInfo = null;								// 簡易情報表示終了
					}
					else
					if( mMode == MODE.PWRUPRSLT ) {
						if( chkPwrupRsltBtn() ){
							mMode = MODE.PWRUP;
						}
					}
					else
					if( mMode == MODE.PWRUP ) {
						mMode = MODE.PWRUPTOP;								// ﾊﾟﾜｰｱｯﾌﾟ強化消滅選択終了
					}
					else {
						mMode = MODE.TOP;
						mCheckChangeDay = false;
					}
				}
			}
			else if( mAuth3D > 0 ) {							// 3D再生中
				TouchData touch = InputManager.GetTouchData();
				if( touch != null && touch.isTouch() ){
					mAuthSkip = true;										// 再生中止
				}
			}
			else if( button == BUTTON.CLOSE ) {

				if( mPreReward ) {
					mPreReward = false;										// ﾌﾟﾚｾﾞﾝﾄ報酬表示から戻る
				}
				else
				if( mSelCraftAcs > 0 ) {
					mSelCraftAcs = 0;										// 作成対象装備解除
				}
				else
				if( mSelCraftMat > 0 ) {
					if( mSelCraftChapter > 0 ) {
						makeCraftChapter();				// クエスト選択から戻る
					}
					else {
						mSelCraftMat = 0;										// 作成素材解除
					}
				}
				else
				if( mMode == MODE.PRESENT || mMode == MODE.SCENARIO ) {		// 個別会話から戻る
					clearSelMiko();
					SoundManager.Play("srb_se_dialog_close", false);
				}
			}
			else
			if( button == BUTTON.PRESENT ) {								// ﾌﾟﾚｾﾞﾝﾄ
				// Each of the four mode buttons sets its mode and clears mCheckChangeDay, just as
				// returning to TOP does.
				mMode = MODE.PRESENT;
				mCheckChangeDay = false;
				SoundManager.Play("srb_se_click", false);
			}
			else
			if( button == BUTTON.SCENARIO ) {								// ﾐｺのおはなし
				mMode = MODE.SCENARIO;
				mCheckChangeDay = false;
				SoundManager.Play("srb_se_click", false);
			}
			else
			if( button == BUTTON.CRAFT ) {									// 装備作製
				mMode = MODE.CRAFT;
				mCheckChangeDay = false;
				SoundManager.Play("srb_se_click", false);
			}
			else
			if( button == BUTTON.POWERUP ) {								// ﾊﾟﾜｰｱｯﾌﾟ強化
				mMode = MODE.PWRUPTOP;
				mCheckChangeDay = false;
				SoundManager.Play("srb_se_click", false);
			}
			else
			if( tHitBtn != null && tHitBtn.parent == mScrSelector.transform ) {		// ﾐｺ選択
				int charaId = int.Parse(tHitBtn.name);
				foreach( UserMediumData user in DataManager.GetUserMediumdata() ) {
					if( user.charaId == charaId ) {		// 所持判定
						mSelMiko = tHitBtn;
						mMikoId = charaId;
						mImgPreChar.id = charaId;
						mImgPreChar.face = CharCardScenario.FACE.NORMAL;
						mImgStoryChar.id = charaId;
						mImgStoryChar.face = CharCardScenario.FACE.NORMAL;
						Transform trParent = mImgPreChar.transform.parent;
						Vector3 vecPreCharPos = mImgPreChar.transform.localPosition;
						Vector3 vecStoryCharPos = mImgStoryChar.transform.localPosition;
						// Character id 2003 gets a fixed Y of 0 and the Melmel_like/Melmel_dislike
						// colliders. Every other id uses the stored Y values and the
						// Miko_like/Miko_dislike colliders. Exactly one of the two pairs stays
						// enabled.
						if( charaId == 2003 ) {		// メルメル
							vecPreCharPos.y = 0f;		// Y固定
							vecStoryCharPos.y = 0f;		// Y固定
							// 反応ボタン切り替え
							ProjectUtil.GetComponentFromObj<BoxCollider>(trParent,"Miko_like").enabled = false;
							ProjectUtil.GetComponentFromObj<BoxCollider>(trParent,"Miko_dislike").enabled = false;
							ProjectUtil.GetComponentFromObj<BoxCollider>(trParent,"Melmel_like").enabled = true;
							ProjectUtil.GetComponentFromObj<BoxCollider>(trParent,"Melmel_dislike").enabled = true;
						}
						else {							// ﾐｺ
							vecPreCharPos.y = mPosPreChar;
							vecStoryCharPos.y = mPosStoryChar;
							// 反応ボタン切り替え
							ProjectUtil.GetComponentFromObj<BoxCollider>(trParent,"Miko_like").enabled = true;
							ProjectUtil.GetComponentFromObj<BoxCollider>(trParent,"Miko_dislike").enabled = true;
							ProjectUtil.GetComponentFromObj<BoxCollider>(trParent,"Melmel_like").enabled = false;
							ProjectUtil.GetComponentFromObj<BoxCollider>(trParent,"Melmel_dislike").enabled = false;
						}
						mImgPreChar.transform.localPosition = vecPreCharPos;
						mImgStoryChar.transform.localPosition = vecStoryCharPos;
						mLblPreChar.text = ProjectUtil.GetComponentFromObj<UILabel>(mSelMiko,"txt_mikoname").text;
						ProjectUtil.GetComponentFromObj<UILabel>(mWinStoryInfo,"story_titlename").text = mLblPreChar.text + "ストーリー";

						// If no MediumData model is found, mFavorite becomes 0.
						MediumData mMediumData = ItemUtil.GetItemModel(mMikoId) as MediumData;
						mFavorite = mMediumData == null ? 0 : mMediumData.favoriteMask;

						// mMikoOld keeps the level from before the talk so it can be compared with
						// the level after, and mBadTouch is reset so the dislike streak starts
						// fresh for this character.
						mMikoOld = mMikoLv = user.level;						// 個別会話前LV
						mMikoExp = user.exp;
						mBadTouch = 0;
						mMikoSerif = null;
						// Dialogue lines are looked up by character id. If none match, an empty
						// MikoSerif is used, so the later getMikoSerif calls never get a null
						// record.
						foreach( MikoSerifData.MikoSerif serif in mMikoSerifData.mikoSerif ) {
							if( serif.id == charaId ){
								mMikoSerif = serif;
								break;
							}
						}
						if( mMikoSerif == null ){
							mMikoSerif = new MikoSerifData.MikoSerif();
						}
						// The character's voice sheet is loaded first, and the reward info, story
						// info and item lists are built before the dialog opens.
						mMikoVoice = SoundManager.CharaIdToSheet(charaId, CharController.CHAR_TYPE.HERO);
						AssetUtil.LoadSound(mMikoVoice, GetType(), 0);
						//ｾﾘﾌ初期化
						mLblPreSerif.text = string.Empty;
						//報酬情報作成
						makeRewardInfo();
						//ｽﾄｰﾘｰ情報作成
						makeStoryInfo();
						//選択ﾐｺの全ﾌﾟﾚｾﾞﾝﾄ/ﾊﾟﾜｰｱｯﾌﾟ素材一覧作成
						updateItemPresent();
						SoundManager.Play("srb_se_dialog_disp", false);
						break;
					}
				}
			}
			else
			if( tHitBtn != null && tHitBtn.parent == mScrPresent.transform ) {		// ﾌﾟﾚｾﾞﾝﾄ選択
				// A present can be selected only when the user holds it, which TryGetValue checks.
				// Its object name is the item id.
				ItemData data = null;
				int itemId = int.Parse(tHitBtn.name);
				if( DataManager.GetUserItemMikoPresent().TryGetValue(itemId, out data) ){
					mSelItem = tHitBtn.gameObject;
					mItemId = itemId;

					// バックアップ
					ItemMikoPresent item = ItemUtil.GetItemModel(mItemId) as ItemMikoPresent;
					if( item == null ) {
						mItemCat  = 0;
						mItemExp  = 0;
						mItemExp2 = 0;
					}
					else {
						// The item's values are stored when it is selected. The category becomes a
						// single bit, so category 3 gives 8. mItemExp2 is twice the base exp.
						mItemCat  = 1 << item.category;
						mItemExp  = item.exp;
						mItemExp2 = item.exp * 2;
					}

					mSelClick = mSelItem.GetComponent<NGUIOnClick>();
					mSelOwn = data.num;
					// The selected count starts at 1 out of mSelOwn held, and the add step starts
					// at 0.
					mSelNum = 1;
					mSelNumAdd = 0;

					// 選択ｱｲﾃﾑを反映
					ProjectUtil.GetComponentFromObj<UILabel>(mWinPrePresent,"txt_presentname").text = data.model.GetItemName();
					ProjectUtil.GetComponentFromObj<UILabel>(mWinPrePresent,"num_have").text = mSelOwn.ToString();
					mDrpNum.text = string.Empty;

					ItemIcon.setItemIcon(ProjectUtil.findObj(mDrpItem.transform,"Icon"),data.model);
					SoundManager.Play("srb_se_click", false);
				}
			}
			else
			if( tHitBtn != null && tHitBtn.parent == mWinPrePresent  ) {		// ﾌﾟﾚｾﾞﾝﾄ選択解除
				mSelItem = null;
				mItemId = 0;
				mSelClick = null;
				mSelNum = 0;
				mSelNumAdd = 0;
				SoundManager.Play("srb_se_cancel", false);
			}
			else
			if( button == BUTTON.PRE_REWARD ) {									// ﾌﾟﾚｾﾞﾝﾄ報酬
				mPreReward = true;
				SoundManager.Play("srb_se_click", false);
			}
			else
			if( button == BUTTON.PRE_LIKE ) {									// ﾌﾟﾚｾﾞﾝﾄ好意的
				mBadTouch = 0;
				setMikoVoice( getMikoSerif(mMikoSerif.normal), true );
			}
			else
			if( button == BUTTON.PRE_DISLIKE ) {								// ﾌﾟﾚｾﾞﾝﾄ否定的
				// mBadTouch counts dislike presses in a row, and a like press resets it. Presses 1
				// and 2 give normal lines. Press 3, and every one after it until like is pressed
				// or a character is selected again, gives scorn lines.
				if( ++mBadTouch > 2 ) {	// 正味連続3回でATTACK変更
					setMikoVoice( getMikoSerif(mMikoSerif.scorn), true );
				}
				else {
					setMikoVoice( getMikoSerif(mMikoSerif.normal), true );
				}
			}
			else
			if( tHitBtn != null && tHitBtn.parent == mScrStoryInfo.transform ) {	// ｽﾄｰﾘｰ
				// A story entry's name is its quest id, and the scenario id comes from questList
				// at that index. mMikoReturn records the character so that the return lands in
				// SCENARIO mode.
				mNext = CmnMenu.MENU.SCENARIO;
				SceneScenarioParam param = new SceneScenarioParam();
				param.questId = int.Parse( tHitBtn.name );
				param.Id = DataManager.GetAllQuestData().questList[param.questId].scenarioId;
				mNextSceneParam = param;
				mMikoReturn = mMikoId;
				SoundManager.Play("srb_se_click", false);
			}
			else
			if( button == BUTTON.CRAFT_OK ) {									// 作成決定
				// If both materials and cost are enough, the craft confirm opens. If materials are
				// enough, cost is not and stone use is on, the purchase prompt opens and mCraftBuy
				// becomes 1. Otherwise nothing happens.
				if( mCraftEnough && mCraftCostEnough ) {
					mCraftConfirm = true;
					SoundManager.Play("srb_se_decide", false);
				}
				else
				if( mCraftEnough && mCraftStone ) {
					mCraftBuy = 1;
					CmnWindow.GetInstance().SetWindowContents(
						true, "確認",
						"英霊石が不足しています\n" +
							"英霊石を購入しますか？",
						CmnWindow.BUTTON_TYPE.BUTTON_TYPE_YES_NO,
						true );
				}
			}
			else
			if( tHitBtn != null && tHitBtn == mBtnCraftYajiL.transform ) {		// 装備素材左ｻﾑﾈ
				// The arrow buttons move one step with no wraparound. Left at index 0, or right at
				// the last index, does nothing and plays no sound.
				int index = mScrCraftBack.CurrentIndex - 1;
				if( index >= 0 ) {
					mScrCraftBack.RequestIndex = index;
					mScrCraftBack.SetPositionIndex( mScrCraftBack.RequestIndex );
					SoundManager.Play("srb_se_click", false);
				}
			}
			else
			if( tHitBtn != null && tHitBtn == mBtnCraftYajiR.transform ) {		// 装備素材右ｻﾑﾈ
				int index = mScrCraftBack.CurrentIndex + 1;
				if( index < mScrCraftBack.GetObjNum() ) {
					mScrCraftBack.RequestIndex = index;
					mScrCraftBack.SetPositionIndex( mScrCraftBack.RequestIndex );
					SoundManager.Play("srb_se_click", false);
				}
			}
			else
			if( tHitBtn != null && tHitBtn == mBtnChoiceYajiL.transform ) {		// 作成装備左ｻﾑﾈ
				int index = mScrCraftAfter.CurrentIndex - 1;
				if( index >= 0 ) {
					mScrCraftAfter.RequestIndex = index;
					mScrCraftAfter.SetPositionIndex( mScrCraftAfter.RequestIndex );
					SoundManager.Play("srb_se_click", false);
				}
			}
			else
			if( tHitBtn != null && tHitBtn == mBtnChoiceYajiR.transform ) {		// 作成装備右ｻﾑﾈ
				int index = mScrCraftAfter.CurrentIndex + 1;
				if( index < mScrCraftAfter.GetObjNum() ) {
					mScrCraftAfter.RequestIndex = index;
					mScrCraftAfter.SetPositionIndex( mScrCraftAfter.RequestIndex );
					SoundManager.Play("srb_se_click", false);
				}
			}
			else
			if( button == BUTTON.CRAFT_CHANGE ) {								// 英霊石使用ON/OFF
				mCraftStone = !mCraftStone;
				makeCraftOk();
				SoundManager.Play("srb_se_click", false);
			}
			else
			if( button == BUTTON.CRAFT_CHOICE ) {								// 消費装備選択
				mCraftChoice = true;
				SoundManager.Play("srb_se_click", false);
			}
			else
			if( button == BUTTON.CRAFT_YES ) {									// 装備作成
				mCraftConfirm = false;
				mMode = MODE.CRAFTRSLT;
				SoundManager.Play("srb_se_decide", false);
				requestCraft();
			}
			else
			if( button == BUTTON.CRAFT_NO ) {									// 作成確認に戻る
				mCraftConfirm = false;
				SoundManager.Play("srb_se_cancel", false);
			}
			else
			if( button == BUTTON.CRAFT_CHOICE_YES ) {							// 消費装備選択OK
				// Confirming the consumed items rebuilds the list from scratch: the result
				// scroller is cleared and hidden, and its index is reset.
				mCraftChoice = false;
				SoundManager.Play("srb_se_decide", false);

				// 作成決定装備ｸﾘｱ
				mScrCraftAfter.Clear();
				mScrCraftAfter.SetActive(false);
				mScrCraftAfter.RequestIndex = -1;
				mScrCraftAfter.CurrentIndex = 0;

				// 消費材料作成
				mLstCraftChoice = new List<ProtocolItemData>();
				// Each choice row whose num_use label is above 0 adds one ProtocolItemData(id,
				// num) and one display clone named after the row. Rows at 0 are skipped, so the
				// list and the scroller stay the same length.
				for( int i = 0; i < mScrCraftChoice.GetObjNum(); ++i ) {
					Transform tObj = mScrCraftChoice.GetObj(i).transform;
					int num = int.Parse( ProjectUtil.GetComponentFromObj<UILabel>(tObj,"num_use").text );	// 使用数取得
					if( num <= 0 ) continue;
					int id = int.Parse( tObj.name );
					mLstCraftChoice.Add( new ProtocolItemData( id, num ) );

					// 決定結果作成
					GameObject obj = UnityEngine.Object.Instantiate(mMatCraftAfter) as GameObject;
					mScrCraftAfter.Add(obj);
					obj.name = tObj.name;
					ItemIcon.setItemIcon( ProjectUtil.findObj(obj.transform,"img_item"), ItemUtil.GetItemModel(id) );
					ProjectUtil.GetComponentFromObj<UILabel>(obj,"item_number").text = num.ToString();
					ProjectUtil.GetComponentFromObj<UILabel>(obj,"item_number_mine").text = ProjectUtil.GetComponentFromObj<UILabel>(tObj,"num_item").text;
				}

				// 作成魂ﾎﾟｲﾝﾄ算出
				mCraftSoul = mCraftData.CalcCraftSoulPoint( mCraftRecipeId, mLstCraftChoice );
				makeCraftSoulGage( mCraftSoul, mGuiCraft.transform, false );
				mScrCraftAfter.SetActive(true);

				// 右側ｻﾑﾈを押下
				mScrCraftAfter.RequestIndex = mScrCraftAfter.GetObjNum() > 1 ? 1 : 0;
				mScrCraftAfter.SetPositionIndex( mScrCraftAfter.RequestIndex );

				// 表示切替え
				mImgCraftChar.face = mImgCraftChoice.face;
				// The "nothing" label shows only when no item was chosen.
				ProjectUtil.findObj(mWinCraftConfirm.transform,"txt_nothing").gameObject.SetActive( mScrCraftAfter.GetObjNum() <= 0 );
			}
			else
			if( button == BUTTON.CRAFT_CHOICE_NO ) {							// 消費装備選択終了
				mCraftChoice = false;
				SoundManager.Play("srb_se_cancel", false);
			}
			else
			if( tHitBtn != null &&
				tHitBtn.parent != null && tHitBtn.parent.parent != null && tHitBtn.parent.parent.parent == mScrCraftChoice.transform ) {	// 消費装備選択
				calcCraftSoul(tHitBtn);
				SoundManager.Play("srb_se_click", false);
			}
			else
			if( tHitBtn != null && tHitBtn.parent == mScrRecipe.transform ) {	// 製魔台選択
				// A recipe entry's id is the first three characters of its name, so the name must
				// start with three digits.
				int id = int.Parse( tHitBtn.name.Substring(0,3) );
				mScrRecipe.RequestIndex = id;
				SoundManager.Play("srb_se_click", false);
			}
			else
			if( tHitBtn != null && tHitBtn.parent == mScrCraftBack.transform ) {	// 装備作成対象
				// Choosing a new target accessory resets the star choice, so makeCraftInfoAcs
				// starts from none.
				mSelCraftAcs = int.Parse(tHitBtn.name);
				mSelCraftAcsStar = 0;
				SoundManager.Play("srb_se_click", false);
			}
			else
			if( tHitBtn != null && tHitBtn.parent != null && tHitBtn.parent.parent == mScrCraftInfo.transform ) {	// 作成装備選択
				mSelCraftAcsStar = int.Parse(tHitBtn.name);
				makeCraftInfoAcs();
				SoundManager.Play("srb_se_click", false);
			}
			else
			if( tHitBtn != null && tHitBtn.parent == mScrCraftFront.transform ) {	// 装備素材選択
				mSelCraftMat = int.Parse(tHitBtn.name);
				SoundManager.Play("srb_se_click", false);
			}
			else
			if( tHitBtn == mBtnCraftQuestRuins.transform ) {							// 遺跡ボタン押下
				// This runs only while a material is selected and no quest confirm is open. The
				// chapter list is rebuilt unless ruins mode is already showing, so tapping the
				// active tab again does nothing. The multi button below works the same way with
				// the opposite flag.
				if( mSelCraftMat > 0 && mSelCraftQuest <= 0 ) {
					if( !mBtnCraftQuestRuins.get() || mBtnCraftQuestMulti.get() || mSelCraftMulti ) {
						mSelCraftMulti = false;
						mSelCraftChapter = 0;
						makeCraftChapter();
						SoundManager.Play("srb_se_click", false);
					}
				}
			}
			else
			if( tHitBtn == mBtnCraftQuestMulti.transform ) {							// マルチボタン押下
				if( mSelCraftMat > 0 && mSelCraftQuest <= 0 ) {
					if( !mBtnCraftQuestMulti.get() || mBtnCraftQuestRuins.get() || !mSelCraftMulti ) {
						mSelCraftMulti = true;
						mSelCraftChapter = 0;
						makeCraftChapter();
						SoundManager.Play("srb_se_click", false);
					}
				}
			}
			else
			if( tHitBtn != null && tHitBtn.parent == mScrCraftChapter.transform ) {	// チャプター/クエスト選択
				// Chapter entries are named 'C' plus a number and quest entries 'Q' plus a number,
				// so "Q12" gives quest 12. Only the prefix that fits the current level is
				// accepted: chapters before one is chosen, quests after.
				if( mSelCraftChapter > 0 ) {
					if( tHitBtn.name[0] == 'Q' ) {
						mSelCraftQuest = int.Parse(tHitBtn.name.Substring(1));

						// ﾊﾟｽﾈﾙにｸﾛｰﾝを追加
						Transform tParent = ProjectUtil.findObj(mWinCraftQuestConfirm.transform,"Panel_quest");
						// The children are copied to a list before being destroyed so the
						// transform is not changed while it is being enumerated. The clone's click
						// handler and collider are then removed so the preview cannot be tapped.
						List<Transform> lstChild = new List<Transform>();
						foreach( Transform child in tParent ) lstChild.Add(child);
						foreach( Transform child in lstChild ) ProjectUtil.destroyObj(child.gameObject);
						Transform tChild = GameObject.Instantiate<Transform>(tHitBtn).transform;
						tChild.SetParent( tParent, false );
						tChild.localPosition = Vector3.zero;
						ProjectUtil.destroyComponent<NGUIOnClick>(tChild);
						ProjectUtil.destroyComponent<BoxCollider>(tChild);
						ProjectUtil.GetComponentFromObj<UILabel>(mWinCraftQuestConfirm.transform,"txt_info").text = (mSelCraftMulti?"マルチクエスト":"遺跡探索") + "に移動しますか？";
						SoundManager.Play("srb_se_click", false);
					}
				}
				else {
					if( tHitBtn.name[0] == 'C' ) {
						mSelCraftChapter = int.Parse(tHitBtn.name.Substring(1));
						makeCraftQuest();
						SoundManager.Play("srb_se_click", false);
					}
				}
			}
			else
			if( button == BUTTON.CRAFT_QUEST_CLOSE ) {							// 装備素材ｸﾘｱ
				// Closing the quest picker clears chapter, quest and material together, which
				// returns the view to material selection.
				mSelCraftChapter = 0;
				mSelCraftQuest = 0;
				mSelCraftMat = 0;
				SoundManager.Play("srb_se_cancel", false);
			}
			else
			if( button == BUTTON.CRAFT_QUEST_BACK ) {							// チャプター選択に戻る
				makeCraftChapter();
				SoundManager.Play("srb_se_click", false);
			}
			else
			if( button == BUTTON.CRAFT_QUEST_YES ) {								// 素材クエスト開始
				mNext = CmnMenu.MENU.QUEST;
				// The quest id is passed for the jump only for ruins, or for multi when multi mode
				// is enabled now by QR event or by schedule. Otherwise the quest scene opens with
				// a default parameter. The selection is cleared in both cases.
				SceneBattleSelectorParam param = new SceneBattleSelectorParam();
				if( !mSelCraftMulti
				|| DataManager.GetAllQuestData().getMultiModeSchedule().isModeEnableByQrEvent(TimeManager.Now)
				|| DataManager.GetAllQuestData().getMultiModeSchedule().isModeEnableBySchedule(TimeManager.Now)
				) {
					param.state = BsConstans.JUMP_STATE.FOR_ITEM;
					param.jumpQuestId = mSelCraftQuest;
				}
				mNextSceneParam = param;
				mSelCraftMat = 0;
				mSelCraftChapter = 0;
				mSelCraftQuest = 0;
				SoundManager.Play("srb_se_decide", false);
			}
			else
			if( button == BUTTON.CRAFT_QUEST_NO ) {								// 素材選択に戻る
				mSelCraftQuest = 0;
				SoundManager.Play("srb_se_cancel", false);
			}
			else
			if( button == BUTTON.CRAFTRSLT_OK ) {								// 作成結果OK
				mMode = MODE.CRAFT;
				SoundManager.Play("srb_se_click", false);
			}
			else
			if( button == BUTTON.CRAFTRSLT_RE ) {								// 同じ装備を作る
				// The result screen goes back to CRAFT with mIsReRequest set, and no sound plays
				// here.
				mMode = MODE.CRAFT;
				mIsReRequest = true;
			}
			else
			if( button == BUTTON.CRAFTRSLT_PUP ) {								// ﾊﾟﾜｰｱｯﾌﾟするボタン
				mMode = MODE.PWRUPTOP;
				SoundManager.Play("srb_se_click", false);
			}
			else
			if( button == BUTTON.CRAFTRSLT_EQUIP ) {							// 装備するボタン
				mNext = CmnMenu.MENU.HERO_SPIRIT;
				SceneHeroSpiritParam param = new SceneHeroSpiritParam();
				param.mode = SceneHeroSpiritParam.MODE.ACCESSORY;
				mNextSceneParam = param;
				SoundManager.Play("srb_se_click", false);
			}
			else
			if( button == BUTTON.PUP_SAME ) {									// 自分のアクセサリを消費
				mMode = MODE.PWRUP;
				// Each of the three power-up buttons opens PWRUP with its own consume type, and
				// that type controls the slot rules applied when an item is picked.
				mPwrupTyp = ItemCraftManager.RFType.SAME;
				SoundManager.Play("srb_se_click", false);
			}
			else
			if( button == BUTTON.PUP_DIFF ) {									// それ以外を消費
				mMode = MODE.PWRUP;
				mPwrupTyp = ItemCraftManager.RFType.DIFFERENT;
				SoundManager.Play("srb_se_click", false);
			}
			else
			if( button == BUTTON.PUP_FORCE ) {									// 強化結晶精を消費
				mMode = MODE.PWRUP;
				mPwrupTyp = ItemCraftManager.RFType.SP_ITEM;
				SoundManager.Play("srb_se_click", false);
			}
			else
			if( button == BUTTON.PWRUP_OK ) {									// ﾊﾟﾜｰｱｯﾌﾟ実行押下
				mPupConfirm = true;
				SoundManager.Play("srb_se_decide", false);
			}
			else
			if( button == BUTTON.PWRUP_YES ) {									// ﾊﾟﾜｰｱｯﾌﾟ実行
				mMode = MODE.PWRUPRSLT;
				mPupConfirm = false;
				SoundManager.Play("srb_se_decide", false);
				requestReinforce();
			}
			else
			if( button == BUTTON.PWRUP_NO ) {									// ﾊﾟﾜｰｱｯﾌﾟ実行確認終了
				mPupConfirm = false;
				SoundManager.Play("srb_se_cancel", false);
			}
			else
			if( button == BUTTON.CHGSTAR ) {									// ﾊﾟﾜｰｱｯﾌﾟ実行ステージ選択
				mChgStar = true;
				SoundManager.Play("srb_se_click", false);
			}
			else
			if( tHitBtn != null && tHitBtn.name.IndexOf("Sel_Star0") == 0 ) {	// ﾊﾟﾜｰｱｯﾌﾟ実行選択確認終了
				mPupStarRare = tHitBtn.name[tHitBtn.name.Length - 1] - '0';
				mChgStar = false;
				SoundManager.Play("srb_se_decide", false);
			}
			else
			if( button == BUTTON.PWRUP_INFO ) {									// ﾊﾟﾜｰｱｯﾌﾟ簡易情報表示終了
				mPupItemInfo = null;
				SoundManager.Play("srb_se_cancel", false);
			}
			else
			if( button == BUTTON.PWRUPRSLT_OK ) {								// ﾊﾟﾜｰｱｯﾌﾟ強化OK
				mMode = MODE.PWRUP;
				SoundManager.Play("srb_se_click", false);
			}
			else
			if( button == BUTTON.PWRUPRSLT_EQUIP ) {							// ﾊﾟﾜｰｱｯﾌﾟ結果から装備確認へ
				mNext = CmnMenu.MENU.HERO_SPIRIT;
				SceneHeroSpiritParam param = new SceneHeroSpiritParam();
				param.mode = SceneHeroSpiritParam.MODE.ACCESSORY;
				mNextSceneParam = param;
				SoundManager.Play("srb_se_click", false);
			}
			else
			if( tHitBtn != null && tHitBtn.parent != null && tHitBtn.parent.parent == mScrPwrup.transform ) {	// ﾊﾟﾜｰｱｯﾌﾟ実行装備選択
				// SAME needs a stack of at least 6 and the other types need 1. SAME and SP_ITEM
				// use one slot: a first pick adds it, a different id replaces it, and the same id
				// again is ignored. Picks are also blocked while the caution text is visible.
				bool valid = true;
				int id = int.Parse( tHitBtn.name );
				if( int.Parse( ProjectUtil.GetComponentFromObj<UILabel>(tHitBtn,"num_stack").text )
					< ( mPwrupTyp == ItemCraftManager.RFType.SAME ? 6 : 1 ) ) {

					valid = false;				// 合成数不足
				}
				else if( mPwrupTyp == ItemCraftManager.RFType.SAME
						|| mPwrupTyp == ItemCraftManager.RFType.SP_ITEM ) {
					if( ProjectUtil.findObj(mAnmPwrup.transform,"txt_caution").gameObject.activeSelf) {

						valid = false;			// 選択制限中
					}
					else if( mPwrupItem.Count <= 0 )	mPwrupItem.Add(id);
					else if( mPwrupItem[0] != id )		mPwrupItem[0] = id;
					else								valid = false;
				}
				else if( mPwrupTyp == ItemCraftManager.RFType.DIFFERENT ) {
					// DIFFERENT fills the first slot that holds 0, which a removal leaves behind.
					// Otherwise it appends while there are fewer than 6 slots. A seventh pick is
					// refused.
					int index = -1;
					for( int i = 0; i < mPwrupItem.Count && index < 0; ++i ) {
						if( mPwrupItem[i] == 0 )	index = i;
					}
					if     ( index >= 0 )			mPwrupItem[index] = id;
					else if( mPwrupItem.Count < 6 )	mPwrupItem.Add(id);
					else							valid = false;
				}
				else {
					valid = false;
				}

				// The preview is rebuilt and a sound plays only for accepted picks.
				if( valid ) {
					makePwrupOk();
					SoundManager.Play("srb_se_click", false);
				}
			}
			else
			if( tLongBtn != null && tLongBtn.parent != null && tLongBtn.parent.parent == mScrPwrup.transform ) {	// ﾊﾟﾜｰｱｯﾌﾟ実行装備簡易情報表示
				// A long press on a power-up item shows its quick info, which back, menu or
				// PWRUP_INFO later clears.
				mPupItemInfo = tLongBtn;
				SoundManager.Play("srb_se_click", false);
			}
			else
			if( tHitBtn != null && tHitBtn.transform.parent == ProjectUtil.findObj(mAnmPwrup.transform,"Icon_many") ) {	// ﾊﾟﾜｰｱｯﾌﾟ実行装備解除選択
				// Slot icons end in a digit that starts at 1, so a name ending in '1' gives index
				// 0. The slot is set to 0 rather than removed, which keeps the other positions in
				// place for later refills.
				int idx = tHitBtn.name[tHitBtn.name.Length-1] - '1';
				if( idx < mPwrupItem.Count && mPwrupItem[idx] > 0 ) {
					mPwrupItem[idx] = 0;
					makePwrupOk();
					SoundManager.Play("srb_se_click", false);
				}
			}
		}
	}
}
