/*
 * Reply fields that LitJson fills by name: the status code, friendList and recvOfferPlayerList.
 */
using System.Collections.Generic;

public class FriendOfferReplyResponse : ResponseData
{
	public int friendOfferReplyStatus;
	public List<ProtocolFriendUserData> friendList;
	public List<ProtocolFriendUserData> recvOfferPlayerList;
	
	public FriendOfferReplyResponse() {
	}
}
