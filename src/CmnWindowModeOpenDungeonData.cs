/*
 * Serializable list that pairs each mode-open TYPE with a chapter number. The copy constructor
 * duplicates both fields.
 */
using UnityEngine;
using System.Collections.Generic;

public class CmnWindowModeOpenDungeonData : MonoBehaviour
{
	[System.Serializable]
	public class ModeOpenDungeon
	{
		public CmnWindowModeOpen.TYPE type;
		public int ChapterId;

		public ModeOpenDungeon(ModeOpenDungeon mo)
		{
			type = mo.type;
			ChapterId = mo.ChapterId;
		}
	}

	// 本体
	public List<ModeOpenDungeon> modeOpenDungeon;
}
