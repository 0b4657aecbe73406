/// <summary>
/// Carries a character's level data; cnv copies all four fields unchanged into a new
/// UserMediumData.
/// </summary>
public class ProtocolUserMediumData
{
    public int charaId;
    public int level;
    public int exp;
    public int skillLevel;

    public ProtocolUserMediumData()
    {
    }

    public UserMediumData cnv()
    {
        return new UserMediumData
        {
            charaId = this.charaId,
            level = this.level,
            exp = this.exp,
            skillLevel = this.skillLevel
        };
    }
}
