/// <summary>
/// Plain record of one dungeon's progress for a user, including clear count, completion flag and
/// next quest.
/// </summary>
public class ProtocolUserDungeon
{
    public int clearQuestNum;                 // 達成クエスト数
    public bool complete;                     // 全クリアフラグ
    public string friendId;                   // 挑戦する時のフレンドID
    public int totalClearTime;                // リーダー間での最速記録かかった時間
    public int challengeQuestId;              // 次挑戦するクエストID

    public ProtocolUserDungeon()
    {
    }
}
