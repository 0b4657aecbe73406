/*
 * Builds a character's runtime stats by combining master base data with the user's record of the
 * character. It starts from level-scaled base values and adds limit-over, promotion-item, extra,
 * accessory, city-background and color bonuses, then sums them into a total that a tactical
 * formation can scale. CityRateParam carries the background rates and skill-level bonuses into the
 * CharData constructor, and its Check reports whether any field differs from another instance.
 * CharPromoteData holds the fixed grid of promotion material ids per stage, which the constructor
 * walks to add item stats. The remaining types hold a serialized level/experience table and the
 * parameters of bound parts.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// キャラ背景補正パラメータ.
/// </summary>
public struct CityRateParam
{
	/// <summary>
	/// The five float fields are rates multiplied by base plus item stats in the CharData
	/// constructor, so 0 adds nothing. For example, base+item attack 250 at attack 0.1 gives
	/// Floor(25.0) = 25 added. Attack feeds physicsAttack and defence feeds physicsDefence.
	/// </summary>
	public float hp;
	public float attack;
	public float defence;
	public float magicAttack;
	public float magicDefence;
	public int addSoulArtsGauge;
	/// <summary>
	/// These three are added onto the character's skill levels, but only for hero types.
	/// </summary>
	public int addActionSkillLevel;
	public int addAutoAttackLevel;
	public int addSoulArtsLevel;
	
	/// <summary>
	/// 初期化.
	/// </summary>
	public void Clear()
	{
		// With every field zero, the rates add no stats and the level bonuses add nothing.
		hp				= 0.0f;
		attack 			= 0.0f;
		defence 		= 0.0f;
		magicAttack 	= 0.0f;
		magicDefence	= 0.0f;
		addSoulArtsGauge = 0;
		addActionSkillLevel = 0;
		addAutoAttackLevel = 0;
		addSoulArtsLevel = 0;
	}

	/// <summary>
	/// 受け取った値が自分のパラムと差分があるかチェック.
	/// </summary>
	/// <returns><c>true</c>, if check was checked, <c>false</c> otherwise.</returns>
	/// <param name="prm">Prm.</param>
	public bool Check(CityRateParam prm)
	{
		// Uses exact equality, so any float difference, however small, counts. It returns true at
		// the first differing field and false only when all nine match.
		if (hp			 != prm.hp)			{ return true; }
		if (attack		 != prm.attack) 	{ return true; }
		if (defence 	 != prm.defence) 	{ return true; }
		if (magicAttack	 != prm.magicAttack){ return true; }
		if (magicDefence != prm.magicDefence){ return true; }
		if (addSoulArtsGauge != prm.addSoulArtsGauge){ return true; }
		if (addActionSkillLevel != prm.addActionSkillLevel) { return true; }
		if (addAutoAttackLevel != prm.addAutoAttackLevel) { return true; }
		if (addSoulArtsLevel != prm.addSoulArtsLevel) { return true; }
		return false;	

	}
}

/// <summary>
/// 適正クラス情報
/// </summary>
public struct ProperClass
{
	public bool	isProper;					// 適正クラスがあるか
	public MediumData.MATCHING_CLASS proper;// 適正クラス
	public ProperClass(bool inIsProper, MediumData.MATCHING_CLASS inProper)
	{
		isProper = inIsProper;
		proper = inProper;
	}	
}

/// <summary>
/// キャラデータ.
/// </summary>
public class CharData
{
	public int					id;						// ID
	public CharController.CHAR_TYPE	charType;				// キャラの種類
	public CharController.POSITION	position;				// ポジション
	public CharController.RARELITY	rarelity;				// レアリティ
	public string						charName;				// 名前
	public string						charNameOrg;			// 名前マスター
	public string						charCardName;			// 略称名
	public string						eponymName;				// 固有名
	public string						variationName;			// 異名
	public CharController.SEX			sex;					// 性別
	public CharController.ATTRIBUTE	attribute;				// 属性
	public int					maxLevel;				// 最大レベル
	public UserCharaData		userData;				// ユーザーデータ
	/// <summary>
	/// Raw level from the user data before clamping, whereas userData.level ends up clamped to
	/// 1..maxLevel.
	/// </summary>
	public int					levelOrg;
	/// <summary>
	/// The three *LevelBase fields keep the user's skill levels before city bonuses are added to
	/// userData.
	/// </summary>
	public int 					actionSkillLevelBase;
	public int 					autoAttackLevelBase;
	public int 					soulArtsLevelBase;
	public CharParam			baseCharParam;			// ベースパラメータ
	public CharParam			itemCharParam;			// アイテムパラメータ
	public CharParam			accCharParam;			// アイテムアクセパラメータ
	public CharParam			cityCharParam;			// 背景パラメータ
	public CharParam			colorCharParam;			// 色パラメータ
	/// <summary>
	/// Sum of the five parameter groups, possibly scaled by a tactical formation's coefficients.
	/// </summary>
	public CharParam			totalCharParam;			// トータルパラメータ
	/// <summary>
	/// Stat increment granted per limit-over step, multiplied by limitOverNum when added to the
	/// base.
	/// </summary>
	public CharParam			LimitOverParam;			// 限界突破のパラメータ。レベル表示用
	/// <summary>
	/// Sum of total hp and the four attack/defence stats, each truncated to int.
	/// </summary>
	public int					totalPoint;				// ステータス合計
	public float				collisionRadius;		// 当たり半径
	public float				height;					// 当たり半径高さ
	public float				charDistance;			// キャラ間距離
	public int					weight;					// ヒット重さ
	public float				initialInterval;		// アクション再生間隔初期値
	public string 				modelPrefabName;		// FBXモデル名

	public CharBaseData.ActionData			actionSkill;			// アクションスキル
	public List<CharBaseData.ActionData>	autoAttackList;			// オートアタック
	public List<int>						rotationList;			// オートアタック回転リスト
	public CharBaseData.SoulArtsData 		soulArts;				// ハイパースキル
	public List<CharBaseData.AbilityData>	abilityList;			// アビリティ

	public string 				leaderSkillName;		// リーダースキル名
	public string 				leaderSkillText;		// リーダースキルテキスト

	public string 				illustratorName;		// 作画担当名
	public string 				castName;				// キャスト名
	public string 				writerName;				// シナリオライター名
	public string 				backgroundText;			// バックグラウンド
	public int					levelType;				// レベル経験値テーブルのタイプ
	public CharPromoteData 		promoteData;			// 昇格素材のデータ
	public List<string> 		optEffectList;			// 追加エフェクトの名前リスト
	public ProtocolMstCharaPromoteParamExtra	promoteExtra;			// 昇格帯に追加されるパラメータ
	/// <summary>
	/// Scale for flooring rates to two decimals: 0.137 * 100 = 13.7, floored to 13, divided back
	/// gives 0.13.
	/// </summary>
	readonly float parRate = 100;

	public ProperClass mainProperClass;	// メイン適正クラス情報
	public ProperClass subProperClass;	// サブ適正クラス情報
	/// <summary>
	/// Starts as four default entries and is replaced by the expansion master's array when that
	/// record exists.
	/// </summary>
	public ItemAccessory.Category[] EquipAccessoryCategory = new ItemAccessory.Category[4];	//キャラが装備できるアイテムアクセサリのカテゴリ

	/* コンストラクタ */
	public CharData(CharBaseData inData, UserCharaData inUserData, CityRateParam inCityParam, TacticalForm inTacticalForm = null, bool inNeedNameList = true)
	{
		//-------------------------------
		// ベース情報.
		//-------------------------------
		id				= inData.id;
		// Copies collision and identity values straight from the master data.
		charType		= inData.charType;
		position		= inData.position;
		rarelity		= inData.rarelity;
		collisionRadius	= inData.collisionRadius;
		height			= inData.height;
		charDistance	= inData.charDistance;
		weight			= inData.weight;
		initialInterval	= inData.initialInterval;
		// For the protagonist id, charName is a fixed name while memories mode is open and the
		// user's own name otherwise. charNameOrg always keeps the master name.
		if (DataManager.CheckProtagonistId(id)){
			if (DataManager.GetCloseModeState().IsOpenMemories()){
				charName		= "アレン";
			}else{
				charName = DataManager.GetUserData().name;
			}

		}else{
			charName		= inData.charName;
		}
		charNameOrg		= inData.charName;
		charCardName	= inData.charCardName;
		eponymName		= inData.eponymName;
		variationName	= inData.variationName;
		sex				= inData.sex;
		attribute		= inData.attribute;

		//-------------------------------
		// パラメータ算出.
		//-------------------------------
		// C側で値を補正したいのでClearで初期化
		baseCharParam.Clear();
		baseCharParam.physicsReduceRate = inData.physicsReduceRate;
		baseCharParam.magicReduceRate = inData.magicReduceRate;
		baseCharParam.avoidRate = inData.avoidRate;
		// colorTypeに応じたモデル名
		modelPrefabName = "ch_" + id.ToString("D4") + "_";
		modelPrefabName += Convert.ToChar((int)'a' + (int)inUserData.colorType).ToString();

		//-------------------------------
		// バトルスキル情報.
		//-------------------------------
		actionSkill		= new CharBaseData.ActionData( inData.actionSkill );
		// Each action and ability is built anew from the master entry, so these lists hold their
		// own instances. rotationList, by contrast, is the same list object as the master's.
		autoAttackList	= new List<CharBaseData.ActionData>();
		foreach( CharBaseData.ActionData autoAtk in inData.autoAttackList )
		{
			autoAttackList.Add( new CharBaseData.ActionData( autoAtk ) );
		}
		rotationList	= inData.rotationList;
		soulArts		= new CharBaseData.SoulArtsData( inData.soulArts );
		abilityList		= new List<CharBaseData.AbilityData>();
		foreach( CharBaseData.AbilityData abili in inData.abilityList )
		{
			abilityList.Add( new CharBaseData.AbilityData( abili ) );
		}
		
		//-------------------------------
		// リーダースキル情報.
		//-------------------------------
		leaderSkillName = inData.leaderSkillName;
		leaderSkillText = inData.leaderSkillText;
		levelType		= inData.levelType;
		
		//-------------------------------
		// オプションエフェクト情報.
		//-------------------------------
		optEffectList = new List<string>( inData.optName );

		//-------------------------------
		// 各種テキスト.
		//-------------------------------
		if( inNeedNameList )
		{
			// When inNeedNameList is false, these lookups are skipped and all four texts are left
			// empty.
			illustratorName	= CharUtil.GetIllustratorName( inData.illustratorNameIndex );
			castName		= CharUtil.GetCastName( inData.castNameIndex );
			writerName		= CharUtil.GetWriterName( inData.writerNameIndex );
			backgroundText	= inData.backgroundText;
		}
		else
		{
			illustratorName	= string.Empty;
			castName		= string.Empty;
			writerName		= string.Empty;
			backgroundText	= string.Empty;
		}
		// ------------------------
		// CloneMstから拡張情報取得
		// ------------------------
		MstHeroExpansion _mstHeroExpansion = (CloneMstManager.GetInstance() == null) ? null : CloneMstManager.GetInstance().GetMstHeroExpansion(this.id);

		//-------------------------------
		// ユーザーデータ.
		//-------------------------------
		userData				= new UserCharaData( inUserData );
		// userData is a new instance built from inUserData, and later steps change its level and
		// skill levels, not the caller's object.
		levelOrg			= inUserData.level;
		actionSkillLevelBase	= inUserData.actionSkillLevel;
		autoAttackLevelBase		= inUserData.autoAttackLevel;
		soulArtsLevelBase		= inUserData.soulArtsLevel;
		// The level cap depends on rarity, type and the number of limit-overs already applied.
		maxLevel			= CharBaseData.MaxLv(rarelity, charType, userData.limitOverNum);

		// Clamps to 1..maxLevel, then turns the result into a zero-based index. For example, level
		// 85 with maxLevel 80 becomes index 79 and userData.level 80.
		int level = Mathf.Clamp( inUserData.level, 1, maxLevel );
		level -= 1;		// 配列数にするには -1しておく
		// Cap with zero limit-overs, passed to every growth curve as its span.
		int maxLevelOrigin = CharBaseData.MaxLvOrigin0(rarelity, charType, 0);
		userData.level = level + 1;
		// ベースパラメータを算出.
		baseCharParam.hp				= inData.hpParam.CalcValue( level, maxLevelOrigin );
		baseCharParam.physicsAttack		= Mathf.Floor(inData.physicsAttackParam.CalcValue( level, maxLevelOrigin ));
		baseCharParam.magicAttack		= Mathf.Floor(inData.magicAttackParam.CalcValue( level, maxLevelOrigin ));
		baseCharParam.physicsDefence	= Mathf.Floor(inData.physicsDefenceParam.CalcValue( level, maxLevelOrigin ));
		baseCharParam.magicDefence		= Mathf.Floor(inData.magicDefenceParam.CalcValue( level, maxLevelOrigin ));
		// Rates are floored to two decimals using parRate.
		baseCharParam.physicsReduceRate	= Mathf.Floor(inData.physicsReduceRate * parRate) / parRate;
		baseCharParam.magicReduceRate	= Mathf.Floor(inData.magicReduceRate * parRate) / parRate;
		baseCharParam.avoidRate	= Mathf.Floor(inData.avoidRate * parRate) / parRate;

		//LimitOver分のパラメータを算出
		var lop = CharUtil.GetLimitOverParam(inData.limitOverParamIndex);
		//最大レベル算出
		int limitOverLevel = CharBaseData.MaxLv(rarelity, charType, 4);

		//MAXレベル時のパラメータを算出
		LimitOverParam.Clear();
		// Each stat is read at that capped level and scaled by its lop percentage over 100. For
		// example, attack 1000 with lop 5 gives 50 per limit-over.
		LimitOverParam.hp				= inData.hpParam.CalcValue(limitOverLevel, maxLevelOrigin) * lop.hp / 100; //MAX時のLv-Limit時補正値
		LimitOverParam.physicsAttack	=  Mathf.Floor(inData.physicsAttackParam.CalcValue( limitOverLevel, maxLevelOrigin ))* lop.physicsAttack / 100;
		LimitOverParam.magicAttack		=  Mathf.Floor(inData.magicAttackParam.CalcValue( limitOverLevel, maxLevelOrigin ))* lop.magicAttack / 100;
		LimitOverParam.physicsDefence	= Mathf.Floor(inData.physicsDefenceParam.CalcValue( limitOverLevel, maxLevelOrigin ))* lop.physicsDefence / 100;
		LimitOverParam.magicDefence		= Mathf.Floor(inData.magicDefenceParam.CalcValue( limitOverLevel, maxLevelOrigin ))* lop.magicDefence / 100;

		//現在の覚醒度合いで加算。MAXの覚醒なら、MAXの差分すべてを加算する
		baseCharParam.hp += LimitOverParam.hp * userData.limitOverNum;
		baseCharParam.physicsAttack += LimitOverParam.physicsAttack * userData.limitOverNum;
		baseCharParam.magicAttack	+= LimitOverParam.magicAttack * userData.limitOverNum;
		baseCharParam.physicsDefence += LimitOverParam.physicsDefence * userData.limitOverNum;
		baseCharParam.magicDefence	+= LimitOverParam.magicDefence * userData.limitOverNum;
		// アイテムパラメータを算出
		itemCharParam.Clear();
		if( inData.promoteData != null )
		{
			promoteData = new CharPromoteData( inData.promoteData );

			//装備アイテム
			for( int promoteNum = 0; promoteNum < inUserData.promoteNum; ++promoteNum )
			{
				CharPromoteData.PromoteSet set = inData.promoteData.GetSetData( promoteNum );
				if( set == null )
				{
					continue;
				}
				foreach( int id in set.promoteId )
				{
					// Empty slots hold the invalid id and are skipped.
					if( id == ItemData.ITEM_ID_INVALID )
					{
						continue;
					}

					// The `as` cast gives null for items that are not ItemPromoteParam, and those
					// are skipped.
					ItemPromoteParam param = ItemUtil.GetItemModel( id ) as ItemPromoteParam;
					if( param == null )
					{
						continue;
					}
					itemCharParam.hp					+= param.hpParam;
					itemCharParam.physicsAttack			+= param.physicsAttackParam;
					itemCharParam.magicAttack			+= param.magicAttackParam;
					itemCharParam.physicsDefence		+= param.physicsDefenceParam;
					itemCharParam.magicDefence			+= param.magicDefenceParam;
					itemCharParam.physicsReduceRate		+= param.physicsReduceRate;
					itemCharParam.magicReduceRate		+= param.magicReduceRate;
					itemCharParam.avoidRate		+= param.avoidRate;
				}
			}

			//凸アイテム
			for( int promoteIndex = 0; promoteIndex < inUserData.promoteItem.Length; ++promoteIndex )
			{
				if( !inUserData.promoteItem[promoteIndex] )
				{
					continue;
				}
				int itemId = inData.promoteData.GetPromoteId( inUserData.promoteNum, promoteIndex );
				if( itemId == ItemData.ITEM_ID_INVALID )
				{
					continue;
				}

				ItemPromoteParam param = ItemUtil.GetItemModel( itemId ) as ItemPromoteParam;
				if( param == null )
				{
					continue;
				}

				itemCharParam.hp					+= param.hpParam;
				itemCharParam.physicsAttack			+= param.physicsAttackParam;
				itemCharParam.magicAttack			+= param.magicAttackParam;
				itemCharParam.physicsDefence		+= param.physicsDefenceParam;
				itemCharParam.magicDefence			+= param.magicDefenceParam;
				itemCharParam.physicsReduceRate		+= param.physicsReduceRate;
				itemCharParam.magicReduceRate		+= param.magicReduceRate;
				itemCharParam.avoidRate		+= param.avoidRate;
			}
		}
		else
		{
			// Without master promote data, an empty grid is kept and itemCharParam gets only the
			// extras below.
			promoteData = new CharPromoteData();
		}
		
		// Falls back to a default instance, so the bonus reads below never touch null.
		promoteExtra = (null == _mstHeroExpansion) ? null : CloneMstManager.GetInstance().GetCharaPromoteParamExtra(_mstHeroExpansion.GetpromoteExtraId());
		if (promoteExtra == null)
		{
			promoteExtra = new ProtocolMstCharaPromoteParamExtra();
		}
		// The per-user extra stats are added whether or not promote data exists.
		itemCharParam.hp					+= inUserData.extraHpParam;
		itemCharParam.physicsAttack			+= inUserData.extraPAtkParam;
		itemCharParam.magicAttack			+= inUserData.extraMAtkParam;
		itemCharParam.physicsDefence		+= inUserData.extraPDefParam;
		itemCharParam.magicDefence			+= inUserData.extraMDefParam;
		//全凸だったら追加パラメータを適応
		if (inUserData.isAllExtra != 0)
		{
			itemCharParam.hp += promoteExtra.bonusHpParam;
			itemCharParam.physicsAttack += promoteExtra.bonusPAtkParam;
			itemCharParam.magicAttack += promoteExtra.bonusMAtkParam;
			itemCharParam.physicsDefence += promoteExtra.bonusPDefParam;
			itemCharParam.magicDefence += promoteExtra.bonusMDefParam;
		}
		if( _mstHeroExpansion != null){
			EquipAccessoryCategory = _mstHeroExpansion.GetEquipAccessoryCategory();
		}
		// アクセパラメータを算出.
		accCharParam.Clear();
		// A null accessory array leaves accCharParam at zero. Invalid ids and non-accessory items
		// are skipped.
		if( inUserData.equipAccessory != null )
		{
			for( int i=0; i < inUserData.equipAccessory.Length; i++ )
			{
				if( inUserData.equipAccessory[ i ] == ItemData.ITEM_ID_INVALID )
				{
					continue;
				}
				ItemAccessory item = ItemUtil.GetItemModel( inUserData.equipAccessory[ i ] ) as ItemAccessory;
				if( item == null )
				{
					continue;
				}
				
				// Adds the accessory's whole parameter block with CharParam's + operator.
				this.accCharParam += item.addCharParam;
			}
		}
		
		// 背景パラメータを算出.
		cityCharParam.Clear();
		// Only hero types get city and color bonuses; other types keep zero from Clear. City
		// bonuses scale base plus item stats and exclude accessories. For example, hp 1000+200 at
		// rate 0.05 gives 60.
		if( CharTypeExt.IsHeroType( charType ) )
		{
			cityCharParam.hp				= (int)( (baseCharParam.hp+itemCharParam.hp) * inCityParam.hp );
			cityCharParam.physicsAttack		= Mathf.Floor((baseCharParam.physicsAttack+itemCharParam.physicsAttack) * inCityParam.attack);
			cityCharParam.magicAttack		= Mathf.Floor((baseCharParam.magicAttack+itemCharParam.magicAttack) * inCityParam.magicAttack);
			cityCharParam.physicsDefence	= Mathf.Floor((baseCharParam.physicsDefence+itemCharParam.physicsDefence) * inCityParam.defence);
			cityCharParam.magicDefence		= Mathf.Floor((baseCharParam.magicDefence+itemCharParam.magicDefence) * inCityParam.magicDefence);

			// Raises the copied skill levels, while the *LevelBase fields keep the pre-bonus
			// values.
			userData.actionSkillLevel 		+= inCityParam.addActionSkillLevel;
			userData.autoAttackLevel 		+= inCityParam.addAutoAttackLevel;
			userData.soulArtsLevel 			+= inCityParam.addSoulArtsLevel;
		}
		
		// 色パラメータを算出.
		colorCharParam.Clear();
		if( CharTypeExt.IsHeroType( charType ) )
		{
			// Color status is read in thousandths, so a status of 50 becomes a rate of 0.05.
			List<MstCharaColor> allColorList = CloneMstManager.GetInstance().GetMstCharaColor( id );
			float colorRate	= inUserData.GetColorStatus( allColorList ) / 1000.0f;
			colorCharParam.hp				= (int)((baseCharParam.hp+itemCharParam.hp) * colorRate);
			colorCharParam.physicsAttack	= Mathf.Floor((baseCharParam.physicsAttack+itemCharParam.physicsAttack) * colorRate);
			colorCharParam.magicAttack		= Mathf.Floor((baseCharParam.magicAttack+itemCharParam.magicAttack) * colorRate);
			colorCharParam.physicsDefence	= Mathf.Floor((baseCharParam.physicsDefence+itemCharParam.physicsDefence) * colorRate);
			colorCharParam.magicDefence		= Mathf.Floor((baseCharParam.magicDefence+itemCharParam.magicDefence) * colorRate);
		}

		// トータルパラメータを算出.
		totalCharParam.Clear();
		// Adds the five groups in one expression; the result replaces the cleared value.
		totalCharParam = baseCharParam + itemCharParam + accCharParam + cityCharParam + colorCharParam;

		// Scaling applies only when a formation is given and charIndex lies inside its parameter
		// array; otherwise the sum stands.
		if( inTacticalForm != null )
		{
			TacticalFormData.TacticalFormParam formParam = TacticalForm.GetTacticalFormParam( inTacticalForm.form );
			if( formParam.param != null && 0 <= inTacticalForm.charIndex && inTacticalForm.charIndex < formParam.param.Length )
			{
				//brief パッシブスキルによる基礎ステータス加算(編成画面限定。戦闘中は計算しない)
				TacticalFormData.TacticalFormParamOne coeff = formParam.GetParam( inTacticalForm.charIndex, inTacticalForm.level );
				// hp is multiplied and then truncated to int; the other four stay floats.
				totalCharParam.hp				= (int)(totalCharParam.hp * coeff.hpCoeff);
				totalCharParam.physicsAttack	*= coeff.physicsAttackCoeff;
				totalCharParam.physicsDefence	*= coeff.physicsDefenceCoeff;
				totalCharParam.magicAttack		*= coeff.magicAttackCoeff;
				totalCharParam.magicDefence		*= coeff.magicDefenceCoeff;
			}
		}
			
		// トータルポイントを算出.
		totalPoint = totalCharParam.hp + (int)totalCharParam.physicsAttack + (int)totalCharParam.physicsDefence + (int)totalCharParam.magicAttack + (int)totalCharParam.magicDefence;
		
		// 適正クラス情報をコピー
		mainProperClass = new ProperClass( inData.isMainProper, inData.mainProper );
		// Copies the main and sub proper-class flags and classes from the master data.
		subProperClass = new ProperClass( inData.isSubProper, inData.subProper );
	}
}

/// <summary>
/// Holds a serialized list of level and required-experience pairs under a levelType number.
/// Initialize does nothing.
/// </summary>
[System.Serializable]
public class CharLevelType : ProjectBehaviour
{
	/// <summary>
	///  経験値テーブル
	/// </summary>
	[System.Serializable]
	public class CharLevel
	{
		public int level; // レベル
		public int exp; // レベルレベルに必要な経験値
	}

	public int levelType; // レベルテーブルタイプ
	public List<CharLevel> levelTable; // レベル別情報

	/// <summary>
	///  初期化
	/// </summary>
	public override void Initialize()
	{
	}
}

/// <summary>
/// Part settings that are serialized, plus two names excluded from serialization that only the
/// copying constructor sets.
/// </summary>
[System.Serializable]
public class CharPartsParam
{
	/* 外部から入力される値 */
	public BONE_KIND	node;						// バインドノード
	public CharController.POSITION	position;					// ポジション
	public CharController.ATTRIBUTE	attribute;					// 属性
	public CharBaseData.GrouthIntParam hpParam;					// パラメータ
	public CharBaseData.GrouthFloatParam physicsDefenceParam;	// パラメータ
	public CharBaseData.GrouthFloatParam magicDefenceParam;		// パラメータ
	public float collisionRadius;				// 当たり半径
	public float height;						// 当たり半径高さ
	public int enableAutoAttack = -1;			// オートアタックNoから使用可能になるか
	public int destroyedAutoAttack = -1;		// オートアタックNoから使用不可になるか
	public float dropGaugeRate;					// ゲージ消費レート
	public int	modelId = 0;					// モデルID
	public float	effectOffsetY = 0;			// エフェクト再生位置のY軸オフセット値
	public bool     factorActionBreak;          // 撃破時のアクションブレイクが起きるか

	/* 外部からは入力されないテーブル値から決まる値 */
	[NonSerialized]
	public string						lostEffectName;		// 撃破時エフェクトテーブル名
	[NonSerialized]
	public string						lostAbilityName;	// 撃破時アビリティ
	public CharPartsParam()
	{
	}
	/// <summary>
	/// Growth parameters are rebuilt as new objects and the other fields are copied. The two lost-*
	/// names come from the arguments, not from inParam.
	/// </summary>
	public CharPartsParam(CharPartsParam inParam, string inEffectName, string inAbilityName)
	{
		node					= inParam.node;
		position				= inParam.position;
		attribute				= inParam.attribute;
		hpParam					= new CharBaseData.GrouthIntParam(inParam.hpParam);
		physicsDefenceParam		= new CharBaseData.GrouthFloatParam(inParam.physicsDefenceParam);
		magicDefenceParam		= new CharBaseData.GrouthFloatParam(inParam.magicDefenceParam);
		collisionRadius			= inParam.collisionRadius;
		height					= inParam.height;
		enableAutoAttack		= inParam.enableAutoAttack;
		destroyedAutoAttack		= inParam.destroyedAutoAttack;
		dropGaugeRate			= inParam.dropGaugeRate;
		modelId					= inParam.modelId;
		effectOffsetY			= inParam.effectOffsetY;
		factorActionBreak		= inParam.factorActionBreak;
		lostEffectName			= inEffectName;
		lostAbilityName			= inAbilityName;
	}
}

/// <summary>
/// Holds one part's parameters plus effect and ability names that default to empty. Initialize does
/// nothing.
/// </summary>
public class CharPartsData : ProjectBehaviour
{
	public CharPartsParam		param;
	public string				lostEffectName          = string.Empty;// 撃破時のテーブルエフェクト名
	public string				lostAbilityName         = string.Empty;
	public CharPartsData()
	{
	}

	#region ProjectBehaviour のメソッドを オーバーライド override methods.

	public override void Initialize ()
	{
	}

	#endregion
}

/// <summary>
/// Grid of PROMOTE_SET_MAX stages, each with PROMOTE_SET_ID_MAX material ids, so 5 x 6 slots.
/// </summary>
[System.Serializable]
public class CharPromoteData
{
	/// <summary>
	/// 1セットの素材の最大数.
	/// </summary>
	public const int PROMOTE_SET_ID_MAX = 6;

	/// <summary>
	/// 素材の最大セット数.
	/// </summary>
	public const int PROMOTE_SET_MAX = 5;

	/// <summary>
	/// 素材のセット.
	/// </summary>
	[System.Serializable]
	public class PromoteSet
	{
		public int[]	promoteId;	// 素材ID
		
		public PromoteSet()
		{
			// A new set starts with every slot holding the invalid id.
			promoteId		= new int[ PROMOTE_SET_ID_MAX ];
			for( int i = 0; i < promoteId.Length; ++i )
			{
				promoteId[ i ]	= ItemData.ITEM_ID_INVALID;
			}
		}
		public PromoteSet(PromoteSet inData)
		{
			promoteId		= new int[ PROMOTE_SET_ID_MAX ];
			for( int i = 0; i < promoteId.Length; ++i )
			{
				// Copies element by element, reading the first six ids of the source.
				promoteId[ i ]	= inData.promoteId[ i ];
			}
		}
	}

	public PromoteSet[]	setData;	// セット

	public CharPromoteData()
	{
		setData = new PromoteSet[PROMOTE_SET_MAX];
		for( int i = 0; i < setData.Length; ++i )
		{
			setData[i] = new PromoteSet();
		}
	}

	public CharPromoteData(CharPromoteData inData)
	{
		setData = new PromoteSet[PROMOTE_SET_MAX];
		for( int i = 0; i < setData.Length; ++i )
		{
			// Each set is built anew, so changing the copy's ids leaves the source untouched.
			setData[i] = new PromoteSet( inData.setData[ i ] );
		}
	}

	/// <summary>
	/// Sets not named in the list stay empty, with all slots holding the invalid id.
	/// </summary>
	public CharPromoteData(List<ProtocolMstCharaPromoteEquip> inData)
	{
		setData = new PromoteSet[PROMOTE_SET_MAX];
		for( int i = 0; i < setData.Length; ++i )
		{
			setData[i] = new PromoteSet();
		}
		if( inData != null )
		{
			for( int i = 0; i < inData.Count; ++i )
			{
				// The ids go to the set at the set's promoteNum.
				setData[inData[i].promoteNum].promoteId = inData[i].promoteId;
			}
		}
	}

	/// <summary>
	/// 指定の昇格段階のセットデータを取得.
	/// </summary>
	/// <returns>The part.</returns>
	public PromoteSet GetSetData(int promoteNum)
	{
		// Returns null for stages outside 0..4, and CharData skips those.
		if( promoteNum < 0 || PROMOTE_SET_MAX <= promoteNum )
		{
			return null;
		}
		return setData[ promoteNum ];
	}

	/// <summary>
	/// 指定のサブ拡張IDを取得する.
	/// </summary>
	/// <returns>The part.</returns>
	public int GetPromoteId(int promoteNum, int promoteIndex)
	{
		// Checks both indexes and returns the invalid id when either is out of range. For example,
		// (5, 0) is invalid because only stages 0 to 4 exist.
		if( promoteNum < 0 || PROMOTE_SET_MAX <= promoteNum )
		{
			return ItemData.ITEM_ID_INVALID;
		}
		if( promoteIndex < 0 || PROMOTE_SET_ID_MAX <= promoteIndex )
		{
			return ItemData.ITEM_ID_INVALID;
		}
		return setData[ promoteNum ].promoteId[ promoteIndex ];
	}
}
