/*
 * Request body for the single-deck save: protocol decks, the main deck index, and the deck type as
 * the integer value of its enum.
 */
using System.Collections.Generic;

// projectspecific
// リクエストパラメータ
public class UserDeckSingleEndRequest : RequestData
{
    public List<ProtocolUserDeck> userDeckList;               // ユーザーデッキリスト
    public int mainDeckIndex;
    public int deckType;

    public UserDeckSingleEndRequest()
    {
        cmd = "userdeck_single_end_request";
    }
}
