/// <summary>
/// 表示情報のマスタデータ保持
/// </summary>
public class ProtocolMstDisplayInfo
{
	/// <summary> ID </summary>
	public int id;
	/// <summary> 表示種類 </summary>
	public int displayType;
	/// <summary> テクスチャ </summary>
	public string[] texture;
	/// <summary> 開始時間 </summary>
	public long startTime;
	/// <summary> 終了時間 </summary>
	public long endTime;
}
