/*
 * Sends the quest result to the server and spreads the reply across client state through five
 * callbacks. The constructor fills the request from the battle outcome and copies the static
 * QuestEndHashId, which the start commands set from their replies, so a start reply must be
 * processed before this command is built. ProcessData then updates user data, characters, items,
 * the level-up result and the tactical form, each except user data only when the reply carries it.
 * It may also forward a send id through a plugin call.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using LitJson;
public class QuestEndCmd : AbstractCmd
{
    public QuestEndRequest req;
    private QuestEndResponse res = null;

	/// <summary>
	/// Set by the caller before ProcessData; it is passed as the old level and also used as the new
	/// level when the reply has no user data.
	/// </summary>
	public int userLevel = 0;	// バトル前のユーザレベル

	private CbSetUserCharadata cbUserChara;
	private CbUserData cbUserData;
	private CbSetUserItemList cbUserItem;
    private CbSetQuestEndData cbQuestEnd;
    private CbSetUserTacticalFormData cbUserTacticalFormData;
    /// <summary>
    /// Shared across commands: written when a start reply is handled, read only when a QuestEndCmd
    /// is constructed.
    /// </summary>
    public static long QuestEndHashId = 0;
    public QuestEndCmd(QuestStatus status, int clearTime, int starNum, DataManager.QuestPlayCounter questResult, long proveScore, int provePhase,
        CbSetQuestEndData cbQuestEnd, CbUserData cbUserData, CbSetUserCharadata cbUserChara, CbSetUserItemList cbUserItem, CbSetUserTacticalFormData cbUserTacticalFormData) : base() {
        
        req = new QuestEndRequest();
        req.questStatus = (int)status;
        req.clearTime = clearTime;
        req.starNum = starNum;
        req.questResult = questResult;
        req.proveScore = proveScore;
        req.provePhase = provePhase;
        // A null counter is replaced with an empty one, so the request never holds null here.
        if (req.questResult == null)
        {
            req.questResult = new DataManager.QuestPlayCounter();
        }

		this.cbQuestEnd = cbQuestEnd;
		this.cbUserData = cbUserData;
		this.cbUserChara = cbUserChara;
		this.cbUserItem = cbUserItem;
        this.cbUserTacticalFormData = cbUserTacticalFormData;
        
        
        // BugId : xxxxx 同一バトルに対し、quest_start_requestが失敗し、quest_end_requestが通った場合、
        //             報酬を２回受け取る可能性があるため、バトル開始BTに送信したハッシュIDをquest_end_requestに
        //             送るようにします。大抵の場合、quest_start_requestが失敗し、quest_end_requestが通った場合は
        //             持ち主を自爆させますが、multi_quest_start_requestは、エラー画面表示後 ホームに戻される時間を
        //             十分確保しているので、そこが怪しいから。
        //             ちなみに、初回はサーバー側でチェックさせず、バトルしてもらいます。
		req.hashId = QuestEndHashId;
	}
    public override RequestData GetRequestData()
    {
        return req;
    }
    public override void ProcessData(String str)
    {
        res = JsonMapper.ToObject<QuestEndResponse>(str);

		// ユーザーデータ更新
		cbUserData(res.userData);

		// キャラデータ更新
		if (res.userCharaList != null)
		{
			// Each character is converted and reported separately, one callback per entry.
			foreach(var item in res.userCharaList)
			{
				cbUserChara(ProtocolUserCharaData.createUserCharaData(item));
            }
		}

		// アイテムリスト更新
		if (res.userItemList != null)
		{
			cbUserItem(res.userItemList);
		}

		// レベルアップ
        if (res.userLevelUpResult != null)
        {
			// Example: userLevel 10 and reply status level 11 give old 10 and new 11; without user
			// data both arguments are 10. The callback also receives the whole response.
			cbQuestEnd( userLevel, (res.userData == null)? userLevel : res.userData.status.userLevel ,res.userLevelUpResult, res.eventReward, res.starNum, res.userItemList, res );
        }

        if (res.userTacticalForm != null)
        {
            cbUserTacticalFormData(res.userTacticalForm);
        }

        //レプラコーンキャンペーン用ユーザーへpost
        if( res.foxSendId != 0 )
        {
            // Only foxSendId 1 and 2 select a fixed id; any other nonzero value sends with _id
            // left at 0.
            int _id = 0;
            // ★400DIAMOND
            if( res.foxSendId == 1 )
            {
                _id = 8715;
            }
            // ★DIAMOND全部使用
            else if( res.foxSendId == 2 )
            {
                _id = 8717;
            }
            // The local player's friend id identifies the user for the send.
            string _friendId = DataManager.GetUserData().friendId;
			FoxPlugin.sendLtv(_id, _friendId);
        }
	}
	public QuestEndResponse getResponseData() {
		return res;
	}
}

// ==============================================================================

public class QuestEndRequest : RequestData
{
    public int questStatus;
    public int clearTime;
    public int starNum;
    public DataManager.QuestPlayCounter questResult;
    public long proveScore;
    public int provePhase;
    // BugId : xxxxx 同一バトルに対し、quest_start_requestが失敗し、quest_end_requestが通った場合、
    //             報酬を２回受け取る可能性があるため、バトル開始BTに送信したハッシュIDをquest_end_requestに
    //             送るようにします。大抵の場合、quest_start_requestが失敗し、quest_end_requestが通った場合は
    //             持ち主を自爆させますが、multi_quest_start_requestは、エラー画面表示後 ホームに戻される時間を
    //             十分確保しているので、そこが怪しいから。
    //             ちなみに、初回はサーバー側でチェックさせず、バトルしてもらいます。
    public long hashId;

    /// <summary>
    /// The fields from here on are not set by the QuestEndCmd constructor; callers fill them
    /// through the public req field.
    /// </summary>
    public int raidAddDamage;

    public bool isWin;

    public List<int> lastHpByMine;
    public List<int> lastHpByEnemy;

    public bool isTimeup;

    public long addTotalDamage;
    public long recvTotalDamage;

    public int challengeBossHp;
    public List<int> challengeBossPartsHp;

    public QuestEndRequest()
    {
        cmd = "quest_end_request";
    }
}

// ==============================================================================

public class QuestEndResponse : ResponseData
{
    public ProtocolUserData userData;
    public List<ProtocolUserCharaData> userCharaList;
    public List<ProtocolItemData> userItemList;
    public ProtocolUserLevelUpResult userLevelUpResult;
    public QuestEndEventReward eventReward;
    public int starNum;
    public int foxSendId = 0;
    public bool gotoPresentByFirstReward;
    public int outBreakQuestId;
    public ProtocolUserTacticalForm userTacticalForm;
    
    public QuestEndResponse() : base() { }
}

// ==============================================================================

public class QuestEndEventReward
{
    public bool					getReward;			// 限定クエストクリア報酬を取得したか
    public bool					releaseStory;		// イベントストーリーを解放したか
    public int					getEventPoint;		// 取得した限定要素のポイント
    public int					getEventCoin;		// 取得した限定要素のコイン

    /// <summary>
    /// Defaults mean no reward, no story release and zero points and coins when nothing overwrites
    /// them.
    /// </summary>
    public QuestEndEventReward()
    {
    	getReward = false;
    	releaseStory = false;
    	getEventCoin = 0;
    	getEventPoint = 0;
    }
}
