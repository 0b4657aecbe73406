using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

public partial class SceneHeroSpirit : AbstractScene {
	private iconInfo makeIconInfo(Transform parent) {
		iconInfo iInfo = new iconInfo();

		// アイコンを作って配下付け替え
		iInfo.obj	= GameObject.Instantiate(mIcon).transform;
		iInfo.obj.name	= "0000";
		iInfo.obj.gameObject.SetActive(false);
		iInfo.card	= ProjectUtil.GetComponentFromObj<CharCardIcon>(iInfo.obj, "Card");
		iInfo.card.info	= null;
		ProjectUtil.OffsetDepth(iInfo.obj, parent.GetComponent<UISprite>().depth);
		ProjectUtil.findObj(parent, "touch").gameObject.SetActive(false);
		iInfo.obj.SetParent(ProjectUtil.findObj(parent, "icon_front"), false);

		// ダミーパネルを指定したオブジェクト配下に付け替える処理を追加
		parent.gameObject.AddComponent<NGUIDepth>().Initialize();

		return iInfo;
	}

	#region 初期化、終了
	// ----------------------------------------
	// 表示テキストのデフォルト値設定
	private void initDisp() {
		//--------------------
		// 自分自身
		//--------------------
		mScnDeck.SetActive(false);				// チーム
		mScnDeckStat.SetActive(false);			// チーム内容
		mScnDeckStatPvp.SetActive(false);		// チーム内容
		mScnDeckMiko.SetActive(false);			// チーム内容
		mScnTop.gameObject.SetActive(false);	// 数値マスクパネル
#if true	// Gree対応_武器強化不具合対応
		mScnTop.autoPlay	= false;
		mScnTop.playOutTime	= mScnTop.playInTime	= mScnTop.playTime	= 0f;
#endif	// Gree対応_武器強化不具合対応
		mScnAll.SetActive(false);				// 選択
		mScnMiko.SetActive(false);				// 選択
		mScnParty.SetActive(false);				// メイン
		mScnPvp.SetActive(false);				// メイン
		mScnSort.SetActive(false);				// ソート
		mScnFilterAcce.SetActive(false);		// フィルタ
		mScnFilterOpt.SetActive(false);			// フィルタ
		mScnFilterNorm.SetActive(false);		// フィルタ
		mScnFilterNormMore.SetActive(false);	// フィルタ
		mScnPvpSort.SetActive(false);			// ソート
		mScnPvpFilter.SetActive(false);			// フィルタ
		mScnPvpSale.SetActive(false);			// 売却
		mScnPvpLvup.SetActive(false);			// 合成
		mScnPvpPwrup.SetActive(false);			// 限界突破
		mScnPvpInfo.SetActive(false);			// 情報
		mScnPvpInfoSoul.SetActive(false);		// 情報（魂）
		mScnPwrupPvp.SetActive(false);			// 強化
		mScnPwrupPvpCardSel.SetActive(false);	// 強化
		mScnPwrupPvpCard.SetActive(false);		// 強化
		mScnPwrupPvpLvup.SetActive(false);		// 強化
		mScnPwrupPvpPwrup.SetActive(false);		// 強化
		mScnPwrupPvpTake.SetActive(false);		// 強化
		mScnResultPvp.SetActive(false);			// 強化結果
		mScnResultPvpInfo.SetActive(false);		// 強化結果情報
		mAnmResultPvpLvup.gameObject.SetActive(false);	// 強化結果合成
		mAnmResultPvpTake.gameObject.SetActive(false);	// 強化結果書写
		mAnmResultPvpPwrup.gameObject.SetActive(false);	// 強化結果限界突破
		mScnPosition.SetActive(false);			// 配置
		mDrgPositionSingle.SetActive(false);	// 配置
		mDrgPositionMulti.SetActive(false);		// 配置
		mScnAuto.SetActive(false);			// おまかせ
		mLeaderChange.SetActive(false);		// リーダー変更
		mWinAcceRmv.gameObject.SetActive(false);	// 装備解除全解除
		mWinAcceRmv.playAutomatically				= false;
		mWinNameChg.gameObject.SetActive(false);	// 名前変更
		mWinNameChg.playAutomatically				= false;
		mWinBossInfo.gameObject.SetActive(false);	// ボス情報
		mWinBossInfo.playAutomatically				= false;
		mWinSalePvp.gameObject.SetActive(false);	// 返還
		mWinSalePvp.playAutomatically				= false;
		mWinPwrupPvp.gameObject.SetActive(false);	// 枠強化
		mWinPwrupPvp.playAutomatically				= false;
		mWinLvupPvp.gameObject.SetActive(false);	// 合成
		mWinLvupPvp.playAutomatically				= false;
		mWinChoicePvp.gameObject.SetActive(false);	// UI_POPUP_011選択
		mWinChoicePvp.playAutomatically				= false;
		mWinTakePvp.gameObject.SetActive(false);	// 書写
		mWinTakePvp.playAutomatically				= false;
		mScnPvpStrat.SetActive(false);				// 対策
		mWinPvpStratHero.gameObject.SetActive(false);	// 対策
		mWinPvpStratHero.playAutomatically			= false;
		mWinPvpStratCond.gameObject.SetActive(false);	// 対策
		mWinPvpStratCond.playAutomatically			= false;

		// チーム名確定
		checkTopMember();
	}

	// ----------------------------------------
	// カードイメージクリア
	private void clrCardImg() {
		// Top
		mTexTopHero.id	= 0;
		mTexTopPvp.id	= 0;

		// Miko
		mTexDeckMiko.info	= null;

		// pickup
		foreach(memberInfo pInfo in mMemberInfo) {
			if(pInfo.card != null) {
				pInfo.card.info = null;
			}
		}

		// おすすめ
		foreach(recommendInfo rInfo in mRecommendList) {
			if(rInfo.card != null) {
				rInfo.card.info = null;
			}
		}

		// リーダー切り替え
		foreach(leaderInfo lInfo in mLeaderList) {
			if(lInfo.card != null) {
				lInfo.card.info = null;
			}
		}

		// すべて
		foreach(heroInfo hInfo in mHeroList.Values) {
			if(hInfo.card != null) {
				hInfo.card.info = null;
			}
			if(hInfo.data != null && DataManager.CheckProtagonistId(hInfo.data.userData.charaId)) {
				hInfo.user		= null;
			}
		}
		foreach(mikoInfo Info in mMikoList.Values) {
			if(Info.card != null) {
				Info.card.info = null;
			}
		}

		// PVP
		foreach(pvpInfo pInfo in mPvpList.Values) {
			if(pInfo.card != null) {
				pInfo.card.info = null;
			}
		}

		// 配置
		for(int i = 0;i < 5;i++) {
			iconInfo iInfo	= mDrgIconSingle[i];
			if(iInfo != null && iInfo.card != null) {
				iInfo.card.info	= null;
			}
		}
		for(int i = 0;i < 2;i++) {
			iconInfo iInfo	= mDrgIconMulti[i];
			if(iInfo != null && iInfo.card != null) {
				iInfo.card.info	= null;
			}
		}
		for(int i = 0;i < 2;i++) {
			ProjectUtil.GetComponentFromObj<CharCardIcon>(mDrgPositionMulti, "Card_position_miko0" + (i + 1).ToString()).miko	= null;
		}

		// ボス情報
		CharUtil.setTex(mTexBossInfo, null, null, null);
		List<string>	keys	= new List<string>(mImgBossInfo.Keys);
		mImgBossInfo	= new Dictionary<string, object>();
		foreach(string key in keys) {
			AssetUtil.UnloadAssetBundle(key, GetType(), true);
		}

		// 対策
		mScnPwrupPvpCardRich.info	= null;	// 強化画面	強化対象
		mTexPvpStratHiro.info		= null;	// 対策画面	ヒーロー
		mTexPvpStratMiko.info		= null;	// 対策画面	巫女
		foreach(CharCardIcon info in mTexPvpStratHiroLst) {
			info.info	= null;				// 対策画面	ヒーローリスト
		}
		mScnResultPvpTakeIcon.info	= null;	// 強化結果	書写 情報
		mWinTakePvpIconBf.info		= null;	// 書写	強化前
		mWinTakePvpIconAf.info		= null;	// 書写	強化後
	}

	private	bool	checkTopMember() {
		bool	flag	= false;

		UserDeck	deck	= mDeckSingle[DataManager.CurrentDeck];
		if(mTopMember == null) {
			// 一度も格納されていない
			mTopDeck	= DataManager.CurrentDeck;
			mTopLeader	= deck.leaderIndex;
			mTopMember	= new List<int>(deck.charaId);
		}
		else {
			if(mTopDeck == DataManager.CurrentDeck && mTopLeader == deck.leaderIndex) {
				// 一致を確認
				for(int i = 0;i < mTopMember.Count;i++) {
					if(mTopMember[i] != deck.charaId[i]) {
						flag	= true;
						break;
					}
				}
			}
			else {
				// 不一致
				flag	= true;
			}
			
			// 違っていた
			if(flag) {
				mTopDeck	= DataManager.CurrentDeck;
				mTopLeader	= deck.leaderIndex;
				mTopMember	= new List<int>(deck.charaId);
				DataManager.CurrentIdx	= 0;
			}
		}

		return(flag);
	}
	#endregion

	#region 更新表示
	// ----------------------------------------
	// UI更新
	private void updateDisp(bool inf) {
		// カメラ表示切り替え
		mOptCamera.enabled	= (mPosition || mRecommend != 0 || mChgLeader >= 0 || mAcsRmvConfirm != ACCERMV.NONE || !string.IsNullOrEmpty(mNameChg) || mBossInfo >= 0 || mPvpLvupConfirm > 0 || mPvpTakeConfirm > 0 || mPvpPwrupConfirm > 0 || mPvpSaleConfirm > 0 || mPvpStrat > 0 || mPvpChoice) && !inf;
		mCamera.enabled		= !mOptCamera.enabled && !inf;
		CmnMenu.GetInstance().setBlur(!mCamera.enabled);
		mOptCamera.gameObject.SetActive(!inf);
		bool	blur	= SceneManager.GetInstance().IsLiveScene(typeof(SceneHeroInfo)) || SceneManager.GetInstance().IsLiveScene(typeof(SceneMikoInfo));
		mCamera.gameObject.SetActive(!blur || SceneManager.GetInstance().Fade);

		// おすすめ変更
		if(mMode == MODE.PARTY || mMode == MODE.RELICS || mMode == MODE.PVPPARTY) {
			mSprRecommend.spriteName	= "selcmn_btn_bnormal_long";
			mTxtRecommend.text			= "おまかせ編成";
		}

		// マルチ
		if(mMode == MODE.MULTI) {
			mSprRecommend.spriteName	= "selcmn_btn_ynormal_long";
			mTxtRecommend.text			= "サポートキャラ一覧";
			ProjectUtil.GetComponentFromObj<UISprite>(mScnDeckMulti, "bg_multi").color	= mMultiColor[DataManager.CurrentDeckJob];

			Vector3 pos	= mPosBtnJob.localPosition;
			pos.y		= -125 * DataManager.CurrentDeckJob - 47;
			mPosBtnJob.localPosition	= pos;
		}

		// 名前変更
		if(mMode == MODE.PARTY || mMode == MODE.TOWER || mMode == MODE.MULTI) {
			mSprNameChg.spriteName	= "selcmn_btn_bnormal_square";
			mTxtNameChg.text		= "パーティ名\n変更";
		}
		else if(mMode == MODE.RELICS) {
			mSprNameChg.spriteName	= "selcmn_btn_ynormal_square";
			mTxtNameChg.text		= "ボス\n情報";
		}
		else if(mMode == MODE.PVPPARTY) {
			mSprNameChg.spriteName	= "selcmn_btn_ynormal_square";
			mTxtNameChg.text		= "作戦\n設定";
		}

		// 配置
		mBtnTactical.SetActive(mMode == MODE.PARTY || mMode == MODE.RELICS || mMode == MODE.PVPPARTY);
		mBtnCostInfo.SetActive(mMode == MODE.TOWER);	// 遺跡構造予測（コスト予測）
		mBtnRecommend.gameObject.SetActive(mMode != MODE.TOWER && mMode != MODE.PVPPARTY);

		// TUTORIAL_20151223 UIを動かす
		if(mTutorial == TUTORIAL.NONE) {
			bool	rev			= mMode == MODE.TOWER || mMode == MODE.PVPPARTY;
			Vector3	pos			= mBtnPosition.localPosition;
			pos.y				= rev ? (mMode == MODE.TOWER ? -185 : mPosLeader) : mPosPosition;
			mBtnPosition.localPosition	= pos;
			pos					= mBtnLeader.localPosition;
			pos.y				= rev ? mPosRecommend : mPosLeader;
			mBtnLeader.localPosition	= pos;
			pos					= mBtnNameChg.localPosition;
			pos.y				= rev ? mPosRecommend : mPosLeader;
			mBtnNameChg.localPosition	= pos;
			pos					= mBtnTactical.transform.localPosition;
			pos.y				= mMode != MODE.PVPPARTY ? mPosTactical : (mPosTactical + mPosLeader - mPosPosition);
			mBtnTactical.transform.localPosition	= pos;
		}
		// チーム
		mScnDeck.SetActive(mMode == MODE.PARTY || mMode == MODE.RELICS || mMode == MODE.MULTI || mMode == MODE.TOWER || mMode == MODE.PVPPARTY);
		mScnDeckSingle.SetActive(mMode == MODE.PARTY || mMode == MODE.RELICS || mMode == MODE.TOWER || mMode == MODE.PVPPARTY);
		mScnDeckMulti.SetActive(mMode == MODE.MULTI);
		mBtnDeckSingle.SetActive(mMode == MODE.PARTY || mMode == MODE.TOWER);
		mBtnDeckRelics.SetActive(mMode == MODE.RELICS);
		mBtnDeckMulti.SetActive(mMode == MODE.MULTI);
		mLblPartyName.transform.parent.gameObject.SetActive(mMode == MODE.PARTY || mMode == MODE.MULTI || mMode == MODE.TOWER);
		mScnDeckStat.SetActive(mMode == MODE.PARTY || mMode == MODE.RELICS || mMode == MODE.MULTI || mMode == MODE.TOWER);
		mScnDeckStatPvp.SetActive(mMode == MODE.PVPPARTY);
		mScnDeckMiko.SetActive(mMode == MODE.PVPPARTY);
		if(mTouch != null) {
			mSprDeckMikoTouch.color	= mTouch.color;
		}
		mScnDeckCost.SetActive(mMode == MODE.TOWER);
		mBtnMain.gameObject.SetActive(mMode == MODE.PARTY);
		mBtnMain.isEnabled = (DataManager.MainDeck != DataManager.CurrentDeck);
		for(uint i = 0;i < mTabBtnMain.Length;i++) {
			mTabBtnMain[i].SetActive(mMode == MODE.PARTY && i == DataManager.MainDeck);
		}

		// キャラリスト表示
		mScnAll.SetActive(mMode == MODE.PARTYCHG || mMode == MODE.RELICSCHG || mMode == MODE.MULTICHG || mMode == MODE.GROWTH || mMode == MODE.ACCESSORY || mMode == MODE.LIST || mMode == MODE.GUILD || mMode == MODE.COLCHG || mMode == MODE.TOWERCHG || mMode == MODE.PVPCHG);
		mScnMiko.SetActive(mMode == MODE.MIKOCHG || mMode == MODE.MIKO);

		// メイン
		mScnParty.SetActive(mMode == MODE.PARTY || mMode == MODE.RELICS || mMode == MODE.MULTI || mMode == MODE.TOWER || mMode == MODE.PVPPARTY);

		// ＰＶＰ
		mScnPvp.SetActive(mMode == MODE.PVPMIKOCHG || mMode == MODE.PVPSALE || mMode == MODE.PVPSALESEL || mMode == MODE.PVPTAKEBASE || mMode == MODE.PVPTAKEMAT || mMode == MODE.PVPLVUPBASE || mMode == MODE.PVPLVUPMAT || mMode == MODE.PVPPWRUPBASE || mMode == MODE.PVPPWRUPMAT);

		mScnPvpSort.SetActive(mSort && mScnPvp.activeSelf);
		mScnPvpSel.SetActive(mMode == MODE.PVPMIKOCHG || mMode == MODE.PVPSALE || mMode == MODE.PVPSALESEL || mMode == MODE.PVPLVUPBASE || mMode == MODE.PVPTAKEBASE || mMode == MODE.PVPTAKEMAT || mMode == MODE.PVPPWRUPBASE || mMode == MODE.PVPPWRUPMAT);
		mScnPvpFilter.SetActive(mFilterOpt && mScnPvp.activeSelf);
		mScnPvpFilterMore.SetActive((DataManager.PvpFilter & filterMorePvp()) != 0);
		mScnPvpSaleBtn.SetActive(mMode == MODE.PVPSALE);
		mScnPvpSale.SetActive(mMode == MODE.PVPSALESEL);
		mScnPvpLvup.SetActive(mMode == MODE.PVPLVUPMAT);
		mScnPvpPwrup.SetActive(mMode == MODE.PVPPWRUPMAT);
		mScnPvpInfo.SetActive(mMode == MODE.PVPLVUPBASE || mMode == MODE.PVPTAKEMAT || mMode == MODE.PVPTAKEBASE);
		mScnPvpInfoSoul.SetActive(mMode == MODE.PVPPWRUPBASE);

		mScnPwrupPvp.SetActive(mMode == MODE.PVPLVUP || mMode == MODE.PVPPWRUP || mMode == MODE.PVPTAKE);
		mScnPwrupPvpCardSel.SetActive(mMode == MODE.PVPLVUP || mMode == MODE.PVPPWRUP);
		mScnPwrupPvpCardTch.SetActive(mPvpBaseNo <= 0);
		mScnPwrupPvpCard.SetActive((mMode == MODE.PVPLVUP || mMode == MODE.PVPPWRUP) && mPvpBaseNo > 0);
		mScnPwrupPvpCardRich.info	= mPvpBaseNo > 0 ? mPvpList[mPvpBaseNo].user : null;
		mScnPwrupPvpLvup.SetActive(mMode == MODE.PVPLVUP);
		if(mScnPwrupPvpLvup.activeSelf) {
			// 強化前
			foreach(Transform chg in mScnPwrupPvpLvupBf) {
				if(chg.name == "img_non") {
					chg.gameObject.SetActive(mPvpBaseNo <= 0 && mPvpLvupSlot <= 0);
				}
				else {
					chg.gameObject.SetActive(mPvpBaseNo > 0 && mPvpLvupSlot <= 0);
				}
			}
			// 強化後
			mScnPwrupPvpLvupAf.SetActive(mPvpLvupSlot > 0);
			mScnPwrupPvpLvupAfTch.SetActive(mPvpMatNo.Count <= 0);
		}
		mScnPwrupPvpPwrup.SetActive(mMode == MODE.PVPPWRUP);
		mScnPwrupPvpPwrupBf.SetActive(mPvpBaseNo <= 0);
		mScnPwrupPvpPwrupAf.SetActive(mPvpBaseNo > 0 && mPvpMatNo.Count <= 0);
		mScnPwrupPvpTake.SetActive(mMode == MODE.PVPTAKE);
		mScnPwrupPvpTakeTchL.color	= mPvpBaseNo <= 0 ? Color.white : Color.clear;
		mScnPwrupPvpTakeTchR.color	= mPvpMatNo.Count <= 0 || mPvpMatNo[0] <= 0 ? Color.white : Color.clear;
		for(uint i = 1;;i++) {
			Transform	obj			= ProjectUtil.findObj(mScnPwrupPvpTakeL, "MikoCard_ArtSlot" + i.ToString());
			if(obj == null) {
				break;
			}
			obj.gameObject.SetActive(mPvpBaseNo > 0);
			ProjectUtil.findObj(obj, "img_act").gameObject.SetActive(mPvpTakeSlotL == i);
		}
		for(uint i = 1;;i++) {
			Transform	obj			= ProjectUtil.findObj(mScnPwrupPvpTakeR, "MikoCard_ArtSlot" + i.ToString());
			if(obj == null) {
				break;
			}
			obj.gameObject.SetActive(mPvpMatNo.Count > 0 && mPvpMatNo[0] > 0);
			ProjectUtil.findObj(obj, "img_act").gameObject.SetActive(mPvpTakeSlotR == i);
		}
		mScnResultPvpInfo.SetActive(mPvpTakeSlotInfo);

		mScnResultPvp.SetActive(mMode == MODE.PVPLVUPRSLT || mMode == MODE.PVPPWRUPRSLT || mMode == MODE.PVPTAKERSLT);
		mAnmResultPvpLvup.gameObject.SetActive(mMode == MODE.PVPLVUPRSLT);
		mAnmResultPvpTake.gameObject.SetActive(mMode == MODE.PVPTAKERSLT);
		mAnmResultPvpPwrup.gameObject.SetActive(mMode == MODE.PVPPWRUPRSLT);

		// 配置
		mScnPosition.SetActive(mPosition);
		mScnPositionSingle.SetActive(mMode == MODE.PARTY || mMode == MODE.RELICS || mMode == MODE.TOWER || mMode == MODE.PVPPARTY);
		mScnPositionMulti.SetActive(mMode == MODE.MULTI);
		mDrgPositionSingle.SetActive((mMode == MODE.PARTY || mMode == MODE.RELICS || mMode == MODE.TOWER || mMode == MODE.PVPPARTY) && mPosition);
		mDrgPositionMulti.SetActive( mMode == MODE.MULTI && mPosition);

		// おまかせ
		mScnAuto.SetActive(mRecommend != 0);
		mScnAutoSel.SetActive(mRecommend < 0);
		mScnAutoDeck.SetActive(mRecommend > 0);

		// ソート
		mScnSort.SetActive(mSort && mScnAll.activeSelf);

		// リーダー変更
		mLeaderChange.SetActive(mChgLeader >= 0);

		// フィルタ
		mScnFilterNorm.SetActive(mMode != MODE.ACCESSORY);
		mScnFilterNormMore.SetActive((DataManager.HeroFilter & filterMore()) != 0);
		mScnFilterOpt.SetActive(mFilterOpt && mScnAll.activeSelf);
		mScnFilterAcce.SetActive(mMode == MODE.ACCESSORY);
		mScnAcceRmv.SetActive(mAcsRmv);
		mBtnAcceRmv.SetActive(mAcsRmv);
		mScnAcceRmvInf.SetActive(mAcsRmv);
		mLblAcceRmv.text				= mAcsRmv ? "キャンセル" : "装備取り外し英霊選択";
		mBtnAcceRmvDone.isEnabled		= (mAcsRmvLst.Count > 0);
		mLblAcceRmvSel.text			= mAcsRmvLst.Count.ToString();
		mTglAcceRmvFilter.set(mAcsRmvFilter);
		mScnPvpStrat.SetActive(mPvpStrat > 0);

		// 強化結果	強化対象
		mScnPwrupPvpCardRich.transform.parent.SetParent(mAnmResultPvpPwrup.gameObject.activeSelf ? mScnResultPvpPwrupCard : mAnmResultPvpLvup.gameObject.activeSelf ? mScnResultPvpLvupCard : mAnmResultPvpTake.gameObject.activeSelf ? mScnResultPvpTakeCard : mScnPwrupPvpCard.transform, false);
	}
	#endregion
}
