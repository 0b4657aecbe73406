/*
 * Reply carrying three player lists, friendList, noFriendPlayerList and recvOfferPlayerList, which
 * LitJson fills by name.
 */
using System.Collections.Generic;

public class FriendStartResponse : ResponseData
{
    public List<ProtocolFriendUserData> friendList;
    public List<ProtocolFriendUserData> noFriendPlayerList;
    public List<ProtocolFriendUserData> recvOfferPlayerList;
    
    public FriendStartResponse() {
    }
}
