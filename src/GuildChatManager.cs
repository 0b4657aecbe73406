/*
 * Keeps a guild's chat, multi-quest and activity logs from the chat server, shows them in a chat
 * window that is created on demand, and sends server requests strictly one at a time. Callers
 * queue commands through the static Request, which gives each one an increasing id. Every frame
 * Update runs UpdateConnect, which sends the next queued command only when none is in flight and
 * then polls the Client until it reports a result. ResultProcess decodes that result, and IsDone
 * lets callers poll by id. Read results reach UpdateChatData, which trims the logs, lights badges
 * and forwards new entries to the window when it exists. Awake must run before any static member
 * is used, and Initialize must run before Request or Update.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using LitJson;

/// <summary>
/// ギルドチャットマネージャー
/// </summary>
public class GuildChatManager : ProjectBehaviour
{
  /// <summary>
  /// Per-queue cap: once a queue holds this many entries, AddLog drops the oldest entry for each
  /// new one.
  /// </summary>
  public const int LOG_MAX = 50;
  /// <summary>
  /// Chunk size in characters that GetLogString uses to split long request and response JSON.
  /// </summary>
  const int DBG_LOG_LENGTH_MAX = 15000;

  /// <summary>
  /// Oldest entry at the head; the logs are kept while no window exists so that
  /// InitializeGUIInternal can replay them into a new window.
  /// </summary>
  Queue<GuildChatData.LogChat> chatLog;
  Queue<GuildChatData.LogMulti> multiLog;
  Queue<GuildChatData.LogActivity> activityLog;
  int guildId = 0;
  /// <summary>
  /// Sent back by ReqUpdate; zero means no data yet, which makes the next batch an initial load
  /// (AddLog's inInit) and keeps the badges off.
  /// </summary>
  long lastChatLogId = 0;
  long lastMultiLogId = 0;
  long lastActivityLogId = 0;

  GuildChatGUIManager guildChatGui = null;
  /// <summary>
  /// True while the window coroutine runs; it blocks a second InitializeGUI and makes
  /// DestroyGUIInternal wait.
  /// </summary>
  bool initializingGui = false;

  /// <summary>
  /// Pending badge flags, held only while there is no window to receive them.
  /// </summary>
  bool isNewBadgeChat = false;
  bool isNewBadgeMulti = false;
  bool isNewBadgeActivity = false;
  /// <summary>
  /// Tab the window opens on; DestroyGUIInternal saves the current tab here.
  /// </summary>
  int guiTabPos = 1;

  //==================================//
  //    シングルトン
  //==================================//
  static GuildChatManager inst = null;

  void Awake()
  {
    inst = this;
  }

  public static GuildChatManager GetInstance ()
  {
    return inst;
  }

  /// <summary>
  /// Clears the logs and ids, then creates and configures a Client component and the command queue;
  /// isInit is set last so Update only starts once all of this exists.
  /// </summary>
  public override void Initialize()
  {
    chatLog = new Queue<GuildChatData.LogChat>();
    multiLog = new Queue<GuildChatData.LogMulti>();
    activityLog = new Queue<GuildChatData.LogActivity>();

    guildId = 0;
    lastChatLogId = 0;
    lastMultiLogId = 0;
    lastActivityLogId = 0;
    guiTabPos = 1;

    //--- Clientコンポーネント用 ---
    client = base.gameObject.AddComponent<Client>();
    client.Initialize();
    client.SetUserAgent("SRB");
    client.SetIsUseAES(true);
    client.SetIsUseZIP(true);
    client.isUseCookie = true;

    //今回のシーン遷移で送信をキャンセルするフラグ
    DisableConnect = false;

    loginId = 0;

    cmdQueue = new Queue<AbstractCmd>();
    reqId = 0;
    finReqIdList = new HashSet<int>();
    // Reads ChatServerBase from AuthenticManager, so that value must be ready before Initialize
    // runs.
    client.SetUrl(AuthenticManager.GetInstance().ChatServerBase);

    isInit = true;
  }

  void Update ()
  {
    if ( ! isInit)
    {
      return;
    }

    UpdateConnect();

    if (guildChatGui != null)
      guildChatGui.ProjectUpdate(TimeManager.DeltaTime);
  }

  /// <summary>
  /// Zeroing the ids makes the next ReqUpdate send zeros, and the batch that follows counts as an
  /// initial load with no badges.
  /// </summary>
  public void ResetLog ()
  {
    chatLog.Clear();
    multiLog.Clear();
    activityLog.Clear();
    guildId = 0;
    lastChatLogId = 0;
    lastMultiLogId = 0;
    lastActivityLogId = 0;
  }

  // ログ
  void AddLog<T> (Queue<T> inQueue, List<T> inLog, Func<T, bool, bool, bool> inCallback, bool inInit)
  {
    foreach (var wkLog in inLog)
    {
      var wkDelOld = false;
      if (inQueue.Count >= LOG_MAX)
      {
        inQueue.Dequeue();
        wkDelOld = true;
      }

      inQueue.Enqueue(wkLog);

      inCallback(wkLog, wkDelOld, inInit);
    }
  }

  /// <summary>
  /// Compares the server's last ids with the stored ones before overwriting them. Example: stored
  /// chat id 10 and server id 12 lights the chat badge; a stored id of 0 never does.
  /// </summary>
  void UpdateChatData (GuildChatData inData)
  {
    // ギルドが変わっていたらログをリセット
    if (guildId != inData.guildId)
    {
      ResetLog();
      guildId = inData.guildId;
    }

    AddLog(chatLog,     inData.logChatList,     GUIAddChat,     (lastChatLogId == 0));
    AddLog(multiLog,    inData.logMultiList,    GUIAddMulti,    (lastMultiLogId == 0));
    AddLog(activityLog, inData.logActivityList, GUIAddActivity, (lastActivityLogId == 0));

    // ギルドバッジを光らせるか判定
    if (lastChatLogId != 0 && lastChatLogId != inData.lastChatLogId) isNewBadgeChat = true;
    if (lastMultiLogId != 0 && lastMultiLogId != inData.lastMultiLogId) isNewBadgeMulti = true;
    if (lastActivityLogId != 0 && lastActivityLogId != inData.lastActivityLogId) isNewBadgeActivity = true;

    // With a window the flags go to it at once and are cleared; without one they stay set until
    // InitializeGUIInternal applies them.
    if (isNewBadgeChat || isNewBadgeMulti || isNewBadgeActivity)
    {
      if (guildChatGui != null)
      {
        if (isNewBadgeChat) guildChatGui.NewBadgeChat = isNewBadgeChat;
        if (isNewBadgeMulti) guildChatGui.NewBadgeMulti = isNewBadgeMulti;
        if (isNewBadgeActivity) guildChatGui.NewBadgeActivity = isNewBadgeActivity;

        isNewBadgeChat = isNewBadgeMulti = isNewBadgeActivity = false;
      }
    }

    lastChatLogId = inData.lastChatLogId;
    lastMultiLogId = inData.lastMultiLogId;
    lastActivityLogId = inData.lastActivityLogId;
  }

  // 「ギルドチャット」を更新
  public void ReqUpdate ()
  {
    // The stored last ids are passed to the read command, and UpdateChatData is handed over to
    // receive its data.
    Request(new ChatReadCmd(
      UpdateChatData,
      lastChatLogId,
      lastMultiLogId,
      lastActivityLogId));
  }

  // チャット送信タイプ（テキスト）
  public void ReqSendChat (string inText, int inStampId)
  {
    Request(new ChatWriteCmd(
      (int)ChatWriteCmd.CHAT_WRITE_TYPE.CHAT, inText, inStampId, 0));
  }

  // チャット送信タイプ（複数クエスト）
  public void ReqSendMulti (int inQuestId)
  {
  }

  // ギルドチャットGUIを表示
  public void InitializeGUI (int inPrio, bool inOpen = false, bool inHideMulti = true)
  {
    // InitializeGUI returns early if a window already exists or is being built, so repeated calls
    // never create two windows.
    if (guildChatGui != null) return;
    if (initializingGui) return;
    initializingGui = true;

    GuildChatGUIManager.ReqLoad(inPrio);
    StartCoroutine(InitializeGUIInternal(inOpen, inHideMulti));
  }

  /// <summary>
  /// Waits for the GuildChat asset bundle to finish loading, builds the window, then replays every
  /// stored entry with inInit true and inDelOld false, and finally applies any pending badges.
  /// </summary>
  IEnumerator InitializeGUIInternal (bool inOpen, bool inHideMulti)
  {
    while (AssetUtil.IsLoadingAssetBundle(AssetManager.OWNER.GuildChat))
      yield return null;

    var obj = AssetUtil.InstantiateAssetBundle("GUI_GuildChatWindow", null);
    if (obj != null)
    {
      obj.transform.parent = null;
      guildChatGui = obj.AddComponent<GuildChatGUIManager>();
      // 人によってはバッググラウンドでゲームを放置しているため
      // メソッドを使わずに実装
      guildChatGui.ReqUpdateInterval = DataManager.GetAppConfig().guildChatReqInterval / 10.0f;
      guildChatGui.PostInterval = DataManager.GetAppConfig().guildChatPostInterval / 10.0f;
      guildChatGui.Initialize(inOpen, guiTabPos, inHideMulti);

      foreach (var data in chatLog)
      {
        GUIAddChat(data, false, true);
      }
      foreach (var data in multiLog)
      {
        GUIAddMulti(data, false, true);
      }
      foreach (var data in activityLog)
      {
        GUIAddActivity(data, false, true);
      }

      if (isNewBadgeChat) guildChatGui.NewBadgeChat = isNewBadgeChat;
      if (isNewBadgeMulti) guildChatGui.NewBadgeMulti = isNewBadgeMulti;
      if (isNewBadgeActivity) guildChatGui.NewBadgeActivity = isNewBadgeActivity;
    }

    // Clearing this releases a DestroyGUIInternal that is waiting on the build.
    initializingGui = false;
    isNewBadgeChat = isNewBadgeMulti = isNewBadgeActivity = false;
  }

  public void DestroyGUI ()
  {
    StartCoroutine(DestroyGUIInternal());
  }

  /// <summary>
  /// Waits for any build in progress, keeps the current tab for next time, and destroys the window;
  /// Unload runs even when there was no window.
  /// </summary>
  IEnumerator DestroyGUIInternal ()
  {
    // 作成中に呼ばれたら完成するまで待つ
    while (initializingGui)
    {
      yield return null;
    }

    if (guildChatGui != null)
    {
      guiTabPos = guildChatGui.TabPos;
      AssetUtil.DestroyAssetBundle(guildChatGui.gameObject);
      guildChatGui = null;
    }

    GuildChatGUIManager.Unload();
  }

  //　以下、GUIに渡す用
  bool GUIAddChat (GuildChatData.LogChat inLog, bool inDelOld, bool inInit)
  {
    if (guildChatGui != null)
    {
      guildChatGui.AddChat(inLog, inDelOld, inInit);
      return true;
    }

    return false;
  }

  bool GUIAddMulti (GuildChatData.LogMulti inLog, bool inDelOld, bool inInit)
  {
    if (guildChatGui != null)
    {
      guildChatGui.AddMulti(inLog, inDelOld, inInit);
      return true;
    }

    return false;
  }

  bool GUIAddActivity (GuildChatData.LogActivity inLog, bool inDelOld, bool inInit)
  {
    if (guildChatGui != null)
    {
      guildChatGui.AddActivity(inLog, inDelOld, inInit);
      return true;
    }

    return false;
  }

  // GUIのRoot（表示非表示を制御する親）のアクティブを切り替える
  public void SetGUIDisp (bool inDisp)
  {
    if (guildChatGui != null)
      guildChatGui.RootOpen(inDisp);
  }
  // GUIの表示非表示を切り替える
  public void ToggleGUIDisp ()
  {
    if (guildChatGui != null)
      guildChatGui.ToggleRootOpen();
  }

  /// <summary>
  /// Random.Range with integer bounds excludes the upper bound, so the index runs from 0 to
  /// Count-1. The post time and the text are joined with a full-width space.
  /// </summary>
  public string GetRandomActivity ()
  {
    if (activityLog.Count <= 0) return string.Empty;

    var wkLogArray = activityLog.ToArray();
    var wkRandomIndex = UnityEngine.Random.Range(0, activityLog.Count);
    var wkResult = GuildChatGUITime.GetPostTimeString(wkLogArray[wkRandomIndex].postTime) + "　";
    wkResult += wkLogArray[wkRandomIndex].text;
    return wkResult;
  }

  public bool IsWindowOpen ()
  {
    if (guildChatGui != null)
      return guildChatGui.IsWindowOpen;

    return false;
  }

  //==================================================//
  //    通信処理
  //==================================================//
  // 通信状態
  NETWORK_STATUS stat = NETWORK_STATUS.NONE;

  Client client = null;

  // リクエストのキューに積まれたコマンド
  AbstractCmd cmd = null;
  /// <summary>
  /// The command in flight; null means the send slot is free.
  /// </summary>
  Queue<AbstractCmd> cmdQueue;

  // リクエストID
  int reqId = 0;
  /// <summary>
  /// Ids of commands that have finished or been cancelled; IsDone looks them up.
  /// </summary>
  HashSet<int> finReqIdList;

  public static NETWORK_STATUS Stat { get { return inst.stat; } }

  // 選択されているクエスト
  public GuildChatGUIManager.SelectedQuest SelectedMultiQuest
  {
    get
    {
      if (guildChatGui != null)
        return guildChatGui.SelectedMultiQuest;
      return null;
    }
  }

  //通信を飛ばすとエラー再送出来ないことを防ぐため
  bool DisableConnect = false;

  public bool isInit;

  /// <summary>
  /// A command is sent before the switch, so a request dispatched this frame is polled in the same
  /// frame. A failure sets ERROR, and on the next frame the in-flight command and every queued
  /// command are marked done. Example: if request 4 fails while 5 and 6 wait, IsDone becomes true
  /// for 4, 5 and 6, and neither 5 nor 6 is sent.
  /// </summary>
  private void UpdateConnect()
  {
    //====================================
    // 実行
    //====================================
    if (0 < cmdQueue.Count && cmd == null && !inst.DisableConnect)
    {
      cmd = cmdQueue.Dequeue();
      inst.RequestInternal(cmd.GetRequestData());
    }

    switch(stat)
    {
    // 通信していない
    case NETWORK_STATUS.NONE:
      break;

    // 接続処理中
    case NETWORK_STATUS.CONNECTING:
      // A status of NONE means the Client is still waiting; check again next frame.
      if (client.Status == CONNECT_RESULT.NONE)
        break;

      if (ResultProcess(cmd, client))
        FinishOneCmd();
      else
      {
        stat = NETWORK_STATUS.ERROR;
      }
      break;

    // エラー
    case NETWORK_STATUS.ERROR:
      stat = NETWORK_STATUS.NONE;

      //イベント終了漏れ対策。
      DisideSceneAction();
      break;

    // エラー後の待機
    case NETWORK_STATUS.ERROR_WAIT:
      break;
    }
  }

  //通信エラー等があった場合の例外処理をまとめる。
  private void DisideSceneAction()
  {
    FinishOneCmd();
    FinishStackCmdForce();
  }

  // 汎用レスポンス処理
  public bool ResultProcess(
    AbstractCmd cmd, Client cl)
  {
    bool ret = false;

    switch(cl.Status)
    {
    // 成功
    case CONNECT_RESULT.SUCCESS:
      //--- レスポンスデータの取得 ---
      var wkResData = cl.GetResData();
      var wkResObj  = JsonMapper.ToObject<ResponseData>(wkResData);
      if (wkResObj.rst != null)
      {
        cmd.result = CONNECT_RESULT.FAIL_ERROR_DEFINE;
        ret = false;
      }

      else
      {
        cmd.result = CONNECT_RESULT.SUCCESS;

        // データの解析に渡す処理。
        cmd.ProcessData(wkResData);

        // 関数の呼び出し
        ret = true;
      }

      //--- レスポンスデータのログ出力 ---
      GetLogString(wkResData, cmd.IsDispLogByResponse());

      break;

    // タイムアウト
    case CONNECT_RESULT.FAIL_TIMEOUT:
      ret = false;
      cmd.result = CONNECT_RESULT.FAIL_TIMEOUT;
      break;

    // 例外エラー発生
    case CONNECT_RESULT.FAIL_ERROR_EXCEPTION:
      ret = false;
      cmd.result = CONNECT_RESULT.FAIL_ERROR_EXCEPTION;
      break;

    // JSONのデコードでエラー
    case CONNECT_RESULT.FAIL_ERROR_JSON_DECODE:
      ret = false;
      cmd.result = CONNECT_RESULT.FAIL_ERROR_JSON_DECODE;
      break;

    // 接続でエラー
    case CONNECT_RESULT.FAIL_ERROR_CONNECTION:
      ret = false;
      cmd.result = CONNECT_RESULT.FAIL_ERROR_CONNECTION;
      break;
    }

    return ret;
  }

  // リクエストを積みます。
  public static int Request(AbstractCmd cmd)
  {
    cmd.reqId = ++inst.reqId;
    inst.cmdQueue.Enqueue(cmd);

    cmd.GetRequestData().requestId = cmd.reqId;
    return cmd.reqId;
  }

  // 指定したリクエストは通信完了しているか
  public static bool IsDone(int reqId)
  {
    return inst.finReqIdList.Contains(reqId);
  }

  // リクエスト
  long loginId = 0;

  /// <summary>
  /// Fills the uuid, an empty device serial and the login id, serializes the request to JSON,
  /// starts the connection and moves to CONNECTING. The JSON is logged only in debug builds.
  /// </summary>
  void RequestInternal(RequestData req)
  {
    //--- デバイスシリアル、UUIDをセット ---
    req.deviceSerial = string.Empty;
    req.uuid = NetworkManager.GetInstance().uuid;

    req.lid = this.loginId;

    //--- リクエストデータのJSON化 ---
    var reqData = JsonMapper.ToJson(req);

    //--- セットして送信 ---
    client.SetReqData(reqData);
    client.Connect();
    stat = NETWORK_STATUS.CONNECTING;

    //--- リクエストデータのログ出力 ---
    GetLogString(reqData, UnityEngine.Debug.isDebugBuild);
  }

  void RetryRequest(bool force)
  {
    client.Retry(force);
    stat = NETWORK_STATUS.CONNECTING;
  }

  /// <summary>
  /// Requires a non-null cmd. Resetting the Client and cmd frees the slot for the next queued
  /// command.
  /// </summary>
  void FinishOneCmd()
  {
    stat = NETWORK_STATUS.NONE;
    finReqIdList.Add(cmd.reqId);
    client.Clear();
    cmd = null;
  }

  void FinishStackCmdForce()
  {
    if (cmd != null)
    {
      finReqIdList.Add(cmd.reqId);
    }

    foreach (var cmdTemp in cmdQueue)
      finReqIdList.Add(cmdTemp.reqId);
    cmdQueue.Clear();
  }

  /// <summary>
  /// Ceiling division gives the chunk count: 32000 characters gives div 2 and mod 2000, so three
  /// chunks of 15000, 15000 and 2000. An empty string gives no chunks. Only the first chunk printed
  /// carries the prefix.
  /// </summary>
  List<string> GetLogString(string str, bool disp)
  {
    List<string> strList = new List<string>();
    int div = str.Length / DBG_LOG_LENGTH_MAX;
    int mod = str.Length % DBG_LOG_LENGTH_MAX;
    int num = 0;
    if (mod == 0)
    {
      num = div;
    }
    else
    {
      num = div + 1;
    }

    for (int i=0; i<num; ++i)
    {
      int index = i * DBG_LOG_LENGTH_MAX;
      int lenge = DBG_LOG_LENGTH_MAX;

      if (index + lenge > str.Length)
      {
        lenge = str.Length - index;
      }

      string addStr = str.Substring(index, lenge);
      strList.Add(addStr);
    }

    if (disp)
    {
      for (int i=0; i<strList.Count; ++i)
      {
        string temp = strList[i];
        if (i == 0)
        {
          UnityEngine.Debug.Log("[req] " + temp);
        }
        else
        {
          UnityEngine.Debug.Log(temp);
        }
      }
    }

    return strList;
  }
}
