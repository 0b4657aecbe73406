//!
//! @brief	デバッグ認証表示シーケンス
//!

public enum DBG_AUTH_SEQ {
	/// <summary>
	/// Paired LOAD and LOAD_WAIT steps split starting a load from waiting for it to finish.
	/// </summary>
	LOAD = 0,		//!< 認証ファイル読み込み
	LOAD_WAIT,		//!< 認証ファイル読み込み
	INIT,			//!< メモリからの再生成
	UPDATE,			//!< 動作
	/// <summary>
	/// The capture steps follow UPDATE and repeat the init, wait, run pattern.
	/// </summary>
	CAPTURE_INIT,	//!< チャートキャプチャ初期化
	CAPTURE_INIT_WAIT,	//!< チャートキャプチャ初期化
	CAPTURE_UPDATE,	//!< チャートキャプチャ動作
	CAPTURE_END,	//!< チャートキャプチャ終了
};

public enum DBG_EFF_SEQ {
	/// <summary>
	/// Same load, wait, init, update order as DBG_MODEL_SEQ.
	/// </summary>
	LOAD = 0,		//!< モデルファイル読み込み
	LOAD_WAIT,		//!< モデルファイル読み込み
	INIT,			//!< メモリからの再生成
	UPDATE,			//!< 動作
};

//!
//! @brief	３Ｄテスト表示アニメーション種類
//!

public enum DBG_MODEL_ANIME {
	NONE = 0,		//!< アニメーションなし
	START,			//!< 起動時
	UP,				//!< 上昇時
	DOWN,			//!< 下降時
};

//!
//! @brief	３Ｄテスト表示シーケンス
//!

public enum DBG_MODEL_SEQ {
	LOAD = 0,		//!< モデルファイル読み込み
	LOAD_WAIT,		//!< モデルファイル読み込み
	INIT,			//!< メモリからの再生成
	UPDATE,			//!< 動作
};
