/*
 * Serialized list of tip entries. Each has a title, text and two flags named GameoverShow and
 * FirstChapter. Initialize does nothing.
 */
using UnityEngine;
using System.Collections.Generic;

public class CmnWindowTipsData : ProjectBehaviour
{
	[System.Serializable]
	public struct TipsText
	{
		public string		title;
		public string		text;
		public bool			GameoverShow;
		public bool			FirstChapter;
	}

	// 本体
	public List<TipsText>		Text;

	//-----------------------------
	//! 初期化.
	//-----------------------------
	public override void Initialize()
	{
	}
}
