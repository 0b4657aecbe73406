/// <summary>
/// Carries jump targets and quest-result data into the battle selector scene. The default
/// constructor sets every jump id to -1, the state to NORMAL and the end data to null. The copy
/// constructor takes each field declared here from another instance.
/// </summary>
public class SceneBattleSelectorParam : SceneParam
{
    public BsConstans.JUMP_STATE state;     //ジャンプ状態
    public int jumpCharId;                  //ジャンプ先章キャラID
    public int jumpChapterId;               //ジャンプ先章ID
    public int jumpQuestId;                 //ジャンプ先クエストID
    public QuestEndData questEndData;       //クリアデータ

    public bool isGetItem;
    public QuestEndEventReward eventReward = new QuestEndEventReward();
    public bool fromGuildChat;              //ギルドチャットから来たれられたフラグ
    public bool isStamina = false;          //stamina分走ったかのフラグ

    public long proveScore = 0;

    public SceneBattleSelectorParam()
    {
        state = BsConstans.JUMP_STATE.NORMAL;
        jumpCharId = -1;
        jumpChapterId = -1;
        jumpQuestId = -1;

        isGetItem = false;
        // Replaces the object already made by the field initializer, so each new param gets a
        // fresh reward object.
        eventReward = new QuestEndEventReward();

        fromGuildChat = false;
        isStamina = false;

        proveScore = 0;

        questEndData = null;
    }

    /// <summary>
    /// Throws NullReferenceException when param is null, because every field is read from it
    /// directly.
    /// </summary>
    public SceneBattleSelectorParam( SceneBattleSelectorParam param )
    {
        state = param.state;
        jumpCharId = param.jumpCharId;
        jumpChapterId = param.jumpChapterId;
        jumpQuestId = param.jumpQuestId;
        isGetItem = param.isGetItem;
        eventReward = param.eventReward;
        fromGuildChat = param.fromGuildChat;
        isStamina = param.isStamina;
        proveScore = param.proveScore;
        questEndData = param.questEndData;
    }
}
