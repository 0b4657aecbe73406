/*
 * Builds a client-side guild summary from a server protocol record. It copies the scalar fields,
 * unpacks a bit-flag word into three booleans, and joins each facility's server level and exp with
 * that facility's static rows from the master data cache, matched by facility id. The
 * parameterless constructor leaves every field at its default and the facility map empty. The
 * protocol constructor replaces the map only when the server sent a facility list. Two static
 * helpers turn the activity policy and approval rule enums into fixed display labels, with one
 * fallback label for any other value.
 */
using System.Collections.Generic;
using UnityEngine;


public class GuildBaseData {

	// 外部参照あり --------------------------------------------------
	// 外部から参照される事のある情報なので全て一般化しています

	// ギルド公開番号
	public int publicId;

	// ギルド名
	public string guildName;
  
  // ギルド活動方針
  public GuildActivityPolicy activityPolicy;

  // 承認ルール
  public GuildApprovalRule approvalRule;

	// ギルド紹介文
	public string guildComment;

	// ギルド紋章ID
	public int guildEmblemId;

	// ギルドのレベル
	public int guildTotalLevel;

	// ギルドメンバー人数
	public int memberNum;

	// ギルドマスターのキャラID
	public int masterHeroId;

	// ギルドマスターの名前
	public string masterName = string.Empty;

	// ギルド塔の到達階層
	public int towerTotalClearFloor;

	// 閉鎖しているかどうか
	public bool isCloseGuild;

	// 塔ランキングにエンブレムを貼っているかどうか
	public bool isTowerRankingEmblem;

	// マイギルド情報
	public GuildBaseDataMine mineInfo;

  // 限定イベント参加しているかどうか
  public bool isLimitedGuild;

  // 全メンバーのHeroPowerの合計
  public long totalHerowPower;

  // 全メンバーの円卓QRポイント総獲得数
  public int totalQrEventPoint;

	// 施設情報
	public Dictionary<GuildFacilityId, GuildFacilityData> guildFacilityMap = new Dictionary<GuildFacilityId, GuildFacilityData>();

	// 外部参照あり --------------------------------------------------

	// コンストラクタ（外部参照はしていない）
	public GuildBaseData() {
	}

	// プロトコルを元に作る
	public GuildBaseData(ProtocolGuildBaseData pdata) {

		// データ代入
		publicId = pdata.pid;
		guildName = pdata.nam;
		activityPolicy = (GuildActivityPolicy)pdata.actP;
		approvalRule = (GuildApprovalRule)pdata.appR;
		guildComment = pdata.cmt;
		guildEmblemId = pdata.embId;
		guildTotalLevel = pdata.lv;
		memberNum = pdata.memNum;
		masterHeroId = pdata.mstHid;
		masterName = pdata.mn;
		towerTotalClearFloor = pdata.towNum;
		// Bit 0 of mf is read inverted, so the guild counts as closed when that bit is clear. Bits
		// 1 and 2 are read directly. For example, mf = 6 (binary 110) makes all three flags true,
		// and mf = 1 makes all three false.
		isCloseGuild = ((pdata.mf & (1 << 0)) == 0);
		isTowerRankingEmblem = ((pdata.mf & (1 << 1)) != 0);
    isLimitedGuild = ((pdata.mf & (1 << 2)) != 0);
    totalHerowPower = pdata.herPow;
    totalQrEventPoint = pdata.qrePoi;

		// 施設データを作る
		Dictionary<int, List<MstGuildFacility>> facilityStatic = CloneMstManager.GetInstance().GetMstGuildFacilityMap();
		// When gfacList is null, the map created at the field declaration is kept, so
		// guildFacilityMap stays empty rather than null.
		if (pdata.gfacList != null) {
			guildFacilityMap = new Dictionary<GuildFacilityId, GuildFacilityData>();
			foreach (var data1 in pdata.gfacList) {
				var data2 = new GuildFacilityData();
				data2.id = (GuildFacilityId)data1.facilityId;
				data2.level = data1.level;
				data2.exp = data1.exp;
				// The indexer throws KeyNotFoundException if the master map has no entry for this
				// facility id. Add on the next line throws if the server list repeats a facility
				// id.
				data2.staticList = facilityStatic[data1.facilityId];
				guildFacilityMap.Add(data2.id, data2);
			}
		}
	}

	// 活動方針の表示文字列
	public static string getActivityPolicyStr(GuildActivityPolicy gap) {
		switch (gap) {
			case GuildActivityPolicy.TYPE_1:
				return "まったり";
			case GuildActivityPolicy.TYPE_2:
				return "ワイワイ";
			case GuildActivityPolicy.TYPE_3:
				return "ガッツリ";
			default:
				// Any enum value without its own case, including undefined numbers cast from the
				// protocol, gets this fallback label.
				return "未定義";
		}
	}

	// 承認ルールの表示文字列
	public static string getGuildApprovalRuleStr(GuildApprovalRule gap) {
		switch (gap) {
			case GuildApprovalRule.AUTO:
				return "自動加入";
			case GuildApprovalRule.NEED_ACCEPT:
				return "承認制";
			case GuildApprovalRule.NO_RECRUIT:
				return "募集しない";
			default:
				return "未定義";
		}
	}
}
