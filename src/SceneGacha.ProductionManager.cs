/*
 * Runs the gacha result reveal as a state machine keyed on mAuthPhase, and must be called
 * repeatedly until it returns true. Each call runs one case. Phase 1 waits for menus and fades to
 * clear. Phase 2 builds the reveal objects and starts an opening auth chosen from the price item
 * and the rarities pulled. Phases 3–15 then show one entry of spiritList at a time, indexed by
 * gachaCount: an optional new-SSR auth, card timing through mAuthTiming, rebirth banners with
 * bonus items, and voice. Phase 18 loops back to 4 for the next entry, and phases 16–17 fade out
 * and finish. mFront, mBack, mNewSSRAuth, mNewSSRModel, mVoice and rarity are read here but
 * assigned elsewhere.
 */
using System;
using System.Collections.Generic;
using AEAuth3;
using UnityEngine;

public partial class SceneGacha : AbstractScene
{
	/// <summary>
	/// Returns true only on the call that finishes the sequence, either in case 17 or in the
	/// default teardown. Because the switch runs a single case, a phase change made in one call
	/// takes effect on the next call.
	/// </summary>
	private bool GachaProductionManager()
	{
		// Stays false for every phase except 17, once its fade has ended, and the default branch.
		bool result = false;
		switch (this.mAuthPhase)
		{
		case 1:
			// The reveal objects are only built once the menu title, any common window and any
			// scene fade are gone; until then the phase stays at 1.
			if (CmnMenu.GetInstance().getMenuTitle().activeSelf || CmnWindow.GetInstance().isCmnWindowUseActive() || SceneManager.GetInstance().Fade)
			{
				break;
			}
			this.mAuthPhase++;
			break;
		case 2:
		{
			// Every reveal object is instantiated under mScene each time case 2 runs: the auth
			// root, its fade-in image, an optional newcomer panel and two rich cards.
			this.mAuth = AssetUtil.InstantiateAssetBundle("Gacha_Auth", this.mScene.transform);
			this.mAuth.name = "Gacha_Auth";
			this.mAuth.transform.localScale = new Vector3(1f, 1f, 1f);
			this.mAuthFade = this.mAuth.transform.Find("CmnFadeIn").GetComponent<NGUIAEImage>();
			// The newcomer panel exists only when newSpiritList has entries. It starts inactive,
			// and a click on its inner Bg calls ClickNewComer.
			if (this.newSpiritList.Count > 0)
			{
				GameObject gameObject = AssetUtil.InstantiateAssetBundle("Gacha_Auth_NewComer", this.mScene.transform);
				this.mAuthNewComer = gameObject.transform;
				gameObject.name = "Auth_NewComer";
				this.mAuthNewComer.localScale = new Vector3(0.0027777778f, 0.0027777778f, 0.0027777778f);
				this.mResultNewHeroImage = this.mAuthNewComer.Find("CharImage").gameObject.AddComponent<CharCardScenario>();
				gameObject.SetActive(false);
				this.mAuthNewComer.Find("Bg").Find("Bg").gameObject.AddComponent<NGUIOnClick>().add(new NGUIOnClick.Callback(this.ClickNewComer));
			}
			// The skip button calls ClickSkip and is shown or hidden below according to the
			// selected amount.
			EventDelegate.Add(this.mAuth.transform.Find("Btn_Skip").gameObject.GetComponent<UIButton>().onClick, new EventDelegate.Callback(this.ClickSkip));
			// Two Card_Rich instances are made with the same name. The first holds a CharCardRich
			// and the second a MikoCardRich, and both start with no info.
			this.mCardRich = AssetUtil.InstantiateAssetBundle("Card_Rich", this.mScene.transform);
			this.mCardRich.name = "Card_Rich";
			this.mCardRich.transform.localScale = new Vector3(1f, 1f, 1f);
			this.mTexRichCard = ProjectUtil.findObj(this.mCardRich.transform, "Card").gameObject.AddComponent<CharCardRich>();
			this.mTexRichCard.info = null;
			this.mMikoCardRich = AssetUtil.InstantiateAssetBundle("Card_Rich", this.mScene.transform);
			this.mMikoCardRich.name = "Card_Rich";
			this.mMikoCardRich.transform.localScale = new Vector3(1f, 1f, 1f);
			this.mTexMikoRichCard = ProjectUtil.findObj(this.mMikoCardRich.transform, "Card").gameObject.AddComponent<MikoCardRich>();
			this.mTexMikoRichCard.info = null;
			// mAuthDefaultSettings runs after both cards exist and before they are hidden. Only
			// mCardRich is then moved onto mAuth's layer.
			this.mAuthDefaultSettings();
			this.mCardRich.SetActive(false);
			this.mMikoCardRich.SetActive(false);
			ProjectUtil.SetLayer(this.mCardRich, this.mAuth.layer);
			// With SELECT_AMOUNT.FEW the skip button is hidden; any other amount shows it.
			if (this.mSelectGachaAmount == SceneGacha.SELECT_AMOUNT.FEW)
			{
				ProjectUtil.findObj(this.mAuth.transform, "Btn_Skip").gameObject.SetActive(false);
			}
			else
			{
				ProjectUtil.findObj(this.mAuth.transform, "Btn_Skip").gameObject.SetActive(true);
			}
			// The two character models used by the opening auth, in slots 1 and 2.
			AuthCharaData[] data = new AuthCharaData[2]
			{
				new AuthCharaData("CharBattle/Char/ch_9999_a", 1, "A"),
				new AuthCharaData("CharBattle/Char/ch_9998_a", 2, "A")
			};
			int num = 0;
			int num2 = 0;
			// Counts SSR results into num and SR results into num2 by looking up each result's
			// itemId in mDicCharData. For example, results of SSR, SR and SR give num 1 and num2
			// 2.
			foreach (GachaResult spirit in this.spiritList)
			{
				CharData value = null;
				this.mDicCharData.TryGetValue(spirit.itemData.itemId, out value);
				if (value.rarelity == CharController.RARELITY.SSR)
				{
					num++;
				}
				else if (value.rarelity == CharController.RARELITY.SR)
				{
					num2++;
				}
			}
			AuthData authData = null;
			// Chooses the opening auth name. Price ids 20005 and 20002 index AuthName, and the ten
			// listed ids index TicketAuthName, through GetRandomIndex. Its array is {10,20,5,65}
			// when any SSR was pulled, {50,50,0,0} when there is an SR but no SSR, and {100,0,0,0}
			// otherwise. Ids 20003 and 20007 use fixed auth names, and every other id uses
			// AuthName[0]. Example: price 20002 with num 0 and num2 2 passes {50,50,0,0}.
			authData = ((this.mPriceItemId == 20005 || this.mPriceItemId == 20002) ? ((num <= 0) ? ((num2 <= 0) ? new AuthData(this.AuthName[this.GetRandomIndex(new int[4] { 100, 0, 0, 0 })], data, null, null) : new AuthData(this.AuthName[this.GetRandomIndex(new int[4] { 50, 50, 0, 0 })], data, null, null)) : new AuthData(this.AuthName[this.GetRandomIndex(new int[4] { 10, 20, 5, 65 })], data, null, null)) : ((this.mPriceItemId == 20104 || this.mPriceItemId == 20105 || this.mPriceItemId == 20101 || this.mPriceItemId == 20102 || this.mPriceItemId == 20103 || this.mPriceItemId == 20116 || this.mPriceItemId == 20117 || this.mPriceItemId == 20118 || this.mPriceItemId == 20119 || this.mPriceItemId == 20120) ? ((num <= 0) ? ((num2 <= 0) ? new AuthData(this.TicketAuthName[this.GetRandomIndex(new int[4] { 100, 0, 0, 0 })], data, null, null) : new AuthData(this.TicketAuthName[this.GetRandomIndex(new int[4] { 50, 50, 0, 0 })], data, null, null)) : new AuthData(this.TicketAuthName[this.GetRandomIndex(new int[4] { 10, 20, 5, 65 })], data, null, null)) : ((this.mPriceItemId == 20003) ? new AuthData("AT@AT_OT_GAC_R_0003_", data, null, null) : ((this.mPriceItemId != 20007) ? new AuthData(this.AuthName[0], data, null, null) : new AuthData("AT@AT_OT_GAC_R_0004_", data, null, null)))));
			// The opening auth is played with false as its second argument; the new-SSR auth in
			// case 5 passes true.
			SceneAuth.play(authData, false, 17);
			// Only the regular auth stage is shown during the opening auth. The miko stage and the
			// new-SSR stage and sky are hidden.
			this.mAuthStage.SetActive(true);
			this.mAuthMikoStage.SetActive(false);
			this.mNewSSRStage.SetActive(false);
			this.mNewSSRSky.SetActive(false);
			this.mAuthPhase++;
			// Resets gachaCount so the reveal starts at the first entry of spiritList.
			this.gachaCount = 0;
			break;
		}
		case 3:
			// Waits until SceneAuth has finished loading.
			if (!SceneAuth.isLoad())
			{
				this.mAuthPhase++;
			}
			break;
		case 4:
			if (SceneAuth.isPlay())
			{
				// Keeps mCamera enabled while the auth is playing.
				this.mCamera.enabled = true;
			}
			// Moves on when the auth ends or on any touch. The fade-in plays only for the first
			// result, because gachaCount is 0 there. SelectCardKind prepares the current result,
			// and Bg is shown behind the card.
			if (!SceneAuth.isPlay() || InputManager.GetAnyTouchDown())
			{
				if (this.gachaCount == 0)
				{
					NGUIAEImageExt.Play(this.mAuthFade);
				}
				this.SelectCardKind();
				this.mAuth.transform.Find("Bg").gameObject.SetActive(true);
				this.mAuthPhase++;
			}
			else if (this.gachaCount >= 1 && this.spiritList.Count > 1)
			{
				this.SelectCardKind();
				this.mAuthPhase++;
			}
			break;
		case 5:
		{
			// Waits for mFront to finish unless a touch cuts it short, then stops the effect
			// sound.
			if (NGUIAEImageExt.IsPlaying(this.mFront) && !InputManager.GetAnyTouchDown())
			{
				break;
			}
			SoundManager.Stop(this.mEffSE);
			// Without both a new-SSR auth name and a model, the card animations start at
			// mAuthTiming[0] and run to their full duration, and the phase jumps by 3 from 5 to 8,
			// skipping cases 6 and 7.
			if (string.IsNullOrEmpty(this.mNewSSRAuth) || string.IsNullOrEmpty(this.mNewSSRModel))
			{
				this.mBack.playTime = (this.mFront.playTime = this.mAuthTiming[0]);
				this.mFront.playOutTime = this.mFront.duration;
				this.mBack.playOutTime = this.mBack.duration;
				this.mAuthPhase += 3;
				break;
			}
			// Plays the new-SSR auth with the single model at "CharBattle/Char/" plus
			// mNewSSRModel, and hides the regular stage while it loads.
			AuthCharaData[] data = new AuthCharaData[1] { new AuthCharaData("CharBattle/Char/" + this.mNewSSRModel, 1, "A") };
			AuthData data2 = new AuthData(this.mNewSSRAuth, data, null, null);
			SceneAuth.play(data2, true, 17);
			this.mAuthStage.SetActive(false);
			this.mNewSSRStage.SetActive(false);
			this.mNewSSRSky.SetActive(false);
			this.mAuthPhase++;
			this.mAuthFade.playSpeed = -1f;
			this.mAuthFade.playTime = this.mAuthTiming[0] - this.mFront.playOutTime;
			this.mBack.playOutTime = (this.mFront.playOutTime = this.mAuthTiming[0]);
			// The voice cue sheet is loaded for the new-SSR auth and unloaded again in case 7 when
			// that auth ends.
			if (!string.IsNullOrEmpty(this.mVoice))
			{
				SoundManager.LoadCueSheet(this.mVoice);
			}
			break;
		}
		case 6:
			// After loading, hides the gacha card and Bg and runs the fade forward, starting it at
			// its own out time.
			if (!SceneAuth.isLoad())
			{
				this.mGachaAuth.SetActive(false);
				this.mAuth.transform.Find("Bg").gameObject.SetActive(false);
				this.mAuthFade.playSpeed = 1f;
				this.mAuthFade.playTime = this.mAuthFade.playOutTime;
				this.mAuthPhase++;
			}
			break;
		case 7:
			// On every call while the new-SSR auth plays, the children of each put_tree_a object
			// are turned to face the auth camera. Stage and sky are tinted with authStageColor, or
			// with white when there is no light param, and are shown unless disableStageDisp is
			// set.
			if (SceneAuth.isPlay())
			{
				Vector3 position = AuthManager.GetAuthCamera().cam.transform.position;
				Transform transform = ProjectUtil.findObj(this.mNewSSRStage.transform, "put_" + this.mNewSSRStage.name);
				if (transform != null)
				{
					foreach (Transform item in transform)
					{
						if (item.name.IndexOf("put_tree_a") == 0)
						{
							foreach (Transform item2 in item)
							{
								item2.LookAt(position);
							}
						}
					}
				}
				AuthLightParam authLightParam = AuthManager.GetAuthLightParam();
				Color col = ((!(authLightParam == null)) ? authLightParam.authStageColor : Color.white);
				this.chgCol(this.mNewSSRStage, col);
				this.chgCol(this.mNewSSRSky, col);
				bool active = !AuthManager.GetConfigParam().disableStageDisp;
				this.mNewSSRStage.SetActive(active);
				this.mNewSSRSky.SetActive(active);
			}
			// Ends the new-SSR auth when it finishes, or on a touch that does not come during a
			// scene fade. The card animations are rewound to 0.3 before mAuthTiming[0] so that
			// case 8 sees them cross that mark. For example, a timing of 2.0 gives 1.7.
			if (!SceneAuth.isPlay() || (InputManager.GetAnyTouchDown() && !SceneManager.GetInstance().Fade))
			{
				SceneAuth.stop();
				this.mAuthFade.playTime = 0f;
				this.mAuthFade.playOutTime = 0f;
				this.mGachaAuth.SetActive(true);
				this.mAuth.transform.Find("Bg").gameObject.SetActive(true);
				this.mBack.playTime = (this.mFront.playTime = this.mAuthTiming[0] - 0.3f);
				this.mFront.playOutTime = this.mFront.duration;
				this.mBack.playOutTime = this.mBack.duration;
				this.mAuthPhase++;
				// Unloads the cue sheet loaded in case 5; case 12 loads it again for voice
				// playback.
				if (!string.IsNullOrEmpty(this.mVoice))
				{
					SoundManager.UnloadCueSheet(this.mVoice);
				}
			}
			break;
		case 8:
			// Once mFront passes mAuthTiming[0], the fade runs to its end and the rarity
			// appearance sound plays. Both animations are then given in and out times of
			// mAuthTiming[1] and [2].
			if (!(this.mFront.playTime > this.mAuthTiming[0]))
			{
				break;
			}
			this.mAuthFade.playOutTime = this.mAuthFade.duration;
			SoundManager.Play("srb_se_gacha_" + this.rarity + "_appearance", false, null, false);
			this.mFront.playInTime = this.mAuthTiming[1];
			this.mFront.playOutTime = this.mAuthTiming[2];
			this.mBack.playInTime = this.mAuthTiming[1];
			this.mBack.playOutTime = this.mAuthTiming[2];
			this.mAuthPhase++;
			break;
		case 9:
			// When mFront reaches its out time of mAuthTiming[2], the out time is extended to
			// mAuthTiming[4].
			if (!(this.mFront.playTime >= this.mFront.playOutTime))
			{
				break;
			}
			this.mFront.playOutTime = this.mAuthTiming[4];
			this.mBack.playOutTime = this.mAuthTiming[4];
			this.mAuthPhase++;
			break;
		case 10:
		{
			// After mFront passes mAuthTiming[3], both animations loop with in time [3] and the
			// out time [4] set in case 9. They keep doing so until the touch in case 15.
			if (!(this.mFront.playTime > this.mAuthTiming[3]))
			{
				break;
			}
			this.mFront.playInTime = this.mAuthTiming[3];
			this.mFront.playLoop = true;
			this.mBack.playInTime = this.mAuthTiming[3];
			this.mBack.playLoop = true;
			ItemModel itemModel = null;
			ItemModel itemModel2 = null;
			// Reads up to the first two bonus items of the current result. itemModel2 is set only
			// when there are at least two.
			if (this.spiritList[this.gachaCount].limitOverBonusItemList != null && this.spiritList[this.gachaCount].limitOverBonusItemList.Count > 0)
			{
				itemModel = ItemUtil.GetItemModel(this.spiritList[this.gachaCount].limitOverBonusItemList[0].itemId);
				if (this.spiritList[this.gachaCount].limitOverBonusItemList.Count >= 2)
				{
					itemModel2 = ItemUtil.GetItemModel(this.spiritList[this.gachaCount].limitOverBonusItemList[1].itemId);
				}
			}
			// A limitOverNum above 0 that is not 999 shows the Gacha_Rebirth banner and its sound.
			// Exactly 999 shows Gacha_RebirthMax and its own sound instead.
			if (this.spiritList[this.gachaCount].limitOverNum > 0 && this.spiritList[this.gachaCount].limitOverNum != 999)
			{
				this.mAuth.transform.Find("Gacha_Rebirth").gameObject.SetActive(true);
				SoundManager.Play("srb_se_hero_limitbreak", false, null, false);
			}
			else if (this.spiritList[this.gachaCount].limitOverNum == 999)
			{
				this.mAuth.transform.Find("Gacha_RebirthMax").gameObject.SetActive(true);
				SoundManager.Play("srb_se_hero_limitbreak_max", false, null, false);
			}
			// Every positive limitOverNum, including 999, shows the item panel. The SP panel is
			// added only when two or more bonus items exist.
			if (this.spiritList[this.gachaCount].limitOverNum > 0)
			{
				this.mAuth.transform.Find("Gacha_Rebirth_ItemGet").gameObject.SetActive(true);
				if (this.spiritList[this.gachaCount].limitOverBonusItemList != null && this.spiritList[this.gachaCount].limitOverBonusItemList.Count >= 2)
				{
					this.mAuth.transform.Find("Gacha_Rebirth_ItemGetSP").gameObject.SetActive(true);
				}
				if (itemModel != null)
				{
					// The stack label is hidden when the count is 1 and otherwise shows the count.
					// For example, num 3 shows "3".
					if (this.spiritList[this.gachaCount].limitOverBonusItemList[0].num == 1)
					{
						this.mAuth.transform.Find("Gacha_Rebirth_ItemGet").Find("Stack").gameObject.SetActive(false);
					}
					else
					{
						this.mAuth.transform.Find("Gacha_Rebirth_ItemGet").Find("Stack").gameObject.SetActive(true);
						this.mAuth.transform.Find("Gacha_Rebirth_ItemGet").Find("Stack").Find("base")
							.Find("num_stack")
							.GetComponent<UILabel>()
							.text = this.spiritList[this.gachaCount].limitOverBonusItemList[0].num.ToString();
					}
					ItemIcon.setItemIcon(this.mAuth.transform.Find("Gacha_Rebirth_ItemGet").Find("ItemIcon"), itemModel, null);
				}
				if (itemModel2 != null)
				{
					if (this.spiritList[this.gachaCount].limitOverBonusItemList[1].num == 1)
					{
						this.mAuth.transform.Find("Gacha_Rebirth_ItemGetSP").Find("Stack").gameObject.SetActive(false);
					}
					else
					{
						this.mAuth.transform.Find("Gacha_Rebirth_ItemGetSP").Find("Stack").gameObject.SetActive(true);
						this.mAuth.transform.Find("Gacha_Rebirth_ItemGetSP").Find("Stack").Find("base")
							.Find("num_stack")
							.GetComponent<UILabel>()
							.text = this.spiritList[this.gachaCount].limitOverBonusItemList[1].num.ToString();
					}
					ItemIcon.setItemIcon(this.mAuth.transform.Find("Gacha_Rebirth_ItemGetSP").Find("ItemIcon"), itemModel2, null);
				}
			}
			else if (this.spiritList[this.gachaCount].limitOverNum == 0)
			{
				// A limitOverNum of 0 hides both item panels. A negative value enters neither
				// branch, so the panels keep their earlier state.
				this.mAuth.transform.Find("Gacha_Rebirth_ItemGet").gameObject.SetActive(false);
				this.mAuth.transform.Find("Gacha_Rebirth_ItemGetSP").gameObject.SetActive(false);
			}
			this.mAuthPhase++;
			break;
		}
		case 11:
			// The active banner is checked in a fixed order, Gacha_Rebirth first. Its Front and
			// Back and both item panels loop between GachaAuthTiming.Rebirth[1] and Rebirth[2].
			// With no banner active the phase simply advances.
			if (this.mAuth.transform.Find("Gacha_Rebirth").gameObject.activeSelf)
			{
				this.mAuth.transform.Find("Gacha_Rebirth").Find("Front").GetComponent<NGUIAEImage>().playLoop = true;
				this.mAuth.transform.Find("Gacha_Rebirth").Find("Front").GetComponent<NGUIAEImage>()
					.playInTime = this.mAuth.GetComponent<GachaAuthTiming>().Rebirth[1];
				this.mAuth.transform.Find("Gacha_Rebirth").Find("Front").GetComponent<NGUIAEImage>()
					.playOutTime = this.mAuth.GetComponent<GachaAuthTiming>().Rebirth[2];
				this.mAuth.transform.Find("Gacha_Rebirth").Find("Back").GetComponent<NGUIAEImage>().playLoop = true;
				this.mAuth.transform.Find("Gacha_Rebirth").Find("Back").GetComponent<NGUIAEImage>()
					.playInTime = this.mAuth.GetComponent<GachaAuthTiming>().Rebirth[1];
				this.mAuth.transform.Find("Gacha_Rebirth").Find("Back").GetComponent<NGUIAEImage>()
					.playOutTime = this.mAuth.GetComponent<GachaAuthTiming>().Rebirth[2];
				this.mAuth.transform.Find("Gacha_Rebirth_ItemGet").GetComponent<NGUIAEImage>().playLoop = true;
				this.mAuth.transform.Find("Gacha_Rebirth_ItemGet").GetComponent<NGUIAEImage>()
					.playInTime = this.mAuth.GetComponent<GachaAuthTiming>().Rebirth[1];
				this.mAuth.transform.Find("Gacha_Rebirth_ItemGet").GetComponent<NGUIAEImage>()
					.playOutTime = this.mAuth.GetComponent<GachaAuthTiming>().Rebirth[2];
				this.mAuth.transform.Find("Gacha_Rebirth_ItemGetSP").GetComponent<NGUIAEImage>().playLoop = true;
				this.mAuth.transform.Find("Gacha_Rebirth_ItemGetSP").GetComponent<NGUIAEImage>()
					.playInTime = this.mAuth.GetComponent<GachaAuthTiming>().Rebirth[1];
				this.mAuth.transform.Find("Gacha_Rebirth_ItemGetSP").GetComponent<NGUIAEImage>()
					.playOutTime = this.mAuth.GetComponent<GachaAuthTiming>().Rebirth[2];
				this.mAuthPhase++;
			}
			else if (this.mAuth.transform.Find("Gacha_RebirthMax").gameObject.activeSelf)
			{
				this.mAuth.transform.Find("Gacha_RebirthMax").Find("Front").GetComponent<NGUIAEImage>().playLoop = true;
				this.mAuth.transform.Find("Gacha_RebirthMax").Find("Front").GetComponent<NGUIAEImage>()
					.playInTime = this.mAuth.GetComponent<GachaAuthTiming>().Rebirth[1];
				this.mAuth.transform.Find("Gacha_RebirthMax").Find("Front").GetComponent<NGUIAEImage>()
					.playOutTime = this.mAuth.GetComponent<GachaAuthTiming>().Rebirth[2];
				this.mAuth.transform.Find("Gacha_RebirthMax").Find("Back").GetComponent<NGUIAEImage>().playLoop = true;
				this.mAuth.transform.Find("Gacha_RebirthMax").Find("Back").GetComponent<NGUIAEImage>()
					.playInTime = this.mAuth.GetComponent<GachaAuthTiming>().Rebirth[1];
				this.mAuth.transform.Find("Gacha_RebirthMax").Find("Back").GetComponent<NGUIAEImage>()
					.playOutTime = this.mAuth.GetComponent<GachaAuthTiming>().Rebirth[2];
				this.mAuth.transform.Find("Gacha_Rebirth_ItemGet").GetComponent<NGUIAEImage>().playLoop = true;
				this.mAuth.transform.Find("Gacha_Rebirth_ItemGet").GetComponent<NGUIAEImage>()
					.playInTime = this.mAuth.GetComponent<GachaAuthTiming>().Rebirth[1];
				this.mAuth.transform.Find("Gacha_Rebirth_ItemGet").GetComponent<NGUIAEImage>()
					.playOutTime = this.mAuth.GetComponent<GachaAuthTiming>().Rebirth[2];
				this.mAuth.transform.Find("Gacha_Rebirth_ItemGetSP").GetComponent<NGUIAEImage>().playLoop = true;
				this.mAuth.transform.Find("Gacha_Rebirth_ItemGetSP").GetComponent<NGUIAEImage>()
					.playInTime = this.mAuth.GetComponent<GachaAuthTiming>().Rebirth[1];
				this.mAuth.transform.Find("Gacha_Rebirth_ItemGetSP").GetComponent<NGUIAEImage>()
					.playOutTime = this.mAuth.GetComponent<GachaAuthTiming>().Rebirth[2];
				this.mAuthPhase++;
			}
			else
			{
				this.mAuthPhase++;
			}
			break;
		case 12:
			// With limitOverNum 0 this step plays no voice and advances at once.
			if (this.spiritList[this.gachaCount].limitOverNum != 0)
			{
				// Waits until either banner's front animation reaches 2.2 before loading and
				// playing the voice. The voice is only played when one is set.
				if (!(this.mAuth.transform.Find("Gacha_Rebirth").Find("Front").GetComponent<NGUIAEImage>().playTime >= 2.2f) && !(this.mAuth.transform.Find("Gacha_RebirthMax").Find("Front").GetComponent<NGUIAEImage>().playTime >= 2.2f))
				{
					break;
				}
				if (!string.IsNullOrEmpty(this.mVoice))
				{
					SoundManager.LoadCueSheet(this.mVoice);
					SoundManager.PlayVoice(this.mVoice, this.mVoiceType);
				}
				this.mAuthPhase++;
			}
			else
			{
				this.mAuthPhase++;
			}
			break;
		case 13:
			// While a banner is active this step waits for a touch. The touch stops the loops and
			// jumps the banner and both item panels to Rebirth[2]. All of them play out to the
			// Front image's duration, which is read once and shared.
			if (this.mAuth.transform.Find("Gacha_Rebirth").gameObject.activeSelf)
			{
				if (InputManager.GetAnyTouchDown())
				{
					float duration = this.mAuth.transform.Find("Gacha_Rebirth").Find("Front").GetComponent<NGUIAEImage>().duration;
					this.mAuth.transform.Find("Gacha_Rebirth").Find("Front").GetComponent<NGUIAEImage>().playLoop = false;
					this.mAuth.transform.Find("Gacha_Rebirth").Find("Front").GetComponent<NGUIAEImage>()
						.playTime = this.mAuth.GetComponent<GachaAuthTiming>().Rebirth[2];
					this.mAuth.transform.Find("Gacha_Rebirth").Find("Front").GetComponent<NGUIAEImage>()
						.playOutTime = duration;
					this.mAuth.transform.Find("Gacha_Rebirth").Find("Back").GetComponent<NGUIAEImage>().playLoop = false;
					this.mAuth.transform.Find("Gacha_Rebirth").Find("Back").GetComponent<NGUIAEImage>()
						.playTime = this.mAuth.GetComponent<GachaAuthTiming>().Rebirth[2];
					this.mAuth.transform.Find("Gacha_Rebirth").Find("Back").GetComponent<NGUIAEImage>()
						.playOutTime = duration;
					this.mAuth.transform.Find("Gacha_Rebirth_ItemGet").GetComponent<NGUIAEImage>().playLoop = false;
					this.mAuth.transform.Find("Gacha_Rebirth_ItemGet").GetComponent<NGUIAEImage>()
						.playTime = this.mAuth.GetComponent<GachaAuthTiming>().Rebirth[2];
					this.mAuth.transform.Find("Gacha_Rebirth_ItemGet").GetComponent<NGUIAEImage>()
						.playOutTime = duration;
					this.mAuth.transform.Find("Gacha_Rebirth_ItemGetSP").GetComponent<NGUIAEImage>().playLoop = false;
					this.mAuth.transform.Find("Gacha_Rebirth_ItemGetSP").GetComponent<NGUIAEImage>()
						.playTime = this.mAuth.GetComponent<GachaAuthTiming>().Rebirth[2];
					this.mAuth.transform.Find("Gacha_Rebirth_ItemGetSP").GetComponent<NGUIAEImage>()
						.playOutTime = duration;
					this.mAuthPhase++;
				}
			}
			else if (this.mAuth.transform.Find("Gacha_RebirthMax").gameObject.activeSelf)
			{
				if (InputManager.GetAnyTouchDown())
				{
					float duration = this.mAuth.transform.Find("Gacha_RebirthMax").Find("Front").GetComponent<NGUIAEImage>().duration;
					this.mAuth.transform.Find("Gacha_RebirthMax").Find("Front").GetComponent<NGUIAEImage>().playLoop = false;
					this.mAuth.transform.Find("Gacha_RebirthMax").Find("Front").GetComponent<NGUIAEImage>()
						.playTime = this.mAuth.GetComponent<GachaAuthTiming>().Rebirth[2];
					this.mAuth.transform.Find("Gacha_RebirthMax").Find("Front").GetComponent<NGUIAEImage>()
						.playOutTime = duration;
					this.mAuth.transform.Find("Gacha_RebirthMax").Find("Back").GetComponent<NGUIAEImage>().playLoop = false;
					this.mAuth.transform.Find("Gacha_RebirthMax").Find("Back").GetComponent<NGUIAEImage>()
						.playTime = this.mAuth.GetComponent<GachaAuthTiming>().Rebirth[2];
					this.mAuth.transform.Find("Gacha_RebirthMax").Find("Back").GetComponent<NGUIAEImage>()
						.playOutTime = duration;
					this.mAuth.transform.Find("Gacha_Rebirth_ItemGet").GetComponent<NGUIAEImage>().playLoop = false;
					this.mAuth.transform.Find("Gacha_Rebirth_ItemGet").GetComponent<NGUIAEImage>()
						.playTime = this.mAuth.GetComponent<GachaAuthTiming>().Rebirth[2];
					this.mAuth.transform.Find("Gacha_Rebirth_ItemGet").GetComponent<NGUIAEImage>()
						.playOutTime = duration;
					this.mAuth.transform.Find("Gacha_Rebirth_ItemGetSP").GetComponent<NGUIAEImage>().playLoop = false;
					this.mAuth.transform.Find("Gacha_Rebirth_ItemGetSP").GetComponent<NGUIAEImage>()
						.playTime = this.mAuth.GetComponent<GachaAuthTiming>().Rebirth[2];
					this.mAuth.transform.Find("Gacha_Rebirth_ItemGetSP").GetComponent<NGUIAEImage>()
						.playOutTime = duration;
					this.mAuthPhase++;
				}
			}
			else
			{
				this.mAuthPhase++;
			}
			break;
		case 14:
			// Waits until the active banner's Front stops playing; with no banner it advances at
			// once.
			if (this.mAuth.transform.Find("Gacha_Rebirth").gameObject.activeSelf)
			{
				if (!NGUIAEImageExt.IsPlaying(this.mAuth.transform.Find("Gacha_Rebirth").Find("Front").GetComponent<NGUIAEImage>()))
				{
					this.mAuthPhase++;
				}
			}
			else if (this.mAuth.transform.Find("Gacha_RebirthMax").gameObject.activeSelf)
			{
				if (!NGUIAEImageExt.IsPlaying(this.mAuth.transform.Find("Gacha_RebirthMax").Find("Front").GetComponent<NGUIAEImage>()))
				{
					this.mAuthPhase++;
				}
			}
			else
			{
				this.mAuthPhase++;
			}
			break;
		case 15:
			// A touch ends the current result: mFront jumps to mAuthTiming[4] and plays to its end
			// without looping, and the voice is unloaded and cleared. gachaCount then selects
			// phase 18 while results remain, or 16 otherwise. For example, with 3 results the
			// third touch makes gachaCount 3 and leads to 16.
			if (InputManager.GetAnyTouchDown())
			{
				this.mSkipGachaMovie = false;
				this.mFront.playTime = this.mAuthTiming[4];
				this.mFront.playOutTime = this.mFront.duration;
				this.mFront.playLoop = false;
				if (!string.IsNullOrEmpty(this.mVoice))
				{
					SoundManager.UnloadCueSheet(this.mVoice);
					this.mVoice = null;
				}
				this.gachaCount++;
				this.mAuthPhase++;
				if (this.gachaCount < this.spiritList.Count)
				{
					this.mAuthPhase = 18;
				}
			}
			break;
		case 16:
			// After mFront finishes, the card and banners are hidden, the fade-out plays and the
			// count is reset. The scene fade flag is set, and case 17 waits on it.
			if (!NGUIAEImageExt.IsPlaying(this.mFront))
			{
				this.mTexRichCard.info = null;
				this.mGachaAuth.SetActive(false);
				this.mCardRich.gameObject.SetActive(false);
				NGUIAEImageExt.Play(this.mAuth.transform.Find("CmnFadeOut").GetComponent<NGUIAEImage>());
				this.mAuth.transform.Find("Gacha_Rebirth_ItemGet").gameObject.SetActive(false);
				this.mAuth.transform.Find("Gacha_Rebirth_ItemGetSP").gameObject.SetActive(false);
				this.mAuth.transform.Find("Gacha_Rebirth").gameObject.SetActive(false);
				this.mAuth.transform.Find("Gacha_RebirthMax").gameObject.SetActive(false);
				this.gachaCount = 0;
				SceneManager.GetInstance().Fade = true;
				this.mAuthPhase = 17;
			}
			break;
		case 17:
			// Reports completion only after the scene fade flag clears, and resets to phase 1 so a
			// later reveal starts over.
			if (!SceneManager.GetInstance().Fade)
			{
				result = true;
				this.mAuthPhase = 1;
			}
			break;
		case 18:
			// After mFront finishes, the card is hidden and the card and banner animations are
			// rewound to 0. The phase returns to 4, where SelectCardKind prepares the result at
			// the new gachaCount.
			if (NGUIAEImageExt.IsPlaying(this.mFront))
			{
				break;
			}
			this.mGachaAuth.SetActive(false);
			this.mCardRich.gameObject.SetActive(false);
			this.mAuthPhase = 4;
			this.mTexRichCard.info = null;
			this.mFront.playTime = 0f;
			this.mFront.playInTime = 0f;
			this.mFront.playLoop = false;
			this.mBack.playTime = 0f;
			this.mBack.playInTime = 0f;
			this.mBack.playLoop = false;
			this.mAuth.transform.Find("Gacha_Rebirth").gameObject.SetActive(false);
			this.mAuth.transform.Find("Gacha_Rebirth").Find("Front").GetComponent<NGUIAEImage>().playLoop = false;
			this.mAuth.transform.Find("Gacha_Rebirth").Find("Front").GetComponent<NGUIAEImage>().playTime = 0f;
			this.mAuth.transform.Find("Gacha_Rebirth").Find("Front").GetComponent<NGUIAEImage>().playInTime = 0f;
			this.mAuth.transform.Find("Gacha_Rebirth").Find("Back").GetComponent<NGUIAEImage>().playLoop = false;
			this.mAuth.transform.Find("Gacha_Rebirth").Find("Back").GetComponent<NGUIAEImage>().playTime = 0f;
			this.mAuth.transform.Find("Gacha_Rebirth").Find("Back").GetComponent<NGUIAEImage>()
				.playInTime = 0f;
			this.mAuth.transform.Find("Gacha_RebirthMax").gameObject.SetActive(false);
			this.mAuth.transform.Find("Gacha_RebirthMax").Find("Front").GetComponent<NGUIAEImage>().playLoop = false;
			this.mAuth.transform.Find("Gacha_RebirthMax").Find("Front").GetComponent<NGUIAEImage>().playInTime = 0f;
			this.mAuth.transform.Find("Gacha_RebirthMax").Find("Front").GetComponent<NGUIAEImage>().playOutTime = 0f;
			this.mAuth.transform.Find("Gacha_RebirthMax").Find("Back").GetComponent<NGUIAEImage>().playLoop = false;
			this.mAuth.transform.Find("Gacha_RebirthMax").Find("Back").GetComponent<NGUIAEImage>().playTime = 0f;
			this.mAuth.transform.Find("Gacha_RebirthMax").Find("Back").GetComponent<NGUIAEImage>()
				.playInTime = 0f;
			this.mAuth.transform.Find("Gacha_Rebirth_ItemGet").GetComponent<NGUIAEImage>().playLoop = false;
			this.mAuth.transform.Find("Gacha_Rebirth_ItemGet").GetComponent<NGUIAEImage>().playTime = 0f;
			this.mAuth.transform.Find("Gacha_Rebirth_ItemGet").GetComponent<NGUIAEImage>().playInTime = 0f;
			this.mAuth.transform.Find("Gacha_Rebirth_ItemGetSP").GetComponent<NGUIAEImage>().playLoop = false;
			this.mAuth.transform.Find("Gacha_Rebirth_ItemGetSP").GetComponent<NGUIAEImage>().playTime = 0f;
			this.mAuth.transform.Find("Gacha_Rebirth_ItemGetSP").GetComponent<NGUIAEImage>()
				.playInTime = 0f;
			break;
		default:
			// Any phase outside 1–18 tears the reveal down: objects are hidden and animations
			// reset, references are cleared, and SceneAuth is stopped and destroyed if it is
			// playing. The method returns true and the next call starts again at phase 1.
			if (this.mGachaAuth != null)
			{
				this.mGachaAuth.SetActive(false);
			}
			if (this.mCardRich != null)
			{
				this.mTexRichCard.info = null;
				this.mCardRich.gameObject.SetActive(false);
			}
			if (this.mFront != null)
			{
				this.mFront.playTime = 0f;
				this.mFront.playInTime = 0f;
				this.mFront.playLoop = false;
				this.mBack.playTime = 0f;
				this.mBack.playInTime = 0f;
				this.mBack.playLoop = false;
			}
			// mFront and mBack are cleared even when they were already null.
			this.mFront = null;
			this.mBack = null;
			if (this.mGachaAuth != null)
			{
				this.mGachaAuth = null;
			}
			this.mAuthPhase = 1;
			result = true;
			if (SceneAuth.isPlay())
			{
				SceneAuth.stop();
				SceneAuth.destory();
			}
			this.mSkipGachaMovie = false;
			this.gachaCount = 0;
			// The banners and item panels are hidden through mAuth in every teardown.
			this.mAuth.transform.Find("Gacha_Rebirth_ItemGet").gameObject.SetActive(false);
			this.mAuth.transform.Find("Gacha_Rebirth_ItemGetSP").gameObject.SetActive(false);
			this.mAuth.transform.Find("Gacha_Rebirth").gameObject.SetActive(false);
			this.mAuth.transform.Find("Gacha_RebirthMax").gameObject.SetActive(false);
			break;
		}
		return result;
	}
}
