/*
 * Fetches the state for one pot ID. ProcessData parses the reply, keeps it in res and then calls
 * the callback. getResponseData and the two getters read that stored reply afterward.
 */
using System.Collections.Generic;
using LitJson;

public class UserWonderPotCmd : AbstractCmd
{
    #region Request/Responseクラス定義
    public class UserWonderPotRequest : RequestData
    {
        public int potId;
        public  UserWonderPotRequest()
        {
            cmd = "user_wonderpot_request";
        }
    }

    public class UserWonderPotResponse : ResponseData
    {
        public int questPlayableStatus;
        public List<UserWonderPot> userWonderPotList;
    }
    #endregion
    private UserWonderPotRequest req;
    private UserWonderPotResponse res;
    private CbUserWonderPotData cbUserWonderPot;
   
    public UserWonderPotCmd(int potId, UserWonderPotCmd.CbUserWonderPotData cb)
    {
        cbUserWonderPot = cb;
        req = new UserWonderPotRequest();
        req.potId = potId;
    }

    public override RequestData GetRequestData()
    {
        return req;
    }
    public override void ProcessData(string str)
    {
        var response = JsonMapper.ToObject<UserWonderPotResponse>(str);
        res = response;
        cbUserWonderPot(response);
    }

    public UserWonderPotResponse getResponseData()
    {
        return res;
    }

    /// <summary>
    /// Valid only after ProcessData has run, since res is null before then and this call would
    /// throw; the int status is returned widened to long.
    /// </summary>
    public long getquestPlayableStatus()
    {
        return res.questPlayableStatus;
    }

    public List<UserWonderPot> getuserWonderPotList()
    {
        // Also needs ProcessData to have run first.
        return res.userWonderPotList;
    }
    public delegate void CbUserWonderPotData(UserWonderPotResponse respons);
}
