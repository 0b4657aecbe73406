/*
 * Holds the current total score with its ranking and reward table, the previous result's number,
 * score, rank, order and reward with validity and notification flags, and per-week score entries.
 */
using System.Collections.Generic;

public class ProtocolProveInfo
{
	public long                     totalScore;     // トータルスコア
	public int                      scoreRank;      // トータルスコア:ランキング
	public int                      rewardId;       // 報酬表ID
	public int                      prevNumber;     // 前回結果の番号(0:無効)
	public long                     prevTotalScore; // 前回結果:トータルスコア
	public int                      prevScoreRank;  // 前回結果:トータルスコア:ランキング
	public int                      prevOrder;      // 前回結果:当時の結果順位
	public int                      prevRewardId;   // 前回結果:報酬表ID
	public bool                     isPrevEnable;   // 前回結果が有効かどうか
	public bool                     isPrevNotification; // 前回結果が通知済みか
	/// <summary>
	/// Has no initializer, so it stays null unless assigned.
	/// </summary>
	public List<ProtocolProveWeekInfo> weekInfo;	// 週イベントのスコア情報
}
