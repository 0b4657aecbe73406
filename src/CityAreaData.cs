//自由スペースのデータ
public class CityAreaData {
	public CityAreaData() {
	}

	public int areaId { get; set; }			//自由スペース番号
	public string areaName { get; set; }		//自由スペース名
	public int isDispList { get; set; }		//リスト表示フラグ (0=非表示、1=表示)
	public int makeFacility { get; set; }	//製造設備ID
	public int buffFacility { get; set; }	//補正設備ID
	public int storageFacility { get; set; }	//保管庫設備ID
	public int composeFacility { get; set; }	//合成設備ID
	/// <summary>
	/// Fixed-point ratio with no decimals: 10000 is 100%, so 15000 gives 150% and 5000 gives 50%.
	/// </summary>
	public int revivalRatio { get; set; }	//回復倍率(小数点なし10000=100%)
	public int openHeadquatersLevel { get; set; }	//本部人数開放基準
}
