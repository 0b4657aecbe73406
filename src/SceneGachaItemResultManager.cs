/*
 * Drives the item part of the gacha result over a fixed array of pre-placed slots. InitializeItems
 * clears every slot; SetItemMax and SetItemResultIcon or SetMikoCardResultIcon then fill them.
 * ShowItemResultIcon advances one step per call through phase numbers and frame counters,
 * revealing slots one by one. It ends at phase 999, where rarity effects are attached and item
 * detail clicks start to work. SkipItemResult jumps to phase 99, which finishes every slot at
 * once. A long press on a miko card slot opens SceneMikoInfo, and Update refreshes that slot after
 * the scene closes.
 */
using UnityEngine;
using System;
using AEAuth3;

public class SceneGachaItemResultManager : ProjectBehaviour
{
	/// <summary>
	/// Values 0 to 2 index the sprite table in SetRareItem and bound the range check in
	/// CheckRareItem.
	/// </summary>
	private enum RareType
	{
		RareType_None,
		RareType_SR,
		RareType_SSR
	}

	[SerializeField]
	private GameObject[] Items;

	[SerializeField]
	private int itemShowTimer;

	[SerializeField]
	private int itemOpenTimer;

	[SerializeField]
	private GameObject ItemInfo;

	public GameObject mMikoIcon;

	private int itemMax;

	private int showCountTimer;

	private int showItemNum;

	private int phase;

	/// <summary>
	/// 999 marks that no item slot has yet been filled while mikoExist is set; InitializeItems
	/// restores it.
	/// </summary>
	private int mikoExistItemFirstId = 999;

	public bool mikoExist;

	/// <summary>
	/// -1 means no miko icon is waiting for a refresh.
	/// </summary>
	private int showUpdataId = -1;

	private GachaData nowGachaData;

	public int getPhase()
	{
		return this.phase;
	}

	public override void Initialize()
	{
	}

	private void Update()
	{
		// The refresh waits until SceneMikoInfo is no longer active and then runs once.
		if (this.showUpdataId >= 0 && !SceneManager.GetInstance().IsActiveScene(typeof(SceneMikoInfo)))
		{
			this.UpdateMikoIcon(this.showUpdataId);
			this.showUpdataId = -1;
		}
	}

	/// <summary>
	/// Each slot is switched on so its components can be reset, then switched off again. Icon art
	/// and stack labels are cleared, and leftover rarity effects are destroyed. The click and icon
	/// components are added only when missing, so repeated calls do not stack handlers. The
	/// counters go back to zero.
	/// </summary>
	public void InitializeItems()
	{
		GameObject[] items = this.Items;
		for (int i = 0; i < items.Length; i++)
		{
			GameObject gameObject = items[i];
			gameObject.SetActive(true);
			gameObject.GetComponent<NGUIAEImage>().autoPlay = true;
			gameObject.GetComponent<NGUIAEImage>().playOutTime = 0f;
			gameObject.GetComponent<NGUIAEImage>().playTime = 0f;
			gameObject.transform.FindChild("Icon_Item").GetComponent<UISprite>().atlas = null;
			gameObject.transform.FindChild("Icon_Item").GetComponent<UISprite>().spriteName = null;
			ProjectUtil.findObj(gameObject.transform, "num_stack").gameObject.SetActive(false);
			ProjectUtil.findObj(gameObject.transform, "base").gameObject.SetActive(false);
			if (gameObject.transform.Find("MikoCard_Icon") != null)
			{
				gameObject.transform.Find("MikoCard_Icon").Find("Card").GetComponent<MikoCardIcon>().info = null;
				gameObject.transform.Find("MikoCard_Icon").gameObject.SetActive(false);
			}
			if (gameObject.GetComponent<NGUIOnClick>() == null)
			{
				gameObject.AddComponent<NGUIOnClick>().addPress(new NGUIOnClick.Callback(this.ClickItemDetailInfo));
			}
			if (gameObject.GetComponent<SceneGachaItemResultIcon>() == null)
			{
				gameObject.AddComponent<SceneGachaItemResultIcon>();
			}
			this.InitRareItem(gameObject);
			ItemIcon.setItemIcon(gameObject.transform.FindChild("Icon_Item"), null, null);
			gameObject.SetActive(false);
		}
		this.itemMax = 0;
		this.showCountTimer = 0;
		this.showItemNum = 0;
		this.ItemInfo.SetActive(false);
		this.mikoExistItemFirstId = 999;
	}

	public void SetItemMax(int itemnum)
	{
		this.itemMax = itemnum;
	}

	/// <summary>
	/// Fills slot id with an item. When num is 1 or less the stack count is hidden; num 3 shows
	/// "3". Every call overwrites nowGachaData, so the last call decides the data used for rarity,
	/// and resets phase to 0.
	/// </summary>
	public void SetItemResultIcon(int id, int itemID, int num = 0, GachaData _NowGachaData = null)
	{
		ItemModel itemModel = ItemUtil.GetItemModel(itemID);
		this.Items[id].SetActive(true);
		this.Items[id].GetComponent<NGUIAEImage>().enabled = true;
		// mikoExist must already be set for this branch. Presetting 0.17 matches the point that
		// the plain sequence waits for in its phase 1, so these slots only run the open stage. The
		// first slot filled here also becomes the starting slot of the reveal.
		if (this.mikoExist)
		{
			this.Items[id].GetComponent<NGUIAEImage>().playTime = 0.17f;
			this.Items[id].GetComponent<NGUIAEImage>().playOutTime = 0.17f;
			if (this.mikoExistItemFirstId == 999)
			{
				this.mikoExistItemFirstId = (this.showItemNum = id);
			}
		}
		ItemIcon.setItemIcon(this.Items[id].transform.FindChild("Icon_Item"), itemModel, null);
		this.Items[id].GetComponent<SceneGachaItemResultIcon>().ItemID = itemID;
		this.Items[id].GetComponent<SceneGachaItemResultIcon>().OrderNum = id;
		if (num <= 1)
		{
			ProjectUtil.findObj(this.Items[id].transform, "num_stack").gameObject.SetActive(false);
			ProjectUtil.findObj(this.Items[id].transform, "base").gameObject.SetActive(false);
		}
		else
		{
			ProjectUtil.findObj(this.Items[id].transform, "num_stack").gameObject.SetActive(true);
			ProjectUtil.findObj(this.Items[id].transform, "num_stack").GetComponent<UILabel>().text = num.ToString();
			ProjectUtil.findObj(this.Items[id].transform, "base").gameObject.SetActive(true);
		}
		this.nowGachaData = _NowGachaData;
		this.phase = 0;
	}

	/// <summary>
	/// Miko card slots have their NGUIAEImage disabled, so they take no part in the reveal
	/// animation. The card icon is built from mMikoIcon the first time a slot needs one and is
	/// reused after that.
	/// </summary>
	public void SetMikoCardResultIcon(int id, UserPvpMediumData data)
	{
		this.Items[id].SetActive(true);
		this.Items[id].GetComponent<NGUIAEImage>().enabled = false;
		GameObject gameObject;
		if (this.Items[id].transform.Find("MikoCard_Icon") == null)
		{
			gameObject = UnityEngine.Object.Instantiate<GameObject>(this.mMikoIcon);
			gameObject.SetActive(true);
			gameObject.name = "MikoCard_Icon";
			gameObject.transform.SetParent(this.Items[id].transform);
			gameObject.transform.localScale = new Vector3(1f, 1f, 1f);
			gameObject.transform.localPosition = new Vector3(0f, 0f, 0f);
		}
		else
		{
			gameObject = this.Items[id].transform.Find("MikoCard_Icon").gameObject;
			gameObject.SetActive(true);
		}
		gameObject.transform.Find("Label_select").gameObject.SetActive(false);
		gameObject.transform.Find("Label").gameObject.SetActive(false);
		gameObject.transform.Find("option").Find("fnt_new").gameObject.SetActive(false);
		ProjectUtil.findObj(gameObject.transform, "Card").GetComponent<MikoCardIcon>().info = data;
		gameObject.layer = LayerMask.NameToLayer("GUI");
		if (gameObject.GetComponent<SceneGachaMikoLineup>() == null)
		{
			gameObject.AddComponent<SceneGachaMikoLineup>();
		}
		SceneGachaMikoLineup component = gameObject.GetComponent<SceneGachaMikoLineup>();
		// The data and slot id are kept on the icon so the long press and the later refresh can
		// find them.
		component.mediumData = data;
		component.id = id;
		// A click handler is added only once, so reusing a slot keeps a single long-press
		// callback.
		if (gameObject.GetComponent<NGUIOnClick>() == null)
		{
			gameObject.AddComponent<NGUIOnClick>().addLong(new NGUIOnClick.Callback(this.ClickMikoIconDetailInfo));
		}
		this.phase = 0;
	}

	/// <summary>
	/// Fetches the card again by dbid so the icon shows any changes made in SceneMikoInfo.
	/// </summary>
	private void UpdateMikoIcon(int id)
	{
		this.Items[id].SetActive(true);
		GameObject gameObject = this.Items[id].transform.Find("MikoCard_Icon").gameObject;
		gameObject.SetActive(true);
		gameObject.transform.Find("Label_select").gameObject.SetActive(false);
		gameObject.transform.Find("Label").gameObject.SetActive(false);
		gameObject.transform.Find("option").Find("fnt_new").gameObject.SetActive(false);
		SceneGachaMikoLineup component = gameObject.GetComponent<SceneGachaMikoLineup>();
		component.mediumData = DataManager.GetPvpMediumManager().GetDataByDbid(component.mediumData.dbid);
		ProjectUtil.findObj(gameObject.transform, "Card").GetComponent<MikoCardIcon>().info = component.mediumData;
		gameObject.layer = LayerMask.NameToLayer("GUI");
	}

	/// <summary>
	/// In the plain path, phase 0 counts calls and starts the next slot's rainbow stage each time
	/// the count passes itemShowTimer. With itemShowTimer 5, one slot starts every 6th call. Phase
	/// 1 waits until the last slot's playTime passes 0.17. Phase 2 opens each slot the same way at
	/// itemOpenTimer, and phase 3 waits for 1.25 before finishing.
	/// </summary>
	public void ShowItemResultIcon()
	{
		if (!this.mikoExist)
		{
			switch (this.phase)
			{
			case 0:
				this.showCountTimer++;
				if (this.showCountTimer > this.itemShowTimer && this.showItemNum < this.itemMax)
				{
					this.showCountTimer = 0;
					this.Items[this.showItemNum].GetComponent<NGUIAEImage>().playOutTime = 0.174f;
					SoundManager.Play("srb_se_item_rainbow_open", false, null);
					this.showItemNum++;
				}
				if (this.showItemNum == this.itemMax)
				{
					this.phase++;
				}
				break;
			case 1:
				if (this.Items[this.showItemNum - 1].GetComponent<NGUIAEImage>().playTime > 0.17f)
				{
					this.showCountTimer = 0;
					this.showItemNum = 0;
					this.phase++;
				}
				break;
			case 2:
				this.showCountTimer++;
				if (this.showCountTimer > this.itemOpenTimer && this.showItemNum < this.itemMax)
				{
					this.showCountTimer = 0;
					this.Items[this.showItemNum].GetComponent<NGUIAEImage>().playOutTime = 2f;
					SoundManager.Play("srb_se_item_open", false, null);
					this.showItemNum++;
				}
				if (this.showItemNum == this.itemMax)
				{
					this.phase++;
				}
				break;
			case 3:
				if (this.Items[this.showItemNum - 1].GetComponent<NGUIAEImage>().playTime > 1.25f)
				{
					this.phase = 999;
					this.SetRareItems();
				}
				break;
			// The skip places every counted slot near the end of its animation and finishes
			// straight away.
			case 99:
			{
				for (int i = 0; i < this.itemMax; i++)
				{
					this.Items[i].GetComponent<NGUIAEImage>().playOutTime = 2f;
					this.Items[i].GetComponent<NGUIAEImage>().playTime = 1.9f;
				}
				this.phase = 999;
				this.SetRareItems();
				break;
			}
			case 999:
				break;
			// Any other phase number does nothing.
			default:
				return;
			}
		}
		else
		{
			switch (this.phase)
			{
			case 0:
				// When no item slot was filled, only miko cards are present, so the sequence
				// finishes at once.
				if (this.mikoExistItemFirstId == 999)
				{
					this.phase = 999;
					this.SetRareItems();
				}
				else
				{
					// The open stage starts from the first item slot, not slot 0, because
					// SetItemResultIcon moved showItemNum there.
					this.showCountTimer++;
					if (this.showCountTimer > this.itemOpenTimer && this.showItemNum < this.itemMax)
					{
						this.showCountTimer = 0;
						this.Items[this.showItemNum].GetComponent<NGUIAEImage>().playOutTime = 2f;
						SoundManager.Play("srb_se_item_open", false, null);
						this.showItemNum++;
					}
					if (this.showItemNum == this.itemMax)
					{
						this.phase++;
					}
				}
				break;
			case 1:
				if (this.Items[this.showItemNum - 1].GetComponent<NGUIAEImage>().playTime > 1.25f)
				{
					this.phase = 999;
					this.SetRareItems();
				}
				break;
			case 99:
			{
				for (int j = 0; j < this.itemMax; j++)
				{
					this.Items[j].GetComponent<NGUIAEImage>().playOutTime = 2f;
					this.Items[j].GetComponent<NGUIAEImage>().playTime = 1.9f;
				}
				this.phase = 999;
				this.SetRareItems();
				break;
			}
			case 999:
				break;
			default:
				return;
			}
		}
	}

	/// <summary>
	/// Only phases below 99 are moved, so a finished result stays at 999.
	/// </summary>
	public void SkipItemResult()
	{
		if (this.phase < 99)
		{
			this.phase = 99;
		}
	}

	/// <summary>
	/// Item details only appear once the reveal has reached 999. The one shared ItemInfo panel is
	/// moved under the clicked slot and filled with that item's name and text.
	/// </summary>
	private void ClickItemDetailInfo(GameObject obj)
	{
		if (this.phase != 999)
		{
			return;
		}
		this.ItemInfo.transform.SetParent(this.Items[obj.GetComponent<SceneGachaItemResultIcon>().OrderNum].transform);
		this.ItemInfo.SetActive(true);
		this.ItemInfo.transform.localPosition = new Vector3(0f, 0f, 0f);
		int itemID = obj.GetComponent<SceneGachaItemResultIcon>().ItemID;
		ProjectUtil.findObj(this.ItemInfo.transform, "txt_itemname").GetComponent<UILabel>().text = ItemUtil.GetItemModel(itemID).GetItemName();
		ProjectUtil.findObj(this.ItemInfo.transform, "txt_iteminfo").GetComponent<UILabel>().text = ItemUtil.GetItemModel(itemID).GetItemInfo();
	}

	/// <summary>
	/// Opens SceneMikoInfo in view mode with freshly fetched data and records the slot id, so
	/// Update refreshes it once that scene closes.
	/// </summary>
	private void ClickMikoIconDetailInfo(GameObject obj)
	{
		SceneMikoInfoParam sceneMikoInfoParam = new SceneMikoInfoParam();
		sceneMikoInfoParam.pvpData = DataManager.GetPvpMediumManager().GetDataByDbid(obj.GetComponent<SceneGachaMikoLineup>().mediumData.dbid);
		sceneMikoInfoParam.isView = true;
		sceneMikoInfoParam.isGacha = false;
		SceneManager.GetInstance().ActiveScene(typeof(SceneMikoInfo), sceneMikoInfoParam);
		this.showUpdataId = obj.GetComponent<SceneGachaMikoLineup>().id;
	}

	/// <summary>
	/// Checks every slot in Items, not just the first itemMax.
	/// </summary>
	private void SetRareItems()
	{
		if (this.Items == null)
		{
			return;
		}
		for (int i = 0; i < this.Items.Length; i++)
		{
			SceneGachaItemResultManager.RareType rareType = this.CheckRareItem(i);
			if (rareType != SceneGachaItemResultManager.RareType.RareType_None)
			{
				this.SetRareItem(i, rareType);
			}
		}
	}

	/// <summary>
	/// Destroys every child under Item_Eff so that effects do not pile up across uses.
	/// </summary>
	private void InitRareItem(GameObject _Object)
	{
		if (_Object != null)
		{
			GameObject gameObject = ProjectUtil.findObj(_Object.transform, "Item_Eff").gameObject;
			if (gameObject != null)
			{
				foreach (Transform transform in gameObject.transform)
				{
					UnityEngine.Object.DestroyObject(transform.gameObject);
				}
			}
		}
	}

	/// <summary>
	/// Active miko card slots never get an effect. An item takes effectFlg from each displayData
	/// entry whose itemId matches, and a later match overrides an earlier one. A flag of 2 gives
	/// SSR, and any value outside 0 to 2, such as 5, gives None.
	/// </summary>
	private SceneGachaItemResultManager.RareType CheckRareItem(int _Id)
	{
		SceneGachaItemResultManager.RareType rareType = SceneGachaItemResultManager.RareType.RareType_None;
		Transform mikoCardIcon = this.Items[_Id].transform.Find("MikoCard_Icon");
		if (mikoCardIcon != null && mikoCardIcon.gameObject.activeSelf)
		{
			return rareType;
		}
		if (this.nowGachaData != null)
		{
			GachaDisplayData displayData = this.nowGachaData.displayData;
			foreach (GachaDisplayData.ItemInfo current in displayData.itemInfoList)
			{
				if (current.itemId == this.Items[_Id].GetComponent<SceneGachaItemResultIcon>().ItemID)
				{
					rareType = (SceneGachaItemResultManager.RareType)current.effectFlg;
				}
			}
		}
		if (rareType < SceneGachaItemResultManager.RareType.RareType_None || rareType > SceneGachaItemResultManager.RareType.RareType_SSR)
		{
			rareType = SceneGachaItemResultManager.RareType.RareType_None;
		}
		return rareType;
	}

	private void SetRareItem(int _Id, SceneGachaItemResultManager.RareType tempRareType)
	{
		if (this.Items == null)
		{
			return;
		}
		if (tempRareType == SceneGachaItemResultManager.RareType.RareType_None)
		{
			return;
		}
		if (this.Items.Length > _Id && _Id >= 0)
		{
			// Old effects are cleared first. The effect is then placed under Item_Eff keeping its
			// local transform, and its sprite is chosen by rarity: index 1 for SR, index 2 for
			// SSR.
			this.InitRareItem(this.Items[_Id]);
			GameObject gameObject = AssetUtil.InstantiateAssetBundle("Gacha_Auth_Result", null);
			gameObject.transform.SetParent(ProjectUtil.findObj(this.Items[_Id].transform, "Item_Eff"), false);
			string[] array = new string[]
			{
				string.Empty,
				"img_eff_result_SR",
				"img_eff_result_SSR"
			};
			UISprite component = gameObject.GetComponent<UISprite>();
			component.spriteName = array[(int)tempRareType];
		}
	}
}
