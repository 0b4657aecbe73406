/*
 * Drives two full-screen fade sprites, one on this object and one on a supplied under object, each
 * with its own Animation. Initialize(GameObject) must run first; it caches both Animations and
 * hides both objects. Each setter stops its layer's clip and hides the object for NONE or shows it
 * for any other value. It then tints the sprite by color family, sets the speed rate and plays the
 * fade-in or fade-out clip for the type.
 */
using UnityEngine;

public class ScenarioGUIAllFade : ProjectBehaviour
{
    /// <summary>
    /// Indexed by enum value minus one; entries alternate between the in and out clips, so the
    /// enum's types must alternate in the same order.
    /// </summary>
    public static readonly string[] ALL_OVER_FADE_ANIME_NAME = new string[]
	{
		"eff_all_fadein",
        "eff_all_fadeout",
        "eff_all_fadein",
        "eff_all_fadeout",
        "eff_all_fadein",
        "eff_all_fadeout",
	};

	/// <summary>
	/// Same alternating in and out layout as the over table, read by SetUnderFade.
	/// </summary>
	public static readonly string[] ALL_UNDER_FADE_ANIME_NAME = new string[]
	{
		"eff_all_fadein",
        "eff_all_fadeout",
        "eff_all_fadein",
        "eff_all_fadeout",
        "eff_all_fadein",
        "eff_all_fadeout",
	};

    private Animation animeOver;
    private Animation animeUnder;
    private int animeOverIndex;
    private int animeUnderIndex;

    #region ProjectBehaviour override 関数

    public override void Initialize()
    {
    }

    #endregion

    public void Initialize(GameObject underObj)
    {
        gameObject.SetActive(true);
        animeOver = gameObject.GetComponent<Animation>();
        // Both layers start hidden until a fade is asked for.
        animeOver.gameObject.SetActive(false);
        animeUnder = underObj.GetComponent<Animation>();
        animeUnder.gameObject.SetActive(false); 
        animeOverIndex = -1;
        animeUnderIndex = -1;
    }

    // 希望があればEnum指定でEffectを与えていく形
    public void SetOverFade(ScenarioConstans.ALL_OVER_FADE_TYPE inType, ScenarioConstans.SPEED_TYEP inSpeedType)
    {
        // Stopping first means a new fade, or NONE, cuts off any fade still running.
        animeOver.Stop();
        animeOver.gameObject.SetActive(!(inType == ScenarioConstans.ALL_OVER_FADE_TYPE.NONE));
        if (inType > ScenarioConstans.ALL_OVER_FADE_TYPE.NONE)
        {
            animeOverIndex = (int)inType - 1;
            // Each in and out pair of a color gets the same tint; a value outside these cases
            // keeps the previous tint.
            switch (inType)
            {
                case ScenarioConstans.ALL_OVER_FADE_TYPE.BLACK_IN:
                case ScenarioConstans.ALL_OVER_FADE_TYPE.BLACK_OUT:
                    animeOver.GetComponent<UISprite>().color = Color.black;
                    break;
                case ScenarioConstans.ALL_OVER_FADE_TYPE.WHITE_IN:
                case ScenarioConstans.ALL_OVER_FADE_TYPE.WHITE_OUT:
                    animeOver.GetComponent<UISprite>().color = Color.white;
                    break;
                case ScenarioConstans.ALL_OVER_FADE_TYPE.RED_IN:
                case ScenarioConstans.ALL_OVER_FADE_TYPE.RED_OUT:
                    animeOver.GetComponent<UISprite>().color = Color.red;
                    break;
            }
            ProjectUtil.SetAnimationSpeed(animeOver, ScenarioConstans.SPEED_RATE[(int)inSpeedType]);
            // For example, enum value 2 gives index 1, which plays the fade-out clip.
            animeOver.Play(ALL_OVER_FADE_ANIME_NAME[animeOverIndex]);
        }
    }

    // 希望があればEnum指定でEffectを与えていく形
    public void SetUnderFade(ScenarioConstans.ALL_UNDER_FADE_TYPE inType, ScenarioConstans.SPEED_TYEP inSpeedType)
    {
        // Same steps as SetOverFade, applied to the under object and its own table.
        animeUnder.Stop();
        animeUnder.gameObject.SetActive(!(inType == ScenarioConstans.ALL_UNDER_FADE_TYPE.NONE));
        if (inType > ScenarioConstans.ALL_UNDER_FADE_TYPE.NONE)
        {
            animeUnderIndex = (int)inType - 1;
            switch (inType)
            {
                case ScenarioConstans.ALL_UNDER_FADE_TYPE.BLACK_IN:
                case ScenarioConstans.ALL_UNDER_FADE_TYPE.BLACK_OUT:
                    animeUnder.GetComponent<UISprite>().color = Color.black;
                    break;
                case ScenarioConstans.ALL_UNDER_FADE_TYPE.WHITE_IN:
                case ScenarioConstans.ALL_UNDER_FADE_TYPE.WHITE_OUT:
                    animeUnder.GetComponent<UISprite>().color = Color.white;
                    break;
                case ScenarioConstans.ALL_UNDER_FADE_TYPE.RED_IN:
                case ScenarioConstans.ALL_UNDER_FADE_TYPE.RED_OUT:
                    animeUnder.GetComponent<UISprite>().color = Color.red;
                    break;
            }
            ProjectUtil.SetAnimationSpeed(animeUnder, ScenarioConstans.SPEED_RATE[(int)inSpeedType]);
            animeUnder.Play(ALL_UNDER_FADE_ANIME_NAME[animeUnderIndex]);
        }
    }
}
