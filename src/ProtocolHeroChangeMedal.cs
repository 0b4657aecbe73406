/// <summary>
/// Plain data record of rarity, limit-over count, and an item id with quantity.
/// </summary>
public class ProtocolHeroChangeMedal
{
    public int rarity;
    public int limitOverNum;
    public int itemId;
    public int num;

    public ProtocolHeroChangeMedal()
    {
    }
}
