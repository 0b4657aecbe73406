/*
 * Drives the PvP deck panel, showing the chosen deck's leader skill, medium card, tactical form,
 * soul arts and three ability names, plus a pair of toggles for the PvP soul arts option.
 * Initialize with three arguments finds child objects and wires the buttons. SetUserDeck must then
 * supply a deck before ClickButtonSetting or ClickButtonMiko use it. The leader and tactical
 * buttons forward to callbacks the owner assigns through LeaderSkill and TacticalWindow, and the
 * card opens a detail scene and reports this through SetDetail. The option toggles write straight
 * into the saved option data.
 */
using UnityEngine;

public class BsGUIPVPDeck : ProjectBehaviour {

	public delegate void Callback( GameObject obj );
	private Callback leaderSkill;
	/// <summary>
	/// Write-only; ClickButtonLeader invokes it with null, so it must be assigned before that
	/// button is pressed.
	/// </summary>
	public Callback LeaderSkill { set { leaderSkill = value; } }
	private Callback tacticalWindow;
	public Callback TacticalWindow { set { tacticalWindow = value; } }

	public delegate void CallbackDetail( bool inDetail );

	/// <summary>
	/// Empty; the overload taking the phase manager, deck select and PvP window does the setup.
	/// </summary>
	public override void Initialize() {}

	private BsPhaseManager phaseManager;
	private BsGUIPVPWindow pvpWindow;
	private BsGUIDeckSelect deckSelect;

	private Animation anim;
	private bool isOutAnim;

	private NGUIToggle saOn;
	private NGUIToggle saOff;

	public void Initialize( BsPhaseManager inPhaseManager, BsGUIDeckSelect inDeckSelect, BsGUIPVPWindow inPvpWindow )
	{
		phaseManager = inPhaseManager;
		deckSelect = inDeckSelect;
		pvpWindow = inPvpWindow;
		
		// The panel starts hidden; SetActive(true) shows it and syncs the option toggles.
		gameObject.SetActive( false );
		isOutAnim = false;

		saOn = ProjectUtil.findObj(transform, "btn_soularts_optison_on").gameObject.AddComponent<NGUIToggle>();
		saOff = ProjectUtil.findObj(transform, "btn_soularts_optison_off").gameObject.AddComponent<NGUIToggle>();
		saOn.gameObject.AddComponent<NGUIOnClick>().add(SAButton);
		saOff.gameObject.AddComponent<NGUIOnClick>().add(SAButton);
		// The on toggle carries check true and the off toggle carries check false; SADisp reads
		// this flag to tell which toggle was pressed.
		BsGUIButtonCommonParam param = saOn.gameObject.AddComponent<BsGUIButtonCommonParam>();
		param.check = true;
		param = saOff.gameObject.AddComponent<BsGUIButtonCommonParam>();
		param.check = false;

		EventDelegate.Add(ProjectUtil.findObj(transform, "btn_info").GetComponent<UIButton>().onClick, ClickButtonLeader);
		EventDelegate.Add(ProjectUtil.findObj(transform, "btn_mikoinfo").GetComponent<UIButton>().onClick, ClickButtonTactical);
		EventDelegate.Add(ProjectUtil.findObj(transform, "Btn_tactics").GetComponent<UIButton>().onClick, ClickButtonSetting);

		GameObject card_obj = AssetUtil.InstantiateAssetBundle("MikoCard_Icon", transform);
		card_obj.transform.localScale = Vector3.one;
		// Removes the named children from the instantiated icon before it is renamed and
		// reparented under MikoCardIcon.
		ProjectUtil.destroyObj(card_obj.transform, "Label");
		ProjectUtil.destroyObj(card_obj.transform, "Label_select");
		ProjectUtil.destroyObj(card_obj.transform, "fnt_new");
		ProjectUtil.destroyObj(card_obj.transform, "lock");
		card_obj.name = "Card_Icon";

		card_obj.name = "Card_Icon";
		card_obj.transform.SetParent( ProjectUtil.findObj(transform, "MikoCardIcon"), false );
		
		mikoIcon = ProjectUtil.findObj(card_obj.transform, "Card").gameObject.AddComponent<MikoCardIcon>();
		// Stays null until SetUserDeck supplies the medium data.
		mikoIcon.info = null;

		ProjectUtil.findObj(transform, "MikoSkillInfo").Find("btn_info").gameObject.AddComponent<NGUIOnClick>().add(ClickButtonMiko);
		// The card answers both a tap and a long press with the same handler as the skill info
		// button.
		card_obj.AddComponent<NGUIOnClick>().add(ClickButtonMiko);
		card_obj.GetComponent<NGUIOnClick>().addLong(ClickButtonMiko);
	}

	public void ProjectUpdate() {
	}

	public void ClickButtonGo()
	{
		SoundManager.Play("srb_se_decide");
	}

	public void SAButton( GameObject obj )
	{
		SADisp(obj);
		SoundManager.Play("srb_se_click");
	}
	
	public void SADisp( GameObject obj )
	{
		// Does nothing while the deck select is in detail mode, so the toggles and the stored data
		// stay as they were.
		if( deckSelect.IsDetail ) return;
		bool isCheck = obj.GetComponent<BsGUIButtonCommonParam>().check;
		
		saOn.set( isCheck );
		saOff.set( !isCheck );
		
		// Stored inverted: choosing on (check true) sets skipSoulArtsAuthPvp to false. The data is
		// saved at once, so every toggle press writes the option data.
		DataManager.GetOptionData().battleOption.skipSoulArtsAuthPvp = !isCheck;
		
		DataManager.SaveOptionData();
	}

	public void ClickButtonLeader()
	{
		leaderSkill( null );
		SoundManager.Play("srb_se_click");
	}

	public void ClickButtonTactical()
	{
		tacticalWindow( null );
		SoundManager.Play("srb_se_click");
	}

	public void ClickButtonSetting()
	{
		// Uses saChar and userDeck as last set by SetUserDeck.
		pvpWindow.SetSettingData( saChar, userDeck );
		pvpWindow.SetActiveWindow( BsGUIPVPWindow.WINDOW_PVP.SETTING, true );
		SoundManager.Play("srb_se_click");
	}

	public CallbackDetail SetDetail { set { setDetail = value; } }

	CallbackDetail setDetail;

	public bool IsDetail {
		get { return isDetail; }
		set { isDetail = value; }
	}
	bool isDetail;
	public void ClickButtonMiko( GameObject obj )
	{
		if (IsDetail) return;
		// Each guard blocks opening the detail scene: a detail already open, a pending scene end
		// request, or an active hero info scene.
		if( phaseManager.IsEndSceneRequest ) return;
		if( SceneManager.GetInstance().IsActiveScene(typeof(SceneHeroInfo)) ) return;

		SceneMikoInfoParam param = new SceneMikoInfoParam();
		param.pvpData = userDeck.getUserPvpMedium();
		param.isView = true;
		param.isGacha = true;
		param.isBS = true;
		SceneManager.GetInstance().ActiveScene(typeof(SceneMikoInfo), param);
		// Tells the owner a detail view is now open; SetDetail must be assigned before this runs.
		setDetail(true);

		SoundManager.Play("srb_se_click");
	}

	public void SetActive( bool isActive, bool isAnim = true )
	{
		// A call that repeats the current state returns early, so the toggles are re-synced only
		// on a real change.
		if (gameObject.activeSelf == isActive)	return;
		
		isAnim = false;
		if( isAnim )
		{
			if( isActive ) {
				gameObject.SetActive(true);
				isOutAnim = false;
			}
			else {
				isOutAnim = true;
			}
		}
		else
		{
			gameObject.SetActive(isActive);
		}
		
		if( isActive )
		{
			// Picks the toggle that matches the stored value (off when skipping is set) and runs
			// it through SADisp, which redraws both toggles and saves the same value back.
			NGUIToggle toggle = DataManager.GetOptionData ().battleOption.skipSoulArtsAuthPvp? saOff : saOn;
			SADisp (toggle.gameObject);
		}
	}
	
	public void SetUserDeck( UserDeckPvp inDeck, CharData inLeaderChar, CharData inSaChar )
	{
		userDeck = inDeck;
		leaderChar = inLeaderChar;
		saChar = inSaChar;
		// Cached here for the icon and the labels below; ClickButtonMiko fetches it from userDeck
		// again.
		mediumUserData = userDeck.getUserPvpMedium();
		
		PvpMediumData pvpMedium = ItemUtil.GetItemModel (mediumUserData.charaId) as PvpMediumData;
		
		mikoIcon.info = mediumUserData;
		
		Transform miko = ProjectUtil.findObj(transform, "MikoCardInfo");
		ProjectUtil.findObj(miko, "txt_positonname").GetComponent<UILabel>().text = (TacticalForm.GetTacticalFormParam( mediumUserData.tacticalFormIndex).formName);
		
		PvpMediumData.PvpSoulArts soulArts = new PvpMediumData.PvpSoulArts(pvpMedium.pvpSoulArts, pvpMedium.id, pvpMedium.charName, mediumUserData.soulArtsLevel);
		Transform soul = ProjectUtil.findObj(transform, "MikoSkillInfo");
		ProjectUtil.findObj(soul, "txt_mikoarts").GetComponent<UILabel>().text = soulArts.actionName;
		
		// Always fills three labels named txt_mikoskill01 to 03. A slot past the end of
		// abilityList, or one whose id does not resolve to an ItemPvpAbility, keeps the default
		// text.
		for( int i = 0; i < 3; ++i )
		{
			string name = "なし";
			if (i < mediumUserData.abilityList.Length) {
				ItemPvpAbility pvpAbility = ItemUtil.GetItemModel (mediumUserData.abilityList [i].id)as ItemPvpAbility;
				if (pvpAbility != null) {
					PvpMediumData.PvpAbility ability = new PvpMediumData.PvpAbility (pvpAbility.ability, mediumUserData.abilityList [i].level);
					name = ability.actionName;
				}
			}
			ProjectUtil.findObj(soul, "txt_mikoskill"+ (i+1).ToString("D2")).GetComponent<UILabel>().text = name;
		}
		ProjectUtil.findObj(transform, "leaderskill_base").Find("txt_leaderskill").GetComponent<UILabel>().text = leaderChar.leaderSkillName;
	}

	private UserDeckPvp userDeck;
	private CharData leaderChar;
	private CharData saChar;
	private UserPvpMediumData mediumUserData;
	private MikoCardIcon mikoIcon;
}
