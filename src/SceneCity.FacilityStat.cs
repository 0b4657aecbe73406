/*
 * Runs the city scene's facility status handling. It collects from facilities, sorts storage bars
 * into the facility list, and keeps the overhead GUI (timers, completion effects, icons, coin
 * pop-ups, level-up marks and three character markers) pinned to screen positions every
 * LateUpdate. It also builds the item break and make lists. checkFacilityStat turns mUserFacility
 * and the master data into a map from dataId to remaining and total seconds, then creates or
 * destroys gauges in mTimeFacility to match; LateUpdate moves whatever those dictionaries hold.
 * Finished completion effects are moved into mCompReq, and at most one level-up dialog is shown
 * per call while no cut-in or window is open. setItemWorks rebuilds both scroll lists from the
 * compose shop data, ordered by sortItemBreak and sortItemMake.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using AEAuth3;

public partial class SceneCity : AbstractScene
{
	//-----------------------------------------------
	private void collectMatrial(UserCityFacility uf, bool all = false)
	{
		// Only one collection runs at a time: mCollect holds the dataId being collected and blocks
		// every new request while it is above zero. An active collect-all (mCollectAll not null)
		// also blocks single requests unless all is true.
		if( mCollect > 0 )
		{	// 収集中
			return;
		}
		if( all == false && mCollectAll != null )
		{
			return;
		}

		// A facility without master data is not collected.
		ProtocolMstCityFacilityPackData pd = GetCityFacilityData(uf.facilityId);
		if( pd != null )
		{
			// A negative command number means nothing was queued, so mCollect stays unchanged and
			// a later request can still go through.
			int no = mField.collectFacility(uf);
			if( no >= 0 )
			{
				mCmd.Add(no);
				mCollect = uf.dataId;
			}
		}
	}
	/// <summary>
	/// Production facilities only queue the command returned by productionCollectFacility. When the
	/// master row for the current level exists, a coin pop-up showing that level's effectValueB is
	/// also placed above the facility and a sound is played.
	/// </summary>
	private void collectProduction(UserCityFacility uf)
	{
		// 生産施設は資材保管がないのでコマンドのみ
		int no = mField.productionCollectFacility(uf);
		if( no >= 0 )
		{
			mCmd.Add(no);

			ProtocolMstCityFacilityPackData pd = GetCityFacilityData(uf.facilityId);
			if( pd != null )
			{
				CityFacilityLevel cf = pd.csvCityFacilityLevelList.Find(
					delegate(CityFacilityLevel dat){ return dat.level == uf.level; }
				);
				if( cf != null )
				{
					// mCoinget holds at most one pop-up per dataId. Any older pop-up is destroyed
					// and removed first, because Dictionary.Add would throw on a duplicate key.
					if( mCoinget.ContainsKey(uf.dataId) )
					{
						ProjectUtil.destroyObj(mCoinget[uf.dataId]);
						mCoinget[uf.dataId] = null;
						mCoinget.Remove(uf.dataId);
					}

					GameObject go = GameObject.Instantiate(mAnimCoinget) as GameObject;
					go.transform.SetParent(mGuiIcon, false);
					// For example, a level row with effectValueB 120 shows "+120".
					ProjectUtil.findComponent<UILabel>(go.transform).text = "+" + cf.effectValueB;

					Animation anim = ProjectUtil.findComponent<Animation>(go.transform);
					anim.Play();
					// The pop-up is keyed by dataId so LateUpdate keeps it over its facility each
					// frame.
					mCoinget.Add(uf.dataId, go);

					SoundManager.Play("srb_se_production_get", false);
				}
			}
		}
	}

	/// <summary>
	/// Reparents every bar in mFacilityStorage either to mFacilityPlace or to the visible list
	/// mGuiFacilityList; only the STORAGE category can move bars into the list. Listed bars are
	/// laid out left to right at mFacilityBarSize spacing, so with a size of 200 the third listed
	/// bar sits at x = 400. Parked bars do not advance the offset.
	/// </summary>
	private void setStorage()
	{
		float offset = 0.0f;
		foreach( GameObject go in mFacilityStorage )
		{
			Transform parent = mFacilityPlace;
			if( mCategory == CATEGORY.STORAGE )
			{
				if( mTab == TAB.ALL )
				{
					parent = mGuiFacilityList.transform;
				}
				else
				{
					// The bar name is one leading character followed by the number passed to
					// getUserFacility. int.Parse throws if the rest is not an integer.
					UserCityFacility uf = getUserFacility(int.Parse(go.name.Substring(1)));
					if( uf != null )
					{
						ProtocolMstCityFacilityPackData pd = GetCityFacilityData(uf.facilityId);
						if( pd != null )
						{
							// The PRODUCT tab takes facility types 1, 3 and 4, and the BUILDUP tab
							// takes only type 2. Under any other tab, or when user or master data
							// is missing, the bar stays parked.
							if( mTab == TAB.PRODUCT )
							{
								if( pd.csvCityFacilityData.facilityType == 1 ||
									pd.csvCityFacilityData.facilityType == 3 ||
									pd.csvCityFacilityData.facilityType == 4 )
								{
									parent = mGuiFacilityList.transform;
								}
							}
							else if( mTab == TAB.BUILDUP )
							{
								if( pd.csvCityFacilityData.facilityType == 2 )
								{
									parent = mGuiFacilityList.transform;
								}
							}
						}
					}
				}
			}
			
			go.transform.SetParent(parent, false);
			if( parent == mGuiFacilityList.transform )
			{
				go.transform.localPosition = new Vector3(offset, 0.0f, 0.0f);
				offset += mFacilityBarSize;
			}
		}
	}

	/// <summary>
	/// Works only in the LIVE step. For each overlay it asks the field for a screen position, where
	/// z &gt; 0 means the facility is in front of the camera. z is zeroed before ScreenToWorldPoint
	/// so the GUI lands on the camera plane. Objects that are out of view are moved to z = -9999
	/// instead of being deactivated.
	/// </summary>
	public override void LateUpdate()
	{
		if( mStep == STEP.LIVE )
		{
			// 改築
			if( mArrangeID > 0 )
			{
				// Only a positive mArrangeID has the arrange GUI follow a facility.
				Vector3 sp = mField.getFacilityScreenPos(mArrangeID);
				if( sp.z > 0 )
				{
					sp.z = 0;
					mGuiArrange.transform.position = mCamera.ScreenToWorldPoint(sp);
				}
				else
				{	// 表示エリア外
					mGuiArrange.transform.position = new Vector3(0.0f, 0.0f, -9999.0f);
				}
			}

			// 待機
			foreach( KeyValuePair<int, GameObject> go in mTimeFacility )
			{
				Vector3 sp = mField.getFacilityScreenPos(go.Key);
				if( sp.z > 0 )
				{
					sp.z = 0;
					go.Value.transform.position = mCamera.ScreenToWorldPoint(sp);
				}
				else
				{	// 表示エリア外
					go.Value.transform.position = new Vector3(0.0f, 0.0f, -9999.0f);
				}
			}

			// コンプリート
			foreach( KeyValuePair<int, GameObject> go in mCompFacility )
			{
				Vector3 sp = mField.getFacilityScreenPos(go.Key);
				if( sp.z > 0 )
				{
					sp.z = 0;
					go.Value.transform.position = mCamera.ScreenToWorldPoint(sp);
				}
				else
				{	// 表示エリア外
					go.Value.transform.position = new Vector3(0.0f, 0.0f, -9999.0f);
				}
			}

			// 初期生成
			foreach( KeyValuePair<int, GameObject> go in mIconFacility )
			{
				Vector3 sp = mField.getFacilityScreenPos(go.Key);
				if( sp.z > 0 )
				{
					sp.z = 0;
					sp = mCamera.ScreenToWorldPoint(sp);
					go.Value.transform.position = sp;
				}
				else
				{	// 表示エリア外
					go.Value.transform.position = new Vector3(0.0f, 0.0f, -9999.0f);
				}
			}

			// 取立
			foreach( KeyValuePair<int, GameObject> go in mCoinget )
			{
				Vector3 sp = mField.getFacilityScreenPos(go.Key);
				if( sp.z > 0 )
				{
					sp.z = 0;
					go.Value.transform.position = mCamera.ScreenToWorldPoint(sp);
				}
				else
				{	// 表示エリア外
					go.Value.transform.position = new Vector3(0.0f, 0.0f, -9999.0f);
				}
			}

			// Lvアップ
			foreach( KeyValuePair<int, GameObject> go in mLvUpFacility )
			{
				Vector3 sp = mField.getFacilityScreenPos(go.Key, true);
				if( sp.z > 0 )
				{
					sp.z = 0;
					sp = mCamera.ScreenToWorldPoint(sp);
					go.Value.transform.position = sp;
				}
				else
				{	// 表示エリア外
					go.Value.transform.position = new Vector3(0.0f, 0.0f, -9999.0f);
				}
			}

			// ルーチェ
			Vector3 lc = (mFriendData == null)? mField.getLuceScreenPos(): Vector3.zero;
			mGuiLuce.SetActive(lc.z > 0);
			if( lc.z > 0 )
			{
				lc.z = 0;
				lc = mCamera.ScreenToWorldPoint(lc);
				mGuiLuce.transform.position = lc;
			}

			// レナート
			Vector3 rn = (mFriendData == null)? mField.getRenatoScreenPos(): Vector3.zero;
			mGuiRenato.SetActive(rn.z > 0);
			if( rn.z > 0 )
			{
				rn.z = 0;
				rn = mCamera.ScreenToWorldPoint(rn);
				mGuiRenato.transform.position = rn;
			}

			// ミランダ
			Vector3 mr = (mFriendData == null)? mField.getMirandaScreenPos(): Vector3.zero;
			mGuiMiranda.SetActive(mr.z > 0);
			if( mr.z > 0 )
			{
				mr.z = 0;
				mr = mCamera.ScreenToWorldPoint(mr);
				mGuiMiranda.transform.position = mr;
			}
		}
	}

	/// <summary>
	/// For each facility, builds vals as [remaining seconds, total seconds] while building,
	/// upgrading or working, or [-1, 0] once finished; working facilities get a third entry.
	/// Facilities with no master data, no matching row or any other status get no vals and
	/// therefore no gauge. Gauges are then synced and their text and fill set, finished effects are
	/// queued, and at most one level-up notice is raised.
	/// </summary>
	private void checkFacilityStat()
	{
		DateTime now = TimeManager.Now;
		Dictionary<int, List<long>> build = new Dictionary<int, List<long>>();
		foreach( UserCityFacility uf in mUserFacility )
		{
			ProtocolMstCityFacilityPackData fd = GetCityFacilityData(uf.facilityId);
			if( fd == null )
			{	// マスタなし
				continue;
			}

			bool stop = false;
			List<long> vals = new List<long>();
			// While the tutorial is between BUILD_COMPLETE and BUILD_INFO, facility 40002 is held as finished
			// (-1, 0) whatever its real state, so no countdown is shown for it.
			if( mTutorial >= TUTORIAL.BUILD_COMPLETE && mTutorial <= TUTORIAL.BUILD_INFO && uf.facilityId == 40002 )
			{	// 防具の作成前はマリオンを止めておく
				stop = true;
				vals.Add(-1);
				vals.Add(0);
			}
			else if( uf.status == (int)SceneCity.FACILITY_STATUS.BUILD )
			{	// 建設中
				int build_num;
				if( mOwnFacility.TryGetValue(uf.facilityId, out build_num) == false )
				{
					build_num = 0;
				}
				// The build row is chosen by how many of this facility the user owns (0 when it is
				// absent from mOwnFacility). A negative areaId gets no row, so no timer is shown.
				CityFacilityBuild bd = (uf.areaId < 0)? null: fd.csvCityFacilityBuildList.Find(
					delegate(CityFacilityBuild dat){ return dat.buildNum == build_num; }
				);
				if( bd != null )
				{
					long need = bd.buildTime;
					long remain = uf.IsActionComplete(now);
					if( remain > 0 )
					{
						vals.Add(remain);
						vals.Add(need);
					}
					else
					{	// 達成
						stop = true;
						vals.Add(-1);
						vals.Add(0);
					}
				}
			}
			else if( uf.status == (int)SceneCity.FACILITY_STATUS.UPGRADE )
			{	// L上中
				// Upgrade duration comes from the next level's row, level + 1.
				CityFacilityLevel ld = fd.csvCityFacilityLevelList.Find(
					delegate(CityFacilityLevel dat){ return dat.level == uf.level + 1; }
				);
				if( ld != null )
				{
					long need = ld.upTime;
					long remain = uf.IsActionComplete(now);
					if( remain > 0 )
					{
						vals.Add(remain);
						vals.Add(need);
					}
					else
					{	// 達成
						stop = true;
						vals.Add(-1);
						vals.Add(0);
					}
				}
			}
			else if( uf.status == (int)SceneCity.FACILITY_STATUS.WORKING )
			{	// 資材開放
				// Working duration comes from the current level row's effectValueA.
				CityFacilityLevel cd = fd.csvCityFacilityLevelList.Find(
					delegate(CityFacilityLevel dat){ return dat.level == uf.level; }
				);
				if( cd != null )
				{
					long need = cd.effectValueA;
					long remain = uf.IsActionComplete(now);
					if( remain > 0 )
					{
						vals.Add(remain);
						vals.Add(need);
					}
					else
					{	// 達成
						stop = true;
						vals.Add(-1);
						vals.Add(0);
					}
					// This third entry makes Count 3 for working facilities, which keeps them out
					// of the stone cost below; only build and upgrade timers have exactly 2
					// entries.
					vals.Add(0);
				}
			}
			// A facility with status MAX never gets a gauge, even when vals was filled.
			if( uf.status != (int)SceneCity.FACILITY_STATUS.MAX && vals.Count >= 2 )
			{
				build.Add(uf.dataId, vals);
			}

			// 工事中のみ親指で停止する判定
			if( mSelFacility != null && mSelFacility.dataId == uf.dataId && mFriendData == null )
			{
				if( stop == true )
				{	// 親指で停止できない
					mField.cancelFacility();
				}

				if( vals.Count == 2 )
				{	// 必要英霊石/記憶の宝珠数
					// Remaining seconds become whole minutes, are divided by the stone time step
					// with integer division, and then 1 is added. For example, with a step of 10
					// minutes, 1500 seconds gives 25 minutes, then 2, then 3 stones.
					mCompleteStone = (int)(vals[0] / 60 / (int)TimeAmount.ONE_AWAKE_STONE_TIME_MIN) + 1;
					string num = mCompleteStone.ToString();
					if( mBtmComplete == true )
					{
						ProjectUtil.GetComponentFromObj<UILabel>(mGuiComplete.transform, "num_use").text = num;
					}
					ProjectUtil.GetComponentFromObj<UILabel>(mGuiBtmFinish, "num_use").text = num;
					ProjectUtil.GetComponentFromObj<UILabel>(mGuiBuyStone, "txt_info").text = num + "個の英霊石が必要です。\n英霊石を購入しますか？";
				}
				else
				{
					mCompleteStone = 0;
				}
			}
		}

		// 不要になったものを破棄
		List<int> list = new List<int>();
		foreach( int key in mTimeFacility.Keys )
		{
			if( build.ContainsKey(key) == false )
			{
				list.Add(key);
			}
		}
		foreach( int key in list )
		{
			ProjectUtil.destroyObj(mTimeFacility[key]);
			mTimeFacility[key] = null;
			mTimeFacility.Remove(key);
		}

		// チュートリアルの番号
		int tutorial_select = mArrangeID;
		if( tutorial_select < 0 && mArrange > 0 )
		{
			tutorial_select = -tutorial_select;	// 変更チュートリアル確認中
		}

		// 工事中
		foreach( KeyValuePair<int, List<long>> go in build )
		{
			if( this.mTimeFacility.ContainsKey(go.Key) == false )
			{
				// The dataId is padded to five digits; for example, 42 gives "gage_time_00042".
				GameObject newg = GameObject.Instantiate(mGuiTime) as GameObject;
				newg.name = "gage_time_" + go.Key.ToString("D5");
				newg.transform.SetParent(mGuiIcon, false);
				
				mTimeFacility.Add(go.Key, newg);
			}
			GameObject gg = mTimeFacility[go.Key];
			long val = go.Value[0];
			string txt = string.Empty;
			// The largest units are shown. 93784 s gives 1日2時間, 86520 s gives 1日と2分, 3900 s gives
			// 1時間5分, and 75 s gives 1分15秒. A value of -1 leaves the text empty.
			if( val >= 0 )
			{
				txt += "完成まで";
				long day = val / 86400;
				long hour = (val % 86400) / 3600;
				long min = (val % 3600) / 60;
				long sec = (val % 60);
				if( day > 0 )
				{
					txt += day.ToString() + "日";
					if( hour > 0 )
					{
						txt += hour.ToString() + "時間";
					}
					else
					{
						txt += "と" + min.ToString() + "分";
					}
				}
				else if( hour > 0 )
				{
					txt += hour.ToString() + "時間";
					if( min > 0 )
					{
						txt += min.ToString() + "分";
					}
				}
				else
				{
					if( min > 0 )
					{
						txt += min.ToString() + "分";
					}
					txt += sec.ToString() + "秒";
				}
			}
			long need = go.Value[1];
			ProjectUtil.GetComponentFromObj<UILabel>(gg, "num_time").text = txt;
			UISprite sp = ProjectUtil.GetComponentFromObj<UISprite>(gg, "time_gage");
			// The fill is remaining over total, so the bar empties over time; 900 of 3600 gives
			// 0.25. A total of 0 gives 0. A finished timer hides the bar and shows the complete
			// mark.
			sp.fillAmount = (need > 0)? (float)val / need: 0.0f;
			sp.gameObject.SetActive(val >= 0);
			
			ProjectUtil.findObj(gg.transform, "mark_complete").gameObject.SetActive(val < 0);
			
			// The gauge is shown only when no placement or item works is active, not in friend
			// mode without friend data, and not for the tutorial-selected facility.
			gg.SetActive(mPlacement <= 0 && (mFriendMode == false || mFriendData != null) && mItemWorks <= 0 && go.Key != tutorial_select);
		}

		// コンプリート
		list.Clear();
		// An effect is removed either when the current mode hides overlays or when its animation
		// has stopped. Either way its key is queued in mCompReq, so the level-up notice is still
		// raised.
		foreach( KeyValuePair<int, GameObject> go in this.mCompFacility )
		{
			bool remv = false;
			if( mPlacement > 0 || (mFriendMode == true && mFriendData == null) || mItemWorks > 0 )
			{
				remv = true;
			}
			else
			{
				AEAuth3.NGUIAEImage img = ProjectUtil.findComponent<AEAuth3.NGUIAEImage>(go.Value.transform);
				if( NGUIAEImageExt.IsPlaying(img) == false )
				{	// 再生終了
					remv = true;
				}
			}
			if( remv == true )
			{
				list.Add(go.Key);
			}
		}
		foreach( int key in list )
		{
			ProjectUtil.destroyObj(this.mCompFacility[key]);
			this.mCompFacility[key] = null;
			this.mCompFacility.Remove(key);

			mCompReq.Add(key);
		}

		// レベルアップ表示
		if( mCompInfo <= 0 && mCompReq.Count > 0 && cutIn() == false
		&& CmnWindow.GetInstance().isActive() == false )
		{	// カットイン中/ダイアログ中は表示しない
			int req = mCompReq[0];
			UserCityFacility uf = getUserFacility(req);
			// Facilities at level 1 get no notice.
			if( uf != null && uf.level > 1 )
			{
				ProtocolMstCityFacilityPackData fd = GetCityFacilityData(uf.facilityId);
				if( fd != null )
				{
					string text = fd.csvCityFacilityData.name + "のLvが上がりました";
					// For the headquarters, reaching a level that opens any area sets mNewArea and
					// clears the text, so no dialog is shown; otherwise only the name line is
					// shown.
					if( fd.csvCityFacilityData.facilityType == (int)SceneCity.FACILITY_TYPE.HOMEBASE )
					{	// 本部
						IList<ProtocolMstCityAreaPackData> ad = GetCityAreaData();
						if( ad != null )
						{
							foreach( ProtocolMstCityAreaPackData ap in ad )
							{
								if( ap.csvCityAreaData.openHeadquatersLevel == uf.level )
								{	// エリア解放
									mNewArea = true;
									text = string.Empty;
									break;
								}
							}
						}
					}
					else
					{
						CityFacilityLevel lup = fd.csvCityFacilityLevelList.Find(
							delegate(CityFacilityLevel dat){ return dat.level == uf.level; }
						);
						CityFacilityLevel llow = fd.csvCityFacilityLevelList.Find(
							delegate(CityFacilityLevel dat){ return dat.level == uf.level - 1; }
						);
						// The extra lines compare the current level row with the previous one. If
						// either row is missing, only the name line is shown.
						if( lup != null && llow != null )
						{
							if( fd.csvCityFacilityData.isWorkType == true )
							{
								if( lup.effectValueB > llow.effectValueB )
								{
									text += "\n\n生産量が増えました";
								}
							}
							else if( fd.csvCityFacilityData.facilityType == (int)SceneCity.FACILITY_TYPE.PRODUCT )
							{
								// add records whether the blank-line separator was already
								// written. Both changes give "\n\nA\nB", and only the second gives
								// "\n\nB".
								bool add = false;
								if( lup.effectValueA > llow.effectValueA )
								{
									text += "\n\n生産量が増えました";
									add = true;
								}
								if( lup.effectValueB > llow.effectValueB )
								{
									if( add == false )
									{
										text += "\n";
									}
									text += "\n貯蔵量が増えました";
								}
							}
							else if( fd.csvCityFacilityData.facilityType == (int)SceneCity.FACILITY_TYPE.BUILDUP )
							{
								// The effect code picks the stat name, and an unknown code adds no
								// name. Codes below 35006 show effectValueA in tenths of a
								// percent, so 25 becomes "2.5%" and 30 becomes "3%" through "0.#";
								// other codes show the raw integer.
								text += "\n\n";
								if( fd.csvCityFacilityData.faciltyEffectA == 35001 )
								{
									text += "最大HP増加";
								}
								else if( fd.csvCityFacilityData.faciltyEffectA == 35002 )
								{
									text += "物理攻撃力";
								}
								else if( fd.csvCityFacilityData.faciltyEffectA == 35003 )
								{
									text += "魔法攻撃力";
								}
								else if( fd.csvCityFacilityData.faciltyEffectA == 35004 )
								{
									text += "物理防御力";
								}
								else if( fd.csvCityFacilityData.faciltyEffectA == 35005 )
								{
									text += "魔法防御力";
								}
								else if( fd.csvCityFacilityData.faciltyEffectA == 35006 )
								{
									text += "SP最大値";
								}
								else if( fd.csvCityFacilityData.faciltyEffectA == 35007 )
								{
									text += "アクションLv";
								}
								else if( fd.csvCityFacilityData.faciltyEffectA == 35008 )
								{
									text += "オートアタックLv";
								}
								else if( fd.csvCityFacilityData.faciltyEffectA == 35009 )
								{
									text += "ソウルアーツLv";
								}
								text += "が+";
								text += (fd.csvCityFacilityData.faciltyEffectA < 35006)
									? (lup.effectValueA * 0.1f).ToString("0.#") + "%"
									: lup.effectValueA.ToString();
								text += "になりました";
							}
							else if( fd.csvCityFacilityData.facilityType == (int)SceneCity.FACILITY_TYPE.STORAGE )
							{
								if( lup.effectValueA > llow.effectValueA )
								{
									text += "\n\n貯蔵量が増えました";
								}
							}
							else if( fd.csvCityFacilityData.facilityType == (int)SceneCity.FACILITY_TYPE.COMPOSE )
							{
								// gou1 is set by any row unlocked exactly at this level that
								// breaks into the awake piece. gou2 is set by any such row that
								// makes the awake piece, has a non-zero exchange count and is
								// inside its start and end window now. The same separator rule as
								// above applies.
								List<ItemComposeShopOneData> ldata = new List<ItemComposeShopOneData>(DataManager.GetItemComposeShopData().getComposeShopList());

								bool gou1 = false;
								bool gou2 = false;

								foreach (var srcData in ldata) {
									if (srcData.needFacilityLevel == uf.level) {
										if (srcData.decomposeItemId == ItemDef.ITEM_ID_AWAKE_PIECE && srcData.decomposeItemNum > 0) {
											gou1 = true;
										}

										TimeSpan spanStart = (DateTime.FromBinary(srcData.startTime) - now);
										TimeSpan spanEnd = (DateTime.FromBinary(srcData.endTime) - now);
										int num = srcData.getExchangeableNum();
										if (srcData.composeItemId == ItemDef.ITEM_ID_AWAKE_PIECE && srcData.composeItemNum > 0 && num != 0 ) {
											if (spanStart.TotalSeconds < 0 && spanEnd.TotalSeconds > 0) {
												gou2 = true;
											}
										}
									}
								}

								if (gou1)
								{	// 解析が追加
									text += "\n\n分解できるアイテムが増えました";
								}
								if( gou2 )
								{	// 錬成が追加
									if( gou1 == false )
									{
										text += "\n";
									}
									text += "\n錬成できるアイテムが増えました";
								}
							}
						}
					}

					if( !string.IsNullOrEmpty(text) )
					{	
						CmnWindow.GetInstance().SetWindowContents(true
							, "施設Lvアップ"
							, text
							, CmnWindow.BUTTON_TYPE.BUTTON_TYPE_OK
							, true);
						mCompInfo = req;
					}
				}
			}
			// The head is removed whether or not a dialog opened.
			mCompReq.RemoveAt(0);
		}
	}

	/// <summary>
	/// Reads the owned count and stack limit of the awake piece and fills the header icons. It then
	/// clears both scroll lists and rebuilds them, limited to rows whose needFacilityLevel is at
	/// most mComposeLevel. The break list keeps rows that decompose into the awake piece and whose
	/// material is owned; the make list keeps rows that compose the awake piece, have exchanges
	/// left and are currently open.
	/// </summary>
	private void setItemWorks()
	{
		mItemAwakeOwn = 0;
		ItemModel awake = ItemUtil.GetItemModel(ItemDef.ITEM_ID_AWAKE_PIECE);
		mItemAwakeStackMax = (awake == null)? 0: awake.GetStackMax();
		ItemData id = null;
		if( DataManager.GetUserItemCommon().TryGetValue(ItemDef.ITEM_ID_AWAKE_PIECE, out id) == true )
		{
			mItemAwakeOwn = id.num;
		}

		Transform l = ProjectUtil.findObj(mGuiItemWorks.transform, "Left_Break");
		ItemIcon.setItemIcon(ProjectUtil.findObj(l, "ItemIcon"), awake);
		ProjectUtil.GetComponentFromObj<UILabel>(l, "num_itemown").text = mItemAwakeOwn.ToString();

		Transform r = ProjectUtil.findObj(mGuiItemWorks.transform, "Left_Make");
		ItemIcon.setItemIcon(ProjectUtil.findObj(r, "Itemicon"), awake);
		ProjectUtil.GetComponentFromObj<UILabel>(r, "num_number").text = mItemAwakeOwn.ToString();

		// Sorting a new List built from the shop list leaves the shop's own order untouched.
		List<ItemComposeShopOneData> ldata = new List<ItemComposeShopOneData>(DataManager.GetItemComposeShopData().getComposeShopList());
		ldata.Sort(sortItemBreak);

		// Children are gathered into a list first, so neither loop over the transforms runs while
		// objects are being destroyed.
		List<Transform> remv = new List<Transform>();
		foreach( Transform trn in mScrItemBreak.transform )
		{
			remv.Add(trn);
		}
		foreach( Transform trn in mScrItemMake.transform )
		{
			remv.Add(trn);
		}
		foreach( Transform trn in remv )
		{
			ProjectUtil.destroyObj(trn.gameObject);
		}

		// Rows stack downward from y = -20 by the collider height. With a height of 100, three
		// rows sit at -20, -120 and -220, cur ends at -320, and setSize gets 340.
		float offset = (float)mBarItemBreak.GetComponent<BoxCollider>().size.y;
		float cur = -20;
		foreach( ItemComposeShopOneData dat in ldata )
		{
			if( dat.needFacilityLevel > mComposeLevel )
			{
				continue;
			}

			if( dat.decomposeItemId != ItemDef.ITEM_ID_AWAKE_PIECE || dat.decomposeItemNum <= 0 )
			{	// 対象ではない
				continue;
			}

			id = null;
			if( DataManager.GetUserItemCommon().TryGetValue(dat.itemId, out id) == false )
			{
				id = new ItemData(dat.itemId, 0);
			}
			if( id.num <= 0 )
			{	// 素材が所持していない
				continue;
			}

			Transform item = (GameObject.Instantiate(mBarItemBreak) as GameObject).transform;
			item.SetParent(mScrItemBreak.transform, false);
			item.name = dat.index.ToString() + "-" + dat.itemId.ToString();

			// 素材
			ItemModel mdl = ItemUtil.GetItemModel(dat.itemId);
			ItemIcon.setItemIcon(ProjectUtil.findObj(item, "icon_item"), mdl);
			ProjectUtil.GetComponentFromObj<UILabel>(item, "txt_itemname").text = mdl.GetItemName();
			ProjectUtil.GetComponentFromObj<UILabel>(item, "num_make").text = dat.decomposeItemNum.ToString();
			ProjectUtil.GetComponentFromObj<UILabel>(item, "num_item").text = id.num.ToString();
			ProjectUtil.GetComponentFromObj<UILabel>(item, "num_use").text = "0";

			UIButton bp1 = ProjectUtil.GetComponentFromObj<UIButton>(item, "btn_plus");
			// Each ±1 and ±100 button gets both a loop handler and a plain click handler.
			bp1.gameObject.AddComponent<NGUIOnClick>().addLoop(ClickItemBreakPlusLoop);
			EventDelegate.Add(bp1.onClick, ClickItemBreakPlus);

			UIButton bp100 = ProjectUtil.GetComponentFromObj<UIButton>(item, "btn_plus100");
			bp100.gameObject.AddComponent<NGUIOnClick>().addLoop(ClickItemBreakPlus100Loop);
			EventDelegate.Add(bp100.onClick, ClickItemBreakPlus100);

			UIButton bm1 = ProjectUtil.GetComponentFromObj<UIButton>(item, "btn_minus");
			bm1.gameObject.AddComponent<NGUIOnClick>().addLoop(ClickItemBreakMinusLoop);
			EventDelegate.Add(bm1.onClick, ClickItemBreakMinus);

			UIButton bm100 = ProjectUtil.GetComponentFromObj<UIButton>(item, "btn_minus100");
			bm100.gameObject.AddComponent<NGUIOnClick>().addLoop(ClickItemBreakMinus100Loop);
			EventDelegate.Add(bm100.onClick, ClickItemBreakMinus100);

			UIButton bmax = ProjectUtil.GetComponentFromObj<UIButton>(item, "btn_max");
			EventDelegate.Add(bmax.onClick, ClickItemBreakMax);

			UIButton bmin = ProjectUtil.GetComponentFromObj<UIButton>(item, "btn_min");
			EventDelegate.Add(bmin.onClick, ClickItemBreakMin);

			item.localPosition = new Vector3(0.0f, cur, 0.0f);
			cur -= offset;
		}

		// 合計の再計算
		ClickItemBreakNum(null, 0);

		mScrItemBreak.setSize(-cur + 20);
		mScrItemBreak.resetScroll(mItemBreakScr);
		// The info text is shown only when the break list has no rows.
		ProjectUtil.findObj(mScrItemBreak.transform.parent, "txt_info").gameObject.SetActive(mScrItemBreak.transform.childCount <= 0);

		ldata.Sort(sortItemMake);

		DateTime now = TimeManager.Now;
		offset = (float)mBarItemMake.GetComponent<BoxCollider>().size.y;
		cur = -20;
		foreach( ItemComposeShopOneData dat in ldata )
		{
			if( dat.needFacilityLevel > mComposeLevel )
			{
				continue;
			}

			if( dat.composeItemId != ItemDef.ITEM_ID_AWAKE_PIECE || dat.composeItemNum <= 0 )
			{	// 対象ではない
				continue;
			}
			
			// A count of 0 hides the row; a negative count means unlimited further down.
			int num = dat.getExchangeableNum();
			if( num == 0 )
			{	// 交換不可
				continue;
			}
			
			// The start must already be past and the end still ahead. A row that starts exactly
			// now is skipped.
			TimeSpan t = DateTime.FromBinary(dat.startTime) - now;
			if( t.TotalSeconds >= 0 )
			{	// 交換前
				continue;
			}
			DateTime endTime = DateTime.FromBinary(dat.endTime);
			t = endTime - now;
			if( t.TotalSeconds <= 0 )
			{	// 交換後
				continue;
			}

			Transform item = (GameObject.Instantiate(mBarItemMake) as GameObject).transform;
			item.SetParent(mScrItemMake.transform, false);
			item.name = dat.index.ToString() + "-" + dat.itemId.ToString();

			// 交換素材
			ItemModel mdl = ItemUtil.GetItemModel(dat.itemId);
			ItemIcon.setItemIcon(ProjectUtil.findObj(item, "icon_item"), mdl);
			ProjectUtil.GetComponentFromObj<UILabel>(item, "txt_itemname").text = mdl.GetItemName();
			ProjectUtil.GetComponentFromObj<UILabel>(item, "txt_iteminfo").text = mdl.GetItemInfo();
			id = null;
			if( DataManager.GetUserItemCommon().TryGetValue(dat.itemId, out id) == false )
			{
				// For an unowned collaboration item, mComposeCollaboItem is seeded with collaboNum
				// only the first time. Later rebuilds reuse whatever value that map then holds.
				if (dat.isCollabo != 0)
				{
					if (!mComposeCollaboItem.ContainsKey(dat.itemId))
					{
						mComposeCollaboItem.Add(dat.itemId, dat.collaboNum);
					}

					id = new ItemData(dat.itemId, mComposeCollaboItem[dat.itemId]);
				}
				else
				{
					id = new ItemData(dat.itemId, 0);
				}
			}
			ProjectUtil.GetComponentFromObj<UILabel>(item, "num_stack").text = "所持数  " + id.num.ToString();
			// 交換物
			mdl = ItemUtil.GetItemModel(dat.composeItemId);
			ItemIcon.setItemIcon(ProjectUtil.findObj(item, "img_item"), mdl);
			ProjectUtil.GetComponentFromObj<UILabel>(item, "num_item").text = dat.composeItemNum.ToString();
			ProjectUtil.GetComponentFromObj<UILabel>(item, "num_itemchange").text = (num < 0)? "無制限": num.ToString() + "回";
			// End years of 2030 or later get the open-ended label and an empty time. Otherwise
			// only the largest unit is shown: 1 day 5 hours gives 1日, 3 hours 20 minutes gives
			// 3時間, and 45 minutes gives 45分.
			ProjectUtil.GetComponentFromObj<UILabel>(item, "txt_itemtime_at").text = (endTime.Year < 2030)? "あと": " 無期限";
			UILabel txtTime = ProjectUtil.GetComponentFromObj<UILabel>(item, "num_itemtime");
			if( endTime.Year >= 2030 )
			{
				txtTime.text = string.Empty;
			}
			else
			{
				if (t.TotalDays >= 1)
				{
					txtTime.text = t.Days.ToString() + "日";
				}
				else if (t.TotalHours >= 1)
				{
					txtTime.text = t.Hours.ToString() + "時間";
				}
				else
				{
					txtTime.text = t.Minutes.ToString() + "分";
				}
			}

			//DORBETOR IDで場合分け
			if(dat.isCollabo != 0 && !DataManager.IsRegistDorbetorId())
			{
				item.Find("cover").gameObject.SetActive(true);
				UILabel btnTxtChange = ProjectUtil.GetComponentFromObj<UILabel>(item, "txt_change");
				btnTxtChange.text = "DORBETOR ID連動";
				btnTxtChange.fontSize = 22;

				UIButton btn = ProjectUtil.GetComponentFromObj<UIButton>(item, "Btn_change");
				EventDelegate.Add(btn.onClick, ClickDorbetorIDOpen);
			}
			else
			{
				UIButton btn = ProjectUtil.GetComponentFromObj<UIButton>(item, "Btn_change");
				EventDelegate.Add(btn.onClick, ClickItemMake);
			}

			// The reset icon appears only for limited exchange counts, that is 0 or more.
			item.Find("icon_reset").gameObject.SetActive(num >= 0);

			item.localPosition = new Vector3(0.0f, cur, 0.0f);
			cur -= offset;
		}
		
		mScrItemMake.setSize(-cur + 20);
		mScrItemMake.resetScroll(mItemMakeScr);
	}

	/// <summary>
	/// Owned materials come first because m2 is compared with m1, which sorts descending. Ties fall
	/// to decomposeSortIndex ascending, then sortItem. For example, an owned item goes before an
	/// unowned one whatever their sort indexes.
	/// </summary>
	private int sortItemBreak(ItemComposeShopOneData a, ItemComposeShopOneData b)
	{
		ItemData id = null;
		int m1 = 0;
		if( DataManager.GetUserItemCommon().TryGetValue(a.itemId, out id) == true )
		{
			m1 = (id.num > 0)? 1: 0;
		}
		int m2 = 0;
		if( DataManager.GetUserItemCommon().TryGetValue(b.itemId, out id) == true )
		{
			m2 = (id.num > 0)? 1: 0;
		}
		int comp = m2.CompareTo(m1);
		if( comp == 0 )
		{
			comp = a.decomposeSortIndex.CompareTo(b.decomposeSortIndex);
		}
		if( comp == 0 )
		{
			comp = sortItem(a.itemId, b.itemId);
		}
		return comp;
	}
	/// <summary>
	/// The make list orders by composeSortIndex ascending and breaks ties with sortItem.
	/// </summary>
	private int sortItemMake(ItemComposeShopOneData a, ItemComposeShopOneData b)
	{
		int comp = a.composeSortIndex.CompareTo(b.composeSortIndex);
		if( comp == 0 )
		{
			comp = sortItem(a.itemId, b.itemId);
		}
		return comp;
	}
}
