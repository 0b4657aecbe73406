// 自由スペースのテンプレートデータ
public class CityAreaTemplateData {
	public CityAreaTemplateData() {
	}

	public int areaId { get; set; }		//自由スペースID
	public int facilityId { get; set; }
	/// <summary>
	/// posX and posY are ints, so a position holds whole units only.
	/// </summary>
	public int posX { get; set; }
	public int posY { get; set; }
}
