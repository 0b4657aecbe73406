/*
 * Resets and fills the facility parts of the city scene's HUD. initDisp hides every panel, stops
 * animations from playing on their own, unloads the character background bundle, destroys cached
 * completion and coin objects and sets the shared state fields back to their defaults. For each
 * facility list entry, setFacilityBase runs once to set names, choose the info block, attach the
 * click handlers and parent the entry under mFacilityPlace. setFacilityInfo then fills the entry's
 * counts, size, build cost and level stats, and stores a BuildCost per facility in mCostFacility.
 * setGuiBtm fills the bottom menu and the info, upgrade and completion windows for mSelFacility
 * and sets the mUpgrade* flags before calling setGuiBtmInfo and setGuiLvUpCostInfo.
 */
using UnityEngine;
using System.Collections.Generic;

public partial class SceneCity : AbstractScene {
	//ゲーム部分更新
	private void initDisp() {
		//HUD初期化
		mGuiWarning.SetActive(false);
		mAnmGage.gameObject.SetActive(false);
		mAnmWoodUp.gameObject.SetActive(false);
		mAnmStoneUp.gameObject.SetActive(false);
		mAnmGemUp.gameObject.SetActive(false);
		mAnmRightBtn.gameObject.SetActive(false);
		mAnmLeftBtn.gameObject.SetActive(false);
		mGuiRightCity.SetActive(false);
		mAnmBtm.gameObject.SetActive(false);
		// With autoplay off, enabling this object later does not start its default clip; it only
		// runs when played explicitly.
		mAnmBtm.playAutomatically = false;
		mGuiFriend.SetActive(false);
		mGuiFacility.gameObject.SetActive(false);
		mGuiFacilityReturn.SetActive(false);
		mGuiFriendList.SetActive(false);
		mGuiOptClose.SetActive(false);
		mGuiInfo.gameObject.SetActive(false);
		mGuiUpgrade.gameObject.SetActive(false);
		mGuiCaution.gameObject.SetActive(false);
		mGuiComplete.gameObject.SetActive(false);
		mGuiBuyStone.SetActive(false);
		mGuiEffect.gameObject.SetActive(false);
		mGuiArrange.SetActive(false);
		mAnmChar.gameObject.SetActive(false);
		mGuiLuce.SetActive(false);
		mGuiRenato.SetActive(false);
		mGuiMiranda.SetActive(false);
		
		mAnmGage.playAutomatically = false;
		mAnmWoodUp.playAutomatically = false;
		mAnmStoneUp.playAutomatically = false;
		mAnmGemUp.playAutomatically = false;
		mAnmRightBtn.playAutomatically = false;
		mAnmLeftBtn.playAutomatically = false;
		mGuiInfo.playAutomatically = false;
		mGuiUpgrade.playAutomatically = false;
		mGuiCaution.playAutomatically = false;
		mGuiComplete.playAutomatically = false;
		mGuiEffect.playAutomatically = false;
		
		mField.setBlur(true);
		// The texture reference is dropped before its bundle is unloaded, and the name is nulled
		// so a later reset does not unload the same bundle again.
		mCharBg.mainTexture = null;
		if (!string.IsNullOrEmpty(mCharBgName)) {
			AssetUtil.UnloadAssetBundle(mCharBgName, GetType(), true);
		}
		mCharBgName = null;
		mCharChar.id = 0;
		
		mCompInfo = 0;
		mCompReq = new List<int>();
		// The keys are copied first because writing mCompFacility[key] while enumerating its own
		// Keys collection would invalidate the enumerator.
		List<int> keys = new List<int>(mCompFacility.Keys);
		foreach(int key in keys) {
			ProjectUtil.destroyObj(mCompFacility[key]);
			mCompFacility[key] = null;
		}
		mCompFacility.Clear();
		keys = new List<int>(mCoinget.Keys);
		foreach(int key in keys) {
			ProjectUtil.destroyObj(mCoinget[key]);
			mCoinget[key] = null;
		}
		mCoinget.Clear();
		
		// Every character and item-work flag and counter goes back to false or zero, so the next
		// screen starts with nothing selected.
		mNewArea = mChar = mCharLuce = mCharRenato = mCharMiranda = mCharRelics = false;
		mItemWorks = mItemBreak = mItemMake = mItemMakeIdx = mItemMakeAble = mItemMakeOwn = mItemMakeNed = mItemMakeReqNum = 0; mItemList = false;
		mItemAwakeStackMax = 0;
		mItemAwakeOwn = 0;
		mGuiItemWorks.SetActive(false);
		// The break button stays visible but cannot be clicked, and both toggles start off.
		mBtnItemBreak.SetActive(true);
		mBtnItemBreak.GetComponent<UIButton>().isEnabled = false;
		mTglItemBreak.set(false);
		mTglItemMake.set(false);
		mScrItemBreak.transform.parent.gameObject.SetActive(false);
		mScrItemMake.transform.parent.gameObject.SetActive(false);
		mAnmItemBreak.gameObject.SetActive(false);
		mAnmItemMake.gameObject.SetActive(false);
		mAnmItemList.gameObject.SetActive(false);
		mAnmItemList.playAutomatically = mAnmItemMake.playAutomatically = mAnmItemBreak.playAutomatically = false;
	}
	
	private void setFacilityBase(GameObject tmp, CityFacilityData fd) {
		tmp.SetActive(true);
		Transform rt = ProjectUtil.findObj(tmp.transform, "Default");
		Transform ri = ProjectUtil.findObj(tmp.transform, "InfoAll");
		ProjectUtil.GetComponentFromObj<UILabel>(rt, "txt_city_name").text = fd.name;
		ProjectUtil.GetComponentFromObj<UILabel>(ri, "txt_city_name").text = fd.name;
		ProjectUtil.GetComponentFromObj<UILabel>(ri, "txt_info").text = fd.info;
		// Types 1, 3 and 4 show the product block and type 2 shows the build-up block. Any other
		// type, such as 0, shows neither.
		ProjectUtil.findObj(ri, "Info_Product").gameObject.SetActive(fd.facilityType == 1 || fd.facilityType == 3 || fd.facilityType == 4);
		ProjectUtil.findObj(ri, "Info_BuildUp").gameObject.SetActive(fd.facilityType == 2);

		// Both cost rows start hidden. setFacilityInfo decides which one, if any, to show.
		ProjectUtil.findObj(rt, "01").gameObject.SetActive(false);
		ProjectUtil.findObj(rt, "02").gameObject.SetActive(false);
		
		ProjectUtil.findObj(tmp.transform, "mark_new").gameObject.SetActive(false);
		ProjectUtil.findObj(tmp.transform, "txt_condition").gameObject.SetActive(false);
		EventDelegate.Add(tmp.GetComponent<UIButton>().onClick, this.ClickFacility);
		EventDelegate.Add(ProjectUtil.GetComponentFromObj<UIButton>(tmp, "Btn_info").onClick, this.ClickFacilityInfo);
		// Passing false keeps the entry's local position and scale relative to the new parent.
		tmp.transform.SetParent(mFacilityPlace, false);
	}
	
	private void setFacilityInfo(GameObject tmp, ProtocolMstCityFacilityPackData fd, int level, bool storage) {
		// 現在設置している数
		int num = 0;
		// A facility with no entry counts as zero placed.
		if (!mOwnFacility.TryGetValue(fd.csvCityFacilityData.facilityId, out num)) {
			num = 0;
		}
		// 現在そのレベルで設置できる数
		BuildNum max = null;
		// In a friend's city the cap comes from the build table: it is the largest buildNum whose
		// baseLv is at or below mBaseLevel. For example, rows (baseLv 1, num 1), (3, 2), (5, 3)
		// with mBaseLevel 4 give a cap of 2. Otherwise the cap is read from mNumFacility, with a
		// fresh BuildNum if that has no entry.
		if (mFriendData != null) {
			max = new BuildNum();
			foreach(CityFacilityBuild line in fd.csvCityFacilityBuildList) {
				if (mBaseLevel >= line.baseLv && max.num < line.buildNum) {
					max.num = line.buildNum;
				}
			}
		} else if (!mNumFacility.TryGetValue(fd.csvCityFacilityData.facilityId, out max)) {
			max = new BuildNum();
		}
		
		Transform rt = ProjectUtil.findObj(tmp.transform, "Default");
		UILabel l;
		l = ProjectUtil.GetComponentFromObj<UILabel>(rt, "num_city");
		l.text = num.ToString() + "/" + max.num.ToString();
		
		// 施設のイラスト
		UITexture t = ProjectUtil.GetComponentFromObj<UITexture>(rt, "Img_facility");
		t.mainTexture = null;
		ProjectUtil.findObj(t.transform, "mark_skinchange").gameObject.SetActive(mField.getSkin(fd.csvCityFacilityData.facilityId) > 0);
		
		l = ProjectUtil.GetComponentFromObj<UILabel>(rt, "num_size");
		// The footprint is shown in cells. For example, width 200 and height 100 with cellSize 100
		// show "2x1".
		l.text = (fd.csvCityFacilityData.width / mField.cellSize).ToString() + "x" + (fd.csvCityFacilityData.height / mField.cellSize).ToString();

		GameObject o1 = ProjectUtil.findObj(rt, "01").gameObject;
		GameObject o2 = ProjectUtil.findObj(rt, "02").gameObject;
		GameObject o3 = ProjectUtil.findObj(tmp.transform, "txt_condition").gameObject;
		o1.SetActive(false);
		o2.SetActive(false);
		o3.SetActive(false);
		bool disable = false;
		// This is the build row for placing one more copy. If no row has buildNum num+1, no cost
		// row is shown and only bc.n can disable the entry.
		CityFacilityBuild nextData = fd.csvCityFacilityBuildList.Find(dat => dat.buildNum == num + 1);
		// For storage entries, cost checks and the mCostFacility entry are skipped, so the entry
		// is never greyed out.
		if (!storage) {
			BuildCost bc = new BuildCost();
			// The flags mean: n is room under the cap, b is the base level, g is gold and s is
			// stone. Each starts as passing until a check below fails it.
			bc.n = num < max.num;
			bc.b = bc.g = bc.s = true;
			bc.gold = 0;
			bc.stone = 0;
			if (nextData != null) {
				// When material B has a value, the two-cost row is used. Otherwise, if A has a
				// value, the single-cost row is used. Id 20001 gets the gold icon and any other id
				// gets the stone icon.
				if (nextData.buildNeedMaterialBValue > 0) {
					ProjectUtil.GetComponentFromObj<UISprite>(o2, "icon_null01").spriteName
						= nextData.buildNeedMaterialA == 20001 ? "icon_gold" : "icon_eireiseki";
					ProjectUtil.GetComponentFromObj<UILabel>(o2, "num_pay01").text = nextData.buildNeedMaterialAValue.ToString().PadLeft(5);
					ProjectUtil.GetComponentFromObj<UISprite>(o2, "icon_null02").spriteName
						= nextData.buildNeedMaterialB == 20001 ? "icon_gold" : "icon_eireiseki";
					ProjectUtil.GetComponentFromObj<UILabel>(o2, "num_pay02").text = nextData.buildNeedMaterialBValue.ToString().PadLeft(5);
					o2.SetActive(true);
				} else if (nextData.buildNeedMaterialAValue > 0) {
					ProjectUtil.GetComponentFromObj<UISprite>(o1, "icon_null").spriteName
						= nextData.buildNeedMaterialA == 20001 ? "icon_gold" : "icon_eireiseki";
					ProjectUtil.GetComponentFromObj<UILabel>(o1, "num_pay").text = nextData.buildNeedMaterialAValue.ToString().PadLeft(5);
					o1.SetActive(true);
				}
				// When the cap is reached, the relics level from the next row is shown as the
				// unlock condition.
				if (!bc.n) {
					o3.GetComponent<UILabel>().text = "解放条件:レリクスLv[ff0000ff]" + nextData.baseLv.ToString() + "[-]";
					o3.SetActive(true);
				}
				// The same 20001 rule splits the costs into gold and stone. For example, A=20001
				// with 500 and B as another id with 10 give gold 500 and stone 10.
				if (nextData.buildNeedMaterialAValue > 0) {
					if (nextData.buildNeedMaterialA == 20001) {
						bc.gold += nextData.buildNeedMaterialAValue;
					} else {
						bc.stone += nextData.buildNeedMaterialAValue;
					}
				}
				if (nextData.buildNeedMaterialBValue > 0) {
					if (nextData.buildNeedMaterialB == 20001) {
						bc.gold += nextData.buildNeedMaterialBValue;
					} else {
						bc.stone += nextData.buildNeedMaterialBValue;
					}
				}
				if (nextData.baseLv > mBaseLevel) {
					bc.b = false;
				}
				if (bc.gold > DataManager.GetUserData().gold) {
					bc.g = false;
				}
				if (bc.stone > DataManager.GetUserData().GetHeroStone()) {
					bc.s = false;
				}
			}
			// During the tutorial every check is forced to pass, so no entry is disabled.
			if (mTutorial != TUTORIAL.NONE) {
				bc.n = bc.b = bc.g = bc.s = true;
			}
			if (!bc.n || !bc.b || !bc.g || !bc.s) {
				disable = true;
			}
			// Dictionary.Add throws on an id that is already present, so a facility can only be
			// added again after its entry has been removed.
			mCostFacility.Add(fd.csvCityFacilityData.facilityId, bc);
		}
		ProjectUtil.findObj(tmp.transform, "disable").gameObject.SetActive(disable);
		
		Transform in1 = ProjectUtil.findObj(tmp.transform, "Info_Product");
		Transform in2 = ProjectUtil.findObj(tmp.transform, "Info_BuildUp");
		ProjectUtil.GetComponentFromObj<UILabel>(in1, "num_own").text = num.ToString().PadLeft(2);
		ProjectUtil.GetComponentFromObj<UILabel>(in1, "num_ownmax").text = max.num.ToString().PadLeft(2);
		ProjectUtil.GetComponentFromObj<UILabel>(in2, "num_city").text = num.ToString().PadLeft(2);
		ProjectUtil.GetComponentFromObj<UILabel>(in2, "num_citymax").text = max.num.ToString().PadLeft(2);

		int dataInt = 0;
		int storeInt = 0;
		int effectInt = 0;
		// If the current level has no row, all three stats show 0.
		CityFacilityLevel levelData = fd.csvCityFacilityLevelList.Find(dat => dat.level == level);
		if (levelData != null) {
			// Work-type facilities show effectValueB as output and others show A. Storage shows B
			// except for type 3, which shows A.
			dataInt = fd.csvCityFacilityData.isWorkType ? levelData.effectValueB : levelData.effectValueA;
			storeInt = fd.csvCityFacilityData.facilityType != 3 ? levelData.effectValueB : levelData.effectValueA;
			effectInt = levelData.effectValueA;
		}
		ProjectUtil.GetComponentFromObj<UILabel>(in1, "num_product").text = dataInt.ToString().PadLeft(6);
		ProjectUtil.GetComponentFromObj<UILabel>(in1, "num_storage").text = storeInt.ToString().PadLeft(6);
		// The product row appears only for type 1. Storage is hidden only for type 4.
		ProjectUtil.findObj(in1, "txt_product").gameObject.SetActive(fd.csvCityFacilityData.facilityType == 1);
		ProjectUtil.findObj(in1, "num_product").gameObject.SetActive(fd.csvCityFacilityData.facilityType == 1);
		ProjectUtil.findObj(in1, "txt_storage").gameObject.SetActive(fd.csvCityFacilityData.facilityType != 4);
		ProjectUtil.findObj(in1, "num_storage").gameObject.SetActive(fd.csvCityFacilityData.facilityType != 4);
		
		// Effect ids below 35006 hold tenths of a percent, so 25 shows "+2.5%" and 30 shows "+3%",
		// because the "0.#" format drops a zero decimal. Ids from 35006 up show the raw integer.
		// Ids outside 35001–35009 leave txt_param unchanged.
		string val = "+" + (fd.csvCityFacilityData.faciltyEffectA < 35006 ? (effectInt*0.1f).ToString("0.#") + "%" : effectInt.ToString());
		l = ProjectUtil.GetComponentFromObj<UILabel>(in2, "txt_param");
		if (fd.csvCityFacilityData.faciltyEffectA == 35001) {  l.text = "最大HP増加"; }
		else if (fd.csvCityFacilityData.faciltyEffectA == 35002)  { l.text = "物理攻撃力"; }
		else if (fd.csvCityFacilityData.faciltyEffectA == 35003)  { l.text = "魔法攻撃力"; }
		else if (fd.csvCityFacilityData.faciltyEffectA == 35004)  { l.text = "物理防御力"; }
		else if (fd.csvCityFacilityData.faciltyEffectA == 35005)  { l.text = "魔法防御力"; }
		else if (fd.csvCityFacilityData.faciltyEffectA == 35006)  { l.text = "SP最大値"; }
		else if (fd.csvCityFacilityData.faciltyEffectA == 35007)  { l.text = "アクションLv"; }
		else if (fd.csvCityFacilityData.faciltyEffectA == 35008)  { l.text = "オートアタックLv"; }
		else if (fd.csvCityFacilityData.faciltyEffectA == 35009)  { l.text = "ソウルアーツLv"; }
		ProjectUtil.GetComponentFromObj<UILabel>(in2, "num_paramup").text = val;
	}
	
	//メインUI更新
	private void setGuiBtm() {
		// The upgrade flags and costs are cleared before the null check, so an unknown facility
		// leaves them all false or zero.
		ProtocolMstCityFacilityPackData fd = GetCityFacilityData(mSelFacility.facilityId);
		mUpgradeMat = mUpgradeGold = mUpgradeRank = false;
		mUpgradeCostone = mUpgradeCost = 0;
		mUpgradeStone = false;
		if (fd != null) {
			// Status 1 or 2 offers the finish button, and status 4 unlocks the actions for a
			// finished facility. In a friend's city all three are off.
			bool u = mSelFacility.status == 1;
			bool s = mSelFacility.status == 2;
			bool c = mSelFacility.status == 4;
			if (mFriendData != null) { u = s = c = false; }
			mGuiBtmName.text = fd.csvCityFacilityData.name + " Lv." + mSelFacility.level.ToString();
			mGuiInfoName.text = mGuiCompleteName.text = mGuiCautionName.text = mGuiUpgradeName.text = fd.csvCityFacilityData.name;
			mGuiInfoLevel.text = mGuiCompleteLevel.text = mGuiCautionLevel.text = mGuiUpgradeLevel.text = mSelFacility.level.ToString();
			mGuiInfoLevelMax.text = mGuiUpgradeLevelMax.text = fd.csvCityFacilityData.maxLevel.ToString();
			mGuiInfoInfo.text = mGuiUpgradeInfo.text = fd.csvCityFacilityData.info;
			mGuiInfoImg.mainTexture = mGuiUpgradeImg.mainTexture = null;
			bool enabled = mField.getSkin(fd.csvCityFacilityData.facilityId) > 0;
			ProjectUtil.findObj(mGuiInfoImg.transform, "mark_skinchange").gameObject.SetActive(enabled);
			ProjectUtil.findObj(mGuiUpgradeImg.transform, "mark_skinchange").gameObject.SetActive(enabled);
			
			mGuiBtmInfo.SetActive(true);
			// Upgrade is offered only below max level. Collect appears for non-work type 1 and
			// Create for work-type type 1. Move is never offered in a friend's city.
			mGuiBtmUpgrade.SetActive(c && mSelFacility.level < fd.csvCityFacilityData.maxLevel);
			mGuiBtmStorage.SetActive(c && fd.csvCityFacilityData.facilityType != 0 && fd.csvCityFacilityData.isKeep != 0);
			mGuiBtmGet.SetActive(c && fd.csvCityFacilityData.facilityType == 1 && !fd.csvCityFacilityData.isWorkType);
			mGuiBtmFinish.SetActive(u || s);
			mGuiBtmCreate.SetActive(c && fd.csvCityFacilityData.facilityType == 1 && fd.csvCityFacilityData.isWorkType);
			mGuiBtmMove.SetActive(fd.csvCityFacilityData.isMove != 0 && mFriendData == null);
			mGuiBtmGrid.Reset();

			mGuiInfoCreate.SetActive(fd.csvCityFacilityData.isWorkType || fd.csvCityFacilityData.facilityType == 3);
			mGuiInfoProduct.SetActive(fd.csvCityFacilityData.facilityType == 1 && !fd.csvCityFacilityData.isWorkType);
			mGuiInfoBuildup.SetActive(fd.csvCityFacilityData.facilityType == 2);
			mGuiUpgradeProduct.SetActive(fd.csvCityFacilityData.facilityType == 1 || fd.csvCityFacilityData.facilityType == 3);
			mGuiUpgradeBuildup.SetActive(fd.csvCityFacilityData.facilityType == 2);

			int num = 0;
			if (!mOwnFacility.TryGetValue(fd.csvCityFacilityData.facilityId, out num)) {
				num = 0;
			}
			// The cap is worked out the same way as in setFacilityInfo, here for the info window's
			// owned count.
			BuildNum max = null;
			if (mFriendData != null) {
				max = new BuildNum();
				foreach(CityFacilityBuild line in fd.csvCityFacilityBuildList) {
					if (mBaseLevel >= line.baseLv && max.num < line.buildNum) {
						max.num = line.buildNum;
					}
				}
			} else if (!mNumFacility.TryGetValue(fd.csvCityFacilityData.facilityId, out max)) {
				max = new BuildNum();
			}
			ProjectUtil.GetComponentFromObj<UILabel>(mGuiInfoBuildup, "num_own").text = num.ToString().PadLeft(2);
			ProjectUtil.GetComponentFromObj<UILabel>(mGuiInfoBuildup, "num_ownmax").text = max.num.ToString().PadLeft(2);

			CityFacilityLevel fl = fd.csvCityFacilityLevelList.Find(dat => dat.level == mSelFacility.level);
			int n = 0;
			int ef = 0;
			if (fl != null) {
				n = fd.csvCityFacilityData.isWorkType ? fl.effectValueB : fl.effectValueA;
				ef = fl.effectValueA;
			}
			UILabel p = ProjectUtil.GetComponentFromObj<UILabel>(mGuiInfoProduct, "num_product");
			UILabel p2 = ProjectUtil.GetComponentFromObj<UILabel>(mGuiInfoCreate, "num_product");
			p.text = p2.text = n.ToString().PadLeft(6);
			ProjectUtil.GetComponentFromObj<UILabel>(mGuiInfoCreate, "txt_product").text
				= (fd.csvCityFacilityData.isWorkType ? "製作量" : "貯蔵量アップ");
			UILabel e = ProjectUtil.GetComponentFromObj<UILabel>(mGuiInfoBuildup, "num_paramup");
			e.text = "+" + (fd.csvCityFacilityData.faciltyEffectA < 35006 ? (ef*0.1f).ToString("0.#") + "%"
				: ef.ToString());
			UILabel l = ProjectUtil.GetComponentFromObj<UILabel>(mGuiInfoBuildup, "txt_param");
			if (fd.csvCityFacilityData.faciltyEffectA == 35001) {  l.text = "最大HP増加"; }
			else if (fd.csvCityFacilityData.faciltyEffectA == 35002)  { l.text = "物理攻撃力"; }
			else if (fd.csvCityFacilityData.faciltyEffectA == 35003)  { l.text = "魔法攻撃力"; }
			else if (fd.csvCityFacilityData.faciltyEffectA == 35004)  { l.text = "物理防御力"; }
			else if (fd.csvCityFacilityData.faciltyEffectA == 35005)  { l.text = "魔法防御力"; }
			else if (fd.csvCityFacilityData.faciltyEffectA == 35006)  { l.text = "SP最大値"; }
			else if (fd.csvCityFacilityData.faciltyEffectA == 35007)  { l.text = "アクションLv"; }
			else if (fd.csvCityFacilityData.faciltyEffectA == 35008)  { l.text = "オートアタックLv"; }
			else if (fd.csvCityFacilityData.faciltyEffectA == 35009)  { l.text = "ソウルアーツLv"; }

			// The next level's row is looked up only below max level. When it is null, both the
			// level-up and relics hints are hidden.
			CityFacilityLevel fld = mSelFacility.level < fd.csvCityFacilityData.maxLevel ? 
					fd.csvCityFacilityLevelList.Find(dat => dat.level == mSelFacility.level+1) : null;
			mGuiInfoLvup.SetActive(fd.csvCityFacilityData.facilityType != 0 && fld != null);
			mGuiInfoRelics.SetActive(fd.csvCityFacilityData.facilityType == 0 && fld != null);

			// The figures become gains from the current level to the next. For example, A going
			// from 100 to 130 shows "+30". At max level the gain is 0.
			if (fld == null) {
				n = ef = 0;
			} else {
				n = (fd.csvCityFacilityData.isWorkType ? fld.effectValueB : fld.effectValueA) - n;
				ef = fld.effectValueA - ef;
			}
			ProjectUtil.GetComponentFromObj<UILabel>(mGuiUpgradeProduct, "num_product").text = p.text + "([00ff00ff]+" + n.ToString() + "[-])";
			ProjectUtil.GetComponentFromObj<UILabel>(mGuiUpgradeProduct, "txt_product").text
				= (fd.csvCityFacilityData.facilityType == 1 ? "生産量(/時)" : "貯蔵量アップ");
			ProjectUtil.findObj(mGuiUpgradeProduct.transform, "txt_storage").gameObject.SetActive(fd.csvCityFacilityData.facilityType == 1);
			ProjectUtil.findObj(mGuiUpgradeProduct.transform, "num_storage").gameObject.SetActive(fd.csvCityFacilityData.facilityType == 1);
			ProjectUtil.findObj(mGuiUpgradeProduct.transform, "gageall").gameObject.SetActive(fd.csvCityFacilityData.facilityType == 1);
			// For percent effects the gain repeats the tenths scaling but leaves out the "%" sign.
			ProjectUtil.GetComponentFromObj<UILabel>(mGuiUpgradeBuildup, "num_paramup").text
				= e.text + "([00ff00ff]+" + (fd.csvCityFacilityData.faciltyEffectA < 35006 ? (ef*0.1f).ToString("0.#") :
					ef.ToString()) + "[-])";
			ProjectUtil.GetComponentFromObj<UILabel>(mGuiUpgradeBuildup, "txt_param").text = l.text;

			// The upgrade time in seconds is split into days, hours, minutes and seconds. For
			// example, 90061 gives "1日1時間1分1秒". 86430 gives "1日と30秒", because "と" joins days
			// directly to minutes or seconds when hours are zero. A time of zero gives an empty
			// string.
			long time = fld == null ? 0 : fld.upTime;
			long day = time / (24*60*60);
			long hour = time%(24*60*60)/(60*60);
			long minute = time%(60*60)/60;
			long second = time%60;
			string str = string.Empty;
			if (day > 0) {
				str += day.ToString() + "日";
				if (hour > 0) {
					str += hour.ToString() + "時間";
				} else if (minute > 0 || second > 0) {
					str += "と";
				}
			} else if (hour > 0) {
				str += hour.ToString() + "時間";
			}
			if (minute > 0) {
				str += minute.ToString() + "分";
			}
			if (second > 0) {
				str += second.ToString() + "秒";
			}
			ProjectUtil.GetComponentFromObj<UILabel>(mGuiUpgrade.transform, "num_time_finish").text = str;
			
			//必要素材のクリア
			List<Transform> mats = new List<Transform>();
			// The children are collected first so that destroying them does not happen while the
			// transform's child enumeration is still running.
			foreach(Transform tran in mGuiUpgradeItem.transform) {
				mats.Add(tran);
			}
			foreach(Transform mat in mats) {
				ProjectUtil.destroyObj(mat.gameObject);
			}

			// If there is no next level, rank stays 0 and mUpgradeRank and mUpgradeMat stay false.
			int rank = 0;
			if (fld != null) {
				rank = fld.upConditionUserRank;
				mUpgradeRank = rank <= DataManager.GetUserData().userLevel;
				
				mUpgradeMat = true;
				// Material slots with a value of zero or less are skipped. Id 20001 adds to the
				// gold cost instead of showing an icon. An unknown item fails the material check
				// but is still checked against the inventory. Owning less than val also fails it.
				for(int i=0; i<fld.needMaterialValue.Length; i++) {
					int val = fld.needMaterialValue[i];
					if (val <= 0) {
						continue;
					}
					int id = fld.needMaterial[i];
					if (id == 20001) {
						mUpgradeCost += val;
					} else {
						ItemModel item = ItemUtil.GetItemModel(id);
						if (item == null) {
							mUpgradeMat = false;
						} else {
							GameObject obj = GameObject.Instantiate(mGuiItemStack);
							obj.name = id.ToString();
							obj.transform.SetParent(mGuiUpgradeItem.transform, false);
							ItemIcon.setItemIcon(obj.transform, item, null);
							ProjectUtil.GetComponentFromObj<UILabel>(obj, "num_stack").text = val.ToString();
						}
						ItemData own = null;
						if (!DataManager.GetUserItemCommon().TryGetValue(id, out own) || own.num < val) {
							mUpgradeMat = false;
						}
					}
				}
				// The stone cost is stored, but none of the checks in this method compare it.
				mUpgradeCostone = fld.needStoneValue;
			}
			mGuiUpgradeItem.Reset();
			
			// The gold cost is only ever added to, so with no next level it stays 0 and this
			// passes.
			mUpgradeGold = mUpgradeCost <= DataManager.GetUserData().gold;
			
			mGuiUpgradeLvup.text = "ランク" + rank.ToString() + "以上";
			ProjectUtil.GetComponentFromObj<UILabel>(mGuiInfoLvup, "txt_lvup_rank").text = mGuiUpgradeLvup.text;
			ProjectUtil.GetComponentFromObj<UILabel>(mGuiInfoRelics, "txt_lvup_rank").text = mGuiUpgradeLvup.text;
			
			// The missing requirements are joined with "と". For example, short on rank and gold
			// gives "必要なプレイヤーランクとゴールドが不足しています".
			string refusal = string.Empty;
			if (!mUpgradeRank) {
				refusal += "プレイヤーランク";
			}
			if (!mUpgradeGold) {
				if (!string.IsNullOrEmpty(refusal)) { refusal += "と"; }
				refusal += "ゴールド";
			}
			if (!mUpgradeMat) {
				if (!string.IsNullOrEmpty(refusal)) { refusal += "と"; }
				refusal += "素材";
			}
			if (!string.IsNullOrEmpty(refusal)) {
				refusal = "必要な" + refusal + "が不足しています";
			}
			if (mTutorial != TUTORIAL.NONE) {
				refusal = string.Empty;
			}
			
			mGuiUpgradeCaution.text = string.IsNullOrEmpty(refusal) ? string.Empty : "[ffff00ff]" + refusal;

			// 完成ウィンドウ
			Transform ct = ProjectUtil.findObj(mGuiComplete.transform, "WindowAll");
			// mGuiBtmCreate was set earlier in this call, so the window switches between create
			// mode (gold, workPrice) and instant-complete mode (stone) based on that. Moving this
			// block above the button setup would read a stale state.
			ProjectUtil.GetComponentFromObj<UILabel>(ct, "txt_question").text = mGuiBtmCreate.activeSelf ? "製作" : "今すぐ完成";
			ProjectUtil.GetComponentFromObj<UILabel>(ct, "txt_complete").text = mGuiBtmCreate.activeSelf ? "製作する" : "完成させる";

			// The create time comes from the current level's effectValueA. It is formatted like
			// the upgrade time, prefixed with "完成まで", and shown only in create mode.
			time = fl == null ? 0 : fl.effectValueA;
			day = time / (24*60*60);
			hour = time%(24*60*60)/(60*60);
			minute = time%(60*60)/60;
			second = time%60;
			str = "完成まで";
			if (day > 0) {
				str += day.ToString() + "日";
				if (hour > 0) {
					str += hour.ToString() + "時間";
				} else if (minute > 0 || second > 0) {
					str += "と";
				}
			} else if (hour > 0) {
				str += hour.ToString() + "時間";
			}
			if (minute > 0) {
				str += minute.ToString() + "分";
			}
			if (second > 0) {
				str += second.ToString() + "秒";
			}
			ProjectUtil.GetComponentFromObj<UILabel>(ct, "txt_time").text = mGuiBtmCreate.activeSelf ? str : string.Empty;
			ProjectUtil.GetComponentFromObj<UILabel>(ct, "txt_info").text
				= mGuiBtmCreate.activeSelf ? "ゴールドを消費して製作しますか？" : "英霊石を消費して今すぐ完成させますか？";
			ProjectUtil.GetComponentFromObj<UISprite>(ct, "img_icon").spriteName
				= mGuiBtmCreate.activeSelf ? "icon_gold" : "icon_eireiseki";
			ProjectUtil.GetComponentFromObj<UILabel>(ct, "num_use").text
				= mGuiBtmCreate.activeSelf ? fd.csvCityFacilityData.workPrice.ToString() : string.Empty;
			// OK is always enabled for instant completion. For creation it is enabled only when
			// workPrice is within the user's gold, and the disable overlay mirrors this.
			mGuiCompleteOK.isEnabled = !mGuiBtmCreate.activeSelf || fd.csvCityFacilityData.workPrice <= DataManager.GetUserData().gold;
			ProjectUtil.findObj(mGuiCompleteOK.transform, "disable").gameObject.SetActive(!mGuiCompleteOK.isEnabled);

			// These run last, after the names, flags and costs above have been set.
			setGuiBtmInfo();
			setGuiLvUpCostInfo();
		}
	}
}
