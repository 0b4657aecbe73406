//  城の施設データCSV
public class CityFacilityData {
	public CityFacilityData() {
	}

	public int facilityId { get; set; }	//施設ID
	public int facilityType { get; set; }//施設タイプ
	public int isDispList { get; set; }	//リスト表示フラグ (0=非表示、1=表示)
	public int height { get; set; } 	//高さ
	public int width { get; set; }	//幅
	public string name { get; set; }		//施設名
	public int isMove { get; set; }	//固定施設 (0=固定 1=移動可)
	public int isKeep { get; set; }	//所持情報持つ (0=なし 1=あり)

	public int[] faciltyEffect { get; set; }	//設備提供スキル種類ID

	/// <summary>
	/// Slots 0 to 4 map to A to E. The array must be set and hold five entries before any of these
	/// getters is read.
	/// </summary>
	public int faciltyEffectA { get { return faciltyEffect [0]; } }	//0番目設備提供スキル種類ID
	public int faciltyEffectB { get { return faciltyEffect [1]; } }
	public int faciltyEffectC { get { return faciltyEffect [2]; } }
	public int faciltyEffectD { get { return faciltyEffect [3]; } }
	public int faciltyEffectE { get { return faciltyEffect [4]; } }

	public int maxLevel { get; set; }	//施設最大Lv
	/// <summary>
	/// Zero means the facility has no work price. Any nonzero value, negative included, makes
	/// isWorkType true.
	/// </summary>
	public int workPrice { get; set; }	//作業価格

	// workPrice がnot 0 のbool
	public bool isWorkType { get { return workPrice != 0; } }

	public string info { get; set; }		//施設説明
	public string assetName { get; set; }	//アセット名
}
