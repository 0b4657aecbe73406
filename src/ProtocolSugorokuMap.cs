/// <summary>
/// Plain record of one sugoroku map in a chapter, with a goal item id and count.
/// </summary>
public class ProtocolSugorokuMap
{
    public int mapId;
    public int chapterId;      // 章番号
    public string mapName;
    public string imagePath;
    public int ratio;
    public int cardNum;

    public int justGoalItemId;
    public int justGoalItemNum;

    public ProtocolSugorokuMap()
    {
    }
}
