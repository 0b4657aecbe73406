/*
 * Holds a battle team setup as inspector data: the character list, per-slot X positions and appear
 * conditions, and leader and friend values. The default constructor gives a friendly AI team, a
 * matching index of -1, empty BGM and boss Auth names and a cleared CityRateParam. The copy
 * constructor fills new lists with elements built by each type's copy constructor, so adding to or
 * removing from the copy's lists leaves the source's lists alone. The private fields behind the
 * properties are not serialized by Unity, so they only exist at runtime.
 */
using UnityEngine;
using System.Collections.Generic;

public class CbDatasChar : ProjectBehaviour
{
	public CharBattleEditDatas editChar;
	
	public override void Initialize()
	{
		return;
	}
}

[System.Serializable]
public class CharBattleEditDatas
{
	public List<UserCharaData> charDataList;
	public List<float> formationPosX;
	public List<FormationController.AppearCondition> appearCondition;
    public int leader;

    /// <summary>
    /// Starts at -1 unless the serialized data or the copy constructor sets it.
    /// </summary>
    public int friend = -1;
    /// <summary>
    /// Unity does not save these three fields with the asset, so they stay at their runtime values.
    /// </summary>
    [System.NonSerialized]
    public List<UserMediumData> mediumList;
    [System.NonSerialized]
    public UserPvpMediumData pvpMedium;
    [System.NonSerialized]
    public MediumData.MATCHING_CLASS matchingClass;

    public CharBattleEditDatas()
    {
        this.teamType = TeamController.TEAM_TYPE.FRIEND;
        this.playerType = CharController.PLAYER_TYPE.AI;
        this.matchingIndex = -1;
        this.matchingPos = 0;
        this.bgmDataName = string.Empty;
        this.bossAuthName = string.Empty;
        this.cityParam = new CityRateParam();
        this.cityParam.Clear();
    }

    /// <summary>
    /// Chaining to this() resets teamType, playerType, matching index and position, both names and
    /// cityParam to their defaults; the constructor body does not copy those from inData.
    /// </summary>
    public CharBattleEditDatas( CharBattleEditDatas inData ) : this()
    {
        this.charDataList = new List<UserCharaData>();
        // inData.charDataList, formationPosX and appearCondition must be non-null, or this throws;
        // a null mediumList becomes an empty list.
        foreach (UserCharaData data in inData.charDataList)
        {
            this.charDataList.Add(new UserCharaData((UserCharaData)data));
        }

        this.formationPosX = new List<float>(inData.formationPosX);
        this.appearCondition = new List<FormationController.AppearCondition>(inData.appearCondition);
        this.leader = inData.leader;

        this.friend = inData.friend;
        this.mediumList = new List<UserMediumData>();
        if (inData.mediumList != null)
        {
            foreach (UserMediumData medi in inData.mediumList)
            {
                this.mediumList.Add(new UserMediumData(medi));
            }
        }

        // A null pvpMedium in the source leaves the copy's pvpMedium null.
        if (inData.pvpMedium != null)
        {
            this.pvpMedium = new UserPvpMediumData(inData.pvpMedium);
        }

        this.matchingClass = inData.matchingClass;
    }

    private TeamController.TEAM_TYPE teamType;
    public TeamController.TEAM_TYPE TeamType
    {
        get { return this.teamType; }
        set { this.teamType = value; }
    }

    private CharController.PLAYER_TYPE playerType;
    public CharController.PLAYER_TYPE PlayerType
    {
        get { return this.playerType; }
        set { this.playerType = value; }
    }

    private int matchingIndex;
    public int MatchingIndex
    {
        get { return this.matchingIndex; }
        set { this.matchingIndex = value; }
    }

    private int matchingPos;
    public int MatchingPos
    {
        get { return this.matchingPos; }
        set { this.matchingPos = value; }
    }

    private string bgmDataName;
    public string BgmDataName
    {
        get { return this.bgmDataName; }
        set { this.bgmDataName = value; }
    }

    private string bossAuthName;
    public string BossAuthName
    {
        get { return this.bossAuthName; }
        set { this.bossAuthName = value; }
    }

    private CityRateParam cityParam;
    public CityRateParam CityParam
    {
        get { return this.cityParam; }
        set { this.cityParam = value; }
    }
}
