/// <summary>
/// Request body carrying the offering player's ID and whether the offer is approved.
/// </summary>
public class FriendOfferReplyRequest : RequestData
{
	public string friendId { get; set; }
	public bool approval;

	public FriendOfferReplyRequest() {
		cmd = "friend_offer_reply_request";
	}
}
