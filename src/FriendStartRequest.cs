/// <summary>
/// Parameterless request that only sets the command name.
/// </summary>
public class FriendStartRequest : RequestData
{
	public FriendStartRequest()
	{
        cmd = "friend_start_request";
    }
}
