using UnityEngine;


//	PVPシーズンランクデータマスタ
public class ProtocolMstPvpSeasonRank
{
	/// <summary>
	/// Rows that share one pvpSeasonRankId make up one rank ladder.
	/// </summary>
	public int				pvpSeasonRankId;			// ランクID
	public int				rank;						// ランク
	public long				rankBorder;					// ランク境界値
}
