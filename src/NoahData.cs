/*
 * Registers a Noah ID together with a friend ID through a network command, keeps the result code
 * the command's callback reports, and on success passes the friend ID to NoahManager.SetUserId.
 */
using UnityEngine;


class NoahData{
    //Noah情報(サーバー保存用)
    private int result;      //結果

    /**
     * @brief コンストラクタ
     *
     * @return none
     */
    public NoahData()
    {
        result = 0;
    }

    /**
     * @brief NOAH引継ぎID登録
     *
     * @param noahId 引継ぎID
     * @return None
     */
    public int RegistNoahId( string noahId, string friendId )
	{
        // Cleared first so GetResult does not report a previous call's code while this request is
        // pending.
        result = 0;

        return NetworkManager.Request(new NoahIdRegistCmd(new CbNoahIdSetResult(SetResult), noahId, friendId));
	}

    private void SetResult(int result, string friendId)
    {
        this.result = result;

		if ( this.result == (int)NOAH_ID_RESULT.SUCCESS )
		{
			NoahManager.SetUserId(friendId);
		}
    }

    public int GetResult()
    {
        return result;
    }
}
