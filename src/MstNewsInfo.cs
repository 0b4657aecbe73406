/// <summary>
/// お知らせのマスタデータ
/// </summary>
public class MstNewsInfo
{
	public int newsId;
	public Category category;
	public int priority;
	public string title;
	public string banner;
	public ClickActionType clickActionType;
	public int clickActionValue;
	public string linkUrl;
	public long startTime;
	public long endTime;

	/// <summary> ショップバッジID </summary>
	public int shopBadgeID
	{
		// Badge IDs are stored in priority, so one value serves as both the sort priority and the
		// badge ID.
		get { return priority; }
	}

	/// <summary> ガチャバッジID </summary>
	public int gachaBadgeID
	{
		get { return priority; }
	}

	/// <summary>
	/// カテゴリ
	/// </summary>
	public enum Category
	{
		INVALID = 0,
		TOP,
		GACHA,
		SHOP_BADGE,
		PICKUP,
		GACHA_BADGE,
	}

	/// <summary>
	/// クリック時の動作
	/// </summary>
	public enum ClickActionType
	{
		INVALID = 0,
		SCENE_MOVE,
		WEB_VIEW,
		OPEN_BROWSER,
	}
}
