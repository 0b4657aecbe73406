/*
 * Drives the craft screen each time updateCraft runs: mMode and a set of selection fields decide
 * which windows should be showing, and the method opens, closes or refreshes each one to match.
 * The recipe list is built once per opening by makeRecipeList, whose bar names encode scroll
 * position and recipe id. makeRecipeInfo then rebuilds the materials, accessory groups, cost and
 * gauge whenever the centred recipe changes. Sub-windows share one open/close pattern, in which
 * playAutomatically marks a requested open and isPlaying gates the final deactivation. In
 * MODE.CRAFTRSLT a staging level is rolled and a 3D presentation played; the result window, sound,
 * voice and cut-in are then sequenced by animation time and torn down after a fade.
 */
using UnityEngine;

using System.Collections.Generic;


public partial class SceneMikoPresent : AbstractScene
{
	///////////////////////////////
	// クラフト更新
	///////////////////////////////
	private void updateCraft()
	{
		// ウィンドウ開閉
		if( mMode == MODE.CRAFT )
		{
			// ウィンドウ開始
			if( mGuiCraft.activeSelf == false && mGuiCraftRslt.activeSelf == false && mAnmTop.gameObject.activeSelf == false && SceneManager.GetInstance().Fade == false && craftData() == true )
			{
				// Opens only when no craft or result window and no top animation is showing, no
				// fade is running and craftData() reports data. The selection flags are cleared so
				// the new window starts with nothing confirmed or chosen.
				mGuiCraft.SetActive( true );
				mGuiBg.SetActive( false );
				SceneManager.GetInstance().Fade = false;
				mCraftConfirm = false;
				mCraftBuy = 0;
				mCraftStone = false;
				mCraftChoice = false;
				// SE
				SoundManager.Play( "srb_se_dialog_disp" );
			}

			// Runs on each call while the window is open. The recipe list is built only when the
			// scroll has no children, which the close branch ensures by clearing it.
			if( mGuiCraft.activeSelf == true && craftData() == true )
			{
				// クラフトリスト作成
				if( mScrRecipe.transform.childCount <= 0 )
				{
					makeRecipeList();
				}
				// リスト固定
				if( mCraftConfirm == true || mCraftBuy != 0 || mSelCraftAcs > 0 || mSelCraftMat > 0 || mCraftChoice == true )
				{
					// While a confirm, purchase, accessory, material or count-choice step is
					// active, the scroll is pinned to the current recipe's bar and locked, so the
					// info built for that recipe cannot change under the open step. Bar names look
					// like "007-1234": Substring(4) gives recipe id 1234 and Substring(0, 3) gives
					// position 7. The fixed offsets assume a three-digit position.
					foreach( Transform child in mScrRecipe.transform )
					{
						if( mCraftRecipeId == int.Parse( child.name.Substring( 4 ) ) )
						{
							mScrRecipe.RequestIndex = int.Parse( child.name.Substring( 0, 3 ) );
							break;
						}
					}
					mScrRecipe.IsLock = true;
				}
				else
				{
					// Recipe info is refreshed only while unlocked, and makeRecipeInfo does
					// nothing unless the centred recipe differs from mCraftRecipeId.
					mScrRecipe.IsLock = false;

					// クラフト情報作成
					makeRecipeInfo();
					// ゲージ更新
					updateCraftSoulGage( mGuiCraft.transform );
				}
				// A request that has been reached is cleared to -1, the value used throughout for
				// no pending scroll request.
				if( mScrRecipe.RequestIndex == mScrRecipe.CurrentIndex )
				{
					mScrRecipe.RequestIndex = -1;
				}
				// 再クラフトリクエスト
				if( mIsReRequest == true )
				{
					// パラメータ回復
					mCraftRecipeId = mCraftRecipeIdRe;
					// Restores the recipe, payment type, gauge value and chosen items saved in the
					// Re fields. This runs after makeRecipeInfo in the same call, so these are the
					// values this block and ClickCraftOk use. The list is copied so later edits to
					// mLstCraftChoice leave the saved list untouched.
					mCraftStone = mCraftStoneRe;
					mCraftSoul = mCraftSoulRe;
					mLstCraftChoice = new List<ProtocolItemData>( mLstCraftChoiceRe );

					// 効果表示
					mScrCraftAfter.Clear();
					mScrCraftAfter.SetActive( false );
					mScrCraftAfter.RequestIndex = -1;
					mScrCraftAfter.CurrentIndex = 0;
					for( int i = 0; i < mLstCraftChoice.Count; ++i )
					{
						// Rebuilds the preview of chosen items, one entry per ProtocolItemData,
						// with the chosen count and the owned count (0 when the user has no record
						// of that item).
						int itemId = mLstCraftChoice[ i ].itemId;
						GameObject obj = UnityEngine.Object.Instantiate( mMatCraftAfter ) as GameObject;
						mScrCraftAfter.Add( obj );
						obj.name = itemId.ToString();
						ItemIcon.setItemIcon( ProjectUtil.findObj( obj.transform, "img_item" ), ItemUtil.GetItemModel( itemId ), null );
						ProjectUtil.GetComponentFromObj<UILabel>( obj, "item_number" ).text = mLstCraftChoice[ i ].num.ToString();
						ItemData itemData = DataManager.GetUserItem( itemId );
						int itemHave = ( itemData == null ) ? 0 : itemData.num;
						ProjectUtil.GetComponentFromObj<UILabel>( obj, "item_number_mine" ).text = itemHave.ToString();
					}
					mScrCraftAfter.SetActive( true );
					// Starts at index 1 when there are two or more entries, otherwise at 0.
					mScrCraftAfter.RequestIndex = ( (mScrCraftAfter.GetObjNum() > 1) ? 1 : 0 );
					mScrCraftAfter.SetPositionIndex( mScrCraftAfter.RequestIndex );

					mImgCraftChar.face = mImgCraftChoice.face;
					ProjectUtil.findObj( mWinCraftConfirm.transform, "txt_nothing" ).gameObject.SetActive( (mScrCraftAfter.GetObjNum() <= 0) );

					// mCraftStone selects stone or gold for the icon, the cost and the held amount
					// alike.
					string sprName = ( mCraftStone == true ) ? "icon_eireiseki" : "icon_gold";
					ProjectUtil.GetComponentFromObj<UISprite>( mBtnCraft.transform, "img_icon" ).spriteName = sprName;
					ProjectUtil.GetComponentFromObj<UISprite>( mWinCraftConfirm.transform, "img_item" ).spriteName = sprName;

					int costNum = ( mCraftStone == true ) ? mCraftCostStone : mCraftCostGold;
					int haveNum = ( mCraftStone == true ) ? DataManager.GetUserData().GetHeroStone() : DataManager.GetUserData().gold;
					mCraftCostEnough = ( haveNum >= costNum );

					string strNum = costNum.ToString();
					// Only a stone shortfall is tinted red, using an NGUI colour prefix; a gold
					// shortfall is shown uncoloured. num_after is held minus cost, so it goes
					// negative on a shortfall: 300 held and 500 cost shows -200.
					if( mCraftStone == true && mCraftCostEnough == false )
					{
						strNum = "[FF0000FF]" + strNum;
					}
					ProjectUtil.GetComponentFromObj<UILabel>( mBtnCraft.transform, "item_number" ).text = strNum;
					ProjectUtil.GetComponentFromObj<UILabel>( mWinCraftConfirm.transform, "num_befor" ).text = haveNum.ToString();
					ProjectUtil.GetComponentFromObj<UILabel>( mWinCraftConfirm.transform, "num_after" ).text = ( haveNum - costNum ).ToString();

					// ゲージ更新
					makeCraftSoulGage( mCraftSoul, mGuiCraft.transform, false );

					// 決定
					mCraftRecipeIdRe = 0;
					// The saved values are cleared before ClickCraftOk, so the re-request is
					// consumed once; mIsReRequest is reset after it.
					mCraftStoneRe = false;
					mCraftSoulRe = 0;
					mLstCraftChoiceRe = null;
					ClickCraftOk();

					// リクエスト完了
					mIsReRequest = false;
				}
			}

			if( mGuiCraft.activeSelf == true )
			{
				// The accessory scroll follows the recipe scroll's lock. Its arrows use the same
				// bounds as the confirm window's: with 5 entries, left shows at indices 2 to 4 and
				// right at indices 0 to 2.
				mScrCraftBack.IsLock = mScrRecipe.IsLock;
				if( mScrCraftBack.RequestIndex == mScrCraftBack.CurrentIndex )
				{
					mScrCraftBack.RequestIndex = -1;
				}
				mBtnCraftYajiL.SetActive( ( mScrCraftBack.CurrentIndex > 1 ) );
				mBtnCraftYajiR.SetActive( ( mScrCraftBack.CurrentIndex < mScrCraftBack.GetObjNum() - 2 ) );
			}
		}
		else if( mGuiCraft.activeSelf == true )
		{
			// ウィンドウ終了
			mGuiCraft.SetActive( false );
			// Closing starts a fade and clears the recipe scroll, so the next opening rebuilds the
			// list through makeRecipeList.
			SceneManager.GetInstance().Fade = true;
			mScrRecipe.Clear();
			mScrRecipe.SetActive( false );
			mScrRecipe.RequestIndex = -1;
			mScrRecipe.CurrentIndex = 0;
			mImgCraftChar.id = 0;
			mCraftConfirm = false;
			mCraftBuy = 0;
			mCraftStone = false;
			mCraftChoice = false;
			// SE
			SoundManager.Play( "srb_se_dialog_close" );
		}
		// Each sub-window follows one pattern. While its condition holds it opens, and
		// playAutomatically is set to mark it opened. When the condition ends, the close animation
		// plays once and the flag is cleared; on a later call, after isPlaying turns false, the
		// object is deactivated. A window that is inactive or still closing reopens, replaying its
		// open animation, as soon as its condition holds again.
		if( mMode == MODE.CRAFT && mCraftConfirm == true )
		{
			if( mWinCraftConfirm.gameObject.activeSelf == false || mWinCraftConfirm.playAutomatically == false )
			{
				mWinCraftConfirm.gameObject.SetActive( true );
				mWinCraftConfirm.Play( "cmn_window_open_black" );
				mWinCraftConfirm.playAutomatically = true;
				// SE
				SoundManager.Play( "srb_se_dialog_disp" );

				// 変化リサイズ
				mScrCraftBefore.Reset();
			}
			if( mWinCraftConfirm.gameObject.activeSelf == true )
			{
				if( mScrCraftAfter.RequestIndex == mScrCraftAfter.CurrentIndex )
				{
					mScrCraftAfter.RequestIndex = -1;
				}
				mBtnChoiceYajiL.SetActive( ( mScrCraftAfter.CurrentIndex > 1 ) );
				mBtnChoiceYajiR.SetActive( ( mScrCraftAfter.CurrentIndex < mScrCraftAfter.GetObjNum() - 2 ) );
			}
		}
		else if( mWinCraftConfirm.gameObject.activeSelf == true )
		{
			if( mWinCraftConfirm.playAutomatically == true )
			{
				mWinCraftConfirm.Play( "cmn_window_close_black" );
				mWinCraftConfirm.playAutomatically = false;
				// SE
				SoundManager.Play( "srb_se_dialog_close" );
			}
			else if( mWinCraftConfirm.isPlaying == false )
			{
				mWinCraftConfirm.gameObject.SetActive( false );
			}
		}
		// 個別表示
		if( mMode == MODE.CRAFT && mSelCraftAcs > 0 )
		{
			if( mWinCraftInfo.gameObject.activeSelf == false || mWinCraftInfo.playAutomatically == false )
			{
				mWinCraftInfo.gameObject.SetActive( true );
				mWinCraftInfo.Play( "cmn_window_open_black" );
				mWinCraftInfo.playAutomatically = true;
				// SE
				SoundManager.Play( "srb_se_dialog_disp" );
				
				// The accessory detail is built only when the window opens, not on every call.
				makeCraftInfo();
			}
		}
		else if( mWinCraftInfo.gameObject.activeSelf == true )
		{
			if( mWinCraftInfo.playAutomatically == true )
			{
				mWinCraftInfo.Play( "cmn_window_close_black" );
				mWinCraftInfo.playAutomatically = false;
				// SE
				SoundManager.Play( "srb_se_dialog_close" );
			}
			else if( mWinCraftInfo.isPlaying == false )
			{
				mWinCraftInfo.gameObject.SetActive( false );
			}
		}
		// クラフト材料取得クエスト表示
		if( mMode == MODE.CRAFT && mSelCraftMat > 0 && mSelCraftQuest <= 0 )
		{
			// The material quest window and the quest confirm window each open only while the
			// other is inactive. Switching between them therefore waits until the other has
			// finished its close animation and been deactivated.
			if( mWinCraftQuest.gameObject.activeSelf == false || mWinCraftQuest.playAutomatically == false )
			{
				if( mWinCraftQuestConfirm.gameObject.activeSelf == false )
				{
					mWinCraftQuest.gameObject.SetActive( true );
					mWinCraftQuest.Play( "cmn_window_open_black" );
					mWinCraftQuest.playAutomatically = true;
					// SE
					SoundManager.Play( "srb_se_dialog_disp" );

					// Materials and chapters are rebuilt only when no chapter is selected, so
					// reopening with a chapter still selected keeps the current list.
					if( mSelCraftChapter <= 0 )
					{
						makeCraftMat();
						makeCraftChapter();
					}
				}
			}
			if( mWinCraftQuest.gameObject.activeSelf == true )
			{
				if( mScrCraftChapter.RequestIndex == mScrCraftChapter.CurrentIndex )
				{
					mScrCraftChapter.RequestIndex = -1;
				}
				// The back button and chapter label appear only once a chapter is selected.
				mBtnCraftQuestBack.gameObject.SetActive( ( mSelCraftChapter > 0 ) );
				mLblCraftChapter.gameObject.SetActive( ( mSelCraftChapter > 0 ) );
			}
		}
		else if( mWinCraftQuest.gameObject.activeSelf == true )
		{
			if( mWinCraftQuest.playAutomatically == true )
			{
				mWinCraftQuest.Play( "cmn_window_close_black" );
				mWinCraftQuest.playAutomatically = false;
				// SE
				SoundManager.Play( "srb_se_dialog_close" );
			}
			else if( mWinCraftQuest.isPlaying == false )
			{
				mWinCraftQuest.gameObject.SetActive( false );
			}
		}
		// クラフト材料クエスト挑戦
		if( mMode == MODE.CRAFT && mSelCraftQuest > 0 )
		{
			if( mWinCraftQuestConfirm.gameObject.activeSelf == false || mWinCraftQuestConfirm.playAutomatically == false )
			{
				if( mWinCraftQuest.gameObject.activeSelf == false )
				{
					mWinCraftQuestConfirm.gameObject.SetActive( true );
					mWinCraftQuestConfirm.Play( "cmn_window_open_black" );
					mWinCraftQuestConfirm.playAutomatically = true;
					// SE
					SoundManager.Play( "srb_se_dialog_disp" );
				}
			}
		}
		else if( mWinCraftQuestConfirm.gameObject.activeSelf == true )
		{
			if( mWinCraftQuestConfirm.playAutomatically == true )
			{
				mWinCraftQuestConfirm.Play( "cmn_window_close_black" );
				mWinCraftQuestConfirm.playAutomatically = false;
				// SE
				SoundManager.Play( "srb_se_dialog_close" );
			}
			else if( mWinCraftQuestConfirm.isPlaying == false )
			{
				mWinCraftQuestConfirm.gameObject.SetActive( false );
			}
		}
		// クラフト個数選択
		if( mMode == MODE.CRAFT && mCraftChoice == true )
		{
			if( mWinCraftChoice.gameObject.activeSelf == false || mWinCraftChoice.playAutomatically == false )
			{
				mWinCraftChoice.gameObject.SetActive( true );
				mWinCraftChoice.Play( "cmn_window_open_black" );
				mWinCraftChoice.playAutomatically = true;
				// SE
				SoundManager.Play( "srb_se_dialog_disp" );

				// 作成
				makeCraftChoice();
			}
			if( mWinCraftChoice.gameObject.activeSelf == true )
			{
				// While the count-choice window is open, its gauge is refreshed on every call.
				updateCraftSoulGage( mWinCraftChoice.transform );
			}
		}
		else if( mWinCraftChoice.gameObject.activeSelf == true )
		{
			if( mWinCraftChoice.playAutomatically == true )
			{
				mWinCraftChoice.Play( "cmn_window_close_black" );
				mWinCraftChoice.playAutomatically = false;
				// SE
				SoundManager.Play( "srb_se_dialog_close" );
			}
			else if( mWinCraftChoice.isPlaying == false )
			{
				mWinCraftChoice.gameObject.SetActive( false );
			}
		}
		// 結果表示
		if( mMode == MODE.CRAFTRSLT )
		{
			// Once a staging level is chosen (mAuth3D > 0), the result window waits until
			// SceneAuth has finished loading, then is shown and filled by makeCraftResult.
			if( mGuiCraftRslt.activeSelf == false )
			{
				if( mAuth3D > 0 )
				{
					if( SceneAuth.isLoad() == false )
					{
						// 表示開始
						mGuiCraftRslt.SetActive( true );
						mGuiBg.SetActive( false );
						SceneManager.GetInstance().Fade = false;
						// 結果作成
						makeCraftResult();
						mAuthSkip = false;
					}
				}
				else if( craftData() == true && mGuiCraft.activeSelf == false && mAnmTop.gameObject.activeSelf == false && SceneManager.GetInstance().Fade == false )
				{
					// 演出レベル確定
					mAuth3D = 1;
					// The staging level is rolled from the mAuth3DList row picked by the result
					// accessory's rarity: starRare minus one, clamped to 0..4, or 0 when the model
					// is not an ItemAccessory. The four entries are cumulative percentages against
					// a roll of 0..99. With a row of 60, 30, 10, 0 and a roll of 75, the loop
					// passes 60, stops at 90 and gives level 2. If the running total never exceeds
					// the roll, the level stays 1.
					ItemAccessory acsItem = ItemUtil.GetItemModel( mCraftData.GetActionResultAccessoryId() ) as ItemAccessory;
					int acsStar = ( acsItem == null ) ? 0 : acsItem.starRare - 1;
					acsStar = Mathf.Clamp( acsStar, 0, 4 );
					int randNum = Random.Range( 0, 100 );
					int probTotal = 0;
					for( int i = 0; i < 4; ++i )
					{
						if( randNum < ( probTotal += mAuth3DList[ acsStar, i ] ) )
						{
							mAuth3D = i + 1;
							break;
						}
					}
					// 演出再生
					string authId;
					// Level 1 plays the R presentation, level 2 the SR one, and levels 3 and 4 the
					// SSR one.
					if( mAuth3D <= 1 )		authId = "AT@AT_OT_CRF_R_0001_";
					else if( mAuth3D == 2 )	authId = "AT@AT_OT_CRF_SR_0001_";
					else					authId = "AT@AT_OT_CRF_SSR_0001_";
					AuthCharaData[] charaList = new AuthCharaData[]{new AuthCharaData("CharBattle/Char/ch_9997_a", 1, "A")};
					AuthData aud = new AuthData(authId, charaList, null, null);
					SceneAuth.play(aud, true, (int)mCamCraft.depth);
					// The delay grows with the level (1, 3 or 5 seconds). It is compared below
					// with AuthManager.GetAuthTime() to show the result window while the
					// presentation is still playing.
					mAuthDelay = 1.0f;
					if(mAuth3D >= 3) {
						mAuthDelay = 5.0f;
					} else if(mAuth3D >= 2) {
						mAuthDelay = 3.0f;
					} else {
						mAuthDelay = 1.0f;
					}
					mAuthSkip = false;
					// The character's cue sheet is requested here; the voice below plays only if
					// its bundle has finished loading by then.
					AssetUtil.LoadSound( SoundManager.CharaIdToSheet( mCraftMikoId, CharController.CHAR_TYPE.HERO ), GetType(), 0 );
				}
			}
			else if( mAnmCraftRsltBack.playLoop == false )
			{
				// 演出判定
				if( mAuth3D > 0 )
				{
					// 演出終了
					if( !SceneAuth.isPlay() || mAuthSkip == true ) {
						// Once the presentation stops or is skipped, it is torn down and any
						// cut-in sound is stopped. If the result window has not yet reached 2.0
						// seconds, it is shown and jumped to that time, skipping its opening.
						SceneAuth.stop();
						SceneAuth.destory();
						mAuth3D = 0;
						mAuthDelay = -1.0f;

						// カットイン強制停止
						if( mAnmCraftRsltCutin.sourceClip != null )
						{
							SoundManager.Stop( mSndCraftRsltCutin );
						}
						mAnmCraftRsltCutin.gameObject.SetActive( false );
						mAnmCraftRsltCutin.sourceClip = null;

						// ウィンドウ表示
						if( mAnmCraftRsltBack.gameObject.activeSelf == false || mAnmCraftRsltBack.playTime < 2.0f )
						{
							mGuiCraftRsltBase.gameObject.SetActive( true );
							mAnmCraftRsltBack.gameObject.SetActive( true );
							mAnmCraftRsltBack.playTime = 2.0f;
							if( mAnmCraftRsltFront.sourceClip != null )
							{
								mAnmCraftRsltFront.gameObject.SetActive( true );
								mAnmCraftRsltFront.playTime = 2.0f;
							}
						}
					}
				}
				// ディレイ
				if( mAuthDelay > 0.0f )
				{
					// While a delay is pending, the window is shown from time 0 as soon as the
					// presentation's elapsed time reaches the delay; -1 then marks the delay as
					// spent.
					if( mAuthDelay <= AuthManager.GetAuthTime() )
					{
						// ウィンドウ表示
						mGuiCraftRsltBase.gameObject.SetActive( true );
						mAnmCraftRsltBack.gameObject.SetActive( true );
						mAnmCraftRsltBack.playTime = 0.0f;
						if( mAnmCraftRsltFront.sourceClip != null )
						{
							mAnmCraftRsltFront.gameObject.SetActive( true );
							mAnmCraftRsltFront.playTime = 0.0f;
						}
						mAuthDelay = -1.0f;
					}
				}
				else
				{
					// SE・ボイス
					if( string.IsNullOrEmpty( mAuthSE ) == false && mAnmCraftRsltBack.playTime >= 2.0f )
					{
						// After the delay, the SE plays once the window reaches 2.0 seconds and
						// the voice at 3.0. Each is cleared after one attempt, so a voice whose
						// cue sheet bundle is still loading at that moment is dropped.
						SoundManager.Play( mAuthSE );
						mAuthSE = null;
					}
					if( string.IsNullOrEmpty( mCraftVoice ) == false && mAnmCraftRsltBack.playTime >= 3.0f )
					{
						string sheet = SoundManager.CharaIdToSheet( mCraftMikoId, CharController.CHAR_TYPE.HERO );
						if( AssetUtil.IsLoadingAssetBundle( sheet ) == false )
						{
							SoundManager.LoadCueSheet( sheet );
							SoundManager.PlayVoice( sheet, mCraftVoice );
						}
						mCraftVoice = null;
					}

					// カットイン開始
					float cutPlayOut = mAnmCraftRsltBack.playOutTime - 1.0f;
					// The loop begins once the SE and voice are spent and the window reaches one
					// second before its out time. The in point is moved there so the loop repeats
					// only that last second: an out time of 6.0 loops from 5.0.
					if( mAnmCraftRsltBack.playInTime < 2.0f && mAnmCraftRsltBack.playTime >= cutPlayOut && string.IsNullOrEmpty( mAuthSE ) && string.IsNullOrEmpty( mCraftVoice ) )
					{
						mAnmCraftRsltBack.playInTime = cutPlayOut;
						mAnmCraftRsltBack.playLoop = true;
					}
				}
			}
			else
			{
				// 演出終了待ち
				if( mAuth3D > 0 && AuthManager.IsPlaying() == false ) {
					// In the looping state, a presentation still marked active is torn down once
					// AuthManager reports it has stopped.
					SceneAuth.stop();
					SceneAuth.destory();
					mAuth3D = 0;
				}
			}

			// カットイン読み込み判定
			if( string.IsNullOrEmpty( mNamCraftRsltCutin ) == false && mTexCraftRsltCutin.mainTexture == null )
			{
				// The cut-in texture is polled on each call until its asset bundle has loaded,
				// then assigned once.
				if( AssetUtil.CheckAssetBundleLoaded( mNamCraftRsltCutin ) == true )
				{
					mTexCraftRsltCutin.mainTexture = AssetUtil.GetAssetBundle( mNamCraftRsltCutin ) as Texture2D;
				}
			}
		}
		else if( mGuiCraftRslt.activeSelf == true )
		{
			// カットイン終了
			if( mAnmCraftRsltBack.playLoop == true )
			{
				// Leaving the result mode takes two steps. The first call ends the loop and starts
				// a fade; a later call, once Fade reads false, tears the window down.
				mAnmCraftRsltBack.playLoop = false;
				SceneManager.GetInstance().Fade = true;
			}
			// フェード完了
			else if( SceneManager.GetInstance().Fade == false )
			{
				// カットイン強制停止
				if( mAnmCraftRsltCutin.sourceClip != null )
				{
					SoundManager.Stop( mSndCraftRsltCutin );
				}
				// ウィンドウ終了
				mGuiCraftRslt.SetActive( false );
				// Clip references are set to null, and every in, out and current time of the three
				// animations to 0, so the next result starts from zero.
				mAnmCraftRsltFront.sourceClip = mAnmCraftRsltBack.sourceClip = mAnmCraftRsltCutin.sourceClip = null;
					   mAnmCraftRsltFront.playOutTime = mAnmCraftRsltBack.playOutTime = mAnmCraftRsltCutin.playOutTime
					 = mAnmCraftRsltFront.playInTime  = mAnmCraftRsltBack.playInTime  = mAnmCraftRsltCutin.playInTime
					 = mAnmCraftRsltFront.playTime    = mAnmCraftRsltBack.playTime    = mAnmCraftRsltCutin.playTime   = 0.0f;
				mAnmCraftRsltFront.gameObject.SetActive( false );
				mAnmCraftRsltBack.gameObject.SetActive( false );
				mAnmCraftRsltCutin.gameObject.SetActive( false );
				foreach( Transform child in mGuiCraftRsltBase)
				{
					child.gameObject.SetActive( false );
				}
				mGuiCraftRsltBase.gameObject.SetActive( false );
				mImgCraftRsltCharIn.id = 0;
				mImgCraftRsltChar.id = 0;
				mTexCraftRsltCutin.mainTexture = null;
				if( string.IsNullOrEmpty( mNamCraftRsltCutin ) == false )
				{
					// The cut-in bundle and the character cue sheet loaded for this result are
					// released.
					AssetUtil.UnloadAssetBundle( mNamCraftRsltCutin, GetType(), true );
					mNamCraftRsltCutin = null;
				}
				mAuthSE = null;
				mCraftVoice = null;
				SoundManager.UnloadCueSheet( SoundManager.CharaIdToSheet( mCraftMikoId, CharController.CHAR_TYPE.HERO ) );
			}
			// 演出終了待ち
			if( mAuth3D > 0 ) {
				// Any presentation still marked active is stopped on every call while the result
				// window remains up outside the result mode.
				SceneAuth.stop();
				SceneAuth.destory();
				mAuth3D = 0;
			}
		}

		// 式神プレゼント終了判定
		if( mMode != MODE.CRAFT && mMode != MODE.CRAFTRSLT )
		{
			// Outside both craft modes, the recipe selection, costs, sufficiency flags and
			// character id are cleared on every call.
			mCraftRecipeId = 0;
			mCraftCostGold = mCraftCostStone = 0;
			mCraftEnough = mCraftCostEnough = false;
			mCraftMikoId = 0;
		}
	}

	/// <summary>
	/// Comparison passed to List.Sort in makeRecipeList; both ids are looked up through mCraftData,
	/// and two ids without data compare equal.
	/// </summary>
	private int sortRecipe( int a, int b )
	{
		ItemAcsRecipe ra = mCraftData.GetRecipeData( a );
		ItemAcsRecipe rb = mCraftData.GetRecipeData( b );
		// Orders by the recipe's sortIndex; a recipe id with no data sorts last and is skipped
		// by the null check in the caller.
		if( ra == null || rb == null )
		{
			return ( ra == null ).CompareTo( rb == null );
		}
		return ra.sortIndex.CompareTo( rb.sortIndex );
	}

	private void makeRecipeList()
	{
		// レシピソート
		List<int> list = new List<int>( mCraftData.GetEnableRecipeList() );
		// One bar is built per enabled recipe that has data, in sortIndex order.
		list.Sort( sortRecipe );

		// itemno counts only bars actually added, so the three-digit prefix in each name equals
		// the bar's scroll position.
		int itemno = 0;
		int index = 0;
		foreach( int tid in list )
		{
			// クラフトなしはスキップ
			if( mCraftData.GetRecipeData( tid ) == null )
			{
				continue;
			}

			// インスタンス作成
			GameObject obj = UnityEngine.Object.Instantiate( mBarRecipe ) as GameObject;
			mScrRecipe.Add( obj );
			obj.name = itemno.ToString( "D3" ) + "-" + tid.ToString();

			// コンポーネント追加
			obj.AddComponent<RecipeButton>();
			obj.GetComponent<NGUIOnClick>().add( new NGUIOnClick.Callback( ClickCraftRecipe ) );

			// 表示対象判定
			if( mCraftRecipeId == tid )
			{
				// Remembers where the previously selected recipe now sits so the scroll returns to
				// it; if that recipe is absent, the scroll starts at 0.
				index = itemno;
			}
			++itemno;
		}

		// スクロールする
		mScrRecipe.SetActive( true );
		mScrRecipe.SetPositionIndex( index );
		mScrRecipe.RequestIndex = index;

		// 未選択
		mCraftRecipeId = 0;
		// The selection is cleared after scrolling. makeRecipeInfo rebuilds only when the centred
		// id differs from mCraftRecipeId, so it will rebuild for whichever bar ends up centred.
		mCraftCostGold = mCraftCostStone = 0;
		mCraftEnough = mCraftCostEnough = false;
		mCraftMikoId = 0;
		mLstCraftChoice = new List<ProtocolItemData>();
		mCraftSoul = 0;
		mCraftSoulLimit = 1;
	}
	private void makeRecipeInfo()
	{
		// 選択したレシピを取得
		GameObject recipe = mScrRecipe.GetObj( mScrRecipe.CurrentIndex );
		// The centred bar's recipe id is parsed from its name after the four-character prefix. A
		// missing bar gives 0, which the next check rejects, as it does an unchanged id.
		int tid = ( recipe == null ) ? 0 :  int.Parse( recipe.name.Substring( 4 ) );
		if( 0 < tid && mCraftRecipeId != tid )
		{
			ItemAcsRecipe data = mCraftData.GetRecipeData( tid );
			if( data != null )
			{
				// レシピ名更新
				mCraftRecipeId = tid;
				mLblCraftRecipeName.text = data.GetItemName();

				// 素材一覧削除
				List<Transform> lstRemove = new List<Transform>();
				// Children are collected into a list first and destroyed afterwards, so no destroy
				// call runs while a transform's children are being enumerated.
				foreach( Transform child in mScrCraftFront.transform )
				{
					lstRemove.Add( child );
				}
				foreach( Transform child in mScrCraftBefore.transform )
				{
					lstRemove.Add( child );
				}
				foreach( Transform child in lstRemove )
				{
					ProjectUtil.destroyObj( child.gameObject );
				}

				// 装飾一覧削除
				mScrCraftBack.Clear();
				mScrCraftBack.SetActive( false );
				mScrCraftBack.RequestIndex = -1;
				mScrCraftBack.CurrentIndex = 0;

				// 素材作成
				mCraftEnough = true;
				// materialItemIdList and materialItemNumList are read in parallel by index; ids of
				// 0 or less and ids without an item model are skipped. mCraftEnough starts true
				// and turns false when any owned count is below the required one: owning 3 of 5
				// shows "3/5" and clears it.
				for( int i = 0; i < data.materialItemIdList.Length; ++i )
				{
					int itemID = data.materialItemIdList[ i ];
					if( itemID <= 0 )
					{
						continue;
					}
					ItemModel itemModel = ItemUtil.GetItemModel( itemID );
					if( itemModel == null )
					{
						continue;
					}
					recipe = UnityEngine.Object.Instantiate( mMatCraftFront ) as GameObject;
					recipe.transform.SetParent( mScrCraftFront.transform, false );
					recipe.name = itemID.ToString();
					ItemIcon.setItemIcon( ProjectUtil.findObj( recipe.transform, "img_item" ), itemModel, null );
					int num = data.materialItemNumList[ i ];
					ProjectUtil.GetComponentFromObj<UILabel>( recipe, "item_number" ).text = num.ToString();
					ItemData currentData = DataManager.GetUserItem( itemModel.GetItemId() );
					int current = ( currentData == null ) ? 0 : currentData.num;
					ProjectUtil.GetComponentFromObj<UILabel>( recipe, "item_number_mine" ).text = current.ToString();
					// クラフト材料
					ProjectUtil.findObj( recipe.transform, "Mikocraft_itm_ material" ).gameObject.AddComponent<NGUIOnClick>().add( new NGUIOnClick.Callback( ClickMaterialItem ) );

					// クラフト効果プレビュー
					recipe = UnityEngine.Object.Instantiate( mIcnPwrup ) as GameObject;
					recipe.transform.SetParent( mScrCraftBefore.transform, false );
					recipe.name = itemID.ToString();
					ItemIcon.setItemIcon( ProjectUtil.findObj( recipe.transform, "ItemIcon" ), itemModel, null );
					ProjectUtil.GetComponentFromObj<UILabel>( recipe, "num_stack" ).text = current.ToString() + "/" + num.ToString();

					// クラフト可否判定
					if( current < num )
					{
						mCraftEnough = false;
					}
				}
				mScrCraftFront.Reset();
				mScrCraftBefore.Reset();

				// 装飾作成
				for( int i = 0; i < data.accessoryGroupList.Length; ++i )
				{
					// Each accessory group becomes a bar. Its chance comes from
					// accessoryGroupRatioList at the same index, in tenths of a percent: 125 shows
					// as "12.5%". A null or short ratio list gives "0.0%".
					int groupID = data.accessoryGroupList[ i ];
					if( groupID <= 0 )
					{
						continue;
					}
					AccessoryGroup group = mCraftData.GetAccessoryGroupByGroupId( groupID );
					if( group == null )
					{
						continue;
					}

					recipe = UnityEngine.Object.Instantiate( mMatCraftBack ) as GameObject;
					mScrCraftBack.Add( recipe );
					recipe.name = groupID.ToString();
					ItemIcon.setItemIcon( ProjectUtil.findObj( recipe.transform, "img_item" ), null, group );
					recipe.AddComponent<NGUIOnClick>().add( new NGUIOnClick.Callback( ClickAccessoryChoice ) );

					int percent = ( data.accessoryGroupRatioList == null || data.accessoryGroupRatioList.Length <= i ) ? 0 :  data.accessoryGroupRatioList[ i ];
					ProjectUtil.GetComponentFromObj<UILabel>( recipe, "num_percent" ).text = ( percent / 10 ).ToString() + "." + ( percent % 10 ).ToString() + "%";
				}
				mScrCraftBack.SetActive( true );
				mScrCraftBack.RequestIndex = ( (mScrCraftBack.GetObjNum() > 1) ? 1 : 0 );
				mScrCraftBack.SetPositionIndex( mScrCraftBack.RequestIndex );
				// The info text states how many groups were listed, using the count just built.
				ProjectUtil.GetComponentFromObj<UILabel>( mScrCraftBack.transform.parent, "txt_craftinfo" ).text = "以下の" + mScrCraftBack.GetObjNum().ToString() + "つの中から1つをクラフトします";

				// 式神作成
				if( mCraftMikoId != data.mediumId )
				{
					// The character images are updated only when the recipe's medium id differs
					// from the current one.
					mCraftMikoId = data.mediumId;
					mImgCraftChar.id = mCraftMikoId;
					mImgCraftChoice.id = mCraftMikoId;
				}

				// 選択解除
				mSelCraftAcs = 0;
				// A recipe change clears the accessory, material, chapter and quest selections.
				mSelCraftAcsStar = 0;
				mSelCraftMat = 0;
				mSelCraftMulti = false;
				mSelCraftChapter = 0;
				mSelCraftQuest = 0;

				// コスト作成
				mCraftCostGold = data.costGold;
				mCraftCostStone = data.subCostStone;
				makeCraftOk();

				// ゲージ作成
				mLstCraftChoice = new List<ProtocolItemData>();
				// The gauge starts from the recipe's soul points with no items chosen. Its limit
				// is the fourth gauge border, raised to 1 when lower, so a border of 0 becomes 1.
				mCraftSoul = mCraftData.CalcCraftSoulPoint( mCraftRecipeId, mLstCraftChoice );
				mCraftSoulLimit = mCraftData.GetGageEffectBorder()[ 3 ];
				if( mCraftSoulLimit < 1 )
				{
					mCraftSoulLimit = 1;
				}
				makeCraftSoulGage( mCraftSoul, mGuiCraft.transform, true );

				// 変化画像更新
				mImgCraftChar.face = mImgCraftChoice.face;
				// With no items chosen yet, the preview list is emptied and its "nothing" label
				// shown, matching the rebuild done for a re-request.
				mScrCraftAfter.Clear();
				mScrCraftAfter.SetActive( false );
				mScrCraftAfter.RequestIndex = -1;
				mScrCraftAfter.CurrentIndex = 0;
				ProjectUtil.findObj( mWinCraftConfirm.transform, "txt_nothing" ).gameObject.SetActive( true );
			}
		}
	}
}
