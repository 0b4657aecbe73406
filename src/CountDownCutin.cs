/*
 * Countdown cutin. Each time it starts, it writes the remaining play time, rounded up, into its
 * label, then plays the base animation and SE.
 */
using UnityEngine;

///////////////////////////////////////////////////////////////////
/// カウントダウン演出

public class CountDownCutin : CutinController {

	///////////////////////////////////////////////////////////////////
	/// メンバ変数

	/// <summary>カウント数値</summary>
	private UILabel secNum;

	/// <summary>ゲーム管理クラス</summary>
	private GameManager gameManager;


	///////////////////////////////////////////////////////////////////
	/// コンストラクタ
	
	/// <summary>規定のコンストラクタ</summary>
	public CountDownCutin() {

	}


	///////////////////////////////////////////////////////////////////
	/// メンバ関数

	/// <summary>初期化処理</summary>
	public override void Initialize() {
	}


	/// <summary>初期化処理</summary>
	/// <param name="inObj">演出оbjectのGameObject</param>
	/// <param name="inSe">演出開始SE</param>
	/// <param name="inGameManager">GameManager</param>
	public void Initialize(GameObject inObj, string inSe, GameManager inGameManager) {
		gameManager = inGameManager;

		base.Initialize(inObj, inSe);
		// The label is taken from this component's own object, not from inObj.
		secNum = GetComponent<UILabel>();
	}


	/// <summary>カウント開始処理</summary>
	public override void StartCutin() {
		// Rounded up, so 2.1 seconds left shows as 3 and exactly 0 shows as 0.
		secNum.text = Mathf.CeilToInt(gameManager.RestPlayTime).ToString(); 
		base.StartCutin();
	}

}
