/*
 * Keeps the current and previous guild mission seasons on the client and merges each server
 * response into them. A response updates both seasons through UpdateSeason. When it holds no
 * season, or the season id has changed, UpdateSeason builds a new season from master data.
 * Otherwise it only overwrites clear counts and statuses on the objects it already has. Each
 * season groups mission entries by level and also keeps every entry in one flat list, which is
 * used to attach ranking data. If both seasons end up with the same id, the current one is
 * dropped.
 */
using UnityEngine;
using System;
using System.Collections.Generic;


public class GuildMissionManager {

  // サーバーから来たデータを保持しておく

  // 現在のシーズン
  GuildMissionSeasonData currentData;
  // 前回のシーズン
  GuildMissionSeasonData prevData;

  public GuildMissionSeasonData getCurrentSeason() {
    return currentData;
  }
  public GuildMissionSeasonData getPrevSeason() {
    return prevData;
  }

  // ギルドミッションを開く
  public void RequesOpenMissionWindow(int guildPublicId) {
    // Sends command type 1 for the given guild, routes the response to CallBackCmd, and registers
    // the request id with DataManager.
    int reqId = NetworkManager.Request(new GuildMissionCmd(
      new GuildMissionCmd.Request() {
        cmdType = 1,
        targetGuildPublicId = guildPublicId,
      }, new GuildMissionCmd.CbResult(CallBackCmd)));
    DataManager.AddUpdateId(reqId);
  }

  // クライアントが持っているシーズンにサーバーのデータを更新する
  public void CallBackCmd(GuildMissionCmd.Response res) {

    // クライアントが持っているシーズンに
    currentData = UpdateSeason(currentData, res.currentMission, res.missionRanking);
    // Both updates receive the full ranking list. UpdateSeason applies only the entries whose
    // season id matches its own season.
    prevData = UpdateSeason(prevData, res.prevMission, res.missionRanking);

    // 過去シーズンと現在シーズンに同じ物が入ってきたら、過去に合わせて現在を解除する
    if (currentData != null && prevData != null &&
        currentData.mstData.seasonId == prevData.mstData.seasonId) {
      // A season the server reports as both current and previous is kept only as the previous
      // season. currentData becomes null.
      currentData = null;
    }
  }

  // クライアントが持っているシーズンにサーバーのデータを更新する
  private GuildMissionSeasonData UpdateSeason(GuildMissionSeasonData client, ProtocolUserGuildMissionSeason server, List<ProtocolGuildMissionRanking> missionRanking) {

    // シーズンのnullを考慮して
    if (server != null) {

      // シーズンデータが無かったら新規で作る
      if (client == null || client.mstData.seasonId != server.seasonId) {

        // Building a season requires a master season row with the server's season id. If no row
        // matches, Find returns null and the assignments below dereference it.
        ProtocolMstGuildMissionSeason protocolSeason = CloneMstManager.GetInstance().cloneMstData.mGuildMissionSeason
          .getList().Find(item => item.seasonId == server.seasonId);

        // A rebuilt season replaces the old object entirely. Its statuses and ranking lists all
        // come from this response.
        client = new GuildMissionSeasonData();
        client.mstData.seasonId = protocolSeason.seasonId;
        client.mstData.startTime = new DateTime(ProjectUtil.ConvertTimeToTicks(protocolSeason.startTime));
        client.mstData.endTime = new DateTime(ProjectUtil.ConvertTimeToTicks(protocolSeason.endTime));
        client.mstData.rewardItemId = protocolSeason.completeRewardItemId;
        client.mstData.rewardItemNum = protocolSeason.completeRewardItemNum;
        client.clearStatus = (GuildMissionClearStatus)server.statusComplete.c;
        client.rewardStatus = (GuildMissionRewardStatus)server.statusComplete.r;

        // Levels are 1-based and matched by position: statusLevel[i] and the level reward arrays
        // at index i belong to level i + 1. For example, i = 0 reads the level 1 missions of the
        // season's pack.
        for (int i = 0; i < server.statusLevel.Count; i++) {
          int level = i + 1;
          List<ProtocolMstGuildMissionOne> oneMstList = CloneMstManager.GetInstance().cloneMstData.mGuildMissionOne.getList()
            .FindAll(item => item.packId == protocolSeason.guildMissionPackId && item.level == level);

          // サーバーデータはリストになっているが１００レベルが出てこない可能性を考慮して
          if (oneMstList.Count == 0) {
            // A level with no master missions is skipped. missionLevelList can therefore have
            // gaps, and a level's list index need not be level - 1.
            continue;
          }

          // Levelレベルのデータを生成
          GuildMissionLevelData levelData = new GuildMissionLevelData();
          levelData.mstData.level = level;
          levelData.mstData.rewardItemId = protocolSeason.levelRewardItemId[i];
          levelData.mstData.rewardItemNum = protocolSeason.levelRewardItemNum[i];
          levelData.clearStatus = (GuildMissionClearStatus)server.statusLevel[i].c;
          levelData.rewardStatus = (GuildMissionRewardStatus)server.statusLevel[i].r;

          // 各要素データを生成
          foreach (ProtocolMstGuildMissionOne protocolOne in oneMstList) {
            GuildMissionOneData oneData = new GuildMissionOneData();

            // マスターデータ生成
            oneData.mstData.original = protocolOne;

            // サーバーデータはリストになっているINDEX指定が無いので探す
            ProtocolUserGuildMissionOne one = server.missionList
              .Find(item => item.iid == oneData.mstData.missionIndexId);

            // クライアントが持っているシーズンにサーバーのデータを入れる
            if (one != null) {
              oneData.clearNum = one.num;
              oneData.clearStatus = (GuildMissionClearStatus)one.st.c;
              oneData.rewardStatus = (GuildMissionRewardStatus)one.st.r;
            }

            // 該当のレベルに追加
            levelData.missionList.Add(oneData);
            // 全ミッションリストにも追加
            client.allMissionList.Add(oneData);
          }

          // 優先度でソートしておく
          levelData.missionList.Sort((GuildMissionOneData a, GuildMissionOneData b) => {
            // Sorts ascending by master priority, so a lower priority value comes first.
            return a.mstData.original.priority - b.mstData.original.priority;
          });

          client.missionLevelList.Add(levelData);
        }
      }
      else {

        // クライアントが持っているシーズンにサーバーのデータを更新する


        client.clearStatus = (GuildMissionClearStatus)server.statusComplete.c;
        client.rewardStatus = (GuildMissionRewardStatus)server.statusComplete.r;

        for (int i = 0; i < server.statusLevel.Count; i++) {
          int level = i + 1;
          // In the update branch, levels missing from the held season are skipped, and no levels
          // or missions are ever added.
          GuildMissionLevelData levelData = client.missionLevelList.Find(item => item.mstData.level == level);

          if (levelData != null) {
            levelData.clearStatus = (GuildMissionClearStatus)server.statusLevel[i].c;
            levelData.rewardStatus = (GuildMissionRewardStatus)server.statusLevel[i].r;

            // Every server mission is checked against this level's list, so each one updates only
            // the level that holds its index id.
            foreach (ProtocolUserGuildMissionOne one in server.missionList) {

              // サーバーデータはリストになっているINDEX指定が無いので探す
              GuildMissionOneData oneData = levelData.missionList.Find(item => item.missionIndexId == one.iid);

              if (oneData != null) {

                oneData.clearNum = one.num;
                oneData.clearStatus = (GuildMissionClearStatus)one.st.c;
                oneData.rewardStatus = (GuildMissionRewardStatus)one.st.r;
              }
            }
          }
        }
      }
    }

    // Ranking is applied after either branch, and also when server was null but a season is
    // already held. Each matching mission gets a fresh list that replaces its earlier rankings.
    // Entries for another season, or for an unknown mission index id, are skipped.
    if (client != null) {
      foreach (ProtocolGuildMissionRanking one in missionRanking) {
        if (client.mstData.seasonId == one.seasonId) {
          GuildMissionOneData mod = client.allMissionList.Find(item => (item.missionIndexId == one.missionIndexId));
          if (mod != null) {
            mod.rankingList = new List<GuildMissionOneData.RankingData>();
            foreach (var user in one.userRanking) {
              mod.rankingList.Add(new GuildMissionOneData.RankingData(user.fid, user.s));
            }
          }
        }
      }
    }

    return client;
  }
}

// ギルドランキングデータ
public class GuildMissionSeasonData {

  // クリア状態
  public GuildMissionClearStatus clearStatus;

  // 報酬状態
  public GuildMissionRewardStatus rewardStatus;

  // ギルドミッション
  public List<GuildMissionLevelData> missionLevelList;

  // マスターデータ
  public GuildMissionSeasonMstData mstData;

  // ランキング用の全マスターリスト
  public List<GuildMissionOneData> allMissionList;

  // コンストラクタ
  public GuildMissionSeasonData() {
    // All three members are created here, so UpdateSeason can fill them without null checks.
    missionLevelList = new List<GuildMissionLevelData>();
    mstData = new GuildMissionSeasonMstData();
    allMissionList = new List<GuildMissionOneData>();
  }

}

// ギルドランキングマスターデータ（procol_mst_guild_mission_seasonで来てるやつ）
public class GuildMissionSeasonMstData {
  // ギルドランキングシーズンID
  public int seasonId;
  // 開始時刻
  public System.DateTime startTime;
  // 終了時刻
  public System.DateTime endTime;
  // 全完報酬
  public int rewardItemId;
  // 全完報酬の個数
  public int rewardItemNum;
}

// ギルドランキングデータ
public class GuildMissionLevelData {

  // クリア状態
  public GuildMissionClearStatus clearStatus;

  // 報酬状態
  public GuildMissionRewardStatus rewardStatus;

  // ミッションリスト
  public List<GuildMissionOneData> missionList;

  // マスターデータ
  public GuildMissionLevelMstData mstData;

  // コンストラクタ
  public GuildMissionLevelData() {
    missionList = new List<GuildMissionOneData>();
    mstData = new GuildMissionLevelMstData();
  }

}

// ギルドランキングマスターデータ（協力ギルドミッションレベル）
public class GuildMissionLevelMstData {
  public int level;
  public int rewardItemId;
  public int rewardItemNum;
}

// ミッションデータ
public class GuildMissionOneData {

  // クリア数
  public int clearNum;

  // クリア状態
  public GuildMissionClearStatus clearStatus;

  // 報酬状態
  public GuildMissionRewardStatus rewardStatus;

  // ランキングリスト
  public List<RankingData> rankingList;

  // マスターデータ
  public GuildMissionOneMstData mstData;

  // ランキングデータ
  public class RankingData {

    public string friendId;
    public int score;

    public RankingData(string f, int s) {
      friendId = f;
      score = s;
    }
  }

  // コンストラクタ
  public GuildMissionOneData() {
    // Only the wrapper is created. Its original row stays null until UpdateSeason assigns it, and
    // every property that reads original needs it set first.
    mstData = new GuildMissionOneMstData();
  }

  public int missionIndexId {
    get {
      // Forwards to the master wrapper, which reads indexId from the original row. This is the key
      // that matches server missions and ranking entries.
      return mstData.missionIndexId;
    }
  }

}

// ギルドランキングマスターデータ（協力ギルドミッションレベル）
public class GuildMissionOneMstData {

  public ProtocolMstGuildMissionOne original;

  // 遷移先の種類
  public enum TransferType {
    NONE = 0,
    GUILD_TOWER = 1,
    GUILD_FACILITY = 2,
    QUEST_TOP = 3,
    QUEST_SUB = 4,
    QUEST_DUNGEON = 5,
    QUEST_PROVE = 6,
    QUEST_MULTI = 7,
    QUEST_GUILD_MULTI = 8,
    GACHA = 9,
    CITY = 10,
    MIKO = 11,
  };

  public int missionIndexId {
    get { return original.indexId; }
  }

  public string title {
    get { return original.title; }

  }
  public TransferType transferType {
    get { return (TransferType)original.transferType; }
  }
  public int needNum {
    // The target count is read from the first terms value of the master row.
    get { return original.termsValue0; }

  }
  public int rewardItemId {
    get { return original.rewardItemId; }
  }
  public int rewardItemNum {
    get { return original.rewardItemNum; }
  }
}
