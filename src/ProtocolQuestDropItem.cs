/// <summary>
/// Pairs an enemyId with a ProtocolItemData.
/// </summary>
public class ProtocolQuestDropItem
{
    public int enemyId;
    public ProtocolItemData itemData;

    public ProtocolQuestDropItem()
    {
    }
}
