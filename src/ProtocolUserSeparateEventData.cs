/*
 * Plain record of a user's separate event state: today's points, place and grace values, and
 * per-place entries.
 */
using System.Collections.Generic;

public class ProtocolUserSeparateEventData
{
    public int eventPointToday;
    public long todaySnap;
    public int placeId;
    public int graceRank;
    public int graceRatio;
    public int graceEffectGropuId;
    public List<ProtocolUserSeparatePlace> placeStar;

    public ProtocolUserSeparateEventData()
    {
    }

}
