/*
 * Drives a middle-size character card built from NGUI widgets. The card shows either a character
 * (CharData) or a miko (MediumData): it loads the card, frame, line, mask, light-map and animation
 * asset bundles that data needs, then fills rarity, level, skill, colour, promotion, accessory and
 * cost widgets that it finds by child name. Setting info or miko calls setup, which queues the
 * bundle names in use and clears them; isDisp then starts loads for the new data. Update calls
 * isDisp every frame, which only raises load priority while anything is still loading; once all
 * loads are in, it binds textures, fills widgets and unloads the queued old bundles. The promote,
 * extra, accessory and cost setters only raise dirty flags, which the later sections of isDisp
 * redraw, and Update also drives shader and animation timing through setKira.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
/// <summary>
/// Must sit on the object that holds the card UITexture, because every other widget is looked up
/// under that object's parent by child name. A child renamed in the prefab leaves its field null,
/// and most sections then silently skip that part of the card.
/// </summary>
public class CharCardMiddle : MonoBehaviour {
    /// <summary>
    /// Scene type read on first initialisation in isDisp. It is passed as the second argument to
    /// every LoadAssetBundle and UnloadAssetBundle call, so this card's loads and unloads always
    /// carry the same value.
    /// </summary>
    System.Type mTyp = null;
	UITexture mCard;
	UITexture mFrame;
	Transform mOption;
	Transform mCover;
    Transform mEquip;
    UITexture mLineEqp;
    UITexture mLineSpl;
    UISprite mRarityEqp;
    UISprite mRaritySpl;
    UISprite mPlusEqp;
    UISprite mPlusSpl;
    UISprite mAtr;
    UISprite mPos;
    UISprite mJobEqp1;
    UISprite mJobEqp2;
    UISprite mJobSpl1;
    UISprite mJobSpl2;
    UISprite mSklKindEqp;
    UISprite mSklKindSpl;
    Transform mWakeupEqp;
    Transform mWakeupSpl;
    UISprite mSklIconSA;
    UISprite mSklIconAct;
    UISprite mSklIconAuto;
    UILabel mSklNameSA;
    UILabel mSklNameAct;
    UILabel mSklNameAuto;
    UILabel mSklLvSA;
    UILabel mSklLvAct;
    UILabel mSklLvAuto;
    UILabel mSklNameEqpSA;
    UILabel mSklNameEqpAct;
    UILabel mSklNameEqpAuto;
    UILabel mSklLvEqpSA;
    UILabel mSklLvEqpAct;
    UILabel mSklLvEqpAuto;
    Transform mAcs;
    Transform mColEqp;
    UISprite mColSpl;
    UILabel mLvl;
    UILabel mLvMax;
    UILabel mLvMiko;
    UILabel mPower;
    UILabel mTxtMax;
    UILabel mTxtPower;
    UILabel mNameEqp;
    UILabel mNameSpl;
    AEAuth3.NGUIAEImage mMax;
	AEAuth3.NGUIAEImage mAnm;

    /// <summary>
    /// The displayed data: at most one of mInfo and mMiko is set, since each setter nulls the
    /// other. When both are null, the card shows its blank cover state.
    /// </summary>
    CharData mInfo;
    MediumData mMiko;
    /// <summary>
    /// Level shown on the miko level label; -1 when no user data was given.
    /// </summary>
    int mMikoLvl;
    /// <summary>
    /// Bundle names requested for the current data. They stay null until isDisp starts loading;
    /// setup queues the non-empty ones into mRemove and then nulls them all.
    /// </summary>
    string mCardNam;
    string mCardMsk;
    string mFrameNam;
    string mFrameMsk;
    string mLineNam;
    string mLineMsk;
    string mRefNam;
    string mAuth;
    /// <summary>
    /// Non-null while a data change is pending. isDisp polls loads only while this list exists, and
    /// once everything has arrived it unloads each name listed here and resets the list to null.
    /// </summary>
    List<string> mRemove;
    /// <summary>
    /// Per-slot inputs for the promotion, extra-parameter and accessory sections. Each one is
    /// paired with a dirty flag below that makes the matching section of isDisp redraw once and
    /// then clear the flag.
    /// </summary>
    List<bool> mPromote;
    List<bool> mExtra;
    List<int> mAccessory;
    bool mPromo = false;
    bool mExt = false;
    bool mAccess = false;
    /// <summary>
    /// Colour master entries for the current character, fetched lazily during the full refresh.
    /// </summary>
    List<MstCharaColor> mColor;
    UILabel mCost;
    /// <summary>
    /// Holds the cost value plus one, so 0 means no cost has been set yet; isDisp subtracts the one
    /// again before display.
    /// </summary>
    int mCostNum;
    bool mCos = false;

    /// <summary>
    /// Write-only. It reruns setup only when the data actually changes, when a miko is showing, or
    /// when the card texture has not been found yet. Assigning the same CharData again while it is
    /// already shown does nothing.
    /// </summary>
    public CharData info {
        set {
            if(mInfo != value || mMiko != null || mCard == null) {
                mInfo = value;
                mMiko = null;
                setup();
            }
        }
    }
    /// <summary>
    /// Compared by reference, so editing the list already passed in does not redraw anything; a new
    /// list must be assigned. The flag makes the promotion icons redraw on the next isDisp pass
    /// that finds loading complete.
    /// </summary>
    public List<bool> promote {
        set {
            if(mPromote != value) {
                mPromote = value;
                mPromo = true;
            }
        }
    }
    /// <summary>
    /// Read by index 0 to 4 as HP, physical attack, magic attack, physical guard and magic guard,
    /// so the list should hold at least five entries whenever a character is shown.
    /// </summary>
    public List<bool> extra {
        set {
            if(mExtra != value) {
                mExtra = value;
                mExt = true;
            }
        }
    }
    /// <summary>
    /// Each entry is a bit set for the accessory slot at the same index: bit 1 shows the plus mark
    /// on an empty slot and bit 2 shows the lock. For example, a value of 3 does both.
    /// </summary>
    public List<int> accessory {
        set {
            if(mAccessory != value) {
                mAccessory = value;
                mAccess = true;
            }
        }
    }
    /// <summary>
    /// Stored with an offset of one. For example, cost = 5 stores 6 and displays "5". Any value
    /// below 0 stores 0 or less, which makes isDisp compute the cost from the guild tower data
    /// instead.
    /// </summary>
    public int cost {
        set {
			int cos = value + 1;
            if(mCostNum != cos) {
                mCostNum = cos;
                mCos = true;
            }
        }
    }
    /// <summary>
    /// Mirror of the info setter: it clears mInfo and reruns setup unless the same miko is already
    /// showing on a card that is ready.
    /// </summary>
    public MediumData miko {
        set {
            if(mMiko != value || mInfo != null || mCard == null) {
                mMiko = value;
                mInfo = null;
                setup();
            }
        }
    }
    /// <summary>
    /// Only stores the level and triggers no redraw. It must be set before the miko's bundles
    /// finish loading, because the level label is written only during the full refresh.
    /// </summary>
    public UserMediumData userMiko {
        set {
            mMikoLvl = (value == null) ? -1 : value.level;
        }
    }
    /// <summary>
    /// Load priority. It is passed to every new bundle load and is re-applied to bundles still
    /// loading on each isDisp call, so a later change takes effect on the next frame.
    /// </summary>
    public int pri { get; set; }

    /// <summary>
    /// Returns true once nothing is left to load. The first call (mCard still null) finds every
    /// widget and blanks it. Calls made after setup either start loads, or, once the loads are
    /// done, draw the whole card and unload the previous bundles. Every call that finds loading
    /// complete then redraws whichever promotion, extra, accessory or cost section is flagged
    /// dirty.
    /// </summary>
    public bool isDisp() {
        if(mCard == null) {
            mTyp = SceneManager.GetInstance().Scene.GetType();
            mCard = GetComponent<UITexture>();
            // Without a UITexture on this object there is nothing to draw, so both data references
            // are dropped and no bundle loads start.
            if(mCard == null) {
                mInfo = null;
                mMiko = null;
            } else {
            mCard.mainTexture = null;
            // A new material for each card, so the per-card texture and "_Kira" values set later
            // do not leak between cards that share a shader.
            mCard.material = new Material(Shader.Find("SRB/CardKiraR"));
			CharUtil.setTex( mCard, null, null, null );

            // All other widgets are children of the card texture's parent, under the "Equip" and
            // "Simple" variants or directly below it.
            Transform card = mCard.transform.parent;
            mEquip = ProjectUtil.findObj(card, "Equip");    // 擬似カードRANK
            Transform spl = ProjectUtil.findObj(card, "Simple");    // 擬似カード簡易
            mFrame = ProjectUtil.GetComponentFromObj<UITexture>(card, "Frame");
            if(mFrame != null) {
                mFrame.mainTexture = null;
                mFrame.material = new Material(Shader.Find("SRB/CardKira"));
                CharUtil.setTex( mFrame, null, null, null );
				
				// 力線
				if ( mEquip != null ) {
                	mLineEqp = ProjectUtil.GetComponentFromObj<UITexture>( mEquip, "img_line" );	// 擬似カードRANK
					if ( mLineEqp != null ) {
                		mLineEqp.mainTexture = null;
                		mLineEqp.material = new Material(Shader.Find("SRB/CardKira"));	// 力線のみCardKira変更なし
                		CharUtil.setTex( mLineEqp, null, null, null );
					}
				}
				
                if(spl != null) {
                    mLineSpl = ProjectUtil.GetComponentFromObj<UITexture>( spl, "img_line" );	// 擬似カード簡易
					if ( mLineSpl != null ) {
						mLineSpl.mainTexture = null;
                		mLineSpl.material = new Material(Shader.Find("SRB/CardKira"));	// 力線のみCardKira変更なし
                		CharUtil.setTex( mLineSpl, null, null, null );
					}
                }
            }

			// The option group stays hidden and the cover stays visible until data has loaded; the
			// full refresh swaps them.
			mOption = ProjectUtil.findObj(card, "option");
			if(mOption != null) {
				mOption.gameObject.SetActive(false);
			}
            mCover = ProjectUtil.findObj(card, "Cover");	// 擬似カードした時に隠すやつ
			if(mCover != null) {
				mCover.gameObject.SetActive(true);
			}

            mAtr = ProjectUtil.GetComponentFromObj<UISprite>(card, "Atr");
            if(mAtr != null) {
                mAtr.spriteName = null;
            }
            mPos = ProjectUtil.GetComponentFromObj<UISprite>(card, "Position");
            if(mPos != null) {
                mPos.spriteName = null;
            }
            mLvl = ProjectUtil.GetComponentFromObj<UILabel>(card, "num_lv");
            if(mLvl != null) {
                mLvl.text = string.Empty;
            }
            mLvMax = ProjectUtil.GetComponentFromObj<UILabel>(card, "num_lv_max");
            if(mLvMax != null) {
                mLvMax.text = string.Empty;
				mTxtMax = ProjectUtil.GetComponentFromObj<UILabel>(card, "txt_slush");
				if ( mTxtMax != null ) {
					mTxtMax.text = string.Empty;
				}
            }
            mLvMiko = ProjectUtil.GetComponentFromObj<UILabel>(card, "miko_lv");
            if(mLvMiko != null) {
                mLvMiko.text = string.Empty;
            }
            mPower = ProjectUtil.GetComponentFromObj<UILabel>(card, "num_power");
            if(mPower != null) {
                mPower.text = string.Empty;
				mTxtPower = ProjectUtil.GetComponentFromObj<UILabel>(card, "txt_power");
				if ( mTxtPower != null ) {
					mTxtPower.text = string.Empty;
				}
            }

            if(mEquip != null) {
                mWakeupEqp = ProjectUtil.findObj(mEquip, "wakeup");
                if(mWakeupEqp != null) {
                    // Each wakeup child is hidden here and later shown according to the promote
                    // count.
                    foreach(Transform child in mWakeupEqp.transform) {
                        child.gameObject.SetActive(false);
                    }
                }
                mNameEqp = ProjectUtil.GetComponentFromObj<UILabel>(mEquip, "txt_heroname");		// 擬似カードRANK
                if(mNameEqp != null) {
                    mNameEqp.text = string.Empty;
                }
                mRarityEqp = ProjectUtil.GetComponentFromObj<UISprite>(mEquip, "img_rarity");		// 擬似カードRANK
                if(mRarityEqp != null) {
                    mRarityEqp.spriteName = null;
                }
                mPlusEqp = ProjectUtil.GetComponentFromObj<UISprite>(mEquip, "mark_explus");		// 擬似カードRANK
                if(mPlusEqp != null) {
                    mPlusEqp.gameObject.SetActive(false);
                }
                mJobEqp1 = ProjectUtil.GetComponentFromObj<UISprite>(mEquip, "jobicon01");		// 擬似カードRANK
                if(mJobEqp1 != null) {
                    mJobEqp1.spriteName = null;
                }
                mJobEqp2 = ProjectUtil.GetComponentFromObj<UISprite>(mEquip, "jobicon02");		// 擬似カードRANK
                if(mJobEqp2 != null) {
                    mJobEqp2.spriteName = null;
                }
                mSklKindEqp = ProjectUtil.GetComponentFromObj<UISprite>(mEquip, "icon_skillkind");	// 擬似カードRANK
				if ( mSklKindEqp != null ) {
					mSklKindEqp.spriteName = null;
				}
				mColEqp = ProjectUtil.findObj(mEquip, "Color_Item");
                mSklNameEqpSA = ProjectUtil.GetComponentFromObj<UILabel>(mEquip, "txt_sa");		// 擬似カードRANK
                if(mSklNameEqpSA != null) {
                    mSklNameEqpSA.enabled = false;
                }
                mSklNameEqpAct = ProjectUtil.GetComponentFromObj<UILabel>(mEquip, "txt_act");		// 擬似カードRANK
                if(mSklNameEqpAct != null) {
                    mSklNameEqpAct.enabled = false;
                }
                mSklNameEqpAuto = ProjectUtil.GetComponentFromObj<UILabel>(mEquip, "txt_auto");		// 擬似カードRANK
                if(mSklNameEqpAuto != null) {
                    mSklNameEqpAuto.enabled = false;
                }
                mSklLvEqpSA = ProjectUtil.GetComponentFromObj<UILabel>(mEquip, "num_salv");		// 擬似カードRANK
                if(mSklLvEqpSA != null) {
                    mSklLvEqpSA.enabled = false;
                }
                mSklLvEqpAct = ProjectUtil.GetComponentFromObj<UILabel>(mEquip, "num_actlv");	// 擬似カードRANK
                if(mSklLvEqpAct != null) {
                    mSklLvEqpAct.enabled = false;
                }
                mSklLvEqpAuto = ProjectUtil.GetComponentFromObj<UILabel>(mEquip, "num_autolv");	// 擬似カードRANK
                if(mSklLvEqpAuto != null) {
                    mSklLvEqpAuto.enabled = false;
                }
            }

            if(spl != null) {
                mWakeupSpl = ProjectUtil.findObj(spl, "wakeup");
                if(mWakeupSpl != null) {
                    foreach(Transform child in mWakeupSpl.transform) {
                        child.gameObject.SetActive(false);
                    }
                }
                mNameSpl = ProjectUtil.GetComponentFromObj<UILabel>(spl, "txt_heroname");			// 擬似カード簡易
                if(mNameSpl != null) {
                    mNameSpl.text = string.Empty;
                }
                mRaritySpl = ProjectUtil.GetComponentFromObj<UISprite>(spl, "img_rarity");			// 擬似カード簡易
                if(mRaritySpl != null) {
                    mRaritySpl.spriteName = null;
                }
                mPlusSpl = ProjectUtil.GetComponentFromObj<UISprite>(spl, "mark_explus");			// 擬似カード簡易
                if(mPlusSpl != null) {
                    mPlusSpl.gameObject.SetActive(false);
                }
                mJobSpl1 = ProjectUtil.GetComponentFromObj<UISprite>(spl, "jobicon01");			// 擬似カード簡易
                if(mJobSpl1 != null) {
                    mJobSpl1.spriteName = null;
                }
                mJobSpl2 = ProjectUtil.GetComponentFromObj<UISprite>(spl, "jobicon02");			// 擬似カード簡易
                if(mJobSpl2 != null) {
                    mJobSpl2.spriteName = null;
                }
                mSklKindSpl = ProjectUtil.GetComponentFromObj<UISprite>(spl, "icon_skillkind");	// 擬似カード簡易
				if ( mSklKindSpl != null ) {
					mSklKindSpl.spriteName = null;
				}
                // The "skillinfo" label also serves as the parent of the other Simple-variant
                // skill widgets. If it is missing, all of them stay null and that variant shows no
                // skill data.
                mSklNameSA = ProjectUtil.GetComponentFromObj<UILabel>(spl, "skillinfo");			// 擬似カード簡易
				if(mSklNameSA != null) {
                    mSklNameSA.enabled = false;
                    mSklNameAct = ProjectUtil.GetComponentFromObj<UILabel>(mSklNameSA.transform, "txt_act");
                    if(mSklNameAct != null) {
                        mSklNameAct.enabled = false;
                    }
                    mSklNameAuto = ProjectUtil.GetComponentFromObj<UILabel>(mSklNameSA.transform, "txt_auto");
                    if(mSklNameAuto != null) {
                        mSklNameAuto.enabled = false;
                    }
                    mSklIconSA = ProjectUtil.GetComponentFromObj<UISprite>(mSklNameSA.transform, "skillicon_sa");
                    if(mSklIconSA != null) {
                        mSklIconSA.spriteName = null;
                    }
                    mSklIconAct = ProjectUtil.GetComponentFromObj<UISprite>(mSklNameSA.transform, "skillicon_act");
                    if(mSklIconAct != null) {
                        mSklIconAct.spriteName = null;
                    }
                    mSklIconAuto = ProjectUtil.GetComponentFromObj<UISprite>(mSklNameSA.transform, "skillicon_auto");
                    if(mSklIconAuto != null) {
                        mSklIconAuto.spriteName = null;
                    }
                    mSklLvSA = ProjectUtil.GetComponentFromObj<UILabel>(mSklNameSA.transform, "num_salv");
                    if(mSklLvSA != null) {
                        mSklLvSA.enabled = false;
                    }
                    mSklLvAct = ProjectUtil.GetComponentFromObj<UILabel>(mSklNameSA.transform, "num_actlv");
                    if(mSklLvAct != null) {
                        mSklLvAct.enabled = false;
                    }
                    mSklLvAuto = ProjectUtil.GetComponentFromObj<UILabel>(mSklNameSA.transform, "num_autolv");
                    if(mSklLvAuto != null) {
                        mSklLvAuto.enabled = false;
                    }
                }

                mAcs = ProjectUtil.findObj(spl, "AcceInfo");
                if(mAcs != null) {
                    // Blanks "acce01", "acce02" and so on until the first name that is not found.
                    int num = 1;
                    while(true) {
                        UISprite sprt = ProjectUtil.GetComponentFromObj<UISprite>(mAcs, "acce0" + num);
                        if(sprt == null) {
                            break;
                        }
                        sprt.spriteName = null;
                        ++num;
                    }
                    UILabel l = ProjectUtil.GetComponentFromObj<UILabel>(mAcs, "num_total");
                    l.text = null;
                }

                mColSpl = ProjectUtil.GetComponentFromObj<UISprite>(spl, "ColorInfo");
                if(mColSpl != null) {
                    mColSpl.spriteName = null;
                }
            }

            // Both limit-over animations start hidden and not playing; setKira later drives their
            // play time by hand.
            mMax = ProjectUtil.GetComponentFromObj<AEAuth3.NGUIAEImage>(card, "Auth_Limitover_color");
            if(mMax != null) {
				mMax.gameObject.SetActive(false);
				mMax.autoPlay = false;
				mMax.playLoop = false;
			}

			mAnm = ProjectUtil.GetComponentFromObj<AEAuth3.NGUIAEImage>(card, "Auth_Limitover");
			if(mAnm != null) {
				mAnm.gameObject.SetActive(false);
				mAnm.autoPlay = false;
				mAnm.playLoop = false;
			}

            mCost = ProjectUtil.GetComponentFromObj<UILabel>(card, "Cost");
            if(mCost != null) {
                mCost.text = string.Empty;
            }
            }
        }

        // Stays true unless a load is started or one is still in progress; it gates every drawing
        // step below.
        bool bComp = true;
        if(mRemove != null) {
            // A non-empty card name means loads were already started, so this branch only polls
            // them. Each bundle still loading marks the pass as incomplete and has its priority
            // raised to the current pri.
            if(!string.IsNullOrEmpty(mCardNam)) {
                if(AssetUtil.IsLoadingAssetBundle(mCardNam)) {
                    bComp = false;
                    AssetUtil.ChangeLoadAssetBundlePriority(mCardNam, pri);
                }
                if(!string.IsNullOrEmpty(mCardMsk)) {
                    if(AssetUtil.IsLoadingAssetBundle(mCardMsk)) {
                        bComp = false;
                        AssetUtil.ChangeLoadAssetBundlePriority(mCardMsk, pri);
                    }
                }
                if(!string.IsNullOrEmpty(mFrameNam)) {
                    if(AssetUtil.IsLoadingAssetBundle(mFrameNam)) {
                        bComp = false;
                        AssetUtil.ChangeLoadAssetBundlePriority(mFrameNam, pri);
                    }
                    if(!string.IsNullOrEmpty(mFrameMsk)) {
                        if(AssetUtil.IsLoadingAssetBundle(mFrameMsk)) {
                            bComp = false;
                            AssetUtil.ChangeLoadAssetBundlePriority(mFrameMsk, pri);
                        }
                    }
                    if(AssetUtil.IsLoadingAssetBundle(mLineNam)) {
                        bComp = false;
                        AssetUtil.ChangeLoadAssetBundlePriority(mLineNam, pri);
                    }
                    if(!string.IsNullOrEmpty(mLineMsk)) {
                        if(AssetUtil.IsLoadingAssetBundle(mLineMsk)) {
                            bComp = false;
                            AssetUtil.ChangeLoadAssetBundlePriority(mLineMsk, pri);
                        }
                    }
                }
                if(!string.IsNullOrEmpty(mRefNam)) {
                    if(AssetUtil.IsLoadingAssetBundle(mRefNam)) {
                        bComp = false;
                        AssetUtil.ChangeLoadAssetBundlePriority(mRefNam, pri);
                    }
                }
                if(!string.IsNullOrEmpty(mAuth)) {
                    if(AssetUtil.IsLoadingAssetBundle(mAuth)) {
                        bComp = false;
                        AssetUtil.ChangeLoadAssetBundlePriority(mAuth, pri);
                    }
                }
            } else if(mInfo != null) {
                bComp = false;
				mCardNam = "card_middle_" + mInfo.id.ToString("D4");
                AssetUtil.LoadAssetBundle("Textures/CardMiddle/" + mCardNam, mTyp,pri);
                // Only SSR cards get a card mask and the light map, and those are the only cases
                // where mCardMsk and mRefNam are set.
                if(mInfo.rarelity == CharController.RARELITY.SSR) {
					mCardMsk = mCardNam + "_mask";
                    AssetUtil.LoadAssetBundle("Textures/CardMiddle_Mask/" + mCardMsk, mTyp,pri);
					mRefNam = "card_refmap_middle";
                    AssetUtil.LoadAssetBundle("Textures/CardLightMap/" + mRefNam, mTyp,pri);
                }
                if(mFrame != null) {
                    // For example, an SR card requests "frame_middle_sr" and "frame_line_sr", and
                    // an SSR card also requests "frame_middle_ssr_mask" and "frame_line_ssr_mask".
                    // A rarity outside these five leaves the suffix empty.
                    string format = string.Empty;
                    if(mInfo.rarelity == CharController.RARELITY.SSR) { format = "ssr"; }
                    else if(mInfo.rarelity == CharController.RARELITY.SR) { format = "sr"; }
                    else if(mInfo.rarelity == CharController.RARELITY.R) { format = "r"; }
                    else if(mInfo.rarelity == CharController.RARELITY.UC) { format = "uc"; }
                    else if(mInfo.rarelity == CharController.RARELITY.C) { format = "c"; }
					mFrameNam = "frame_middle_" + format;
                    AssetUtil.LoadAssetBundle("Textures/CardFrame/Middle/" + mFrameNam, mTyp,pri);
					mLineNam = "frame_line_" + format;
                    AssetUtil.LoadAssetBundle("Textures/CardFrame/Line/" + mLineNam, mTyp,pri);
                    if(mInfo.rarelity == CharController.RARELITY.SSR) {
						mFrameMsk = mFrameNam + "_mask";
                        AssetUtil.LoadAssetBundle("Textures/CardFrame/Middle/" + mFrameMsk, mTyp,pri);
						mLineMsk = mLineNam + "_mask";
                        AssetUtil.LoadAssetBundle("Textures/CardFrame/Line/" + mLineMsk, mTyp,pri);
                    }
                }
				// Picks the limit-over animation. An SR card gets LimitOver01 only from 4
				// limit-overs upward. An SSR card gets 02 for 1 to 3 and 03 for 4 or more. Any
				// other rarity, or 0 limit-overs, leaves mAuth null, so no animation is loaded.
				if(mInfo.userData.limitOverNum > 0) {
					if(mInfo.rarelity == CharController.RARELITY.SR) {
						if(mInfo.userData.limitOverNum >= 4) {
							mAuth = "CardMiddle_LimitOver01";
						}
					} else if(mInfo.rarelity == CharController.RARELITY.SSR) {
						mAuth = (mInfo.userData.limitOverNum < 4) ? "CardMiddle_LimitOver02" : "CardMiddle_LimitOver03";
					}
					if(!string.IsNullOrEmpty(mAuth)) {
                        AssetUtil.LoadAssetBundle("CardAll/SourceClip/" + mAuth, mTyp,pri);
					}
				}
            } else if(mMiko != null) {
                bComp = false;
				mCardNam = "card_middle_" + mMiko.id.ToString("D4");
                AssetUtil.LoadAssetBundle("Textures/CardMiddle/" + mCardNam, mTyp,pri);
                if(mFrame != null) {
					mFrameNam = "frame_middle_miko";
                    AssetUtil.LoadAssetBundle("Textures/CardFrame/Middle/" + mFrameNam, mTyp,pri);
					mLineNam = "frame_line_miko";
                    AssetUtil.LoadAssetBundle("Textures/CardFrame/Line/" + mLineNam, mTyp,pri);
                }
            }
            // Reached when no data is set, or when every requested bundle has finished loading. It
            // binds the textures and fills every widget in one pass; a name that was never
            // requested yields a null texture.
            if(bComp) {
                if(mCard != null) {
                    Texture ctex = string.IsNullOrEmpty(mCardNam) ? null : (Texture)AssetUtil.GetAssetBundle(mCardNam);
                    Texture mtex = string.IsNullOrEmpty(mCardMsk) ? null : (Texture)AssetUtil.GetAssetBundle(mCardMsk);
                    Texture rtex = string.IsNullOrEmpty(mRefNam) ? null : (Texture)AssetUtil.GetAssetBundle(mRefNam);
					CharUtil.setTex( mCard, ctex, mtex, rtex );
                    if(mFrame != null) {
                        Texture ftex = string.IsNullOrEmpty(mFrameNam) ? null : (Texture)AssetUtil.GetAssetBundle(mFrameNam);
                        Texture fmtex = string.IsNullOrEmpty(mFrameMsk) ? null : (Texture)AssetUtil.GetAssetBundle(mFrameMsk);
						CharUtil.setTex( mFrame, ftex, fmtex, rtex );
                        Texture ltex = string.IsNullOrEmpty(mLineNam) ? null : (Texture)AssetUtil.GetAssetBundle(mLineNam);
                        Texture lmtex = string.IsNullOrEmpty(mLineMsk) ? null : (Texture)AssetUtil.GetAssetBundle(mLineMsk);
						// Both card variants use the same line texture and mask, so whichever
						// variant is visible shows the same frame line.
						CharUtil.setTex( mLineEqp, ltex, lmtex, rtex );
						CharUtil.setTex( mLineSpl, ltex, lmtex, rtex );
					}
                    if(mAtr != null) {
                        if(mInfo == null) {
                            mAtr.spriteName = null;
                        } else if(mInfo.attribute == CharController.ATTRIBUTE.RED) {
                            mAtr.spriteName = "card_atr_ten";
                        } else if(mInfo.attribute == CharController.ATTRIBUTE.GREEN) {
                            mAtr.spriteName = "card_atr_chi";
                        } else if(mInfo.attribute == CharController.ATTRIBUTE.BLUE) {
                            mAtr.spriteName = "card_atr_jin";
                        } else {
                            mAtr.spriteName = null;
                        }
                    }
                    if(mPos != null) {
                        if(mInfo == null) {
                            mPos.spriteName = null;
                        } else if(mInfo.position == CharController.POSITION.FRONT) {
                            mPos.spriteName = "card_img_front";
                        } else if(mInfo.position == CharController.POSITION.BACK) {
                            mPos.spriteName = "card_img_back";
                        } else {
                            mPos.spriteName = null;
                        }
                    }

                    // Defaults used for a miko or an empty card: no rarity, plus mark or job
                    // icons, and a white name gradient.
                    string rarity = null;
                    string plus = null;
                    string job1 = null;
                    string job2 = null;
                    string name = string.Empty;
                    Color nameCol = Color.white;

                    if(mInfo != null) {
                        if(mInfo.rarelity == CharController.RARELITY.C) {
                            rarity = "fnt_rarity_c";
                            plus = "mark_explus_c";
                            nameCol = ProjectUtil.GetColorFromInt(173, 163, 146, 255);
                        } else if(mInfo.rarelity == CharController.RARELITY.UC) {
                            rarity = "fnt_rarity_uc";
                            plus = "mark_explus_uc";
                            nameCol = ProjectUtil.GetColorFromInt(209, 155, 129, 255);
                        } else if(mInfo.rarelity == CharController.RARELITY.R) {
                            rarity = "fnt_rarity_r";
                            plus = "mark_explus_r";
                            nameCol = ProjectUtil.GetColorFromInt(221, 221, 221, 255);
                        } else if(mInfo.rarelity == CharController.RARELITY.SR) {
                            rarity = "fnt_rarity_sr";
                            plus = "mark_explus_sr";
                            nameCol = ProjectUtil.GetColorFromInt(255, 239, 126, 255);
                        } else if(mInfo.rarelity == CharController.RARELITY.SSR) {
                            rarity = "fnt_rarity_ssr";
                            plus = "mark_explus_ssr";
                            nameCol = ProjectUtil.GetColorFromInt(254, 159, 255, 255);
                        }

                        // The rarity-coloured plus mark shows only when the user data reports all
                        // extras done (isAllExtra not 0).
                        if(mInfo.userData.isAllExtra == 0) {
                            plus = null;
                        }
                        if(mInfo.mainProperClass.isProper) {
                            if(mInfo.mainProperClass.proper == MediumData.MATCHING_CLASS.ATTACKER) {
                                job1 = "jobicon_atacker";
                            } else if(mInfo.mainProperClass.proper == MediumData.MATCHING_CLASS.TANKER) {
                                job1 = "jobicon_defender";
                            } else if(mInfo.mainProperClass.proper == MediumData.MATCHING_CLASS.HEALER) {
                                job1 = "jobicon_healer";
                            }
                        }
                        if(mInfo.subProperClass.isProper) {
                            if(mInfo.subProperClass.proper == MediumData.MATCHING_CLASS.ATTACKER) {
                                job2 = "jobicon_atacker";
                            } else if(mInfo.subProperClass.proper == MediumData.MATCHING_CLASS.TANKER) {
                                job2 = "jobicon_defender";
                            } else if(mInfo.subProperClass.proper == MediumData.MATCHING_CLASS.HEALER) {
                                job2 = "jobicon_healer";
                            }
                        }
                        name = mInfo.charName;
                        // The colour list is kept in mColor; setup clears it for the next character.
                        if(mColor == null) {
                            mColor = CloneMstManager.GetInstance().GetMstCharaColor(mInfo.id);
                        }
                        // The colour tally runs over every master entry: num counts all entries,
                        // num2 counts those the user has enabled, and num3 keeps the highest
                        // category among the enabled ones. org is the enabled entry matching the
                        // user's current colour type.
                        int num = (mColor == null) ? 0 : mColor.Count;
                        int num2 = 0;
                        int num3 = 0;
                        MstCharaColor org = null;
                        if(mColor != null) {
                            foreach(MstCharaColor colorInfo in mColor) {
                                if(mInfo.userData.IsEnableColor(colorInfo.colorType)) {
                                    num2++;
                                    if(num3 <= colorInfo.category) {
                                        num3 = colorInfo.category;
                                    }
                                    if(colorInfo.colorType == mInfo.userData.colorType) {
                                        org = colorInfo;
                                    }
                                }
                            }
                        }
                        // The icon follows the highest enabled category: 0 gives default, 1
                        // normal, 2 sp, and 3 or more ssp. For example, enabled entries of
                        // categories 1 and 2 give "herocolor_icon_sp".
                        string spriteName = "herocolor_icon_default";
                        if(num3 > 0) {
                            if(num3 == 1) {
                                spriteName = "herocolor_icon_normal";
                            } else if(num3 == 2) {
                                spriteName = "herocolor_icon_sp";
                            } else {
                                spriteName = "herocolor_icon_ssp";
                            }
                        }
                        if(mColSpl != null) {
                            mColSpl.spriteName = spriteName;
                        }
                        // Shows opened and total colour counts, for example "2" of "5", and the
                        // current colour's name only when the enabled list contains it.
                        if(mColEqp != null) {
                            ProjectUtil.GetComponentFromObj<UISprite>( mColEqp, "img_icon_rarity" ).spriteName = spriteName;
                            ProjectUtil.GetComponentFromObj<UILabel>( mColEqp, "num_opencolor" ).text = num2.ToString();
                            ProjectUtil.GetComponentFromObj<UILabel>( mColEqp, "num_totalcolor" ).text = num.ToString();
                            GameObject go = ProjectUtil.findObj( mColEqp, "txt_colorname" ).gameObject;
                            go.SetActive(org != null);
                            if(org != null) {
                                go.GetComponent<UILabel>().text = org.colorName;
                            }
                            ProjectUtil.findObj( mColEqp, "img_new" ).gameObject.SetActive(false);
                        }
                        // A new character has just been drawn, so all four dynamic sections are
                        // flagged to redraw against it further down in this same call.
                        mPromo = mExt = mAccess = mCos = true;
                    } else if(mMiko != null) {
                        name = mMiko.charName;
                        nameCol = ProjectUtil.GetColorFromInt(255, 214, 132, 255);
                    }

                    if(mRarityEqp != null) {
                        mRarityEqp.spriteName = rarity;
                    }
                    if(mRaritySpl != null) {
                        mRaritySpl.spriteName = rarity;
                    }
                    if(mPlusEqp != null) {
                        mPlusEqp.gameObject.SetActive(!string.IsNullOrEmpty(plus));
                        mPlusEqp.spriteName = plus;
                    }
                    if(mPlusSpl != null) {
                        mPlusSpl.gameObject.SetActive(!string.IsNullOrEmpty(plus));
                        mPlusSpl.spriteName = plus;
                    }
                    if(mJobEqp1 != null) {
                        mJobEqp1.spriteName = job1;
                    }
                    if(mJobEqp2 != null) {
                        mJobEqp2.spriteName = job2;
                    }
                    if(mJobSpl1 != null) {
                        mJobSpl1.spriteName = job1;
                    }
                    if(mJobSpl2 != null) {
                        mJobSpl2.spriteName = job2;
                    }
                    if(mNameEqp != null) {
                        mNameEqp.text = name;
                        mNameEqp.gradientBottom = nameCol;
                    }
                    if(mNameSpl != null) {
                        mNameSpl.text = name;
                        mNameSpl.gradientBottom = nameCol;
                    }
                    if(mLvl != null) {
                        // Level values are padded to two characters, so level 5 shows as " 5".
                        mLvl.text = (mInfo == null) ? string.Empty : mInfo.userData.level.ToString().PadLeft(2);
                    }
                    if(mLvMax != null) {
                        mLvMax.text = (mInfo == null) ? string.Empty : mInfo.maxLevel.ToString().PadLeft(2);
						// The max level turns yellow for 1 to 3 limit-overs, green from 4 upward,
						// and stays white with none.
						mLvMax.color = (mInfo != null && mInfo.userData.limitOverNum > 0) ?
							((mInfo.userData.limitOverNum < 4) ? Color.yellow : Color.green) : Color.white;						
						if(mTxtMax!=null){
							mTxtMax.text = (mInfo == null) ? string.Empty : "/";
						}
                    }
                    if(mLvMiko != null) {
                        // A miko shows the level stored by userMiko, which is "-1" if none was
                        // given.
                        mLvMiko.text = (mMiko == null) ? string.Empty : mMikoLvl.ToString();
                    }
                    if(mPower != null) {
                        int point = (mInfo == null) ? -1 : mInfo.totalPoint;
                        // A negative point value, used when no character is set, blanks both power
                        // labels; otherwise the value is padded to five characters, so 1234 shows
                        // as " 1234".
                        mPower.text = (point < 0) ? string.Empty : point.ToString().PadLeft(5);
						if ( mTxtPower != null ) {
							mTxtPower.text = ( point < 0 ) ? string.Empty : "英霊力";
						}
                    }
                    int rebirth = (mInfo == null) ? 0 : mInfo.userData.promoteNum;
                    if(mWakeupEqp != null) {
                        mWakeupEqp.gameObject.SetActive(mInfo != null);
                        foreach(Transform child in mWakeupEqp.transform) {
                            // The last character of each child's name is read as a digit starting
                            // at '1', and the child shows while that index is below the promote
                            // count. For example, with 2 promotes, a child ending in '2' (index 1)
                            // shows and one ending in '3' (index 2) stays hidden.
                            child.gameObject.SetActive((child.name[child.name.Length - 1] - '1') < rebirth);
                        }
                    }
                    if(mWakeupSpl != null) {
                        mWakeupSpl.gameObject.SetActive(mInfo != null);
                        foreach(Transform child in mWakeupSpl.transform) {
                            child.gameObject.SetActive((child.name[child.name.Length - 1] - '1') < rebirth);
                        }
                    }
                    string skillIconSa = null;
                    string skillIconAct = null;
                    string skillIconAuto = null;
                    string skillKind = null;
                    if(mInfo != null) {
                        List<string> atkSkillKind = new List<string>();
                        // SA情報
                        GameObject sa = CharBattleUtil.GetSkill(mInfo.soulArts.actionObjectName);
                        // The soul arts icon comes from the first parameter component found on the
                        // skill object.
                        SoulArtsParameter[] param = sa.GetComponents<SoulArtsParameter>();
                        if(param != null && param.Length>0) {
                            skillIconSa = param[0].GetSkillIconName();
                            string kind = null;
                            // The kind kept is the first non-empty type name containing "atack"
                            // or, failing that, the last non-empty one. For example, types
                            // "magic", "" and "heal" keep "heal".
                            for(int i = 0; i < param.Length; ++i) {
                                string s = param[i].GetSkillTypeName();
                                if(string.IsNullOrEmpty(s)) {
                                    continue;
                                }
                                kind = s;
                                if(kind.Contains("atack")) {
                                    break;
                                }
                            }
                            if(!string.IsNullOrEmpty(kind)) {
                                atkSkillKind.Add(kind);
                            }
                        }
                        // The skill objects from GetSkill are used only to read parameters and are
                        // destroyed right away.
                        UnityEngine.Object.Destroy(sa);

                        // アクションスキル情報
                        bool isSSR = (mInfo.rarelity == CharController.RARELITY.SSR) || (mInfo.rarelity == CharController.RARELITY.SR);
                        // SR and SSR cards read the extended action skill from 3 promotes upward;
                        // other rarities always use the base action skill.
                        GameObject act = CharBattleUtil.GetSkill(mInfo.actionSkill == null ? string.Empty : (isSSR && mInfo.userData.promoteNum >= 3) ? mInfo.actionSkill.actionObjectNameExt : mInfo.actionSkill.actionObjectName);
                        ActionParamBase paramAct = act.GetComponent<ActionParamBase>();
                        if(paramAct != null) {
                            skillIconAct = paramAct.GetSkillIconName();
                            string kind = paramAct.GetSkillTypeName();
                            if(!string.IsNullOrEmpty(kind)) {
                                atkSkillKind.Add(kind);
                            }
                        }
                        UnityEngine.Object.Destroy(act);

                        // 通常攻撃情報
                        CharBaseData.ActionData autoAtk = mInfo.autoAttackList.Count > 0 ? mInfo.autoAttackList[0] : null;
                        // Uses the first auto-attack entry, switching to its extended version from
                        // 2 promotes upward for every rarity.
                        GameObject atk = CharBattleUtil.GetSkill(autoAtk == null ? string.Empty : (mInfo.userData.promoteNum >= 2) ? autoAtk.actionObjectNameExt : autoAtk.actionObjectName);
                        ActionParamBase paramAtk = atk.GetComponent<ActionParamBase>();
                        if(paramAtk != null) {
                            skillIconAuto = paramAtk.GetSkillIconName();
                            string kind = paramAtk.GetSkillTypeName();
                            if(!string.IsNullOrEmpty(kind)) {
                                atkSkillKind.Add(kind);
                            }
                        }
                        UnityEngine.Object.Destroy(atk);

                        // スキル種別
                        bool atked = false;
                        bool mgked = false;
                        // A kind containing "atack" counts as attack only, even if it also
                        // contains "magic". The icon shows both kinds only when the collected
                        // entries include each kind separately.
                        foreach(string kind in atkSkillKind) {
                            if(kind.Contains("atack")) {
                                atked = true;
                            } else if(kind.Contains("magic")) {
                                mgked = true;
                            }
                        }
                        if(atked && mgked) {
                            skillKind = "icon_skillkind_both";
                        } else if(atked) {
                            skillKind = "icon_skillkind_atack";
                        } else if(mgked) {
                            skillKind = "icon_skillkind_magic";
                        }

                        if(mSklLvSA != null) {
                            mSklLvSA.text = mInfo.soulArtsLevelBase.ToString();
                        }
                        if(mSklLvAct != null) {
                            mSklLvAct.text = mInfo.actionSkillLevelBase.ToString();
                        }
                        if(mSklLvAuto != null) {
                            mSklLvAuto.text = mInfo.autoAttackLevelBase.ToString();
                        }
                        if(mSklLvEqpSA != null) {
                            mSklLvEqpSA.text = mInfo.soulArtsLevelBase.ToString();
                        }
                        if(mSklLvEqpAct != null) {
                            mSklLvEqpAct.text = mInfo.actionSkillLevelBase.ToString();
                        }
                        if(mSklLvEqpAuto != null) {
                            mSklLvEqpAuto.text = mInfo.autoAttackLevelBase.ToString();
                        }
                    }
                    // Every skill name and level label is shown only when its skill yielded an
                    // icon name, so a skill missing its parameter component hides its whole row.
                    if(mSklIconSA != null) {
                        mSklIconSA.spriteName = skillIconSa;
                    }
                    if(mSklNameSA != null) {
                        mSklNameSA.enabled = !string.IsNullOrEmpty(skillIconSa);
                    }
                    if(mSklIconAct != null) {
                        mSklIconAct.spriteName = skillIconAct;
                    }
                    if(mSklNameAct != null) {
                        mSklNameAct.enabled = !string.IsNullOrEmpty(skillIconAct);
                    }
                    if(mSklIconAuto != null) {
                        mSklIconAuto.spriteName = skillIconAuto;
                    }
                    if(mSklNameAuto != null) {
                        mSklNameAuto.enabled = !string.IsNullOrEmpty(skillIconAuto);
                    }
                    if(mSklLvSA != null) {
                        mSklLvSA.enabled = !string.IsNullOrEmpty(skillIconSa);
                    }
                    if(mSklLvAct != null) {
                        mSklLvAct.enabled = !string.IsNullOrEmpty(skillIconAct);
                    }
                    if(mSklLvAuto != null) {
                        mSklLvAuto.enabled = !string.IsNullOrEmpty(skillIconAuto);
                    }
                    if(mSklNameEqpSA != null) {
                        mSklNameEqpSA.enabled = !string.IsNullOrEmpty(skillIconSa);
                    }
                    if(mSklNameEqpAct != null) {
                        mSklNameEqpAct.enabled = !string.IsNullOrEmpty(skillIconAct);
                    }
                    if(mSklNameEqpAuto != null) {
                        mSklNameEqpAuto.enabled = !string.IsNullOrEmpty(skillIconAuto);
                    }
                    if(mSklLvEqpSA != null) {
                        mSklLvEqpSA.enabled = !string.IsNullOrEmpty(skillIconSa);
                    }
                    if(mSklLvEqpAct != null) {
                        mSklLvEqpAct.enabled = !string.IsNullOrEmpty(skillIconAct);
                    }
                    if(mSklLvEqpAuto != null) {
                        mSklLvEqpAuto.enabled = !string.IsNullOrEmpty(skillIconAuto);
                    }
                    if(mSklKindEqp != null) {
                        mSklKindEqp.spriteName = skillKind;
                    }
                    if(mSklKindSpl != null) {
                        mSklKindSpl.spriteName = skillKind;
                    }

                    // The five extra-parameter gauges are refilled from current and maximum values
                    // on every full refresh, independent of the extra flag.
                    if(mEquip != null && mInfo != null) {
                        Transform equipEx = ProjectUtil.findObj( mEquip, "Equip_ItemEx" );
                        setPromoteEx( ProjectUtil.findObj( equipEx, "Icon_Hp" ), mInfo.userData.extraHpParam, mInfo.promoteExtra.maxHpParam );
                        setPromoteEx( ProjectUtil.findObj( equipEx, "Icon_Atack" ), mInfo.userData.extraPAtkParam, mInfo.promoteExtra.maxPAtkParam );
                        setPromoteEx( ProjectUtil.findObj( equipEx, "Icon_M_Atack" ), mInfo.userData.extraMAtkParam, mInfo.promoteExtra.maxMAtkParam );
                        setPromoteEx( ProjectUtil.findObj( equipEx, "Icon_Guard" ), mInfo.userData.extraPDefParam, mInfo.promoteExtra.maxPDefParam );
                        setPromoteEx( ProjectUtil.findObj( equipEx, "Icon_M_Guard" ), mInfo.userData.extraMDefParam, mInfo.promoteExtra.maxMDefParam );
                    }

					if(mAnm != null) {
                        // The animation object is shown only when a limit-over clip was requested
                        // and its bundle returned an object.
                        object obj23 = string.IsNullOrEmpty(mAuth) ? null : AssetUtil.GetAssetBundle(mAuth);
                        if(obj23 == null) {
                            mAnm.gameObject.SetActive(false);
                        } else {
                            mAnm.sourceClip = (AEAuth3.SourceClip)obj23;
                            mAnm.gameObject.SetActive(true);
                        }
					}

					if(mMax != null) {
						mMax.gameObject.SetActive(mInfo != null && mInfo.rarelity == CharController.RARELITY.SSR && mInfo.userData.limitOverNum >= 4);
					}
					if(mOption != null) {
						mOption.gameObject.SetActive(mInfo != null || mMiko != null);
					}
					if(mCover != null) {
						mCover.gameObject.SetActive(mInfo == null && mMiko == null);
					}
					if(mAcs != null) {
						mAcs.gameObject.SetActive(mInfo != null && mMiko == null);
					}
					if(mColSpl != null) {
						mColSpl.gameObject.SetActive(mInfo != null && mMiko == null);
					}
                }
                // Old bundles are unloaded only here, after the new textures have been assigned. A
                // setup call made while loads were pending adds to this list, so bundles from an
                // interrupted change are released too.
                if(mRemove != null) {
                    foreach(string name in mRemove) {
                        AssetUtil.UnloadAssetBundle(name, mTyp, true);
                    }
                }
                mRemove = null;
            }
        }
        // Draws the six promotion item icons for the current stage. This needs the Equip variant
        // and runs only when the promote flag is set.
        if(bComp && mPromo && mInfo != null && mEquip != null) {
			// The stage is capped at 3. For example, 1 promote reads stage 1 and 5 promotes read
			// stage 3.
			int base3 = 3;
			if(base3 > mInfo.userData.promoteNum) {
				base3 = mInfo.userData.promoteNum;
			}
            Transform equip = ProjectUtil.findObj(mEquip, "Equip_Item");
            for(int i = 0; i < 6; ++i) {
                ItemPromoteParam item = ItemUtil.GetItemModel(mInfo.promoteData.GetPromoteId(base3, i)) as ItemPromoteParam;
                UISprite icon = ProjectUtil.GetComponentFromObj<UISprite>(equip, "Equip_Item00" + (i + 1));
                // The icon comes from the first positive stat, in the order physical attack, magic
                // attack, physical guard, magic guard, physical reduce, magic reduce and avoid; an
                // item with none of these gets the HP icon.
                if(item == null) {
                    icon.spriteName = "rebirthicon_none";
                } else if(item.physicsAttackParam > 0) {
                    icon.spriteName = "rebirthicon_nor_atack";
                } else if(item.magicAttackParam > 0) {
                    icon.spriteName = "rebirthicon_nor_m_atack";
                } else if(item.physicsDefenceParam > 0) {
                    icon.spriteName = "rebirthicon_nor_guard";
                } else if(item.magicDefenceParam > 0) {
                    icon.spriteName = "rebirthicon_nor_m_guard";
                } else if(item.physicsReduceRate > 0.0f) {
                    icon.spriteName = "rebirthicon_nor_pierce";
                } else if(item.magicReduceRate > 0.0f) {
                    icon.spriteName = "rebirthicon_nor_m_pierce";
                } else if(item.avoidRate > 0.0f) {
                    icon.spriteName = "rebirthicon_nor_speed";
                } else {
                    icon.spriteName = "rebirthicon_nor_hp";
                }
                GameObject plus = ProjectUtil.findObj(equip, "mark_plus0" + (i + 1)).gameObject;
				// When the promote count is past the capped stage, or the slot's item is already
				// set, the icon switches to its "_act_" form and the plus mark hides.
				// "rebirthicon_none" has no "_nor_", so it stays unchanged. Otherwise the plus
				// mark shows only for an existing item whose mPromote entry is true.
				if (base3 != mInfo.userData.promoteNum || mInfo.userData.promoteItem[i] == true) {
                    icon.spriteName = icon.spriteName.Replace("_nor_", "_act_");
                    plus.SetActive(false);
                } else {
                    plus.SetActive(item != null && mPromote != null && i < mPromote.Count && mPromote[i]);
                }
            }
            mPromo = false;
        }
        // Shows the OK marks on the five extra-parameter icons from mExtra, in the index order
        // given on the extra setter.
        if(bComp && mExt && mInfo != null && mEquip != null) {
            Transform equipEx = ProjectUtil.findObj( mEquip, "Equip_ItemEx" );
            ProjectUtil.findObj( ProjectUtil.findObj( equipEx, "Icon_Hp" ), "mark_plusok" ).gameObject.SetActive( mExtra != null && mExtra[0] );
            ProjectUtil.findObj( ProjectUtil.findObj( equipEx, "Icon_Atack" ), "mark_plusok" ).gameObject.SetActive( mExtra != null && mExtra[1] );
            ProjectUtil.findObj( ProjectUtil.findObj( equipEx, "Icon_M_Atack" ), "mark_plusok" ).gameObject.SetActive( mExtra != null && mExtra[2] );
            ProjectUtil.findObj( ProjectUtil.findObj( equipEx, "Icon_Guard" ), "mark_plusok" ).gameObject.SetActive( mExtra != null && mExtra[3] );
            ProjectUtil.findObj( ProjectUtil.findObj( equipEx, "Icon_M_Guard" ), "mark_plusok" ).gameObject.SetActive( mExtra != null && mExtra[4] );
            mExt = false;
        }
        // Redraws both accessory displays: the letter icons in the Simple variant, and the slot
        // graphics plus item icons in the Equip variant.
        if(bComp && mAccess && mInfo != null) {
            Transform acce = ProjectUtil.findObj(mEquip, "Acce_Item");
            int num = 0;
            int star = 0;
            for(int k = 0; k < mInfo.userData.equipAccessory.Length; k++) {
                // Both flags are false for a slot that has no matching mAccessory entry.
                bool equp = mAccessory != null && k < mAccessory.Count && ((mAccessory[k] & 1) != 0);
                bool rel = mAccessory != null && k < mAccessory.Count && ((mAccessory[k] & 2) != 0);
                bool seal = mInfo.userData.isAccessoryEquipSeal[k];
                ItemAccessory.Category categ = mInfo.EquipAccessoryCategory[k];
                ItemAccessory shellEquipAccessory = ItemUtil.GetItemModel(mInfo.userData.equipAccessory[k]) as ItemAccessory;
                // num is incremented before use, so the first slot maps to "acce01" and
                // "AcceItem_001".
                UISprite iconPress = ProjectUtil.GetComponentFromObj<UISprite>(mAcs, "acce0" + ++num);
                if(iconPress != null) {
                    if(categ == ItemAccessory.Category.INVALID || shellEquipAccessory == null) {
                        iconPress.spriteName = "acceinfo_none";
                    } else if(categ == ItemAccessory.Category.AMULET) {
                        iconPress.spriteName = "acceinfo_a";
                    } else if(categ == ItemAccessory.Category.ARTIFACT) {
                        iconPress.spriteName = "acceinfo_s";
                    } else if(categ == ItemAccessory.Category.JEWEL) {
                        iconPress.spriteName = "acceinfo_d";
                    } else if(categ == ItemAccessory.Category.LEGACY) {
                        iconPress.spriteName = "acceinfo_ss";
                    } else if(categ == ItemAccessory.Category.NECKLACE) {
                        iconPress.spriteName = "acceinfo_c";
                    } else if(categ == ItemAccessory.Category.RING) {
                        iconPress.spriteName = "acceinfo_b";
                    } else {
                        iconPress.spriteName = string.Empty;
                    }
                }
                UISprite acce2 = ProjectUtil.GetComponentFromObj<UISprite>(acce, "AcceItem_00" + num);
                if(acce2 != null) {
                    // A slot of INVALID category is drawn disabled with all of its children
                    // hidden. An open slot uses the active or normal frame depending on whether an
                    // item is equipped.
                    if(categ == ItemAccessory.Category.INVALID) {
                        acce2.spriteName = "card_acceslot_dis";
                        foreach(Transform child in acce2.transform) {
                            child.gameObject.SetActive(false);
                        }
                    } else {
                        acce2.spriteName = (shellEquipAccessory == null) ? "card_acceslot_nor" : "card_acceslot_act";
                        ProjectUtil.findObj(acce2.transform, "mark_plus").gameObject.SetActive(shellEquipAccessory == null && equp);
                        Transform lockInfo = ProjectUtil.findObj(acce2.transform, "lock");
                        lockInfo.gameObject.SetActive(seal || rel);
                        ProjectUtil.findObj(lockInfo, "mark_lock").gameObject.SetActive(seal);
                        Transform icon = ProjectUtil.findObj(acce2.transform, "ItemIcon");
                        ItemIcon.setItemIcon(icon, shellEquipAccessory, null);	// アイコン表示
                        icon.gameObject.SetActive(shellEquipAccessory != null);
                        acce2 = ProjectUtil.GetComponentFromObj<UISprite>(acce2.transform, "icon_category");
                        if(categ == ItemAccessory.Category.AMULET) {
                            acce2.spriteName = "acce_icon_amulet";
                        } else if(categ == ItemAccessory.Category.ARTIFACT) {
                            acce2.spriteName = "acce_icon_artifact";
                        } else if(categ == ItemAccessory.Category.JEWEL) {
                            acce2.spriteName = "acce_icon_jewel";
                        } else if(categ == ItemAccessory.Category.LEGACY) {
                            acce2.spriteName = "acce_icon_legacy";
                        } else if(categ == ItemAccessory.Category.NECKLACE) {
                            acce2.spriteName = "acce_icon_necklace";
                        } else if(categ == ItemAccessory.Category.RING) {
                            acce2.spriteName = "acce_icon_ring";
                        } else {
                            acce2.spriteName = string.Empty;
                        }
                        // The category icon shows only on an empty open slot; an equipped slot
                        // shows the item icon instead.
                        acce2.gameObject.SetActive(shellEquipAccessory == null);

                    }
                }
                // The total is the sum of starRare over every equipped accessory.
                if(shellEquipAccessory != null) {
                    star += shellEquipAccessory.starRare;
                }
            }
            // Blanks the UI slots past the character's slot count until both widget names are
            // missing. For example, with 3 slots and 5 widgets, 04 and 05 are cleared and the loop
            // stops at 06.
            while(true) {
                UISprite iconPress = ProjectUtil.GetComponentFromObj<UISprite>(mAcs, "acce0" + ++num);
                if(iconPress != null) {
                    iconPress.spriteName = null;
                }
                UISprite acce2 = ProjectUtil.GetComponentFromObj<UISprite>(acce, "AcceItem_00" + num);
                if(acce2 != null) {
                    acce2.spriteName = "card_acceslot_dis";
                    foreach(Transform child in acce2.transform) {
                        child.gameObject.SetActive(false);
                    }
                }
                if(iconPress == null && acce2 == null) {
                    break;
                }
            }
            // The same star total goes to both the Simple-variant and the Equip-variant total
            // labels.
            UILabel l2 = ProjectUtil.GetComponentFromObj<UILabel>(mAcs, "num_total");
            if(l2 != null) {
                l2.text = star.ToString();
            }
            l2 = ProjectUtil.GetComponentFromObj<UILabel>(acce, "num_total");
            if(l2 != null) {
                l2.text = star.ToString();
            }
            mAccess = false;
        }
        // Cost display runs only with a cost label and a character. A cost of zero or more is
        // shown as given, in white.
        if(bComp && mCos && mCost != null && mInfo != null) {
            int at = mCostNum - 1;
            Color titleCol = Color.white;
            // For a negative cost, the tower config's cost for this character (0 without a config)
            // is used, plus the rarity's arc value on the floor at index playEnableHierarchy - 1.
            // For example, a cost of 10 and an arc of 2 show "12", tinted #FF9977 because the arc
            // is positive.
            if(at < 0) {
				GuildTowerConfig conf = DataManager.getGuildBasicManager().getGuildTowerConfig();
				GuildTowerInfo info = DataManager.getGuildBasicManager().getGuildTowerInfo();
				GuildUserTower user = null;
				if (DataManager.getGuildBasicManager().getMyGuildUserData() != null) {
					user = DataManager.getGuildBasicManager().getMyGuildUserData().mineInfo.tower;
				}

				at = conf != null ? conf.getTowerCharaCost(mInfo.userData, false) : 0;

				if (info != null && user != null) {
                	int add = info.GetFloorInfo(user.playEnableHierarchy - 1).GetArc(mInfo.rarelity);
                	if(add > 0) {
                    	ColorUtility.TryParseHtmlString("#FF9977", out titleCol);
                	}
                	at += add;
				}
            }
            mCost.text = at.ToString();
            mCost.color = titleCol;
            mCos = false;
        }
        return bComp;
    }

    /// <summary>
    /// Fills one extra-parameter gauge and swaps its base icon between the "_act_" and "_nor_"
    /// forms: it is normal while below max and active once full.
    /// </summary>
    void setPromoteEx( Transform tmp, int now, int max ) {
        UISprite gage = ProjectUtil.GetComponentFromObj<UISprite>( tmp, "gage" );
        // For example, 30 of 60 fills half the gauge; a max of 0 gives an empty gauge instead of
        // dividing by zero.
        gage.fillAmount = (max>0) ? (float)now / (float)max : 0.0f;
        gage.color = ( now<max ) ? ProjectUtil.GetColorFromInt( 18, 255, 0, 255 ) : ProjectUtil.GetColorFromInt( 222, 255, 0, 255 );
        UISprite base1 = tmp.GetComponent<UISprite>();
        base1.spriteName = ( now<max ) ? base1.spriteName.Replace( "_act_", "_nor_" ) : base1.spriteName.Replace( "_nor_", "_act_" );
    }

    /// <summary>
    /// Starts a data change: it queues every bundle name in use for later unloading, forgets those
    /// names and the colour list, and calls isDisp, which then starts loads for whichever data is
    /// now set.
    /// </summary>
    void setup() {
		// An existing list is kept and appended to, so names from a change that has not finished
		// loading are still released later.
		if ( mRemove == null ) {
			mRemove = new List<string>();
		}
        if(!string.IsNullOrEmpty(mCardNam)) {
            mRemove.Add(new string(mCardNam.ToCharArray()));
        }
        if(!string.IsNullOrEmpty(mCardMsk)) {
            mRemove.Add(new string(mCardMsk.ToCharArray()));
        }
        if(!string.IsNullOrEmpty(mFrameNam)) {
            mRemove.Add(new string(mFrameNam.ToCharArray()));
        }
        if(!string.IsNullOrEmpty(mFrameMsk)) {
            mRemove.Add(new string(mFrameMsk.ToCharArray()));
        }
        if(!string.IsNullOrEmpty(mLineNam)) {
            mRemove.Add(new string(mLineNam.ToCharArray()));
        }
        if(!string.IsNullOrEmpty(mLineMsk)) {
            mRemove.Add(new string(mLineMsk.ToCharArray()));
        }
        if(!string.IsNullOrEmpty(mRefNam)) {
            mRemove.Add(new string(mRefNam.ToCharArray()));
        }
        if(!string.IsNullOrEmpty(mAuth)) {
            mRemove.Add(new string(mAuth.ToCharArray()));
        }
        mCardNam = mCardMsk = mFrameNam = mFrameMsk = mLineNam = mLineMsk = mRefNam = mAuth = null;
        mColor = null;
        isDisp();
    }
	
	// キラキラ入力設定
	void setKira( UITexture tex ) {
        // Copies the alpha of the shared kira label into the "_Kira" shader value of both the
        // texture's material and its draw call's dynamic material. It then sets the play position
        // of the wakeup and limit-over animations from real time.
        UILabel kira = CmnWindow.GetInstance().Kira;
		float now;
        if(tex != null && kira != null) {
            if(tex.material != null) {
                tex.material.SetFloat("_Kira", kira.color.a);
            }
            if(tex.drawCall != null) {
                if(tex.drawCall.dynamicMaterial != null) {
                    tex.drawCall.dynamicMaterial.SetFloat("_Kira", kira.color.a);
                }
            }
        }
		// Wakeup animations stay at time 0 below 4 promotes. From 4 upward they cycle from 1 to 3
		// seconds, so at 5.3 s since startup the time is 2.3.
		now = (mInfo == null || mInfo.userData.promoteNum < 4) ? 0.0f : Time.realtimeSinceStartup % 2.0f + 1.0f;
        if(mWakeupEqp != null) {
            foreach(Transform tmp in mWakeupEqp) {
				AEAuth3.NGUIAEImage base1 = tmp.GetComponent<AEAuth3.NGUIAEImage>();
				if(base1 != null) {
                	base1.playTime = now;
				}
            }
        }
        if(mWakeupSpl != null) {
            foreach(Transform tmp in mWakeupSpl) {
				AEAuth3.NGUIAEImage base1 = tmp.GetComponent<AEAuth3.NGUIAEImage>();
                if(base1 != null) {
                	base1.playTime = now;
				}
            }
        }
		if(mAnm!=null) {
			float duration = mAnm.duration;
			// The duration has a floor of 0.1 so the modulo never divides by zero; a 0-length clip
			// cycles over 0.1 s.
			if(duration < 0.1f) { duration = 0.1f; }
        	mAnm.playTime = Time.realtimeSinceStartup % duration;
		}
		if(mMax!=null) {
			float duration = mMax.duration;
			if(duration < 0.1f) { duration = 0.1f; }
        	mMax.playTime = Time.realtimeSinceStartup % duration;
		}
	}

    /// <summary>
    /// Polls loading and applies pending redraws every frame, then refreshes the kira value for all
    /// four card textures.
    /// </summary>
    void Update() {
        isDisp();
		setKira( mCard );
		setKira( mFrame );
		setKira( mLineEqp );
		setKira( mLineSpl );
    }

    void OnDestroy() {
        // When character or miko data is set (or the card texture was never found), assigning null
        // runs setup, which queues the bundle names in use. isDisp then has nothing new to load
        // and unloads them in the same call, before the widget references below are dropped.
        info = null;
        mCard = mFrame = mLineEqp = mLineSpl = null;
        mOption = mCover = mEquip = null;
        mRarityEqp = mRaritySpl = mPlusEqp = mPlusSpl =
        mJobEqp1 = mJobEqp2 = mJobSpl1 = mJobSpl2 = 
        mSklKindEqp = mSklKindSpl = mSklIconSA = mSklIconAct = mSklIconAuto =
        mAtr = mPos = mColSpl = null;
        mWakeupEqp = mWakeupSpl = mAcs = mColEqp = null;
        mLvl = mLvMax = mLvMiko = mPower = mTxtMax = mTxtPower = mNameEqp = mNameSpl = mCost =
        mSklNameSA = mSklNameAct = mSklNameAuto = mSklLvSA = mSklLvAct = mSklLvAuto =
        mSklNameEqpSA = mSklNameEqpAct = mSklNameEqpAuto = mSklLvEqpSA = mSklLvEqpAct = mSklLvEqpAuto = null;
        mMax = mAnm = null;
    }
}
