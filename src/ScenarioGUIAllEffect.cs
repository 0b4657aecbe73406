/*
 * Plays full-screen effect animations on two layers. The over layer uses asset bundle instances
 * parented under this object, and the under layer uses a supplied object or children of it.
 * Initialize(GameObject, List) must run before either setter; it fills parallel Animation and
 * GameObject arrays indexed by enum value minus one. Each setter stops and hides its layer's
 * current effect. For a value above NONE it then shows the new effect, applies the speed rate and
 * plays the clip named for that slot. Each layer keeps its own current index, which starts at -1.
 */
using System.Collections.Generic;

using UnityEngine;

public class ScenarioGUIAllEffect : ProjectBehaviour
{
	/// <summary>
	/// Asset names instantiated for over effects, indexed by enum value minus one.
	/// </summary>
	public static readonly string[] ALL_OVER_EFFECT_ANIME_NAME_B_OBJ = new string[]
	{
        "eff_break",
        "eff_Fadeout_black_black",
        "eff_Fadeout_red_black",
        "eff_Fadeout_blue_white",
        "eff_fugitivedust",
	};

    /// <summary>
    /// Clip names played on the over instances, paired by index with the asset names above.
    /// </summary>
    public static readonly string[] ALL_OVER_EFFECT_ANIME_NAME_B = new string[]
	{
        "ef_all_break",
        "eff_Fadeout_soulcode_black_black",
        "eff_Fadeout_soulcode_red_black",
        "eff_Fadeout_soulcode_blue_white",
        "eff_fugitivedust",
	};

	/// <summary>
	/// A non-empty entry marks a slot that plays on the under object's own Animation instead of a
	/// child; only the first entry is set.
	/// </summary>
	public static readonly string[] ALL_UNDER_EFFECT_ANIME_NAME_A = new string[]
	{
		"eff_all_quake",
        string.Empty,
        string.Empty,
        string.Empty,
        string.Empty,
	};

	/// <summary>
	/// Child names looked up under "All_Effect" for slots whose entry in
	/// ALL_UNDER_EFFECT_ANIME_NAME_A is empty.
	/// </summary>
	public static readonly string[] ALL_UNDER_EFFECT_ANIME_NAME_B_OBJ = new string[]
	{
        string.Empty,
        "eff_all_002",
        "eff_all_001",
        "eff_all_001",
        "eff_all_001",
	};

    /// <summary>
    /// Clip played for each under slot once its object has been shown.
    /// </summary>
    public static readonly string[] ALL_UNDER_EFFECT_ANIME_NAME_B = new string[]
	{
		"eff_all_quake",
        string.Empty,
        "eff_all_flash",
        "eff_all_flash",
        "eff_all_flash",
	};

    private Animation[] animeOverList;
    private GameObject[] objOverList;
    private Animation[] animeUnderList;
    private GameObject[] objUnderList;
    private int animeOverIndex;
    private int animeUnderIndex;

    #region ProjectBehaviour override 関数

    public override void Initialize()
    {
    }

    #endregion

    public void Initialize(GameObject underObj, List<ScenarioConstans.ALL_OVER_EFFECT_TYPE> inList)
    {
        gameObject.SetActive(true);
        // Over and under arrays each get one slot per enum value except NONE.
        animeOverList = new Animation[System.Enum.GetNames(typeof(ScenarioConstans.ALL_OVER_EFFECT_TYPE)).Length - 1];
        objOverList = new GameObject[System.Enum.GetNames(typeof(ScenarioConstans.ALL_OVER_EFFECT_TYPE)).Length - 1];
        animeUnderList = new Animation[System.Enum.GetNames(typeof(ScenarioConstans.ALL_UNDER_EFFECT_TYPE)).Length - 1];
        objUnderList = new GameObject[System.Enum.GetNames(typeof(ScenarioConstans.ALL_UNDER_EFFECT_TYPE)).Length - 1];
        
        for (int i = 0; i < animeOverList.Length; ++i)
        {
            // Only requested over types are instantiated; the rest stay null.
            if (!inList.Contains((ScenarioConstans.ALL_OVER_EFFECT_TYPE)(i + 1)))
            {
                continue;
            }

            GameObject obj = AssetUtil.InstantiateAssetBundle(ALL_OVER_EFFECT_ANIME_NAME_B_OBJ[i]);
            // Passing false keeps the instance's local position, rotation and scale, now relative
            // to this object.
            obj.transform.SetParent(transform, false);
            animeOverList[i] = obj.GetComponent<Animation>();
            objOverList[i] = obj;
            objOverList[i].gameObject.SetActive(false);
        }

        for (int i = 0; i < animeUnderList.Length; ++i)
        {
            // Slots with a root clip share the under object itself and leave it active; the other
            // slots use a named child that starts hidden.
            if (ALL_UNDER_EFFECT_ANIME_NAME_A[i] != string.Empty)
            {
                animeUnderList[i] = underObj.GetComponent<Animation>();
                objUnderList[i] = underObj;
            }
            else
            {
                // The "All_Effect" child is found first, then the slot's named child beneath it.
                GameObject obj = underObj.transform.Find("All_Effect").gameObject;
                obj = obj.transform.Find(ALL_UNDER_EFFECT_ANIME_NAME_B_OBJ[i]).gameObject;
                animeUnderList[i] = obj.GetComponent<Animation>();
                objUnderList[i] = obj;
                objUnderList[i].gameObject.SetActive(false);
            }
        }
        animeOverIndex = -1;
        animeUnderIndex = -1;
    }

    // 希望があればEnum指定でEffectを与えていく形
    public void SetOverEffect(ScenarioConstans.ALL_OVER_EFFECT_TYPE inType, ScenarioConstans.SPEED_TYEP inSpeedType)
    {
        // The range check lets the starting index of -1 skip the teardown.
        if (animeOverIndex >= 0 && animeOverIndex < animeOverList.Length)
        {
            if (animeOverList[animeOverIndex] != null)
            {
                animeOverList[animeOverIndex].Stop();
            }
            animeOverList[animeOverIndex].gameObject.SetActive(false);
        }

        if (inType > ScenarioConstans.ALL_OVER_EFFECT_TYPE.NONE)
        {
            // Enum value minus one gives the slot; for example, value 2 uses slot 1 and plays
            // ALL_OVER_EFFECT_ANIME_NAME_B[1].
            animeOverIndex = (int)inType - 1;
            animeOverList[animeOverIndex].gameObject.SetActive(true);
            if (animeOverList[animeOverIndex] != null)
            {
                // 速度調整
                ProjectUtil.SetAnimationSpeed(animeOverList[animeOverIndex], ScenarioConstans.SPEED_RATE[(int)inSpeedType]);
                animeOverList[animeOverIndex].Play(ALL_OVER_EFFECT_ANIME_NAME_B[animeOverIndex]);
            }
        }
    }

    // 希望があればEnum指定でEffectを与えていく形
    public void SetUnderEffect(ScenarioConstans.ALL_UNDER_EFFECT_TYPE inType, ScenarioConstans.SPEED_TYEP inSpeedType)
    {
        if (animeUnderIndex >= 0 && animeUnderIndex < animeUnderList.Length)
        {
            if (animeUnderList[animeUnderIndex] != null)
            {
                animeUnderList[animeUnderIndex].Stop();
            } 
            // Only child slots are hidden here, and the root under object stays active.
            if (ALL_UNDER_EFFECT_ANIME_NAME_A[animeUnderIndex] == string.Empty)
            {
                objUnderList[animeUnderIndex].SetActive(false);
            }
        }

        if (inType > ScenarioConstans.ALL_UNDER_EFFECT_TYPE.NONE)
        {
            animeUnderIndex = (int)inType - 1;
            objUnderList[animeUnderIndex].SetActive(true);
            // Several slots name the same child in ALL_UNDER_EFFECT_ANIME_NAME_B_OBJ, so this tint
            // is what sets them apart; other types keep the sprite's current color.
            switch (inType)
            {
                case ScenarioConstans.ALL_UNDER_EFFECT_TYPE.FLASH:
                    objUnderList[animeUnderIndex].GetComponent<UISprite>().color = Color.white;
                    break;
                case ScenarioConstans.ALL_UNDER_EFFECT_TYPE.RED_FLASH:
                    objUnderList[animeUnderIndex].GetComponent<UISprite>().color = Color.red;
                    break;
                case ScenarioConstans.ALL_UNDER_EFFECT_TYPE.BLUE_FLASH:
                    objUnderList[animeUnderIndex].GetComponent<UISprite>().color = ProjectUtil.GetColorFromInt(173, 255, 255);
                    break;
            }

            if (animeUnderList[animeUnderIndex] != null)
            {
                ProjectUtil.SetAnimationSpeed(animeUnderList[animeUnderIndex], ScenarioConstans.SPEED_RATE[(int)inSpeedType]);
                animeUnderList[animeUnderIndex].Play(ALL_UNDER_EFFECT_ANIME_NAME_B[animeUnderIndex]);
            }
        }
    }
}
