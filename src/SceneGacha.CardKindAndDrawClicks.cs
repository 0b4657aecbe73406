/*
 * Picks the rarity-specific reveal animation for each drawn card and handles the gacha screen's
 * button clicks. SelectCardKind and SelectMikoCardKind read the entry at gachaCount from
 * spiritList or mikoList. Each one chooses the matching child of mAuth, moves the card under it,
 * sets up the rarity sound and voice, and starts the Front and Back images. Most click handlers
 * are gated by btnOK. ClickGachaFew and ShowClickManyContents compare the price with what the
 * player holds and open either a use-confirmation window or a shortage window. ClickInfoYes then
 * posts the play request, switches mMode to GACHA_GOLD_PRODUCTION and clears the previous results,
 * or in GACHA_GOLD_RESULT advances mResultPhase or mItemResultPhase from fixed values.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

using UnityEngine.UI;

public partial class SceneGacha : AbstractScene
{
	// 表示するキャラの種類を決める
	void SelectCardKind()
	{
		// 仮のSSRだったら仮のオーラ演出
		mNewSSRAuth = null;
		// Both SSR fields are cleared at the start so values from the previous card cannot carry
		// over. They are refilled only for an SSR whose limitOverNum is 0, and a non-empty
		// mNewSSRAuth later shortens the play timing.
		mNewSSRModel = null;

		// auth部分の調整
		CharData charaData = null;
		// TryGetValue leaves charaData null when this entry's itemId is not a key of mDicCharData.
		// In that case the else branch below uses the Gacha_SSR object and logs, and the sound and
		// voice block is skipped.
		mDicCharData.TryGetValue(spiritList[gachaCount].itemData.itemId, out charaData);
		if(charaData != null)
		{
			// Each rarity maps to a child of mAuth named Gacha_ plus the rarity, and to the timing
			// array of the same rarity on GachaAuthTiming. Any rarity outside the five listed uses
			// the C pair.
			if(charaData.rarelity == CharController.RARELITY.SSR)
			{
				mGachaAuth = ProjectUtil.findObj(mAuth.transform, "Gacha_SSR").gameObject;
				mAuthTiming = mAuth.GetComponent<GachaAuthTiming>().SSR;

				// This is the same limitOverNum == 0 test that turns fnt_new on below.
				if(spiritList[gachaCount].limitOverNum == 0)
				{
					// The soul-arts skill object is fetched only to read authName from its
					// SoulArtsCode component, and it is destroyed right after. If the component is
					// missing, mNewSSRAuth stays null and no timing offset applies.
					var soulArts = CharBattleUtil.GetSkill(charaData.soulArts.actionObjectName);
					var code = soulArts.GetComponent<SoulArtsCode>();
					if(code != null)
					{
						mNewSSRAuth = code.authName;
					}
					Object.Destroy(soulArts);
					soulArts = null;

					mNewSSRModel = charaData.modelPrefabName;
				}
			}
			else if( charaData.rarelity == CharController.RARELITY.SR )
			{
				mGachaAuth = ProjectUtil.findObj(mAuth.transform, "Gacha_SR").gameObject;
				mAuthTiming = mAuth.GetComponent<GachaAuthTiming>().SR;
			}
			else if(charaData.rarelity == CharController.RARELITY.R)
			{
				mGachaAuth = ProjectUtil.findObj(mAuth.transform, "Gacha_R").gameObject;
				mAuthTiming = mAuth.GetComponent<GachaAuthTiming>().R;
			}
			else if(charaData.rarelity == CharController.RARELITY.UC)
			{
				mGachaAuth = ProjectUtil.findObj(mAuth.transform, "Gacha_UC").gameObject;
				mAuthTiming = mAuth.GetComponent<GachaAuthTiming>().UC;
			}
			else if(charaData.rarelity == CharController.RARELITY.C)
			{
				mGachaAuth = ProjectUtil.findObj(mAuth.transform, "Gacha_C").gameObject;
				mAuthTiming = mAuth.GetComponent<GachaAuthTiming>().C;
			}
			else
			{
				mGachaAuth = ProjectUtil.findObj(mAuth.transform, "Gacha_C").gameObject;
				mAuthTiming = mAuth.GetComponent<GachaAuthTiming>().C;
			}

			// SetParent with worldPositionStays false keeps mCardRich's local transform values, so
			// the card sits at the Card anchor of whichever rarity object was chosen.
			mCardRich.transform.SetParent(ProjectUtil.findObj(mGachaAuth.transform, "Card"), false);
		}
		else
		{
			mGachaAuth = ProjectUtil.findObj(mAuth.transform, "Gacha_SSR").gameObject;
			mCardRich.transform.SetParent(ProjectUtil.findObj(mGachaAuth.transform,"Card"), false);
			Debug.Log("charaData is NULL!!");
		}
		// Front and Back are looked up on every call because mGachaAuth changes with rarity. Every
		// Gacha_ object used here therefore needs both children.
		mFront = mGachaAuth.transform.Find("Front").GetComponent<AEAuth3.NGUIAEImage>();
		mBack = mGachaAuth.transform.Find("Back").GetComponent<AEAuth3.NGUIAEImage>();

		// stop is called only when isPlay reports a running SceneAuth, while destory runs on every
		// call.
		if( SceneAuth.isPlay() )
		{
			SceneAuth.stop();
		}
		SceneAuth.destory();

		// The chosen object and its Card child are both activated, because the Card child is
		// toggled separately from its parent.
		mGachaAuth.SetActive(true);
		ProjectUtil.findObj(mGachaAuth.transform, "Card").gameObject.SetActive(true);

		// once目新キャラ演出の表示切替
		if(spiritList[gachaCount].limitOverNum == 0)
		{
			// fnt_new is set explicitly either way because the same rarity object is reused from
			// card to card, so a state left by an earlier card must be overwritten.
			mGachaAuth.transform.Find("fnt_new").gameObject.SetActive(true);
		}
		else
		{
			mGachaAuth.transform.Find("fnt_new").gameObject.SetActive(false);
		}

		// カード演出のカードを作成する
		mTexRichCard.info = charaData;

		// リバース表示が付随する演出はOFFにしておく
		mAuth.transform.Find("Gacha_Rebirth_ItemGet").gameObject.SetActive(false);
		// All four rebirth-related objects under mAuth are switched off for each card so none of
		// them shows during a normal reveal.
		mAuth.transform.Find("Gacha_Rebirth_ItemGetSP").gameObject.SetActive(false);
		mAuth.transform.Find("Gacha_Rebirth").gameObject.SetActive(false);
		mAuth.transform.Find("Gacha_RebirthMax").gameObject.SetActive(false);

		// 音声はあとでつける
		mVoice = null;
		// The sound key is "srb_se_gacha_" plus a rarity word. For example, SR gives
		// "srb_se_gacha_srare", and any unlisted rarity gives "common". The key is played
		// immediately and its handle is kept in mEffSE.
		if(charaData != null)
		{
			// この演出レアリティによって、使用する音を読み込む
			if(charaData.rarelity == CharController.RARELITY.SSR)
			{
				rarity = "ssrare";
			}
			else if( charaData.rarelity == CharController.RARELITY.SR)
			{
				rarity = "srare";
			}
			else if(charaData.rarelity == CharController.RARELITY.R)
			{
				rarity = "rare";
			}
			else if(charaData.rarelity == CharController.RARELITY.UC)
			{
				rarity = "uncommon";
			}
			else if(charaData.rarelity == CharController.RARELITY.C)
			{
				rarity = "common";
			}
			else
			{
				rarity = "common";
			}
			// 再生
			mEffSE = SoundManager.Play("srb_se_gacha_"+rarity, false);

			// The voice sheet comes from the character id as a HERO type and is loaded under this
			// scene's type, but it is not played here. mVoiceType is LIMIT_OVER01 when
			// limitOverNum > 0, otherwise GACHA01.
			mVoice = SoundManager.CharaIdToSheet(charaData.id,CharController.CHAR_TYPE.HERO);
			AssetUtil.LoadSound( mVoice, GetType() );
			mVoiceType = (spiritList[gachaCount].limitOverNum > 0)? VOICE_TYPE.LIMIT_OVER01 : VOICE_TYPE.GACHA01;
		}

		// 演出のタイミング調整
		float realTiming = mAuthTiming[0];
		// Example: with mAuthTiming[0] at 3.0 and a soul-arts auth name found, both images get a
		// playOutTime of 2.5.
		if(!string.IsNullOrEmpty(mNewSSRAuth))
		{
			realTiming -= 0.5f;
		}

		// Front and Back share one playOutTime so the two layers end together.
		mFront.playOutTime = mBack.playOutTime = realTiming;

		// 演出スタート
		mFront.Play();
		mBack.Play();
	}

	// 表示するキャラの種類を決める(ミコ版)
	void SelectMikoCardKind()
	{
		// 仮のSSRだったら仮のオーラ演出
		mNewSSRAuth = null;
		mNewSSRModel = null;

		// auth部分の調整
		var userPvpMediumData = DataManager.GetPvpMediumManager().GetDataByDbid( mikoList[gachaCount].pvpCardDbid );
		if( userPvpMediumData != null )
		{
			// The rarity mapping is the same as SelectCardKind, but the object names carry a _Miko
			// suffix and mMikoCardRich is moved instead of mCardRich.
			var rarelity = userPvpMediumData.GetPvpMediumData().rarelity;
			if( rarelity == CharController.RARELITY.SSR)
			{
				mGachaAuth = ProjectUtil.findObj(mAuth.transform, "Gacha_SSR_Miko").gameObject;
				mAuthTiming = mAuth.GetComponent<GachaAuthTiming>().SSR;
			}
			else if( rarelity == CharController.RARELITY.SR )
			{
				mGachaAuth = ProjectUtil.findObj(mAuth.transform, "Gacha_SR_Miko").gameObject;
				mAuthTiming = mAuth.GetComponent<GachaAuthTiming>().SR;
			}
			else if( rarelity == CharController.RARELITY.R )
			{
				mGachaAuth = ProjectUtil.findObj(mAuth.transform, "Gacha_R_Miko").gameObject;
				mAuthTiming = mAuth.GetComponent<GachaAuthTiming>().R;
			}
			else if( rarelity == CharController.RARELITY.UC )
			{
				mGachaAuth = ProjectUtil.findObj(mAuth.transform, "Gacha_UC_Miko").gameObject;
				mAuthTiming = mAuth.GetComponent<GachaAuthTiming>().UC;
			}
			else if( rarelity == CharController.RARELITY.C )
			{
				mGachaAuth = ProjectUtil.findObj(mAuth.transform, "Gacha_C_Miko").gameObject;
				mAuthTiming = mAuth.GetComponent<GachaAuthTiming>().C;
			}
			else
			{
				mGachaAuth = ProjectUtil.findObj(mAuth.transform, "Gacha_C_Miko").gameObject;
				mAuthTiming = mAuth.GetComponent<GachaAuthTiming>().C;
			}
			// The card is placed under the chosen object's Card anchor, keeping its local
			// transform values.
			mMikoCardRich.transform.SetParent(ProjectUtil.findObj(mGachaAuth.transform, "Card"), false);

			// 音声はあとでつける
			mVoice = null;
			{
				// この演出レアリティによって、使用する音を読み込む
				if( rarelity == CharController.RARELITY.SSR )
				{
					rarity = "ssrare";
				}
				else if( rarelity == CharController.RARELITY.SR )
				{
					rarity = "srare";
				}
				else if( rarelity == CharController.RARELITY.R )
				{
					rarity = "rare";
				}
				else if( rarelity == CharController.RARELITY.UC )
				{
					rarity = "uncommon";
				}
				else if( rarelity == CharController.RARELITY.C )
				{
					rarity = "common";
				}
				else
				{
					rarity = "common";
				}

				// 再生
				mEffSE = SoundManager.Play("srb_se_gacha_"+rarity, false);

				// 一番レアリティが高い時だけセリフを再生する
				if( rarelity == CharController.RARELITY.SSR )
				{
					// Unlike the other version, a voice is loaded only for SSR; for every other
					// rarity mVoice stays null. mVoiceType is not set in this method.
					mVoice = SoundManager.CharaIdToSheet(userPvpMediumData.charaId, CharController.CHAR_TYPE.HERO);
					AssetUtil.LoadSound( mVoice, GetType() );
				}
			}
		}
		else
		{
			// If no data is found, Gacha_SSR_Miko is used and only the card is moved. The sound
			// and voice are skipped.
			mGachaAuth = ProjectUtil.findObj(mAuth.transform, "Gacha_SSR_Miko").gameObject;
			mMikoCardRich.transform.SetParent(ProjectUtil.findObj(mGachaAuth.transform,"Card"), false);
			Debug.Log("userPvpMediumData is NULL!!");
		}
		// Front and Back must exist under every _Miko object, just as in the other version.
		mFront = mGachaAuth.transform.Find("Front").GetComponent<AEAuth3.NGUIAEImage>();
		mBack = mGachaAuth.transform.Find("Back").GetComponent<AEAuth3.NGUIAEImage>();

		if( SceneAuth.isPlay() )
		{
			SceneAuth.stop();
		}
		// The same stop-then-destory sequence as above clears any running SceneAuth before the new
		// reveal.
		SceneAuth.destory();

		mGachaAuth.SetActive(true);
		// In this version fnt_new is always switched off, whatever the card is.
		ProjectUtil.findObj(mGachaAuth.transform, "Card").gameObject.SetActive(true);

		// once目新キャラ演出はミコ版では無し
		mGachaAuth.transform.Find("fnt_new").gameObject.SetActive(false);

		// カード演出のカードを作成する
		mTexMikoRichCard.info = userPvpMediumData;

		// リバース表示が付随する演出はOFFにしておく
		mAuth.transform.Find("Gacha_Rebirth_ItemGet").gameObject.SetActive(false);
		mAuth.transform.Find("Gacha_Rebirth_ItemGetSP").gameObject.SetActive(false);
		mAuth.transform.Find("Gacha_Rebirth").gameObject.SetActive(false);
		// The four rebirth objects are switched off here as well.
		mAuth.transform.Find("Gacha_RebirthMax").gameObject.SetActive(false);

		// 演出のタイミング調整
		float realTiming = mAuthTiming[0];
		if(!string.IsNullOrEmpty(mNewSSRAuth))
		{
			realTiming -= 0.5f;
		}

		// The timing comes from mAuthTiming[0] and is shared by both layers before they start.
		mFront.playOutTime = mBack.playOutTime = realTiming;

		// 演出スタート
		mFront.Play();
		mBack.Play();
	}

	// クリックが可能かどうか
	private bool btnOK() { return mNext == CmnMenu.MENU.NONE && !CmnWindow.GetInstance().isActive() && !CmnMenu.GetInstance().isMenu() && !clickNoahPass;}

	// ガチャ演出からスキップ
	private void ClickNoahPass()
	{
		// This only raises clickNoahPass. Once it is set, btnOK returns false, so every click
		// gated by btnOK is ignored until the flag is cleared.
		if(btnOK())
		{
			clickNoahPass = true;
		}
	}

	// 詳しくはこちらから
	private void ClickMoreInfo()
	{
		// Returns early on an empty list because mSelectGachaOrder indexes gachaDataList_show
		// below.
		if(gachaDataList_show.Count == 0)
		{
			return;
		}

		// The web window opens only in MODE_MAX, using the URL of the selected gacha. mWebView
		// records that it was opened.
		if(btnOK() && mMode == Mode.MODE_MAX)
		{
			// ガチャウィンドウを開く
            CmnWindow.GetInstance().SetCmnWindowWebOpen(true, gachaDataList_show[mSelectGachaOrder].URL, "ガチャ");
			mWebView = true;

			// 効果音の再生
			SoundManager.Play("srb_se_click", false);
		}
	}

	// ラインナップを見る
	private void ClickLineup()
	{
		// The same Window_Lineup object is looked up for every step. It is activated, opened with
		// an animation, and then given the container, icons and display data of the selected
		// gacha.
		if(btnOK() && mMode == Mode.MODE_MAX && gachaDataList_show.Count > 0)
		{
			/* ラインナップ画面を表示 */
			ProjectUtil.findObj(mScnGacha.transform, "Window_Lineup").gameObject.SetActive(true);
			ProjectUtil.findObj(mScnGacha.transform, "Window_Lineup").GetComponent<Animation>().Play("cmn_window_open_black");

			ProjectUtil.findObj(mScnGacha.transform, "Window_Lineup").GetComponent<SceneGachaLineup>().mLineupContainer = mGachaLineupContainer;
			if(ProjectUtil.findObj(mScnGacha.transform, "Window_Lineup").GetComponent<SceneGachaLineup>().mCardIcon == null)
			{
				// mCardIcon is instantiated only the first time and kept on the lineup for later
				// opens, while mMikoCardIcon is assigned as is, with no copy made.
				ProjectUtil.findObj(mScnGacha.transform, "Window_Lineup").GetComponent<SceneGachaLineup>().mCardIcon = Object.Instantiate(mCardIcon);
			}
			if(ProjectUtil.findObj(mScnGacha.transform, "Window_Lineup").GetComponent<SceneGachaLineup>().mMikoCardIcon == null)
			{
				ProjectUtil.findObj(mScnGacha.transform, "Window_Lineup").GetComponent<SceneGachaLineup>().mMikoCardIcon = mMikoCardIcon;
			}
			ProjectUtil.findObj(mScnGacha.transform, "Window_Lineup").GetComponent<SceneGachaLineup>().mItemIcon = mItemIcon;
			ProjectUtil.findObj(mScnGacha.transform, "Window_Lineup").GetComponent<SceneGachaLineup>().mDispData = gachaDataList_show[mSelectGachaOrder].displayData;

			// For a step-up gacha with stepupNumerator 3, the title becomes "ラインナップ（STEP3）" and
			// the step-up caution is shown. Other gachas get the plain title and the caution is
			// hidden.
			if(gachaDataList_show[mSelectGachaOrder].isStepupGacha)
			{
				ProjectUtil.findObj(mScnGacha.transform, "Window_Lineup").GetComponent<SceneGachaLineup>().mTitle.text = "ラインナップ（STEP" + gachaDataList_show[mSelectGachaOrder].stepupNumerator.ToString() +"）";
				ProjectUtil.findObj(mScnGacha.transform, "Window_Lineup").GetComponent<SceneGachaLineup>().ShowStepupCaution(true);
			}
			else
			{
				ProjectUtil.findObj(mScnGacha.transform, "Window_Lineup").GetComponent<SceneGachaLineup>().mTitle.text = "ラインナップ";
				ProjectUtil.findObj(mScnGacha.transform, "Window_Lineup").GetComponent<SceneGachaLineup>().ShowStepupCaution(false);
			}
			
			// Both Miko flags are true only on the TOUEN tab.
			ProjectUtil.findObj(mScnGacha.transform, "Window_Lineup").GetComponent<SceneGachaLineup>().isMikoShow = (mSelectGachaTab == SELECT_GACHA_TOP_TAB.TOUEN)? true : false;
			ProjectUtil.findObj(mScnGacha.transform, "Window_Lineup").GetComponent<SceneGachaLineup>().isMikoCard = (mSelectGachaTab == SELECT_GACHA_TOP_TAB.TOUEN)? true : false;

			// 効果音の再生
			SoundManager.Play("srb_se_click", false);
			SoundManager.Play("srb_se_dialog_disp", false);
		}
	}

	// ガチャ結果の詳細画面へ
	private void ClickResultDetailInfo(GameObject go)
	{
		// The character id comes from the clicked button's BsGUIButtonCommonParam. The
		// mDicCharData indexer throws KeyNotFoundException if that id is missing, and the hero
		// scene opens in view mode.
		var charId = go.GetComponent<BsGUIButtonCommonParam>().id;

		// 英雄画面へ
		var sceneParam = new SceneHeroInfoParam();
		sceneParam.infoData = mDicCharData[charId];
		sceneParam.isView = true;
		SceneManager.GetInstance().ActiveScene(typeof(SceneHeroInfo),sceneParam);
	}

	// ガチャを1回引く
	private void ClickGachaFew()
	{
		// Returns early on an empty list because mSelectGachaOrder indexes gachaParamSingle.
		if(gachaParamSingle.Count <= 0)
		{
			return;
		}

		// A single draw needs no play in progress, btnOK true, and mMode either MODE_MAX or
		// MODE_NONE.
		if(!mIsPlaying && btnOK())
		{
			if(mMode == Mode.MODE_MAX || mMode == Mode.MODE_NONE)
			{
				mSelectGachaAmount = SELECT_AMOUNT.FEW;

				// ガチャ1回を引いた場合のみ,チュートリアルの進行を進める
				if(DataManager.GetUserData().TutorialNo == UserData.TutorialData.TD_SpiritGacha)
				{
					// ガチャボタン指示の場合
					switch(mTutorialPhase)
					{
					// 真ん中のガチャボタン押したとき
					case TUTORIAL_MODE.DESTOROY_BTN:
						// 真ん中のガチャ引くボタンが押された場合はガチャボタン指示を消す
						ProjectUtil.destroyObj(mTutorialWindow.transform, "CenterBtn");
						// During the spirit-gacha tutorial only the DESTOROY_BTN phase acts. It
						// removes the button guide and the overlay, and the phase then advances by
						// one.
						mTutorialWindow.transform.Find("BlackOver").gameObject.SetActive(false);

						// ガチャ指示から終了指示へ
						mTutorialPhase += 1;

						// The tutorial posts the single play request directly, with no payment
						// window. It sets the same mode, auth phases and result flag that
						// ClickInfoYes sets.
						DataManager.SetCachaPlayRequest( mSelectGachaId, GachaData.PlayType.SINGLE );
						mMode = Mode.GACHA_GOLD_PRODUCTION;
						mGoldAuthPhase = GOLD_AUTH_PHASE.HERO_GACHA;
						mAuthPhase = 1;
						isGachaResult = true;

						// 決定ボタンSEの再生
						SoundManager.Play("srb_se_decide", false);

						SceneManager.GetInstance().Fade = true;
						break;
					}
					// The tutorial always returns here, so in other tutorial phases the click does
					// nothing and no cost check runs.
					return;
				}

				// 効果音の再生
				SoundManager.Play("srb_se_click", false);

				// ミコ版の場合はさらに所持数をチェックする
				if( mSelectGachaTab == SELECT_GACHA_TOP_TAB.TOUEN &&
					(DataManager.GetPvpMediumManager().GetAllDataList().Count + gachaParamSingle[mSelectGachaOrder].playNum) > DataManager.GetPvpMediumManager().GetPvpServerConfig().maxPvpCardNum )
				{
					// Example: holding 98 cards with a maximum of 100, a playNum of 3 gives 101 >
					// 100. The max window opens and the selection is reset to NONE.
					CmnWindow.GetInstance().SetMikoCardMaxWindow(true);
					mSelectGachaAmount = SELECT_AMOUNT.NONE;
					return;
				}

				// 支払いの確認
				mPriceItemId = gachaParamSingle[mSelectGachaOrder].priceItemId;

				// 支払いが足りるかどうか確認
				int sam = 0;
				// 20002 compares the price with GetHeroStone(). A non-negative difference opens
				// the use window with the holding and the price; a shortage opens a YES_NO window.
				// For example, price 5 with 3 held gives -2, so the shortage window opens.
				if(mPriceItemId == 20002)//英霊石
				{
					sam = DataManager.GetUserData().GetHeroStone()
						- gachaParamSingle[mSelectGachaOrder].price;
					if (sam >= 0)
                    {
                        CmnWindow.GetInstance().SetCmnWindowUseOpen(true, mPriceItemId
							, DataManager.GetUserData().GetHeroStone()
							, gachaParamSingle[mSelectGachaOrder].price);
					}
					else
					{
						CmnWindow.GetInstance().SetWindowContents(
						true
						,"確認"
						,"【英霊石】が不足しています" + "\n" +
						"英霊石を購入しますか？"
						,CmnWindow.BUTTON_TYPE.BUTTON_TYPE_YES_NO
						,true
						);
					}
				}
				else if (mPriceItemId == 20005)//英霊石(課金分)
				{
					// 20005 works the same way but checks heroStoneCharge instead.
					sam = DataManager.GetUserData().heroStoneCharge
						- gachaParamSingle[mSelectGachaOrder].price;
					if (sam >= 0)
                    {
                        CmnWindow.GetInstance().SetCmnWindowUseOpen(true, mPriceItemId
							, DataManager.GetUserData().heroStoneCharge
							, gachaParamSingle[mSelectGachaOrder].price);
					}
					else
					{
						CmnWindow.GetInstance().SetWindowContents(
						true
						, "確認"
						, "【英霊石】が不足しています" + "\n" +
						"英霊石を購入しますか？"
						, CmnWindow.BUTTON_TYPE.BUTTON_TYPE_YES_NO
						, true
						);
					}
				}
				else if( DataManager.GetUserItem(mPriceItemId) != null )
				{
					// Any other id with a user item record compares that item's num with the
					// price.
					var need = gachaParamSingle[mSelectGachaOrder].price;
					var has = DataManager.GetUserItem(mPriceItemId).num;
					sam = has - need;
					if(sam >= 0)
					{
						CmnWindow.GetInstance().SetCmnWindowUseOpen(true, mPriceItemId, has, need);
					}
					else
					{
						// 20003, 20007 and 20015 get their own shortage texts. Any other item's
						// shortage text uses its name from ItemUtil, and these windows offer only
						// an OK button.
						if(mPriceItemId == 20003)
						{
							// フレンドポイントが足りない
							CmnWindow.GetInstance().SetWindowContents(
								true
								,"確認"
								,"【フレンドポイント】が不足しています"+"\n"+
								"フレンドとクエストに挑戦すると"+"\n"+
								"フレンドポイントがたくさんもらえます！"
								,CmnWindow.BUTTON_TYPE.BUTTON_TYPE_OK
								,true
							);
						}
						else if(mPriceItemId == 20007)
						{
							// イベントコインが足りない
							CmnWindow.GetInstance().SetWindowContents(
								true
								,"確認"
								,"【イベントコイン】が不足しています"+"\n"+
								"イベントに参加して"+"\n"+
								"イベントコインを獲得しよう！"
								,CmnWindow.BUTTON_TYPE.BUTTON_TYPE_OK
								,true
							);
						}
						else if(mPriceItemId == 20015)
						{
							// ソウルコインが足りない
							CmnWindow.GetInstance().SetWindowContents(
								true
								,"確認"
								,"【ソウルコイン】が不足しています"+"\n"+
								"魂の闘宴に参加して"+"\n"+
								"ソウルコインを獲得しよう！"
								,CmnWindow.BUTTON_TYPE.BUTTON_TYPE_OK
								,true
							);
						}
						else
						{
							CmnWindow.GetInstance().SetWindowContents(
								true
								,"確認"
								,"【" + ItemUtil.GetItemModel(mPriceItemId).GetItemName() + "】が不足しています"
								,CmnWindow.BUTTON_TYPE.BUTTON_TYPE_OK
								,true
							);
						}
					}

				}
				else if(gachaParamSingle[mSelectGachaOrder].price == 0)
				{
					// With no item record but a price of 0, the use window still opens, with a
					// holding of 0.
					CmnWindow.GetInstance().SetCmnWindowUseOpen(true, mPriceItemId, 0, gachaParamSingle[mSelectGachaOrder].price);
				}
				else
				{
					// With no item record and a nonzero price, the same shortage texts as the
					// branch above are shown.
					if(mPriceItemId == 20003)
					{
						// フレンドポイントが足りない
						CmnWindow.GetInstance().SetWindowContents(
							true
							,"確認"
							,"【フレンドポイント】が不足しています"+"\n"+
							"フレンドとクエストに挑戦すると"+"\n"+
							"フレンドポイントがたくさんもらえます！"
							,CmnWindow.BUTTON_TYPE.BUTTON_TYPE_OK
							,true
						);
					}
					else if(mPriceItemId == 20007)
					{
						// イベントコインが足りない
						CmnWindow.GetInstance().SetWindowContents(
							true
							,"確認"
							,"【イベントコイン】が不足しています"+"\n"+
							"イベントに参加して"+"\n"+
							"イベントコインを獲得しよう！"
							,CmnWindow.BUTTON_TYPE.BUTTON_TYPE_OK
							,true
						);
					}
					else if(mPriceItemId == 20015)
					{
						// ソウルコインが足りない
						CmnWindow.GetInstance().SetWindowContents(
							true
							,"確認"
							,"【ソウルコイン】が不足しています"+"\n"+
							"魂の闘宴に参加して"+"\n"+
							"ソウルコインを獲得しよう！"
							,CmnWindow.BUTTON_TYPE.BUTTON_TYPE_OK
							,true
						);
					}
					else
					{
						CmnWindow.GetInstance().SetWindowContents(
							true
							,"確認"
							,"【" + ItemUtil.GetItemModel(mPriceItemId).GetItemName() + "】が不足しています"
							,CmnWindow.BUTTON_TYPE.BUTTON_TYPE_OK
							,true
						);
					}
				}
			}
		}
	}

	// ガチャを複数引くかどうかを聞く
	void ShowClickManyContents()
	{
		// Returns early on an empty list. This method does not check mIsPlaying or btnOK itself;
		// ClickGachaMany applies those checks.
		if(gachaParamMultiple.Count <= 0)
		{
			return;
		}

		// Besides MODE_MAX, it also runs in GACHA_GOLD_RESULT, the mode ClickInfoYes handles for a
		// repeat draw from the result screen.
		if(mMode != Mode.MODE_MAX && mMode != Mode.GACHA_GOLD_RESULT)
		{
			return;
		}

		// MANY is set before the checks so that ClickInfoYes posts a MULTI request. The cap
		// failure below resets it to NONE.
		mSelectGachaAmount = SELECT_AMOUNT.MANY;

		// 効果音の再生
		SoundManager.Play("srb_se_click", false);


		// ミコ版の場合はさらに所持数をチェックする
		if( mSelectGachaTab == SELECT_GACHA_TOP_TAB.TOUEN &&
			(DataManager.GetPvpMediumManager().GetAllDataList().Count + gachaParamMultiple[mSelectGachaOrder].playNum) > DataManager.GetPvpMediumManager().GetPvpServerConfig().maxPvpCardNum )
		{
			CmnWindow.GetInstance().SetMikoCardMaxWindow(true);
			mSelectGachaAmount = SELECT_AMOUNT.NONE;

			// ガチャ結果を表示していた場合はもう一度結果表示させる
			if(mItemResultPhase == 4)
			{
				// When the cap blocks a draw while item results are shown, phase 4 is sent back to
				// 2.
				mItemResultPhase = 2;
			}
			return;
		}

		// 支払いの確認
		mPriceItemId = gachaParamMultiple[mSelectGachaOrder].priceItemId;

		// 支払いが足りるかどうか確認
		int sam = 0;
		// The payment check follows the single draw exactly, but reads gachaParamMultiple: 20002
		// compares with GetHeroStone(), 20005 with heroStoneCharge, and other ids with the item
		// record.
		if(mPriceItemId == 20002)//英霊石
		{
			sam = DataManager.GetUserData().GetHeroStone()
					- gachaParamMultiple[mSelectGachaOrder].price;
			if (sam >= 0)
            {
                CmnWindow.GetInstance().SetCmnWindowUseOpen(true, mPriceItemId
					, DataManager.GetUserData().GetHeroStone()
					, gachaParamMultiple[mSelectGachaOrder].price);
			}
			else
			{
				CmnWindow.GetInstance().SetWindowContents(
				true
				,"確認"
				,"【英霊石】が不足しています" + "\n" +
				"英霊石を購入しますか？"
				,CmnWindow.BUTTON_TYPE.BUTTON_TYPE_YES_NO
				,true
				);
			}
		}
		else if (mPriceItemId == 20005)//英霊石(課金分)
		{
			sam = DataManager.GetUserData().heroStoneCharge
				- gachaParamMultiple[mSelectGachaOrder].price;
			if (sam >= 0)
            {
                CmnWindow.GetInstance().SetCmnWindowUseOpen(true, mPriceItemId
					, DataManager.GetUserData().heroStoneCharge
					, gachaParamMultiple[mSelectGachaOrder].price);
			}
			else
			{
				CmnWindow.GetInstance().SetWindowContents(
				true
				, "確認"
				, "【英霊石】が不足しています" + "\n" +
				"英霊石を購入しますか？"
				, CmnWindow.BUTTON_TYPE.BUTTON_TYPE_YES_NO
				, true
				);
			}
		}
		else if(DataManager.GetUserItem(mPriceItemId) != null)
		{
			var need = gachaParamMultiple[mSelectGachaOrder].price;
			var has = DataManager.GetUserItem(mPriceItemId).num;
			sam = has - need;
			if(sam >= 0)
			{
				// If enough is held, the use window opens with the holding and the price;
				// otherwise the item's shortage text is shown.
				CmnWindow.GetInstance().SetCmnWindowUseOpen(true, mPriceItemId, has, need);
			}
			else
			{
				if(mPriceItemId == 20003)
				{
					// フレンドポイントが足りない
					CmnWindow.GetInstance().SetWindowContents(
						true
						,"確認"
						,"【フレンドポイント】が不足しています"+"\n"+
						"フレンドとクエストに挑戦すると"+"\n"+
						"フレンドポイントがたくさんもらえます！"
						,CmnWindow.BUTTON_TYPE.BUTTON_TYPE_OK
						,true
					);
				}
				else if(mPriceItemId == 20007)
				{
					// イベントコインが足りない
					CmnWindow.GetInstance().SetWindowContents(
						true
						,"確認"
						,"【イベントコイン】が不足しています"+"\n"+
						"イベントに参加して"+"\n"+
						"イベントコインを獲得しよう！"
						,CmnWindow.BUTTON_TYPE.BUTTON_TYPE_OK
						,true
					);
				}
				else if(mPriceItemId == 20015)
				{
					// ソウルコインが足りない
					CmnWindow.GetInstance().SetWindowContents(
						true
						,"確認"
						,"【ソウルコイン】が不足しています"+"\n"+
						"魂の闘宴に参加して"+"\n"+
						"ソウルコインを獲得しよう！"
						,CmnWindow.BUTTON_TYPE.BUTTON_TYPE_OK
						,true
					);
				}
				else
				{
					CmnWindow.GetInstance().SetWindowContents(
						true
						,"確認"
						,"【" + ItemUtil.GetItemModel(mPriceItemId).GetItemName() + "】が不足しています"
						,CmnWindow.BUTTON_TYPE.BUTTON_TYPE_OK
						,true
					);
				}
			}
		}
		else if(gachaParamMultiple[mSelectGachaOrder].price == 0)
		{
			// A missing item record with a price of 0 still opens the use window.
			CmnWindow.GetInstance().SetCmnWindowUseOpen(true, mPriceItemId, 0, gachaParamMultiple[mSelectGachaOrder].price);
		}
		else
		{
			// A missing item record with a nonzero price shows the shortage texts.
			if(mPriceItemId == 20003)
			{
				// フレンドポイントが足りない
				CmnWindow.GetInstance().SetWindowContents(
					true
					,"確認"
					,"【フレンドポイント】が不足しています"+"\n"+
					"フレンドとクエストに挑戦すると"+"\n"+
					"フレンドポイントがたくさんもらえます！"
					,CmnWindow.BUTTON_TYPE.BUTTON_TYPE_OK
					,true
				);
			}
			else if(mPriceItemId == 20007)
			{
				// イベントコインが足りない
				CmnWindow.GetInstance().SetWindowContents(
					true
					,"確認"
					,"【イベントコイン】が不足しています"+"\n"+
					"イベントに参加して"+"\n"+
					"イベントコインを獲得しよう！"
					,CmnWindow.BUTTON_TYPE.BUTTON_TYPE_OK
					,true
				);
			}
			else if(mPriceItemId == 20015)
			{
				// ソウルコインが足りない
				CmnWindow.GetInstance().SetWindowContents(
					true
					,"確認"
					,"【ソウルコイン】が不足しています"+"\n"+
					"魂の闘宴に参加して"+"\n"+
					"ソウルコインを獲得しよう！"
					,CmnWindow.BUTTON_TYPE.BUTTON_TYPE_OK
					,true
				);
			}
			else
			{
				CmnWindow.GetInstance().SetWindowContents(
					true
					,"確認"
					,"【" + ItemUtil.GetItemModel(mPriceItemId).GetItemName() + "】が不足しています"
					,CmnWindow.BUTTON_TYPE.BUTTON_TYPE_OK
					,true
				);
			}
		}
	}

	// ガチャを複数引く
	private void ClickGachaMany()
	{
 		// This gate is what stops a multiple draw while one is playing or while btnOK is false.
 		if(!mIsPlaying && btnOK())
		{
			ShowClickManyContents();
		}
	}

	// ガチャを複数引く(早送りでない場合)
	private void ClickGachaManyOneMode()
	{
		// mResultPhase 12 moves to 13 first. Only if it is not 12 does mItemResultPhase 2 move to
		// 3.
		if(btnOK())
		{
			// ガチャ結果を表示していた場合はもう一度結果表示させる
			if(mResultPhase == 12)
			{
				mResultPhase = 13;
			}
			// ガチャ結果を表示していた場合はもう一度結果表示させる
			else if(mItemResultPhase == 2)
			{
				mItemResultPhase = 3;
			}
		}
	}

	// 複数回召喚の問い合わせで「はい」を選択した
	private void ClickInfoYes()
	{
		// Only in MODE_MAX with a chosen amount is the request posted as SINGLE or MULTI to match
		// it. The campaign types ONCE_HIDE, DAY_HIDE and DAY_HIDE_CHANGE_COST also set mBackTop.
		if(mMode == Mode.MODE_MAX && mSelectGachaAmount != SELECT_AMOUNT.NONE)
		{
			if(mSelectGachaAmount == SELECT_AMOUNT.FEW)
			{
				DataManager.SetCachaPlayRequest( mSelectGachaId, GachaData.PlayType.SINGLE );

				// 購入して終了ボタンを使用するガチャかどうか
				if(gachaParamSingle[mSelectGachaOrder].campaignType == GachaData.CampaignType.ONCE_HIDE ||
					gachaParamSingle[mSelectGachaOrder].campaignType == GachaData.CampaignType.DAY_HIDE ||
					gachaParamSingle[mSelectGachaOrder].campaignType == GachaData.CampaignType.DAY_HIDE_CHANGE_COST)
				{
					mBackTop = true;
				}
			}
			else if(mSelectGachaAmount == SELECT_AMOUNT.MANY)
			{
				DataManager.SetCachaPlayRequest( mSelectGachaId, GachaData.PlayType.MULTI );

				// 購入して終了ボタンを使用するガチャかどうか
				if(gachaParamMultiple[mSelectGachaOrder].campaignType == GachaData.CampaignType.ONCE_HIDE ||
					gachaParamMultiple[mSelectGachaOrder].campaignType == GachaData.CampaignType.DAY_HIDE ||
					gachaParamMultiple[mSelectGachaOrder].campaignType == GachaData.CampaignType.DAY_HIDE_CHANGE_COST)
				{
					mBackTop = true;
				}
			}
			// These four assignments match the tutorial path in ClickGachaFew.
			mMode = Mode.GACHA_GOLD_PRODUCTION;
			mGoldAuthPhase = GOLD_AUTH_PHASE.HERO_GACHA;
			mAuthPhase = 1;
			isGachaResult = true;

			// The previous results are cleared before the new draw: the result root is hidden, the
			// scroll children destroyed, the scroll control disabled, and all three lists emptied.
			mResultAll.SetActive(false);

			ProjectUtil.findObj(mGachaAll.transform, "RightButtons").Find("ScrollView").GetComponent<BoxCollider>().enabled = false;

			foreach (Transform child in mScrollResultAll.transform)
			{
				// Object.Destroy takes effect at the end of the frame, so the children still exist
				// while this loop runs.
				Object.Destroy(child.gameObject);
			}

			scrollCtrl.SetActive(false);
			scrollCtrl.SetEnabled(false);

			spiritList.Clear();
			itemList.Clear();
			mikoList.Clear();

			SceneManager.GetInstance().Fade = true;
		}
		else if(mMode == Mode.GACHA_GOLD_RESULT)
		{
			// From the result screen a fade starts, and mResultPhase 14 moves to 15, or failing
			// that mItemResultPhase 4 moves to 5.
			SceneManager.GetInstance().Fade = true;

			// ガチャ結果を表示していた場合はもう一度結果表示させる
			if(mResultPhase == 14)
			{
				mResultPhase = 15;
			}
			// ガチャ結果を表示していた場合はもう一度結果表示させる
			else if(mItemResultPhase == 4)
			{
				mItemResultPhase = 5;
			}
		}
		// mIsPlaying is set at the end of every call, whichever branch ran.
		mIsPlaying = true;
	}

	// ガチャ結果を全て表示した画面から進むボタン
	private void ClickResultLastNext()
	{
		// This is ignored while the hero info scene is active. mResultPhase 12 moves to 16;
		// otherwise item phase 1 skips the item animation, and item phase 2 moves to 6 with a
		// fade.
		if(btnOK() && !SceneManager.GetInstance().IsActiveScene(typeof(SceneHeroInfo)))
		{
			if(mResultPhase == 12)
			{
				mResultPhase = 16;
				// 効果音の再生
				SoundManager.Play("srb_se_click", false);
			}
			else if(mItemResultPhase == 1)
			{
				ProjectUtil.findObj(mResultAll.transform, "ItemAll").gameObject.GetComponent<SceneGachaItemResultManager>().SkipItemResult();
			}
			else if(mItemResultPhase == 2)
			{
				mItemResultPhase = 6;
				SceneManager.GetInstance().Fade = true;
				// 効果音の再生
				SoundManager.Play("srb_se_click", false);
			}
		}
	}
}
