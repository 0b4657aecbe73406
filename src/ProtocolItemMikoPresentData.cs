/// <summary>
/// Plain data record for a present item: the common item fields plus category, exp and an endTime
/// timestamp.
/// </summary>
public class ProtocolItemMikoPresentData
{
    public int itemId;
    public string itemName;
    public string itemInfo;
    public int rarity;
    public int stackMax;
    public int category;
    public int exp;
    public int itemFlag;
    public int salePrice;
    public long endTime;

    public ProtocolItemMikoPresentData()
    {
    }
}
