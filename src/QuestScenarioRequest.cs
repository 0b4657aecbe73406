/*
 * Request payload that carries a quest ID; the constructor sets the command name used by the base
 * RequestData.
 */
using LitJson;
internal class QuestScenarioRequest : RequestData
{

    /////////////////////////////////////////

    //クエストID
    public int questId;


    /////////////////////////////////////////

    public QuestScenarioRequest()
	{
		cmd = "quest_scenario_request";
    }//End QuestScenarioRequest()

}//End Class QuestScenarioRequest
