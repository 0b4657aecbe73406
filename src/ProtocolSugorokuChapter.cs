/// <summary>
/// Plain data record for one chapter of a sugoroku board. It holds chapter and board ids, an int
/// event flag and the required dungeon stamina. The rest are strings for image paths, texts and
/// colors shown at the start and at the goal.
/// </summary>
public class ProtocolSugorokuChapter
{
    public int chapterId;
    public int sugorokuId;
    public int isEvent;
    public int needDungeonStamina;
    public string chapterName;
    public string imagePath;
    public string explanation;
    public string playerPath;
    public string playerStopPath;
    public string mapBackGroundPath;
    public string mapImagePath;
    public string startCharacter;
    public string startWords;
    public string startTopColor;
    public string startBottomColor;
    public string startEffectColor;
    public string goalCharacter;
    public string goalWords;
    public string goalTopColor;
    public string goalBottomColor;
    public string goalEffectColor;

    public ProtocolSugorokuChapter()
    {
    }
}
