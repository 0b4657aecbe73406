/// <summary>
/// 侵攻イベントの基本データ保持
/// </summary>
public class ProtocolMstEventInvasionBase
{
	/// <summary>
	/// Plain settings for an invasion event; the three shotEffect arrays are separate, and nothing
	/// here keeps their lengths equal.
	/// </summary>
	public string imageName;
	public int stoneByReset;
	public int stoneByReload;
	public int maxStockReload;
	public int coolTimeInterval;
	public int baseShotDamage;
	public int addShotDamageRate;
	public int strongShotDamageRate;
	public int attributeShotDamageRate;
	public string[] shotEffectImageName;
	public string[] shotEffectTextA;
	public string[] shotEffectTextB;
	public int chargeShotDamageRate;
	public int chargeShotStockNum;
	public int chargeShotInterval;
	/// <summary>
	/// halfPointTime is a long, like the start and end times in these classes.
	/// </summary>
	public long halfPointTime;
}
