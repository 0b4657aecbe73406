/*
 * Looks up one player by friend ID and passes the reply's single searchFriendData record to
 * DataManager as parsed. If the reply omits that record, the value passed is null.
 */
using UnityEngine;
using LitJson;

public class FriendSearchCmd : AbstractCmd
{
	private FriendSearchRequest req;
	public FriendSearchCmd(string friendId)
	{
		req = new FriendSearchRequest();
		req.friendId = friendId;
	}
	public override RequestData GetRequestData()
	{
		return req;
	}
	public override void ProcessData(string str)
	{
		Debug.Log(str);
		FriendSearchResponse res = JsonMapper.ToObject<FriendSearchResponse>(str);
		ProtocolFriendUserData friendData = res.searchFriendData;
		DataManager.SetFriendSearchData(friendData);
	}
}
