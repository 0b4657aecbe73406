using UnityEngine;



/// <summary>
/// AssetKindに指定した文字列から指定したAssetKindが取得可能
/// </summary>
public enum AssetKind {
	/// <summary>
	/// DEFAULT is zero, so an unset AssetKind reads as DEFAULT.
	/// </summary>
	DEFAULT,
	EFFECT,
	CHARA,
}
