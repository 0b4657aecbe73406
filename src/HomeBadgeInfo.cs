using LitJson;

/// <summary> バッジ情報 </summary>
public class HomeBadgeInfo
{
	/// <summary> バッジID</summary>
	public int id;
	/// <summary> バッジの個数</summary>
	public int num;
}
