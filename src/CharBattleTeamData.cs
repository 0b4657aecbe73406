/// <summary>
/// バトル中の、BsControllerやTeamControllerに渡される編成情報のデータです。
/// </summary>
public class CharBattleTeamData
{
	public int id;
	public TeamController.TEAM_TYPE teamType;

	/// <summary>
	/// Defaults to id -1 and FRIEND until Initialize sets both.
	/// </summary>
	public CharBattleTeamData()
	{
		id = -1;
		teamType = TeamController.TEAM_TYPE.FRIEND;
	}

	/// <summary>
	/// Field-by-field copy used when teams are stored in teamDataList.
	/// </summary>
	public CharBattleTeamData(CharBattleTeamData inData)
	{
		id = inData.id;
		teamType = inData.teamType;
	}
}
