/// <summary>
/// Reply parsed by MikoPresentCmd; each field feeds one of its callbacks.
/// </summary>
public class MikoPresentResponse : ResponseData
{
	public int					responseStatus;
	public ProtocolItemData 	itemData;
	public ProtocolUserMediumData userMedium;
	
	public MikoPresentResponse()
	{
	}
}
