/*
 * A variant of the square frame that marks only the two corners on the negative z side, using the
 * pattern and one clone. The base class Awake calls this override. The base OnDestroy then
 * destroys only clone1, since clone2 and clone3 stay null.
 */
using UnityEngine;

public class RangeFrameWide : RangeFrameSquare {
	
	public override void setSize( float width, float height )
	{
		if ( gameObject != null )
		{
			Transform anObj = ProjectUtil.findObj( gameObject.transform, "base" );
			if ( anObj )
			{
				anObj.localScale = new Vector3( width, 1, height );
			}
			if ( original == null ) {
				Transform pattern = ProjectUtil.findObj( gameObject.transform, "pattern" );
				if ( pattern ) {
					original = pattern.gameObject;
					clone1 = GameObject.Instantiate( original ) as GameObject;
					
					Transform parent = pattern.parent;
					
					clone1.transform.parent = parent;
				}
			}
			
			
			float sqSize = (width < height) ? width : height;
			sqSize *= 0.4f;
			width *= 0.5f;
			width -= sqSize * 0.5f;
			height *= 0.5f;
			height -= sqSize * 0.5f;
			
			if ( original != null )
			{
				// This uses the same inset as the square frame: width 4 and height 2 place markers
				// at (1.6, -0.6) and (-1.6, -0.6).
				original.transform.localPosition = new Vector3( width, 0, -height );
				original.transform.localEulerAngles = new Vector3( 0, 90, 0 );
				original.transform.localScale = new Vector3( sqSize, 1, sqSize );
			}
			if ( clone1 != null )
			{
				clone1.transform.localPosition = new Vector3( -width, 0, -height );
				clone1.transform.localEulerAngles = new Vector3( 0, 180, 0 );
				clone1.transform.localScale = new Vector3( sqSize, 1, sqSize );
			}
		}
	}
}
