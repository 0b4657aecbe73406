using UnityEngine;

public class ScenarioGUIColorful : ProjectBehaviour 
{	
	/// <summary>
	/// Indexed by COLORFUL_TYPE; NONE (index 0) is empty because it stops the effect instead of playing
	/// one.
	/// </summary>
	public static readonly string[] COLORFUL_ANIME = 
	{
		// NORMAL
		string.Empty,
		// FLASH
		"eff_colorful_white_b",
		// STROBE_LIGHT
		"eff_colorful_strobe",
		// COLOR_TYOK
		"eff_colorful_chroma",
		// IMPRESSION
		"eff_colorful_blur01",
		// IMPRESSION_FEELING
		"eff_colorful_blur02",
		// JINK
		"eff_colorful_raster",
		// STATIC
		"eff_colorful_noise"
	};
	
	private Animation anime;
	private ColorfulAnimeParam colorfulParam;
	
	
	public override void Initialize()
	{
		gameObject.SetActive(true);
		
		anime = GetComponent<Animation>();
		
		colorfulParam = GetComponent<ColorfulAnimeParam>();
	}	
	
	public void SetColorful(ScenarioConstans.COLORFUL_TYPE inType)
	{
		if (inType == ScenarioConstans.COLORFUL_TYPE.NONE)
		{
			anime.Stop();
			
			// Stopping the animation alone can leave the last frame's settings on screen, so the
			// parameters are cleared explicitly.
			colorfulParam.OffColorful();
		}
		else
		{
			anime.Play(COLORFUL_ANIME[(int)inType]);
		}
		
	}		
}
