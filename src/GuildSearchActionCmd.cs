using System.Collections.Generic;
using UnityEngine;
using LitJson;

/// <summary>
/// Runs a guild or user search; cmdType selects the mode and the filter fields narrow the results.
/// </summary>
public class GuildSearchActionCmd : AbstractCmd
{
	public delegate void CbResult(Response respons);
	
	private Request request;
	private CbResult cbResult = null;
	
	/// <summary>
	/// Cmd base.
	/// </summary>
	public GuildSearchActionCmd(Request req, CbResult cb = null)
	{
		request = req;
		// The callback is optional; with null, the search result is discarded.
		cbResult = cb;
	}
	
	/// <summary>
	/// リクエスト電文データ取得.
	/// </summary>
	/// <returns>The request data.</returns>
	public override RequestData GetRequestData()
	{
		return request;
	}
	
	/// <summary>
	/// Json文字列からレスポンスデータへの変換. オーバーライド用 通信データ結果を呼出している
	/// </summary>
	/// <param name='str'> Resultのデータ文字列</param>
	public override void ProcessData(string str)
	{
		Response res = JsonMapper.ToObject<Response>(str);
		
		if (cbResult != null) {
			cbResult(res);
		}
	}
	
	/// <summary>
	/// true : Responseの結果を表示する. false : 使わない
	/// </summary>
	/// <returns>The display log by response.</returns>
	public override bool IsDispLogByResponse()
	{
		return true;
	}
	
#region Data class
	
	public class Request : RequestData
	{
		/// <summary>任意の CMD TYPE</summary>
		public int cmdType;

		public int targetGuildPublicId;

		/// <summary>
		/// Starts empty so it serialises as an array even when no list types are requested.
		/// </summary>
		public List<int>	listType = new List<int>();
		/// <summary>ギルド名</summary>
		public string guildName;
		/// <summary>0 - $GUILD_POLICY_ACTIVITY_POLICY_AGGRESSIVE <br/>1 - $GUILD_POLICY_ACTIVITY_POLICY_ACTIVE <br/>2 - $GUILD_POLICY_ACTIVITY_POLICY_ENJOY <br/>3 - $GUILD_POLICY_ACTIVITY_POLICY_RELAXATION </summary>
		public int activityPolicy;
		/// <summary>-1 - 制限なし <br/>0 - $GUILD_POLICY_APPROVAL_RULE_FREE <br/>1 - $GUILD_POLICY_APPROVAL_RULE_CONFIRM <br/>2 - $GUILD_POLICY_APPROVAL_RULE_DENY </summary>
		public int approvalRule;
		/// <summary> 参加人数(以下) </summary>
		public int memberNumLow;
		/// <summary> 参加人数(以上) </summary>
		public int memberNumHigh;
		/// <summary> ギルドレベル(以下) </summary>
		public int userGuildLvLow;
		/// <summary> ギルドレベル(以上) </summary>
		public int userGuildLvHigh;
		/// <summary> 総合戦力(以下) </summary>
		public int totalHeroPowerLow;
		/// <summary> 総合戦力(以上) </summary>
		public int totalHeroPowerHigh;
		/// <summary> プレイヤーランク(以下) </summary>
		public int userRankLow;
		/// <summary> プレイヤーランク(以上) </summary>
		public int userRankHigh;
		/// <summary> 対象フレンドID </summary>
		public string targetFriendId = string.Empty;
		
		public Request() {
			this.cmd = "guild_search_action_request";
		}
	}
	
	public class Response : ResponseData
	{
		/// <summary>任意の CMD TYPE</summary>
		public int cmdType;
		/// <summary>ギルド検索条件リスト</summary>
		public List<int> guildTypeList;
		/// <summary>ギルド検索データリスト</summary>
		public List<List<ProtocolGuildBaseData>> guildDataList;
		/// <summary>ユーザー検索条件リスト</summary>
		public List<int> userTypeList;
		/// <summary>ユーザー検索データリスト</summary>
		public List<List<ProtocolGuildUserPackData>> userDataList;
	}

#endregion
}
