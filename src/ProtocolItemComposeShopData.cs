/// <summary>
/// Plain record of an exchange entry's id and daily count, plus collaboration values.
/// </summary>
public class ProtocolItemComposeShopData
{
    public int id;             //交換順ID
    public int nowExchangeNum; //デイリー交換回数
    public int isCollabo;
    public int collaboNum;

    public ProtocolItemComposeShopData()
    {
    }
}
