/*
 * Pop-up that shows an obtained item's icon and "name×count" text and closes from its OK button.
 * With animation, opening plays the open clip and sound. Closing plays the close clip and sets
 * isOutAnim, and ProjectUpdate deactivates the GameObject only after that clip stops, so
 * ProjectUpdate must keep running while the window closes.
 */
using UnityEngine;

public class BsGUIChallengeGetWindow : ProjectBehaviour
{
	// メッセージ部
	private UILabel		infoText;

	// アイコン
	private UISprite 	iconSprite;

	// アニメーション
	private Animation 	anim;
	// アニメーション終了待ち
	private bool 		isOutAnim;

	// 初期化
	public override void Initialize()
	{
		// Starts hidden until SetActive(true) is called.
		gameObject.SetActive( false );

		infoText = ProjectUtil.findObj( gameObject.transform, "txt_itemname" ).GetComponent<UILabel>();

		//UIを一時保存.
		iconSprite = ProjectUtil.findObj( gameObject.transform, "ItemIcon" ).GetComponent<UISprite>();

		// OKボタン
		EventDelegate.Add(
			ProjectUtil.findObj(
			gameObject.transform, 
			"Btn_yes").GetComponent<UIButton>().onClick,
			ClickButton);

		// アニメーション取得
		anim = GetComponent<Animation>();

		// 終了待ち
		isOutAnim = false;
	}

	// 更新
	public void ProjectUpdate()
	{
		// アニメーション終了
		if( isOutAnim && !anim.isPlaying )
		{
			// Passing false for animation deactivates directly instead of replaying the close
			// clip.
			SetActive( false, false );
			isOutAnim = false;
		}
	}

	// ボタンクリック
	public void ClickButton()
	{
		// 終了
		bool isAnim = true;
		SetActive( false, isAnim );
		// 効果音
		SoundManager.Play( "srb_se_click", false, null, false );
	}

	// アクティブ状態を変更
	public void SetActive(bool isActive, bool isAnim = true)
	{
		// アニメーションあり
		if( isAnim )
		{
			if( isActive )
			{
				gameObject.SetActive( true );
				anim.Play( "cmn_window_open_black" );	// アニメーション実行
				// 効果音
				SoundManager.Play( "srb_se_dialog_disp", false, null, false );
			}
			else
			{
				anim.Play( "cmn_window_close_black" );	// アニメーション実行
				// 効果音
				SoundManager.Play( "srb_se_dialog_close", false, null, false );
				isOutAnim = true;
			}
		}
		// アニメーションなし
		else
		{
			// Without animation the object toggles at once and isOutAnim is left as it is.
			gameObject.SetActive( isActive );
		}
	}

	// 結果を表示
	public void SetData(int itemId, int num)
	{
		ItemModel inModel = ItemUtil.GetItemModel( itemId );
		ItemIcon.setItemIcon ( iconSprite.transform, inModel, null );
		// An item named "Stone" with num 3 gives the label "Stone×3".
		string message = inModel.GetItemName() + "×" + num;
		infoText.text = message; 
	}

}
