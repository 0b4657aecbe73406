/// <summary>
/// Request body naming the player to send a friend offer to.
/// </summary>
public class FriendOfferRequest : RequestData
{
	public string friendId { get; set; }
	
	public FriendOfferRequest() {
		cmd = "friend_offer_request";
	}
}
