/*
 * Performs one sugoroku action selected by Request.cmdType, such as a dice roll, and returns the
 * mapped reply. Response gathers fields for several kinds of action, so a single reply fills only
 * the fields for the action taken. ProcessData passes the whole response to the result callback
 * first, and then passes userData to the user callback when it is present.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;

public class SugorokuActionCmd : AbstractCmd
{
	public delegate void CbResult(Response respons);
	
	/// <summary>
	/// 処理ごとのデータを分けるクラス
	/// </summary>
	public class ProtocolSugorokuDataPack{
		public ProtocolSugorokuInfo sugorokuInfo;
		public List<ProtocolSugorokuChapter> sugorokuChapterList;
		public List<List<ProtocolSugorokuMap>> sugorokuMapList;
		/// <summary>
		/// The two square lists have the same shape, each a list of lists of squares, and each maps
		/// from its own JSON key.
		/// </summary>
		public List<List<ProtocolSugorokuMapSquare>> sugorokuMapSquareList0;
		public List<List<ProtocolSugorokuMapSquare>> sugorokuMapSquareList1;
	}

	/// <summary>
	/// 帰ってくるプロトコル
	/// </summary>
	public class Response : ResponseData
	{
		public int cmdType; //コマンドタイプ
		public int chapterId; //章ID
		public int mapId; //マップID
		public int junction; //マス目

		//トップに帰ってくる変数
		public ProtocolUserSugorokuData userSugorokuData;

		//設置処理で帰ってくるトリガー情報
		public int isGoal;
		public int cardNum;
		public int afterIndex; //設置したループ先のマス目

		//報告処理で帰ってくる変数
		public List<ProtocolItemData>	changeUserItemDataList;

		//ダイスで帰ってくる変数
		public List<ProtocolItemData> rewardItemList;
		public ProtocolSugorokuDataPack sugorokuDataPack;
		public bool isExistEvent;
		public ProtocolUserData userData;
		public int isJust;
	}

	/// <summary>
	/// 投げるプロトコル
	/// </summary>
	public class Request : RequestData
	{
		public int				cmdType; //コマンドタイプ
		public int				chapterId;  //章ID
		public int				mapId; 		//マップID
		public int				junction; 	//マス目
		public bool 			isUseItem; 	// ダイスに指定した目を出すアイテムを使用するか

		public Request()
		{
			cmd = "sugoroku_action_request";
		}
	}

	private Request 		request;
	private CbResult 		cbResult;
	private CbUserData		cbUser;

	public SugorokuActionCmd(Request req, CbResult cb, CbUserData cbUser)
	{
		request = req;
		cbResult = cb;
		this.cbUser = cbUser;
	}

	public override RequestData GetRequestData()
	{
		return request;
	}

	public override void ProcessData(string str){
		Response res = LitJson.JsonMapper.ToObject<Response>(str);
		cbResult(res);

		// A reply without userData never reaches the user callback, and the result callback has
		// already run in either case.
		if (res.userData != null){
			cbUser(res.userData);
		}
	}
	public override bool IsDispLogByResponse() {
		return true;
	}
}
