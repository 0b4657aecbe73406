/// <summary>
/// Plain record of a user's invasion event state. It holds shot timing, the current enemy and kill
/// count, a charge base count and time, and the 要人σ values grouped below.
/// </summary>
public class ProtocolUserInvasionEventData
{
    public long shotEnableTime;
    public int enemyReloadNum;
    public int currentEnemyId;
    public int currentEnemyHp;
    public int killNum;
    public int chargeBaseNum;
    public long chargeBaseTime;

    // 要人σ装備強化関連
    public int escBossKillNum;       // 要人σ討伐用
    public int escBossStatus;        // 要人σの状態
    public int escBossStatusOld;     // 直前の要人σの状態
    public bool finishDispEscBossInfo;  // 要人σの解説を表示済みか
    public int escBossMaxNum;        // 要人σの出現数上限値

    public ProtocolUserInvasionEventData()
    {
    }

}
