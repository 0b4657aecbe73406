/*
 * Fetches the item-compose shop's item list with a request that carries no parameters. ProcessData
 * logs the raw reply, parses it, and stores the shop item list in DataManager.
 */
using System.Collections.Generic;
using LitJson;

//	アイテム合成所 アイテムリストコマンド
public class ItemComposeShopListCmd : AbstractCmd
{
	// 　リクエスト
	private NoParameterRequest req;

	/**
	 * コンストラクタ.
	 */
	public ItemComposeShopListCmd()
	{
		req = new NoParameterRequest("item_compose_shop_list_request");
	}

	/**
	 * @see AbstractCmd
	 */
	public override RequestData GetRequestData()
	{
		return req;
	}

	/**
	 * レスポンスを解析して、DataManagerの更新を行う
	 */
	public override void ProcessData(string str)
	{
        UnityEngine.Debug.Log(str);
        Response jsonData = LitJson.JsonMapper.ToObject<Response>(str);
		// The stored list is replaced with whatever the reply holds, with no status check.
		DataManager.SetItemComposeShopData(jsonData.shopItemList);
        
    }

	/**
	 * アイテム合成所 アイテムリスト Response<p>
	 *
	 */
	public class Response : ResponseData
	{
		// 合成所アイテム情報
		public List<ProtocolItemComposeShopData> shopItemList;
    }
}
