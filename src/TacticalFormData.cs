/*
 * Holds tactical formation coefficient data, deck models and the base settings for actions. A
 * TacticalFormData component carries a serialized formList; each formation has tables of base stat
 * coefficients plus level growth steps. TacticalForm.SetTacticalFormData loads that component from
 * an asset bundle and deep-copies every entry into a static list, stamping each with its array
 * index as form ID, and GetTacticalFormParam then serves entries by that index.
 * TacticalFormParam.GetParam turns a table index and a level into coefficients by interpolating
 * between growth steps. UserDeck, UserDeckPvp and UserDeckMulti copy decks to and from protocol
 * objects, and UserDeckPvp also formats skill start conditions as display text.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/*
 *	@class  TacticalFormData
 *	@brief  フォーメーションパラメータデータ
 */
public class TacticalFormData: ProjectBehaviour
{
	/// <summary>
	/// Authoring data for formations; when TacticalForm copies it, each entry's position in this
	/// array becomes its form ID.
	/// </summary>
	public TacticalFormParam[] formList;

	/* *
	 * @brief 初期化
	 */
	public override void Initialize() {}

	/*
	 *	@struct TacticalFormParamOne
	 *	@brief 　フォーメーション変更レベル毎のパラメータ
	 */
	[Serializable]
	public struct TacticalFormParamOne
	{
		/// <summary>
		/// Coefficient set for one growth step, and also the shape GetParam returns after blending.
		/// </summary>
		public float hpCoeff; 
		public float physicsAttackCoeff; 
		public float magicAttackCoeff; 
		public float physicsDefenceCoeff;
		public float magicDefenceCoeff;

		//	コピー作成
		public TacticalFormParamOne( TacticalFormParamOne inPrm )
		{
			// Copied field by field; since every field is a float, the new value shares nothing
			// with the source.
			this.hpCoeff				= inPrm.hpCoeff;				//  HP係数値
			this.physicsAttackCoeff		= inPrm.physicsAttackCoeff;		//  物理攻撃係数値
			this.magicAttackCoeff		= inPrm.magicAttackCoeff;		//  魔法攻撃係数値
			this.physicsDefenceCoeff	= inPrm.physicsDefenceCoeff;	//  物理防御係数値
			this.magicDefenceCoeff		= inPrm.magicDefenceCoeff;		//  魔法防御係数値
		}
	}

	/*
	 *	@struct TacticalFormParamChange
	 *	@brief 　フォーメーション変更パラメータ
	 */
	[Serializable]
	public struct TacticalFormParamChange
	{
		public int level;					//  変化するレベル(2～)
		public TacticalFormParamOne param;	//  ステータスパラメータ

		//	コピー作成
		public TacticalFormParamChange( TacticalFormParamChange inPrm )
		{
			this.level	= inPrm.level;						//  変化するレベル(2～)
			// Nested copy so the step's coefficients are copied through the same constructor.
			this.param	= new TacticalFormParamOne(inPrm.param);//  ステータスパラメータ
		}
	}

	/*
	 *	@struct TacticalFormParamTable
	 *	@brief 　フォーメーション共通パラメータ
	 */
	[Serializable]
	public struct TacticalFormParamTable
	{
		/// <summary>
		/// Base coefficients of a table, treated by GetParam as the values at level 1 before any
		/// growth step applies.
		/// </summary>
		public float hpCoeff; 
		public float physicsAttackCoeff; 
		public float magicAttackCoeff; 
		public float physicsDefenceCoeff;
		public float magicDefenceCoeff;
		/// <summary>
		/// GetParam walks these steps in array order and stops at the first whose level is at least
		/// the requested one, so they are read as rising levels.
		/// </summary>
		public TacticalFormParamChange[] growth;

		//	コピー作成
		public TacticalFormParamTable( TacticalFormParamTable inPrm )
		{
			this.hpCoeff				= inPrm.hpCoeff;				//  HP係数値
			this.physicsAttackCoeff		= inPrm.physicsAttackCoeff;		//  物理攻撃係数値
			this.magicAttackCoeff		= inPrm.magicAttackCoeff;		//  魔法攻撃係数値
			this.physicsDefenceCoeff	= inPrm.physicsDefenceCoeff;	//  物理防御係数値
			this.magicDefenceCoeff		= inPrm.magicDefenceCoeff;		//  魔法防御係数値
			//	フォーメーション変更パラメータ
			if( inPrm.growth != null )
			{
				//	配列確保
				this.growth = new TacticalFormParamChange[inPrm.growth.Length];
				//	コピー作成
				for( int i=0 ; i<inPrm.growth.Length ; ++i )
				{
					// Each step is copied through its own copy constructor rather than sharing the
					// source array.
					this.growth[i] = new TacticalFormParamChange( inPrm.growth[i] );
				}
			}
			else
			{
				// A null source becomes an empty array, so a copied table never holds a null
				// growth list.
				this.growth = new TacticalFormParamChange[0];
			}
		}
	}

	/*
	 *	@struct TacticalFormParam
	 *	@brief 　フォーメーションパラメータ
	 */
	[Serializable]
	public struct TacticalFormParam
	{
		public string formName;				//  フォーメーション名
		/// <summary>
		/// Tables picked by index in GetParam; an index outside the array falls back to table 0.
		/// </summary>
		public TacticalFormParamTable[] param;
		public bool isPvp;					//	対人戦用フラグ
		/// <summary>
		/// Not saved with the asset; form is only set through the copy constructor from the
		/// caller's list index.
		/// </summary>
		[System.NonSerialized]
		public int form;					//  フォーメーションID

		//	コピー作成
		public TacticalFormParam( int inForm, TacticalFormParam inPrm )
		{
			// The ID comes from the caller, not from inPrm, because the source asset never stores
			// it.
			this.form = inForm;
			this.formName = inPrm.formName;
			//	フォーメーションパラメータ一覧
			this.param = new TacticalFormParamTable[inPrm.param.Length];
			// inPrm.param must not be null, since its Length sizes the new array.
			for( int i=0 ; i<inPrm.param.Length ; ++i ){
				this.param[i] = new TacticalFormParamTable(inPrm.param[i]);
			}
			this.isPvp = inPrm.isPvp;
		}

		/*
		 * @brief 有効なタクティカルフォーメーションのレベルテーブルから指定レベルのパラメータを取得する
		 * @param inIndex テーブル番号
		 * @param inLevel レベル
		 * @return パラメータ
		 */
		public TacticalFormParamOne GetParam( int inIndex, int inLevel = 1 )
		{
			// An out-of-range table index is clamped to 0, so param must hold at least one table.
			if( 0 > inIndex || inIndex >= param.Length ){
				inIndex = 0;
			}

			//	基本パラメータからセット
			TacticalFormParamOne inRes = new TacticalFormParamOne();
			// Start from the base coefficients; they are returned unchanged when the table has no
			// growth steps.
			inRes.hpCoeff				= param[inIndex].hpCoeff;
			inRes.physicsAttackCoeff	= param[inIndex].physicsAttackCoeff;
			inRes.magicAttackCoeff		= param[inIndex].magicAttackCoeff;
			inRes.physicsDefenceCoeff	= param[inIndex].physicsDefenceCoeff;
			inRes.magicDefenceCoeff		= param[inIndex].magicDefenceCoeff;

			//	レベル変更パラメータがあるか確認
			if( param[inIndex].growth != null && param[inIndex].growth.Length > 0 )
			{
				//	変化後のパラメータをセット
				TacticalFormParamOne inToParam	= new TacticalFormParamOne(inRes);
				// Level 1 is the level of the base coefficients, so the first interval runs from 1
				// to the first step's level.
				int inPrevLevel	= 1;
				int inToLevel	= inPrevLevel;
				//	レベル変更パラメータ毎の処理
				for( int i=0 ; i<param[inIndex].growth.Length ; ++i )
				{
					//  前の値を保存
					inRes = inToParam;					//  1つ前の状態をセット
					// After each pass inRes holds the step before this one and inToParam holds
					// this step, so on exit they bound the interval containing inLevel.
					inToParam = param[inIndex].growth[i].param;		//  変化レベル後のパラメータ
					inPrevLevel = inToLevel;			//  1つ前の変化レベル
					inToLevel = param[inIndex].growth[i].level;		//  変化レベル
					// Stop at the first step reaching the requested level; if none does, the loop
					// ends with the last step as the target and inLevel beyond it.
					if( inLevel <= param[inIndex].growth[i].level )
						break;
				}
				//  レベルが同じもしくは上回っている場合は変更終了時のパラメータをセット
				if( inLevel >= inToLevel )
				{
					// Covers a level exactly at a step and any level past the last step. Example:
					// base hp 1.0, steps {5: 2.0} and {10: 3.0}. Level 12 ends the loop with
					// target level 10 and gives 3.0. Level 7 breaks at step 10 with previous level
					// 5, so rate is (7-5)/(10-5)=0.4 and hp is Lerp(2.0, 3.0, 0.4)=2.4. Level 1
					// breaks at step 5 with previous level 1, matches neither branch and keeps
					// base 1.0.
					inRes = inToParam;
				}
				//  変更開始時のレベルより大きい値の場合は間をLerpを使用して間を求める
				else if( inLevel > inPrevLevel && inToLevel > inPrevLevel )
				{
					//  倍率を求める
					float inRate = (float)(inLevel - inPrevLevel) / (inToLevel - inPrevLevel);
					//  パラメータ設定
					inRes.hpCoeff				= Mathf.Lerp( inRes.hpCoeff,				inToParam.hpCoeff,				inRate );
					// The branch condition keeps inToLevel above inPrevLevel, so the rate's
					// divisor is never zero, and inPrevLevel < inLevel < inToLevel puts the rate
					// strictly between 0 and 1.
					inRes.physicsAttackCoeff	= Mathf.Lerp( inRes.physicsAttackCoeff,		inToParam.physicsAttackCoeff,	inRate );
					inRes.magicAttackCoeff		= Mathf.Lerp( inRes.magicAttackCoeff,		inToParam.magicAttackCoeff,		inRate );
					inRes.physicsDefenceCoeff	= Mathf.Lerp( inRes.physicsDefenceCoeff,	inToParam.physicsDefenceCoeff,	inRate );
					inRes.magicDefenceCoeff		= Mathf.Lerp( inRes.magicDefenceCoeff,		inToParam.magicDefenceCoeff,	inRate );
				}
				//  変更開始時のレベルより小さい値の場合は最初のパラメータをセット
			}
			//  レベル補正を考慮したパラメータを返す
			return inRes;
		}
	}
}

/// <summary>
/// Pairs a form ID with a character index and level; its static members hold the master formation
/// list and read per-user level and experience.
/// </summary>
public class TacticalForm
{
	//  フォーメーションID
	public int form;
	//  フォーメーションに所属してるキャラClassID
	public int charIndex;
	//  レベル
	public int level;

	//  コンストラクタ
	public TacticalForm(int inForm, int inCharIndex, int inLevel = 1)
	{
		//  フォーメーション
		this.form = inForm;
		//  キャラ系統
		this.charIndex = inCharIndex;
		//  レベル
		this.level = inLevel;
	}

	/// フォーメーションデータ
	private static List<TacticalFormData.TacticalFormParam> mFormList = null;
	/// <summary>
	/// Created on first read, so callers before SetTacticalFormData get an empty list instead of
	/// null.
	/// </summary>
	private static List<TacticalFormData.TacticalFormParam> FormList
	{
		get
		{
			if( mFormList == null ){
				mFormList = new List<TacticalFormData.TacticalFormParam>();
			}
			return mFormList;
		}
	}

	/// @brief フォーメーションデータを取得
	public static TacticalFormData.TacticalFormParam GetTacticalFormParam(int inForm)
	{
		// A form ID is a position in this list, as assigned in SetTacticalFormParam.
		if( 0 <= inForm && inForm < FormList.Count ){
			return FormList[inForm];
		}
		else{
			// Unknown IDs get a default struct whose formName and param are null and form is 0, so
			// callers must check param before calling GetParam on it.
			return new TacticalFormData.TacticalFormParam();
		}
	}

	/// @brief フォーメーションデータを全取得
	private static void SetTacticalFormParam( TacticalFormData tfd )
	{
		//  タクティカルデバイスデータマスター作成
		mFormList = new List<TacticalFormData.TacticalFormParam>();
		// The list is rebuilt from scratch, and each entry is stamped with its index so
		// GetTacticalFormParam(form) finds it by position.
		for( int inForm=0 ; inForm<tfd.formList.Length ; ++inForm ){
			//  情報登録
			TacticalFormData.TacticalFormParam inData = new TacticalFormData.TacticalFormParam( inForm, tfd.formList[inForm] );
			mFormList.Add(inData);
		}
	}
	/// フォーメーションデータを取得
	public static IList<TacticalFormData.TacticalFormParam> GetTacticalFormParamAll()
	{
		// Returns the same list object the class keeps, typed as IList, not a copy.
		return FormList;
	}

	/// タクティカルデバイスデータファイル初期化
	public static void SetTacticalFormData()
	{
		// If the bundle or its TacticalFormData component is missing, nothing is replaced and the
		// previous list stays in use.
		GameObject go = (GameObject)AssetUtil.GetAssetBundle("TacticalFormData");
		TacticalFormData tfd = (go != null ? go.GetComponent<TacticalFormData>(): null );
		if( tfd != null ){
			SetTacticalFormParam(tfd);
		}
	}

	//	通常レベルを取得する
	public static int GetNowLevel( int inForm )
	{
		// User progress is read from a dictionary keyed by form ID.
		Dictionary<int, ProtocolUserTacticalForm> dic = DataManager.GetAllCharaData().GetUserTacticalForm();
		if( dic != null && dic.ContainsKey(inForm) ){
			return dic[inForm].level;
		}
		// A form the user has no record for is treated as level 1, the level of the base
		// coefficients in GetParam.
		return 1;
	}

	//	通常経験値を取得する
	public static int GetNowExp( int inForm )
	{
		Dictionary<int, ProtocolUserTacticalForm> dic = DataManager.GetAllCharaData().GetUserTacticalForm();
		if( dic != null && dic.ContainsKey(inForm) ){
			return dic[inForm].exp;
		}
		// A form with no user record reports zero experience.
		return 0;
	}
}
/// <summary>
/// Client-side deck of five character slots plus a tactical form ID, convertible to and from
/// ProtocolUserDeck.
/// </summary>
public class UserDeck {
    /// <summary>
    /// Marks a deck built from dummy data; isDummyDeck compares against it.
    /// </summary>
    public readonly static int DUMMY_DECK_ID = -1;
    //  デッキID
    public int deckId;
    //  デッキ名称
    public string name;
    //  先頭に登録しているキャラクターのクラスID
    public int leaderIndex;
    //  キャラID
    public int[] charaId = new int[5];
    //	タクティカルフォーメーションID
    public int tacticalForm;

    //  ダミーデッキかどうか
    public bool isDummyDeck { get { return deckId == DUMMY_DECK_ID; } }

    // コンストラクタ
    public UserDeck() { }

    //  コピー作成
    public UserDeck( UserDeck ud ) {
        deckId = ud.deckId;
        name = ud.name;
        leaderIndex = ud.leaderIndex;
        // Copies exactly five entries, the length of this deck's array, so ud.charaId must hold at
        // least five.
        System.Array.Copy( ud.charaId, charaId, charaId.Length );
		tacticalForm = ud.tacticalForm;
    }

    // コンストラクタ
    public UserDeck(ProtocolUserDeck p) {
        deckId = p.deckId;
        name = p.name;
        leaderIndex = p.leaderIndex;
        System.Array.Copy( p.charaId, charaId, charaId.Length );
		// The protocol's tacticalFormIndex maps to tacticalForm here and back again in
		// cnvProtocol.
		tacticalForm = p.tacticalFormIndex;
    }

    // ダミーデッキ用コンストラクタ
    public UserDeck(ProtocolMstDummyDeck umdd) {
        // The shared sentinel ID makes isDummyDeck true; name is left null for dummy decks.
        deckId = DUMMY_DECK_ID;
        leaderIndex = umdd.leaderIndex;
		tacticalForm = umdd.tacticalFormIndex;
        // Copies as many IDs as the dummy holds, so dummyCharaId must have at most five entries;
        // missing slots stay 0.
        for( int i = 0; i < umdd.dummyCharaId.Length; i++ ) {
            charaId[i] = umdd.dummyCharaId[i];
        }
    }

    // ProtocolUserDeckをリストに詰める
    public static List<UserDeck> cnvList(List<ProtocolUserDeck> protocollist) {
        // A null list maps to null and an empty list to an empty list, so callers can tell "no
        // data" from "no decks".
        if( protocollist == null ) return null;
        List<UserDeck> list = new List<UserDeck>();
        foreach(ProtocolUserDeck p in protocollist ) {
            UserDeck ud = new UserDeck( p );
            list.Add( ud );
        }
        return list;
    }
    //  UserDeckのリストをProtocolにセットして返す
    public static List<ProtocolUserDeck> cnvProtocol(List<UserDeck> deckList) {
        if( deckList == null ) return null;
        List<ProtocolUserDeck> list = new List<ProtocolUserDeck>();
        foreach(UserDeck d in deckList ) {
            ProtocolUserDeck p = new ProtocolUserDeck();
            p.deckId = d.deckId;
            p.name   = d.name;
            // The count comes from the protocol object's own charaId array, so both arrays must be
            // at least that long.
            System.Array.Copy( d.charaId, p.charaId, p.charaId.Length );
            p.leaderIndex = d.leaderIndex;
			p.tacticalFormIndex = d.tacticalForm;
            list.Add( p );
        }
        return list;
    }

}
/// <summary>
/// PvP deck that, besides characters and leader, records a medium by DB id and the start condition
/// and threshold for the character's and medium's soul arts.
/// </summary>
public class UserDeckPvp {
    /// <summary>
    /// Sentinel threshold for the SP count condition, shown as "MAX" by GetSaCondParamName.
    /// </summary>
    public static readonly float SA_COND_SPNUM_MAX = -1.0f;
    /// <summary>
    /// Start conditions offered for a character's soul arts.
    /// </summary>
    public static readonly SkillBase.START_COND[] CharaSaCondList = {
        SkillBase.START_COND.HPRATEALL,
        SkillBase.START_COND.HPRATEOWN,
        SkillBase.START_COND.SPNUM,
        SkillBase.START_COND.DEATH,
        SkillBase.START_COND.PASTTIME
    };
    /// <summary>
    /// Start conditions offered for a medium's soul arts; the same as for characters but without
    /// HPRATEOWN.
    /// </summary>
    public static readonly SkillBase.START_COND[] MediumSaCondList = {
        SkillBase.START_COND.HPRATEALL,
        SkillBase.START_COND.SPNUM,
        SkillBase.START_COND.DEATH,
        SkillBase.START_COND.PASTTIME
    };
    /// <summary>
    /// Selectable thresholds per condition: HP rates as fractions, retreat counts, seconds elapsed,
    /// and SP counts ending with the MAX sentinel.
    /// </summary>
    public static readonly Dictionary<SkillBase.START_COND, List<float>> SaCondParamMap = new Dictionary<SkillBase.START_COND, List<float>>{
        {SkillBase.START_COND.HPRATEALL, new List<float>{0.8f,0.6f,0.4f,0.2f}},
        {SkillBase.START_COND.HPRATEOWN, new List<float>{0.8f,0.6f,0.4f,0.2f}},
        {SkillBase.START_COND.DEATH, new List<float>{1,2,3,4}},
        {SkillBase.START_COND.PASTTIME, new List<float>{15,30,45,60}},
        {SkillBase.START_COND.SPNUM, new List<float>{3,4,5,SA_COND_SPNUM_MAX}}
    };
    // デッキID
    public int deckId;
    // デッキ名
    public string name;
    // キャラID
    public int[] charaId = new int[5];
    // リーダー番号
    public int leaderIndex;
    // 使用中中易DB番号
    public long userPvpMediumDbid;
    // キャラ常設SA対象キャラインデックス
    public int soulartsCharaIndex;
    // キャラ常設SA発動条件
    public SkillBase.START_COND charaSoulartsCond;
    // キャラ常設SA発動条件パラメータ
    public float charaSoulartsParam;
    // 中易常設SA発動条件
    public SkillBase.START_COND mediumSoulartsCond;
    // 中易常設SA発動条件パラメータ
    public float mediumSoulartsParam;
    public UserDeckPvp( ProtocolUserDeckPvp server )
    {
        // Fills every field from the server object, including resizing charaId to the server's
        // length.
        setServerData( server );
    }
    public UserDeckPvp() { }
    public UserDeckPvp( UserDeckPvp udp )
    {
        deckId = udp.deckId;
        name = udp.name;
        leaderIndex = udp.leaderIndex;
        // Copies this instance's five slots, so udp.charaId must hold at least five entries.
        System.Array.Copy( udp.charaId, charaId, charaId.Length );
        userPvpMediumDbid = udp.userPvpMediumDbid;
        soulartsCharaIndex = udp.soulartsCharaIndex;
        charaSoulartsCond = udp.charaSoulartsCond;
        charaSoulartsParam = udp.charaSoulartsParam;
        mediumSoulartsCond = udp.mediumSoulartsCond;
        mediumSoulartsParam = udp.mediumSoulartsParam;
    }
    public KeyValuePair<string,string> GetCharaSoulartsCondText() {
        // Key is the condition name and value is its formatted threshold, as built by the static
        // helpers below.
        return new KeyValuePair<string,string>( GetSaCondName( charaSoulartsCond ), GetSaCondParamName( charaSoulartsCond, charaSoulartsParam ) );
    }
    public KeyValuePair<string,string> GetMediumSoulartsCondText() {
        return new KeyValuePair<string,string>( GetSaCondName( mediumSoulartsCond ), GetSaCondParamName( mediumSoulartsCond, mediumSoulartsParam ) );
    }
    public UserPvpMediumData getUserPvpMedium()
    {
        // Resolves the stored DB id through the medium manager each time it is called.
        return DataManager.GetPvpMediumManager().GetDataByDbid( userPvpMediumDbid );
    }
    //	サーバー通信用フォーマットに変換
    public ProtocolUserDeckPvp getServerData() {
        ProtocolUserDeckPvp server = new ProtocolUserDeckPvp();
        server.id = deckId;
        server.na = name;
        // Sized to the current charaId, which may differ from five after setServerData.
        server.cid = new int[charaId.Length];
        System.Array.Copy( charaId, server.cid, charaId.Length );
        server.li = leaderIndex;
        server.mdid = userPvpMediumDbid;
        server.sci = soulartsCharaIndex;
        server.csc = (int)charaSoulartsCond;
        server.csp = charaSoulartsParam;
        server.msc = (int)mediumSoulartsCond;
        server.msp = mediumSoulartsParam;

        return server;
    }
    //	サーバー通信用フォーマットからセット
    public void setServerData( ProtocolUserDeckPvp server ) {
        deckId = server.id;
        name = server.na;
        // Replaces the array with one of the server's length rather than copying into the default
        // five slots.
        charaId = new int[server.cid.Length];
        System.Array.Copy( server.cid, charaId, server.cid.Length );
        leaderIndex = server.li;
        userPvpMediumDbid = server.mdid;
        soulartsCharaIndex = server.sci;
        // Integer codes are cast straight to the enum; a value with no matching case shows as "--"
        // in the text helpers.
        charaSoulartsCond = (SkillBase.START_COND)server.csc;
        charaSoulartsParam = (float)server.csp;
        mediumSoulartsCond = (SkillBase.START_COND)server.msc;
        mediumSoulartsParam = (float)server.msp;
    }
    // SA発動条件名取得
    public static string GetSaCondName( SkillBase.START_COND cond ) {
        // Display names for each condition; any other value shows "--".
        switch( cond ) {
            case SkillBase.START_COND.HPRATEALL:
                return "味方全体の残りHP";
            case SkillBase.START_COND.HPRATEOWN:
                return "発動者の残りHP";
            case SkillBase.START_COND.DEATH:
                return "味方の撤退人数";
            case SkillBase.START_COND.PASTTIME:
                return "時間経過";
            case SkillBase.START_COND.SPNUM:
                return "SP個数";
            default:
                return "--";
        }
    }
    // SA発動条件値表記取得
    public static string GetSaCondParamName( SkillBase.START_COND cond, float param ) {
        switch( cond ) {
            case SkillBase.START_COND.HPRATEALL:
                // HP conditions store fractions, so they are scaled by 100 and shown with a
                // percent sign.
                return ( param * 100 ).ToString() + "%";
            case SkillBase.START_COND.HPRATEOWN:
                return ( param * 100 ).ToString() + "%";
            case SkillBase.START_COND.DEATH:
                return param.ToString() + "人";
            case SkillBase.START_COND.PASTTIME:
                return param.ToString() + "秒";
            case SkillBase.START_COND.SPNUM:
                // The -1 sentinel shows as "MAX"; any other SP count shows as a number of items.
                return ( param == SA_COND_SPNUM_MAX ? "MAX" : param.ToString() + "個" );
            default:
                return "--";
        }
    }
    // SA発動条件設定文字列取得
    public static KeyValuePair<string,string> GetSoulartsCondText( SkillBase.START_COND soulartsCond, float soulartsParam ) {
        // Same pairing as the instance helpers, but for any condition and value.
        return new KeyValuePair<string,string>( GetSaCondName( soulartsCond ), GetSaCondParamName( soulartsCond, soulartsParam ) );
    }
}
/// <summary>
/// Deck with two character slots and two medium slots plus a class value, convertible to and from
/// ProtocolUserDeckMulti.
/// </summary>
public class UserDeckMulti {
    // クラス
    public int deckJob;
    // デッキID
    public int deckId;
    // デッキ名
    public string name;
    // キャラID
    public int[] charaId = new int[2];
    // 中易ID
    public int[] mediumId = new int[2];
    // リーダー番号
    public int leaderIndex;

    public UserDeckMulti()
    {
    }
    public UserDeckMulti( UserDeckMulti udm )
    {
        deckJob = udm.deckJob;
        deckId = udm.deckId;
        name = udm.name;
        // Both arrays copy exactly two entries, so the source arrays must hold at least two each.
        System.Array.Copy( udm.charaId, charaId, charaId.Length );
        System.Array.Copy( udm.mediumId, mediumId, mediumId.Length );
        leaderIndex = udm.leaderIndex;
    }
    public UserDeckMulti( ProtocolUserDeckMulti p )
    {
        deckJob = p.deckJob;
        deckId = p.deckId;
        name = p.name;
        System.Array.Copy( p.charaId, charaId, charaId.Length );
        System.Array.Copy( p.mediumId, mediumId, mediumId.Length );
        leaderIndex = p.leaderIndex;
    }
    // ProtocolUserDeckMultiをリストに詰める
    public static List<UserDeckMulti> cnvList( List<ProtocolUserDeckMulti> protocolList ) {
        // Null in gives null out; an empty list gives an empty list.
        if( protocolList == null ) return null;
        List<UserDeckMulti> list = new List<UserDeckMulti>();
        foreach( ProtocolUserDeckMulti p in protocolList )
        {
            list.Add( new UserDeckMulti( p ) );
        }
        return list;
    }
    //  UserDeckのリストをProtocolにセットして返す
    public static List<ProtocolUserDeckMulti> cnvProtocol( List<UserDeckMulti> deckList ) {
        if( deckList == null ) return null;
        List<ProtocolUserDeckMulti> list = new List<ProtocolUserDeckMulti>();
        foreach( UserDeckMulti d in deckList ) {
            ProtocolUserDeckMulti p = new ProtocolUserDeckMulti();
            p.deckJob = d.deckJob;
            p.deckId = d.deckId;
            p.name   = d.name;
            // Counts come from the protocol object's arrays, so the deck's arrays must be at least
            // that long.
            System.Array.Copy( d.charaId, p.charaId, p.charaId.Length );
            System.Array.Copy( d.mediumId, p.mediumId, p.mediumId.Length );
            p.leaderIndex = d.leaderIndex;
            list.Add( p );
        }
        return list;
    }
}
/**
 *  アクションパラメータ
 *  @note 継承して固有のパラメータを追加した上で、対応したアクションを作成する Create関数を実装する
 */
public abstract class ActionParamBase : ProjectBehaviour {
    /// 成長成分の定義
    public enum GROWTH {
        /// <summary>
        /// Bit flags so several growth parts can be combined in growthMask.
        /// </summary>
        DAMAGE_RATE = (1 << 0),         //  ダメージ倍率
        ADD_DAMAGE = (1 << 1),          //  加算ダメージ
        DURATION_TIME = (1 << 2),       //  持続攻撃の持続時間
        NUM_OF_TIMES = (1 << 3),        //  回数攻撃の攻撃回数
        COOLDOWN_TIME = (1 << 4),       //  クールダウンタイム
    };
    /// <summary>
    /// 0x1F sets all five GROWTH bits.
    /// </summary>
    public const GROWTH GROWTH_MASKALL = (GROWTH)0x1F;
    /// 区切りの条件定義
    public enum BREAKCOND {
        /// <summary>
        /// Bit flags combined in breakCondMask.
        /// </summary>
        BLOW = (1 << 0),                //  吹き飛ばし
        ABNORMAL_STATUS = (1 << 1),     //  各種状態
        DAMAGE = (1 << 2),              //  被ダメージ量
        HIT_COUNT = (1 << 3),           //  被ヒット回数
        PARTS_LOST = (1 << 4),          //  パーツが壊れた
        HP_ZERO = (1 << 5),             //  HPが0になった
    };
    /// <summary>
    /// 0x3F sets all six BREAKCOND bits.
    /// </summary>
    public const BREAKCOND BREAKCOND_MASKALL = (BREAKCOND)0x3F;
    /// ターゲット定義
    public enum TARGET {
        DEFAULT = 0,        //  utsuwa_action:0
        RANDOM,             //  utsuwa_action:1
        ALL,                //  utsuwa_action:2
        OP_DIRECTION,       //  utsuwa_action:3
        OP_POSITION,        //  utsuwa_action:4
        LOWER_HP,           //  utsuwa_action:5
        SAME_POSITION,      //  utsuwa_action:6
        FAR_DISTANCE,       //  utsuwa_action:7
        SAME_PLAYER,        //  utsuwa_action:8
        EXCEPT_PLAYER,      //  utsuwa_action:9
    };
    /// 弾道のタイプ
    public enum BULLET {
        /// <summary>
        /// Values start at 0 and count up in declaration order.
        /// </summary>
        PROJECT = 0,                //  射出物体
        INSTANT_EACH,               //  即命中/単ターゲット
        STRAIGHT_BLOCK,             //  直線/ノックバック発生(壁止まり)
        STRAIGHT_THROUGH,           //  直線/貫通
        AREA_CIRCLE,                //  範囲/円形
        AREA_SQUARE,                //  範囲/矩形
        INSTANT_CENTER,             //  即命中/自分中心全方位
    };

    //----------------------------
    //  変数
    //----------------------------
    /// 共通の設定

    /// @note クールタイムに関する設定
    [Header("COMMON")]
    public float coolDownTime;          //  クールタイム(s/ヒットストップを無視した時間)
    /// <summary>
    /// Given in percent, per its label, and applied to the first activation's cool-down.
    /// </summary>
    public float coolDownInitialRate;   //  初回発動クールタイム倍率(%)
    public bool coolDownInitialRandom;  //  初回発動クールタイムランダム装着(初回限定処理)

    /// @note 成長計算に関する設定
    public GROWTH growthMask;           //  成長成分(どの成長要素があるか)
    /// <summary>
    /// Growth multiplier applied per level to the parts enabled in growthMask.
    /// </summary>
    public float growthRate;            //  成長加算の倍率(各レベルの成長倍率)

    /// @note ダメージ計算に使用
    public float damageRate = 1.0f;         //  ダメージ倍率(デフォルト:1.0)
    public UnitBase.DAMAGE_TYPE damageType; //  ダメージ属性
    public int addDamage;                   //  加算ダメージ

    /// @note 動作に関する設定(遅延、時間)
    public float preparation;           //  予備動作の時間
    public float motionDelay;           //  予備動作のディレイ時間
    /// <summary>
    /// Default 1.0 plays the preparatory motion at normal speed.
    /// </summary>
    public float motionSpeedForDelay = 1.0f;    //  予備動作中のモーション再生倍率(速度に反映してDelay時間を補正する)
    public float bulletPreparation;     //  弾道の準備時間
    public float interval;              //  攻撃のインターバル
    public MotionManager.MOTION_TYPE motion;    //  攻撃動作

    /// @note 音声
    public VOICE_TYPE startVoice = VOICE_TYPE.NONE; //  攻撃開始時の声
    public VOICE_TYPE finishVoice = VOICE_TYPE.NONE;    //  攻撃終了時の声

    /// @note ブロー設計
    public BlowParameter.BLOW_TYPE blowType;    //  吹き飛ばし属性

    /// @note エフェクト
    public bool dispChargeEffect;

    /// @note 溜めに関する設定
    public float chargeTime;            //  溜め時間

    /// @note キャラクターシナジー計算に使用
    public SynergyParameter.TYPE synergyType;   //  設定の種類
    public int synergyMask;                     //  属性No.
    public float synergyCoefficient;            //  係数

    /// @note 区切り条件
    public BREAKCOND breakCondMask = BREAKCOND.BLOW | BREAKCOND.ABNORMAL_STATUS;  //  区切り成分(どの区切り条件があるか)
    /// <summary>
    /// Base damage threshold, used only when breakCondMask includes DAMAGE.
    /// </summary>
    public int breakCondDamage;         //  受けたダメージが x を超えたら反撃 (基礎値)
    /// <summary>
    /// Base hit-count threshold, used only when breakCondMask includes HIT_COUNT.
    /// </summary>
    public int breakCondHitCount;       //  受けたヒット数が x を超えたら反撃 (基礎値)
    /// <summary>
    /// By default four abnormal states count toward the ABNORMAL_STATUS break condition.
    /// </summary>
    public AbnormalStatus.MaskedType breakCondAbnormalMask = AbnormalStatus.MaskedType.STONE | AbnormalStatus.MaskedType.STUN | AbnormalStatus.MaskedType.FREEZE | AbnormalStatus.MaskedType.BURN;  //  各種状態異常

    /// @note ターゲットに関する設定
    public TARGET targetType;

    // 弾道
    public BULLET bulletType = BULLET.INSTANT_EACH;
    /// <summary>
    /// Defaults to picking one target.
    /// </summary>
    public int randomPickedNum = 1;         //  ランダムで攻撃対象を抽選する数
    
    /// @note 当たり判定に関する設定
    public float collisionRadius;       //  当たり判定の半径
    public float collisionHeight;       //  当たり判定の高さ
    public float collisionWidth;        //  当たり判定の横幅
    public float collisionOffset;       //  当たり判定のオフセット値
    public bool collisionMoveParallel;  //  当たり判定の移動計算方法
    /// <summary>
    /// Default 1.0 leaves the collision movement unscaled.
    /// </summary>
    public float collisionMoveRate = 1.0f;  //  当たり判定の移動計算倍率
    public float addAttackRate;     //  アタックカード用の追加当たり判定計算倍率
    public float addScaleRate;      //  アタックカード用の追加当たり判定:最初から
    public float addScaleRate2;     //  アタックカード用の追加当たり判定:予備動作終了後

    /// @note 表示に関する設定
    public string dispMarkerObjectName = string.Empty;
    public string dispAreaObjectName = string.Empty;
    public string dispObjectName = string.Empty;
    public Vector3 dispObjectLocalOffset = Vector3.zero;   // ローカルオフセット値
    public Vector3 dispObjectLocalRotate = Vector3.zero;   // ローカル回転値
    /// <summary>
    /// Defaults leave the displayed object unshifted, unrotated and at full scale.
    /// </summary>
    public Vector3 dispObjectScale = Vector3.one;          // スケール値

    //----------------------------
    //  関数
    //----------------------------
    /**
     *  コンストラクタ
     */
    protected ActionParamBase() { }

    /**
     *  初期化
     */
    public override void Initialize() { }

    /// アイコンファイル名を取得
    public virtual string GetSkillIconName() { return "skillicon_sp"; }
    /// スキルタイプ名を取得
    public virtual string GetSkillTypeName() { return string.Empty; }
    /**
     *	アクションのパラメータを反映したアクションを作成
     *  @note 派生クラスで実装する 作成したアクションは Dispose が必要
     *	@return アクションクラスのポインタ
     */
    public abstract ActionBase CreateAction();
}
