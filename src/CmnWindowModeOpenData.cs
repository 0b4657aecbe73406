/*
 * Serializable list of mode-open popup entries. Each holds a TYPE plus the message, character,
 * line, info texture name and jump text that CmnWindowModeOpen displays.
 */
using UnityEngine;
using System.Collections.Generic;

public class CmnWindowModeOpenData : MonoBehaviour
{
	[System.Serializable]
	public class ModeOpen
	{
		public CmnWindowModeOpen.TYPE		type;
		public string		message;
		public string		chara;
		[Multiline]
		public string		serif;
		public string		info;
		public string		jump;

		public ModeOpen(ModeOpen mo)
		{
			type = mo.type;
			message = mo.message;
			chara = mo.chara;
			serif = mo.serif;
			info = mo.info;
			jump = mo.jump;
		}
	}

	// 本体
	public List<ModeOpen>		modeOpen;
}
