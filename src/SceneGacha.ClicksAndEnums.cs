/*
 * Handles clicks on the gacha scene and declares the private enums that its phase machines use.
 * Most handlers first check btnOK and a mode or tab condition, then record their choice in fields
 * such as mNext, mNextSceneParam, mSelectGachaTab, mPrepareBtns, mResultPhase or mGoldAuthPhase.
 * NextScene turns mNext into a scene type through CmnMenu. The result handlers move mGoldAuthPhase
 * from HERO_RESULT to ITEM_MIKO_RESULT and release the hero voice cue sheets loaded for
 * spiritList. GetRandomIndex picks an index by weight.
 */
using UnityEngine;
using System;

public partial class SceneGacha : AbstractScene
{
	/// <summary>
	/// Steps the gold gacha result screens forward. On the hero result, multi-result phase 12 with
	/// new spirits either goes to phase 18 when mAuthNewComer is set or moves on to the item
	/// result. Without new spirits, any item results also move it there. Each move hides
	/// mResultAll, destroys the rows built under mScrollResultAll and disables scrollCtrl. These
	/// early returns skip the cue sheet release at the end.
	/// </summary>
	private void ClickResultNext()
	{
		// Clicks are ignored while SceneHeroInfo is open over this scene.
		if (this.btnOK() && !SceneManager.GetInstance().IsActiveScene(typeof(SceneHeroInfo)))
		{
			SoundManager.Play("srb_se_click", false, null);
			if (this.mMode == SceneGacha.Mode.GACHA_GOLD_RESULT && this.mGoldAuthPhase == SceneGacha.GOLD_AUTH_PHASE.HERO_RESULT)
			{
				if (this.newSpiritList.Count > 0 && this.mResultPhase == 12)
				{
					if (this.mAuthNewComer != null)
					{
						this.mResultPhase = 18;
						return;
					}
					// In enum order, HERO_RESULT plus one is ITEM_MIKO_RESULT.
					this.mGoldAuthPhase++;
					this.mResultAll.SetActive(false);
					foreach (Transform transform in this.mScrollResultAll.transform)
					{
						UnityEngine.Object.Destroy(transform.gameObject);
					}
					this.scrollCtrl.SetActive(false);
					this.scrollCtrl.SetEnabled(false);
					return;
				}
				if (this.itemList.Count > 0)
				{
					Debug.Log("test");
					this.mGoldAuthPhase++;
					this.mResultAll.SetActive(false);
					foreach (Transform transform2 in this.mScrollResultAll.transform)
					{
						UnityEngine.Object.Destroy(transform2.gameObject);
					}
					this.scrollCtrl.SetActive(false);
					this.scrollCtrl.SetEnabled(false);
					return;
				}
			}
			else if (this.mMode == SceneGacha.Mode.GACHA_GOLD_RESULT && this.mGoldAuthPhase == SceneGacha.GOLD_AUTH_PHASE.ITEM_MIKO_RESULT && this.mItemResultPhase == 1)
			{
				// In item phase 1 the click is passed to the item manager's SkipItemResult. In
				// item phase 2 it sets phase 6 and starts a fade.
				ProjectUtil.findObj(this.mResultAll.transform, "ItemAll").gameObject.GetComponent<SceneGachaItemResultManager>().SkipItemResult();
			}
			else if (this.mMode == SceneGacha.Mode.GACHA_GOLD_RESULT && this.mGoldAuthPhase == SceneGacha.GOLD_AUTH_PHASE.ITEM_MIKO_RESULT && this.mItemResultPhase == 2)
			{
				this.mItemResultPhase = 6;
				SceneManager.GetInstance().Fade = true;
			}
			// Reached only when no branch above returned. Releases the hero cue sheet of every
			// pulled spirit, keyed by its item id.
			if (this.spiritList.Count > 0)
			{
				foreach (GachaResult gachaResult in this.spiritList)
				{
					SoundManager.UnloadCueSheet(SoundManager.CharaIdToSheet(gachaResult.itemData.itemId, CharController.CHAR_TYPE.HERO));
				}
			}
		}
	}

	/// <summary>
	/// Swaps which of scrollCtrl's two children, ScrollView or IconCardAll, is visible. Unlike most
	/// handlers it does not check btnOK.
	/// </summary>
	private void ClickResultChangeView()
	{
		SoundManager.Play("srb_se_click", false, null);
		if (this.scrollCtrl.transform.Find("ScrollView").gameObject.activeSelf)
		{
			this.scrollCtrl.transform.Find("ScrollView").gameObject.SetActive(false);
			this.scrollCtrl.transform.Find("IconCardAll").gameObject.SetActive(true);
		}
		else
		{
			this.scrollCtrl.transform.Find("ScrollView").gameObject.SetActive(true);
			this.scrollCtrl.transform.Find("IconCardAll").gameObject.SetActive(false);
		}
	}

	private void ClickSNSShare()
	{
		this.shareSocial.ShareTwitter(ShareSocial.SELECT_SCENE.GACHA_RESULT, 0);
	}

	/// <summary>
	/// Only raises newComerNext; the clicked object is not used.
	/// </summary>
	private void ClickNewComer(UnityEngine.GameObject obj)
	{
		this.newComerNext = true;
	}

	/// <summary>
	/// At RESULT_END, a positive mTutorialPhase returns the scene to tutorial mode at the next
	/// tutorial step with a fade; otherwise the return to the gacha top is prepared. The cue sheets
	/// are released on every call, even before RESULT_END.
	/// </summary>
	private void LastGoldPhaseNext()
	{
		if (this.mGoldAuthPhase == SceneGacha.GOLD_AUTH_PHASE.RESULT_END)
		{
			if (this.mTutorialPhase > 0)
			{
				this.mMode = SceneGacha.Mode.TUTORIAL;
				this.mTutorialPhase++;
				SceneManager.GetInstance().Fade = true;
			}
			else
			{
				this.PrepareGoToGachaTop();
			}
		}
		if (this.spiritList.Count > 0)
		{
			foreach (GachaResult gachaResult in this.spiritList)
			{
				SoundManager.UnloadCueSheet(SoundManager.CharaIdToSheet(gachaResult.itemData.itemId, CharController.CHAR_TYPE.HERO));
			}
		}
	}

	/// <summary>
	/// Accepted only in MODE_MAX with no amount chosen. The button's orderNo becomes the scroll
	/// control's requested index before the control is shown.
	/// </summary>
	private void ClickSelectGachaBtn(UnityEngine.GameObject obj)
	{
		if (this.btnOK() && this.mMode == SceneGacha.Mode.MODE_MAX && this.mSelectGachaAmount == SceneGacha.SELECT_AMOUNT.NONE)
		{
			int orderNo = obj.GetComponent<SceneGachaSelectButton>().orderNo;
			this.mRightBtnScrollCtrl.RequestIndex = orderNo;
			this.mRightBtnScrollCtrl.SetActive(true);
		}
	}

	/// <summary>
	/// The back button first closes an open lineup window; only when none is open does it target
	/// the home menu.
	/// </summary>
	private void ClickReturn()
	{
		if (this.btnOK() && this.mMode == SceneGacha.Mode.MODE_MAX && this.mSelectGachaAmount == SceneGacha.SELECT_AMOUNT.NONE)
		{
			if (ProjectUtil.findObj(this.mScnGacha.transform, "Window_Lineup").gameObject.activeSelf)
			{
				ProjectUtil.findObj(this.mScnGacha.transform, "Window_Lineup").GetComponent<SceneGachaLineup>().CloseBtn();
			}
			else
			{
				this.mNext = CmnMenu.MENU.HOME;
			}
		}
	}

	private void ClickParty()
	{
		if (this.btnOK())
		{
			SceneHeroSpiritParam mNextSceneParam = new SceneHeroSpiritParam
			{
				mode = SceneHeroSpiritParam.MODE.GACHA_PARTY
			};
			this.mNextSceneParam = mNextSceneParam;
			this.mNext = CmnMenu.MENU.HERO_SPIRIT;
			SoundManager.Play("srb_se_click", false, null);
		}
	}

	private void ClickGrowth()
	{
		if (this.btnOK())
		{
			SceneHeroSpiritParam mNextSceneParam = new SceneHeroSpiritParam
			{
				mode = SceneHeroSpiritParam.MODE.GACHA_GROWTH
			};
			this.mNextSceneParam = mNextSceneParam;
			this.mNext = CmnMenu.MENU.HERO_SPIRIT;
			SoundManager.Play("srb_se_click", false, null);
		}
	}

	private void ClickGachaTabNormal()
	{
		if (this.btnOK() && this.mSelectGachaTab != SceneGacha.SELECT_GACHA_TOP_TAB.NORMAL)
		{
			this.mSelectGachaTab = SceneGacha.SELECT_GACHA_TOP_TAB.NORMAL;
			this.mPrepareBtns = true;
			this.changeTab = true;
			SoundManager.Play("srb_se_click", false, null);
		}
	}

	/// <summary>
	/// The click sound plays even when the tab stays locked. The tab cannot be chosen until the
	/// first PvP-open tutorial is finished. The first successful switch also shows the info window
	/// and marks its tutorial finished, so later switches skip the window.
	/// </summary>
	private void ClickGachaTabTouen()
	{
		if (this.btnOK() && this.mSelectGachaTab != SceneGacha.SELECT_GACHA_TOP_TAB.TOUEN)
		{
			SoundManager.Play("srb_se_click", false, null);
			if (!DataManager.GetUserData().IsFinishSingleTutorial(UserData.SingleTutorial.ST_FirstPvpOpen))
			{
				CmnWindow.GetInstance().SetWindowContents(true, "魂の闘宴召喚", "「魂の闘宴」を解放すると選択できます", CmnWindow.BUTTON_TYPE.BUTTON_TYPE_OK, true);
			}
			else
			{
				if (!DataManager.GetUserData().IsFinishSingleTutorial(UserData.SingleTutorial.ST_FirstMediumGachaOpen))
				{
					CmnWindow.GetInstance().SetCmnWindowInfoOpen(true, CmnWindowInfoOpen.NOW_SCENE.MEDIUM_GACHA);
					DataManager.GetUserData().EndSingleTutorial(UserData.SingleTutorial.ST_FirstMediumGachaOpen);
				}
				this.mSelectGachaTab = SceneGacha.SELECT_GACHA_TOP_TAB.TOUEN;
				this.mPrepareBtns = true;
				this.changeTab = true;
			}
		}
	}

	/// <summary>
	/// Acts only on the TOUEN tab; it opens the hero spirit scene in PVPMENU mode.
	/// </summary>
	private void ClickPvpMenu()
	{
		if (this.btnOK() && this.mSelectGachaTab == SceneGacha.SELECT_GACHA_TOP_TAB.TOUEN)
		{
			this.mNext = CmnMenu.MENU.HERO_SPIRIT;
			SceneHeroSpiritParam mNextSceneParam = new SceneHeroSpiritParam
			{
				mode = SceneHeroSpiritParam.MODE.PVPMENU
			};
			this.mNextSceneParam = mNextSceneParam;
			SoundManager.Play("srb_se_click", false, null);
		}
	}

	/// <summary>
	/// btnOK is checked here and again inside ClickPvpMenu.
	/// </summary>
	private void ClickMikoCardMenu()
	{
		if (this.btnOK())
		{
			this.ClickPvpMenu();
		}
	}

	public override Type NextScene()
	{
		return CmnMenu.GetInstance().getSceneType(this.mNext);
	}

	/// <summary>
	/// Draws a number from 1 to the weight total and walks the weights, subtracting each one that
	/// is too small. For example, weights {3,5,2} give a total of 10; a draw of 6 passes 3 (leaving
	/// 3), which 5 covers, so 1 is returned. When no weight reaches the draw, as with all-zero
	/// weights, -1 is returned.
	/// </summary>
	private int GetRandomIndex(params int[] weight)
	{
		int num = 0;
		for (int i = 0; i < weight.Length; i++)
		{
			num += weight[i];
		}
		int num2 = UnityEngine.Random.Range(1, num + 1);
		int result = -1;
		for (int j = 0; j < weight.Length; j++)
		{
			if (weight[j] >= num2)
			{
				result = j;
				break;
			}
			num2 -= weight[j];
		}
		return result;
	}

	public override bool IsLive()
	{
		return this.mStep == SceneGacha.STEP.LIVE;
	}

	/// <summary>
	/// Numbering starts at 1, so 0 is not a member.
	/// </summary>
	private enum GACHA_ITEM_PRODUCTION
	{
		ASSET_INIT = 1,
		PREPARATION,
		MOVIE_WAIT,
		ITEM_PLAY,
		ITEM_PLAY_LOOP,
		TOUCH_SCREEN,
		FINISH,
		WAIT_BLACK_OUT,
		MAX
	}

	private enum GACHA_KIND
	{
		COLLABO,
		EVENT,
		FRIEND,
		HEROLIMITED,
		HERONORMAL,
		HERO_SR,
		HERO_SSR
	}

	private enum GACHA_MEDIUM_PRODUCTION
	{
		WINDOW_CLOSE = 1,
		PREPARATION,
		MOVIE_LOAD_WAIT,
		MOVIE_STOP,
		BEFORE_SWINGING_SKIP,
		RARITY_LOOP,
		RARITY_LOOP_WAIT,
		LOOP_PREPARATION,
		CARD_VOICE,
		TOUCH_SCREEN,
		WHILE_MOVIE_STOP,
		WAIT_BLACK_OUT,
		NEXT_PREPARATION
	}

	private enum GACHA_SPIRIT_PRODUCTION
	{
		WINDOW_CLOSE = 1,
		PREPARATION,
		MOVIE_LOAD_WAIT,
		MOVIE_STOP,
		BEFORE_SWINGING_SKIP,
		SA_LOAD,
		SA_PLAY,
		RARITY_LOOP,
		RARITY_LOOP_WAIT,
		LOOP_PREPARATION,
		LIMITOVER,
		CARD_VOICE,
		LIMITOVER_TOUCH_SCREEN,
		WAIT_LIMIT_OVER_END,
		TOUCH_SCREEN,
		WHILE_MOVIE_STOP,
		WAIT_BLACK_OUT,
		NEXT_PREPARATION
	}

	/// <summary>
	/// Order matters: ClickResultNext moves from HERO_RESULT to ITEM_MIKO_RESULT with ++, and
	/// LastGoldPhaseNext acts on RESULT_END.
	/// </summary>
	private enum GOLD_AUTH_PHASE
	{
		INIT,
		HERO_GACHA,
		MIKO_GACHA,
		ITEM_GACHA,
		HERO_RESULT,
		ITEM_MIKO_RESULT,
		RESULT_END,
		MAX
	}

	private enum ITEM_RESULT_PHASE
	{
		START,
		UPLOAD,
		FINISH_EFFECT,
		MULTIPLE_NEXT_ONEMORE_GACHA,
		MULTIPLE_NEXT_ONE_MORE_GACHA_WAIT,
		MULTIPLE_NEXT_ONEMORE_BLACK_OUT,
		WAIT_BLACK_OUT,
		MAX
	}

	private enum MIKO_ONE_RESULT_PHASE
	{
		SHOW_DETAIL,
		FADE_OFF,
		EXIT,
		MAX
	}

	/// <summary>
	/// The top-screen click handlers accept input only in MODE_MAX.
	/// </summary>
	private enum Mode
	{
		TUTORIAL,
		GACHA_GOLD_PRODUCTION,
		GACHA_GOLD_RESULT,
		MODE_MAX,
		MODE_NONE
	}

	private enum SELECT_AMOUNT
	{
		NONE,
		FEW,
		MANY
	}

	private enum SELECT_GACHA_TOP_TAB
	{
		NORMAL,
		TOUEN,
		MAX
	}

	private enum SPIRIT_RESULT_PHASE
	{
		START,
		SINGLE_START,
		SINGLE_NEW_NONE,
		SINGLE_NEW_EXIST,
		SINGLE_NEW_VOICE,
		SINGLE_NEW_LOOP_SETTINGS,
		SINGLE_NEW_WAIT_TOUCH,
		SINGLE_NEW_WAIT_EFFECT_END,
		SINGLE_NEW_WHEN_EFFECT_END,
		SINGLE_NEW_WAIT_DETAIL,
		SINGLE_NEW_EXIT,
		MULTIPLE_START,
		MULTIPLE_CLICKWAIT,
		MULTIPLE_NEXT_ONE_MORE_GACHA,
		MULTIPLE_NEXT_ONE_MORE_GACHA_WAIT,
		MULTIPLE_NEXT_ONEMORE_BLACK_OUT,
		MULTIPLE_NEW_ITEM_NONE,
		MULTIPLE_WAIT_BACK_OUT,
		MULTIPLE_SWITCH,
		MULTIPLE_NEW_EXIST,
		MULTIPLE_NEW_VOICE,
		MULTIPLE_NEW_LOOP_SETTINGS,
		MULTIPLE_NEW_WAIT_TOUCH,
		MULTIPLE_NEW_WAIT_EFFECT_END,
		MULTIPLE_NEW_WHEN_EFFECT_END,
		MAX
	}

	private enum STEP
	{
		INIT,
		WAIT,
		WAIT_LOADLIST,
		LIVE,
		SLEEP,
		RECONNECT,
		TUTORIAL,
		NONE
	}

	/// <summary>
	/// After NONE the values jump to 10, so PREPARE_WINDOW is 10 and MAX is 17.
	/// </summary>
	private enum TUTORIAL_MODE
	{
		NONE = 0,
		PREPARE_WINDOW = 10,
		WAIT_BUTTON_PUSH,
		DESTOROY_BTN,
		WAIT_GACHA_RESULT,
		SUCCESS_GACHA,
		GO_HERO_PARTY_MAKE,
		GACHA_TUTORIAL_FINISH,
		MAX
	}
}
