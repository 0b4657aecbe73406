/*
 * Holds an effect prefab with position, rotation and scale offsets; Initialize copies the prefab's
 * name into effectName, or leaves it empty and logs an error when none is set.
 */
using UnityEngine;

public class EffectParam
{
	public GameObject effect = null;

	[HideInInspector]
	public string effectName;

	public Vector3 OffsetPos = Vector3.zero;
	public Vector3 OffsetRot = Vector3.zero;
	public Vector3 OffsetScale = Vector3.zero;

	public EffectParam() {
	}

	public void Initialize()
	{
		effectName = "";

		if( effect == null ) {
			Debug.LogError( "ダミーデータmodelオブジェクトが見つかりません(EffectParam.cs)" );
			return;
		}

		effectName = effect.name;
	}
}
