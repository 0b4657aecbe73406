using UnityEngine;
using System.Collections.Generic;

public class ScenarioGUIWindowAnime : ProjectBehaviour
{
    /// <summary>
    /// Order must follow WINDOW_TYPE minus its first value: entry i belongs to WINDOW_TYPE i + 1.
    /// </summary>
    public static readonly string[] WINDOW_ANIME_OBJ = {
        "gate_normal_window",
        "gate_blue_window",
        "gate_red_window",
        "shakehand_man_window",
        "shakehand_ladyL_window",
        "collabo_gerbil_window",
        "collabo_atlasflame_window",
        "collabo_motherglare_window",
        "collabo_hachudayo_window",
        "collabo_hachune_window",
        "collabo_mikudayo_window",
        "collabo_loser_window"
    };
    
    private GameObject[] prefabList;
    private int prefabIndex;

    public override void Initialize()
    {

    }

    public void Initialize(List<ScenarioConstans.WINDOW_TYPE> inList)
    {
        gameObject.SetActive(false);

        // One slot per WINDOW_TYPE except NONE. Only types in inList are loaded; the other slots
        // stay null.
        prefabList = new GameObject[System.Enum.GetNames(typeof(ScenarioConstans.WINDOW_TYPE)).Length - 1];

        for (int i = 0; i < prefabList.Length; i++)
        {
            if(inList.Contains( ((ScenarioConstans.WINDOW_TYPE)(i+1)) ) == false) {  continue; }

            GameObject temp = AssetUtil.InstantiateAssetBundle(WINDOW_ANIME_OBJ[i]);
            temp.transform.SetParent(transform.Find("miniwindow_Eff").transform, false);
            temp.AddComponent<NGUIAnimationUpdate>().anim = transform.GetComponent<Animation>();
            temp.SetActive(false);
            prefabList[i] = temp;
        }
        prefabIndex = -1;
    }

    /// <summary>
    /// Hides the previous frame first. NONE hides the whole window. Any other type must have been
    /// in the Initialize list, or its slot is null.
    /// </summary>
    public void SetAnime(ScenarioConstans.WINDOW_TYPE inType)
    {
        if(prefabIndex > -1)
        {
            prefabList[prefabIndex].SetActive(false);
        }

        prefabIndex = ((int)inType) - 1;

        if(inType == ScenarioConstans.WINDOW_TYPE.NONE)
        {
            gameObject.SetActive(false);
            return;
        }

        gameObject.SetActive(true);
        prefabList[prefabIndex].SetActive(true);
        Color c = transform.GetComponent<UISprite>().color;
        // The base sprite starts almost transparent; the Animation played next is relied on to
        // fade it in.
        c.a = 0.01f;
        transform.GetComponent<UISprite>().color = c;

        transform.GetComponent<Animation>().Play();
    }
}
