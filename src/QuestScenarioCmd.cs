/*
 * Requests the scenario for one quest and applies the reply. ProcessData parses the JSON into a
 * QuestScenarioResponse and copies user data and medium data into DataManager when they are
 * present. It keeps the response for getResponseData and getFirstClearItem.
 */
using System;
using LitJson;
internal class QuestScenarioCmd : AbstractCmd
{

	private QuestScenarioRequest req;
	private QuestScenarioResponse res;

	public QuestScenarioCmd(int questId)
	{

		req = new QuestScenarioRequest();
		req.questId = questId;
	}

	public override RequestData GetRequestData()
	{
		return req;
	}

	public override void ProcessData(String str)
	{

		//通信結果をPacketSerialアノテーションつきのクラスにJson形式でデシリアライズ
		res = JsonMapper.ToObject<QuestScenarioResponse>(str);

		if(res.userData != null)
		{
			// ユーザデータ
			DataManager.GetUserData().CopyUserData(res.userData);
		}

		if(res.userMediumData != null)
		{
			// 中データ系
			DataManager.GetAllCharaData().SetUserMediumData(res.userMediumData.cnv());
		}
    }

	public QuestScenarioResponse getResponseData()
	{
		return res;
	}

	/// <summary>
	/// Returns false until ProcessData has stored a response.
	/// </summary>
	public bool getFirstClearItem()
	{
		if(res == null)
		{
			return false;
		}
		return res.firstClearItem;
	}
}
