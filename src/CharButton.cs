/*
 * Drives one character's action card in battle: UI press and release events set flags, and
 * ProjectUpdate, called from CharButtonManager.ProjectUpdate, turns those flags into action or
 * soul-arts requests and refreshes every indicator from the CharController state. Initialize must
 * come first, because it runs the base lookup of child objects. When the controller is null or a
 * reserve, Initialize hides the card and attaches no press handlers. On release, an upward flick
 * asks for soul arts, a left flick sets nothing, and any other release asks for the action.
 */
using UnityEngine;

public class CharButton : CharButtonBase
{
	/// <summary>
	/// The first three colours are for the soul-arts cost label (affordable, not affordable, dead
	/// or used); the three cover colours tint the cooldown cover by cooldown speed, with alpha 220.
	/// </summary>
	private static readonly Color colorOK = ProjectUtil.GetColorFromInt(220, 255, 0, 255);
	private static readonly Color colorNG = ProjectUtil.GetColorFromInt(255, 0, 0, 255);
	private static readonly Color colorDEAD = ProjectUtil.GetColorFromInt(115, 115, 115, 255);
	private static readonly Color colorCover = ProjectUtil.GetColorFromInt(0, 0, 0, 220);
	private static readonly Color colorCoverUp = ProjectUtil.GetColorFromInt(0, 70, 100, 220);
	private static readonly Color colorCoverDown = ProjectUtil.GetColorFromInt(100, 40, 0, 220);

	private CharController charController;		//コントローラ
	private CharButtonManager charButtonManager;
	private CharAtlasManager charAtlasManager;
	/// <summary>
	/// CanAction result from the previous update; the ready flash and sounds fire only on a frame
	/// where it changes.
	/// </summary>
	private bool canAction;
	private bool onTriggerAction;		//アクション発火
	/// <summary>
	/// Both flags are set by ReleaseHandler and used up once in ProjectUpdate; when both are
	/// pending, soul arts is handled and the action flag waits for a later frame.
	/// </summary>
	private bool onTriggerSoulArts;
	private GameManager.GAME_TYPE gameType;

	public override CharController CharCtrl
	{
		get { return charController; }
	}

	/// <summary>
	/// Initialize the specified inCharController, inCharButtonManager, inCharAtlasManager and inGameManager.
	/// </summary>
	/// <param name="inCharController">In char controller.</param>
	/// <param name="inCharButtonManager">In char button manager.</param>
	/// <param name="inCharAtlasManager">In char atlas manager.</param>
	/// <param name="inGameManager">In game manager.</param>
	public void Initialize(CharController inCharController, CharButtonManager inCharButtonManager, CharAtlasManager inCharAtlasManager, GameManager inGameManager)
	{
		Initialize();

		canAction = false;
		onTriggerAction = false;
		onTriggerSoulArts = false;
		charButtonManager = inCharButtonManager;
		charAtlasManager = inCharAtlasManager;
		gameType = inGameManager.GameType;
		// Cleared before SetChar so that SetChar's same-controller check cannot skip the first
		// assignment when a button is initialized again.
		charController = null;
		// Empty and reserve slots show card_disable and get no press handlers, so their flags are
		// never set.
		if (inCharController == null || inCharController.IsReserver) {
			SetActive(false);
			return;
		}

		//情報の更新
		SetChar(inCharController);
		
		//画像の表示ON
		SetActive(true);
		
		//あたり判定
		UIEventTrigger evTrigger = gameObject.AddComponent<UIEventTrigger>();
		if (evTrigger != null) {
			EventDelegate.Add(evTrigger.onPress, PressHandler);
			EventDelegate.Add(evTrigger.onRelease, ReleaseHandler);
		}
		
		//表示のリセット
		disableObj.SetActive(false);
		coverObj.gameObject.SetActive (true);
		sealObj.SetActive(false);
		silentObj.SetActive(false);
		trapObj.SetActive(false);
		chargeObj.SetActive(false);
		soulArtsObj.SetActive(false);
	}
	public void SetChar(CharController inCharController){
		// Setting the controller already shown returns early, so the atlas and sprites are only
		// reloaded on a real change.
		if(charController == inCharController){
			return;
		}
		charController = inCharController;
		SetChar (charController, charAtlasManager);
	}

	//--------------------------------------------------
	// 更新
	//--------------------------------------------------
	public override void ProjectUpdate()
	{
		// Hidden cards do nothing; activeInHierarchy also counts as inactive when a parent is
		// disabled.
		if (!CheckActive()) {
			return;
		}
		bool charge = charController.ActionSkill.IsChargeNow ();
		// While held, the first touch's start and current positions go to the action skill each
		// frame; the hold is dropped if the character becomes unavailable.
		if (isHold) {
			if (!charController.IsAvailable()) {
				isHold = false;
			}else{
				if(InputManager.GetTouchDataCount() > 0){
					TouchData td = InputManager.GetTouchData(0);
					charController.ActionSkill.TouchStartPos = td.startPosition;
					charController.ActionSkill.TouchLastPos = td.position;
				}
			}
		}
		// Pushed every frame, so the skill also sees the release.
		charController.ActionSkill.IsHold = isHold;
		
		if (onTriggerSoulArts) {
			// When soul arts cannot fire, the up-flick instead spends 1 action energy to cut the
			// cooldown by RecoverCoolTimePerMana, clamped at 0. Example: CoolDownCount 3 with 5
			// per mana gives 0, and a per-mana value of 2.7 shows "-2" in the popup.
			if(charController.SoulArts.CanSkill(false)){
				charController.StartSoulArts();
			}
			else if(charController.CheckActionCoolDownRecover(1)){
				//アクションクールを減らす分　SA打てないクールの人限定
				charButtonManager.PlayActionRecover (charController, Mathf.FloorToInt (charController.RecoverCoolTimePerMana));
				charController.BelongFormation.UseActionEnergy (1f);
				charController.ActionSkill.CoolDownCount = Mathf.Max (0, charController.ActionSkill.CoolDownCount - charController.RecoverCoolTimePerMana);
			}
			onTriggerSoulArts = false;
		}
		else if (onTriggerAction) {
			// A skill that is charging is restarted rather than starting a new action.
			if (charge) {
				charController.RestartAction ();
			} else {
				charController.StartAction (false);
			}
			onTriggerAction = false;
		}
		
		//状態取得
		bool action = charController.CanAction();
		bool seal = charController.IsSeal;
		bool silent = charController.IsSilent;
		bool available = charController.IsAvailable();
		bool dead = charController.IsForDeath() || charController.IsDead();
		float hpRate = charController.HpRate;
		
		// Edge-triggered: the flash, active animation and ready sound play only when CanAction
		// turns true; the touch animation and start sound play on any change where CheckUseAction
		// holds.
		if (canAction != action) {
			//状態変化
			canAction = action;
			if (canAction) {
				//行動可能になったので光らせる
				flashTween.ResetToBeginning();
				flashTween.PlayForward();
				
				activeAnime.gameObject.SetActive(true);
				activeAnime.Rewind();
				activeAnime.Play();
				
				//ボタンが使用可能になった音を鳴らす
				SoundManager.Play("srb_se_ui_action_ready");
			}
			//ボタンが押された音を鳴らす
			if(charController.ActionSkill != null){
				if( charController.ActionSkill.CheckUseAction() ){
					touchAnime.Rewind();
					touchAnime.Play();
					//ボタンが押された音を鳴らす
					SoundManager.Play("srb_se_ui_action_start");
				}
			}
		}
		
		//常時状態
		disableObj.SetActive(dead);

		// The cost label is grey when the character is dead or soul arts is already used;
		// otherwise it is coloured by whether the cost can be paid.
		if (charController.SoulArts.IsSelected) {
			if (dead || charController.SoulArts.IsUsed) {
				needStockNum.color = colorDEAD;
			}else if (charController.SoulArts.IsEnoughCost ()){
				needStockNum.color = colorOK;
			}else{
				needStockNum.color = colorNG;
			}
		}
		// In PVP, soulArtsObj is not touched here and keeps the hidden state set in Initialize.
		switch (gameType) {
		case GameManager.GAME_TYPE.PVP:
			break;
		default:
			soulArtsObj.SetActive(charController.SoulArts.CanSkill(false));
			break;
		}

		// Silence hides the seal icon; the seal shows only while the character is available.
		if (silent) {
			silentObj.SetActive(true);
			sealObj.SetActive(false);
		}else{
			silentObj.SetActive(false);
			sealObj.SetActive(seal && available);
		}
		trapObj.SetActive(charController.IsTrapped);
		chargeObj.SetActive (charge);
		
		//クールダウン
		float coolDown = charController.ActionSkill != null ? charController.ActionSkill.CoolDownRest() : 0.0f;

		// The cover dims the card while the character is available, cannot act and is not
		// charging; its tint shows whether CoolDownSpeed is above, below or equal to 1.
		coverObj.gameObject.SetActive(!action && available && !charge);
		if (charController.CoolDownSpeed > 1.0f) {
			coverObj.color = colorCoverUp;
		}else if (charController.CoolDownSpeed < 1.0f) {
			coverObj.color = colorCoverDown;
		}else{
			coverObj.color = colorCover;
		}

		// The remaining cooldown fills the gauge (0 without an action skill). The count is the
		// ceiling of CoolDownCount, so 2.1 shows "3", and it appears only in the BATTLE formation
		// state.
		activeGauge.fillAmount = coolDown;
		if (coolDown > 0.0f && charController.BelongFormation.FormState == FormationController.FORMATION_STATE.BATTLE) {
			activeGaugeCount.enabled = true;
			activeGaugeCount.text = Mathf.CeilToInt (charController.ActionSkill.CoolDownCount).ToString ();
		} else {
			activeGaugeCount.enabled = false;
		}
		activeGauge.gameObject.SetActive(available);

		bool effectOn = action;
		// The effect line stays off while this character is part of a combo, even when it can act.
		if(charController.BelongTeam.ComboCntroller.CheckComboJoined(charController)){
			effectOn = false;
		}

		activeEffObj.SetActive(effectOn);
	}
	void OnDisable()
	{
		//戦闘が変わるなど、表示が自動で戻るので戻しておく問題を対処
		if (activeAnime != null) {
			// Stops the animations and clears the hold, so a re-enabled card neither plays a stale
			// animation nor stays held.
			activeAnime.Stop ();
			activeAnime.gameObject.SetActive(false);
		}

		if (touchAnime != null) {
			touchAnime.Stop ();
		}
		isHold = false;
	}

	/// <summary>
	/// コールバック：長押し開始
	/// </summary>
	void PressHandler()
	{
		//他のキャラボタンを押してたら無視する
		if (charButtonManager.IsAnyHold ()){
			return;
		}

		// In battle, pressing a card also makes its character the formation's current one.
		if (charController.BelongFormation.FormState == FormationController.FORMATION_STATE.BATTLE) {
			charController.BelongFormation.SetCurrentChar(charController);
		}
		isHold = true;
	}
	/// <summary>
	/// コールバック：長押しリリース
	/// </summary>
	void ReleaseHandler()
	{
		// Actions fire only while touch is enabled, but the hold is cleared either way.
		if (isHold && touchEnable) {
			if (InputManager.CheckFlick (Vector2.up)){
				onTriggerSoulArts = true;
			}else if(!InputManager.CheckFlick (Vector2.left)){
				onTriggerAction = true;
			}
		}
		isHold = false;
	}

	private void SetActive(bool isActive)
	{
		baseObj.SetActive(isActive);
		allDisableObj.SetActive(!isActive);
	}

	public override bool CheckActive()
	{
		return baseObj.activeInHierarchy;
	}
}
