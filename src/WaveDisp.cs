//--------------------------------------------------------------------
//WAVE切り替わり時の表示制御
//--------------------------------------------------------------------
using UnityEngine; 

public class WaveDisp : ProjectBehaviour
{
	//--------------------------------------------------------------------
	//内部データ
	//--------------------------------------------------------------------

	private UILabel		waveNum;		//WAVE番号への参照
	private GameManager	gameManager;	//ゲームマネージャー情報への参照

	//--------------------------------------------------------------------
	//実装
	//--------------------------------------------------------------------

	/*
	================
	Initialize
	初期化
	================
	*/
	public override void Initialize()
	{

	}

	/*
	================
	Initialize
	初期化
	================
	*/
	public void Initialize(GameManager inGameManager)
	{
		// This must run before UpdateWaveNum, which reads both the game manager and the label
		// found here.
		gameManager = inGameManager;
		waveNum = gameObject.transform.Find("num_wave").GetComponent<UILabel>();
		// The display stays hidden until UpdateWaveNum shows it.
		gameObject.SetActive(false);
	}

	/*
	================
	UpdateWaveNum
	Wave数を更新
	================
	*/
	public void UpdateWaveNum(bool isDisp = true)
	{
		//Wave表示
		string	numStr = gameManager.NowWave.ToString();
		// It uses the same "NowWave/MaxWave" format as the cutin, so 3 and 10 give "3/10".
		numStr += "/";
		numStr += gameManager.MaxWave.ToString();
		waveNum.text = numStr;
		// With isDisp false the text is still refreshed but the display is hidden. WaveCutin calls
		// this with the default, so the display shows.
		gameObject.SetActive(isDisp);
	}
}
