/// <summary>
/// Reply holding the one player record found by a friend search.
/// </summary>
public class FriendSearchResponse : ResponseData
{
	public ProtocolFriendUserData searchFriendData;
    public FriendSearchResponse() {
    }
}
