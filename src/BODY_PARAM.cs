using UnityEngine;


/// <summary>
/// 部位ごとのパラメータ
/// </summary>
public enum BODY_PARAM {
	/// <summary>
	/// なし
	/// </summary>
	NONE,

	/// <summary>
	/// オリジナルデータ
	/// </summary>
	ORIGINAL,

	/// <summary>
	/// 通常設定
	/// </summary>
	NORMAL,

	/// <summary>
	/// オーサリング設定
	/// </summary>
	AUTHORING,
}
