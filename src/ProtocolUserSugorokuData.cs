/// <summary>
/// Plain record of a user's sugoroku state. It holds play and keep flags, four int arrays for
/// chapter, map, index and junction, and the clear count, tutorial flag and update time.
/// </summary>
public class ProtocolUserSugorokuData
{
    public int sugorokuId;
    public int isPlaying;
    public int isKeeping;
    public int[] chapter_id;      // 章番号（2次元配列目はchapter_id）
    public int[] map_id;
    public int[] current_index;
    public int[] current_junction;
    public int totalClearNum;
    public bool tutorialFlag;         // チュートリアルフラグ
    public long updateTime;           // 更新時間

    public ProtocolUserSugorokuData()
    {
    }
}
