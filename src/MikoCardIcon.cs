/*
 * Shows a PvP medium card icon built from several asset bundle textures and child widgets, updated
 * by polling. Setting info calls setup, which moves the bundle names in use into mRemove and
 * clears them. isDisp, called from setup and from every Update, binds the child widgets once,
 * starts the new loads, and on later calls waits until they finish. When nothing is pending, it
 * applies textures, sprites and slot states, unloads the old bundles and sets mRemove to null,
 * which marks the icon idle. Update also copies the alpha of a shared Kira label into both
 * materials each frame.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class MikoCardIcon : MonoBehaviour
{
	/// <summary>
	/// The current scene's type, passed as the owner with every load and unload.
	/// </summary>
	private Type mTyp;
	private UITexture mCard;
	private UITexture mFrame;
	private UISprite  mRarity;
	private Transform mOption;
	private UISprite  mAtr;
	private UILabel   mLvl;
	private Transform mLock;
	private List<UISprite>  mAbi;
	
	private UserPvpMediumData mInfo;
	public UserPvpMediumData info
	{
		set
		{
			// Runs setup when the value changes or while widgets are not yet bound, so the first
			// assignment always sets up, even with null.
			if(mInfo != value || mCard == null)
			{
				mInfo = value;
				mData = (mInfo == null) ? null : mInfo.GetPvpMediumData();
				setup();
			}
		}
	}
	/// <summary>
	/// Used as the load priority and reapplied to every still-loading bundle on each check.
	/// </summary>
	public int pri{// プライオリティ
		get;set;
	}
	private PvpMediumData mData;
	/// <summary>
	/// These names hold the bundles currently requested or shown; null or empty means that texture
	/// is not used.
	/// </summary>
	private string mCardKmn; // カードテクスチャ(きみゅん)のファイル名
	private string mCardMk;  // カードテクスチャ(みこ)のファイル名
	private string mCardKmnM;
	private string mCardMkM;
	private string mFrameNam;// フレーム
	private string mFrameMsk;
	private string mRefNam;  // リフレクション
	/// <summary>
	/// Null means idle; a list, even an empty one, means a change is pending. It holds the previous
	/// bundle names to unload once the new ones are applied.
	/// </summary>
	private List<string> mRemove;
	
	public bool isDisp(){
		// Binds widgets on first call only. Without a UITexture here, info is dropped, so no loads
		// ever start.
		if(mCard == null){
			mTyp  = SceneManager.GetInstance().Scene.GetType();
			mCard = GetComponent<UITexture>();
			if(mCard == null){
				mInfo = null;
				mData = null;
			}else{
				mCard.mainTexture = null;
				// A new material per icon keeps shader parameters apart from other icons; the
				// nulls clear every slot.
				mCard.material    = new Material(Shader.Find("SRB/CardKiraM"));
				CharUtil.setTexM(mCard, null, null, null, null, null);
				Transform mama = mCard.transform.parent;
				mFrame = ProjectUtil.GetComponentFromObj<UITexture>(mama, "Frame");
				if(mFrame != null){
					mFrame.mainTexture = null;
					mFrame.material    = new Material(Shader.Find("SRB/CardKira"));
					CharUtil.setTex(mFrame, null, null, null);
				}
				mRarity = ProjectUtil.GetComponentFromObj<UISprite>(mama, "Rarity");
				if(mRarity != null){
					mRarity.spriteName = null;
				}
				mOption = ProjectUtil.findObj(mama, "option");
				if(mOption != null){
					mOption.gameObject.SetActive(false);
				}
				mAtr = ProjectUtil.GetComponentFromObj<UISprite>(mama, "atr");
				if(mAtr != null){
					mAtr.spriteName = null;
				}
				mLvl = ProjectUtil.GetComponentFromObj<UILabel>(mama, "num_mikoart_lv");
				if(mLvl != null){
					mLvl.text = string.Empty;
				}
				mLock = ProjectUtil.findObj(mama, "lock");
				mAbi = new List<UISprite>();
				// Missing slot objects are skipped, so list index i matches slot i+1 only when
				// every earlier slot exists.
				for(int i=1; i<=3; i++){
					UISprite abi = ProjectUtil.GetComponentFromObj<UISprite>(mama, "art_slot"+i);
					if(abi != null){
						mAbi.Add(abi);
					}
				}
			}
		}
		bool ret = true;
		if(mRemove != null){
			// Loads were already issued, so each bundle still loading holds ret false and gets its
			// priority refreshed.
			if(!string.IsNullOrEmpty(mCardKmn)){
				if(AssetUtil.IsLoadingAssetBundle(mCardKmn)){
					ret = false;
					AssetUtil.ChangeLoadAssetBundlePriority(mCardKmn, pri);
				}
				if(!string.IsNullOrEmpty(mCardMk) && AssetUtil.IsLoadingAssetBundle(mCardMk)){
					ret = false;
					AssetUtil.ChangeLoadAssetBundlePriority(mCardMk, pri);
				}
				if(!string.IsNullOrEmpty(mCardKmnM) && AssetUtil.IsLoadingAssetBundle(mCardKmnM)){
					ret = false;
					AssetUtil.ChangeLoadAssetBundlePriority(mCardKmnM, pri);
				}
				if(!string.IsNullOrEmpty(mCardMkM) && AssetUtil.IsLoadingAssetBundle(mCardMkM)){
					ret = false;
					AssetUtil.ChangeLoadAssetBundlePriority(mCardMkM, pri);
				}
				if(!string.IsNullOrEmpty(mFrameNam)){
					if(AssetUtil.IsLoadingAssetBundle(mFrameNam)){
						ret = false;
						AssetUtil.ChangeLoadAssetBundlePriority(mFrameNam, pri);
					}
					if(!string.IsNullOrEmpty(mFrameMsk) && AssetUtil.IsLoadingAssetBundle(mFrameMsk)){
						ret = false;
						AssetUtil.ChangeLoadAssetBundlePriority(mFrameMsk, pri);
					}
				}
				if(!string.IsNullOrEmpty(mRefNam) && AssetUtil.IsLoadingAssetBundle(mRefNam)){
					ret = false;
					AssetUtil.ChangeLoadAssetBundlePriority(mRefNam, pri);
				}
			}else if(mInfo != null){
				// Only SSR cards load masks and the reflection map; for other rarities those names
				// stay null and their slots get null.
				bool kiran = (mData != null && mData.rarelity == CharController.RARELITY.SSR);
				ret = false;
				// With cryptId 3 and no data this gives "beast_icon_030"; charaId 1234 gives 123
				// and so "miko_icon_1230".
				mCardKmn = "beast_icon_" + mInfo.cryptId.ToString("D2") + ((mData == null) ? "0" : ((int)mData.rarelity).ToString());
				AssetUtil.LoadAssetBundle("Textures/MikoCard/beasticon/" + mCardKmn, mTyp, pri);
				mCardMk = "miko_icon_" + (mInfo.charaId / 10).ToString("D3") + "0";
				AssetUtil.LoadAssetBundle("Textures/MikoCard/MikoIcon/" + mCardMk, mTyp, pri);
				if(kiran){
					mCardKmnM = mCardKmn + "_mask";
					AssetUtil.LoadAssetBundle("Textures/MikoCard/beasticon_mask/" + mCardKmnM, mTyp, pri);
					mCardMkM  = mCardMk + "_mask";
					AssetUtil.LoadAssetBundle("Textures/MikoCard/MikoIcon_mask/" + mCardMkM, mTyp, pri);
					mRefNam = "card_refmap_icon";
					AssetUtil.LoadAssetBundle("Textures/CardLightMap/" + mRefNam, mTyp, pri);
				}
				if(mFrame != null){
					string fnum = string.Empty;
					// No data uses "c". A rarity not listed leaves fnum empty, giving
					// "mikoframe_icon_".
					if(mData == null){
						fnum = "c";
					}else if(mData.rarelity == CharController.RARELITY.SSR){
						fnum = "ssr";
					}else if(mData.rarelity == CharController.RARELITY.SR){
						fnum = "sr";
					}else if(mData.rarelity == CharController.RARELITY.R){
						fnum = "r";
					}else if(mData.rarelity == CharController.RARELITY.UC){
						fnum = "uc";
					}else if(mData.rarelity == CharController.RARELITY.C){
						fnum = "c";
					}
					mFrameNam = "mikoframe_icon_" + fnum;
					AssetUtil.LoadAssetBundle("Textures/MikoCard/MikoFrame/Icon/" + mFrameNam, mTyp, pri);
					if(kiran){
						mFrameMsk = mFrameNam + "_mask";
						AssetUtil.LoadAssetBundle("Textures/MikoCard/MikoFrame/Icon/" + mFrameMsk, mTyp, pri);
					}
				}
			}
			if(ret){
				if(mCard != null){
					object buf;
					buf  = string.IsNullOrEmpty(mCardKmn) ? null : AssetUtil.GetAssetBundle(mCardKmn);
					object buf2 = string.IsNullOrEmpty(mCardMk) ? null : AssetUtil.GetAssetBundle(mCardMk);
					object buf3  = string.IsNullOrEmpty(mCardKmnM) ? null : AssetUtil.GetAssetBundle(mCardKmnM);
					object buf4 = string.IsNullOrEmpty(mCardMkM) ? null : AssetUtil.GetAssetBundle(mCardMkM);
					object buf5  = string.IsNullOrEmpty(mRefNam) ? null : AssetUtil.GetAssetBundle(mRefNam);
					CharUtil.setTexM(mCard, buf, buf2, buf3, buf4, buf5);
					if(mFrame != null){
						// buf2 and buf4 are reused for the frame textures, while buf5, the
						// reflection map, is shared by card and frame.
						buf2 = string.IsNullOrEmpty(mFrameNam) ? null : AssetUtil.GetAssetBundle(mFrameNam);
						buf4 = string.IsNullOrEmpty(mFrameMsk) ? null : AssetUtil.GetAssetBundle(mFrameMsk);
						CharUtil.setTex(mFrame, buf2, buf4, buf5);
					}
					if(mRarity != null){
						if(mData == null){
							mRarity.spriteName = null;
						}else if(mData.rarelity == CharController.RARELITY.C){
							mRarity.spriteName = "fnt_rarity_c";
						}else if(mData.rarelity == CharController.RARELITY.UC){
							mRarity.spriteName = "fnt_rarity_uc";
						}else if(mData.rarelity == CharController.RARELITY.R){
							mRarity.spriteName = "fnt_rarity_r";
						}else if(mData.rarelity == CharController.RARELITY.SR){
							mRarity.spriteName = "fnt_rarity_sr";
						}else if(mData.rarelity == CharController.RARELITY.SSR){
							mRarity.spriteName = "fnt_rarity_ssr";
						}else{
							mRarity.spriteName = null;
						}
					}
					if(mAtr != null){
						// Empty when there is no info or the medium is almighty soul arts.
						mAtr.spriteName = (mInfo == null || (mData != null && mData.IsAlmightySoulArts())) ? string.Empty : "atr_icon_" + mInfo.cryptId.ToString();
					}
					if(mLvl != null){
						mLvl.gameObject.SetActive((mData == null || !mData.IsAlmightySoulArts()));
						// PadLeft(2) right-aligns the level, so 5 shows as " 5".
						mLvl.text = (mInfo == null) ? string.Empty : mInfo.soulArtsLevel.ToString().PadLeft(2);
					}
					if(mLock != null){
						mLock.gameObject.SetActive((mInfo != null && mInfo.lockFlag));
					}
					UserPvpMediumManager manager = (mData == null) ? null : DataManager.GetPvpMediumManager();
					MstPvpMediumRarity rarity = (manager == null) ? null : manager.GetPvpMediumRarity(mData.rarelity);
					for(int i=0; i<mAbi.Count; i++){
						// The rarity's equipNum sets how many slots show; with 2, only the first
						// two are active. All slots are hidden when there is no rarity or the
						// medium is almighty soul arts.
						mAbi[i].gameObject.SetActive(rarity != null && rarity.equipNum > i && (mData == null || !mData.IsAlmightySoulArts()));
						if(mAbi[i].gameObject.activeSelf){
							UserPvpMediumData.AbilityData abi = (mInfo.abilityList != null && mInfo.abilityList.Length > i) ? mInfo.abilityList[i] : new UserPvpMediumData.AbilityData();
							// A slot past the end of abilityList uses a default AbilityData, so an
							// id above 0 is needed for the active icon.
							mAbi[i].spriteName = (abi.id > 0) ? "art_act_icon" : "art_base_icon";
						}
					}
					if(mOption != null){
						mOption.gameObject.SetActive(mInfo != null);
					}
				}
				// Old bundles are unloaded only after the new textures are in place, so the
				// previous image stays shown while loading.
				if(mRemove != null){
					foreach(string s in mRemove){
						AssetUtil.UnloadAssetBundle(s, mTyp, true);
					}
				}
				mRemove = null;
			}
		}
		return ret;
	}
	
	private void setup(){
		// Names are copied into mRemove before being cleared. Calling again before the apply step
		// adds the half-loaded names too, so they are unloaded at the next apply.
		if(mRemove == null){
			mRemove = new List<string>();
		}
		if(!string.IsNullOrEmpty(mCardKmn)){
			mRemove.Add(new string(mCardKmn.ToCharArray()));
		}
		if(!string.IsNullOrEmpty(mCardMk)){
			mRemove.Add(new string(mCardMk.ToCharArray()));
		}
		if(!string.IsNullOrEmpty(mCardKmnM)){
			mRemove.Add(new string(mCardKmnM.ToCharArray()));
		}
		if(!string.IsNullOrEmpty(mCardMkM)){
			mRemove.Add(new string(mCardMkM.ToCharArray()));
		}
		if(!string.IsNullOrEmpty(mFrameNam)){
			mRemove.Add(new string(mFrameNam.ToCharArray()));
		}
		if(!string.IsNullOrEmpty(mFrameMsk)){
			mRemove.Add(new string(mFrameMsk.ToCharArray()));
		}
		if(!string.IsNullOrEmpty(mRefNam)){
			mRemove.Add(new string(mRefNam.ToCharArray()));
		}
		mCardKmn = mCardMk = mCardKmnM = mCardMkM = mFrameNam = mFrameMsk = mRefNam = null;
		// Starts the loads for the new info right away instead of waiting for the next Update.
		isDisp();
	}
	
	private void setKira(UITexture tex){
		// キラ用
		UILabel kira = CmnWindow.GetInstance().Kira;
		if(tex != null && kira != null){
			if(tex.material != null){
				tex.material.SetFloat("_Kira", kira.color.a);
			}
			if(tex.drawCall != null && tex.drawCall.dynamicMaterial != null){
				tex.drawCall.dynamicMaterial.SetFloat("_Kira", kira.color.a);
			}
		}
	}
	private void Update(){
		// Polls loading every frame; the return value is not used here.
		isDisp();
		setKira(mCard);
		setKira(mFrame);
	}
	
	void OnDestroy()
	{
		// With a non-null info this runs setup, whose isDisp call, with no info, applies empty
		// values and unloads the current bundles before the references are dropped.
		info = null;
		mCard = mFrame = null;
		mOption = null;
		mRarity = null;
		mAtr = null;
		mLvl = null;
		mLock = null;
		mAbi = new List<UISprite>();
	}
}
