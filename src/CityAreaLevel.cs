// 自由スペースのレベルデータ
public class CityAreaLevel {
	/// <summary>
	/// The constructor does nothing, so every property starts at zero until it is set through its
	/// public setter.
	/// </summary>
	public CityAreaLevel() {
	}

	public int areaId { get; set; }		//自由スペースID
	public int level { get; set; }
	public int releaseHouse { get; set; }
	public int upFacility { get; set; }
	public int downFacility { get; set; }
	public int upTime { get; set; }
	public int downTime { get; set; }
}
