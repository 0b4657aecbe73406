/*
 * Uploads the user's PvP decks and returns the server's copy. The constructor turns each deck into
 * server form and adds it to the request, so the request is complete once built. ProcessData
 * parses the reply and, only when it holds a deck list, rebuilds UserDeckPvp objects and passes
 * them to the callback. IsDispLogByResponse returns true for this command.
 */
using System.Collections.Generic;
using LitJson;

public class UserDeckPvpEndCmd : AbstractCmd
{
    private CbSetUserDeckPvp cbResult;

    #region Request/Responseクラス定義
    public class Request : RequestData
    {
        public List<ProtocolUserDeckPvp> deckList = new List<ProtocolUserDeckPvp>();
        public Request()
        {
            cmd = "user_deck_pvp_end_request";
        }
    }
    public class Response : ResponseData
    {
        public List<ProtocolUserDeckPvp> deckList;
    }
    #endregion

    // パラメータ
    Request request = new Request();

    // コンストラクタ
    public UserDeckPvpEndCmd(List<UserDeckPvp> deckList, CbSetUserDeckPvp cb)
    {
        // A null deckList throws here; an empty one sends an empty list.
        foreach (var deck in deckList)
        {
            request.deckList.Add(deck.getServerData());
        }
        cbResult = cb;
    }

    public override RequestData GetRequestData()
    {
        return request;
    }

    public override void ProcessData(string str)
    {
        var response = JsonMapper.ToObject<Response>(str);

        if (response.deckList != null)
        {
            var deckList = new List<UserDeckPvp>();

            foreach (var deck in response.deckList)
            {
                deckList.Add(new UserDeckPvp(deck));
            }

            cbResult(deckList);
        }
    }

    public override bool IsDispLogByResponse()
    {
        return true;
    }
}
