/// <summary>
/// ガチャ情報の保持
/// </summary>
public class ProtocolMstGachaInfo
{
	/// <summary> 基本データ </summary>
	public ProtocolMstGachaBaseData baseData;
	/// <summary> 表示データ </summary>
	public GachaDisplayData displayData;
	/// <summary> ステップアップガチャID </summary>
	public int stepupGachaId;
	/// <summary> ステップインデックス </summary>
	public int stepGachaIndex;
	/// <summary> ステップ最大数 </summary>
	public int stepupMaxNum;
}
