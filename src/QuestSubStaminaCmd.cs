/*
 * Asks the server to deduct stamina for a quest, sending the quest id together with the
 * multiplayer and master flags. ProcessData first updates the user status through cbUser when the
 * reply has user data, then passes the integer result to cbStamina.
 */
using UnityEngine;
using LitJson;

public class QuestSubStaminaCmd : AbstractCmd
{
    private Request req;
    private Response res;
    private CbQuestSubStaminaResult cbStamina;
    private CbUserStatus cbUser;

    public QuestSubStaminaCmd(int questId, bool isMalti, bool isMaster, CbQuestSubStaminaResult cbStamina, CbUserStatus cbUser) : base()
    {
        req = new Request();
        req.questId = questId;
        req.isMulti = isMalti;
        req.isMaster = isMaster;
        this.cbStamina = cbStamina;
        this.cbUser = cbUser;
    }
    public override RequestData GetRequestData()
    {
        return req;
    }

    public override void ProcessData(string str)
    {
        res = JsonMapper.ToObject<Response>(str);
        
        if(res.userData  !=null )
            cbUser(res.userData.status);
        
        // The result is reported even when no user data arrived.
        cbStamina(res.result);
    }

    // ==============================================================================
    public class Request : RequestData
    {
        public int questId;
        public bool isMulti;
        public bool isMaster;
        public Request()
        {
            cmd = "quest_substamina_request";
        }
    }

    // ==============================================================================
    public class Response : ResponseData
    {
        public ProtocolUserData userData;
        public int result;
        public Response() : base() { }

    }
}
