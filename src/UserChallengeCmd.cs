/*
 * Sends a challenge request for one challenge ID and reward index, built by the caller. The whole
 * mapped reply, with its challenge list, error status and any reward item, goes to a single
 * callback.
 */
using UnityEngine;
using System.Collections.Generic;

//ミッションリクエストオブジェクト
public class UserChallengeCmd : AbstractCmd
{
    public class Request : RequestData
    {
        public int targetChallengeId;
        public int requestRewardIndex;
        public Request()
        {
            cmd = "user_challenge_request";
        }
    }

    public class Response : ResponseData
    {
        public List<UserChallengeData> challengeDataList;
        public int errorStatus;
        public ProtocolItemData getRewardItem;
    }

    private Request request;
    private CbUserChallengeResult cbResult;

    public UserChallengeCmd(Request req, CbUserChallengeResult cb)
    {
        request = req;
        cbResult = cb;
    }

    public override RequestData GetRequestData()
    {
        return request;
    }

    public override void ProcessData(string str)
    {
        Response res = LitJson.JsonMapper.ToObject<Response>(str);
        // No field is checked here, so reading errorStatus is left to the callback.
        cbResult(res);
    }
}
