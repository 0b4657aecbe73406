/// <summary>
/// Carries a user's state for one event, with a separate sub-record for each event kind, and
/// converts it into UserEventData through cnv.
/// </summary>
public class ProtocolUserEventData
{
    public int eventId;
    public int eventPoint;
    public long boostFinishTime;
    public ProtocolUserInvasionEventData invasion;
    public ProtocolUserSeparateEventData separate;
    public ProtocolUserPreRaidEventData preRaid;
    public ProtocolUserChallengeEventData challenge;
    public int finishTutorial;
    public bool joinGuild;
    public int outbreakSpendStamina;
    public int outbreakQuestId;

    public ProtocolUserEventData()
    {
    }

    /// <summary>
    /// Only the top-level values are copied; the invasion, separate, preRaid and challenge records
    /// are left out. finishTutorial becomes true for any nonzero value.
    /// </summary>
    public UserEventData cnv()
    {
        return new UserEventData
        {
            eventId = this.eventId,
            eventPoint = this.eventPoint,
            boostFinishTime = this.boostFinishTime,
            finishTutorial = finishTutorial != 0,
            isJoinGuild = joinGuild,
            outbreakSpendStamina = this.outbreakSpendStamina,
            outbreakQuestId = this.outbreakQuestId,
        };
    }

}
