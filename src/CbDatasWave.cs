/*
 * Names the stage data and BGM for a wave, plus a list of defence layouts that each name a deck, a
 * BGM and a boss Auth.
 */
using UnityEngine;
using System.Collections.Generic;

public class CbDatasWave : ProjectBehaviour
{
	public List<CbDatasDeckLayout> defenceLayout;
	public string loadStageDataName;//読み込むステージデータ名
	public string stageBgmName;

	//初期化用関数
	public override void Initialize()
	{
		return;
	}
}

[System.Serializable]
public class CbDatasDeckLayout
{
    public string deckName;   // パターンどり判定用
    public string bgmDataName;
    public string bossAuthName;
}
