using System.Collections.Generic;
using UnityEngine;
using LitJson;

/// <summary> 証ランキングタイプ単位の情報 </summary>
public class ProtocolProveRankingInfo {
	/// <summary> ランキングのタイプ（ActivityCSVマスタ内で整理された値）</summary>
	public int type;
	/// <summary> 最終更新時間（ランキングバッチ実行日時） 0:未取得 </summary>
	public long updateTime;
	/// <summary> ランキング情報 </summary>
	public List<ProtocolProveRankingUserInfo> rankingList;
}

/// <summary> 証ランキングユーザー単位の情報 </summary>
public class ProtocolProveRankingUserInfo {
	/// <summary> 共通ベース情報 </summary>
	public ProtocolRankingUserBaseInfo baseData;
	/// <summary> スコア </summary>
	public long score;
	/// <summary> 順位 0始まりの数字なので表示時は+1した数字を使用 </summary>
	public int rank;
	/// <summary> 簡易デッキ情報 </summary>
	public ProtocolProveDeckSnap deck;
	/// <summary>相手の matchBossId</summary>
	public int m;
	/// <summary>相手の ギルド名</summary>
	public string gn;
}
