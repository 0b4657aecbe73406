/*
 * Holds per-character display tuning, the blink and voice curves, vanish and appear curves, pelvis
 * offset, shadow flag and replacement pelvis bone, and runs two countdown timers for blinking and
 * voice. DoCount lowers both timers each frame and restarts the blink timer with a new random
 * interval when it reaches zero; GetEyeAnimation and GetVoiceAnimation turn the remaining times
 * into curve values. Initialize(CharDispParam) copies another instance's settings before resetting
 * the timers.
 */
using UnityEngine;


public class CharDispParam : ProjectBehaviour
{
	//=================================================================================
	// クラスプロパティ
	//=================================================================================

	public float VoiceWait { set { voiceWait = value; } }
	public BONE_KIND BoneAsPelvis { get { return changePelvisBone ? boneAsPelvis : BONE_KIND.PELVIS; } }


	//=================================================================================
	// メンバ変数(待機時間)
	//=================================================================================

	// 瞬き
	private float eyeWait = 0;

	// ボイス
	private float voiceWait = 0;

	//=================================================================================
	// メンバ変数(サーフェス関連)
	//=================================================================================

	// 目パチ関係
	public AnimationCurve eyeAnimation;
	public float eyeInterval;
	public float eyeIntervalRange;
	public AnimationCurve voiceAnimation;

	// 消失と出現の初期設定
	public AnimationCurve vanishIntensity;
	public AnimationCurve appearIntensity;

	//=================================================================================
	// メンバ変数(その他)
	//=================================================================================

	// 腰だけ、移動量を変えたい時がある
	public Vector3 pelvisOffset;

	// キャラクターの影を消すためのフラグ
	public bool hideShadow;
	
	// 腰を別のボーンにする
	public bool changePelvisBone;
	public BONE_KIND boneAsPelvis = BONE_KIND.PELVIS;


	//=================================================================================
	// 関数群(Public)
	//=================================================================================

	// 初期化
	public override void Initialize()
	{
		// メンバ変数の初期化
		CalcEyeWait();
		// The blink timer gets a fresh random interval and any running voice countdown is
		// cancelled.
		voiceWait = 0.0f;
	}

	// 初期化
	public void Initialize(CharDispParam inParam)
	{
		// パラメータのコピー(参照じゃないぜ)
		eyeAnimation = new AnimationCurve(inParam.eyeAnimation.keys);
		eyeAnimation.preWrapMode = inParam.eyeAnimation.preWrapMode;
		eyeAnimation.postWrapMode = inParam.eyeAnimation.postWrapMode;
		eyeInterval = inParam.eyeInterval;
		eyeIntervalRange = inParam.eyeIntervalRange;
		voiceAnimation = new AnimationCurve(inParam.voiceAnimation.keys);
		voiceAnimation.preWrapMode = inParam.voiceAnimation.preWrapMode;
		voiceAnimation.postWrapMode = inParam.voiceAnimation.postWrapMode;

		vanishIntensity = new AnimationCurve(inParam.vanishIntensity.keys);
		vanishIntensity.preWrapMode = inParam.vanishIntensity.preWrapMode;
		vanishIntensity.postWrapMode = inParam.vanishIntensity.postWrapMode;
		appearIntensity = new AnimationCurve(inParam.appearIntensity.keys);
		appearIntensity.preWrapMode = inParam.appearIntensity.preWrapMode;
		appearIntensity.postWrapMode = inParam.appearIntensity.postWrapMode;

		pelvisOffset = inParam.pelvisOffset;

		hideShadow = inParam.hideShadow;

		changePelvisBone = inParam.changePelvisBone;
		boneAsPelvis = inParam.boneAsPelvis;

		// メンバ変数の初期化
		Initialize();
	}

	// 瞬き
	private void CalcEyeWait()
	{
		// The next blink comes eyeInterval plus a random extra of up to eyeIntervalRange seconds
		// later; 3 and 2 give between 3 and 5 seconds.
		eyeWait = eyeInterval + Random.Range(0, eyeIntervalRange);
	}

	// 毎フレームの処理
	public void DoCount(float deltaTime)
	{
		// 瞬き
		eyeWait = Mathf.Max(0, eyeWait - deltaTime);

		// ボイス
		voiceWait = Mathf.Max(0, voiceWait - deltaTime);

		// 瞬きが終わっていたら、次の間隔を計算する
		if (eyeWait <= 0)
		{
			CalcEyeWait();
		}
	}

	// 目パチの経過を返す
	public float GetEyeAnimation()
	{
		// The curve is read only in the last second before the blink timer runs out, its input
		// rising from 0 toward 1; 0.25 s left evaluates the curve at 0.75.
		if (eyeWait <= 1)
		{	// この範囲の間だけ機能する
			return eyeAnimation.Evaluate(1 - eyeWait);
		}
		return 0;
	}

	// ボイスの経過を返す
	public float GetVoiceAnimation()
	{
		if (voiceWait > 0)
		{
			// The curve is read at the remaining voice time, so its input runs down from the value
			// set through VoiceWait to 0.
			return voiceAnimation.Evaluate(voiceWait);
		}
		return 0;
	}
}
