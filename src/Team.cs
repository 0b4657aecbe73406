/*
 * Builds the battle's teams from team data and links each team to its opposing team. TeamManager
 * creates one TeamController per team-data entry, uses the entry's position as the team's index,
 * and stores a copy of it. Once all teams exist, each team is given the last team of the other
 * type as its enemy, so several teams of one type all share one opponent.
 */
using System.Collections.Generic;
using UnityEngine;


public class TeamController
{
	public enum TEAM_TYPE : int
	{
			FRIEND = 0,
			ENEMY,

	}

	private int id;
	private int index;
	private TEAM_TYPE teamType;
	/// <summary>
	/// Set by TeamManager once all teams exist; stays null if there is no team of the opposing
	/// type.
	/// </summary>
	private TeamController enemyTeam; 
	private FormationController currentFormation;
	private List<FormationController> formationList;
	private List<UnitBase> unitList;
	private List<CharController> charList;
	private GameManager gameManager;
	private CbComboController comboCntroller;

	public TeamController()
	{
		id = -1;
		index = 0;
		teamType = TEAM_TYPE.FRIEND;
		enemyTeam = null;
		currentFormation = null;
		formationList = new List<FormationController>();
		unitList = new List<UnitBase >();
		charList = new List<CharController>();
	}

	/// <summary>
	/// Builds new lists that hold the same elements, so adding to one team's lists leaves the
	/// other's unchanged. The current formation is not copied and starts as null.
	/// </summary>
	public TeamController(TeamController inTeam)
	{
		id = inTeam.id;
		index = inTeam.index;
		teamType = inTeam.teamType;
		enemyTeam = inTeam.enemyTeam;
		formationList = new List<FormationController>(inTeam.formationList);
		unitList = new List<UnitBase >(inTeam.unitList);
		charList = new List<CharController>(inTeam.charList);
		gameManager = inTeam.gameManager;
		comboCntroller = inTeam.comboCntroller;
	}

	//PROPERTY
	public int Id
	{
		get{ return id; }
	}

	public int Index
	{
		get{ return index; }
	}

	public TEAM_TYPE TeamType
	{
		get{ return teamType; }
	}

	public TeamController EnemyTeam
	{
		get{ return enemyTeam; }
	}

	public List<FormationController> FormationList
	{
		get { return formationList; }
	}

	public List<UnitBase> UnitList
	{
		get{ return unitList; }
	}

	public List<CharController> CharList
	{
		get{ return charList; }
	}

	public CbComboController ComboCntroller
	{
		get{ return comboCntroller; }
		set{ comboCntroller = value; }
	}

	public FormationController CurrentFormation
	{
		get{ return currentFormation; }
		set{ currentFormation = value; }
	}

	//METHOD

	public void Initialize(CharBattleTeamData inData, GameManager inGameManager, int inIndex)
	{
		id = inData.id;
		gameManager = inGameManager;

		index = inIndex;

		teamType = inData.teamType;

	}

	public void SetEnemyteam(TeamController inTeam)
	{
		enemyTeam = inTeam;
	}

	/// <summary>
	/// Null is ignored; the first formation added becomes current while none is set.
	/// </summary>
	public void AddFormation(FormationController inForm)
	{
		if (inForm == null)
			return;

		formationList.Add(inForm);

		if (currentFormation == null)
		{
			currentFormation = inForm;
		}
	}

	public void AddUnit(UnitBase inUnit)
	{
		if (inUnit == null)
			return;

		unitList.Add(inUnit );
	}

	/// <summary>
	/// A character is also added to the unit list, so it appears in both lists.
	/// </summary>
	public void AddChar(CharController inChar)
	{
		if (inChar == null)
			return;

		charList.Add(inChar);
		AddUnit(inChar);
	}
}

public class TeamManager
{
	private List<TeamController> teamList;

	public TeamManager()
	{

	}

	public List<TeamController> TeamList
	{
		get{ return teamList; }
	}

	public void Initialize()
	{
	}

	/// <summary>
	/// The stored copy, not teamInfo, is the team other code sees. This must run before the lookup
	/// methods, since teamList is only created here.
	/// </summary>
	public void Initialize(CharBattleDatas inDatas, GameManager inGameManager)
	{
		teamList = new List<TeamController>(); 
		for (int i = 0; i < inDatas.teamDataList.Count; i++)
		{

			TeamController teamInfo = new TeamController();

			teamInfo.Initialize(inDatas.teamDataList[i], inGameManager, i);

			teamList.Add(new TeamController(teamInfo));
		}

		foreach (TeamController team in teamList)
		{
			// A FRIEND team targets an ENEMY team; any other type targets a FRIEND team.
			TeamController.TEAM_TYPE targetType = TeamController.TEAM_TYPE.ENEMY;
			if (team.TeamType != TeamController.TEAM_TYPE.FRIEND)
			{
				targetType = TeamController.TEAM_TYPE.FRIEND;
			}
			team.SetEnemyteam(GetTeamByType(targetType));
		}
	}


	/// <summary>
	/// Scans every team and keeps the last match, so with duplicate ids the later team wins;
	/// returns null when none match.
	/// </summary>
	public TeamController GetTeamById(int inId)
	{
		TeamController resultTeam = null;

		foreach (TeamController team in teamList)
		{
			if (team.Id == inId)
			{
				resultTeam = team;
			}
		}

		return resultTeam;
	}

	public TeamController GetTeamByType(TeamController.TEAM_TYPE inType)
	{
		TeamController resultTeam = null;

		foreach (TeamController team in teamList)
		{
			if (team.TeamType == inType)
			{
				resultTeam = team;
			}
		}

		return resultTeam;
	}

}
