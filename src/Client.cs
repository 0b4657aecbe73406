/*
 * Sends one HTTP request through Unity's WWW and turns the reply into a string, encoding the
 * request body by zlib compression then AES and decoding the reply in the reverse order. Callers
 * run Initialize first, because it builds the AES instance and turns both encoding flags off. They
 * then set the URL, user agent and flags, call SetReqData, which encodes at once with the flags in
 * force, and call Connect. ConnectInternal and SuccessWWW run as coroutine steps and report only
 * through mStatus, mResData and mErrorMessage, so callers poll Status. A cookie taken from a
 * Set-Cookie header is kept across requests and resent while isUseCookie is true.
 */
using System.Collections;
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Text;
using Ionic.Zlib;
using System.IO;
using System.Security.Cryptography;

public class Client : ProjectBehaviour
{
	///<summary>
	/// 通信完了時のステータス
	///</summary>	
	public enum CLIENT_STATUS
	{
		/// <summary> default </summary>
		DEFAULT = 0,
		/// <summary> 成功 </summary>
		SUCCESS,
		/// <summary> 通信タイムアウト </summary>
		FAIL_TIMEOUT,
		/// <summary> サーバメンテ中 </summary>
		FAIL_MAINTENANCE,
		/// <summary> そのほか </summary>
		FAIL_ERROR,
	}
	
	/// <summary> エラーコード:通信時間がかかりすぎた </summary>
	private const int ERR_OVER_TIME_ACCESS = -1;
	/// <summary> エラーコード:User-Agentチェックでエラー </summary>
	private const int ERR_USER_AGENT_INVALID = -2;
	/// <summary> エラーコード:CRCチェックでエラー </summary>
	private const int ERR_CRC_INVALID = -3;
	/// <summary> エラーコード:Database参照失敗 </summary>
	private const int ERR_DB_ACCESS_FAIL = -4;
	/// <summary> エラーコード:レスポンスデータがnull </summary>
	private const int ERR_RESPONSE_IS_NULL = -5;
    /// <summary> エラーコード:未知のエラー </summary>
    private const int UNKNOWN = -100;
	/// <summary> エラーコード:キーが存在しない </summary>
	private const int KEY_NOT_FOUND = -10;
	/// <summary> エラーコード:プロトコルのパラメータが無秩序 </summary>
	private const int PVER_INVALID = -11;
	/// <summary> エラーコード:指定されたコマンドが存在しない </summary>
	private const int CMD_INVALID = -12;
	/// <summary> エラーコード:エンコードに失敗 </summary>
	private const int ENCODING = -13;
	/// <summary> エラーコード:値が不当 </summary>
	private const int INVALID_VALUE = -14;
	
	#region enum
	/// <summary> 通信のタイプ </summary>
	public enum ConnectType
	{
		/// <summary>
		/// Only POST passes mSendData and the built headers to WWW; GET builds the request from the
		/// URL alone.
		/// </summary>
		POST = 0 ,
		GET,
	}
	
	#endregion
	
	#region constant

	// 暗号処理のパラメーター群
	/// <summary> private key サイズ </summary>
	private const int PRIVATE_KEY_SIZE = 128;
	
	/// <summary> private key 文字列 </summary>
	private const string PRIVATE_KEY_STRING = "PLACEHOLDER_KEY_";
	/// <summary> private key 組 </summary>
	private static byte[] PRIVATE_KEY;
	
	#endregion

	/// <summary> AESインスタンス変数 </summary>
	private System.Security.Cryptography.AesCryptoServiceProvider mAes;
	
	/// <summary> 接続先URL </summary>
	private string    mUrl;
	/// <summary> user agent </summary>
	private string    mUserAgent;
	/// <summary>
	/// Extra headers from AddRequestHeader, which ConnectInternal adds after its own;
	/// Dictionary.Add there throws on a name it has already added, such as "User-Agent".
	/// </summary>
	private Dictionary< string, string >	mReqHeaders = new Dictionary< string, string >();
	
	/// <summary> 送信データ </summary>
	private byte[]    mSendData;
	private Dictionary< string, string > mResHeaders = new Dictionary< string, string >();
	
	/// <summary> 受信データ </summary>
	private byte[]    mRecieveData;
	
	/// <summary> 受信データを文字列に変換したもの </summary>
	private string	  mResData;
	/// <summary>
	/// Set from a decryption failure, a timeout or a WWW error; SuccessWWW prefixes it, and a null
	/// message becomes just the prefix.
	/// </summary>
	private string	  mErrorMessage;
	
	/// <summary> クッキー情報 </summary>
	private string	  mCookie;

    /// <summary> AES暗号化判定フラグ </summary>
    private bool	  mIsUseAES = false;
	
	/// <summary> ZIP圧縮判定フラグ </summary>
    private bool	  mIsUseZIP = false;

	/// <summary> クッキーを使う場合true </summary>
	public bool isUseCookie = true;

	/// <summary>
	/// The request in flight or last finished; Retry reads it to decide whether a new request is
	/// needed.
	/// </summary>
	private WWW			mWww;
	private CONNECT_RESULT			mStatus;
	/// <summary>
	/// Written by CheckTimeOut and read by ConnectInternal after that coroutine ends.
	/// </summary>
	private bool		mIsTimeout;
	
	private ConnectType mConnectType;
	public  ConnectType connectType {
		get { return mConnectType; }
		set { mConnectType = value; }
	}
	
	/// <summary>
	/// 初期化
	/// </summary>
	public override void Initialize()
	{
		// The key bytes are the UTF-8 form of PRIVATE_KEY_STRING; the length check throws when any
		// character takes more than one byte.
		PRIVATE_KEY = System.Text.Encoding.UTF8.GetBytes(PRIVATE_KEY_STRING);
		if(PRIVATE_KEY.Length != PRIVATE_KEY_STRING.Length)
		{
			throw new Exception("private key error");
		}
		
		// AESインスタンス
		mAes = new AesCryptoServiceProvider();
		// Setting Key throws if the byte count is not a valid AES key size of 16, 24 or 32 bytes.
		mAes.Key = PRIVATE_KEY;
		// Encode and Decode share this one instance, so both directions use the same key, mode and
		// padding.
		mAes.Mode = CipherMode.ECB;
		mAes.Padding = PaddingMode.PKCS7;
		
		mUrl		= null;
		mUserAgent	= null;
		mReqHeaders = new Dictionary<string,string>();
		mSendData	= null;
        mResHeaders = new Dictionary<string, string>();
		mRecieveData= null;
		mResData	= null;
		mErrorMessage = null;
		// Both flags are reset to false here, so SetIsUseAES and SetIsUseZIP must be called after
		// Initialize; mCookie and mStatus are not reset.
		mIsUseAES	= false;
		mIsUseZIP	= false;
		mIsTimeout	= false;
	}
	
	//--------------------------------------------------------------------
	
	/// <summary>
	/// herder追加
	/// </summary>
	public void AddRequestHeader( string headerName, string value )
	{
		// This is indexer assignment, so setting the same name twice keeps the last value.
		mReqHeaders[ headerName ] = value;
	}
	
	/// <summary>
	/// エンコード
	/// </summary>
	public byte[] Encode( byte[] src )
	{
		byte[] ret;
		byte[] buf;
		// Compression runs before encryption, the reverse of Decode, which decrypts and then
		// inflates.
		if( mIsUseZIP )
		{
			using (MemoryStream data = new MemoryStream(src))
			using (MemoryStream stream = new MemoryStream())
			using (ZlibStream writer = new ZlibStream(stream, CompressionMode.Compress))
			{
				for (;;)
				{
					int d = data.ReadByte();
					if (d < 0) break;
					writer.WriteByte((byte)d);
				}
				// Closing the zlib stream writes its final block; ToArray on the inner
				// MemoryStream still works after that stream is closed.
				writer.Close();
				
				buf = stream.ToArray();
			}
		}
		else
		{
			// With both flags off, the same array that was passed in is returned.
			buf = src;
		}
		
		// AES化する
		if( mIsUseAES )
		{
			using (var cryptor = mAes.CreateEncryptor())
			{
				byte[] encrypted = cryptor.TransformFinalBlock(buf, 0, buf.Length);
				ret = encrypted;
			}
		}
		else
		{
			ret = buf;
		}
		
		return ret;
	}
	
	//--------------------------------------------------------------------
	
	/// <summary>
	/// 送信データをセット
	/// </summary>
	public void SetReqData( string str )
	{
		// Encoding happens here and not at Connect, so the AES and ZIP flags must already be set;
		// changing them later does not re-encode mSendData.
		byte[] write_data = System.Text.Encoding.UTF8.GetBytes( str );
		this.mSendData = Encode ( write_data );
	}
	
	//--------------------------------------------------------------------
	
	/// <summary>
	/// デコード処理
	/// </summary>
	public byte[] Decode( byte[] src )
	{
		byte[] ret = null;
		byte[] buf = null;
		if( mIsUseAES )
		{
			// A CryptographicException, for example from bad padding, leaves ret null and its
			// message in mErrorMessage, and Decode then returns null.
			try {
				using (var cryptor = mAes.CreateDecryptor())
				{
					ret = cryptor.TransformFinalBlock(src, 0, src.Length);
				}
			}
			catch (CryptographicException e) {
				mErrorMessage = e.Message;
				Debug.Log (e.Message);
				Debug.Log (e.Source);
				Debug.Log (e.StackTrace);
			}
		}
		else
		{
			ret = src;
		}
		
		// This is also reached when AES is off and src is null. Decompression errors are not
		// caught here.
		if (ret == null) return buf;

		if( mIsUseZIP )
		{
			using (MemoryStream data = new MemoryStream(ret))
			using (MemoryStream stream = new MemoryStream())
			using (ZlibStream reader = new ZlibStream(data, CompressionMode.Decompress))
			{
				for (;;)
				{
					int d = reader.ReadByte();
					if (d < 0) break;
					stream.WriteByte((byte)d);
				}
				reader.Close();
				buf = stream.ToArray();
			}
		}
		else
		{
			buf = ret;
		}

		return buf;
	}
	
	//--------------------------------------------------------------------
	
	public string GetResData()
	{
		return mResData;
	}
	
	//--------------------------------------------------------------------
	
	public string GetErrorMessage()
	{
		return mErrorMessage;
	}
	
	public CONNECT_RESULT Status
	{
		get {return mStatus;}
		set {mStatus = value;}
	}
	
	//--------------------------------------------------------------------
	
	/// <summary>
	/// 接続
	/// </summary>
	public void Connect()
	{
		// Unlike Retry, Connect keeps mStatus, mResData and mErrorMessage from the previous
		// request, so Status shows the old result until this one finishes.
		mIsTimeout = false;
		StartCoroutine( ConnectInternal() );
	}
	
	//--------------------------------------------------------------------
	
	/// <summary>
	/// URL設定
	/// </summary>
	public void SetUrl( string url )
	{
		mUrl = url;
	}
	
	//--------------------------------------------------------------------
	
	/// <summary>
	/// UserAgent設定
	/// </summary>
	public void SetUserAgent( string userAgent )
	{
		mUserAgent = userAgent;
	}
	
	//--------------------------------------------------------------------
	
	/// <summary>
	/// AES暗号化設定
	/// </summary>
	public void SetIsUseAES( bool isUseAES )
	{
		mIsUseAES = isUseAES;
	}

	//--------------------------------------------------------------------
	
	/// <summary>
	/// ZIP圧縮設定
	/// </summary>
	public void SetIsUseZIP( bool isUseZIP )
	{
		mIsUseZIP = isUseZIP;
	}
	
	/// <summary>
	/// 送信データ取得
	/// </summary>
	public byte[] GetSendData()
	{
		return mSendData;
	}
	
	/// <summary>
	/// 受信データ取得
	/// </summary>
	public byte[] GetRecieveData()
	{
		return mRecieveData;
	}
	
	/// <summary>
	/// リソースを解放する
	/// </summary>
	public void Clear()
	{
		// mResData, mErrorMessage, mCookie, mUrl and the flags all survive Clear.
		mStatus = CONNECT_RESULT.NONE;
		mReqHeaders = new Dictionary< string, string >();
		mSendData = null;
		mResHeaders = new Dictionary< string, string >();
		mRecieveData = null;
		mIsTimeout = false;
		mWww = null;
	}
	
	/// <summary>
	/// 再通信する。
	/// </summary>
	///
	/// <param name="force">
	/// もし強制再通信ならtrue。
	/// 通信状態を無視する\n
	/// 強制しない場合は、通信成功していたら何もしない。
	/// </param>
	public void Retry( bool force )
	{
		// When the last WWW finished without error, the same response runs through SuccessWWW
		// again and no new request is sent; a reply whose decoding failed, for example, is decoded
		// again.
		if( !force && mWww != null && mWww.isDone && mWww.error == null )
		{
			this.SuccessWWW();
			return;
		}
		
		// Otherwise all per-response state is cleared first, so a poller sees no stale status
		// while the new request runs.
		mWww = null;
		mStatus = CONNECT_RESULT.NONE;
		mResHeaders = new Dictionary< string, string >();
		mRecieveData = null;
		mResData = null;
		mErrorMessage = null;
		mIsTimeout = false;
		
		this.StartCoroutine( ConnectInternal() );
	}
	
	/// <summary>
	/// 接続。
	/// coroutine内で通信を実行
	/// </summary>
	private IEnumerator ConnectInternal()
	{
		// CRC計算
		Dictionary<string, string> headerDic = new Dictionary<string, string>();
		headerDic.Add("User-Agent",mUserAgent);
		if( mSendData != null )
		{
			// The CRC32 of the already encoded body is sent as lowercase hex without leading
			// zeros; for example 0x00ab12cd is sent as "ab12cd".
			headerDic.Add("x-rd2-crc", CRC32.GetValue(mSendData, 0, mSendData.Length).ToString("x"));
		}
		headerDic.Add("Connection","close");
		headerDic.Add("content-type","application/octet-stream");

		if( this.mCookie != null && this.isUseCookie == true )
		{
			headerDic.Add("Cookie",this.mCookie);
		}
		
		string type = null;
		// The x-rd2-type code follows the flags at send time: C for both, A for AES only and B for
		// ZIP only, with no header when both are off.
		if( this.mIsUseAES && this.mIsUseZIP ) {
			type = "C";	// 暗号化と圧縮済み
		} else if( this.mIsUseAES ) {
			type = "A";	// 暗号化済み
		} else if( this.mIsUseZIP ) {
			type = "B"; // 圧縮済み
		}
		
		if( type != null )
		{
			headerDic.Add( "x-rd2-type", type );
		}
		
		headerDic.Add("Pragma","DFI");
		
		foreach( string name in this.mReqHeaders.Keys )
		{
			headerDic.Add( name, this.mReqHeaders[name] );
		}

		// Adding the current file time as the query makes each request URL differ, so a cached
		// reply to an earlier URL is not reused.
		string tmpUrl = mUrl + "?" + System.DateTime.Now.ToFileTime();
		Debug.Log(tmpUrl);

		if (this.mConnectType == Client.ConnectType.POST) {
			mWww = new WWW( tmpUrl, mSendData, headerDic );	
		} else {
			// headerDic and mSendData are not passed in this branch, so a GET goes out with WWW's
			// default headers and no body.
			mWww = new WWW( tmpUrl );
		}
		
		// Waits until the request is done or 10 seconds pass, whichever comes first.
		yield return StartCoroutine( CheckTimeOut(mWww, 10.0f) );
		
		// Clear or Retry may have set mWww to null during the wait; in that case no status is
		// written.
		if( mWww != null )
		{
			// The WWW is not stopped here; its error and progress at the moment of the timeout go
			// into the message.
			if( mIsTimeout )
			{
				mStatus = CONNECT_RESULT.FAIL_TIMEOUT;
				mErrorMessage = "TIMEOUT\n";
				mErrorMessage += "error:"+mWww.error+"\n";
				mErrorMessage += "uploadProgress:"+mWww.uploadProgress+"\n";
				mErrorMessage += "progress:"+mWww.progress+"\n";
				Debug.Log( mErrorMessage );
			}
			else
			{
				if( mWww.error == null )
				{
					// 成功
					this.SuccessWWW();
				}
				else
				{
					Debug.Log("connect error : "+mWww.error);

					mErrorMessage = mWww.error;
					// Any error string reported by WWW ends up here.
					mStatus = CONNECT_RESULT.FAIL_ERROR_CONNECTION;
				}
			}
		}
	}
	
	/// <summary>
	/// 通信が成功したとき
	/// </summary>
	private void SuccessWWW()
	{
		// Replaces the previous response headers with those of this response.
		mResHeaders = mWww.responseHeaders;
		if( this.isUseCookie == true )
		{
			/**************************************************
			 * クッキーデータ取得
			 ***************************************************/
			foreach( KeyValuePair<string, string> kvp in mResHeaders ) 
			{
				// 小文字に変換しないとだめ
				if( kvp.Key.ToLower().Equals( "set-cookie" ) )
				{
					// パスはいらねー。GOTしてない時に見に行っちゃったりして面倒くさいことになるので
					string cookie_str = string.Empty;
					string delim = string.Empty;
					// Each part separated by "; " is kept unless it starts exactly with "path=";
					// for example "sid=abc; path=/; HttpOnly" becomes "sid=abc; HttpOnly".
					string[] cookies = kvp.Value.Split(new string[]{"; "}, System.StringSplitOptions.None);
					foreach( string cookie in cookies )
					{
						if( cookie.StartsWith( "path=", System.StringComparison.Ordinal ) ) continue;
						cookie_str += delim + cookie;
						delim = "; ";
					}
					
					// A header holding only a path part clears the stored cookie instead of
					// keeping the old one.
					if( cookie_str.Length > 0 )
					{
						mCookie = cookie_str;
					}
					else
					{
						mCookie = null;
					}
				}
			}
		}
		
		//エクセプションチェック
		if( mResHeaders.ContainsKey( "X-EXH-STATUS" ) )
		{
			// When this header is present, the body is kept raw and is not decoded.
			mRecieveData = mWww.bytes;
			mErrorMessage = "ExceptionError:"+mErrorMessage;
			mStatus = CONNECT_RESULT.FAIL_ERROR_EXCEPTION;
		}
		else
		{
			mRecieveData = mWww.bytes;
			// Decode returns null only when decryption failed or the received bytes were null.
			byte[] data = Decode( mRecieveData );
			
			// デコード失敗
			if( data == null )
			{
				mErrorMessage = "DecodeError:"+mErrorMessage;
				mStatus = CONNECT_RESULT.FAIL_ERROR_JSON_DECODE;
			}
			else
			{
				// This is the only path that sets SUCCESS.
				mResData = System.Text.Encoding.UTF8.GetString( data );
				mStatus = CONNECT_RESULT.SUCCESS;
				
			}
		}
	}
	
	/// <summary>
	/// http通信のタイムアウトチェック
	/// </summary>
	///
	/// <param name="www"> WWWオブジェクト </param>
	/// <param name="timeout"> タイムアウト秒数 </param>
	private IEnumerator CheckTimeOut( WWW www , float timeout )
	{
		// Time.time is scaled game time, so with a timeScale of 0 the timeout never elapses.
		float reqTime = Time.time;
		
		// 成功もしくは失敗するまで回る
		while( !www.isDone )
		{
			if( Time.time - reqTime < timeout )
			{
				yield return null;
			}
			else
			{
				// タイムアウト処理
				mIsTimeout = true;
				// Breaking out leaves the request running; ConnectInternal reads mIsTimeout next.
				break;
			}
		}
		
		// One extra frame passes before ConnectInternal continues.
		yield return null;
	}
}
