//-----------------------------------------------------------------------------
// SceneHeroInfo.cs
//-----------------------------------------------------------------------------
using UnityEngine;
using AEAuth3;

//-----------------------------------------------------------------------------
// SceneHeroInfo
//-----------------------------------------------------------------------------
public partial class SceneHeroInfo:AbstractScene {
	//---------------------------------------------------------------------------
	/// <summary>
	///装備名称を設定する
	/// </summary>
	//---------------------------------------------------------------------------
	private void setAcsSlotName(UILabel lbl, ItemAccessory.Category cat) {
		// Builds the slot caption in two steps: a name chosen from the accessory category, then a
		// fixed suffix appended. A category outside the six listed leaves the name empty, so the
		// label shows only the suffix.
		if(cat == ItemAccessory.Category.AMULET)		lbl.text = "アミュレット";
		else if(cat == ItemAccessory.Category.ARTIFACT)	lbl.text = "アーティファクト";
		else if(cat == ItemAccessory.Category.JEWEL)	lbl.text = "ジュエル";
		else if(cat == ItemAccessory.Category.LEGACY)	lbl.text = "レガシー";
		else if(cat == ItemAccessory.Category.NECKLACE)	lbl.text = "ネックレス";
		else if(cat == ItemAccessory.Category.RING)		lbl.text = "リング";
		else 											lbl.text = string.Empty;
		lbl.text += "装備スロット";
	}

	/**
	 *  調整パラメータソート処理用.
	 */
	//-------------------------------------------------------------------
	private int sortItemPrm(ItemData a, ItemData b) {
		// Comparison delegate for ordering items. Items that are neither PROMOTE nor PROMOTE_EXTRA
		// keep priority 0, so they sort among the promote items whose sortIndex is 0.
		int aPri = 0;
		int bPri = 0;

		// The priority comes from the item model's sortIndex. Each kind has its own model type, so
		// each is cast to its own class.
		if(a.GetKind() == ItemKind.PROMOTE) {
			ItemPromoteParam pi = ItemUtil.GetItemModel(a.itemId) as ItemPromoteParam;
			aPri = pi.sortIndex;
		}
		else if(a.GetKind() == ItemKind.PROMOTE_EXTRA) {
			ItemPromoteParamExtra pi = ItemUtil.GetItemModel(a.itemId) as ItemPromoteParamExtra;
			aPri = pi.sortIndex;
		}

		if(b.GetKind() == ItemKind.PROMOTE) {
			ItemPromoteParam pi = ItemUtil.GetItemModel(b.itemId) as ItemPromoteParam;
			bPri = pi.sortIndex;
		}
		else if(b.GetKind() == ItemKind.PROMOTE_EXTRA) {
			ItemPromoteParamExtra pi = ItemUtil.GetItemModel(b.itemId) as ItemPromoteParamExtra;
			bPri = pi.sortIndex;
		}

		// Ascending by priority. For example, a with sortIndex 3 and b with sortIndex 1 gives 1,
		// so a is placed after b.
		int ret = aPri.CompareTo(bPri);

		// Ties fall back to ascending itemId, so two items with the same sortIndex always come out
		// in a fixed order.
		if(ret == 0)
			ret = a.itemId.CompareTo(b.itemId);

		return ret;
	}

	//-------------------------------------------------------------------------
	/// <summary>
	///転職Lv別情報を設定する
	/// </summary>
	//-------------------------------------------------------------------------
	private void setPromoteInfo() {
		// Fills the normal promotion board. The extra board is hidden first and this one shown,
		// because both sit under All02 and only one is visible at a time; setPromoteInfo2 does the
		// reverse.
		Transform go = ProjectUtil.findObj(this.mHeroInfoRebirth.transform, "All02");
		ProjectUtil.findObj(go, "BoardAll_Extra").gameObject.SetActive(false);
		go = ProjectUtil.findObj(go, "BoardAll");
		go.gameObject.SetActive(true);

		// promoteNum is zero-based here. The page number shows promoteNum + 1, so a hero at
		// promoteNum 0 shows page "1".
		int iLvl = mInfoData.userData.promoteNum;
		ProjectUtil.GetComponentFromObj<UILabel>(go, "num_page").text = (iLvl + 1).ToString();

		// Six promotion slots, Icon01..Icon06 paired with Upinfo01..Upinfo06. Each slot's model is
		// looked up by the current promote level and the slot index.
		for(int i = 0;i < 6;++i) {
			ItemPromoteParam prm = (ItemUtil.GetItemModel(mInfoData.promoteData.GetPromoteId(iLvl, i)) as ItemPromoteParam);
			UISprite icon = ProjectUtil.GetComponentFromObj<UISprite>(go, "Icon0" + (i + 1).ToString());
			UISprite iconTxt = ProjectUtil.GetComponentFromObj<UISprite>(icon.transform, "fnt_status");

			int up = 0;
			float upPer = 0.0f;

			// A slot with no model gets the empty icon. Its text still ends up as "+0", because up
			// and upPer both stay at zero.
			if (prm == null){
				icon.spriteName = "rebirthicon_none";
				iconTxt.spriteName = string.Empty;
			} else {
				// The first stat above zero, in this fixed order, decides the icon and the number
				// shown; later stats in the same model are ignored. Example: physicsAttackParam 0
				// and magicAttackParam 15 pick the magic-attack icon and show "+15".
				if ((up = prm.physicsAttackParam) > 0) {
					icon.spriteName = "rebirthicon_nor_atack";
					iconTxt.spriteName = "fnt_icon_atack";
				} else if ((up = prm.magicAttackParam) > 0) {
					icon.spriteName = "rebirthicon_nor_m_atack";
					iconTxt.spriteName = "fnt_icon_m_atack";
				} else if ((up = prm.physicsDefenceParam) > 0) {
					icon.spriteName = "rebirthicon_nor_guard";
					iconTxt.spriteName = "fnt_icon_guard";
				} else if ((up = prm.magicDefenceParam) > 0) {
					icon.spriteName = "rebirthicon_nor_m_guard";
					iconTxt.spriteName = "fnt_icon_m_guard";
				} else if ((upPer = prm.physicsReduceRate) > 0) {
					icon.spriteName = "rebirthicon_nor_pierce";
					iconTxt.spriteName = "fnt_icon_pierce";
				} else if ((upPer = prm.magicReduceRate) > 0) {
					icon.spriteName = "rebirthicon_nor_m_pierce";
					iconTxt.spriteName = "fnt_icon_m_pierce";
				} else if ((upPer = prm.avoidRate) > 0) {
					icon.spriteName = "rebirthicon_nor_speed";
					iconTxt.spriteName = "fnt_icon_speed";
				} else {
					// HP is the fallback when every other stat is zero or below. hpParam is shown
					// even if it is zero.
					up = prm.hpParam;
					icon.spriteName = "rebirthicon_nor_hp";
					iconTxt.spriteName = "fnt_icon_hp";
				}
			}
			// Rates are formatted as percentages, so an avoidRate of 0.05 gives "+5%". Flat stats
			// are shown as plain integers.
			string upTxt = upPer > 0f ? upPer.ToString("0%") : up.ToString();
			Transform btn = ProjectUtil.findObj(go, "Upinfo0" + (i + 1).ToString());
			ProjectUtil.GetComponentFromObj<UILabel>(btn, "num_up").text = "+" + upTxt;
		}

		CharQuestData dat;
		if(!DataManager.GetAllQuestData().questCharList.TryGetValue(mInfoData.id, out dat)) {
			dat = new CharQuestData();
		}

		int iCnt = 0;
		int iEnb = -1;
		
		while (iCnt < 3 && iCnt < dat.chapterList.Count) {
			++iCnt;
			if(iCnt == iLvl)
				iEnb = iCnt - 1;
		}

		// The lock mark is looked up on the board first, then under mUnUse if an earlier call
		// already moved it there. Either way it ends up parented to mUnUse. Passing false keeps
		// its local transform rather than its world position.
		Transform obj = ProjectUtil.findObj(go, "mark_lock");
		if( obj == null ){
			obj = ProjectUtil.findObj(mUnUse.transform , "mark_lock");	
		}
		obj.SetParent(mUnUse.transform , false);
		// Picks the open clip for the rebirth animation. Playing the animation is left to the
		// caller.
		mAnmRebirth.sourceClip = mClipRebirthOpen;
	}
	
	//-------------------------------------------------------------------------
	/// <summary>
	///転職Lv別情報を設定する
	/// </summary>
	//-------------------------------------------------------------------------
	private void setPromoteInfo2() {
		// Extra-promotion variant of setPromoteInfo. It hides the normal board and shows
		// BoardAll_Extra under the same All02 node.
		Transform go = ProjectUtil.findObj(mHeroInfoRebirth.transform, "All02");
		ProjectUtil.findObj(go, "BoardAll").gameObject.SetActive(false);
		go = ProjectUtil.findObj(go, "BoardAll_Extra");
		go.gameObject.SetActive(true);

		// isAllExtra is stored as an integer flag; any non-zero value counts as true.
		bool bAllExChg = mInfoData.userData.isAllExtra != 0;

		// Icons 01..05 map to HP, physical attack, magic attack, physical defence and magic
		// defence. Each call gets the user's current extra value, the max and bonus from
		// promoteExtra, and checkExtra for the matching index 1..5.
		setPromoteExtra(ProjectUtil.findObj(go, "Icon01"), mInfoData.userData.extraHpParam	, mInfoData.promoteExtra.maxHpParam		, mInfoData.promoteExtra.bonusHpParam	, 0, bAllExChg, checkExtra(1));
		setPromoteExtra(ProjectUtil.findObj(go, "Icon02"), mInfoData.userData.extraPAtkParam, mInfoData.promoteExtra.maxPAtkParam		, mInfoData.promoteExtra.bonusPAtkParam	, 0, bAllExChg, checkExtra(2));
		setPromoteExtra(ProjectUtil.findObj(go, "Icon03"), mInfoData.userData.extraMAtkParam, mInfoData.promoteExtra.maxMAtkParam		, mInfoData.promoteExtra.bonusMAtkParam	, 0, bAllExChg, checkExtra(3));
		setPromoteExtra(ProjectUtil.findObj(go, "Icon04"), mInfoData.userData.extraPDefParam, mInfoData.promoteExtra.maxPDefParam		, mInfoData.promoteExtra.bonusPDefParam	, 0, bAllExChg, checkExtra(4));
		setPromoteExtra(ProjectUtil.findObj(go, "Icon05"), mInfoData.userData.extraMDefParam, mInfoData.promoteExtra.maxMDefParam		, mInfoData.promoteExtra.bonusMDefParam	, 0, bAllExChg, checkExtra(5));
	}

	//-------------------------------------------------------------------------
	/// <summary>
	///最新アクション情報を設定する
	/// </summary>
	//-------------------------------------------------------------------------
	private void setSkillAct(Transform tmp, bool ext, CharBaseData.ActionData ad, int lvl, int rebirth, int now, int max) {
		// ext chooses between the normal and the rebirth variant of the skill's object name, text
		// and name. With no action data an empty name is passed. The object returned here is only
		// read for its components and is destroyed further down.
		GameObject go = CharBattleUtil.GetSkill(ad == null ? string.Empty : ext ? ad.actionObjectNameExt : ad.actionObjectName);
		ActionParamBase pb = go.GetComponent<ActionParamBase>();

		// The rebirth variant uses its own base sprite and the green colour set below. The normal
		// variant uses the blue set.
		tmp.GetComponent<UISprite>().spriteName = ext ? "skillinfo_base_rebirth" : "skillinfo_base";

		UILabel ulTit = ProjectUtil.GetComponentFromObj<UILabel>(tmp, "txt_title");
		UILabel ulLvl = ProjectUtil.GetComponentFromObj<UILabel>(tmp, "txt_label_lv");
		UILabel ulCst;

		if(ext) {
			ulTit.gradientTop 	= ProjectUtil.GetColorFromInt(231,255,158,255);
			ulTit.gradientBottom= ProjectUtil.GetColorFromInt(121,219,121,255);
			ulLvl.color			= ProjectUtil.GetColorFromInt(121,219,121,255);
			ulCst = ProjectUtil.GetComponentFromObj<UILabel>(tmp, "txt_label_cost");
			ulCst.color 		= ProjectUtil.GetColorFromInt(121,219,121,255);
		}
		else {
			ulTit.gradientTop 	= ProjectUtil.GetColorFromInt(192,226,238,255);
			ulTit.gradientBottom= ProjectUtil.GetColorFromInt(120,193,220,255);
			ulLvl.color			= ProjectUtil.GetColorFromInt(120,193,220,255);
			ulCst = ProjectUtil.GetComponentFromObj<UILabel>(tmp, "txt_label_cost");
			ulCst.color 		= ProjectUtil.GetColorFromInt(120,193,220,255);
		}

		ProjectUtil.GetComponentFromObj<UILabel>(tmp, "txt_skillname").text = ad == null ? string.Empty : ext ? ad.actionNameExt : ad.actionName;

		AbnormalStatus[] abilitys = go.GetComponents<AbnormalStatus>();

		// The description is built by actionSklMsg from the chosen text, the skill parameters, its
		// AbnormalStatus components and the skill level.
		tmp.GetComponent<UILabel>().text	= ad == null ? string.Empty : actionSklMsg(ext ? ad.actionTextExt : ad.actionText, pb, abilitys, lvl);

		ulLvl = ProjectUtil.GetComponentFromObj<UILabel>(tmp, "num_lv");
		// Padded to two characters, so level 7 shows as " 7".
		ulLvl.text = lvl.ToString().PadLeft(2);
		// While now is below max the level is drawn plain white. At max it turns green with a
		// black outline.
		if (now < max) {
			ulLvl.color = Color.white;
			ulLvl.effectColor = Color.white;
			ulLvl.effectStyle = UILabel.Effect.None;
		}
		else {
			ulLvl.color = ProjectUtil.GetColorFromInt(82, 255, 0,255);
			ulLvl.effectColor = Color.black;
			ulLvl.effectStyle = UILabel.Effect.Outline;
		}
		UISprite usTyp = ProjectUtil.GetComponentFromObj<UISprite>(tmp, "mark_type");
		UISprite usIcn = ProjectUtil.GetComponentFromObj<UISprite>(tmp, "icon_skill");
		UILabel ulInt = ProjectUtil.GetComponentFromObj<UILabel>(tmp, "num_cost");

		// Without an ActionParamBase the type icon, skill icon and cost are all cleared.
		if(pb == null) {
			usTyp.spriteName = null;
			usIcn.spriteName = null;
			ulInt.text = string.Empty;
		}
		else {
			usTyp.spriteName = pb.GetSkillTypeName();
			// Type names longer than five characters are reduced to their last five and prefixed.
			// For example, an eight-character name "abcdefgh" becomes "icon_skillkind_defgh".
			// Names of five or fewer characters are used as the sprite name unchanged.
			if(usTyp.spriteName.Length > 5) usTyp.spriteName = "icon_skillkind_" + usTyp.spriteName.Substring(usTyp.spriteName.Length - 5);
			usIcn.spriteName = pb.GetSkillIconName();
			// Below rebirth level 3 the number shown is the skill's interval. From 3 on it is the
			// cooldown time, scaled by calcGrowthCT with growthRate and lvl only when the
			// COOLDOWN_TIME growth bit is set.
			if(rebirth < 3) {
				ulInt.text = pb.interval.ToString();
			}
			else {
				if ((pb.growthMask & ActionParamBase.GROWTH.COOLDOWN_TIME) == 0) {
					ulInt.text = pb.coolDownTime.ToString();
				}
				else {
					ulInt.text = calcGrowthCT(pb.coolDownTime, pb.growthRate, lvl);
				}
			}
		}

		// The rebirth markers apply to every skill below rebirth 3. From 3 on, only SSR and SR
		// heroes get them; for other rarities all three markers below stay hidden.
		bool bRebLock = rebirth < 3
					 || mInfoData.rarelity == CharController.RARELITY.SSR
					 || mInfoData.rarelity == CharController.RARELITY.SR;

		// A skill counts as opened once the hero's promoteNum has reached the skill's rebirth
		// requirement.
		bool bRebOpen = mInfoData.userData.promoteNum >= rebirth;

		// Opened shows the rebirth mark. Not yet opened shows the change button, plus the lock
		// mark only on the ext variant.
		ProjectUtil.findObj(tmp, "mark_rebirth").gameObject.SetActive(bRebOpen&&bRebLock);
		ProjectUtil.findObj(tmp, "mark_lock").   gameObject.SetActive(!bRebOpen&&ext&&bRebLock);

		Transform tf = ProjectUtil.findObj(tmp, "Btn_change_rebirth");
		if(tf != null) tf.gameObject.SetActive(!bRebOpen&&bRebLock);

		// Destroyed only after every read of pb and abilitys above, since both are components of
		// this object.
		UnityEngine.Object.Destroy(go);

		UISprite usIvl = ProjectUtil.GetComponentFromObj<UISprite>(tmp, "skilllv_icon");
		// The level badge is empty at 1 or below, half-coloured while below max, and fully
		// coloured at max. For example, now 2 with max 5 gives the half sprite, and now 5 with max
		// 5 gives the full one.
		usIvl.spriteName = now <= 1 ? string.Empty : now < max ? "skilllvicon_color_half" : "skilllvicon_color";
		ProjectUtil.GetComponentFromObj<UILabel>(usIvl.transform, "num_lv").text = now.ToString();
	}

	//-------------------------------------------------------------------------
	/// <summary>
	///最新アビリティ情報を設定する
	/// </summary>
	//-------------------------------------------------------------------------
	private void setSkillAbi(Transform tmp, int typ) {
		// typ indexes abilityList. An index past the end gives null, which blanks the name and
		// description.
		CharBaseData.AbilityData ad = typ < mInfoData.abilityList.Count ? mInfoData.abilityList[typ] : null;

		ProjectUtil.GetComponentFromObj<UILabel>(tmp, "txt_skillname").text = ad == null ? string.Empty : ad.actionName;
		tmp.GetComponent<UILabel>().text	= ad == null ? string.Empty : ad.actionText;

		// The first ability (typ 0) is locked until promoteNum reaches 1; any other until it
		// reaches 4. At promoteNum 2, typ 0 is unlocked and typ 1 is still locked.
		ProjectUtil.findObj(tmp, "mark_lock").gameObject.SetActive(mInfoData.userData.promoteNum < (typ == 0 ? 1 : 4));
	}

	//-------------------------------------------------------------------------
	/// <summary>
	///パラメータ情報を設定する
	/// </summary>
	//-------------------------------------------------------------------------
	private void setParamInfo() {
		UISprite job = ProjectUtil.GetComponentFromObj<UISprite>(mHeroInfoStatInfo, "icon_job01");
		// A class that is not proper clears the icon. A proper class outside ATTACKER, TANKER and
		// HEALER leaves the sprite as it was.
		if ( !mInfoData.mainProperClass.isProper ) {
			job.spriteName = null;
		} else if (mInfoData.mainProperClass.proper == MediumData.MATCHING_CLASS.ATTACKER) {
			job.spriteName = "jobicon_atacker";
		} else if (mInfoData.mainProperClass.proper == MediumData.MATCHING_CLASS.TANKER) {
			job.spriteName = "jobicon_defender";
		} else if (mInfoData.mainProperClass.proper == MediumData.MATCHING_CLASS.HEALER) {
			job.spriteName = "jobicon_healer";
		}

		job = ProjectUtil.GetComponentFromObj<UISprite>(mHeroInfoStatInfo, "icon_job02");
		if ( !mInfoData.subProperClass.isProper ) {
			job.spriteName = null;
		} else if (mInfoData.subProperClass.proper == MediumData.MATCHING_CLASS.ATTACKER) {
			job.spriteName = "jobicon_atacker";
		} else if (mInfoData.subProperClass.proper == MediumData.MATCHING_CLASS.TANKER) {
			job.spriteName = "jobicon_defender";
		} else if (mInfoData.subProperClass.proper == MediumData.MATCHING_CLASS.HEALER) {
			job.spriteName = "jobicon_healer";
		}

		// "0" rounds a float to a whole number, so 123.6 shows as "124". "0%" multiplies by 100,
		// so 0.25 shows as "25%". PadLeft right-aligns each value in a fixed width of 6 or 8
		// characters.
		ProjectUtil.GetComponentFromObj<UILabel>(mHeroInfoStatInfo, "num_total").text	 = mInfoData.totalPoint.ToString().PadLeft(6);
		ProjectUtil.GetComponentFromObj<UILabel>(mHeroInfoStatInfo, "num_hp").text			= mInfoData.totalCharParam.hp.ToString().PadLeft(8);
		ProjectUtil.GetComponentFromObj<UILabel>(mHeroInfoStatInfo, "num_atk").text			= mInfoData.totalCharParam.physicsAttack.ToString("0").PadLeft(8);
		ProjectUtil.GetComponentFromObj<UILabel>(mHeroInfoStatInfo, "num_guard").text			= mInfoData.totalCharParam.physicsDefence.ToString("0").PadLeft(8);
		ProjectUtil.GetComponentFromObj<UILabel>(mHeroInfoStatInfo, "num_m_atk").text			= mInfoData.totalCharParam.magicAttack.ToString("0").PadLeft(8);
		ProjectUtil.GetComponentFromObj<UILabel>(mHeroInfoStatInfo, "num_m_guard").text		= mInfoData.totalCharParam.magicDefence.ToString("0").PadLeft(8);
		ProjectUtil.GetComponentFromObj<UILabel>(mHeroInfoStatInfo, "num_guard_pierce").text	= mInfoData.totalCharParam.physicsReduceRate.ToString("0%").PadLeft(8);
		ProjectUtil.GetComponentFromObj<UILabel>(mHeroInfoStatInfo, "num_m_guard_pierce").text= mInfoData.totalCharParam.magicReduceRate.ToString("0%").PadLeft(8);
		ProjectUtil.GetComponentFromObj<UILabel>(mHeroInfoStatInfo, "num_speed").text			= mInfoData.totalCharParam.avoidRate.ToString("0%").PadLeft(8);

		// The breakdown window lists each stat as a total followed by its sources: base, items,
		// accessories, and "others", which is the city and colour contributions added together.
		ProjectUtil.GetComponentFromObj<UILabel>(mHeroInfoWinStat, "num_total").text			= mInfoData.totalPoint.ToString().PadLeft(6);

		Transform trs = ProjectUtil.findObj(mHeroInfoWinStat.transform, "contents01");
		ProjectUtil.GetComponentFromObj<UILabel>(trs, "num_hp").text			= mInfoData.totalCharParam.hp.ToString().PadLeft(6);
		ProjectUtil.GetComponentFromObj<UILabel>(trs, "num_up_basic").text		= mInfoData.baseCharParam.hp.ToString().PadLeft(6);
		ProjectUtil.GetComponentFromObj<UILabel>(trs, "num_up_item").text		= mInfoData.itemCharParam.hp.ToString().PadLeft(6);
		ProjectUtil.GetComponentFromObj<UILabel>(trs, "num_up_others").text		= (mInfoData.cityCharParam.hp + mInfoData.colorCharParam.hp).ToString().PadLeft(6);
		ProjectUtil.GetComponentFromObj<UILabel>(trs, "num_up_acce").text		= mInfoData.accCharParam.hp.ToString().PadLeft(6);

		trs = ProjectUtil.findObj(mHeroInfoWinStat.transform, "contents02");
		ProjectUtil.GetComponentFromObj<UILabel>(trs, "num_atk").text			= mInfoData.totalCharParam.physicsAttack.ToString("0").PadLeft(6);
		ProjectUtil.GetComponentFromObj<UILabel>(trs, "num_up_basic").text		= mInfoData.baseCharParam.physicsAttack.ToString("0").PadLeft(6);
		ProjectUtil.GetComponentFromObj<UILabel>(trs, "num_up_item").text		= mInfoData.itemCharParam.physicsAttack.ToString("0").PadLeft(6);
		ProjectUtil.GetComponentFromObj<UILabel>(trs, "num_up_others").text		= (mInfoData.cityCharParam.physicsAttack + mInfoData.colorCharParam.physicsAttack).ToString("0").PadLeft(6);
		ProjectUtil.GetComponentFromObj<UILabel>(trs, "num_up_acce").text		= mInfoData.accCharParam.physicsAttack.ToString("0").PadLeft(6);

		trs = ProjectUtil.findObj(mHeroInfoWinStat.transform, "contents03");
		ProjectUtil.GetComponentFromObj<UILabel>(trs, "num_m_atk").text			= mInfoData.totalCharParam.magicAttack.ToString("0").PadLeft(6);
		ProjectUtil.GetComponentFromObj<UILabel>(trs, "num_up_basic").text		= mInfoData.baseCharParam.magicAttack.ToString("0").PadLeft(6);
		ProjectUtil.GetComponentFromObj<UILabel>(trs, "num_up_item").text		= mInfoData.itemCharParam.magicAttack.ToString("0").PadLeft(6);
		ProjectUtil.GetComponentFromObj<UILabel>(trs, "num_up_others").text		= (mInfoData.cityCharParam.magicAttack + mInfoData.colorCharParam.magicAttack).ToString("0").PadLeft(6);
		ProjectUtil.GetComponentFromObj<UILabel>(trs, "num_up_acce").text		= mInfoData.accCharParam.magicAttack.ToString("0").PadLeft(6);

		trs = ProjectUtil.findObj(mHeroInfoWinStat.transform, "contents04");
		ProjectUtil.GetComponentFromObj<UILabel>(trs, "num_guard").text			= mInfoData.totalCharParam.physicsDefence.ToString("0").PadLeft(6);
		ProjectUtil.GetComponentFromObj<UILabel>(trs, "num_up_basic").text		= mInfoData.baseCharParam.physicsDefence.ToString("0").PadLeft(6);
		ProjectUtil.GetComponentFromObj<UILabel>(trs, "num_up_item").text		= mInfoData.itemCharParam.physicsDefence.ToString("0").PadLeft(6);
		ProjectUtil.GetComponentFromObj<UILabel>(trs, "num_up_others").text		= (mInfoData.cityCharParam.physicsDefence + mInfoData.colorCharParam.physicsDefence).ToString("0").PadLeft(6);
		ProjectUtil.GetComponentFromObj<UILabel>(trs, "num_up_acce").text		= mInfoData.accCharParam.physicsDefence.ToString("0").PadLeft(6);

		trs = ProjectUtil.findObj(mHeroInfoWinStat.transform, "contents05");
		ProjectUtil.GetComponentFromObj<UILabel>(trs, "num_m_guard").text		= mInfoData.totalCharParam.magicDefence.ToString("0").PadLeft(6);
		ProjectUtil.GetComponentFromObj<UILabel>(trs, "num_up_basic").text		= mInfoData.baseCharParam.magicDefence.ToString("0").PadLeft(6);
		ProjectUtil.GetComponentFromObj<UILabel>(trs, "num_up_item").text		= mInfoData.itemCharParam.magicDefence.ToString("0").PadLeft(6);
		ProjectUtil.GetComponentFromObj<UILabel>(trs, "num_up_others").text		= (mInfoData.cityCharParam.magicDefence + mInfoData.colorCharParam.magicDefence).ToString("0").PadLeft(6);
		ProjectUtil.GetComponentFromObj<UILabel>(trs, "num_up_acce").text		= mInfoData.accCharParam.magicDefence.ToString("0").PadLeft(6);

		trs = ProjectUtil.findObj(mHeroInfoWinStat.transform, "contents06");
		// The rate rows use a width of 5, narrower than the flat-stat rows above.
		ProjectUtil.GetComponentFromObj<UILabel>(trs, "num_kantsu").text		= mInfoData.totalCharParam.physicsReduceRate.ToString("0%").PadLeft(5);
		ProjectUtil.GetComponentFromObj<UILabel>(trs, "num_up_basic").text		= mInfoData.baseCharParam.physicsReduceRate.ToString("0%").PadLeft(5);
		ProjectUtil.GetComponentFromObj<UILabel>(trs, "num_up_item").text		= mInfoData.itemCharParam.physicsReduceRate.ToString("0%").PadLeft(5);
		ProjectUtil.GetComponentFromObj<UILabel>(trs, "num_up_others").text		= (mInfoData.cityCharParam.physicsReduceRate + mInfoData.colorCharParam.physicsReduceRate).ToString("0%").PadLeft(5);
		ProjectUtil.GetComponentFromObj<UILabel>(trs, "num_up_acce").text		= mInfoData.accCharParam.physicsReduceRate.ToString("0%").PadLeft(5);

		trs = ProjectUtil.findObj(mHeroInfoWinStat.transform, "contents07");
		ProjectUtil.GetComponentFromObj<UILabel>(trs, "num_m_kantsu").text		= mInfoData.totalCharParam.magicReduceRate.ToString("0%").PadLeft(5);
		ProjectUtil.GetComponentFromObj<UILabel>(trs, "num_up_basic").text		= mInfoData.baseCharParam.magicReduceRate.ToString("0%").PadLeft(5);
		ProjectUtil.GetComponentFromObj<UILabel>(trs, "num_up_item").text		= mInfoData.itemCharParam.magicReduceRate.ToString("0%").PadLeft(5);
		ProjectUtil.GetComponentFromObj<UILabel>(trs, "num_up_others").text		= (mInfoData.cityCharParam.magicReduceRate + mInfoData.colorCharParam.magicReduceRate).ToString("0%").PadLeft(5);
		ProjectUtil.GetComponentFromObj<UILabel>(trs, "num_up_acce").text		= mInfoData.accCharParam.magicReduceRate.ToString("0%").PadLeft(5);

		trs = ProjectUtil.findObj(mHeroInfoWinStat.transform, "contents08");
		ProjectUtil.GetComponentFromObj<UILabel>(trs, "num_kaihi").text			= mInfoData.totalCharParam.avoidRate.ToString("0%").PadLeft(5);
		ProjectUtil.GetComponentFromObj<UILabel>(trs, "num_up_basic").text		= mInfoData.baseCharParam.avoidRate.ToString("0%").PadLeft(5);
		ProjectUtil.GetComponentFromObj<UILabel>(trs, "num_up_item").text		= mInfoData.itemCharParam.avoidRate.ToString("0%").PadLeft(5);
		ProjectUtil.GetComponentFromObj<UILabel>(trs, "num_up_others").text		= (mInfoData.cityCharParam.avoidRate + mInfoData.colorCharParam.avoidRate).ToString("0%").PadLeft(5);
		ProjectUtil.GetComponentFromObj<UILabel>(trs, "num_up_acce").text		= mInfoData.accCharParam.avoidRate.ToString("0%").PadLeft(5);
	}

	//-------------------------------------------------------------------------
	/// <summary>
	///色変え装備アクセサリ情報を設定する
	/// </summary>
	//-------------------------------------------------------------------------
	private void setColchgInfo() {
		// Rebuilds the colour-change scroll list from the master colour entries for this hero. The
		// selection and scroll state are reset first, so a rebuild never keeps entries or an index
		// from the previous hero.
		mColchgLst = CloneMstManager.GetInstance().GetMstCharaColor(mInfoData.id);

		mColchgSel = null;
		mScrColchg.Clear();
		mScrColchg.SetActive(false);
		mScrColchg.RequestIndex = -1;
		mScrColchg.CurrentIndex = 0;

		// Entry 0 is always the built-in base colour (colorType 0). It has no lock, no new badge
		// and no cost, and gets its own labels and sprites.
		int iCnt = 0;
		mColchgCrnt = 0;
		mColchgMax = 0;
		GameObject  goClone = GameObject.Instantiate(mScnColchg) as GameObject;
		mScrColchg.Add(goClone);
		// Names are the list index zero-padded to three digits plus the colour type, e.g. "000_0"
		// for the base entry and "001_3" for the first master entry if its colorType is 3.
		goClone.name = iCnt.ToString("D3") + "_" + 0;
		ProjectUtil.findObj(goClone.transform, "Lock").gameObject.SetActive(false);
		ProjectUtil.findObj(goClone.transform, "img_new").gameObject.SetActive(false);
		ProjectUtil.GetComponentFromObj<UILabel>(goClone, "txt_label").text = "基本";
		goClone.AddComponent<NGUIOnClick>().add(ClickInfoColTyp);
		ProjectUtil.GetComponentFromObj<UISprite>(goClone, "Background").spriteName = mInfoData.userData.colorType == 0 ? "herocolor_base_current" : "herocolor_base_after";
		ProjectUtil.GetComponentFromObj<UILabel>(goClone, "txt_rarity").text = "Default";
		ProjectUtil.GetComponentFromObj<UISprite>(goClone, "img_coloricon").spriteName = "herocolor_base_defo";
		ProjectUtil.findObj(goClone.transform, "img_numbase").gameObject.SetActive(false);
		ProjectUtil.findObj(goClone.transform, "Eff_current").gameObject.SetActive(0 == mInfoData.userData.colorType);
		++iCnt;
		// bEnbClr records whether any master colour is enabled, and it drives the status message
		// at the end. iIdxSel falls back to the base entry when nothing below matches.
		bool bEnbClr = false;
		int  iIdxSel = 0;

		foreach (MstCharaColor mkm in mColchgLst) {

			goClone = GameObject.Instantiate(mScnColchg) as GameObject;
			mScrColchg.Add(goClone);
			goClone.name = iCnt.ToString("D3") + "_" + mkm.colorType.ToString();

			// bEnbClr is set from IsEnableColor before the current colour is forced to enabled. So
			// being the current colour alone does not switch on the status message.
			bool bEnb = mInfoData.userData.IsEnableColor(mkm.colorType);

			if(bEnb)
				bEnbClr = true;

			// mColchgMax ends as the largest colorType in the list, or stays 0 for an empty list.
			if(mColchgMax < mkm.colorType)
				mColchgMax = mkm.colorType;

			// mColchgCrnt becomes the list index of the hero's current colour. It stays 0 when the
			// hero uses the base colour or when no entry matches.
			bool bCrnt = mkm.colorType == mInfoData.userData.colorType;

			if(bCrnt) {
				mColchgCrnt = iCnt;
				bEnb = true;
			}

			// A kept mColchgIdx from an earlier build picks the entry at that index. A negative
			// index selects the current colour instead. If neither matches, mColchgSel stays null
			// and the base entry is selected.
			if(mColchgIdx == iCnt || (bCrnt && mColchgIdx < 0)) {
				iIdxSel = iCnt;
				mColchgSel = mkm;
			}

			// The lock is shown when IsBuyable reports the entry's category as not purchasable for
			// this user.
			ProjectUtil.findObj(goClone.transform, "Lock").gameObject.SetActive(!mInfoData.userData.IsBuyable(mColchgLst, mkm.category));

			// Colour types above mColchgNew are marked new, unless the close-mode state reports
			// memories as open, which hides every new badge.
			bool bNew = mkm.colorType > mColchgNew;
			if( DataManager.GetCloseModeState().IsOpenMemories() ){
				bNew = false;
			}
			ProjectUtil.findObj(goClone.transform, "img_new").gameObject.SetActive(bNew);
			ProjectUtil.GetComponentFromObj<UILabel>(goClone, "txt_label").text = mkm.colorName;
			goClone.AddComponent<NGUIOnClick>().add(ClickInfoColTyp);
			ProjectUtil.GetComponentFromObj<UISprite>(goClone, "Background").spriteName = bCrnt ? "herocolor_base_current" : bEnb ? "herocolor_base_after" : "herocolor_base_befor";

			UILabel ull = ProjectUtil.GetComponentFromObj<UILabel>(goClone, "txt_rarity");

			// Category 1 or below is Normal, 2 is Special, and anything higher is SSpecial. The
			// icon sprite follows the same three-way split.
			if(mkm.category <= 1)		ull.text = "Normal";
			else if(mkm.category == 2)	ull.text = "Special";
			else 						ull.text = "SSpecial";

			UISprite usr = ProjectUtil.GetComponentFromObj<UISprite>(goClone, "img_coloricon");

			if(mkm.category <= 1)		usr.spriteName = "herocolor_base_normal";
			else if(mkm.category == 2)	usr.spriteName = "herocolor_base_sp";
			else 						usr.spriteName = "herocolor_base_ssp";

			// The cost area is shown only for colours that are not yet enabled.
			ProjectUtil.findObj(goClone.transform, "img_numbase").gameObject.SetActive(!bEnb);

			ItemIcon.setItemIcon(ProjectUtil.findObj(goClone.transform, "img_itemicon"), ItemUtil.GetItemModel(mkm.costItemId), null);

			ProjectUtil.GetComponentFromObj<UILabel>(goClone, "num_stack").text = mkm.costItemNum.ToString();

			ProjectUtil.findObj(goClone.transform, "Eff_current").gameObject.SetActive(bCrnt);

			++iCnt;
		}

		// The chosen index is written back so the next rebuild keeps the same entry. The scroll is
		// then reactivated and moved to it.
		mColchgIdx = iIdxSel;
		mScrColchg.SetActive(true);
		mScrColchg.SetPositionIndex(mColchgIdx);
		mScrColchg.RequestIndex = mColchgIdx;
		// The message shows whether a status bonus from colours is already active, or that
		// unlocking one will add one.
		ProjectUtil.GetComponentFromObj<UILabel>(mHeroInfoColchg, "txt_stetusup").text = bEnbClr ? "ステータス上昇効果が発動しています" : "１つ解放するとステータスに補正がかかります";
	}
}
