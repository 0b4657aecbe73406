/*
 * Declares the scene's screen modes, steps, button codes and related enums, and the UI click
 * callbacks for the present, scenario, craft and power-up screens. No callback does the work
 * itself. Each one checks that mMode and the dialog flags match the screen its control lives on,
 * then records the press: a BUTTON value in mButton, or the clicked transform in mSelObj (mLongObj
 * for the item-info press). A click that fails its guard leaves every field untouched, so presses
 * from panels that don't fit the current state are dropped. NextScene and IsLive report the exit
 * target and whether the scene is running.
 */
using System;
using UnityEngine;

public partial class SceneMikoPresent : AbstractScene {
	/// <summary>
	/// Codes written to mButton. PRESENT and SCENARIO are pinned to 1 and 2, and the rest count on
	/// from there, so inserting a member renumbers every later one.
	/// </summary>
	private enum BUTTON {
		NONE = 0,

		PRESENT = 1,
		SCENARIO = 2,
		CRAFT,
		POWERUP,
		CLOSE,

		PRE_REWARD,
		PRE_LIKE,
		PRE_DISLIKE,

		CRAFT_OK,
		CRAFT_CHANGE,
		CRAFT_CHOICE,
		CRAFT_YES,
		CRAFT_NO,
		CRAFT_QUEST_YES,
		CRAFT_QUEST_NO,
		CRAFT_QUEST_CLOSE,
		CRAFT_QUEST_BACK,
		CRAFT_CHOICE_YES,
		CRAFT_CHOICE_NO,

		CRAFTRSLT_OK,
		CRAFTRSLT_PUP,
		CRAFTRSLT_EQUIP,
		CRAFTRSLT_RE,

		PUP_SAME,
		PUP_DIFF,
		PUP_FORCE,


		PWRUP_OK,
		PWRUP_YES,
		PWRUP_NO,

		CHGSTAR,

		PWRUP_INFO,

		PWRUPRSLT_OK,
		PWRUPRSLT_EQUIP
	}

	
	/// <summary>
	/// The screen currently shown; most click handlers compare mMode against one of these before
	/// accepting a press.
	/// </summary>
	private enum MODE {
		TOP,
		PRESENT,
		SCENARIO,
		CRAFT,
		CRAFTRSLT,
		PWRUPTOP,
		PWRUP,
		PWRUPRSLT,
	}

	/// <summary>
	/// IsLive treats only LIVE as the running step.
	/// </summary>
	private enum STEP {
		INIT,
		WAIT,
		QUEST,
		LIVE,
		SLEEP,
		NONE
	}

	private enum FACE {
		NORMAL,
		FINE,
		RESULT,
		CUTIN
	}

	/// <summary>
	/// The present-screen handlers accept a click only while mAuth is NONE.
	/// </summary>
	private enum AUTH {
		NONE,
		DROP,
		START,
		REWARD,
		SCENARIO,
		JUMP,
		END
	}

	/// <summary>
	/// The four top-menu buttons act only on the TOP screen, so a press that arrives after the mode
	/// has changed is ignored.
	/// </summary>
	private void ClickPresent() {
		if (mMode == MODE.TOP) {
			mButton = BUTTON.PRESENT;
		}
	}

	private void ClickScenario() {
		if (mMode == MODE.TOP) {
			mButton = BUTTON.SCENARIO;
		}
	}

	private void ClickCraft() {
		if (mMode == MODE.TOP) {
			mButton = BUTTON.CRAFT;
		}
	}

	private void ClickPowerUp() {
		if (mMode == MODE.TOP) {
			mButton = BUTTON.POWERUP;
		}
	}

	/// <summary>
	/// Stores the clicked object's parent rather than the object itself. The click is ignored while
	/// a character is already selected, while mAuth is not NONE, or while mMikoReturn is still
	/// positive.
	/// </summary>
	private void ClickChar(GameObject obj) {
		if (mMode == MODE.PRESENT || mMode == MODE.SCENARIO) {
			if (mSelMiko == null && mAuth == AUTH.NONE && mMikoReturn <= 0) {
				mSelObj = obj.transform.parent;
			}
		}
	}

	private void ClickClose() {
		// Has no mode check, so it serves any screen that has a selected character, as long as
		// mAuth is NONE.
		if (mSelMiko != null && mAuth == AUTH.NONE) {
			mButton = BUTTON.CLOSE;
		}
	}


	// --------------------------------------------------------
	private void ClickPreMin() {
		// Min and Max request a change of the whole owned count mSelOwn, and Minus and Plus
		// request one step. Only the delta is stored; with mSelOwn 5, Min stores -5 and Max stores
		// +5, and clamping is left to the code that reads mSelNumAdd.
		if (mMode == MODE.PRESENT && mSelItem != null && mAuth == AUTH.NONE) {
			mSelNumAdd = -mSelOwn;
		}
	}

	private void ClickPreMinus() {
		if (mMode == MODE.PRESENT && mSelItem != null && mAuth == AUTH.NONE) {
			mSelNumAdd = -1;
		}
	}

	private void ClickPrePlus() {
		if (mMode == MODE.PRESENT && mSelItem != null && mAuth == AUTH.NONE) {
			mSelNumAdd = +1;
		}
	}

	private void ClickPreMax() {
		if (mMode == MODE.PRESENT && mSelItem != null && mAuth == AUTH.NONE) {
			mSelNumAdd = mSelOwn;
		}
	}

	private void ClickPreClose(GameObject obj) {
		if (mMode == MODE.PRESENT && mSelItem != null && mAuth == AUTH.NONE) {
			mSelObj = obj.transform;
		}
	}

	private void ClickPreReward() {
		// mPreReward must be false here and true in ClickPreRewardClose, so only one of the two
		// can fire at a time.
		if (mMode == MODE.PRESENT && mSelMiko != null &&
				!mPreReward && mAuth == AUTH.NONE)
		{
			mButton = BUTTON.PRE_REWARD;
		}
	}

	private void ClickPreRewardClose() {
		if (mMode == MODE.PRESENT && mSelMiko != null &&
				mPreReward && mAuth == AUTH.NONE)
		{
			mButton = BUTTON.CLOSE;
		}
	}

	private void ClickPreItem(GameObject obj) {
		// The mSelItem != obj test makes a click on the already selected item do nothing.
		if (mMode == MODE.PRESENT && mSelMiko != null &&
				mSelItem != obj && mAuth == AUTH.NONE && !mPreReward)
		{
			mSelObj = obj.transform;
		}
	}

	private void ClickMikoLike(GameObject obj) {
		// Like and dislike need a selected character, no selected item and the reward view closed.
		if (mMode == MODE.PRESENT && mSelMiko != null &&
				mSelItem == null && mAuth == AUTH.NONE && !mPreReward)
		{
			mButton = BUTTON.PRE_LIKE;
		}
	}

	private void ClickMikoDislike(GameObject obj) {
		if (mMode == MODE.PRESENT && mSelMiko != null &&
				mSelItem == null && mAuth == AUTH.NONE && !mPreReward)
		{
			mButton = BUTTON.PRE_DISLIKE;
		}
	}

	// --------------------------------------------------------
	private void ClickScenarioStory() {
		// UIButton.current is the button whose click is being dispatched; storing its transform
		// lets one handler serve every story button.
		if (mMode == MODE.SCENARIO && mSelMiko != null && UIButton.current != null) {
			mSelObj = UIButton.current.transform;
		}
	}

	// --------------------------------------------------------
	private void ClickCraftOk() {
		// The three main craft buttons share one guard: no confirm dialog, mCraftBuy at zero and
		// no choice dialog open.
		if (mMode == MODE.CRAFT && !mCraftConfirm && mCraftBuy == 0 && !mCraftChoice) {
			mButton = BUTTON.CRAFT_OK;
		}
	}

	private void ClickCraftChange() {
		if (mMode == MODE.CRAFT && !mCraftConfirm && mCraftBuy == 0 && !mCraftChoice) {
			mButton = BUTTON.CRAFT_CHANGE;
		}
	}

	private void ClickCraftUp() {
		if (mMode == MODE.CRAFT && !mCraftConfirm && mCraftBuy == 0 && !mCraftChoice) {
			mButton = BUTTON.CRAFT_CHOICE;
		}
	}

	private void ClickMaterialItem(GameObject obj) {
		// Material and accessory picks are also blocked while a material or accessory detail is
		// open, that is while mSelCraftMat or mSelCraftAcs is above zero.
		if (mMode == MODE.CRAFT && !mCraftConfirm && mCraftBuy == 0 && !mCraftChoice &&
				mSelCraftMat <= 0 && mSelCraftAcs <= 0)
		{
			mSelObj = obj.transform.parent;
		}
	}

	private void ClickAccessoryChoice(GameObject obj) {
		if (mMode == MODE.CRAFT && !mCraftConfirm && mCraftBuy == 0 && !mCraftChoice &&
				mSelCraftMat <= 0 && mSelCraftAcs <= 0)
		{
			mSelObj = obj.transform;
		}
	}

	private void ClickCraftYajiL() {
		// Arrow presses are accepted only while the craft panel is active, no confirm is open and
		// mScrCraftBack.RequestIndex is negative.
		if (mMode == MODE.CRAFT && mGuiCraft.activeSelf &&
				!mCraftConfirm && mScrCraftBack.RequestIndex < 0 && UIButton.current != null)
		{
			mSelObj = UIButton.current.transform;
		}
	}

	private void ClickCraftYajiR() {
		if (mMode == MODE.CRAFT && mGuiCraft.activeSelf &&
				!mCraftConfirm && mScrCraftBack.RequestIndex < 0 && UIButton.current != null)
		{
			mSelObj = UIButton.current.transform;
		}
	}

	private void ClickChoiceYajiL() {
		// The choice arrows work like the craft arrows, but on the confirm window and
		// mScrCraftAfter, so they act only while mCraftConfirm is set.
		if (mMode == MODE.CRAFT && mWinCraftConfirm.gameObject.activeSelf &&
				mCraftConfirm && mScrCraftAfter.RequestIndex < 0 && UIButton.current != null)
		{
			mSelObj = UIButton.current.transform;
		}
	}

	private void ClickChoiceYajiR() {
		if (mMode == MODE.CRAFT && mWinCraftConfirm.gameObject.activeSelf &&
				mCraftConfirm && mScrCraftAfter.RequestIndex < 0 && UIButton.current != null)
		{
			mSelObj = UIButton.current.transform;
		}
	}

	private void ClickAcsChoice(GameObject obj) {
		// ClickAcsChoice and ClickCraftInfoClose act only while an accessory detail is shown, with
		// mSelCraftAcs above zero.
		if (mMode == MODE.CRAFT && mSelCraftAcs > 0) {
			mSelObj = obj.transform.parent;
		}
	}

	private void ClickCraftInfoClose() {
		if (mMode == MODE.CRAFT && mSelCraftAcs > 0) {
			mButton = BUTTON.CLOSE;
		}
	}

	private void ClickCraftQuestClose() {
		// The quest picker runs in stages keyed by positive ids. A positive mSelCraftMat opens it.
		// A chapter can be picked only while mSelCraftChapter is not yet positive, and a quest
		// only while mSelCraftQuest is not. Yes and No need a chosen quest.
		if (mMode == MODE.CRAFT && mSelCraftMat > 0) {
			mButton = BUTTON.CRAFT_QUEST_CLOSE;
		}
	}

	private void ClickCraftQuestBack() {
		if (mMode == MODE.CRAFT && mSelCraftChapter > 0) {
			mButton = BUTTON.CRAFT_QUEST_BACK;
		}
	}

	private void ClickCraftQuestType(NGUIToggle tgl) {
		if (mMode == MODE.CRAFT && mSelCraftMat > 0) {
			mSelObj = tgl.transform;
		}
	}

	private void ClickCraftChapter(GameObject obj) {
		if (mMode == MODE.CRAFT && mSelCraftMat > 0 && mSelCraftChapter <= 0) {
			mSelObj = obj.transform;
		}
	}

	private void ClickCraftQuest(GameObject obj) {
		if (mMode == MODE.CRAFT && mSelCraftMat > 0 && mSelCraftChapter > 0 && mSelCraftQuest <= 0) {
			mSelObj = obj.transform;
		}
	}

	private void ClickCraftQuestYes() {
		if (mMode == MODE.CRAFT && mSelCraftQuest > 0) {
			mButton = BUTTON.CRAFT_QUEST_YES;
		}
	}

	private void ClickCraftQuestNo() {
		if (mMode == MODE.CRAFT && mSelCraftQuest > 0) {
			mButton = BUTTON.CRAFT_QUEST_NO;
		}
	}

	private void ClickCraftYes() {
		// Yes and No act only while the craft confirm dialog is open; the choice Yes and No below
		// act only while the choice dialog is open.
		if (mMode == MODE.CRAFT && mCraftConfirm) {
			mButton = BUTTON.CRAFT_YES;
		}
	}

	private void ClickCraftNo() {
		if (mMode == MODE.CRAFT && mCraftConfirm) {
			mButton = BUTTON.CRAFT_NO;
		}
	}

	private void ClickCraftChoiceYes() {
		if (mMode == MODE.CRAFT && mCraftChoice) {
			mButton = BUTTON.CRAFT_CHOICE_YES;
		}
	}

	private void ClickCraftChoiceNo() {
		if (mMode == MODE.CRAFT && mCraftChoice) {
			mButton = BUTTON.CRAFT_CHOICE_NO;
		}
	}

	private void ClickCraftSoul() {
		if (mMode == MODE.CRAFT && mCraftChoice && UIButton.current != null) {
			mSelObj = UIButton.current.transform;
		}
	}

	// --------------------------------------------------------
	private void ClickCraftRsltOk() {
		// Every result button depends on chkCraftRsltBtn, so presses made before the OK button's
		// background is active are ignored.
		if (mMode == MODE.CRAFTRSLT && chkCraftRsltBtn()) {
			mButton = BUTTON.CRAFTRSLT_OK;
		}
	}

	private void ClickCraftRsltRe() {
		if (mMode == MODE.CRAFTRSLT && chkCraftRsltBtn()) {
			mButton = BUTTON.CRAFTRSLT_RE;
		}
	}

	private void ClickCraftRsltPup() {
		if (mMode == MODE.CRAFTRSLT && chkCraftRsltBtn()) {
			mButton = BUTTON.CRAFTRSLT_PUP;
		}
	}

	private void ClickCraftRsltEquip() {
		if (mMode == MODE.CRAFTRSLT && chkCraftRsltBtn()) {
			mButton = BUTTON.CRAFTRSLT_EQUIP;
		}
	}

	private void ClickCraftRecipe(GameObject obj) {
		// A recipe pick needs no confirm dialog, mCraftBuy at zero and no material detail open.
		if (mMode == MODE.CRAFT && !mCraftConfirm && mCraftBuy == 0 && mSelCraftMat <= 0) {
			mSelObj = obj.transform;
		}
	}

	private bool chkCraftRsltBtn() {
		// Uses the Background child of Btn_ok, active in the hierarchy, as the sign that the
		// result panel's buttons are ready.
		Transform obj = ProjectUtil.findObj(ProjectUtil.findObj(mGuiCraftRslt.transform, "Btn_ok"), "Background");
		return obj.gameObject.activeInHierarchy;
	}

	private void ClickSNSShare() {
		// Has no mode check; it shares under ShareSocial.SELECT_SCENE.GACHA_RESULT with 0 as the
		// second argument.
		mShareSocial.ShareTwitter(ShareSocial.SELECT_SCENE.GACHA_RESULT,0);
	}


	// --------------------------------------------------------
	private void ClickPupSame() {
		// The three power-up type choices are accepted only on the PWRUPTOP screen.
		if (mMode == MODE.PWRUPTOP) {
			mButton = BUTTON.PUP_SAME;
		}
	}

	private void ClickPupDiff() {
		if (mMode == MODE.PWRUPTOP) {
			mButton = BUTTON.PUP_DIFF;
		}
	}

	private void ClickPupForce() {
		if (mMode == MODE.PWRUPTOP) {
			mButton = BUTTON.PUP_FORCE;
		}
	}

	// --------------------------------------------------------
	private void ClickPwrupOk() {
		// Power-up buttons share one guard: no confirm dialog, no star-change dialog and no item
		// info shown.
		if (mMode == MODE.PWRUP && !mPupConfirm && !mChgStar && mPupItemInfo == null) {
			mButton = BUTTON.PWRUP_OK;
		}
	}

	private void ClickChgStar()
	{
		if (mMode == MODE.PWRUP && !mPupConfirm && !mChgStar && mPupItemInfo == null) {
			mButton = BUTTON.CHGSTAR;
		}
	}
	
		
	private void ClickPwrupYes() {
		if (mMode == MODE.PWRUP && mPupConfirm) {
			mButton = BUTTON.PWRUP_YES;
		}
	}

	private void ClickPwrupNo() {
		if (mMode == MODE.PWRUP && mPupConfirm) {
			mButton = BUTTON.PWRUP_NO;
		}
	}

	private void ClickChgStarRarelity() {
		// Star-rarity choices act only while the star-change dialog is open, and the pressed
		// button's transform identifies the choice.
		if (mMode == MODE.PWRUP && mChgStar && UIButton.current != null) {
			mSelObj = UIButton.current.transform;
		}
	}


	// --------------------------------------------------------
	private void ClickPwrupRsltOk() {
		// As on the craft result screen, the buttons wait until chkPwrupRsltBtn reports the OK
		// background active.
		if (mMode == MODE.PWRUPRSLT && chkPwrupRsltBtn()) {
			mButton = BUTTON.PWRUPRSLT_OK;
		}
	}

	private void ClickPwrupRsltEquip() {
		if (mMode == MODE.PWRUPRSLT && chkPwrupRsltBtn()) {
			mButton = BUTTON.PWRUPRSLT_EQUIP;
		}
	}

	private void ClickPwrupItem(GameObject obj) {
		if (mMode == MODE.PWRUP && !mPupConfirm && !mChgStar && mPupItemInfo == null) {
			mSelObj = obj.transform.parent;
		}
	}

	private void ClickPwrupItemInfo(GameObject obj) {
		if (mMode == MODE.PWRUP && !mPupConfirm && !mChgStar && mPupItemInfo == null) {
			// Writes mLongObj rather than mSelObj, which keeps an info request apart from an
			// ordinary item pick.
			mLongObj = obj.transform.parent;
		}
	}

	private void ClickPwrupItemInfoClose(GameObject obj) {
		// Accepted only while item info is shown, and it reports PWRUP_INFO rather than CLOSE.
		if (mMode == MODE.PWRUP && mPupItemInfo != null) {
			mButton = BUTTON.PWRUP_INFO;
		}
	}

	private bool chkPwrupRsltBtn() {
		Transform obj = ProjectUtil.findObj(ProjectUtil.findObj(mGuiPwrupRslt.transform, "Btn_ok"), "Background");
		return obj.gameObject.activeInHierarchy;
	}


	public override Type NextScene() {
		// Maps mNext to a scene Type through CmnMenu.
		return CmnMenu.GetInstance().getSceneType(mNext);
	}

	public override bool IsLive() {
		// The scene counts as running only in the LIVE step with mMikoReturn at zero or below, the
		// same counter that blocks ClickChar.
		return (mStep == STEP.LIVE && mMikoReturn <= 0);
	}
}
