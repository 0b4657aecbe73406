/*
 * Creates one character display per position slot and routes each call to it by POSITION_TYEP. It
 * also moves the slots sideways to switch between two- and three-character layouts.
 */
using UnityEngine;
using System;

public class ScenarioGUICharManager : ProjectBehaviour
{
	/// <summary>
	/// Child object names indexed by POSITION_TYEP, so their order must match that enum; the X
	/// tables below use the same order.
	/// </summary>
	public static readonly string[] POSITION_OBJ_NAME = { 
		// 中央
		"Chara_C", 
		// 右
		"Chara_R", 
		// 左
		"Chara_L" };
	
	public static readonly float[] THREE_MODE_POSITON_X = { 
		// 中央
		0, 
		// 右
		+404, 
		// 左
		-404 };
	public static readonly float[] TWO_MODE_POSITON_X = { 
		// 中央
		0, 
		// 右
		+230, 
		// 左
		-230 };
	
	private ScenarioGUICharDisp[] charDispList;
	private Transform[] posTransList;
	
	public override void Initialize ()
	{
		int Num = Enum.GetNames(typeof(ScenarioConstans.POSITION_TYEP)).Length;
		charDispList = new ScenarioGUICharDisp[Num];
		posTransList = new Transform[Num];
		// The slot object keeps its transform in posTransList, while the display component goes on
		// its Illust child. As a result, ChangeMode's slot X offsets and the display's own local
		// position add up.
		for (int i = 0; i < Num; ++i)
		{
			Transform trans = transform.Find(POSITION_OBJ_NAME[i]);
			posTransList[i] = trans;
			
			trans = trans.Find("Illust");
			charDispList[i] = trans.gameObject.AddComponent<ScenarioGUICharDisp>();
			charDispList[i].Initialize();
		}
	}
	
	public void ProjectUpdate ()
	{
		foreach(ScenarioGUICharDisp data in charDispList)
		{
			data.ProjectUpdate();
		}
	}
	
	public void DispChar(ScenarioConstans.POSITION_TYEP inType, string inPath)
	{
		charDispList[(int)inType].dispChar(inPath);
	}
	
	public void SetCharEffect(ScenarioConstans.POSITION_TYEP inType, 
		ScenarioConstans.CHAR_EFFECT_TYPE inEffectType, ScenarioConstans.SPEED_TYEP inSpeedType)
	{
		charDispList[(int)inType].setEffect(inEffectType,inSpeedType);
	}
	
	public void SetColorEffect(ScenarioConstans.POSITION_TYEP inType, 
		ScenarioConstans.CHAR_EFFECT_COLOR_TYPE inColorType)
	{
		charDispList[(int)inType].SetColorEffect(inColorType);
	}
	
	/// <summary>
	/// Only THREE and TWO pick a table; for example, THREE puts the right slot at +404 and TWO puts
	/// it at +230. Only X is rewritten, and Y and Z keep their values.
	/// </summary>
	public void ChangeMode (ScenarioConstans.MODE_TYPE inType)
	{
		float[] ModeTable = null;
		
		switch (inType)
		{
		case ScenarioConstans.MODE_TYPE.THREE:
			ModeTable = THREE_MODE_POSITON_X;
			break;
		case ScenarioConstans.MODE_TYPE.TWO:
			ModeTable = TWO_MODE_POSITON_X;
			break;
		}
		
		for (int i = 0; i < posTransList.Length; ++i)
		{
			Vector3 Posi = posTransList[i].localPosition;
			Posi.x = ModeTable[i];
			
			posTransList[i].localPosition = Posi;
		}
	}
}
