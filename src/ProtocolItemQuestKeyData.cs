/// <summary>
/// Plain data record for a quest key item, holding only the common item fields.
/// </summary>
public class ProtocolItemQuestKeyData
{
    public int itemId;
    public string itemName;
    public string itemInfo;
    public int rarity;
    public int stackMax;
    public int itemFlag;
    public int salePrice;

    public ProtocolItemQuestKeyData()
    {
    }
}
