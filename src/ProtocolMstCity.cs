using System.Collections.Generic;

/// <summary>
/// 街のマスタデータ保持
/// </summary>
public class ProtocolMstCity
{
	/// <summary> エリアデータリスト </summary>
	public List<ProtocolMstCityAreaPackData> cityAreaPackList;
	/// <summary> 施設データリスト </summary>
	public List<ProtocolMstCityFacilityPackData> cityFacilityPackList;
}
