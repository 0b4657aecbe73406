/// <summary>
/// Request body carrying the friend ID to search for.
/// </summary>
public class FriendSearchRequest : RequestData
{
    public string friendId { get; set; }
    
    public FriendSearchRequest() {
        cmd = "friend_search_request";
    }
}
