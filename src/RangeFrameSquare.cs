/*
 * Sizes a rectangular range frame and places a marker at each of its four corners. The first
 * setSize that finds the pattern child copies it three times under the same parent. Later calls
 * reuse those copies and only move and rescale them. OnDestroy destroys the three copies.
 */
using UnityEngine;

public class RangeFrameSquare : ProjectBehaviour {
	/// <summary>
	/// These are protected so that RangeFrameWide can reuse the same pattern and clones.
	/// </summary>
	protected GameObject	original = null;
	protected GameObject	clone1 = null;
	protected GameObject	clone2 = null;
	protected GameObject	clone3 = null;

	public float squareWidth = 1.0f;
	public float squareHeight = 1.0f;
	
	public override void Initialize(){
	}

	public virtual void setSize( float width, float height )
	{
		if ( gameObject != null )
		{
			Transform anObj = ProjectUtil.findObj( gameObject.transform, "base" );
			if ( anObj )
			{
				anObj.localScale = new Vector3( width, 1, height );
			}
			// Clones are made only once, when the pattern is first found. While no pattern exists,
			// every call searches again.
			if ( original == null ) {
				Transform pattern = ProjectUtil.findObj( gameObject.transform, "pattern" );
				if ( pattern ) {
					original = pattern.gameObject;
					clone1 = GameObject.Instantiate( original ) as GameObject;
					clone2 = GameObject.Instantiate( original ) as GameObject;
					clone3 = GameObject.Instantiate( original ) as GameObject;
					
					Transform parent = pattern.parent;

					clone3.transform.parent = parent;
					clone2.transform.parent = parent;
					clone1.transform.parent = parent;
				}
			}
			
			
			// Markers are 40% of the shorter side and are inset by half their own size. For
			// example, width 4 and height 2 give a marker size of 0.8 and corners at (±1.6, ±0.6).
			float sqSize = (width < height) ? width : height;
			sqSize *= 0.4f;
			width *= 0.5f;
			width -= sqSize * 0.5f;
			height *= 0.5f;
			height -= sqSize * 0.5f;
			
			if ( original != null )
			{
				original.transform.localPosition = new Vector3( width, 0, height );
				// Each marker turns a further 90 degrees about y: 0 at (+x,+z), then 90, 180, and
				// finally 270 at (-x,+z).
				original.transform.localEulerAngles = new Vector3( 0, 0, 0 );
				original.transform.localScale = new Vector3( sqSize, 1, sqSize );
			}
			if ( clone1 != null )
			{
				clone1.transform.localPosition = new Vector3( width, 0, -height );
				clone1.transform.localEulerAngles = new Vector3( 0, 90, 0 );
				clone1.transform.localScale = new Vector3( sqSize, 1, sqSize );
			}
			if ( clone2 != null )
			{
				clone2.transform.localPosition = new Vector3( -width, 0, -height );
				clone2.transform.localEulerAngles = new Vector3( 0, 180, 0 );
				clone2.transform.localScale = new Vector3( sqSize, 1, sqSize );
			}
			if ( clone3 != null )
			{
				clone3.transform.localPosition = new Vector3( -width, 0, height );
				clone3.transform.localEulerAngles = new Vector3( 0, 270, 0 );
				clone3.transform.localScale = new Vector3( sqSize, 1, sqSize );
			}
			
		}
	}
	
	public void Awake()
	{
		setSize( squareWidth, squareHeight );
	}
	
	public void OnDestroy () {
		if ( clone1 != null ) {
			GameObject.Destroy ( clone1 );
		}
		if ( clone2 != null ) {
			GameObject.Destroy ( clone2 );
		}
		if ( clone3 != null ) {
			GameObject.Destroy ( clone3 );
		}
		// The pattern object itself is only cleared here, not destroyed.
		original = clone1 = clone2 = clone3 = null;
	}
}
