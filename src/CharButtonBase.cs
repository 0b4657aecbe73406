/*
 * Base for battle card buttons: it holds the hold and touch flags and references to the card's
 * child visuals. Initialize finds those visuals by fixed child names, mostly under "card_active",
 * and must run before SetChar or Current use them. SetChar then fills in a character's portrait,
 * attribute icon, skill icon, soul-arts cost and rarity frame. Subclasses supply the per-frame
 * update and the active check, and CharButtonManager reads IsHold, TouchEnable and CheckActive on
 * every entry in its list.
 */
using UnityEngine;
using AEAuth3;

public abstract class CharButtonBase : ProjectBehaviour
{
	/// <summary>
	/// Set by subclasses on press; the manager reads it to find the held button and place the hold
	/// panel.
	/// </summary>
	protected bool isHold;			//ホールド中
	/// <summary>
	/// False after Initialize; CharButtonManager.SetTouchEnable switches it for all buttons.
	/// </summary>
	protected bool touchEnable;

	//表示物
	protected GameObject baseObj;
	/// <summary>
	/// Shown in place of baseObj when the slot has no usable character.
	/// </summary>
	protected GameObject allDisableObj;
	protected TweenAlpha flashTween;
	protected UISprite activeGauge;
	protected UILabel activeGaugeCount;
	protected GameObject activeEffObj;
	protected Animation activeAnime;
	protected GameObject currentObj;
	protected GameObject disableObj;
	protected GameObject sealObj;
	protected GameObject silentObj;
	protected GameObject trapObj;
	protected UISprite attrIcon;
	protected UISprite skillIcon;

	protected Animation touchAnime;
	protected UILabel needStockNum;

	protected UISprite frameObj;
	protected UISprite coverObj;

	protected GameObject chargeObj;
	protected GameObject soulArtsObj;

	public abstract void ProjectUpdate ();

	public abstract bool CheckActive ();

	//--------------------------------------------------
	// プロパティ
	//--------------------------------------------------
	public bool TouchEnable
	{
		get { return touchEnable; }
		set { touchEnable = value; }
	}

	public bool IsHold
	{
		get { return isHold; }
	}

	//カレント表示
	public bool Current
	{
		get 
		{ 
			return currentObj.activeSelf; 
		}
		set 
		{ 
			currentObj.SetActive(value); 
		}
	}

	public virtual CharController CharCtrl{
		get { return null; }
	}

	//--------------------------------------------------
	// 初期化
	//--------------------------------------------------
	public override void Initialize()
	{
		isHold = false;
		touchEnable = false;
		
		//画像の表示OFF
		baseObj = gameObject.transform.Find ("card_active").gameObject;

		allDisableObj = gameObject.transform.Find ("card_disable").gameObject;
		
		//オブジェクトの取得
		flashTween = ProjectUtil.GetComponentFromObj<TweenAlpha> (baseObj, "Action_Act");
		activeGauge = ProjectUtil.GetComponentFromObj<UISprite> (baseObj, "Act_gage");
		// Taken from the same "Act_gage" child as activeGauge: one is the sprite gauge, the other
		// the count label.
		activeGaugeCount = ProjectUtil.GetComponentFromObj<UILabel>(baseObj, "Act_gage");
		activeEffObj = baseObj.transform.Find("Eff_line").gameObject;
		activeAnime = ProjectUtil.GetComponentFromObj<Animation> (baseObj, "Eff_Active");
		currentObj = baseObj.transform.Find ("Current").gameObject;
		// The current-character marker starts hidden until it is set through Current.
		currentObj.SetActive(false);
		disableObj = baseObj.transform.Find ("Disable").gameObject;
		coverObj = ProjectUtil.GetComponentFromObj<UISprite> (baseObj, "Act_cover");
		sealObj = baseObj.transform.Find ("Block").gameObject;
		silentObj = baseObj.transform.Find ("Silent").gameObject;
		trapObj = baseObj.transform.Find ("Frame_Trap").gameObject;
		attrIcon = ProjectUtil.GetComponentFromObj<UISprite> (baseObj, "Img_atr");
		skillIcon = ProjectUtil.GetComponentFromObj<UISprite> (baseObj, "Img_skill");

		// Lives on the button root, not inside card_active.
		touchAnime = GetComponent<Animation>();
		chargeObj = baseObj.transform.Find("Charge").gameObject;

		needStockNum = ProjectUtil.GetComponentFromObj<UILabel> (baseObj, "num_actionnumber");
		frameObj = ProjectUtil.GetComponentFromObj<UISprite> (baseObj, "Frame");
		soulArtsObj = baseObj.transform.Find ("RiseFire").gameObject;
	}

	public void SetChar(CharController inCharController, CharAtlasManager inCharAtlasManager)
	{
		UISprite cardSprite = ProjectUtil.GetComponentFromObj<UISprite> (baseObj, "Card");

		// Sprite name is CreateCardName(id) plus "_deck", drawn from the atlas loaded for that
		// character id.
		string buttonSpriteName = CharBattleGUIManager.CreateCardName (inCharController.Id);
		cardSprite.atlas = inCharAtlasManager.GetCharAtlas (inCharController.Id);
		cardSprite.spriteName = buttonSpriteName + "_deck";
		
		//属性
		switch (inCharController.Attribute) {
		case CharController.ATTRIBUTE.RED:
			attrIcon.spriteName = "player_hp_icon_ten";
			break;
		case CharController.ATTRIBUTE.GREEN:
			attrIcon.spriteName = "player_hp_icon_chi";
			break;
		// NONE hides the icon; any attribute other than RED, GREEN and NONE uses the third sprite.
		case CharController.ATTRIBUTE.NONE:
			attrIcon.gameObject.SetActive(false);
			break;
		default:
			attrIcon.spriteName = "player_hp_icon_jin";
			break;
		}
		
		//アクションスキルの名前
		skillIcon.spriteName = inCharController.ActionSkill.SkillIconName;
		
		// A negative cost is shown as "ALL"; otherwise the number is shown.
		if(inCharController.SoulArts.Cost < 0) {
			needStockNum.text = "ALL";;
		}else{
			needStockNum.text = inCharController.SoulArts.Cost.ToString();
		}
		// The cost label is visible only when soul arts is selected for this character.
		needStockNum.gameObject.SetActive(inCharController.SoulArts.IsSelected);
		UISprite saFrame = ProjectUtil.GetComponentFromObj<UISprite> (needStockNum.gameObject, "SA_Frame");

		//レアリティ背景をsetする
		switch (inCharController.Rarelity) {
		case CharController.RARELITY.SSR:
			frameObj.spriteName = "deck_card_frame_ssr";
			if (saFrame != null){
				saFrame.spriteName = "deck_card_saframe_ssr";
			}
			break;
		case CharController.RARELITY.SR:
			frameObj.spriteName = "deck_card_frame_sr";
			if (saFrame != null){
				saFrame.spriteName = "deck_card_saframe_sr";
			}
			break;
		case CharController.RARELITY.R:
			frameObj.spriteName = "deck_card_frame_r";
			if (saFrame != null){
				saFrame.spriteName = "deck_card_saframe_r";
			}
			break;
		case CharController.RARELITY.UC:
			frameObj.spriteName = "deck_card_frame_uc";
			break;
		default:
			frameObj.spriteName = "deck_card_frame_c";
			break;
		}
	}
}
