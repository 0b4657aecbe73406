/// <summary>
/// Reply parsed by QuestContinueCmd; updateResult is not passed to its callbacks.
/// </summary>
public class QuestContinueResponse : ResponseData
{
	public int 					updateResult;
	public ProtocolItemData 	itemData;
	public ProtocolUserData		userData;

	public QuestContinueResponse()
	{
	}
}
