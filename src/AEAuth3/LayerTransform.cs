using UnityEngine;

namespace AEAuth3
{
	/// <summary>
	/// Where a layer is at the last played time: active inside its in/out range (also when hidden),
	/// its opacity with that of the compositions around it, and its matrix from layer space to the
	/// renderer's space.
	/// </summary>
	public class LayerTransform
	{
		public bool active;
		public float opacity;
		public Matrix4x4 matrix;
	}
}
