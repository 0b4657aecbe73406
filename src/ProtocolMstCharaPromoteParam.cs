/// <summary>
/// 突破用素材のマスタデータ保持
/// </summary>
public class ProtocolMstCharaPromoteParam
{
	/// <summary> ID </summary>
	public int promoteId;
	/// <summary> 名前 </summary>
	public string name;
	/// <summary> インフォ </summary>
	public string itemInfo;
	/// <summary> カテゴリID </summary>
	public int category;
	/// <summary> ソートインデックス </summary>
	public int sortIndex;
	/// <summary> 追加ステータス </summary>
	public int[] param;
	/// <summary> 必要マテリアル </summary>
	public int[] matItemId;
	/// <summary> 必要個数 </summary>
	public int[] matItemNum;
	/// <summary> 必要ゴールド </summary>
	public int gold;
	/// <summary> ストック最大数 </summary>
	public int stackMax;
	/// <summary> フラグ </summary>
	public int itemFlag;
	/// <summary> 売却価格 </summary>
	public int salePrice;
	/// <summary> 消費換金チップ </summary>
	public int subCostStone;
}
