/*
 * Base class for toggle buttons. Initialize records the normal sprite and hooks the click. Each
 * click flips sw, swaps the normal sprite between the recorded sprite and the pressed sprite, and
 * plays a click SE. Subclasses extend ClickButtonInternal and ProjectUpdate.
 */
using UnityEngine;

///////////////////////////////////////////////////////////////////
/// GUIボタン制御基底クラス

public abstract class GUIButtonController : ProjectBehaviour {

	///////////////////////////////////////////////////////////////////
	/// メンバ変数

	/// <summary>ボタン</summary>
	protected UIButton button;

	/// <summary>通常時のスプライト名</summary>
	protected string normalSprite;

	/// <summary>状態</summary>
	protected bool sw;
	public bool Sw { get { return sw; } }


	///////////////////////////////////////////////////////////////////
	/// メンバ関数

	/// <summary>初期化処理</summary>
	public override void Initialize() {

		button = GetComponent<UIButton>();
		normalSprite = button.normalSprite;
		sw = false;
		EventDelegate.Add(button.onClick, ClickButton);
	}


	/// <summary>毎フレーム処理</summary>
	public virtual void ProjectUpdate() {

		// 派生クラスで継承して処理を記述する
	}


	/// <summary>ボタン押下時処理</summary>
	protected virtual void ClickButtonInternal() {

		// 状態切替
		bool tmpSw = true;
		// The sprite is chosen from the old state: turning on shows the pressed sprite, and
		// turning off restores the recorded one.
		if(sw) {
			button.normalSprite = normalSprite;
		}
		else {
			button.normalSprite = button.pressedSprite;
		}
		// XOR with true toggles sw.
		sw ^= tmpSw;

		// 派生クラスで継承して状態に応じた処理を記述する
	}


	/// <summary>ボタン押下時処理（ラッパー）</summary>
	private void ClickButton() {
		ClickButtonInternal();
		SoundManager.Play("srb_se_click", false);
	}


	/// <summary>ボタン状態リセット</summary>
	/// <param name="inSw">設定する状態</param>
	public void Reset(bool inSw) {
		// sw is inverted first so the toggle lands on inSw. Reset(true) sets sw to false, then the
		// toggle shows the pressed sprite and sets sw to true. No click SE is played.
		sw = !inSw;
		ClickButtonInternal();
	}
}
