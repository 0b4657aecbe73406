/// <summary>
/// Internal enum; each value from 0 to 4 is explicit, so reordering the lines keeps the stored
/// numbers.
/// </summary>
enum UserWonderPodStatus
{
	UserWonderPodStatus_Death          = 0,		// 退場済み
	UserWonderPodStatus_NotPurchased   = 1,		// 未購入
	UserWonderPodStatus_Purchased      = 2,		// 購入済み(該当の日が訪れたので受け取っていない場合)
	UserWonderPodStatus_GetLastDay     = 3,		// 受け取り完了(本日)
	UserWonderPodStatus_GetFinish      = 4,		// 受け取り完了(過去)
}
