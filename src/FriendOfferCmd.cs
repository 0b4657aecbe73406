/*
 * Sends a friend offer for the given friend ID and passes only the reply's status code to
 * DataManager. This reply updates no list.
 */
using UnityEngine;
using LitJson;

public class FriendOfferCmd : AbstractCmd
{
	private FriendOfferRequest req;
	public FriendOfferCmd(string friendId)
	{
		req = new FriendOfferRequest();
		req.friendId = friendId;
	}
	public override RequestData GetRequestData()
	{
		return req;
	}
	public override void ProcessData(string str)
	{
		Debug.Log(str);
		FriendOfferResponse res = JsonMapper.ToObject<FriendOfferResponse>(str);
		DataManager.SetFriendResponseStatus(res.friendOfferStatus);
	}
}
