using UnityEngine;


//	PVPシーズン情報マスタ
public class ProtocolMstPvpSeasonInfo
{
	/// <summary>
	/// Links to the rank table through pvpSeasonRankId and to the reward table through
	/// pvpSeasonRewardId.
	/// </summary>
	public int				id;							// シーズン情報ID
	public int				pvpSeasonRankId;			// ランクID
	public int				pvpSeasonRewardId;			// 報酬ID
	public int				preSeasonFlag;				// 開催前フラグ
	public int				maxStamina;					// 最大スタミナ値
	public int				recoveryStaminaStoneNum;	// スタミナを回復するために必要なオーブ数
	/// <summary>
	/// A value of 60 means each point of stamina comes back after one minute.
	/// </summary>
	public int				recoveryStaminaTime;		// スタミナ1を回復するために必要な時間（秒）
	public int				penaltyNumBorder;			// ペナルティ上昇に必要な回数
	public int				playRewardItemId;			// プレイ報酬アイテムId
	public int				playRewardItemNum;			// プレイ報酬アイテム数
}
