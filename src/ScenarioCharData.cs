/*
 * Serializable record of one scenario character: its type plus three strings (data path, data name
 * and display name), all set through the constructor.
 */
using System;
using UnityEngine;

//キャラの設定用構造体
[Serializable]
public class ScenarioCharData{
	public ScenarioConstans.CHARA_TYPE	type;
	public string dataPath;
	public string dataName;
	public string dispName;
	public ScenarioCharData( ScenarioConstans.CHARA_TYPE inType, string indataPath, string inDataName, string inDispName ){
		type	= inType;
		dataPath = indataPath;
		dataName = inDataName;
		dispName = inDispName;
	}
}
