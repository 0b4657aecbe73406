/// <summary>
/// 称号一個分のデータ
/// </summary>
public class NicknameUserData
{
	public int nicknameId;		// ID
	public bool isRelease;     // 獲得状態
	public bool isDispNew;     // Newフラグ

	// 進捗状態表示用
	public string progressString;	// 表示文字列
	public float progressRatio;	// 達成状況の割合
	public int progressNumerator;				// 達成状況額の表示
	public int progressDenominator;				// 必要数額の表示

	public NicknameUserData(ProtocolUserNicknameData data)
	{
		nicknameId = data.nicknameId;
		isRelease  = data.release;
		isDispNew  = data.dispNew;

		progressNumerator = data.progressNumerator;
		progressDenominator = data.progressDenominator;
		progressString = string.Empty;
		progressRatio = 0f;
		// When the denominator is zero, the string stays empty and the ratio stays 0, which also
		// avoids dividing by zero.
		if (progressDenominator != 0)
		{
			progressString =  progressNumerator.ToString() + "/" + progressDenominator.ToString();
			progressRatio = (float)progressNumerator / (float)progressDenominator;
		}
	}

	/// <summary>
	/// 称号IDからマスタデータ取得
	/// </summary>
	/// <returns></returns>
	public ProtocolMstNicknameData getMstData()
	{
		// This is the same lookup as NicknameAllData.GetMstNicknameData, with the same null and
		// empty-object results.
		if(CloneMstManager.GetInstance().cloneMstData.mNicknameData != null)
		{
			ProtocolMstNicknameData data = CloneMstManager.GetInstance().cloneMstData.mNicknameData.getList().Find(item => (item.nicknameId == nicknameId));
			return (data != null ? data : new ProtocolMstNicknameData());
		}
		return null;
	}
}
