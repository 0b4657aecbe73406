/*
 * Plays the boss entrance cut-in and mirrors two UI sprites onto camera effects: each frame while
 * playing, a sprite's active state turns its effect on or off, and its alpha sets the effect's
 * strength. Length gives the length of the Auth_Cutin_BossIn clip.
 */
using UnityEngine;

public class BossInCutin : CutinController
{
	UISprite doubleVisionColor;
	UISprite analogTVColor;
	float analogTVNoiseIntensity;

	CC_DoubleVision doubleVision;
	CC_AnalogTV analogTV;
	
	float animLength;

	public BossInCutin()
	{
	}

	// 演出の長さ
	public float Length {
		get {
			return animLength;
		}
	}

	public void Initialize(GameObject inObj, Camera inMainCamera)
	{
		base.Initialize (inObj, string.Empty);

		doubleVisionColor = ProjectUtil.GetComponentFromObj<UISprite>(inObj, "CC_DoubleVision");
		analogTVColor = ProjectUtil.GetComponentFromObj<UISprite>(inObj, "CC_AnalogTV");
		doubleVision = inMainCamera.GetComponent<CC_DoubleVision>();
		analogTV = inMainCamera.GetComponent<CC_AnalogTV>();
		// Noise intensity is read once here and written back every frame while the cut-in plays.
		analogTVNoiseIntensity = analogTV.noiseIntensity;

		animLength = cutinAnim["Auth_Cutin_BossIn"].length;
	}

	public override void ProjectUpdate(float deltaTime)
	{
		base.ProjectUpdate (deltaTime);

		if (isPlaying == true)
		{
			if (doubleVisionColor != null)
			{
				doubleVision.enabled = doubleVisionColor.gameObject.activeSelf;
				doubleVision.amount = doubleVisionColor.alpha;
			}
			if (analogTVColor != null)
			{
				analogTV.enabled = analogTVColor.gameObject.activeSelf;
				analogTV.scanlinesIntensity = analogTVColor.alpha;
				analogTV.noiseIntensity = analogTVNoiseIntensity;
			}
		}
	}

	public override void StopCutin()
	{
		base.StopCutin();

		// Both camera effects are switched off after the base stop so that they do not stay on.
		doubleVision.enabled = false;
		analogTV.enabled = false;
	}
}
