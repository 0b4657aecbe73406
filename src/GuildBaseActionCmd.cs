using System.Collections.Generic;
using UnityEngine;
using LitJson;

/// <summary>
/// Issues one guild action; cmdType selects which of the many optional request fields the server
/// reads.
/// </summary>
public class GuildBaseActionCmd : AbstractCmd
{
	/// <summary>cmdType values; BASE_n sends n. REFERENCE and CHECK carry no number in their names.</summary>
	public enum CMD_TYPE
	{
		REFERENCE = 0,
		BASE_1_ESTABLISH_GUILD = 1,
		BASE_2_REQUEST_JOIN = 2,
		BASE_3_REQUEST_JOIN = 3,
		BASE_4_ACCEPT_JOIN = 4,
		BASE_5_ACCEPT_JOIN = 5,
		BASE_6_LEAVE_GUILD = 6,
		BASE_7_LEAVE_GUILD = 7,
		BASE_8_DISMANTLE_GUILD = 8,
		BASE_10_SETTING_GUILD_CONFIG = 10,
		BASE_11_CHANGE_MEMBER_ROLE = 11,
		BASE_12_CHANGE_MEMBER_ROLE = 12,
		BASE_13_CHANGE_MEMBER_ROLE = 13,
		BASE_14_CHANGE_MEMBER_ROLE = 14,
		BASE_16_DELETE_REQUEST = 16,
		BASE_17_DELETE_REQUEST = 17,
		BASE_18_GROW_FACILITY = 18,
		BASE_20_SETTING_GUILD_INFORMATION = 20,
		BASE_21_REQUEST_JOIN_LIMITED = 21,
		CHECK,
	}

	public delegate void CbResult(Response respons);
	
	private Request request;
	private CbResult cbResult = null;
	
	/// <summary>Initializes a new instance of the <see cref="GuildBaseActionCmd"/> class.</summary>
	/// <param name='req'>Req.</param>
	public GuildBaseActionCmd(Request req, CbResult cb = null)
	{
		request = req;
		// The callback is optional; with null, the reply is parsed and then discarded.
		cbResult = cb;
	}
	
	/// <summary>Gets the request data.</summary>
	/// <returns>The request data.</returns>
	public override RequestData GetRequestData()
	{
		return request;
	}
	
	/// <summary>Processes the data.</summary>
	/// <param name='str'> Resultのデータ文字列</param>
	public override void ProcessData(string str)
	{
		Response res = JsonMapper.ToObject<Response>(str);
		
		// Guards the optional callback, which other commands in this set do not do.
		if (cbResult != null) {
			cbResult(res);
		}
	}
	
	/// <summary>Determines whether this instance is disp log by response. true : Responseの結果を表示する. false : 使わない</summary>
	/// <returns></returns>
	public override bool IsDispLogByResponse()
	{
		return true;
	}
	
#region Data class
	
	public class Request : RequestData
	{
		/// <summary>任意の CMD TYPE</summary>
		public int cmdType;
		/// <summary>ギルド対象ユーザIDリスト</summary>
		public List<int> targetGuildPublicIdList = new List<int>();
		/// <summary>ギルド名</summary>
		public string guildName;
		/// <summary>活動方針</summary>
		public int activityPolicy;
		/// <summary>参加承認ルール</summary>
		public int approvalRule;
		/// <summary>ギルドの一言</summary>
		public string guildComment;
		/// <summary>ユーザ権限ロール</summary>
		public int userRole;
		/// <summary>ギルドタワー情報取得フラグ</summary>
		public bool isTowerInfo;
		/// <summary>アップデート説明結果</summary>
		public bool isUpdateResult;
		/// <summary>施設ID</summary>
		public int facilityId;
		/// <summary>施設突入人数(1or5or10)</summary>
		public int facilityGrowNum;
		/// <summary>対象フレンドNoahIdリスト <br/>cmdType == GUILD_FRIEND_PERMISSION or GUILD_FRIEND_SHARE の時に使用 </summary>
		public List<string> targetFriendIdList = new List<string>();
		/// <summary>ギルドに所属していない場合にエラーにするか <br/>cmdType == ADDITIONAL_DATA_LIST の時に使用 </summary>
		public bool isNoGuildError;
		/// <summary>ギルド紹介文</summary>
		public string guildInformation;

		public Request()
		{
			// The server routes on this command name, so it must match the server's handler
			// exactly.
			cmd = "guild_base_action_request";
		}
	}
	
	public class Response : ResponseData
	{
		/// <summary>任意の CMD TYPE</summary>
		public int cmdType;
		/// <summary>各自の管理番号</summary>
		public int configId;
		/// <summary>ギルド基本情報</summary>
		public ProtocolGuildBaseData guildBaseData;
		/// <summary>ギルドメンバーリスト</summary>
		public List<ProtocolGuildUserPackData> guildMemberList;
		/// <summary>ギルドユーザーデータ</summary>
		public ProtocolGuildUserDataMine myGuildUserData;
		/// <summary>ギルドタワー情報</summary>
		public ProtocolGuildTowerInfo guildTowerInfo;
		/// <summary>ギルドタワー設定</summary>
		public ProtocolGuildTowerConfig guildTowerConfig;
		/// <summary>変更アイテム情報</summary>
		public List<ProtocolItemData> changeItemData;
		/// <summary>アップデート説明結果</summary>
		public string updateInformationResult;
		/// <summary>制限時間情報</summary>
		public List<long> limitedTime;
	}

#endregion
}
