using UnityEngine;


//	マスタデータ: ギルドミッション・パック
public class ProtocolMstGuildMissionOne
{
	/// <summary>
	/// Rows for one pack share packId and are told apart by indexId.
	/// </summary>
	public int				packId;				// パックID
	public int				indexId;			// 何番目のミッションか
	public int				level;				// ミッションレベル
	public string			title;				// ミッション名
	public int				priority;			// プレイヤー画面上の表示順
	public int				transferType;		// 遷移先タイプ
	public int				termsType;			// ミッション達成判定タイプ
	/// <summary>
	/// How termsValue0 and termsValue1 are read depends on termsType.
	/// </summary>
	public int				termsValue0;		// ミッション達成条件値0
	public int				termsValue1;		// ミッション達成条件値1
	public int				rewardItemId;		// アイテムID
	public int				rewardItemNum;		// アイテム個数
}
