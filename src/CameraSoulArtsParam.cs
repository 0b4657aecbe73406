using UnityEngine;

/// <summary>
/// カメラソウルアーツ演出用パラメータ
/// </summary>
public class CameraSoulArtsParam : ProjectBehaviour 
{
    public Vector3        OFFSET_LOOKAT;    	// 注視点オフセット

    public Vector3        OFFSET_POS;      	    // カメラ終了オフセット

    public float          FIELD_OF_VIEW;        // 視野

	/// <summary>
	/// Seconds before IsFinishCtrl reports done; zero or less finishes on the first check.
	/// </summary>
	public float		  TIME;					// カメラ自体の生存時間

	public override void Initialize(){}
}
