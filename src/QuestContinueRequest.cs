/// <summary>
/// Request body for quest_continue_request, filled by QuestContinueCmd.
/// </summary>
public class QuestContinueRequest : RequestData {
	public int itemId;
	public bool useItem;

	public QuestContinueRequest()
	{
		this.cmd = "quest_continue_request";
	}
}
