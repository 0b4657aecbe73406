/*
 * Shows the boss break mission cut-in in three modes, each playing a different time range of one
 * AE animation that ProjectUpdate advances by hand. IN mode shows the mission text and the
 * remaining hit or damage count. Each frame in IN mode, it updates the count and replays the meter
 * animation and sound when the condition value rises, and it shrinks the time gauges as the limit
 * rate falls. BREAK and OUT stop when their end time is reached; IN stays up until StopCutin is
 * called.
 */
using UnityEngine;
using AEAuth3;

public class BossBreakCutin : CutinController
{
	public enum MODE : int
	{
		IN = 0,
		BREAK,
		OUT
	};

	NGUIAEImage aeAnim;
	UILabel missionTextL;
	UILabel missionTextS;
	UILabel textNum;
	UILabel textUnit;
	string textSe;
	Animation textAnim;
	UISprite gaugeYellow;
	UISprite gaugeRed;
	/// <summary>
	/// Holds a MODE value as a byte; each comparison casts MODE to byte.
	/// </summary>
	byte mode;
	float playOutTime;
	ActionBase action;
	int prevCondValue;
	float prevTimeLimitRate;

	public BossBreakCutin()
	{
	}
	
	public void Initialize(GameObject inAnimeObj, string inSe)
	{
		base.Initialize (inAnimeObj, inSe);


		aeAnim = ProjectUtil.GetComponentFromObj<NGUIAEImage>(AnimObj, "Auth");
		// Auto play is off because ProjectUpdate drives playTime itself.
		aeAnim.autoPlay = false;
		aeAnim.playTime = 0.0f;
		aeAnim.Stop();
		missionTextL = ProjectUtil.GetComponentFromObj<UILabel>(AnimObj, "txt_mission_big");
		missionTextS = ProjectUtil.GetComponentFromObj<UILabel>(AnimObj.transform.Find("Base"), "txt_mission_small");
		textAnim = ProjectUtil.GetComponentFromObj<Animation>(AnimObj.transform.Find("Meter"), "Anim");
		textAnim.Stop();
		textNum = ProjectUtil.GetComponentFromObj<UILabel>(textAnim.transform, "num_hit");
		textUnit = ProjectUtil.GetComponentFromObj<UILabel>(textAnim.transform, "txt_hit");
		var updTimeGage = AnimObj.transform.Find("Meter").Find("TimeGage").gameObject;
		gaugeYellow = ProjectUtil.GetComponentFromObj<UISprite>(updTimeGage.transform, "gage_yellow");
		gaugeRed = ProjectUtil.GetComponentFromObj<UISprite>(updTimeGage.transform, "gage_red");

		mode = (byte)MODE.IN;
		playOutTime = aeAnim.playOutTime;
		action = null;
		prevCondValue = 0;
		prevTimeLimitRate = 0.0f;
	}

	public void StartCutin(ActionBase inAction, BossBreakCutin.MODE inMode)
	{
		action = inAction;

		mode = (byte)inMode;
		if (mode == (byte)BossBreakCutin.MODE.IN)
		{
			missionTextL.text = action.Text;
			missionTextS.text = action.Text;
			// Hit count wins when both the hit count bit and the damage bit are set.
			if ((action.BreakCondMask & ActionParamBase.BREAKCOND.HIT_COUNT) != 0)
			{
				textNum.text = action.BreakCondParam.ToString();
				textUnit.text = "Hit";
				textSe = "srb_se_info_hit_down";
			}
			else if ((action.BreakCondMask & ActionParamBase.BREAKCOND.DAMAGE) != 0)
			{
				textNum.text = action.BreakCondParam.ToString();
				textUnit.text = "Damage";
				textSe = "srb_se_info_hp_down";
			}
			else
			{
				textNum.text = string.Empty;
				textUnit.text = string.Empty;
				textSe = string.Empty;
			}
			prevCondValue = action.BreakCondValue;
			// Both gauges and the stored rate start at the current limit rate; the yellow gauge
			// stays hidden until the rate falls to a quarter.
			gaugeYellow.fillAmount = gaugeRed.fillAmount = prevTimeLimitRate = action.BreakTimeLimitRate;
			gaugeYellow.gameObject.SetActive(false);
		}

		StartCutin();

		switch (mode)
		{
		case (byte)BossBreakCutin.MODE.IN:
			aeAnim.playTime = 0.0f;
			playOutTime = 1.5f;
			break;
		case (byte)BossBreakCutin.MODE.BREAK:
			aeAnim.playTime = 2.0f;
			playOutTime = 2.95f;
			break;
		case (byte)BossBreakCutin.MODE.OUT:
			aeAnim.playTime = 3.0f;
			playOutTime = aeAnim.playOutTime;
			break;
		}
	}

	public override void ProjectUpdate(float deltaTime)
	{
		if (isPlaying == true)
		{
			// Clamped to the end of the range, so IN mode holds on its last frame at 1.5.
			aeAnim.playTime = Mathf.Min(aeAnim.playTime + deltaTime, playOutTime);
			if (mode != (byte)BossBreakCutin.MODE.IN && aeAnim.playTime >= playOutTime)
			{
				StopCutin();
			}
			if (mode == (byte)BossBreakCutin.MODE.IN && action != null)
			{
				if (prevCondValue < action.BreakCondValue)
				{
					// Shows what is left: a param of 10 with a value of 7 gives 3, and any value
					// past the param shows 0.
					textNum.text = Mathf.Max(0, action.BreakCondParam - action.BreakCondValue).ToString();
					textAnim.Rewind();
					textAnim.Play();
					if (string.IsNullOrEmpty(textSe) == false)
					{
						SoundManager.Play(textSe);
					}
				}
				if (prevTimeLimitRate > action.BreakTimeLimitRate)
				{
					gaugeYellow.fillAmount = gaugeRed.fillAmount = action.BreakTimeLimitRate;
					// Shows the yellow gauge on the frame where the rate crosses from above 0.25
					// to 0.25 or less.
					if (action.BreakTimeLimitRate <= 0.25f && prevTimeLimitRate > 0.25f)
					{
						gaugeYellow.gameObject.SetActive(true);
					}
				}
				prevCondValue = action.BreakCondValue;
				prevTimeLimitRate = action.BreakTimeLimitRate;
			}
		}
	}

	public override void StartCutin()
	{
		AnimObj.SetActive(true);
		aeAnim.Play();

		if (!string.IsNullOrEmpty(seName))
		{
			SoundManager.Play(seName);
		}

		isPlaying = true;
	}

	public override void StopCutin()
	{
		aeAnim.Stop();
		AnimObj.SetActive(false);

		isPlaying = false;
	}
	
	public void SetActive(bool isActive)
	{
		if (isPlaying == true)
		{
			gameObject.SetActive(isActive);
		}
	}
}
