/// <summary>
/// Plain data record for a limit-over item; beyond the common item fields it adds a target rarity.
/// </summary>
public class ProtocolItemHeroLimitOverData
{
    public int itemId;
    public string itemName;
    public string itemInfo;
    public int rarity;
    public int stackMax;
    public int itemFlag;
    public int salePrice;
    public int tgtRarity;

    public ProtocolItemHeroLimitOverData()
    {
    }
}
