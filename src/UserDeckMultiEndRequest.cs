/*
 * Request body for the multi-deck save, naming its server command and carrying the protocol deck
 * list.
 */
using System.Collections.Generic;

// projectspecific
// リクエストパラメータ
public class UserDeckMultiEndRequest : RequestData
{
    public List<ProtocolUserDeckMulti> userDeckMultiList;               // ユーザーデッキリスト

	public UserDeckMultiEndRequest()
	{
		cmd = "userdeck_multi_end_request";
	}
}
