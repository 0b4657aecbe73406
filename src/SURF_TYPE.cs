//!
//! @brief	サーフェス種類
//!

public enum SURF_TYPE {
	/// <summary>
	/// NONE = 0 means no surface effect.
	/// </summary>
	NONE = 0,	//!< なし

	STEEL,		//!< 耐久
	ACTION,		//!< 行動
	STONE,		//!< 石化
	FREEZE,		//!< 氷結
	STUN,		//!< スタン
	WEIGHT,		//!< 重量
	VANISH,		//!< 透明
	APPEAR,		//!< 不透明
};
