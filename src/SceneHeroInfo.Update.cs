/*
 * Runs the hero info screen as a state machine on mStep, taking at most one step change per call.
 * INIT queues the bundles and sounds. WAIT holds until the scene object is active, those loads are
 * done and the needed user and quest data exist, then builds the display and drops to SLEEP. SLEEP
 * waits for the scene to be activated, copies the SceneHeroInfoParam flags into fields and enters
 * LIVE. In LIVE, a short sequence on mInfoType (NONE, then VOICE, then RICH) prepares the hero.
 * After that, each call eases the camera and model, loads the model lazily and syncs panels,
 * dialog animations and buttons to the flags that click handlers set. Leaving goes through mEnd,
 * which fades out, tears the hero down and returns to SLEEP.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public partial class SceneHeroInfo : AbstractScene
{
	public override void Update()
	{
		// Collects reasons to hold back. In WAIT it delays initialization to a later call; in LIVE
		// it is reused to choose between the blur overlay and the main camera.
		bool isDlWait = false;

		switch ( mStep )
		{
		case STEP.INIT:
			{
				// The same value goes to all three loads below: 90 while the scene object is still
				// hidden, 0 if it is already active. WAIT switches the loads tagged with this type
				// to 0 once the scene is shown.
				int wait = mScene.activeSelf ? 0 : 90;
				// Every load is tagged with GetType(), so later calls can check and release them
				// as a group through IsLoadingAssetBundle and UnloadAssetBundle.
				AssetUtil.LoadAssetBundles( LoadList, GetType(), wait );
				AssetUtil.LoadAssetBundleAll( "HeroSpirit/GUI/SourceClip", GetType(), wait );
				AssetUtil.LoadSound( "se_selector", GetType(), wait );

				mStep = STEP.WAIT;
			}
			break;
		case STEP.WAIT:
			{
				// While the scene object is inactive WAIT does nothing, and the queued loads keep
				// the value chosen in INIT.
				if ( !mScene.activeSelf )
				{
					break;
				}

				// A fade is requested on every waiting call, unless the parameter asks for no
				// fade. With no parameter at all, the fade is always requested.
				if ( mSceneParam == null || !( ( mSceneParam as SceneHeroInfoParam ).isNoFade ) )
				{
					SceneManager.GetInstance().Fade = true;
				}

				// While any bundle of this type is still loading, its priority is switched to 0
				// and initialization is held.
				if ( AssetUtil.IsLoadingAssetBundle( GetType() ) )
				{
					AssetUtil.ChangeLoadAssetBundlePriority( GetType(), 0 );
					isDlWait = true;
				}

				// The user and item tables are only required outside memories mode; quest data is
				// required in both modes.
				if ( !DataManager.GetCloseModeState().IsOpenMemories() )
				{
					if ( DataManager.GetUserData() == null )
					{
						isDlWait = true;
					}
					if ( DataManager.GetItemUserParam() == null )
					{
						isDlWait = true;
					}
					if ( DataManager.GetUserItemCommon() == null )
					{
						isDlWait = true;
					}
					if ( DataManager.GetUserItemPromote() == null )
					{
						isDlWait = true;
					}
					if ( DataManager.GetUserItemAccessory() == null )
					{
						isDlWait = true;
					}
				}
				if ( DataManager.GetAllQuestData() == null )
				{
					isDlWait = true;
				}

				// Leaving mStep at WAIT makes every check above run again on the next call.
				if ( isDlWait )
				{
					break;
				}


				// These setup calls run once, after bundles and data are in place, because they
				// read from them.
				initAsset();
				initDisp();
				initTutorial();

				AssetUtil.UnloadAssetBundle( null, GetType(), false );

				// Drops to SLEEP rather than LIVE, with the camera and hero root off. The scene is
				// active at this point, so SLEEP reads the parameter and enters LIVE on the next
				// call.
				mStep = STEP.SLEEP;
				mCamera.enabled = false;
				mHeroInfo.SetActive( false );
			}
			break;
		case STEP.LIVE:
			{
				// First-visit help windows share these conditions: awake mode, no capture,
				// tutorial at or past TD_5thScenario, that single tutorial unfinished, and
				// btnOk(). The window is opened and the tutorial is marked done in the same call,
				// so it appears once. btnOk() is evaluated again for each block below, so whether
				// a later block also fires in the same call depends on what it returns after an
				// earlier window opens.
				if ( mIsWakeup && mIsCapture <= 0 && DataManager.GetUserData().TutorialNo >= UserData.TutorialData.TD_5thScenario
						&& !DataManager.GetUserData().IsFinishSingleTutorial( UserData.SingleTutorial.ST_FirstHeroGrowth ) && btnOk() )
				{
					CmnWindow.GetInstance().SetCmnWindowInfoOpen( true, CmnWindowInfoOpen.NOW_SCENE.GROWTH );
					DataManager.GetUserData().EndSingleTutorial( UserData.SingleTutorial.ST_FirstHeroGrowth );
				}

				if ( mIsWakeup && mIsCapture <= 0 && DataManager.GetUserData().TutorialNo >= UserData.TutorialData.TD_5thScenario
						&& !DataManager.GetUserData().IsFinishSingleTutorial( UserData.SingleTutorial.ST_FirstHeroSkillLevelUp ) && btnOk() )
				{
					CmnWindow.GetInstance().SetCmnWindowInfoOpen( true, CmnWindowInfoOpen.NOW_SCENE.HERO_SKILL_LEVEL_UP );
					DataManager.GetUserData().EndSingleTutorial( UserData.SingleTutorial.ST_FirstHeroSkillLevelUp );
				}

				// Also needs loaded hero data with promoteNum of at least 4. A hero with
				// promoteNum 3 skips this window.
				if ( mIsWakeup && mIsCapture <= 0 && DataManager.GetUserData().TutorialNo >= UserData.TutorialData.TD_5thScenario
						&& !DataManager.GetUserData().IsFinishSingleTutorial( UserData.SingleTutorial.ST_FirstHeroPromoteExtra ) && btnOk()
						&& mInfoData != null && mInfoData.userData.promoteNum >= 4 )
				{
					CmnWindow.GetInstance().SetCmnWindowInfoOpen( true, CmnWindowInfoOpen.NOW_SCENE.HERO_PROMOTE_EXTRA );
					DataManager.GetUserData().EndSingleTutorial( UserData.SingleTutorial.ST_FirstHeroPromoteExtra );
				}

				// This help window depends on color-change mode instead of awake mode, and is
				// never shown in memories mode.
				if ( !DataManager.GetCloseModeState().IsOpenMemories() && mIsColchg && mIsCapture <= 0 && DataManager.GetUserData().TutorialNo >= UserData.TutorialData.TD_5thScenario
						&& !DataManager.GetUserData().IsFinishSingleTutorial( UserData.SingleTutorial.ST_FirstHeroColchg ) && btnOk() )
				{
					CmnWindow.GetInstance().SetCmnWindowInfoOpen( true, CmnWindowInfoOpen.NOW_SCENE.HERO_COLOR_VARIATIONS );
					DataManager.GetUserData().EndSingleTutorial( UserData.SingleTutorial.ST_FirstHeroColchg );
				}

				// Applies a tab switch requested by a handler, but only once the first sequence
				// has left NONE. It clears every transient dialog flag so no window from the old
				// tab stays open. mInfoReq is cleared just below in any case, so a request made
				// while mInfoType is NONE is dropped.
				if ( mInfoReq != TYPE.NONE && mInfoType != TYPE.NONE )
				{
					mInfoType  = mInfoReq;
					mInfoStat  = false;

					mInfoSkill  = null;
					mInfoAcsInfo  = null;

					mInfoMotion  = false;
					mInfoVoice  = false;

					mInfoPromote  = false;
					mInfoPromoteStone  = false;
					mInfoPromoteBuy  = 0;
					mInfoPromoteAll  = 0;
					mInfoPromoteEx  = 0;
					mInfoItem  = false;

					mGrowthConfirm  = false;

					// Exactly one tab button is set when the new type is one of these seven; for
					// any other type, such as ACCESSORY, all seven are cleared.
					mHeroInfoBtnStat.set( mInfoType == TYPE.STATUS );
					mHeroInfoBtnProf.set( mInfoType == TYPE.PROFILE );
					mHeroInfoBtnChar.set( mInfoType == TYPE.CHARA );
					mHeroInfoBtnAwake.set( mInfoType == TYPE.AWAKE );
					mHeroInfoBtnLvup.set( mInfoType == TYPE.LVUP );
					mHeroInfoBtnSklup.set( mInfoType == TYPE.SKLUP );
					mHeroInfoBtnLimit.set( mInfoType == TYPE.LIMIT );


					// Level-up and limit tabs open the growth list directly. The skill tab sets
					// mSklup to -1, while a full reset sets it to 0.
					if ( mInfoType == TYPE.LVUP || mInfoType == TYPE.LIMIT )
					{
						mGrowthList = true;
					}

					if ( mInfoType == TYPE.SKLUP )
					{
						mSklup = -1;
					}

					if ( mInfoType == TYPE.CHARA )
					{
						mInfoViewUp  = false;
						// Entering the CHARA tab restarts the zoom: fully zoomed while the
						// greeting (mHello) runs, otherwise fully out.
						mInfoViewRate  = mHello ? 1f : 0f;
					}

					mInfoAccessory  = 0;
					mInfoAcsSel  = null;
					mInfoAcsAll  = false;
					// A chained assignment clears all these accessory dialog flags at once; the
					// next statement zeroes the related counters the same way.
					mInfoAcsOverConfirm  = mInfoAcsOverStone  = mInfoAcsReOk  = mInfoAcsOver
						= mInfoAcsEquipConfirm  = mInfoAcsEquip  = mInfoAcsRmvConfirm  = mInfoAcsReplaceStone  = mInfoAcsRmvStone  = mInfoAcsRemoval
						= mInfoAcsRelease  = false;
					mInfoAcsReplace  = mInfoAcsReplaceConfirm  = mInfoAcsReplaceBuy  = mInfoAcsReplaceItm
						= mInfoAcsReplaceCost  = mInfoAcsReplaceOwn  = mInfoAcsRmvBuy  = mInfoAcsReItm  = mInfoAcsReCost  = mInfoAcsReOwn
						= mInfoAcsOverItm  = mInfoAcsOverCost  = mInfoAcsOverOwn
						= mInfoAcsReq  = mInfoAcsChg  = 0;

					mInfoColchgResult  = mInfoColchgConfirm  = false;
					mColchgBuy  = 0;

					mMenu  = false;
				}

				// Peep and hidden-button modes only last while the CHARA tab is shown.
				if ( mInfoType != TYPE.CHARA )
				{
					mInfoPeep  = mInfoInvis  = false;
				}

				mInfoReq  = TYPE.NONE;

				// A close request from the shared menu is handled like the return button.
				if ( CmnMenu.GetInstance().getInfoClose() )
				{
					ClickReturnSub(true);
				}

				// From here on, isDlWait means "blur the view". That happens when the tutorial is
				// at MAX, a character jump is pending, no tab is set yet, or the exit sequence has
				// started. Reaching MAX also sets isTutorialEnd on the parameter so it can be read
				// from the parameter object.
				if ( mTutorial == TUTORIAL.MAX )
				{
					isDlWait = true;
					if ( mSceneParam != null )
					{
						SceneHeroInfoParam param = mSceneParam as SceneHeroInfoParam;
						param.isTutorialEnd = true;
					}
				}

				if ( mSceneParam != null )
				{
					SceneHeroInfoParam param = mSceneParam as SceneHeroInfoParam;
					// jumpChara is reset to -1 in SLEEP, so any value of 0 or more was set after
					// entry and means a jump is pending.
					if ( param.jumpChara >= 0 )
					{
						isDlWait = true;
					}
				}

				if ( mInfoType == TYPE.NONE || mEnd > 0 )
				{
					isDlWait = true;
				}


				// The inner assignment sets the blur first, so exactly one of blur and main camera
				// is enabled.
				mCamera.enabled = !( mBlur.enabled = isDlWait );


				// Exit sequence on mEnd. At 1 it requests a fade and moves to 2. At 2 it waits
				// until Fade reads false, then moves to 3. At 3 the teardown below runs in the
				// same call. A deactivated scene or missing hero data skips the fade and tears
				// down at once.
				if ( !mScene.activeSelf  ||  mEnd > 0  ||  mInfoData == null )
				{
					if ( mEnd == 1 )
					{
						SceneManager.GetInstance().Fade = true;
						mEnd++;
					}
					else if ( mEnd == 2 )
					{
						if ( !SceneManager.GetInstance().Fade )
						{
							mEnd++;
						}
					}

					if ( !mScene.activeSelf  ||  mEnd > 2  ||  mInfoData == null )
					{
						// Gives the scene's render settings back through the RenderSettingParam on
						// the scene root.
						mScene.GetComponent<RenderSettingParam>().Param2Scene();

						SoundManager.UnloadCueSheet( "se_selector" );

						if ( !DataManager.GetCloseModeState().IsOpenMemories() )
						{
							DataManager.SetTotalHeroPower( false );
						}

						// With mInfoData cleared, the check at the hero data branch takes the
						// release branch later in this same call. That branch frees the model,
						// voice and options and resets mEnd, even though mStep is already SLEEP.
						mInfoData  = null;

						mStep = STEP.SLEEP;
						mCamera.enabled = false;
						mHeroInfo.SetActive( false );
						SceneManager.GetInstance().Fade = false;
					}
				}


				// Everything in this branch runs only while hero data is loaded.
				if ( mInfoData != null )
				{
					updateTutorial();

					// NONE marks the first LIVE call for a hero. It resets the view, promotion,
					// growth, accessory and color-change state, then hands over to VOICE. Because
					// of that, the panel appears at the earliest on the third call.
					if ( mInfoType == TYPE.NONE )
					{
						if ( mRenderSetting != null )
						{
							mRenderSetting.Param2Scene();
						}

						// Uses the NGUI fall-through target, so input that hits no widget goes to
						// the hero info root.
						UICamera.fallThrough  = mHeroInfo;

						mModelNeckPos  = 0f;

						mInfoType = TYPE.VOICE;
						mInfoReq  = TYPE.NONE;
						mInfoStat  = false;

						mInfoSkill  = null;
						mInfoAcsInfo  = null;

						mInfoMotion  = mInfoVoice  = false;


						// Preselects the first motion button and the first voice button.
						setInfoMotion( ProjectUtil.findObj( mHeroInfoCharaMotion.transform, "Btn_select01" ) );
						setInfoVoice( ProjectUtil.findObj( ProjectUtil.findObj( mHeroInfoCharaVoice.transform, "HeroInfo_Btn_Select01" ), "Btn_select_l" ) );

						// mHello (the greeting) is on except in capture. It drives the zoom
						// target, the greeting motion and the profile voice.
						mHello  = mIsCapture <= 0;

						mInfoViewUp  = false;
						mInfoViewRate  = mHello ? 1f : 0f;
						mModelRot.localRotation = Quaternion.identity;
						// An x of -5 matches the resting angle the rotator is eased back to below.
						mModelRot.localEulerAngles = new Vector3(-5, 0, 0);
						mInfoPeep  = mInfoInvis  = false;
						mInfoPeepY  = 0f;

						mInfoPromote  = mInfoPromoteStone  = false;
						mInfoPromoteBuy  = 0;
						mInfoPromoteAll  = 0;
						mInfoPromoteEx  = 0;
						mInfoItem  = false;

						mInfoRich  = mInfoRichCard  = false;

						mPromoteReq.Clear();
						mPromoteDone.Clear();
						mPromoteUseAll.Clear();
						mPromoteNo  = -1;
						mPromoteCost  = 0;
						mPromoteStone  = 0;
						mPromoteAllCost.Clear();
						mPromoteStep  = PROMOTE.NONE;

						mPromoteExDone.Clear();


						// mGrowth holds the hero id only in awake mode without capture. The
						// release branch uses it to call updateGrowth once more with 0.
						mGrowth  = mIsWakeup && mIsCapture <= 0 ? mInfoData.id : 0;
						mGrowthList  = mGrowthConfirm  = false;

						mBtnGrowthConfirm.isEnabled  = false;


						mSklup  = 0;

						mInfoAccessory  = 0;
						mInfoAcsSel  = null;
						mInfoAcsAll  = false;
						mInfoAcsOverConfirm  = mInfoAcsOverStone  = mInfoAcsReOk  = mInfoAcsOver
							= mInfoAcsEquipConfirm  = mInfoAcsEquip  = mInfoAcsRmvConfirm  = mInfoAcsReplaceStone  = mInfoAcsRmvStone  = mInfoAcsRemoval
							= mInfoAcsRelease  = false;
						mInfoAcsReplace  = mInfoAcsReplaceConfirm  = mInfoAcsReplaceBuy  = mInfoAcsReplaceItm
							= mInfoAcsReplaceCost  = mInfoAcsReplaceOwn  = mInfoAcsRmvBuy  = mInfoAcsReItm  = mInfoAcsReCost  = mInfoAcsReOwn
							= mInfoAcsReq  = mInfoAcsOverItm  = mInfoAcsOverCost  = mInfoAcsOverOwn
							= mInfoAcsChg  = 0;


						mInfoColchgResult  = mInfoColchgConfirm  = false;

						mColchgCrnt  = 0;
						mColchgIdx  = -1;
						mColchgLst  = null;
						mColchgSel  = null;
						mColchgNew  = mInfoData.userData.colorViewNum;
						mColchgMax  = 0;
						mColchgReq  = false;
						mColchgBuy  = 0;

						mMenu  = false;


						// The color-change scroller is emptied and hidden, with no pending
						// request, before setHeroInfo runs.
						mScrColchg.Clear();
						mScrColchg.SetActive( false );
						mScrColchg.RequestIndex = -1;
						mScrColchg.CurrentIndex = 0;

						mHeroInfoWhite.SetActive( mIsCapture <= 0 );

						setHeroInfo();
						// Computed after setHeroInfo. In color-change mode it is the selected
						// entry's colorType, or 0 with none selected; otherwise it is the hero's
						// saved color. The model bundle name is built from this value.
						mModelCol = mIsColchg ? ( mColchgSel == null ? 0 : mColchgSel.colorType ) : mInfoData.userData.colorType;

						if ( !DataManager.GetCloseModeState().IsOpenMemories() )
						{
							// Clears the new-hero mark for this id, but not in memories mode.
							DataManager.clrNewHero( mInfoData.id );
						}
						
						mTexRichCard.info = mInfoData;

						Input.gyro.enabled = true;
						// Bloom is off when the quality level is 0 or the display quality option
						// is 0.
						mModelCam.GetComponent<MultipleGaussianBloom>().enabled = QualitySettings.GetQualityLevel() == 0 || DataManager.GetOptionData().dispQuality == 0 ? false : true;
					}
					else if ( mInfoType == TYPE.VOICE )
					{
						// Gets the hero's voice cue sheet name and queues it under this type with
						// value 0, then moves to RICH on the next call.
						mInfoType = TYPE.RICH;

						mVoice = SoundManager.CharaIdToSheet( mInfoData.id , CharController.CHAR_TYPE.HERO );
						AssetUtil.LoadSound( mVoice, GetType(), 0 );
					}
					else if ( mInfoType == TYPE.RICH )
					{
						// RICH waits until nothing of this type is loading (the voice included),
						// the rich card reports it is displayed, and the fade has finished.
						if ( !AssetUtil.IsLoadingAssetBundle( GetType() ) && mTexRichCard.isDisp() && !SceneManager.GetInstance().Fade )
						{
							SceneManager.GetInstance().Fade = false;

							mHeroInfo.SetActive( true );

							SoundManager.LoadCueSheet( mVoice );
							// The first tab follows the mode, in this order of precedence: color
							// change, then awake, then accessory, otherwise CHARA.
							mInfoType = mIsColchg ? TYPE.COLCHG : (  mIsWakeup ? TYPE.AWAKE : ( mIsAccessory ? TYPE.ACCESSORY : TYPE.CHARA ) );

							mHeroInfoBtnStat.set( mInfoType == TYPE.STATUS );
							mHeroInfoBtnProf.set( mInfoType == TYPE.PROFILE );
							mHeroInfoBtnChar.set( mInfoType == TYPE.CHARA );
							mHeroInfoBtnAwake.set( mInfoType == TYPE.AWAKE );
							mHeroInfoBtnLvup.set( mInfoType == TYPE.LVUP );
							mHeroInfoBtnSklup.set( mInfoType == TYPE.SKLUP );
							mHeroInfoBtnLimit.set( mInfoType == TYPE.LIMIT );

							mRich.SetActive( true );
							mCamera.enabled = true;


							SoundManager.Play( "srb_se_dialog_disp" );
						}

					}
					else if ( mIsCapture > 0 )
					{
						// In capture mode the screen returns as soon as the opening sequence is
						// done.
						ClickReturn();
					}


					// The zoom moves 5 units per second of DeltaTime. At 0.016 per call it changes
					// by 0.08, so a full swing takes about 13 calls.
					float rate = TimeManager.DeltaTime * 5f;

					if ( mInfoViewUp || mHello )
					{
						mInfoViewRate += rate;
						if ( mInfoViewRate > 1f )
						{
							mInfoViewRate = 1f;
						}
					}
					else
					{
						mInfoViewRate -= rate;
						if ( mInfoViewRate < 0f )
						{
							mInfoViewRate = 0f;
						}
					}

					// Below, rate is a fixed fraction per call, not scaled by time. A value of 50
					// becomes 40, then 32, and closes in on the target.
					rate  = 0.2f;

					// In peep mode (not zoomed) or view mode, the model's own yaw eases toward 0.
					// x and z are zeroed.
					if ( ( mInfoPeep && !mInfoViewUp ) || mIsView )
					{
						if ( mModel != null )
						{
							Vector3 angle = mModel.transform.localEulerAngles;
							// Euler angles read back in the 0 to 360 range, so they are wrapped
							// into -180 to 180 first. 350 becomes -10 and eases to -8, turning
							// back the short way instead of through 180.
							while ( angle.y <= -180f )
							{
								angle.y += 360f;
							}
							while ( angle.y > 180f )
							{
								angle.y -= 360f;
							}
							angle.y -= angle.y * rate;
							angle.x  = angle.z  = 0f;
							mModel.transform.localEulerAngles = angle;
						}
					}

					// The rotator's yaw eases to 0 and its pitch to -5, using the same wrapping.
					if ( !mInfoPeep  ||  mInfoViewUp  ||  mIsView )
					{
						Vector3 angle = mModelRot.localEulerAngles;
						while ( angle.y <= -180f )
						{
							angle.y += 360f;
						}
						while ( angle.y > 180f )
						{
							angle.y -= 360f;
						}
						while ( angle.x <= -180f )
						{
							angle.x += 360f;
						}
						while ( angle.x > 180f )
						{
							angle.x -= 360f;
						}
						angle.y -= angle.y * rate;
						angle.x += ( -5f - angle.x ) * rate;
						angle.z = 0;
						mModelRot.localEulerAngles = angle;
					}

					// The peep height offset fades out unless peep and zoom are both on outside
					// view mode.
					if ( !mInfoPeep  ||  !mInfoViewUp  ||  mIsView )
					{
						mInfoPeepY -= mInfoPeepY * rate;
					}

					// mModelCamPos stores three numbers. The camera z moves between its z (rate 0)
					// and its x (rate 1). The rotator height moves between its y and the neck
					// height, plus the peep offset. At a rate of 0.5 both sit halfway.
					mModelCam.transform.localPosition = new Vector3( 0f, 0f, Mathf.Lerp( mModelCamPos.localPosition.z, mModelCamPos.localPosition.x, mInfoViewRate ) );
					mModelRot.localPosition = new Vector3( 0f, Mathf.Lerp( mModelCamPos.localPosition.y, mModelNeckPos, mInfoViewRate ) + mInfoPeepY, 0f );


					// Each pair of label copies gets the same text, chosen by the flag.
					mLblViewUp.text  = mLblViewUp2.text  = mInfoViewUp ? "全身" : "上半身";
					mLblInvis.text  = mLblInvis2.text  = mInfoInvis ? "ボタン\n表示" : "ボタン\n非表示";
					mLblPeep.text  = mLblPeep2.text  = mInfoPeep ? "ＯＮ" : "ＯＦＦ";
					mBtnInfoCharaCamera.set( mInfoPeep );
					mBtnInfoColchgCamera.set( mInfoPeep );


					// The model is built over several calls. The last branch builds the bundle
					// name and queues loads. This branch instantiates once the bundle is loaded
					// and keeps the model inactive. The next branch starts a motion, then
					// activates it. The active branch handles options and color changes.
					if ( mModel == null && !string.IsNullOrEmpty( mModelName ) )
					{
						// Instantiated only while the CHARA tab is shown. It is reparented under
						// mModelBase without keeping its world pose, and moved to the model
						// camera's layer.
						if ( AssetUtil.CheckAssetBundleLoaded( mModelName ) && mInfoType == TYPE.CHARA )
						{
							mModel = AssetUtil.InstantiateAssetBundle( mModelName, mScene.transform );
							if ( mModel != null )
							{
								mModel.transform.SetParent( mModelBase.transform, false );
								ProjectUtil.SetLayer( mModel, mModelCam.gameObject.layer );

								ModelManager.SetBodyParam( mModel, BODY_PARAM.NORMAL );

								// The neck bone's height, taken after the body parameters are
								// applied, becomes the zoomed-in camera height.
								mModelNeckPos  = ModelManager.GetCharaBone( mModel, BONE_KIND.J_NECK ).position.y;

								mModel.SetActive( false );
								mModel.transform.localEulerAngles = Vector3.zero;
							}
						}
					}
					else if ( mModel != null && ( !mModel.activeSelf ) )
					{
						// On the first inactive call a motion starts: ACCENT_B for the greeting on
						// the CHARA tab, otherwise BREATH. On the next call the motion is playing,
						// so the model is activated and, during the greeting, PROFILE01 plays with
						// the voice length passed to the model.
						if ( MotionManager.GetPlayingMotionType( mModel ) == MotionManager.MOTION_TYPE.NONE )
						{
							if ( mHello && mInfoType == TYPE.CHARA )
							{
								MotionManager.Play( mModel, MotionManager.MOTION_TYPE.ACCENT_B, true );
							}
							else
							{
								MotionManager.Play( mModel, MotionManager.MOTION_TYPE.BREATH, true );
							}
							ModelManager.ResetBust( mModel );
						}
						else
						{
							mModel.SetActive( true );
							if ( mHello && mInfoType == TYPE.CHARA && !string.IsNullOrEmpty( mVoice ) )
							{
								SoundManager.PlayVoice( mVoice, VOICE_TYPE.PROFILE01 );
								ModelManager.SetVoiceAnimationWait( mModel, SoundManager.GetVoiceLength( mVoice, VOICE_TYPE.PROFILE01 ) );
							}
						}

					}
					else if ( mModel  != null )
					{
						// Option effects show only at rarity R or above and with a level not below
						// MaxLv for this rarity and type with argument 4.
						bool aw = ( mInfoData.rarelity >= CharController.RARELITY.R ) && !( mInfoData.userData.level < CharBaseData.MaxLv( mInfoData.rarelity, mInfoData.charType, 4 ) );

						// Counts options whose bundle is not loaded yet. The color check below
						// waits until both slots are done.
						int error  = 0;

						for ( int i = 0; i < 2; i++ )
						{
							if ( mOption[ i ] == null && !string.IsNullOrEmpty( mOptionName[ i ] ) )
							{
								if ( AssetUtil.CheckAssetBundleLoaded( mOptionName[ i ] ) )
								{
									mOption[ i ] = AssetUtil.InstantiateAssetBundle( mOptionName[ i ], mScene.transform );
									if ( mOption[i] !=  null )
									{
										// Attaches to the model's option point for slot i, or to
										// mUnUse when the model has none.
										Transform tr = ModelManager.GetCharaOpt( mModel, i );
										if ( tr == null )
										{
											tr  = mUnUse.transform;
										}

										mOption[ i ].transform.SetParent( tr, false );
										ProjectUtil.SetLayer( mOption[ i ], mModelCam.gameObject.layer );

									}
								}
								else
								{
									error++;
								}
							}
							if ( mOption[ i ] != null )
							{
								mOption[ i ].SetActive( aw );
							}
						}

						if ( error <= 0 )
						{
							int col = mIsColchg ? ( mColchgSel == null ? 0 : mColchgSel.colorType ) : mInfoData.userData.colorType;

							// A new color tears down the model and both options and clears their
							// names, and the greeting stops. On a later call the loading branch
							// builds the name again with the new mModelCol.
							if ( col != mModelCol )
							{
								mHello  = false;
								mModelCol = col;
								for ( int i = 0; i < 2; i++ )
								{
									if ( mOption[ i ] != null )
									{
										AssetUtil.DestroyAssetBundle( mOption[ i ] );
										mOption[ i ] = null;
									}
									if ( !string.IsNullOrEmpty( mOptionName[ i ] ) )
									{
										AssetUtil.UnloadAssetBundle( mOptionName[ i ], GetType(), true );
										mOptionName[ i ] = null;
									}
								}
								if ( mModel != null )
								{
									AssetUtil.DestroyAssetBundle( mModel );
									mModel = null;
								}
								if ( !string.IsNullOrEmpty( mModelName ) )
								{
									AssetUtil.UnloadAssetBundle( mModelName, GetType(), true );
									mModelName = null;
								}
							}
						}
					}
					else if ( mModel == null && !mIsWakeup  && !mIsAccessory  && string.IsNullOrEmpty( mModelName ) && mInfoType >= TYPE.CHARA )
					{
						mModelName = "CharBattle/Char/" + mInfoData.modelPrefabName;
						// Replaces the prefab name's last character with 'a' plus mModelCol. For
						// example, a name ending in 'a' with mModelCol 2 ends in 'c'.
						mModelName = mModelName.Substring( 0, mModelName.Length - 1 );
						mModelName  = mModelName + (char)( 'a' + mModelCol );

						AssetUtil.LoadAssetBundle( mModelName, GetType(), 50 );

						for ( int i = 0; i < 2; i++ )
						{
							// Capture mode loads no option effects.
							mOptionName[ i ] = mIsCapture > 0 ? null : mInfoData.optEffectList[ i ];
							if ( string.IsNullOrEmpty( mOptionName[ i ] ) )
							{
								continue;
							}

							AssetUtil.LoadAssetBundle( "CharBattle/Effect/option/" + mOptionName[ i ], GetType(), 50 );

						}
					}

					// The auth backdrop shows while SceneAuth is playing and not loading.
					mAuthBack.SetActive( SceneAuth.isPlay()  &&  !SceneAuth.isLoad() );

					Vector3 pos = Vector3.zero;

					// Without the backdrop, the model object's x moves 20% of the way to its
					// target each call: mModelPos.x, or 80 in color-change mode. From 0 toward 80
					// it goes 16, then 28.8. With the backdrop it snaps to the origin.
					if ( !mAuthBack.activeSelf )
					{
						pos  = mModelPos;

						if ( mIsColchg )
						{
							pos.x  = 80f;
						}

						float onpos  = mModelObj.localPosition.x;
						pos.x  = ( pos.x - onpos ) * 0.2f + onpos;
					}

					mModelObj.localPosition = pos;
					mModelCam.enabled = !mAuthBack.activeSelf;

					bool aU = false;

					if ( mAuthBack.activeSelf )
					{
						// Under the stage's put_ node, each child of nodes whose name starts with
						// put_tree_a is turned to face the auth camera. The stage and sky are then
						// tinted with the light color, or white when there is none.
						Vector3 camPos = AuthManager.GetAuthCamera().cam.transform.position;
						Transform put = ProjectUtil.findObj( mAuthStage.transform, "put_" + mAuthStage.name );
						if ( put != null )
						{
							foreach ( Transform tree in put )
							{
								if ( tree.name.IndexOf( "put_tree_a" ) == 0 )
								{
									foreach ( Transform tree2 in tree )
									{
										tree2.LookAt( camPos );
									}
								}
							}
						}

						AuthLightParam lightParam = AuthManager.GetAuthLightParam();
						Color col = ( lightParam == null ? Color.white : lightParam.authStageColor );

						chgCol( mAuthStage, col );
						chgCol( mAuthSky, col );

						// Stage and sky show only with the backdrop and when the auth config does
						// not disable them.
						aU = !AuthManager.GetConfigParam().disableStageDisp;
					}
					mAuthStage.SetActive( aU );
					mAuthSky.SetActive( aU );

					// Promotion, growth and accessory updates are skipped in memories mode; color
					// change always updates.
					if ( !DataManager.GetCloseModeState().IsOpenMemories() )
					{
						updatePromote();
						updateGrowth();
						updateAccessory();
					}
					updateColchg();
				}
				else
				{
					// Runs on every call while there is no hero data. The tab reset and scene hide
					// happen once, guarded by mInfoType. The releases below are null-checked, so
					// repeating them is harmless.
					mEnd = 0;

					if ( mInfoType != TYPE.NONE )
					{
						mTexRichCard.info  = null;
						mInfoReq  = mInfoType  = TYPE.NONE;

						// Resets the six promotion slots.
						for ( int i = 0; i < 6; i++ )
						{
							mPromoteParam[ i ] = null;
							mPromoteAble[ i ] = 1;
						}

						mRich.SetActive( false );
						mScene.SetActive( false );


						Input.gyro.enabled = false;
					}

					mAuth  = null;

					if ( !string.IsNullOrEmpty( mVoice ) )
					{
						SoundManager.UnloadCueSheet( mVoice );
						mVoice = null;
					}

					for ( int i = 0; i < 2; i++ )
					{
						if ( mOption[ i ] != null )
						{
							AssetUtil.DestroyAssetBundle( mOption[ i ] );
							mOption[ i ] = null;
						}
						if ( !string.IsNullOrEmpty( mOptionName[ i ] ) )
						{
							AssetUtil.UnloadAssetBundle( mOptionName[ i ], GetType(), true );
							mOptionName[ i ] = null;
						}
					}

					if ( mModel != null )
					{
						AssetUtil.DestroyAssetBundle( mModel );
						mModel = null;
					}
					if ( !string.IsNullOrEmpty( mModelName ) )
					{
						AssetUtil.UnloadAssetBundle( mModelName, GetType(), true );
						mModelName = null;
					}

					if ( mHeroCapture != null )
					{
						UnityEngine.Object.Destroy( mHeroCapture );
						mHeroCapture = null;
					}

					// Calls updateGrowth once with mGrowth at 0 so it can react to the hero
					// leaving.
					if ( mGrowth > 0 )
					{
						mGrowth  = 0;
						updateGrowth();
					}
				}

				// The model can only be touched on the CHARA tab, with hero data loaded, outside
				// capture.
				mModelObj.GetComponent<BoxCollider>().enabled = ( mInfoData != null && mInfoType == TYPE.CHARA && !( mIsCapture > 0 ) );
				mModelAll.SetActive(  !mIsWakeup  &&  !mIsAccessory  &&  mInfoData != null  &&  mModel != null  &&  mInfoType == TYPE.CHARA  && !( mIsCapture > 0 ) );
				mModelFoot.SetActive( mModelAll.activeSelf && mModel != null && mModel.activeSelf );

				// && binds tighter than ||. The stat panel shows when (not awake and the type is
				// at or before CHARA) or in accessory mode, and in either case outside color
				// change and capture.
				mHeroInfoStat.SetActive( ( !mIsWakeup  &&  mInfoType <= TYPE.CHARA  ||  mIsAccessory ) &&  !mIsColchg  &&  !( mIsCapture > 0 ) );
				mHeroInfoStatAcs.SetActive( !mIsAccessory );
				mHeroInfoStatSkl.SetActive( !mIsAccessory );
				mHeroInfoStatIlst.SetActive( !mIsAccessory );
				mHeroInfoStatCast.SetActive( !mIsAccessory );
				mHeroInfoStatLbl.text = mIsAccessory ? "Accessories" : "Skill";
				mHeroInfoProfile.SetActive( !mIsWakeup  && !mIsAccessory  &&  !mIsColchg  &&  mInfoType == TYPE.PROFILE  &&  !( mIsCapture > 0 ) );
				mHeroInfoChara.SetActive( !mIsWakeup  &&  !mIsAccessory  &&  !mIsColchg  &&  mInfoType == TYPE.CHARA  &&  ( !SceneAuth.isPlay()  ||  SceneAuth.isLoad() )  &&  !( mIsCapture > 0 ) );
				// The awake panel covers AWAKE and every type ordered before CHARA.
				mHeroInfoRebirth.SetActive( mIsWakeup  &&  ( mInfoType == TYPE.AWAKE ||  mInfoType < TYPE.CHARA )  &&  !( mIsCapture > 0 ) );
				mHeroInfoAccessory.SetActive( mIsAccessory  &&  !( mIsCapture > 0 ) );
				mHeroInfoColchg.SetActive( mIsColchg  &&  !( mIsCapture > 0 ) );

				// When the card becomes active, its return animation jumps to the end so it
				// appears already in its final pose, and the rich view flags are cleared. While
				// the card is inactive, its Animation component is disabled.
				bool On  = mHeroInfoCard.activeSelf;
				mHeroInfoCard.SetActive( mIsWakeup  ||  mIsAccessory  ||  mInfoType != TYPE.CHARA );
				if ( !On  &&  mHeroInfoCard.activeSelf )
				{
					Animation ani = mHeroInfoCard.GetComponent<Animation>();
					ani.enabled = true;
					ani.Play( "cardrich_move_back" );
					ani[ "cardrich_move_back" ].time = ani[ "cardrich_move_back" ].length;

					mInfoRichCard  = mInfoRich  = false;
				}
				else if ( !mHeroInfoCard.activeSelf )
				{
					mHeroInfoCard.GetComponent<Animation>().enabled = false;
				}

				// Tabs show outside capture, accessory and color change, and not while the
				// character panel hides its buttons. The short bar goes with the card, the long
				// one without it and only while no auth is playing. Buttons for types up to COLCHG
				// and those after it are split into two groups.
				On  = mIsCapture <= 0  &&  ( !mHeroInfoChara.activeSelf  ||  !mInfoInvis )  &&  !mIsAccessory  &&  !mIsColchg;
				mHeroInfoTabBase.SetActive( mHeroInfoCard.activeSelf  &&  On );
				On  = On  &&  ( !SceneAuth.isPlay()  ||  SceneAuth.isLoad() );
				mHeroInfoTabBaseLong.SetActive( !mHeroInfoCard.activeSelf  &&  On );
				mHeroInfoBtnNorm.SetActive( On  &&  mInfoType <= TYPE.COLCHG );
				mHeroInfoBtnPwrup.SetActive( On  &&  mInfoType > TYPE.COLCHG );

				// mode is 2 for the card view, 1 for the rich view, 0 otherwise.
				mTexRichCard.mode = mInfoRichCard ? 2 : ( mInfoRich ? 1 : 0 );

				mHeroInfoWinStat.SetActive( mInfoStat );

				// Dialog pattern repeated below. playAutomatically serves as the open marker. When
				// the flag is set, the window is activated, plays its open clip and is marked
				// open. When the flag clears, it first plays the close clip and is marked closed;
				// a later call deactivates it once the clip has stopped.
				if ( mInfoPromote )
				{
					if ( !mHeroInfoWinUse.gameObject.activeSelf || !mHeroInfoWinUse.playAutomatically )
					{
						mHeroInfoWinUse.gameObject.SetActive( true );
						mHeroInfoWinUse.Play( "cmn_window_open_black" );
						mHeroInfoWinUse.playAutomatically = true;

						SoundManager.Play( "srb_se_dialog_disp" );
					}
				}
				else if ( mHeroInfoWinUse.gameObject.activeSelf )
				{
					if ( mHeroInfoWinUse.playAutomatically )
					{
						mHeroInfoWinUse.Play( "cmn_window_close_black" );
						mHeroInfoWinUse.playAutomatically = false;

						SoundManager.Play( "srb_se_dialog_close" );
					}
					else if ( !mHeroInfoWinUse.isPlaying )
					{
						mHeroInfoWinUse.gameObject.SetActive( false );
					}
				}

				if ( mInfoPromoteStone )
				{
					if ( !mHeroInfoWinUseStone.gameObject.activeSelf || !mHeroInfoWinUseStone.playAutomatically )
					{
						// The stone window opens only after the use window is fully inactive, so
						// stacked dialogs appear one after another.
						if ( !mHeroInfoWinUse.gameObject.activeSelf )
						{
							mHeroInfoWinUseStone.gameObject.SetActive( true );
							mHeroInfoWinUseStone.Play( "cmn_window_open_black" );
							mHeroInfoWinUseStone.playAutomatically = true;

							SoundManager.Play( "srb_se_dialog_disp" );
						}
					}
				}
				else if ( mHeroInfoWinUseStone.gameObject.activeSelf )
				{
					if ( mHeroInfoWinUseStone.playAutomatically )
					{
						mHeroInfoWinUseStone.Play( "cmn_window_close_black" );
						mHeroInfoWinUseStone.playAutomatically = false;

						SoundManager.Play( "srb_se_dialog_close" );
					}
					else if ( !mHeroInfoWinUseStone.isPlaying )
					{
						mHeroInfoWinUseStone.gameObject.SetActive( false );
					}
				}

				// mInfoPromoteAll is 1 for the list window and 2 for its confirmation, which waits
				// for the list to close.
				if ( mInfoPromoteAll == 1 )
				{
					if ( !mHeroInfoWinUseAll.gameObject.activeSelf || !mHeroInfoWinUseAll.playAutomatically )
					{
						mHeroInfoWinUseAll.gameObject.SetActive( true );
						mHeroInfoWinUseAll.Play( "cmn_window_open_black" );
						mHeroInfoWinUseAll.playAutomatically = true;

						SoundManager.Play( "srb_se_dialog_disp" );
					}
				}
				else if ( mHeroInfoWinUseAll.gameObject.activeSelf )
				{
					if ( mHeroInfoWinUseAll.playAutomatically )
					{
						mHeroInfoWinUseAll.Play( "cmn_window_close_black" );
						mHeroInfoWinUseAll.playAutomatically = false;

						SoundManager.Play( "srb_se_dialog_close" );
					}
					else if ( !mHeroInfoWinUseAll.isPlaying )
					{
						mHeroInfoWinUseAll.gameObject.SetActive( false );

						// Once the list window has finished closing, a pending item selection is
						// passed on to ClickInfoPromoteAllItem.
						if ( mHeroInfoWinUseAllItemInfo != null )
						{
							ClickInfoPromoteAllItem( mHeroInfoWinUseAllItemInfo );
						}
					}
				}

				if ( mInfoPromoteAll == 2 )
				{
					if ( !mHeroInfoWinUseAllConfirm.gameObject.activeSelf || !mHeroInfoWinUseAllConfirm.playAutomatically )
					{
						if ( !mHeroInfoWinUseAll.gameObject.activeSelf )
						{
							mHeroInfoWinUseAllConfirm.gameObject.SetActive( true );
							mHeroInfoWinUseAllConfirm.Play( "cmn_window_open_black" );
							mHeroInfoWinUseAllConfirm.playAutomatically = true;

							SoundManager.Play( "srb_se_dialog_disp" );
						}
					}
				}
				else if ( mHeroInfoWinUseAllConfirm.gameObject.activeSelf )
				{
					if ( mHeroInfoWinUseAllConfirm.playAutomatically )
					{
						mHeroInfoWinUseAllConfirm.Play( "cmn_window_close_black" );
						mHeroInfoWinUseAllConfirm.playAutomatically = false;

						SoundManager.Play( "srb_se_dialog_close" );
					}
					else if ( !mHeroInfoWinUseAllConfirm.isPlaying )
					{
						mHeroInfoWinUseAllConfirm.gameObject.SetActive( false );
					}
				}

				if ( mInfoPromoteEx > 0 )
				{
					if ( !mHeroInfoWinUseEx.gameObject.activeSelf || !mHeroInfoWinUseEx.playAutomatically )
					{
						mHeroInfoWinUseEx.gameObject.SetActive( true );
						mHeroInfoWinUseEx.Play( "cmn_window_open_black" );
						mHeroInfoWinUseEx.playAutomatically = true;

						SoundManager.Play( "srb_se_dialog_disp" );
					}
				}
				else if ( mHeroInfoWinUseEx.gameObject.activeSelf )
				{
					if ( mHeroInfoWinUseEx.playAutomatically )
					{
						mHeroInfoWinUseEx.Play( "cmn_window_close_black" );
						mHeroInfoWinUseEx.playAutomatically = false;

						SoundManager.Play( "srb_se_dialog_close" );
					}
					else if ( !mHeroInfoWinUseEx.isPlaying )
					{
						mHeroInfoWinUseEx.gameObject.SetActive( false );
					}
				}

				if ( mInfoItem )
				{
					if ( !mHeroInfoWinItem.gameObject.activeSelf || !mHeroInfoWinItem.playAutomatically )
					{
						mHeroInfoWinItem.gameObject.SetActive( true );
						mHeroInfoWinItem.Play( "cmn_window_open_black" );
						mHeroInfoWinItem.playAutomatically = true;

						SoundManager.Play( "srb_se_dialog_disp" );
					}
				}
				else if ( mHeroInfoWinItem.gameObject.activeSelf )
				{
					if ( mHeroInfoWinItem.playAutomatically )
					{
						mHeroInfoWinItem.Play( "cmn_window_close_black" );
						mHeroInfoWinItem.playAutomatically = false;

						SoundManager.Play( "srb_se_dialog_close" );
					}
					else if ( !mHeroInfoWinItem.isPlaying )
					{
						mHeroInfoWinItem.gameObject.SetActive( false );
					}
				}

				// These windows switch instantly, without animation.
				mHeroInfoWinSkill.SetActive( !string.IsNullOrEmpty( mInfoSkill ) );
				mHeroInfoWinAccessory.SetActive( mInfoAcsInfo != null );
				mHeroInfoWinRebirth.SetActive( mPromoteStep == PROMOTE.INFO );
				mHeroInfoWinRebirthCmn.SetActive( mPromoteStep == PROMOTE.CONT );
				// The accessory info window shows only with an accessory selected and none of the
				// other accessory dialogs or pending states active.
				mHeroInfoWinAcsInfo.SetActive( mInfoAccessory > 0 && mInfoAcsSel == null && !mInfoAcsRelease && !mInfoAcsRemoval && mInfoAcsRmvBuy == 0 && !mInfoAcsRmvConfirm && !mInfoAcsEquip && !mInfoAcsEquipConfirm && !mInfoAcsOver && !mInfoAcsReOk && mInfoAcsReplace == 0 && mInfoAcsReplaceBuy == 0 && mInfoAcsReplaceConfirm == 0 && mInfoAcsOverBuy == 0 && !mInfoAcsOverConfirm );
				mHeroInfoWinAcsAll.SetActive( mInfoAcsAll );

				if ( mInfoAcsRelease || mInfoAcsRemoval )
				{
					if ( !mHeroInfoWinAcsOpen.gameObject.activeSelf || !mHeroInfoWinAcsOpen.playAutomatically )
					{
						mHeroInfoWinAcsOpen.gameObject.SetActive( true );
						mHeroInfoWinAcsOpen.Play( "cmn_window_open_black" );
						mHeroInfoWinAcsOpen.playAutomatically = true;

						SoundManager.Play( "srb_se_dialog_disp" );
					}
				}
				else if ( mHeroInfoWinAcsOpen.gameObject.activeSelf )
				{
					if ( mHeroInfoWinAcsOpen.playAutomatically )
					{
						mHeroInfoWinAcsOpen.Play( "cmn_window_close_black" );
						mHeroInfoWinAcsOpen.playAutomatically = false;

						SoundManager.Play( "srb_se_dialog_close" );
					}
					else if ( !mHeroInfoWinAcsOpen.isPlaying )
					{
						mHeroInfoWinAcsOpen.gameObject.SetActive( false );
					}
				}

				// The result window needs mInfoAccessory at 0 and waits for the open window to be
				// gone.
				if ( mInfoAcsReOk && mInfoAccessory == 0 )
				{
					if ( !mHeroInfoWinAcsOpenOk.gameObject.activeSelf || !mHeroInfoWinAcsOpenOk.playAutomatically )
					{
						if ( !mHeroInfoWinAcsOpen.gameObject.activeSelf )
						{
							mHeroInfoWinAcsOpenOk.gameObject.SetActive( true );
							mHeroInfoWinAcsOpenOk.Play( "cmn_window_open_black" );
							mHeroInfoWinAcsOpenOk.playAutomatically = true;

							SoundManager.Play( "srb_se_dialog_disp" );
						}
					}
				}
				else if ( mHeroInfoWinAcsOpenOk.gameObject.activeSelf )
				{
					if ( mHeroInfoWinAcsOpenOk.playAutomatically )
					{
						mHeroInfoWinAcsOpenOk.Play( "cmn_window_close_black" );
						mHeroInfoWinAcsOpenOk.playAutomatically = false;

						SoundManager.Play( "srb_se_dialog_close" );
					}
					else if ( !mHeroInfoWinAcsOpenOk.isPlaying )
					{
						mHeroInfoWinAcsOpenOk.gameObject.SetActive( false );
					}
				}

				if ( mInfoAcsEquip )
				{
					if ( !mHeroInfoWinAcsSel.gameObject.activeSelf || !mHeroInfoWinAcsSel.playAutomatically )
					{
						mHeroInfoWinAcsSel.gameObject.SetActive( true );
						mHeroInfoWinAcsSel.Play( "cmn_window_open_black" );
						mHeroInfoWinAcsSel.playAutomatically = true;

						SoundManager.Play( "srb_se_dialog_disp" );
					}
				}
				else if ( mHeroInfoWinAcsSel.gameObject.activeSelf )
				{
					if ( mHeroInfoWinAcsSel.playAutomatically )
					{
						mHeroInfoWinAcsSel.Play( "cmn_window_close_black" );
						mHeroInfoWinAcsSel.playAutomatically = false;

						SoundManager.Play( "srb_se_dialog_close" );
					}
					else if ( !mHeroInfoWinAcsSel.isPlaying )
					{
						mHeroInfoWinAcsSel.gameObject.SetActive( false );
					}
				}

				// The sign of mInfoAcsReplace picks the window: negative for the replace list,
				// positive for its check window, which opens after the list closes.
				if ( mInfoAcsReplace < 0 )
				{
					if ( !mHeroInfoWinAcsRpl.gameObject.activeSelf || !mHeroInfoWinAcsRpl.playAutomatically )
					{
						if ( !mHeroInfoWinAcsSel.gameObject.activeSelf )
						{
							mHeroInfoWinAcsRpl.gameObject.SetActive( true );
							mHeroInfoWinAcsRpl.Play( "cmn_window_open_black" );
							mHeroInfoWinAcsRpl.playAutomatically = true;

							SoundManager.Play( "srb_se_dialog_disp" );
						}
					}

					// Rows within 250 of the scroll view sit under it, and their card icons get
					// CharData from mInfoAcsRplChar. The key is parsed from the name of each
					// icon's first child, and icons CardIcon01, CardIcon02 and so on are found
					// until one is missing. Rows beyond 500 move to mUnUse and their icons are
					// cleared. Rows between 250 and 500 are left as they are.
					foreach ( Transform obj2  in  mInfoAcsRplLst )
					{
						if ( mScrAcsRpl.chkIn( obj2.localPosition.y, 250f ) )
						{
							if ( obj2.parent != mScrAcsRpl.transform )
							{
								obj2.SetParent( mScrAcsRpl.transform, false );
							}
							int i = 0;
							Transform icon;
							while ( ( icon = ProjectUtil.findObj( obj2, "CardIcon0" + ( ++i ) ) ) != null )
							{
								if ( icon.childCount > 0 )
								{
									int c = int.Parse( icon.GetChild( 0 ).name );
									if ( mInfoAcsRplChar.ContainsKey( c ) )
									{
										ProjectUtil.GetComponentFromObj<CharCardIcon>( icon, "Card" ).info = mInfoAcsRplChar[ c ];
									}
								}
							}
						}
						else if ( !mScrAcsRpl.chkIn( obj2.localPosition.y, 500f ) )
						{
							if ( obj2.parent == mScrAcsRpl.transform )
							{
								obj2.SetParent( mUnUse.transform, false );
							}
							int i = 0;
							Transform icon;
							while ( ( icon = ProjectUtil.findObj( obj2, "CardIcon0" + ( ++i ) ) ) != null )
							{
								ProjectUtil.GetComponentFromObj<CharCardIcon>( icon, "Card" ).info = null;
							}
						}
					}
				}
				else if ( mHeroInfoWinAcsRpl.gameObject.activeSelf )
				{
					if ( mHeroInfoWinAcsRpl.playAutomatically )
					{
						mHeroInfoWinAcsRpl.Play( "cmn_window_close_black" );
						mHeroInfoWinAcsRpl.playAutomatically = false;

						SoundManager.Play( "srb_se_dialog_close" );
					}
					else if ( !mHeroInfoWinAcsRpl.isPlaying )
					{
						// After the list window has closed, its rows are destroyed, and the lookup
						// tables and scroll are reset.
						mHeroInfoWinAcsRpl.gameObject.SetActive( false );

						foreach ( Transform obj2 in mInfoAcsRplLst )
						{
							ProjectUtil.destroyObj( obj2.gameObject );
						}
						mInfoAcsRplLst  = new List<Transform>();
						mInfoAcsRplChar  = new Dictionary<int, CharData>();
						mInfoAcsRpl  = null;
						mScrAcsRpl.setSize( 0 );
						mScrAcsRpl.resetScroll( 0 );
					}
				}

				if ( mInfoAcsReplace > 0 )
				{
					if ( !mHeroInfoWinAcsRplChk.gameObject.activeSelf || !mHeroInfoWinAcsRplChk.playAutomatically )
					{
						if ( !mHeroInfoWinAcsRpl.gameObject.activeSelf )
						{
							mHeroInfoWinAcsRplChk.gameObject.SetActive( true );
							mHeroInfoWinAcsRplChk.Play( "cmn_window_open_black" );
							mHeroInfoWinAcsRplChk.playAutomatically = true;

							SoundManager.Play( "srb_se_dialog_disp" );
						}
					}
				}
				else if ( mHeroInfoWinAcsRplChk.gameObject.activeSelf )
				{
					if ( mHeroInfoWinAcsRplChk.playAutomatically )
					{
						mHeroInfoWinAcsRplChk.Play( "cmn_window_close_black" );
						mHeroInfoWinAcsRplChk.playAutomatically = false;

						SoundManager.Play( "srb_se_dialog_close" );
					}
					else if ( !mHeroInfoWinAcsRplChk.isPlaying )
					{
						mHeroInfoWinAcsRplChk.gameObject.SetActive( false );
					}
				}

				if ( mInfoAcsOver )
				{
					if ( !mHeroInfoWinAcsOver.gameObject.activeSelf || !mHeroInfoWinAcsOver.playAutomatically )
					{
						if ( !mHeroInfoWinAcsSel.gameObject.activeSelf )
						{
							mHeroInfoWinAcsOver.gameObject.SetActive( true );
							mHeroInfoWinAcsOver.Play( "cmn_window_open_black" );
							mHeroInfoWinAcsOver.playAutomatically = true;

							SoundManager.Play( "srb_se_dialog_disp" );
						}
					}
				}
				else if ( mHeroInfoWinAcsOver.gameObject.activeSelf )
				{
					if ( mHeroInfoWinAcsOver.playAutomatically )
					{
						mHeroInfoWinAcsOver.Play( "cmn_window_close_black" );
						mHeroInfoWinAcsOver.playAutomatically = false;

						SoundManager.Play( "srb_se_dialog_close" );
					}
					else if ( !mHeroInfoWinAcsOver.isPlaying )
					{
						mHeroInfoWinAcsOver.gameObject.SetActive( false );
					}
				}

				// One window serves both the confirmation and the result; only its text child
				// differs.
				if ( mInfoColchgConfirm || mInfoColchgResult )
				{
					if ( !mHeroInfoWinColchg.gameObject.activeSelf || !mHeroInfoWinColchg.playAutomatically )
					{
						mHeroInfoWinColchg.gameObject.SetActive( true );
						mHeroInfoWinColchg.Play( "cmn_window_open_black" );
						mHeroInfoWinColchg.playAutomatically = true;

						SoundManager.Play( "srb_se_dialog_disp" );
					}

					ProjectUtil.findObj( mHeroInfoWinColchg.transform, "txt_info_befor" ).gameObject.SetActive( mInfoColchgConfirm );
					ProjectUtil.findObj( mHeroInfoWinColchg.transform, "txt_info_after" ).gameObject.SetActive( mInfoColchgResult );
				}
				else if ( mHeroInfoWinColchg.gameObject.activeSelf )
				{
					if ( mHeroInfoWinColchg.playAutomatically )
					{
						mHeroInfoWinColchg.Play( "cmn_window_close_black" );
						mHeroInfoWinColchg.playAutomatically = false;

						SoundManager.Play( "srb_se_dialog_close" );
					}
					else if ( !mHeroInfoWinColchg.isPlaying )
					{
						mHeroInfoWinColchg.gameObject.SetActive( false );
					}
				}

				// Character buttons hide in view mode or when buttons are hidden. View and camera
				// also hide during the greeting. Soul arts also needs the soul skill icon shown
				// and a non-empty mAuth.
				mBtnInfoCharaMotion.gameObject.SetActive( !mIsView  &&  !mInfoInvis );
				mBtnInfoCharaVoice.gameObject.SetActive( !mIsView  &&  !mInfoInvis );
				mBtnInfoCharaView.gameObject.SetActive( !mIsView  &&  !mInfoInvis  &&  !mHello );
				mBtnInfoCharaCamera.gameObject.SetActive( !mIsView  &&  !mInfoInvis  &&  !mHello );
				mBtnInfoCharaSoulArts.gameObject.SetActive( !mIsView  &&  !mInfoInvis  &&  mHeroInfoSkillSoul.gameObject.activeSelf   &&  !string.IsNullOrEmpty( mAuth ) );

				mBtnInfoCharaColchg.gameObject.SetActive( !mIsView  &&  !mInfoInvis && mScrColchg.GetObjNum() > 1 );
				// On means the scroller is at the current color: the apply button is disabled and
				// the current label shows.
				On  = mScrColchg.CurrentIndex == mColchgCrnt;
				mBtnColchg.isEnabled = !On;
				mLblColchgCurrent.gameObject.SetActive( On );
				// On is reused here. It stays true with no selection, or when a different selected
				// color passes IsEnableColor. Otherwise it becomes false, which gives the use
				// plate and shows the release sprite.
				if ( mColchgSel == null )
				{
					On  = true;
				}
				else if ( !On && mInfoData != null && mInfoData.userData.IsEnableColor( mColchgSel.colorType ) )
				{
					On  = true;
				}
				mSprColchgPlate.spriteName  = On ? "cmn_btn_yes_base" : "cmn_btn_yes_use";
				mBtnColchg.normalSprite = mSprColchgPlate.spriteName;
				mLblColchgChoice.gameObject.SetActive( On  &&  mBtnColchg.isEnabled );
				mSprColchgRelease.gameObject.SetActive( !On );

				// Inside the color panel the hide button always shows. View and camera show only
				// when buttons are visible and the greeting is off, and the rest when buttons are
				// visible.
				foreach ( Transform obj in mHeroInfoColchg.transform )
				{
					On  = !mInfoInvis;
					if ( obj == mBtnInfoColchgInvis.transform )
					{
						On  = true;
					}
					else if ( obj == mBtnInfoColchgView.transform || obj == mBtnInfoColchgCamera.transform )
					{
						On  = On  &&  !mHello;
					}
					obj.gameObject.SetActive( On );
				}


				mHeroInfoCharaMotion.SetActive( mInfoMotion );
				mHeroInfoCharaVoice.SetActive( mInfoVoice );


				// On is reused to mean that the model base became active during this call.
				On  = mModelBase.activeSelf;
				// Shown with the model when the model camera is on, or always in capture mode.
				mModelBase.SetActive( mModelAll.activeSelf  &&  mModelCam.enabled  ||  mIsCapture > 0 );
				if ( !On && mModelBase.activeSelf )
				{
					On  = true;
				}
				else
				{
					On  = false;
				}
				// The render texture is created once, at the default size with a 24-bit depth
				// buffer and ARGB32, and shown through the model object's UITexture.
				if ( mModelCam.targetTexture == null )
				{
					var texture = mModelObj.GetComponent<UITexture>();

					RenderTexture rt = new RenderTexture( CameraAdjustAspect.defaultWidth, CameraAdjustAspect.defaultHeight, 24, RenderTextureFormat.ARGB32 );
					mModelCam.targetTexture = rt;
					texture.mainTexture = rt;
				}


				// Return shows outside dialogs, tutorial, auth and capture, from CHARA onward,
				// unless the character or color panel has its buttons hidden.
				mHeroReturn.SetActive( !mInfoRich  &&  !mInfoStat  &&  mInfoType >= TYPE.CHARA  &&  mTutorial == TUTORIAL.NONE  &&  !SceneAuth.isPlay()
					&&  mIsCapture <= 0  &&  ( !mHeroInfoChara.activeSelf  && !mHeroInfoColchg.activeSelf  ||  !mInfoInvis ) );

				mHeroInfoMenu.SetActive( !mIsView  &&  !mIsOffLine  &&  mInfoType >= TYPE.CHARA  &&  ( mHeroInfoStat.activeSelf  ||  mHeroInfoProfile.activeSelf  ||  mHeroInfoRebirth.activeSelf  ||  mScnGrowth.activeSelf || mHeroInfoAccessory.activeSelf ) );

				mBtnHeroInfoMenuCol.isEnabled = mScrColchg.GetObjNum() > 1;

				if ( mHeroInfoMenu.activeSelf && mMenu )
				{
					if ( !mAnmHeroInfoMenu.gameObject.activeSelf || !mAnmHeroInfoMenu.playAutomatically )
					{
						// The open menu is drawn at depth and sorting order 4000 and dropped back
						// to 2500 when closing.
						mPnlHeroInfoMenu.depth = 4000;
						mPnlHeroInfoMenu.sortingOrder = 4000;
						mAnmHeroInfoMenu.gameObject.SetActive( true );
						mAnmHeroInfoMenu.Play( "MenuIn" );
						mAnmHeroInfoMenu.playAutomatically = true;

						SoundManager.Play( "srb_se_dialog_disp" );
					}
				}
				else if ( mAnmHeroInfoMenu.gameObject.activeSelf )
				{
					if ( mAnmHeroInfoMenu.playAutomatically )
					{
						mPnlHeroInfoMenu.depth = 2500;
						mPnlHeroInfoMenu.sortingOrder = 2500;
						mAnmHeroInfoMenu.Play( "MenuOut" );
						mAnmHeroInfoMenu.playAutomatically = false;

						SoundManager.Play( "srb_se_dialog_close" );
					}
					else if ( !ProjectUtil.isAnimation( mAnmHeroInfoMenu ) )
					{
						mAnmHeroInfoMenu.gameObject.SetActive( false );
					}
				}

				// When a non-breath motion has under 0.5 seconds left or has finished, breathing
				// resumes and the greeting ends. The same check also applies to breathing when the
				// model base has just reappeared.
				if ( mModel != null )
				{
					if ( mModel.activeSelf )
					{
						if ( MotionManager.GetPlayingMotionType( mModel ) != MotionManager.MOTION_TYPE.BREATH || On )
						{
							if ( MotionManager.GetAnimationTimeLeft( mModel ) < 0.5f || MotionManager.IsFinished( mModel ) )
							{
								MotionManager.Play( mModel, MotionManager.MOTION_TYPE.BREATH, true );
								ModelManager.ResetBust( mModel );
								mHello  = false;
							}
						}
					}
				}
			}
			break;
		case STEP.SLEEP:
			{
				if ( mScene.activeSelf )
				{
					mHeroInfo.SetActive( false );
					// initDisp runs again on each entry, before the parameter is read.
					initDisp();

					bool init = true;
					if ( mSceneParam == null )
					{
						mInfoData = null;
						mIsView = false;
						mIsWakeup = false;
						mIsAccessory = false;
						mIsColchg = false;
						mIsCapture = 0;
						mIsOffLine = false;
					}
					else
					{
						SceneHeroInfoParam param = mSceneParam as SceneHeroInfoParam;
						mInfoData = param.infoData;
						mIsView = param.isView;
						mIsWakeup = param.isWakeup;
						mIsAccessory = param.isAccessory;
						mIsColchg = param.isColchg;
						// Capture becomes 1 or 0; elsewhere it is tested as above or at most 0.
						mIsCapture = param.isCapture ? 1 : 0;
						// Stale jump and tutorial-end values from an earlier visit are cleared, so
						// they neither blur the view nor report an end.
						param.jumpChara = -1;
						param.isTutorialEnd = false;
						// isNoFade suppresses the entry fade.
						if( param.isNoFade )
						{
							init = false;
						}
						mIsOffLine = param.isOffLine;
					}

					if ( init )
					{
						SceneManager.GetInstance().Fade = true;
					}
					mEnd = 0;

					if ( !DataManager.GetCloseModeState().IsOpenMemories() )
					{
						setTutorial();
					}

					mStep = STEP.LIVE;

					// Matches the cue sheet unloaded in the exit teardown.
					SoundManager.LoadCueSheet( "se_selector" );
				}
			}
			break;
		}
	}
}
