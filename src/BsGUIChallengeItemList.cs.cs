/*
 * Fills a scrollable window with the icons and names of the items in a challenge's display data,
 * four per row, and opens and closes it with animations. Initialize(Camera) must run first: it
 * loads a hidden template row and sets up the scroll view. Data given through ChallengeData is
 * only marked pending; the rows are rebuilt when the window is next shown. An animated close
 * leaves the object active until ProjectUpdate sees the animation stop.
 */
using UnityEngine;
using System.Collections.Generic;

/** 挑戦状一覧画面のアイテムリスト */
public class BsGUIChallengeItemList : ProjectBehaviour
{
	private Transform scrollBarTrf;
	private FitsScrollView scrollCtrl;
	private new Animation animation;
	private bool isOutAnim = false;

	private Transform itemListTrf;

	private GachaData challengeData;
	private bool isNewData = false;
	public GachaData ChallengeData
	{
		set
		{
			challengeData = value;
			isNewData = true;
		}
	}
	/// <summary>
	/// The pending flag is cleared before the null check, so null data does nothing and leaves the
	/// existing rows in place.
	/// </summary>
	private void UpdateData()
	{
		if (!isNewData) return;
		isNewData = false;
		if (challengeData == null) return;

		scrollCtrl.Clear();
		List<ItemModel> lstModel = new List<ItemModel>();

		foreach (GachaDisplayData.ItemInfo itemInfo in challengeData.displayData.itemInfoList)
		{
			if (itemInfo.itemId > 0)
			{
				lstModel.Add(ItemUtil.GetItemModel(itemInfo.itemId));
			}
		}

		int index = 0;
		HashSet<int> shownItemIds = new HashSet<int>();

		Transform itemListObj = null;
		foreach (ItemModel itemModel in lstModel)
		{
			// A repeated item id is skipped without advancing index, so the slots stay packed with
			// no gaps.
			if (!shownItemIds.Add(itemModel.GetItemId())) continue;

			// For example, the fifth unique item has index 4, which gives infoIndex 0. That clones
			// a new row named ItemList02 and fills its ItemInfo01 slot.
			int infoIndex = index % 4;

			if (infoIndex == 0) 
			{
				// Clones start with all four slots hidden, so any unused slots in the last row
				// stay hidden.
				itemListObj = GameObject.Instantiate(itemListTrf) as Transform;
				itemListObj.gameObject.SetActive(true);
				itemListObj.gameObject.name = "ItemList" + ((index / 4) + 1).ToString("D2");
				itemListObj.position = Vector3.zero;
				scrollCtrl.Add(itemListObj.gameObject);
			}

			Transform infoObj = itemListObj.Find("ItemInfo" + (infoIndex + 1).ToString("D2"));

			infoObj.gameObject.SetActive(true);
			infoObj.Find("txt_itemname").GetComponent<UILabel>().text = itemModel.GetItemName();
			ItemIcon.setItemIcon(infoObj.Find("ItemIcon"), itemModel, null);

			index++;
		}
	}

	public override void Initialize()
	{
	}

	public void Initialize(Camera inCamera)
	{
		GameObject closeBtn = ProjectUtil.findObj(transform, "Btn_Close").gameObject;
		NGUIOnClick closeButtonCtrl = closeBtn.AddComponent<NGUIOnClick>();
		closeButtonCtrl.add(new NGUIOnClick.Callback(CloseButton));

		animation = GetComponent<Animation>();

		isOutAnim = false;

		// The template row is kept inactive and placed off-screen; it is used only as the source
		// for the clones.
		itemListTrf = AssetUtil.InstantiateAssetBundle("ProveItem_List", transform).transform;
		ProjectUtil.SetLayer(itemListTrf.gameObject, LayerMask.NameToLayer("CmnWindow"));
		itemListTrf.gameObject.SetActive(false);
		itemListTrf.Find("ItemInfo01").gameObject.SetActive(false);
		itemListTrf.Find("ItemInfo02").gameObject.SetActive(false);
		itemListTrf.Find("ItemInfo03").gameObject.SetActive(false);
		itemListTrf.Find("ItemInfo04").gameObject.SetActive(false);
		itemListTrf.position = new Vector3 (-1000, -1000);
		itemListTrf.localScale = Vector3.one;

		Transform scrollViewTrf = ProjectUtil.findObj(transform, "ScrollView");

		scrollBarTrf = ProjectUtil.findObj(transform, "Scroll_Bar");

		scrollCtrl = scrollViewTrf.GetComponent<FitsScrollView>();

		scrollCtrl.enabled = true;
		scrollCtrl.Initialize(inCamera, scrollBarTrf.GetComponent<UIScrollBar>());
		scrollCtrl.SetActive(false);

		// Nothing is built until ChallengeData is assigned and the window is shown.
		challengeData = null;
		isNewData = false;
		UpdateData();
	}

	public void ProjectUpdate()
	{
		// This finishes an animated close by deactivating the object without playing another
		// animation.
		if (isOutAnim && !animation.isPlaying)
		{
			SetActive(false, false);
			isOutAnim = false;
		}
	}

	public void CloseButton(GameObject obj)
	{
		SetActive(false);
		SoundManager.Play("srb_se_click");
	}

	/// <summary>
	/// With isAnim false the object is simply turned on or off. An animated close leaves the object
	/// active until ProjectUpdate hides it.
	/// </summary>
	public void SetActive(bool isActive, bool isAnim = true)
	{
		if (isAnim) {
			if (isActive) {
				gameObject.SetActive (true);
				animation.Play ("cmn_window_open_black");
				SoundManager.Play ("srb_se_dialog_disp");
				isOutAnim = false;
				scrollCtrl.SetActive (true);
			} else {
				animation.Play ("cmn_window_close_black");
				SoundManager.Play ("srb_se_dialog_close");
				isOutAnim = true;
			}
		} else {
			gameObject.SetActive (isActive);
		}

		// Each show rebuilds from pending data and scrolls back to the first row.
		if (isActive) {
			UpdateData();
			scrollCtrl.SetActive (isActive);
			scrollCtrl.SetPositionIndex (0);
		}
	}
}
