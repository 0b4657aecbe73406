public enum NETWORK_STATUS
{
	/// <summary>
	/// The error states come after CONNECTING and are split by whether they wait for the user.
	/// </summary>
	NONE,
	CONNECTING,			//!< 通信中

	ERROR,				//!< 通信エラー
	ERROR_CONFIRM,		//!< 通信エラー確認待ち
	ERROR_WAIT,			//!< 通信エラー待機

}
