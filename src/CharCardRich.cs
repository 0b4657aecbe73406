/*
 * Renders a rich character card on this object's UITexture from either a CharData set through info
 * or a MediumData set through miko, and setting one clears the other. Each change runs setup,
 * which queues the old asset bundle names in mRemove and restarts loading through isDisp. Update
 * also calls isDisp every frame. isDisp finds the sibling widgets once, requests bundles, returns
 * false while any is still loading, then fills in textures, labels, sprites and effects and
 * unloads the queued bundles. Update then turns mode and gyro tilt into a _Kira value for the card
 * and frame materials.
 */
using UnityEngine;
using System.Collections.Generic;
using AEAuth3;

public class CharCardRich : MonoBehaviour
{
	//==============================
	// public

	//------------------------------
	// property

	public CharData info
	{
		set
		{
			// Rebuilds when the value differs, when a miko is showing, or before the card texture
			// has been found, so the first assignment always runs setup even if the value matches.
			if(mInfo != value || mMiko != null || mCard == null)
			{
				// mPls is true only when the same character id goes from isAllExtra 0 to non-zero,
				// e.g. id 12 with 0 replaced by id 12 with 1; it makes the plus effect play from
				// the start with a sound instead of resting on its end frame.
				mPls = mInfo != null && value != null && mInfo.id == value.id && mInfo.userData.isAllExtra == 0 && value.userData.isAllExtra != 0;
				mInfo = value;
				mMiko = null;
				setup();
			}
		}
	}

	public MediumData miko
	{
		set
		{
			// Mirrors the info setter: a miko replaces any CharData and never sets off the plus
			// animation.
			if(mMiko != value || mInfo != null || mCard == null)
			{
				mMiko = value;
				mPls = false;
				mInfo = null;
				setup();
			}
		}
	}

	/// <summary>
	/// Load priority passed to every bundle request and reapplied to loads still running.
	/// </summary>
	public int pri
	{
		get;
		set;
	}

	/// <summary>
	/// Requested display mode; it takes effect through mModeOld only once no load is pending, and
	/// Update and isDisp read that copy.
	/// </summary>
	public int mode
	{
		get;
		set;
	}

	//==============================
	// private

	//------------------------------
	// variable

	System.Type mTyp;

	UITexture mCard;
	UITexture mFrame;

	Transform mOption;

	UILabel mName;	// キャラ名
	UILabel mCatch;	// キャラ称号
	UILabel mVersion;	// キャラ バージョン名
	UISprite mVerBase;	// キャラ バージョン名背景
	UISprite mAtr;	// アトリビュート 火水風
	UISprite mPos;	// ポジション 前後
	Transform mRebirth;	// 転生回数

	NGUIAEImage mMax;
	NGUIAEImage mAnm;
	NGUIAEImage mPlus;

	CharData mInfo;
	MediumData mMiko;
	/// <summary>
	/// Bundle names for the card, card mask, frame, frame mask, reflection map and limit-over clip;
	/// null means not requested in the current cycle.
	/// </summary>
	string mCardNam = null;
	string mCardMsk;
	string mFrameNam;
	string mFrameMsk;
	string mRefNam;
	string mAuth;
	/// <summary>
	/// Old bundle names waiting to be unloaded; while non-null a load cycle is pending, which is
	/// what isDisp tests.
	/// </summary>
	List<string> mRemove;

	/// <summary>
	/// Last mode applied by isDisp; setup sets it to -1 so the next idle isDisp applies mode again.
	/// </summary>
	int mModeOld;

	/// <summary>
	/// Whether the mask and reflection textures are bound; Update rebinds only when this flips.
	/// </summary>
	bool mKira;
	/// <summary>
	/// Mode 1 gyro state: mGyro marks a running flash, mGyroR holds the reference tilt in degrees,
	/// and mGyroA is the _Kira value during a flash, where a value above 0.1 requests a new
	/// reference.
	/// </summary>
	bool mGyro;
	float mGyroR;
	float mGyroA;
	bool mPls;

	//------------------------------
	// function

	public bool isDisp()
	{
		// On the first call, finds the card UITexture and the widgets under the same parent,
		// blanks them, and gives the card and frame their own material instances; without a
		// UITexture, info and miko are dropped.
		if(mCard == null)
		{
			// The scene type is the owner passed to every bundle load and unload here.
			mTyp = SceneManager.GetInstance().Scene.GetType();

			mCard = GetComponent<UITexture>();

			if(mCard == null)
			{
				mInfo = null;
				mMiko = null;
			}
			else
			{
				mCard.mainTexture = null;
				mCard.material = new Material(Shader.Find("SRB/CardKiraR"));

				CharUtil.setTex(mCard, null, null, null);

				Transform obj = mCard.transform.parent;

				mFrame = ProjectUtil.GetComponentFromObj<UITexture>(obj, "Frame");
				if(mFrame != null)
				{
					mFrame.mainTexture = null;
					mFrame.material = new Material(Shader.Find("SRB/CardKira"));
					CharUtil.setTex(mFrame, null, null, null);
				}

				mOption = ProjectUtil.findObj(obj, "option");
				if(mOption != null)
				{
					mOption.gameObject.SetActive(false);
				}

				mName = ProjectUtil.GetComponentFromObj<UILabel>(obj, "txt_heroname");
				if(mName != null)
				{
					mName.text = string.Empty;
				}

				mCatch = ProjectUtil.GetComponentFromObj<UILabel>(obj, "txt_herocatch");
				if(mCatch != null)
				{
					mCatch.text = string.Empty;
				}

				mVersion = ProjectUtil.GetComponentFromObj<UILabel>(obj, "txt_version");
				if(mVersion != null)
				{
					mVersion.text = string.Empty;
				}

				mVerBase = ProjectUtil.GetComponentFromObj<UISprite>(obj, "versionbase");

				mAtr = ProjectUtil.GetComponentFromObj<UISprite>(obj, "Atr");
				if(mAtr != null)
				{
					mAtr.spriteName = null;
				}

				mPos = ProjectUtil.GetComponentFromObj<UISprite>(obj, "Position");
				if(mPos != null)
				{
					mPos.spriteName = null;
				}

				mRebirth = ProjectUtil.findObj(obj, "Rebirth");
				if(mRebirth != null)
				{
					foreach(Transform child in mRebirth)
					{
						child.gameObject.SetActive(false);
					}
				}

				mMax = ProjectUtil.GetComponentFromObj<NGUIAEImage>(obj, "Auth_Limitover_color");
				if(mMax != null)
				{
					mMax.gameObject.SetActive(false);
					mMax.autoPlay = false;
					mMax.playLoop = false;
				}

				mAnm = ProjectUtil.GetComponentFromObj<NGUIAEImage>(obj, "Auth_Limitover");
				if(mAnm != null)
				{
					mAnm.gameObject.SetActive(false);
					mAnm.autoPlay = false;
					mAnm.playLoop = false;
				}

				mPlus = ProjectUtil.GetComponentFromObj<NGUIAEImage>(obj, "Add_Plus");
				if(mPlus != null)
				{
					mPlus.gameObject.SetActive(false);
					mPlus.autoPlay = false;
					mPlus.playLoop = false;
				}
			}
		}

		// True means nothing is pending; false means a bundle is still loading or was just
		// requested.
		bool ret = true;

		// A load cycle runs while mRemove is set: the first pass requests bundles, later passes
		// poll them, and the pass where all are done applies everything.
		if(mRemove != null)
		{
			// Names already set mean requests were made; each bundle still loading keeps ret false
			// and is moved to the current pri.
			if(!string.IsNullOrEmpty(mCardNam))
			{
				if(AssetUtil.IsLoadingAssetBundle(mCardNam))
				{
					ret = false;

					AssetUtil.ChangeLoadAssetBundlePriority(mCardNam, pri);
				}

				if(!string.IsNullOrEmpty(mCardMsk) && AssetUtil.IsLoadingAssetBundle(mCardMsk))
				{
					ret = false;

					AssetUtil.ChangeLoadAssetBundlePriority(mCardMsk, pri);
				}

				if(!string.IsNullOrEmpty(mFrameNam))
				{
					if(AssetUtil.IsLoadingAssetBundle(mFrameNam))
					{
						ret = false;

						AssetUtil.ChangeLoadAssetBundlePriority(mFrameNam, pri);
					}

					if(!string.IsNullOrEmpty(mFrameMsk) && AssetUtil.IsLoadingAssetBundle(mFrameMsk))
					{
						ret = false;

						AssetUtil.ChangeLoadAssetBundlePriority(mFrameMsk, pri);
					}
				}

				if(!string.IsNullOrEmpty(mRefNam) && AssetUtil.IsLoadingAssetBundle(mRefNam))
				{
					ret = false;

					AssetUtil.ChangeLoadAssetBundlePriority(mRefNam, pri);
				}

				if(!string.IsNullOrEmpty(mAuth) && AssetUtil.IsLoadingAssetBundle(mAuth))
				{
					ret = false;

					AssetUtil.ChangeLoadAssetBundlePriority(mAuth, pri);
				}
			}
			else if(mInfo != null)
			{
				// First pass for a CharData: the card texture is always requested; SSR adds the
				// card mask and reflection map; a frame is requested only when a Frame widget
				// exists.
				bool isSsr = mInfo.rarelity == CharController.RARELITY.SSR;
				bool isAuth = (mInfo.userData.limitOverNum > 0);

				ret = false;

				// The id is zero-padded to four digits, e.g. id 35 gives card_rich_0035.
				mCardNam = "card_rich_" + mInfo.id.ToString("D4");
				AssetUtil.LoadAssetBundle("Textures/CardRich/" + mCardNam, mTyp, pri);

				if(isSsr)
				{
					mCardMsk = mCardNam + "_mask";
					AssetUtil.LoadAssetBundle("Textures/CardRich_Mask/" + mCardMsk, mTyp, pri);
					mRefNam = "card_refmap_rich";
					AssetUtil.LoadAssetBundle("Textures/CardLightMap/" + mRefNam, mTyp, pri);
				}

				if(mFrame != null)
				{
					// A rarity outside the five listed leaves rare empty, so the name ends at
					// frame_rich_.
					string rare = string.Empty;
					if(mInfo.rarelity == CharController.RARELITY.SSR)
					{
						rare = "ssr";
					}
					else if(mInfo.rarelity == CharController.RARELITY.SR)
					{
						rare = "sr";
					}
					else if(mInfo.rarelity == CharController.RARELITY.R)
					{
						rare = "r";
					}
					else if(mInfo.rarelity == CharController.RARELITY.UC)
					{
						rare = "uc";
					}
					else if(mInfo.rarelity == CharController.RARELITY.C)
					{
						rare = "c";
					}

					mFrameNam = "frame_rich_" + rare;
					AssetUtil.LoadAssetBundle("Textures/CardFrame/Rich/" + mFrameNam, mTyp, pri);

					if(isSsr)
					{
						mFrameMsk = mFrameNam + "_mask";
						AssetUtil.LoadAssetBundle("Textures/CardFrame/Rich/" + mFrameMsk, mTyp, pri);
					}
				}

				// Limit-over clip: SR only at limitOverNum 4 or more, SSR from 1 with a different
				// clip from 4, other rarities none; e.g. SSR at 2 picks LimitOver02 and SR at 3
				// picks nothing.
				if(isAuth)
				{
					 if(mInfo.rarelity == CharController.RARELITY.SR)
					{
						if(mInfo.userData.limitOverNum >= 4)
						{
							mAuth = "CardRich_Effect_LimitOver01";
						}
					}
					else if(mInfo.rarelity == CharController.RARELITY.SSR)
					{
						mAuth = (mInfo.userData.limitOverNum < 4) ? "CardRich_Effect_LimitOver02" : "CardRich_Effect_LimitOver03";
					}
				
					if(!string.IsNullOrEmpty(mAuth))
					{
						AssetUtil.LoadAssetBundle("CardAll/SourceClip/" + mAuth, mTyp, pri);
					}
				}
			}
			else if(mMiko != null)
			{
				// A miko loads only its card and a shared miko frame, with no mask, reflection map
				// or clip.
				ret = false;

				mCardNam = "card_rich_" + mMiko.id.ToString("D4");
				AssetUtil.LoadAssetBundle("Textures/CardRich/" + mCardNam, mTyp, pri);

				if(mFrame != null)
				{
					mFrameNam = "frame_rich_miko";
					AssetUtil.LoadAssetBundle("Textures/CardFrame/Rich/" + mFrameNam, mTyp, pri);
				}
			}

			// Reached on the pass where nothing is still loading, or at once when neither info nor
			// miko is set, in which case every widget is blanked.
			if(ret)
			{
				if(mCard != null)
				{
					object tex = string.IsNullOrEmpty(mCardNam) ? null : AssetUtil.GetAssetBundle(mCardNam);
					object tex2 = string.IsNullOrEmpty(mCardMsk) ? null : AssetUtil.GetAssetBundle(mCardMsk);
					// The reflection map tex3 is shared by the card and the frame.
					object tex3 = string.IsNullOrEmpty(mRefNam) ? null : AssetUtil.GetAssetBundle(mRefNam);

					CharUtil.setTex(mCard, tex, tex2, tex3);

					if(mFrame != null)
					{
						tex = string.IsNullOrEmpty(mFrameNam) ? null : AssetUtil.GetAssetBundle(mFrameNam);
						tex2 = string.IsNullOrEmpty(mFrameMsk) ? null : AssetUtil.GetAssetBundle(mFrameMsk);

						CharUtil.setTex(mFrame, tex, tex2, tex3);
					}

					if(mName != null)
					{
						mName.text = (mInfo == null) ?
							(mMiko == null) ? string.Empty : mMiko.charName : mInfo.charName;
						// The name sits at y -403 for a miko and -417 otherwise.
						mName.transform.localPosition = new Vector3(0f, (float)((mMiko == null) ? -417 : -403), 0f);

						// Gradient colour follows rarity; a miko gets its own colour, and white
						// remains when neither is set or the rarity is unlisted.
						Color color = Color.white;
						if(mInfo != null)
						{
							if(mInfo.rarelity == CharController.RARELITY.C)
							{
								color = ProjectUtil.GetColorFromInt(173, 163, 146, 255);
							}
							else if(mInfo.rarelity == CharController.RARELITY.UC)
							{
								color = ProjectUtil.GetColorFromInt(209, 155, 129, 255);
							}
							else if(mInfo.rarelity == CharController.RARELITY.R)
							{
								color = ProjectUtil.GetColorFromInt(221, 221, 221, 255);
							}
							else if(mInfo.rarelity == CharController.RARELITY.SR)
							{
								color = ProjectUtil.GetColorFromInt(255, 239, 126, 255);
							}
							else if(mInfo.rarelity == CharController.RARELITY.SSR)
							{
								color = ProjectUtil.GetColorFromInt(254, 159, 255, 255);
							}
						}
						else if(mMiko != null)
						{
							color = ProjectUtil.GetColorFromInt(255, 214, 132, 255);
						}
						mName.gradientBottom = color;
					}

					if(mCatch != null)
					{
						mCatch.text = (mInfo == null) ? string.Empty : mInfo.eponymName;

						Color color = Color.white;
						if(mInfo != null)
						{
							if(mInfo.rarelity == CharController.RARELITY.C)
							{
								color = ProjectUtil.GetColorFromInt(214, 201, 178, 255);
							}
							else if(mInfo.rarelity == CharController.RARELITY.UC)
							{
								color = ProjectUtil.GetColorFromInt(214, 178, 161, 255);
							}
							else if(mInfo.rarelity == CharController.RARELITY.R)
							{
								color = ProjectUtil.GetColorFromInt(214, 214, 214, 255);
							}
							else if(mInfo.rarelity == CharController.RARELITY.SR)
							{
								color = ProjectUtil.GetColorFromInt(255, 239, 120, 255);
							}
							else if(mInfo.rarelity == CharController.RARELITY.SSR)
							{
								color = ProjectUtil.GetColorFromInt(254, 204, 255, 255);
							}
						}
						mCatch.color = color;
					}

					if(mVersion != null)
					{
						mVersion.text = (mInfo == null) ? string.Empty : mInfo.variationName;

						// An empty variation name hides the version label; the background colour
						// is changed only when the label is shown.
						if(string.IsNullOrEmpty(mVersion.text))
						{
							mVersion.gameObject.SetActive(false);
						}
						else
						{
							mVersion.gameObject.SetActive(true);
							mVerBase.color = mInfo.rarelity == CharController.RARELITY.SSR ?
								ProjectUtil.GetColorFromInt(246, 204, 250, 255) : ProjectUtil.GetColorFromInt(255, 252, 170, 255);
						}
					}

					if(mAtr != null)
					{
						if(mInfo == null)
						{
							mAtr.spriteName = null;
						}
						else if(mInfo.attribute == CharController.ATTRIBUTE.RED)
						{
							mAtr.spriteName = "card_atr_big_ten";
						}
						else if(mInfo.attribute == CharController.ATTRIBUTE.GREEN)
						{
							mAtr.spriteName = "card_atr_big_chi";
						}
						else if(mInfo.attribute == CharController.ATTRIBUTE.BLUE)
						{
							mAtr.spriteName = "card_atr_big_jin";
						}
						else
						{
							mAtr.spriteName = null;
						}
					}

					if(mPos != null)
					{
						if(mInfo == null)
						{
							mPos.spriteName = null;
						}
						else if(mInfo.position == CharController.POSITION.FRONT)
						{
							mPos.spriteName = "card_img_big_front";
						}
						else if(mInfo.position == CharController.POSITION.BACK)
						{
							mPos.spriteName = "card_img_big_back";
						}
						else
						{
							mPos.spriteName = null;
						}
					}

					if(mRebirth != null)
					{
						// Each child stays visible when the digit ending its name is within
						// promoteNum, e.g. a child ending in 3 gives '3' - '1' = 2, shown when
						// promoteNum is 3 or more.
						int num = (mInfo == null) ? 0 : mInfo.userData.promoteNum;

						foreach(Transform child in mRebirth.transform)
						{
							child.gameObject.SetActive(child.name[child.name.Length - 1] - '1' < num);
						}
					}

					if(mAnm != null)
					{
						// The effect is shown only if its clip bundle came back, and tex can be
						// non-null only when mAuth was set.
						tex = string.IsNullOrEmpty(mAuth) ? null : AssetUtil.GetAssetBundle(mAuth);

						if(tex == null)
						{
							mAnm.gameObject.SetActive(false);
						}
						else
						{
							mAnm.sourceClip = (SourceClip)tex;
							mAnm.gameObject.SetActive(true);
						}
					}

					if(mMax != null)
					{
						// The second effect layer appears only for SSR at limitOverNum 4 or more
						// with a clip name chosen.
						mMax.gameObject.SetActive(mInfo != null && mInfo.rarelity == CharController.RARELITY.SSR &&
						                          mInfo.userData.limitOverNum >= 4 && !string.IsNullOrEmpty(mAuth));
					}

					if(mPlus != null)
					{
						// With mPls the plus effect autoplays from time 0; otherwise it is parked
						// at playOutTime so its final state shows.
						mPlus.gameObject.SetActive(mInfo != null && mInfo.userData.isAllExtra != 0);
						mPlus.autoPlay = mPls;
						mPlus.playTime = mPls ? 0f : mPlus.playOutTime;

						string spr = string.Empty;
						if(mInfo != null)
						{
							if(mInfo.rarelity == CharController.RARELITY.C)
							{
								spr = "mark_explus_c";
							}
							else if(mInfo.rarelity == CharController.RARELITY.UC)
							{
								spr = "mark_explus_uc";
							}
							else if(mInfo.rarelity == CharController.RARELITY.R)
							{
								spr = "mark_explus_r";
							}
							else if(mInfo.rarelity == CharController.RARELITY.SR)
							{
								spr = "mark_explus_sr";
							}
							else if(mInfo.rarelity == CharController.RARELITY.SSR)
							{
								spr = "mark_explus_ssr";
							}
						}
						// Both plus sprites get the rarity sprite name, or an empty name without a
						// CharData.
						ProjectUtil.GetComponentFromObj<UISprite>(mPlus.transform, "mark_plus").spriteName = spr;
						ProjectUtil.GetComponentFromObj<UISprite>(mPlus.transform, "mark_plus_add").spriteName = spr;

						if(mPls)
						{
							SoundManager.Play("srb_se_hero_awake_plus");
						}
					}

					if(mOption != null)
					{
						mOption.gameObject.SetActive(mInfo != null || mMiko != null);
					}
				}

				// Old bundles are unloaded only after the new ones are bound, and clearing mRemove
				// ends the cycle.
				if(mRemove != null)
				{
					foreach(string r in mRemove)
					{
						AssetUtil.UnloadAssetBundle(r, mTyp, true);
					}
				}
				mRemove = null;
			}
		}
		else if(mode != mModeOld)
		{
			// Below 2, every sibling without an NGUIAEImage is shown and those with one are tinted
			// white; at 2 and above they are hidden or made clear.
			mModeOld = mode;

			if(mCard != null)
			{
				foreach(Transform child in mCard.transform.parent)
				{
					if(child == mCard.transform) continue;

					NGUIAEImage ae = child.GetComponent<NGUIAEImage>();
					if(ae == null)
					{
						child.gameObject.SetActive(mModeOld < 2);
					}
					else
					{
						ae.color = (mModeOld < 2) ? Color.white : Color.clear;
					}
				}
			}
		}
		return ret;
	}

	/// <summary>
	/// Writes the strength to the _Kira float of the widget's material and of its draw call's
	/// dynamic material, and on each call also advances the rebirth, limit-over and max clips from
	/// the real-time clock.
	/// </summary>
	void setKira(UITexture tex, float kira)
	{
		if(tex != null)
		{
			if(tex.material != null)
			{
				tex.material.SetFloat("_Kira", kira);
			}

			if(tex.drawCall != null && tex.drawCall.dynamicMaterial != null)
			{
				tex.drawCall.dynamicMaterial.SetFloat("_Kira", kira);
			}
		}

		if(mRebirth != null)
		{
			// Below 4 promotions the rebirth clips rest at time 0; from 4 they loop over 1 to 3,
			// e.g. at 5.5 s t = 5.5 % 2 + 1 = 2.5.
			float t = (mInfo == null || mInfo.userData.promoteNum < 4) ? 0f : Time.realtimeSinceStartup % 2f + 1f;
			foreach(Transform child in mRebirth)
			{
				NGUIAEImage ae = child.GetComponent<NGUIAEImage>();
				if(ae != null)
				{
					ae.playTime = t;
				}
			}
		}

		if(mAnm != null)
		{
			float duration = mAnm.duration;
			// The duration is floored at 0.1, so the modulo never divides by zero.
			if(duration < 0.1f)
			{
				duration = 0.1f;
			}

			mAnm.playTime = Time.realtimeSinceStartup % duration;
		}

		if(mMax != null)
		{
			float duration = mMax.duration;
			if(duration < 0.1f)
			{
				duration = 0.1f;
			}

			mMax.playTime = Time.realtimeSinceStartup % duration;
		}
	}

	/// <summary>
	/// Queues copies of every current bundle name for unloading, clears the names so isDisp
	/// requests fresh ones, resets mode and gyro state, then starts loading at once; repeated calls
	/// before a load ends add to the same list.
	/// </summary>
	void setup()
	{
		if(mRemove == null)
		{
			mRemove = new List<string>();
		}
		if(!string.IsNullOrEmpty(mCardNam)) mRemove.Add(new string(mCardNam.ToCharArray()));
		if(!string.IsNullOrEmpty(mCardMsk)) mRemove.Add(new string(mCardMsk.ToCharArray()));
		if(!string.IsNullOrEmpty(mFrameNam)) mRemove.Add(new string(mFrameNam.ToCharArray()));
		if(!string.IsNullOrEmpty(mFrameMsk)) mRemove.Add(new string(mFrameMsk.ToCharArray()));
		if(!string.IsNullOrEmpty(mRefNam)) mRemove.Add(new string(mRefNam.ToCharArray()));
		if(!string.IsNullOrEmpty(mAuth)) mRemove.Add(new string(mAuth.ToCharArray()));
		mAuth = mRefNam = mFrameMsk = mFrameNam = mCardMsk = mCardNam = null;
		mode = 0;
		mModeOld = -1;
		mKira = true;
		mGyro = false;
		mGyroR = 0f;
		// mGyroA 1 makes the first mode 1 Update capture the reference tilt.
		mGyroA = 1f;

		isDisp();
	}

	//------------------------------
	// monobehaviour

	void Update()
	{
		// Keeps a pending load advancing each frame.
		isDisp();

		// Kira is on in modes below 1, and in mode 1 only while a gyro flash runs.
		bool kira = (mModeOld < 1);
		if(mModeOld == 1)
		{
			// r is the angle in degrees between world z and the forward axis rotated by the device
			// attitude: 0 when they align and 90 when perpendicular.
			Matrix4x4 m4 = Matrix4x4.TRS(Vector3.zero, Input.gyro.attitude, Vector3.one);

			Vector3 dir = m4.MultiplyVector(new Vector3(0f, 0f, 1f));

			float z = dir.z;

			float r = Mathf.Acos(z) * Mathf.Rad2Deg;

			// Steps: capture a reference; or run a flash with mGyroA falling from 0 to -1 at 3 per
			// second, about a third of a second; or start a flash once the tilt differs from the
			// reference by over 15 degrees, e.g. reference 30 and r 50.
			if(mGyroA > 0.1f)
			{
				mGyroA = 0f;
				mGyroR = r;
			}
			else if(mGyro)
			{
				mGyroA -= 3f * TimeManager.DeltaTime;
				if(mGyroA < -1f)
				{
					mGyroA = 0f;
					mGyro = false;
				}
				// The reference follows the device during a flash, so the next trigger is measured
				// from where the flash ended.
				mGyroR = r;
			}
			else if(Mathf.Abs(mGyroR - r) > 15f)
			{
				mGyro = true;
			}
		}
		else
		{
			// Outside mode 1 the reference resets to 0 and mGyroA -1 skips the capture step, so on
			// entering mode 1 the tilt is compared against 0.
			mGyro = false;
			mGyroR = 0f;
			mGyroA = -1f;
		}

		kira |= mGyro;

		// Textures are rebound only when kira flips; with kira off, the mask and reflection map
		// are unbound.
		if(mKira != kira)
		{
			mKira = kira;

			if(mCard != null)
			{
				object tex = string.IsNullOrEmpty(mCardNam) ? null : AssetUtil.GetAssetBundle(mCardNam);
				object tex2 = (string.IsNullOrEmpty(mCardMsk) || !kira) ? null : AssetUtil.GetAssetBundle(mCardMsk);
				object tex3 = (string.IsNullOrEmpty(mRefNam) || !kira) ? null : AssetUtil.GetAssetBundle(mRefNam);

				CharUtil.setTex(mCard, tex, tex2, tex3);

				if(mFrame != null)
				{
					tex = string.IsNullOrEmpty(mFrameNam) ? null : AssetUtil.GetAssetBundle(mFrameNam);
					tex2 = (string.IsNullOrEmpty(mFrameMsk) || !kira) ? null : AssetUtil.GetAssetBundle(mFrameMsk);

					CharUtil.setTex(mFrame, tex, tex2, tex3);
				}
			}
		}

		UILabel kiraLbl = kira ? CmnWindow.GetInstance().Kira : null;

		// Strength is 0 without a Kira label, mGyroA during a flash, and otherwise the alpha of
		// the shared window's Kira label.
		float kiraVal = (kiraLbl == null) ? 0f : mGyro ? mGyroA : kiraLbl.color.a;

		setKira(mCard, kiraVal);
		setKira(mFrame, kiraVal);
	}

	void OnDestroy()
	{
		// Clearing info runs setup unless nothing was shown on a found card; with nothing to load,
		// isDisp then blanks the widgets and unloads this card's bundles immediately.
		info = null;
		mCard = mFrame = null;
		mOption = null;
		mName = mCatch = mVersion = null;
		mVerBase = mAtr = mPos = null;
		mRebirth = null;
		mMax = mAnm = mPlus = null;
	}
}
