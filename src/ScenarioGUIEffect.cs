/*
 * Shows overlay and underlay effect objects for one character slot, at most one of each kind at a
 * time. Initialize(GameObject) must run first: it finds every effect object by name, caches its
 * Animation and hides it. SetOverEffect and SetUnderEffect first hide the previously shown object.
 * Unless NONE is given, they then show and play the object selected by the enum value minus one,
 * at the speed taken from SPEED_RATE. Under effects also shift their shared parent up or down.
 */
using UnityEngine;
using System;

public class ScenarioGUIEffect : ProjectBehaviour 
{
	
	/// <summary>
	/// Indexed by OVER_EFFECT_TYPE minus one. eff_slashing appears twice, so two types share one
	/// object and differ only by the clip named in OVER_EFFECT_ANIME_NAME.
	/// </summary>
	public static readonly string[] OVER_EFFECT_OBJ_NAME = {
		
		"eff_slashing",
		"Item",
		"eff_in_particle_red",
		"eff_in_particle_blue",
		"eff_slashing",
		"eff_arrow"
	};
	/// <summary>
	/// An empty entry plays the object's default clip; the fifth entry plays eff_slash_reverse on
	/// the shared eff_slashing object.
	/// </summary>
	public static readonly string[] OVER_EFFECT_ANIME_NAME = {
		
		string.Empty,
		string.Empty,
		string.Empty,
		string.Empty,
		"eff_slash_reverse",
		string.Empty
	};

	public static readonly string[] UNDER_EFFECT_OBJ_NAME = {
		
		"eff_fukidashi_pinchi",
		"eff_fukidashi_hatena",
		"eff_chara_ase",
		"eff_chara_gaaan",
		"eff_chara_moyamoya",
		"eff_chara_tanoshi",
		"eff_chara_ureshi",
		"eff_mahoujin_red",
		"eff_mahoujin_blue",
		"eff_ouda_L",
		"eff_ouda_R",
		"eff_soulcode_red",
		"eff_soulcode_red_loop",
		"eff_soulcode_blue_loop",
		"eff_soulcode_blue_summon",
		"eff_out_particle"
	};
	
	
	/// <summary>
	/// Every entry is empty, so each under effect plays its default clip.
	/// </summary>
	public static readonly string[] UNDER_EFFECT_ANIME_NAME = {
		
		string.Empty,
		string.Empty,
		string.Empty,
		string.Empty,
		string.Empty,
		string.Empty,
		string.Empty,
		string.Empty,
		string.Empty,
		string.Empty,
		string.Empty,
		string.Empty,
		string.Empty,
		string.Empty,
		string.Empty,
		string.Empty
	};
	
	private Animation[] animeOverList = null;
	private Animation[] animeUnderList = null;
	
	private GameObject[] objOverList = null;
	private GameObject[] objUnderList = null;
	
	/// <summary>
	/// Index of the currently shown effect object, or -1 when none has been shown.
	/// </summary>
	private int animeOverIndex = 0;
	private int animeUnderIndex = 0;
	
	private GameObject underPosObj = null;
	
	/// <summary>
	/// Empty; the overload that takes the underlay parent does the setup.
	/// </summary>
	public override void Initialize(){}
	
	public void Initialize(GameObject underObj)
	{
		gameObject.SetActive(true);
		
		// Each length is the enum's name count minus one, which leaves out NONE; the name tables
		// must hold at least this many entries.
		animeOverList = new Animation[Enum.GetNames(typeof(ScenarioConstans.OVER_EFFECT_TYPE)).Length - 1];
		animeUnderList = new Animation[Enum.GetNames(typeof(ScenarioConstans.UNDER_EFFECT_TYPE)).Length - 1];
		
		objOverList = new GameObject[Enum.GetNames(typeof(ScenarioConstans.OVER_EFFECT_TYPE)).Length - 1];
		objUnderList = new GameObject[Enum.GetNames(typeof(ScenarioConstans.UNDER_EFFECT_TYPE)).Length - 1];
		
		for (int i = 0; i < animeOverList.Length; i++)
		{
			objOverList[i] = transform.Find(OVER_EFFECT_OBJ_NAME[i]).gameObject;
			animeOverList[i] = objOverList[i].GetComponent<Animation>();
			objOverList[i].SetActive(false);
		}
		
		// Under effects live under the height_regu child of the given object, so moving that child
		// shifts all of them at once.
		underPosObj = underObj.transform.Find("height_regu").gameObject;
		underPosObj.SetActive(true);
		
		for (int i = 0; i < animeUnderList.Length; i++)
		{
			objUnderList[i] = underPosObj.transform.Find(UNDER_EFFECT_OBJ_NAME[i]).gameObject;
			animeUnderList[i] = objUnderList[i].GetComponent<Animation>();
			objUnderList[i].SetActive(false);
		}
		
		animeOverIndex = -1;
		animeUnderIndex = -1;
	}
	
	public void SetOverEffect(ScenarioConstans.OVER_EFFECT_TYPE inType, ScenarioConstans.SPEED_TYEP inSpeedType)
	{
		// Hides the previous effect. After NONE the index still points at that object, so hiding
		// it again later does no harm.
		if((animeOverIndex >= 0) && (animeOverIndex < animeOverList.Length ))
		{
			objOverList[animeOverIndex].SetActive(false);
		}
		
		if (inType != ScenarioConstans.OVER_EFFECT_TYPE.NONE)
		{
			// Enum value 1 maps to index 0. Passing NONE only hides the current effect.
			animeOverIndex = (int)inType - 1;
			
			objOverList[animeOverIndex].SetActive(true);
			
			// Objects without an Animation component are shown but not animated.
			if (animeOverList[animeOverIndex] != null)
			{
				ProjectUtil.SetAnimationSpeed (animeOverList[animeOverIndex], ScenarioConstans.SPEED_RATE[(int)inSpeedType]);
				
				if (string.IsNullOrEmpty(OVER_EFFECT_ANIME_NAME[animeOverIndex]))
				{
					animeOverList[animeOverIndex].Play();
				}
				else
				{
					animeOverList[animeOverIndex].Play(OVER_EFFECT_ANIME_NAME[animeOverIndex]);
				}
			}
		}
	}
	
	public void SetUnderEffect(ScenarioConstans.UNDER_EFFECT_TYPE inType, ScenarioConstans.SPEED_TYEP inSpeedType, 
		ScenarioConstans.EFFECT_POS inPos)
	{
		if((animeUnderIndex >= 0) && (animeUnderIndex < animeUnderList.Length ))
		{
			objUnderList[animeUnderIndex].SetActive(false);
		}
		
		if (inType != ScenarioConstans.UNDER_EFFECT_TYPE.NONE)
		{
			animeUnderIndex = (int)inType - 1;
			
			objUnderList[animeUnderIndex].SetActive(true);
			
			if (animeUnderList[animeUnderIndex] != null)
			{
				ProjectUtil.SetAnimationSpeed (animeUnderList[animeUnderIndex], ScenarioConstans.SPEED_RATE[(int)inSpeedType]);
				
				if (string.IsNullOrEmpty(UNDER_EFFECT_ANIME_NAME[animeUnderIndex]))
				{
					animeUnderList[animeUnderIndex].Play();
				}
				else
				{
					animeUnderList[animeUnderIndex].Play(UNDER_EFFECT_ANIME_NAME[animeUnderIndex]);
				}
				
				// Shared vertical offset for all under effects: NORMAL is 0, LOW is -80 and HIGH
				// is 80, and any other value keeps the current Y. It is applied only when the
				// effect has an Animation.
				Vector3 yPos = underPosObj.transform.localPosition;
				switch (inPos)
				{
				case ScenarioConstans.EFFECT_POS.NORMAL:
					yPos.y = 0.0f;
					break;
				case ScenarioConstans.EFFECT_POS.LOW:
					yPos.y = -80.0f;
					break;
				case ScenarioConstans.EFFECT_POS.HIGH:
					yPos.y = 80.0f;
					break;
				}
				underPosObj.transform.localPosition = yPos;
			}
		}
	}
}
