/// <summary>
/// Friend entry from the server; a zero beFriendTime means the user is not yet a friend.
/// </summary>
public class ProtocolFriendUserData
{
    public string userName;         // ユーザの名前
    public int userLevel;           // ユーザレベル
    public int followState;         // フォロー状態(0:友達登録待ち 1:本日フォロー中 2:友達リストにいるがまだフォローしていない 3:自分から外した状態)
    public int frontNicknameId;     // 前ニックネームID
    public int backNicknameId;      // 後ニックネームID
    public int setNicknameId;       // 設定中ニックネームId
    public string comment;          // コメント
    public string friendId;         // フレンドID
    public int friendNum;           // フレンド数
    public long lastUpdateTime;     // 最終更新時刻
    public long lastUseTime;        // 最終フレンド使用時刻
    public long beFriendTime;       // 友達になった時間
    public ProtocolUserCharaData charaData;
    public long totalHeroPower;          //総合評価値
    public string guildName = string.Empty;  // ギルド名

    /// <summary>
    /// Friendship depends only on beFriendTime being set, not on followState.
    /// </summary>
    public bool isFriend { get { return beFriendTime != 0; } }

	public ProtocolFriendUserData()
    {
    }
}
