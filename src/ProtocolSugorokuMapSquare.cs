/// <summary>
/// Plain record of one board square, its junction, flags and item reward.
/// </summary>
public class ProtocolSugorokuMapSquare
{
    public int mapId;
    public int junctionId;
    public int squareIndex;
    public int isSpecial;
    public int isJunction;
    public int itemId;
    public int itemNum;

    public ProtocolSugorokuMapSquare()
    {
    }
}
