/*
 * Protocol shapes for a PvP opponent. The deck snapshot stores its values in flat int and double
 * lists, and the nested enums give each value's position, which QuestPvpEnemyInfo reads by casting
 * the enum to int. Each Max member equals the number of positions.
 */
using UnityEngine;
using System.Collections.Generic;

public class ProtocolQuestPvpEnemyInfo
{
	public string fid;
	public string na;
	public long s;
	public int sr;
	public ProtocolPvpDeckSnap deck;
}

public class ProtocolPvpDeckSnap
{
    public List<ProtocolPvpCharaSnap> chList;
    public List<int> paramI;
    public List<double> paramF;
	public List<int> paramCity;

	/// <summary>
	/// Positions in paramI from 0 to 12, so Max is 13; IndexFloat gives positions 0 and 1 in
	/// paramF.
	/// </summary>
	public enum IndexInt
	{
		PvpMediumId,
		PvpCryptId,
		PvpSoulartsLevel,
		PvpAbilityId0,
		PvpAbilityId1,
		PvpAbilityId2,
		PvpAbilityLevel0,
		PvpAbilityLevel1,
		PvpAbilityLevel2,
		LeaderIndex,
		SoulArtsIndex,
		CharaSoulartsCond,
		MediumSoulartsCond,
		Max
	};

	public enum IndexFloat
	{
		CharaSoulartsParam,
		MediumSoulartsParam,
		Max
	};
}

public class ProtocolPvpCharaSnap
{
	/// <summary>
	/// Positions in param run from 0 to 23, so a full character snapshot has Max = 24 values.
	/// </summary>
	public enum Index
	{
		CharaId,
		Level,
		LimitOverNum,
		PromoteNum,
		AccessoryId00,
		AccessoryId01,
		AccessoryId02,
		AccessoryId03,

		PromoteId00,
		PromoteId01,
		PromoteId02,
		PromoteId03,
		PromoteId04,
		PromoteId05,

		ColorEnableBitFlag,

		CharaExtraHpParam,
		CharaExtraPAtkParam,
		CharaExtraMAtkParam,
		CharaExtraPDefParam,
		CharaExtraMDefParam,
		CharaIsAllExtra,

		CharaActionLevel,
		CharaAutoAttackLevel,
		CharaSoulArtsLevel,

		Max
	}

	public ProtocolPvpCharaSnap()
	{
		param = new List<int>();
	}

	public List<int>	param;
}
