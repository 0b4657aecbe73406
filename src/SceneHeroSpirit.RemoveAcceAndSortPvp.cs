/*
 * Builds and refreshes several lists in the hero-spirit scene: entry flags for a multi deck, the
 * accessory-removal confirm and result list with its cost, the removal request, the filtered and
 * sorted PvP card grid, and the PvP material grid. The removal path shares mAcsRmvLst, which maps
 * a hero id to slot indices, and mAcsRmvConfirm. makeRemoveAcce builds rows and totals cost and
 * stones, then calls makeRemoveCost; reqRemoveAcce sends the same map. In sortPvp,
 * DataManager.PvpSort % 100 picks the sort key and PvpSort / 100 sets its direction inside
 * sortPvpCommon.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public partial class SceneHeroSpirit : AbstractScene
{
	/// <summary>
	/// Sets current and touch on each mMikoList entry. A target id is chosen only when
	/// mChgDeckMulti &gt; 2, from slot mChgDeckMulti - 3 of the current multi deck; for example, 4
	/// reads mediumId[1]. With no target (num stays -1), every entry ends with both flags false.
	/// </summary>
	private void setMikoStat()
	{
		int num = -1;
		List<int> list = new List<int>();
		if (this.mChgDeckMulti > 2)
		{
			UserDeckMulti userDeckMulti = this.mDeckMulti[DataManager.CurrentDeckJob][DataManager.CurrentDeckMulti];
			num = userDeckMulti.mediumId[this.mChgDeckMulti - 1 - 2];
			// Only positive ids count as deck members, so zero or negative slot values are
			// skipped.
			foreach (int num2 in userDeckMulti.mediumId)
			{
				if (num2 > 0)
				{
					list.Add(num2);
				}
			}
		}
		foreach (SceneHeroSpirit.mikoInfo mikoInfo in this.mMikoList.Values)
		{
			mikoInfo.current = false;
			mikoInfo.touch = false;
			if (!(mikoInfo.data == null))
			{
				int id = mikoInfo.data.id;
				// The target itself gets current only. When a target exists, every other entry
				// gets touch, and gets current only if it sits elsewhere in the deck. Entries with
				// null data keep both flags false.
				if (id == num)
				{
					mikoInfo.current = true;
				}
				else if (num >= 0)
				{
					mikoInfo.current = list.Contains(id);
					mikoInfo.touch = true;
				}
			}
		}
	}

	/// <summary>
	/// In RESULT mode it prunes the existing rows down to the pairs still in mAcsRmvLst. Otherwise
	/// it rebuilds every row, totals mAcsRmvCst and mAcsRmvStn, and refreshes the cost UI. Both
	/// paths end by restacking the rows and updating the counters.
	/// </summary>
	private void makeRemoveAcce()
	{
		if (this.mAcsRmvConfirm == SceneHeroSpirit.ACCERMV.RESULT)
		{
			this.mBtnAcceRmvRslt.gameObject.SetActive(true);
			this.mBtnAcceRmvOk.transform.parent.gameObject.SetActive(false);
			this.mInfAcceRmv.text = "選択した英霊から以下のアクセサリを取り外しました";
			List<Transform> list = new List<Transform>();
			// Row names are parsed back as hero id (first four chars) and slot (char 5), which
			// matches the name format set below. The parse assumes ids fit four digits and slots
			// one digit. Rows are collected first, because mLstAcceRmv cannot be modified while it
			// is being enumerated.
			foreach (Transform transform in this.mLstAcceRmv)
			{
				int key = int.Parse(transform.name.Substring(0, 4));
				if (this.mAcsRmvLst.ContainsKey(key))
				{
					int item = int.Parse(transform.name.Substring(5, 1));
					if (!this.mAcsRmvLst[key].Contains(item))
					{
						list.Add(transform);
					}
				}
				else
				{
					list.Add(transform);
				}
			}
			foreach (Transform transform2 in list)
			{
				this.mLstAcceRmv.Remove(transform2);
				ProjectUtil.destroyObj(transform2.gameObject);
			}
		}
		else
		{
			this.mBtnAcceRmvRslt.gameObject.SetActive(false);
			this.mBtnAcceRmvOk.transform.parent.gameObject.SetActive(true);
			SceneHeroSpirit sceneHeroSpirit = this;
			int num;
			// Totals are reset before the rebuild, because each row adds its slot cost and stones
			// to them.
			sceneHeroSpirit.mAcsRmvStn = (num = 0);
			sceneHeroSpirit.mAcsRmvCst = num;
			this.mInfAcceRmv.text = "選択した英霊から以下のアクセサリを取り外します";
			bool flag = false;
			foreach (Transform t in this.mLstAcceRmv)
			{
				ProjectUtil.destroyObj(t.gameObject);
			}
			this.mLstAcceRmv = new List<Transform>();
			List<int> list2 = new List<int>(this.mAcsRmvLst.Keys);
			// Heroes follow their order in the static HeroList; an id missing from it gets IndexOf
			// -1 and sorts first.
			list2.Sort((int a, int b) => SceneHeroSpirit.HeroList.IndexOf(a).CompareTo(SceneHeroSpirit.HeroList.IndexOf(b)));
			foreach (int num2 in list2)
			{
				SceneHeroSpirit.heroInfo heroInfo = this.mHeroList[num2];
				if (!(heroInfo.data == null))
				{
					foreach (int num3 in this.mAcsRmvLst[num2])
					{
						// A slot gets a row only if its category is valid, it is not sealed, the
						// equipped item resolves to an ItemAccessory, and both its cost and stone
						// values are non-negative.
						if (heroInfo.data.EquipAccessoryCategory[num3] != ItemAccessory.Category.INVALID)
						{
							if (!heroInfo.data.userData.isAccessoryEquipSeal[num3])
							{
								ItemAccessory itemAccessory = ItemUtil.GetItemModel(heroInfo.data.userData.equipAccessory[num3]) as ItemAccessory;
								if (itemAccessory != null)
								{
									if (heroInfo.acscst[num3] >= 0 && heroInfo.acsstn[num3] >= 0)
									{
										Transform t2 = UnityEngine.Object.Instantiate(this.mBarAcceRmv).transform;
										t2.SetParent(this.mUnUse.transform, false);
										t2.name = heroInfo.data.id.ToString("D4") + "_" + num3.ToString() + "_" + itemAccessory.itemId.ToString();
										ItemIcon.setItemIcon(ProjectUtil.findObj(t2, "ItemIcon"), itemAccessory, null);
										ProjectUtil.GetComponentFromObj<UILabel>(t2, "txt_info").text = itemAccessory.ability.actionText;
										// Each positive stat fills the next txt_statusup0N label
										// in order. For example, hp 50 and avoidRate 0.05 fill 01
										// with "ＨＰ+50" and 02 with "回避+5%"; the while loop below
										// then clears labels from 03 until no label is found.
										int num4 = 1;
										UILabel componentFromObj = ProjectUtil.GetComponentFromObj<UILabel>(t2, "txt_statusup0" + num4.ToString());
										if (componentFromObj != null && itemAccessory.addCharParam.hp > 0)
										{
											componentFromObj.text = "ＨＰ+" + itemAccessory.addCharParam.hp.ToString();
											componentFromObj = ProjectUtil.GetComponentFromObj<UILabel>(t2, "txt_statusup0" + (num4 = num4 + 1).ToString());
										}
										if (componentFromObj != null && itemAccessory.addCharParam.physicsAttack > 0f)
										{
											componentFromObj.text = "物理攻撃+" + itemAccessory.addCharParam.physicsAttack.ToString("0");
											componentFromObj = ProjectUtil.GetComponentFromObj<UILabel>(t2, "txt_statusup0" + (num4 = num4 + 1).ToString());
										}
										if (componentFromObj != null && itemAccessory.addCharParam.magicAttack > 0f)
										{
											componentFromObj.text = "魔法攻撃+" + itemAccessory.addCharParam.magicAttack.ToString("0");
											componentFromObj = ProjectUtil.GetComponentFromObj<UILabel>(t2, "txt_statusup0" + (num4 = num4 + 1).ToString());
										}
										if (componentFromObj != null && itemAccessory.addCharParam.physicsDefence > 0f)
										{
											componentFromObj.text = "物理防御+" + itemAccessory.addCharParam.physicsDefence.ToString("0");
											componentFromObj = ProjectUtil.GetComponentFromObj<UILabel>(t2, "txt_statusup0" + (num4 = num4 + 1).ToString());
										}
										if (componentFromObj != null && itemAccessory.addCharParam.magicDefence > 0f)
										{
											componentFromObj.text = "魔法防御+" + itemAccessory.addCharParam.magicDefence.ToString("0");
											componentFromObj = ProjectUtil.GetComponentFromObj<UILabel>(t2, "txt_statusup0" + (num4 = num4 + 1).ToString());
										}
										if (componentFromObj != null && itemAccessory.addCharParam.physicsReduceRate > 0f)
										{
											// The "0%" format multiplies by 100, so a rate of 0.05
											// shows as 5%.
											componentFromObj.text = "物防貫通+" + itemAccessory.addCharParam.physicsReduceRate.ToString("0%");
											componentFromObj = ProjectUtil.GetComponentFromObj<UILabel>(t2, "txt_statusup0" + (num4 = num4 + 1).ToString());
										}
										if (componentFromObj != null && itemAccessory.addCharParam.magicReduceRate > 0f)
										{
											componentFromObj.text = "魔防貫通+" + itemAccessory.addCharParam.magicReduceRate.ToString("0%");
											componentFromObj = ProjectUtil.GetComponentFromObj<UILabel>(t2, "txt_statusup0" + (num4 = num4 + 1).ToString());
										}
										if (componentFromObj != null && itemAccessory.addCharParam.avoidRate > 0f)
										{
											componentFromObj.text = "回避+" + itemAccessory.addCharParam.avoidRate.ToString("0%");
											componentFromObj = ProjectUtil.GetComponentFromObj<UILabel>(t2, "txt_statusup0" + (num4 = num4 + 1).ToString());
										}
										while (componentFromObj != null)
										{
											componentFromObj.text = null;
											componentFromObj = ProjectUtil.GetComponentFromObj<UILabel>(t2, "txt_statusup0" + (num4 = num4 + 1).ToString());
										}
										ProjectUtil.GetComponentFromObj<UILabel>(t2, "txt_name").text = itemAccessory.GetItemName();
										this.mLstAcceRmv.Add(t2);
										if (this.mAcsRmvConfirm != SceneHeroSpirit.ACCERMV.RESULT)
										{
											if (heroInfo.acscst[num3] == 0)
											{
												// flag records whether any shown accessory has a
												// zero cost.
												flag = true;
											}
											this.mAcsRmvCst += heroInfo.acscst[num3];
											this.mAcsRmvStn += heroInfo.acsstn[num3];
										}
									}
								}
							}
						}
					}
				}
			}
			this.mBtnAcceRmvOk.isEnabled = flag;
			this.makeRemoveCost();
		}
		// Rows stack downward by mSizBarRmv. For example, 3 rows at size 40 sit at y 0, -40 and
		// -80; zero ends at -120, giving a scroll size of 120.
		Vector3 zero = Vector3.zero;
		foreach (Transform transform in this.mLstAcceRmv)
		{
			transform.localPosition = zero;
			zero.y -= this.mSizBarRmv;
		}
		HsScroll component = this.mScrAcceRmv;
		component.setSize(-zero.y);
		component.resetScroll(0f);
		// The hero count is the number of keys in mAcsRmvLst, including heroes that produced no
		// row.
		ProjectUtil.GetComponentFromObj<UILabel>(this.mWinAcceRmv.transform, "num_hero").text = this.mAcsRmvLst.Count.ToString();
		ProjectUtil.GetComponentFromObj<UILabel>(this.mWinAcceRmv.transform, "num_acce").text = this.mLstAcceRmv.Count.ToString();
	}

	/// <summary>
	/// Picks the payment item from mAcsRmvStone, shows its icon and owned amount (0 when the user
	/// lacks the item), and displays the stone total in stone mode, otherwise the cost total.
	/// </summary>
	private void makeRemoveCost()
	{
		this.mAcsRmvItm = ((!this.mAcsRmvStone) ? 80103 : 20002);
		string text = (this.mAcsRmvItm != 80103) ? "icon_eireiseki" : "icon_acce_separate";
		ItemData userItem = DataManager.GetUserItem(this.mAcsRmvItm);
		this.mAcsRmvOwn = ((userItem != null) ? userItem.num : 0);
		Transform transform = ProjectUtil.findObj(this.mBtnAcceRmvOk.transform.parent, "Userown");
		ProjectUtil.GetComponentFromObj<UISprite>(transform, "icon_use").spriteName = text;
		ProjectUtil.GetComponentFromObj<UISprite>(this.mBtnAcceRmvOk.transform, "icon_use").spriteName = text;
		ProjectUtil.GetComponentFromObj<UILabel>(transform, "num_own").text = this.mAcsRmvOwn.ToString();
		int num = (!this.mAcsRmvStone) ? this.mAcsRmvCst : this.mAcsRmvStn;
		// The red prefix appears only in stone mode when owned < mAcsRmvStn. The cost figure has
		// no colour check of its own.
		ProjectUtil.GetComponentFromObj<UILabel>(this.mBtnAcceRmvOk.transform, "num_use").text = ((!this.mAcsRmvStone) ? string.Empty : ((this.mAcsRmvOwn >= this.mAcsRmvStn) ? string.Empty : "[FF0000FF]")) + num.ToString();
		// In stone mode OK is always enabled. Otherwise it needs owned >= mAcsRmvCst; for example,
		// owning 3 against a cost of 5 disables it. This overrides the value makeRemoveAcce set
		// just before.
		this.mBtnAcceRmvOk.isEnabled = (this.mAcsRmvStone || this.mAcsRmvOwn >= this.mAcsRmvCst);
		// The switch between payment modes appears only when the cost total is positive.
		this.mBtnAcceRmvSwitch.SetActive(this.mAcsRmvCst > 0);
	}

	/// <summary>
	/// Marks the removal state as REMOVE, then sends one param per hero/slot pair in mAcsRmvLst,
	/// with the accessory currently equipped there. The pairs are not filtered here, unlike the
	/// rows in makeRemoveAcce.
	/// </summary>
	private void reqRemoveAcce()
	{
		this.mAcsRmvConfirm = SceneHeroSpirit.ACCERMV.REMOVE;
		List<DataManager.RecoveryAccessoryParam> list = new List<DataManager.RecoveryAccessoryParam>();
		foreach (KeyValuePair<int, List<int>> keyValuePair in this.mAcsRmvLst)
		{
			foreach (int num in keyValuePair.Value)
			{
				list.Add(new DataManager.RecoveryAccessoryParam(keyValuePair.Key, num, this.mHeroList[keyValuePair.Key].data.userData.equipAccessory[num]));
			}
		}
		DataManager.RequestRecoveryAccessoryList(list, this.mAcsRmvStone);
	}

	private void sortPvp()
	{
		foreach (NGUIToggle ngguiToggle in this.mTglFilterPvp)
		{
			string name = ngguiToggle.gameObject.name;
			// The toggle's object name from index 11 onward must name a FILTER_PVP member, or
			// Enum.Parse throws. The toggle is on when PvpFilter holds that member's mask bits.
			SceneHeroSpirit.FILTER_PVP value = (SceneHeroSpirit.FILTER_PVP)((int)Enum.Parse(typeof(SceneHeroSpirit.FILTER_PVP), name.Substring(11)));
			ngguiToggle.set((DataManager.PvpFilter & this.filterMaskPvp(value)) != 0);
		}
		this.mPvpSort = new List<long>();
		// Every card object is parked under mCardStock. Only entries with both user and data enter
		// mPvpSort.
		foreach (SceneHeroSpirit.pvpInfo pvpInfo in this.mPvpList.Values)
		{
			if (pvpInfo.obj != null)
			{
				pvpInfo.obj.SetParent(this.mCardStock, false);
			}
			if (pvpInfo.user != null && !(pvpInfo.data == null))
			{
				this.mPvpSort.Add(pvpInfo.user.dbid);
			}
		}
		// Key selection: 0 is rarity, 1 is arts level, 2 is own count, and any other value sorts
		// by dbid.
		int num = DataManager.PvpSort % 100;
		if (num == 0)
		{
			this.mPvpSort.Sort(new Comparison<long>(this.sortPvpRare));
		}
		else if (num == 1)
		{
			this.mPvpSort.Sort(new Comparison<long>(this.sortPvpArtlv));
		}
		else if (num == 2)
		{
			this.mPvpSort.Sort(new Comparison<long>(this.sortPvpMikonum));
		}
		else
		{
			this.mPvpSort.Sort(new Comparison<long>(this.sortPvpId));
		}
		List<long> list = new List<long>();
		// The deck's equipped card, when sortable, is listed first and skipped in the loop so it
		// appears once.
		long userPvpMediumDbid = this.mDeckPvp[DataManager.CurrentDeckPvp].userPvpMediumDbid;
		if (this.mPvpSort.Contains(userPvpMediumDbid))
		{
			list.Add(userPvpMediumDbid);
		}
		// In the material modes the base card is excluded; in PVPTAKEBASE the first chosen
		// material is excluded instead. Otherwise num2 is 0.
		long num2 = (this.mMode == SceneHeroSpirit.MODE.PVPLVUPMAT || this.mMode == SceneHeroSpirit.MODE.PVPTAKEMAT || this.mMode == SceneHeroSpirit.MODE.PVPPWRUPMAT) ? this.mPvpBaseNo : 0L;
		if (this.mMode == SceneHeroSpirit.MODE.PVPTAKEBASE && this.mPvpMatNo.Count > 0)
		{
			num2 = this.mPvpMatNo[0];
		}
		SceneHeroSpirit.pvpInfo pvpInfo2 = this.mPvpList[this.mPvpBaseNo];
		foreach (long num3 in this.mPvpSort)
		{
			if (num3 != num2 && num3 != userPvpMediumDbid)
			{
				SceneHeroSpirit.pvpInfo pvpInfo3 = this.mPvpList[num3];
				if (this.chkFilterPvp(pvpInfo3.filter, SceneHeroSpirit.filterPvpRar))
				{
					if (this.chkFilterPvp(pvpInfo3.filter, SceneHeroSpirit.filterPvpMiko))
					{
						if (this.chkFilterPvp(pvpInfo3.filter, SceneHeroSpirit.filterPvpBeast))
						{
							// In PVPPWRUPMAT a card qualifies only if the base has data and either
							// shares its soul arts action object name or is almighty.
							if (this.mMode != SceneHeroSpirit.MODE.PVPPWRUPMAT || !(pvpInfo2.data == null) && (pvpInfo2.data.pvpSoulArts.actionObjectName == pvpInfo3.data.pvpSoulArts.actionObjectName || pvpInfo3.data.IsAlmightySoulArts()))
							{
								list.Add(num3);
							}
						}
					}
				}
			}
		}
		// Shows the number of visible cards over the number of sortable cards.
		this.mLblPvpNum.text = list.Count.ToString() + "/" + this.mPvpSort.Count.ToString();
		foreach (Transform t in this.mPvpRowObj)
		{
			ProjectUtil.destroyObj(t.gameObject);
		}
		this.mPvpRowList = new List<long>(list);
		this.mPvpRowObj = new List<Transform>();
		float y = this.mBarPvp.GetComponent<BoxCollider>().size.y;
		float num4 = 0f;
		// Six cards per row, rounded up: 13 cards give (13+5)/6 = 3 rows, and 0 cards give no rows
		// and a scroll size of 0.
		int num5 = (this.mPvpRowList.Count + 5) / 6;
		for (int i = 0; i < num5; i++)
		{
			Transform transform = UnityEngine.Object.Instantiate(this.mBarPvp).transform;
			transform.localPosition = new Vector3(0f, num4, 0f);
			transform.SetParent(this.mCardStock, false);
			num4 -= y;
			this.mPvpRowObj.Add(transform);
		}
		HsScroll component = this.mScrPvpSel.GetComponent<HsScroll>();
		component.setSize(-num4);
		component.resetScroll(0f);
		// Both PvP scroll views get the same content height.
		component = this.mScrPvpLvup.GetComponent<HsScroll>();
		component.setSize(-num4);
		component.resetScroll(0f);
	}

	private int sortPvpId(long a, long b)
	{
		return this.sortPvpCommon(a.CompareTo(b), a, b);
	}

	private int sortPvpRare(long a, long b)
	{
		return this.sortPvpCommon(this.mPvpList[a].data.rarelity.CompareTo(this.mPvpList[b].data.rarelity), a, b);
	}

	private int sortPvpArtlv(long a, long b)
	{
		return this.sortPvpCommon(this.mPvpList[a].user.soulArtsLevel.CompareTo(this.mPvpList[b].user.soulArtsLevel), a, b);
	}

	private int sortPvpMikonum(long a, long b)
	{
		return this.sortPvpCommon(this.mPvpList[a].own.CompareTo(this.mPvpList[b].own), a, b);
	}

	/// <summary>
	/// A nonzero primary result r is negated when PvpSort / 100 is 0. So PvpSort 0 puts high rarity
	/// first, and 100 puts low rarity first. On a tie, the order is rarity descending, then arts
	/// level descending, then ability count descending (a null list counts as 0), then dbid
	/// ascending. This tiebreak ignores the direction digit.
	/// </summary>
	private int sortPvpCommon(int r, long a, long b)
	{
		if (r == 0)
		{
			SceneHeroSpirit.pvpInfo pvpInfo = this.mPvpList[a];
			SceneHeroSpirit.pvpInfo pvpInfo2 = this.mPvpList[b];
			if ((r = pvpInfo2.data.rarelity.CompareTo(pvpInfo.data.rarelity)) == 0 && (r = pvpInfo2.user.soulArtsLevel.CompareTo(pvpInfo.user.soulArtsLevel)) == 0)
			{
				int num = (pvpInfo.user.abilityList != null) ? pvpInfo.user.abilityList.Length : 0;
				int num2 = (pvpInfo2.user.abilityList != null) ? pvpInfo2.user.abilityList.Length : 0;
				if ((r = num2.CompareTo(num)) == 0)
				{
					r = a.CompareTo(b);
				}
			}
		}
		else if (DataManager.PvpSort / 100 == 0)
		{
			r = -r;
		}
		return r;
	}

	/// <summary>
	/// Rebuilds the material rows from a copy of mPvpMatNo, five per row rounded up; for example, 7
	/// materials give 2 rows. Each row's click goes to ClickPvpMatSel, and both power-up scroll
	/// views get the same height.
	/// </summary>
	private void setPvpMat()
	{
		foreach (Transform t in this.mPvpMatObj)
		{
			ProjectUtil.destroyObj(t.gameObject);
		}
		this.mPvpMatList = new List<long>(this.mPvpMatNo);
		this.mPvpMatObj = new List<Transform>();
		float y = this.mBarPvpMat.GetComponent<BoxCollider>().size.y;
		float num = 0f;
		int num2 = (this.mPvpMatList.Count + 4) / 5;
		for (int i = 0; i < num2; i++)
		{
			Transform transform = UnityEngine.Object.Instantiate(this.mBarPvpMat).transform;
			transform.localPosition = new Vector3(0f, num, 0f);
			transform.SetParent(this.mCardStock, false);
			transform.GetComponent<NGUIOnClick>().add(new NGUIOnClick.Callback(this.ClickPvpMatSel));
			num -= y;
			this.mPvpMatObj.Add(transform);
		}
		HsScroll component = this.mScrPwrupPvpLvup.GetComponent<HsScroll>();
		component.setSize(-num);
		component.resetScroll(0f);
		component = this.mScrPwrupPvpPwrup.GetComponent<HsScroll>();
		component.setSize(-num);
		component.resetScroll(0f);
	}
}
