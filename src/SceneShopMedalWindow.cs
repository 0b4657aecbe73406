/*
 * Runs a shop exchange dialog in which the player picks how many of one shop item to buy, pays
 * with another item, and then sees a success or failure panel. The caller assigns ItemData and
 * then calls UpdateWindowMedalBar or UpdateWindowSpecialBar, which read the player's holding, work
 * out maxNum and reset the quantity to 1. Each LIVE frame, Update reads the slider back into mNum,
 * refreshes the count and price labels and the button states, and runs the two-phase purchase once
 * ClickChangeButton sets flag. The plus, minus, max and min buttons write the slider, so Update's
 * next read agrees with the count they chose. Closing plays an animation, and Update hides the
 * window when the animation ends.
 */
using System;
using UnityEngine;

public class SceneShopMedalWindow : ProjectBehaviour
{
	public override void Initialize()
	{
	}

	/// <summary>
	/// Sets the count to 1 before initAssets runs, so the initial button states are worked out for
	/// a count of 1.
	/// </summary>
	private void Start()
	{
		this.mNum = 1;
		this.initAssets();
	}

	/// <summary>
	/// Finds the dialog's child widgets by name under mThisWindow, keeps them in fields, and binds
	/// each button's onClick to its handler. It must run before Update, because Update and the
	/// click handlers use these cached references. The closing enable logic mirrors the per-frame
	/// logic in Update. If maxNum is still 0 at Start, max, plus and change come out disabled, and
	/// so do minus and min because the count is 1.
	/// </summary>
	private void initAssets()
	{
		ProjectUtil.SetLayer(this.mThisWindow, LayerMask.NameToLayer("CmnWindow"));
		this.mOKContents = ProjectUtil.findObj(this.mThisWindow.transform, "txt_ok").gameObject;
		this.mExchangeContents = ProjectUtil.findObj(this.mThisWindow.transform, "item").gameObject;
		// The plus, minus, max, min, change and cancel buttons sit under the item node, while the
		// finish button is the OK panel's own Btn_yes.
		this.mPlusbutton = this.mExchangeContents.transform.Find("btn_plus").GetComponent<UIButton>();
		this.mMinusButton = this.mExchangeContents.transform.Find("btn_minus").GetComponent<UIButton>();
		this.mMaxButton = this.mExchangeContents.transform.Find("btn_max").GetComponent<UIButton>();
		this.mMinButton = this.mExchangeContents.transform.Find("btn_min").GetComponent<UIButton>();
		this.mChangeButton = this.mExchangeContents.transform.Find("Btn_yes").GetComponent<UIButton>();
		this.mChangeButton.isEnabled = true;
		this.mCancelButton = this.mExchangeContents.transform.Find("Btn_no").GetComponent<UIButton>();
		this.mChangeFinishButton = this.mOKContents.transform.Find("Btn_yes").GetComponent<UIButton>();
		this.mItemNum = this.mExchangeContents.transform.Find("item_change").Find("num_change").GetComponent<UILabel>();
		this.mItemPrice = this.mExchangeContents.transform.Find("need_item").Find("num_change").GetComponent<UILabel>();
		// EventDelegate.Add appends a handler rather than replacing one, and initAssets runs once
		// from Start, so each button ends up with a single binding.
		EventDelegate.Add(this.mPlusbutton.onClick, new EventDelegate.Callback(this.ClickPlusButton));
		EventDelegate.Add(this.mMinusButton.onClick, new EventDelegate.Callback(this.ClickMinusButton));
		EventDelegate.Add(this.mMaxButton.onClick, new EventDelegate.Callback(this.ClickMaxButton));
		EventDelegate.Add(this.mMinButton.onClick, new EventDelegate.Callback(this.ClickMinButton));
		EventDelegate.Add(this.mCancelButton.onClick, new EventDelegate.Callback(this.ClickCancelButton));
		EventDelegate.Add(this.mChangeFinishButton.onClick, new EventDelegate.Callback(this.ClickBuyWindowFinish));
		EventDelegate.Add(this.mChangeButton.onClick, new EventDelegate.Callback(this.ClickChangeButton));
		if (this.mNum >= this.maxNum)
		{
			this.mMaxButton.isEnabled = false;
			this.mPlusbutton.isEnabled = false;
			if (this.mNum == this.maxNum)
			{
				this.mChangeButton.isEnabled = true;
			}
			else
			{
				this.mChangeButton.isEnabled = false;
			}
		}
		else
		{
			this.mMaxButton.isEnabled = true;
			this.mPlusbutton.isEnabled = true;
			this.mChangeButton.isEnabled = true;
		}
		if (this.mNum == 0 || this.mNum == 1)
		{
			this.mMinusButton.isEnabled = false;
			this.mMinButton.isEnabled = false;
		}
		else
		{
			this.mMinusButton.isEnabled = true;
			this.mMinButton.isEnabled = true;
		}
	}

	private void Update()
	{
		// Only INIT and LIVE do work. INIT moves to LIVE on the first frame, and nothing in this
		// class sets the step to anything else.
		switch (this.mStep)
		{
		case SceneShopMedalWindow.STEP.INIT:
			this.mStep = SceneShopMedalWindow.STEP.LIVE;
			break;
		case SceneShopMedalWindow.STEP.WAIT:
			break;
		case SceneShopMedalWindow.STEP.LIVE:
			// Once a close animation has started (isAnim) and has stopped playing, the window is
			// hidden. While the animation is still playing, the else branch keeps refreshing the
			// labels.
			if (this.isAnim && !this.mThisWindow.GetComponent<Animation>().isPlaying)
			{
				this.mThisWindow.SetActive(false);
				SoundManager.Play("srb_se_dialog_close", false, null, false);
			}
			else
			{
				// The slider is the source of the count. A full bar means maxNum; any other value
				// is divided by the per-unit step and rounded. Example: maxNum 4 gives a step of
				// 0.25, and a value of 0.6 gives Round(2.4) = 2.
				if (this.mSlideBar.value >= 1f)
				{
					this.mNum = this.maxNum;
				}
				else
				{
					this.mNum = (int)Mathf.Round(this.mSlideBar.value / this.mSlideMinUnit);
				}
				// Values below one step are pushed back to one step with a count of 1, so the
				// slider cannot select zero.
				if (this.mSlideBar.value < this.mSlideMinUnit)
				{
					this.mNum = 1;
					this.mSlideBar.value = this.mSlideMinUnit;
				}
				this.mItemNum.text = this.mNum.ToString();
				// Total cost is count times unit price, so 3 units at price 50 shows 150.
				this.price = this.mNum * this.itemData.price;
				this.mItemPrice.text = this.price.ToString();
				if (this.itemData.getExchangeableNum() <= 0 || this.maxNum == 0 || this.mNum == 1)
				{
					this.mChangeButton.isEnabled = false;
				}
				// The branch below sets the change button on every path, so the button's final
				// state comes from here. It is enabled at exactly maxNum when maxNum is positive,
				// and anywhere below maxNum.
				if (this.mNum >= this.maxNum)
				{
					this.mMaxButton.isEnabled = false;
					this.mPlusbutton.isEnabled = false;
					if (this.mNum == this.maxNum && this.maxNum > 0)
					{
						this.mChangeButton.isEnabled = true;
					}
					else
					{
						this.mChangeButton.isEnabled = false;
					}
				}
				else
				{
					this.mMaxButton.isEnabled = true;
					this.mPlusbutton.isEnabled = true;
					this.mChangeButton.isEnabled = true;
				}
				// Minus and min are disabled at the bottom of the range, a count of 0 or 1.
				if (this.mNum == 0 || this.mNum == 1)
				{
					this.mMinusButton.isEnabled = false;
					this.mMinButton.isEnabled = false;
				}
				else
				{
					this.mMinusButton.isEnabled = true;
					this.mMinButton.isEnabled = true;
				}
				// The disable text is hidden every frame and shown again only when plus is
				// disabled, the count is 1, and one unit costs more than the player holds. Its
				// text is built from the price item's name.
				ProjectUtil.findObj(this.mExchangeContents.transform, "txt_disable").gameObject.SetActive(false);
				if (!this.mPlusbutton.isEnabled && this.mNum == 1 && this.itemData.price > this.userPriseHave)
				{
					ProjectUtil.findObj(this.mExchangeContents.transform, "txt_disable").gameObject.SetActive(true);
					ProjectUtil.GetComponentFromObj<UILabel>(this.mExchangeContents.transform, "txt_disable").text = ItemUtil.GetItemModel(this.itemData.price_item_id).GetItemName() + "が足りません";
				}
				// The purchase spans frames. Phase 0 sends the request with the item index and
				// count and advances. Phase 1 waits until DataManager is no longer updating, then
				// shows the success or error panel according to the returned status, and clears
				// flag so another purchase can start.
				if (this.flag)
				{
					switch (this.buyPhase)
					{
					case 0:
						DataManager.SetMedalShopBuyRequest(this.itemData.index, this.mNum);
						this.buyPhase++;
						break;
					case 1:
						if (!DataManager.IsUpdating())
						{
							if (DataManager.GetItemShopDataBuyStatus() == ItemShopData.ResponseStatus.OK)
							{
								this.ChangeFinishWindow();
							}
							else
							{
								this.ChangeFinishErrorWindow();
							}
							this.flag = false;
						}
						break;
					}
				}
			}
			break;
		case SceneShopMedalWindow.STEP.SLEEP:
			break;
		}
	}

	/// <summary>
	/// Prepares the dialog for a regular item. It shows mBar filled from itemData, hides the
	/// special bar and its comment, resets the count to 1, and reads how much of the price item the
	/// player holds. itemData must be set first through ItemData. mExchangeContents is looked up
	/// here when still null, which covers a call made before Start.
	/// </summary>
	public void UpdateWindowMedalBar(bool btnFlag = false)
	{
		this.isAnim = false;
		SoundManager.Play("srb_se_dialog_disp", false, null, false);
		if (this.mExchangeContents == null)
		{
			this.mExchangeContents = ProjectUtil.findObj(this.mThisWindow.transform, "item").gameObject;
		}
		this.mBar.SetActive(true);
		this.mSpecialBar.SetActive(false);
		ProjectUtil.findObj(this.mThisWindow.transform.Find("WindowAll"), "specialset_comment_base").gameObject.SetActive(false);
		this.mBar.GetComponent<MedalBarData>().OneData = this.itemData;
		this.mBar.GetComponent<MedalBarData>().btnFlag = btnFlag;
		this.mBar.GetComponent<MedalBarData>().UpdateTexts(this.itemData, btnFlag);
		this.mNum = 1;
		this.mExchangeContents.transform.Find("item_change").Find("num_change").GetComponent<UILabel>().text = this.mNum.ToString();
		this.price = this.itemData.price;
		this.mExchangeContents.transform.Find("need_item").Find("num_change").GetComponent<UILabel>().text = this.price.ToString();
		if (DataManager.GetUserItem(this.itemData.price_item_id) != null)
		{
			this.userPriseHave = DataManager.GetUserItem(this.itemData.price_item_id).num;
		}
		else
		{
			this.userPriseHave = 0;
		}
		this.mExchangeContents.transform.Find("have_item").Find("num_item").GetComponent<UILabel>().text = this.userPriseHave.ToString() + ItemDef.ItemId2UnitString(this.itemData.price_item_id);
		this.ShowPriceId();
		// maxNum is how many units the holding can pay for, capped by the exchangeable count
		// unless that count is -1, and then capped at 9999. Example: 250 held at price 100 gives
		// 2; with 1 exchange left it becomes 1.
		if (DataManager.GetUserItem(this.itemData.price_item_id) != null)
		{
			this.maxNum = this.userPriseHave / this.itemData.price;
		}
		else
		{
			this.maxNum = 0;
		}
		if (this.itemData.getExchangeableNum() != -1 && this.maxNum > this.itemData.getExchangeableNum())
		{
			this.maxNum = this.itemData.getExchangeableNum();
		}
		if (this.maxNum > 9999)
		{
			this.maxNum = 9999;
		}
		// Each unit is 1/maxNum of the slider, so a count n sits at n/maxNum and the full bar
		// means maxNum. The slider starts at one step, which Update reads as a count of 1.
		this.mSlideMinUnit = 1f / (float)this.maxNum;
		this.mSlideBar.value = this.mSlideMinUnit;
	}

	/// <summary>
	/// Prepares the dialog for a special-set item. It shows mSpecialBar with the item's name,
	/// description, remaining sale time, exchange limit and price, then resets the count and works
	/// out maxNum the same way as UpdateWindowMedalBar. Unlike that method, it plays no open sound
	/// and enables max and plus directly.
	/// </summary>
	public void UpdateWindowSpecialBar()
	{
		this.isAnim = false;
		if (this.mExchangeContents == null)
		{
			this.mExchangeContents = ProjectUtil.findObj(this.mThisWindow.transform, "item").gameObject;
		}
		this.mBar.SetActive(false);
		this.mSpecialBar.SetActive(true);
		ProjectUtil.findObj(this.mThisWindow.transform, "item").localPosition = new Vector3(0f, 0f, 0f);
		this.mSpecialBar.transform.Find("Background").GetComponent<UISprite>().spriteName = "shop_banner_specialset";
		this.mSpecialBar.transform.Find("specialset").gameObject.SetActive(true);
		this.mSpecialBar.transform.Find("specialset").Find("txt_title").GetComponent<UILabel>().text = ItemUtil.GetItemModel(this.itemData.itemId).GetItemName();
		Transform transform = ProjectUtil.findObj(this.mThisWindow.transform.Find("WindowAll"), "specialset_comment_base");
		transform.gameObject.SetActive(true);
		transform.Find("txt_specialset_comment").GetComponent<UILabel>().text = ItemUtil.GetItemModel(this.itemData.itemId).GetItemInfo();
		DateTime now = TimeManager.Now;
		DateTime dateTime = DateTime.FromBinary(this.itemData.sellEndTime);
		// Only the largest nonzero unit of the remaining time is shown. Hours are read only when
		// whole days are 0 or less, and minutes only when hours are too. Example: 0 days 3 hours
		// 20 minutes shows 3 with the hours suffix; 0 days 0 hours 45 minutes shows 45 with the
		// minutes suffix.
		TimeSpan timeSpan = dateTime - now;
		int num = timeSpan.Days;
		int num2 = 0;
		if (num <= 0)
		{
			num2 = timeSpan.Hours;
		}
		int num3 = 0;
		if (num2 <= 0)
		{
			num3 = timeSpan.Minutes;
		}
		// End times in or past this year show the txt_nondead label and hide both the countdown
		// number and txt_at.
		if (dateTime.Year >= 2030)
		{
			this.mSpecialBar.transform.Find("specialset").Find("txt_item_all_time").Find("txt_nondead").gameObject.SetActive(true);
			this.mSpecialBar.transform.Find("specialset").Find("txt_item_all_time").Find("num_time").gameObject.SetActive(false);
			this.mSpecialBar.transform.Find("specialset").Find("txt_item_all_time").Find("txt_at").gameObject.SetActive(false);
		}
		else
		{
			this.mSpecialBar.transform.Find("specialset").Find("txt_item_all_time").Find("txt_nondead").gameObject.SetActive(false);
			this.mSpecialBar.transform.Find("specialset").Find("txt_item_all_time").Find("num_time").gameObject.SetActive(true);
			this.mSpecialBar.transform.Find("specialset").Find("txt_item_all_time").Find("txt_at").gameObject.SetActive(true);
			if (num > 0)
			{
				this.mSpecialBar.transform.Find("specialset").Find("txt_item_all_time").Find("num_time").GetComponent<UILabel>().text = num + "日";
			}
			else if (num <= 0 && num2 > 0)
			{
				this.mSpecialBar.transform.Find("specialset").Find("txt_item_all_time").Find("num_time").GetComponent<UILabel>().text = num2 + "時間";
			}
			else if (num <= 0 && num2 <= 0)
			{
				this.mSpecialBar.transform.Find("specialset").Find("txt_item_all_time").Find("num_time").GetComponent<UILabel>().text = num3 + "分";
			}
		}
		// Throughout this class, -1 from getExchangeableNum means no limit. Any other value is
		// shown inside a color markup span.
		if (this.itemData.getExchangeableNum() == -1)
		{
			this.mSpecialBar.transform.Find("specialset").Find("txt_item_all_time").Find("num_change").GetComponent<UILabel>().text = "無制限";
		}
		else
		{
			this.mSpecialBar.transform.Find("specialset").Find("txt_item_all_time").Find("num_change").GetComponent<UILabel>().text = "[E6FF00FF]" + this.itemData.getExchangeableNum() + "[-]回";
		}
		// The title label is set only for price items 20005 and 20002. For any other price item it
		// keeps whatever text it already had.
		if (this.itemData.price_item_id == 20005)
		{
			this.mSpecialBar.transform.Find("specialset").Find("txt_item_all_time").Find("txt_eireiseki_title").GetComponent<UILabel>().text = "英霊石（有償）";
		}
		else if (this.itemData.price_item_id == 20002)
		{
			this.mSpecialBar.transform.Find("specialset").Find("txt_item_all_time").Find("txt_eireiseki_title").GetComponent<UILabel>().text = "英霊石";
		}
		this.mSpecialBar.transform.Find("specialset").Find("txt_item_all_time").Find("num_eireiseki").GetComponent<UILabel>().text = this.itemData.price.ToString();
		this.mNum = 1;
		this.mSlideBar.value = this.mSlideMinUnit;
		this.mExchangeContents.transform.Find("item_change").Find("num_change").GetComponent<UILabel>().text = this.mNum.ToString();
		this.price = this.itemData.price;
		this.mExchangeContents.transform.Find("need_item").Find("num_change").GetComponent<UILabel>().text = this.price.ToString();
		if (DataManager.GetUserItem(this.itemData.price_item_id) != null)
		{
			this.userPriseHave = DataManager.GetUserItem(this.itemData.price_item_id).num;
		}
		else
		{
			this.userPriseHave = 0;
		}
		this.mExchangeContents.transform.Find("have_item").Find("num_item").GetComponent<UILabel>().text = this.userPriseHave.ToString() + ItemDef.ItemId2UnitString(this.itemData.price_item_id);
		this.mExchangeContents.transform.Find("btn_max").GetComponent<UIButton>().isEnabled = true;
		this.mExchangeContents.transform.Find("btn_plus").GetComponent<UIButton>().isEnabled = true;
		if (DataManager.GetUserItem(this.itemData.price_item_id) != null)
		{
			this.maxNum = this.userPriseHave / this.itemData.price;
		}
		else
		{
			this.maxNum = 0;
		}
		if (this.itemData.getExchangeableNum() != -1 && this.maxNum > this.itemData.getExchangeableNum())
		{
			this.maxNum = this.itemData.getExchangeableNum();
		}
		this.ShowPriceId();
		if (this.maxNum > 9999)
		{
			this.maxNum = 9999;
		}
		this.mSlideMinUnit = 1f / (float)this.maxNum;
		this.mSlideBar.value = this.mSlideMinUnit;
	}

	/// <summary>
	/// Fills the need and have labels for the price item. Ids 20002 and 20005 get fixed label text
	/// and the Icon_eireiseki_big sprite, with txt_pay shown only for 20005. Any other id builds
	/// the label from the item model's name. setItemIcon then runs for every id, and the have-count
	/// label is rewritten from userPriseHave, so that field must be read before this is called.
	/// </summary>
	private void ShowPriceId()
	{
		if (this.itemData.price_item_id == 20002 || this.itemData.price_item_id == 20005)
		{
			if (this.itemData.price_item_id == 20005)
			{
				this.mExchangeContents.transform.Find("need_item").Find("txt_itemname").GetComponent<UILabel>().text = "必要英霊石（有償）";
				this.mExchangeContents.transform.Find("have_item").Find("txt_pay").gameObject.SetActive(true);
			}
			else
			{
				this.mExchangeContents.transform.Find("need_item").Find("txt_itemname").GetComponent<UILabel>().text = "必要英霊石";
				this.mExchangeContents.transform.Find("have_item").Find("txt_pay").gameObject.SetActive(false);
			}
			this.mExchangeContents.transform.Find("have_item").Find("img_item").GetComponent<UISprite>().spriteName = "Icon_eireiseki_big";
		}
		else
		{
			this.mExchangeContents.transform.Find("need_item").Find("txt_itemname").GetComponent<UILabel>().text = "必要な" + ItemUtil.GetItemModel(this.itemData.price_item_id).GetItemName();
			this.mExchangeContents.transform.Find("have_item").Find("txt_pay").gameObject.SetActive(false);
		}
		ItemIcon.setItemIcon(this.mExchangeContents.transform.Find("have_item").Find("img_item"), ItemUtil.GetItemModel(this.itemData.price_item_id), null);
		this.mExchangeContents.transform.Find("need_item").Find("txt_have").GetComponent<UILabel>().text = ItemDef.ItemId2UnitString(this.itemData.price_item_id);
		this.mExchangeContents.transform.Find("have_item").Find("num_item").GetComponent<UILabel>().text = this.userPriseHave.ToString() + ItemDef.ItemId2UnitString(this.itemData.price_item_id);
	}

	/// <summary>
	/// Replaces the exchange panel with the OK panel after a successful purchase. It shows the
	/// player's updated holding of the price item (0 when DataManager returns no entry), the bought
	/// item's name with ×count, and a different message for CHARA items. It then sets public flags
	/// by price item: updateShopTop for 20002 and 20005, otherwise isUpdateStorecontents and
	/// thxVoice. Nothing in this class clears them.
	/// </summary>
	public void ChangeFinishWindow()
	{
		this.mExchangeContents.SetActive(false);
		this.mOKContents.SetActive(true);
		ProjectUtil.findObj(this.mThisWindow.transform, "specialset_bar").gameObject.SetActive(false);
		this.mOKContents.transform.Find("have_item").gameObject.SetActive(true);
		if (this.itemData.price_item_id == 20002 || this.itemData.price_item_id == 20005)
		{
			this.mOKContents.transform.Find("have_item").Find("img_item").GetComponent<UISprite>().spriteName = "Icon_eireiseki_big";
		}
		else if (this.itemData.price_item_id == 20008)
		{
			this.mOKContents.transform.Find("have_item").Find("img_item").GetComponent<UISprite>().spriteName = "icon_tagteamproof";
		}
		if (DataManager.GetUserItem(this.itemData.price_item_id) != null)
		{
			this.mOKContents.transform.Find("have_item").Find("num_item").GetComponent<UILabel>().text = DataManager.GetUserItem(this.itemData.price_item_id).num + ItemDef.ItemId2UnitString(this.itemData.price_item_id);
			ItemIcon.setItemIcon(this.mOKContents.transform.Find("have_item").Find("img_item"), ItemUtil.GetItemModel(this.itemData.price_item_id), null);
		}
		else
		{
			this.mOKContents.transform.Find("have_item").Find("num_item").GetComponent<UILabel>().text = "0" + ItemDef.ItemId2UnitString(this.itemData.price_item_id);
			ItemIcon.setItemIcon(this.mOKContents.transform.Find("have_item").Find("img_item"), ItemUtil.GetItemModel(this.itemData.price_item_id), null);
		}
		this.mOKContents.transform.Find("txt_itemname").GetComponent<UILabel>().text = ItemUtil.GetItemModel(this.itemData.itemId).GetItemName();
		this.mOKContents.transform.Find("num_item").GetComponent<UILabel>().text = "×" + this.mNum;
		if (ItemUtil.GetItemKind(this.itemData.itemId) == ItemKind.CHARA)
		{
			this.mOKContents.transform.Find("txt_exchange").GetComponent<UILabel>().text = "を交換し、[E6FF00]プレゼントに送りました[-]";
		}
		else
		{
			this.mOKContents.transform.Find("txt_exchange").GetComponent<UILabel>().text = "を交換しました";
		}
		if (this.itemData.price_item_id == 20002 || this.itemData.price_item_id == 20005)
		{
			this.updateShopTop = true;
		}
		else
		{
			this.isUpdateStorecontents = true;
			this.thxVoice = true;
		}
	}

	/// <summary>
	/// Used for any status other than OK. It shows the OK panel with the price-item row hidden and
	/// its icon, counts and names emptied, so only the fixed message in txt_exchange remains.
	/// </summary>
	public void ChangeFinishErrorWindow()
	{
		this.mExchangeContents.SetActive(false);
		this.mOKContents.SetActive(true);
		ProjectUtil.findObj(this.mThisWindow.transform, "specialset_bar").gameObject.SetActive(false);
		this.mOKContents.transform.Find("have_item").gameObject.SetActive(false);
		this.mOKContents.transform.Find("have_item").Find("img_item").GetComponent<UISprite>().atlas = null;
		this.mOKContents.transform.Find("have_item").Find("img_item").GetComponent<UISprite>().spriteName = string.Empty;
		this.mOKContents.transform.Find("have_item").Find("num_item").GetComponent<UILabel>().text = string.Empty;
		this.mOKContents.transform.Find("txt_itemname").GetComponent<UILabel>().text = string.Empty;
		this.mOKContents.transform.Find("num_item").GetComponent<UILabel>().text = string.Empty;
		this.mOKContents.transform.Find("txt_exchange").GetComponent<UILabel>().text = "所持上限に達しているため\n交換できませんでした";
	}

	/// <summary>
	/// Clicks are accepted only while CmnWindow's instance reports that it is not active.
	/// </summary>
	private bool btnOK()
	{
		return !CmnWindow.GetInstance().isActive();
	}

	/// <summary>
	/// When exchanges are unlimited, the count stops at maxNum; otherwise it stops at the
	/// exchangeable count. The slider is then set to count times the unit step, so Update reads the
	/// same count back on the next frame.
	/// </summary>
	private void ClickPlusButton()
	{
		if (this.itemData.getExchangeableNum() == -1)
		{
			if (this.mNum < this.maxNum)
			{
				this.mNum++;
			}
		}
		else if (this.mNum < this.itemData.getExchangeableNum())
		{
			this.mNum++;
		}
		this.mSlideBar.value = this.mSlideMinUnit * (float)this.mNum;
		this.mItemNum.text = this.mNum.ToString();
		this.price = this.mNum * this.itemData.price;
		SoundManager.Play("srb_se_click", false, null, false);
	}

	/// <summary>
	/// The count never drops below 1, and the slider moves only when the count actually changes.
	/// </summary>
	private void ClickMinusButton()
	{
		if (this.mNum > 1)
		{
			this.mNum--;
			this.mSlideBar.value = this.mSlideMinUnit * (float)this.mNum;
		}
		this.mItemNum.text = this.mNum.ToString();
		this.price = this.mNum * this.itemData.price;
		SoundManager.Play("srb_se_click", false, null, false);
	}

	/// <summary>
	/// Sets the slider to full, which Update reads as maxNum on the next frame whatever count was
	/// set here.
	/// </summary>
	private void ClickMaxButton()
	{
		if (this.itemData.getExchangeableNum() == -1)
		{
			this.mNum = this.maxNum;
		}
		else
		{
			this.mNum = this.itemData.getExchangeableNum();
		}
		this.mSlideBar.value = 1f;
		this.mItemNum.text = this.mNum.ToString();
		this.price = this.mNum * this.itemData.price;
		SoundManager.Play("srb_se_click", false, null, false);
	}

	/// <summary>
	/// One step on the slider reads back in Update as a count of 1.
	/// </summary>
	private void ClickMinButton()
	{
		this.mNum = 1;
		this.mSlideBar.value = this.mSlideMinUnit;
		this.mItemNum.text = this.mNum.ToString();
		this.price = this.mNum * this.itemData.price;
		SoundManager.Play("srb_se_click", false, null, false);
	}

	/// <summary>
	/// Starts the close animation only once; the isAnim check stops repeat clicks from restarting
	/// it, and Update hides the window when it ends.
	/// </summary>
	public void ClickCancelButton()
	{
		if (this.btnOK() && !this.isAnim)
		{
			this.mThisWindow.GetComponent<Animation>().Play("cmn_window_close_black");
			this.isAnim = true;
			SoundManager.Play("srb_se_cancel", false, null, false);
		}
	}

	/// <summary>
	/// Closes the result panel, and does nothing while updateShopTop is set. For price items 20002
	/// and 20005, it also plays the purchase sound and sets updateShopTop.
	/// </summary>
	private void ClickBuyWindowFinish()
	{
		if (this.btnOK() && !this.updateShopTop)
		{
			if (this.itemData.price_item_id == 20002 || this.itemData.price_item_id == 20005)
			{
				SoundManager.Play("srb_se_shop_buy", false, null, false);
				this.updateShopTop = true;
			}
			this.mThisWindow.GetComponent<Animation>().Play("cmn_window_close_black");
			this.isAnim = true;
			SoundManager.Play("srb_se_click", false, null, false);
		}
	}

	/// <summary>
	/// Starts a purchase that Update then carries out. The click is refused while a purchase is
	/// already running (flag) or the window is closing.
	/// </summary>
	private void ClickChangeButton()
	{
		if (this.btnOK() && !this.flag && !this.isAnim)
		{
			this.flag = true;
			this.buyPhase = 0;
			SoundManager.Play("srb_se_decide", false, null, false);
		}
	}

	/// <summary>
	/// Write-only. Assigning a new item clears flag, which stops Update from driving a pending
	/// purchase. buyPhase keeps its value until the next ClickChangeButton resets it.
	/// </summary>
	public ItemShopOneData ItemData
	{
		set
		{
			this.itemData = value;
			this.flag = false;
		}
	}

	private SceneShopMedalWindow.STEP mStep;

	/// <summary>
	/// Starts true; ChangeFinishWindow sets it again for price items other than 20002 and 20005.
	/// </summary>
	public bool isUpdateStorecontents = true;

	[SerializeField]
	private GameObject mThisWindow;

	[SerializeField]
	private UISlider mSlideBar;

	private GameObject mOKContents;

	private GameObject mExchangeContents;

	private UIButton mPlusbutton;

	private UIButton mMinusButton;

	private UIButton mMaxButton;

	private UIButton mMinButton;

	private UIButton mChangeButton;

	private UIButton mCancelButton;

	private UIButton mChangeFinishButton;

	private UILabel mItemNum;

	private UILabel mItemPrice;

	/// <summary>
	/// Selected count, rebuilt from the slider on every LIVE frame.
	/// </summary>
	private int mNum;

	private int price;

	/// <summary>
	/// True while a purchase is in progress; buyPhase tracks its stage.
	/// </summary>
	private bool flag;

	public bool thxVoice;

	public bool updateShopTop;

	public GameObject mBar;

	public GameObject mSpecialBar;

	public GameObject mCardIcon;

	/// <summary>
	/// Largest count the player can buy; it is 0 when DataManager has no holding entry for the
	/// price item.
	/// </summary>
	private int maxNum;

	/// <summary>
	/// Player's holding of the price item, read when the window is prepared and not refreshed
	/// afterward.
	/// </summary>
	private int userPriseHave;

	/// <summary>
	/// Slider fraction for one unit, 1/maxNum.
	/// </summary>
	private float mSlideMinUnit;

	private ItemShopOneData itemData;

	private int buyPhase;

	/// <summary>
	/// Set when a close animation starts; Update hides the window once the animation stops playing.
	/// </summary>
	private bool isAnim;

	private enum STEP
	{
		INIT,
		WAIT,
		LIVE,
		SLEEP,
		NONE
	}
}
