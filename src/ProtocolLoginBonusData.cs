/*
 * Carries login bonus data as received: a list of daily bonus items with a day index, and two
 * total-login rewards, each paired with a count.
 */
using System.Collections.Generic;

public class ProtocolLoginBonusData
{
    public List<ProtocolItemData> loginBonusItemList;
    public int recvLoginBonusDayIndex;
    public int totalLoginBonusDayNum;
    public ProtocolItemData totalLoginBonusItem;
    public int totalLoginNum;

    public ProtocolItemData pickupTotalLoginBonusItem;
    public int pickupTotalLoginNum;

	public ProtocolLoginBonusData()
    {
    }
}
