using LitJson;
using UnityEngine;

/// <summary>
/// Posts a chat message, stamp or quest recruitment to the guild chat.
/// </summary>
public class ChatWriteCmd : GuildChatCmd
{
	/// <summary>
	/// Values 1 and 2 are intended as the cmdType sent in the request.
	/// </summary>
	public enum CHAT_WRITE_TYPE
	{
		CHAT = 1,
		MULTI = 2
	}
	
	private Request request;

#region Data class

	public class Request : RequestData
	{
		/// <summary>任意の CMD TYPE</summary>
		public int cmdType;
		/// <summary>発言文言</summary>
		public string text;
		/// <summary>スタンプID</summary>
		public int stampId;
		/// <summary>クエスト出撃ギルド募集時のクエストID</summary>
		public int questId;
		public Request()
		{
			this.cmd = "chat_write_request";
		}
	}
	
	public class Response : ResponseData
	{
	}

#endregion

	/// <summary>
	/// type is passed to cmdType unchecked; use the CHAT_WRITE_TYPE values here.
	/// </summary>
	public ChatWriteCmd(int type, string text, int stampId, int questId)
	{
		request = new Request();
		request.cmdType = type;
		request.text = text;
		request.stampId = stampId;
		request.questId = questId;
	}
	
	/// <summary>
	/// リクエスト電文データ取得.
	/// </summary>
	/// <returns>
	/// The request data.
	/// </returns>
	public override RequestData GetRequestData ()
	{
		return request;
	}	
	
	/// <summary>
	/// Json文字列からレスポンスデータへの変換.
	/// オーバーライド用
	/// 通信データ結果を呼出している
	/// </summary>
	/// <param name='str'>
	/// Resultのデータ文字列
	/// </param>
	public override void ProcessData (string str)
	{
		// The reply is parsed, but nothing is reported back to the caller.
		Response res = JsonMapper.ToObject<Response>(str);
	}
}
