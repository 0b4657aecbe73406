/*
 * Turns the object to face the effect camera each time that camera is about to render it, while
 * keeping the object's own roll.
 */
using UnityEngine;

public class LookAtCamera : ProjectBehaviour {
	//カメラ情報
	public Camera cameraToLookAt;

	public bool	VRotation = true;          //カメラに対してAxisをいじるかどうか。

	public override void Initialize() {
	}

	void Awake() {
		// Only logs; Unity calls OnWillRenderObject only for objects that have a Renderer.
		if( this.GetComponent<Renderer>() == null ) {
			Debug.LogError( "LookAtCamera.cs: Not exist renderer component. " + this.name );
            return;
		}
	}

	void OnWillRenderObject() {
        // 描画中のカメラがエフェクト用カメラでない場合は何もしない
        if ( Camera.current != EffectManager.GetCamera() ) {
			return;
		}

		cameraToLookAt = EffectManager.GetCamera();

		if( cameraToLookAt == null ) {
			return;
		}

        // Update(),LateUpdate()だとレンダーターゲットが対象のカメラと異なる可能性が出てくるため、値の更新はカメラ更新直後のこのメソッドから実行する
        {
            // The Z angle is saved so that LookAt's roll is replaced afterward by the previous
            // roll.
            float lastZValue = transform.eulerAngles.z;
            if ( VRotation ) {
                //その後にカメラをターゲットにする。
                transform.LookAt( cameraToLookAt.transform.position, cameraToLookAt.transform.up );
            }
            else {
                //フェードアウトしない用の6面体ビルボードオーラ
                Vector3 targetPos = cameraToLookAt.transform.position;
                // Moving the target to the object's own height turns the object only about the
                // vertical axis.
                targetPos.y = transform.position.y;
                transform.LookAt( targetPos, cameraToLookAt.transform.up );
            }

            //最後にZ値の修正。
            transform.eulerAngles = new Vector3( transform.eulerAngles.x, transform.eulerAngles.y, lastZValue );
        }
	}
}
