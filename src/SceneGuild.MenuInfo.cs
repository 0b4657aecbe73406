/*
 * Chooses a header title and info line for the guild scene's current mode, passes them to the
 * shared CmnMenu singleton, then shows the home button only while that menu reports no title.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// ギルドシーン.
/// </summary>
public partial class SceneGuild : AbstractScene
{
	/// <summary>
	/// メニュー情報設定処理.
	/// </summary>
	private void setMenuInfo(){
		// Both strings start null, and the ENTRY, LOBBY, INDEPEND, LEAVE and BREAKUP branch leaves
		// them so, so those screens pass null to setTitle and setInfo.
		string sTitle = null;
		string sInfo = null;
		if(mMode == MODE.ENTRY || mMode == MODE.LOBBY || mMode == MODE.INDEPEND || mMode == MODE.LEAVE || mMode == MODE.BREAKUP){
			// 非対応画面
		} else if(mMode == MODE.APPROVAL){
			sTitle = "ギルド加入申請一覧";
			sInfo = "ギルドに届いた加入申請を確認できます";
		} else if(mMode == MODE.MENU){
			sTitle = "ギルドメニュー";
			sInfo  = "メニューを選択してください";
		} else if(mMode == MODE.POWERUP){
			sTitle = "ギルド施設";
			sInfo = "ギルドの施設を強化することができます";
		} else if(mMode == MODE.SEARCH){
			sTitle = "ギルド検索";
			sInfo = "ギルドを選択してください";
		} else if(mMode == MODE.MEMBER){
			sTitle = "メンバー一覧";
			sInfo = "ギルドに所属しているメンバーを確認できます";
		} else if(mMode == MODE.HERO){
			sTitle = "英霊設定";
			sInfo = "ギルドに関する英霊設定を変更できます";
		} else if(mMode == MODE.SETTING){
			sTitle = "ギルド設定";
			sInfo = "ギルドに関する各種設定が行えます";
		} else if(mMode == MODE.EDIT){
			sTitle = "ギルド編集";
			sInfo = "ギルドの内容を編集してください";
		} else if(mMode == MODE.INVITE || mMode == MODE.INVITE2){
			sTitle = "ギルド勧誘";
			sInfo = "勧誘するユーザーを選択してください";
		} else if(mMode == MODE.CREATE){
			sTitle = "ギルド作成";
			sInfo = "作成するギルドの内容を編集してください";
		} else{
			// Any mode not matched above gets this generic text.
			sTitle = "ギルド";
			sInfo  = "ギルドです";
		}
		// メニュー情報を設定
		CmnMenu.GetInstance().setRetType(CmnMenu.RETURN.RETURN);
		CmnMenu.GetInstance().setTitle(sTitle);
		CmnMenu.GetInstance().setInfo(sInfo);
		// isTitle is queried after setTitle and setInfo have run.
		mBtnHome.SetActive(!CmnMenu.GetInstance().isTitle());
	}
}
