using System;
using System.Collections.Generic;

namespace AEAuth3
{
	/// <summary>
	/// A picture or a numbered picture sequence: one file per frame, shown at frameRate frames per
	/// second of its layer's source time.
	/// </summary>
	[Serializable]
	public class FootageItem
	{
		public string name;
		public int itemFlags;		// ItemFlag
		public int width;
		public int height;
		public float frameRate = 30;
		public List<FileSource> files = new List<FileSource>();
	}
}
