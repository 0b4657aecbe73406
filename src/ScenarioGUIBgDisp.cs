/*
 * Shows a scenario background texture and layers effects on it: a tint on the texture, a clip on
 * this object's Animation, and one optional extra effect object. Initialize(List) must run first;
 * it finds the texture child, builds extra objects only for requested types, and hides the
 * background until dispBg sets a texture and shows it. setEffect picks a tint and a clip by effect
 * type, and SetAddEffect swaps the single extra object shown.
 */
using System.Collections.Generic;

using UnityEngine;

public class ScenarioGUIBgDisp : ProjectBehaviour
{
    /// <summary>
    /// Indexed directly by BG_EFFECT_TYPE value, not minus one; an empty name means no clip, and
    /// the transform is then reset.
    /// </summary>
    public static readonly string[] BG_ANIME_NAME = new string[]
	{
		string.Empty,
		"eff_all_quake",
        string.Empty,
        "eff_all_quake_short",
        "bg_zoom01",
        "bg_zoom02",
        "bg_scroll01",
        "bg_scroll02",
        "bg_scroll03",
        "bg_gate_moya",
	};

	/// <summary>
	/// Indexed by BG_COLOR_TYPE value: opaque white first, then opaque black.
	/// </summary>
	public static readonly Color[] BG_EFFECT_COLOR_NAME = new Color[]
	{
		ProjectUtil.GetColorFromInt(255, 255, 255, 255),
        ProjectUtil.GetColorFromInt(0, 0, 0, 255),
	};

	/// <summary>
	/// Indexed by BG_ADD_EFFECT_TYPE value minus one; only requested types are built.
	/// </summary>
	public static readonly string[] BG_EFFECT_OBJ_NAME = new string[]
	{
        "BG_M_hakai_fire",
        "BG_forest_light",
        "BG_valtatec_op",
        "BG_gate_warp",
        "BG_redgate_mist",
        "BG_barren_light",        
	};

    private UITexture tex;
    private Animation anime;
    private GameObject[] objList;
    /// <summary>
    /// Slot of the extra effect object now shown, or -1 when none is shown.
    /// </summary>
    private int effectIndex;

    #region ProjectBehaviour override 関数

	public override void Initialize()
    {
    }

    #endregion

    public void Initialize(List<ScenarioConstans.BG_ADD_EFFECT_TYPE> inList)
    {
        tex = transform.Find("BG_tex").GetComponent<UITexture>();
        anime = gameObject.GetComponent<Animation>();
        objList = new GameObject[System.Enum.GetNames(typeof(ScenarioConstans.BG_ADD_EFFECT_TYPE)).Length - 1];

        for (int i = 0; i < objList.Length; ++i)
        {
            if (!inList.Contains((ScenarioConstans.BG_ADD_EFFECT_TYPE)(i + 1)))
            {
                continue;
            }
            GameObject mainObj = AssetUtil.InstantiateAssetBundle(BG_EFFECT_OBJ_NAME[i]);
            mainObj.transform.SetParent(transform, false);
            mainObj.SetActive(false);
            objList[i] = mainObj;
        }
        effectIndex = -1;

        gameObject.SetActive(false);       
    }

    public void ProjectUpdate()
    {
    }

    public void dispBg(string inPath)
    {
        tex.mainTexture = AssetUtil.GetAssetBundle(inPath) as Texture2D;
        gameObject.SetActive(true);
    }

    /// <summary>
    /// 背景にエフェクトをかけます。
    /// 演出的に、ぼかしをかける、色を変えるなど、ここに
    /// 入力する事はあるかと思います
    /// </summary>
    /// <param name="inType"></param>
    public void setEffect(ScenarioConstans.BG_EFFECT_TYPE inType, ScenarioConstans.SPEED_TYEP inSpeedType)
    {
        anime.Stop();
        // The quake types keep the current tint. BLACK only tints, and since the clip was just
        // stopped, no clip runs. Every other type resets to the normal tint and then runs its
        // clip.
        switch (inType)
        {
            case ScenarioConstans.BG_EFFECT_TYPE.NORMAL:
                SetColorEffect(ScenarioConstans.BG_COLOR_TYPE.NORMAL);
                SetAnimationEffect(inType, inSpeedType);
                break;
            case ScenarioConstans.BG_EFFECT_TYPE.QUAKE:
            case ScenarioConstans.BG_EFFECT_TYPE.QUAKE_SHORT:
                SetAnimationEffect(inType, inSpeedType);
                break;
            case ScenarioConstans.BG_EFFECT_TYPE.BLACK:
                SetColorEffect(ScenarioConstans.BG_COLOR_TYPE.BLACK);
                break;
            default:
                SetColorEffect(ScenarioConstans.BG_COLOR_TYPE.NORMAL);
                SetAnimationEffect(inType, inSpeedType);
                break;
        }
    }

    private void SetAnimationEffect(ScenarioConstans.BG_EFFECT_TYPE inType, ScenarioConstans.SPEED_TYEP inSpeedType)
    {
        string animeName = BG_ANIME_NAME[(int)inType];
        if (animeName == string.Empty)
        {
            anime.Stop();
            // A stopped clip leaves the transform at its last sampled pose, so position and scale
            // are reset by hand.
            transform.localPosition = Vector3.zero;
            transform.localScale = Vector3.one;
            return;
        }
        ProjectUtil.SetAnimationSpeed(anime, ScenarioConstans.SPEED_RATE[(int)inSpeedType]);
        anime.enabled = false;
        anime.enabled = true;
        anime.Play(animeName);
    }

    public void SetColorEffect(ScenarioConstans.BG_COLOR_TYPE inType)
    {
        tex.color = BG_EFFECT_COLOR_NAME[(int)inType];
    }

    public void SetAddEffect(ScenarioConstans.BG_ADD_EFFECT_TYPE inType)
    {
        if (effectIndex > -1)
        {
            objList[effectIndex].SetActive(false);
        }

        // NONE is value 0 and gives -1, so the call then only hides the previous object.
        effectIndex = (int)inType - 1;
        if (effectIndex > -1)
        {
            objList[effectIndex].SetActive(true);
        }
    }
}
