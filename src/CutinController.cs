/*
 * Base class for cutins. Initialize binds an object and its Animation, hides it, and stores an SE
 * name and an optional following cutin. StartCutin shows the object and plays from the start.
 * ProjectUpdate calls StopCutin once the Animation stops. StopCutin hides the object and starts
 * the following cutin, so cutins can be chained.
 */
using UnityEngine;

///////////////////////////////////////////////////////////////////
/// 演出制御基底クラス

public class CutinController : ProjectBehaviour {

	///////////////////////////////////////////////////////////////////
	/// メンバ変数

	/// <summary>演出用のオブジェクト</summary>
	protected GameObject AnimObj;

	/// <summary>演出用のコンポーネント</summary>
	protected Animation cutinAnim;

	/// <summary>演出開始時のSE</summary>
	protected string seName;

	/// <summary>後続演出</summary>
	protected CutinController nextCutin;

	/// <summary>演出再生中かどうかフラグ</summary>
	protected bool isPlaying;
	public bool IsPlaying { get { return isPlaying; } }


	///////////////////////////////////////////////////////////////////
	/// メンバ関数

	/// <summary>初期化処理</summary>
	public override void Initialize() {
		// With a null object, AnimObj falls back to this component's own GameObject.
		Initialize(null, string.Empty, null);
	}


	/// <summary>初期化処理</summary>
	/// <param name="inObj">演出оbjectのGameObject</param>
	/// <param name="inSe">演出開始時に流すSEのファイルパス</param>
	/// <param name="inNext">演出の後続演出スクリプト</param>
	public virtual void Initialize(GameObject inObj, string inSe, CutinController inNext = null) {

		// 演出用のオブジェクトが指定されていなければ自身を使う
		AnimObj = (inObj != null) ? inObj : gameObject;

		// アニメーションコンポーネントへの参照を取得。
		cutinAnim = AnimObj.GetComponent<Animation>();

		// 演出オブジェクトを非表示にする
		AnimObj.SetActive(false);

		// 再生中フラグを無しに
		isPlaying = false;

		// 演出開始SEを取得
		seName = inSe;

		// 演出後続演出スクリプトを指定
		nextCutin = inNext;
	}


	/// <summary>毎フレーム処理</summary>
	/// <param name="deltaTime">経過時間</param>
	public virtual void ProjectUpdate(float deltaTime) {

		// 演出再生フラグが立っていて、演出管理コンポーネントへの参照を取得できた
		if (isPlaying && cutinAnim != null) {
			// 演出再生が終わっていたら演出再生終了処理
			if (cutinAnim.isPlaying == false) {
				// Ending here goes through StopCutin, which also starts nextCutin.
				StopCutin();
			}
		}
	}


	/// <summary>演出開始処理</summary>
	public virtual void StartCutin() {
		// 演出用のオブジェクトを表示
		AnimObj.SetActive(true);
		// Without an Animation, the object is only shown and flagged as playing, and the base
		// ProjectUpdate never stops it.
		if (cutinAnim != null) {
			// コンポーネントを一度無効化してから有効化し直す
			cutinAnim.enabled = false;
			// Toggling enabled resets the component before Rewind and Play.
			cutinAnim.enabled = true;

			// 演出再生開始（Rewindしないと2回目の再生ができないので注意）
			cutinAnim.Rewind();
			cutinAnim.Play();
		}

		// 演出開始SEが指定されていたら演出開始SEを再生させる
		if(!string.IsNullOrEmpty(seName)) {
			SoundManager.Play(seName, false);
		}

		// 演出再生フラグを立てる
		isPlaying = true;
	}


	/// <summary>演出強制終了処理</summary>
	public virtual void StopCutin() {

		if (cutinAnim != null) {

			// 演出再生を終わらせる
			cutinAnim.Stop();
		}

		// 演出用のオブジェクトを非表示
		AnimObj.SetActive(false);

		// 演出再生フラグを下す
		isPlaying = false;

		// 演出の後続処理スクリプトが指定されていたらここで演出開始させる
		if (nextCutin != null) {
			// The chained cutin starts in the same frame this one ends.
			nextCutin.StartCutin();
		}
	}
}
