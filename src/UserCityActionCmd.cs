using UnityEngine;

//都市の状態を操作（変更）するリクエスト

/// <summary>
/// This is Constant value
/// </summary>
public class CityAction
{
    public enum TYPE
    {
        /// <summary>
        /// INVALID is the default 0, so a request made without a type sends 0.
        /// </summary>
        INVALID = 0,                //代入時に使用
        BUILD_REQUEST,              //施設構築リクエスト 
        BUILD_FORCE,                //施設構築　即完了
        BUILD_COMPLETE,             //施設構築　完了送信 
        UPGRADE_REQUEST,            //施設アップグレードリクエスト
        UPGRADE_FORCE,              //施設アップグレード　即完了
        UPGRADE_COMPLETE,           //施設アップグレード　完了
        KEEP,                       //施設建設保留
        SET_MOVE,                   //施設移動
        HARVEST,                    //施設から収穫
        RELEASE_AREA,               //区画拡張リクエスト
        UPDATE_AREA,                //区画即完了
        WORK_REQUEST,               //クリスタル施設稼動リクエスト
        WORK_COMPLETE,              //クリスタル施設稼動完了
        /// <summary>
        /// Appended last, so the earlier values keep their numbers.
        /// </summary>
        UPGRADE_REQUEST_BYSTONE     //施設アップグレードリクエスト
    }
}

public class UserCityActionCmd : AbstractCmd
{
    //---
    //インナークラス
    //リクエストデータ
    public class Request : RequestData
    {
        public Request()
        {
            cmd = "user_city_action_request";
        }

        /// <summary>
        /// Unused optional values default to 0; their meaning depends on actionType, as listed
        /// below.
        /// </summary>
        public Request(int _actionType, int _dataId, int _facilityId = 0, int _areaId = 0, int _val0 = 0, int _val1 = 0,long _workTime=0 )
        {
            cmd = "user_city_action_request";

            actionType = _actionType;
            dataId = _dataId;

            facilityId = _facilityId;
            areaId = _areaId;

            val0 = _val0;
            val1 = _val1;

            workTime = _workTime;
        }


        /// actionType        切り替えるフェーズをint値で指定。「int値→enum：CityAction.TYPE」
        public int actionType { get; set; }
        /// 処理対象としてクライアントが指定するID（id or areaIdなど）
        public int dataId { get; set; }

        /// int      facilityId      id                  施設建設の場合使う施設ID
        public int facilityId { get; set; }
        /// int      areaId          areaid              区画IDリクエスト時使用。
        public int areaId { get; set; }
        /// int      val0            x or tmpFacilityId  動かし終わった時のx座標or仮生成facilityId
        public int val0 { get; set; }
        /// int      val1            y or settingType    動かし終わった時のy座標、isSetting値
        public int val1 { get; set; }
        /// long     workTime        workTime            ワークタイム(施設から物資を収穫した時間)
        public long workTime { get; set; }


    }

    //帰ってくるレスポンスデータ
    private class Response : ResponseData
    {
        public Response() { }

        //行動に、変更時に返されるレスポンスのデータ「処理→結果：ProtocolCityActionResultData」
        public ProtocolCityActionResultData result { get; set; }

    }
    //---
    //インナークラス

    //処理結果のコールバック
    CbUserCityActionResult cbResult;
    CbSetUserItemList cbUserItemList;
    Request request;    //Request
    //---

    public UserCityActionCmd( Request req,  CbUserCityActionResult cb, CbSetUserItemList cb2)
    {
        
        cbUserItemList = cb2;
        cbResult = cb;
        request = req;                     //リクエストに積む情報
    }

    public override RequestData GetRequestData()
    {
        return request;
    }

    public override void ProcessData(string str)
    {

        //レスポンスを格納
        Response res = LitJson.JsonMapper.ToObject<Response>(str);
        // cbResult runs before the item check, and both throw if result is null.
        cbResult(res.result);
        if (res.result.updateItemList != null)      //nullだったらコールバックしない

        {
            cbUserItemList(res.result.updateItemList);
        }
    }
}
