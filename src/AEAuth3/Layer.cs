using System;

namespace AEAuth3
{
	/// <summary>
	/// A layer of a composition. Times are in the composition's seconds; position and anchor in
	/// pixels, scale as a factor (1 = 100%), rotation in degrees (clockwise on screen), opacity 0..1.
	/// Its source is a composition or a footage of the renderer, by index; with timeRemap keys the
	/// source time is read from them, else it is the time less startTime.
	/// </summary>
	[Serializable]
	public class Layer
	{
		public string name;
		public byte type;				// LayerType
		public int layerFlags = LayerFlag.VideoActive;	// LayerFlag
		public byte blendingMode;		// BlendingMode
		public int parent = -1;			// 親レイヤー (同じコンポジション内の番号)
		public byte sourceType;			// ItemType.Comp / ItemType.Footage
		public int sourceIndex = -1;	// ソースの番号
		public float inPoint;
		public float outPoint = float.MaxValue;
		public float startTime;

		public AnimCurve timeRemap = new AnimCurve();
		public AnimCurve anchorX = new AnimCurve(0), anchorY = new AnimCurve(0), anchorZ = new AnimCurve(0);
		public AnimCurve positionX = new AnimCurve(0), positionY = new AnimCurve(0), positionZ = new AnimCurve(0);
		public AnimCurve scaleX = new AnimCurve(1), scaleY = new AnimCurve(1), scaleZ = new AnimCurve(1);
		public AnimCurve rotationX = new AnimCurve(0), rotationY = new AnimCurve(0), rotationZ = new AnimCurve(0);
		public AnimCurve opacity = new AnimCurve(1);
	}
}
