/// <summary>
/// Request with no parameters beyond its command name, app_config_request.
/// </summary>
public class AppConfigRequest : RequestData
{
	public AppConfigRequest()
	{
		 cmd = "app_config_request";
	}
}
