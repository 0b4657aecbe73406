/*
 * Sends accessory craft and reinforce requests and builds the reinforce confirm and result views
 * for the scene. craftData is polled: its first call gets the craft manager and asks for its data,
 * and later calls report readiness once DataManager stops updating. requestCraft sends a create
 * request and keeps a copy of its parameters in the "Re" fields. makePwrupConfirm rebuilds the
 * confirm window for the current mPwrupTyp and, for SAME and SP_ITEM, sets mPwrupRslt, which
 * requestReinforce sends. makePwrupResult is not involved; makePwrupRslt shows the outcome read
 * back from the manager.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using AEAuth3;

public partial class SceneMikoPresent : AbstractScene
{
	//
	// 作成
	//
	private bool craftData()
	{
		// The first call always returns false so the caller keeps polling. Later calls return true
		// only when DataManager is not updating.
		if (mCraftData == null)
		{
			mCraftData = DataManager.getItemCraftManager();
			mCraftData.RequestCraftData();

			return false;
		}

		return !DataManager.IsUpdating();
	}

	private void requestCraft()
	{
		mCraftData.RequestAccessoryCreate(
			mCraftRecipeId,
			mCraftStone,
			mCraftSoul,
			mLstCraftChoice
			);

		mCraftRecipeIdRe	= mCraftRecipeId;
		mCraftStoneRe		= mCraftStone;
		mCraftSoulRe		= mCraftSoul;
		// The choice list is copied, so later changes to mLstCraftChoice leave the saved list as
		// it was.
		mLstCraftChoiceRe	= new List<ProtocolItemData>(mLstCraftChoice);
	}

	//
	// 進化・強化
	//
	private void makePwrupConfirm()
	{
		Transform	tSame	= ProjectUtil.findObj(mWinPwrupConFirm.transform, "Before_iteminfo");
		Transform	tResult	= ProjectUtil.findObj(mWinPwrupConFirm.transform, "After_iteminfo");
		Transform	tMix	= ProjectUtil.findObj(mWinPwrupConFirm.transform, "Before_scrollview");
		Transform	tDiff	= ProjectUtil.findObj(mWinPwrupConFirm.transform, "After_txt");

		// Each section is shown only for the types that use it. SAME shows the before and after
		// info, DIFFERENT shows the scroll list and text, and SP_ITEM shows the list and the after
		// info.
		tSame.gameObject.SetActive(mPwrupTyp == ItemCraftManager.RFType.SAME);
		tResult.gameObject.SetActive(mPwrupTyp == ItemCraftManager.RFType.SAME || mPwrupTyp == ItemCraftManager.RFType.SP_ITEM);
		tMix.gameObject.SetActive(mPwrupTyp == ItemCraftManager.RFType.DIFFERENT || mPwrupTyp == ItemCraftManager.RFType.SP_ITEM);
		tDiff.gameObject.SetActive(mPwrupTyp == ItemCraftManager.RFType.DIFFERENT);

		// Children are first collected into a list and then destroyed, rather than destroyed while
		// the transform is being enumerated.
		List<Transform>	lstDestroy = new List<Transform>();
		foreach (Transform t in mScrPwrupConfirm.transform)
		{
			lstDestroy.Add(t);
		}

		foreach (Transform t in lstDestroy)
		{
			ProjectUtil.destroyObj(t.gameObject);
		}

		if (mPwrupTyp == ItemCraftManager.RFType.SAME)
		{
			// An empty mPwrupItem falls back to id 0.
			int				idOrg	= (mPwrupItem.Count > 0) ? mPwrupItem[0] : 0;
			ItemAccessory	item	= ItemUtil.GetItemModel(idOrg) as ItemAccessory;
			Transform		trans	= ProjectUtil.findObj(tSame, "ItemInfoWindow");
			makeItemInfo(trans, item);

			ItemData	org	= null;
			int			num	= 0;
			if (DataManager.GetUserItemAccessory().TryGetValue(idOrg, out org))
			{
				num	= org.num;
			}

			trans	= ProjectUtil.findObj(trans, "ItemIconStack");
			ItemIcon.setItemIcon(ProjectUtil.findObj(trans, "ItemIcon"), item);
			// The label shows the owned count against a fixed 6.
			ProjectUtil.GetComponentFromObj<UILabel>(trans, "num_stack").text = num.ToString() + "/6";
		}
		else if (mPwrupTyp == ItemCraftManager.RFType.DIFFERENT)
		{
			List<int>	lstNum	= new List<int>(mPwrupItem);
			// Duplicate ids are grouped into one icon each. For example, [5,5,7] gives icon "5"
			// needing 2, then icon "7" needing 1. RemoveAll drops the counted id, so the loop
			// ends.
			while (lstNum.Count > 0)
			{
				int	org	= lstNum[0];

				int	num	= 0;
				foreach (int v in lstNum)
				{
					if (org == v)
					{
						num++;
					}
				}

				lstNum.RemoveAll(item => org == item);

				ItemData	orgIcn	= null;
				int			curIcn	= 0;
				if (DataManager.GetUserItemAccessory().TryGetValue(org, out orgIcn))
				{
					curIcn	= orgIcn.num;
				}

				Transform	trans	= ((GameObject)GameObject.Instantiate(mIcnPwrup)).transform;
				trans.SetParent(mScrPwrupConfirm.transform, false);
				trans.name	= org.ToString();

				ItemModel	model	= ItemUtil.GetItemModel(org);
				ItemIcon.setItemIcon(ProjectUtil.findObj(trans, "ItemIcon"), model);
				ProjectUtil.GetComponentFromObj<UILabel>(trans, "num_stack").text = curIcn.ToString() + "/" + num.ToString();
			}

			// For example, mPupStarRare 2 gives "3のいずれかのアクセサリ".
			tDiff.GetComponent<UILabel>().text = (mPupStarRare + 1).ToString() + "のいずれかのアクセサリ";
		}
		else if (mPwrupTyp == ItemCraftManager.RFType.SP_ITEM)
		{
			int		org	= (mPwrupItem.Count > 0) ? mPwrupItem[0] : 0;
			ItemData	orgIcn	= null;
			int			curIcn	= 0;
			if (DataManager.GetUserItemAccessory().TryGetValue(org, out orgIcn))
			{
				curIcn	= orgIcn.num;
			}

			Transform	trans	= ((GameObject)GameObject.Instantiate(mIcnPwrup)).transform;
			trans.SetParent(mScrPwrupConfirm.transform, false);
			trans.name	= org.ToString();

			ItemModel	model	= ItemUtil.GetItemModel(org);
			ItemIcon.setItemIcon(ProjectUtil.findObj(trans, "ItemIcon"), model);
			ProjectUtil.GetComponentFromObj<UILabel>(trans, "num_stack").text = curIcn.ToString() + "/1";

			org	= ItemCraftManager.REINFORCE_ITEM_ID;
			IList<int>	idItemNeed	= mCraftData.GetReinforceNeedItemNum();
			// The needed count is indexed by star rarity minus one. Zero, or a rarity past the
			// list end, gives 0. For example, rarity 2 reads idItemNeed[1].
			int			needItem	= (mPupStarRare > 0 && mPupStarRare <= idItemNeed.Count) ? idItemNeed[mPupStarRare - 1] : 0;

			// The reinforce item comes from GetUserItem, not from the accessory dictionary. A null
			// result counts as 0 owned.
			orgIcn	= DataManager.GetUserItem(org);
			curIcn	= (orgIcn == null) ? 0 : orgIcn.num;

			trans	= ((GameObject)GameObject.Instantiate(mIcnPwrup)).transform;
			trans.SetParent(mScrPwrupConfirm.transform, false);
			trans.name	= org.ToString();

			model	= ItemUtil.GetItemModel(org);
			ItemIcon.setItemIcon(ProjectUtil.findObj(trans, "ItemIcon"), model);
			ProjectUtil.GetComponentFromObj<UILabel>(trans, "num_stack").text = curIcn.ToString() + "/" + needItem.ToString();
		}

		if (mPwrupTyp == ItemCraftManager.RFType.SAME || mPwrupTyp == ItemCraftManager.RFType.SP_ITEM)
		{
			AccessoryGroup	grp	= (mPwrupItem.Count > 0) ? mCraftData.GetAccessoryGroupByItemId(mPwrupItem[0]) : null;
			// The result id is the group's itemIdRare entry at index mPupStarRare. A missing group
			// or an index past the end gives 0. requestReinforce sends this value.
			mPwrupRslt	= (grp != null && mPupStarRare < grp.itemIdRare.Count) ? grp.itemIdRare[mPupStarRare] : 0;

			ItemAccessory	item	= ItemUtil.GetItemModel(mPwrupRslt) as ItemAccessory;
			Transform		trans	= ProjectUtil.findObj(tResult, "ItemInfoWindow");
			makeItemInfo(trans, item);

			ItemData	org	= null;
			int			num	= 0;
			if (DataManager.GetUserItemAccessory().TryGetValue(mPwrupRslt, out org))
			{
				num	= org.num;
			}

			trans	= ProjectUtil.findObj(trans, "ItemIconStack");
			ItemIcon.setItemIcon(ProjectUtil.findObj(trans, "ItemIcon"), item);
			// The label shows the owned count plus one, the count after reinforcing.
			ProjectUtil.GetComponentFromObj<UILabel>(trans, "num_stack").text = (num + 1).ToString();
		}

		// The scroll view is reset after all new icons are added.
		mScrPwrupConfirm.Reset();
	}

	private void makePwrupRslt()
	{
		int				idRslt	= mCraftData.GetActionResultAccessoryId();
		ItemAccessory	item	= ItemUtil.GetItemModel(idRslt) as ItemAccessory;

		// The result animation plays once on its own, over the range 0 to 5.
		mAnmPwrupRslt.sourceClip	= mClipPwrupRslt;
		mAnmPwrupRslt.autoPlay		= true;
		mAnmPwrupRslt.playLoop		= false;
		mAnmPwrupRslt.playInTime	= 0.0f;
		mAnmPwrupRslt.playOutTime	= 5.0f;
		mAnmPwrupRslt.playTime		= 0.0f;

		// Every child of the base is hidden before the base itself is activated.
		foreach (Transform t in mGuiPwrupRsltBase)
		{
			t.gameObject.SetActive(false);
		}

		mGuiPwrupRsltBase.gameObject.SetActive(true);

		// A null item is treated as rarity 1, so the labels read 0 and 1. Otherwise rarity 4 shows
		// 3 before and 4 after.
		int	starRare	= (item == null) ? 1 : item.starRare;
		ProjectUtil.GetComponentFromObj<UILabel>(mGuiPwrupRslt.transform, "num_before").text = (starRare - 1).ToString();
		ProjectUtil.GetComponentFromObj<UILabel>(mGuiPwrupRslt.transform, "num_after").text	 = starRare.ToString();

		ItemIcon.setItemIcon(ProjectUtil.findObj(mGuiPwrupRslt.transform, "ItemIcon"), item);

		Transform	trans	= ProjectUtil.findObj(mGuiPwrupRslt.transform, "ItemInfoWindow");
		makeItemInfo(trans, item);

		trans	= ProjectUtil.findObj(trans, "ItemIconStack");
		ItemIcon.setItemIcon(ProjectUtil.findObj(trans, "ItemIcon"), item);

		ItemData	org	= null;
		int			num	= 0;
		if (DataManager.GetUserItemAccessory().TryGetValue(idRslt, out org))
		{
			num	= org.num;
		}

		ProjectUtil.GetComponentFromObj<UILabel>(trans, "num_stack").text	= num.ToString();
	}

	private void requestReinforce()
	{
		// Sends the type, the materials, and the mPwrupRslt worked out in makePwrupConfirm.
		mCraftData.RequestAccessoryReinforce(mPwrupTyp, mPwrupItem, mPwrupRslt);
	}
}
