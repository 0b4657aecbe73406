/*
 * Drives the battle score HUD on top of the AEAnimCutin base. Initialize reads the current score
 * and the quest's best score, finds the labels and effect players, and registers the phase cutin
 * through the base Initialize before stopping it and setting phase 1. Each frame while active,
 * ProjectUpdate runs the base update and counts the shown score toward the manager's score. Once
 * the score passes the best score, it also steps through the high-score cutin and then the looping
 * effect. StartCutin(int) sets the phase number and plays the phase cutin and its effect.
 */
using System;
using UnityEngine;

[AddComponentMenu("System/Battle/CharBattle/GUI/ScoreDisp")]
public class CbScoreDisp : AEAnimCutin
{
	//--------------------------------------------------------------------------
	//		スコア
	//--------------------------------------------------------------------------
	
	// スコア
	private UILabel scoreText = null;

	//--------------------------------------------------------------------------
	//		データ
	//--------------------------------------------------------------------------
	
	// ゲームマネージャー
	private GameManager gameManager = null;
	// 表示用スコア
	private long prevScore = 0L;
	/// <summary>
	/// addScore is the value on screen as it climbs. addScoreDiff is the gap between the new score
	/// and the shown value, captured when the score last rose and used as a per-second rate.
	/// </summary>
	private long addScore = 0;
	private float addScoreDiff = 0f;

	// ハイスコアのオブジェクト
	private GameObject hiScoreRoot = null;

	//--------------------------------------------------------------------------
	//		スコアエフェクト
	//--------------------------------------------------------------------------

	// エフェクト
	private AEAuth3.NGUIAEImage scoreEff = null;
	private AEAuth3.NGUIAEImage scoreUpdateCutin = null;
	private AEAuth3.NGUIAEImage scoreUpdateLoop = null;

	//--------------------------------------------------------------------------
	//		手数カウント
	//--------------------------------------------------------------------------

	private int Phase {
		get { return phase; }
		// The setter writes to both phase labels, so Phase may only be set after Initialize has
		// found them.
		set {
			phase = value;
			var val = value.ToString();
			phaseCutin.text = val;
			phaseDisp.text  = val;
		}
	}

	private int phase = 0;
	private UILabel phaseCutin = null;
	private UILabel phaseDisp  = null;
	private AEAuth3.NGUIAEImage phaseEff = null;
	
	//--------------------------------------------------------------------------
	//		アクセサ
	//--------------------------------------------------------------------------
	
	public override void Initialize()
	{
	}
	
	public void Initialize(GameManager inGameManager)
	{
		// ゲーム設定
		gameManager = inGameManager;
		// スコア管理
		prevScore = gameManager.GetScore();
		// The label starts at prevScore, while the counted value starts at zero.
		addScore = 0L;
		addScoreDiff = 0f;
		// スコアテキスト
		scoreText = ProjectUtil.GetComponentFromObj<UILabel>(transform, "num_score");
		scoreText.text = prevScore.ToString();
		// ハイスコア
		hiScoreRoot = transform.Find("HighScore").gameObject;
		ProjectUtil.GetComponentFromObj<UILabel>(hiScoreRoot, "num_highscore").text = gameManager.QuestData.bestScore.ToString();
		
		// スコアエフェクト
		scoreEff = ProjectUtil.GetComponentFromObj<AEAuth3.NGUIAEImage>(transform, "Auth_ScoreEff");
		scoreUpdateCutin = ProjectUtil.GetComponentFromObj<AEAuth3.NGUIAEImage>(transform, "Auth_Cutin_Highscore");
		scoreUpdateLoop  = ProjectUtil.GetComponentFromObj<AEAuth3.NGUIAEImage>(transform, "Auth_Fnt_Highscore");
		
		scoreEff.autoPlay = true;
		scoreEff.Stop();
		scoreUpdateCutin.autoPlay = true;
		scoreUpdateCutin.Stop();
		scoreUpdateLoop.autoPlay = true;
		// Only the high-score loop is set to loop. All three effects start stopped and are played
		// later by ProjectUpdate.
		scoreUpdateLoop.playLoop = true;
		scoreUpdateLoop.Stop();

		// 手数カウント
		var phaseCount = transform.Find("PhaseCount");
		phaseDisp = ProjectUtil.GetComponentFromObj<UILabel>   (phaseCount, "num_phase");
		phaseEff  = ProjectUtil.GetComponentFromObj<AEAuth3.NGUIAEImage>(phaseCount, "Auth_Eff");
		phaseEff.Stop();

		var cutin = transform.Find("Auth_Prove_Phaseup");
		phaseCutin = ProjectUtil.GetComponentFromObj<UILabel>(cutin.Find("txt_phase"), "num_phase");
		// Registers the phase-up object as this cutin with its sound, then stops it so that it
		// stays hidden until StartCutin.
		Initialize(cutin.gameObject, "srb_se_ui_boss_buff_cutin", null);
		StopCutin();
		Phase = 1;
	}

	//--------------------------------------------------------------------------
	//		更新 & 削除
	//--------------------------------------------------------------------------
	

	public override void ProjectUpdate(float deltaTime)
	{
		// 非表示
		if (!gameObject.activeInHierarchy)
		{
			return;
		}

		base.ProjectUpdate(deltaTime);
		
		// スコア更新
		long next = gameManager.GetScore();
		if (next > prevScore)
		{
			// Example: shown 1000 and score rising to 1500 gives a rate of 500. At deltaTime 0.25,
			// each frame adds 125, so the display reaches 1500 in four frames.
			addScoreDiff = next - addScore;
			prevScore = next;
		}
		if (next > addScore)
		{
			// CeilToInt adds at least 1 per frame whenever the rate and deltaTime are positive,
			// and the clamp below stops the value from overshooting the real score.
			addScore += Mathf.CeilToInt(addScoreDiff*deltaTime);
			if (addScore > next)
			{
				addScore = next;
			}
			scoreText.text = addScore.ToString();
		}
		
		// ハイスコアのエフェクト
		if (next > gameManager.QuestData.bestScore)
		{
			// The sequence treats an inactive cutin object as not yet started. The first frame
			// over the best score plays the cutin and its sound. When the cutin finishes, the
			// high-score root is hidden, the cutin stops, and the loop and score effect start.
			// While the loop plays past 1, its play-in time is set to 1.
			if (scoreUpdateLoop.IsPlaying())
			{
				if (scoreUpdateLoop.playTime > 1f)
				{
					scoreUpdateLoop.playInTime = 1f;
				}
			}
			else
			{
				if (!scoreUpdateCutin.gameObject.activeSelf)
				{
					scoreUpdateCutin.Play();
					SoundManager.Play("srb_se_ui_highscore_cutin", false);
				}
				else
				{
					if (!scoreUpdateCutin.IsPlaying())
					{
						hiScoreRoot.SetActive(false);
						scoreUpdateCutin.Stop();
						scoreUpdateLoop.Play();
						scoreEff.Play();
					}
				}
			}
		}

		//--------------------------------------------------------------------------
		//		手数表示
		//--------------------------------------------------------------------------

		// もしもループしてたら止める
		if (phaseEff.enabled && !phaseEff.IsPlaying()) {
			// Stops the phase effect once it is still enabled but no longer playing.
			phaseEff.Stop();
		}
	}

	public void StartCutin(int inPhase) {
		// The phase number is written before the base cutin starts, so the labels already show the
		// new value.
		Phase = inPhase;
		StartCutin();
		phaseEff.Play();
	}
}
