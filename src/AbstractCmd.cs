using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 通信コマンドの親となる抽象クラス
/// </summary>
public abstract class AbstractCmd
{
    /*
	 * メンバ変数.
	 */
	protected bool mIsEnd;
    public CONNECT_RESULT result;
    public int reqId;

    /*
	 * コンストラクタ.
	 */
	protected AbstractCmd() {}

    /// <summary>
	/// リクエスト情報取得.
    /// </summary>
    public abstract RequestData GetRequestData();

    /// <summary>
	/// データ解析.
    /// </summary>
    public abstract void ProcessData(string str);

    /// <summary>
    /// タイムアウト発生時に実行する処理
    /// </summary>
	public virtual void TimeoutProcess(){}

    /// <summary>
    /// メンテナンスエラー発生時に実行する処理
    /// </summary>
	public virtual void MainteProcess(){}
	
	/// <summary>
	/// Default does nothing, like the timeout and maintenance hooks; subclasses override it as
	/// needed.
	/// </summary>
	public virtual void ErrorProcess(){}

    /// <summary>
    /// コマンド完了時に通信結果表示をするかを、通信開始前に判断する(初期値) 集計用
    /// </summary>
    public virtual bool IsDispLogByResponse()
    {
        // By default no result is shown when the command completes.
        return false;
    }

	public virtual Dictionary<string, object> GetExportData()
	{
		// Null means the command has no export data.
		return null;
	}
}
