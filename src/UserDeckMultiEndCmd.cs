/*
 * Sends the user's multi decks to the server and reports them through a callback. Call
 * SetRequestParam first so the list is in protocol form before GetRequestData hands the request
 * over. ProcessData parses and keeps the reply, then gives the callback the decks rebuilt from the
 * request that was sent, not from the reply.
 */
using System.Collections.Generic;
using LitJson;

using UnityEngine;
using UnityEngine.UI;

public class UserDeckMultiEndCmd : AbstractCmd
{
	private UserDeckMultiEndRequest req;                    // リクエストパラメータ
	private UserDeckMultiEndResponse res;                   // レスポンスパラメータ

    private CbSetUserDeckMulti cbDeckMulti;                       // コールバック

	// コンストラクタ
	public UserDeckMultiEndCmd(CbSetUserDeckMulti cbDeckMulti)
	{
		req = new UserDeckMultiEndRequest();
        this.cbDeckMulti = cbDeckMulti;
	}

    // リクエストパラメータ設定
    public void SetRequestParam(List<UserDeckMulti> list)
    {
        // A null list leaves userDeckMultiList unset, and ProcessData then skips the callback.
        if (list != null)
        {
            req.userDeckMultiList = UserDeckMulti.cnvProtocol(list);
        }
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
        res = JsonMapper.ToObject<UserDeckMultiEndResponse>(str);

        if (req != null && req.userDeckMultiList != null)
        {
            cbDeckMulti(UserDeckMulti.cnvList(req.userDeckMultiList));
        }
    }

    public UserDeckMultiEndResponse getResponseData()
    {
        return res;
    }
}
