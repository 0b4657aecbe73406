/// <summary>
/// Plain record of a user's pre-raid event state: kills, stamina base, enemy level and HP.
/// </summary>
public class ProtocolUserPreRaidEventData
{
    public int killNum;
    public int staminaBaseNum;
    public long staminaBaseTime;
    public int enemyLevel;
    public int enemyNowHp;
    public int enemyMaxHp;
    public bool dispTutorial;

    public ProtocolUserPreRaidEventData()
    {
    }

}
