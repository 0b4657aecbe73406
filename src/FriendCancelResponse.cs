/*
 * Reply fields that LitJson fills by name: a status code and the updated friend list.
 */
using System.Collections.Generic;

public class FriendCancelResponse : ResponseData
{
	public int friendCancelStatus;
	public List<ProtocolFriendUserData> friendList;
	public FriendCancelResponse() {
	}
}
