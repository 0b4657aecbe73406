/// <summary>
/// Pairs a place id with its startNum value.
/// </summary>
public class ProtocolUserSeparatePlace
{
    public int id;
    public int startNum;

    public ProtocolUserSeparatePlace()
    {
    }
}
