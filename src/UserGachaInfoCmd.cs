/*
 * Fetches the current gacha information. The constructor builds the request from the tutorial
 * flag. ProcessData parses the reply and passes all of it to the callback, whose info field holds
 * the per-gacha list.
 */
using System;
using LitJson;

public class UserGachaInfoCmd : AbstractCmd
{
    private CbGachaInfoResult cbGachaInfoResult;

    [Serializable]
    public class Request : RequestData
    {
        public bool tutorialFlag;

        public Request()
        {
            cmd = "gacha_info_request";
        }
    }

    // パラメータ
    Request request;

    // コンストラクタ
    public UserGachaInfoCmd(CbGachaInfoResult cb, bool tutorialFlag)
    {
        request = new Request();
        request.tutorialFlag = tutorialFlag;
        cbGachaInfoResult = cb;
    }

    public override RequestData GetRequestData()
    {
        return request;
    }

    public override void ProcessData(string str)
    {
        var response = JsonMapper.ToObject<Response>(str);

        // No null check is made, so the callback receives the reply even when info is missing.
        cbGachaInfoResult(response);
    }

    #region Response クラス定義
    public class Response : ResponseData
    {
        public ProtocolUserGachaInfo info;
    }
    #endregion
}
