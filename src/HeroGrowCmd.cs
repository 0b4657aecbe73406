/*
 * Builds a hero-grow request from a character id and the items to spend, then turns the JSON reply
 * into state updates. GetRequestData returns that request. ProcessData parses the reply and keeps
 * it for getResponseData. It then hands character data, changed items and the grow result to
 * whichever callbacks were assigned before the reply arrived.
 */
using System.Collections.Generic;
using LitJson;

public class HeroGrowCmd : AbstractCmd 
{
    private HeroGrowRequest req;
    private HeroGrowResponse res;

    public CbSetUserCharadata cbChara;
    public CbSetUserItemList cbItemList;
    public CbSetHeroGrowStatus cbSetHeroGrowStatus;
    #region CONSTRUCTOR
    public HeroGrowCmd(int charaId, List<ProtocolItemData> useItemList) : base()
    {
        req = new HeroGrowRequest();
        req.charaId = charaId;
        req.useItemDataList = useItemList;
    }
    #endregion
    #region ABSTRACT_METHOD_DECLARATION 
    public override RequestData GetRequestData()
    {
        return req;
    }
    public override void ProcessData(string str)
    {
        res = JsonMapper.ToObject<HeroGrowResponse>(str);

        // With no character callback assigned, the converted character data goes straight into
        // DataManager, so the update is still applied when the caller did not subscribe.
        if(cbChara != null){
            if(res != null && res.charaData != null){
                cbChara.Invoke(ProtocolUserCharaData.createUserCharaData(res.charaData));
            }
        }else{
            if(res != null && res.charaData != null){
                DataManager.SetUserCharadata(ProtocolUserCharaData.createUserCharaData(res.charaData));
            }
        }

        if(cbItemList != null){
            if (res != null && res.changeItemList != null){
                cbItemList.Invoke(res.changeItemList);
            }
        }
        // Unlike the other callbacks, this one fires for any parsed reply, so a reply without
        // growResult passes the int default of 0.
        if(cbSetHeroGrowStatus != null && res != null){
            cbSetHeroGrowStatus.Invoke(res.growResult);
        }
        UnityEngine.Debug.Log(str);
    }
    #endregion

    /// <summary>
    /// Returns null until ProcessData has run.
    /// </summary>
    public HeroGrowResponse getResponseData()
    {
        return res;
    }
}
public class HeroGrowRequest : RequestData
{
    public int charaId;
    public List<ProtocolItemData> useItemDataList;
    public HeroGrowRequest()
    {
        this.cmd = "hero_grow_request";
    }
}
public class HeroGrowResponse : ResponseData
{
    public ProtocolUserCharaData charaData;
    public int growResult;
    public List<ProtocolItemData> changeItemList;
}
