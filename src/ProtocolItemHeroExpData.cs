/// <summary>
/// Plain data record for an experience item: the common item fields plus attribute, exp and
/// expBonus.
/// </summary>
public class ProtocolItemHeroExpData
{
    public int itemId;
    public string itemName;
    public string itemInfo;
    public int rarity;
    public int stackMax;
    public int itemFlag;
    public int salePrice;
    public int attribute;
    public int exp;
    public int expBonus;

    public ProtocolItemHeroExpData()
    {
    }
}
