/*
 * Popup listing the user's growth items or promotion items, four to a row, inside a scroll view.
 * Initialize(camera) instantiates one hidden row template, puts it on the CmnWindow layer, moves
 * it off screen and prepares the scroll view. UpdateData sets the title, sorts the owned items
 * with SortItem and clones the template once for every four shown items. SetActive opens or closes
 * the popup with a clip and a sound, and ProjectUpdate hides the object when a close clip ends.
 */
using UnityEngine;
using System.Collections.Generic;

public class BsGUISubItemList : ProjectBehaviour
{
	private Transform					scrollTrf;
	private Transform					scrollBarTrf;
	private FitsScrollView				scrollCtrl;
	private Animation					anim;
	private bool						isOutAnim;
	private Transform					itemListTrf;
	
	/// <summary>
	/// Comparison for List.Sort that orders items first by sortIndex and then by itemId. The
	/// sortIndex is read from the item model for PROMOTE and PROMOTE_EXTRA items, and every other
	/// kind counts as 0. For example, two growth items with ids 5 and 3 both get 0, so id 3 sorts
	/// first.
	/// </summary>
	private int SortItem(ItemData a, ItemData b)
	{
		// ソート順がIDに比例しない可能性を考えて、ソート順を探さないといけないです
		int kindA = 0;
		int kindB = 0;
		if (a.GetKind() == ItemKind.PROMOTE) {
			ItemPromoteParam itemParamA = ItemUtil.GetItemModel(a.itemId) as ItemPromoteParam;
			kindA = itemParamA.sortIndex;
		} else if (a.GetKind() == ItemKind.PROMOTE_EXTRA) {
			ItemPromoteParamExtra itemParamA = ItemUtil.GetItemModel(a.itemId) as ItemPromoteParamExtra;
			kindA = itemParamA.sortIndex;
		}
		
		if (b.GetKind() == ItemKind.PROMOTE){
			ItemPromoteParam itemParamB = ItemUtil.GetItemModel(b.itemId) as ItemPromoteParam;
			kindB = itemParamB.sortIndex;
		} else if (b.GetKind() == ItemKind.PROMOTE_EXTRA) {
			ItemPromoteParamExtra itemParamB = ItemUtil.GetItemModel(b.itemId) as ItemPromoteParamExtra;
			kindB = itemParamB.sortIndex;
		}
		
		int result = kindA.CompareTo(kindB);
		if(result == 0){
			result = a.itemId.CompareTo(b.itemId);
		}

		return result;
	}

	public override void Initialize()
	{
	
	}
	
	public void Initialize(Camera inCamera)
	{
		ProjectUtil.findObj(transform, "Btn_Close").gameObject.AddComponent<NGUIOnClick>().add(CloseButton);
		anim					= GetComponent<Animation>();
		isOutAnim				= false;
		
		// The template stays inactive and off screen, and UpdateData only clones it. The clones
		// keep the template's layer.
		itemListTrf				= AssetUtil.InstantiateAssetBundle("HeroInfo_List_Itemown").transform;
		ProjectUtil.SetLayer(itemListTrf.gameObject, LayerMask.NameToLayer("CmnWindow"));
		itemListTrf.gameObject.SetActive(false);
		itemListTrf.position	= new Vector3(-1000.0f, -1000.0f);
		
		scrollTrf				= ProjectUtil.findObj(transform, "ScrollView");
		scrollBarTrf			= ProjectUtil.findObj(transform, "Scroll_Bar");
		scrollCtrl				= scrollTrf.GetComponent<FitsScrollView>();
		scrollCtrl.enabled		= true;
		scrollCtrl.Initialize(inCamera, scrollBarTrf.GetComponent<UIScrollBar>());
		scrollCtrl.SetActive(false);
	}

	public void ProjectUpdate()
	{
		if(isOutAnim == true && anim.isPlaying == false){
			SetActive(false, false);
			isOutAnim = false;
		}
	}
	
	public void CloseButton(GameObject obj)
	{
		SetActive(false, true);
	}
	
	public void SetActive(bool isActive, bool isAnim = true)
	{
		if(isAnim == true){
			if(isActive == true){
				gameObject.SetActive(true);
				
				anim.Play("cmn_window_open_black");
				SoundManager.Play("srb_se_dialog_disp", false);
				
				isOutAnim 				= false;
				
				scrollCtrl.SetActive(true);
			}
			else{
				anim.Play("cmn_window_close_black");
				SoundManager.Play("srb_se_dialog_close", false);
				
				isOutAnim = true;
			}
		}
		else{
			gameObject.SetActive(isActive);
			scrollCtrl.SetActive(isActive);
		}
		
		scrollCtrl.SetActive(isActive);
		// Each open scrolls back to the first row.
		if(isActive == true){
			scrollCtrl.SetPositionIndex(0);
		}
	}
	
	// isExp=trueなら成長コード、falseなら覚醒アイテムが表示されます
	public void UpdateData(bool isExp)
	{
		// タイトル設定
		string title = isExp ? "所持成長コード一覧" : "所持覚醒アイテム一覧";
		ProjectUtil.findObj(transform, "txt_title").GetComponent<UILabel>().text = title;
		
		scrollCtrl.Clear();
		
		Dictionary<int, ItemData> itemDic = new Dictionary<int, ItemData>();
		itemDic = isExp ? DataManager.GetUserItemHeroExp() : DataManager.GetUserItemPromote();
		
		// The values are copied into a list so that they can be sorted; the dictionary's own order
		// is not used.
		List<ItemData> itemList = new List<ItemData>(itemDic.Values);
		
		itemList.Sort(SortItem);
		
		int itemCount	= 0;
		Transform listTrf = null;
		// アイテム
		foreach(ItemData data in itemList)
		{
			// Items with a count of zero take no slot, so itemCount counts only the items actually
			// shown.
			if(data.num <= 0){
				continue;
			}

			// For example, the sixth shown item has itemCount 5, so no is 1 and the item fills
			// slot 02 of row "ItemList02". Slots 03 and 04 of that row stay hidden.
			int no = itemCount % 4;

			if (no == 0) {
				// 生成
				listTrf = Transform.Instantiate<Transform>(itemListTrf);
				listTrf.gameObject.SetActive(true);
				listTrf.name = "ItemList" + (itemCount / 4 + 1).ToString("D2");
				listTrf.position	= Vector3.zero;

				scrollCtrl.Add(listTrf.gameObject);

				// All four slots start hidden, so a final partial row shows only the slots that
				// are filled.
				listTrf.Find("HeroInfo_ItemOwn01").gameObject.SetActive(false);
				listTrf.Find("HeroInfo_ItemOwn02").gameObject.SetActive(false);
				listTrf.Find("HeroInfo_ItemOwn03").gameObject.SetActive(false);
				listTrf.Find("HeroInfo_ItemOwn04").gameObject.SetActive(false);

			}

			// アイテム表示
			Transform item = listTrf.Find("HeroInfo_ItemOwn" + (no+1).ToString("D2"));
			item.gameObject.SetActive(true);
			item.Find("txt_itemname").GetComponent<UILabel>().text = data.model.GetItemName();
			item.Find("num_own").GetComponent<UILabel>().text = data.num.ToString();

			ItemIcon.setItemIcon(item.Find("ItemIcon"), data.model);

			itemCount++;
		}
	}
}
