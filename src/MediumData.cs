/*
 * Character data component that also serves as an ItemModel of kind CHARA, carrying profile fields
 * for the item book, class skills, and helpers for class coefficients and class sprite names.
 * CharUtil.SetCharaBaseData calls Initialize on each copy, which turns the three name indexes into
 * names through CharUtil, so those names read "None" unless the name list was loaded first.
 * MediumLevel is a separate plain record of a character's level, exp, items and quest.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
public class MediumData : ProjectBehaviour, ItemModel
{
	public int id;
	public string charName;
	public int levelType;
	
	// 以下、アイテム図鑑用
	public long favoriteMask;		// 好きな属性（マスク格納：CharController参照）
	public int age;					// 年齢
	public string birthday;			// 誕生日
	public string height;			// 身長
	public string favorite;			// 好きな物
	public string dislike;			// 嫌いな物
	public string hobby;			// 趣味
	public int illustratorNameIndex;
	public int castNameIndex;
	public int writerNameIndex;
	/// <summary>
	/// The resolved names are not serialized; Initialize fills them from the index fields above.
	/// </summary>
	[NonSerialized]
	public string illustratorName;
	[NonSerialized]
	public string castName;
	[NonSerialized]
	public string writerName;
	public string backgroundText;	// 背景テキスト
	
	public const int CLASS_MAX = 3;
	public MediumData.ClassSkillData[] classSkillList = new ClassSkillData[CLASS_MAX];
	public enum MATCHING_CLASS
	{
		ATTACKER,		// アタッカー
		TANKER,			// タンカー
		HEALER,			// ヒーラー
	}
	[Serializable]
	public class ClassSkillData : CharBaseData.ActionDataBase
	{
		public MEDIUM_VOICE_TYPE voice = MEDIUM_VOICE_TYPE.NONE;
		public string actionTextForBattle;
		
		[NonSerialized]
		public int id;
		[NonSerialized]
		public int level;
		
		public ClassSkillData()
		{
		}
		/// <summary>
		/// Copies the base action data, then the text and voice. The id and level passed in are set
		/// here, since they are not stored with the asset.
		/// </summary>
		public ClassSkillData(ClassSkillData inData, int inId, int inLevel) :
		base(inData)
		{
			actionTextForBattle = inData.actionTextForBattle;
			voice = inData.voice;
			
			id = inId;
			level = inLevel;
		}
	}
	
	public override void Initialize()
	{
		illustratorName = CharUtil.GetIllustratorName(illustratorNameIndex);
		castName = CharUtil.GetCastName(castNameIndex);
		writerName = CharUtil.GetWriterName(writerNameIndex);
	}
	
	public int GetItemId()
	{
		return id;
	}
	public ItemKind GetItemKind()
	{
		return ItemKind.CHARA;
	}
	public string GetItemName()
	{
		return charName;
	}
	public string GetItemInfo()
	{
		return string.Empty;
	}
	
	/// <summary>
	/// The ItemModel members below return fixed values: rarity 0, a stack of 1, no icon, and no
	/// price or end time.
	/// </summary>
	public int GetRarity()
	{
		return 0;
	}
	
	public int GetStackMax()
	{
		return 1;
	}
	
	public UIAtlas GetIconAtlas()
	{
		return null;
	}
	
	public string GetIconName()
	{
		return string.Empty;
	}
	
	public bool IsSceneItemView()
	{
		return false;
	}
	
	public int GetSalePrice()
	{
		return 0;
	}
	
	public long GetEndTime()
	{
		return 0L;
	}
	
	[Serializable]
	public class ClassCoefficient
	{
		public float physicsAttack;		// 物理攻撃力倍率
		public float magicAttack;		// 魔法攻撃力倍率
		public float physicsDefence;	// 物理防御倍率
		public float magicDefence;		// 魔法防御倍率
		public float healPower;			// 回復
		
		public ClassCoefficient(float inPhysicsAttack, float inMagicAttack, float inPhysicsDefence, float inMagicDefence, float inHealPower)
		{
			physicsAttack = inPhysicsAttack;
			magicAttack = inMagicAttack;
			physicsDefence = inPhysicsDefence;
			magicDefence = inMagicDefence;
			healPower = inHealPower;
		}
	}
	/// <summary>
	/// Indexes the battle parameter table only when the class falls inside its length. If the table
	/// had two entries, HEALER would get the neutral all-1.0 coefficient.
	/// </summary>
	public static MediumData.ClassCoefficient GetClassCoefficient(MATCHING_CLASS inClass)
	{
		if(inClass < (MATCHING_CLASS)SceneCharBattle.BattleParam.classCoefficient.Length)
			return SceneCharBattle.BattleParam.classCoefficient[(int)inClass];
		return new ClassCoefficient(1.0f, 1.0f, 1.0f, 1.0f, 1.0f);
	}
	
	public static string GetClassSprName(MATCHING_CLASS inClass, string inBase)
	{
		// ATTACKER and any undefined value both give "_atk"; for example, TANKER with base "icon"
		// gives "icon_def".
		switch(inClass)
		{
			case MATCHING_CLASS.ATTACKER:
			default:
				return inBase + "_atk";
			case MATCHING_CLASS.TANKER:
				return inBase + "_def";
			case MATCHING_CLASS.HEALER:
				return inBase + "_hea";
		}
	}
}
public class MediumLevel
{
	public int charaId;
	public int level;
	public long exp;
	public List<ItemData> itemList;
	public int skillLevel;
	public int questId;
	/// <summary>
	/// Starts as empty rather than null.
	/// </summary>
	public string questStr = string.Empty;
}
