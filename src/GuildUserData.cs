/*
 * Holds one guild member's record built from a server protocol object, turning integer flags into
 * booleans and server times into DateTime. The constructor for the player's own record runs the
 * common constructor first. It then builds GuildUserDataMine, which receives this instance and
 * writes fields back onto it. Membership is read from a non-zero guild public id. Attendance
 * yesterday counts if either of the two stored attend times falls on yesterday's date.
 */
using UnityEngine;
using System;


public class GuildUserData {

	// ----------- 外部参照あり -----------

	// 所属ギルドの公開番号
	public int guildPublicId;

	// ギルド内ロール
	public GuildUserRole role;

	// ギルドレベル
	public int guildLevel;

	// ギルドEXP
	public int guildExp;

	// 塔選出キャラ
	public int heroIdByTower;

	// ロビー選出キャラ
	public int heroIdByLobby;

	// ギルドバフ選出キャラ
	public int heroIdByBuff;

	// ギルド紹介文
	public string guildComment;

	// サブマスターを拒否するかどうか
	public bool disableSubMaster;

	// 最終出席時刻
	public DateTime lastAttendTime;

	// その前の最終出席時刻
	public DateTime lastAttendTimePrev;

	// ギルド塔への到達階層
	public int towerClearFloor;

	// 施設に振った量（通常、貯蓄）
	public int inFacilityItemNum;

  // ギルド活動日記を書く事ができないフラグ
  public bool disableActivityWrite;

  // ロビー選出キャラのキャラクターデータ
  public UserCharaData dispCharaData;

	// 自分自身のデータ
	public GuildUserDataMine mineInfo;

  // ギルド塔ソート用の値
  public long towerSortIndex;

  // 施設ソート用の値
  public long facilitySortIndex;

  // ギルド脱退意思がある
  public bool isRequestGuildDisable;

	// ----------- 外部参照なし -----------

	// コンストラクタ（外部参照はしていない）
	public GuildUserData() {
	}
	
	// プロトコルを元に作る
	public GuildUserData(ProtocolGuildUserData pdata) {
		
		// データ代入
		guildPublicId = pdata.gid;
		role = (GuildUserRole)pdata.role;
		guildLevel = pdata.lv;
		guildExp = pdata.exp;
		heroIdByTower = pdata.heroT;
		heroIdByLobby = pdata.heroL;
		heroIdByBuff = pdata.heroB;
		guildComment = pdata.cmt;
		// Any non-zero dsm sets the flag.
		disableSubMaster = ! (pdata.dsm == 0);
		towerClearFloor = pdata.twH;
		inFacilityItemNum = pdata.ifin;
    towerSortIndex = pdata.tsi;
    facilitySortIndex = pdata.fsi;
    isRequestGuildDisable = pdata.red != 0;

		// キャラクターデータがあったら作る
		if (pdata.dcd != null) {
			// When dcd is null, dispCharaData stays null here. The own-record constructor later
			// overwrites it from the lobby hero id.
			dispCharaData = ProtocolUserCharaData.createUserCharaData(pdata.dcd);
		}
		
		// 時刻
		lastAttendTime = new DateTime(ProjectUtil.ConvertTimeToTicks(pdata.attd));
		lastAttendTimePrev = new DateTime(ProjectUtil.ConvertTimeToTicks(pdata.attdP));
	}
	
	// 自分自身のプロトコルを元に作る
	public GuildUserData(ProtocolGuildUserDataMine pdata) : this(pdata.common) {
		
		// 個人情報データ作業用インスタンスを作る（自分自身も引き渡す）
		mineInfo = new GuildUserDataMine(this, pdata);
	}

	// ここから外部参照あり ---------------------------

	// ギルドに入っているかどうか
	public bool isJoinGuild {
		get {
			return (this.guildPublicId != 0);
		}
	}

  // 昨日出席したかどうか
	public bool isAttendByYesterday(DateTime now) {
		
		// Compares calendar dates through Year and DayOfYear, not a 24-hour span. At 00:10, an
		// attend time of 23:59 the evening before counts as yesterday, and so does one from early
		// that previous morning.
		DateTime yesterday = now.AddDays(-1);

		// 前回チェックしたのが昨日だったらtrue
		if (yesterday.DayOfYear == this.lastAttendTimePrev.DayOfYear && yesterday.Year == this.lastAttendTimePrev.Year) {
			return true;
		}

		// 今回チェックしたのが昨日だったらそれもtrue
		if (yesterday.DayOfYear == this.lastAttendTime.DayOfYear && yesterday.Year == this.lastAttendTime.Year) {
			return true;
		}

    // 昨日は出席していない
		return false;
	}

	// ここまで外部参照あり ---------------------------

}
