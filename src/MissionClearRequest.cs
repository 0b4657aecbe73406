/// <summary>
/// Request body naming the mission to clear, sent under the command mission_clear_request.
/// </summary>
public class MissionClearRequest : RequestData
{
	public int missionId;

	public MissionClearRequest() : base()
	{
		cmd = "mission_clear_request";
	}
}
