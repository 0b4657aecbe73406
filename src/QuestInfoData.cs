/// <summary>
/// Holds one quest's raw server fields and exposes them through read-only properties. The open mask
/// om is a bit set of OpenMask flags, and each openBy property tests one bit: om = 5 (VALID_TIME |
/// EVENT_REWARD) makes openByTime and openByEvent true and the other three false. isOpenFirst
/// treats any nonzero iof as true, so both 1 and -1 count as open first.
/// </summary>
public class QuestInfoData {
	[System.Flags]
	public enum OpenMask {
		VALID_TIME   = 1 << 0,
		PARENT       = 1 << 1,	// 親が開いているかでの開放チェック
		EVENT_REWARD = 1 << 2,  // イベント報酬クエストのチェック
		MULTI_SCHEDULE = 1 << 3,  // マルチスケジュールが使われているかのチェック
		DISABLE_TYPE = 1 << 4,  // 表示タイプが使われているかのチェック
	}

	public int qid;  // クエストID
	public int om;   // 開放条件マスク(OpenMask)
	public int ct;   // クリア時間
	public int qs;   // クエストステート
	public int bsn;  // ベスト星の数
	public int iof;  // Boolean:内部的に最初に開かれているか(ハズレ以外でもこれ)

	public int questId {
		get {
			return qid;
		}
	}

	public int openMask {
		get {
			return om;
		}
	}

	public bool openByTime {
		get {
			return (this.openMask & (int)OpenMask.VALID_TIME) != 0;
		}
	}

	public bool openByParent {
		get {
			return (this.openMask & (int)OpenMask.PARENT) != 0;
		}
	}

	public bool openByEvent {
		get {
			return (this.openMask & (int)OpenMask.EVENT_REWARD) != 0;
		}
	}

	public bool openByMulti {
		get {
			return (this.openMask & (int)OpenMask.MULTI_SCHEDULE) != 0;
		}
	}

	public bool openByDisable {
		get {
			return (this.openMask & (int)OpenMask.DISABLE_TYPE) != 0;
		}
	}

	public int clearTime {
		get {
			return this.ct;
		}
	}

	public int questState {
		get {
			return this.qs;
		}
	}

	public int bestStarNum {
		get {
			return this.bsn;
		}
	}

	public bool isOpenFirst {
		get {
			return this.iof != 0;
		}
	}
}
