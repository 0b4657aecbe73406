/// <summary>
/// Request with no parameters beyond its command name, event_info_request.
/// </summary>
public class EventInfoRequest : RequestData
{
	public EventInfoRequest()
	{
		 cmd = "event_info_request";
	}
}
