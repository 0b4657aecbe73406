/*
 * Shows a character or medium card as an icon: the card texture and a rarity frame, plus optional
 * badges for rarity, attribute, position, accessories, level, promotion, skill gauges and
 * limit-over effects. Assigning info or miko runs setup, which queues the bundle names in use for
 * release and clears them. isDisp is polled every frame from Update. It starts loading the new
 * bundles, returns false while any is still loading, and once all are ready fills every widget and
 * unloads the queued bundles. Each frame, setKira also drives the shader's _Kira value and the
 * playback times of the promotion and limit-over animations.
 */
using UnityEngine;
using System.Collections.Generic;

//--------------------------------------------------------------
//!	@brief	キャラ画像
//--------------------------------------------------------------
public class CharCardIcon : MonoBehaviour {
	/// <summary>
	/// Type of the scene active when the widgets are bound; it is passed as the owner to every
	/// bundle load and unload.
	/// </summary>
	private System.Type mTyp = null;				//! シーンタイプ
	private UITexture mCard = null;					//! カード
	private UITexture mFrame = null;				//! 枠
	private UISprite mRarity = null;				//! レアリティ
	private UISprite mPlus = null;					//! プラス表示
	private Transform mOption = null;				//! オプションフレーム
	private UISprite mAtr = null;					//! 属性
	private UISprite mPos = null;					//! 配置
	private Transform mAcs = null;					//! アクセサリー
	private UILabel mLvl = null;					//! Lv
	private UISprite mWakeup = null;				//! 昇華
	private UISprite mSklGage = null;				//! スキル総合Lvゲージ
	private UISprite mSklGageSA = null;				//！　SAゲージ
	private UISprite mSklGageAct = null;			//! アクションゲージ
	private UISprite mSklGageAuto = null;			//! オートゲージ
	private UILabel mSklLvl = null;					//! スキル総合Lv
	private AEAuth3.NGUIAEImage mMax = null;		//! 限界突破Max時のキラ
	private AEAuth3.NGUIAEImage mAnm = null;		//! 限界突破解放時のアニメーション

	CharData mInfo = null;							//! キャラ情報
	MediumData mMiko = null;						//! 御子紫情報

	/// <summary>
	/// The six name fields below hold bundle names for the current data; a null or empty name means
	/// that bundle is not used, and a non-empty mCardNam marks that loading was already started for
	/// the current data.
	/// </summary>
	string mCardNam = null;							//! カード画像
	string mCardMsk = null;							//! カードマスク
	string mFrameNam = null;						//! アワセカード画像
	string mFrameMsk = null;						//! アワセカードマスク
	string mRefNam = null;							//! 光源画像
	string mAuth = null;							//! 限界突破時アニメーション
	/// <summary>
	/// Non-null while an update is pending: setup creates it and isDisp clears it only after the
	/// new textures are applied, so its presence is what makes isDisp do any loading work.
	/// </summary>
	List<string> mRemove = null;					//! 消去予定アセット

	//--------------------------------------------
	//! @brief	キャラ情報
	//--------------------------------------------
	public CharData info {	set {
		// Rebuilds when the value changes, when a miko was shown before (so switching from miko
		// back to the same info still rebuilds), or when the widgets are not bound yet; setting
		// info clears miko so only one source is displayed.
		if (mInfo != value || mMiko != null || mCard == null) {
			mInfo = value;
			mMiko = null;
			setup();
		}
	}}

	//--------------------------------------------
	//! @brief	御子紫情報
	//--------------------------------------------
	public MediumData miko {	set {
		// Mirror of the info setter: any previous info forces a rebuild, and mInfo is cleared so
		// rarity, badges and gauges fall back to their empty states for a miko.
		if (mMiko != value || mInfo != null || mCard == null) {
			mMiko = value;
			mInfo = null;
			setup();
		}
	}}

	//--------------------------------------------
	//! @brief	読み込み優先度
	//--------------------------------------------
	public int pri{ get; set; }

	//--------------------------------------------
	//! @brief	利用中？
	//! 
	//! @return	利用中
	//--------------------------------------------
	public bool isDisp () {
		// Binding runs only while mCard is still null; if this object has no UITexture, both data
		// sources are dropped and nothing is ever loaded.
		if (mCard == null) {
			mTyp = SceneManager.GetInstance().Scene.GetType();
			mCard = base.GetComponent<UITexture>();
			if (mCard == null) {
				mInfo = null;
				mMiko = null;
				
			} else {
				mCard.mainTexture = null;
				// Each icon gets its own material instance, so the _Kira value written in setKira
				// stays per icon.
				mCard.material = new Material(Shader.Find("SRB/CardKira"));
				CharUtil.setTex(mCard, null, null, null);
				Transform parent = mCard.transform.parent;
				// Frame and badge widgets are found by name under the parent of this object; any
				// that are absent stay null and are skipped everywhere below.
				mFrame = ProjectUtil.GetComponentFromObj<UITexture>(parent, "Frame");
				if (mFrame != null) {
					mFrame.mainTexture = null;
					mFrame.material = new Material(Shader.Find("SRB/CardKira"));
					CharUtil.setTex(mFrame, null, null, null);
				}
				mRarity = ProjectUtil.GetComponentFromObj<UISprite>(parent, "Rarity");
				if (mRarity != null) {
					mRarity.spriteName = null;
				}
				mPlus = ProjectUtil.GetComponentFromObj<UISprite>(parent, "mark_explus");
				if (mPlus != null) {
					mPlus.gameObject.SetActive(false);
				}
				mOption = ProjectUtil.findObj(parent, "option");
				if (mOption != null) {
					mOption.gameObject.SetActive(false);
				}
				mAtr = ProjectUtil.GetComponentFromObj<UISprite>(parent, "Atr");
				if (mAtr != null) {
					mAtr.spriteName = null;
				}
				mPos = ProjectUtil.GetComponentFromObj<UISprite>(parent, "Position");
				if (mPos != null) {
					mPos.spriteName = null;
				}
				mAcs = ProjectUtil.findObj(parent, "AcceInfo");
				if (mAcs != null) {
					// Accessory sprites are numbered from acce01 upward; the loop clears each one
					// until the first missing index.
					for (int i = 1; ; i++) {
						UISprite acs = ProjectUtil.GetComponentFromObj<UISprite>(mAcs, "acce0" + i);
						if (acs == null) {
							break;
						}
						acs.spriteName = null;
					}
					ProjectUtil.GetComponentFromObj<UILabel>(mAcs, "num_total").text = null;
				}
				mLvl = ProjectUtil.GetComponentFromObj<UILabel>(parent, "num_lv");
				if (mLvl != null) {
					mLvl.text = string.Empty;
				}
				mWakeup = ProjectUtil.GetComponentFromObj<UISprite>(parent, "wakeup");
				if (mWakeup != null) {
					mWakeup.spriteName = null;
					foreach (Transform wakeup in mWakeup.transform) {
						wakeup.gameObject.SetActive(false);
					}
				}
				mSklGage = ProjectUtil.GetComponentFromObj<UISprite>(parent, "SkllLv");
				if (mSklGage != null) {
					mSklGage.enabled = false;
					mSklGageSA = ProjectUtil.GetComponentFromObj<UISprite>(parent, "sa_gage");
					if (mSklGageSA != null) {
						mSklGageSA.gameObject.SetActive(false);
					}
					mSklGageAct = ProjectUtil.GetComponentFromObj<UISprite>(parent, "act_gage");
					if (mSklGageAct != null) {
						mSklGageAct.gameObject.SetActive(false);
					}
					mSklGageAuto = ProjectUtil.GetComponentFromObj<UISprite>(parent, "auto_gage");
					if (mSklGageAuto != null) {
						mSklGageAuto.gameObject.SetActive(false);
					}
					mSklLvl = ProjectUtil.GetComponentFromObj<UILabel>(parent, "num_totallv");
					if (mSklLvl != null) {
						mSklLvl.text = string.Empty;
					}
				}
				mMax = ProjectUtil.GetComponentFromObj<AEAuth3.NGUIAEImage>(parent, "Auth_Limitover_color");
				if (mMax != null) {
					mMax.gameObject.SetActive(false);
					mMax.autoPlay = false;
					mMax.playLoop = false;
				}
				mAnm = ProjectUtil.GetComponentFromObj<AEAuth3.NGUIAEImage>(parent, "Auth_Limitover");
				if (mAnm != null) {
					mAnm.gameObject.SetActive(false);
					mAnm.autoPlay = false;
					mAnm.playLoop = false;
				}
			}
		}
		//----------------------------------------------
		// 参照の解除
		bool result = true;
		// If mCardNam is already set, loads were started on an earlier call and only their
		// progress is checked; otherwise new loads are started from info or miko and the call
		// returns false. With neither source set, no load starts, result stays true and the
		// widgets are cleared at once.
		if (mRemove != null) {
			if (!string.IsNullOrEmpty(mCardNam)) {
				// Each bundle still loading makes the result false and gets its load priority
				// refreshed from pri, so a change to pri reaches loads already in flight.
				if (AssetUtil.IsLoadingAssetBundle(mCardNam)) {
					result = false;
					AssetUtil.ChangeLoadAssetBundlePriority(mCardNam, pri);
				}
				if (!string.IsNullOrEmpty(mCardMsk) && AssetUtil.IsLoadingAssetBundle(mCardMsk)) {
					result = false;
					AssetUtil.ChangeLoadAssetBundlePriority(mCardMsk, pri);
				}
				// Frame names are only checked when the card name is set, matching the order in
				// which they are assigned below.
				if (!string.IsNullOrEmpty(mFrameNam)) {
					if (AssetUtil.IsLoadingAssetBundle(mFrameNam)) {
						result = false;
						AssetUtil.ChangeLoadAssetBundlePriority(mFrameNam, pri);
					}
					if (!string.IsNullOrEmpty(mFrameMsk) && AssetUtil.IsLoadingAssetBundle(mFrameMsk)) {
						result = false;
						AssetUtil.ChangeLoadAssetBundlePriority(mFrameMsk, pri);
					}
				}
				if (!string.IsNullOrEmpty(mRefNam) && AssetUtil.IsLoadingAssetBundle(mRefNam)) {
					result = false;
					AssetUtil.ChangeLoadAssetBundlePriority(mRefNam, pri);
				}
				if (!string.IsNullOrEmpty(mAuth) && AssetUtil.IsLoadingAssetBundle(mAuth)) {
					result = false;
					AssetUtil.ChangeLoadAssetBundlePriority(mAuth, pri);
				}

			} else if (mInfo != null) {
				result = false;
				// The id is zero-padded to four digits, so id 12 gives card_icon_0012.
				mCardNam = "card_icon_" + mInfo.id.ToString("D4");
				AssetUtil.LoadAssetBundle("Textures/CardIcon/" + mCardNam, mTyp, pri);
				// Only SSR cards load a mask and the shared light map, which CharUtil.setTex
				// receives as extra textures.
				if (mInfo.rarelity == CharController.RARELITY.SSR) {
					mCardMsk = mCardNam + "_mask";
					AssetUtil.LoadAssetBundle("Textures/CardIcon_Mask/" + mCardMsk, mTyp, pri);
					mRefNam = "card_refmap_icon";
					AssetUtil.LoadAssetBundle("Textures/CardLightMap/" + mRefNam, mTyp, pri);
				}
				if (mFrame != null) {
					// A rarity outside the five listed leaves the suffix empty, giving the name
					// frame_icon_.
					string rarelity = string.Empty;
					if (mInfo.rarelity == CharController.RARELITY.SSR) {
						rarelity = "ssr";
					} else if (mInfo.rarelity == CharController.RARELITY.SR) {
						rarelity = "sr";
					} else if (mInfo.rarelity == CharController.RARELITY.R) {
						rarelity = "r";
					} else if (mInfo.rarelity == CharController.RARELITY.UC) {
						rarelity = "uc";
					} else if (mInfo.rarelity == CharController.RARELITY.C) {
						rarelity = "c";
					}
					mFrameNam = "frame_icon_" + rarelity;
					AssetUtil.LoadAssetBundle("Textures/CardFrame/Icon/" + mFrameNam, mTyp, pri);
					if (mInfo.rarelity == CharController.RARELITY.SSR) {
						mFrameMsk = mFrameNam + "_mask";
						AssetUtil.LoadAssetBundle("Textures/CardFrame/Icon/" + mFrameMsk, mTyp, pri);
					}
				}
				// SR gets CardIcon_LimitOver01 only at 4 or more; SSR gets LimitOver02 for 1 to 3
				// and LimitOver03 from 4, so limitOverNum 2 on an SSR loads LimitOver02. Other
				// rarities load no animation.
				if (mInfo.userData.limitOverNum > 0) {
					if (mInfo.rarelity == CharController.RARELITY.SR) {
						if (mInfo.userData.limitOverNum >= 4) {
							mAuth = "CardIcon_LimitOver01";
						}
					} else if (mInfo.rarelity == CharController.RARELITY.SSR) {
						mAuth = mInfo.userData.limitOverNum < 4 ? "CardIcon_LimitOver02" : "CardIcon_LimitOver03";
					}
					if (!string.IsNullOrEmpty(mAuth)) {
						AssetUtil.LoadAssetBundle("CardAll/SourceClip/" + mAuth, mTyp, pri);
					}
				}
			} else if (mMiko != null) {
				// A miko loads only the card texture, so its frame, mask and animation names stay
				// empty.
				result = false;
				mCardNam = "card_icon_" + mMiko.id.ToString("D4");
				AssetUtil.LoadAssetBundle("Textures/CardIcon/" + mCardNam, mTyp, pri);
			}
			// Reached only when no started bundle is still loading; GetAssetBundle supplies the
			// loaded objects, and an unused name passes null.
			if (result) {
				if (mCard != null) {
					object card = string.IsNullOrEmpty(mCardNam) ? null : AssetUtil.GetAssetBundle(mCardNam);
					object msk = string.IsNullOrEmpty(mCardMsk) ? null : AssetUtil.GetAssetBundle(mCardMsk);
					// The light map msk2 is shared by the card and the frame.
					object msk2 = string.IsNullOrEmpty(mRefNam) ? null : AssetUtil.GetAssetBundle(mRefNam);
					CharUtil.setTex(mCard, card, msk, msk2);
					if (mFrame != null) {
						card = string.IsNullOrEmpty(mFrameNam) ? null : AssetUtil.GetAssetBundle(mFrameNam);
						msk = string.IsNullOrEmpty(mFrameMsk) ? null : AssetUtil.GetAssetBundle(mFrameMsk);
						CharUtil.setTex(mFrame, card, msk, msk2);
					}
					if (mRarity != null) {
						if (mInfo == null) {
							mRarity.spriteName = null;
						} else if (mInfo.rarelity == CharController.RARELITY.C) {
							mRarity.spriteName = "fnt_rarity_c";
						} else if (mInfo.rarelity == CharController.RARELITY.UC) {
							mRarity.spriteName = "fnt_rarity_uc";
						} else if (mInfo.rarelity == CharController.RARELITY.R) {
							mRarity.spriteName = "fnt_rarity_r";
						} else if (mInfo.rarelity == CharController.RARELITY.SR) {
							mRarity.spriteName = "fnt_rarity_sr";
						} else if (mInfo.rarelity == CharController.RARELITY.SSR) {
							mRarity.spriteName = "fnt_rarity_ssr";
						} else {
							mRarity.spriteName = null;
						}
					}
					if (mPlus != null) {
						string plus = null;
						// The extra-plus mark appears only when isAllExtra is non-zero; a null
						// name hides the widget.
						if (mInfo != null && mInfo.userData.isAllExtra != 0) {
							if (mInfo.rarelity == CharController.RARELITY.C) {
								plus = "mark_explus_c";
							} else if (mInfo.rarelity == CharController.RARELITY.UC) {
								plus = "mark_explus_uc";
							} else if (mInfo.rarelity == CharController.RARELITY.R) {
								plus = "mark_explus_r";
							} else if (mInfo.rarelity == CharController.RARELITY.SR) {
								plus = "mark_explus_sr";
							} else if (mInfo.rarelity == CharController.RARELITY.SSR) {
								plus = "mark_explus_ssr";
							}
						}
						mPlus.gameObject.SetActive(!string.IsNullOrEmpty(plus));
						mPlus.spriteName = plus;
					}
					if (mAtr != null) {
						if (mInfo == null) {
							mAtr.spriteName = null;
						} else if (mInfo.attribute == CharController.ATTRIBUTE.RED) {
							mAtr.spriteName = "card_atr_icon_ten";
						} else if (mInfo.attribute == CharController.ATTRIBUTE.GREEN) {
							mAtr.spriteName = "card_atr_icon_chi";
						} else if (mInfo.attribute == CharController.ATTRIBUTE.BLUE) {
							mAtr.spriteName = "card_atr_icon_jin";
						} else {
							mAtr.spriteName = null;
						}
					}
					if (mPos != null) {
						if (mInfo == null) {
							mPos.spriteName = null;
						} else if (mInfo.position == CharController.POSITION.FRONT) {
							mPos.spriteName = "card_img_icon_front";
						} else if (mInfo.position == CharController.POSITION.BACK) {
							mPos.spriteName = "card_img_icon_back";
						} else {
							mPos.spriteName = null;
						}
					}
					if (mAcs != null) {
						// For each equipped entry, the next acceNN sprite shows its category and
						// its starRare is added to j; for example, three slots with starRare 2,
						// none and 3 show a total of 5. The index i is pre-incremented in the name
						// lookup, so slot 0 maps to acce01.
						int i = 0, j = 0, len = mInfo == null ? 0 : mInfo.userData.equipAccessory.Length;
						for (; i < len; ) {
							ItemAccessory.Category cate = mInfo.EquipAccessoryCategory[i];
							ItemAccessory ac = ItemUtil.GetItemModel(mInfo.userData.equipAccessory[i]) as ItemAccessory;
							UISprite acs = ProjectUtil.GetComponentFromObj<UISprite>(mAcs, "acce0" + (++i));
							if (acs == null) {
								break;
							}
							// An INVALID category, or an id whose model is not an ItemAccessory,
							// shows acceinfo_none.
							if (cate == ItemAccessory.Category.INVALID || ac == null) {
								acs.spriteName = "acceinfo_none";
							} else if (cate == ItemAccessory.Category.AMULET) {
								acs.spriteName = "acceinfo_a";
							} else if (cate == ItemAccessory.Category.ARTIFACT) {
								acs.spriteName = "acceinfo_s";
							} else if (cate == ItemAccessory.Category.JEWEL) {
								acs.spriteName = "acceinfo_d";
							} else if (cate == ItemAccessory.Category.LEGACY) {
								acs.spriteName = "acceinfo_ss";
							} else if (cate == ItemAccessory.Category.NECKLACE) {
								acs.spriteName = "acceinfo_c";
							} else if (cate == ItemAccessory.Category.RING) {
								acs.spriteName = "acceinfo_b";
							} else {
								acs.spriteName = string.Empty;
							}
							if (ac != null) {
								j += ac.starRare;
							}
						}
						// Numbered sprites beyond the equipped slots are cleared until the first
						// missing one.
						for (; ; ) {
							UISprite acs = ProjectUtil.GetComponentFromObj<UISprite>(mAcs, "acce0" + (++i));
							if (acs == null) {
								break;
							}
							acs.spriteName = null;
						}
						ProjectUtil.GetComponentFromObj<UILabel>(mAcs, "num_total").text = j.ToString();
					}
					if (mLvl != null) {
						// Padded to two characters, so level 5 shows " 5".
						mLvl.text = mInfo == null ? string.Empty : mInfo.userData.level.ToString().PadLeft(2);
					}
					if (mWakeup != null) {
						if (mInfo == null) {
							mWakeup.spriteName = null;
						} else if (mInfo.rarelity == CharController.RARELITY.C) {
							mWakeup.spriteName = "base_wakeup_c";
						} else if (mInfo.rarelity == CharController.RARELITY.UC) {
							mWakeup.spriteName = "base_wakeup_uc";
						} else if (mInfo.rarelity == CharController.RARELITY.R) {
							mWakeup.spriteName = "base_wakeup_r";
						} else if (mInfo.rarelity == CharController.RARELITY.SR) {
							mWakeup.spriteName = "base_wakeup_sr";
						} else if (mInfo.rarelity == CharController.RARELITY.SSR) {
							mWakeup.spriteName = "base_wakeup_ssr";
						} else {
							mWakeup.spriteName = null;
						}
						int wake = mInfo == null ? 0 : mInfo.userData.promoteNum;
						foreach (Transform trans in mWakeup.transform) {
							// The last character of each child name is read as a 1-based digit: a
							// child ending in '3' gives 2 and is shown only when promoteNum is 3
							// or more.
							trans.gameObject.SetActive(trans.name[trans.name.Length - 1] - '1' < wake);
						}
					}
					if (mSklGage != null) {
						string soulArts = null;
						string actionSkill = null;
						string autoAttack = null;
						int skill = 0;
						// Each gauge name is null (hidden) without data, empty at level 1 or
						// below, half below the configured maximum and full at it; for example,
						// with maxActionLevel 10, action level 5 gives img_skilllv_gage_half.
						if (mInfo != null) {
							AppConfig config = DataManager.GetAppConfig();
							bool enable = mInfo.rarelity == CharController.RARELITY.UC || mInfo.rarelity == CharController.RARELITY.C;
							GameObject prefab = CharBattleUtil.GetSkill(mInfo.soulArts.actionObjectName);
							SoulArtsParameter[] sa = prefab.GetComponents<SoulArtsParameter>();
							enable = (sa.Length <= 0);
							if (!enable) {
								// The soul arts gauge and level are used only when the skill
								// prefab carries at least one SoulArtsParameter component.
								soulArts = mInfo.soulArtsLevelBase <= 1 ? string.Empty : mInfo.soulArtsLevelBase < config.maxSoulartsLevel ? "img_skilllv_gage_half" : "img_skilllv_gage";
								skill += mInfo.soulArtsLevelBase;
							}
							actionSkill = mInfo.actionSkillLevelBase <= 1 ? string.Empty : mInfo.actionSkillLevelBase < config.maxActionLevel ? "img_skilllv_gage_half" : "img_skilllv_gage";
							autoAttack = mInfo.autoAttackLevelBase <= 1 ? string.Empty : mInfo.autoAttackLevelBase < config.maxAutoAttackLevel ? "img_skilllv_gage_half" : "img_skilllv_gage";
							skill += mInfo.actionSkillLevelBase;
							skill += mInfo.autoAttackLevelBase;
						}
						// The overall gauge base is enabled only when the soul arts gauge applies.
						mSklGage.enabled = soulArts != null;
						if (mSklGageSA != null) {
							mSklGageSA.gameObject.SetActive(soulArts != null);
							mSklGageSA.spriteName = soulArts;
						}
						if (mSklGageAct != null) {
							mSklGageAct.gameObject.SetActive(actionSkill != null);
							mSklGageAct.spriteName = actionSkill;
						}
						if (mSklGageAuto != null) {
							mSklGageAuto.gameObject.SetActive(autoAttack != null);
							mSklGageAuto.spriteName = autoAttack;
						}
						if (mSklLvl != null) {
							// Shows the sum of the counted base levels (3 + 2 + 1 shows 6); a
							// total of 0 shows nothing.
							mSklLvl.text = skill <= 0 ? string.Empty : skill.ToString();
						}
					}
					if (mAnm != null) {
						// The animation is shown only if its bundle was loaded, and the loaded
						// object is cast to a SourceClip.
						object obj = string.IsNullOrEmpty(mAuth) ? null : AssetUtil.GetAssetBundle(mAuth);
						if (obj == null) {
							mAnm.gameObject.SetActive(false);
						} else {
							mAnm.sourceClip = (AEAuth3.SourceClip)obj;
							mAnm.gameObject.SetActive(true);
						}
					}
					if (mMax != null) {
						// The sparkle is shown for SSR at limit-over 4 or more, the same case that
						// loads CardIcon_LimitOver03.
						mMax.gameObject.SetActive(mInfo != null && mInfo.rarelity == CharController.RARELITY.SSR && mInfo.userData.limitOverNum >= 4);
					}
					if (mOption != null) {
						mOption.gameObject.SetActive(mInfo != null || mMiko != null);
					}
				}
				// Old bundles are released only after the new textures are applied; clearing
				// mRemove makes later polls do nothing until the next setup.
				if (mRemove != null) {
					foreach (string remove in mRemove) {
						AssetUtil.UnloadAssetBundle(remove, mTyp, true);
					}
				}
				mRemove = null;
			}
		}
		return result;
	}
	
	//--------------------------------------------------------------
	//!	@brief	設定
	//--------------------------------------------------------------
	void setup () {
		// Bundle names in use are queued for release, then cleared so the following isDisp starts
		// fresh loads. If setup runs again before loading completes, the in-flight names are
		// queued too, and the whole list is released once the newest set is applied.
		if (mRemove == null) {
			mRemove = new List<string>();
		}
		if (!string.IsNullOrEmpty(mCardNam)) {
			// new string over a char array creates a separate string instance holding the same
			// name.
			mRemove.Add(new string(mCardNam.ToCharArray()));
		}
		if (!string.IsNullOrEmpty(mCardMsk)) {
			mRemove.Add(new string(mCardMsk.ToCharArray()));
		}
		if (!string.IsNullOrEmpty(mFrameNam)) {
			mRemove.Add(new string(mFrameNam.ToCharArray()));
		}
		if (!string.IsNullOrEmpty(mFrameMsk)) {
			mRemove.Add(new string(mFrameMsk.ToCharArray()));
		}
		if (!string.IsNullOrEmpty(mRefNam)) {
			mRemove.Add(new string(mRefNam.ToCharArray()));
		}
		if (!string.IsNullOrEmpty(mAuth)) {
			mRemove.Add(new string(mAuth.ToCharArray()));
		}
		mRefNam = mAuth = mCardNam = mCardMsk = mFrameNam = mFrameMsk = null;
		isDisp();
	}

	//--------------------------------------------------------------
	//!	@brief	キラキラ
	//!
	//! @param[in]	tex	テクスチャ
	//--------------------------------------------------------------
	void setKira (UITexture tex) {
		// The alpha of the shared Kira label's color drives the shader's _Kira value; it is
		// written to both the widget material and the draw call's dynamic material.
		UILabel kira = CmnWindow.GetInstance().Kira;
		if (tex != null && kira != null) {
			if (tex.material != null) {
				tex.material.SetFloat("_Kira", kira.color.a);
			}
			if (tex.drawCall != null && tex.drawCall.dynamicMaterial != null) {
				tex.drawCall.dynamicMaterial.SetFloat("_Kira", kira.color.a);
			}
		}
		if (mWakeup != null) {
			// Promotion animations play only at promoteNum 4 or more, with a time that cycles from
			// 1 up to 3 seconds on the real clock; otherwise they are held at 0.
			float _duration = mInfo == null || mInfo.userData.promoteNum < 4 ? 0f : Time.realtimeSinceStartup % 2f + 1f;
			foreach (Transform _tr in mWakeup.transform) {
				AEAuth3.NGUIAEImage _img = _tr.GetComponent<AEAuth3.NGUIAEImage>();
				if (_img != null) {
					_img.playTime = _duration;
				}
			}
		}
		if (mAnm != null) {
			// The duration is clamped to at least 0.1 so the modulo never divides by zero. The
			// play time follows the real clock so all icons stay in step; for example, duration 2
			// at time 5.5 gives 1.5.
			float keep = mAnm.duration;
			if (keep < 0.1f) {
				keep = 0.1f;
			}
			mAnm.playTime = Time.realtimeSinceStartup % keep;
		}
		if (mMax != null) {
			float keep = mMax.duration;
			if (keep < 0.1f) {
				keep = 0.1f;
			}
			mMax.playTime = Time.realtimeSinceStartup % keep;
		}
	}

	//--------------------------------------------------------------
	//!	@brief	フレーム毎の更新
	//--------------------------------------------------------------
	void Update() {
		// Polling isDisp here finishes and applies pending loads without outside calls; setKira
		// then runs for both the card and the frame.
		isDisp();
		setKira(mCard);
		setKira(mFrame);
	}

	//--------------------------------------------------------------
	//!	@brief	死亡
	//--------------------------------------------------------------
	void OnDestroy() {
		// Setting info to null goes through setup when any data was shown or the widgets are
		// unbound. With no new load to wait for, this clears the widgets and releases the bundles
		// in use before the references are dropped.
		info = null;
		mCard = mFrame = null;
		mOption = mAcs = null;
		mRarity = mPlus = mAtr = mPos = null;
		mWakeup = null;
		mSklGage = mSklGageSA = mSklGageAct = mSklGageAuto = null;
		mLvl = mSklLvl = null;
		mMax = mAnm = null;
	}
}
