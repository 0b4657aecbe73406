/*
 * Chapter ids and a stamina rate for the rookie campaign.
 */
using System.Collections.Generic;

public class ProtocolRookieCampaignInfo
{
    public List<int>         chapterIdList;
    public int               staminaRate;
}
