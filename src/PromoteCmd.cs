/*
 * Sends a promotion request for one character, giving index, id, count and whether the secondary
 * cost is used, and then dispatches the parsed reply. ProcessData stops at any nonzero
 * errorStatus, logging it before any callback runs. Otherwise the character and item callbacks
 * fire only when they are assigned and the matching reply field is present. Unclaimed data is only
 * kept for getResponseData.
 */
using System.Collections.Generic;
using LitJson;

public class PromoteCmd : AbstractCmd 
{
    private PromoteRequest req;
    private PromoteResponse res;

    public CbSetUserCharadata cbChara;
    public CbSetUserItemList cbItem;
    #region CONSTRUCTOR
    public PromoteCmd(int charaId, int promoteIndex, int promoteId, int promoteNum, bool isUseSubCost) : base()
    {
        req = new PromoteRequest();
        req.charaId = charaId;
        req.promoteIndex = promoteIndex;
        req.promoteId = promoteId;
        req.promoteNum = promoteNum;
        req.useSubCost = isUseSubCost;
    }
    #endregion
    #region ABSTRACT_METHOD_DECLARATION 
    public override RequestData GetRequestData()
    {
        return req;
    }
    public override void ProcessData(string str)
    {
        res = JsonMapper.ToObject<PromoteResponse>(str);
        
        // A reply without errorStatus leaves the int at 0, which counts as success. Because res is
        // assigned first, an error reply is still returned by getResponseData.
        if(res != null && res.errorStatus != 0){
            UnityEngine.Debug.LogError("error : PromoteCmd : " + res.errorStatus);
            return;
        }

        if(cbChara != null){
            if(res != null && res.userChara != null ){
                cbChara.Invoke(ProtocolUserCharaData.createUserCharaData(res.userChara));
            }
        }
        if(cbItem != null){
            if (res != null && res.itemData != null){
                cbItem.Invoke(res.itemData);
            }
        }
    }
    #endregion

    /// <summary>
    /// Returns the last parsed reply, including one that carried an error, or null before any
    /// reply.
    /// </summary>
    public PromoteResponse getResponseData()
    {
        return res;
    }
}
public class PromoteRequest : RequestData
{
    public int charaId;
    public int promoteIndex;
    public int promoteId;
    public int promoteNum;
    public bool useSubCost;
    public PromoteRequest()
    {
        this.cmd = "promote_request";
    }
}
public class PromoteResponse : ResponseData
{
    public ProtocolUserCharaData userChara;
    public List<ProtocolItemData> itemData;
    /// <summary>
    /// Zero means success; any other value makes ProcessData return before the callbacks.
    /// </summary>
    public int errorStatus;
}
