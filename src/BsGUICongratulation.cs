/*
 * Plays a congratulation effect with a title and optional coming-soon text. StartCongratulation
 * sets the labels and the WAIT state. ProjectUpdate then starts the effect with a sound and
 * switches it to looping from 2.0 s once playback reaches that point. A new touch ends the effect,
 * and the object is hidden when the out part stops playing.
 */
using UnityEngine;

// 終盤実装
using AEAuth3;

public class BsGUICongratulation : ProjectBehaviour
{
	AEAuth3.NGUIAEImage auth;
	public enum STATE
	{
		NONE,
		WAIT,
		IN,
		LOOP,
		OUT,
	};
	STATE state;
	GameObject commingSoon;
	UILabel tilte;

	// 初期化
	public override void Initialize()
	{
		gameObject.SetActive( false );
		auth = ProjectUtil.GetComponentFromObj<AEAuth3.NGUIAEImage>(transform, "Auth");
		state = STATE.NONE;
		commingSoon = transform.Find("txt_commingsoon").gameObject;
		tilte = ProjectUtil.GetComponentFromObj<UILabel>(transform, "txt_info");
	}
	public void ProjectUpdate()
	{
		if (state == STATE.WAIT)
		{
			auth.playTime = 0.0f;
			auth.playOutTime = 3.00f;
			auth.Play();
            SoundManager.Play("srb_se_chapter_clear", false);
			state = STATE.IN;
		}

		if (state == STATE.IN)
		{
			// Loop from 2.0 s; if playback has already stopped, jump back to that time.
			if (auth.playTime >= 2.00f)
			{
				auth.playLoop = true;
				auth.playInTime = 2.00f;
				if (false == auth.IsPlaying())
				{
					auth.playTime = auth.playInTime;
				}
				state = STATE.LOOP;
			}
		}

		switch (state)
		{
			case STATE.LOOP:
				if (0 < InputManager.GetTouchDataCount())
				{
					TouchData touchData = InputManager.GetTouchData(0);
					if (touchData.phase == INPUT_PHASE.BEGAN)
					{
						EndCongratulation();
					}
				}				
				break;
			case STATE.OUT:
				if (false == auth.IsPlaying())
				{
					gameObject.SetActive(false);
					state = STATE.NONE;
				}
				break;
		}
	}
	public void EndCongratulation()
	{
		// Move the end point to 3.97 s and turn looping off; ProjectUpdate hides the object once
		// playback stops.
		auth.playOutTime = 3.97f;
		auth.playLoop = false;
		state = STATE.OUT;
	}

	public void StartCongratulation(string inTitleName, bool inCommingSoon)
	{
		tilte.text = inTitleName;
		commingSoon.SetActive(inCommingSoon);

		auth.playTime = 0.0f;
		auth.playOutTime = 0.0f;
		auth.playLoop = false;
		state = STATE.WAIT;
		gameObject.SetActive(true);
	}
};// class BsGUICongratulation
