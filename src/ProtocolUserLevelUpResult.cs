/// <summary>
/// Four flags reported as the result of a user level-up.
/// </summary>
public class ProtocolUserLevelUpResult
{
    public bool rankUp;
    public bool staminaMaxUp;
    public bool staminaFull;
    public bool raidStaminaFull;

    public ProtocolUserLevelUpResult()
    {
    }
}
