/*
 * Changes a character's clothes color through one of BUY, SET or SET_VIEW_NUM. The constructor
 * fills every request field at once. ProcessData forwards the updated character, converted to the
 * client type, and the changed item list, each only when the reply contains it.
 */
using UnityEngine;
using System.Collections.Generic;

// キャラクター色情報変更要求
public class UserCharaColorCmd : AbstractCmd
{
    // Clothes Color command item data.
    public enum USER_COLOR_CMDTYPE
    {
     /// <summary>
     /// BUY starts at 1, so SET is 2 and SET_VIEW_NUM is 3, and these ints are what the request
     /// sends.
     /// </summary>
     BUY = 1,
     SET,
     SET_VIEW_NUM
    }

    // Request
    public class Request : RequestData
    {
        public int cmdType;     // 命令タイプ
        public int charaId;     // 色情報変更対象ID
        public int colorType;   // 色ID
        public int colorViewNum;   // 設定色ID

        public Request()
        {
            cmd = "chara_color_request";
        }
    }

    // Response
    public class Response : ResponseData
    {
        // プレヤーキャラクターデータ
        public ProtocolUserCharaData chara;
        // 使用マテリアルリストデータ
        public List<ProtocolItemData> changeItemData;
    }

    // Request Data
    private Request request;
    // Callback
    private CbSetUserCharadata cbUserChara;
    // Callback user item data.
    private CbSetUserItemList cbUserItem;

    public UserCharaColorCmd(CbSetUserCharadata cbUserChara, CbSetUserItemList cbUserItem
    , USER_COLOR_CMDTYPE type,int charaId, int colorType, int colorViewNum)
    {
        // RequestData作成
        request = new Request();
        request.cmdType = (int)type;
        this.cbUserChara = cbUserChara;
        this.cbUserItem = cbUserItem;

        request.charaId = charaId;
        // All three numeric values are sent whatever the command type is; which of them the server
        // reads for a given type is not decided here.
        request.colorType = colorType;
        request.colorViewNum = colorViewNum;
    }
    
    public override RequestData GetRequestData() {
        return request;
    }
    
    public override void ProcessData(string str){
        Response res = LitJson.JsonMapper.ToObject<Response>(str);
        
        if(res.chara!=null){
            cbUserChara(ProtocolUserCharaData.createUserCharaData(res.chara));
        }

        if(res.changeItemData!=null){
            cbUserItem(res.changeItemData);
        }
    }
}
