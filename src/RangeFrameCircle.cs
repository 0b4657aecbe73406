/*
 * Scales a circular range marker so its diameter is twice the radius. Awake applies this once from
 * circleRange.
 */
using UnityEngine;

public class RangeFrameCircle : ProjectBehaviour {

	public float circleRange = 1.0f;
	
	public override void Initialize(){
	}
	
	public void setSize( float radius )
	{
		if ( gameObject != null )
		{
			Transform anObj = ProjectUtil.findObj( gameObject.transform, "base" );
			if ( anObj && anObj.parent != null )
			{
				// For example, a radius of 1.5 gives a scale of (3, 1, 3).
				anObj.parent.localScale = new Vector3( radius * 2.0f, 1, radius * 2.0f );
			}
		}
	}

	public void Awake()
	{
		setSize( circleRange );
	}
	
	public void OnDestroy () {
	}
	
}
