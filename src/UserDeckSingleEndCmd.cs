/*
 * Saves the single-play decks together with the main deck index and deck type. Call
 * SetRequestParam before the request is taken. ProcessData keeps the parsed reply for
 * getResponseData. When the reply includes a deck list, it passes the converted decks and the
 * server's main index to the callback.
 */
using System.Collections.Generic;
using LitJson;

public class UserDeckSingleEndCmd : AbstractCmd
{
    private UserDeckSingleEndRequest req;                    // リクエストパラメータ
    private UserDeckSingleEndResponse res;                   // レスポンスパラメータ

    private CbSetUserDeck cbDeckSingle;                       // コールバック

    // コンストラクタ
    public UserDeckSingleEndCmd(CbSetUserDeck cbDeckSingle)
    {
        req = new UserDeckSingleEndRequest();
        this.cbDeckSingle = cbDeckSingle;
    }

    // リクエストパラメータ設定
    public void SetRequestParam(List<UserDeck> list, int mainDeckIndex, AllCharData.SingleDeckType type)
    {
        // With a null list, only deckType and mainDeckIndex are filled and userDeckList keeps its
        // earlier value.
        if (list != null)
        {
            req.userDeckList = UserDeck.cnvProtocol(list);
        }
        req.deckType = (int)type;
        req.mainDeckIndex = mainDeckIndex;
    }

    // リクエスト
    public override RequestData GetRequestData()
    {
        return req;
    }

    // レスポンス
    public override void ProcessData(string str)
    {
        // レスポンス
        res = JsonMapper.ToObject<UserDeckSingleEndResponse>(str);

        if (res != null && res.userDeckList != null)
        {
            cbDeckSingle(UserDeck.cnvList(res.userDeckList), res.mainDeckIndex);
        }
    }

    public UserDeckSingleEndResponse getResponseData()
    {
        return res;
    }
}
