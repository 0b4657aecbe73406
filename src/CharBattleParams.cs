/*
 * Tuning values for battle: team spacing and movement, actions and stuns, the soul arts gauge, the
 * chain bonus, status-effect damage, medium class coefficients, prove multipliers, PvP and
 * display. Fields marked NonSerialized always keep these code defaults, while the others can be
 * replaced by values serialized into the owning CharBattleParam.
 */
using System;
using UnityEngine;

[Serializable]
public class CharBattleParams
{
	//TeamManager
	[NonSerialized] public float targetMarkerRange = 9.0f;
	[NonSerialized] public float posOffsetFriendX = 1.9f;
	[NonSerialized] public float posOffsetFriendXCoop = 2.0f;
    /// <summary>
    /// Unlike the offsets around it, this one is serialized, so saved data can change it.
    /// </summary>
    public float posOffsetFriendXRaid = 2.0f;
    [NonSerialized] public float posOffsetFriendZ = 2.5f;
	[NonSerialized] public float posOffsetEnemyZ = 4.0f;
	[NonSerialized] public float moveSpeedBattle =  6.0f;
	[NonSerialized] public float moveSpeedInterval =  6.0f;
	[NonSerialized] public int playTimeSecond = 300;
	[NonSerialized] public float baseDefence = 600.0f;

	//Action
	[HeaderAttribute("ACTION PARAM")]
	public float stunCriticalRate = 1.5f;
	public float freezeCriticalRate = 1.5f;
	public float freezeCriticalStunTime = 4.0f;
	public float actionBreakStunTime =  4.0f; 
	public float reduceCoolTimeByBreak = 0.1f;
	public float reduceCoolTimeByWave = 0.3f;
	public float recoverCoolTimePerMana = 10.0f;

	//SoulArts
	[HeaderAttribute("SOULARTS PARAM")]
	// 通常敵1体倒す：0.5％
	public float soulArtsGaugeDropMonster = 0.5f;
	// 大型／巨大のボス1体倒す：1.0％
	public float soulArtsGaugeDropBoss = 1.0f;
	public float soulArtsGaugeRecoverTime = 10.0f;

	//Chain
	[HeaderAttribute("CHAIN PARAM")]
	public float[] chainAddDamageRateList = {0.0f, 0.1f, 0.2f, 0.3f, 0.5f};
	/// <summary>
	/// chainAddDamageRateList is indexed by CbComboController.ComboNum, so entry 0 is the first hit
	/// and counts past the end use the last entry; it must not be empty. chainTime is the value
	/// each hit restarts the chain timer from, and GetRestTimeRate divides by it, so it must not be
	/// zero.
	/// </summary>
	public float chainTime = 8.0f;

	//AbnormalSatus
	[HeaderAttribute("ABNORMAL STATUS PARAM")]
	public float poisonInterval = 3.0f;
	/// <summary>
	/// Status damage rates come in four variants: hero, monster, boss and raid boss.
	/// </summary>
	public float poisonDmgRateHero = 0.02f;
	public float poisonDmgRateMonster = 0.1f;
	public float poisonDmgRateBoss = 0.02f;
    public float poisonDmgRateRaidBoss = 0.02f;
	
	public float burnInterval = 1.5f;
	public float burnDmgRateHero = 0.01f;
	public float burnDmgRateMonster = 0.05f;
	public float burnDmgRateBoss = 0.01f;
    public float burnDmgRateRaidBoss = 0.01f;

	public float weaknessInterval = 1.5f;
	public float weaknessDmgRateHero = 0.01f;
	public float weaknessDmgRateMonster = 0.05f;
	public float weaknessDmgRateBoss = 0.01f;
    public float weaknessDmgRateRaidBoss = 0.01f;
	
	public float trapDmgRateHero = 0.01f;
	public float trapDmgRateMonster = 0.05f;
	public float trapDmgRateBoss = 0.01f;
    public float trapDmgRateRaidBoss = 0.01f;

	public float autoHealInterval = 3.0f;

	//Medium
	[HeaderAttribute("MEDIUM PARAM")]
	public MediumData.ClassCoefficient[] classCoefficient = {
        new MediumData.ClassCoefficient(1.1f, 1.1f, 1.0f, 1.0f, 0.3f),
        new MediumData.ClassCoefficient(0.7f, 0.7f, 0.7f, 0.7f, 0.5f),
        new MediumData.ClassCoefficient(0.5f, 0.5f, 0.9f, 0.9f, 1.1f)
    };

	//Prove
	[HeaderAttribute("PROVE PARAM")]
	public float hpMultiplByProve = 2.0f;
	public float attackMultiplByProve = 2.0f;

	//PVP
	[HeaderAttribute("PVP PARAM")]
    public float pvpAttackScaleByCostZero = 0.3f;
    public int pvpAttackScaleFullCost = 7;
	public int pvpPlayTimeSecond = 200;
	public float pvpAttackScaleByLastChar = 5.0f;
	
	//Other
	[NonSerialized] public float hudGuiOffset = 30f;
	
	[HeaderAttribute("OTHER PARAM")]
	public float flickTime = 3.0f;
	public float flickDist = 0.0078125f;
	/// <summary>
	/// Like the other NonSerialized fields, these two always take their code values.
	/// </summary>
	[NonSerialized] public float speedUpRate = 1.5f;
	[NonSerialized] public float deathSlowRate = 2.0f;
}
