/*
 * Resets the hero info scene to its starting look: every menu, window, growth screen, accessory
 * dialog and model is hidden, and only the white backdrop stays visible. Tab buttons are switched
 * off and the listed animations are kept from starting by themselves. Accessory-replacement
 * entries left from earlier use are destroyed and their collections are rebuilt empty. chgCol
 * tints a model by pushing one color into the materials of a whole object hierarchy.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// シーン別ステータス.
/// </summary>
public partial class SceneHeroInfo : AbstractScene
{
	/// <summary>
	/// 初期化表示.
	/// </summary>
	private void initDisp()
	{
		mModelAll.SetActive(false);

		mHeroInfoMenu.SetActive(false);
		// The panel's depth and its sortingOrder both get 2500, so the menu's draw order against
		// other panels depends on both values.
		mPnlHeroInfoMenu.depth = 2500;
        mPnlHeroInfoMenu.sortingOrder = 2500;
		mAnmHeroInfoMenu.gameObject.SetActive(false);
		mHeroInfoStat.SetActive(false);
		mHeroInfoChara.SetActive(false);
		mHeroInfoCharaMotion.SetActive(false);
		mHeroInfoCharaVoice.SetActive(false);
		mHeroInfoProfile.SetActive(false);
		mHeroInfoRebirth.SetActive(false);
		mScnGrowth.SetActive(false);
		mScnGrowthLvup.SetActive(false);
        mScnGrowthSklup.SetActive(false);
		mScnGrowthAuth.SetActive(false);
		mScnGrowthInfo.gameObject.SetActive(false);
		mTexGrowthAuth.gameObject.SetActive(false);
		mScnGrowthRslt.SetActive(false);
		mLblGrowthMax.gameObject.SetActive(false);
		mHeroInfoWinStat.SetActive(false);
		mHeroInfoWinSkill.SetActive(false);
		mHeroInfoWinAccessory.SetActive(false);
		mHeroInfoWinRebirth.SetActive(false);
		mHeroInfoWinRebirthCmn.SetActive(false);
		mHeroInfoWinItem.gameObject.SetActive(false);
		mHeroInfoWinUse.gameObject.SetActive(false);
		mHeroInfoWinUseStone.gameObject.SetActive(false);
		mHeroInfoWinUseAll.gameObject.SetActive(false);
		mHeroInfoWinUseAllConfirm.gameObject.SetActive(false);
		mHeroInfoWinUseEx.gameObject.SetActive(false);
		mHeroInfoWinAcsInfo.SetActive(false);
		mHeroInfoWinAcsAll.SetActive(false);
		mHeroInfoWinAcsSel.gameObject.SetActive(false);
		mHeroInfoWinAcsRpl.gameObject.SetActive(false);
		mHeroInfoWinAcsRplChk.gameObject.SetActive(false);
		mHeroInfoWinAcsOver.gameObject.SetActive(false);
		mHeroInfoWinAcsOpen.gameObject.SetActive(false);
		mHeroInfoWinAcsOpenOk.gameObject.SetActive(false);
		mHeroInfoWinColchg.gameObject.SetActive(false);
		mRich.SetActive(false);
		mHeroReturn.SetActive(false);
		mHeroInfoTabBase.SetActive(false);
		mHeroInfoTabBaseLong.SetActive(false);
		// The only object switched on here, so the screen shows this backdrop until other display
		// code runs.
		mHeroInfoWhite.SetActive(true);
		mCampaign1.SetActive(false);
		mCampaign2.SetActive(false);
		mModelFoot.SetActive(false);
		
		mHeroInfoBtnStat.set(false);
		mHeroInfoBtnProf.set(false);
		mHeroInfoBtnChar.set(false);
		mHeroInfoBtnAwake.set(false);
		mHeroInfoBtnLvup.set(false);
        mHeroInfoBtnSklup.set(false);
		mHeroInfoBtnLimit.set(false);
		
		// With playAutomatically off, these Animation components do not play their default clip
		// when their objects are activated later. Each must be started explicitly.
		mAnmHeroInfoMenu.playAutomatically = false;
		mHeroInfoWinUse.playAutomatically = false;
		mHeroInfoWinUseStone.playAutomatically = false;
		mHeroInfoWinUseAll.playAutomatically = false;
		mHeroInfoWinUseAllConfirm.playAutomatically = false;
		mHeroInfoWinUseEx.playAutomatically = false;
		mHeroInfoWinItem.playAutomatically = false;
		mScnGrowthInfo.playAutomatically = false;
        
		mHeroInfoWinAcsSel.playAutomatically = false;
		mHeroInfoWinAcsRpl.playAutomatically = false;
		mHeroInfoWinAcsRplChk.playAutomatically = false;
		mHeroInfoWinAcsOver.playAutomatically = false;
		mHeroInfoWinAcsOpen.playAutomatically = false;
		mHeroInfoWinAcsOpenOk.playAutomatically = false;
        mHeroInfoWinColchg.playAutomatically = false;
        mHeroInfoColchg.SetActive(false);
		
		// Destroys the old entry objects before the list is replaced, so none stay in the scene
		// unreferenced. This loop needs mInfoAcsRplLst to be non-null on the first call.
		foreach (Transform imgObj in mInfoAcsRplLst) {
			ProjectUtil.destroyObj(imgObj.gameObject);
		}
		mInfoAcsRplLst = new List<Transform>();
		mInfoAcsRplChar = new Dictionary<int, CharData>();
		mInfoAcsRpl = null;
	}

	/// <summary>
	/// カラー変更.
	/// </summary>
	private void chgCol(GameObject inObj, Color col)
	{
		// Objects without a MeshRenderer are not tinted themselves, but their children still are.
		// Reading materials gives this renderer its own material instances, so other objects
		// sharing those materials keep their color.
		MeshRenderer rendObj = inObj.GetComponent<MeshRenderer>();
		
		if (rendObj != null) {
			foreach (Material mat in rendObj.materials) {
				mat.SetColor("_Color", col);
			}
		}
		
		// Recurses depth-first over every descendant, including inactive ones, so the whole
		// subtree ends with the same "_Color" value.
		foreach (Transform childObj in inObj.transform) {
			chgCol(childObj.gameObject, col);
		}
	}


}
