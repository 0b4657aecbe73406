/// <summary>
/// Request body for miko_present_request, filled by the MikoPresentCmd constructor.
/// </summary>
public class MikoPresentRequest : RequestData {
	public int charaId;
	public int itemId;
	public int itemNum;

	public MikoPresentRequest()
	{
		this.cmd = "miko_present_request";
	}
}
