// 施設設置マスターデータ
public class CityFacilityBuild {
	public CityFacilityBuild() {
	}

	public int facilityId { get; set; }	//施設ID
	public int buildNum { get; set; }	//同時建設数
	public int baseLv { get; set; }		//初期Lv

	/// <summary>
	/// buildNeedMaterial and buildneedMaterialValue are parallel arrays: the material ID at index i
	/// needs the amount at the same index i.
	/// </summary>
	public int[] buildNeedMaterial { get; set; }	//建設必要素材ID
	public int[] buildneedMaterialValue { get; set; }	//建設必要素材値

	// buildNeedMaterial の get
	public int buildNeedMaterialA { get { return buildNeedMaterial [0]; } }
	/// <summary>
	/// Each lettered getter reads a fixed index, A=0 through E=4, so both arrays need at least five
	/// entries. A shorter array throws IndexOutOfRangeException, and an unset array throws
	/// NullReferenceException.
	/// </summary>
	public int buildNeedMaterialAValue { get { return buildneedMaterialValue [0]; } }
	public int buildNeedMaterialB { get { return buildNeedMaterial [1]; } }
	public int buildNeedMaterialBValue { get { return buildneedMaterialValue [1]; } }
	public int buildNeedMaterialC { get { return buildNeedMaterial [2]; } }
	public int buildNeedMaterialCValue { get { return buildneedMaterialValue [2]; } }
	public int buildNeedMaterialD { get { return buildNeedMaterial [3]; } }
	public int buildNeedMaterialDValue { get { return buildneedMaterialValue [3]; } }
	public int buildNeedMaterialE { get { return buildNeedMaterial [4]; } }
	public int buildNeedMaterialEValue { get { return buildneedMaterialValue [4]; } }

	public int buildTime { get; set; }	//建設時間
}
