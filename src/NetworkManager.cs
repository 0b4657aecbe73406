/*
 * Sends the game's server requests one at a time: static Request queues a command and returns an
 * increasing id, Update dequeues the next one only when none is in flight, and UpdateConnect polls
 * the client until it reports a result. A successful response goes to the command, and its id
 * joins the finished set that IsDone checks. A failure moves to ERROR, which shows a server window
 * or retries, and then to ERROR_CONFIRM, where the pressed button decides between retry, skip,
 * scene change or an external page.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class NetworkManager : ProjectBehaviour
{
    public enum Platform
    {
        Unity,
        iOS,
        Android
    }

    private const string STR_UUID = "uuid";
    /* 送信する最大サイズ */
	private const int MAX_LENGTH = 15000;

	// -----------------------------------------
	//!< 通信クライアント
	private Client client;
	// 送信するコマンド
	private AbstractCmd cmd;
	// 送信キュー
	private Queue<AbstractCmd> cmdQueue;
	// 送信列のインデックス
	private int reqId;
	// 送信の完了リスト
	private HashSet<int> finReqIdList;
	// 通信の状態
	private NETWORK_STATUS stat;

	public static NETWORK_STATUS Stat { get { return inst.stat; } }
	private bool DisableConnect;

	// デバイス実機シリアル
	public string deviceSerial { get; set; }
	// ユーザー識別ID
	public string uuid;
	// ログインID
	private long loginId;
	// 連携IDシリアル
	public string titleFriendId { get; set; }
	// 連携ID連動済みフラグ
	public bool dorbetorIdRegisted { get; set; }
	// 引き継ぎデータ存在
	public bool takeover { get; set; }
	// 連携ID登録画面表示フラグ
	public bool dispSGNGuideline { get { return dispSGNGuidelineTime > 0; } }
	// 連携ID登録画面表示フラグ時間
	public int dispSGNGuidelineTime { get; set; }

	// サーバーから来た更新フラグ
	private int mLastUpdateMask = 0;
	/// <summary>
	/// Every successful response's um bits are ORed into this and nothing here clears it, so
	/// callers reset it through the setter; for example, responses with 1 and then 2 leave 3.
	/// </summary>
	public int LastUpdateMask
	{
		get { return mLastUpdateMask; }
		set { mLastUpdateMask = value; }
	}

	private bool changeDayFlag = false;
	//!  日付変更チェック
	public bool CheckChangeDay()
	{
		// Clearing the flag first means one flagged response raises the dialog once, however often
		// this is polled.
		if (changeDayFlag)
		{
			changeDayFlag = false;
			// PlayerDataを破棄するので、更新フラグ無セット
			DataManager.GetInstance().updateFlagByChangeDay = true;
			// The dialog's callback requests a move to the title, and once that action is settled
			// DisideSceneActionByDay clears the update flag set above.
			SceneManager.GetInstance().SetServerWindow(true,
				new ResponseStatus(
					"日付が変わりました",
					"日付が変わりました\nタイトル画面に戻ります",
					ResponseStatus.ActionTypeMask.TITLE,
					10001),
				CbOnClickButtonByDay);
			return true;
		}
		return false;
	}

	//!  日付変更後の確認ダイアログのコールバック
	private void CbOnClickButtonByDay(ResponseStatus.ActionTypeMask actionType)
	{
		// Titleに遷移する
		SceneManager.GetInstance().RequestConnectAction(new SceneManager.ConnectActionData(SceneManager.ConnectActionData.Type.TITLE,
			DisideSceneActionByDay));
	}

	// 日付変更後の遷移決定後処理
	private void DisideSceneActionByDay()
	{
		DataManager.GetInstance().updateFlagByChangeDay = false;
	}

	// error状態からのリトライフラグ
	private ResponseStatus.ActionTypeMask mWindowResult = ResponseStatus.ActionTypeMask.INVALID;

	/// <summary>
	/// Holds the rst notice of the last response; it is reset when a command is dequeued, so a
	/// FAIL_ERROR_DEFINE window never shows a notice from an earlier command.
	/// </summary>
	private ResponseStatus mLastResponseStatus = null;

	/// <summary>
	/// Static count of connection failures since the last successful result.
	/// </summary>
	private static int sErrorCount20002 = 0;
	// ---------------------------------
	//!< インスタンス
	private static NetworkManager inst = null;

	//-------------------------------------------
	//! MonoBehavior: Awake
	private void Awake()
	{
		inst = this;
	}

	public string WebViewID
	{
		get
		{
			if (client != null)
			{
				// Joins login id and uuid, for example "0_" before either is known, and encodes
				// the bytes through the client; the Base64 text then has +, / and = swapped for _,
				// - and ., which need no escaping in a URL.
				string src = loginId.ToString() + "_" + uuid.ToString();
				byte[] srcBytes = client.Encode(System.Text.Encoding.UTF8.GetBytes(src));
				string converted = System.Convert.ToBase64String(srcBytes);
				converted = converted.Replace('+', '_');
				converted = converted.Replace('/', '-');
				converted = converted.Replace('=', '.');
				return converted;
			}
			return string.Empty;
		}
	}
	public void ClearUuid()
	{
		uuid = string.Empty;
		PlayerPrefs.SetString(STR_UUID, string.Empty);
		PlayerPrefs.Save();
	}

	//!  インスタンスを取得
	public static NetworkManager GetInstance()
	{
		// Callers of this accessor get null while offline, whereas the static Request, IsDone and
		// Stat use the instance directly.
		if (DataManager.IsStateOffLine())
		{
			return null;
		}
		return inst;
	}

	//-------------------------------------------
	/// <summary>
	/// ProjectBehavior: 初期化
	/// </summary>
	public override void Initialize()
	{
		// The client is added as a component on this object; its server URL is set separately by
		// InitializeAuth.
		client = gameObject.AddComponent<Client>();
		client.Initialize();
		client.SetUserAgent("SRB");
		client.SetIsUseAES(true);
		client.SetIsUseZIP(true);
		DisableConnect = false;
		deviceSerial = string.Empty;
		// PlayerPrefs returns an empty string for a missing key, and that empty value is what
		// makes CbAppFirstCmdResult adopt the server's uuid on first launch.
		uuid = PlayerPrefs.GetString(STR_UUID);
		loginId = 0;
		// Update reads this queue, so Initialize must have run before the first Update.
		cmdQueue = new Queue<AbstractCmd>();
		reqId = 0;
		finReqIdList = new HashSet<int>();
		dorbetorIdRegisted = false;
		takeover = false;
		dispSGNGuidelineTime = 0;
	}

	public void InitializeAuth()
	{
		client.SetUrl(GetURL());
	}
	//-------------------------------------------
	/** 
     * MosoBehaviour: Update
     */
	private void Update()
	{
		// disableではない、送信中でない、送信キューに溜まっているなら
		if (cmd == null && !inst.DisableConnect && 0 < cmdQueue.Count)
		{
			// Only one command is in flight at a time: cmd stays set until FinishOneCmd clears it,
			// and only then can the next one be dequeued.
			cmd = cmdQueue.Dequeue();
			mLastResponseStatus = null;
			inst.RequestInternal(cmd.GetRequestData());
		}
		UpdateConnect();
	}

	/**
     * 通信
     */
	private void UpdateConnect()
	{
		bool isLoadServerWindow = SceneManager.GetInstance().IsLoadServerWindow();

		switch (stat)
		{
		case NETWORK_STATUS.NONE:
			// なにやらない
			break;

		case NETWORK_STATUS.CONNECTING:
			// 通信処理
			if (client.Status == CONNECT_RESULT.NONE)
			{
				// NONE from the client means the exchange has not finished, so the state is
				// checked again next frame.
				return;
			}

			// 処理が完了した
			if (ResultProcess(cmd, client))
			{
				sErrorCount20002 = 0;
				FinishOneCmd();
			}
			else
			{
				stat = NETWORK_STATUS.ERROR;
			}
			break;

		// 通信エラー状態
		case NETWORK_STATUS.ERROR:
			{
				// When no server window can be loaded, no dialog can be shown, so every failure is
				// retried automatically.
				if (isLoadServerWindow)
				{
					bool enableError = true;
					switch (cmd.result)
					{
					case CONNECT_RESULT.FAIL_TIMEOUT:
						SceneManager.GetInstance().SetServerWindow(true,
							new ResponseStatus(
							"通信エラー",
							"通信エラーです\n通信状況をご確認ください",
							ResponseStatus.ActionTypeMask.RETRY,
							20000),
							CbOnClickButton);
						break;
					case CONNECT_RESULT.FAIL_MAINTE:
						SceneManager.GetInstance().SetServerWindow(true,
							new ResponseStatus(
							"メンテナンス中です",
							"ただ今メンテナンス中です\nタイトル画面に戻ります",
							ResponseStatus.ActionTypeMask.TITLE,
							10000),
							CbOnClickButton);
						break;
					case CONNECT_RESULT.FAIL_ERROR_DEFINE:
						SceneManager.GetInstance().SetServerWindow(true,
							mLastResponseStatus,
							CbOnClickButton);
						break;
					case CONNECT_RESULT.FAIL_ERROR_EXCEPTION:
						SceneManager.GetInstance().SetServerWindow(true,
							new ResponseStatus(
							"エラー",
							"正常にアクセスできませんでした\n通信状態をご確認ください",
							ResponseStatus.ActionTypeMask.RETRY | ResponseStatus.ActionTypeMask.TITLE,
							20003),
							CbOnClickButton);
						break;
					case CONNECT_RESULT.FAIL_ERROR_JSON_DECODE:
						SceneManager.GetInstance().SetServerWindow(true,
							new ResponseStatus(
							"エラー",
							"正常にアクセスできませんでした\n通信状態をご確認ください",
							ResponseStatus.ActionTypeMask.RETRY | ResponseStatus.ActionTypeMask.TITLE,
							20004),
							CbOnClickButton);
						break;
					case CONNECT_RESULT.FAIL_ERROR_CONNECTION:
						// Alternates silent retry and dialog: the first failure makes the count 1
						// and retries, the second makes it 2 and shows the window, and the third
						// retries again; a success resets the count.
						sErrorCount20002++;
						if (sErrorCount20002 % 2 == 0)
						{
							SceneManager.GetInstance().SetServerWindow(true,
								new ResponseStatus(
							    "エラー",
								"正常にアクセスできませんでした\n通信状態をご確認ください",
								ResponseStatus.ActionTypeMask.RETRY | ResponseStatus.ActionTypeMask.TITLE,
								20002),
								CbOnClickButton);
						}
						else
						{
							enableError = false;
							// 再接続
							RetryRequest(false);
						}
						break;
					}

					// window待ち状態に
					if (enableError)
					{
						// Switching state here opens the window once instead of every frame, and
						// INVALID marks that no button has been pressed yet.
						mWindowResult = ResponseStatus.ActionTypeMask.INVALID;
						stat = NETWORK_STATUS.ERROR_CONFIRM;
					}
				}
				else
				{
					// 再接続
					RetryRequest(false);
				}
				break;
			}

		case NETWORK_STATUS.ERROR_CONFIRM:

			// CbOnClickButton sets this value, and a value outside the handled cases leaves the
			// state waiting.
			if (mWindowResult != ResponseStatus.ActionTypeMask.INVALID)
			{
				switch (mWindowResult)
				{
				// Skips the failed command: it is recorded as finished, so IsDone returns true
				// although its result holds the failure.
				case ResponseStatus.ActionTypeMask.THROUGH:
					SceneManager.GetInstance().SetServerWindow(false, null, null);
					FinishOneCmd();
					break;

				case ResponseStatus.ActionTypeMask.REFRESH:
					// The command stays in flight until SceneManager calls DisideSceneAction,
					// which finishes it and every queued command.
					SceneManager.GetInstance().RequestConnectAction(new SceneManager.ConnectActionData(SceneManager.ConnectActionData.Type.REFRESH,
						DisideSceneAction));
					// 完了待ち状態に
					stat = NETWORK_STATUS.ERROR_WAIT;
					break;

				case ResponseStatus.ActionTypeMask.TITLE:
					SceneManager.GetInstance().RequestConnectAction(new SceneManager.ConnectActionData(SceneManager.ConnectActionData.Type.TITLE,
						DisideSceneAction));
					// 完了待ち状態に
					stat = NETWORK_STATUS.ERROR_WAIT;
					break;

				// 再試行ボタンによる通信の再開
				case ResponseStatus.ActionTypeMask.RETRY:
					SceneManager.GetInstance().SetServerWindow(false, null, null);
					RetryRequest(true);
					break;

				// The state stays ERROR_CONFIRM with the result reset, so another button press is
				// awaited; queued commands are dropped without being marked finished.
				case ResponseStatus.ActionTypeMask.STORE:
					OpenAppStore();
					mWindowResult = ResponseStatus.ActionTypeMask.INVALID;
					SceneManager.GetInstance().ReSetServerWindow();
					cmdQueue.Clear();
					break;

				case ResponseStatus.ActionTypeMask.MAINTE_WEB:
					OpenSrPortal();
					mWindowResult = ResponseStatus.ActionTypeMask.INVALID;
					SceneManager.GetInstance().ReSetServerWindow();
					cmdQueue.Clear();
					break;
				}
			}
			break;
		case NETWORK_STATUS.ERROR_WAIT:
			break;
		}   // switch
	}

	// SceneAction確定後
	private void DisideSceneAction()
	{
		// window消去
		SceneManager.GetInstance().SetServerWindow(false, null, null);
		//! 今のコマンドを完了させる
		FinishOneCmd();
		//! コマンドキューに溜まっているコマンドを完了させる
		FinishStackCmdForce();
	}

	//!  PlayStoreを開く
	private void OpenAppStore()
	{
		//!< 強制GoogleStore指定
		string szURL = "https://play.google.com/store/apps/details?id=com.dorbetor.srzero";
		Application.OpenURL(szURL);
    }

    //!< Web遷移
	private void OpenSrPortal()
	{
		CmnWindow.OpenURL("zero/");
	}
	//!  共通選択肢ウィンドウのコールバック
	private void CbOnClickButton(ResponseStatus.ActionTypeMask actionType)
	{
		// Only records the choice; UpdateConnect acts on it on its next pass through
		// ERROR_CONFIRM.
		mWindowResult = actionType;
	}

	//! 通信処理の結果判定
	public bool ResultProcess(AbstractCmd cmd, Client cl)
	{
		// Returns true only for SUCCESS without a server notice, and copies the client status into
		// cmd.result, which the ERROR state reads to choose a window.
		bool ret = false;
		switch (cl.Status)
		{
		// 通信が成功(成功の種類のみ)
		case CONNECT_RESULT.SUCCESS:
            string res = cl.GetResData();
            ResponseData data = LitJson.JsonMapper.ToObject<ResponseData>(res);

            // A response that parses but carries rst counts as a failure, and its notice becomes
            // the window content.
            if (data.rst != null)
            {
                cmd.result = CONNECT_RESULT.FAIL_ERROR_DEFINE;
                mLastResponseStatus = data.rst;
                ret = false;
            }
            else
            {
                cmd.result = CONNECT_RESULT.SUCCESS;
				// These are applied before ProcessData, so the command's handler already sees the
				// merged mask and the day-change flag.
				mLastUpdateMask |= data.um;
                changeDayFlag = (data.cdf == 1);
                cmd.ProcessData(res);
                ret = true;
            }
            GetLogString(res, cmd.IsDispLogByResponse());
			break;
		// セッションタイムアウト
		case CONNECT_RESULT.FAIL_TIMEOUT:
			ret = false;
			cmd.result = CONNECT_RESULT.FAIL_TIMEOUT;
			break;
		// メンテナンス中
		case CONNECT_RESULT.FAIL_MAINTE:
			ret = false;
			cmd.result = CONNECT_RESULT.FAIL_MAINTE;
			break;
		// 処理がおかしい
		case CONNECT_RESULT.FAIL_ERROR_EXCEPTION:
			ret = false;
			cmd.result = CONNECT_RESULT.FAIL_ERROR_EXCEPTION;
			break;
		// Jsonが変質・破損
		case CONNECT_RESULT.FAIL_ERROR_JSON_DECODE:
			ret = false;
			cmd.result = CONNECT_RESULT.FAIL_ERROR_JSON_DECODE;
			break;
		// 接続エラー
		case CONNECT_RESULT.FAIL_ERROR_CONNECTION:
			ret = false;
			cmd.result = CONNECT_RESULT.FAIL_ERROR_CONNECTION;
			break;
		}
		return ret;
	}

	/// <summary>
	/// リクエストの送信(送信者の待ちはstaticフィールドメソッドとしてある)
	/// </summary>
	/// <param name="cmd">コマンド</param>
	/// <returns>このリクエストのID</returns>
	public static int Request(AbstractCmd cmd)
	{
		// Ids start at 1 and grow by one per call, so IsDone(0) stays false, which is what
		// isFisnishAppFirstCmd reports before RequestAppFirstCmd runs.
		inst.cmdQueue.Enqueue(cmd);
		cmd.reqId = ++inst.reqId;
        cmd.GetRequestData().requestId = cmd.reqId;
		return cmd.reqId;
	}

	/// <summary>
	/// リクエストの送信が完了しているか
	/// </summary>
	/// <param name="reqId">リクエストのID</param>
	/// <returns>完了している場合はTrue</returns>
	public static bool IsDone(int reqId)
	{
		return inst.finReqIdList.Contains(reqId);
	}

	private string GetURL()
	{
		return AuthenticManager.GetInstance().ApiServerBase;
	}

	//! 通信実行
	private void RequestInternal(RequestData req)
	{
		// Identity fields are filled at send time, so a uuid or login id that arrives after
		// Request but before dequeue is still used.
		req.deviceSerial = deviceSerial;
		req.uuid = uuid;
		req.lid = loginId;
		req.tm = DateTime.Now.Ticks;
		string sendData = LitJson.JsonMapper.ToJson(req);
		client.SetReqData(sendData);
		client.Connect();

		stat = NETWORK_STATUS.CONNECTING;
		SceneManager.GetInstance().Connecting = true;
		GetLogString(sendData, true);
	}

	//! リトライリクエスト実行
	private void RetryRequest(bool force)
	{
		client.Retry(force);

		stat = NETWORK_STATUS.CONNECTING;
		SceneManager.GetInstance().Connecting = true;
	}

	//! 受信処理等が終わったので、このコマンドを完全に終了させる
	private void FinishOneCmd()
	{
		// Resetting to NONE and clearing cmd lets Update send the next queued command on the
		// following frame.
		stat = NETWORK_STATUS.NONE;
		finReqIdList.Add(cmd.reqId);
		client.Clear();
		cmd = null;
		SceneManager.GetInstance().Connecting = false;
	}

	/// <summary>
	/// 指定しているコマンドすべてを、強制的に終了させる。
	/// ---> 基本的にはこれ使わない方が良い。　通信エラー後にScene飛ぶ時に使ってる
	/// </summary>
	private void FinishStackCmdForce()
	{
		// In DisideSceneAction this runs after FinishOneCmd, when cmd is already null, so on that
		// path only the queued ids are marked finished.
		if (cmd != null)
		{
			finReqIdList.Add(cmd.reqId);
		}

		foreach (var c in cmdQueue)
		{
			finReqIdList.Add(c.reqId);
		}
		cmdQueue.Clear();
	}

	/**
	 * 初回起動時のアプリのパラメータをサーバーに送信する
	 */
	private int appFirstCmdId;
	public void RequestAppFirstCmd()
	{
		string model = SystemInfo.deviceModel;
		int platform = (int)Platform.Android;
		string sig = NativeManager.AndroidSignature();
		appFirstCmdId = Request(new AppFirstCmd(
			CbAppFirstCmdResult,
			DataManager.GetAppVersion(),
			platform,
			model,
			DataManager.GetInstance().GetDpid(),
			sig,
			SystemInfo.operatingSystem
			));
	}

	public bool isFisnishAppFirstCmd()
	{
		return NetworkManager.IsDone(appFirstCmdId);
	}

	//!  アプリ初回パラメータのデータを受け取る
	private void CbAppFirstCmdResult(AppFirstCmd.Response respons)
	{
		// プレイログに送信するロードID
		loginId = respons.loginId;
		// 連携ID連動番号
		titleFriendId = respons.friendId;
		// 連携ID連動済みフラグ
		dorbetorIdRegisted = respons.dorbetorIdRegisted;
		// 引き継ぎ対象データ存在フラグ
		takeover = respons.takeover;
		// 連携ID選択表示時間
		dispSGNGuidelineTime = respons.dispSGNGuidelineTime;

		// Only an empty uuid is replaced, so one kept in PlayerPrefs survives later AppFirst
		// responses.
		if (uuid == string.Empty)
		{
			// ユーザー識別ID
			uuid = respons.uuid;
			PlayerPrefs.SetString(STR_UUID, uuid);
		}
    }

    private List<string> GetLogString(string str, bool disp)
    {
        List<string> retStr = new List<string>();
        //長さを計算用
        int allCount = str.Length / MAX_LENGTH;
        int amaCount = str.Length % MAX_LENGTH;
        int loopCount = 0;
        if (amaCount == 0)
        {
            loopCount = allCount;
        }
        else
        {
            loopCount = allCount + 1;
        }
        //分割する
        for (int i = 0; i < loopCount; i++)
        {
            int startCount = i * MAX_LENGTH;
            int lengthCount = MAX_LENGTH;
            if (startCount + lengthCount > str.Length)
            {
                lengthCount = str.Length - startCount;
            }
            string subStr = str.Substring(startCount, lengthCount);
            retStr.Add(subStr);
        }
        if (disp)
        {
            for (int i = 0; i < retStr.Count; i++)
            {
                string s = retStr[i];
                if (i == 0)
                {
                    Debug.Log("[req] " + s);
                }
                else
                {
                    Debug.Log(s);
                }
            }
        }
        return retStr;
    }
}
