using AEAuth3;
using System.Collections.Generic;
using UnityEngine;

public partial class SceneHeroInfo : AbstractScene {
	/* ﾛｰﾄﾞﾘｽﾄ. */
	private static readonly string[] LoadList = {
		"HeroSpirit/GUI/GUI_HeroInfo",				/* ﾋｰﾛｰ情報. */
		"HeroSpirit/GUI/HeroInfo_List_Itemown",		/* ﾋｰﾛｰ情報のｱｲﾃﾑ所持ﾘｽﾄ. */
		"HeroSpirit/GUI/HeroInfo_List_ItemUse",		/* ﾋｰﾛｰ情報で一括強化する際に使用するｲﾃﾑのﾘｽﾄ. */
		"HeroSpirit/GUI/HeroInfo_ItemOwn",			/* ﾋｰﾛｰ情報のｱｲﾃﾑ. */
		"HeroSpirit/GUI/HeroPowerup_ItemBar",		/* ﾋｰﾛｰ情報のｱｲﾃﾑｹﾞｰｼﾞ. */
		"HeroSpirit/GUI/HeroPowerup_ItemBar_Big",	/* ﾋｰﾛｰ情報のｱｲﾃﾑｹﾞｰｼﾞ（大）. */
		"HeroSpirit/GUI/HeroPowerup_ItemCheckBar",	/* ヒーロー強化のアイテム進行度のバー. */
		"HeroSpirit/GUI/ItemIconStack",				/* 限界突破で必要なカードとアクセサリを上限突破可能レベルまで出し切る用. */
		"HeroSpirit/GUI/AcceIconList",				/* アクセサリのアイコン. */
		"HeroSpirit/GUI/AcceEquipChange_HeroList",	/* アクセサリの入れ替え時用のアイコン. */
		"HeroSpirit/GUI/Btn_ColorSelect",			/* 着色部位選択用ボタン. */
		"CardAll/Card_Rich",						/* 詳細の豪華版. */
		"CardAll/Card_Icon",						/* 通常版アイコン. */
		"RenderSettingParameters/RenderSetting_HeroCmn",	/* モデル用レンダリング設定. */
		"Tutorial/GUI/GUI_Tutorial_Hero",			/* ﾁｭｰﾄﾘｱﾙ. */
		"CharBattle/Stage/st_005_a/st_005_sa_a",	/* 背景. */
		"CharBattle/Stage/sky/sky_noon_a",			/* 空. */
		"CharBattle/Stage/Put/put_grass_a",			/* 背景装飾. */
		"CharBattle/Stage/Put/put_tree_a",			/* 背景装飾. */
		"CharBattle/Effect/info/Ef_info_hero_foot"	/* 足下ｴﾌｪｸﾄ. */
	};

	/// <summary>
	/// Initialize sets this to STEP.INIT, and the step machine runs from there. It is not reset
	/// anywhere else in this file, so any re-entry into the scene depends on Initialize running
	/// again.
	/// </summary>
	private STEP mStep;				/* 処理状態. */
	/// <summary>
	/// Set to 0 in Initialize, meaning no end choice has been made yet.
	/// </summary>
	private int mEnd;				/* 終了時の選択. */

	/// <summary>
	/// Current info type; see mInfoReq for how a pending switch is detected.
	/// </summary>
	private TYPE mInfoType;			/* 情報タイプ. */
	/// <summary>
	/// Requested info type. Initialize sets it equal to mInfoType (both TYPE.HEROINFO), so no
	/// switch is pending when the scene starts. A difference between the two is what signals a
	/// pending change.
	/// </summary>
	private TYPE mInfoReq;			/* ここが先の情報タイプ. */

	// ｽﾃｰﾀｽ.
	private bool mInfoStat;
	// ｽｷﾙ詳細.
	private string mInfoSkill;
	// アクセサリ詳細.
	private GameObject mInfoAcsInfo;

	// ﾓｰｼｮﾝ選択.
	private bool mInfoMotion;
	// ﾎﾞｲｽ選択.
	private bool mInfoVoice;
	// ﾓｰｼｮﾝ.
	private MotionManager.MOTION_TYPE mInfoMotionType;
	// ﾎﾞｲｽ.
	private VOICE_TYPE mInfoVoiceType;
	// ﾋﾞｭｰｱｯﾌﾟ.
	private bool mInfoViewUp;
	// ﾋﾞｭｰｱｯﾌﾟ状態(パラメータ化したカードの回転率).
	private float mInfoViewRate;
	// 限界突破メニュー.
	private bool mInfoPromote;
	// 限界突破用石確認ウィンドウ.
	private bool mInfoPromoteStone;
	// 石の購入数 1=1つ / 2=全部.
	private int mInfoPromoteBuy;
	// 全強化に使うか.
	private int mInfoPromoteAll;
	// 限界突破変化前プレビュー.
	private int mInfoPromoteEx;
	// ｱｲﾃﾑ表示.
	private bool mInfoItem;
	// 豪華版表示開始.
	private bool mInfoRich;
	// 豪華版表示中.
	private bool mInfoRichCard;
	// 情報確認済みﾌﾗｸﾞ.
	private bool mHello;

	// インビス表示.
	private bool mInfoInvis;
	// 覗き込み表示.
	private bool mInfoPeep;
	// 覗き込み視点Y.
	private float mInfoPeepY;



	// ｱｸｾｻﾘ周り
	// 装備中ｱｸｾｻﾘ.
	private int mInfoAccessory;
	// 選択中のアイテム.
	private Transform mInfoAcsSel;
	// 中止ﾎﾞﾀﾝ.
	private bool mInfoAcsAll;
	// アクセサリ解放.
	private bool mInfoAcsRelease;
	// 外し.
	private bool mInfoAcsRemoval;
	// 外し:強化石表示.
	private bool mInfoAcsRmvStone;
	// 外し:強化石の個数. 1=1つ / 2=全部.
	private int mInfoAcsRmvBuy;
	// 外し:実行確認表示.
	private bool mInfoAcsRmvConfirm;
	// 新規装備.
	private bool mInfoAcsEquip;
	// 新規装備:実行確認.
	private bool mInfoAcsEquipConfirm;
	// 入れ替え.
	private int mInfoAcsReplace;
	// 入れ替え:強化石の. 1=すぐに / 2=移行ｱｲﾃﾑを使って
	private bool mInfoAcsReplaceStone;
	// 入れ替え:移行先アイテムID.
	private int mInfoAcsReplaceItm;
	// 入れ替え:移行先アイテム所持数.
	private int mInfoAcsReplaceOwn;
	// 入れ替え:移行先アイテム必要数.
	private int mInfoAcsReplaceCost;
	// 入れ替え:強化石の個数. 0=石を使わない / 1=1つ / 2=全部
	private int mInfoAcsReplaceBuy;
	// 入れ替え:実行確認状態. 0=キャラ選択入れ替え対象選択中 / 1=キャラ確認ウィンドウ / 2=移行ｱｲﾃﾑ使用確認 / 3=強化石使用確認
	private int mInfoAcsReplaceConfirm;
	// 上書き.
	private bool mInfoAcsOver;
	// 上書き:強化石表示.
	private bool mInfoAcsOverStone;
	// 上書き:移行先アイテムID.
	private int mInfoAcsOverItm;
	// 上書き:移行先アイテム所持数.
	private int mInfoAcsOverOwn;
	// 上書き:移行先アイテム必要数.
	private int mInfoAcsOverCost;
	// 上書き:強化石の個数. 0=石を使わない / 1=1つ / 2=全部
	private int mInfoAcsOverBuy;
	// 上書き:所持ｱｸｾｻﾘ一覧.
	private List<Transform> mInfoAcsRplLst;
	// 上書き:上記使用ｷｬﾗｸﾀ.
	private Dictionary<int, CharData> mInfoAcsRplChar;
	// 上書き:対象にするｱｸｾｻﾘ.
	private Transform mInfoAcsRpl;
	// 上書き:実行確認表示.
	private bool mInfoAcsOverConfirm;
	// ｱｸｾｻﾘ開放:石の个数. 1=ｱﾝﾛｯｸ石を使う / 2=強化石を使う
	private bool mInfoAcsReOk;
	// ｱｸｾｻﾘ開放:アイテムID.
	private int mInfoAcsReItm;
	// ｱｸｾｻﾘ開放:アイテム所持数.
	private int mInfoAcsReOwn;
	// ｱｸｾｻﾘ開放:アイテム必要数.
	private int mInfoAcsReCost;
	// ｱｸｾｻﾘ開放:必要レベル.
	private int mInfoAcsReq;

	// ｱｸｾｻﾘ入換・控え室リロード. 0=通常 / 1=入換 / 2=屋敷..
	private int mInfoAcsChg;



	// カラーチェンジ
	// カラーチェンジ実行確認表示.
	private bool mInfoColchgConfirm;
	// カラーチェンジ実行確認表示.
	private bool mInfoColchgResult;

	// 着色中ID.
	private int mColchgCrnt;
	// 着色候補インデックス.
	private int mColchgIdx;
	// 着色候補リスト.
	private List<MstCharaColor> mColchgLst;
	// 最後に選択した色
	private MstCharaColor mColchgSel;
	// 凸の後に選択される色
	private int mColchgNew;
	// 最後に選択した色
	private int mColchgMax;

	// ｱｲﾃﾑ用のﾘｾｯﾄを要求するﾌﾗｸﾞ.
	private bool mColchgReq;

	// 石の購入数 1=1つ / 2=全部.
	private int mColchgBuy;



	// ﾒﾆｭｰ.
	private bool mMenu;

	// 表示シーン.
	private GameObject mScene;

	// 豪華カード.
	private GameObject mRich;
	// 通常カード.
	private GameObject mIcon;
	// アイテム.
	private GameObject mItem;
	// 全一括強化のリスト.
	private GameObject mUseAllBar;
	// アイテム達.
	private GameObject mItemBar;
	// 豪華カードの描画先.
	private CharCardRich mTexRichCard;

	/* 情報画面. */
	// 大外.
	private GameObject mHeroInfo;
	// 大外の白.
	private GameObject mHeroInfoWhite;

	// メニューボタン大.
	private GameObject mHeroInfoMenu;
	// メニューの表示切替Panel.
	private UIPanel mPnlHeroInfoMenu;
	// メニューの表示切替Animation.
	private Animation mAnmHeroInfoMenu;
	// ステータス情報ボタン.
	private UIButton mBtnHeroInfoMenuPwr;
	// アクセサリー情報ボタン.
	private UIButton mBtnHeroInfoMenuAcs;
	// カラーチェンジ情報ボタン.
	private UIButton mBtnHeroInfoMenuCol;

	// ｽﾃｰﾀｽ情報.
	private GameObject mHeroInfoStat;
	// アクセサリー情報.
	private GameObject mHeroInfoStatAcs;
	// 強化一覧.
	private GameObject mHeroInfoStatSkl;
	// 所持アイテム.
	private GameObject mHeroInfoStatIlst;

	// ｷｬｽﾄ.
	private GameObject mHeroInfoStatCast;
	// ｷｬｽﾄ中の文字.
	private UILabel mHeroInfoStatLbl;
	// ﾋﾞｭｰ切
	private Transform mHeroInfoStatInfo;

	// ｷｬﾗｸﾀでの表示位置.
	private Transform mHeroInfoLevelInfo;
	/// <summary>
	/// Anchors for each skill block on the info panel. mHeroInfoSkillInfoPos, mHeroInfoSkillLeadPos
	/// and mHeroInfoSkillSoulPos keep separate Vector3 copies of positions, so a layout change has
	/// to update both the Transform and its stored position.
	/// </summary>
	private Transform mHeroInfoSkillInfo;
	private Transform mHeroInfoSkillLead;
	private Transform mHeroInfoSkillSoul;
	private Transform mHeroInfoSkillAct;
	private Transform mHeroInfoSkillAuto;
	private Transform mHeroInfoSkillAbi;
	private Transform mHeroInfoSkillAbi2;

	// ｺﾝﾃﾝﾂ選択.
	private GameObject mHeroInfoChara;
	// 動作選択.
	private GameObject mHeroInfoCharaMotion;
	// 音声選択.
	private GameObject mHeroInfoCharaVoice;

	// ﾓｰｼｮﾝの選択.
	private UIButton mBtnInfoCharaMotion;
	// ｷｬﾗｸﾀﾎﾞｲｽの選択.
	private UIButton mBtnInfoCharaVoice;
	// 魂のﾎﾞｲｽの選択.
	private UIButton mBtnInfoCharaSoulArts;
	// ｶﾗｰﾁｪﾝｼﾞの選択.
	private UIButton mBtnInfoCharaColchg;
	// ﾋﾞｭｰｱｯﾌﾟ.
	private UIButton mBtnInfoCharaView;
	// 着せ替え.
	private UIButton mBtnInfoCharaInvis;
	// ﾄｸﾞﾙﾎﾞﾀﾝの選択（普通ではﾊﾞｲﾅﾘと同じ役割.
	private NGUIToggle mBtnInfoCharaCamera;
	// ﾓｰｼｮﾝの名前.
	private UILabel mLblInfoCharaMotion;
	// ﾎﾞｲｽの名前.
	private UILabel mLblInfoCharaVoice;

	// ﾌﾟﾛﾌｨｰﾙ.
	private GameObject mHeroInfoProfile;


	/* ｸｴｽﾄ画面. */
	private UIButton mHeroInfoProfileQuest;

	/* 限界突破. */
	// 限界突破ﾎﾞﾀﾝ達.
	private GameObject mHeroInfoRebirth;
	// 限界突破ﾎﾞﾀﾝ達のｱｲｺﾝ.
	private List<GameObject> mHeroInfoRebirthIcon;
	// 全一括強化表示用
	private GameObject mHeroInfoRebirthOpen;
	// 通知.
	private GameObject mHeroInfoRebirthBadge;
	// 通知用時間.
	private float mHeroInfoRebirthBadgeTime;

	// ｱｸｾｻﾘ.
	private Transform mHeroInfoRebirthAct;
	// ｱｸｾｻﾘ.
	private Transform mHeroInfoRebirthAuto;
	// ｱｸｾｻﾘ.
	private Transform mHeroInfoRebirthAbi;
	// ｱｸｾｻﾘ.
	private Transform mHeroInfoRebirthAbi2;

	/// <summary>
	/// Limit-break buttons for the bulk option and the quest option. Initialize does not reset
	/// them.
	/// </summary>
	private UIButton mHeroInfoRebirthAll;
	private UIButton mHeroInfoRebirthQuest;

	// 演出（使ってない）
	private NGUIAEImage mAnmRebirth;
	/// <summary>
	/// Front and back layers of the limit-break animation, with the lock and open clips below them.
	/// The group comment marks this set as unused.
	/// </summary>
	private NGUIAEImage mAnmRebirthFront;
	private NGUIAEImage mAnmRebirthBack;
	private SourceClip mClipRebirthLock;
	private SourceClip mClipRebirthOpen;

	/* 成長. */
	// 成長画面.
	private GameObject mScnGrowth;
	// LvUP.
	private GameObject mScnGrowthLvup;
	// LvUP完了ラベルの親.
	private UILabel mLblGrowth;
	// LvMax到達.
	private GameObject mScnGrowthStat;
	// LvMax到達ラベルの親.
	private UILabel mLblGrowthMax;
	// 説明テキスト.
	private Animation mScnGrowthInfo;
	// 所持金不足時の演出.
	private GameObject mScnGrowthAuth;
	// 強化結果用演出.
	private GameObject mScnGrowthRslt;
	// 数値部分.
	private Transform mScnGrowthRsltLevel;
	// あああステータス部分（ヒーローの持つステータスpw.
	private Transform mScnGrowthRsltInfo;
	// POW.
	private Transform mScnGrowthRsltPower;
	// アビリティ周り.
	private Transform mScnGrowthRsltSkill;
	// 結果用演出（使ってない）
	private NGUIAEImage mAnmGrowthRsltUp;
	// 結果用演出のSE.
	private string mSndGrowthRslt;
	// 強化時 カードを描画.
	private CharCardScenario mTexGrowthAuth;
	// 強化時 カードを描画（前景）
	private NGUIAEImage mAnmGrowthAuthFront;
	// 強化時 カードを描画（背景）
	private NGUIAEImage mAnmGrowthAuthBack;
	// 強化時 カードを描画（POW）
	private UIAtlas mAtlasGrowthAuthPower;
	// 強化時 カードを描画（限界突破）
	private UIAtlas mAtlasGrowthAuthLimit;
	// 一括強化のリスト.
	private ResetScrollGrid mScrGrowth;
	// 所持金.
	private Transform mScrGrowthUse;
	// 最後の演出用リスト.
	private ResetScrollGrid mScrGrowthInfo;
	// 強化実行ボタン
	private UIButton mBtnGrowthConfirm;
	// 演出用アイテムバー.
	private GameObject mScnGrowthBar;
	// アイテム獲得演出用バー.
	private GameObject mScnGrowthBarBig;
	// レベルアップ中のバー.
	private GameObject mScnGrowthChkBar;
	// 強化演出用アイテムアイコン.
	private GameObject mScnGrowthItem;
	// 演出用の差分表示
	private SourceClip[] mClipGrowthFront;
	/// <summary>
	/// Back-layer clips, used alongside mClipGrowthFront. Code that pairs the two by index expects
	/// them to have matching lengths.
	/// </summary>
	private SourceClip[] mClipGrowthBack;

	/* ｽｷﾙ. */
	// ｽｷﾙｱｯﾌﾟ.
	private GameObject mScnGrowthSklup;
	// スキルアップの魂.
	private Transform mScnGrowthSklupSoul;
	// スキルアップのｱｸﾃｨﾌﾞ.
	private Transform mScnGrowthSklupAct;
	// スキルアップのアビリティ.
	private Transform mScnGrowthSklupAuto;
	// ｽｷﾙｱｯﾌﾟﾎﾞﾀﾝ.
	private UIButton mBtnGrowthSklup;

	/* ｱｸｾｻﾘ. */
	// アクセサリー.
	private GameObject mHeroInfoAccessory;

	/* 着色. */
	///// 着色(カラーチェンジ)
	// 着色.
	private GameObject mHeroInfoColchg;
	// 着色用ｽｸﾛｰﾙ.
	private FitsScrollView mScrColchg;
	// 着色ﾎﾞﾀﾝ.
	private GameObject mScnColchg;
	// 着色ﾎﾞﾀﾝ.
	private UIButton mBtnColchg;
	// 色のﾌﾟﾚｰﾄ.
	private UISprite mSprColchgPlate;
	// 色未選択.
	private UILabel mLblColchgNothing;
	// 着色中の色.
	private UILabel mLblColchgCurrent;
	// 色の頭文字.
	private UISprite mSprColchgRelease;
	// 着色ﾎﾞﾀﾝラベル.
	private UILabel mLblColchgChoice;
	// ﾋﾞｭｰｱｯﾌﾟ.
	private UIButton mBtnInfoColchgView;
	// 着せ替え.
	private UIButton mBtnInfoColchgInvis;
	// ﾄｸﾞﾙﾎﾞﾀﾝの選択（普通ではﾊﾞｲﾅﾘと同じ役割）.
	private NGUIToggle mBtnInfoColchgCamera;


	/* 石使用画面. */
	// ｽﾃｰﾀｽ大外.
	private GameObject mHeroInfoWinStat;
	// ｽｷﾙ大外.
	private GameObject mHeroInfoWinSkill;
	// ｱｸｾｻﾘ大外.
	private GameObject mHeroInfoWinAccessory;

	/* 石使用 限界突破. */
	private GameObject mHeroInfoWinRebirth;

	/*　石用アイテム. */
	// 単体
	private GameObject mHeroInfoWinRebirthCmn;
	// 演出
	private NGUIAEImage mAnmRebirthWin;
	/// <summary>
	/// Effects for the limit-break stone window. One clip is for the case where a stone is used and
	/// the other for the case where none is.
	/// </summary>
	private NGUIAEImage mAnmRebirthWinCmn;
	private SourceClip mClipRebirthWin;
	private SourceClip mClipRebirthNon;

	/* 石使用 単体. */
	// アイテムを開く演出.
	private Animation mHeroInfoWinItem;
	// アイテム選択の陣取り達.
	private ResetScrollGrid mHeroInfoWinItemList;

	/* 石使用 一括. */
	// アイテムを使用する演出.
	private Animation mHeroInfoWinUse;
	// アイテム選択の陣取り達.
	private ResetScrollGrid mHeroInfoWinUseList;
	// アイテムを選んだ時の数値所持.
	private UILabel mHeroInfoWinUseOwn;
	// アイテムを選んだ時の数値必要.
	private UILabel mHeroInfoWinUseNeed;
	// アイテムを選ばなかった時の注意文.
	private UILabel mHeroInfoWinUseCaution;
	// この石を実行.
	private UIButton mBtnInfoWinUse;
	// ボタンの切替親
	private GameObject mBtnInfoWinUseSwitch;
	// アイテムを選んだ時の親
	private GameObject mHeroInfoWinUseInfo;
	// 石を使用する演出.
	private Animation mHeroInfoWinUseStone;

	/* 石使用 全一括強化. */
	// 石を使用する演出.
	private Animation mHeroInfoWinUseAll;
	// アイテム選択の陣取り達.
	private ResetScrollGrid mHeroInfoWinUseAllList;
	// アイテムを選んだ時の数値所持.
	private UILabel mHeroInfoWinUseAllOwn;
	// アイテムを選んだ時の数値必要.
	private UILabel mHeroInfoWinUseAllNeed;
	// さくっと強化.
	private UIButton mBtnInfoWinUseAll;
	// ボタンの切替親
	private GameObject mBtnInfoWinUseAllSwitch;
	// 追加処理確認.
	private Animation mHeroInfoWinUseAllConfirm;
	// 所持Lv.
	private UILabel mHeroInfoWinUseAllCurrent;
	// Max.
	private UILabel mHeroInfoWinUseAllMax;
	// 指し戻し.
	private UIButton mBtnInfoWinUseAllConfirm;
	// 強化石を選んだ後の親
	private GameObject mHeroInfoWinUseAllItemInfo;

	/* 石使用 限界突破. */
	// 石を使用する演出.
	private Animation mHeroInfoWinUseEx;
	// アイテム選択の陣取り達.
	private ResetScrollGrid mHeroInfoWinUseExList;
	// アイテムを選ばなかった時の注意文.
	private UIButton mBtnInfoWinUseEx;

	/* アイテムポップ */
	// 残りLv数とマックス到達時.
	private SourceClip mClipPromoteExUp;
	/// <summary>
	/// Separate clips for a level gain, for reaching max, and for reaching full.
	/// </summary>
	private SourceClip mClipPromoteExMax;
	private SourceClip mClipPromoteExFull;

	/* 石使用 アクセサリー. */
	// アクセサリ
	private GameObject mHeroInfoWinAcsInfo;
	// アクセサリ同一時SE.
	private SourceClip mClipAcsEquip;
	// アクセサリ解放時SE.
	private SourceClip mClipAcsUnlock;
	// 通常時YESの場所.
	private float mPosAcsInfoYes;
	// 入換時YESの場所.
	private float mPosAcsInfoNo;
	// 選択時の背景.
	private GameObject mHeroInfoWinAcsAll;
	// アイテムを選んだ時の演出.
	private Animation mHeroInfoWinAcsSel;
	// 選択したアイテムの陣取り.
	private ResetScrollGrid mScrAcsSel;
	// 着せ替え等の表示.
	private GameObject mScnAcsItemList;
	// 入換え時の演出.
	private Animation mHeroInfoWinAcsRpl;
	// マスク用に必要だったので追加.
	private HsScroll mScrAcsRpl;
	// 入換え選択時の演出.
	private Animation mHeroInfoWinAcsRplChk;
	// 入換え時の枠の親.
	private GameObject mScnAcsRplList;
	// バーの定位置.
	private float mSizAcsRplList;
	// 上書選択時の演出.
	private Animation mHeroInfoWinAcsOver;
	// アクセサリ開放ボタン達.通常時
	private Animation mHeroInfoWinAcsOpen;
	// 使用ボタン.
	private UIButton mBtnAcsOpenUse;
	// ボタンの親.
	private UIButton mBtnAcsOpenSwitch;
	// 開放表示.
	private Animation mHeroInfoWinAcsOpenOk;

	/* 石使用 着色. */
	// 着色
	private Animation mHeroInfoWinColchg;

	/* 通常の土台 */
	// 通常.
	private GameObject mHeroInfoTabBase;
	// ロング.
	private GameObject mHeroInfoTabBaseLong;

	/// <summary>
	/// Card holder on the info screen. Initialize does not reset it.
	/// </summary>
	private GameObject mHeroInfoCard;

	/* キャラの情報. */
	private GameObject mModel;
	// 豪華で表示するモデル.
	private GameObject mModelAll;
	// 通常で表示するモデル.
	private GameObject mModelBase;

	// ビューアップ.
	private UILabel mLblViewUp;
	// 着せ替え
	private UILabel mLblInvis;
	// 覗き込み.
	private UILabel mLblPeep;
	// グレー.
	private UILabel mLblViewUp2;
	// グレー.
	private UILabel mLblInvis2;
	// グレー.
	private UILabel mLblPeep2;

	// モデルエネミー用のとき使ってる.
	private Transform mModelObj;
	// モデルの゙定位置.
	private Vector3 mModelPos;
	// モデル足下用
	private GameObject mModelFoot;
	// モデル名.
	private string mModelName;
	// 着色.
	private int mModelCol;

	// R最適化のために入れただけ.
	private string[] mOptionName;
	// R最適化のために入れただけ.
	private GameObject[] mOption;

	// 再生するボイス.
	private string mVoice;

	/* ﾎﾞﾀﾝとか. */
	// 通常のﾎﾞﾀﾝ達.
	private GameObject mHeroInfoBtnNorm;
	// 強化のﾎﾞﾀﾝ達.
	private GameObject mHeroInfoBtnPwrup;
	// ｽﾃｰﾀｽのﾎﾞﾀﾝ、チェンジ.
	private NGUIToggle mHeroInfoBtnStat;
	// 基礎情報のﾎﾞﾀﾝ、キャラボタン.
	private NGUIToggle mHeroInfoBtnProf;
	// 図鑑情報のボタン..
	private NGUIToggle mHeroInfoBtnChar;
	// ﾋｰﾛｰ達の覚醒の場所.
	private NGUIToggle mHeroInfoBtnAwake;
	// ﾋｰﾛｰ達のﾊﾟﾜｰ.
	private NGUIToggle mHeroInfoBtnLvup;
	// ﾋｰﾛｰ達のｽｷﾙ.
	private NGUIToggle mHeroInfoBtnSklup;
	// ﾋｰﾛｰ達の限界突破.
	private NGUIToggle mHeroInfoBtnLimit;
	// 未使用.
	private GameObject mUnUse;

	// ｽｷﾙ情報の位置のいつものやつ.
	private Vector3 mHeroInfoSkillInfoPos;
	// リードスキルの位置.
	private Vector3 mHeroInfoSkillLeadPos;
	// 魂の位置.
	private Vector3 mHeroInfoSkillSoulPos;
	/// <summary>
	/// Campaign and return objects. Initialize does not reset any of them, so they keep whatever
	/// value was last assigned to them.
	/// </summary>
	private GameObject mCampaign1;
	private GameObject mCampaign2;
	private GameObject mHeroReturn;

	// カメラ ｽﾌﾟﾗｲﾄ?
	private UICamera mCamera;
	// 壁とかをブルーで塗潰す用.
	private UnityStandardAssets.ImageEffects.Blur mBlur;
	// モデル観察用カメラ.
	private Camera mModelCam;
	// モデル観察用カメラの.
	private Transform mModelRot;
	// モデル観察用カメラ最終位置.
	private Transform mModelCamPos;
	// モデルの首の高さ.
	private float mModelNeckPos;
	// モデル用レンダリング設定.
	private RenderSettingParam mRenderSetting;
	// 演出用ステージ.
	private string mAuth;

	// 背景.
	private GameObject mAuthStage;
	// 空.
	private GameObject mAuthSky;
	// 背景装飾.
	private GameObject mAuthBack;

	// ﾌﾟﾛﾌｨｰﾙ.
	private CharData mInfoData;					// ｷｬﾗｸﾀﾃﾞｰﾀ.

	// 解放予定の紋章アイテムID(ｼﾞｬﾝﾙ順).
	private List<int> mPromoteReq;
	// 強化済み音データ再生用(ｼﾞｬﾝﾙ順).
	private List<int> mPromoteDone;
	// 強化済み全強化用(ｼﾞｬﾝﾙ順).
	private List<int> mPromoteUseAll;
	// 現在表示している強化したリスト番号.
	private int mPromoteNo;
	// 解放に必要な紋章石消費数.
	private int mPromoteCost;
	// 解放に必要な紋章石の残り数.
	private int mPromoteStone;
	// 必要分の紋章石の内訳.
	private Dictionary<int, List<int>> mPromoteAllCost;

	// 解放に必要な紋章ﾊﾟﾗﾒｰﾀ.
	private ItemPromoteParam[] mPromoteParam;
	// 解放可否 0=可/1=文字不足/2=個数不足.
	private int[] mPromoteAble;
	// 限界突破の状態
	private PROMOTE mPromoteStep;
	// 限界突破後確認.
	private List<int> mPromoteExDone;

	// 成長.
	private int mGrowth;
	// 強化用に一括強化を使用する場合.
	private bool mGrowthList;
	// 一括強化時の確認状態.
	private bool mGrowthConfirm;
	// 強化時の強化石不足状態. 0=通貨不足 / 1=所持石不足 / 2=Lv回数不足 / 3=石を使った結果.
	private int mGrowthAuth;
	// 強化時の強化石不足状態のClick有効無効.
	private bool mGrowthAuthClick;
	// 音.
	private CriAtomExPlayback mGrowthSE;
	// 変化前のﾚﾍﾞﾙ.
	private int mGrowthLvl;
	// 変化前のEXP.
	private int mGrowthExp;
	// 変化前のLvMax.
	private int mGrowthLmt;
	// 変化後のｾﾝｼﾞﾝﾊﾞｰ幅（通常）.
	private float mSizGrowthBar;
	// 変化後のｾﾝｼﾞﾝﾊﾞｰ幅（大）
	private float mSizGrowthBarBig;
	// 強化に使ったｱｲﾃﾑ.
	private List<ItemData> mGrowthItem;
	// 強化後のHP.
	private int mGrowthHp;
	// 強化後のATK.
	private int mGrowthAtk;
	// 強化後のATK/M.
	private int mGrowthAtkM;
	// 強化後のDEF.
	private int mGrowthDef;
	// 強化後のDEF/M.
	private int mGrowthDefM;
	// 強化後のPOW.
	private int mGrowthTtl;

	// スキル.
	private int mSklup;

	// ﾋﾞｭｰｱｯﾌﾟ.
	private bool mIsView;
	// 覚醒.
	private bool mIsWakeup;
	// アクセサリ.
	private bool mIsAccessory;
	// 着色.
	private bool mIsColchg;
	// キャプチャ表示.
	private int mIsCapture;
	// キャプチャ用.
	private HsCapture mHeroCapture;
	// キャプチャ用.
	private bool mIsOffLine;

	// ﾁｭｰﾄﾘｱﾙ.
	private TUTORIAL mTutorial;
	// ﾁｭｰﾄﾘｱﾙ用下敷.
	private GameObject mTutorialMask;
	// 説明文.
	private GameObject mTutorialInfo;
	// 説明文用.
	private UILabel mTutorialMsg;
	// 枠の場所用.
	private GameObject mTutorialBlack;
	// このタッチを槍様用.
	private GameObject mTutorialTouch;
	// ﾁｭｰﾄﾘｱﾙ用.
	private Transform mTutorialParent;
	// ﾁｭｰﾄﾘｱﾙ用.
	private bool mTutorialClick;

	/// <summary>
	/// 初期化.
	/// </summary>
	public override void Initialize() {
		// 表示シーン設定.
		mScene = GameObject.Find(GetType().ToString());
		// ステップ初期化.
		mStep = STEP.INIT;
		// 終了時の選択初期化.
		mEnd = 0;
		// 情報タイプ初期化.
		mInfoType = mInfoReq = TYPE.HEROINFO;

		// ｽﾃｰﾀｽ.
		mInfoStat = false;
		// ｽｷﾙ詳細.
		mInfoSkill = null;
		// アクセサリ詳細.
		mInfoAcsInfo = null;

		// ﾓｰｼｮﾝ選択.
		mInfoMotion = false;
		// ﾎﾞｲｽ選択.
		mInfoVoice = false;
		// ﾓｰｼｮﾝ.
		mInfoMotionType = MotionManager.MOTION_TYPE.NONE;
		// ﾎﾞｲｽ.
		mInfoVoiceType = VOICE_TYPE.NONE;
		// ﾋﾞｭｰｱｯﾌﾟ.
		mInfoViewUp = false;
		// ﾋﾞｭｰｱｯﾌﾟ状態.
		mInfoViewRate = 0.0f;
		// 限界突破メニュー.
		mInfoPromote = false;
		// 限界突破の石召喚ﾌﾗｸﾞ.
		mInfoPromoteStone = false;
		// 限界突破の石購入ﾌﾗｸﾞ.
		mInfoPromoteBuy = 0;
		// 限界突破のﾚﾍﾞﾙ全強化ﾌﾗｸﾞ.
		mInfoPromoteAll = 0;
		// 限界突破の石召喚ﾌﾗｸﾞ.
		mInfoPromoteEx = 0;

		// ｱｲﾃﾑ表示.
		mInfoItem = false;
		// 豪華カード表示(演出中).
		mInfoRich = false;
		// 豪華カード表示.
		mInfoRichCard = false;
		// ﾓｰｼｮﾝ停止状態.
		mInfoInvis = mInfoPeep = false;
		// The peep height goes back to 0 together with the invis and peep flags. This keeps a
		// later look-in view from starting at a stale camera height.
		mInfoPeepY = 0.0f;
		// 情報確認済み
		mHello = false;

		/* 装備周り. */
		// ｱｸｾｻﾘ装備中ではない.
		mInfoAccessory = 0;
		// Both accessory selections are cleared to null, so the first pass through the accessory
		// flow begins with nothing selected. Callers have to check for null before using either
		// one.
		mInfoAcsSel = null;
		mInfoAcsRpl = null;
		// ｱｸｾｻﾘ全種類の中止ﾎﾞﾀﾝ.
		mInfoAcsAll = false;
		// ｱｸｾｻﾘ開放.
		mInfoAcsRelease = false;
		// アクセサリ取り外し.
		mInfoAcsRemoval = false;
		// The removal sub-state uses 0 to mean no stone choice made yet. The field comment lists
		// only 1 (one stone) and 2 (all stones), so 0 acts as the unset value.
		mInfoAcsRmvStone = false;
		mInfoAcsRmvBuy = 0;
		// ｱｸｾｻﾘ開放実行確認表示.
		mInfoAcsRmvConfirm = false;
		// アクセサリ新規装備.
		mInfoAcsEquip = false;
		// アクセサリ新規装備実行確認.
		mInfoAcsEquipConfirm = false;
		// ｱｸｾｻﾘ入れ替え用表示条件.
		mInfoAcsReplace = mInfoAcsReplaceConfirm = 0;
		// The replace flow starts at state 0 (choosing the character and target), as listed in the
		// field comment for mInfoAcsReplaceConfirm, with the stone prompt hidden.
		mInfoAcsReplaceStone = false;
		// ｱｸｾｻﾘ入れ替え用アイテムID.
		mInfoAcsReplaceItm = 0;
		// ｱｸｾｻﾘ入れ替え用アイテム所持数.
		mInfoAcsReplaceOwn = mInfoAcsReplaceCost = 0;
		// ｱｸｾｻﾘ入れ替え用購入数.
		mInfoAcsReplaceBuy = 0;
		// ｱｸｾｻﾘ入れ替え用表示ﾘｽﾄ.
		mInfoAcsRplLst = new List<Transform>();
		// The list and dictionary are created empty rather than left null. Code that reads them
		// before any accessory is listed then sees zero entries instead of throwing.
		mInfoAcsRplChar = new Dictionary<int, CharData>();
		// ｱｸｾｻﾘ上書き用.
		mInfoAcsOver = false;
		// ｱｸｾｻﾘ上書き用表示条件.
		mInfoAcsOverItm = 0;
		// ｱｸｾｻﾘ上書き用アイテム所持数.
		mInfoAcsOverOwn = mInfoAcsOverCost = 0;
		// ｱｸｾｻﾘ上書き用購入数.
		mInfoAcsOverBuy = 0;
		// Both the overwrite confirm and the overwrite stone prompt start hidden, matching the
		// other accessory sub-flows. mInfoAcsOver itself is cleared a few lines above.
		mInfoAcsOverConfirm = false;
		mInfoAcsOverStone = false;

		// ｱｸｾｻﾘ開放.
		// ｱｸｾｻﾘ開放表示条件.
		// 石条件.
		mInfoAcsReOk = false;
		// 石条件.
		mInfoAcsReItm = 0;
		// 石条件.
		mInfoAcsReOwn = mInfoAcsReCost = 0;
		// 制限レベル.
		mInfoAcsReq = 0;

		// 0 is the normal mode. The field comment lists 1 for swap and 2 for the mansion reload.
		mInfoAcsChg = 0;

		/* 着色周り. */
		// カラーチェンジ実行確認表示.
		mInfoColchgConfirm = false;
		// カラーチェンジ結果表示.
		mInfoColchgResult = false;
		// 着色中ID.
		mColchgCrnt = 0;
		// 着色候補インデックス.
		mColchgIdx = -1;
		// 着色候補リスト.
		mColchgLst = null;
		// 着色選択中候補.
		mColchgSel = null;
		// 着色予約.
		mColchgNew = 0;
		// 着色が入る範囲.
		mColchgMax = 0;
		// ｶﾗｰ一覧のﾘｾｯﾄ.
		mColchgReq = false;
		// 石の購入数.
		mColchgBuy = 0;
		// ﾒﾆｭｰ表示.
		mMenu = false;

		// ﾌﾟﾛﾌｨｰﾙ.
		mInfoData = null;					// ｷｬﾗｸﾀﾃﾞｰﾀ.

		// 解放予定の紋章アイテムID(ｼﾞｬﾝﾙ順).
		mPromoteReq = new List<int>();
		// 強化済み音データ再生用(ｼﾞｬﾝﾙ順).
		mPromoteDone = new List<int>();
		// 強化済み全強化用(ｼﾞｬﾝﾙ順).
		mPromoteUseAll = new List<int>();
		// 現在表示している強化したリスト番号.
		mPromoteNo = -1;
		// 解放に必要な紋章石消費数.
		mPromoteCost = 0;
		// 解放に必要な紋章石の残り数.
		mPromoteStone = 0;
		// 必要分の紋章石の内訳.
		mPromoteAllCost = new Dictionary<int, List<int>>();

		// 解放に必要な紋章ﾊﾟﾗﾒｰﾀ.
		mPromoteParam = new ItemPromoteParam[6];
		// 解放可否 0=可/1=文字不足/2=個数不足/3=紋章ﾏｽﾀなし.
		mPromoteAble = new int[6];
		// 限界突破の状態
		mPromoteStep = PROMOTE.NONE;
		// 限界突破後確認.
		mPromoteExDone = new List<int>();

		// 成長.
		mGrowth = 0;
		// 強化用に一括強化を使用する場合.
		mGrowthList = false;
		// 一括強化の実行状態.
		mGrowthConfirm = false;
		// 強化の石不足状態.和強化の石不足状態. 0=通貨不足 / 1=所持石不足 / 2=Lv回数不足 / 3=石を使った結果
		mGrowthAuth = 0;
		// 強化の石不足状態のClick有効無効.
		mGrowthAuthClick = false;
		// 変化前.
		mGrowthLvl = 0;
		// 変化前.
		mGrowthExp = 0;
		// 変化前.
		mGrowthLmt = 0;
		// 演出用ｱｲﾃﾑﾘｽﾄ.
		mGrowthItem = new List<ItemData>();

		// スキル.
		mSklup = 0;

		// ﾋﾞｭｰｱｯﾌﾟ.
		mIsView = false;
		// 覚醒.
		mIsWakeup = false;
		// キャプチャ表示.
		mIsCapture = 0;
		// キャプチャ初期化.
		mHeroCapture = null;

		// Two slots each, and mOption and mOptionName are created together with the same length.
		// Code that walks one array by index assumes the other has the same number of entries, so
		// resize both or neither.
		mOption = new GameObject[2];
		// Same length as mOption above; each name is read together with the GameObject at the same
		// index.
		mOptionName = new string[2];
		// 演出用ステージ.
		mAuth = null;

		// 認証へ.
		SceneManager.GetInstance().ActiveScene(typeof(SceneAuth), null);
	}
}
