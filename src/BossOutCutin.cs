/*
 * Plays the Fade animation as the boss exit cut-in, with its out time set to 0.5. The cut-in stops
 * and hides itself once that animation is no longer playing.
 */
using UnityEngine;
using AEAuth3;

public class BossOutCutin : CutinController
{
	NGUIAEImage fadeAnim;

	public BossOutCutin()
	{
	}

	public void Initialize(GameObject inAnimeObj)
	{
		base.Initialize (inAnimeObj, string.Empty);

		fadeAnim = ProjectUtil.GetComponentFromObj<NGUIAEImage>(AnimObj, "Fade");
		// Outの時間を設定.
		fadeAnim.playOutTime = 0.5f;
		fadeAnim.Stop ();
	}

	public override void ProjectUpdate (float deltaTime)
	{
		if (isPlaying && fadeAnim.IsPlaying () == false) {
			StopCutin();
			isPlaying = false;
		}
	}

	public override void StartCutin ()
	{
		AnimObj.SetActive (true);
		fadeAnim.Play();
		isPlaying = true;
	}

	public override void StopCutin ()
	{
		fadeAnim.Stop ();
		AnimObj.SetActive (false);
		isPlaying = false;
	}
}
