/*
 * Reply that LitJson fills. QuestScenarioCmd applies userData and userMediumData only when they
 * are non-null, and exposes firstClearItem.
 */
using LitJson;
internal class QuestScenarioResponse : ResponseData
{

    ///////////////////////////////////////

    //ユーザデータ
    public ProtocolUserData userData;

    //初回クリア報酬付与フラグ
    public bool firstClearItem;

    // 中データ系
    public ProtocolUserMediumData userMediumData;

    /////////////////////////////////////////

    public QuestScenarioResponse()
	{
	}

}//End Class QuestScenarioResponse
