/// <summary>
/// レイドイベントの基本データ保持
/// </summary>
public class ProtocolMstEventRaidBase
{
	public string imageName;
	/// <summary>
	/// The fields starting with pre and those starting with guild each form their own group of
	/// quest, time, stamina and image settings.
	/// </summary>
	public int preRaidQuestId;
	public string preEnemyImage;
	public int preRaidBattleTime;
	public int preMaxStamina;
	public int preRecoveryStaminaStoneNum;
	public int preRecoveryStaminaTime;
	public int preBonusStaminaNum;
	public int guildRaidQuestId;
	public int guildRaidBattleTime;
	public int guildMaxStamina;
	public int guildRecoveryStaminaStoneNum;
	public string guildEnemyImage;
	/// <summary>
	/// The fields starting with sb are plain ints with no logic attached.
	/// </summary>
	public int sbHp;
	public int sbPAtk;
	public int sbMAtk;
	public int sbPDef;
	public int sbMDef;
	public int sbSp;
	public int prologueQuestId;
	public int epilogueQuestId;
}
