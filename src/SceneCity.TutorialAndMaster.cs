/*
 * Runs the city scene's step-by-step tutorial and provides static lookups into the city master
 * data. updateTutorial is a state machine over mTutorial. Most steps either wait for
 * mTutorialClick, which ClickTutorial and ClickTutorialFrame set, or poll scene state such as
 * mPlacement, mSelFacility, mCompFacility, mCoinget and area status, then move on with
 * ++mTutorial, so they depend on the TUTORIAL enum's declaration order. Some steps clone a real
 * GUI button onto the tutorial mask, wire it to the original handler, and re-sync its position on
 * each call until it is destroyed. The static helpers return null or false when the master data is
 * not loaded.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;
using System;
using System.Collections.Generic;
using UnityEngine.UI;

public partial class SceneCity : AbstractScene {
	/***********************************************/
	//enum
	private enum CATEGORY
	{
		/// <summary>
		/// PRODUCT is the value BUILD_FACILITY_BTN waits for, in both mCategory and mCategoryOld,
		/// before it offers the first production entry.
		/// </summary>
		NONE,
		PRODUCT,
		BUILDUP,
		STORAGE
	}
	/// <summary>
	/// These values are compared as ints against stored statuses. OPEN_AREA4 counts any status
	/// &gt;= OPEN (OPEN, UPGRADE or DOWNGRADE) as unlocked, and UPGRADE_COMPLETE compares a
	/// facility status against OPEN's numeric value, 2.
	/// </summary>
	public enum AREA_STATUS
	{
		CLOSE,		//閉じている
		RELEASE,	//解放可能(コマンド必要)
		OPEN,		//開いている
		UPGRADE,	//拡張準備中
		DOWNGRADE	//縮小中(もう使われていない)
	}
	/***********************************************/
	//class
	private class FriendList
	{
		public Transform	obj;
		public CharData		data;
		public CharCardIcon	icon;
	};
	private class BuildCost
	{
		public int		gold;
		public int		stone;
		public bool		n;
		public bool		b;
		public bool		g;
		public bool		s;
	};
	private class BuildNum
	{
		/// <summary>
		/// Count and flag stored per key in the static mNumFacility dictionary, which
		/// clearStaticWork replaces with an empty one.
		/// </summary>
		public int num;
		public bool mark;

		public BuildNum()
		{
			num = 0;
			mark = false;
		}
	}

	/// <summary>
	/// Runs one step of the tutorial per call. When a step assigns uf, the code after the switch
	/// moves mTutorialFrame onto that facility's screen position in the same call.
	/// </summary>
	void updateTutorial()
	{
		// With no tutorial active, the method returns before it touches any tutorial UI.
		if(mTutorial == TUTORIAL.NONE)
		{
			return;
		}

		// MAX has no case in the switch, so once IsEnd() reports true, later calls match no step
		// and do nothing.
		if(IsEnd())
		{
			mTutorial = TUTORIAL.MAX;
			return;
		}

		UserCityFacility uf = null;
		switch( mTutorial )
		{
		// Start steps do not wait for input. They set up area 2 as the tutorial focus, show the
		// message panel, the touch catcher and the black overlay, then advance on the same call.
		case TUTORIAL.OPEN_START:
			mField.setTutorial(2);
			mField.closeArea(2);
			mTutorialMsg.text = "マールコットの復興作業が可能になり、施設を配置できるようになりました";
			mTutorialInfo.SetActive(true);
			mTutorialTouch.SetActive(true);
			mTutorialBlack.SetActive(true);
			// Each step clears mTutorialClick before advancing, so the tap that finished one step
			// cannot also finish the next one.
			mTutorialClick = false;
			++mTutorial;
			break;
		case TUTORIAL.OPEN_INFO:
			if (mTutorialClick)
			{
				mTutorialMsg.text = "マールコットで出来ることを簡単にご説明します";
				mTutorialClick = false;
				++mTutorial;
			}
			break;
		case TUTORIAL.OPEN_AREA1:
			if (mTutorialClick)
			{
				mTutorialMsg.text = "まずは、エリアを解放しましょう";
				mTutorialClick = false;
				++mTutorial;
			}
			break;
		case TUTORIAL.OPEN_AREA2:
			if (mTutorialClick)
			{
				// The overlay and panel are hidden and the field is moved to area 2 so the player
				// can see the area they must tap.
				mTutorialInfo.SetActive(false);
				mTutorialBlack.SetActive(false);
				mField.setTargetPos(2);
				mTutorialClick = false;
				++mTutorial;
			}
			break;
		case TUTORIAL.OPEN_AREA3:
			if (mTutorialClick)
			{
				// Once the frame is tapped, area 2 becomes the touchable area and the guide frame
				// is hidden.
				mField.setTouchArea(2);
				mTutorialFrame.SetActive(false);
				mTutorialClick = false;
				++mTutorial;
			}
			else
			{
				mTutorialFrame.SetActive(true);
				Vector3 pos = mField.getAreaScreenPos(2);
				// A non-positive z from getAreaScreenPos is treated as not visible. In that case
				// the frame is parked at z -9999 instead of being projected with
				// ScreenToWorldPoint.
				if(pos.z > 0.0f)
				{
					pos.z=0.0f;
					mTutorialFrame.transform.position = mCamera.ScreenToWorldPoint( pos );
				}
				else
				{
					mTutorialFrame.transform.position = new Vector3( 0, 0, -9999.0f );
				}
			}
			break;
		case TUTORIAL.OPEN_AREA4:
			// Advances when area 2 has no entry or its status is OPEN or higher, meaning the
			// release command has taken effect.
			if( !mUserArea.ContainsKey(2) || mUserArea[2].status >= (int)AREA_STATUS.OPEN )
			{
				mTutorialMsg.text = "エリアが解放されて、施設を配置できるようになりました";
				mTutorialInfo.SetActive(true);
				mTutorialBlack.SetActive(true);
				mTutorialColli.SetActive(true);
				mTutorialClick = false;
				++mTutorial;
			}
			break;
		case TUTORIAL.OPEN_END:
			if (mTutorialClick)
			{
				// Marks the current tutorial as ended before setTutorial runs, so setTutorial sees
				// the updated progress.
				DataManager.GetUserData().EndThisTutrial();
				setTutorial();
				mTutorialClick = false;
			}
			break;

		case TUTORIAL.BUILD_START:				//施設配置開始
			mField.setTutorial(2);
			mTutorialMsg.text = "施設を配置してみましょう";
			mTutorialInfo.SetActive(true);
			mTutorialTouch.SetActive(true);
			mTutorialBlack.SetActive(true);
			mTutorialClick = false;
			++mTutorial;
			break;
		case TUTORIAL.BUILD_MENU_BTN:			//施設配置メニュー選択
			if(mTutorialClick)
			{
				mTutorialInfo.SetActive(false);

				// Clones the placement button under the tutorial mask, on the mask's layer, and
				// binds ClickPlacement to it. Tapping the copy therefore opens the same menu while
				// the black overlay covers the real one.
				mTutorialBtn = UnityEngine.Object.Instantiate(mGuiRightCity);
				mTutorialBtn.transform.SetParent(mTutorialMask.transform, false);
				mTutorialBtn.transform.position = mGuiRightCity.transform.position;
				ProjectUtil.SetLayer(mTutorialBtn, mTutorialMask.layer);
				UIButton button = mTutorialBtn.GetComponent<UIButton>();
				// The copy is enabled regardless of the state of the button it was cloned from.
				button.isEnabled = true;
				EventDelegate.Add(button.onClick, ClickPlacement);

				mTutorialBlack.SetActive(true);

				mField.setTargetPos(2);

				mTutorialClick = false;
				++mTutorial;
			}
			break;
		case TUTORIAL.BUILD_BUILDUP:			//施設配置メニュー表示判定
			// Re-synced on each call so the copy follows the original if that button moves.
			mTutorialBtn.transform.position = mGuiRightCity.transform.position;
			// A positive mPlacement is the signal that the placement menu has opened.
			if(mPlacement > 0)
			{
				ProjectUtil.destroyObj( mTutorialBtn );
				mTutorialBtn = null;

				mTutorialMsg.text = "まずは、生産施設を建てましょう";
				mTutorialInfo.SetActive(true);
				mTutorialBlack.SetActive(true);
				mTutorialClick = false;
				++mTutorial;
			}
			break;
		case TUTORIAL.BUILD_BUILDUP_BTN:		//施設配置生産メニュー選択
			if(mTutorialClick)
			{
				mTutorialBtn = UnityEngine.Object.Instantiate(mGuiCategoryProduct.gameObject);
				mTutorialBtn.transform.SetParent(mTutorialMask.transform, false);
				mTutorialBtn.transform.position = mGuiCategoryProduct.transform.position;
				ProjectUtil.SetLayer(mTutorialBtn, mTutorialMask.layer);
				UIButton button = mTutorialBtn.GetComponent<UIButton>();
				EventDelegate.Add(button.onClick, ClickCategoryProduct);

				mTutorialInfo.SetActive(false);
				mTutorialBlack.SetActive(true);

				mTutorialClick = false;
				++mTutorial;
			}
			break;
		case TUTORIAL.BUILD_FACILITY_BTN:		//機能施設メニュー判定
			mTutorialBtn.transform.position = mGuiCategoryProduct.transform.position;
			// Waits until the product category is selected and unchanged from the previous value,
			// and its list has at least one entry.
			if((mCategory == CATEGORY.PRODUCT) && (mCategoryOld == mCategory) && mFacilityProduct.Count>0 )
			{
				ProjectUtil.destroyObj( mTutorialBtn );

				// The copy is offered only when facility dataId 2 is facility 40002 and in
				// service. Otherwise the tutorial skips ahead to BUILD_END with the already-placed
				// message.
				bool hit = false;
				foreach( UserCityFacility uc in mUserFacility )
				{
					if( uc.dataId == 2 )
					{
						if( uc.facilityId == 40002 && uc.status == (int)SceneCity.FACILITY_STATUS.IN_SERVICE )
						{
							//施設が選択出来る状態で配置可能(配置削除、手動による配置削除などした場合は表示されない！)
							hit = true;
							break;
						}
					}
				}
				if( hit )
				{
					// Clones the first product entry. Drag-scroll components are removed so the
					// copy does not scroll the list, condition and cost parts are stripped, and
					// the count labels are forced to 0/1, 0 and 1.
					mTutorialBtn = UnityEngine.Object.Instantiate( mFacilityProduct[0] );
					mTutorialBtn.name = mFacilityProduct[0].name;

					UnityEngine.Object.Destroy( mTutorialBtn.GetComponent<UIDragScrollView>() );
					UnityEngine.Object.Destroy( ProjectUtil.GetComponentFromObj<UIDragScrollView>( mTutorialBtn, "Btn_info" ) );

					UnityEngine.Object.Destroy( ProjectUtil.findObj( mTutorialBtn.transform, "txt_condition" ).gameObject );
					UnityEngine.Object.Destroy( ProjectUtil.findObj( mTutorialBtn.transform, "icon_null" ).gameObject );
					UnityEngine.Object.Destroy( ProjectUtil.findObj( mTutorialBtn.transform, "num_pay" ).gameObject );
					ProjectUtil.GetComponentFromObj<UILabel>( mTutorialBtn, "num_city" ).text = "0/1";
					ProjectUtil.GetComponentFromObj<UILabel>( mTutorialBtn, "num_own" ).text = "0";
					ProjectUtil.GetComponentFromObj<UILabel>( mTutorialBtn, "num_ownmax" ).text = "1";

					mTutorialBtn.transform.SetParent(mTutorialMask.transform, false);
					mTutorialBtn.transform.position = mFacilityProduct[0].transform.position;
					ProjectUtil.SetLayer(mTutorialBtn, mTutorialMask.layer);
					UIButton button = mTutorialBtn.GetComponent<UIButton>();
					UIButton info = ProjectUtil.GetComponentFromObj<UIButton>( mTutorialBtn, "Btn_info" );
					EventDelegate.Add(button.onClick, ClickFacilityTut);
					EventDelegate.Add(info.onClick, ClickFacilityInfo);

					++mTutorial;
				}
				else
				{
					mTutorialBtn = null;

					mTutorialMsg.text = "配置済です";
					mTutorialInfo.SetActive(true);
					mTutorialBlack.SetActive(true);
					mTutorialClick = false;
					// Jumps straight to BUILD_END, which then needs a tap while mCompFacility is
					// empty. mPlacement is reset to 0.
					mTutorial = TUTORIAL.BUILD_END;

					mPlacement = 0;
				}
			}
			break;
		case TUTORIAL.BUILD_DRAG:				//施設配置ドラッグ判定
			mTutorialBtn.transform.position = mFacilityProduct[0].transform.position;
			// ClickFacilityTut sets mPlacement to 0 when the copy is tapped in its default state.
			// That closes this step and selects and holds facility dataId 2 for dragging.
			if(mPlacement <= 0)
			{
				ProjectUtil.destroyObj( mTutorialBtn );
				mTutorialBtn = null;

				foreach(UserCityFacility uc in mUserFacility)
				{
					if( uc.dataId == 2 )
					{
						//選ばれているのは「カジノ」固定
						mField.setSelFacility(uc);
						mField.setHold();
						break;
					}
				}
				mTutorialMsg.text = "施設はドラッグすることで移動させることができます";
				mTutorialInfo.SetActive(true);
				mTutorialBlack.SetActive(true);
				mTutorialClick = false;
				++mTutorial;
			}
			break;
		case TUTORIAL.BUILD_OK:					//施設配置位置ＯＫ
			if (mTutorialClick)
			{
				mTutorialMsg.text = "○ボタンを押せばその位置に施設が配置されます";
				mTutorialClick = false;
				++mTutorial;
			}
			break;
		case TUTORIAL.BUILD_MOVE:				//施設移動受付
			if (mTutorialClick)
			{
				mTutorialMsg.text = "それでは実際に施設を動かして配置してみましょう";
				mTutorialClick = false;
				++mTutorial;
			}
			break;
		case TUTORIAL.BUILD_SETSTART:			//×ボタンで配置するOKした
			if(mTutorialClick)
			{
				mTutorialInfo.SetActive(false);
				mTutorialColli.SetActive(false);
				mTutorialBlack.SetActive(false);
				mTutorialClick = false;
				++mTutorial;
			}
			break;
		case TUTORIAL.BUILD_SET:				//セットした判定
			// Advances once no facility is selected, which happens after the player confirms the
			// placement.
			if(mSelFacility == null)
			{
				mField.setTutorial(-2);
				mTutorialColli.SetActive(true);
				mTutorialSuccess.SetActive(true);
				mTutorialMsg.text = "配置された施設は完成するまでに時間がかかります";
				mTutorialInfo.SetActive(true);
				mTutorialBlack.SetActive(true);
				mTutorialClick = false;
				++mTutorial;
			}
			break;
		case TUTORIAL.BUILD_SETEND:				//完成した施設をタップ
			if(mTutorialClick)
			{
				mTutorialMsg.text = "完成した施設をタップすると配置完了です";
				mTutorialClick = false;
				++mTutorial;
			}
			break;
		case TUTORIAL.BUILD_COMPLETE:			//完成している施設をタップした
			if(mTutorialClick)
			{
				mTutorialSuccess.SetActive(false);
				mTutorialInfo.SetActive(false);
				mTutorialBlack.SetActive(false);
				mTutorialClick = false;
				++mTutorial;
			}
			break;
		case TUTORIAL.BUILD_INFO:				//施設枠表示判定
			// Finding facility dataId 2 here makes the code after the switch place the frame on
			// it.
			foreach(UserCityFacility uc in mUserFacility)
			{
				if( uc.dataId == 2 )
				{
					uf = uc;
					break;
				}
			}
			// A non-empty mCompFacility means a completion is under way. mTutorialClick is preset
			// to true, so BUILD_END finishes as soon as mCompFacility empties, with no extra tap.
			if((mCompFacility.Count > 0))
			{
				mField.setTutorial(0);
				mTutorialSuccess.SetActive(true);
				mTutorialFrame.SetActive(false);
				mTutorialClick = true;
				++mTutorial;
			}
			else if (mTutorialClick)
			{
				// A tap on the frame selects the facility. Without a tap, the frame stays shown
				// and the camera target follows the facility.
				mField.setTutorial(2);
				mField.setSelFacility(uf);
				mTutorialClick = false;
			}
			else
			{
				mTutorialFrame.SetActive(true);
				mField.setTargetPos(uf);
			}
			break;
		case TUTORIAL.BUILD_END:				//終了
			// Finishes only after completion processing has drained, even if the player has
			// tapped.
			if (mTutorialClick && (mCompFacility.Count <= 0))
			{
				mTutorialSuccess.SetActive(false);
				DataManager.GetUserData().EndThisTutrial();
				setTutorial();
				mTutorialClick = false;
			}
			break;

		case TUTORIAL.GOLD_START:				//施設からゴールド回収開始
			mTutorialMsg.text = "次は、いま建てた施設からゴールドを回収しましょう";
			mTutorialInfo.SetActive(true);
			mTutorialTouch.SetActive(true);
			mTutorialBlack.SetActive(true);
			mTutorialClick = false;
			++mTutorial;
			break;
		case TUTORIAL.GOLD_SEL:					//施設を選ぶ
			if (mTutorialClick)
			{
				// Collection is offered only when facility dataId 2 is 40002, in service, and
				// present in mIconFacility.
				bool find_flag = false;
				foreach( UserCityFacility uc in mUserFacility )
				{
					if( uc.dataId == 2 )
					{
						if( uc.facilityId == 40002 && uc.status == (int)SceneCity.FACILITY_STATUS.IN_SERVICE )
						{
							if( mIconFacility.ContainsKey(uc.dataId) )
							{
								//施設が選択出来る状態で配置されているなら存在＋ゴールドが溜まっている
								find_flag = true;
								break;
							}
						}
					}
				}
				if( find_flag )
				{
					mTutorialInfo.SetActive(false);
					mTutorialBlack.SetActive(false);
					++mTutorial;
				}
				else
				{
					mTutorialMsg.text = "回収できません\nゴールドは時間経過で生産されるのでこまめに回収しましょう";
					// GOLD_END still waits for a tap, so the player reads this message before the
					// segment ends.
					mTutorial = TUTORIAL.GOLD_END;
				}
				mTutorialClick = false;
			}
			break;
		case TUTORIAL.GOLD_GET:					//施設ゴールド判定
			foreach(UserCityFacility uc in mUserFacility)
			{
				if( uc.dataId == 2 )
				{
					uf = uc;
					break;
				}
			}
			// A non-empty mCoinget means a collection is in progress. GOLD_INFO then waits for it
			// to empty.
			if((mCoinget.Count > 0))
			{
				mTutorialSuccess.SetActive(true);
				mTutorialFrame.SetActive(false);
				mTutorialClick = false;
				++mTutorial;
			}
			else if (mTutorialClick)
			{
				// mTutorialClick is not cleared here, so setSelFacility repeats on each call until
				// mCoinget has entries.
				mField.setSelFacility(uf);
			}
			else
			{
				mTutorialFrame.SetActive(true);
				mField.setTargetPos(uf);
			}
			break;
		case TUTORIAL.GOLD_INFO:				//ゴールド回収判定
			if(mCoinget.Count <= 0)
			{
				mTutorialMsg.text = "回収できましたね\nゴールドは時間経過で生産されるのでこまめに回収しましょう";
				mTutorialInfo.SetActive(true);
				mTutorialBlack.SetActive(true);
				mTutorialClick = false;
				++mTutorial;
			}
			break;
		case TUTORIAL.GOLD_END:					//終了
			if (mTutorialClick)
			{
				mTutorialSuccess.SetActive(false);
				DataManager.GetUserData().EndThisTutrial();
				setTutorial();
				mTutorialClick = false;
			}
			break;

		case TUTORIAL.UPGRADE_START:			//施設をLvアップ
			mTutorialMsg.text = "次はいま回収したゴールドで施設をLvアップさせましょう";
			mTutorialInfo.SetActive(true);
			mTutorialTouch.SetActive(true);
			mTutorialBlack.SetActive(true);
			mTutorialClick = false;
			++mTutorial;
			break;
		case TUTORIAL.UPGRADE_SEL:
			if (mTutorialClick)
			{
				mTutorialMsg.text = "施設をタップしてください";
				mTutorialClick = false;
				++mTutorial;
			}
			break;
		case TUTORIAL.UPGRADE_FACILITY:
			if (mTutorialClick)
			{
				// The search checks mLvUpFacility before the UPGRADE status. The result then picks
				// a branch: no facility leads to UPGRADE_END2, an upgrade in progress leads to
				// UPGRADE_OKEND, level above 1 leads to UPGRADE_COMPLETE, and otherwise the
				// tutorial moves on to UPGRADE_BUILDUP.
				mTutorialClick = false;
				//Lvアップする施設を探す
				foreach(UserCityFacility uc in mUserFacility)
				{
					if( uc.dataId == 2 )
					{
						//たまたまカジノがLvアップする施設でよいはず
						if( mLvUpFacility.ContainsKey(uc.dataId) )
						{
							//Lvアップ可能
							uf = uc;
							break;
						}
						else if( uc.status == (int)SceneCity.FACILITY_STATUS.UPGRADE )
						{
							//Lvアップ可能
							uf = uc;
							break;
						}
					}
				}
				if( uf == null )
				{
					mTutorialMsg.text = "Lvアップできる施設がありません";
					mTutorial = TUTORIAL.UPGRADE_END2;
				}
				else if( uf.status == (int)SceneCity.FACILITY_STATUS.UPGRADE )
				{
					//Lvアップ中なので完了へ
					mTutorialClick = true;
					mTutorial = TUTORIAL.UPGRADE_OKEND;
				}
				else if( uf.level > 1 )
				{
					mTutorialMsg.text = "Lvアップ済です";
					mTutorial = TUTORIAL.UPGRADE_COMPLETE;
				}
				else
				{
					mTutorialInfo.SetActive(false);
					mTutorialBlack.SetActive(false);
					++mTutorial;
				}
			}
			break;
		case TUTORIAL.UPGRADE_BUILDUP:
			foreach(UserCityFacility uc in mUserFacility)
			{
				if( uc.dataId == 2 )
				{
					uf = uc;
					break;
				}
			}
			// The step advances once the player's selection is facility dataId 2. The upgrade
			// button is then cloned, and its SpringPosition is removed so the copy stays where it
			// is placed.
			if(uf == mSelFacility)
			{
				mTutorialFrame.SetActive(false);

				mTutorialBtn = UnityEngine.Object.Instantiate(mGuiBtmUpgrade);
				UnityEngine.Object.Destroy(mTutorialBtn.GetComponent<SpringPosition>());
				mTutorialBtn.transform.SetParent(mTutorialMask.transform, false);
				mTutorialBtn.transform.position = mGuiBtmUpgrade.transform.position;
				ProjectUtil.SetLayer(mTutorialBtn, mTutorialMask.layer);
				UIButton button = mTutorialBtn.GetComponent<UIButton>();
				EventDelegate.Add(button.onClick, ClickBtmUpgrade);

				mTutorialBlack.SetActive(true);

				++mTutorial;
			}
			else if (mTutorialClick)
			{
				mField.setSelFacility(uf);
				mTutorialClick = false;
			}
			else
			{
				mTutorialFrame.SetActive(true);
				mField.setTargetPos(uf);
			}
			break;
		case TUTORIAL.UPGRADE_OK:
			mTutorialBtn.transform.position = mGuiBtmUpgrade.transform.position;
			// When mBtmUpgrade is set, the upgrade copy is swapped for a copy of the OK button,
			// which is bound to ClickUpgrade.
			if(mBtmUpgrade)
			{
				ProjectUtil.destroyObj( mTutorialBtn );
				mTutorialBtn = UnityEngine.Object.Instantiate(mGuiUpgradeOK.gameObject);
				mTutorialBtn.transform.SetParent(mTutorialMask.transform, false);
				mTutorialBtn.transform.position = mGuiUpgradeOK.transform.position;
				ProjectUtil.SetLayer(mTutorialBtn, mTutorialMask.layer);
				UIButton button = mTutorialBtn.GetComponent<UIButton>();
				EventDelegate.Add(button.onClick, ClickUpgrade);

				mTutorialBlack.SetActive(true);

				++mTutorial;
			}
			break;
		case TUTORIAL.UPGRADE_OKBTN:
			mTutorialBtn.transform.position = mGuiUpgradeOK.transform.position;
			// Selection clears after the OK is accepted, so the copy is destroyed and the
			// wait-for-completion message is shown.
			if(mSelFacility == null)
			{
				ProjectUtil.destroyObj( mTutorialBtn );
				mTutorialBtn = null;

				mTutorialMsg.text = "Lvアップも完成するまでに時間がかかります";
				mTutorialInfo.SetActive(true);
				mTutorialBlack.SetActive(true);
				mTutorialClick = false;
				++mTutorial;
			}
			break;
		case TUTORIAL.UPGRADE_OKEND:			//Lvアップ完成済施設タップ
			if(mTutorialClick)
			{
				mTutorialMsg.text = "完成した施設をタップするとLvアップ完了です";
				mTutorialClick = false;
				++mTutorial;
			}
			break;
		case TUTORIAL.UPGRADE_COMPLETE:
			if (mTutorialClick)
			{
				foreach(UserCityFacility uc in mUserFacility)
				{
					// Looks for facility dataId 2 with a status equal to the numeric value of
					// AREA_STATUS.OPEN.
					if( uc.dataId == 2 && uc.status == (int)AREA_STATUS.OPEN )
					{
						uf = uc;
						break;
					}
				}
				if( uf == null )
				{
					mTutorialMsg.text = "Lvアップ完了です。施設の効果が上がりました";
					mTutorialInfo.SetActive(true);
					mTutorialBlack.SetActive(true);
					// mTutorialClick is left true on this path, so UPGRADE_END2 finishes as soon
					// as no common window is active.
					mTutorial = TUTORIAL.UPGRADE_END2;
				}
				else
				{
					mTutorialInfo.SetActive(false);
					mTutorialBlack.SetActive(false);
					mTutorialClick = false;
					++mTutorial;
					//すぐには来ないので通常では不要ですが念の為
					if( uf.IsActionComplete( TimeManager.Now ) > 0L )
					{
						int id = mField.upgradeEndFacility( uf );
						if( id >= 0 )
						{
							mCmd.Add( id );
						}
					}
				}
			}
			break;
		case TUTORIAL.UPGRADE_INFO:				//Lvアップ完了判定
			foreach(UserCityFacility uc in mUserFacility)
			{
				if( uc.dataId == 2 )
				{
					uf = uc;
					break;
				}
			}
			// Advances when facility dataId 2 has status 0 or a completion is pending. uf is
			// dereferenced without a null check.
			if((uf.status == 0) || (mCompFacility.Count > 0))
			{
				mTutorialSuccess.SetActive(true);
				mTutorialFrame.SetActive(false);
				++mTutorial;
			}
			else if (mTutorialClick)
			{
				// A tap selects the facility only once IsActionComplete reports zero or less.
				if( uf.IsActionComplete( TimeManager.Now ) <= 0L )
				{
					mField.setSelFacility(uf);
				}
			}
			else
			{
				mTutorialFrame.SetActive(true);
				mField.setTargetPos(uf);
			}
			// Cleared on every call, so a tap counts for this call only.
			mTutorialClick = false;
			break;

		case TUTORIAL.UPGRADE_END1:				//終了待ち
			// Waits until completion processing has drained and a common window is showing. The
			// click is then preset, so UPGRADE_END2 ends once that window closes.
			if( (mCompFacility.Count <= 0) && CmnWindow.GetInstance().isActive() )
			{
				mTutorialClick = true;
				++mTutorial;
			}
			break;

		case TUTORIAL.UPGRADE_END2:				//終了
			if (mTutorialClick && !CmnWindow.GetInstance().isActive() )
			{
				mTutorialSuccess.SetActive(false);
				DataManager.GetUserData().EndThisTutrial();
				setTutorial();
				mTutorialClick = false;
			}
			break;

		case TUTORIAL.END_START:				//終わりメッセージ
			mTutorialMsg.text = "お金を回収して、新しい施設を建てて、施設をLvアップさせる";
			mTutorialInfo.SetActive(true);
			mTutorialTouch.SetActive(true);
			mTutorialBlack.SetActive(true);
			mTutorialClick = false;
			++mTutorial;
			break;
		case TUTORIAL.END_INFO:
			if (mTutorialClick)
			{
				mTutorialMsg.text = "これがマールコットの基本になります";
				mTutorialClick = false;
				++mTutorial;
			}
			break;
		case TUTORIAL.END_MSG:
			if (mTutorialClick)
			{
				//雑談再生
				CmnWindow.GetInstance().SetCmnWindowInfoOpen(true, CmnWindowInfoOpen.NOW_SCENE.TUTORIAL2);

				mTutorialInfo.SetActive(false);
				mTutorialTouch.SetActive(false);
				mTutorialColli.SetActive(false);
				mTutorialBlack.SetActive(false);
				mTutorialClick = false;
				++mTutorial;
			}
			break;

		case TUTORIAL.END_END:					//終了
			if( !CmnWindow.GetInstance().isActive() )
			{
				DataManager.GetUserData().EndThisTutrial();
				setTutorial();
				mTutorialClick = false;

				//連続ポップ(最後のチュートリアルで一回のみが条件)
				if(!DataManager.IsRegistDorbetorId())
				{
					CmnWindow.GetInstance().SetCmnWindowInfoOpen(true, CmnWindowInfoOpen.NOW_SCENE.DORBETOR_ID2);
				}
			}
			break;
		}

		// Shared frame placement for any step that found uf. Its screen position is projected into
		// world space, or parked at z -9999 when z is not positive.
		if( uf != null )
		{
			Vector3 pos = mField.getFacilityScreenPos(uf.dataId, true);
			if(pos.z > 0.0f)
			{
				pos.z=0.0f;
				mTutorialFrame.transform.position = mCamera.ScreenToWorldPoint( pos );
			}
			else
			{
				mTutorialFrame.transform.position = new Vector3( 0, 0, -9999.0f );
			}
		}
	}

	/// <summary>
	/// Taps register only while the message panel is visible, so taps made while the panel is
	/// hidden do not advance a message step.
	/// </summary>
	private void ClickTutorial(GameObject obj)
	{
		if( mTutorialInfo.activeSelf )
		{
			mTutorialClick = true;
		}
	}
	/// <summary>
	/// Frame taps always register, whether or not the message panel is shown.
	/// </summary>
	private void ClickTutorialFrame(GameObject obj)
	{
		mTutorialClick = true;
	}

	private void ClickFacilityTut()
	{
		// The first tap on a copy whose Default child is hidden shows Default and hides InfoAll. A
		// tap when Default is already shown, or when there is no copy, sets mPlacement to 0, which
		// BUILD_DRAG waits for.
		GameObject st = (mTutorialBtn == null) ? null : ProjectUtil.findObj(mTutorialBtn.transform, "Default").gameObject;
		if(st == null || st.activeSelf)
		{
			mPlacement = 0;
		}
		else
		{
			st.SetActive(true);
			ProjectUtil.findObj(mTutorialBtn.transform, "InfoAll").gameObject.SetActive(false);
		}
		SoundManager.Play("srb_se_click");
	}

	/***********************************************/
	/// 次のシーンを取得する
	/// @return 次のシーン
	public override System.Type NextScene()
	{
		// The next scene type is resolved from mNext through CmnMenu.
		return CmnMenu.GetInstance().getSceneType(mNext);
	}
	/// <summary>
	/// 動作中かを取得
	/// </summary>
	/// <returns>true=動作中</returns>
	public override bool IsLive()
	{
		return (mStep == STEP.LIVE);
	}

	/// <summary>
	/// エリアのデータを取得
	/// </summary>
	/// <returns>存在すればエリアデータ</returns>
	/// <param name="id">エリアID</param>
	public static ProtocolMstCityAreaPackData GetCityAreaData(int id)
	{
		// Returns null when the city master is not loaded. Otherwise returns the first area whose
		// areaId matches, or null if none does.
		ProtocolMstCity data = CloneMstManager.GetInstance().GetMstCityData();
		if( data == null )
		{
			return null;
		}
		return data.cityAreaPackList.Find(
			delegate(ProtocolMstCityAreaPackData dat) {
				return dat.csvCityAreaData.areaId == id;
			}
		);
	}

	/// <summary>
	/// 施設のデータを取得
	/// </summary>
	/// <returns>存在すれば施設データ</returns>
	/// <param name="id">施設ID</param>
	public static ProtocolMstCityFacilityPackData GetCityFacilityData(int id)
	{
		ProtocolMstCity data = CloneMstManager.GetInstance().GetMstCityData();
		if( data == null )
		{
			return null;
		}
		// Same lookup pattern as the area version, keyed on facilityId.
		return data.cityFacilityPackList.Find(
			delegate(ProtocolMstCityFacilityPackData dat) {
				return dat.csvCityFacilityData.facilityId == id;
			}
		);
	}

	/// <summary>
	/// エリアのデータを取得
	/// </summary>
	/// <returns>存在すればエリアデータのリスト</returns>
	public static IList<ProtocolMstCityAreaPackData> GetCityAreaData()
	{
		ProtocolMstCity data = CloneMstManager.GetInstance().GetMstCityData();
		if( data == null )
		{
			return null;
		}
		// Returns the list held by the master data object itself rather than a new list.
		return data.cityAreaPackList;
	}

	/// <summary>
	/// 施設のデータを取得
	/// </summary>
	/// <returns>存在すれば施設データのリスト</returns>
	public static IList<ProtocolMstCityFacilityPackData> GetCityFacilityData()
	{
		ProtocolMstCity data = CloneMstManager.GetInstance().GetMstCityData();
		if( data == null )
		{
			return null;
		}
		return data.cityFacilityPackList;
	}

	/// <summary>
	/// Lvアップチェック
	/// </summary>
	/// <returns><c>true</c>Lvアップ<c>false</c>全施設Lvアップなし</returns>
	/// <param name="before">アップ前のユーザーLv</param>
	/// <param name="after">アップ後のユーザーLv</param>
	public static bool isLevelUpFacility(int before, int after)
	{
		// Returns false when the master is not loaded.
		ProtocolMstCity data = CloneMstManager.GetInstance().GetMstCityData();
		if( data == null )
		{
			return false;
		}
		foreach( ProtocolMstCityFacilityPackData fac in data.cityFacilityPackList )
		{
			if(fac.csvCityFacilityLevelList.Find(
				delegate(CityFacilityLevel item) {
					// Matches a level whose rank requirement lies in the range (before, after].
					// For example, with before 4 and after 6, a requirement of 5 matches, while 4
					// (4 < 4 is false) and 7 (6 < 7 blocks it) do not.
					return (before < item.upConditionUserRank) && !(after < item.upConditionUserRank);
				}
			) != null)
			{
				//存在可能性のある施設存在
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// パラメータの集計
	/// </summary>
	/// <returns>集計結果</returns>
	/// <param name="ucfList">稼働中の施設リスト</param>
	public static CityRateParam CalcCityParam(List<UserCityFacility> ucfList)
	{
		// Only BUILDUP facilities that are in service or upgrading contribute. A facility is
		// skipped when its master entry or current level is missing.
		CityRateParam ret = new CityRateParam();
		ret.Clear();

		foreach(UserCityFacility uf in ucfList)
		{
			if((uf.status != (int)SceneCity.FACILITY_STATUS.IN_SERVICE) && (uf.status != (int)SceneCity.FACILITY_STATUS.UPGRADE))
			{
				continue;
			}
			ProtocolMstCityFacilityPackData mf = GetCityFacilityData( uf.facilityId );
			if( mf == null )
			{
				continue;
			}
			if( mf.csvCityFacilityData.facilityType != (int)SceneCity.FACILITY_TYPE.BUILDUP )
			{
				continue;	//特殊施設のみ参照
			}
			CityFacilityLevel level = mf.csvCityFacilityLevelList.Find(delegate(CityFacilityLevel dat) {
				return dat.level == uf.level;
			}
			);
			if( level == null )
			{
				continue;
			}

			// Five effect slots pair an effect id from the facility with the value from its
			// current level. Unknown ids are ignored.
			int[] tmpEff = {	mf.csvCityFacilityData.faciltyEffectA,
								mf.csvCityFacilityData.faciltyEffectB,
								mf.csvCityFacilityData.faciltyEffectC,
								mf.csvCityFacilityData.faciltyEffectD,
								mf.csvCityFacilityData.faciltyEffectE };
			int[] tmpVal = {	level.effectValueA,
								level.effectValueB,
								level.effectValueC,
								level.effectValueD,
								level.effectValueE };
			for( int i=0; i<tmpEff.Length; i++ )
			{
				int val = tmpVal[i];
				float par = val;
				switch( tmpEff[i] )
				{
				case 35001:	//HP
					ret.hp += par;
					break;
				case 35002:	//攻撃力
					ret.attack += par;
					break;
				case 35003:	//魔法攻撃力
					ret.magicAttack += par;
					break;
				case 35004:	//防御力
					ret.defence += par;
					break;
				case 35005:	//魔法防御力
					ret.magicDefence += par;
					break;
				case 35006:	//魂職ゲージ上昇量
					// Ids 35006 to 35009 add integer values as they are. Only the five stat ids
					// 35001 to 35005 are scaled below.
					ret.addSoulArtsGauge += val;
					break;
				case 35007:	//ユニット技レベル
					ret.addActionSkillLevel += val;
					break;
				case 35008:	//通常攻撃レベル
					ret.addAutoAttackLevel += val;
					break;
				case 35009:	//魂職レベル
					ret.addSoulArtsLevel += val;
					break;
				}
			}
		}

		//%補正部
		ret.hp *= 0.001f;
		// Stat totals are multiplied by 0.001 after summing. For example, HP values of 50 and 30
		// sum to 80 and become 0.08.
		ret.attack *= 0.001f;
		ret.defence *= 0.001f;
		ret.magicAttack *= 0.001f;
		ret.magicDefence *= 0.001f;
		return ret;
	}

	public static void clearStaticWork()
	{
		// Replaces the static dictionaries with new empty ones and clears both flags.
		mUserArea = new Dictionary<int, UserCityArea>();
		mNumFacility = new Dictionary<int, BuildNum>();
		mGreeting = false;
		mNewFacility = false;
	}
}
