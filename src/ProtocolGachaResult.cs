/// <summary>
/// Holds a drawn item as a ProtocolItemData together with a limitOverNum count.
/// </summary>
public class ProtocolGachaResult
{
    public int limitOverNum;
    public ProtocolItemData itemData;

    public ProtocolGachaResult()
    {
    }
}
