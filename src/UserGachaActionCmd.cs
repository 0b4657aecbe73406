/*
 * Runs one gacha draw. The caller builds the Request with the tutorial flag, gacha ID and
 * play-type index and passes it in. ProcessData parses the reply into Response and hands it to the
 * callback as it is. The caller inspects errorStatus and reads the result, bonus, character, item
 * and PvP card lists.
 */
using System;
using LitJson;

/// <summary>
/// ガチャ実行通信データ
/// </summary>
public class UserGachaActionCmd : AbstractCmd
{
    private CbGachaActionResult cbGachaActionResult;

    /// <summary>
    /// ガチャ情報リクエストクラス
    /// </summary>
    [Serializable]
    public class Request : RequestData
    {
        public bool tutorialFlag;               // チュートリアル中は true
        public int gachaId;                     // ガチャID
        public int playTypeIndex;               // 回すガチャ回数

        public Request()
        {
            cmd = "gacha_action_request";
        }
    }

    // パラメータ
    Request request;

    // コンストラクタ
    public UserGachaActionCmd(Request req,
        CbGachaActionResult cb)
    {
        request = req;
        cbGachaActionResult = cb;
    }

    public override RequestData GetRequestData()
    {
        return request;
    }

    public override void ProcessData(string str)
    {
        var response = JsonMapper.ToObject<Response>(str);

        // No check is made here, so the callback gets the reply even when it carries an error
        // status or null lists.
        cbGachaActionResult(response);
    }

    #region Response クラス定義
    // ガチャ情報レスポンスパラメータ
    public class Response : ResponseData
    {
        public int errorStatus;
        public bool gotoPresentBox;
        public System.Collections.Generic.List<GachaResult> gachaResultList;
        public System.Collections.Generic.List<ProtocolItemData> getBonusItemList;
        public System.Collections.Generic.List<ProtocolUserCharaData> userCharaList;
        public System.Collections.Generic.List<ProtocolItemData> changeItemData;
        public System.Collections.Generic.List<ProtocolUserPvpCardData> changePvpCardData;
        public bool finishRookieCampaignGacha;              // ルーキーキャンペーンのガチャを引き終えたかどうかのフラグ.
    }
    #endregion
}
