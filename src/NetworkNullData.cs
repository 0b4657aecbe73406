using System;

/// <summary>
/// Base for every outgoing payload; NetworkManager fills deviceSerial, uuid, lid and tm just before
/// sending.
/// </summary>
public abstract class RequestData
{
	/// <summary>
	/// コマンド
	/// </summary>
	public string cmd
	{
		get; set;
	}
	/// <summary>
	/// Set by NetworkManager.Request, so any value set earlier is overwritten.
	/// </summary>
	public int requestId
	{
		get; set;
	}
	/// <summary>
	/// デバイスシリアル
	/// </summary>
	public string deviceSerial
	{
		get; set;
	}

	/// <summary>
	/// ユーザーIDのUUID
	/// </summary>
	public string uuid
	{
		get; set;
	}

	/// <summary>
	/// 直前のロードのログID
	/// </summary>
	public long lid
	{
		get; set;
	}

	/// <summary>
	/// タイムスタンプ
	/// </summary>
	public long tm
	{
		get; set;
	}

	protected RequestData()
	{

	}
}

/// <summary>
/// パラメータを送信しないコマンドに使用する
/// (RequestParameter使用時はインスタンス化しなＫれば良いが、汎用に使用できるように
/// 用意しておく)
/// </summary>
public class NoParameterRequest : RequestData
{
    public NoParameterRequest(string cmd)
        :base()
    {
        this.cmd = cmd;
    }
}

/// <summary>
/// パラメータを受け取らないコマンド用
/// </summary>
public class NoParameterResponse : ResponseData
{
	public int resultStatus;
	public NoParameterResponse() : base()
	{
	}
}
/// <summary>
/// Dialog description; the server fills it in rst, and the client builds its own with fixed ids.
/// </summary>
public class ResponseStatus
{
	// サーバー側で定義されているエラー種別
	[FlagsAttribute]
	public enum ActionTypeMask
	{
		INVALID = 0,
		THROUGH = (1 << 0),     // 無視継続
		MAINTE_WEB = (1 << 1),     // メンテナンス ウェブ遷移
		REFRESH = (1 << 2),     // 更新 通信やり直す
		RETRY = (1 << 3),     // 再試行
		STORE = (1 << 4),     // ストア遷移
		TITLE = (1 << 5),     // タイトルに戻す
	};

	public string msg;          // メッセージ本文
	public string tit;          // タイトル本文
	public ActionTypeMask typ;  // ウィンドウに表示する動作群
	/// <summary>
	/// Client-made dialogs use 10000 to 10001 and 20000 to 20004.
	/// </summary>
	public int id;          // ウィンドウ識別Id サーバー通知はプラスの値

	public ResponseStatus()
	{
	}
	public ResponseStatus(string title, string massage, ActionTypeMask atFlag, int id)
	{
		this.tit = title;
		this.msg = massage;
		this.typ = atFlag;
		this.id = id;
	}

	//! 指定フラグが含まれているか
	public bool checkType(ActionTypeMask mask)
	{
		// True if any bit of mask is set in typ, not only when all of them are.
		return (0 != (this.typ & mask));
	}
}

/// <summary>
/// response data.
/// </summary>
public class ResponseData
{
	public ResponseData()
	{
	}
	/// <summary>
	/// コマンド
	/// </summary>
	public string cmd
	{
		get; set;
	}

	/// <summary>
	/// クライアントから受け取ったIDを返すパラメータ
	/// </summary>
	public int requestId
	{
		get; set;
	}

	/// <summary>
	/// サーバーーから返ってくる通知(ウインド表示の要求がある場合)
	/// </summary>
	public ResponseStatus rst
	{
		get; set;
	}

	// サーバーから来たデータの更新フラグ、windowなどでシーンの更新を要求された時にも来る
	public int um
	{
		get; set;
	}

	// 日付が変わったかのフラグ
	public int cdf
	{
		get; set;
	}
}
