/*
 * Builds and drives the accessory power-up windows of the present scene. It fills item-info labels
 * and looks up per-character face, line, band name and voice entries from mMikoCraftFaceData.
 * updatePowerup runs each frame and opens or closes the top, selection, result, confirm,
 * star-select and item-info panels by comparing mMode with each panel's activeSelf and
 * playAutomatically flags. Opening the selection panel picks a star rarity, then calls
 * makePwrupInfo to rebuild the owned-accessory list and makePwrupOk to grey out entries and enable
 * the OK button from mPwrupTyp and the chosen ids in mPwrupItem. The result panel starts a 3D
 * effect through SceneAuth and tears it down when playback ends, is skipped or the mode changes.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;

/** ミコさんプレゼント演出の画面クラス */
public partial class SceneMikoPresent : AbstractScene {
	/* ************************************************************ */
	/* アイテム情報ウィンドウの制御系                               */
	/* ************************************************************ */
	/** アイテム情報作成
	 * @param Transform obj 作成エリアのオブジェクトツリー */
	private void makeItemInfo(Transform obj, ItemAccessory im) {
		// When im is null both labels are set to null, so the window can be shown empty.
		ProjectUtil.GetComponentFromObj<UILabel>(obj, "txt_itemname").text = (im == null) ? null : im.GetItemName();
		ProjectUtil.GetComponentFromObj<UILabel>(obj, "txt_ability").text = (im == null) ? null : im.ability.actionText;

		// ct numbers the status labels txt_statusup01, txt_statusup02 and so on. Each positive
		// bonus fills the current label and moves on to the next, so bonuses pack from slot 01
		// with no gaps. Example: hp 0, physicsAttack 12 and avoidRate 0.05 give slot 01 "物理攻撃+12"
		// and slot 02 "回避+5%", and the loop at the end clears the rest.
		int ct = 1;
		UILabel txt_status = ProjectUtil.GetComponentFromObj<UILabel>(obj, "txt_statusup0" + ct);

		if (im != null) {
			// Each check also needs txt_status to be non-null, so once the named slots run out,
			// any further bonuses are not shown.
			if (txt_status != null && im.addCharParam.hp > 0) {
				txt_status.text = "ＨＰ+" + im.addCharParam.hp;
				txt_status = ProjectUtil.GetComponentFromObj<UILabel>(obj, "txt_statusup0" + (++ct));
			}
			if (txt_status != null && im.addCharParam.physicsAttack > 0) {
				txt_status.text = "物理攻撃+" + im.addCharParam.physicsAttack.ToString("0");
				txt_status = ProjectUtil.GetComponentFromObj<UILabel>(obj, "txt_statusup0" + (++ct));
			}
			if (txt_status != null && im.addCharParam.magicAttack > 0) {
				txt_status.text = "魔法攻撃+" + im.addCharParam.magicAttack.ToString("0");
				txt_status = ProjectUtil.GetComponentFromObj<UILabel>(obj, "txt_statusup0" + (++ct));
			}
			if (txt_status != null && im.addCharParam.physicsDefence > 0) {
				txt_status.text = "物理防御+" + im.addCharParam.physicsDefence.ToString("0");
				txt_status = ProjectUtil.GetComponentFromObj<UILabel>(obj, "txt_statusup0" + (++ct));
			}
			if (txt_status != null && im.addCharParam.magicDefence > 0) {
				txt_status.text = "魔法防御+" + im.addCharParam.magicDefence.ToString("0");
				txt_status = ProjectUtil.GetComponentFromObj<UILabel>(obj, "txt_statusup0" + (++ct));
			}
			if (txt_status != null && im.addCharParam.physicsReduceRate > 0) {
				// Rates are fractions shown with the "0%" format, which multiplies by 100, so 0.15
				// shows as 15%.
				txt_status.text = "物防貫通+" + im.addCharParam.physicsReduceRate.ToString("0%");
				txt_status = ProjectUtil.GetComponentFromObj<UILabel>(obj, "txt_statusup0" + (++ct));
			}
			if (txt_status != null && im.addCharParam.magicReduceRate > 0) {
				txt_status.text = "魔防貫通+" + im.addCharParam.magicReduceRate.ToString("0%");
				txt_status = ProjectUtil.GetComponentFromObj<UILabel>(obj, "txt_statusup0" + (++ct));
			}
			if (txt_status != null && im.addCharParam.avoidRate > 0) {
				txt_status.text = "回避+" + im.addCharParam.avoidRate.ToString("0%");
				txt_status = ProjectUtil.GetComponentFromObj<UILabel>(obj, "txt_statusup0" + (++ct));
			}
		}

		// Clears every slot after the last filled one, up to the first missing label name, so text
		// from a previously shown item does not remain. With im null this clears every slot from
		// 01 on.
		while (txt_status != null) {
			txt_status.text = null;
			txt_status = ProjectUtil.GetComponentFromObj<UILabel>(obj, "txt_statusup0" + (++ct));
		}
	}

	/// <summary>
	/// ミコさん演出の表情リソースキーを取得
	/// </summary>
	/// <param name="charaId">キャラクターID</param>
	/// <param name="face">表情の種類</param>
	/// <param name="starRare">1 ～ 7 = リザルト表示星数</param>
	private CharCardScenario.FACE GetMikoCraftFace(int charaId, FACE face, int starRare) {
		// NORMAL is returned when there is no face data, no entry matches charaId, or a RESULT
		// star is out of range.
		CharCardScenario.FACE faceRsrc = CharCardScenario.FACE.NORMAL;
		if (mMikoCraftFaceData != null) {
			// Linear search in which only the first entry with a matching id is used, because of
			// the break.
			foreach (MikoCraftFaceData.MikoCraftFace data in mMikoCraftFaceData.mikoCraftFace) {
				if (data.id == charaId) {
					if (face == FACE.FINE) {
						faceRsrc = data.fine;
					} else if (face == FACE.RESULT) {
						// starRare is 1-based and is turned into an index into data.result. Star 3
						// reads result[2]. Star 0, or a star above the list size, leaves NORMAL
						// rather than data.normal.
						starRare--;
						if (starRare >= 0 && starRare < data.result.Count) {
							faceRsrc = data.result[starRare].face;
						}
					} else if (face == FACE.CUTIN) {
						faceRsrc = data.cutin;
					} else {
						// Any other FACE value, including NORMAL, maps to data.normal.
						faceRsrc = data.normal;
					}
					break;
				}
			}
		}
		return faceRsrc;
	}

	/// <summary>
	/// ミコさん演出セリフを取得
	/// </summary>
	/// <param name="charaId">キャラクターID</param>
	/// <param name="starRare">1 ～ 7 = セリフ番号</param>
	private string GetMikoCraftSerif(int charaId, int starRare) {
		// Stays null when there is no data, no matching id, or the star is out of range.
		string serif = null;
		if (mMikoCraftFaceData != null) {
			foreach (MikoCraftFaceData.MikoCraftFace data in mMikoCraftFaceData.mikoCraftFace) {
				if (data.id == charaId) {
					// Same 1-based to 0-based conversion as GetMikoCraftFace. Only the local copy
					// of starRare changes.
					starRare--;
					if (starRare >= 0 && starRare < data.result.Count) {
						serif = data.result[starRare].serif;
					}
					break;
				}
			}
		}
		return serif;
	}
	
	/// <summary>
	/// ミコさん演出おび物理名を取得
	/// </summary>
	/// <param name="charaId">キャラクターID</param>
	private string GetMikoCraftObi(int charaId) {
		// Null when the data is not loaded or no entry has this charaId.
		string obi = null;
		if (mMikoCraftFaceData != null) {
			foreach (MikoCraftFaceData.MikoCraftFace data in mMikoCraftFaceData.mikoCraftFace) {
				if (data.id == charaId) {
					obi = data.obi;
					break;
				}
			}
		}
		return obi;
	}

	/// <summary>
	/// ミコさん演出ボイスキューIDを取得
	/// </summary>
	/// <param name="charaId">キャラクターID</param>
	private string GetMikoCraftVoice(int charaId) {
		// Null when the data is not loaded or no entry has this charaId.
		string voice = null;
		if (mMikoCraftFaceData != null) {
			foreach (MikoCraftFaceData.MikoCraftFace data in mMikoCraftFaceData.mikoCraftFace) {
				if (data.id == charaId) {
					voice = data.voice;
					break;
				}
			}
		}
		return voice;
	}
	
	/// <summary>
	/// アクセサリ強化ウィンドウの更新処理
	/// </summary>
	private void updatePowerup() {
		if (mMode == MODE.PWRUPTOP) {
			// playAutomatically acts as the panel's shown flag: it is true after the in animation
			// starts and false once the out animation starts. Opening is retried every frame until
			// the checks below all pass. craftData() is evaluated last, so it only runs once the
			// other checks are true.
			if (mAnmPwrupTop.gameObject.activeSelf == false || mAnmPwrupTop.playAutomatically == false) {
				// 非表示またはトップ表示中ならば表示スタート
				if (mGuiPwrupRslt.activeSelf == false && mGuiCraftRslt.activeSelf == false
					&& mAnmTop.gameObject.activeSelf == false && SceneManager.GetInstance().Fade == false
					&& craftData()) {
					// 結果及びフェード中以外ならば合成データの構築後に表示を開始
					mAnmPwrupTop.gameObject.SetActive(true);
					mAnmPwrupTop.Play("PowerUp_Top_In");
					mAnmPwrupTop.playAutomatically = true;
					mGuiBg.SetActive(false);
					SceneManager.GetInstance().Fade = false;
					// Entering the top panel resets the chosen type, the selection and the result,
					// so the next PWRUP visit starts fresh.
					mPwrupTyp = ItemCraftManager.RFType.INVALID;
					mPwrupItem = new List<int>();	//List.Count = 0 と同じ
					mPwrupRslt = 0;
					SoundManager.Play("srb_se_dialog_disp", false, null, false);
				}
			}
		} else if (mAnmPwrupTop.gameObject.activeSelf == true) {
			// On the first frame outside PWRUPTOP the out animation starts. Later frames wait
			// until isPlaying is false before deactivating the panel.
			if (mAnmPwrupTop.playAutomatically == true) {
				// 表示中ならば非表示スタート
				mAnmPwrupTop.Play("PowerUp_Top_Out");
				mAnmPwrupTop.playAutomatically = false;
				if (mMode != MODE.PWRUP) {
					// 強化選択なら選択クリック時にフェードアウト開始済
					SceneManager.GetInstance().Fade = true;
				}
				SoundManager.Play("srb_se_dialog_close", false, null, false);
			} else if (mAnmPwrupTop.isPlaying == false) {
				// 非表示ならば表示をOFF
				mAnmPwrupTop.gameObject.SetActive(false);
			}
		}

		if (mMode == MODE.PWRUP) {
			if (mAnmPwrup.gameObject.activeSelf == false || mAnmPwrup.playAutomatically == false) {
				// 非表示または選択表示中ならば表示スタート
				if (mGuiPwrupRslt.activeSelf == false
					&& mAnmTop.gameObject.activeSelf == false && SceneManager.GetInstance().Fade == false
					&& craftData()) {
					// 結果及びフェード中以外ならば合成データの構築後に表示を開始
					mAnmPwrup.gameObject.SetActive(true);
					mAnmPwrup.Play("PowerUp_Sel_In");
					mAnmPwrup.playAutomatically = true;
					mGuiBg.SetActive(false);
					SceneManager.GetInstance().Fade = false;
					// These flags reset so the star-select, confirm and item-info windows start
					// closed.
					mChgStar = false;
					mPupConfirm = false;
					mPupItemInfo = null;

					//入手出来るアクセサリの星レアの検索					
					int starRareSave = 0;				//入手した最大値保存
					// Star buttons are found by name (Sel_Star01, Sel_Star02 and so on), and the
					// loop ends at the first missing name. The number of stars therefore equals
					// the number of such buttons.
					for (int starRare = 1; ; starRare++) {
						
						UIButton btn = ProjectUtil.GetComponentFromObj<UIButton>(mWinSelStar.transform, "Sel_Star0" + starRare);
						if (btn == null) {
							break;
						}
						ProjectUtil.findObj(btn.transform, "mark_current").gameObject.SetActive(false);
						
						int num = 0;
						// Counts owned accessory records with num above 0 at this star, which is a
						// count of kinds, not total quantity. num_own shows this count, and the
						// button is disabled when it is 0.
						foreach (ItemData userItem in DataManager.GetUserItemAccessory().Values) {
							if (userItem.num <= 0) {
								// 所持数0
								continue;
							}
							ItemAccessory im = (ItemUtil.GetItemModel(userItem.itemId) as ItemAccessory);
							if (im == null) {
								// 艦隊アクセサリではない
								continue;
							}
							if (im.starRare != starRare) {
								// 指定の星レアアクセサリではない
								continue;
							}
							num++;
						}
						
						// 該当の星レアアイテムを持っているかとその個数の表示
						btn.isEnabled = (num > 0);
						ProjectUtil.GetComponentFromObj<UILabel>(btn.transform, "num_own").text = num.ToString();
						// The lowest owned star is picked, unless the currently shown mPupStarRare
						// is owned, in which case that star wins. Example: if stars 2 and 4 are
						// owned, mPupStarRare 4 stays 4, while mPupStarRare 3 becomes 2.
						if (num > 0) {
							// 初回の所有が確認された星
							if (starRareSave < 1 || starRare == mPupStarRare) {
								// 表示している星と一致した場合は無条件に更新
								starRareSave = starRare;
							}
						}
					}
					
					// The star-change button is enabled only when at least one star has owned
					// accessories.
					mBtnChgStar.isEnabled = (starRareSave > 0);
					// When nothing is owned, mPupStarRare keeps its previous value, raised to at
					// least 1.
					if (starRareSave > 0) {
						mPupStarRare = starRareSave;
					} else if (mPupStarRare < 1) {
						// ここに入ることは有り得ないが念のため
						mPupStarRare = 1;
					}

					string title = string.Empty;
					string info = string.Empty;
					// For INVALID or any other type, the title and info stay empty.
					if (mPwrupTyp == ItemCraftManager.RFType.SAME) {
						title = "同じアクセサリを合成";
						info = "同じアクセサリが6つ必要です";
					} else if (mPwrupTyp == ItemCraftManager.RFType.DIFFERENT) {
						title = "異なるアクセサリを合成";
						info = "アクセサリが6つ必要です";
					} else if (mPwrupTyp == ItemCraftManager.RFType.SP_ITEM) {
						title = "アイテムで強化";
						info = "アップスターとアクセサリが必要です";
					}
					ProjectUtil.GetComponentFromObj<UILabel>(mAnmPwrup.transform, "txt_title").text = title;
					ProjectUtil.GetComponentFromObj<UILabel>(mAnmPwrup.transform, "txt_info").text = info;
					
					// The selection is cleared before rebuilding. makePwrupInfo must run before
					// makePwrupOk, because makePwrupOk walks the entries it creates under
					// mScrPwrup.
					mPwrupItem = new List<int>();	//List.Count = 0 と同じ
					mPwrupRslt = 0;
					makePwrupInfo();
					makePwrupOk();
					SoundManager.Play("srb_se_dialog_disp", false, null, false);
				}
			}
			// Runs every frame in PWRUP, so the star-select window cannot open while no star can
			// be chosen.
			if (mBtnChgStar.isEnabled == false) {
				mChgStar = false;
			}
		} else if (mAnmPwrup.gameObject.activeSelf == true) {
			if (mAnmPwrup.playAutomatically == true) {
				// 表示中ならば非表示スタート
				mAnmPwrup.Play("PowerUp_Sel_Out");
				mAnmPwrup.playAutomatically = false;
				if (mMode != MODE.PWRUPTOP) {
					// 強化トップならトップボタンクリック時にフェードアウト開始済
					SceneManager.GetInstance().Fade = true;
				}
				// Clearing these flags means the next opening of PWRUP starts with all sub-windows
				// closed.
				mChgStar = false;
				mPupConfirm = false;
				mPupItemInfo = null;
				SoundManager.Play("srb_se_dialog_close", false, null, false);
			} else if (mAnmPwrup.isPlaying == false) {
				// 非表示ならば表示をOFF
				mAnmPwrup.gameObject.SetActive(false);
			}
		}

		// mAuth3D above 0 means the 3D effect has been started. The result panel is shown only
		// after SceneAuth.isLoad() reports false.
		if (mMode == MODE.PWRUPRSLT) {
			if (mGuiPwrupRslt.activeSelf == false) {
				// 非表示ならば表示スタート
				if (mAuth3D > 0) {
					// 演出3Dデータを表示している時は表示に移らない
					if (SceneAuth.isLoad() == false) {
						mGuiPwrupRslt.SetActive(true);
						mGuiBg.SetActive(false);
						SceneManager.GetInstance().Fade = false;
						makePwrupRslt();
						mAuthSkip = false;
					}
				} else if (craftData() && mAnmPwrup.gameObject.activeSelf == false && mAnmTop.gameObject.activeSelf == false
					&& SceneManager.GetInstance().Fade == false) {
					// 演出3D表示データが無くデータ確認とアニメが非表示ならば３Dデータの読み込みを開始
					AuthCharaData[] playdata = new AuthCharaData[] { new AuthCharaData("CharBattle/Char/ch_9997_a", 1, "A") };
					AuthData authData = new AuthData("AT@AT_OT_CRF_UP_0001_", playdata, null, null);
					SceneAuth.play(authData, true, (int)mCamCraft.depth);
					mAuth3D = 1;
					mAuthSkip = false;
				}
			} else {
				// 表示中の処理
				if (mAnmPwrupRslt.playLoop == false) {
					// リザルト終了をループしていないならば
					if (mAuth3D > 0) {
						// 演出3Dが表示中ならば終了を監視
						if (AuthManager.IsPlaying() == false || mAuthSkip == true) {
							// The 3D effect is torn down when it finishes or a skip is requested.
							// On a skip, the result animation jumps ahead to at least 3.0 seconds.
							SceneAuth.stop();
							SceneAuth.destory();
							mAuth3D = 0;
							if (mAuthSkip == true && mAnmPwrupRslt.playTime < 3.0f) {
								mAnmPwrupRslt.playTime = 3.0f;
							}
						}
					}
					// Once playTime reaches 4.0, the loop start is set to 4.0 and looping is
					// turned on. Raising playInTime to 4.0 also stops this from firing again.
					if (mAnmPwrupRslt.playInTime < 2.0f && mAnmPwrupRslt.playTime >= 4.0f) {
						// 終了ウィンドウが写りきって再生が終了していたらループさせる
						mAnmPwrupRslt.playInTime = 4.0f;
						mAnmPwrupRslt.playLoop = true;
					}
				}	else {
					// リザルト終了がループしているならば
					if (mAuth3D > 0) {
						// 演出3Dが表示中ならば終了を監視
						if (AuthManager.IsPlaying() == false) {
							// While looping, a skip is not checked, and the effect is removed only
							// when it ends by itself.
							SceneAuth.stop();
							SceneAuth.destory();
							mAuth3D = 0;
						}
					}
				}
			}
		} else {
			// Leaving result mode takes two stages. The first frame stops the loop and starts a
			// fade. Once the fade has finished, the panel is hidden, its animation times are reset
			// to 0 and every child of mGuiPwrupRsltBase is deactivated.
			if (mGuiPwrupRslt.activeSelf == true) {
				// 対称が終了表示中ならば
				if (mAnmPwrupRslt.playLoop == true) {
					// リザルト終了をループしているならば
					mAnmPwrupRslt.playLoop = false;
					SceneManager.GetInstance().Fade = true;
				} else {
					// 表示中の処理
					if (SceneManager.GetInstance().Fade == false) {
						mGuiPwrupRslt.SetActive(false);
						mAnmPwrupRslt.sourceClip = null;
						mAnmPwrupRslt.playOutTime = mAnmPwrupRslt.playInTime = mAnmPwrupRslt.playTime = 0.0f;
						foreach (Transform anm in mGuiPwrupRsltBase) {
							anm.gameObject.SetActive(false);
						}
						mGuiPwrupRsltBase.gameObject.SetActive(false);
					}
				}
				// Any running 3D effect is stopped at once on leaving result mode, whichever stage
				// the panel is in.
				if (mAuth3D > 0) {
					// 演出3Dが表示中ならば停止
					SceneAuth.stop();
					SceneAuth.destory();
					mAuth3D = 0;
				}
			}
		}

		if (mMode == MODE.PWRUP && mPupConfirm == true) {
			// 確認ウィンドウ表示中ならば
			if (mWinPwrupConFirm.gameObject.activeSelf == false || mWinPwrupConFirm.playAutomatically == false) {
				// 非表示または選択表示中ならば表示スタート
				mWinPwrupConFirm.gameObject.SetActive(true);
				mWinPwrupConFirm.Play("cmn_window_open_black");
				mWinPwrupConFirm.playAutomatically = true;
				// The confirm window's contents are built only when it opens, not on every frame.
				makePwrupConfirm();
				SoundManager.Play("srb_se_dialog_disp", false, null, false);
			}
		} else {
			// 非表示ならば
			if (mWinPwrupConFirm.gameObject.activeSelf == true) {
				// 表示中ならば
				if (mWinPwrupConFirm.playAutomatically == true) {
					// 表示中ならば非表示スタート
					mWinPwrupConFirm.Play("cmn_window_close_black");
					mWinPwrupConFirm.playAutomatically = false;
					SoundManager.Play("srb_se_dialog_close", false, null, false);
				} else if (mWinPwrupConFirm.isPlaying == false) {
					// 非表示ならば表示をOFF
					mWinPwrupConFirm.gameObject.SetActive(false);
				}
			}
		}

		if (mMode == MODE.PWRUP && mChgStar == true) {
			// 星レア選択中ならば
			if (mWinSelStar.gameObject.activeSelf == false || mWinSelStar.playAutomatically == false) {
				// 非表示または選択表示中ならば表示スタート
				mWinSelStar.gameObject.SetActive(true);
				mWinSelStar.Play("cmn_window_open_black");
				mWinSelStar.playAutomatically = true;
				SoundManager.Play("srb_se_dialog_disp", false, null, false);
			} else {
				// 選択表示中の処理
				for (int starRare = 1; ; starRare++) {
					Transform btnStar = ProjectUtil.findObj(mWinSelStar.transform, "Sel_Star0" + starRare);
					if (btnStar == null) {
						break;
					}
					ProjectUtil.findObj(btnStar, "mark_current").gameObject.SetActive(starRare == mPupStarRare);
				}
			}
		} else {
			// 非表示ならば
			if (mWinSelStar.gameObject.activeSelf == true) {
				// 表示中ならば
				if (mWinSelStar.playAutomatically == true) {
					// 表示中ならば非表示スタート
					mWinSelStar.Play("cmn_window_close_black");
					mWinSelStar.playAutomatically = false;
					// Closing star select clears the selection and rebuilds the list and OK state
					// for whatever star is now in mPupStarRare.
					mPwrupItem = new List<int>();	//List.Count = 0 と同じ
					mPwrupRslt = 0;
					makePwrupInfo();
					makePwrupOk();
					SoundManager.Play("srb_se_dialog_close", false, null, false);
				} else if (mWinSelStar.isPlaying == false) {
					// 非表示ならば表示をOFF
					mWinSelStar.gameObject.SetActive(false);
				}
			}
		}

		if (mMode == MODE.PWRUP && mPupItemInfo != null) {
			// アイテム情報表示中ならば
			if (mGuiPwrupItem.activeSelf == false) {
				// 非表示ならば
				mGuiPwrupItem.SetActive(true);
				// makePwrupInfo renamed each entry to its item id, so parsing the name recovers
				// the id. The stack count is copied from the entry, where makePwrupOk wrote the
				// remaining count after selection.
				ItemAccessory im = (ItemUtil.GetItemModel(int.Parse(mPupItemInfo.name)) as ItemAccessory);
				Transform item = ProjectUtil.findObj(mGuiPwrupItem.transform, "ItemInfoWindow");
				makeItemInfo(item, im);
				ItemIcon.setItemIcon(ProjectUtil.findObj(item, "ItemIcon"), im);
				ProjectUtil.GetComponentFromObj<UILabel>(item, "num_stack").text = ProjectUtil.GetComponentFromObj<UILabel>(mPupItemInfo, "num_stack").text;
				SoundManager.Play("srb_se_dialog_disp", false, null, false);
			}
		} else {
			if (mGuiPwrupItem.activeSelf == true) {
				mGuiPwrupItem.SetActive(false);
				SoundManager.Play("srb_se_dialog_close", false, null, false);
			}
		}
	}

	/// <summary>
	/// アクセサリ強化ウィンドウのアクセサリを並び替え
	/// </summary>
	private int sortItemAcs(ItemData a, ItemData b) {
		// Both ids are read as accessories. Entries are ordered by sortIndex, with ties broken by
		// ascending itemId, so the order is fully determined.
		ItemAccessory amA = ItemUtil.GetItemModel(a.itemId) as ItemAccessory;
		ItemAccessory amB = ItemUtil.GetItemModel(b.itemId) as ItemAccessory;
		int sortValue = amA.sortIndex.CompareTo(amB.sortIndex);
		if (sortValue == 0) {
			sortValue = a.itemId.CompareTo(b.itemId);
		}
		return (sortValue);
	}

	/// <summary>
	/// アクセサリ強化ウィンドウの表示情報を作成
	/// </summary>
	private void makePwrupInfo() {
		ProjectUtil.GetComponentFromObj<UILabel>(mAnmPwrup.transform, "num_star").text = mPupStarRare.ToString();
		// Icon_many is shown for every type except SP_ITEM, and Icon_itemuse only for SP_ITEM.
		ProjectUtil.findObj(mAnmPwrup.transform, "Icon_many").gameObject.SetActive(mPwrupTyp != ItemCraftManager.RFType.SP_ITEM);
		ProjectUtil.findObj(mAnmPwrup.transform, "Icon_itemuse").gameObject.SetActive(mPwrupTyp == ItemCraftManager.RFType.SP_ITEM);
		
		// Children are collected first and destroyed afterwards, so the transform's child list is
		// not changed while it is being enumerated.
		List<Transform> clearlist = new List<Transform>();
		foreach(Transform serchData in mScrPwrup.transform) {
			clearlist.Add(serchData);
		}
		foreach(Transform clearData in clearlist) {
			ProjectUtil.destroyObj(clearData.gameObject);
		}
		int bar_pnl_cnt = 0;
		int item_btn_cnt = 0;
		Transform bar_item = null;
		bool noItem = true;

		//ソートのし直し
		List<ItemData> loopItemData = new List<ItemData>(DataManager.GetUserItemAccessory().Values);
		loopItemData.Sort(sortItemAcs);

		// 手持ちのアイテムリストを星レア度が強化対象と同じなら追加
		foreach (ItemData userItem in loopItemData) {
			if (userItem.num <= 0) {
				// 所持数0
				continue;
			}
			ItemAccessory im = (ItemUtil.GetItemModel(userItem.itemId) as ItemAccessory);
			if (im == null) {
				// 艦隊アクセサリではない
				continue;
			}
			if (im.starRare != mPupStarRare) {
				// 指定の星レアアクセサリではない
				continue;
			}

			// 手持ちを表示するためのオブジェクト生成＆設定
			Transform itembase = (bar_item == null) ? null : ProjectUtil.findObj(bar_item, "ItemIconStack0" + (++item_btn_cnt));
			if (itembase == null) {
				bar_item = (GameObject.Instantiate(mBarPwrup) as GameObject).transform;
				bar_item.SetParent(mScrPwrup.transform, false);
				// 表示順を管理するための接頭辞を付ける
				bar_item.name = (++bar_pnl_cnt).ToString("D3") + "_" + bar_item.name;
				item_btn_cnt = 1;
				itembase = ProjectUtil.findObj(bar_item, "ItemIconStack0" + item_btn_cnt);
			}
			itembase.gameObject.SetActive(true);
			// 選択出来るアイテムIDを保持する
			itembase.name = im.GetItemId().ToString();
			// 手持ちの個数表示を更新
			ProjectUtil.GetComponentFromObj<UILabel>(itembase, "num_stack").text = userItem.num.ToString();
			// 手持ちにアイテム画像を更新
			Transform icon = ProjectUtil.findObj(itembase, "ItemIcon");

			ItemIcon.setItemIcon(icon, im);

			// この手持ちがクリックされた時のクリック通知を登録
			NGUIOnClick touchItem = icon.gameObject.AddComponent<NGUIOnClick>();
			touchItem.add(ClickPwrupItem);
			touchItem.addLong(ClickPwrupItemInfo);
			// 所持アイテムがあるので未所持表示はしない
			noItem = false;
		}
		// Hides the unused slots of the last row and names them "0" so their names still parse as
		// ids. When no item matched, bar_item is null and nothing runs here.
		while (bar_item != null) {
			Transform itembase = ProjectUtil.findObj(bar_item, "ItemIconStack0" + (++item_btn_cnt));
			if (itembase == null) {
				// 一つのバーの全てのボタンを非表示にした
				bar_item = null;
			} else {
				// 余分に作成した配置を非表示
				itembase.gameObject.SetActive(false);
				itembase.name = "0";
			}
		}

		// 並び順の更新
		mScrPwrup.Reset();

		// The caution is shown when no owned accessory has the chosen star.
		mGuiPwrupCaution.SetActive(noItem);
	}

	/// <summary>
	/// アクセサリ強化ウィンドウの実行可否表示を作成
	/// </summary>
	private void makePwrupOk() {
		// 強化可否を色分けと色保管
		foreach (Transform line in mScrPwrup.transform) {
			foreach (Transform itembase in line) {
				if (itembase.gameObject.activeSelf == false) {
					continue;
				}
				// The entry name holds the item id, and ownNum becomes the count left after the
				// current selection.
				int itemId = int.Parse(itembase.name);
				ItemData userItem = null;
				int ownNum = 0;
				bool can = false;
				if (DataManager.GetUserItemAccessory().TryGetValue(itemId, out userItem)) {
					ownNum = userItem.num;
				}
				// For SAME, six copies are reserved from the chosen base, and an entry stays
				// selectable while at least six remain. Example: owning 13 with this base selected
				// leaves 7, which is enabled, while owning 10 leaves 4, which is greyed.
				if (mPwrupTyp == ItemCraftManager.RFType.SAME) {
					if (mPwrupItem.Count > 0 && itemId == mPwrupItem[0]) {
						ownNum -= 6;
					}
					if (ownNum >= 6) {
						can = true;
					}
				} else if (mPwrupTyp == ItemCraftManager.RFType.DIFFERENT) {
					// For DIFFERENT, each occurrence of this id in mPwrupItem uses one copy, and
					// count tallies the positive ids chosen. Example: owning 2 and choosing it
					// twice leaves 0, so the entry greys out. All entries grey once six are
					// chosen.
					int count = 0;
					foreach (int itemid in mPwrupItem) {
						// 選択アイテムと同じID
						if (itemId == itemid) {
							ownNum--;
						}
						// 選んだ個数
						if (itemid > 0) {
							count++;
						}
					}
					if (ownNum > 0 && count < 6) {
						can = true;
					}
				} else if (mPwrupTyp == ItemCraftManager.RFType.SP_ITEM) {
					// For SP_ITEM, one copy of the chosen accessory is reserved.
					if (mPwrupItem.Count > 0 && itemId == mPwrupItem[0]) {
						ownNum--;
					}
					if (ownNum > 0) {
						can = true;
					}
				}
				// Unselectable entries are tinted grey (110,110,110). Under INVALID no entry is
				// selectable.
				Color color = (can == true) ? Color.white : ProjectUtil.GetColorFromInt(110, 110, 110, 255);
				UILabel label = ProjectUtil.GetComponentFromObj<UILabel>(itembase, "num_stack");
				label.text = ownNum.ToString();
				label.effectColor = color;
				ProjectUtil.GetComponentFromObj<UISprite>(itembase, "Stack").color = color;
				ProjectUtil.GetComponentFromObj<UISprite>(itembase, "ItemIcon").color = color;
			}
		}

		// 強化ボタンの押下制限に利用する
		bool btnUpdate = false;
		// For SAME, every itembase slot shows the same chosen base. use becomes 6 only when a base
		// that is still owned has a model, so OK is enabled exactly when a base is chosen.
		if (mPwrupTyp == ItemCraftManager.RFType.SAME) {
			Transform anmMany = ProjectUtil.findObj(mAnmPwrup.transform, "Icon_many");
			ItemData baseItem = null;
			if (mPwrupItem.Count <= 0 || !DataManager.GetUserItemAccessory().TryGetValue(mPwrupItem[0], out baseItem)) {
				baseItem = null;
			}
			ItemModel material = (baseItem == null) ? null : (ItemUtil.GetItemModel(baseItem.itemId));
			int have = baseItem == null ? 0 : baseItem.num;
			int use = (material == null) ? 0 : 6;
			for (int ct = 0; ; ct++) {
				Transform imgacc = ProjectUtil.findObj(anmMany, "itembase0" + (ct + 1));
				if (imgacc == null) {
					break;
				}
				ItemIcon.setItemIcon(ProjectUtil.findObj(imgacc, "ItemIcon"), material);
				ProjectUtil.GetComponentFromObj<UILabel>(imgacc, "mark_delete").enabled = false;
			}
			if (use >= 6) {
				btnUpdate = true;
			}
			ProjectUtil.findObj(anmMany, "num_use").gameObject.SetActive(false);
			ProjectUtil.findObj(mAnmPwrup.transform, "txt_caution").gameObject.SetActive(false);
		} else if (mPwrupTyp == ItemCraftManager.RFType.DIFFERENT) {
			Transform anmMany = ProjectUtil.findObj(mAnmPwrup.transform, "Icon_many");
			int have = 0;
			// For DIFFERENT, slot n shows mPwrupItem[n-1], with mark_delete on filled slots. OK
			// needs at least six filled slots.
			for (int ct = 0; ; ct++) {
				Transform imgacc = ProjectUtil.findObj(anmMany, "itembase0" + (ct + 1));
				if (imgacc == null) {
					break;
				}
				ItemModel material = (ct < mPwrupItem.Count) ? (ItemUtil.GetItemModel(mPwrupItem[ct])) : null;
				if (material != null) {
					have++;
				}
				ItemIcon.setItemIcon(ProjectUtil.findObj(imgacc, "ItemIcon"), material);
				ProjectUtil.GetComponentFromObj<UILabel>(imgacc, "mark_delete").enabled = (material != null);
			}
			if (have >= 6) {
				btnUpdate = true;
			}
			ProjectUtil.findObj(anmMany, "num_use").gameObject.SetActive(false);
			ProjectUtil.findObj(mAnmPwrup.transform, "txt_caution").gameObject.SetActive(false);
		} else if (mPwrupTyp == ItemCraftManager.RFType.SP_ITEM) {
			Transform anmItem = ProjectUtil.findObj(mAnmPwrup.transform, "Icon_itemuse");
			ItemData accItem = null;
			if (mPwrupItem.Count <= 0 || !DataManager.GetUserItemAccessory().TryGetValue(mPwrupItem[0], out accItem)) {
				accItem = null;
			}
			ItemModel material = (accItem == null) ? null : (ItemUtil.GetItemModel(accItem.itemId));
			if (material != null) {
				btnUpdate = true;
			}
			ItemIcon.setItemIcon(ProjectUtil.findObj(anmItem, "ItemIcon"), material);
			material = ItemUtil.GetItemModel(ItemCraftManager.REINFORCE_ITEM_ID);
			ItemIcon.setItemIcon(ProjectUtil.findObj(anmItem, "ItemIcon_upstar"), material);
			IList<int> needs = mCraftData.GetReinforceNeedItemNum();
			// needs is indexed by star minus 1, so star 3 reads needs[2]. A star outside the list
			// gives need 0.
			int need = (mPupStarRare > 0 && mPupStarRare <= needs.Count) ? needs[mPupStarRare-1] : 0;
			accItem = DataManager.GetUserItem(ItemCraftManager.REINFORCE_ITEM_ID);
			int have = (accItem == null) ? 0 : accItem.num;
			// Uses colour tags so the owned count turns red when it is short. Example: have 2 and
			// need 5 gives "[FF0000FF]2[FFFFFFFF]/5".
			ProjectUtil.GetComponentFromObj<UILabel>(anmItem, "num_use").text = (have < need ? "[FF0000FF]":"[FFFFFFFF]") + have + "[FFFFFFFF]/" + need;
			// A shortage of the reinforce item disables OK even with an accessory chosen, and the
			// caution text is shown.
			if (have < need) { btnUpdate = false; }
			ProjectUtil.findObj(mAnmPwrup.transform, "txt_caution").gameObject.SetActive((have < need));
		}

		// 強化ボタンの押下制限の反映
		ProjectUtil.GetComponentFromObj<UIButton>(mAnmPwrup.transform, "btn_ok").isEnabled = btnUpdate;
	}
}
