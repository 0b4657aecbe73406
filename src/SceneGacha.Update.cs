/*
 * Runs the gacha scene one frame at a time as a step machine. INIT queues the bundle and sound
 * loads. WAIT holds until the scene object is active, a GachaStartCmd has been sent with the
 * network idle, and no bundles of this type are still loading. WAIT_LOADLIST builds the gacha list
 * once lineup data exists. LIVE then drives the interactive screen each frame, handling selection,
 * common-window buttons, result parsing and mode handlers. When the scene goes inactive or another
 * menu is chosen, LIVE moves to SLEEP, and reactivation passes through RECONNECT, which shares the
 * startCmd field with WAIT, before LIVE resumes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public partial class SceneGacha : AbstractScene
{
	public override void Update()
	{
		// Collects every reason to wait this frame; if any check sets it, the step breaks without
		// advancing and is retried on the next Update.
		bool flag = false;
		switch (this.mStep)
		{
		case SceneGacha.STEP.INIT:
		{
			// Until user character data exists, INIT does nothing and repeats next frame.
			if (DataManager.GetUserCharadata() == null)
			{
				break;
			}
			// cueNo is 97 while the scene object is inactive and 0 once it is active, and the same
			// value goes to every load below; WAIT later changes still-pending loads of this type
			// to 0 through ChangeLoadAssetBundlePriority.
			int cueNo = (!this.mScene.activeSelf) ? 97 : 0;
			AssetUtil.LoadAssetBundles(SceneGacha.LoadList, base.GetType(), cueNo);
			AssetUtil.LoadSound("srb_bgm010", base.GetType(), cueNo);
			AssetUtil.LoadSound("se_gacha", base.GetType(), cueNo);
			// The tutorial GUI bundle is only loaded while the tutorial number is below Max.
			if (DataManager.GetUserData().TutorialNo < UserData.TutorialData.Max)
			{
				AssetUtil.LoadAssetBundle("Tutorial/GUI/GUI_Tutorial_Gacha", base.GetType(), cueNo);
			}
			// The step returns right after switching, so WAIT's checks start on the next frame.
			this.mStep = SceneGacha.STEP.WAIT;
			return;
		}
		case SceneGacha.STEP.WAIT:
		{
			if (!this.mScene.activeSelf)
			{
				break;
			}
			// A busy network blocks progress; the start command is created and sent only while
			// startCmd is null, so it is not re-sent on later frames.
			if (NetworkManager.Stat != NETWORK_STATUS.NONE)
			{
				flag = true;
			}
			else if (this.startCmd == null)
			{
				this.startCmd = new GachaStartCmd();
				NetworkManager.Request(this.startCmd);
				flag = true;
			}
			// While bundles load, the loading window stays visible; it is hidden on the first
			// frame nothing of this type is loading.
			if (AssetUtil.IsLoadingAssetBundle(base.GetType()))
			{
				AssetUtil.ChangeLoadAssetBundlePriority(base.GetType(), 0);
				SceneManager.GetInstance().SetLoadingWindow(true);
				flag = true;
			}
			else
			{
				SceneManager.GetInstance().SetLoadingWindow(false);
			}
			// The network, start-command and bundle checks must all clear on the same frame before
			// the scene initialises.
			if (flag)
			{
				break;
			}
			SoundManager.LoadCueSheet("se_gacha");
			SoundManager.PlayBGM("srb_bgm010");
			this.initAsset();
			// With the lineup cleared, WAIT_LOADLIST polls until GetGachaLineupData returns data
			// again.
			DataManager.ClearGachaLineupData();
			if (DataManager.GetUserData().TutorialNo == UserData.TutorialData.TD_SpiritGacha)
			{
				this.mMode = SceneGacha.Mode.TUTORIAL;
				this.mTutorialPhase = SceneGacha.TUTORIAL_MODE.PREPARE_WINDOW;
				DataManager.SetGachaTutorialFlag(true);
			}
			this.mCheckChangeDay = false;
			this.mStep = SceneGacha.STEP.WAIT_LOADLIST;
			// Fade stays on until the list is built in WAIT_LOADLIST, and while it is on, LIVE
			// keeps the camera and the scroll control off.
			SceneManager.GetInstance().Fade = true;
			return;
		}
		case SceneGacha.STEP.WAIT_LOADLIST:
		{
			// The Count check means LoadGachaList only fills an empty list.
			if (DataManager.GetGachaLineupData() != null && this.gachaDataList.Count <= 0)
			{
				this.LoadGachaList();
				SceneManager.GetInstance().Fade = false;
				this.mStep = SceneGacha.STEP.LIVE;
			}
			return;
		}
		case SceneGacha.STEP.LIVE:
		{
			// While isWaitLoadList is set, all purchase buttons are hidden and the list is rebuilt
			// once the DataManager is idle, lineup data exists and the list is empty; the flag is
			// then cleared.
			if (this.isWaitLoadList)
			{
				this.mButtonFew.SetActive(false);
				this.mButtonMany.SetActive(false);
				this.mButtonSingle.SetActive(false);
				this.mButtonCenterMany.SetActive(false);
				this.mStepupBalloon.SetActive(false);
				if (!DataManager.IsUpdating() && DataManager.GetGachaLineupData() != null && this.gachaDataList.Count <= 0)
				{
					this.LoadGachaList();
					this.isWaitLoadList = false;
					return;
				}
			}
			else
			{
				if (this.clickNoahPass)
				{
					NoahManager.Offer();
					this.clickNoahPass = false;
				}
				// Web-view jump requests are handled only after the common window closes; a gacha
				// jump sets mNext to GACHA, which the check below turns into a menu cancel, and
				// every other state is simply reset to NONE.
				if (!CmnWindow.GetInstance().isActive() && this.mWebView && CmnWindow.GetInstance().mWebJumpState != BsWebView.STATE.NONE)
				{
					if (CmnWindow.GetInstance().mWebJumpState == BsWebView.STATE.REQUEST_JUMP_GACHA)
					{
						this.mNext = CmnMenu.MENU.GACHA;
						this.mWebView = false;
					}
					CmnWindow.GetInstance().mWebJumpState = BsWebView.STATE.NONE;
				}
				// The bonus notice is shown once, when the screen is back in MODE_MAX after a pull
				// that returned bonus items.
				if (this.mMode == SceneGacha.Mode.MODE_MAX && this.isOmake)
				{
					string text = "ガチャのおまけは\nプレゼントボックスに送られました";
					CmnWindow.GetInstance().SetWindowContents(true, "確認", text, CmnWindow.BUTTON_TYPE.BUTTON_TYPE_OK, true);
					this.isOmake = false;
					this.mOmakeList.Clear();
				}
				if (DataManager.GetUserData().TutorialNo != UserData.TutorialData.TD_SpiritGacha)
				{
					if (ProjectUtil.findObj(this.mGachaAll.transform, "Campaign_time").gameObject.activeSelf)
					{
						// rookieCampEnd is used as DateTime ticks.
						TimeSpan timeSpan = new DateTime(DataManager.GetLoginBonus().rookieCampEnd) - TimeManager.Now;
						string text2 = "00:00:00";
						if (timeSpan.TotalSeconds > 0.0)
						{
							// Days are folded into the hour field, which is not padded: 1 day 2 h
							// 5 min 9 s becomes "26:05:09".
							text2 = (timeSpan.Days * 24 + timeSpan.Hours).ToString() + ":" + timeSpan.Minutes.ToString("D2") + ":" + timeSpan.Seconds.ToString("D2");
							ProjectUtil.findObj(this.mGachaAll.transform, "Campaign_time").Find("num_time").gameObject.SetActive(true);
							ProjectUtil.findObj(this.mGachaAll.transform, "Campaign_time").Find("txt_last").gameObject.SetActive(true);
							ProjectUtil.findObj(this.mGachaAll.transform, "Campaign_time").Find("num_time").GetComponent<UILabel>().text = text2;
							ProjectUtil.findObj(this.mGachaAll.transform, "Campaign_time").Find("txt_end").gameObject.SetActive(false);
						}
						else
						{
							ProjectUtil.findObj(this.mGachaAll.transform, "Campaign_time").Find("num_time").gameObject.SetActive(false);
							ProjectUtil.findObj(this.mGachaAll.transform, "Campaign_time").Find("txt_last").gameObject.SetActive(false);
							ProjectUtil.findObj(this.mGachaAll.transform, "Campaign_time").Find("txt_end").gameObject.SetActive(true);
						}
					}
				}
				// Only buttons whose txt_time object is active get their countdown refreshed.
				foreach (SceneGachaSelectButton current in this.listBtns)
				{
					if (current.thisObj.transform.Find("txt_time").gameObject.activeSelf)
					{
						this.UpdateTimeCountGachaBtn(current);
					}
				}
				// flag2 is true while SceneHeroInfo is active; it blocks leaving, the return
				// button, the camera and the scroll control below.
				bool flag2 = SceneManager.GetInstance().IsActiveScene(typeof(SceneHeroInfo));
				if (this.mNext == CmnMenu.MENU.NONE)
				{
					this.mNext = CmnMenu.GetInstance().getMenu();
				}
				// Choosing the gacha menu while already here is cancelled instead of treated as a
				// destination.
				if (this.mNext == CmnMenu.MENU.GACHA)
				{
					this.mNext = CmnMenu.MENU.NONE;
					CmnMenu.GetInstance().cancelMenu();
				}
				// The scene sleeps when its object is inactive or a destination is pending, unless
				// the hero info scene is open.
				if (!flag2 && (!this.mScene.activeSelf || this.mNext != CmnMenu.MENU.NONE))
				{
					DataManager.SetTotalHeroPower(false);
					base.IsEnd(true);
					this.mCamera.enabled = false;
					this.mStep = SceneGacha.STEP.SLEEP;
					return;
				}
				if (this.mSelectGachaAmount == SceneGacha.SELECT_AMOUNT.NONE)
				{
					if (this.mPrepareBtns)
					{
						this.SetSelectGachaKindButtons();
					}
					else
					{
						// A RequestIndex of 0 or more is a pending scroll target, and the
						// selection follows it at once; the request is cleared to -1 once
						// CurrentIndex reaches it. Example: request 3 while current is 1 selects
						// order 3 and keeps the request until current becomes 3.
						if (this.mRightBtnScrollCtrl.RequestIndex >= 0)
						{
							this.mSelectGachaOrder = this.mRightBtnScrollCtrl.RequestIndex;
							if (this.mRightBtnScrollCtrl.CurrentIndex == this.mRightBtnScrollCtrl.RequestIndex)
							{
								this.mRightBtnScrollCtrl.RequestIndex = -1;
							}
						}
						else
						{
							this.mSelectGachaOrder = this.mRightBtnScrollCtrl.CurrentIndex;
						}
						foreach (SceneGachaSelectButton current2 in this.listBtns)
						{
							if (current2.orderNo == this.mSelectGachaOrder)
							{
								// mSelectGachaId still holds the previous selection here; it is
								// updated only when the order changes.
								if (CmnMenu.GetInstance().isGachaNew(this.mSelectGachaId))
								{
									CmnMenu.GetInstance().clrGachaNew(this.mSelectGachaId);
								}
								// Per-change work runs once per new selection; the click sound is
								// skipped when the old order is -1, as on the first selection.
								if (this.mSelectGachaOrderOld != this.mSelectGachaOrder)
								{
									if (this.mSelectGachaOrderOld != -1)
									{
										SoundManager.Play("srb_se_click", false, null, false);
									}
									this.mSelectGachaOrderOld = this.mSelectGachaOrder;
									this.ShowGachaLabel(this.mSelectGachaOrder);
									current2.isSelect = true;
									this.mSelectGachaIdOld = this.mSelectGachaId;
									this.mSelectGachaId = current2.id;
									// The "new" badge is hidden on the button that was selected
									// before this change.
									foreach (SceneGachaSelectButton current3 in this.listBtns)
									{
										if (current3.id == this.mSelectGachaIdOld && current3.thisObj.transform.Find("img_new").gameObject.activeSelf)
										{
											current3.thisObj.transform.Find("img_new").gameObject.SetActive(false);
										}
									}
									current2.transform.Find("Eff_current").gameObject.SetActive(true);
								}
							}
							else
							{
								current2.isSelect = false;
								current2.transform.Find("Eff_current").gameObject.SetActive(false);
							}
						}
						// gachaParamSingle is indexed by order number, so it needs an entry for
						// every order the scroll control can report.
						this.ShowUserAssets(this.mSelectGachaOrder, this.gachaParamSingle[this.mSelectGachaOrder].priceItemId);
					}
				}
				if (!flag2 && CmnMenu.GetInstance().getReturn() && this.mMode == SceneGacha.Mode.MODE_MAX)
				{
					this.ClickReturn();
				}
				// The return type and the menu visibility both depend on whether the mode is
				// MODE_MAX.
				CmnMenu.GetInstance().setRetType((this.mMode != SceneGacha.Mode.MODE_MAX) ? CmnMenu.RETURN.NONE : CmnMenu.RETURN.RETCAL);
				CmnMenu.GetInstance().hideMenu(this.mMode != SceneGacha.Mode.MODE_MAX);
				if (this.mMode == SceneGacha.Mode.MODE_MAX)
				{
					CmnMenu.GetInstance().setTitle("ガチャ");
					CmnMenu.GetInstance().setInfo("ガチャを選択してください");
				}
				else
				{
					CmnMenu.GetInstance().setTitle(string.Empty);
				}
				// The YES, NO and no-button paths rewind the same result phases and reset
				// mSelectGachaAmount, so kind selection resumes on the next frame.
				if (CmnWindow.GetInstance().isActive())
				{
					if (CmnWindow.GetInstance().BtnOK)
					{
						CmnWindow.GetInstance().SetWindowContents(false, "null_title", "null_text", CmnWindow.BUTTON_TYPE.BUTTON_TYPE_YES_NO, true);
						this.mSelectGachaAmount = SceneGacha.SELECT_AMOUNT.NONE;
					}
					if (CmnWindow.GetInstance().BtnYES)
					{
						if (this.mResultPhase == 14)
						{
							this.mResultPhase = 12;
						}
						else if (this.mItemResultPhase == 4)
						{
							this.mItemResultPhase = 2;
						}
						CmnWindow.GetInstance().SetWindowContents(false, string.Empty, string.Empty, CmnWindow.BUTTON_TYPE.BUTTON_TYPE_OK, false);
						CmnWindow.GetInstance().SetEireiWindow(true, false);
						this.mSelectGachaAmount = SceneGacha.SELECT_AMOUNT.NONE;
					}
					if (CmnWindow.GetInstance().BtnNO)
					{
						if (this.mResultPhase == 14)
						{
							this.mResultPhase = 12;
						}
						else if (this.mItemResultPhase == 4)
						{
							this.mItemResultPhase = 2;
						}
						CmnWindow.GetInstance().SetWindowContents(false, "null_title", "null_text", CmnWindow.BUTTON_TYPE.BUTTON_TYPE_YES_NO, true);
						this.mSelectGachaAmount = SceneGacha.SELECT_AMOUNT.NONE;
					}
					if (CmnWindow.GetInstance().GetCmnWindowUseYesBtn())
					{
						this.ClickInfoYes();
					}
					else if (CmnWindow.GetInstance().GetCmnWindowUseNoBtn())
					{
						if (this.mResultPhase == 14)
						{
							this.mResultPhase = 12;
						}
						else if (this.mItemResultPhase == 4)
						{
							this.mItemResultPhase = 2;
						}
						this.mSelectGachaAmount = SceneGacha.SELECT_AMOUNT.NONE;
					}
					// mNext set here is acted on by the exit check on the next frame, since this
					// frame's check has already run.
					if (CmnWindow.GetInstance().mJumpTouenMenu)
					{
						CmnWindow.GetInstance().ClickMikoCardMaxWindowClose();
						CmnWindow.GetInstance().mJumpTouenMenu = false;
						this.mNext = CmnMenu.MENU.HERO_SPIRIT;
						SceneHeroSpiritParam sceneHeroSpiritParam = new SceneHeroSpiritParam();
						sceneHeroSpiritParam.mode = SceneHeroSpiritParam.MODE.PVPMENU;
						this.mNextSceneParam = sceneHeroSpiritParam;
					}
				}
				// The button scroll is locked while the common window or the lineup window is
				// open.
				bool flag3 = CmnWindow.GetInstance().isActive();
				flag3 |= ProjectUtil.findObj(this.mScnGacha.transform, "Window_Lineup").gameObject.activeSelf;
				this.mRightBtnScrollCtrl.IsLock = flag3;
				// The result lists are cleared on every frame until the DataManager is idle and a
				// last result exists; only then is isGachaResult reset.
				if (this.isGachaResult)
				{
					this.gachaResultList.Clear();
					this.spiritList.Clear();
					this.itemList.Clear();
					this.mikoList.Clear();
					this.mDicCharData.Clear();
					if (!DataManager.IsUpdating() && DataManager.GetGachaLineupData().GetLastGachaResult() != null)
					{
						if (DataManager.GetGachaLineupData().GetLastGachaResult().getBonusItemList.Count > 0)
						{
							this.isOmake = true;
							foreach (ProtocolItemData current4 in DataManager.GetGachaLineupData().GetLastGachaResult().getBonusItemList)
							{
								this.mOmakeList.Add(current4);
							}
						}
						this.gachaResultList = DataManager.GetGachaLineupData().GetLastGachaResult().gachaResultList;
						foreach (GachaResult current5 in this.gachaResultList)
						{
							// Results are split by item kind: characters, PVP lottery cards, and
							// everything else.
							ItemKind itemKind = ItemUtil.GetItemKind(current5.itemData.itemId);
							if (itemKind == ItemKind.CHARA)
							{
								if (this.spiritList == null)
								{
									this.spiritList = new List<GachaResult>();
								}
								this.spiritList.Add(current5);
							}
							else if (itemKind == ItemKind.PVP_LOTTERY_CARD)
							{
								if (this.mikoList == null)
								{
									this.mikoList = new List<GachaResult>();
								}
								this.mikoList.Add(current5);
							}
							else
							{
								if (this.itemList == null)
								{
									this.itemList = new List<GachaResult>();
								}
								this.itemList.Add(current5);
							}
						}
						// One CharData is built per distinct character id. An SSR with
						// limitOverNum 0 outside the tutorial calls SceneHome.getGachaSSR.
						foreach (GachaResult current6 in DataManager.GetGachaLineupData().GetLastGachaResult().gachaResultList)
						{
							int itemId = current6.itemData.itemId;
							if (ItemUtil.GetItemKind(current6.itemData.itemId) == ItemKind.CHARA && !this.mDicCharData.ContainsKey(itemId))
							{
								CharBaseData charBaseData = ItemUtil.GetItemModel(itemId) as CharBaseData;
								CharData charData = new CharData(charBaseData, DataManager.GetAllCharaData().GetUserCharadata(itemId), DataManager.mCityParam, null, true);
								this.mDicCharData.Add(itemId, charData);
								if (charData.rarelity == CharController.RARELITY.SSR && current6.limitOverNum == 0 && this.mTutorialPhase <= SceneGacha.TUTORIAL_MODE.NONE)
								{
									SceneHome.getGachaSSR();
								}
							}
						}
						// newSpiritList keeps only the character results whose limitOverNum is 0.
						this.newSpiritList.Clear();
						if (this.spiritList.Count > 0)
						{
							foreach (GachaResult current7 in this.spiritList)
							{
								if (current7.limitOverNum == 0)
								{
									this.newSpiritList.Add(current7);
								}
							}
						}
						this.isGachaResult = false;
						this.mResultPhase = 0;
						this.mItemResultPhase = 0;
						this.mMikoDetailPhase = 0;
					}
				}
				switch (this.mMode)
				{
				case SceneGacha.Mode.TUTORIAL:
					this.GachaTutorial();
					break;
				case SceneGacha.Mode.GACHA_GOLD_PRODUCTION:
					// Skipping the movie sets both production phases to their end values before
					// GoldGachaProductionManager runs; when it reports completion, the mode moves
					// to the result with a fade.
					if (this.mSkipGachaMovie)
					{
						this.mGoldAuthPhase = SceneGacha.GOLD_AUTH_PHASE.MAX;
						this.mAuthPhase = 999;
					}
					if (this.GoldGachaProductionManager())
					{
						this.mMode = SceneGacha.Mode.GACHA_GOLD_RESULT;
						SceneManager.GetInstance().Fade = true;
					}
					break;
				case SceneGacha.Mode.GACHA_GOLD_RESULT:
					this.GoldGachaResult();
					break;
				}
				// The day-change check runs once per entry into LIVE, after the mode leaves
				// MODE_NONE and no window is open; WAIT and RECONNECT reset the flag.
				if (!this.mCheckChangeDay && this.mMode != SceneGacha.Mode.MODE_NONE && !CmnWindow.GetInstance().isActive())
				{
					NetworkManager.GetInstance().CheckChangeDay();
					this.mCheckChangeDay = true;
				}
				this.mCamera.enabled = (!flag2 && (this.mMode == SceneGacha.Mode.MODE_MAX || this.mMode == SceneGacha.Mode.MODE_NONE || this.mMode == SceneGacha.Mode.GACHA_GOLD_RESULT) && !SceneManager.GetInstance().Fade);
				this.mGachaAll.SetActive(!this.mResultAll.activeSelf);
				this.mRightBtnScrollCtrl.gameObject.SetActive(!flag2 && (this.mMode == SceneGacha.Mode.MODE_MAX || this.mMode == SceneGacha.Mode.MODE_NONE || this.mMode == SceneGacha.Mode.GACHA_GOLD_RESULT) && !SceneManager.GetInstance().Fade);
				return;
			}
			break;
		}
		// SLEEP waits for the scene object to become active again, then drops any pending
		// destination and nulls startCmd so RECONNECT sends a fresh request.
		case SceneGacha.STEP.SLEEP:
			if (this.mScene.activeSelf)
			{
				this.mNext = CmnMenu.MENU.NONE;
				this.mNextSceneParam = null;
				base.IsEnd(false);
				this.mCamera.enabled = false;
				this.startCmd = null;
				this.mStep = SceneGacha.STEP.RECONNECT;
				SoundManager.PlayBGM("srb_bgm010");
				return;
			}
			break;
		// Same wait as WAIT: the network must be idle and the start command sent before resuming.
		case SceneGacha.STEP.RECONNECT:
			if (NetworkManager.Stat != NETWORK_STATUS.NONE)
			{
				flag = true;
			}
			else if (this.startCmd == null)
			{
				this.startCmd = new GachaStartCmd();
				NetworkManager.Request(this.startCmd);
				flag = true;
			}
			if (flag)
			{
				break;
			}
			this.mCamera.enabled = true;
			if (DataManager.GetUserData().TutorialNo == UserData.TutorialData.TD_SpiritGacha)
			{
				this.mStep = SceneGacha.STEP.TUTORIAL;
				this.mTutorialPhase = SceneGacha.TUTORIAL_MODE.PREPARE_WINDOW;
			}
			else
			{
				// Outside the tutorial, the scene resumes in MODE_MAX.
				this.mMode = SceneGacha.Mode.MODE_MAX;
				this.mTutorialPhase = SceneGacha.TUTORIAL_MODE.NONE;
			}
			this.mStep = SceneGacha.STEP.LIVE;
			this.mCheckChangeDay = false;
			return;
		// The TUTORIAL step hands every frame to GachaTutorial.
		case SceneGacha.STEP.TUTORIAL:
			this.GachaTutorial();
			break;
		default:
			return;
		}
	}
}
