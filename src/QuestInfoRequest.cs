/// <summary>
/// Request whose only setting is the command name quest_info_request.
/// </summary>
public class QuestInfoRequest : RequestData
{
    public QuestInfoRequest()
    {
        cmd = "quest_info_request";
    }
}
