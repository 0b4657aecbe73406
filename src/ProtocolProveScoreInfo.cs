/*
 * Describes one week's event score: the current score and the best score, with the skill points,
 * server time and deck recorded when the best was reached. The deck snapshot holds a leader index,
 * a flag word and a list of character snapshots, each stored as a flat int list.
 */
using System.Collections.Generic;

public class ProtocolProveWeekInfo
{
    public int                                 ipf;     // 内部フラグ(読み取り専用)
    public int                                 cpId;    // イベントが扱う課金パック
    public long                                score;      // 現在のスコア
    public long                                hScore;     // 最大スコア
    public int                                 hScoreP;    // 最大スコア時の使用スキルポイント
    public long                                hScoreT;    // 最大スコア時に到達時刻(サーバー時刻)
    public ProtocolProveDeckSnap               hScoreD;    // 最大スコア時のデッキ
}

public class ProtocolProveDeckSnap
{
	public int                              lidx;		// リーダーのオーディナルID
	/// <summary>
	/// Test the correction flag with tf &amp; 0x0001.
	/// </summary>
	public int                              tf;			// binary 0x0001=デッキが補正を受けているか
	public List<ProtocolProveCharaSnap>     chList;     // キャラリスト
}

public class ProtocolProveCharaSnap
{
	public enum Index {
		CharaId,
		Level,
		LimitOverNum,
		PromoteNum,
		AccessoryId00,
		AccessoryId01,
		AccessoryId02,
		AccessoryId03,
		IsAllExtra,
		ActionLevel,
		AutoAttackLevel,
		SoulArtsLevel,
		Max
	}
	/// <summary>
	/// Indexed by Index values; Max is 12, one past SoulArtsLevel, so it serves as the slot count.
	/// </summary>
	public List<int> param = new List<int>();
}
