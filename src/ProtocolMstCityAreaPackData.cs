using System.Collections.Generic;

/// <summary>
/// 街のエリアデータ一式の保持
/// </summary>
public class ProtocolMstCityAreaPackData
{
	/// <summary> エリアデータ </summary>
	public CityAreaData csvCityAreaData;
	/// <summary> エリアレベルリスト </summary>
	public List<CityAreaLevel> csvCityAreaLevelList;
}
