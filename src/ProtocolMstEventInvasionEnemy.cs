/// <summary>
/// 侵攻イベントの敵データ保持
/// </summary>
public class ProtocolMstEventInvasionEnemy
{
	public int enemyId;
	public string enemyName;
	public int category;
	public string imageName;
	public int lotteryRatio;
	public int attribute;
	public int maxHp;
	/// <summary>
	/// The minimum and maximum ticket drops are stored as given, and nothing here checks their
	/// order.
	/// </summary>
	public int dropTicketMinNum;
	public int dropTicketMaxNum;
	/// <summary>
	/// dropItemId and dropItemNum are separate arrays with no length check.
	/// </summary>
	public int[] dropItemId;
	public int[] dropItemNum;
	public int rarity;
	public string enemyFlavor;
}
