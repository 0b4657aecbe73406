/*
 * Routes taps and long presses on hero and miko list cards, deck slots, leader members and PvP
 * medium cards to state changes on the scene, with nearly every handler first passing the btnOK1
 * gate and many also btnOK2. Tapping a deck slot moves a base mode (PARTY, RELICS, MULTI, TOWER,
 * PVPPARTY) into its matching change mode, and tapping a card there records it in mChgCard and
 * returns to the base mode. Info taps and long presses fill a parameter object kept in a field and
 * open SceneHeroInfo or SceneMikoInfo through SceneManager. PvP card taps drive level-up, take,
 * power-up and sale selection, editing working copies in mPvpBaseTmp and mPvpMatTmp and refreshing
 * panels through setPvpInfoSub, setPvpLvupInfo and setPvpPwrupInfo.
 */
using System.Collections.Generic;
using UnityEngine;

public partial class SceneHeroSpirit : AbstractScene {
	/// <summary>
	/// Ignores the tap while a card change is still pending in mChgCard or a guild hero pick is
	/// pending in SceneGuild.mChgHero; otherwise the tapped object's name is the numeric key into
	/// mHeroList or mMikoList, and int.Parse throws on a non-numeric name.
	/// </summary>
	private void ClickCard(GameObject obj)
	{
		if (!this.btnOK1())
		{
			return;
		}
		if (this.mChgCard > 0)
		{
			return;
		}
		if (SceneGuild.mChgHero >= 0)
		{
			return;
		}
		int num = int.Parse(obj.name);
		if (this.mMode == SceneHeroSpirit.MODE.PARTYCHG)
		{
			// A change mode only accepts a card whose touch flag is set and only after a deck slot
			// was chosen, that is, mChgDeckSingle above zero.
			if (this.mChgDeckSingle > 0 && this.mHeroList[num].touch)
			{
				this.mChgCard = num;
				this.mMode = SceneHeroSpirit.MODE.PARTY;
				SoundManager.Play("srb_se_click", false, null, false);
			}
		}
		else if (this.mMode == SceneHeroSpirit.MODE.RELICSCHG)
		{
			if (this.mChgDeckRelics > 0 && this.mHeroList[num].touch)
			{
				this.mChgCard = num;
				this.mMode = SceneHeroSpirit.MODE.RELICS;
				SoundManager.Play("srb_se_click", false, null, false);
			}
		}
		else if (this.mMode == SceneHeroSpirit.MODE.MIKOCHG)
		{
			// Multi deck slots 3 and 4 are the miko slots (ClickCardDeck sends idx above 2 here),
			// so the pick comes from mMikoList and the mode goes back to MULTI.
			if (this.mChgDeckMulti > 2 && this.mMikoList[num].touch)
			{
				this.mChgCard = num;
				this.mMode = SceneHeroSpirit.MODE.MULTI;
				SoundManager.Play("srb_se_click", false, null, false);
			}
		}
		else if (this.mMode == SceneHeroSpirit.MODE.MULTICHG)
		{
			// Slots 1 and 2 of the multi deck take heroes and also return to MULTI.
			if (this.mChgDeckMulti > 0 && this.mHeroList[num].touch)
			{
				this.mChgCard = num;
				this.mMode = SceneHeroSpirit.MODE.MULTI;
				SoundManager.Play("srb_se_click", false, null, false);
			}
		}
		else if (this.mMode == SceneHeroSpirit.MODE.ACCESSORY && this.mAcsRmv)
		{
			// Selection only changes while no removal confirmation is showing.
			if (this.mAcsRmvConfirm == SceneHeroSpirit.ACCERMV.NONE)
			{
				// Tapping a card that is already listed deselects all of its slots at once.
				if (this.mAcsRmvLst.ContainsKey(num))
				{
					this.mAcsRmvLst.Remove(num);
				}
				else
				{
					List<int> list = new List<int>();
					// Collects slot indexes whose acscst value is zero or above, and with
					// mAcsRmvFilter set only those equal to zero; for acscst [0, -1, 3] that gives
					// [0, 2] unfiltered and [0] filtered.
					for (int i = 0; i < this.mHeroList[num].acscst.Count; i++)
					{
						if (this.mHeroList[num].acscst[i] >= 0)
						{
							if (!this.mAcsRmvFilter || this.mHeroList[num].acscst[i] == 0)
							{
								list.Add(i);
							}
						}
					}
					// A card with no eligible slot is not added, so the tap only plays the sound.
					if (list.Count > 0)
					{
						this.mAcsRmvLst.Add(num, list);
					}
				}
				SoundManager.Play("srb_se_click", false, null, false);
			}
		}
		else if (this.mMode == SceneHeroSpirit.MODE.LIST || this.mMode == SceneHeroSpirit.MODE.GROWTH || this.mMode == SceneHeroSpirit.MODE.ACCESSORY || this.mMode == SceneHeroSpirit.MODE.MIKO || this.mMode == SceneHeroSpirit.MODE.COLCHG)
		{
			// ACCESSORY reaches this branch only when mAcsRmv is false, since the removal branch
			// above catches it first; the mode flags tell the info scene which extra view to open.
			this.ClickCardInfo(obj, this.mMode == SceneHeroSpirit.MODE.GROWTH, this.mMode == SceneHeroSpirit.MODE.ACCESSORY, this.mMode == SceneHeroSpirit.MODE.COLCHG);
			SoundManager.Play("srb_se_click", false, null, false);
		}
		else if (this.mMode == SceneHeroSpirit.MODE.GUILD)
		{
			// Writing the static SceneGuild.mChgHero also blocks further card taps through the
			// check at the top of this method.
			if (this.mHeroList[num].touch)
			{
				SceneGuild.mChgHero = num;
				SoundManager.Play("srb_se_click", false, null, false);
			}
		}
		else if (this.mMode == SceneHeroSpirit.MODE.TOWERCHG)
		{
			if (this.mChgDeckTower > 0 && this.mHeroList[num].touch)
			{
				this.mChgCard = num;
				this.mMode = SceneHeroSpirit.MODE.TOWER;
				SoundManager.Play("srb_se_click", false, null, false);
			}
		}
		else if (this.mMode == SceneHeroSpirit.MODE.PVPCHG && (this.mChgDeckPvp > 0 && this.mHeroList[num].touch))
		{
			this.mChgCard = num;
			this.mMode = SceneHeroSpirit.MODE.PVPPARTY;
			SoundManager.Play("srb_se_click", false, null, false);
		}
		// Any tap that passes the early returns closes the sort and filter panels, even when no
		// mode branch acted.
		this.mSort = false;
		this.mFilterOpt = false;
	}

	private void ClickCardLong(GameObject obj)
	{
		if (!this.btnOK1())
		{
			return;
		}
		// Long presses are ignored in deck views, TOP, TOP2 and every mode declared after
		// TOWERCHG; the last test depends on the enum's declaration order, so a mode inserted
		// after TOWERCHG is excluded automatically.
		if (this.mChgCard > 0 || this.mMode == SceneHeroSpirit.MODE.PARTY || this.mMode == SceneHeroSpirit.MODE.RELICS || this.mMode == SceneHeroSpirit.MODE.MULTI || this.mMode == SceneHeroSpirit.MODE.TOWER || this.mMode == SceneHeroSpirit.MODE.TOP || this.mMode == SceneHeroSpirit.MODE.TOP2 || this.mMode == SceneHeroSpirit.MODE.PVPPARTY || this.mMode > SceneHeroSpirit.MODE.TOWERCHG)
		{
			return;
		}
		// Info screens stay locked until the tutorial has reached step TD_1stChapter.
		if (DataManager.GetUserData().TutorialNo < UserData.TutorialData.TD_1stChapter)
		{
			return;
		}
		// All flags false, so the hero info opens in its plain form whatever the current mode.
		this.ClickCardInfo(obj, false, false, false);
		SoundManager.Play("srb_se_click", false, null, false);
	}

	/// <summary>
	/// Takes the 1-based slot number from the ClickCardDeck1 to ClickCardDeck5 wrappers and
	/// switches the base mode into its change mode, setting the sort and status flags and clearing
	/// mInfoNo.
	/// </summary>
	private void ClickCardDeck(int idx, GameObject obj)
	{
		if (!this.btnOK1())
		{
			return;
		}
		if (!this.btnOK2())
		{
			return;
		}
		if (this.mMode == SceneHeroSpirit.MODE.MULTI)
		{
			// MULTI accepts only slots 1 to 4; a tap on slot 5 changes no mode but still closes
			// the sort and filter panels below.
			if (idx <= 4)
			{
				this.mChgDeckMulti = idx;
				if (this.mChgDeckMulti > 2)
				{
					// Slots 3 and 4 set the miko sort and status flags, while slots 1 and 2 set
					// the hero ones.
					this.mMode = SceneHeroSpirit.MODE.MIKOCHG;
					this.mSortMiko = true;
					this.mStatMiko = true;
					this.mInfoNo = 0;
				}
				else
				{
					this.mMode = SceneHeroSpirit.MODE.MULTICHG;
					this.mSortHero = true;
					this.mStatHero = true;
					this.mInfoNo = 0;
				}
				SoundManager.Play("srb_se_click", false, null, false);
			}
		}
		else if (this.mMode == SceneHeroSpirit.MODE.PARTY)
		{
			this.mChgDeckSingle = idx;
			this.mMode = SceneHeroSpirit.MODE.PARTYCHG;
			this.mSortHero = true;
			this.mStatHero = true;
			this.mInfoNo = 0;
			SoundManager.Play("srb_se_click", false, null, false);
		}
		else if (this.mMode == SceneHeroSpirit.MODE.RELICS)
		{
			this.mChgDeckRelics = idx;
			this.mMode = SceneHeroSpirit.MODE.RELICSCHG;
			this.mSortHero = true;
			this.mStatHero = true;
			this.mInfoNo = 0;
			SoundManager.Play("srb_se_click", false, null, false);
		}
		else if (this.mMode == SceneHeroSpirit.MODE.TOWER)
		{
			this.mChgDeckTower = idx;
			this.mMode = SceneHeroSpirit.MODE.TOWERCHG;
			this.mSortHero = true;
			this.mStatHero = true;
			this.mInfoNo = 0;
			SoundManager.Play("srb_se_click", false, null, false);
		}
		else if (this.mMode == SceneHeroSpirit.MODE.PVPPARTY)
		{
			this.mChgDeckPvp = idx;
			this.mMode = SceneHeroSpirit.MODE.PVPCHG;
			this.mSortHero = true;
			this.mStatHero = true;
			this.mInfoNo = 0;
			SoundManager.Play("srb_se_click", false, null, false);
		}
		this.mSort = false;
		this.mFilterOpt = false;
	}

	private void ClickCardDeck1(GameObject obj)
	{
		// Each wrapper binds one deck slot button to its fixed slot number.
		this.ClickCardDeck(1, obj);
	}

	private void ClickCardDeck2(GameObject obj)
	{
		this.ClickCardDeck(2, obj);
	}

	private void ClickCardDeck3(GameObject obj)
	{
		this.ClickCardDeck(3, obj);
	}

	private void ClickCardDeck4(GameObject obj)
	{
		this.ClickCardDeck(4, obj);
	}

	private void ClickCardDeck5(GameObject obj)
	{
		this.ClickCardDeck(5, obj);
	}

	private void ClickCardDeckLong(GameObject obj)
	{
		// Unlike ClickCardLong there is no mode check, so a long press on a deck slot opens plain
		// info in any mode once the tutorial step is reached.
		if (!this.btnOK1())
		{
			return;
		}
		if (!this.btnOK2())
		{
			return;
		}
		if (DataManager.GetUserData().TutorialNo < UserData.TutorialData.TD_1stChapter)
		{
			return;
		}
		this.ClickCardInfo(obj, false, false, false);
		SoundManager.Play("srb_se_click", false, null, false);
	}

	private void ClickCardInfo(GameObject obj, bool growth, bool accessory, bool colchg)
	{
		// Keeps the parsed number in mInfoNo. Names from 2000 to 2999 are mMikoList keys and open
		// miko info, e.g. "2005"; other positive names such as "17" are mHeroList keys; zero or
		// below opens nothing.
		this.mInfoNo = int.Parse(obj.name);
		if (this.mInfoNo >= 2000 && this.mInfoNo < 3000)
		{
			this.mMikoInfoParam = new SceneMikoInfoParam();
			this.mMikoInfoParam.userData = this.mMikoList[this.mInfoNo].user;
			this.mMikoInfoParam.infoData = this.mMikoList[this.mInfoNo].data;
			this.mMikoInfoParam.isView = false;
			this.mMikoInfoParam.retmode = SceneMikoInfoParam.RETMODE.NONE;
			SceneManager.GetInstance().ActiveScene(typeof(SceneMikoInfo), this.mMikoInfoParam);
		}
		else if (this.mInfoNo > 0)
		{
			this.mHeroInfoParam = new SceneHeroInfoParam();
			this.mHeroInfoParam.infoData = this.mHeroList[this.mInfoNo].data;
			this.mHeroInfoParam.isView = false;
			// The growth, accessory and color change flags pass straight through to the hero info
			// parameters.
			this.mHeroInfoParam.isWakeup = growth;
			this.mHeroInfoParam.isAccessory = accessory;
			this.mHeroInfoParam.isColchg = colchg;
			SceneManager.GetInstance().ActiveScene(typeof(SceneHeroInfo), this.mHeroInfoParam);
		}
		this.mSort = false;
		this.mFilterOpt = false;
	}

	private void ClickLeaderMember(GameObject obj)
	{
		if (!this.btnOK1())
		{
			return;
		}
		// Uses only the last character of the name, minus one, as a 0-based leader index, so
		// "Member3" gives 2; the sound plays only when the index changes.
		int num = int.Parse(obj.name.Substring(obj.name.Length - 1)) - 1;
		if (this.mChgLeader != num)
		{
			this.mChgLeader = num;
			SoundManager.Play("srb_se_click", false, null, false);
		}
	}

	private void ClickPvpMikoDeck(GameObject obj)
	{
		if (!this.btnOK1())
		{
			return;
		}
		if (!this.btnOK2())
		{
			return;
		}
		// Enters medium selection for the active PvP deck and stores the deck's current medium
		// dbid in mChgPvp.
		this.mMode = SceneHeroSpirit.MODE.PVPMIKOCHG;
		this.clearFlag();
		this.mSortPvp = true;
		this.mChgPvp = this.mDeckPvp[DataManager.CurrentDeckPvp].userPvpMediumDbid;
		SoundManager.Play("srb_se_click", false, null, false);
	}

	private void ClickPvpMikoDeckLong(GameObject obj)
	{
		if (!this.btnOK1())
		{
			return;
		}
		if (!this.btnOK2())
		{
			return;
		}
		// Only in PVPPARTY does a long press show the active deck's medium, view only, and only
		// when both its user and master data exist.
		if (this.mMode == SceneHeroSpirit.MODE.PVPPARTY)
		{
			long userPvpMediumDbid = this.mDeckPvp[DataManager.CurrentDeckPvp].userPvpMediumDbid;
			if (this.mPvpList[userPvpMediumDbid].user == null || this.mPvpList[userPvpMediumDbid].data == null)
			{
				return;
			}
			this.mMikoInfoParam = new SceneMikoInfoParam();
			this.mMikoInfoParam.pvpData = this.mPvpList[userPvpMediumDbid].user;
			this.mMikoInfoParam.isView = true;
			this.mMikoInfoParam.retmode = SceneMikoInfoParam.RETMODE.NONE;
			SceneManager.GetInstance().ActiveScene(typeof(SceneMikoInfo), this.mMikoInfoParam);
		}
	}

	private void setPvpInfoSub(long l, Transform tmp)
	{
		// Fills ArtSlot1, ArtSlot2 and so on under tmp for each of the medium's art count entries,
		// then hides every higher numbered slot.
		UserPvpMediumData user = this.mPvpList[l].user;
		int num = 0;
		while (this.mPvpList[l].art > num)
		{
			// A missing or short abilityList yields a default entry with id 0, which is drawn as
			// an empty slot.
			UserPvpMediumData.AbilityData abilityData = (user.abilityList == null || user.abilityList.Length <= num) ? default(UserPvpMediumData.AbilityData) : user.abilityList[num];
			// The counter rises before the lookup, so slot names are 1-based; with art 2, ArtSlot1
			// and ArtSlot2 are filled and the loop below starts hiding at ArtSlot3.
			num++;
			Transform transform = ProjectUtil.findObj(tmp, "ArtSlot" + num);
			if (transform == null)
			{
				break;
			}
			transform.gameObject.SetActive(true);
			ItemPvpAbility itemPvpAbility = (abilityData.id <= 0) ? null : (ItemUtil.GetItemModel(abilityData.id) as ItemPvpAbility);
			UISprite componentFromObj = ProjectUtil.GetComponentFromObj<UISprite>(this.mScnPvpCardInfo, "Art");
			// Filled slots borrow their sprite and label colors from the Art sprite and its
			// txt_art_name label in mScnPvpCardInfo; empty slots get fixed white and grey values.
			transform.GetComponent<UISprite>().color = ((abilityData.id <= 0) ? ProjectUtil.GetColorFromInt(255, 255, 255, 255) : componentFromObj.color);
			ProjectUtil.GetComponentFromObj<UISprite>(transform, "icon_srot").spriteName = ((abilityData.id <= 0) ? "art_non" : "art_act");
			UILabel componentFromObj2 = ProjectUtil.GetComponentFromObj<UILabel>(transform, "txt_name");
			if (abilityData.id > 0)
			{
				UILabel componentFromObj3 = ProjectUtil.GetComponentFromObj<UILabel>(componentFromObj.transform, "txt_art_name");
				// An id with no item model shows the raw id in angle brackets.
				componentFromObj2.text = ((itemPvpAbility != null) ? itemPvpAbility.GetItemName() : ("<" + abilityData.id + ">"));
				componentFromObj2.gradientBottom = componentFromObj3.gradientBottom;
				componentFromObj2.gradientTop = componentFromObj3.gradientTop;
				componentFromObj2.color = componentFromObj3.color;
			}
			else
			{
				componentFromObj2.text = "設定なし";
				componentFromObj2.gradientBottom = ProjectUtil.GetColorFromInt(161, 161, 161, 255);
				componentFromObj2.gradientTop = ProjectUtil.GetColorFromInt(255, 255, 255, 255);
				componentFromObj2.color = ProjectUtil.GetColorFromInt(255, 255, 255, 255);
			}
			// The level is padded to width 2.
			ProjectUtil.GetComponentFromObj<UILabel>(transform, "num_lv").text = ((abilityData.id <= 0) ? string.Empty : ("Lv." + abilityData.level.ToString().PadLeft(2)));
			// The skill object is fetched only to read its AbilityParameter components for the
			// description text.
			GameObject gameObject = (!(itemPvpAbility == null)) ? CharBattleUtil.GetSkill(itemPvpAbility.ability.actionObjectName) : null;
			AbilityParameter[] abilprm = (!(gameObject == null)) ? gameObject.GetComponents<AbilityParameter>() : null;
			ProjectUtil.GetComponentFromObj<UILabel>(transform, "info").text = ((itemPvpAbility != null) ? SceneHeroInfo.abilitySklMsg(itemPvpAbility.GetItemInfo(), abilprm, abilityData.level, null) : string.Empty);
			if (gameObject != null)
			{
				// The fetched skill object is destroyed once its parameters have been read.
				UnityEngine.Object.Destroy(gameObject);
			}
		}
		// Hides the remaining ArtSlot objects until a name is not found.
		while (true)
		{
			num++;
			Transform transform2 = ProjectUtil.findObj(tmp, "ArtSlot" + num);
			if (transform2 == null)
			{
				break;
			}
			transform2.gameObject.SetActive(false);
		}
	}

	private void setPvpInfo(long l)
	{
		this.setPvpInfoSub(l, this.mScnPvpInfo.transform);
	}

	private void setPvpLvupInfo(long l)
	{
		// Draws the ability panel for l, then previews the level after feeding the selected
		// materials.
		this.setPvpInfoSub(l, ProjectUtil.findObj(this.mScnPvpLvup.transform, "mini_info"));
		int num = 0;
		// Each material with both user and master data adds its rarity's expByAbRf; entries
		// missing either add nothing.
		foreach (long current in this.mPvpMatTmp)
		{
			SceneHeroSpirit.pvpInfo pvpInfo = this.mPvpList[current];
			if (pvpInfo.user != null)
			{
				if (!(pvpInfo.data == null))
				{
					MstPvpMediumRarity pvpMediumRarity = DataManager.GetPvpMediumManager().GetPvpMediumRarity(pvpInfo.data.rarelity);
					num += pvpMediumRarity.expByAbRf;
				}
			}
		}
		Dictionary<int, UserLevelData.UserLevel> userLevelTable = DataManager.GetUserLevelTable();
		Transform transform = ProjectUtil.findObj(this.mScnPvpLvup.transform, "ExpGage");
		// Current experience and level are read back from the ExpGage label texts and count as
		// zero when no base or slot is set.
		int num2 = (this.mPvpBaseNo <= 0L || this.mPvpLvupSlot <= 0) ? 0 : int.Parse(transform.GetComponent<UILabel>().text);
		int userLv = (this.mPvpBaseNo <= 0L || this.mPvpLvupSlot <= 0) ? 0 : int.Parse(ProjectUtil.GetComponentFromObj<UILabel>(transform, "num_lv").text);
		int num3 = userLevelTable.ContainsKey(userLv + 1) ? userLevelTable[userLv + 1].pvpMediumAbilityExp : 0;
		int num4 = num2;
		if (num4 > num3)
		{
			num4 = num3;
		}
		// Fill of the main gauge before feeding; a level with no next entry counts as full.
		float num5 = (num3 <= 0) ? 1f : ((float)num4 / (float)num3);
		int num6 = num + num2;
		// Spends the total against each next level's requirement. Example: level 2 with 30 exp,
		// needs 100 then 150 then 200, materials 250: 280 becomes level 3 with 180, then level 4
		// with 30, and stops; next shows 170, the under gauge 0.15, the main gauge 0.
		while ((num3 = (userLevelTable.ContainsKey(userLv + 1) ? userLevelTable[userLv + 1].pvpMediumAbilityExp : 0)) > 0 && num6 >= num3)
		{
			userLv++;
			num6 -= num3;
			num5 = 0f;
		}
		num4 = num6;
		if (num4 > num3)
		{
			num4 = num3;
		}
		ProjectUtil.GetComponentFromObj<UILabel>(transform, "num_lv_after").text = userLv.ToString();
		ProjectUtil.GetComponentFromObj<UILabel>(transform, "num_plus").text = "+" + num;
		// num_next drops to zero or below only when the table has no entry after the preview
		// level, which ClickPvpCard reads to refuse further materials.
		ProjectUtil.GetComponentFromObj<UILabel>(transform, "num_next").text = (num3 - num4).ToString();
		// The preview gauge stays empty when no material experience is selected.
		float fillAmount = (num <= 0) ? 0f : ((num3 <= 0) ? 1f : ((float)num4 / (float)num3));
		ProjectUtil.GetComponentFromObj<UISprite>(transform, "img_expgage_under").fillAmount = fillAmount;
		ProjectUtil.GetComponentFromObj<UISprite>(transform, "img_expgage").fillAmount = num5;
	}

	private void setPvpPwrupInfo()
	{
		// Shows the soul arts of mPvpBaseTmp; without soul arts data or user data the name shows
		// "--" and the level is -1, drawn blank.
		CharBaseData.SoulArtsData soulArtsData = (!(this.mPvpList[this.mPvpBaseTmp].data == null)) ? this.mPvpList[this.mPvpBaseTmp].data.pvpSoulArts : null;
		int num = (soulArtsData == null || this.mPvpList[this.mPvpBaseTmp].user == null) ? -1 : this.mPvpList[this.mPvpBaseTmp].user.soulArtsLevel;
		Transform transform = ProjectUtil.findObj(this.mScnPvpInfoSoul.transform, "MikoArtSlot");
		ProjectUtil.GetComponentFromObj<UILabel>(transform, "txt_name").text = ((soulArtsData == null) ? "--" : soulArtsData.actionName);
		ProjectUtil.GetComponentFromObj<UILabel>(transform, "num_lv").text = ((num >= 0) ? num.ToString() : string.Empty);
		GameObject gameObject = (soulArtsData == null) ? null : CharBattleUtil.GetSkill(soulArtsData.actionObjectName);
		SoulArtsParameter[] soularts = (!(gameObject == null)) ? gameObject.GetComponents<SoulArtsParameter>() : null;
		ProjectUtil.GetComponentFromObj<UILabel>(transform, "info").text = ((soulArtsData == null) ? string.Empty : SceneHeroInfo.soulartsSklMsg(soulArtsData.actionText, soularts, num, false, null));
	}

	private void ClickPvpCard(GameObject obj)
	{
		if (!this.btnOK1())
		{
			return;
		}
		if (!this.btnOK2())
		{
			return;
		}
		// The object name is the medium dbid; mediums missing user or master data, or with a
		// non-zero disable value, ignore taps.
		long dbid = long.Parse(obj.name);
		if (this.mPvpList[dbid].user == null || this.mPvpList[dbid].data == null || this.mPvpList[dbid].disable != 0)
		{
			return;
		}
		if (this.mMode == SceneHeroSpirit.MODE.PVPMIKOCHG)
		{
			this.mMode = SceneHeroSpirit.MODE.PVPPARTY;
			// The chosen medium is written into the active PvP deck and saved through DataManager
			// at once.
			this.mDeckPvp[DataManager.CurrentDeckPvp].userPvpMediumDbid = dbid;
			DataManager.SetUserDeckPvp(this.mDeckPvp);
			SoundManager.Play("srb_se_click", false, null, false);
		}
		else if (this.mMode == SceneHeroSpirit.MODE.PVPLVUP)
		{
			// From the level-up overview, tapping the base opens base selection, and tapping a
			// committed material opens material selection only when mPvpLvupSlot is positive.
			if (this.mPvpBaseNo > 0L && this.mPvpBaseNo == dbid)
			{
				this.mMode = SceneHeroSpirit.MODE.PVPLVUPBASE;
				this.mSortPvp = true;
				this.mPvpBaseTmp = this.mPvpBaseNo;
				this.setPvpInfo(this.mPvpBaseTmp);
				// Edits go to this copy, so mPvpMatNo stays unchanged while selecting.
				this.mPvpMatTmp = new List<long>(this.mPvpMatNo);
				this.setPvpLvupInfo(0L);
				SoundManager.Play("srb_se_click", false, null, false);
			}
			else if (this.mPvpBaseNo > 0L && this.mPvpLvupSlot > 0 && this.mPvpMatNo.Contains(dbid))
			{
				this.mMode = SceneHeroSpirit.MODE.PVPLVUPMAT;
				this.mSortPvp = true;
				this.mPvpMatTmp = new List<long>(this.mPvpMatNo);
				this.setPvpLvupInfo(0L);
				SoundManager.Play("srb_se_click", false, null, false);
			}
		}
		else if (this.mMode == SceneHeroSpirit.MODE.PVPLVUPBASE)
		{
			// Re-tapping the current base does nothing; another card replaces the working base and
			// redraws its panel.
			if (this.mPvpBaseTmp != dbid)
			{
				this.mPvpBaseTmp = dbid;
				this.setPvpInfo(dbid);
				SoundManager.Play("srb_se_click", false, null, false);
			}
		}
		else if (this.mMode == SceneHeroSpirit.MODE.PVPLVUPMAT)
		{
			// Locked mediums cannot be used as material.
			if (this.mPvpList[dbid].user.lockFlag)
			{
				return;
			}
			if (this.mPvpMatTmp.Contains(dbid))
			{
				this.mPvpMatTmp.Remove(dbid);
			}
			else
			{
				// Adding is refused once the preview shows nothing more to gain, as written by
				// setPvpLvupInfo.
				if (int.Parse(ProjectUtil.GetComponentFromObj<UILabel>(ProjectUtil.findObj(this.mScnPvpLvup.transform, "ExpGage"), "num_next").text) <= 0)
				{
					return;
				}
				this.mPvpMatTmp.Add(dbid);
			}
			this.setPvpLvupInfo(dbid);
			SoundManager.Play("srb_se_click", false, null, false);
		}
		else if (this.mMode == SceneHeroSpirit.MODE.PVPTAKE)
		{
			// The take flow mirrors level-up but has no slot requirement and keeps a single
			// material.
			if (this.mPvpBaseNo > 0L && this.mPvpBaseNo == dbid)
			{
				this.mMode = SceneHeroSpirit.MODE.PVPTAKEBASE;
				this.mSortPvp = true;
				this.mPvpBaseTmp = this.mPvpBaseNo;
				this.setPvpInfo(this.mPvpBaseTmp);
				SoundManager.Play("srb_se_click", false, null, false);
			}
			else if (this.mPvpBaseNo > 0L && this.mPvpMatNo.Contains(dbid))
			{
				this.mMode = SceneHeroSpirit.MODE.PVPTAKEMAT;
				this.mSortPvp = true;
				this.mPvpMatTmp = new List<long>(this.mPvpMatNo);
				// Shows the first material, or 0 when the list is empty.
				this.setPvpInfo((this.mPvpMatTmp.Count <= 0) ? 0L : this.mPvpMatTmp[0]);
				SoundManager.Play("srb_se_click", false, null, false);
			}
		}
		else if (this.mMode == SceneHeroSpirit.MODE.PVPTAKEBASE)
		{
			if (this.mPvpBaseTmp != dbid)
			{
				this.mPvpBaseTmp = dbid;
				this.setPvpInfo(dbid);
				SoundManager.Play("srb_se_click", false, null, false);
			}
		}
		else if (this.mMode == SceneHeroSpirit.MODE.PVPTAKEMAT)
		{
			if (this.mPvpList[dbid].user.lockFlag)
			{
				return;
			}
			// Only one take material is kept: a new tap replaces index 0 or adds it when empty,
			// and re-tapping it does nothing.
			if (this.mPvpMatTmp.Count <= 0 || this.mPvpMatTmp[0] != dbid)
			{
				if (this.mPvpMatTmp.Count > 0)
				{
					this.mPvpMatTmp[0] = dbid;
				}
				else
				{
					this.mPvpMatTmp.Add(dbid);
				}
				this.setPvpInfo(dbid);
				SoundManager.Play("srb_se_click", false, null, false);
			}
		}
		else if (this.mMode == SceneHeroSpirit.MODE.PVPPWRUP)
		{
			if (this.mPvpBaseNo > 0L && this.mPvpBaseNo == dbid)
			{
				this.mMode = SceneHeroSpirit.MODE.PVPPWRUPBASE;
				this.mSortPvp = true;
				this.mPvpBaseTmp = this.mPvpBaseNo;
				this.setPvpPwrupInfo();
				SoundManager.Play("srb_se_click", false, null, false);
			}
			else if (this.mPvpBaseNo > 0L && this.mPvpMatNo.Contains(dbid))
			{
				this.mMode = SceneHeroSpirit.MODE.PVPPWRUPMAT;
				this.mSortPvp = true;
				this.mPvpMatTmp = new List<long>(this.mPvpMatNo);
				// The base's current soul arts level is written to num_lv_befor, which the
				// material branch reads back as its cap.
				ProjectUtil.GetComponentFromObj<UILabel>(this.mScnPvpPwrup, "num_lv_befor").text = this.mPvpList[this.mPvpBaseNo].user.soulArtsLevel.ToString();
				SoundManager.Play("srb_se_click", false, null, false);
			}
		}
		else if (this.mMode == SceneHeroSpirit.MODE.PVPPWRUPBASE)
		{
			if (this.mPvpBaseTmp != dbid)
			{
				this.mPvpBaseTmp = dbid;
				this.setPvpPwrupInfo();
				SoundManager.Play("srb_se_click", false, null, false);
			}
		}
		else if (this.mMode == SceneHeroSpirit.MODE.PVPPWRUPMAT)
		{
			if (this.mPvpList[dbid].user.lockFlag)
			{
				return;
			}
			if (this.mPvpMatTmp.Contains(dbid))
			{
				this.mPvpMatTmp.Remove(dbid);
			}
			else
			{
				// Each selected material counts as one level: at level 3 with 2 selected and a
				// server maximum of 5, 3 + 2 reaches 5 and the add is refused.
				if (int.Parse(ProjectUtil.GetComponentFromObj<UILabel>(this.mScnPvpPwrup, "num_lv_befor").text) + this.mPvpMatTmp.Count >= DataManager.GetPvpMediumManager().GetPvpServerConfig().maxPvpSoulartsLevel)
				{
					return;
				}
				this.mPvpMatTmp.Add(dbid);
			}
			SoundManager.Play("srb_se_click", false, null, false);
		}
		else if (this.mMode == SceneHeroSpirit.MODE.PVPSALESEL)
		{
			// Sale selection toggles mPvpMatNo directly with no working copy, skipping locked
			// mediums.
			if (this.mPvpList[dbid].user.lockFlag)
			{
				return;
			}
			if (this.mPvpMatNo.Contains(dbid))
			{
				this.mPvpMatNo.Remove(dbid);
			}
			else
			{
				this.mPvpMatNo.Add(dbid);
			}
			SoundManager.Play("srb_se_click", false, null, false);
		}
		else if (this.mMode == SceneHeroSpirit.MODE.PVPSALE)
		{
			// In the sale view a tap opens full, not view-only, medium info.
			this.mMikoInfoParam = new SceneMikoInfoParam();
			this.mMikoInfoParam.pvpData = this.mPvpList[dbid].user;
			this.mMikoInfoParam.isView = false;
			this.mMikoInfoParam.retmode = SceneMikoInfoParam.RETMODE.NONE;
			SceneManager.GetInstance().ActiveScene(typeof(SceneMikoInfo), this.mMikoInfoParam);
		}
	}

	private void ClickPvpCardLong(GameObject obj)
	{
		if (!this.btnOK1())
		{
			return;
		}
		if (!this.btnOK2())
		{
			return;
		}
		// Long presses skip the disable check, so disabled mediums can still be inspected; info is
		// view-only except in PVPSALE.
		long dbid = long.Parse(obj.name);
		if (this.mPvpList[dbid].user == null || this.mPvpList[dbid].data == null)
		{
			return;
		}
		this.mMikoInfoParam = new SceneMikoInfoParam();
		this.mMikoInfoParam.pvpData = this.mPvpList[dbid].user;
		this.mMikoInfoParam.isView = !(this.mMode == SceneHeroSpirit.MODE.PVPSALE);
		this.mMikoInfoParam.retmode = SceneMikoInfoParam.RETMODE.NONE;
		SceneManager.GetInstance().ActiveScene(typeof(SceneMikoInfo), this.mMikoInfoParam);
	}

	private void ClickPvpMatDecide()
	{
		if (!this.btnOK1())
		{
			return;
		}
		if (!this.btnOK2())
		{
			return;
		}
		// The sound plays only when ClickPvpMatDecideSub reports that it acted.
		if (this.ClickPvpMatDecideSub())
		{
			SoundManager.Play("srb_se_click", false, null, false);
		}
	}
}
