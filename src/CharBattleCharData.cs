using System;
using System.Collections.Generic;

public class CharBattleCharData : CharData
{
	public int formationId;
	public int matchingIndex;
	public CharController.PLAYER_TYPE playerType;
    public CharController.ROLE role;
    public int dropItem;
    public int randomSeed;
    /// <summary>
    /// The constructor resets this to 1.0 and changes it only for raid game types.
    /// </summary>
    public float partsHpCoeff = 1.0f;

	public List<CharPartsParam> partsList;
    public MediumData.MATCHING_CLASS matchingClass;
    public List<MediumData.ClassSkillData> classSkillList;
    public int matchingPos;
	
	[Serializable]
	public class ParamCoef
	{
		public float hpCoeff = 1.0f;
		public float physicsAttackCoeff = 1.0f;
		public float magicAttackCoeff = 1.0f;
		public float physicsDefenceCoeff = 1.0f;
		public float magicDefenceCoeff = 1.0f;
	}
	
	/// <summary>
	/// Extends CharData with battle-only state: formation and matching values, role flags,
	/// breakable parts, a random seed and class skills. The constructor passes false to the base,
	/// sets defaults and turns each CharPartsData into a CharPartsParam. When a ParamCoef is given,
	/// it scales the five stats in totalCharParam and rebuilds totalPoint from them. For raid types
	/// it also reuses the HP factor for the parts.
	/// </summary>
	public CharBattleCharData( CharBaseData inData, UserCharaData inUserData, CityRateParam inCityParam,
							   TacticalForm inTacticalForm, CharPartsData[] inPartsDataArray,
                               GameManager.GAME_TYPE inGameType, CharBattleCharData.ParamCoef inParamCoef )
		: base( inData, inUserData, inCityParam, inTacticalForm, false )
	{
		this.formationId = 0;
		this.matchingIndex = -1;
		this.playerType = CharController.PLAYER_TYPE.AI;
        this.role = CharController.ROLE.NONE;
        this.dropItem = 0;
        // The seed is drawn from UnityEngine.Random's current state through a hashed random
        // colour, so it follows Unity's random sequence.
        this.randomSeed = new System.Random(UnityEngine.Random.ColorHSV().GetHashCode()).Next();

        this.partsList = new List<CharPartsParam>();
        // A null or empty array leaves partsList empty.
        if (inPartsDataArray != null && inPartsDataArray.Length > 0)
        {
            foreach (CharPartsData data in inPartsDataArray)
            {
                this.partsList.Add(new CharPartsParam(data.param, data.lostEffectName, data.lostAbilityName));
            }
        }
        this.partsHpCoeff = 1.0f;
        
        this.matchingClass = MediumData.MATCHING_CLASS.ATTACKER;
        this.classSkillList = new List<MediumData.ClassSkillData>();
		this.matchingPos = 0;

        if (inParamCoef != null) {
            // hp is an int, so the scaled value truncates: 999 × 0.5 = 499.5 becomes 499.
            this.totalCharParam.hp = (int)((float)this.totalCharParam.hp * inParamCoef.hpCoeff);
            this.totalCharParam.physicsAttack *= inParamCoef.physicsAttackCoeff;
            this.totalCharParam.physicsDefence *= inParamCoef.physicsDefenceCoeff;
            this.totalCharParam.magicAttack *= inParamCoef.magicAttackCoeff;
            this.totalCharParam.magicDefence *= inParamCoef.magicDefenceCoeff;

            // Each float stat is truncated before the sum, e.g. hp 1250 + 300.7 + 200.9 + 0 + 0
            // gives 1250 + 300 + 200 = 1750.
            this.totalPoint = this.totalCharParam.hp +
                             (int)this.totalCharParam.physicsAttack +
                             (int)this.totalCharParam.physicsDefence +
                             (int)this.totalCharParam.magicAttack +
                             (int)this.totalCharParam.magicDefence;

            // For other game types partsHpCoeff stays at 1.0 even when hpCoeff differs.
            if (GameTypeExt.IsRaidType(inGameType))
            {
                this.partsHpCoeff = inParamCoef.hpCoeff;
            }
        }
	}

    public bool CheckRole(CharController.ROLE inRole)
    {
        // Treats role as bit flags and is true when every bit of inRole is also set in role; a
        // role holding extra bits still matches.
        return ((this.role & inRole) == inRole);
    }
}
