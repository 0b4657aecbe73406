/*
 * Each LateUpdate walks this object and all its descendants. Materials using the
 * SRB/TransparentCtrl shader are switched between opaque and alpha blending, based on the alpha of
 * _TintColor in their property block.
 */
using UnityEngine;

public class TransparentCtrl : ProjectBehaviour {

	public TransparentCtrl(){}
	
	// ------------------------------------------------------------
	public override void Initialize(){}
	
	// ------------------------------------------------------------
	public void setShader( Transform inObj )
	{
		if (inObj != null) {
			Renderer aRen = inObj.GetComponent<Renderer>();
			if( aRen != null && aRen.material.shader.name == "SRB/TransparentCtrl" )
			{
				MaterialPropertyBlock block = new MaterialPropertyBlock();
				aRen.GetPropertyBlock( block );
				Color tintColor = block.GetVector( "_TintColor" );
				// Below queue 3000, an alpha under 0.5 moves the material to SrcAlpha blending at
				// queue 3000. At 3000 or above, an alpha of 0.5 or more returns it to One/Zero and
				// -1, the shader's own queue. For example, alpha 0.3 at queue 2000 switches once
				// and then stays put.
				if ( aRen.material.renderQueue < 3000 )
				{
					if ( tintColor.a < 0.5f )
					{
						aRen.material.SetInt("_SrcBlend", (int)UnityEngine.Rendering.BlendMode.SrcAlpha);
						aRen.material.SetInt("_DstBlend", (int)UnityEngine.Rendering.BlendMode.OneMinusSrcAlpha);
						aRen.material.renderQueue = 3000;
					}
				}
				else
				{
					if ( 0.5f <= tintColor.a )
					{
						aRen.material.SetInt("_SrcBlend", (int)UnityEngine.Rendering.BlendMode.One);
						aRen.material.SetInt("_DstBlend", (int)UnityEngine.Rendering.BlendMode.Zero);
						aRen.material.renderQueue = -1;
					}
				}
			}
			
			for( int i=0; i<inObj.childCount; i+= 1 )
			{
				setShader( inObj.GetChild( i ) );
			}
		};
	}
	
	// ------------------------------------------------------------
	public void LateUpdate()
	{
		setShader( this.transform );
	}
	
	
}
