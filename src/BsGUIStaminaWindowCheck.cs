/*
 * Confirmation dialog for recovering one of five stamina kinds with either hero stones or a single
 * item. SetData records the kind, the stone flag and the item id, then builds the title, icon,
 * owned count and message. ClickButtonYes sends the recovery for that kind, closes this dialog and
 * the parent stamina window, and sets isRequest so that the next ProjectUpdate shows a "recovered"
 * notice. ProjectUpdate also finishes animated closes. SetRestTime should be called before SetData
 * so that the quest-time warning is current.
 */
using UnityEngine;

public class BsGUIStaminaWindowCheck : ProjectBehaviour
{
	/// <summary>
	/// The array is indexed by (int)STAMINA_TYPE, so its entries must match the enum's five values
	/// in order and count.
	/// </summary>
	public static string[] STAMINA_NAME = {
		"スタミナ",
		"探索ポイント",
		"討伐スタミナ",
		"攻撃可能回数",
		"対戦スタミナ",
	};
	public enum STAMINA_TYPE {
		STAMINA,
		DUNGEON,
		PRE_RAID,
		GUILD_RAID,
		PVP,
	}
	
	private UILabel						titleLabel;
	private UILabel						textLabel;
	private UISprite					iconSprite;
	private UILabel						itemNum;
	private BsGUIStaminaWindow			staminaWindow;
	private bool						isRequest;
	private bool						isStone;
	private int							itemId;
	private Animation					anim;
	private bool						isOutAnim;
	private STAMINA_TYPE				staminaType;
	private int					restTime;

	/// <summary>
	/// The property can also be set from outside. Setting it true makes the next ProjectUpdate show
	/// the recovery notice for the current staminaType.
	/// </summary>
	public bool IsRequest {
		get {return isRequest; }
		set {isRequest = value; }
	}
	
	public override void Initialize()
	{
	
	}
	
	public void Initialize(BsGUIStaminaWindow inStaminaWindow)
	{
		staminaWindow		= inStaminaWindow;
		
		Transform conTrf	= transform.Find("WindowAll");
		titleLabel			= conTrf.Find("txt_title").GetComponent<UILabel>();
		textLabel			= conTrf.Find("txt_info").GetComponent<UILabel>();
		iconSprite			= conTrf.Find("icon_eireiseki").GetComponent<UISprite>();
		itemNum				= conTrf.Find("num_eireiseki").GetComponent<UILabel>();
		
		EventDelegate.Add(conTrf.Find("Btn_yes").GetComponent<UIButton>().onClick, ClickButtonYes);
		EventDelegate.Add(conTrf.Find("Btn_no").GetComponent<UIButton>().onClick, ClickButtonNo);
		
		anim				= GetComponent<Animation>();
		isOutAnim			= false;
		
		gameObject.SetActive(false);

		restTime			= 0;
	}

	public void ProjectUpdate()
	{
		if(isOutAnim == true && anim.isPlaying == false){
			SetActive(false, false);
			isOutAnim = false;
		}
		
		// The flag is cleared before the notice is shown, so the notice appears once for each
		// request.
		if(isRequest == true){
			isRequest			= false;

			string text = STAMINA_NAME[(int)staminaType] + "を回復しました";
			CmnWindow.GetInstance().SetWindowContents(true, string.Empty, text, CmnWindow.BUTTON_TYPE.BUTTON_TYPE_OK, true);
		}
	}

	public void ClickButtonYes()
	{
		// Presses are ignored once a close clip has started, so one dialog cannot send two
		// requests.
		if(isOutAnim == true){
			return;
		}
		
		// This is set before the switch. The raid and PvP cases clear it again when stones are too
		// few; they show the stone-shortage window instead, so no notice appears.
		isRequest			= true;
		switch (staminaType) {
			// The first argument is true when an item is spent instead of stones.
			case STAMINA_TYPE.STAMINA:	DataManager.RecoveryStamina(!isStone, itemId, UserData.StaminaInfoType.NORMAL, 1);		break;
			case STAMINA_TYPE.DUNGEON:	DataManager.RecoveryStamina(!isStone, itemId, UserData.StaminaInfoType.DUNGEON, 0);		break;
			case STAMINA_TYPE.PRE_RAID:
				if (isStone && DataManager.GetAllEventData().GetEventPreRaidManager().getMasterData().staminaStoneNum > DataManager.GetUserData().GetHeroStone()) {
                        CmnWindow.GetInstance().SetEireiWindow(true, false);
						isRequest = false;
                } else {
					DataManager.GetAllEventData().GetEventPreRaidManager().RequestRecoveryStamina(!isStone);
				}
				break;
			case STAMINA_TYPE.GUILD_RAID:
				if (isStone && DataManager.getGuildBasicManager().getEventGuildRaidManager().getMasterData().staminaStoneNum > DataManager.GetUserData().GetHeroStone()) {
					CmnWindow.GetInstance().SetEireiWindow(true, false);
					isRequest = false;
				} else {
					DataManager.getGuildBasicManager().getEventGuildRaidManager().RequestRecoveryStamina(!isStone);
				}
				break;
			case STAMINA_TYPE.PVP:
				if (DataManager.GetQuestPvpManager().GetStaminaStoneNum() > DataManager.GetUserData().GetHeroStone()) {
					CmnWindow.GetInstance().SetEireiWindow(true, false);
					isRequest = false;
				} else {
					DataManager.GetQuestPvpManager().RequestRecoveryStamina();
				}
				break;
		}
		
		// staminaWindow may be null if no parent was given to Initialize. Otherwise, the parent
		// closes with animation and with inDungeon false.
		if(staminaWindow != null){
			staminaWindow.SetActive(false, false);
		}
		SetActive(false, true);
		
		SoundManager.Play("srb_se_decide", false);
	}
	
	public void ClickButtonNo()
	{
		if(isOutAnim == true){
			return;
		}

		SetActive(false, true);
		
		SoundManager.Play("srb_se_cancel", false);
	}
	
	public void SetActive(bool isActive, bool isAnim = true)
	{
		if(isAnim == true){
			if(isActive == true){
				gameObject.SetActive(true);
				
				isOutAnim = false;
				
				anim.Play("cmn_window_open_black");
				SoundManager.Play("srb_se_dialog_disp", false);
			}
			else{
				anim.Play("cmn_window_close_black");
				SoundManager.Play("srb_se_dialog_close", false);
				
				isOutAnim = true;
			}
		}
		else{
			gameObject.SetActive(isActive);
		}
	}
	
	public void SetData(bool inStone, int inItemId, STAMINA_TYPE inType)
	{
		isStone				= inStone;
		itemId				= inItemId;
		staminaType			= inType;
		
		// メッセージ
		string title		= STAMINA_NAME[(int)staminaType] + "が足りません";
		titleLabel.text		= title;
		
		string text			= string.Empty;
		
		// Only the normal stamina kind gets the quest-time line. A restTime below 0 gives the
		// out-of-hours text, 0 to 9 gives the minutes left (5 yields "あと5分"), and 10 or more adds
		// nothing. A restTime of 0, the value Initialize sets, takes the minutes branch.
		if ((int)staminaType == (int)BsGUIStaminaWindowCheck.STAMINA_TYPE.STAMINA) {
			if (restTime < 0) {
				text += "[FF0000]";
				text += "クエスト受け付け時間外";
				text += "[-]\n";
			} else if (restTime < 10) {
				text += "[FF0000]";
				text += "クエスト残り時間　あと";
				text += restTime.ToString();
				text += "分";
				text += "[-]\n";
			}
		}

		// Stone mode always uses hero stone id 20002 and shows the owned stone total. Item mode
		// looks up itemId among the user's items and shows that item's count.
		if(isStone == true){
			// アイテムアイコン
			ItemModel model = ItemUtil.GetItemModel(20002);	// 英霊石
			ItemIcon.setItemIcon(iconSprite.transform, model);
		
			// 英霊石数
			itemNum.text	= DataManager.GetUserData().GetHeroStone().ToString();

			// メッセージ設定
			text			+= "英霊石を";
			// For the raid and PvP kinds, the price shown comes from the same source that
			// ClickButtonYes compares against the stones owned.
			switch (staminaType) {
				case STAMINA_TYPE.STAMINA:	text += DataManager.GetAppConfig().staminaHeroStonePrice; break;
				case STAMINA_TYPE.DUNGEON:	text += DataManager.GetAppConfig().dungeonStaminaHeroStonePrice; break;
				case STAMINA_TYPE.PRE_RAID:	text += DataManager.GetAllEventData().GetEventPreRaidManager().getMasterData().staminaStoneNum; break;
				case STAMINA_TYPE.GUILD_RAID:	text += DataManager.getGuildBasicManager().getEventGuildRaidManager().getMasterData().staminaStoneNum; break;
				case STAMINA_TYPE.PVP:	text += DataManager.GetQuestPvpManager().GetStaminaStoneNum(); break;
			}
			text			= text + "個使用して\n" + STAMINA_NAME[(int)staminaType] + "を回復しますか？";
		}
		else{
			// アイテムアイコン
			ItemData data = DataManager.GetUserItem(itemId);
			ItemIcon.setItemIcon(iconSprite.transform, data.model);
		
			// アイテム数
			itemNum.text	= data.num.ToString();
			
			// メッセージ設定
			text			+= data.model.GetItemName();
			text			+= "を１個使用して\n";
			text			= text + STAMINA_NAME[(int)staminaType] + "を回復しますか？";
		}
		
		textLabel.text		= text;
	}

	/// <summary>
	/// This stores minutes for the quest-time warning, which is read only when SetData runs.
	/// </summary>
	public void SetRestTime(int inTime)
	{
		restTime = inTime;
	}
}
