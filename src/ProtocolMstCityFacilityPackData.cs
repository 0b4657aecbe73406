using System.Collections.Generic;

/// <summary>
/// 街の施設データ一式の保持
/// </summary>
public class ProtocolMstCityFacilityPackData
{
	/// <summary> 施設データ </summary>
	public CityFacilityData csvCityFacilityData;
	/// <summary> 施設建設リスト </summary>
	public List<CityFacilityBuild> csvCityFacilityBuildList;
	/// <summary> 施設レベルリスト </summary>
	public List<CityFacilityLevel> csvCityFacilityLevelList;
}
