using System.Collections.Generic;
using UnityEngine;

namespace AEAuth3
{
	/// <summary>
	/// An exported animation project, loaded from asset bundles: its compositions (the first one is
	/// played) and the footages their layers show.
	/// </summary>
	public class SourceClip : ScriptableObject
	{
		public List<CompItem> compositions = new List<CompItem>();
		public List<FootageItem> footages = new List<FootageItem>();
	}
}
