/*
 * Runs the city scene as a per-frame state machine over mStep. INIT queues asset bundles and
 * sounds; WAIT holds until loading ends and every required piece of user data is present, then
 * builds the field. LIVE runs the interactive loop; NEXT tears down once the scene object is
 * deactivated; SLEEP waits for reactivation; RECONNECT rebuilds the field for the own city or a
 * friend's city. The helper methods fill the storage, upgrade-cost and menu texts from the same
 * shared fields (mSelFacility, mFriendData, mPlacement and others) that Update changes.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

//====================================================================================================
//拠点施設
//====================================================================================================
public partial class SceneCity : AbstractScene
{
	/// <summary>
	/// Fills the storage label and gauge for mSelFacility, which must be non-null because it is
	/// dereferenced first. For example, mSelCollect 120 and max 500 give "   120/   500" and a fill
	/// of 0.24. When no row exists for the current level, max stays 0 and the gauge is drawn full.
	/// </summary>
	void setGuiBtmInfo()
	{
		ProtocolMstCityFacilityPackData csvData = GetCityFacilityData( mSelFacility.facilityId );	// 施設マスタ情報
		if ( csvData != null )
		{
			CityFacilityLevel csvLevel = csvData.csvCityFacilityLevelList.Find( dat => dat.level == mSelFacility.level );	// 施設レベル情報

			int max = 0;
			int add = 0;
			if ( csvLevel != null )
			{
				// Type 3 facilities take their capacity from effectValueA; every other type uses
				// effectValueB.
				max = ( csvData.csvCityFacilityData.facilityType == 3 ) ? csvLevel.effectValueA : csvLevel.effectValueB;
				// Extra storage is looked up by the facility's faciltyEffectA key and is shown
				// only when positive.
				if ( !mStorageFacility.TryGetValue( csvData.csvCityFacilityData.faciltyEffectA, out add ) )
				{
					add = 0;
				}
			}

			UILabel num_storage = ProjectUtil.GetComponentFromObj<UILabel>( mGuiInfoProduct, "num_storage" );
			// PadLeft(6) right-aligns each number in six characters; longer numbers are not cut.
			num_storage.text = mSelCollect.ToString().PadLeft( 6 ) + "/" + max.ToString().PadLeft( 6 );
			if ( add > 0 )
			{
				num_storage.text = num_storage.text + "+" + add.ToString();
			}
			// The max > 0 test avoids dividing by zero and shows a full gauge instead.
			ProjectUtil.GetComponentFromObj<UISprite>( mGuiInfoProduct, "gage" ).fillAmount = ( max > 0 ) ? (float)mSelCollect / max : 1f;
			if ( mBtmUpgrade )
			{
				int next = 0;
				csvLevel = csvData.csvCityFacilityLevelList.Find( dat => dat.level == mSelFacility.level + 1 );				// 次の施設レベル情報
				if ( csvLevel != null )
				{
					next = ( csvData.csvCityFacilityData.facilityType == 3 ) ? csvLevel.effectValueA : csvLevel.effectValueB;
				}
				// Reuses the text built above, including any "+add", and appends the capacity gain
				// in an NGUI colour tag. When there is no next-level row, next stays 0 and the
				// gauge below is drawn full.
				ProjectUtil.GetComponentFromObj<UILabel>( mGuiUpgradeProduct, "num_storage" ).text = num_storage.text + "(" + "[00ff00ff]+" + ( next - max ).ToString() + "[-])";
				ProjectUtil.GetComponentFromObj<UISprite>( mGuiUpgradeProduct, "gage" ).fillAmount = ( next > 0 ) ? (float)mSelCollect / next : 1f;
			}
		}
	}
	/// <summary>
	/// Shows gold cost by default and enables OK only while the caution label is empty. In stone
	/// mode on a rank upgrade with a stone price, it shows the stone cost instead, red when it
	/// exceeds owned hero stones, and enables OK regardless of the caution text.
	/// </summary>
	void setGuiLvUpCostInfo()
	{
		string cost = mUpgradeCost.ToString().PadLeft( 6 );
		bool oksw = string.IsNullOrEmpty( mGuiUpgradeCaution.text );

		if ( mUpgradeRank && mUpgradeCostone > 0 )
		{
			if ( mUpgradeStone )
			{
				cost = mUpgradeCostone.ToString().PadLeft( 6 );
				if ( mUpgradeCostone > DataManager.GetUserData().GetHeroStone() )
				{
					cost = "[ff0000ff]" + cost;
				}
				oksw = true;
			}
		}
		else
		{
			// With no stone price available, stone mode is forced off so the gold icon and the
			// gold cost are shown.
			mUpgradeStone =	false;
		}

		ProjectUtil.GetComponentFromObj<UISprite>( mGuiUpgradeOK.transform, "img_icon" ).spriteName = mUpgradeStone ? "icon_eireiseki" : "icon_gold";
		ProjectUtil.GetComponentFromObj<UILabel>( mGuiUpgradeOK.transform, "num_use" ).text = cost;
		mGuiUpgradeOK.isEnabled = oksw;
		// The "disable" overlay always mirrors the button's enabled state.
		ProjectUtil.findObj( mGuiUpgradeOK.transform, "disable" ).gameObject.SetActive( !mGuiUpgradeOK.isEnabled );
		// The gold/stone switch is usable only when a stone price exists and no tutorial is
		// running.
		mGuiUpgradeSwitch.isEnabled = ( mUpgradeRank && mUpgradeCostone > 0 ) && mTutorial == TUTORIAL.NONE;
		mGuiUpgradeItem.gameObject.SetActive( !mUpgradeStone );
		mGuiUpgradeCaution.gameObject.SetActive( !mUpgradeStone );
	}

	//----------------------------------------------------------------------------------------------------
	//内容
	//----------------------------------------------------------------------------------------------------
	public override void Update()
	{
		// Each check in a step may set wait; the step advances only on a frame where none of them
		// did.
		bool wait = false;
		switch ( mStep )
		{
		case STEP.INIT:
			{
				// Loads queue at priority 93 while the scene object is inactive; WAIT raises them
				// to 0 once the scene is shown.
				int pri = mScene.activeSelf ? 0 : 93;	// エリアはオブジェクト単位でロードするため引き上げ
				AssetUtil.LoadAssetBundles( LoadList, GetType(), pri );
				AssetUtil.LoadAssetBundleAll( "City/GUI", GetType(), pri );
				AssetUtil.LoadAssetBundleAll( "City/City_Field", GetType(), pri );
				AssetUtil.LoadAssetBundleAll( "City/City_Object", GetType(), pri );
				AssetUtil.LoadAssetBundleAll( "City/Effect", GetType(), pri );
				AssetUtil.LoadAssetBundleAll( "City/Datas", GetType(), pri );
				AssetUtil.LoadAssetBundles( getFieldSeason(), GetType(), pri );	// フィールド
				AssetUtil.LoadSound( "srb_bgm014", GetType(), pri );
				AssetUtil.LoadSound( "se_city", GetType(), pri );

				// Friend state is cleared here so that WAIT reads the friend, if any, from
				// mSceneParam.
				mFriendMode = false;
				mFriendReq = null;
				mFriendData = null;
				mFriendHero = null;
				mFriendCity.Clear();
				DataManager.ClearItemComposeShopData();
				mStep = STEP.WAIT;
			}
			break;
		case STEP.WAIT:
			{
				// Leaves the switch with mStep unchanged, so WAIT retries next frame.
				if ( !mScene.activeSelf )
				{
					break;	// フレーム毎の切り替えは危険なので有効化確認
				}

				if ( AssetUtil.IsLoadingAssetBundle( GetType() ) )
				{
					AssetUtil.ChangeLoadAssetBundlePriority( GetType(), 0 );	// アセット読込の優先度を引き上げ
					SceneManager.GetInstance().SetLoadingWindow( true );
					wait = true;
				}
				else
				{
					SceneManager.GetInstance().SetLoadingWindow( false );
				}

				// A friend passed in mSceneParam is taken once; the param is then cleared, the
				// friend city is requested, and the frame waits for that data.
				if ( mFriendData == null )
				{
					SceneCityParam param = (SceneCityParam)mSceneParam;
					if ( param != null )
					{
						mFriendData = param.friend;
						DataManager.SetFriendCityId( mFriendData.friendId );
						wait = true;
						mSceneParam = null;
					}
				}
				else if ( DataManager.GetFriendCityData() == null )
				{
					wait = true;
				}
				if ( DataManager.GetUserCityData() == null )
				{
					wait = true;
				}
				if ( DataManager.GetUserData() == null )
				{
					wait = true;
				}
				if ( DataManager.GetUserCharadata() == null )
				{
					wait = true;
				}
				if ( DataManager.GetUserDeck() == null )
				{
					wait = true;
				}
				if ( DataManager.GetItemUserParam() == null )
				{
					wait = true;
				}
				if ( DataManager.GetUserItemCommon() == null )
				{
					wait = true;
				}
				if ( DataManager.GetUserItemPromote() == null )
				{
					wait = true;
				}
				if ( DataManager.GetItemComposeShopData() == null )
				{
					wait = true;
				}
				
				if ( !wait )
				{
					getTime();
					mScene.AddComponent<RenderSettingParam>().Scene2Param();

					// initUserData fills both lists, which are then passed to initAsset to build
					// the field.
					List<UserCityArea> eria = new List<UserCityArea>();
					List<UserCityFacility> ty = new List<UserCityFacility>();
					initUserData( eria, ty );	// 拠点情報
					SoundManager.LoadCueSheet( "se_city" );// 拠点SE
					SoundManager.PlayBGM( "srb_bgm014" );//拠点BGM再生
					initAsset( eria, ty );		// アセット生成
					calcFacility();
					initDisp();					// 画面初期化
					initTutorial();

					AssetUtil.UnloadAssetBundle( (string)null, GetType(), false );

					setTutorial();
					mStep = STEP.LIVE;

					// Allows a single day-change check once LIVE becomes idle.
					mCheckChangeDay = false;
				}
			}
			break;
		case STEP.LIVE:
			{
				mCollectAllItvl -= TimeManager.DeltaTime;
				// While requests in mCmd are pending, the rest of LIVE (tutorials, menus,
				// transitions) is skipped for the frame.
				if ( mCmd.Count > 0 )
				{
					// Finished ids go into a separate list first, because removing from mCmd while
					// enumerating it would throw.
					List<int> rem = new List<int>();
					foreach ( int dat in mCmd )
					{
						if ( DataManager.GetUserCityData().isRequestActionDone( dat ) )
						{
							rem.Add( dat );
						}
					}
					foreach ( int dat in rem )
					{
						mCmd.Remove( dat );
					}
					// When the last request finishes, user data is re-read into the field and the
					// selection is refreshed.
					if ( mCmd.Count <= 0 )
					{
						List<UserCityArea> eria = new List<UserCityArea>();
						List<UserCityFacility> ty = new List<UserCityFacility>();
						initUserData( eria, ty );	// 拠点情報
						mField.updateData( eria, ty );
						mSelFacility = mField.getSelFacility();
						calcFacility();
					}
				}
				else
				{
					// チュートリアル誘導
					if ( !DataManager.GetUserData().IsFinishSingleTutorial( UserData.SingleTutorial.ST_FirstActCtRecover ) && !(CmnWindow.GetInstance().isActive()) && mFriendData==null && mGreeting && !mChar)
					{
						// The tutorial is marked finished as soon as it opens, so it fires at most
						// once; the break skips the rest of the frame.
						bool isShowTutorial = false;
						// 施設セットアップしてるか
						foreach ( UserCityFacility ty in mUserFacility )
						{
							// 訓練場設置済み?
							if ( ty.facilityId == 40011 && ty.status != 1 )
							{
								isShowTutorial = true;
								break;
							}
						}
						// 最初のチュートリアル開始
						if ( isShowTutorial )
						{
							CmnWindow.GetInstance().SetCmnWindowInfoOpen( true, CmnWindowInfoOpen.NOW_SCENE.ACTCT_RECOVER );
							DataManager.GetUserData().EndSingleTutorial( UserData.SingleTutorial.ST_FirstActCtRecover );
							break;
						}
					}
					if ( !DataManager.GetUserData().IsFinishSingleTutorial( UserData.SingleTutorial.ST_FirstCompose ) && !(CmnWindow.GetInstance().isActive()) && mFriendData==null && mGreeting && !mChar)
					{
						bool isShowTutorial = false;
						// 施設セットアップしてるか
						foreach ( UserCityFacility ty in mUserFacility )
						{
							// 錬金工房設置済み?
							if ( ty.facilityId == 40021 && ty.status != 1 )
							{
								isShowTutorial = true;
								break;
							}
						}
						// 最初のチュートリアル開始
						if ( isShowTutorial )
						{
							CmnWindow.GetInstance().SetCmnWindowInfoOpen( true, CmnWindowInfoOpen.NOW_SCENE.COMPOSE );
							DataManager.GetUserData().EndSingleTutorial( UserData.SingleTutorial.ST_FirstCompose );
							break;
						}
					}

					// mCollect holds the dataId of the facility whose output is being collected;
					// it is reset to 0 whether or not anything was gained.
					if ( mCollect > 0 )
					{
						UserCityFacility city = getUserFacility( mCollect );
						int collect = ( city == null ) ? 0 : mField.collectResult( city );

						if ( collect > 0 )
						{
							// 取得アニメ
							if ( mCoinget.ContainsKey( city.dataId ) )
							{
								ProjectUtil.destroyObj( mCoinget[city.dataId] );
								mCoinget[city.dataId] = null;
								mCoinget.Remove( city.dataId );
							}
							GameObject obj = GameObject.Instantiate( mAnimCoinget );
							obj.transform.SetParent( mGuiIcon, false );
							ProjectUtil.findComponent<UILabel>( obj.transform ).text = "+" + collect.ToString();
							ProjectUtil.findComponent<Animation>( obj.transform ).Play();
							mCoinget.Add( city.dataId, obj );
						}
						mCollect = 0;
					}
					// A value below -1 means a break request is waiting for its result; it is
					// handled only after DataManager finishes updating.
					if ( mItemBreak < -1 && !DataManager.IsUpdating() )
					{
						// The gain is the owned count before and after setItemWorks refreshes the
						// label; for example, 12 then 15 reports 3. int.Parse throws if the label
						// is not numeric.
						int num = int.Parse( ProjectUtil.GetComponentFromObj<UILabel>( mGuiItemWorks, "num_itemown" ).text );
						setItemWorks();
						num = int.Parse( ProjectUtil.GetComponentFromObj<UILabel>( mGuiItemWorks, "num_itemown" ).text ) - num;
						ItemModel im = ItemUtil.GetItemModel( 20013 );
						string txt = "アイテムを分解して\n";
						if ( im != null )
						{
							txt += im.GetItemName() + "を";
						}
						txt += num.ToString() + "個獲得しました";
						CmnWindow.GetInstance().SetWindowContents( true, "アイテム分解", txt, CmnWindow.BUTTON_TYPE.BUTTON_TYPE_OK, true );
						// -1 hands the open result dialog to the close branch below.
						mItemBreak = -1;
					}

					// 戻るボタン対応
					if ( mAreaInfo != 0 )
					{
						if ( !(CmnWindow.GetInstance().isActive()) || CmnWindow.GetInstance().BtnOK )
						{
							if ( mAreaInfo > 0 )
							{
								mField.openArea( mAreaInfo );
							}
							mAreaInfo = 0;
							CmnWindow.GetInstance().SetWindowContents( false, "null_title", "null_text", CmnWindow.BUTTON_TYPE.BUTTON_TYPE_YES_NO, true );
						}
					}
					else if ( mCompInfo > 0 )
					{
						if ( !( CmnWindow.GetInstance().isActive() ) || CmnWindow.GetInstance().BtnOK )
						{
							mCompInfo = 0;
							CmnWindow.GetInstance().SetWindowContents( false, "null_title", "null_text", CmnWindow.BUTTON_TYPE.BUTTON_TYPE_YES_NO, true );
						}
					}
					else if ( mItemWorks < 0 )
					{
						if ( !( CmnWindow.GetInstance().isActive() ) || CmnWindow.GetInstance().BtnOK )
						{
							mItemWorks = 0;
							CmnWindow.GetInstance().SetWindowContents( false, "null_title", "null_text", CmnWindow.BUTTON_TYPE.BUTTON_TYPE_YES_NO, true );
						}
					}
					else if ( mItemBreak == -1 )
					{
						if ( !( CmnWindow.GetInstance().isActive() ) || CmnWindow.GetInstance().BtnOK )
						{
							mItemBreak = 0;
							CmnWindow.GetInstance().SetWindowContents( false, "null_title", "null_text", CmnWindow.BUTTON_TYPE.BUTTON_TYPE_YES_NO, true );
						}
					}
					else if ( mTutorial == TUTORIAL.NONE )
					{
						if ( CmnMenu.GetInstance().getReturn() )
						{
							ClickReturn();
						}
						// Return goes back one level (PARAM) while any bottom panel, placement or
						// friend visit is open; otherwise it returns to the list.
						CmnMenu.GetInstance().setRetType( (mPlacement > 0 || mBtmStorage || mBtmInfo || mBtmUpgrade || mBtmComplete || mBtmCreate || ( mFriendData != null )) ? CmnMenu.RETURN.PARAM : CmnMenu.RETURN.LIST );
						

						// During collect-all and the modal modes the global menu is kept closed;
						// otherwise opening the menu deselects the facility, so the two never
						// coexist.
						if ( mCollectAll != null )
						{
							CmnMenu.GetInstance().cancelMenu();
							mField.cancelFacility();
						}
						else if ( mPlacement > 0 || (mFriendMode && mFriendData==null ) || mItemWorks > 0 || mEffect || mBtmStorage || mBtmInfo || mBtmUpgrade || mBtmComplete || mBtmCreate )
						{
							CmnMenu.GetInstance().cancelMenu();
						}
						else
						{
							if ( CmnMenu.GetInstance().isMenu() )
							{
								mField.cancelFacility();
							}
						}
					}
					else
					{
						// Inside a tutorial, return is turned off and getReturn is still called to
						// consume any press.
						CmnMenu.GetInstance().setRetType( CmnMenu.RETURN.OFF );
						CmnMenu.GetInstance().cancelMenu();
						CmnMenu.GetInstance().getReturn();
					}
					setTitle();

					// A menu choice is latched only when none is already pending.
					if ( mNext == CmnMenu.MENU.NONE )
					{
						mNext = CmnMenu.GetInstance().getMenu();
						if ( mNext == CmnMenu.MENU.CITY )
						{
							mFriendMode = false;
						}
					}
					// Choosing CITY while visiting a friend goes back to the own city through a
					// faded RECONNECT; in the own city it only closes the menu.
					if ( mNext == CmnMenu.MENU.CITY )
					{
						mNext = CmnMenu.MENU.NONE;
						CmnMenu.GetInstance().cancelMenu();
						if ( mFriendData != null )
						{
							mFriendData = null;
							mFriendHero = null;
							mFriendCity.Clear();
							mSceneParam = null;
							mStep = STEP.RECONNECT;
							mGuiCamera.enabled = false;
							SceneManager.GetInstance().Fade = true;
							mField.setBlur( true );
							break;
						}
					}
					// mGoHome turns into a HOME transition once no tutorial or window blocks it,
					// unless TITLE is already chosen.
					if ( mTutorial == TUTORIAL.NONE && mGoHome && !(CmnWindow.GetInstance().isActive()) && mNext != CmnMenu.MENU.TITLE )
					{
						mNext = CmnMenu.MENU.HOME;
					}

					// Leaving restores the render settings and moves to NEXT; total hero power is
					// updated only when leaving the own city.
					if ( !mScene.activeSelf || mNext != CmnMenu.MENU.NONE )
					{
						mScene.GetComponent<RenderSettingParam>().Param2Scene();
						if ( mFriendData == null )
						{
							DataManager.SetTotalHeroPower( true );
						}
						IsEnd( true );
						mGuiCamera.enabled = false;
						mField.setBlur( true );
						mStep = STEP.NEXT;
						mGoHome = false;
					}
					else
					{
						// A pending friend visit swaps mFriendReq into mFriendData and rebuilds
						// the field through RECONNECT behind a fade.
						if ( mFriendReq != null )
						{
							mFriendData = mFriendReq;
							mFriendHero = null;
							mFriendCity.Clear();
							mSceneParam = null;
							mFriendReq = null;
							DataManager.SetFriendCityId( mFriendData.friendId );
							mStep = STEP.RECONNECT;
							mGuiCamera.enabled = false;
							mField.setBlur( true );
							SceneManager.GetInstance().Fade = true;
							break;
						}

						updateFriend();
						getTime();
						mField.setRender( mHour );
						updateTutorial();
						// The same condition is recomputed below as blur, after the updates that
						// may change these fields.
						bool select = mPlacement > 0 || ( mFriendMode && mFriendData == null ) || mItemWorks > 0 || cutIn();
						mField.setBlur( select );
						mField.ProjectUpdate();
						calcFacility();
						updatePlacement();
						updateSelFacility();
						updateProduct();
						// Placement mode closes every bottom panel; outside placement the category
						// filter is cleared.
						if ( mPlacement > 0 )
						{
							mArrange = 0;
							mBtmInfo = false;
							mBtmUpgrade = false;
							mBtmUpgradeBuyStone = 0;
							mBtmStorage = false;
							mBtmComplete = false;
							mBtmCreate = false;
						}
						else
						{
							mCategory = CATEGORY.NONE;
						}
						// Picking up a facility that cannot move shows a warning and drops the
						// hold at once.
						if ( mField.isHold() && !mField.isValidSelMove() )
						{
							setWarning( "この施設は移動不可です" );
							mField.clrHold();
						}
						// mArrangeID keeps the last movable selection; losing it negates the id
						// (57 becomes -57), and it is negated only while positive.
						if ( mSelFacility != null && mField.isValidSelMove() )
						{
							mArrangeID = mSelFacility.dataId;
						}
						else
						{
							if ( mArrangeID > 0 )
							{
								mArrangeID = -mArrangeID;
							}
						}
						checkArea();
						checkLvUp();
						updateMaterial();
						updateDisp();
						checkFacilityStat();
						bool blur = mPlacement > 0 || ( mFriendMode && mFriendData == null ) || mItemWorks > 0 || cutIn();
						CmnMenu.GetInstance().setBlur( blur );
						mGuiCamera.enabled = !blur && !(SceneManager.GetInstance().Fade) && mCollectAll == null;

						// Runs once per entry into LIVE, and only when nothing is pending, blurred
						// or open.
						if ( !mCheckChangeDay && !blur && mTutorial == TUTORIAL.NONE && !mGoHome && mCmd.Count == 0 && mCollect == 0 && mCollectAll == null && !( CmnWindow.GetInstance().isActive() ) && !mChar )
						{
							NetworkManager.GetInstance().CheckChangeDay();
							mCheckChangeDay = true;
						}

						if ( mChar )
						{
							// Once the character is shown and its background bundle has loaded (or
							// none is needed), the out times are set and the texture is applied.
							if ( mAnmChar.playOutTime < 0.5f && mCharChar.isDisp() )
							{
								if ( string.IsNullOrEmpty( mCharBgName ) || AssetUtil.CheckAssetBundleLoaded( mCharBgName ) )
								{
									mAnmChar.playOutTime = 1f;
									mAnmCharBg.playOutTime = mAnmCharBg.duration;
									if ( !string.IsNullOrEmpty( mCharBgName ) )
									{
										mCharBg.mainTexture = AssetUtil.GetAssetBundle( mCharBgName ) as Texture;
									}
								}
							}
						}
						else if ( mAnmChar.gameObject.activeSelf )
						{
							// After mChar is cleared, the panel stays until its animation ends,
							// then it is hidden and its background bundle unloaded.
							if ( !mAnmChar.IsPlaying() )
							{
								mAnmChar.gameObject.SetActive( false );
								mCharBg.mainTexture = null;
								mCharLocation.text = null;
								mCharSerif.text = null;
								if ( !string.IsNullOrEmpty( mCharBgName ) )
								{
									AssetUtil.UnloadAssetBundle( mCharBgName, GetType(), true );
								}
								mCharBgName = null;
								mCharChar.id = 0;
							}
						}
						else
						{
							// Pops a character only when idle in the own city. The order sets
							// priority: the one-time greeting, then new facility during placement,
							// new area, Relics, Luce, Renato and Miranda.
							if ( mTutorial == TUTORIAL.NONE && !mGoHome && mCmd.Count == 0 && mCollect == 0 && mCollectAll == null && !( CmnWindow.GetInstance().isActive() ) && mFriendData == null )
							{
								List<CityCharData.CharSerif> serif = null;
								AEAuth3.SourceClip charclip = mClipCharRight;
								string title = "マールコット";
								string voice = null;

								if ( !mGreeting )
								{
									mGreeting = true;
									mCharBgName = "bg_marlcot_normal";
									serif = new List<CityCharData.CharSerif>( mCharData.charSerifGreeting );
								}
								else if( mNewFacility && mPlacement > 0 )
								{
									mNewFacility = false;
									charclip = mClipCharInfo;
									// An empty name means no background is loaded for this line.
									mCharBgName = string.Empty;
									serif = new List<CityCharData.CharSerif>( mCharData.charSerifFacility );
								}
								else if ( mNewArea )
								{
									mNewArea = false;
									charclip = mClipCharInfo;
									mCharBgName = string.Empty;
									serif = new List<CityCharData.CharSerif>( mCharData.charSerifArea );
								}
								else if ( mCharRelics )
								{
									mCharBgName = "bg_forest_gate";
									serif = new List<CityCharData.CharSerif>( mCharData.charSerifLimit );
									title = "レリクスの森";
								}
								else if ( mCharLuce )
								{
									mCharBgName = "bg_marlcot_normal";
									serif = new List<CityCharData.CharSerif>( mCharData.charSerifLuce );
									// Each threshold adds the lines for one tutorial stage,
									// highest first. For example, TutorialNo TD_1stMikoOpenEnd adds
									// charSerifLuce5 and nothing else.
									if ( DataManager.GetUserData().TutorialNo >= UserData.TutorialData.TD_2ndMikoOpen )
									{
										serif.AddRange( mCharData.charSerifLuce7 );
									}
									else if ( DataManager.GetUserData().TutorialNo >= UserData.TutorialData.TD_HardQuestOpen )
									{
										serif.AddRange( mCharData.charSerifLuce6 );
									}
									else if ( DataManager.GetUserData().TutorialNo >= UserData.TutorialData.TD_1stMikoOpen )
									{
										serif.AddRange( mCharData.charSerifLuce5 );
									}
									else if ( DataManager.GetUserData().TutorialNo >= UserData.TutorialData.TD_MultiQuestOpen )
									{
										serif.AddRange( mCharData.charSerifLuce4 );
									}
									else if ( DataManager.GetUserData().TutorialNo >= UserData.TutorialData.TD_SubQuestOpen )
									{
										serif.AddRange( mCharData.charSerifLuce3 );
									}
									else if ( DataManager.GetUserData().TutorialNo >= UserData.TutorialData.TD_CityOpen )
									{
										serif.AddRange( mCharData.charSerifLuce2 );
									}
									title = "木漏れ日の菜園";
									voice = "srb_se_miko_call";
								}
								else if ( mCharRenato )
								{
									charclip = mClipCharLeft;
									mCharBgName = "bg_marlcotoffice";
									serif = new List<CityCharData.CharSerif>( mCharData.charSerifRenato );
									title = "自警団詰め所";
									voice = "srb_se_renato_call";
								}
								else if ( mCharMiranda )
								{
									charclip = mClipCharLeft;
									mCharBgName = "bg_bar_normal";
									serif = new List<CityCharData.CharSerif>( mCharData.charSerifMiranda );
									title = "バル・ミランダ";
									voice = "srb_se_miranda_call";
								}

								if ( serif != null )
								{
									// Random.Range with int bounds excludes the max, giving an
									// index from 0 to Count-1; an empty list yields a default
									// line.
									CityCharData.CharSerif one = ( serif.Count > 0 ) ? serif[UnityEngine.Random.Range( 0, serif.Count )] : new CityCharData.CharSerif();

									mChar = true;
									mAnmChar.gameObject.SetActive( true );
									mAnmChar.sourceClip = charclip;
									mAnmChar.playOutTime = 0f;
									mAnmChar.playTime = 0f;
									mAnmCharBg.playOutTime = 0f;
									mAnmCharBg.playTime = 0f;

									mCharChar.tex = one.chara;
									mCharLocation.text = title;
									mCharSerif.text = one.serif;
									// The speech label is mirrored horizontally for any clip other
									// than the right-side one.
									mCharSerif.transform.localScale = new Vector3( ( charclip == mClipCharRight ) ? 1f : -1f, 1f, 1f );
									mCharBg.mainTexture = null;
									if ( !string.IsNullOrEmpty( mCharBgName ) )
									{
										AssetUtil.LoadAssetBundle( "Textures/Scenario/Bg/" + mCharBgName, GetType(), 0 );
									}
									if ( !string.IsNullOrEmpty( voice ) )
									{
										SoundManager.Play( voice, false, null, false );
									}
								}
							}
						}
						// These triggers are cleared on every LIVE frame that reaches here, so
						// they only take effect on a frame where they were set. mGreeting and
						// mNewFacility are not cleared here.
						mCharLuce = mCharRenato = mCharMiranda = mCharRelics = mNewArea = false;
					}
				}
			}
			break;
		case STEP.NEXT:
			{
				// Teardown waits until the scene object has been deactivated, then destroys the
				// friend-list objects and unloads city SE.
				if ( !mScene.activeSelf )
				{
					initDisp();	// 画面初期化
					clrImgFacility();	// 設置用テクスチャのリセット
					mField.unloadFacility();	// 拠点の品破棄
					foreach ( FriendList dat in mFriendList )
					{
						ProjectUtil.destroyObj( dat.obj.gameObject );
						dat.obj = null;
					}
					mFriendList.Clear();
					mFriendList = new List<FriendList>();

					SoundManager.UnloadCueSheet( "se_city" );	// 拠点SE
					mStep = STEP.SLEEP;
				}
			}
			break;
		case STEP.SLEEP:
			{
				// On reactivation, menu state is reset, a fade starts and any friend in
				// mSceneParam is taken, as in WAIT, before moving to RECONNECT.
				if ( mScene.activeSelf )
				{
					mNext = CmnMenu.MENU.NONE;
					mNextSceneParam = null;
					IsEnd( false );
					getTime();
					initDisp();	// 画面初期化
					mStep = STEP.RECONNECT;
					SceneManager.GetInstance().Fade = true;

					SoundManager.LoadCueSheet( "se_city" );	// 拠点SE
					SoundManager.PlayBGM( "srb_bgm014" );//拠点BGM再生

					mFriendMode = false;
					mFriendReq = null;
					mFriendData = null;
					mFriendHero = null;
					mFriendCity.Clear();
					SceneCityParam param = (SceneCityParam)mSceneParam;
					if ( param != null )
					{
						mFriendData = param.friend;
						DataManager.SetFriendCityId( mFriendData.friendId );
						mSceneParam = null;
					}

					DataManager.ClearItemComposeShopData();
				}
			}
			break;
		case STEP.RECONNECT:
			{
				// Waits for the friend city data when visiting, for own city and compose shop
				// data, and while SceneManager reports Fade.
				if ( mFriendData != null && DataManager.GetFriendCityData() == null )
				{
					wait = true;
				}
				if ( DataManager.GetUserCityData() == null )
				{
					wait = true;
				}
				if ( DataManager.GetItemComposeShopData() == null )
				{
					wait = true;
				}
				if ( SceneManager.GetInstance().Fade )
				{
					wait = true;
				}
				if ( !wait )
				{
					initDisp();	// 画面初期化
					mField.unloadFacility();	// 拠点の品破棄

					List<UserCityArea> eria = new List<UserCityArea>();
					List<UserCityFacility> ty = new List<UserCityFacility>();
					initUserData( eria, ty );	// 拠点情報
					// The last argument tells the field whether it is showing a friend's city.
					mField.reinitData( eria, ty, mFriendData != null );
					calcFacility();
					setTutorial();

					mGuiCamera.enabled = true;
					mStep = STEP.LIVE;
					mCheckChangeDay = false;

					SceneManager.GetInstance().Fade = false;
				}
			}
			break;
		}
	}
	//----------------------------------------------------------------------------------------------------
	//メニュー表示
	//----------------------------------------------------------------------------------------------------
	void setTitle()
	{
		// The title is fixed; the info text is chosen by priority: friend visit, friend choice,
		// placement, item works, then the selected facility.
		string title = "マールコット";
		string info = "施設を選択してください";
		if ( mFriendData != null )
		{
			info = mFriendData.userName + "の";
			info += ( mSelFacility == null ) ? "マールコットです" : "施設情報が見れます";
		}
		else if ( mFriendMode )
		{
			info = "訪問したいフレンドを選択してください";
		}
		else if ( mPlacement > 0 )
		{
			info = "配置する施設を選択してください";
		}
		else if ( mItemWorks > 0 )
		{
			// The item-works text follows the break/compose toggle.
			info = mTglItemBreak.get() ? "分解できます" : "錬成できます";
		}
		else if ( mSelFacility != null )
		{
			info = mField.isHold() ? "施設の配置場所を決めてください" : "施設に関する操作が行えます";
		}
		CmnMenu.GetInstance().setTitle( title );
		CmnMenu.GetInstance().setInfo( info );
	}
}
