// Lv毎施設データ
public class CityFacilityLevel {
	/// <summary>
	/// The constructor sets nothing, so all three arrays stay null until assigned, and any lettered
	/// getter throws before then.
	/// </summary>
	public CityFacilityLevel() {
	}

	public int facilityId { get; set; }	//施設ID
	public int level { get; set; }		//施設レベル

	public int[] effectValue { get; set; }	//提供スキル値

	/// <summary>
	/// Each lettered getter reads a fixed index, A=0 through E=4, so effectValue needs at least
	/// five entries or the read throws.
	/// </summary>
	public int effectValueA { get { return effectValue [0]; } }	//提供スキル値
	public int effectValueB { get { return effectValue [1]; } }
	public int effectValueC { get { return effectValue [2]; } }
	public int effectValueD { get { return effectValue [3]; } }
	public int effectValueE { get { return effectValue [4]; } }

	public string assetName { get; set; }	//アセット名

	/// <summary>
	/// upConditionBase and upConditionUserRank are two separate thresholds, and this class only
	/// stores them without comparing anything.
	/// </summary>
	public int upConditionBase { get; set; }	//レベルアップ条件本部LV
	public int upConditionUserRank { get; set; }	//レベルアップ条件主君ランク

	/// <summary>
	/// needMaterial and needMaterialValue are parallel: needMaterial[i] pairs with
	/// needMaterialValue[i], and the A to E getters read indexes 0 to 4.
	/// </summary>
	public int[] needMaterial { get; set; }		//レベルアップ必要素材ID
	public int[] needMaterialValue { get; set; }	//レベルアップ必要素材値

	public int needMaterialA { get { return needMaterial [0]; } }
	public int needMaterialAValue { get { return needMaterialValue [0]; } }
	public int needMaterialB { get { return needMaterial [1]; } }
	public int needMaterialBValue { get { return needMaterialValue [1]; } }
	public int needMaterialC { get { return needMaterial [2]; } }
	public int needMaterialCValue { get { return needMaterialValue [2]; } }
	public int needMaterialD { get { return needMaterial [3]; } }
	public int needMaterialDValue { get { return needMaterialValue [3]; } }
	public int needMaterialE { get { return needMaterial [4]; } }
	public int needMaterialEValue { get { return needMaterialValue [4]; } }

	//レベルアップ必要石(100=1石)
	public int needStoneValue { get; set; }		

	public int upTime { get; set; }	//レベルアップ時間
}
