/*
 * Sends accessory equip changes as a list of presets, one per character slot, and applies the
 * reply to local data before notifying anyone. ProcessData first writes the changed items into the
 * item table, then stores each changed character through DataManager, and only then calls the
 * optional callback. The callback therefore runs after both updates have been made.
 */
using System;
using System.Collections.Generic;

public class AccessoryEquipCmd : AbstractCmd
{
	private AccessoryEquipCmd.Request request;
	private AccessoryEquipCmd.CbResult cbResult;

	/** コンストラクタ */
	public AccessoryEquipCmd(AccessoryEquipCmd.Request req,AccessoryEquipCmd.CbResult cb = null)
	{
		this.request = req;
		// cb may be null; ProcessData skips the call in that case.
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
		AccessoryEquipCmd.Response response = LitJson.JsonMapper.ToObject<AccessoryEquipCmd.Response>(str);

		// ItemTableへ保存を行う.
		ItemTable tableData = DataManager.GetItemTable();
		tableData.SetUserItemList(response.changeItemData);

		// The reply is expected to carry changeCharaDataList, since a foreach over a null list
		// throws before the callback runs.
		foreach(ProtocolUserCharaData charaData in response.changeCharaDataList)
		{
			DataManager.SetUserCharadata(ProtocolUserCharaData.createUserCharaData(charaData));
		}

		if (this.cbResult != null)
		{
			this.cbResult(response);
		}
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
		public List<AccessoryEquipPreset> aeptList = new List<AccessoryEquipPreset>();
		public bool useSubCost;
		/** コンストラクタ */
		public Request()
		{
			this.cmd = "accessory_equip_request";
		}
	}

	[Serializable()]
	public class AccessoryEquipPreset
	{
		public int charaId;
		public int equipIndex;
		public int targetItemId;
		public int eraseItemId;
	}

	/** ServerResponse用レスポンス */
	[Serializable()]
	public class Response : ResponseData
	{
		public int cmdType;
		public List<ProtocolUserCharaData> changeCharaDataList;
		public List<ProtocolItemData> changeItemData;
 		/** コンストラクタ */
		public Response()
		{
		}
	}

	public delegate void CbResult(AccessoryEquipCmd.Response respons);
}
