/// <summary>
/// Reply holding only the status code of a friend offer.
/// </summary>
public class FriendOfferResponse : ResponseData
{
	public int friendOfferStatus;

	public FriendOfferResponse() {
	}
}
