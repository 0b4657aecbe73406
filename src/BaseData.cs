/// <summary>
/// Base of the server data holders that DataManager hands out. The first GetData sends the
/// request; GetData returns null until the request is done, then the holder itself. Clearing
/// mInit and mReq makes the next GetData request again.
/// </summary>
public abstract class BaseData
{
	public bool		mInit;		// データ取得済み (DataManager reads it too)
	protected bool	mReq;		// リクエスト送信済み
	protected int	mReqId;		// 送信したリクエストのID

	// データ取得(取得中はnull)
	public BaseData GetData()
	{
		if (!mInit)
		{
			if (!mReq)
			{
				mReqId = RequestData();
				mReq = true;
			}
			if (!IsRequestDone())
			{
				return null;
			}
			mInit = true;
			DbgData();
		}
		return this;
	}

	// リクエスト送信、IDを返す
	protected abstract int RequestData();

	// リクエスト完了チェック
	protected abstract bool IsRequestDone();

	// データが揃った時に一度呼ばれる
	protected virtual void DbgData()
	{
	}
}
