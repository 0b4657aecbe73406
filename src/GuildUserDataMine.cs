/*
 * Extends the player's own guild member record with join-permission times, attendance reward
 * timing and guild tower state. Its constructor needs the parent GuildUserData already built from
 * the common data, because it writes the activity diary flag and the lobby display character back
 * onto the parent. The attendance checks compare calendar dates (year and day of year) of the
 * stored times against the given now. They combine this object's previous attend time with the
 * parent's latest one.
 */
using UnityEngine;
using System;


public class GuildUserDataMine {
	
	// 出席関係
	// 親の参照先
	private GuildUserData parentData;
	
	// ギルド参加有効時刻
	public DateTime enableJoinTime;

	// ギルド参加有効時刻（期間限定用）
	public DateTime enableJoinTimeLimited;
	
	// 最後にログインボーナスを受け取った時間
	public DateTime lastAttendRewardGetTime;
	
	// その前に最後にログインボーナスを受け取った時間
	public DateTime lastAttendTimePrev;
	
	// ギルド塔データ
	public GuildUserTower tower;

  // ギルド塔築城無料再生
  public int towerFreePlay;

	// コンストラクタ
	public GuildUserDataMine(GuildUserData parent, ProtocolGuildUserDataMine pdata) {
		
		// 親を入れておく
		this.parentData = parent;
		
		// 時刻
    this.enableJoinTime = new DateTime(ProjectUtil.ConvertTimeToTicks(pdata.ejt));
    this.enableJoinTimeLimited = new DateTime(ProjectUtil.ConvertTimeToTicks(pdata.ejtl));
		this.lastAttendRewardGetTime = new DateTime(ProjectUtil.ConvertTimeToTicks(pdata.largt));
		this.lastAttendTimePrev = new DateTime(ProjectUtil.ConvertTimeToTicks(pdata.latp));
    this.parentData.disableActivityWrite = !(pdata.daw == 0);
		this.tower = new GuildUserTower();
		this.tower.guildStamina = pdata.tstam;
    this.tower.isDispResult = pdata.dtr;
		this.tower.playEnableHierarchy = pdata.peh;
		this.tower.isPlayEnableHierarchyFirst = pdata.pehf;
    this.tower.clearHierarchyBySeason = pdata.hctha;

    // ロビー選出キャラのためにデータ作る（ロビー選出はデフォルトとして入ってないので）
    this.parentData.dispCharaData = DataManager.GetUserCharadata(parent.heroIdByLobby);

    this.towerFreePlay = pdata.tfp;
	}
	
	// 今ギルド参加できるかどうか
	public bool isEnableJoin(DateTime now) {
		// Joining is allowed from enableJoinTime onward, and the boundary instant itself counts.
		return (now >= this.enableJoinTime);
	}
	
	// 今ギルド参加できるかどうか（期間限定用）
	public bool isEnableJoinLimited(DateTime now) {
		return (now >= this.enableJoinTimeLimited);
	}
	
	// 今ログインボーナスを受け取ることができるかどうか
	public bool	isEnableAttendReward(DateTime now) {
		
		// ---------------------
		// 出席判定（ホームの時とロジックが違います。ここは少し特殊です）
		// 受け取ったかどうかはここでは関係無く、昨日出席が取れていたら受け取り可能（ギルドの出席に不参加は無し。サーバー仕様に合わせます）

		// 出席しているかどうか
		bool isAttend = false;

		// チェック
		DateTime yesterday = now.AddDays(-1);

		// 前回チェックしたのが昨日だったらtrue（いるかどうかをチェック）
		if (yesterday.DayOfYear == this.lastAttendTimePrev.DayOfYear && yesterday.Year == this.lastAttendTimePrev.Year) {
			// The reward depends on attendance yesterday, whether or not a reward was already
			// taken then. A match in either attend time is enough.
			isAttend = true;
		}
		// それか今回チェックしたのが昨日でもtrue
		else if (yesterday.DayOfYear == this.parentData.lastAttendTime.DayOfYear && yesterday.Year == this.parentData.lastAttendTime.Year) {
			isAttend = true;
		}
		
		// ---------------------
		// 受け取り履歴をチェック
		
		// 本日既に受け取り済み
		if (now.DayOfYear == this.lastAttendRewardGetTime.DayOfYear && now.Year == this.lastAttendRewardGetTime.Year) {
			// Once a reward has been taken on now's date, nothing more is claimable that day. For
			// example, attending yesterday with the last reward also taken yesterday gives true,
			// but a reward taken earlier today gives false.
			return false;
		}
		
		// 受け取っていなかったら、出席訳かどうかだけを返す
		return isAttend;
	}
	
	// 今日出勤済みかどうか
	public bool	isAttendToday(DateTime now) {
		
		// 前回チェックしたのが今日だったらtrue
		if (now.DayOfYear == this.lastAttendTimePrev.DayOfYear && now.Year == this.lastAttendTimePrev.Year) {
			// Same date check as the reward test, but against now's own date, so both attend times
			// are checked for today.
			return true;
		}
		
		// 今回チェックしたのが今日だったらtrue
		if (now.DayOfYear == this.parentData.lastAttendTime.DayOfYear && now.Year == this.parentData.lastAttendTime.Year) {
			return true;
		}
		
		// どちらも違う時は当然出勤していない
		return false;
	}

  // 無料開始かどうか
  public bool isTowerFreePlay{
    get{
      // Only the value 1 counts. Any other value, including other non-zero ones, reads as false.
      return towerFreePlay == 1;
    }
  }
}

//------ ギルド塔部分のユーザーデータ -------

public class GuildUserTower {

  // プレイ可能階層
  public int playEnableHierarchy;

  // 今期到達階層
  public int clearHierarchyBySeason;

	// プレイ可能な階層、最初が有効かどうか
	public bool isPlayEnableHierarchyFirst;

	// ギルドスタミナ残量
	public int guildStamina;

	// 結果演出を表示するかどうか
	public bool isDispResult;
}
