/*
 * Wraps a native matching library through P/Invoke and exposes static calls that carry a match
 * from login through search, agreement, loading and data exchange. Login only records the user id
 * and sets a step counter. Update then requests the server list from AuthenticManager, picks a
 * server, calls the native login, and pumps the native library every frame. Status queries compare
 * the native status code with NvsStatus. Start initializes the native side before any other call,
 * OnDisable aborts, and OnDestroy tears the native side down.
 */
using UnityEngine;
using System;
using System.Runtime.InteropServices;
using System.Text;

public class MatchingManager : ProjectBehaviour
{
    /// <summary>
    /// Game class value passed to every native login call.
    /// </summary>
    private static readonly short GAME_CLASS = 13300;

    /// <summary>
    /// Values are compared with the int returned by _nvsGetStatus, so member order fixes the
    /// numbers 0 to 6, and reordering changes every status check.
    /// </summary>
    private enum NvsStatus
    {
        ST_READY = 0,         //< マッチング開始できる状態
        ST_WAITING,           //< クイックマッチング中
        ST_JOINING,           //< マッチングサーバーに接続済み
        ST_MATCHING,          //< マッチング開始直前状態（この間に抜けると抜けた人の負け扱い）
        ST_PLAYING,           //< マッチング成立
        ST_DISCONNECTED,      //< マッチングサーバー切断（意図せず切断）
        ST_FATAL,             //< 致命的なエラーでシーケンスを継続できない状態
    };
    private GUIStyle style;
    private int msgDisp = 0;
    /// <summary>
    /// Login sequence state shared by all instances: 0 is idle, 1 means a login was requested, 2
    /// means waiting for the server list.
    /// </summary>
    private static uint step = 0;
    private static uint uid = 0;
    /// <summary>
    /// Last password given to SetMatchParam. When it is non-negative it chooses the server instead
    /// of the uid. It starts at 0 and Start does not reset it.
    /// </summary>
    private static int pw = 0;
    private static string mtch_server = string.Empty;
    private static ushort mtch_port = 0;
    public override void Initialize ()
    {
    }
    
    [DllImport("nvs_dll")]
    private static extern void _nvsInit();
    [DllImport("nvs_dll")]
    private static extern void _nvsDest();
    [DllImport("nvs_dll")]
    private static extern bool _nvsIsInit();
    [DllImport("nvs_dll")]
    private static extern void _nvsUpdate();
    [DllImport("nvs_dll")]
    private static extern void _nvsLogin(uint uid, byte[] server, ushort port, short gameclass); 
    [DllImport("nvs_dll")]
    private static extern void _nvsSetMatchParam(short mode, int quest, int usermax,
                                           [MarshalAs(UnmanagedType.LPArray, ArraySubType=UnmanagedType.I2, SizeConst=0)] 
                                           short[] combi, 
                                           short job, 
                                           [MarshalAs(UnmanagedType.LPArray, ArraySubType=UnmanagedType.I4, SizeConst=0)] 
                                           int[] power, 
                                           int filpower, int password); 
    [DllImport("nvs_dll")]
    private static extern void _nvsCancelFilter();
    [DllImport("nvs_dll")]
    private static extern void _nvsSetSelInfo(int deck);
    [DllImport("nvs_dll")]
    private static extern int _nvsGetSelInfo([MarshalAs(UnmanagedType.LPArray, ArraySubType=UnmanagedType.I4, SizeConst=2)] int[] deck, 
                                             [MarshalAs(UnmanagedType.LPArray, ArraySubType=UnmanagedType.I2, SizeConst=2)] short[] live);
    [DllImport("nvs_dll")]
    private static extern void _nvsAgree();
    [DllImport("nvs_dll")]
    private static extern bool _nvsIsDetectedMatch();
    [DllImport("nvs_dll")]
    private static extern void _nvsDecide();
    [DllImport("nvs_dll")]
    private static extern void _nvsSetLoadFinish();
    [DllImport("nvs_dll")]
    private static extern bool _nvsIsDetectedLoad();
    [DllImport("nvs_dll")]
    private static extern void _nvsSendData(byte[] data, int size, bool reliable);
    [DllImport("nvs_dll")]
    private static extern int _nvsRecvData(int i, byte[] data, int size);
    [DllImport("nvs_dll")]
    private static extern void _nvsLogout();
    [DllImport("nvs_dll")]
    private static extern void _nvsAbort(byte[] msg);
    /// <summary>
    /// The status and error getters are called with a null buffer here and only their return value
    /// is used.
    /// </summary>
    [DllImport("nvs_dll")]
    private static extern int _nvsGetStatus(byte[] msg);
    [DllImport("nvs_dll")]
    private static extern int _nvsGetStep(byte[] msg);
    [DllImport("nvs_dll")]
    private static extern int _nvsGetError(byte[] msg);
    [DllImport("nvs_dll")]
    private static extern int _nvsGetErrWhat(byte[] msg);
    [DllImport("nvs_dll")]
    private static extern int _nvsGetErrStep(byte[] msg);
    [DllImport("nvs_dll")]
    private static extern uint _nvsGetMySpid();
    [DllImport("nvs_dll")]
    private static extern int _nvsGetMyIdx();
    [DllImport("nvs_dll")]
    private static extern short _nvsGetMyJob();
    [DllImport("nvs_dll")]
    private static extern void _nvsGetServerIp(byte[] msg);
    [DllImport("nvs_dll")]
    private static extern void _nvsGetClientIp(byte[] msg);
    [DllImport("nvs_dll")]
    private static extern void _nvsGetDistIp(byte[] msg);
    [DllImport("nvs_dll")]
    private static extern void _nvsGetDistName(byte[] msg);
    [DllImport("nvs_dll")]
    private static extern ushort _nvsGetDistPort();
    [DllImport("nvs_dll")]
    private static extern int _nvsGetCtr(int i);
    [DllImport("nvs_dll")]
    private static extern int _nvsGetMsg(byte[] msg);
    [DllImport("nvs_dll")]
    private static extern uint _nvsGetPingResponse();
    [DllImport("nvs_dll")]
    private static extern ulong _nvsGetRandomSeed();

    public void Start()
    {
        style = new GUIStyle();
        // Font size follows screen width, for example 1920 / 60 = 32.
        style.fontSize = Screen.width / 60;
        GUIStyleState state = new GUIStyleState();
        state.textColor = new Color( 1.0f, 1.0f, 1.0f );
        style.normal = state;
        msgDisp = 0;
        step = 0;
        uid = 0;
        mtch_server = string.Empty;
        mtch_port = 0;
        _nvsInit();
    }

    /// <summary>
    /// The setter only arms the sequence in Update. The getter returns step, not uid, so IsLogin is
    /// true only while steps 1 and 2 are pending and turns false once the native login is issued.
    /// </summary>
    static private uint login {
        set {
            uid = value;
            step = 1;
        }
        get {
            return(step);
        }
    }
    public void Update()
    {
        // Step 1 clears the previous server choice and asks for the matching configuration, then
        // waits in step 2.
        if (step == 1) {
            mtch_server = string.Empty;
            mtch_port = 0;
            AuthenticManager.GetInstance().RequestMatchingConfig();
            ++step;
        }
        else if (step == 2) {
            if (AuthenticManager.GetInstance().IsFinishMatchingConfig()) {
                var vs_dat = AuthenticManager.GetInstance().VsServerBase;
                // With an empty server list no native login is made, yet step still returns to 0,
                // so the sequence ends without a login.
                if (vs_dat.Count > 0) {
                    // Default choice is uid modulo server count, for example uid 10 with 3 servers
                    // gives index 1. A password of 7 would also give 1, and the default pw of 0
                    // always gives index 0.
                    var w_idx = (int)(uid % (uint)vs_dat.Count);
                    if (pw >= 0) {
                        w_idx = pw % vs_dat.Count;
                    }
                    mtch_server = vs_dat[w_idx].url;
                    // The configured port is narrowed to ushort for the native call.
                    mtch_port = (ushort)vs_dat[w_idx].port;

                    byte[] server = System.Text.Encoding.UTF8.GetBytes(mtch_server);
                    // Adds a trailing zero byte so the native side reads a C string.
                    byte[] server0term = new byte[server.Length + 1];
                    Buffer.BlockCopy(server,0,server0term,0,server.Length);
                    server0term[server.Length] = 0x00;
                    _nvsLogin(uid, server0term, mtch_port, GAME_CLASS);
                }
                step = 0;
            }
        }
        // The native library is pumped every frame whatever the step, so its status advances only
        // while this component updates.
        _nvsUpdate();
    }

    public void OnDisable()
    {
        // Disabling the component aborts any session with a fixed reason text.
        Abort("UnityTerminate");
        return;
    }

    public void OnDestroy()
    {
        step = 0;
        // step is cleared first so a pending login cannot run against the torn-down library.
        _nvsDest();
        return;
    }

    public static bool IsInit()
    {
        return _nvsIsInit();
    }
    public static bool IsReady()
    {
        return (_nvsGetStatus(null) == (int)NvsStatus.ST_READY);
    }
    public static void Login(uint uid)
    {
        login = uid;
        return;
    }
    public static bool IsLogin()
    {
        return (login != 0);
    }
    public static bool IsSearching()
    {
        int state = _nvsGetStatus(null);
        // Both the waiting and joining states count as still searching.
        return state == (int)NvsStatus.ST_WAITING || state == (int)NvsStatus.ST_JOINING;
    }
    public static bool IsMatching()
    {
        return (_nvsGetStatus(null) == (int)NvsStatus.ST_MATCHING);
    }
    public static void SetMatchParam(short mode, int quest, int usermax, 
                                     short[] combi, short job, int[] power, 
                                     int filpower, int password)
    {
        // Stored before the native call so that the next login in Update picks its server from
        // this password.
        pw = password;
        _nvsSetMatchParam(mode, quest, usermax, combi, job, power, filpower, password);
        return;
    }
    public static void CancelFilter()
    {
        _nvsCancelFilter();
        return;
    }
    public static void SetSelInfo(int deck)
    {
        _nvsSetSelInfo(deck);
        return;
    }
    public static int GetSelInfo(int[] deck, short[] live)
    {
        return _nvsGetSelInfo(deck, live);
    }
    public static void Agree()
    {
        _nvsAgree();
        return;
    }
    public static bool IsDetectedMatch()
    {
        return _nvsIsDetectedMatch();
    }
    public static void Decide()
    {
        _nvsDecide();
        return;
    }
    /// <summary>
    /// Finished here means the native status reached ST_PLAYING, that is, the match was made.
    /// </summary>
    public static bool IsFinish()
    {
        return (_nvsGetStatus(null) == (int)NvsStatus.ST_PLAYING);
    }
    public static void SetLoadFinish()
    {
        _nvsSetLoadFinish();
        return;
    }
    public static bool IsDetectedLoad()
    {
        return _nvsIsDetectedLoad();
    }
    /// <summary>
    /// Sends unreliably unless reliable is set. size is passed as given and is not checked against
    /// data.
    /// </summary>
    public static void SendData(byte[] data, int size, bool reliable = false)
    {
        _nvsSendData(data, size, reliable);
        return;
    }
    public static int RecvData(int i, byte[] data, int size)
    {
        return _nvsRecvData(i, data, size);
    }
    public static void Logout()
    {
        // Resetting step stops any login sequence still pending in Update.
        step = 0;
        _nvsLogout();
        return;
    }
    public static void Abort(string msg)
    {
        step = 0;
        // Encoding.ASCII turns non-ASCII characters into '?', and a zero byte is appended for the
        // native side.
        byte[] msg0term = System.Text.Encoding.ASCII.GetBytes(msg);
        byte[] msg1 = new byte[msg0term.Length+1];
        Buffer.BlockCopy(msg0term, 0, msg1, 0, msg0term.Length);
        msg1[msg0term.Length] = 0x00;
        _nvsAbort(msg1);
        return;
    }
    public static int GetMyIdx()
    {
        return _nvsGetMyIdx();
    }

    public static short GetMyJob()
    {
        return _nvsGetMyJob();
    }
    public static int GetCtr(int i)
    {
        return _nvsGetCtr(i);
    }
    public static uint GetResponse()
    {
        return _nvsGetPingResponse();
    }
    /// <summary>
    /// Value comes straight from the native library.
    /// </summary>
    public static ulong GetRandomSeed()
    {
        return _nvsGetRandomSeed();
    }
}
