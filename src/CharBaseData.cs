using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 角色データを定義します.
/// </summary>
public class CharBaseData : ProjectBehaviour, ItemModel
{
	public static readonly int CHAR_ID_INVALID = 0;

	/// <summary>
	/// キャラID
	/// </summary>
	public int id;

	/// <summary>
	/// キャラのタイプ
	/// </summary>
	public CharController.CHAR_TYPE charType;

    /// <summary>
    /// キャラのポジション
    /// </summary>
    public CharController.POSITION position;

	/// <summary>
	/// キャラのレアリティ
	/// </summary>
	public CharController.RARELITY rarelity;


	/// <summary>
	/// キャラ名
	/// </summary>
	public string charName;

	/// <summary>
	/// キャラカード名
	/// </summary>
	public string charCardName;

	/// <summary>
	/// 個別の名称
	/// </summary>
	public string eponymName;

	/// <summary>
	/// 別称
	/// </summary>
	public string variationName;

	/// <summary>
	/// 性別
	/// </summary>
	public CharController.SEX sex;

	/// <summary>
	/// 属性
	/// </summary>
	public CharController.ATTRIBUTE attribute;

	/// <summary>
	/// HP
	/// </summary>
	public GrouthIntParam hpParam;

	/// <summary>
	/// 物理攻撃
	/// </summary>
	public GrouthFloatParam physicsAttackParam;

	/// <summary>
	/// 魔法攻撃
	/// </summary>
	public GrouthFloatParam magicAttackParam;

	/// <summary>
	/// 物理防御
	/// </summary>
	public GrouthFloatParam physicsDefenceParam;

	/// <summary>
	/// 魔法防御
	/// </summary>
	public GrouthFloatParam magicDefenceParam;

	/// <summary>
	/// 物理軽減レート
	/// </summary>
	public float physicsReduceRate;

	/// <summary>
	/// 魔法軽減レート
	/// </summary>
	public float magicReduceRate;

	/// <summary>
	/// 回避レート
	/// </summary>
	public float avoidRate;

	/// <summary>
	/// 衝突半径
	/// </summary>
	public float collisionRadius;

	/// <summary>
	/// 高さ
	/// </summary>
	public float height;

	/// <summary>
	/// キャラ間距離
	/// </summary>
	public float charDistance;

    /// <summary>
    /// 重さ
    /// </summary>
    public int weight;

	/// <summary>
	/// 最初の攻撃間隔
	/// </summary>
	public float initialInterval;

	/// <summary>
	/// アクションスキル
	/// </summary>
	public ActionData actionSkill;

	/// <summary>
	/// オートアタック
	/// </summary>
	public List<ActionData> autoAttackList;

	/// <summary>
	/// あれば使うらしい
	/// </summary>
	public List<int> rotationList;

	/// <summary>
	/// ソウルアーツ
	/// </summary>
	public SoulArtsData soulArts;

	/// <summary>
	/// アビリティ
	/// </summary>
	public List<AbilityData> abilityList;

	/// <summary>
	/// リーダースキル名
	/// </summary>
	public string leaderSkillName;

	/// <summary>
	/// リーダースキル効果テキスト
	/// </summary>
	public string leaderSkillText;

    /// <summary>
    /// 絵師名称インデックス
    /// </summary>
    public int illustratorNameIndex;

    /// <summary>
    /// 声優名称インデックス
    /// </summary>
    public int castNameIndex;

    /// <summary>
    /// 作家名称インデックス
    /// </summary>
    public int writerNameIndex;

	/// <summary>
	/// キャラ背景テキスト
	/// </summary>
	public string backgroundText;

	/// <summary>
	/// 昇格情報
	/// </summary>
	public CharPromoteData promoteData;

	/// <summary>
	/// 修行lv上限タイプ
	/// </summary>
	public int levelType;

	/// <summary>
	/// 限界突破用のパラメータ定義の配列番号
	/// </summary>
	public int limitOverParamIndex;

    /// <summary>
    /// optボーンの設定を決定づけます.
    /// </summary>
    public List<string> optName;

	/// <summary>
	/// パーツ情報
	/// </summary>
	[System.NonSerialized]
	public CharPartsData[] partsData;

	/// <summary>
	/// メイン固有があるかどうか.
	/// </summary>
	public bool isMainProper;

	/// <summary>
	/// 固有とする職業.
	/// </summary>
	public MediumData.MATCHING_CLASS mainProper;

	/// <summary>
	/// サブ固有があるかどうか.
	/// </summary>
    public bool isSubProper;

	/// <summary>
	/// 固有とする職業
	/// </summary>
    public MediumData.MATCHING_CLASS subProper;

	public override void Initialize()
	{
	}

	//各Itemに問い合わせ
	public int GetItemId()
	{
		return id;
	}
	
	//Itemタイプ問い合わせ
	public ItemKind GetItemKind()
	{
		return ItemKind.CHARA;
	}
	
	//アイテム名問い合わせ
	public string GetItemName()
	{
		return 	charName;
	}
	
	//アイテム説明問い合わせ
	public string GetItemInfo()
	{
		return	string.Empty;
	}
	
	//レアリティ問い合わせ
	public int GetRarity()
	{

		return (int)rarelity;
	}
	
	//スタック上限
	public int GetStackMax()
	{
		return 1;
	}

	//アイコンアトラス取得
	public UIAtlas GetIconAtlas()
	{
		return null;
	}
	
	//アイコン名取得
	public string GetIconName()
	{
		return string.Empty;
	}

	//シーンでのアイテム表示有無
	public bool IsSceneItemView()
	{
		return	false;
	}
	
	//現在売却値問い合わせ
	public int GetSalePrice()
	{
		return 0;
	}

	//効果時間(epochtime)
	public long GetEndTime()
    {
        return 0;
    }

    /// <summary>
    /// レアリティ等から基礎のLv上限を算出します.
    /// </summary>
    public static int MaxLv(CharController.RARELITY inRarelity, CharController.CHAR_TYPE inCharType, int inLimitOverNum = 0)
    {
        if(!inCharType.IsHeroType()){ return 99; }
        return 20 + (((int)inRarelity) * 10) + (Mathf.Clamp(inLimitOverNum, 0, 4) * 5);
    }

    /// <summary>
    /// The same cap minus one, for zero-based level indexes.
    /// </summary>
    public static int MaxLvOrigin0(CharController.RARELITY inRarelity, CharController.CHAR_TYPE inCharType, int inLimitOverNum = 0)
    {
        return MaxLv(inRarelity, inCharType, inLimitOverNum) - 1;
    }

	/// <summary>
	/// Lv成長パラメータ
	/// </summary>
	public class GrouthParam<Type>
	{
		public Type lv1;
		public Type lvmaxNolimit;
		public Type lvmaxLimit;
	}

	/// <summary>
	/// 整数のLv成長パラメータ
	/// </summary>
	[System.Serializable]
	public class GrouthIntParam : GrouthParam<int>
	{
		public GrouthIntParam(GrouthIntParam inParam)
		{
			lv1 = inParam.lv1;
			lvmaxNolimit = inParam.lvmaxNolimit;
			lvmaxLimit = inParam.lvmaxLimit;
		}

		//現在Lvでの値を算出
		public int CalcValue(int nowLv, int maxLv)
		{
			int baseValue;
			float range;
			float rate;
			if (nowLv < maxLv)
			{
				baseValue = lv1;
				range = Mathf.Max(0f, (float)(lvmaxNolimit - lv1));
				rate = (maxLv > 0) ? ((float)nowLv / (float)maxLv) : 0f;
			}
			else
			{
				baseValue = lvmaxNolimit;
				range = Mathf.Max(0f, (float)(lvmaxLimit - lvmaxNolimit));
				rate = Mathf.Min(20f, (float)(nowLv - maxLv)) / 20f;
			}
			// The integer cast truncates the grown part toward zero.
			return baseValue + (int)(range * rate);
		}
	}

	/// <summary>
	/// 小数のLv成長パラメータ
	/// </summary>
	[System.Serializable]
	public class GrouthFloatParam : GrouthParam<float>
	{
		public GrouthFloatParam(GrouthFloatParam inParam)
		{
			lv1 = inParam.lv1;
			lvmaxNolimit = inParam.lvmaxNolimit;
			lvmaxLimit = inParam.lvmaxLimit;
		}

		//現在Lvでの値を算出
		public float CalcValue(int nowLv, int maxLv)
		{
			float baseValue;
			float range;
			float rate;
			if (nowLv < maxLv)
			{
				baseValue = lv1;
				range = Mathf.Max(0f, lvmaxNolimit - lv1);
				rate = (maxLv > 0) ? ((float)nowLv / (float)maxLv) : 0f;
			}
			else
			{
				baseValue = lvmaxNolimit;
				range = Mathf.Max(0f, lvmaxLimit - lvmaxNolimit);
				rate = Mathf.Min(20f, (float)(nowLv - maxLv)) / 20f;
			}
			return baseValue + range * rate;
		}
	}

	/// <summary>
	/// アクション情報の基底
	/// </summary>
	public class ActionDataBase
	{
		public string actionObjectName;
		public string actionName;
		public string actionText;

		public ActionDataBase()
		{
			actionObjectName = string.Empty;
			actionName = string.Empty;
			actionText = string.Empty;
		}

		public ActionDataBase(ActionDataBase inData)
		{
			actionObjectName = inData.actionObjectName;
			actionName = inData.actionName;
			actionText = inData.actionText;
		}
	}

	/// <summary>
	/// アクション情報
	/// </summary>
	[System.Serializable]
	public class ActionData : ActionDataBase
	{
		public string actionObjectNameExt;
		public string actionNameExt;
		public string actionTextExt;

		public ActionData()
		{
		}

		public ActionData(ActionData inData) : base(inData)
		{
			actionObjectNameExt = inData.actionObjectNameExt;
			actionNameExt = inData.actionNameExt;
			actionTextExt = inData.actionTextExt;
		}
	}

	/// <summary>
	/// ソウルアーツ情報
	/// </summary>
	[System.Serializable]
	public class SoulArtsData : ActionDataBase
	{
		public int cost;

		public SoulArtsData()
		{
		}

		public SoulArtsData(SoulArtsData inData) : base(inData)
		{
			cost = inData.cost;
		}
	}

	/// <summary>
	/// アビリティ情報
	/// </summary>
	[System.Serializable]
	public class AbilityData : ActionDataBase
	{
		public AbilityData()
		{
		}

		public AbilityData(AbilityData inData) : base(inData)
		{
		}
	}
}
