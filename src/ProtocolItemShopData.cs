/// <summary>
/// Plain record of a shop entry id and its daily exchange count.
/// </summary>
public class ProtocolItemShopData
{
    public int id;             //交換順ID
    public int nowExchangeNum; //デイリー交換回数

    public ProtocolItemShopData()
    {
    }
}
