/*
 * Asks the server to recover stamina, either by using an item or without one, and passes the
 * updated user data from the reply to the callback.
 */
using UnityEngine;

public class RecoveryStaminaCmd : AbstractCmd
{
    private RecoveryStaminaRequest req;

    private RecoveryStaminaResponse res;
    private CbUserData cb;

    /// <summary>
    /// itemCount is optional and defaults to 0. All five values are copied into a
    /// RecoveryStaminaRequest at construction, so changing the caller's variables afterwards does
    /// not alter the request.
    /// </summary>
    public RecoveryStaminaCmd(bool useItem, int itemId, bool dungeonFlag, CbUserData cb, int itemCount = 0)
    {
        req = new RecoveryStaminaRequest();
        req.dungeonFlag = dungeonFlag;
        req.useItem = useItem;
        req.itemId = itemId;
        req.itemCount = itemCount;
        this.cb = cb;
    }

    public override RequestData GetRequestData()
    {
        return req;
    }

    public override void ProcessData(string str)
    {
        res = LitJson.JsonMapper.ToObject<RecoveryStaminaResponse>(str);

        cb(res.userData);
    }

    public RecoveryStaminaResponse getResponseData()
    {
        return res;
    }
}

public class RecoveryStaminaRequest : RequestData
{
    public bool dungeonFlag;
    public bool useItem;
    public int itemId;
    public int itemCount;
    public RecoveryStaminaRequest()
    {
        cmd = "recovery_stamina_request";
    }
}


public class RecoveryStaminaResponse : ResponseData
{
    public ProtocolUserData userData;
}
