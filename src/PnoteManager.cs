/*
 * Holds the app id, secret key and sender id for play notes, hands them to AppPreference in
 * Initialize, and registers a user GUID and an optional Noah ID with PnoteHandler through regist.
 * Awake sets the static instance and valid, so neither method does anything before Awake has run.
 */
using UnityEngine;

// プレイノート動作確認用Class

public class PnoteManager : ProjectBehaviour
{
	private static PnoteManager inst;
	private static bool valid;

	// ゲーム情報

	private static string appID = "YOUR_PNOTE_APP_ID";
	private static string secretKey = "YOUR_PNOTE_SECRET_KEY";
	private static string senderId = "YOUR_PUSH_SENDER_ID";
	private static string accountId = string.Empty;
	
	/// <summary>
	/// These read-only properties expose the static fields for Initialize.
	/// </summary>
	public string APP_ID { get { return appID; } }
	public string SECRET_KEY { get { return secretKey; } }
	public string SENDER_ID { get { return senderId; } }
	public string ACCOUNT_ID { get { return accountId; } }

    private void Awake()
    {
        inst = this;
		valid = true;
    }

    public static PnoteManager GetInstance()
    {
        return inst;
    }

	/**
	 * @brief プレイノート設定の初期化
	 *
	 * @return none
	 */
	public override void Initialize()
	{
		if (!valid)
		{
			return;
		}
		AppPreference.DebugLogDefinition_setDebug(false);
		AppPreference.PnoteDefinition_setAappid(APP_ID);
		AppPreference.PnoteDefinition_setSecretkey(SECRET_KEY);
		AppPreference.PnoteDefinition_setSenderid(SENDER_ID);
	}
	public static void regist(string uid, string noahId)
	{
		if ( !valid )
		{
			return;
		}

		PnoteHandler.InitGUID(uid);
		// With a null noahId only the GUID is registered.
		if ( noahId != null )
		{
			PnoteHandler.InitNoahID(noahId);
		}
	}
}
