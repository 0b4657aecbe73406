/*
 * Holds one formation's placement and per-formation battle settings, filled by
 * CharBattleDatas.Initialize, with its PVP medium fields left null outside PVP.
 */
using System.Collections.Generic;
using UnityEngine;

public class CharBattleFormationData
{
	public int id;
	public int teamId;
	/// <summary>
	/// One start position per placed character, in the order the characters were added.
	/// </summary>
	public List<Vector3> positionList;
	/// <summary>
	/// May hold fewer entries than positionList.
	/// </summary>
	public List<FormationController.AppearCondition> appearCondition;
	public string bgmDataName;
	public string bossAuthName;
	public int addSoulArtsGauge;

	public PvpMediumData.PvpSoulArts pvpMediumSoulArts;
	public List<PvpMediumData.PvpAbility> pvpMediumAbilityList;
	public FormationController.PvpAutoSoulArtsCond pvpSoulArtsCondHero;
	public FormationController.PvpAutoSoulArtsCond pvpSoulArtsCondMedium;

	/// <summary>
	/// id and teamId start at -1 until Initialize assigns them; lists start empty rather than null.
	/// </summary>
	public CharBattleFormationData()
	{
		id = -1;
		teamId = -1;
		positionList = new List<Vector3>();
		appearCondition = new List<FormationController.AppearCondition>();
		bgmDataName = string.Empty;
		bossAuthName = string.Empty;
		addSoulArtsGauge = 0;

		pvpMediumSoulArts = null;
		pvpMediumAbilityList = null;
		pvpSoulArtsCondHero = null;
		pvpSoulArtsCondMedium = null;
	}
}
