/*
 * Runs one of several PvP quest operations chosen by Request.cmdType and returns the whole mapped
 * reply to one callback. The caller builds the Request and the command only carries it;
 * ProcessData converts the JSON into Response with LitJson before calling back. The file also
 * defines the data shapes nested in the reply: season info with its ranking lists, per-user
 * ranking rows and the top-screen display values.
 */
using UnityEngine;
using System.Collections.Generic;

public class QuestPvpCmd : AbstractCmd {
	public delegate void CbResult(Response respons);

	/// <summary>cmdType values; BASE and SIM_PVP are added together, and their sum is ALL.</summary>
	public enum RequestType {
		NONE = 0,
		BASE = 1,
		SIM_PVP = 2,
		ALL = BASE + SIM_PVP,
		/// <summary>
		/// ENEMY_INFO takes the next value after ALL, which is 4, and RECOVERY_STAMINA is 5, so
		/// neither collides with BASE, SIM_PVP or their sum.
		/// </summary>
		ENEMY_INFO,
		RECOVERY_STAMINA,
	}

	public class Request : RequestData {
		public int cmdType;
		public string targetEnemyFriendId;
		public int rankingBatchCount;

		public Request() {
			cmd = "quest_pvp_cmd";
		}
	}

	public class Response : ResponseData {
		public int cmdType;
		public List<ProtocolQuestPvpEnemyInfo> enemyDataList;
		public ProtocolQuestPvpSeasonInfo seasonInfo;
		public List<ProtocolPvpRankingUserInfo> simulationListByFriend;
		public List<ProtocolPvpRankingUserInfo> simulationListByGuild;
		public List<ProtocolItemData> changeUserItemDataList;
		public ProtocolQuestPvpTopInfo topInfo;
	}

	private Request request;
	private CbResult cbResult;

	public QuestPvpCmd(Request req, CbResult cb) {
		request = req;
		cbResult = cb;
	}

	public override RequestData GetRequestData() {
		return request;
	}

	public override void ProcessData(string str) {
		Response res = LitJson.JsonMapper.ToObject<Response>(str);
		// The reply is passed on as it is, including its cmdType, so a single callback can branch
		// on which operation answered.
		cbResult(res);
	}

	public override bool IsDispLogByResponse() {
		return true;
	}

}

//PVPトップに必要なデータを格納
public class ProtocolQuestPvpTopInfo {
	public int dispNs;
	public int dispArf;
	public int dispPsrg;

	public int artRank;

	public int psrgConfId;
	public int psrgRank;
	public int psrgOrder;
	public int sendFirstRank;
}
public class ProtocolQuestPvpSeasonInfo {
	public int seasonId;	//シーズンID
	public int configId; //コンフィグID
	public long startTime;  //開始時間
	public long endTime;    //終了時間

	public long score;      //スコア
	public int winCount;    //勝利数
	public int loseCount;    //敗北数
	public int connetWinCount; //連勝数
	public int rankingRatio;
	public int staminaNum;  //スタミナの数
	public long staminaUpdateTime;
	public ProtocolPvpRankingInfo rankingInfo;
}
public class ProtocolPvpRankingInfo {
	public int batchCount;

	public List<ProtocolPvpRankingUserInfo> rankingListByAll;    //全員の順位
	public List<ProtocolPvpRankingUserInfo> rankingListByFriend; //フレンドの順位
	public List<ProtocolPvpRankingUserInfo> rankingListByGuild;  //ギルドの順位
}

public class ProtocolPvpRankingUserInfo {
	public ProtocolRankingUserBaseInfo baseData;
	public string fid;
	public long score;
	public long m;
	public string gn;
}
