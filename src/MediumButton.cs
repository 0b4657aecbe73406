/*
 * Card button for a medium slot. Initialize reads the medium ID from the first controller in the
 * list, hides the button if there is none, and otherwise sets the card image and hooks press and
 * release. A release that counts as a tap sets a flag, and the next ProjectUpdate turns it into
 * StartClassSkill on every listed character. Each frame, ProjectUpdate picks the skill to display
 * through ActiveClassSkill, updates the cover, cooldown gauge and count, and plays the ready or
 * use effects when readiness changes.
 */
using UnityEngine;
using System.Collections.Generic;			// List<T>を使うのに必要

///////////////////////////////////////////////////////////////////
/// メディアボタン管理クラス

public class MediumButton: CharButtonBase {

	///////////////////////////////////////////////////////////////////
	/// メンバ変数

	/// <summary>担当キャラクターリスト</summary>
	private List<CharController> charControllerList;

	/// <summary>キャラボタン管理</summary>
	private CharButtonManager charButtonManager;

	/// <summary>キャラクター画像管理クラス</summary>
	private CharAtlasManager charAtlasManager;

	/// <summary>発動可能かどうか</summary>
	private bool canAction;

	/// <summary>タッチによる発動要求</summary>
	private bool onTriggerAction;

	/// <summary>メディアボタンIDの番号</summary>
	private int mediumIdx;

	/// <summary>メディアボタンID</summary>
	private int mediumId;
	public int MediumId { get { return mediumId; } }


	///////////////////////////////////////////////////////////////////
	/// メンバ関数

	/// <summary>ジョブスキル取得</summary>
	public ActionBase ClassSkill {
		get {
			if (charControllerList.Count <= 0) {
				return null;
			}
			// Always returns the first listed character's skill, whether or not that character
			// IsAvailable.
			return charControllerList[0].GetClassSkill(mediumIdx);
		}
	}


	/// <summary>ジョブスキル取得（発動中キャラクターのスキルを優先する）</summary>
	public ActionBase ActiveClassSkill {
		get {
			if (charControllerList.Count <= 0) {
				return null;
			}

			ActionBase tmpSkill = null;
			// Returns the first skill that can act. Failing that, it returns the skill of the
			// first character that IsAvailable, or null if there is none. Example: with [A
			// unavailable, B available and idle, C available and ready], C's skill is returned; if
			// C is not ready, B's is.
			for (int i = 0; i < charControllerList.Count; i++) {
				ActionBase actionBase = charControllerList[i].GetClassSkill(mediumIdx);
				if (actionBase == null) {	// 空データ
					continue;
				}

				// 発動中ならこれを返す
				if (actionBase.CanAction()) {
					return actionBase;
				}

				// 発動中でないなら生存していてかつ一番最初に登場した個体のジョブアクションを取得するまで継続して取得する
				if (charControllerList[i].IsAvailable() && tmpSkill == null) {
					tmpSkill = actionBase;
				}
			}

			// 発動中が一匹もいない
			return tmpSkill;
		}
	}


	///////////////////////////////////////////////////////////////////
	/// メンバ関数

	/// <summary>初期化処理</summary>
	/// <param name="inCharControllerList">担当キャラクターリスト</param>
	/// <param name="inCharButtonManager">キャラボタン管理</param>
	/// <param name="inCharAtlasManager">キャラクター画像管理クラス</param>
	/// <param name="inIdx">メディアボタンIDの番号</param>
	public void Initialize(List<CharController> inCharControllerList, CharButtonManager inCharButtonManager, CharAtlasManager inCharAtlasManager, int inIdx) {
		Initialize();

		// 初期化
		canAction = false;
		onTriggerAction = false;

		mediumIdx = inIdx;
		charControllerList = inCharControllerList;
		charButtonManager = inCharButtonManager;
		charAtlasManager = inCharAtlasManager;

		bool isActive = false;
		mediumId = CharBaseData.CHAR_ID_INVALID;
		// do/while(false) is used as a block that break can leave early. mediumId stays
		// CHAR_ID_INVALID when the list is empty.
		do {
			if (charControllerList.Count <= 0) {
				break;
			}
			mediumId = charControllerList[0].GetMediumId(inIdx);
			if (mediumId == CharBaseData.CHAR_ID_INVALID) {
				break;
			}
			isActive = true;
		} while (false);
		// An inactive button shows allDisableObj and gets no trigger or card image.
		SetActive(isActive);
		if (isActive == false) {
			return;
		}

		UIEventTrigger trigger = gameObject.AddComponent<UIEventTrigger>();

		if (trigger != null) {
			EventDelegate.Add(trigger.onPress, PressHandler);
			EventDelegate.Add(trigger.onRelease, ReleaseHandler);
		}

		// キャラ画像取得
		UISprite cardSprite = ProjectUtil.GetComponentFromObj<UISprite>(baseObj, "Card");
		string cardSprName = CharBattleGUIManager.CreateCardName(mediumId);
		cardSprite.atlas = charAtlasManager.GetCharAtlas(mediumId);
		cardSprite.spriteName = cardSprName + "_deck";

		frameObj.spriteName = "deck_card_frame";
		coverObj.gameObject.SetActive(true);
		disableObj.SetActive(false);
		sealObj.SetActive(false);
		silentObj.SetActive(false);
		trapObj.SetActive(false);
		attrIcon.gameObject.SetActive(false);
		skillIcon.gameObject.SetActive(false);
		chargeObj.SetActive(false);
		needStockNum.gameObject.SetActive(false);
		soulArtsObj.SetActive(false);
	}

	/// <summary>毎フレーム処理</summary>
	public override void ProjectUpdate() {
		// Skips all updates while the base object is hidden.
		if (CheckActive() == false) {
			return;
		}

		if (onTriggerAction) {
			// Every listed character gets the request, not only the one whose skill is shown.
			foreach (CharController tmpChar in charControllerList)
				tmpChar.StartClassSkill(mediumIdx);
			onTriggerAction = false;
		}

		ActionBase actionBase = ActiveClassSkill;
		// With no usable skill, the card is covered and the gauge and effect are hidden.
		if (actionBase == null) {
			canAction = false;
			coverObj.gameObject.SetActive(true);
			activeGauge.gameObject.SetActive(false);
			activeEffObj.SetActive(false);
			return;
		}

		bool isAction = actionBase.CanAction();
		bool isAvailable = false;
		for (int i = 0; i < charControllerList.Count; i++) {
			// True if any listed character IsAvailable.
			isAvailable |= charControllerList[i].IsAvailable();
		}

		// エフェクト再生
		if (canAction != isAction) {

			canAction = isAction;
			if (canAction) {
				flashTween.ResetToBeginning();
				flashTween.PlayForward();
				activeAnime.gameObject.SetActive(true);
				activeAnime.Rewind();
				activeAnime.Play();
				SoundManager.Play("srb_se_ui_action_ready", false);
			}
			if (actionBase.CheckUseAction()) {
				touchAnime.Rewind();
				touchAnime.Play();
				SoundManager.Play("srb_se_ui_action_start", false);
			}
		}

		float cooldown = actionBase.CoolDownRest();
		// The cover is hidden when the skill can act, and also when no character is available.
		coverObj.gameObject.SetActive(!isAction && isAvailable);
		activeGauge.fillAmount = cooldown;

		if (cooldown > 0) {
			activeGaugeCount.enabled = true;
			// The cooldown count is rounded up, so 1.2 shows as 2.
			activeGaugeCount.text = Mathf.CeilToInt(actionBase.CoolDownCount).ToString();
		}
		else {
			activeGaugeCount.enabled = false;
		}

		activeGauge.gameObject.SetActive(isAvailable);
		activeEffObj.SetActive(canAction);
	}

	void OnDisable() {
		if (activeAnime != null) {
			activeAnime.Stop();
			activeAnime.gameObject.SetActive(false);
		}
		if (touchAnime != null) {
			touchAnime.Stop();
		}
		// Clears the hold so a press cut off by disabling cannot fire on a later release.
		isHold = false;
	}

	/// <summary>UIEventTrigger用Push</summary>
	private void PressHandler() {
		// Ignored while any button in the manager is held.
		if (charButtonManager.IsAnyHold() == true)
			return;

		isHold = true;
	}

	/// <summary>UIEventTrigger用Release</summary>
	private void ReleaseHandler() {
		// Fires only for a held button with touch enabled and no left flick; the skill itself
		// starts on the next ProjectUpdate.
		if (isHold && touchEnable && !InputManager.CheckFlick(Vector2.left))
			onTriggerAction = true;
		isHold = false;
	}

	///<summary>アクティブ化</summary>
	private void SetActive(bool isActive) {
		baseObj.SetActive(isActive);
		allDisableObj.SetActive(!isActive);
	}

	/// <summary>アクティブ確認</summary>
	public override bool CheckActive() {
		return baseObj.activeInHierarchy;
	}
}
