/*
 * Shows an event result: Initialize hides the window, caches its labels and wires the OK button to
 * close it. SetData fills point and coin figures and toggles the info line and coin label, and
 * SetActive changes the GameObject only when the state differs.
 */
using UnityEngine;

/// <summary>
/// イベント結果確認ウィンドウ
/// </summary>
public class BsGUIEventResultWindow : ProjectBehaviour 
{
	private GameObject infoObj;
	private GameObject coinObj;
	private UILabel getPointText;
	private UILabel totalPointText;
	private UILabel getCoinText;

	/// <summary>
	/// 初期化
	/// </summary>
	public override void Initialize()
	{
		base.gameObject.SetActive(false);

		infoObj = ProjectUtil.findObj( base.gameObject.transform, "txt_info" ).gameObject;
		coinObj = ProjectUtil.findObj( base.gameObject.transform, "num_gachacoin" ).gameObject;
		getPointText = ProjectUtil.findObj( base.gameObject.transform, "num_event" ).GetComponent<UILabel>();
		totalPointText = ProjectUtil.findObj( base.gameObject.transform, "num_event_total" ).GetComponent<UILabel>();
		// The coin label sits on coinObj itself, so hiding coinObj in SetData also hides the coin
		// count.
		getCoinText = coinObj.GetComponent<UILabel>();

		// 閉じるボタン
		EventDelegate.Add( ProjectUtil.findObj( base.gameObject.transform, "Btn_ok" ).GetComponent<UIButton>().onClick, ClickButton );
	}

	/// <summary>
	/// ボタン
	/// </summary>
	public void ClickButton()
	{
		SetActive( false );
		SoundManager.Play( "srb_se_click", false, null, false );
	}

	/// <summary>
	/// アクティブの設定
	/// </summary>
	public void SetActive( bool isActive )
	{
		// 同じなら処理しない
		if( gameObject.activeSelf == isActive )
		{
			return;
		}

		gameObject.SetActive( isActive );
	}

	/// <summary>
	/// データ設定
	/// </summary>
	public void SetData( bool isGet, int getPoint, int totalPoint, bool isCoin, int coinNum )
	{
		infoObj .SetActive( isGet );
		coinObj.SetActive( isCoin );

		getPointText.text = getPoint.ToString() + "pt.";
		totalPointText.text = totalPoint.ToString() + "pt.";
		// The coin count is written even when isCoin has hidden it.
		getCoinText.text = coinNum.ToString() + "枚";
	}
}
