/*
 * Converts guild tower state and tower configuration from server protocol objects into client
 * classes. GuildTowerInfo holds per-floor progress and member lists, with pickup members sorted by
 * value, and a per-rarity value chosen by GetArc. GuildTowerConfig holds per-rarity character
 * costs, a helper discount, clear-count thresholds for facility rate lookups and cumulative floor
 * rewards. It also computes deck and character costs, never going below zero.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;


public class GuildTowerInfo {

  // ギルド塔マスデータのID
  public int guildTowerId;

  // 各階層情報リスト
  public List<FloorInfo> floorInfoList;

  // 今日誰かが着弾させたメンバーリスト
  public List<string> todayUseMemberList;

  // 残りヘルプ回数
  public int helpIconDispNum;

  public GuildTowerInfo() {
  }

  // サーバーデータから初期化
  public GuildTowerInfo(ProtocolGuildTowerInfo info) {
    guildTowerId = info.towerId;
    todayUseMemberList = info.todayUseMemberList;
    floorInfoList = new List<FloorInfo>();
    helpIconDispNum = info.helpIconDispNum;
    for (int i = 0; i < info.floorInfo.Count; i++) {
      ProtocolGuildTowerInfo.FloorInfo protocolInfo = info.floorInfo[i];
      FloorInfo floorInfo = new FloorInfo();
      floorInfo.hierarchyNum = protocolInfo.h;
      floorInfo.questId = protocolInfo.qid;
      floorInfo.myClearNum = protocolInfo.mcn;
      floorInfo.guildClearNum = protocolInfo.gcn;
      floorInfo.helpNum = protocolInfo.help;
      for (int j = 0; j < protocolInfo.amM.Count; j++) {
        floorInfo.arrivalMemberList.Add(protocolInfo.amM[j]);
      }
      for (int j = 0; j < protocolInfo.cpM.Count; j++) {
        // Pickup members are stored as friend id and value pairs, then reordered by value, largest
        // first, below.
        floorInfo.clearPickupMember.Add(new KeyValuePair<string, int>(protocolInfo.cpM[j].fid, protocolInfo.cpM[j].p));
      }
      floorInfo.arcC = protocolInfo.arcC;
      floorInfo.arcUc = protocolInfo.arcUc;
      floorInfo.arcR = protocolInfo.arcR;
      floorInfo.arcSr = protocolInfo.arcSr;
      floorInfo.arcSsr = protocolInfo.arcSsr;
      floorInfo.dt = protocolInfo.dt;
      floorInfo.gfcn = protocolInfo.gfcn;
      // OrderByDescending is a stable sort, so members with equal values keep the server's order.
      var reverceList = floorInfo.clearPickupMember.OrderByDescending(data => data.Value);
      floorInfo.clearPickupMember = reverceList.ToList();
      floorInfoList.Add(floorInfo);
    }
  }

  // 指定した階層の情報を取得する（なかったら一番上階層の情報を返す）
  public FloorInfo GetFloorInfo(int index) {
    // An index at or beyond the count returns the last floor. With 3 floors, index 5 returns
    // floorInfoList[2]. The list must not be empty, and the index must not be negative.
    FloorInfo rc = floorInfoList[floorInfoList.Count - 1];
    if (index < floorInfoList.Count)
      rc = floorInfoList[index];
    return rc;
  }

  // ギルド塔の階層情報
  public class FloorInfo {

    // 公開用の階層
    public int hierarchyNum;

    // その階層のquestAdventureId
    public int questId;

    // 本人のクリア数
    public int myClearNum;

    // ギルド施設を含まないギルド全体のクリア数
    public int guildClearNum;

    // ヘルプ数（表示数）
    public int helpNum;

    // この階層まで到達しているメンバーリスト
    public List<string> arrivalMemberList = new List<string>();

    // クリア時に上げたメンバーリスト
    public List<KeyValuePair<string, int>> clearPickupMember = new List<KeyValuePair<string, int>>();

    // 魔力値 
    public int arcC;

    // 魔力値 
    public int arcUc;

    // 魔力値 
    public int arcR;

    // 魔力値 
    public int arcSr;

    // 魔力値
    public int arcSsr;

    // 難易度以下 
    public int dt;

    // ギルド施設が含まれたギルド全体のクリア数
    public int gfcn;

    // レアリティに対する魔力値を返す
    public int GetArc(CharController.RARELITY inRare) {
      // A rarity without a case below returns 0.
      int rc = 0;
      switch (inRare) {
        case CharController.RARELITY.C:
          rc = this.arcC;
          break;

        case CharController.RARELITY.UC:
          rc = this.arcUc;
          break;

        case CharController.RARELITY.R:
          rc = this.arcR;
          break;

        case CharController.RARELITY.SR:
          rc = this.arcSr;
          break;

        case CharController.RARELITY.SSR:
          rc = this.arcSsr;
          break;
      }
      return rc;
    }
  }
}

public class GuildTowerConfig {

  // ギルド塔マスデータのID
  public int guildTowerId;

  // ヘルパーが入ってきた時のコスト減少値
  public int subCostByHelper;

  // ギルド塔のスタート時間
  public System.DateTime startTime;

  // ギルド塔の終了時間
  public System.DateTime endtTime;

  // レアリティに対するコストマスタ情報
  public Dictionary<CharController.RARELITY, int> costByRareMap = new Dictionary<CharController.RARELITY, int>();

  // クリア数に対する施設リジェネ率リスト
  public List<KeyValuePair<int, int>> facilityRatioByClearNum = new List<KeyValuePair<int, int>>();

  // ギルド塔報酬リスト（指定の階に到達したプレイヤーに与える累計報酬リスト）
  // int：到達階層
  public List<KeyValuePair<int, List<ItemData>>> rewardList = new List<KeyValuePair<int, List<ItemData>>>();

  public GuildTowerConfig() {
  }

  // サーバーデータから初期化
  public GuildTowerConfig(ProtocolGuildTowerConfig config) {
    guildTowerId = config.towerId;

    // キャラクターのコスト
    for (int i = 0; i < config.rareCost.Count; i++) {
      // Rarity comes from list position: rareCost[i] is the cost for enum value i. The server list
      // order must therefore match the enum numbering.
      costByRareMap.Add((CharController.RARELITY)i, config.rareCost[i]);
    }

    // ヘルパーの減少値
    subCostByHelper = config.subHelperCost;

    // 施設リジェネ率
    for (int i = 0; i < config.clearBonusList.Count; i++) {
      // Thresholds are kept in server order. Both lookups below give the nearest threshold only
      // when the list runs in descending clear count.
      facilityRatioByClearNum.Add(new KeyValuePair<int, int>(config.clearBonusList[i].clearNum, config.clearBonusList[i].bonusRatio));
    }

    // 報酬リスト
    for (int i = 0; i < config.rewardList.Count; i++) {
      List<ItemData> itemList = new List<ItemData>();
      var roardData = config.rewardList[i];
      for (int j = 0; j < roardData.itemId.Length; j++) {
        // itemNum[j] is the count for itemId[j], so the two arrays are read as parallel lists.
        itemList.Add(new ItemData(roardData.itemId[j], roardData.itemNum[j]));
      }
      rewardList.Add(new KeyValuePair<int, List<ItemData>>(roardData.totalHierarchy, itemList));
    }

    // 時間
    startTime = new System.DateTime(ProjectUtil.ConvertTimeToTicks(config.startTime));
    endtTime = new System.DateTime(ProjectUtil.ConvertTimeToTicks(config.endTime));
  }

  // デッキの合計コストを取得する
  public int getTowerDeckCost(UserDeck deck, UserCharaData helper) {
    int rc = 0;

    // 各キャラのコスト
    foreach (int charaId in deck.charaId) {
      UserCharaData userChara = DataManager.GetUserCharadata(charaId);
      rc += getTowerCharaCost(userChara, false);
    }

    // ヘルパー込み
    rc += this.getTowerCharaCost(helper, true);
    return rc;
  }

  // キャラのコスト取得する
  public int getTowerCharaCost(UserCharaData chara, bool isHelper) {
    int rc = 0;
    // A null character costs 0. A character whose model is not a CharBaseData gets no rarity cost,
    // so as a helper its negative result is clamped to 0.
    if (chara != null) {
      CharBaseData charModel = ItemUtil.GetItemModel(chara.charaId) as CharBaseData;
      if (charModel != null) {
        // The indexer throws if the config has no cost for this rarity.
        rc += costByRareMap[charModel.rarelity];
      }
      if (isHelper) {
        rc -= subCostByHelper;
      }
      if (rc < 0) {
        rc = 0;
      }
    }
    return rc;
  }

  // キャラのコスト取得する
  public int getTowerCharaCostByRare(CharController.RARELITY rare, bool isHelper) {
    int rc = 0;
    // Does the same as getTowerCharaCost but starts from a rarity, with no character lookup. For
    // example, cost 2 with a helper discount of 3 gives -1, clamped to 0.
    rc += costByRareMap[rare];
    if (isHelper) {
      rc -= subCostByHelper;
    }
    if (rc < 0) {
      rc = 0;
    }
    return rc;
  }

  // クリア数に対する施設リジェネ率を取得する
  public int getRacilityRatioByClearNum(int clearNum) {

    // クリア数が規定値を超えているガードラインを探してリターンする
    for (int i = 0; i < this.facilityRatioByClearNum.Count; i++) {
      if (this.facilityRatioByClearNum[i].Key <= clearNum) {
        // Returns the first threshold at or below clearNum. With thresholds (100, 500), (50, 700),
        // (0, 900) and clearNum 60, this returns 700.
        return this.facilityRatioByClearNum[i].Value;
      }
    }

    // 見つからなかった場合（クリア数が異常）は100％をリターンする
    return 1000;
  }

  // 指定のクリア数での次ラインまでの数をリターンする（最終ラインの場合は0）
  public int getFacilityNextNumByClearNum(int clearNum) {
    for (int i = facilityRatioByClearNum.Count - 1; i >= 0; i--) {
      if (this.facilityRatioByClearNum[i].Key > clearNum) {
        // Scans from the end for the first threshold above clearNum. With the thresholds 100, 50
        // and 0 and clearNum 60, it returns 100 - 60 = 40.
        return this.facilityRatioByClearNum[i].Key - clearNum;
      }
    }
    return 0;
  }

  // 階層名
  public static string getHierarchyName(int hierarchy) {
    // For example, 12 gives "12F".
    return hierarchy + "F";
  }

}
