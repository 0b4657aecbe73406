/*
 * Sends an extra promotion request carrying the character id, a command type, the items to spend
 * and the caller's character data. It applies the reply through an error gate: a nonzero
 * errorStatus is logged and ends processing. On success, each assigned callback gets the converted
 * character or the changed item list when that part of the reply is present. Otherwise the data is
 * only kept for getResponseData.
 */
using System.Collections.Generic;
using LitJson;

public class PromoteExtraCmd : AbstractCmd 
{
    private PromoteExtraRequest req;
    private PromoteExtraResponse res;

    public CbSetUserCharadata cbChara;
    public CbSetUserItemList cbItem;
    #region CONSTRUCTOR
    public PromoteExtraCmd(int charaId, int cmdType, List<ProtocolItemData> useItemList, ProtocolUserCharaData userCharaData) : base()
    {
        req = new PromoteExtraRequest();
        req.charaId = charaId;
        req.cmdType = cmdType;
        req.useItemDataList = useItemList;
        req.userChara = userCharaData;
    }
    #endregion
    #region ABSTRACT_METHOD_DECLARATION 
    public override RequestData GetRequestData()
    {
        return req;
    }
    public override void ProcessData(string str)
    {
        res = JsonMapper.ToObject<PromoteExtraResponse>(str);
        
        // The parsed reply is stored before this check, so getResponseData exposes error replies
        // too.
        if(res != null && res.errorStatus != 0){
            UnityEngine.Debug.LogError("error : PromoteExtraCmd : " + res.errorStatus);
            return;
        }

        if(cbChara != null){
            if(res != null && res.userChara != null ){
                // The wire form is converted through ProtocolUserCharaData.createUserCharaData
                // before the callback receives it.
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

    public PromoteExtraResponse getResponseData()
    {
        return res;
    }
}
public class PromoteExtraRequest : RequestData
{
    public int charaId;
    public int cmdType;
    public List<ProtocolItemData> useItemDataList;
    public ProtocolUserCharaData userChara;
    public PromoteExtraRequest()
    {
        this.cmd = "promote_extra_request";
    }
}
public class PromoteExtraResponse : ResponseData
{
    public ProtocolUserCharaData userChara;
    public List<ProtocolItemData> itemData;
    /// <summary>
    /// Zero, also the value when the field is absent, lets the callbacks run.
    /// </summary>
    public int errorStatus;
}
