using System.Collections;
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Singleton that fetches the server-address file and exposes each base URL. A full fetch resets
/// api, asset bundle, info, portal and banner to empty strings. Chat and twitter are never reset
/// here.
/// </summary>
public class AuthenticManager : ProjectBehaviour
{
	/// <summary> 認証ファイルURL </summary>
	static readonly string AUTHENTIC_FILE_URL = "https://files.example/authentic/auth_nbhir";
	
	/// <summary> シングルトンインスタンス </summary>
	static AuthenticManager inst;
	
	// API用サーバURL
	private string apiServerBase;
	
	// VS用サーバURL
	[Obsolete ("API用サーバを別途認証するため、配列を返すクライアントの対応を見送る")]
	private List<VsServerData> vsServerBase;

	// アセットバンドル用サーバURL
	private string assetbundleServerBase;
	
	// info用サーバURL
	private string infoServerBase;

	// ポータル用サーバURL
	private string portalServerBase;
	
    // バナー用サーバURL
    private string bannerDataServerBase;
	
    // チャット用サーバURL
    private string chatServerBase;

    // ツイッター用サーバURL
	private string twitterDataServerBase;

    // 認証終了判定
	private bool isFinishAuthentic;
	
	// 通信用Client
	private Client client;
	
	// 通信エラー発生一回判定
	private bool mIsConnectErrorOnce = false;

    // リパメントチェック
	private bool repamentFlag = false;
	
	#region response data structure
	/// <summary> 認証ファイルデータ構造 </summary>
	[Obsolete ("API用サーバを別途認証するため、配列を返すクライアントの対応を見送る")]
	private class AuthenticData
	{
		/// <summary> API用サーバURL </summary>
		public string api;
		
		/// <summary> VS用サーバURL </summary>
		[Obsolete ("API用サーバを別途認証するため、配列を返すクライアントの対応を見送る")]
		public List<VsServerData> vs;
		
		/// <summary> アセットバンドル用サーバURL </summary>
		public string assetbundle;

		/// <summary> info用サーバURL </summary>
		public string info;
		
		/// <summary> ポータル用サーバURL </summary>
		public string portal;
		
        /// <summary> バナー用サーバURL </summary>
        public string banner;
		
        /// <summary> チャット用サーバURL </summary>
        public string chat;

        /// <summary>ツイッター用サーバURL</summary>
		public string twitter;
		
        /// リパメントチェック
		public bool repayment;
	}
	/// <summary> 認証ファイルから得たVS通信用サーバデータ </summary>
	public class VsServerData
	{
		public String url;
		public int port;
		
		public VsServerData( String u, int p )
		{
			url = u;
			port = p;
		}

		public VsServerData()
		{
		}
	}
	#endregion
	
	void Awake()
	{
		// GetInstance returns null until this Awake has run. If several instances exist, the last
		// one to wake wins.
		inst = this;
	}
	
	/// <summary>
	/// 初期化
	/// </summary>
	public override void Initialize()
	{
		InitMember(false);
	}
	
	/// <summary>
	/// メンバの初期化
	/// </summary>
	///
	/// <param name="isVsOnly">
	/// VS用サーバ情報のみ初期化する場合true
	/// </param>
	private void InitMember( bool isVsOnly )
	{
		// The VS list is replaced on every request, including matching-only ones. The finish flag
		// is cleared so callers can poll for this new fetch.
		this.vsServerBase = new List<VsServerData> ();
		if ( ! isVsOnly )
		{
			this.apiServerBase = string.Empty;
			this.assetbundleServerBase = string.Empty;
			this.infoServerBase = string.Empty;
			this.portalServerBase = string.Empty;
			this.bannerDataServerBase = string.Empty;
		}
		this.isFinishAuthentic = false;
	}
	
	/// <summary>
	/// シングルトンインスタンス取得
	/// </summary>
	///
	/// <returns>
	/// AuthenticManagerのインスタンス
	/// </returns>
	public static AuthenticManager GetInstance()
	{
		return inst;
	}
	
	/// <summary>
	/// 認証ファイルリクエスト発行
	/// </summary>
	public void RequestAuthentic()
	{
		StartCoroutine( RequestAuthenticInternal(false) );
	}
	
	/// <summary>
	/// 認証終了かどうかを取得。
	/// </summary>
	///
	/// <returns>
	/// 認証終了かどうか
	/// </returns>
	public bool IsFisnishAuthentic()
	{
		return isFinishAuthentic;
	}
	
	/// <summary>
	/// 通信エラーが発生するかどうか。
	/// </summary>
	///
	/// <returns>
	/// 通信エラーフラグ
	/// </returns>
	public bool IsConnectErrorOnce()
	{
		return mIsConnectErrorOnce;
	}
	
	/// <summary>
	/// 認証ファイルを取得しに行く
	/// </summary>
	private IEnumerator RequestAuthenticInternal( bool isVsOnly )
	{
		// Resetting first makes IsFisnishAuthentic and IsFinishMatchingConfig report false until
		// this fetch succeeds.
		InitMember( isVsOnly );

		// A new Client component is added for each request. It is destroyed only after a success,
		// so it stays alive through all retries.
		this.client = gameObject.AddComponent<Client>();
		this.client.Initialize();
		this.client.isUseCookie = false;
		this.client.connectType = Client.ConnectType.GET;
		this.client.SetUrl( AUTHENTIC_FILE_URL );
		this.client.SetUserAgent( "SRB" );
		// Decode reverses these settings: it decrypts with AES first, then inflates the zlib data.
		this.client.SetIsUseAES ( true );
		this.client.SetIsUseZIP ( true );
		// The body is encoded here, but with GET the Client sends neither this body nor the custom
		// headers; only the URL is requested.
		this.client.SetReqData ( "none" );
		mIsConnectErrorOnce = false;
		
		// 認証終了するまでループ
		while( this.isFinishAuthentic == false )
		{
			// 通信開始
			this.client.Connect();
			
			// 通信してる間は回る
			while( this.client.Status == default(CONNECT_RESULT) )
			{
				yield return null;
			}
			
			// 通信成功したら復号して解析する
			if( this.client.Status == CONNECT_RESULT.SUCCESS )
			{
				// 認証サーバから返ってくるメッセージは改行コードで囲まれている（謎）
				string jsonStr = this.client.GetResData();
				Debug.Log( jsonStr );
				
				// JSON keys must match the AuthenticData field names for the mapper to fill them.
				AuthenticData resData = LitJson.JsonMapper.ToObject<AuthenticData>( jsonStr );

				// The VS list is taken from the response in both modes.
				this.vsServerBase = resData.vs;
				
				// アセット認証の場合
				if ( ! isVsOnly )
				{
					this.apiServerBase = resData.api;
					this.assetbundleServerBase = resData.assetbundle;
					this.infoServerBase = resData.info;
					this.portalServerBase = resData.portal;
                    this.bannerDataServerBase = resData.banner;
                    this.chatServerBase = resData.chat;
                    this.twitterDataServerBase = resData.twitter;

                    // Only a full fetch updates repamentFlag. A VS-only fetch sets close mode from
                    // the previous value.
                    this.repamentFlag = resData.repayment;
				}
								
				// The Client is cleared and destroyed before the finish flag is raised, so pollers
				// never see a live client after completion.
				this.client.Clear();
				UnityEngine.Object.Destroy( this.client );
				this.client = null;

				this.isFinishAuthentic = true;
				
				// 閉鎖モードのデータセット
				bool isClose = this.repamentFlag;

				// Close mode is written on every success, including VS-only fetches.
				DataManager.GetCloseModeState().IsClose = isClose;
			}
			else
			{
				// 通信に失敗した場合のみ。エラーオブジェクトだけ見ませんか。えぇそうします
				mIsConnectErrorOnce = true;
				// A finished request with no network error is parsed again rather than resent.
				// Otherwise a new request starts.
				this.client.Retry( false );
			}
		}
	}

	/// <summary>
	/// 通信が有効な状態かどうか返す。今は固定だけど通信設定画面で制御
	/// </summary>
	///
	/// <returns>
	/// 有効かどうか。
	///	</returns>
	private bool isEnable
	{
		get {
		    // Always true.
		    return true;
		}
	}

	/// <summary>
	/// API用サーバURLを取得
	/// </summary>
	///
	/// <returns>
	/// API用サーバURL
	///	</returns>
	public string ApiServerBase
	{
		get { return this.apiServerBase; }
	}

	/// <summary>
	/// VS用サーバURLを取得
	/// </summary>
	///
	/// <returns>
	/// VS用サーバURL
	/// </returns>
	public List<VsServerData> VsServerBase
	{
		get { return this.vsServerBase; }
	}

	/// <summary>
	/// マッチング用のサーバ情報をリクエストする
	/// </summary>
	public void RequestMatchingConfig()
	{
		StartCoroutine( RequestAuthenticInternal(true) );
	}
	
	/// <summary>
	/// マッチング用のサーバー情報の取得が完了したか
	/// </summary>
	public bool IsFinishMatchingConfig()
	{
		// This flag is shared with full authentication, so a request of either kind resets it for
		// both.
		return this.isFinishAuthentic;
	}

	/// <summary>
	/// アセットバンドル用サーバURLを取得
	/// </summary>
	///
	/// <returns>
	/// アセットバンドル用サーバURL
	/// </returns>
	public string AssetBundleServerBase
	{
		get { return this.assetbundleServerBase; }
	}

    /// <summary>
    /// INFO用サーバURLを取得
    /// </summary>
    ///
    /// <returns>
    /// INFO用サーバURL
    ///	</returns>
	public string InfoServerBase
	{
		get { return this.infoServerBase; }
	}

	/// <summary>
	/// ポータル用サーバURLを取得
	/// </summary>
	///
	/// <returns>
	/// ポータル用サーバURL
	/// </returns>
	public string PortalServerBase
	{
		get { return this.portalServerBase; }
	}
    
    /// <summary>
    /// バナー用サーバURLを取得
    /// </summary>
    ///
    /// <returns>
    /// バナー用サーバURL
    /// </returns>
    public string BannerDataServerBase
    {
        get { return this.bannerDataServerBase; }
    }
    
    /// <summary>
    /// チャット用サーバURLを取得
    /// </summary>
    ///
    /// <returns>
    /// チャット用サーバURL
    /// </returns>
    public string ChatServerBase
    {
        get { return chatServerBase; }
    }

    /// <summary>
    /// ツイッター用サーバURLを取得
    /// </summary>
    ///
    /// <returns>
    /// ツイッター用サーバURL
    /// </returns>
	public string TwitterDataServerBase
	{
		get { return this.twitterDataServerBase; }
	}

    /// <summary>
    /// リパメント設定を取得
    /// </summary>
    ///
    /// <returns>
    /// リパメントフラグ
    /// </returns>
	public bool RepamentFlag
	{
		get { return this.repamentFlag; }
	}
}
