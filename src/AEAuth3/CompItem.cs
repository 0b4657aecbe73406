using System;
using System.Collections.Generic;

namespace AEAuth3
{
	/// <summary>
	/// A composition: its size in pixels (Y runs downward), its length in seconds, its frame rate
	/// and its layers, the first one on top.
	/// </summary>
	[Serializable]
	public class CompItem
	{
		public string name;
		public int width;
		public int height;
		public float duration;
		public float frameRate = 30;
		public List<Layer> layers = new List<Layer>();
	}
}
