/*
 * Requests the full friend state with an empty friend_start_request, built fresh on each
 * GetRequestData call. The whole parsed reply goes to DataManager.SetFriendAllData.
 */
using UnityEngine;
using LitJson;

/// このゲームのコマンドは
/// Request生成は実装先で行う方が都合がいいため、AbstractCmdの関数をオーバーライドしています
public class FriendStartCmd : AbstractCmd
{
	public FriendStartCmd() {
	}

	public override RequestData GetRequestData() 
	{
		FriendStartRequest request = new FriendStartRequest();
		return request;
	}

	public override void ProcessData(string str)
	{
		Debug.Log(str);
		FriendStartResponse res = JsonMapper.ToObject<FriendStartResponse>(str);
		DataManager.SetFriendAllData(res);
	}
}
