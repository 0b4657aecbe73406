/*
 * Holds the player's profile, currencies, stamina and tutorial progress, fills them from server
 * protocol objects through CopyUserData and its helpers, and pushes changes back through
 * NetworkManager requests whose IDs it returns. Tutorial progress has three parts: a sequential
 * TutorialData step plus two 64-bit flag sets for one-off tutorials. Stamina is kept as a server
 * value and a base time per type, and updateStamina derives display values from these against the
 * current time. SetReferenceItemTable must run before CopyUserData, which passes item lists to
 * that table.
 */
using System;
using System.Collections.Generic;

/*
 *  @class ユーザーデータ
*/
public class UserData : BaseData
{
	/// <summary>
	/// Steps run in numeric order, since EndThisTutrial and NextTutorial advance by adding one;
	/// there are 43 steps, numbered 0 to 42.
	/// </summary>
	public enum TutorialData
	{
		TD_NameEntry,        //< 名前入力画面
		TD_1stScenario,      //< 1章シナリオパート(序章)
		TD_1stBattle,        //< 1章バトル
		TD_2ndScenario,      //< 1章シナリオパート(2nd)
		TD_SpiritGacha,      //< 精霊ガチャ
		TD_HeroDeck,         //< ヒーローデッキ
		TD_3rdScenario,      //< 1章シナリオパート(3rd)
		TD_2ndBattle,        //< 2章バトル
		TD_HeroEquip,        //< ヒーローの装備とポジション
		TD_4thScenario,      //< 1章シナリオパート(4th)
		TD_3rdBattle,        //< 3章バトル
		TD_HeroPromote,		 //< ヒーロー進化
		TD_5thScenario,      //< 1章シナリオパート(5th)
		TD_ScenarioEnd,      //< コマンド全開放前までのチュートリアル終了
		TD_1stChapter,       //< 1章を終了
		TD_CityOpen,         //< 街開放
		TD_CityBuild,        //< 建造物チュートリアルパート
		TD_CityGold,         //< 金の取り集めチュートリアル
		TD_CityUpgrade,      //< ヒーローの街の建物アップグレードのチュートリアル
		TD_CityEnd,          //< 街チュートリアルの終了
		TD_2ndChapter,       //< 2章をチュートリアルで行く
		TD_SubQuestOpen,     //< サブクエスト開放
		TD_SubQuestOpenEnd,  //< サブクエスト終了
		TD_MultiQuestOpen,   //< マルチクエスト開放
		TD_MultiQuestOpenEnd,//< マルチクエスト終了
		TD_1stMikoOpen,      //< 巫女召喚開放
		TD_1stMikoOpenEnd,   //< 巫女召喚開放終了
		TD_HardQuestOpen,    //< ハードクエスト開放
		TD_HardQuestOpenEnd, //< ハードクエスト開放終了
		TD_2ndMikoOpen,      //< 巫女召喚で巫女出たよチュートリアル
		TD_2ndMikoOpenEnd,   //< 巫女召喚で巫女出たよチュートリアル終了
		TD_3rdMikoOpen,      //< 精霊屋チュートリアル
		TD_3rdMikoOpenEnd,   //< 精霊屋チュートリアル終了
		TD_4thMikoOpen,      //< 巫女合成チュートリアル①
		TD_4thMikoOpenEnd,   //< 巫女合成チュートリアル終了
		TD_5thMikoOpen,      //< 巫女合成チュートリアル②
		TD_5thMikoOpenEnd,   //< 巫女合成チュートリアル終了
		TD_6thMikoOpen,      //< ヤミー様開放
		TD_6thMikoOpenEnd,   //< ヤミー様開放終了
		TD_EndingMovie,      //< チュートリアル終了後ムービー
		TD_7thMikoOpen,      //< ヤミー様開放２
		TD_7thMikoOpenEnd,   //< ヤミー様開放２
		TD_2ndEndingMovie,   //< チュートリアル終了後ムービー

		/// <summary>
		/// Max is 43, one past the last step: EndThisTutrial stops there and setNowTutNo falls back
		/// to it for unknown numbers.
		/// </summary>
		Max,
	}

	/// <summary>
	/// Bit set of finished SingleTutorial entries, loaded in CopyUserInfo.
	/// </summary>
	public long mSingleTutorialFlag { get; set; }

	/*
	 * 単発チュートリアル用
	 * 該当のチュートリアルが終わっているかどうか
	 */
	public bool IsFinishSingleTutorial(SingleTutorial st) {
		long m = (long)st;
		// True only when every bit of st is set: flag 0x5 with ST_FirstUserTitle (0x4) gives 0x4
		// == 0x4, so true. NONE (0) always counts as finished.
		return ( (mSingleTutorialFlag & m) == m);
	}

	/*
	 * 単発チュートリアル用
	 * 該当のチュートリアルを終了する
	 */
	public int EndSingleTutorial(SingleTutorial st) {

		long m = (long)st;
		// The bit is set locally before the command is built from this object, and the request ID
		// is returned; -1 goes where UploadProveRewardLastBrowseNumber passes its number.
		mSingleTutorialFlag |= m;

		return NetworkManager.Request (new UserMiscUpdateCmd (this,-1));
	}

	public long mSingleTutorial2Flag { get; set; }

	/*
	 * 単発チュートリアル2用
	 * 該当のチュートリアルが終わっているかどうか
	 */
	public bool IsFinishSingleTutorial2(SingleTutorial2 st) {
		// Same check as IsFinishSingleTutorial, against the second flag set.
		long m = (long)st;
		return ( (mSingleTutorial2Flag & m) == m);
	}
	/*
	 * 単発チュートリアル2用
	 * 該当のチュートリアルを終了する
	 */
	public int EndSingleTutorial2(SingleTutorial2 st) {
		
		long m = (long)st;
		// Same order as EndSingleTutorial: set the bit first, then send the update built from this
		// object.
		mSingleTutorial2Flag |= m;
		
		return NetworkManager.Request (new UserMiscUpdateCmd (this,-1));
	}

	/// <summary>
	/// Each member is one bit of a long, from bit 0 up to bit 59 (0x800000000000000); values past
	/// 0x7FFFFFFF need the long base type.
	/// </summary>
	[System.Flags]
	public enum SingleTutorial : long
	{
		NONE 						= 0x0,				// なんもない
		ST_FirstDungeon 			= 0x0000000001,
		ST_FirstHeroGrowth 			= 0x0000000002,		// ヒーロー成長チュートリアル
		ST_FirstUserTitle 			= 0x0000000004,		// 称号セット案内
		ST_FirstPartyPosition 		= 0x0000000008,		// パーティポジション編成案内
		ST_FirstMikoOpen 			= 0x0000000010,		// 巫女が開放された
		ST_FirstDownload 			= 0x0000000020,		// データの挙動が怪しいチュートリアル
		ST_FirstTypeInfo 			= 0x0000000040,		// 遺跡マッピング
		ST_FirstActCtRecover 		= 0x0000000080,		// A/C回復の案内、終わり
		ST_FirstChallange 			= 0x0000000100,		// チャレンジ案内
		ST_FirstMikoPresent 		= 0x0000000200,		// 巫女プレゼント
		ST_ChallangeStart 			= 0x0000000400,		// 挑戦状ゲット
		ST_FirstGetSSRSpirit 		= 0x0000000800,		// SSR精霊との初対面
		ST_FirstBuyHeroStone 		= 0x0000001000,		// ヒーロー特化丸購入の案内
		ST_BossAction 				= 0x0000002000,		// ボス戦チュートリアル
		ST_FirstSubQuest 			= 0x0000004000,		// 小依頼初めの案内
		ST_AttributeBlue 			= 0x0000008000,		// 天空属性の案内
		ST_FirstMulti100 			= 0x0000010000,		// 大依頼版チュートリアル 大依頼がオープンした際の初回チュートリアル
		ST_Break 					= 0x0000020000,		// オーバーブレイク
		ST_AttributeRed 			= 0x0000040000,		// 灼熱属性
		ST_CLOUD01 					= 0x0000080000,		// 妖魔との邂逅
		ST_CLOUD02 					= 0x0000100000,		// 妖魔との戦闘
		ST_CLOUD03 					= 0x0000200000,		// 咳込み
		ST_CLOUD04 					= 0x0000400000,		// 状態異常としての確認
		ST_CLOUD05 					= 0x0000800000,		// スキル付与
		ST_CLOUD06 					= 0x0001000000,		// 継戦者
		ST_CLOUD07 					= 0x0002000000,		// ピュエラみっく
		ST_CLOUD08 					= 0x0004000000,		// 妖魔と邂逅ちょ再び
		ST_ProveOpen 				= 0x0008000000,		// 挑戦状解禁時
		ST_FirstProve 				= 0x0010000000,		// 挑戦状初回発動
		ST_FirstMulti120 			= 0x0020000000,		// 大依頼初回開放時、上限アップ
		ST_FirstMikoCraft 			= 0x0040000000,		// カートゥーンに巫女を捧げた
		ST_FirstMikoPowerup			= 0x0080000000,		// 限界突破禁止巫女の案内
		ST_RookieCampaign 			= 0x0100000000,		// ビギナーキャンペーンを登録
		ST_FirstGuildOpen 			= 0x0200000000,		// ギルド解禁時
		ST_FirstHeroCamera 			= 0x0400000000,		// ヒーローカメラを初めて設定された
		ST_FirstHeroColchg 			= 0x0800000000,		// ヒーローカラーを初めて変更した
		ST_SecondChallange 			= 0x1000000000,		// 挑戦状2回目
		ST_GuestQuest				= 0x2000000000,		// ゲストが配置された
		ST_TowerFaild 				= 0x4000000000,		// 指定の階で死んだら開放
		ST_CaniPot  				= 0x8000000000,		// 闘技場
		ST_CaniPotFirst 			= 0x10000000000,	// ランキング順位 確定時
		ST_FirstGuild 				= 0x20000000000,	// ギルド入りチュートリアル
		ST_FirstGuildLobby 			= 0x40000000000,	// ギルドラウンジチュートリアル
		ST_FirstGuildAttend 		= 0x80000000000,	// ギルド出席チュートリアル
		ST_FirstTowerParty 			= 0x100000000000,	// 異相断層_パーティ編成
		ST_FirstGuildPowerup 		= 0x200000000000,	// ギルド補正案内チュートリアル
		ST_FirstGuildTable 			= 0x400000000000,	// ギルドテーブルチュートリアル
		ST_FirstGuildHelpButton 	= 0x800000000000,	// ギルドヘルプボタンチュートリアル
		ST_JoinGuild 				= 0x1000000000000,	// 初めてギルドに入った
		ST_FirstCompose 			= 0x2000000000000,	// 初めて合成＆売却機能が解放された
		ST_FirstGuildMission 		= 0x4000000000000,	// 初めてGシンジ案内
		ST_FirstPvPSelecter 		= 0x8000000000000,	// PvPセレクター画面チュートリアル
		ST_FirstPvpOpen 			= 0x10000000000000,	// PvPセレクター画面チュートリアル
		ST_FirstMediumGachaOpen 	= 0x20000000000000,	// 中ガチャ解放チュートリアル
		ST_FirstPvpMikoMenu 		= 0x40000000000000,	// ユーザーランク100到達時 巫女メニュー解禁チュートリアル
		ST_FirstHeroPromoteExtra 	= 0x80000000000000,	// 初めてヒーロー進化ギルド特効が追加された
		ST_FirstHeroSkillLevelUp 	= 0x100000000000000, // スキルレベル上昇の説明
		ST_FirstPvPFriend 			= 0x200000000000000,		// ぺおぺおを倒す
		ST_Promote01				= 0x400000000000000,		// 覚醒ファーストミッション 1
		ST_Promote02				= 0x800000000000000,		// 覚醒ファーストミッション 2 
	}

	[System.Flags]
	public enum SingleTutorial2 : long
	{
		NONE 						= 0x0,					// なんもない
		/// <summary>
		/// The k in 1 &lt;&lt; (k - 1) gives bit k - 1: ST2_Volume02Open is bit 0 and ST2_59 is bit
		/// 59.
		/// </summary>
		ST2_Volume02Open			= 1 << (1 - 1),			// 2章解禁
		ST2_MelMelSearch			= 1 << (2 - 1),			// メルメル探し
		ST2_CaniPot2				= 1 << (3 - 1),			// 弱い方を倒す
		ST2_03						= 1 << (4 - 1),
		ST2_04						= 1 << (5 - 1),
		ST2_05						= 1 << (6 - 1),
		ST2_06						= 1 << (7 - 1),
		ST2_07						= 1 << (8 - 1),
		ST2_08						= 1 << (9 - 1),
		ST2_09						= 1 << (10 - 1),
		ST2_10						= 1 << (11 - 1),
		ST2_11						= 1 << (12 - 1),
		ST2_12						= 1 << (13 - 1),
		ST2_13						= 1 << (14 - 1),
		ST2_14						= 1 << (15 - 1),
		ST2_15						= 1 << (16 - 1),
		ST2_16						= 1 << (17 - 1),
		ST2_17						= 1 << (18 - 1),
		ST2_18						= 1 << (19 - 1),
		ST2_19						= 1 << (20 - 1),
		ST2_20						= 1 << (21 - 1),
		ST2_21						= 1 << (22 - 1),
		ST2_22						= 1 << (23 - 1),
		ST2_23						= 1 << (24 - 1),
		ST2_24						= 1 << (25 - 1),
		ST2_25						= 1 << (26 - 1),
		/// <summary>
		/// From here the shift is done on long; on int, 1 &lt;&lt; 31 is negative and 1 &lt;&lt; 32
		/// wraps back to 1, because int shifts use only the low five bits of the count.
		/// </summary>
		ST2_26						= (long)1 << (27 - 1),
		ST2_27						= (long)1 << (28 - 1),
		ST2_28						= (long)1 << (29 - 1),
		ST2_29						= (long)1 << (30 - 1),
		ST2_30						= (long)1 << (31 - 1),
		ST2_31						= (long)1 << (32 - 1),
		ST2_32						= (long)1 << (33 - 1),
		ST2_33						= (long)1 << (34 - 1),
		ST2_34						= (long)1 << (35 - 1),
		ST2_35						= (long)1 << (36 - 1),
		ST2_36						= (long)1 << (37 - 1),
		ST2_37						= (long)1 << (38 - 1),
		ST2_38						= (long)1 << (39 - 1),
		ST2_39						= (long)1 << (40 - 1),
		ST2_40						= (long)1 << (41 - 1),
		ST2_41						= (long)1 << (42 - 1),
		ST2_42						= (long)1 << (43 - 1),
		ST2_43						= (long)1 << (44 - 1),
		ST2_44						= (long)1 << (45 - 1),
		ST2_45						= (long)1 << (46 - 1),
		ST2_46						= (long)1 << (47 - 1),
		ST2_47						= (long)1 << (48 - 1),
		ST2_48						= (long)1 << (49 - 1),
		ST2_49						= (long)1 << (50 - 1),
		ST2_50						= (long)1 << (51 - 1),
		ST2_51						= (long)1 << (52 - 1),
		ST2_52						= (long)1 << (53 - 1),
		ST2_53						= (long)1 << (54 - 1),
		ST2_54						= (long)1 << (55 - 1),
		ST2_55						= (long)1 << (56 - 1),
		ST2_56						= (long)1 << (57 - 1),
		ST2_57						= (long)1 << (58 - 1),
		ST2_58						= (long)1 << (59 - 1),
		ST2_59						= (long)1 << (60 - 1),
	};

	public bool isEnableByReviewCampaign() {
		// True only for a status of 0 or 1; every other value, including negatives, gives false.
		return ((reviewCampaignStatus == 0) || (reviewCampaignStatus == 1));
	}

	// タイトル情報
	public int frontNicknameId = 0;		// 前
	public int backNicknameId = 0;		// 後
	public int	setNicknameId = 0;		// 称号

	// コメント
	public string comment;

	public int nameChangeResponseStatus;	// 名前の変更結果、レスポンスからは→UserNameCmd.cs
	public int commentChangeResponseStatus;

	public long totalHeroPower;		/// 総戦闘力
	/// <summary>
	/// One StaminaInfo per StaminaInfoType below MAX, created in the constructor and overwritten in
	/// place by updateStamina.
	/// </summary>
	private StaminaInfo[] staminaInfo = new StaminaInfo[(int)StaminaInfoType.MAX];	// スタミナ

	// 所持情報
	public int gold;
	public int heroStoneCharge;
	public int heroStoneFree;
	public int medal;
	public int friendPoint;
	public int userLevel;
	public int userExp;
	public string name = string.Empty;
	public string friendId = string.Empty;
	public System.DateTime birthday = NONE_SET_BIRTHDAY;
	
	/// <summary>
	/// DateTime ticks are 100 ns, so a tick difference divided by 10,000,000 gives whole seconds.
	/// </summary>
	public static readonly long TIME_BASE = 10000000L;
	/// <summary>
	/// Seconds per recovered point: normal stamina every 180 s, dungeon stamina every 3600 s,
	/// chosen by index in updateStamina.
	/// </summary>
	public static readonly int RECOVERY_STAMINA_TIME = 180;
	public static readonly int RECOVERY_STAMINA_DUNGEON_TIME = 3600;

	private UserData.TutorialData mNowTutNo;
	private ItemTable refItemTable;

	/// <summary>
	/// Marker for an unset birthday: IsEnableBirthday compares ticks against it, so a server
	/// birthDay of 0, converted the same way in CopyUserInfo, counts as unset.
	/// </summary>
	private static readonly DateTime NONE_SET_BIRTHDAY = new DateTime( ProjectUtil.ConvertTimeToTicks (0));

	public int reviewCampaignStatus;

	public UserData()
	{
		// Fills every slot so the stamina getters never hand out null.
		for (int i = 0; i < this.staminaInfo.Length; ++i)
		{
			this.staminaInfo[i] = new StaminaInfo();
		}
	}

	public UserData.TutorialData TutorialNo
	{
		get { return mNowTutNo; }
	}
	
	public bool IsEnableBirthday
	{
		get { return ( this.birthday.Ticks != UserData.NONE_SET_BIRTHDAY.Ticks ); }
	}

	/// <summary>
	/// Example: at TD_1stBattle (2) the step becomes TD_2ndScenario (3); at Max it stays Max.
	/// ConnectTutorial then decides whether to report the change.
	/// </summary>
	public void EndThisTutrial()
	{
		// 最大なら最大のまま
		if( (int)(mNowTutNo) < (int)(UserData.TutorialData.Max) )
		{
			mNowTutNo = 1 + mNowTutNo;
		}
		else
		{
			mNowTutNo = UserData.TutorialData.Max;
		}
		this.ConnectTutorial();
	}
	public void NextTutorial()
	{
		// Unlike EndThisTutrial there is no upper check here, so the value can move past Max.
		mNowTutNo = 1 + mNowTutNo;
		this.ConnectTutorial();
	}

	/*
	 * 総戦闘力を更新
	 */
	public int UploadTotalHeroPower(long tmp){
		// Stored before the command is built from this object; returns the request ID.
		this.totalHeroPower = tmp;
		return NetworkManager.Request (new UserMiscUpdateCmd(this, -1));
	}
	
	/*
	 * チュートリアルが進んだことをサーバーに教える
	 */
	private void ConnectTutorial()
	{
		// The step just finished is the one before the new current step. Finishing any of the
		// three battle steps sends nothing; any other step sends the new step number, e.g.
		// finishing TD_NameEntry (0) makes the current step 1 and sends 1.
		UserData.TutorialData nowTutorial = mNowTutNo - 1;

		switch( nowTutorial ) {
		case UserData.TutorialData.TD_1stBattle:
		case UserData.TutorialData.TD_2ndBattle:
		case UserData.TutorialData.TD_3rdBattle:
			break;
		default:
			NetworkManager.Request( new TutorialSequenceCmd((int)(mNowTutNo))	);
			break;
		}
	}

	/*
	 * 報酬の参照番号
	 */
	public int UploadProveRewardLastBrowseNumber(int number){
		// Sends the misc update with number in the slot where the other callers pass -1.
		return NetworkManager.Request( new UserMiscUpdateCmd(this, number) );
	}

	/*
	 * アイテム参照テーブルの登録
	 */
	public void SetReferenceItemTable(ItemTable t) {
		this.refItemTable = t;
	}
// ---------------------

	public int GetHeroStone() {
		// Total hero stones is the charged count plus the free count.
		return this.heroStoneCharge + this.heroStoneFree;
	}

// ---------------------
// 画面情報
	private int[] staminaMax
	{
		// Built anew on each access: index 0 (NORMAL) comes from the level table for userLevel,
		// index 1 (DUNGEON) is fixed at 5, matching StaminaInfoType order.
		get
		{
			return new int[] { UserUtil.GetStaminaMax(this.userLevel), 5 };
		}
	}

	private void updateStamina()
	{
		if (this.staminaInfo == null) return;
		for (int i = 0; i < this.staminaInfo.Length; ++i)
		{
			// Whole seconds since the stored base time, as the tick difference divided by
			// TIME_BASE.
			long delta = (TimeManager.Now.Ticks - this.staminaBaseTime[i]) / UserData.TIME_BASE;
			int seconds = i == 0 ? UserData.RECOVERY_STAMINA_TIME : UserData.RECOVERY_STAMINA_DUNGEON_TIME;
			this.staminaInfo[i].max = this.staminaMax[i];
			// Example: stored 10, 400 s elapsed and a 180 s interval give 10 + 2 = 12 points, and
			// the next point arrives in 180 - 40 = 140 s.
			this.staminaInfo[i].stamina = this.stamina[i] + (int)(delta / seconds);
			this.staminaInfo[i].time = seconds - (int)(delta % seconds);
			// Full stamina is capped at max with no countdown. If max is 0 (level not in the
			// table), stamina of 0 or more drops to 0 here and bar becomes 0/0, which is NaN for
			// float division.
			if (this.staminaInfo[i].stamina >= this.staminaInfo[i].max)
			{
				this.staminaInfo[i].stamina = this.staminaInfo[i].max;
				this.staminaInfo[i].time = 0;
			}
			this.staminaInfo[i].bar = (float)this.staminaInfo[i].stamina / (float)this.staminaInfo[i].max;
			//ローカル側が多い場合は、サーバーにはないアイテム回復を行った。
			//サーバーから手応答を受けると表示がレベルダウンするので防ぐ
			if( this.stamina[i] > this.staminaInfo[i].stamina ) {
				// This runs after bar is computed, so only the shown count is raised back to the
				// stored server value, while bar and time keep the clamped figures.
				this.staminaInfo[i].stamina = this.stamina[i];
			}
		}
	}

	/*
	 * 通常スタミナ情報を返す
	 */
	public StaminaInfo getStaminaInfo()
	{
		// Recomputes from the current time on every call; the returned object is shared and is
		// overwritten by the next call to either getter.
		this.updateStamina();
		return this.staminaInfo[(int)StaminaInfoType.NORMAL];
	}

	/*
	 * ダンジョンスタミナ情報を返す
	 */
	public StaminaInfo getStaminaDungeonInfo()
	{
		this.updateStamina();
		return this.staminaInfo[(int)StaminaInfoType.DUNGEON];
	}
// ---------------------

	private int[] stamina = new int[(int)StaminaInfoType.MAX];	// スタミナ
	/// <summary>
	/// Base times are held as ticks, converted from protocol values in CopyUserStatus.
	/// </summary>
	private long[] staminaBaseTime = new long[(int)StaminaInfoType.MAX];	// 最後にスタミナ回復した時間

/*
 * スタミナ情報
 */
public enum StaminaInfoType
{
	/// <summary>
	/// Member order gives the array indexes, and MAX sizes the stamina arrays.
	/// </summary>
	NORMAL,				// 通常スタミナ
	DUNGEON,			// ダンジョンスタミナ
	MAX,				// 総数
}
	// 装備情報

	/** 装備チャット ID */
	private List<int> mEquipChatID = new List<int>();
	/// <summary>
	/// Returns the stored list itself, so caller changes alter this data; CopyUserCustomChat and
	/// SetEquipChat swap in a new list, leaving earlier references pointing at the old one.
	/// </summary>
	public List<int> equipChatID{
		get{ return mEquipChatID; }
	}

	/** ストック中のチャット ID */
	private List<int> mStockChatID = new List<int>();
	public List<int> stockChatID{
		get{ return mStockChatID; }
	}

	/*
	 * 素材ID
	 */
	public static readonly int[] MaterialSetId = {
		21001,
		21002,
		21003,
	};
	public int[] material = new int[3];

// ---------------------

	public void CopyUserData( ProtocolUserData data )
	{
		// Null data is ignored; otherwise info, status, items and chat are copied in that order,
		// each helper skipping a null part. refItemTable must be set beforehand, since the item
		// list is passed to it without a null check.
		if( data == null ) {
			return;
		}

		this.CopyUserInfo( data.info );
		this.CopyUserStatus( data.status );
		this.refItemTable.SetUserItemList( data.commonItemList);
		this.CopyUserCustomChat( data.chatData );
	}

	public void CopyUserInfo(ProtocolUserInfo info)
	{
		if( info == null ) {
			return;
		}

		this.name				= info.name;
		// Cast straight from the server number, so a value outside the enum is stored as is,
		// unlike setNowTutNo, which maps unknown numbers to Max.
		this.mNowTutNo			= (UserData.TutorialData)info.nowTutNo;
		this.friendId			= info.friendId;

		// タイトル
		this.backNicknameId		= info.backNicknameId;
		this.frontNicknameId	= info.frontNicknameId;
		this.setNicknameId		= info.setNicknameId;

		// コメント
		this.comment			= info.comment;	

		this.mSingleTutorialFlag = info.singleTutorialFlag;

		this.birthday			= new System.DateTime( ProjectUtil.ConvertTimeToTicks(info.birthDay) );

		this.totalHeroPower = info.totalHeroPower;	// 総戦闘力.

		this.reviewCampaignStatus = info.reviewCampaignStatus;

		this.mSingleTutorial2Flag	= info.singleTutorialFlag2;
	}

	public void CopyUserStatus(ProtocolUserStatus status)
	{
		if( status == null ) {
			return;
		}

		this.stamina[(int)StaminaInfoType.NORMAL]					= status.stamina;
		this.staminaBaseTime[(int)StaminaInfoType.NORMAL]			= ProjectUtil.ConvertTimeToTicks(status.staminaBaseTime);
		this.stamina[(int)StaminaInfoType.DUNGEON]					= status.staminaD;
		this.staminaBaseTime[(int)StaminaInfoType.DUNGEON]			= ProjectUtil.ConvertTimeToTicks(status.staminaDBaseTime);
		this.userExp				= status.userExp;
		this.userLevel				= status.userLevel;
		// Runs after userLevel is stored so the stamina maximum is looked up for the new level.
		this.updateStamina();

	}

	public void CopyUserCustomChat(ProtocolUserCustomChat customChat)
	{
		if( customChat == null ) {
			return;
		}

		// チャット情報
		this.mEquipChatID = customChat.equipChatList;
		this.mStockChatID = customChat.stockChatList;
		
	}
// ---------------------
	public void setNowTutNo(int no){
		// Maps no to the member with that value, or to Max if none matches: 3 gives
		// TD_2ndScenario, 99 gives Max. The request is always sent, battle steps included, unlike
		// ConnectTutorial.
		UserData.TutorialData setData = UserData.TutorialData.Max;
		UserData.TutorialData[] TutorialDatas = (UserData.TutorialData[]) System.Enum.GetValues (typeof(UserData.TutorialData));
		foreach (UserData.TutorialData data in TutorialDatas) {
			if( (int)data == no ) {
				setData = data;
				break;
			}
		}
		mNowTutNo = setData;
		NetworkManager.Request(new TutorialSequenceCmd((int)mNowTutNo));

	}
// ---------

	/*
	 * IProcessのメソッド
	 */
	protected override int RequestData()
	{
		// Login request whose callback is CopyUserData, so the returned profile fills this object;
		// IsRequestDone polls NetworkManager with mReqId.
		int flag = NetworkManager.Request(new LoginCmd( new CbUserData( CopyUserData )));
		return flag;
	}
	protected override bool IsRequestDone()
	{
		bool isFinish = NetworkManager.IsDone(mReqId);
		return isFinish;
	}

	/*
	 * コメントの設定リクエスト
	 */
	public int SetUserCommentRequest(string comment){
		// Nothing changes locally here; UserCommentCmd hands the server's reply to DataManager.
		int reqId = NetworkManager.Request( new UserCommentCmd(comment) );
		return reqId;
	}

	/*
	 * 名前の変更
	 */
	public int SetUserNameRequest(string name){
		int reqId = NetworkManager.Request( new UserNameCmd(name) );
		return reqId;
	}

	/*
	 * スタミナ回復のリクエスト
	 */
	public int RecoveryStamina(bool useItem, int itemId, bool dungeonFlag, int useNum)
	{
		// CopyUserData is passed as the callback so the server's data after recovery refreshes
		// stamina and status.
		RecoveryStaminaCmd cmd = new RecoveryStaminaCmd( useItem, itemId, dungeonFlag, new CbUserData(this.CopyUserData), useNum );
		int reqId = NetworkManager.Request(cmd);
		return reqId;
	}

	/*
	 * チャットセット
	 */
	public int SetEquipChat(List<int> equipChatList)
	{
		// mEquipChatID is replaced only when the response arrives, with the list the server
		// returns rather than the one sent.
		UserChatEquipCmd cmd = new UserChatEquipCmd( equipChatList, (UserChatEquipCmd.Response response)=>{
			this.mEquipChatID = response.equipChatList;
		} );
		int reqId = NetworkManager.Request(cmd);

		return reqId;
	}
	
	/// <summary>
	/// 誕生日設定をリクエストします
	/// </summary>
	/// <returns>The set user birthday request.</returns>
	/// <param name="b">誕生日のDateTime</param>
	public int SetUserBirthday(System.DateTime b)
	{
		// Set locally before the update command is built from this object.
		this.birthday = b;
		return NetworkManager.Request( new UserMiscUpdateCmd( this, -1 ) );
	}

}
