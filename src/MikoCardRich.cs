/*
 * Shows one large card for a PvP medium. Assigning info queues the previous card's bundle names
 * for removal and requests new texture bundles: beast art, character art, for SSR also masks and a
 * light map, and a rarity frame. Update calls isDisp every frame; it raises the priority of
 * bundles still loading and, once none are, binds the textures, fills the sibling "option" labels
 * and sprites, and unloads the queued old bundles. When no reload is pending, isDisp instead
 * applies mode changes to the card's siblings. Update also decides whether the card glitters, from
 * the mode and in mode 1 from device tilt, and sets the shader's _Kira value.
 */
using System;
using System.Collections.Generic;
using AEAuth3;

using UnityEngine;

public class MikoCardRich : MonoBehaviour
{
	/// <summary>
	/// Scene type captured on the first isDisp call and passed as the owner to every bundle load
	/// and unload.
	/// </summary>
	private Type mTyp = null;

	private UITexture mCard = null;
	private UITexture mFrame = null;

	private Transform mOption = null;

	/// <summary>
	/// Setting the same data again does nothing unless the card texture has not been found yet;
	/// otherwise the medium data is looked up again and setup starts a reload. Assigning null
	/// clears the card once isDisp completes.
	/// </summary>
	public UserPvpMediumData info
	{
		set
		{
			if ((mInfo != value) || (mCard == null))
			{
				mInfo = value;

				mData = (mInfo == null) ? null : mInfo.GetPvpMediumData();

				setup();
			}
		}
	}
	private UserPvpMediumData mInfo = null;
	private PvpMediumData mData = null;

	/// <summary>
	/// Bundle names of the current card; null or empty means that part is not used. setup moves
	/// them into mRemove and clears them.
	/// </summary>
	private string mCardKmn = null;
	private string mCardMk = null;
	private string mCardKmnM = null;
	private string mCardMkM = null;
	private string mFrameNam = null;
	private string mFrameMsk = null;
	private string mRefNam = null;

	/// <summary>
	/// Non-null while a reload is in progress. Holds the previous card's bundle names, which are
	/// unloaded only after the new bundles are bound, so the old textures stay bound until they are
	/// replaced.
	/// </summary>
	private List<string> mRemove = null;

	/// <summary>
	/// Load priority; it is applied again to bundles still loading on each isDisp call, so a change
	/// takes effect mid-load.
	/// </summary>
	public int pri{ get; set; }
	/// <summary>
	/// Display mode: below 1 the card always glitters, 1 enables tilt glitter, and 2 or more hides
	/// the card's siblings.
	/// </summary>
	public int mode{ get; set; }

	/// <summary>
	/// Last mode applied; setup sets it to -1 so that mode 0 counts as a change once loading
	/// finishes.
	/// </summary>
	private int mModeOld = 0;

	/// <summary>
	/// Glitter state last bound to the textures; Update rebinds only when it flips.
	/// </summary>
	private bool mKira = true;
	private bool mGyro = false;
	/// <summary>
	/// Reference tilt angle in degrees; a tilt flash starts when the device moves more than 15
	/// degrees away from it.
	/// </summary>
	private float mGyroR = 0.0f;
	/// <summary>
	/// Flash alpha, falling from 0 to -1 during a tilt flash; a value above 0.1 (1 after setup)
	/// means no reference angle has been taken yet.
	/// </summary>
	private float mGyroA = 1.0f;

	/// <summary>
	/// Returns true when no load is pending. The first call finds the textures and gives them new
	/// glitter materials; if the GameObject has no UITexture, it clears the data so nothing is
	/// loaded.
	/// </summary>
	public bool isDisp()
	{
		if (mCard == null)
		{
			mTyp = SceneManager.GetInstance().Scene.GetType();

			mCard = GetComponent<UITexture>();
			if (mCard == null)
			{
				mInfo = null;
				mData = null;
			}
			else
			{
				mCard.mainTexture = null;
				mCard.material = new Material(Shader.Find("SRB/CardKiraM"));
				CharUtil.setTexM(mCard, null, null, null, null, null);

				Transform tObj = mCard.transform.parent;

				mFrame = ProjectUtil.GetComponentFromObj<UITexture>(tObj, "Frame");
				if (mFrame != null)
				{
					mFrame.mainTexture = null;
					mFrame.material = new Material(Shader.Find("SRB/CardKira"));
					CharUtil.setTex(mFrame, null, null, null);
				}

				mOption = ProjectUtil.findObj(tObj, "option");
				if (mOption != null)
				{
					mOption.gameObject.SetActive(false);
				}
			}
		}

		bool tFlg = true;

		// A reload is pending: either issued loads are still being waited on (names set), or the
		// names are still empty and the loads must be issued now.
		if (mRemove != null)
		{
			// Any bundle still loading keeps the result false and is given the current priority.
			if (!string.IsNullOrEmpty(mCardKmn))
			{
				if (AssetUtil.IsLoadingAssetBundle(mCardKmn))
				{
					tFlg = false;
					AssetUtil.ChangeLoadAssetBundlePriority(mCardKmn, pri);
				}

				if (!string.IsNullOrEmpty(mCardMk) && AssetUtil.IsLoadingAssetBundle(mCardMk))
				{
					tFlg = false;
					AssetUtil.ChangeLoadAssetBundlePriority(mCardMk, pri);
				}

				if (!string.IsNullOrEmpty(mCardKmnM) && AssetUtil.IsLoadingAssetBundle(mCardKmnM))
				{
					tFlg = false;
					AssetUtil.ChangeLoadAssetBundlePriority(mCardKmnM, pri);
				}

				if (!string.IsNullOrEmpty(mCardMkM) && AssetUtil.IsLoadingAssetBundle(mCardMkM))
				{
					tFlg = false;
					AssetUtil.ChangeLoadAssetBundlePriority(mCardMkM, pri);
				}

				if (!string.IsNullOrEmpty(mFrameNam))
				{
					if (AssetUtil.IsLoadingAssetBundle(mFrameNam))
					{
						tFlg = false;
						AssetUtil.ChangeLoadAssetBundlePriority(mFrameNam, pri);
					}

					if (!string.IsNullOrEmpty(mFrameMsk) && AssetUtil.IsLoadingAssetBundle(mFrameMsk))
					{
						tFlg = false;
						AssetUtil.ChangeLoadAssetBundlePriority(mFrameMsk, pri);
					}
				}

				if (!string.IsNullOrEmpty(mRefNam) && AssetUtil.IsLoadingAssetBundle(mRefNam))
				{
					tFlg = false;
					AssetUtil.ChangeLoadAssetBundlePriority(mRefNam, pri);
				}
			}
			else if (mInfo != null)
			{
				// Only SSR cards load mask textures and the light map.
				bool tMask = ((mData != null) && (mData.rarelity == CharController.RARELITY.SSR));

				// Loads were just issued, so nothing can be bound in this call.
				tFlg = false;

				// Example: cryptId 3 and rarity value 4 give beast_rich_034; with no medium data
				// the suffix is 0.
				mCardKmn = "beast_rich_" + mInfo.cryptId.ToString("D2") + ((mData == null) ? "0" : ((int)mData.rarelity).ToString());
				AssetUtil.LoadAssetBundle("Textures/MikoCard/BeastRich/" + mCardKmn, mTyp, pri);

				// The last digit of the character id is dropped and a 0 appended: charaId 1234
				// gives miko_rich_1230, and charaId 57 gives miko_rich_0050.
				mCardMk = "miko_rich_" + (mInfo.charaId / 10).ToString("D3") + "0";
				AssetUtil.LoadAssetBundle("Textures/MikoCard/MikoRich/" + mCardMk, mTyp, pri);

				if (tMask)
				{
					mCardKmnM = "" + mCardKmn + "_mask";
					AssetUtil.LoadAssetBundle("Textures/MikoCard/BeastRich_Mask/" + mCardKmnM, mTyp, pri);

					mCardMkM = "" + mCardMk + "_mask";
					AssetUtil.LoadAssetBundle("Textures/MikoCard/MikoRich_Mask/" + mCardMkM, mTyp, pri);

					mRefNam = "card_refmap_rich";						// tMask以外ではアセットから消す
					AssetUtil.LoadAssetBundle("Textures/CardLightMap/" + mRefNam, mTyp, pri);
				}

				if (mFrame != null)
				{
					string tFle = string.Empty;

					// Missing data uses the c frame; a rarity outside the five listed leaves the
					// suffix empty.
					if (mData == null)
					{
						tFle = "c";
					}
					else if (mData.rarelity == CharController.RARELITY.SSR)
					{
						tFle = "ssr";
					}
					else if (mData.rarelity == CharController.RARELITY.SR)
					{
						tFle = "sr";
					}
					else if (mData.rarelity == CharController.RARELITY.R)
					{
						tFle = "r";
					}
					else if (mData.rarelity == CharController.RARELITY.UC)
					{
						tFle = "uc";
					}
					else if (mData.rarelity == CharController.RARELITY.C)
					{
						tFle = "c";
					}

					mFrameNam = "mikoframe_rich_" + tFle;
					AssetUtil.LoadAssetBundle("Textures/MikoCard/MikoFrame/Rich/" + mFrameNam, mTyp, pri);

					if (tMask)
					{
						mFrameMsk = mFrameNam + "_mask";
						AssetUtil.LoadAssetBundle("Textures/MikoCard/MikoFrame/Rich/" + mFrameMsk, mTyp, pri);
					}
				}
			}

			// 終了
			if (tFlg)
			{
				// All bundles are ready; they are bound with null for each part this card does not
				// use.
				if (mCard != null)
				{
					object tKmn = string.IsNullOrEmpty(mCardKmn) ? null : AssetUtil.GetAssetBundle(mCardKmn);
					object tMk = string.IsNullOrEmpty(mCardMk) ? null : AssetUtil.GetAssetBundle(mCardMk);
					object tKmnM = string.IsNullOrEmpty(mCardKmnM) ? null : AssetUtil.GetAssetBundle(mCardKmnM);
					object tMkM = string.IsNullOrEmpty(mCardMkM) ? null : AssetUtil.GetAssetBundle(mCardMkM);
					object tRef = string.IsNullOrEmpty(mRefNam) ? null : AssetUtil.GetAssetBundle(mRefNam);

					CharUtil.setTexM(mCard, tKmn, tMk, tKmnM, tMkM, tRef);

					if (mFrame != null)
					{
						tKmn = string.IsNullOrEmpty(mFrameNam) ? null : AssetUtil.GetAssetBundle(mFrameNam);
						tMk = string.IsNullOrEmpty(mFrameMsk) ? null : AssetUtil.GetAssetBundle(mFrameMsk);

						// The frame is also given the card's light map.
						CharUtil.setTex(mFrame, tKmn, tMk, tRef);
					}

					if (mOption != null)
					{
						// The option panel is shown only when there is data; with null info it is
						// hidden and the textures are cleared.
						mOption.gameObject.SetActive(mInfo != null);

						if (mInfo != null)
						{
							// キャラ名
							UILabel tWk = ProjectUtil.GetComponentFromObj<UILabel>(mOption, "name");
							if (tWk != null)
							{
								tWk.text = (mData == null) ? string.Empty : mData.charName;

								// The name gradient and the catch-phrase colour are tinted by
								// rarity; with no data or an unlisted rarity they stay white.
								Color tCol = Color.white;

								if (mData != null)
								{
									if (mData.rarelity == CharController.RARELITY.C)
									{
										tCol = ProjectUtil.GetColorFromInt(173, 163, 146, 255);
									}
									else if (mData.rarelity == CharController.RARELITY.UC)
									{
										tCol = ProjectUtil.GetColorFromInt(209, 155, 129, 255);
									}
									else if (mData.rarelity == CharController.RARELITY.R)
									{
										tCol = ProjectUtil.GetColorFromInt(221, 221, 221, 255);
									}
									else if (mData.rarelity == CharController.RARELITY.SR)
									{
										tCol = ProjectUtil.GetColorFromInt(255, 239, 126, 255);
									}
									else if (mData.rarelity == CharController.RARELITY.SSR)
									{
										tCol = ProjectUtil.GetColorFromInt(254, 159, 255, 255);
									}
								}

								tWk.gradientBottom = tCol;
							}

							// ミコの呼び名
							tWk = ProjectUtil.GetComponentFromObj<UILabel>(mOption, "txt_mikocatch");
							if (tWk != null)
							{
								tWk.text = (mData == null) ? string.Empty : mData.eponymName;

								Color tCol = Color.white;

								if (mData != null)
								{
									if (mData.rarelity == CharController.RARELITY.C)
									{
										tCol = ProjectUtil.GetColorFromInt(214, 201, 178, 255);
									}
									else if (mData.rarelity == CharController.RARELITY.UC)
									{
										tCol = ProjectUtil.GetColorFromInt(214, 178, 161, 255);
									}
									else if (mData.rarelity == CharController.RARELITY.R)
									{
										tCol = ProjectUtil.GetColorFromInt(214, 214, 214, 255);
									}
									else if (mData.rarelity == CharController.RARELITY.SR)
									{
										tCol = ProjectUtil.GetColorFromInt(255, 239, 120, 255);
									}
									else if (mData.rarelity == CharController.RARELITY.SSR)
									{
										tCol = ProjectUtil.GetColorFromInt(254, 204, 255, 255);
									}
								}

								tWk.color = tCol;
							}

							// ミコの魂属性
							UISprite tAtr = ProjectUtil.GetComponentFromObj<UISprite>(mOption, "Atr");
							if (tAtr != null)
							{
								// Almighty arts cards show no attribute icon; the others use atr_
								// plus the crypt id, e.g. atr_3.
								tAtr.spriteName = ((mData != null) && mData.IsAlmightySoulArts()) ? string.Empty : "atr_" + mInfo.cryptId.ToString();
							}

							// ミコのアーツ
							UILabel tArtNam = ProjectUtil.GetComponentFromObj<UILabel>(mOption, "txt_mikoart");
							if (tArtNam != null)
							{
								// The arts name is shown only when there is data and the arts are
								// not almighty; PadLeft(2) turns level 5 into "Lv. 5".
								tArtNam.gameObject.SetActive((mData != null) && !mData.IsAlmightySoulArts());

								if (tArtNam.gameObject.activeSelf)
								{
									tArtNam.text = mData.pvpSoulArts.actionName;

									UILabel tArtLv = ProjectUtil.GetComponentFromObj<UILabel>(tArtNam.transform, "num_lv");
									if (tArtLv != null)
									{
										tArtLv.text = "Lv." + mInfo.soulArtsLevel.ToString().PadLeft(2);
									}
								}
							}

							// ミコの能力ベース
							UserPvpMediumManager tPMM = (mData == null) ? null : DataManager.GetPvpMediumManager();
							// The slot count comes from the rarity master's equipNum; without
							// medium data no slot is shown.
							MstPvpMediumRarity tPMR = (tPMM == null) ? null : tPMM.GetPvpMediumRarity(mData.rarelity);
							int i = 0;
							// Walks artbase1, artbase2, and so on until a child is missing; i is
							// 1-based and the slot index is i-1. With equipNum 2, artbase1 and
							// artbase2 are shown and artbase3 is hidden.
							for (;;)
							{
								UISprite tWkSpr = ProjectUtil.GetComponentFromObj<UISprite>(mOption, "artbase" + (++i));
								if (tWkSpr == null)
								{
									break;
								}

								tWkSpr.gameObject.SetActive((tPMR != null) && (tPMR.equipNum > i - 1) && ((mData == null) || (!mData.IsAlmightySoulArts())));

								if (tWkSpr.gameObject.activeSelf)
								{
									// A slot past the end of abilityList uses a new AbilityData.
									UserPvpMediumData.AbilityData tAbilityData = (mInfo.abilityList != null) && (mInfo.abilityList.Length > i - 1) ? mInfo.abilityList[i - 1] : new UserPvpMediumData.AbilityData();

									ItemPvpAbility tItem = (tAbilityData.id > 0) ? ItemUtil.GetItemModel(tAbilityData.id) as ItemPvpAbility : null;

									tWkSpr.spriteName = (tItem == null) ? "skillbase_non" : "skillbase_act";

									UILabel tWkLabel = ProjectUtil.GetComponentFromObj<UILabel>(tWkSpr.transform, "txt_artname");
									if (tWkLabel != null)
									{
										// An id above 0 with no matching ItemPvpAbility is shown
										// as the id in angle brackets; any other slot without an
										// item shows 設定なし.
										tWkLabel.text = (tItem == null) ? ((tAbilityData.id > 0) ? "<" + tAbilityData.id.ToString() + ">" : "設定なし") : tItem.GetItemName();
									}

									tWkLabel = ProjectUtil.GetComponentFromObj<UILabel>(tWkSpr.transform, "num_lv");
									if (tWkLabel != null)
									{
										tWkLabel.text = (tAbilityData.id > 0) ? "Lv." + tAbilityData.level.ToString().PadLeft(2) : string.Empty;
									}
								}
							}

							// ミコの陣形
							tArtNam = ProjectUtil.GetComponentFromObj<UILabel>(mOption, "txt_formation");
							if (tArtNam != null)
							{
								tArtNam.gameObject.SetActive((mData == null) || !mData.IsAlmightySoulArts());

								if (tArtNam.gameObject.activeSelf)
								{
									PvpCryptData tCrypt = mInfo.GetPvpCryptData();
									// The formation index depends on the crypt and the rarity; 0
									// is used when either is missing.
									TacticalFormData.TacticalFormParam tTF = TacticalForm.GetTacticalFormParam((tCrypt == null) || (mData == null) ? 0 : tCrypt.GetTacticalFormIndexByRarelity(mData.rarelity));

									tArtNam.text = tTF.formName;

									// base
									for (int j = 0;; j++)
									{
										// One sprite for each formation position, formation1
										// upward, until a child is missing.
										UISprite tWkSpr = ProjectUtil.GetComponentFromObj<UISprite>(tArtNam.transform, "formation" + (j + 1));
										if (tWkSpr == null)
										{
											break;
										}

										// 有利/不利
										int tUp = 0;
										int tDn = 0;
										// Positions beyond the param array count as neither better
										// nor worse and get card_normal.
										if ((tTF.param != null) && (j < tTF.param.Length))
										{
											TacticalFormData.TacticalFormParamOne tOne = tTF.GetParam(j, 1);

											// Each coefficient is rounded to a whole percent and
											// compared with 100: 1.1 gives 10 (better), 0.96 gives
											// -4 (worse), and 0.996 gives 0, which counts as
											// neither.
											int tTmp = (int)(tOne.hpCoeff * 100 + 0.5f) - 100;

											if (tTmp > 0)
											{
												tUp++;
											}
											else if (tTmp < 0)
											{
												tDn++;
											}

											tTmp = (int)(tOne.physicsAttackCoeff * 100 + 0.5f) - 100;

											if (tTmp > 0)
											{
												tUp++;
											}
											else if (tTmp < 0)
											{
												tDn++;
											}

											tTmp = (int)(tOne.physicsDefenceCoeff * 100 + 0.5f) - 100;

											if (tTmp > 0)
											{
												tUp++;
											}
											else if (tTmp < 0)
											{
												tDn++;
											}

											tTmp = (int)(tOne.magicAttackCoeff * 100 + 0.5f) - 100;

											if (tTmp > 0)
											{
												tUp++;
											}
											else if (tTmp < 0)
											{
												tDn++;
											}

											tTmp = (int)(tOne.magicDefenceCoeff * 100 + 0.5f) - 100;

											if (tTmp > 0)
											{
												tUp++;
											}
											else if (tTmp < 0)
											{
												tDn++;
											}
										}

										// 背景色を決める
										if (tUp > 0)
										{
											if (tDn > 0)
											{
												tWkSpr.spriteName = "card_yellow";		// 有利不利あり
											}
											else
											{
												tWkSpr.spriteName = "card_blue";			// 有利のみ
											}
										}
										else if (tDn > 0)
										{
											tWkSpr.spriteName = "card_red";				// 不利のみ
										}
										else
										{
											tWkSpr.spriteName = "card_normal";			// どちらもなし
										}
									}
								}
							}
						}
					}
				}

				// クリア
				if (mRemove != null)
				{
					// Old bundles are released only now, after the new ones are bound.
					foreach (string tStr in mRemove)
					{
						AssetUtil.UnloadAssetBundle(tStr, mTyp, true);
					}
				}

				// Clearing the queue ends the reload; later calls go straight to mode handling.
				mRemove = null;
			}
		}
		else if (mode != mModeOld)	// クリックしてカードを開く処理
		{
			mModeOld = mode;

			if (mCard != null)
			{
				// For each sibling of the card, plain objects are hidden from mode 2 upward, while
				// NGUIAEImage objects stay active but turn transparent.
				foreach (Transform tWk in mCard.transform.parent)
				{
					if (tWk == mCard.transform)		// カードはスルー
					{
						continue;
					}

					NGUIAEImage tWkImg = tWk.GetComponent<NGUIAEImage>();
					if (tWkImg == null)
					{
						tWk.gameObject.SetActive(mModeOld < 2);
					}
					else
					{
						tWkImg.color = (mModeOld < 2) ? Color.white : Color.clear;
					}
				}
			}
		}

		return tFlg;
	}

	/// <summary>
	/// Writes _Kira to both the widget's material and its draw call's dynamic material, the one
	/// NGUI renders with, so the value shows on screen.
	/// </summary>
	private void setKira(UITexture tex, float kira)
	{
		if (tex != null)
		{
			if (tex.material != null)
			{
				tex.material.SetFloat("_Kira", kira);
			}

			if ((tex.drawCall != null) && (tex.drawCall.dynamicMaterial != null))
			{
				tex.drawCall.dynamicMaterial.SetFloat("_Kira", kira);
			}
		}
	}

	/// <summary>
	/// Queues the current names for unloading and clears them so that isDisp issues fresh loads. It
	/// then resets the mode and glitter state and calls isDisp to start loading at once. If an
	/// earlier reload has not finished, its list is reused and both sets are unloaded together.
	/// </summary>
	private void setup()
	{
		if (mRemove == null)
		{
			mRemove = new List<string>();
		}

		if (!string.IsNullOrEmpty(mCardKmn))
		{
			mRemove.Add(new string(mCardKmn.ToCharArray()));
		}

		if (!string.IsNullOrEmpty(mCardMk))
		{
			mRemove.Add(new string(mCardMk.ToCharArray()));
		}

		if (!string.IsNullOrEmpty(mCardKmnM))
		{
			mRemove.Add(new string(mCardKmnM.ToCharArray()));
		}

		if (!string.IsNullOrEmpty(mCardMkM))
		{
			mRemove.Add(new string(mCardMkM.ToCharArray()));
		}

		if (!string.IsNullOrEmpty(mFrameNam))
		{
			mRemove.Add(new string(mFrameNam.ToCharArray()));
		}

		if (!string.IsNullOrEmpty(mFrameMsk))
		{
			mRemove.Add(new string(mFrameMsk.ToCharArray()));
		}

		if (!string.IsNullOrEmpty(mRefNam))
		{
			mRemove.Add(new string(mRefNam.ToCharArray()));
		}

		mCardKmn = mCardMk = mCardKmnM = mCardMkM = mFrameNam = mFrameMsk = mRefNam = null;

		mode = 0;
		mModeOld = -1;
		mKira = true;
		mGyro = false;
		mGyroR = 0.0f;
		mGyroA = 1.0f;

		isDisp();
	}

	void Update()
	{
		isDisp();

		bool tKira = mModeOld < 1;		// 未表示には必ずキラキラ

		if (mModeOld == 1)		// 開いたカードのみ、ジャイロキラキラ対応
		{
			// Rotates the forward axis by the device attitude; its z component is the cosine of
			// the angle to the original axis, which is then turned into degrees.
			Matrix4x4 tMx = Matrix4x4.TRS(Vector3.zero, Input.gyro.attitude, Vector3.one);
			Vector3 tWk = tMx.MultiplyVector(new Vector3(0.0f, 0.0f, 1.0f));
			float tZ = tWk.z;		// cosφ

			float tWkF = Mathf.Acos(tZ) * Mathf.Rad2Deg;

			// After setup mGyroA is 1, so the first frame with the card open stores the current
			// angle as the reference.
			if (mGyroA > 0.1f)		// 光っているときは止まるまで処理しない
			{
				mGyroA = 0.0f;
				mGyroR = tWkF;
			}
			else if (mGyro)	// キラキラ表示中
			{
				// The flash alpha falls by 3 per second from 0 and ends after about a third of a
				// second, once it passes -1. The reference follows the device meanwhile, so the
				// next flash needs another 15-degree turn.
				if ((mGyroA -= 3.0f * TimeManager.DeltaTime) < -1.0f)
				{
					mGyroA = 0.0f;
					mGyro = false;
				}

				mGyroR = tWkF;
			}
			else if (Mathf.Abs(mGyroR - tWkF) > 15.0f)
			{
				// More than 15 degrees away from the reference starts a flash.
				mGyro = true;
			}
		}
		else
		{
			// Outside mode 1 the reference is 0 degrees and alpha is -1, so if the card is opened
			// again without a setup, the first check compares against 0.
			mGyro = false;
			mGyroR = 0.0f;
			mGyroA = -1.0f;
		}

		tKira |= mGyro;

		if (mKira != tKira)		// キラキラ状態が変わった
		{
			mKira = tKira;

			if (mCard != null)
			{
				// The textures are bound again when the glitter state changes; the light map and
				// the frame mask are bound only while the card glitters.
				object tKmn = string.IsNullOrEmpty(mCardKmn) ? null : AssetUtil.GetAssetBundle(mCardKmn);
				object tMk = string.IsNullOrEmpty(mCardMk) ? null : AssetUtil.GetAssetBundle(mCardMk);
				object tKmnM = string.IsNullOrEmpty(mCardKmnM) ? null : AssetUtil.GetAssetBundle(mCardKmnM);
				object tMkM = string.IsNullOrEmpty(mCardMkM) ? null : AssetUtil.GetAssetBundle(mCardMkM);
				object tRef = (string.IsNullOrEmpty(mRefNam) || (!tKira)) ? null : AssetUtil.GetAssetBundle(mRefNam);

				CharUtil.setTexM(mCard, tKmn, tMk, tKmnM, tMkM, tRef);

				if (mFrame != null)
				{
					tMk = string.IsNullOrEmpty(mFrameNam) ? null : AssetUtil.GetAssetBundle(mFrameNam);
					tMkM = (string.IsNullOrEmpty(mFrameMsk) || (!tKira)) ? null : AssetUtil.GetAssetBundle(mFrameMsk);

					CharUtil.setTex(mFrame, tMk, tMkM, tRef);
				}
			}
		}

		// The glitter strength follows the alpha of the shared CmnWindow Kira label, or the flash
		// alpha during a tilt flash, and is 0 when the card does not glitter.
		UILabel tKiraLbl = tKira ? CmnWindow.GetInstance().Kira : null;
		float tA = (tKiraLbl == null) ? 0.0f : mGyro ? mGyroA : tKiraLbl.color.a;

		setKira(mCard, tA);
		setKira(mFrame, tA);
	}

	void OnDestroy()
	{
		// Assigning null runs setup, so this card's bundles are unloaded before the references are
		// dropped.
		info = null;

		mCard = mFrame = null;
		mOption = null;
	}
}
