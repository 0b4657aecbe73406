/*
 * Holds stage appearance data as inspector fields. The stage has near, middle and far object
 * lists; the near and middle lists also carry a display distance and an X offset. The data also
 * names effects, the light and render setting for normal and Auth display, and the grass objects
 * with their speed and power. A list of ProveChange steps holds the visual settings for each
 * phase. Initialize does nothing.
 */
using UnityEngine;
using System.Collections.Generic;

public class CbDatasStage : ProjectBehaviour
{
	[System.Serializable]
	public class ObjectData
	{
		public string dispObject;
		public float size;
	}
	
	public List<CbDatasStage.ObjectData> nearObjectList;
	public float nearDispDistance;
	public float nearOffsetX;
	public List<CbDatasStage.ObjectData> middleObjectList;
	public float middleDispDistance;
	public float middleOffsetX;
	public List<CbDatasStage.ObjectData> farObjectList;
	//Effect
	public List<string> effectList;

	//Light
	public string stageLight;
	//RenderSetting
	public string stageRenderSetting;

	//Authの表示
	public List<CbDatasStage.ObjectData> authObjectList;
	
	//AuthのLight
	public string authLight;
	//AuthのRenderSetting
	public string authRenderSetting;
	
	//Grassデータ
	public List<string> grassObjectList;
	/// <summary>
	/// new float() is 0.0f, so both grass values start at zero.
	/// </summary>
	public float grassSpeed = new float();
	public float grassPower = new float();
	
	//Auth
	public Color authStageColor = Color.grey;

	//稽古場の段階的変化
	[System.Serializable]
	public class ProveChange
	{
		/// <summary>
		/// Each step pairs a proveLimit with the tint, scrolling, emission and start colour to
		/// apply.
		/// </summary>
		public int proveLimit;
		public Color tintColor;
		public float scrollingSpeed;
		public float emissionRate;
		public Color startColor;
	}

	public List<CbDatasStage.ProveChange> proveChange;

	//初期化用関数
	public override void Initialize()
	{
		return;
	}
}
