/*
 * Drives the city scene's facility-related UI each update: the friend list or the visited friend's
 * panel, the development percentage, the placement lists, facility textures, tap handling and the
 * resource-collect icons. calcFacility refreshes mUserFacility, and updatePlacement,
 * updateSelFacility and updateProduct then read it, so it is expected to run before them. Facility
 * textures come from the lazily loaded mImgFacility cache, which returns null until a bundle has
 * loaded, so several passes retry each call. mIconFacility, built by updateProduct, decides which
 * taps in updateSelFacility collect resources instead of opening a facility.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

public partial class SceneCity : AbstractScene
{
	/// <summary>
	/// Has two modes. When a friend's city is shown (mFriendData set), it fills the friend's header
	/// panel. Otherwise it builds the friend bar list on the first call that has friends, and on
	/// later calls moves bars in and out of the scroll view.
	/// </summary>
	private void updateFriend()
	{
		if (mFriendData != null) {
			// If the item model lookup fails, mFriendHero stays null and this block reruns on the
			// next call; the childCount check keeps that from adding a second card icon.
			if (mFriendHero == null) {
				CharBaseData bsd = ItemUtil.GetItemModel(mFriendData.charaData.charaId) as CharBaseData;
				if (bsd != null) {
					// Uses the friend's city parameters that calcFacility stores in mFriendCity
					// while a friend's city is shown.
					mFriendHero = new CharData(
						bsd, mFriendData.charaData, mFriendCity, null,
						true);
				}
				Transform tf = ProjectUtil.findObj(mGuiFriend.transform, "icon_chara");
				if (tf.childCount == 0) {
					GameObject obj = UnityEngine.Object.Instantiate(mCardIcon);
					obj.transform.SetParent(tf, false);
					ProjectUtil.SetLayer(obj, mGuiFriend.layer);
				}
				
				CharCardIcon icon = ProjectUtil.GetComponentFromObj<CharCardIcon>(tf, "Card");
				icon.info = mFriendHero;

				ProjectUtil.GetComponentFromObj<UILabel>(
					mGuiFriend, "txt_friendname").text = mFriendData.userName;

				ControlUserTitle cut =
					ProjectUtil.findComponent<ControlUserTitle>(
						ProjectUtil.findObj(mGuiFriend.transform, "UserTitle"));
				cut.SetNickNameID(mFriendData.frontNicknameId,
				                  mFriendData.backNicknameId,
				                  mFriendData.setNicknameId);
				ProjectUtil.GetComponentFromObj<UILabel>(
					mGuiFriend, "num_level").text = mFriendData.userLevel.ToString();
				ProjectUtil.GetComponentFromObj<UILabel>(
					mGuiFriend, "txt_comment").text = mFriendData.comment;
			}
		}
		else {
			// With no friend data or an empty list, the friend button is disabled and nothing is
			// built.
			if (DataManager.GetFriendAllData() == null ||
			    DataManager.GetFriendAllData().friendDataList.Count <= 0) {
				mBtnRightFriend.isEnabled = false;
			}
			else {
				mBtnRightFriend.isEnabled = true;
				// The bars are built once; after that only their parenting and icon data change,
				// so a non-empty mFriendList is never rebuilt here.
				if (mFriendList.Count <= 0) {
					// Starting half a bar down puts bar i's centre at -(i+0.5)*size; with size 100
					// the bars sit at -50, -150, -250.
					float y = -mFriendBarSize * 0.5f;
					foreach (FriendUserData fud in
					         DataManager.GetFriendAllData().friendDataList) {
						// New bars are parked under mUnUse until the recycle pass finds them
						// inside the visible scroll area.
						Transform tf = UnityEngine.Object.Instantiate(mGuiFriendBar).transform;
						tf.name = fud.friendId;
						tf.SetParent(mUnUse.transform, false);

						ProjectUtil.GetComponentFromObj<UILabel>(
							tf, "txt_guildname").text = fud.guildName;
						// The guild row is hidden when the friend has no guild name.
						ProjectUtil.findObj(
							tf, "Guildname").gameObject.SetActive(
								!string.IsNullOrEmpty(fud.guildName));

						ProjectUtil.GetComponentFromObj<UILabel>(
							tf, "txt_friendname").text = fud.userName;

						ControlUserTitle cut =
							ProjectUtil.findComponent<ControlUserTitle>(
								ProjectUtil.findObj(tf, "UserTitle"));
						cut.SetNickNameID(fud.frontNicknameId,
						                  fud.backNicknameId,
						                  fud.setNicknameId);

						ProjectUtil.GetComponentFromObj<UILabel>(
							tf, "num_level").text = fud.userLevel.ToString();
						UILabel atk = ProjectUtil.GetComponentFromObj<UILabel>(
							tf, "num_total");
						// Not every bar layout has a num_total label, so it is set only when
						// found.
						if (atk != null) {
							atk.text = fud.totalHeroPower.ToString ("#,0");
						}
						ProjectUtil.GetComponentFromObj<UILabel>(
							tf, "txt_comment").text = fud.comment;

						// lastUpdateTime is treated as ticks and turned into whole seconds. Only
						// the largest non-zero unit is shown: 90000 s gives day 1, 7200 s gives 2
						// hours, and 59 s gives 0 minutes.
						long sec = TimeManager.Now.Ticks - fud.lastUpdateTime;
						sec /= System.TimeSpan.TicksPerSecond;
						long day = sec / (24L * 60 * 60);
						long hou = (sec % (24L * 60 * 60)) / (60 * 60);
						long min = (sec % (60 * 60)) / (60);
						string str = string.Empty;
						if (day > 0)
							str += day.ToString() + "日";
						else if (hou > 0)
							str += hou.ToString() + "時間";
						else
							str += min.ToString() + "分";
						ProjectUtil.GetComponentFromObj<UILabel>(
							tf, "num_login").text = str + "前";
						
						Transform card = UnityEngine.Object.Instantiate(mCardIcon).transform;
						card.name = fud.charaData.charaId.ToString("D4");
						card.SetParent(ProjectUtil.findObj(tf, "icon_chara"), false);
						ProjectUtil.SetLayer(card.gameObject, mGuiFriendBar.layer);

						EventDelegate.Add(ProjectUtil.GetComponentFromObj<UIButton>(
							tf, "Btn_city").onClick, ClickFriendCity);

						FriendList fl = new FriendList();
						fl.obj = tf;
						CharBaseData bsd = ItemUtil.GetItemModel(fud.charaData.charaId) as CharBaseData;
						// data is null when the character model is missing; the recycle pass then
						// assigns null info to that card.
						fl.data = (bsd == null) ? null :
							new CharData(
								bsd, fud.charaData, DataManager.mCityParam, null,
								true);
						fl.icon = ProjectUtil.GetComponentFromObj<CharCardIcon>(card, "Card");

						fl.obj.localPosition = new Vector3(0.0f, y, 0.0f);
						y -= mFriendBarSize;

						mFriendList.Add(fl);
					}

					// After n bars y equals -(n+0.5)*size, so the content height is n*size plus a
					// 50 margin; 3 bars of 100 give 350.
					mScrFriend.setSize(-y - mFriendBarSize * 0.5f + 50.0f);
					mScrFriend.resetScroll(0.0f);
				}
				else {
					// Only bars inside the visible range are attached to the scroll view and given
					// their CharData; bars leaving it go back to mUnUse with the icon cleared.
					// When mFriendMode is false, every bar is parked.
					foreach (FriendList fl in mFriendList) {
						if (mFriendMode && mScrFriend.chkIn(
							fl.obj.localPosition.y, 0.0f)) {
							if (fl.obj.parent != mScrFriend.transform) {
								fl.obj.SetParent(mScrFriend.transform, false);
								fl.icon.info = fl.data;
							}
						}
						else if (fl.obj.parent == mScrFriend.transform) {
							fl.obj.SetParent(mUnUse.transform, false);
							fl.icon.info = null;
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Reads the facilities from mField, finds the base facility's level, and in the player's own
	/// city updates areas and per-facility build limits. It then counts owned facilities, shows the
	/// development percentage and stores the city parameters for whichever city is shown.
	/// </summary>
	private void calcFacility()
	{
		mUserFacility = mField.getUserFacility();
		foreach(UserCityFacility uf in mUserFacility) {
			ProtocolMstCityFacilityPackData fdat = GetCityFacilityData(uf.facilityId);
			// The first facility of type 0 sets the base level and cap; if none is found,
			// mBaseLevel and mBaseMax keep their previous values.
			if(fdat != null&&fdat.csvCityFacilityData.facilityType==0) {
				mBaseLevel = uf.level;
				mBaseMax = fdat.csvCityFacilityData.maxLevel;
				break;
			}
		}
		
		if(mFriendData==null) {
			List<UserCityArea> ar = mField.getUserArea();
			foreach(UserCityArea ac in ar) {
				// Known areas are updated in place instead of being replaced by new objects.
				if(mUserArea.ContainsKey(ac.areaId)) {
					mUserArea[ac.areaId].UpdateParameter(ac);
				}
				else {
					mUserArea.Add(ac.areaId,new UserCityArea(ac));
				}
			}
			
			System.Collections.Generic.IList<ProtocolMstCityFacilityPackData> list = GetCityFacilityData();
			if(list!=null) {
				foreach(ProtocolMstCityFacilityPackData pdat in list) {
					int nmb = 0;
					// The build limit is the largest buildNum among tiers whose baseLv the base
					// level reaches. With tiers (baseLv 1, 1) and (3, 2), level 4 gives 2, level 2
					// gives 1 and level 0 gives 0.
					foreach(CityFacilityBuild cf in pdat.csvCityFacilityBuildList) {
						if(mBaseLevel>=cf.baseLv&&nmb<cf.buildNum)
							nmb = cf.buildNum;
					}
					BuildNum bn = null;
					// A raised limit sets the entry's mark and mNewFacility. A facility seen for
					// the first time is recorded without the mark, and a lower limit never reduces
					// the stored num.
					if(mNumFacility.TryGetValue(pdat.csvCityFacilityData.facilityId,out bn)) {
						if(bn.num<nmb) {
							bn.num = nmb;
							bn.mark = true;
							mNewFacility = true;
						}
					}
					else {
						bn = new BuildNum();
						bn.num = nmb;
						mNumFacility.Add(pdat.csvCityFacilityData.facilityId,bn);
					}
				}
			}
		}
		
		// Rebuilt from scratch on each call as a count of facilities per facilityId, including
		// stored ones.
		mOwnFacility.Clear();
		float area = 0.0f;
		foreach(UserCityFacility uf in mUserFacility) {
			if(mOwnFacility.ContainsKey(uf.facilityId)) {
				mOwnFacility[uf.facilityId]++;
			}
			else {
				mOwnFacility.Add(uf.facilityId,1);
			}
			// Facilities with areaId 1 or below and stored (KEEP) facilities are counted as owned
			// but add nothing to development.
			if(uf.areaId<=1||uf.status==(int)SceneCity.FACILITY_STATUS.KEEP)
				continue;
			ProtocolMstCityFacilityPackData fdat = GetCityFacilityData(uf.facilityId);
			if(fdat==null)
				continue;
			// Each facility adds its footprint in cells times its level fraction; a 2x2-cell
			// facility at level 3 of 5 adds 4*0.6 = 2.4.
			area += (float)(fdat.csvCityFacilityData.width/mField.cellSize*
				(fdat.csvCityFacilityData.height/mField.cellSize))*
				(float)uf.level/(float)fdat.csvCityFacilityData.maxLevel;
		}
		int total = mField.getAreaDevlopBase();
		// work is the percentage in tenths: base 20 with area 2.44 gives 200+24 = 224, shown as
		// "22." and "4%".
		int work = total*10+(int)(area*10.0f+0.5f);
		total += mField.getAreaDevlop();
		mLblDevlop1.text = (work/10).ToString()+".";
		mLblDevlop2.text = (work%10).ToString()+"%";
		mLblDevlopMax.text = "/"+total.ToString()+"%";

		// The player's own parameters go to DataManager; a visited friend's parameters go to
		// mFriendCity for the friend hero in updateFriend.
		if(mFriendData==null) {
			DataManager.mCityParam = CalcCityParam(mUserFacility);
		}
		else {
			mFriendCity = CalcCityParam(mUserFacility);
		}
	}
	
	/// <summary>
	/// When mPlacement is 1, it syncs the storage list with stored (KEEP) facilities and builds the
	/// catalogue lists, then increments mPlacement so that sync runs once per entry. Every call
	/// fills in textures that are still missing, because getImgFacility returns null until a bundle
	/// has loaded.
	/// </summary>
	private void updatePlacement()
	{
		if(mPlacement==1) {
			mCostFacility.Clear();
			foreach(UserCityFacility uf in mUserFacility) {
				GameObject obj = null;
				// Storage entries are named "S" plus the five-digit dataId (42 gives "S00042");
				// the texture pass below parses the id back with Substring(1).
				string lab = "S"+uf.dataId.ToString("D5");
				foreach(GameObject go in mFacilityStorage) {
					if(go.name==lab) {
						obj = go;
						break;
					}
				}
				
				ProtocolMstCityFacilityPackData fdat = GetCityFacilityData(uf.facilityId);
				// Entries for facilities that are no longer stored, or that have no master data,
				// are destroyed.
				if(fdat==null||uf.status!=(int)SceneCity.FACILITY_STATUS.KEEP) {
					if(obj!=null) {
						mFacilityStorage.Remove(obj);
						ProjectUtil.destroyObj(obj);
						obj = null;
					}
				}
				else {
					if(obj==null) {
						obj = UnityEngine.Object.Instantiate(mGuiFacilityInfo);
						obj.name = lab;
						setFacilityBase(obj,fdat.csvCityFacilityData);
						mFacilityStorage.Add(obj);
					}
					setFacilityInfo(obj,fdat,uf.level,true);
				}
			}
			
			System.Collections.Generic.IList<ProtocolMstCityFacilityPackData> list
				= GetCityFacilityData();
			if(list!=null) {
				foreach(ProtocolMstCityFacilityPackData pdat in list) {
				//施設リスト表示判定
				if (pdat.csvCityFacilityData.isMove == 0) 
						continue;
					if (pdat.csvCityFacilityData.isDispList == 0)
						continue;
				
					List<GameObject> guilist = null;
					// Production, storage and compose facilities go to the product list and
					// build-up facilities to the build-up list; other types are skipped.
					if(pdat.csvCityFacilityData.facilityType==(int)SceneCity.FACILITY_TYPE.PRODUCT||
					   pdat.csvCityFacilityData.facilityType==(int)SceneCity.FACILITY_TYPE.STORAGE||
					   pdat.csvCityFacilityData.facilityType==(int)SceneCity.FACILITY_TYPE.COMPOSE) {
						guilist = mFacilityProduct;
					}
					else if(pdat.csvCityFacilityData.facilityType==(int)SceneCity.FACILITY_TYPE.BUILDUP) {
						guilist = mFacilityBuildup;
					}
					else
						continue;
					
					GameObject obj = null;
					// Catalogue entries are named "F" plus the five-digit facilityId, which the
					// texture pass parses to load the level-1 image.
					string lab = "F"+pdat.csvCityFacilityData.facilityId.ToString("D5");
					foreach(GameObject go in guilist) {
						if(go.name==lab) {
							obj = go;
							break;
						}
					}
					if(obj==null) {
						obj = UnityEngine.Object.Instantiate(mGuiFacilityInfo);
						obj.name = lab;
						setFacilityBase(obj,pdat.csvCityFacilityData);
						guilist.Add(obj);
					}
					setFacilityInfo(obj,pdat,1,false);
				}
			}
			
			mPlacement++;
		}
		
		foreach(GameObject go in mFacilityStorage) {
			Transform tf = ProjectUtil.findObj(go.transform,"Default");
			UITexture t = ProjectUtil.GetComponentFromObj<UITexture>(tf,"Img_facility");
			if(t.mainTexture==null) {
				// The name holds a dataId, so the matching user facility supplies the facilityId
				// and the current level for the image.
				int id = int.Parse(go.name.Substring(1));
				foreach(UserCityFacility uf in mUserFacility) {
					if(uf.dataId==id) {
						t.mainTexture = getImgFacility(uf.facilityId,uf.level);
						break;
					}
				}
			}
		}
		
		foreach(GameObject go in mFacilityProduct) {
			Transform tf = ProjectUtil.findObj(go.transform,"Default");
			UITexture t = ProjectUtil.GetComponentFromObj<UITexture>(tf,"Img_facility");
			if(t.mainTexture==null) {
				t.mainTexture = getImgFacility(int.Parse(go.name.Substring(1)),1);
			}
		}
		
		foreach(GameObject go in mFacilityBuildup) {
			Transform tf = ProjectUtil.findObj(go.transform,"Default");
			UITexture t = ProjectUtil.GetComponentFromObj<UITexture>(tf,"Img_facility");
			if(t.mainTexture==null) {
				t.mainTexture = getImgFacility(int.Parse(go.name.Substring(1)),1);
			}
		}
	}
	
	/// <summary>
	/// Looks up the level entry for the given level and keys the cache by "img_" plus its asset
	/// name. The first request adds a null placeholder, starts the bundle load and returns null.
	/// Later calls store and return the texture once the bundle reports loaded, so callers must
	/// keep retrying while they get null. An unknown facility or level always returns null.
	/// </summary>
	private Texture getImgFacility(int id,int lvl)
	{
		ProtocolMstCityFacilityPackData fdat = GetCityFacilityData(id);
		if(fdat==null)
			return null;
		
		CityFacilityLevel lv = fdat.csvCityFacilityLevelList.Find (
			delegate(CityFacilityLevel dat) {
			return(dat.level==lvl);
		});
		if(lv==null)
			return null;
		
		string lab = "img_"+lv.assetName;
		
		if(mImgFacility.ContainsKey(lab)) {
			// A placeholder stays null until the bundle is loaded and yields a non-null object.
			if(mImgFacility[lab]==null&&AssetUtil.CheckAssetBundleLoaded(lab)) {
				object obj = AssetUtil.GetAssetBundle(lab);
				if(obj!=null)
					mImgFacility[lab] = (Texture)obj;
			}
		}
		else {
			mImgFacility.Add(lab,null);
			// The same GetType() owner is passed to UnloadAssetBundle in clrImgFacility.
			AssetUtil.LoadAssetBundle("Textures/City/Facility/"+lab,GetType(),0);
		}
		return mImgFacility[lab];
	}
	
	/// <summary>
	/// Detaches every facility texture from the info, upgrade and list widgets first, then unloads
	/// each bundle the cache requested and empties the cache, so the next getImgFacility call
	/// starts fresh loads.
	/// </summary>
	private void clrImgFacility()
	{
		mGuiInfoImg.mainTexture = mGuiUpgradeImg.mainTexture = null;
		foreach(GameObject go in mFacilityStorage) {
			Transform tf = ProjectUtil.findObj(go.transform,"Default");
			UITexture t = ProjectUtil.GetComponentFromObj<UITexture>(tf,"Img_facility");
			t.mainTexture = null;
		}
		foreach(GameObject go in mFacilityProduct) {
			Transform tf = ProjectUtil.findObj(go.transform,"Default");
			UITexture t = ProjectUtil.GetComponentFromObj<UITexture>(tf,"Img_facility");
			t.mainTexture = null;
		}
		foreach(GameObject go in mFacilityBuildup) {
			Transform tf = ProjectUtil.findObj(go.transform,"Default");
			UITexture t = ProjectUtil.GetComponentFromObj<UITexture>(tf,"Img_facility");
			t.mainTexture = null;
		}
		// The keys are copied because writing to the dictionary while enumerating its Keys
		// directly can invalidate the enumerator.
		System.Collections.Generic.List<string> remkey = 
			new System.Collections.Generic.List<string>(mImgFacility.Keys);
		foreach(string lab in remkey) {
			mImgFacility[lab] = null;
			AssetUtil.UnloadAssetBundle(lab,GetType(),true);
		}
		mImgFacility.Clear();
	}	
	
	/// <summary>
	/// On a new selection in the player's own city, it decides whether the tap finishes a timed
	/// build or upgrade, collects resources, or is consumed; a consumed tap cancels the field
	/// selection and leaves cf null. It then syncs mSelFacility, handles touch-collect when nothing
	/// is selected, and otherwise refreshes the info panel.
	/// </summary>
	private void updateSelFacility()
	{
		UserCityFacility cf = mField.getSelFacility();
		// Reacts only when the field selection differs from mSelFacility, and never in a friend's
		// city.
		if(cf!=null&&mSelFacility!=cf&&mFriendData==null) {
			int cmd = -1;
			if(cf.IsActionComplete(TimeManager.Now)<=0) {
				ProtocolMstCityFacilityPackData fdat =
					GetCityFacilityData(cf.facilityId);
				if(fdat!=null) {
					if(fdat.csvCityFacilityData.facilityType==
					    (int)SceneCity.FACILITY_TYPE.STORAGE&&
					   mIconFacility.Count>0) {
						if(cf.status==(int)SceneCity.FACILITY_STATUS.BUILD||
						   cf.status==(int)SceneCity.FACILITY_STATUS.UPGRADE) {
							if(chkCollectAll()) {
								mStoFacility = cf;
							}
							
							mField.cancelFacility();
							cf = null;
						}
					}
				}
				// The finish calls return a command index; cmd stays -1 when no timer finished.
				if(cf!=null&&cf.status==(int)SceneCity.FACILITY_STATUS.BUILD)
					cmd = mField.buildFinishFacility();
				else if(cf!=null&&cf.status==(int)SceneCity.FACILITY_STATUS.UPGRADE)
					cmd = mField.upgradeFinishFacility();
			}
			if(cf!=null) {
				// During the BUILD_INFO tutorial, the finish is forced regardless of the timer,
				// and its command is not queued.
				if(mTutorial==TUTORIAL.BUILD_INFO) {
					mField.buildFinishFacility();
					// mCompFacility is keyed by dataId, so each facility gets at most one
					// completion animation.
					if(!mCompFacility.ContainsKey(cf.dataId)) {
						GameObject obj = UnityEngine.Object.Instantiate(mAnimComplete);
						obj.transform.SetParent(mGuiIcon, false);
						NGUIAEImageExt.Play(
							obj.GetComponent<AEAuth3.NGUIAEImage>());
						mCompFacility.Add(cf.dataId,obj);
					}
					mField.cancelFacility();
					cf = null;
				}
				else if(cmd>=0) {
					mCmd.Add(cmd);
					if(!mCompFacility.ContainsKey(cf.dataId)) {
						GameObject obj = UnityEngine.Object.Instantiate(mAnimComplete);
						obj.transform.SetParent(mGuiIcon, false);
						NGUIAEImageExt.Play(
							obj.GetComponent<AEAuth3.NGUIAEImage>());
						mCompFacility.Add(cf.dataId,obj);
					}
					mField.cancelFacility();
					cf = null;
				}
				else if(cf.status==(int)SceneCity.FACILITY_STATUS.WORKING&&
				        mIconFacility.ContainsKey(cf.dataId)) {
	                collectProduction(cf);
					mField.cancelFacility();
					cf = null;
	            }
				else if(cf.status==(int)SceneCity.FACILITY_STATUS.IN_SERVICE&&
				        mIconFacility.ContainsKey(cf.dataId)) {
					collectMatrial(cf);
					mField.cancelFacility();
					cf = null;
				}
				else if(DataManager.GetUserData ().TutorialNo < UserData.TutorialData.TD_SubQuestOpen) {
					ProtocolMstCityFacilityPackData fdat =
						GetCityFacilityData(cf.facilityId);
					if (fdat == null || fdat.csvCityFacilityData.facilityType == (
						int)SceneCity.FACILITY_TYPE.HOMEBASE) {
						mCharRelics = true;
						mField.cancelFacility();
						cf = null;
					}
				}
			}
		}
		
		// On a selection change, the menu is cancelled only when nothing was selected before, and
		// every bottom-panel flag is reset.
		if(mSelFacility!=cf) {
			if(mSelFacility==null)
				CmnMenu.GetInstance().cancelMenu();
			mBtmInfo = mBtmUpgrade = false;
			mBtmUpgradeBuyStone = 0;
			mBtmStorage = mBtmComplete = mBtmCreate = false;
			
			mSelFacility = cf;
			if(mSelFacility!=null)
				mArrange = 0;
		}
		
		// With nothing selected, touching a facility that has a collect icon collects it and then
		// calls setCollectAll on the field.
		if(mSelFacility==null) {
			cf = mField.getTouchFacility();
			if(cf!=null&&mIconFacility.ContainsKey(cf.dataId)) {
				if(cf.status==(int)SceneCity.FACILITY_STATUS.WORKING)
					collectProduction(cf);
				else if(cf.status==((int)SceneCity.FACILITY_STATUS.IN_SERVICE))
					collectMatrial(cf);
				mField.setCollectAll();
			}
		}
		else {
			if(mBtmInfo||mBtmUpgrade)
				setGuiBtmInfo();
			
			// The image is fetched again while it is null, which covers both clrImgFacility
			// clearing it and getImgFacility still loading.
			if(mGuiInfoImg.mainTexture==null) {
				UITexture t = mGuiInfoImg;
				Texture tx = getImgFacility(mSelFacility.facilityId,mSelFacility.level);
				mGuiUpgradeImg.mainTexture = tx;
				t.mainTexture =  tx;
			}
		}
	}
	
	/// <summary>
	/// The first pass sums storage capacity per item and finds the highest compose level. The
	/// second pass totals production per resource, sets mSelCollect and decides which production
	/// facilities show a collect icon. Stale icons are then pruned, the field and the get-all
	/// button are updated, one collect-all entry is processed, and a deferred storage facility is
	/// handled.
	/// </summary>
	private void updateProduct()
	{
		System.Collections.Generic.List<int> key =
			new System.Collections.Generic.List<int>();
		mSumGem = mSumStone = mSumWood = mSumGold = 0;
		mStorageFacility = new System.Collections.Generic.Dictionary<int, int>();
		mComposeLevel = 0;

		foreach(UserCityFacility uf in mUserFacility) {
			// Only facilities in service or upgrading count toward capacity and compose level.
			if(uf.status != (int)SceneCity.FACILITY_STATUS.IN_SERVICE &&
			   uf.status != (int)SceneCity.FACILITY_STATUS.UPGRADE) {
				continue;
			}
			ProtocolMstCityFacilityPackData fdat = GetCityFacilityData(uf.facilityId);
			if(fdat==null)
				continue;
			if(fdat.csvCityFacilityData.facilityType==
			   (int)SceneCity.FACILITY_TYPE.STORAGE) {
				CityFacilityLevel cl = fdat.csvCityFacilityLevelList.Find (
                	delegate(CityFacilityLevel dat) {
                    return(dat.level==uf.level);
            	});
				if(cl==null||cl.effectValueA<=0)
					continue;
				// Capacity is keyed by the produced item id, so two wood storages of 100 and 50
				// give 150.
				if(mStorageFacility.ContainsKey(fdat.csvCityFacilityData.faciltyEffectA)) {
					mStorageFacility[fdat.csvCityFacilityData.faciltyEffectA]
						+= cl.effectValueA;
				}
				else {
					mStorageFacility[fdat.csvCityFacilityData.faciltyEffectA]
						= cl.effectValueA;
				}
			}
			else if(fdat.csvCityFacilityData.facilityType==
			    (int)SceneCity.FACILITY_TYPE.COMPOSE) {
				if(mComposeLevel<uf.level) {
					mComposeLevel = uf.level;
				}
			}
		}
		
		DateTime base_time = TimeManager.Now;
		// Midnight today plus one year serves as a far-off time; GetProductNum at that time gives
		// max, the denominator of the fill rate.
		DateTime second_time = new DateTime(base_time.Year,base_time.Month,base_time.Day).AddYears(1);
		foreach(UserCityFacility uf in mUserFacility) {
			ProtocolMstCityFacilityPackData fdat = GetCityFacilityData(uf.facilityId);
			if(fdat==null)
				continue;
			CityFacilityLevel cl = fdat.csvCityFacilityLevelList.Find (
                delegate(CityFacilityLevel dat) {
                    return(dat.level==uf.level);
            });
			if(cl==null||fdat.csvCityFacilityData.facilityType!=(int)SceneCity.FACILITY_TYPE.PRODUCT||
			   cl.effectValueB<=0) {
				continue;
			}
			// Work-type facilities get an icon only in the player's own city, while WORKING, and
			// once their timer is done; their collect amount is effectValueB.
			if(fdat.csvCityFacilityData.isWorkType) {
				if(mFriendData!=null||uf.status!=(int)SceneCity.FACILITY_STATUS.WORKING||
				   uf.IsActionComplete(TimeManager.Now)>0) {
					continue;
				}
				if(mSelFacility!=null&&mSelFacility.dataId==uf.dataId)
					mSelCollect = cl.effectValueB;
			}
			else {
				if(uf.status!=(int)SceneCity.FACILITY_STATUS.IN_SERVICE&&uf.status!=(int)SceneCity.FACILITY_STATUS.UPGRADE
				   &&uf.status!=(int)SceneCity.FACILITY_STATUS.WORKING) {
					continue;
				}
				int space = 0;
				if(!mStorageFacility.TryGetValue(fdat.csvCityFacilityData.faciltyEffectA,out space))
					space = 0;
				// get uses the summed storage space for the item; max is computed without it.
				int get = uf.GetProductNum(base_time,cl,space);
				int max = uf.GetProductNum(second_time,cl);
				if(max<1)
					continue;
				
				// effectValueA is added to the four resource totals even in a friend's city; other
				// items are not totalled.
				if(fdat.csvCityFacilityData.faciltyEffectA==
				   ItemDef.ITEM_ID_GOOLD) {
					mSumGold += cl.effectValueA;
				}
				else if(fdat.csvCityFacilityData.faciltyEffectA==
				    ItemDef.ITEM_ID_CITY_MATERIAL000){
					mSumWood += cl.effectValueA;
				}
				else if(fdat.csvCityFacilityData.faciltyEffectA==
				        ItemDef.ITEM_ID_CITY_MATERIAL001){
					mSumStone += cl.effectValueA;
				}
				else if(fdat.csvCityFacilityData.faciltyEffectA==
				        ItemDef.ITEM_ID_CITY_MATERIAL002){
					mSumGem += cl.effectValueA;
				}
				
				if(mFriendData!=null)
					continue;
				
				if(mSelFacility!=null&&mSelFacility.dataId==uf.dataId) {
					mSelCollect = get;
				}
				// Upgrading and working facilities count toward the totals, but only in-service
				// ones can get an icon.
				if(uf.status!=(int)SceneCity.FACILITY_STATUS.IN_SERVICE)
					continue;
				
				// During tutorial steps 300 to 302, gold producers always get an icon. Otherwise
				// icons are skipped in any tutorial or while going home, and need a fill rate of
				// at least ICON_RATE; get 30 of max 120 gives 25.
				if(((int)mTutorial<300||(int)mTutorial>302||
				   fdat.csvCityFacilityData.faciltyEffectA!=
				   ItemDef.ITEM_ID_GOOLD)) {
					if(mTutorial!=TUTORIAL.NONE||mGoHome)
						continue;
					int rate = (int)(get*100.0/max);
					if(rate<ICON_RATE)
						continue;
				}
			}
			
			// key collects the dataIds that should have an icon after this pass.
			key.Add(uf.dataId);
			if(!mIconFacility.ContainsKey(uf.dataId)) {
				GameObject obj = UnityEngine.Object.Instantiate(mGuiGet);
				obj.name = "get_icon_"+uf.dataId.ToString("D5");
				obj.transform.SetParent(mGuiIcon, false);
				obj.AddComponent<NGUIOnClick>().add(new NGUIOnClick.Callback(ClickIcon));
				UISprite ust = ProjectUtil.GetComponentFromObj<UISprite>(obj,"img_icon");
				if(fdat.csvCityFacilityData.faciltyEffectA
				   ==ItemDef.ITEM_ID_GOOLD) {
					ust.spriteName = "icon_gold";
				}
				else if(fdat.csvCityFacilityData.faciltyEffectA
				        ==ItemDef.ITEM_ID_CITY_MATERIAL000) {
					ust.spriteName = "icon_wood";
				}
				else if(fdat.csvCityFacilityData.faciltyEffectA
				        ==ItemDef.ITEM_ID_CITY_MATERIAL001) {
					ust.spriteName = "icon_stone";
				}
				else if(fdat.csvCityFacilityData.faciltyEffectA
				        ==ItemDef.ITEM_ID_CITY_MATERIAL002) {
					ust.spriteName = "icon_gem";
				}
				else if(fdat.csvCityFacilityData.faciltyEffectA
				        ==ItemDef.ITEM_ID_KEY_ATR) {
					ust.spriteName = "icon_key_atr";
				}
				else if(fdat.csvCityFacilityData.faciltyEffectA
				        ==ItemDef.ITEM_ID_KEY_GLOW) {
					ust.spriteName = "icon_key_glow";
				}
				else {
					ust.spriteName = "icon_eireiseki";	
				}				
				
				mIconFacility.Add(uf.dataId,obj);
			}
			// Icons are hidden, not destroyed, during placement, friend mode, item work or a
			// running collect-all.
			mIconFacility[uf.dataId].SetActive(
				mPlacement<=0&&!mFriendMode&&mItemWorks<=0&&mCollectAll==null);
		}
		System.Collections.Generic.List<int> remkey =
			new System.Collections.Generic.List<int>();
		// Icons missing from key are gathered first and removed afterwards, so the dictionary is
		// not changed during enumeration.
		foreach(int id in mIconFacility.Keys) {
			if(!key.Contains(id))
				remkey.Add(id);
		}
		foreach(int id in remkey) {
			ProjectUtil.destroyObj(mIconFacility[id]);
			mIconFacility[id] = null;
			mIconFacility.Remove(id);
		}
		mField.setCollectFacility(new List<int>(mIconFacility.Keys));
		
		// Get-all is enabled only with icons present, no tutorial, not going home, no single
		// collect in progress and no collect-all running on either side.
		mBtnRightGetAll.isEnabled = mIconFacility.Count>0&&mTutorial==TUTORIAL.NONE&&!mGoHome&&
			mCollect<=0&&mCollectAll==null&&!mField.isCollectAll();
		
		// The queue processes one facility at a time: each collect resets mCollectAllItvl to 0.25,
		// and the next entry waits until it drops to zero or below. An empty queue is set to null,
		// which ends the collect-all.
		if(mCollect<=0&&mCollectAll!=null) {
			if(mCollectAll.Count>0) {
				if(mCollectAllItvl<=0.0f) {
					if(mCollectAll[0].status==(int)SceneCity.FACILITY_STATUS.WORKING) {
	                    collectProduction(mCollectAll[0]);
	                }
					else if(mCollectAll[0].status==(int)SceneCity.FACILITY_STATUS.IN_SERVICE) {
						collectMatrial(mCollectAll[0],true);
					}
					mField.setTargetPos(mCollectAll[0].areaId);
					mCollectAll.RemoveAt(0);
					mCollectAllItvl = 0.25f;
				}
			}
			else {
				mCollectAll = null;
			}
		}
		// Once no collect-all runs, the deferred storage facility is reselected: a stored one is
		// relocated, and one not building or upgrading issues the storage command. mStoFacility is
		// cleared in every case.
		if(mCollectAll==null&&mStoFacility!=null) {
			mField.setSelFacility(mStoFacility);
			ProtocolMstCityFacilityPackData fdat = GetCityFacilityData(mStoFacility.facilityId);
			if(fdat!=null&&fdat.csvCityFacilityData.facilityType==
			   (int)SceneCity.FACILITY_TYPE.STORAGE) {
				if(mStoFacility.status==(int)SceneCity.FACILITY_STATUS.KEEP)
					mField.relocateFacility(mStoFacility.dataId);
				else if(mStoFacility.status!=(int)SceneCity.FACILITY_STATUS.BUILD&&
				        mStoFacility.status!=(int)SceneCity.FACILITY_STATUS.UPGRADE) {
					int cmd = mField.storageFacility();
					if(cmd>=0)
						mCmd.Add(cmd);
				}
			}
			mStoFacility = null;
		}
	}

	/// <summary>
	/// Copies the three material counts into both gauges and destroys coin-get effects whose
	/// animation has stopped, or all of them during placement, friend mode or item work.
	/// </summary>
	private void updateMaterial()
	{
		UILabel ul = ProjectUtil.GetComponentFromObj<UILabel>(
			mAnmGage.
			transform,
			"num_wood");

		// PadLeft(4) right-aligns the counts, so 7 becomes "   7".
		string str = DataManager.GetUserData().material[0]
			.ToString().PadLeft(4);
		ProjectUtil.GetComponentFromObj<UILabel>(
			mGuiFacilityGage,
			"num_wood").text = str;
		ul.text = str;

		ul = ProjectUtil.GetComponentFromObj<UILabel>(mAnmGage.
			transform,
			"num_stone");
		str = DataManager.GetUserData().material[1]
			.ToString().PadLeft(4);
		ProjectUtil.GetComponentFromObj<UILabel>(mGuiFacilityGage,"num_stone").text = str;
		ul.text = str;
		
		ul = ProjectUtil.GetComponentFromObj<UILabel>(
			mAnmGage.
			transform,
			"num_gem");
		str = DataManager.GetUserData().material[2]
			.ToString().PadLeft(4);
		ProjectUtil.GetComponentFromObj<UILabel>(mGuiFacilityGage,"num_gem").text = str;
		ul.text = str;

		System.Collections.Generic.List<int> key =
			new System.Collections.Generic.List<int>();
		// Finished effects are listed first and destroyed after the loop, so mCoinget is not
		// changed while it is enumerated.
		foreach(var kvp in mCoinget) {
			bool rem = false;
			if(mPlacement>0||mFriendMode||mItemWorks>0)
				rem = true;
			if(!ProjectUtil.findComponent<Animation>(
				kvp.Value.transform).isPlaying) {
				rem = true;
			}
			if(rem)
				key.Add(kvp.Key);
		}
		foreach(int id in key) {
			ProjectUtil.destroyObj(mCoinget[id]);
			mCoinget[id] = null;
			mCoinget.Remove(id);
		}
	}
}
