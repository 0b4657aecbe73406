using System;

namespace AEAuth3
{
	/// <summary>
	/// One file of a footage: the texture it lies on (id) and its rect there, u0/v0 at the picture's
	/// top-left corner and u1/v1 at its bottom-right.
	/// </summary>
	[Serializable]
	public class FileSource
	{
		public string name;
		public int id;
		public float u0;
		public float u1;
		public float v0;
		public float v1;
	}
}
