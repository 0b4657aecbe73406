/*
 * Sends a friend_cancel_request carrying the given friend ID. It then parses the JSON reply with
 * LitJson and passes the reply's status and refreshed friend list to DataManager.
 */
using UnityEngine;
using LitJson;

public class FriendCancelCmd : AbstractCmd
{
	private FriendCancelRequest req;
	public FriendCancelCmd(string friendId)
	{
		req = new FriendCancelRequest();
		req.friendId = friendId;
	}
	public override RequestData GetRequestData()
	{
		return req;
	}
	public override void ProcessData(string str)
	{
		Debug.Log(str);
		FriendCancelResponse res = JsonMapper.ToObject<FriendCancelResponse>(str);
		DataManager.SetFriendResponseStatus (res.friendCancelStatus);
		DataManager.SetFriendList (res.friendList);
	}
}
