/*
 * Builds a chat_read_request carrying the last received chat, multi-battle and activity log IDs,
 * with cmdType fixed at 1, and parses the JSON reply into GuildChatData. ProcessData rewrites
 * every entry's postTime through ProjectUtil.ConvertTimeToTicks before passing the data to the
 * callback given at construction.
 */
using System.Collections.Generic;
using LitJson;
using UnityEngine;

public class ChatReadCmd : GuildChatCmd
{	
	private Request request;
	private CbUpdateChatData cb;

#region Data class

	public class Request : RequestData
	{
		/// <summary>任意の CMD TYPE</summary>
		public int cmdType;
		/// <summary>最後に受信したユーザーログのlogId</summary>
		public long lastChatLogId;
		/// <summary>最後に受信したマルチバトルログのlogId</summary>
		public long lastMultiLogId;
		/// <summary>最後に受信したアクティビティログのlogId</summary>
		public long lastActivityLogId;
		
		public Request()
		{
			this.cmd = "chat_read_request";
		}
	}
	
	public class Response : ResponseData
	{
		public GuildChatData chatData;
	}
#endregion

	public ChatReadCmd(CbUpdateChatData cb, long lastChatLogId, long lastMultiLogId, long lastActivityLogId)
	{
		request = new Request();
		request.cmdType = 1;
		this.cb = cb;
		request.lastChatLogId = lastChatLogId;
		request.lastMultiLogId = lastMultiLogId;
		request.lastActivityLogId = lastActivityLogId;
	}
	
	/// <summary>リクエスト電文データ取得.</summary>
	/// <returns>The request data.</returns>
	public override RequestData GetRequestData ()
	{
		return request;
	}
	
	/// <summary>Json文字列からレスポンスデータへの変換. オーバーライド用 通信データ結果を呼出している </summary>
	/// <param name='str'> Resultのデータ文字列</param>
	public override void ProcessData (string str)
	{
		Response res = JsonMapper.ToObject<Response> (str);

		// When the reply has no chatData, the callback is never invoked, so a caller waiting on it
		// gets nothing.
		if (res.chatData != null)
		{
			Debug.Log(res.chatData.logChatList);
			cnvPostTime(res.chatData.logChatList);
			cnvPostTime(res.chatData.logMultiList);
			cnvPostTime(res.chatData.logActivityList);

			cb(res.chatData);
		}
	}

	/// <summary>
	/// Converts in place and skips a null list. Running it again on the same list would convert the
	/// stored values a second time.
	/// </summary>
	void cnvPostTime<T>(List<T> list) where T : GuildChatData.LogBase
	{
		if (list == null)
		{
			return;
		}
		
		foreach (var v in list)
		{
			v.postTime = ProjectUtil.ConvertTimeToTicks(v.postTime);
		}
	}
}
