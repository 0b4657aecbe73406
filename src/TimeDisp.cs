/*
 * Shows the remaining play time in whole seconds, rounded up. CalcTime reacts only when the shown
 * second changes. From 10 down it replays a blink tween with the new number and, above 0, the
 * countdown cut-in. At exactly 30 it starts the time-limit cut-in. It then colours the number
 * white, yellow or red by range. Initialize runs CalcTime once, and ProjectUpdate runs it every
 * frame.
 */
using UnityEngine;

/// <summary>
/// 時間表示の管理クラス.
/// </summary>
public class TimeDisp : ProjectBehaviour
{
	#region private フィールド
	/// <summary>
	/// 秒単位の残時間.
	/// </summary>
	private int timeSecond;

	/// <summary>
	/// 残時間表示部のラベル.<br />
	/// 整数部分.
	/// </summary>
	private UILabel timeNum;

	/// <summary>
	/// 残時間が10秒以内だった時の点滅表示部.
	/// </summary>
	private UILabel timeTweenNum;

	/// <summary>
	/// 点滅Tween.
	/// </summary>
	private UIPlayTween tween;

	/// <summary>
	/// ゲームマネージャー
	/// </summary>
	private GameManager gameManager;

	/// <summary>
	/// 残り10秒のカットイン
	/// </summary>
	private CountDownCutin countDownCutin;

	/// <summary>
	/// 残り30秒のカットイン
	/// </summary>
	private AEAnimCutin timeLimitCutin;
	#endregion

	#region private 関数
	/// <summary>
	/// 時間を計算し表示する.
	/// </summary>
	private void CalcTime()
	{
		// Rounding up means 9.2 seconds left shows 10, and 0 appears only when no time remains.
		int nowTime = Mathf.CeilToInt(gameManager.RestPlayTime);
		// timeSecond starts at 0, so the first call with any other value counts as a change. A
		// starting time of exactly 30 therefore fires the 30-second cut-in during Initialize.
		if (timeSecond != nowTime)
		{
			// 残り時間が10秒を切ったら 点滅演出を実行.
			if (nowTime <= 10)
			{
				tween.gameObject.SetActive(true);
				tween.Play(true);
				// 次の数値をセット.
				timeTweenNum.text = nowTime.ToString();
				// カウントダウンの叫びを発動
				if (nowTime > 0)
				{
					// No countdown cut-in plays for 0.
					countDownCutin.StartCutin();
				}
			}
			// 残り30秒でるアナウンスを発動
			if (nowTime == 30)
			{
				timeLimitCutin.StartCutin();
			}
		}
		// Stored every call, so each second's effects fire once per change.
		timeSecond = nowTime;
		timeNum.text = timeSecond.ToString();
		// タイムカラーを変更.
		if (timeSecond <= 10)
		{
			// Colours by range: red at 10 or below, yellow at 30 or below, and white to grey above
			// that.
			timeNum.gradientTop = ProjectUtil.GetColorFromInt(255, 0, 0, 255);
			timeNum.gradientBottom = ProjectUtil.GetColorFromInt(150, 0, 0, 255);
		}
		else if (timeSecond <= 30)
		{
			timeNum.gradientTop = ProjectUtil.GetColorFromInt(255, 255, 0, 255);
			timeNum.gradientBottom = ProjectUtil.GetColorFromInt(195, 173, 0, 255);
		}
		else
		{
			timeNum.gradientTop = ProjectUtil.GetColorFromInt(255, 255, 255, 255);
			timeNum.gradientBottom = ProjectUtil.GetColorFromInt(109, 109, 109, 255);
		}
	}
	#endregion

	#region ProjectBehaviour メンバ
	/// <summary>
	/// 初期化処理.
	/// </summary>
	public override void Initialize()
	{
	}

	/// <summary>
	/// 初期化処理を行います
	/// </summary>
	/// <param name="inGameManager">ゲームマネージャー</param>
	/// <param name="inCountDownCutin">カウントダウンカットイン</param>
	/// <param name="inTimeLimitCutin">残り30秒カットイン</param>
	public void Initialize(GameManager inGameManager, CountDownCutin inCountDownCutin, AEAnimCutin inTimeLimitCutin)
	{
		gameManager = inGameManager;
		countDownCutin = inCountDownCutin;
		timeLimitCutin = inTimeLimitCutin;

		// ラベル.
		timeNum = ProjectUtil.GetComponentFromObj<UILabel>(transform, "Num_time");

		// 残り10秒時の演出用.
		GameObject tObj = gameObject.transform.Find("Num_time_fade").gameObject;
		// The blink tween is added to the "Num_time_fade" child. It targets this object and its
		// children, resets on each play and uses tween group 0.
		tween = tObj.AddComponent<UIPlayTween>();
		tween.tweenTarget = gameObject;
		tween.includeChildren = true;
		tween.resetOnPlay = true;
		tween.tweenGroup = 0;
		timeTweenNum = tObj.GetComponent<UILabel>();

		CalcTime();
	}

	/// <summary>
	/// 毎フレームの更新処理.
	/// </summary>
	public void ProjectUpdate()
	{
		CalcTime();
	}
	#endregion
}
