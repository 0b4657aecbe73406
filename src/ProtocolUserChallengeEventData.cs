/*
 * Carries a user's challenge event progress as received. It holds kill and point totals, the
 * current quest and boss state, and lists of quest ids, boss HP, statuses and best results.
 */
using System.Collections.Generic;

public class ProtocolUserChallengeEventData
{
    public int totalkillNum;
    public int challengePoint;
    public List<int> questIdList;
    public List<int> bossHpList;
    public int currentQuestId;
    public int currentBossHp;
    public List<int> currentBossPartsHp;
    public int currentBossBattleCount;
    public List<int> statusList;
    public List<int> bestRankList;
    public List<int> bestBattleCountList;
    public bool dispTutorial;

    public ProtocolUserChallengeEventData()
    {
    }

}
