/*
 * Creates one effect controller per position slot, on the same named slot objects the character
 * manager uses. It forwards over and under effect calls to the slot chosen by POSITION_TYEP.
 */
using UnityEngine;
using System;

public class ScenarioGUIEffectManager : ProjectBehaviour 
{
	private ScenarioGUIEffect[] effectList = null;
		
	public override void Initialize()
	{
		int Num = Enum.GetNames(typeof(ScenarioConstans.POSITION_TYEP)).Length;
		effectList = new ScenarioGUIEffect[Num];
		for (int i = 0; i < Num; ++i)
		{
			Transform trans = transform.Find(ScenarioGUICharManager.POSITION_OBJ_NAME[i]);
			effectList[i] = trans.gameObject.AddComponent<ScenarioGUIEffect>();
			// The slot's Illust child becomes the underlay parent, so under effects sit with the
			// character illustration.
			effectList[i].Initialize(trans.Find("Illust").gameObject);
		}
	}		
	
	public void SetOverEffect(ScenarioConstans.POSITION_TYEP inType, 
		ScenarioConstans.OVER_EFFECT_TYPE inEffectType, ScenarioConstans.SPEED_TYEP inSpeedType)
	{
		effectList[(int)inType].SetOverEffect(inEffectType, inSpeedType);
	}	

	public void SetUnderEffect(ScenarioConstans.POSITION_TYEP inType, ScenarioConstans.UNDER_EFFECT_TYPE inEffectType, 
		ScenarioConstans.SPEED_TYEP inSpeedType, ScenarioConstans.EFFECT_POS inPos)
	{
		effectList[(int)inType].SetUnderEffect(inEffectType, inSpeedType, inPos);
	}
}
