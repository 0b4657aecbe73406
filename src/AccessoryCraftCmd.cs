/*
 * Wraps one accessory craft call. The caller builds and fills a Request, and the network layer
 * reads it through GetRequestData. The JSON reply is parsed into a Response and passed straight to
 * the callback without touching local data. The reply carries the produced id, a recipe list and
 * changed items, so any local updates are left to the callback.
 */
using System;
using System.Collections.Generic;

public class AccessoryCraftCmd : AbstractCmd
{
	private AccessoryCraftCmd.Request request;
	private AccessoryCraftCmd.CbResult cbResult;

	/** コンストラクタ */
	public AccessoryCraftCmd(AccessoryCraftCmd.Request req,AccessoryCraftCmd.CbResult cb)
	{
		this.request = req;
		// The callback is required, because ProcessData invokes it without a null check.
		this.cbResult = cb;
	}

	/** リクエストデータ取得 */
	public override RequestData GetRequestData()
	{
		return this.request;
	}

	/** コマンド送信(response) */
	public override void ProcessData(String str)
	{
		AccessoryCraftCmd.Response response = LitJson.JsonMapper.ToObject<AccessoryCraftCmd.Response>(str);
		this.cbResult(response);
	}

	/** ソケット通信のデバッグを出力するか */
	public override bool IsDispLogByResponse()
	{
		return true;
	}

	/** ServerRequest用Request */
	[Serializable()]
	public class Request : RequestData
	{
		public int cmdType;
		public int craftRecipeID;
		public bool useSubConst;
		public int craftSoul;
		public List<ProtocolItemData> useSoulItemList;
		public int rfType;
		public List<int> spendItemList;
		public int targetItem;

		/** コンストラクタ */
		public Request()
		{
			this.cmd = "accessory_craft_request";
		}
	}

	/** ServerResponse用レスポンス */
	[Serializable()]
	public class Response : ResponseData
	{
		public int cmdType;
		public int productId;
		public List<int> recipeList;
		public List<ProtocolItemData> changeItemData;
		/** コンストラクタ */
		public Response()
		{
		}
	}

	public delegate void CbResult(AccessoryCraftCmd.Response respons);
}
