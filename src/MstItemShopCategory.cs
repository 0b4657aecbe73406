/// <summary>
/// アイテムショップカテゴリのマスタデータ
/// </summary>
public class MstItemShopCategory
{
	public int category;
	public int priceItemId;
	public string bannerTex;
	public string infoText;
	public int heroChangeLimit;
	public long startTime;
	public long endTime;
	public TabCategory tabCategory;

	/// <summary>
	/// クライアント時間の開始時間を取得
	/// </summary>
	public System.DateTime GetClientStartTime()
	{
		// startTime is passed through ProjectUtil.ConvertTimeToTicks and the result is used as
		// DateTime ticks, so the DateTime has Kind Unspecified.
		return new System.DateTime( ProjectUtil.ConvertTimeToTicks( startTime ) );
	}

	/// <summary>
	/// クライアント時間の終了時間を取得
	/// </summary>
	public System.DateTime GetClientEndTime()
	{
		return new System.DateTime( ProjectUtil.ConvertTimeToTicks( endTime ) );
	}

	/// <summary>
	/// タブのカテゴリ
	/// </summary>
	public enum TabCategory
	{
		/// <summary>
		/// INVALID is 0, so a tabCategory field that was never assigned holds INVALID.
		/// </summary>
		INVALID = 0,
		PURCHASE,
		EXCHANGE,
		LIMIT,
	}
}
