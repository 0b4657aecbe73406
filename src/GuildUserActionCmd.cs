using System.Collections.Generic;
using UnityEngine;
using LitJson;

/// <summary>
/// Changes the player's own guild settings, such as heroes, comment or privacy, and returns the
/// refreshed guild info.
/// </summary>
public class GuildUserActionCmd : AbstractCmd
{
	/// <summary>cmdType values; USER_n sends n.</summary>
	public enum CMD_TYPE
	{
		USER_1_ATTEND_GUILD = 1,
		USER_2_UPDATE = 2,
	}

	public delegate void CbResult(Response respons);
	
	private Request request;
	private CbResult cbResult = null;
	
	/// <summary>
	/// Initializes a new instance of the <see cref="GuildUserActionCmd"/> class.
	/// </summary>
	public GuildUserActionCmd(Request req, CbResult cb = null)
	{
		request = req;
		// The callback is optional; with null, the reply is dropped.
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
	/// Json文字列からレスポンスデータへの変換.
	/// オーバーライド用
	/// 通信データ結果を呼出している
	/// </summary>
	/// <param name='str'>Resultのデータ文字列</param>
	public override void ProcessData(string str)
	{
		Response res = JsonMapper.ToObject<Response>(str);
		
		if (cbResult != null) {
			cbResult(res);
		}
	}
	
	/// <summary>
	/// true : Responseの結果を表示する.
	/// false : 使わない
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
		/// <summary>ギルドタワー挑戦時に設定するサブマスターヒロイン</summary>
		public int heroIdByTower;
		/// <summary>ギルドロビーに設定するヒロイン</summary>
		public int heroIdByLobby;
		/// <summary>ギルドバフに設定するヒロイン</summary>
		public int heroIdByBuff;
		/// <summary>個人コメント</summary>
		public string comment;
		/// <summary>ギルドタワーでもサブマスターを使わないようにするか</summary>
		public bool disableSubMaster;
		/// <summary>所属ギルドの活動に参加しない状態にするか (プライバシーモードに移行する)</summary>
		public bool disableActivityWrite;
		
		public Request()
		{
			cmd = "guild_user_action_request";
		}
	}
	
	public class Response : ResponseData
	{
		/// <summary>任意の CMD TYPE</summary>
		public int cmdType;
		/// <summary>ギルド情報取得</summary>
		public GuildBaseActionCmd.Response baseResponse;
		/// <summary>配布アイテムリスト</summary>
		public List<ProtocolItemData> attendRewardList;
	}
#endregion
}
