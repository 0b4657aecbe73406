/*
 * Tracks press, release, click and drag on this object's collider through Unity's OnMouseDown and
 * OnMouseUp. Positions that InputManager.CheckDisableArea reports for mCamera are ignored. A click
 * is a release within 5 units of the press point. IsClick and IsRelease stay set until a caller
 * resets them, and IsDrag also consumes a pending release by clearing the press state. mCamera is
 * set only through UICamera.
 */
using UnityEngine;


// UIタッチのコントローラ.
public class EventController : ProjectBehaviour {

	private bool mIsClick;
	private bool mIsPress;
	private bool mIsRelease;
	private Camera mCamera;
	private Vector3 mPressPos = Vector3.zero;

    public override void Initialize()
    {
        
    }

	// ドラッグしているか.
	public bool IsDrag() {
		bool result = false;
		if (InputManager.CheckDisableArea(mCamera, InputManager.GetMousePosition()) == false) {
			TouchData touchData = InputManager.GetTouchData();
			if (touchData != null) {
				if (mIsPress) {
					if (touchData.isDrag) {
						result = true;
                        
					}
				}
				// A release seen here ends the press, so later IsDrag calls return false until the
				// next press.
				if (mIsRelease) {
					mIsRelease = false;
					mIsPress = false;
				}
			}
		} 

		return result;
	}

	// クリック.
	public bool IsClick {
		get {
			return mIsClick;
		}
		set {
			mIsClick = value;
		}
	}

	// リリース.
	public bool IsRelease {
		get {
			return mIsRelease;
		}
		set {
			mIsRelease = value;
		}
	}

	// ダウン.
	public bool IsPress {
		get {
			return mIsPress;
		}
	}

	// UICamera.
	public Camera UICamera {
		set {
			mCamera = value;
		}
	}

	// ダウン処理.
	private void OnMouseDown() {
		// 判定領域ではない場合の通常処理.
		if (InputManager.CheckDisableArea(mCamera, InputManager.GetMousePosition()) == false) {
			mIsPress = true;
			mPressPos = InputManager.GetMousePosition();
		}  
	}

	// リリース処理.
	private void OnMouseUp() {
		// 判定領域ではない場合の通常処理.
		if (InputManager.CheckDisableArea(mCamera, InputManager.GetMousePosition()) == false) {
			mIsRelease = true;
			if (mIsPress) {
				Vector3 mReleasePos = InputManager.GetMousePosition();
				float dist = Vector3.Distance(mPressPos, mReleasePos);
				// Press at (100,200) and release at (103,204) give distance 5, which is not below
				// 5, so no click; a release at (102,202), about 2.8 away, counts as a click.
				if (dist < 5) {  // 触れた座標が同じならクリック処理として扱う.
					mIsClick = true;
				}
				mIsPress = false;
			}
		}
	}

	private void Awake() {
		Initialize();
	}
}
