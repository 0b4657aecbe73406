/// <summary>
/// Plain record of a nickname's release and new flags, with progress as a fraction.
/// </summary>
public class ProtocolUserNicknameData
{
    public int nicknameId;
    public bool release;
    public bool dispNew;
    public int progressNumerator;
    public int progressDenominator;

    public ProtocolUserNicknameData()
    {
    }
}
