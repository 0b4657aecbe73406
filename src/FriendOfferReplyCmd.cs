/*
 * Answers a received friend offer, approving or declining it according to the approval flag. It
 * then passes the reply's status, friend list and received-offer list to DataManager, in that
 * order.
 */
using UnityEngine;
using LitJson;

public class FriendOfferReplyCmd : AbstractCmd
{
	private FriendOfferReplyRequest req;
	public FriendOfferReplyCmd(string friendId, bool approval)
	{
		req = new FriendOfferReplyRequest();
		req.friendId = friendId;
		req.approval = approval;
	}
	public override RequestData GetRequestData()
	{
		return req;
	}
	public override void ProcessData(string str)
	{
		Debug.Log(str);
		FriendOfferReplyResponse res = JsonMapper.ToObject<FriendOfferReplyResponse>(str);
		DataManager.SetFriendResponseStatus(res.friendOfferReplyStatus);
		DataManager.SetFriendList(res.friendList);
		DataManager.SetFriendOfferList(res.recvOfferPlayerList);
	}
}
