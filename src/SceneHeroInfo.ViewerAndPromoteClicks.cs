/*
 * Handles taps and drags on the hero info screen: the accessory slot popup, the character scenario
 * jump, the special-move playback, colour change, the motion and voice pickers, view toggles,
 * model rotation and the promote windows. Most handlers first check btnOk(), then set one or more
 * state fields of the class and play a sound effect. Single promote runs from ClickInfoPromote,
 * which fills the window and sets mInfoPromote, to ClickInfoPromoteRelease, which either queues
 * mPromoteNo into mPromoteReq or asks for confirmation first. Bulk promote steps mInfoPromoteAll
 * from 0 to 1 (window shown), then to 2 (confirmed); release then moves mPromoteUseAll into
 * mPromoteReq.
 */
using UnityEngine;
using System.Collections.Generic;

public partial class SceneHeroInfo : AbstractScene {
	/// <summary>
	/// Clicking the slot whose popup is already open closes it, and any other slot rebuilds the
	/// popup. The slot index is the object name after its first eight characters, minus one, so a
	/// name ending in "3" gives index 2.
	/// </summary>
	private void ClickInfoAcsInfo( GameObject obj ) {
		if( false == btnOk() ) {
			return;
		}
		if( true == DataManager.GetCloseModeState().IsOpenMemories() ) {
			return;
		}

		// The clicked object is the one stored at the last open, so this is a second click on the
		// same slot.
		if( mInfoAcsInfo == obj ) {
			mInfoAcsInfo = null;

			// SE.
			SoundManager.Play( "srb_se_dialog_close" );
		} else {
			int idx = int.Parse( obj.name.Substring( 8 ) ) - 1;
			// An index outside the category array, or a slot whose category is 0, returns before
			// anything changes, so mInfoAcsInfo keeps its earlier value.
			if( 0 > idx || idx >= mInfoData.EquipAccessoryCategory.Length ) {
				return;
			}
			if( 0 == mInfoData.EquipAccessoryCategory[ idx ] ) {	// 枠が無ければ動作させない.
				return;
			}

			// The popup has a "None" panel for empty or locked slots and an "Active" panel for an
			// equipped item. Each branch shows one panel and nulls the other reference so the fill
			// step below can tell which one is in use.
			Transform info_none	= ProjectUtil.findObj( mHeroInfoWinAccessory.transform, "None" );
			Transform info_data	= ProjectUtil.findObj( mHeroInfoWinAccessory.transform, "Active" );
			bool isValid		= false;
			// The order of checks matters: lock icon first, then category icon, then item icon. A
			// slot showing none of them is ignored.
			if( ProjectUtil.findObj( obj.transform, "mark_lock" ).gameObject.activeSelf == true ) {	// ロックアイコンが開いているならロックしているスロット扱い.
				info_none.gameObject.SetActive( true );
				info_data.gameObject.SetActive( false );
				info_data = null;
				// isValid marks the locked case, so the text below comes from setAcsSlotLock(idx)
				// instead of the not-equipped message.
				isValid = true;
			} else if( ProjectUtil.findObj( obj.transform, "icon_category" ).gameObject.activeSelf == true ) {	// カテゴリアイコンが開いているならカテゴリ枠扱い.
				info_none.gameObject.SetActive( true );
				info_data.gameObject.SetActive( false );
				info_data = null;
			} else if( ProjectUtil.findObj( obj.transform, "ItemIcon" ).gameObject.activeSelf == true) {
				info_none.gameObject.SetActive( false );
				info_data.gameObject.SetActive( true );
				info_none = null;
			} else {
				return;
			}
			// Stored only after a branch matched; the same-slot check above compares against this
			// on the next click.
			mInfoAcsInfo = obj;

			UILabel lblName = ProjectUtil.GetComponentFromObj<UILabel>( mHeroInfoWinAccessory, "txt_name" );
			// info_data is null for locked and category-only slots, so the name comes from the
			// slot category rather than from an item.
			if( info_data == null ) {
				ProjectUtil.GetComponentFromObj<UILabel>( info_none, "txt_info" ).text			= isValid ? setAcsSlotLock( idx ) : "装備していません";
				ProjectUtil.GetComponentFromObj<UISprite>( info_none, "icon_category" ).spriteName	= ProjectUtil.GetComponentFromObj<UISprite>( mInfoAcsInfo, "icon_category" ).spriteName;
				setAcsSlotName( lblName, mInfoData.EquipAccessoryCategory[ idx ] );
			} else {
				makeAcsInfo( info_data, mInfoData.userData.equipAccessory[ idx ] );

				ItemModel item = ItemUtil.GetItemModel( mInfoData.userData.equipAccessory[ idx ] );
				// With no item model for the equipped id, the name label is cleared.
				lblName.text = ( item == null ) ? null : item.GetItemName();
			}
		}
	}
	/// <summary>
	/// No btnOk gate, and the close sound plays only when a popup was open.
	/// </summary>
	private void ClickInfoAcsInfoClose(GameObject obj) {
		if(mInfoAcsInfo != null) {
			mInfoAcsInfo = null;

			// SE.
			SoundManager.Play("srb_se_dialog_close");
		}
	}
	private void ClickInfoCharscenario() {
		if( false == btnOk() ) {
			return;
		}
		if(mSceneParam == null || mInfoData == null) {
			return;
		}

		// 読み込んだエピソードにキャラのシナリオが存在しないなら対象外.
		Dictionary<int, CharQuestData>	dicQuestChara	= DataManager.GetAllQuestData ().questCharList;
		// The loaded episode must have a scenario for this character (its id in questCharList);
		// otherwise the click does nothing and no sound plays.
		if( dicQuestChara == null ) {
			return;
		}
		if( dicQuestChara.ContainsKey( mInfoData.id ) == false ) {
			return;
		}

		SceneHeroInfoParam param = mSceneParam as SceneHeroInfoParam;
		// Only jumpChara on the scene parameter is set here.
		param.jumpChara = mInfoData.id;

		// SE.
		SoundManager.Play("srb_se_click");
	}
	private void ClickInfoSoulArts() {
		// This relies on the TYPE order: values below HERO are not character screens.
		if( mInfoType < TYPE.HERO ) {	// キャラシーン以外では見せない.
			return;
		}
		if( false == btnOk() ) {
			return;
		}

		// 表示アニメーションを再生する.
		AuthCharaData[]	charas	= new AuthCharaData[ 1 ]{ new AuthCharaData( mModelName, 1, "A" ) };

		// One character entry built from mModelName is rendered into the model camera's target
		// texture. ClickModel and ClickModelDrag stop this playback once it has finished loading.
		AuthData data			= new AuthData( mAuth, charas, null, mModelCam.targetTexture );
		SceneAuth.play( data );

		// SE.
		SoundManager.Play( "srb_se_dialog_disp" );
	}
	private void ClickInfoColchg() {
		if( mInfoType < TYPE.HERO ) {	// キャラシーンではない場合.
			return;
		}
		if( false == btnOk() ) {
			return;
		}

		// The first click sets the flag and requests TYPE.CHARA. Later clicks do nothing while
		// mIsColchg stays true.
		if( false == mIsColchg ) {
			mIsColchg	= true;
			mInfoReq	= TYPE.CHARA;

			// SE.
			SoundManager.Play("srb_se_click");
		}
	}
	private void ClickInfoMotion() {
		if( false == btnOk() ) {
			return;
		}

		// This only opens the panel; ClickInfoMotionClose clears the flag.
		if( false == mInfoMotion ) {
			mInfoMotion = true;

			// SE.
			SoundManager.Play("srb_se_dialog_disp");
		}
	}
	private void ClickInfoVoice() {
		if( false == btnOk() ) {
			return;
		}

		// This only opens the panel; ClickInfoVoiceClose clears the flag.
		if( false == mInfoVoice ) {
			mInfoVoice = true;

			// SE.
			SoundManager.Play("srb_se_dialog_disp");
		}
	}
	private void ClickInfoView() {
		// Unlike most handlers there is no btnOk gate. ClickModelDrag reads mInfoViewUp to choose
		// between moving mModelRot and turning the model itself.
		mInfoViewUp = !mInfoViewUp;
		mHello		= false;

		// SE.
		SoundManager.Play( "srb_se_click" );
	}
	private void ClickInfoInvis() {
		if( false == btnOk() ) {
			return;
		}

		// The sound follows the new state: the open sound when turning on, the close sound when
		// turning off.
		mInfoInvis = !mInfoInvis;

		// SE.
		if( true == mInfoInvis ) {
			SoundManager.Play( "srb_se_dialog_disp" );
		} else {
			SoundManager.Play( "srb_se_dialog_close" );
		}
	}
	private void ClickInfoCamera( NGUIToggle tgl ) {
		// ClickModelDrag uses mInfoPeep for look-following, and mInfoViewUp then picks which drag
		// branch runs.
		mInfoPeep	= !mInfoPeep;
		mHello		= false;

		// SE.
		SoundManager.Play("srb_se_click");
	}
	private void ClickInfoMotionClose() {
		if(mInfoMotion) {
			mInfoMotion = false;

			// SE.
			SoundManager.Play("srb_se_dialog_close");
		}
	}
	private void ClickInfoVoiceClose() {
		if(mInfoVoice) {
			mInfoVoice = false;

			// SE.
			SoundManager.Play("srb_se_dialog_close");
		}
	}
	private void ClickInfoMotionSet() {
		// UIButton.current is the NGUI button that raised this click; its label carries both the
		// display text and the motion name.
		if(mModel != null && UIButton.current != null) {
			// 表示文字列を分解する.
			setInfoMotion(UIButton.current.transform);

			// 再生.
			if(mInfoMotionType != MotionManager.MOTION_TYPE.NONE) {
				// The motion plays only when the label parsed to a type other than NONE, but
				// mHello is cleared and the sound plays either way.
				MotionManager.Play(mModel, mInfoMotionType, true);
				ModelManager.ResetBust(mModel);
			}
			mHello = false;

			// SE.
			SoundManager.Play("srb_se_click");
		}
	}
	/// <summary>
	/// The label format is display text, then "[", something, then "]" and an enum name. For
	/// example "Foo[x]Bar" shows "Foo" and parses "Bar".
	/// </summary>
	private void setInfoMotion(Transform obj) {
		UILabel lbl = ProjectUtil.GetComponentFromObj<UILabel>(obj, "txt_label");
		int cnt     = lbl.text.IndexOf("[");
		// IndexOf gives -1 when "[" is absent and 0 when it comes first; both cases show the whole
		// text.
		if(cnt <= 0) {
			cnt = lbl.text.Length;
		}
		mLblInfoCharaMotion.text = lbl.text.Substring(0, cnt);

		// The type is reset first, so a label without "]" gives NONE. A name that fails to parse
		// also gives NONE, and the display text becomes the error word.
		mInfoMotionType = MotionManager.MOTION_TYPE.NONE;
		cnt             = lbl.text.IndexOf("]");
		if(cnt > 0) {
			try {
				// Enum.Parse is case-sensitive here and also accepts numeric text that matches an
				// underlying value.
				mInfoMotionType = (MotionManager.MOTION_TYPE)System.Enum.Parse(typeof(MotionManager.MOTION_TYPE), lbl.text.Substring(cnt + 1));
			} catch {
				mLblInfoCharaMotion.text = "エラー";
			}
		}
	}
	private void ClickInfoVoiceSet() {
		// This needs a non-empty voice set name in mVoice. No click sound plays here, unlike
		// ClickInfoMotionSet.
		if(string.IsNullOrEmpty(mVoice) == false && UIButton.current != null) {
			// 表示文字列を分解する.
			setInfoVoice(UIButton.current.transform);

			// 再生.
			float len = 0;
			// NONE stops the voice, and len stays 0, so the model's voice animation wait is set to
			// 0.
			if(mInfoVoiceType == VOICE_TYPE.NONE) {
				SoundManager.Stop( mVoice );
			} else {
				SoundManager.PlayVoice( mVoice, mInfoVoiceType );
				len = SoundManager.GetVoiceLength( mVoice, mInfoVoiceType );
			}
			if( mModel != null ) {
				ModelManager.SetVoiceAnimationWait( mModel, len );
			}
			mHello = false;
		}
	}
	/// <summary>
	/// Same parsing as setInfoMotion, but it writes the voice label and mInfoVoiceType.
	/// </summary>
	private void setInfoVoice(Transform obj) {
		UILabel lbl = ProjectUtil.GetComponentFromObj<UILabel>(obj, "txt_label");
		int cnt     = lbl.text.IndexOf("[");
		if(cnt <= 0) {
			cnt = lbl.text.Length;
		}
		mLblInfoCharaVoice.text = lbl.text.Substring(0, cnt);

		mInfoVoiceType = VOICE_TYPE.NONE;
		cnt            = lbl.text.IndexOf("]");
		if(cnt > 0) {
			try {
				mInfoVoiceType = (VOICE_TYPE)System.Enum.Parse(typeof(VOICE_TYPE), lbl.text.Substring(cnt + 1));
			} catch {
				mLblInfoCharaVoice.text = "エラー";
			}
		}
	}
	/// <summary>
	/// While the special-move playback runs, a tap stops it once loading is done. Otherwise the tap
	/// replays the selected motion and voice, unless a capture is in progress (mIsCapture &gt; 0).
	/// </summary>
	private void ClickModel(GameObject obj) {
		if( SceneAuth.isPlay() ) {
			if( SceneAuth.isLoad() == false ) {
				SceneAuth.stop();

				// SE.
				SoundManager.Play( "srb_se_dialog_close" );
			}
		} else if(mModel != null && 0 >= mIsCapture) {
			// モーションを再生する.
			if(mInfoMotionType != MotionManager.MOTION_TYPE.NONE) {
				MotionManager.Play(mModel, mInfoMotionType, true);
				ModelManager.ResetBust(mModel);
			}

			// 声を再生する.
			if(string.IsNullOrEmpty(mVoice) == false && mInfoVoiceType != VOICE_TYPE.NONE) {
				SoundManager.PlayVoice(mVoice, mInfoVoiceType);
				ModelManager.SetVoiceAnimationWait( mModel, SoundManager.GetVoiceLength( mVoice, mInfoVoiceType ) );
			}
		}
		mHello = false;
	}
	/// <summary>
	/// Drag deltas are scaled by 300 for angles, so delta.x 0.1 turns by 30 degrees. The drag is
	/// ignored while mIsView is set, there is no model, or a capture runs.
	/// </summary>
	private void ClickModelDrag(GameObject obj, Vector2 delta) {
		if( SceneAuth.isPlay() ) {
			if( SceneAuth.isLoad() == false ) {
				SceneAuth.stop();

				// SE.
				SoundManager.Play( "srb_se_dialog_close" );
			}
		} else {
			if(mIsView == false && mModel != null && 0 >= mIsCapture) {
				// Look-following with the view not raised: the drag turns mModelRot, with yaw
				// wrapped and pitch clamped to limits taken from the camera rig.
				if( mInfoPeep && false == mInfoViewUp ) {
					// 視線追従.
					Vector3         _pangle         = mModelRot.localEulerAngles;
					_pangle.y                  += (delta.x * 300);
					// One add or subtract of 360 brings yaw back into 0..360 for steps under a
					// full turn.
					if(_pangle.y >= 360) {
						_pangle.y -= 360;
					} else if(_pangle.y < 0) {
						_pangle.y += 360;
					}
					// Euler angles read back as 0..360, so they are mapped to (-180,180] before
					// signed comparison; 350 becomes -10.
					while(_pangle.x <= -180) {
						_pangle.x += 360;
					}
					while(_pangle.x > 180) {
						_pangle.x -= 360;
					}
					Vector3         _camrot     = mModelCamPos.localEulerAngles;
					while(_camrot.x <= -180) {
						_camrot.x += 360;
					}
					while(_camrot.x > 180) {
						_camrot.x -= 360;
					}
					while(_camrot.z <= -180) {
						_camrot.z += 360;
					}
					while(_camrot.z > 180) {
						_camrot.z -= 360;
					}
					// The camera rig's local x is the upper pitch limit and its local z the lower
					// one. For example, with x = 20 and z = -30 a pitch of 25 clamps to 20.
					_pangle.x                  += delta.y * 300;
					if(_pangle.x > _camrot.x) {
						_pangle.x = _camrot.x;
					} else if(_pangle.x < _camrot.z) {
						_pangle.x = _camrot.z;
					}
					_pangle.z = 0;
					mModelRot.localEulerAngles = _pangle;
				} else {
					// Otherwise the model itself turns around y, opposite in sign to the mModelRot
					// branch, with x and z forced to 0.
					Vector3	angle	= mModel.transform.localEulerAngles;
					angle.y			-= delta.x * 300;
					if(angle.y >= 360) {
						angle.y -= 360;
					} else if(angle.y < 0) {
						angle.y += 360;
					}
					angle.x					= 0;
					angle.z					= 0;
					mModel.transform.localEulerAngles = angle;

					// With the view raised, a vertical drag moves mInfoPeepY at scale 3 between 0
					// and the camera yaw minus mModelNeckPos. For example, a yaw of 340 becomes
					// -20, minus a neck value of 10 gives -30, so mInfoPeepY stays in -30..0.
					if(mInfoPeep) {
						// 視線追従.
						float _offangle = mModelCamPos.localEulerAngles.y;
						while(_offangle <= -180) {
							_offangle += 360;
						}
						while(_offangle > 180) {
							_offangle -= 360;
						}
						_offangle                   -= mModelNeckPos;
						mInfoPeepY                 -= delta.y * 3;
						if(mInfoPeepY > 0) {
							mInfoPeepY = 0;
						} else if(mInfoPeepY < _offangle) {
							mInfoPeepY = _offangle;
						}
					}
				}
			}
		}
		mHello = false;
	}
	private void ClickInfoColTyp( GameObject obj ) {
		if( null == obj ) {
			return;
		}

		// The first three characters of the name are parsed as the index, so "012abc" requests 12.
		mScrColchg.RequestIndex = int.Parse( obj.name.Substring( 0 , 3 ) );
	}
	private void ClickInfoPromote(GameObject obj) {
		if( false == btnOk() ) {
			return;
		}

		// This refuses while any promote window, stone confirm, buy prompt or bulk promote is
		// open, while requests or results are pending, or while a promote step runs.
		if( true == mInfoPromote || true == mInfoPromoteStone || 0 != mInfoPromoteBuy || 0 != mInfoPromoteEx ) {
			return;
		}
		if( ( 0 < mPromoteReq.Count ) || ( 0 < mPromoteDone.Count ) || ( 0 < mPromoteExDone.Count ) ) {
			return;
		}

		if( PROMOTE.NONE != mPromoteStep ) {
			return;
		}

		// アイテムパラメータを取得する.
		int sel	= obj.name[ obj.name.Length - 1 ] - '1';
		ItemPromoteParam param = (0 <= sel && sel < 6 ) ? mPromoteParam[ sel ] : null;
		if( null == param ) {
			return;
		}

		// 初期化.
		mPromoteNo			= sel;
		mInfoPromote		= true;
		mInfoPromoteStone	= false;
		mInfoPromoteBuy		= 0;
		mInfoPromoteAll		= 0;
		mInfoItem			= false;

		// ステータスを計算する.
		UserCharaData	userData	= new UserCharaData( mInfoData.userData );
		userData.promoteItem[ sel ]	= true;
		CharBaseData	charData	= ItemUtil.GetItemModel( mInfoData.id ) as CharBaseData;
		CharData		newData		= new CharData( charData, userData, DataManager.mCityParam, null, true );
		// The stat kind is the sprite name after its ninth character; any kind not listed is
		// treated as HP.
		string			statWord	= ProjectUtil.GetComponentFromObj<UISprite>( obj, "fnt_status" ).spriteName.Substring( 9 );
		// -1 marks "unused": a negative stat0 means a rate stat is shown. Integer stats are
		// rounded through format "0", so 123.6 becomes 124.
		int				stat0		= -1, stat1 = -1;
		float			statf0		= -1, statf1 = -1;
		if( "atack" == statWord ) {
			stat0 = int.Parse( mInfoData.totalCharParam.physicsAttack.ToString( "0" ) );
			stat1 = int.Parse( newData.totalCharParam.physicsAttack.ToString( "0" ) );
		} else if( "m_atack" == statWord ) {
			stat0 = int.Parse( mInfoData.totalCharParam.magicAttack.ToString( "0" ) );
			stat1 = int.Parse( newData.totalCharParam.magicAttack.ToString( "0" ) );
		} else if( "guard" == statWord ) {
			stat0 = int.Parse( mInfoData.totalCharParam.physicsDefence.ToString( "0" ) );
			stat1 = int.Parse( newData.totalCharParam.physicsDefence.ToString( "0" ) );
		} else if( "m_guard" == statWord ) {
			stat0 = int.Parse( mInfoData.totalCharParam.magicDefence.ToString( "0" ) );
			stat1 = int.Parse( newData.totalCharParam.magicDefence.ToString( "0" ) );
		} else if( "pierce" == statWord ) {
			statf0 = mInfoData.totalCharParam.physicsReduceRate;
			statf1 = newData.totalCharParam.physicsReduceRate;
		} else if( "m_pierce" == statWord ) {
			statf0 = mInfoData.totalCharParam.magicReduceRate;
			statf1 = newData.totalCharParam.magicReduceRate;
		} else if( "speed" == statWord ) {
			statf0 = mInfoData.totalCharParam.avoidRate;
			statf1 = newData.totalCharParam.avoidRate;
		} else {
			stat0 = mInfoData.totalCharParam.hp;
			stat1 = newData.totalCharParam.hp;
		}

		// 素材リストを作り直す（前回の状態を消す）.
		List<Transform>	delList	= new List<Transform>();
		foreach( Transform tra in mHeroInfoWinUseList.transform ) {
			delList.Add( tra );
		}
		foreach( Transform del in delList ) {
			ProjectUtil.destroyObj( del.gameObject );
		}

		// 詳細表示を作る.
		mPromoteCost			= param.releaseGold;
		// The stone cost is 0 during the tutorial, which hides the cost switch button below.
		mPromoteStone			= ( TUTORIAL.NONE == mTutorial ) ? param.subCostStone : 0;
		// stocks holds the owned count left per item id, so repeated materials draw on a shrinking
		// stock. For example, owning 5 with two entries needing 3 shows "5/3" in white, then "2/3"
		// in red.
		Dictionary<int, int>	stocks	= new Dictionary<int, int>();
		foreach( ItemData mat in param.releaseMatItemList ) {
			// 所持数を参照する（いままでのものがあれば再利用する）.
			ItemData	hit		= null;
			int			num		= 0;
			if( false == stocks.TryGetValue( mat.itemId, out num ) ) {
				if( true == DataManager.GetUserItemPromote().TryGetValue( mat.itemId, out hit ) ) {
					num = hit.num;
				}
				stocks.Add( mat.itemId, num );
			}
			// Stock is deducted only when it covers the need, so a shortfall leaves the count for
			// later entries.
			if( mat.num <= num ) {
				stocks[ mat.itemId ] -= mat.num;
			}

			// 素材表示.
			GameObject	item	= UnityEngine.Object.Instantiate<GameObject>( mItem );
			item.name			= mat.itemId.ToString();
			item.transform.SetParent( mHeroInfoWinUseList.transform, false );
			ProjectUtil.GetComponentFromObj<UILabel>( item, "num_own" ).text	= ( mat.num > num ? "[ff0000ff]" : "[ffffffff]" ) + num.ToString() + "[ffffffff]/" + mat.num.ToString();
			ItemModel	itemModel	= ItemUtil.GetItemModel( mat.itemId );
			ProjectUtil.GetComponentFromObj<UILabel>( item, "txt_itemname" ).text	= itemModel.GetItemName();
			ItemIcon.setItemIcon( ProjectUtil.findObj( item.transform, "ItemIcon" ), itemModel );
		}
		mHeroInfoWinUseList.Reset();
		ProjectUtil.GetComponentFromObj<UISprite>( mHeroInfoWinUse.transform, "Icon" ).spriteName			= obj.GetComponent<UISprite>().spriteName;
		UILabel statLabel	= obj.GetComponent<UILabel>();
		ProjectUtil.GetComponentFromObj<UILabel>( mHeroInfoWinUse.transform, "txt_kind" ).text				= statLabel.text;
		ProjectUtil.GetComponentFromObj<UILabel>( mHeroInfoWinUse.transform, "txt_codename" ).text			= statLabel.text + "のコード";
		// A rate going from 0.05 to 0.08 shows "5%" and "8%(+3%)"; an integer going from 120 to
		// 150 shows "120" and "150(+30)".
		string	b4	= (stat0 < 0) ? statf0.ToString( "0%" ) : stat0.ToString();
		string	af	= (stat1 < 0) ? statf1.ToString( "0%" ) + "(+" + (statf1 - statf0).ToString( "0%" ) + ")" : stat1.ToString() + "(+" + (stat1 - stat0).ToString() + ")";
		ProjectUtil.GetComponentFromObj<UILabel>( mHeroInfoWinUse.transform, "num_before" ).text			= b4;
		ProjectUtil.GetComponentFromObj<UILabel>( mHeroInfoWinUse.transform, "num_after" ).text				= af;

		// 英霊石かゴールドか.
		mBtnInfoWinUseSwitch.SetActive( 0 < mPromoteStone );
		// The window always opens on the gold and materials view.
		SetInfoPromoteCost( false );
		
		// SE.
		SoundManager.Play( "srb_se_click" );
	}
	/// <summary>
	/// The flag chooses the stone view (info panel shown, material list hidden) or the gold view.
	/// The stone view always enables the use button, because a stone shortage is handled on release
	/// by the buy prompt.
	/// </summary>
	private void		SetInfoPromoteCost( bool stone ) {
		mHeroInfoWinUseInfo.SetActive( stone );
		mHeroInfoWinUseList.gameObject.SetActive( !stone );
		string		iconName	= string.Empty;
		int			own			= 0;
		if( true == stone ) {
			iconName			= "icon_eireiseki";
			own					= DataManager.GetUserData().GetHeroStone();
			mHeroInfoWinUseOwn.text		= ( mPromoteStone > own ? "[ff0000ff]" : string.Empty ) + own.ToString();
			mHeroInfoWinUseNeed.text	= mPromoteStone.ToString();
			// The caution text is non-empty exactly when stones are short; ClickInfoPromoteRelease
			// tests for that emptiness.
			mHeroInfoWinUseCaution.text	= ( mPromoteStone > own ? "[00000000]英霊石が足りません" : string.Empty );
			mBtnInfoWinUse.isEnabled	= true;
		} else {
			iconName			= "icon_gold";
			mHeroInfoWinUseOwn.text		= ( mPromoteCost > DataManager.GetUserData().gold ? "[ff0000ff]" : string.Empty ) + DataManager.GetUserData().gold.ToString();
			mHeroInfoWinUseNeed.text	= mPromoteCost.ToString();
			// mPromoteAble holds shortage bits for the slot. Any of the low two bits set gives the
			// material message, another non-zero value gives the gold message, and 0 enables the
			// button. For example, 4 gives the gold message.
			int missed					= mPromoteAble[ mPromoteNo ];
			mHeroInfoWinUseCaution.text	= ( 0 != ( missed & 3 ) ) ? "覚醒結晶が足りません" : ( missed == 0 ) ? string.Empty : "ゴールドが足りません";
			mBtnInfoWinUse.isEnabled	= string.IsNullOrEmpty( mHeroInfoWinUseCaution.text );
		}
		ProjectUtil.GetComponentFromObj<UISprite>( mHeroInfoWinUseOwn.transform.parent, "icon_gold" ).spriteName		= iconName;
		ProjectUtil.GetComponentFromObj<UISprite>( mBtnInfoWinUse.transform, "icon_gold" ).spriteName					= iconName;
	}
	private void ClickInfoPromoteClose() {
		if( true == mInfoPromote ) {
			mInfoPromote	= false;
		}
	}
	private void ClickInfoPromoteRelease() {
		if( false == mInfoPromote ) {
			return;
		}

		// The window closes first; the buy branch below opens it again.
		mInfoPromote		= false;
		if( 0 <= mPromoteNo ) {
			if( true == mHeroInfoWinUseInfo.activeSelf ) {
				if( true == string.IsNullOrEmpty( mHeroInfoWinUseCaution.text ) ) {
					// アニメーションを入れ替える.
					mInfoPromoteStone																			= true;
					ProjectUtil.GetComponentFromObj<UISprite>( mHeroInfoWinUseStone.transform, "Icon" ).spriteName = ProjectUtil.GetComponentFromObj<UISprite>( mHeroInfoWinUse.transform, "Icon" ).spriteName;
					ProjectUtil.GetComponentFromObj<UILabel>( mHeroInfoWinUseStone.transform, "txt_kind" ).text		= ProjectUtil.GetComponentFromObj<UILabel>( mHeroInfoWinUse.transform, "txt_kind" ).text;
					ProjectUtil.GetComponentFromObj<UILabel>( mHeroInfoWinUseStone.transform, "txt_codename" ).text	= ProjectUtil.GetComponentFromObj<UILabel>( mHeroInfoWinUse.transform, "txt_codename" ).text;
					ProjectUtil.GetComponentFromObj<UILabel>( mHeroInfoWinUseStone.transform, "num_before" ).text	= ProjectUtil.GetComponentFromObj<UILabel>( mHeroInfoWinUse.transform, "num_before" ).text;
					ProjectUtil.GetComponentFromObj<UILabel>( mHeroInfoWinUseStone.transform, "num_after" ).text		= ProjectUtil.GetComponentFromObj<UILabel>( mHeroInfoWinUse.transform, "num_after" ).text;
					// The red colour prefix is added to the owned label only when stones are
					// short, so with an empty caution this text is plain digits. Owning 50 with a
					// cost of 30 shows 50 before and 20 after.
					int		own = int.Parse( mHeroInfoWinUseOwn.text );
					ProjectUtil.GetComponentFromObj<UILabel>( mHeroInfoWinUseStone.transform, "txt_eireiseki_before" ).text	= own.ToString() + "個"; 
					own -= mPromoteStone;
					ProjectUtil.GetComponentFromObj<UILabel>( mHeroInfoWinUseStone.transform, "txt_eireiseki_after" ).text	= own.ToString() + "個"; 
				} else {
					// 購入確認もどき.
					mInfoPromote	= true;
					mInfoPromoteBuy	= 1;
					CmnWindow.GetInstance().SetWindowContents( true, "確認", "英霊石が不足しています\n英霊石を購入しますか？", CmnWindow.BUTTON_TYPE.BUTTON_TYPE_YES_NO );
				}
			} else {
				// The gold path queues the slot at once and clears the stone cost and slot number.
				mPromoteReq.Add( mPromoteNo );
				mPromoteStone	= 0;
				mPromoteNo		= -1;
			}

			// SE.
			SoundManager.Play( "srb_se_decide" );
		}
	}
	private void ClickInfoPromoteSwitch() {
		if( false == mInfoPromote ) {
			return;
		}

		if( 0 <= mPromoteNo ) {
			// This switches to the stone view only from the gold view when a stone cost exists;
			// every other case returns to the gold view.
			SetInfoPromoteCost( ( false == mHeroInfoWinUseInfo.activeSelf ) && ( 0 < mPromoteStone ) );

			// SE.
			SoundManager.Play( "srb_se_click" );
		}
	}
	private void ClickInfoPromoteStoneYes() {
		if( true == mInfoPromoteStone ) {
			mInfoPromoteStone	= false;
			if( 0 <= mPromoteNo ) {
				// Unlike the gold path, mPromoteStone keeps its value here.
				mPromoteReq.Add( mPromoteNo );
				mPromoteNo		= -1;

				// SE.
				SoundManager.Play( "srb_se_decide" );
			}
		}
	}
	private void ClickInfoPromoteStoneNo() {
		if( true == mInfoPromoteStone ) {
			mInfoPromoteStone	= false;
		}
	}
	private void ClickInfoItemInfo() {
		if( false == btnOk() ) {
			return;
		}
		// This only opens the item info; ClickInfoItemInfoClose clears it.
		if( false == mInfoItem ) {
			mInfoItem = true;

			// SE.
			SoundManager.Play( "srb_se_click" );
		}
	}
	private void ClickInfoItemInfoClose() {
		if( true == mInfoItem ) {
			mInfoItem	= false;
		}
	}
	private void ClickInfoPromoteAll() {
		if( false == btnOk() ) {
			return;
		}

		// 限界突破処理中の時は表示しないようにする.
		if( 0 < mInfoPromoteAll ) {
			return;
		}
		if( ( 0 < mPromoteReq.Count ) || ( 0 < mPromoteDone.Count ) || ( 0 < mPromoteExDone.Count ) ) {
			return;
		}
		if( PROMOTE.NONE != mPromoteStep ) {
			return;
		}

		// リミテッド説明.
		mInfoPromoteAll		= 1;
		mInfoPromote		= false;
		mInfoPromoteStone	= false;
		mInfoPromoteBuy		= 0;
		mInfoItem			= false;
		SetInfoPromoteAllCost( false );

		// SE.
		SoundManager.Play( "srb_se_click" );
	}
	private void ClickInfoPromoteAllClose() {
		if( 0 < mInfoPromoteAll ) {
			mInfoPromoteAll			= 0;
		}
	}
	private void ClickInfoPromoteAllNo() {
		if( 0 < mInfoPromoteAll ) {
			mInfoPromoteAll			= 0;

			// SE.
			SoundManager.Play( "srb_se_cancel" );
		}
	}
	private void ClickInfoPromoteAllConfirm() {
		if( 1 == mInfoPromoteAll && 0 == mInfoPromoteBuy ) {
			// With the stone option shown and stones short, this opens the buy prompt; otherwise
			// it advances to state 2.
			if( true == mBtnInfoWinUseAllSwitch.activeSelf && 0 < mPromoteStone && mPromoteStone > DataManager.GetUserData().GetHeroStone() ) {
				mInfoPromoteBuy		= 1;
				CmnWindow.GetInstance().SetWindowContents( true, "確認", "英霊石が不足しています\n英霊石を購入しますか？", CmnWindow.BUTTON_TYPE.BUTTON_TYPE_YES_NO );
			} else {
				mInfoPromoteAll			= 2;
			}

			// SE.
			SoundManager.Play( "srb_se_decide" );
		}
	}
	private void ClickInfoPromoteAllSwitch() {
		if( 1 == mInfoPromoteAll ) {
			SetInfoPromoteAllCost( ( 0 >= mPromoteStone ) && mBtnInfoWinUseAllSwitch.activeSelf );

			// SE.
			SoundManager.Play( "srb_se_click" );
		}
	}
	private void ClickInfoPromoteAllRelease() {
		// This acts only after the confirmation has set state 2.
		if( 2 > mInfoPromoteAll ) {
			return;
		}

		// 一時的なものなので解除して良い.
		mInfoPromoteAll		= 0;
		// Slots are queued in mPromoteUseAll order, then the list is cleared so a later bulk run
		// starts empty.
		foreach( int use in mPromoteUseAll ) {
			mPromoteReq.Add( use );
		}
		mPromoteUseAll.Clear();

		// SE.
		SoundManager.Play( "srb_se_decide" );
	}
	/// <summary>
	/// This shows a name tooltip over a material in the bulk list. The name label's container moves
	/// to the clicked row's x position, every row's ItemInfo is hidden, and clicking the same item
	/// again hides the tooltip.
	/// </summary>
	private void ClickInfoPromoteAllItem( GameObject obj ) {
		Transform	tra			= obj.transform.parent;
		UILabel		lbl			= ProjectUtil.GetComponentFromObj<UILabel>( tra.parent, "txt_itemname" );
		lbl.text				= tra.GetComponent<UILabel>().text;
		Transform	emptyTra	= lbl.transform.parent;
		Vector3		emptyPos	= emptyTra.localPosition;
		emptyPos.x				= tra.localPosition.x;
		emptyTra.localPosition	= emptyPos;
		foreach( Transform child in tra.parent.parent ) {
			ProjectUtil.findObj( child, "ItemInfo" ).gameObject.SetActive( false );
		}
		mHeroInfoWinUseAllItemInfo		= ( mHeroInfoWinUseAllItemInfo == obj ) ? null : obj;
		emptyTra.gameObject.SetActive( null != mHeroInfoWinUseAllItemInfo );
	}
}
