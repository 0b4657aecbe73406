/*
 * スタミナ表示情報
 */
public class StaminaInfo
{
	/// <summary>
	/// stamina is capped at max unless the server value is already above it; time is 0 once full.
	/// </summary>
	public int stamina;		// 現在値
	public int max;			// 上限
	public float bar;		// バーの割合
	public int time;		// 次の回復までの秒数
}
