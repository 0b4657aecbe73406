/// <summary>
/// 称号のマスタデータ保持
/// </summary>
public class ProtocolMstNicknameData
{
	/// <summary> ID </summary>
	public int nicknameId;
	/// <summary> 種類 </summary>
	public int kind;
	/// <summary> 表示順 </summary>
	public int displayIndex;
	/// <summary> 称号文字列 </summary>
	public string nicknameStr;
	/// <summary> 解放条件文字列 </summary>
	public string termsString;
	/// <summary> 背景枠インデックス </summary>
	public int backFrameIndex;
	/// <summary> アイコン種類インデックス </summary>
	public int iconTypeIndex;
	/// <summary> エフェクト種類 </summary>
	public int effectType;

	/// <summary> エフェクトを表示するかどうか </summary>
	public bool IsDispEffect
	{
		// Any nonzero effectType shows the effect.
		get { return effectType != 0; }
	}

	/// <summary> 解放条件文字列 </summary>
	public string releaseTermsStr
	{
		// Returns termsString unchanged; both names give the same value.
		get { return termsString; }
	}
}
