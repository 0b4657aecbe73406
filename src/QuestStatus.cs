public enum QuestStatus
{
	/// <summary>
	/// The value 1 is not used.
	/// </summary>
	NONE = 0,	//!< プレイ開始前
	SUCCESS = 2,	//!< クリア
	CANCEL = 3,	//!< キャンセル
	FAIL = 4,		//!< 失敗
}
