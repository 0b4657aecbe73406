/*
 * Keeps full-screen animation objects, created up front only for the types a scenario requests,
 * and switches which one is shown. Initialize must run first: it fills a slot array indexed by
 * enum value minus one and keeps the normal UI and effect roots. SetAnime hides the current object
 * and then either shows the new one while hiding both roots, or, for NONE, shows the roots again.
 */
using System.Collections.Generic;

using UnityEngine;

public class ScenarioGUIAllAnime
{
    /// <summary>
    /// Asset names indexed by enum value minus one, so entry 0 belongs to the first value after
    /// NONE and the order must follow the enum.
    /// </summary>
    public static readonly string[] ALL_ANIME_OBJ = new string[]
	{
        "SP_dive",
        "SP_hero_attack",
        "SP_Miko01_dark01",
        "SP_ilust_hero_heroine01",
        "SP_ilust_midia_heroine01",
        "SP_ilust_boss_fusion",
        "SP_ilust_rororia",
        "SP_gate_warp",
        "SP_glanidia_map",
        "SP_forest_gate_dark",
        "SP_ilust_marinka",
	};

    private GameObject[] prefabList;
    private GameObject uiPrefab;
    private GameObject effPrefab;
    /// <summary>
    /// Slot of the object now shown, or -1 when none is shown.
    /// </summary>
    private int prefabIndex;

    public void Initialize(List<ScenarioConstans.ALL_ANIME_TYPE> inList, GameObject inUi, GameObject inEff)
    {
        // One slot per enum value except NONE.
        prefabList = new GameObject[System.Enum.GetNames(typeof(ScenarioConstans.ALL_ANIME_TYPE)).Length - 1];
        for (int i = 0; i < prefabList.Length; ++i)
        {
            // Slot i serves enum value i + 1, so slot 0 is value 1; types not requested leave
            // their slot null.
            if (!inList.Contains((ScenarioConstans.ALL_ANIME_TYPE)(i + 1)))
            {
                continue;
            }

            GameObject obj = AssetUtil.InstantiateAssetBundle(ALL_ANIME_OBJ[i]);
            obj.SetActive(false);
            prefabList[i] = obj;
        }

        uiPrefab = inUi;
        effPrefab = inEff;
        prefabIndex = -1;
    }

    public void SetAnime(ScenarioConstans.ALL_ANIME_TYPE inType)
    {
        if (prefabIndex > -1)
        {
            prefabList[prefabIndex].SetActive(false);
        }

        // NONE is value 0 and gives -1, so the next call skips the hide step.
        prefabIndex = (int)inType - 1;
        if (inType == ScenarioConstans.ALL_ANIME_TYPE.NONE)
        {
            uiPrefab.SetActive(true);
            effPrefab.SetActive(true);
        }
        else
        {
            prefabList[prefabIndex].SetActive(true);
            uiPrefab.SetActive(false);
            effPrefab.SetActive(false);
        }
    }
}
