/// <summary>
/// Request body naming the friend to cancel; cmd is fixed to friend_cancel_request.
/// </summary>
public class FriendCancelRequest : RequestData
{
	public string friendId { get; set; }

	public FriendCancelRequest() {
		cmd = "friend_cancel_request";
	}
	
}
