/*
 * Plays the final boss entry cutin and drives camera effects from it. Three CCEffect objects copy
 * the active state and alpha of marker sprites under "BossFade" and "BossLoop" into the double
 * vision and analog TV components on the main and GUI cameras, once per frame while playing.
 * StartCutin(float) delays the start so the "BossAnimAll" clip ends when the given time runs out.
 * StopCutin turns every effect off, and this ProjectUpdate never calls it on its own.
 */
using UnityEngine;

///////////////////////////////////////////////////////////////////
/// イベントクエスト最終BOSS戦入場演出

public class LastBossInCutin : CutinController {

	///////////////////////////////////////////////////////////////////
	/// クラス [Last_BOSS_IN] 専用データ

	/// <summary>カメラエフェクト制御クラス</summary>
	private class CCEffect {

		/// <summary>ルートオブジェクト</summary>
		private GameObject rootObj;

		/// <summary>ダブルビョンエフェクトの色情報を持ったオブジェクト</summary>
		private UISprite doubleVisionColor;

		/// <summary>ダブルビジョンの初期化処理に使用するズレ係数X</summary>
		private float doubleVisionDisplaceX;

		/// <summary>ダブルビジョンの初期化処理に使用するズレ係数Y</summary>
		private float doubleVisionDisplaceY;

		/// <summary>アナログTVエフェクトの色情報を持ったオブジェクト</summary>
		private UISprite analogTVColor;

		/// <summary>アナログTVのノイズ強度の初期値</summary>
		private float analogTVNoiseIntensity;

		/// <summary>カメラエフェクト資料</summary>
		private CC_DoubleVision doubleVision;

		/// <summary>カメラエフェクト資料</summary>
		private CC_AnalogTV analogTV;

		/// <summary>コンストラクタ</summary>
		/// <param name="inRoot">ルートオブジェクト</param>
		/// <param name="inCamera">作用させるカメラ</param>
		/// <param name="inDoubleVisionColorObj">ダブルビョンエフェクトの色情報を持ったオブジェクト名</param>
		/// <param name="inAnalogTVColorObj">アナログTVエフェクトの色情報を持ったオブジェクト名</param>
		public CCEffect(GameObject inRoot, Camera inCamera, string inDoubleVisionColorObj, string inAnalogTVColorObj) {
			rootObj = inRoot;
			// Marker sprites are found by name under the root. Update skips any marker that is
			// null.
			doubleVisionColor = ProjectUtil.GetComponentFromObj<UISprite>(rootObj, inDoubleVisionColorObj);
			analogTVColor = ProjectUtil.GetComponentFromObj<UISprite>(rootObj, inAnalogTVColorObj);
			doubleVision = inCamera.GetComponent<CC_DoubleVision>();
			analogTV = inCamera.GetComponent<CC_AnalogTV>();

			// ProjectUpdateで上書きしない固定値である変数を記録する
			doubleVisionDisplaceX = doubleVision.displace.x;
			doubleVisionDisplaceY = doubleVision.displace.y;
			analogTVNoiseIntensity = analogTV.noiseIntensity;
		}

		/// <summary>作用させる値を決定</summary>
		public void Update() {
			// While the root is inactive, nothing is written, and the camera components keep their
			// last values.
			if (rootObj.activeInHierarchy == false) {
				return;
			}

			// ダブルビジョン
			if (doubleVisionColor != null) {
				doubleVision.enabled = doubleVisionColor.gameObject.activeSelf;
				// The sprite's alpha becomes the effect amount, and the effect is on only while
				// the sprite object is active.
				doubleVision.amount = doubleVisionColor.alpha;

				// この値は初期値を使いまわし
				doubleVision.displace.x = doubleVisionDisplaceX;
				doubleVision.displace.y = doubleVisionDisplaceY;
			}

			// アナログTV
			if (analogTVColor != null) {
				analogTV.enabled = analogTVColor.gameObject.activeSelf;
				analogTV.scanlinesIntensity = analogTVColor.alpha;

				// この値は初期値を使いまわし
				analogTV.noiseIntensity = analogTVNoiseIntensity;
			}
		}

		/// <summary>エフェクトを無効化</summary>
		public void Disable() {
			// Turns both components off whatever the root's state.
			doubleVision.enabled = false;
			analogTV.enabled = false;
		}
	}


	///////////////////////////////////////////////////////////////////
	/// メンバ変数

	/// <summary>メインカメラのカメラ状態変化用クラス</summary>
	private CCEffect effectFadeMain;

	/// <summary>GUIカメラのフェード用</summary>
	private CCEffect effectFadeGui;

	/// <summary>GUIカメラのループ用</summary>
	private CCEffect effectLoopGui;

	/// <summary>演出の再生時間</summary>
	private float animLength;

	/// <summary>演出開始ディレイ</summary>
	private float delayTime;


	///////////////////////////////////////////////////////////////////
	/// コンストラクタ
	
	/// <summary>規定のコンストラクタ</summary>
	public LastBossInCutin() {

	}


	///////////////////////////////////////////////////////////////////
	/// メンバ関数

	/// <summary>初期化処理</summary>
	/// <param name="inObj">演出оbjectのGameObject</param>
	/// <param name="inMainCamera">メインカメラ</param>
	/// <param name="inGuiCamera">GUIカメラ</param>
	public void Initialize(GameObject inObj, Camera inMainCamera, Camera inGuiCamera) {
		base.Initialize(inObj, string.Empty);

		effectFadeMain = new CCEffect(inObj.transform.Find("BossFade").gameObject, inMainCamera, "Main_CC_DoubleVision", "Main_CC_AnalogTV");
		// effectFadeGui and effectLoopGui drive the same GUI camera components. Since
		// effectLoopGui updates last, its values win whenever both roots are active.
		effectFadeGui = new CCEffect(inObj.transform.Find("BossFade").gameObject, inGuiCamera, "UI_CC_DoubleVision", "UI_CC_AnalogTV");
		effectLoopGui = new CCEffect(inObj.transform.Find("BossLoop").gameObject, inGuiCamera, "UI_CC_DoubleVision", "UI_CC_AnalogTV");
		// Requires the Animation on inObj to have a "BossAnimAll" clip.
		animLength = cutinAnim["BossAnimAll"].length;
		delayTime = 0f;
	}


	/// <summary>毎フレーム処理</summary>
	/// <param name="deltaTime">経過時間</param>
	public override void ProjectUpdate(float deltaTime) {

		if (isPlaying == false) {
			// A delayTime above zero means a start is pending; zero means idle.
			if (delayTime > 0f) {
				delayTime = Mathf.Max(0f, delayTime - deltaTime);
				if (delayTime <= 0f) {
					// Starts in the frame the delay reaches zero.
					StartCutin();
				}
			}
		} else {
			effectFadeMain.Update();
			effectFadeGui.Update();
			effectLoopGui.Update();
		}
	}


	/// <summary>演出開始処理</summary>
	/// <param name="inDelayTime">時間</param>
	public void StartCutin(float inDelayTime) {
		// The clip length is subtracted so the clip ends at the given time. With 5 seconds and a
		// 3-second clip, the start waits 2 seconds; with 2 seconds the result is negative and the
		// cutin starts at once.
		inDelayTime -= animLength;
		if (inDelayTime > 0f) {
			delayTime = inDelayTime;
		}
		else {
			delayTime = 0f;
			StartCutin();
		}
	}


	/// <summary>演出強制終了処理</summary>
	public override void StopCutin() {
		// Initialize sets no following cutin, so base.StopCutin only stops and hides.
		base.StopCutin();

		// Clearing the delay cancels a pending start.
		delayTime = 0f;
		effectFadeMain.Disable();
		effectFadeGui.Disable();
		effectLoopGui.Disable();
	}
}
