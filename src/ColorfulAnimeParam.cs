/*
 * Copies its own settings onto the CC_ camera effect components on the same object every frame.
 * Initialize, called from Awake, finds each component, clears every flag and disables each effect
 * it found. Update then enables each effect to match its flag and copies parameters only while
 * that effect is on. Missing components are skipped. OffColorful only clears the flags, so the
 * effects turn off at the next Update.
 */
using UnityEngine;

public class ColorfulAnimeParam : ProjectBehaviour {
	
	public bool	isTechniColor;
	/// <summary>
	/// Range attributes limit only the inspector sliders; values set from code are passed through
	/// unclamped.
	/// </summary>
	[Range(0, 8)]
	public float technicolorExposure = 4.0f;
	public Vector3 technicolorBalance = new Vector3(0.25f, 0.25f, 0.25f);
	[Range(0, 1)]
	public float technicolorAmount = 0.5f;
	
	public bool isRadialBlur;
	[Range(0, 1)]
	public float radialblurAmount = 0.1f;
	[Range(2, 24)]
	public int radialblurSamples = 10;
	public Vector2 radialbluCenter = new Vector2(0.5f, 0.5f);
	public int radialbluQuality = 1;
	
	public bool	isWiggle;
	public float wiggleTimer = 0;
	public float wiggleSpeed = 1;
	public float wiggleScale = 12;
	public bool wiggleAutoTimer = true;
	
	public bool	isGlitch;

	CC_Technicolor technicolor;
	CC_RadialBlur radialblur;
	CC_Wiggle wiggle;
	CC_Glitch glitch;

    public override void Initialize()
    {
		technicolor = transform.GetComponent<CC_Technicolor>();
		radialblur = transform.GetComponent<CC_RadialBlur>();
		wiggle = transform.GetComponent<CC_Wiggle>();
		glitch = transform.GetComponent<CC_Glitch>();

		// Starting with every flag false makes the first Update keep all effects off until
		// something enables them.
		isTechniColor = false;
		isRadialBlur = false;
		isWiggle = false;
		isGlitch = false;

		if (technicolor != null) {
			technicolor.enabled = false;
		}

		if (radialblur != null) {
			radialblur.enabled = false;
		}

		if (wiggle != null) {
			wiggle.enabled = false;
		}

		if (glitch != null) {
			glitch.enabled = false;
		}
    }

	public void Awake() {
		Initialize();
	}
	
	public void Update() {
		if (technicolor != null) {
			technicolor.enabled = isTechniColor;
			// Parameters are copied only while the effect is enabled, so values changed while it
			// is off take effect when it turns on.
			if (technicolor.enabled)
			{
				technicolor.exposure = technicolorExposure;
				technicolor.balance = technicolorBalance;
				technicolor.amount = technicolorAmount;
			}
		}


		if (radialblur != null) {
			radialblur.enabled = isRadialBlur;
			if (radialblur.enabled)
			{
				radialblur.quality = radialbluQuality;
				radialblur.amount = radialblurAmount;

				radialblur.center = radialbluCenter;
			}
		}
		if (wiggle != null) {
			wiggle.enabled = isWiggle;
			if (wiggle.enabled)
			{
				wiggle.timer = wiggleTimer;
				wiggle.speed = wiggleSpeed;
				wiggle.scale = wiggleScale;
				wiggle.autoTimer = wiggleAutoTimer;
			}
		}
		if (glitch != null) {
			glitch.enabled = isGlitch;
		}
	}

	/// <summary>
	/// Sets flags only; component states change at the next Update.
	/// </summary>
	public void OffColorful() {
		isTechniColor = false;
		isRadialBlur = false;
		isWiggle = false;
		isGlitch = false;
	}


}
