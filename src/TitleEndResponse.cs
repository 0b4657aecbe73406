using System.Collections.Generic;

/// <summary>
/// レスポンス:ログイン
/// </summary>
public class TitleEndResponse : ResponseData
{
	/// <summary>
	/// uuid
	/// </summary>
	/// <value>The uuid.</value>
	public string uuid { set; get; }

	/// <summary>
	/// ユーザーのプロフィール情報群
	/// </summary>
	/// <value>The user data.</value>
	public ProtocolUserData userData { set; get; }

	/// <summary>
	/// ユーザーのpvpカード情報群
	/// </summary>
	public List<ProtocolUserPvpCardData> pvpCardList;
}
