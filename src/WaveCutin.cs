/*
 * Shows the wave-change cutin. StartCutin either shows the numbered wave label or the last-wave
 * object, then plays or stops the rare-wave animation, runs the base cutin and refreshes the
 * linked WaveDisp. The overload of Initialize that takes arguments must run first, because it
 * stores the game manager and WaveDisp and looks up the child objects that StartCutin uses.
 */
using UnityEngine;
using AEAuth3;

public class WaveCutin : CutinController
{
	//--------------------------------------------------------------------
	//参照
	//--------------------------------------------------------------------
	//WAVE切り替わり表示への参照
	private WaveDisp					waveDisp;			//Waveの表示への参照

	//--------------------------------------------------------------------
	//内部データ
	//--------------------------------------------------------------------

	private UILabel						waveNum;			//WAVE番号への参照

	private GameObject					waveTxtObj;			//WAVEテキストのオブジェクト
	private GameObject					lastWaveObj;		//Last_Wave切り替わり表示等

	private NGUIAEImage					rareWaveAnim;		//レアWaveアニメーション制御

	private GameManager					gameManager;		//ゲームマネージャー情報

	//--------------------------------------------------------------------
	//実装
	//--------------------------------------------------------------------

	/*
	=============
	Initialize
	演出制御初期化
	=============
	*/
	public override void Initialize()
	{
	}

	/*
	=============
	Initialize
	演出制御初期化
	=============
	*/
	public void Initialize(	GameObject	inObj,
							string		inSe,
							WaveDisp	inWaveDisp,
							GameManager inGameManager,
							CutinController	inNext = null)
	{
		waveDisp		= inWaveDisp;
		gameManager		= inGameManager;

		base.Initialize(	inObj,
							inSe,
							inNext);

		// Each child object is found by name under this transform, so every one of these names
		// must exist in the cutin's hierarchy.
		waveNum			= ProjectUtil.GetComponentFromObj<UILabel>(transform, "num_wave");

		waveTxtObj		= transform.Find("txt_wave").gameObject;
		lastWaveObj		= transform.Find("fnt_finalwave").gameObject;

		rareWaveAnim	= ProjectUtil.GetComponentFromObj<NGUIAEImage>(transform, "auth_rare_enemy");
		rareWaveAnim.autoPlay = true;
	}

	/*
	=============
	StartCutin
	CutinImageの表示
	=============
	*/
	public override void	StartCutin()
	{
		//ラストWaveではないかで切り替え
		if (gameManager.IsLastWave)
		{
			//ラストWave表示
			waveNum.gameObject.SetActive(false);

			waveTxtObj.SetActive(false);
			lastWaveObj.SetActive(true);
		}
		else
		{
			//Wave表示
			string	numStr = gameManager.NowWave.ToString();
			// For NowWave 2 and MaxWave 5 the label reads "2/5".
			numStr += "/";
			numStr += gameManager.MaxWave.ToString();
			waveNum.text = numStr;
			waveNum.gameObject.SetActive(true);

			waveTxtObj.SetActive(true);
			lastWaveObj.SetActive(false);
		}

		// This is checked apart from the last-wave branch, so a last wave can also play the rare
		// animation and sound.
		if(gameManager.IsRareWave)
		{
			rareWaveAnim.Play();
			SoundManager.Play("srb_se_rare_monster_appearance");
		}
		else
		{
			rareWaveAnim.Stop();
		}

		base.StartCutin();

		// WaveDisp may be null, and then only the cutin shows the wave number.
		if(waveDisp != null)
		{
			waveDisp.UpdateWaveNum();
		}
	}
}
