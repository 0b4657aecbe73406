/*
 * Wraps one AE animation on the animation object as a cut-in: StartCutin shows it, plays it and
 * plays an optional sound, and ProjectUpdate calls StopCutin once the animation stops playing.
 */
using UnityEngine;
using AEAuth3;

public class AEAnimCutin : CutinController
{
	protected AEAuth3.NGUIAEImage aeAnim;

	public AEAnimCutin()
	{
	}

	public override void Initialize(GameObject inAnimeObj, string inSe, CutinController inNext = null)
	{
		base.Initialize (inAnimeObj, inSe, inNext);

		aeAnim = AnimObj.GetComponent<AEAuth3.NGUIAEImage>();
		// Stopped right away so nothing plays before StartCutin.
		aeAnim.Stop ();
	}

	public override void ProjectUpdate (float deltaTime)
	{
		if (isPlaying && aeAnim.IsPlaying() == false) {
			StopCutin();
		}
	}

	public override void StartCutin ()
	{
		AnimObj.SetActive (true);
		aeAnim.Play ();

		//SE
		if (!string.IsNullOrEmpty (seName)) {
			SoundManager.Play (seName);
		}

		isPlaying = true;
	}

	public override void StopCutin ()
	{
		aeAnim.Stop ();
		AnimObj.SetActive (false);

		isPlaying = false;
	}

}
