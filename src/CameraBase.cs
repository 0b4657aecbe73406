/*
 * Abstract base for battle camera modes. Subclasses implement the request, per-frame update,
 * finish and teardown steps, and fill in the target, position, rotation and field of view exposed
 * here. The virtual members are defaults a mode can override: the next mode is PLAYING with a wait
 * of 0.5, both curves are linear, and radial blur is switched off.
 */
using UnityEngine;


public abstract class CameraBase{

	// ターゲット
	protected GameObject targetObject;
	// 位置
	protected Vector3 position;
	// 傾き
	protected Quaternion rotation;
	//视野大小
	protected float fieldOfView;

	// メインカメラ
	protected Camera mainCamera;

	
	//---------------------------------------


	/// <summary>
	/// カメラリクエスト。
	/// </summary>
	public abstract void RequestCamera();

	/// <summary>
	/// カメラアップデート
	/// </summary>
	public abstract void ProjectUpdate( float deltaTime );

	public abstract bool IsFinishCtrl();
	public abstract bool IsStay();


	/// <summary>
	/// 終了処理
	/// </summary>
	public abstract void FinishCtrl();

	/// <summary>
	/// カメラが破棄された時の処理。
	/// </summary>
	public abstract void Dest();


	public GameObject TargetObject{
		get {
			return (targetObject);
		}
		set{
			targetObject = value;
		}
	}

	public Vector3 Position {
		get {
			return position; 
		}
	}

	public Quaternion Rotation { 
		get { 
			return rotation; 
		}
	}

	//视野大小
	public float FieldOfView { 
		get {
			return fieldOfView; 
		}
	}


	public virtual CameraManager.CAMERA_TYPE NextType { 
		get { 
			return CameraManager.CAMERA_TYPE.PLAYING;
		}
	}

	public virtual float NextChangeWait { 
		get {
			return 0.5f; 
		}
	}


	public virtual float EvaluatePositionCurve( float t ) {
		// Identity curve: t maps straight to t, giving linear interpolation unless a subclass
		// overrides it.
		return t;
	}

	public virtual float EvaluateRotateCurve( float t ) {
		return t;
	}

	public virtual void UpdateRadialBlur( CC_RadialBlur inRadialBlur, float t ) {
		// The default disables the blur component on every call, whatever t is.
		inRadialBlur.enabled = false;
	}
}
