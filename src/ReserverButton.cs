/*
 * A reserve button built on CharButtonBase that toggles between on and off states. Initialize
 * fills the base-class parts this button has, nulls the ones it lacks and shows the on state. It
 * then returns early, without a character or input handlers, unless the controller is a reserver.
 * Once wired, a click flips EnableReserver when touchEnable is set. Press and release set isHold,
 * and the hold is refused while the button manager already reports one.
 */
using UnityEngine;


/// <summary>
/// リザーバーボタン
/// スキルの発動予約
/// </summary>
public class ReserverButton :CharButtonBase 
{
	private CharController charController;
	private CharButtonManager charButtonManager;
	private CharAtlasManager charAtlasManager;

	private bool enableReserver;
	public  override CharController CharCtrl { 
        get 
        {
            return charController;
        }
    }
	/// <summary>
	/// 予約ボタンの状態
	/// trueでスキル予約状態、falseで普通
	/// </summary>
	public bool EnableReserver {
		// The setter keeps the on and off objects in opposite visibility; either object may be
		// missing.
		get {
			return enableReserver;
		}
		set {
			enableReserver = value;
			if(onObj != null) {
				onObj.SetActive(enableReserver);
			}
			if(offObj != null) {
				offObj.SetActive(!enableReserver);
			}
		}
	}

	GameObject onObj;
	GameObject offObj;

	/// <summary>
	/// 初期化
	/// </summary>
	public void Initialize(CharController inCharController,CharButtonManager inCharButtonManager,CharAtlasManager inCharAtlasManager)
	{
        // Starts not held and not touchable; ClickHandler ignores clicks until touchEnable is
        // true.
        this.isHold = false;
        this.touchEnable = false;

        this.baseObj = this.gameObject.transform.Find("card_active").gameObject;
        this.flashTween = ProjectUtil.GetComponentFromObj<TweenAlpha>(this.baseObj, "Action_Act");
        this.currentObj = this.baseObj.transform.Find("Current").gameObject;
        this.currentObj.SetActive(false);

        this.attrIcon = ProjectUtil.GetComponentFromObj<UISprite>(baseObj,"Img_atr");
        this.skillIcon = ProjectUtil.GetComponentFromObj<UISprite>(baseObj, "Img_skill");
        this.needStockNum = ProjectUtil.GetComponentFromObj<UILabel>(baseObj,"num_actionnumber");
		this.needStockNum.color = ProjectUtil.GetColorFromInt(115, 115, 115, 255);
        this.frameObj = ProjectUtil.GetComponentFromObj<UISprite>(baseObj,"Frame");

        // This button has none of these base-class parts, so they are set to null.
        this.allDisableObj = null;
        this.activeGauge = null;
        this.activeGaugeCount = null;
        this.activeEffObj = null;
        this.activeAnime = null;
        this.disableObj = null;
        this.coverObj = null;
        this.sealObj = null;
		this.silentObj = null;
		this.trapObj = null;
        this.touchAnime = null;
        this.chargeObj = null;
        this.soulArtsObj = null;

		onObj = transform.Find("on").gameObject;
		offObj = transform.Find("off").gameObject;
		// Assigned before the early return below, so even a button without a reserver shows the on
		// state.
		EnableReserver = true;

		charButtonManager = inCharButtonManager;
		charAtlasManager = inCharAtlasManager;
		// Cleared first so that SetChar's same-character check never skips the first real
		// assignment.
		charController = null;
		if(inCharController == null || !inCharController.IsReserver) {
			// リザーバーを持っていないときは何もしない
			return;
		}
		SetChar(inCharController);

		
		// Reached only with a reserver character, so buttons without one never get click or press
		// handlers.
		UIEventTrigger uiEvent = this.gameObject.AddComponent<UIEventTrigger>();
		if(uiEvent != null) {
			EventDelegate.Add(uiEvent.onClick, this.ClickHandler);
			EventDelegate.Add(uiEvent.onPress, this.PressHandler);
			EventDelegate.Add(uiEvent.onRelease, this.ReleaseHandler);
		}

	}
	/// <summary>
	/// キャラをセットする
	/// inCharControllerがnullのときは非表示になる
	/// </summary>
	/// <param name="inCharController"> セットするキャラ </param>
	public void SetChar(CharController inCharController)
	{
		// 同じキャラをセットされたときは何もしない
		if(charController == inCharController) {
			return;
		}
		
		charController = inCharController;
		this.SetChar(charController, charAtlasManager);
	}
	
	/// <summary>
	/// 更新
	/// </summary>
	public override void ProjectUpdate()
	{
		// The only work here is the activity check, so a visible reserve button has no per-frame
		// logic.
		if (!this.CheckActive()) {
            return;
        }
	}

    void OnDisable()
    {
        // Clears a hold that was still in progress when the object was disabled, so it does not
        // stay held until the next release.
        this.isHold = false;
    }

	/// <summary>
	/// 入力されたとき
	/// </summary>
	private void ClickHandler()
	{
		bool b = true;
		if(!this.touchEnable) {
            return;
        }
		// Comparing with true flips the value: on gives off and off gives on, and the setter
		// updates both objects.
		EnableReserver = EnableReserver != b;
		SoundManager.Play("srb_se_info_reserve_change");
	}
	
	/// <summary>
	/// プレスのとき(指が触れているとき)
	/// </summary>
	private void PressHandler()
	{
		// When the manager already reports a held button, this press is ignored, so only one
		// button counts as held.
		if(charButtonManager.IsAnyHold()) {
			// 他のリザーバーが長押しされているときは何もしない
			return;
		}
		isHold = true;
	}

	/// <summary>
	/// プレスが離されたとき
	/// </summary>
	private void ReleaseHandler()
	{
		isHold = false;
	}

	/// <summary>
	/// アクティブかどうか
	/// </summary>
	public override bool CheckActive()
	{
		// Active means the card_active child is visible in the hierarchy.
		return this.baseObj.activeInHierarchy;
	}

}
