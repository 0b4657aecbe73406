/*
 * Runs the pop-up windows for this phase: a mode-open window, an item-get window, a card window
 * and two pitari windows. Each is found by name under this transform and hidden at setup.
 * Initialize(SuPhaseManager) must run before any Play method, because it fills these fields and
 * attaches the SuGuiWindowModeOpen and SuGuiWindowCard components that the start and card methods
 * hand work to. The goal path builds a mission-clear panel from an asset bundle on each call,
 * replacing the one before. The Is...Anime methods let callers poll each window's Animation
 * component to learn when it has finished.
 */
using UnityEngine;
using System.Collections.Generic;

public class SuGuiWindow : ProjectBehaviour
{
	private SuPhaseManager suPhaseManager;
	private GameObject modeOpenObj;
	private GameObject itemGetObj;
	private GameObject cardObj;
	private GameObject pitariChanceObj;
	private GameObject pitariGetObj;
	
	private SuGuiWindowModeOpen suGuiModeOpen;
	private SuGuiWindowCard suGuiCard;
	/// <summary>
	/// Null until the first PlayGoalAnime call; each later call destroys the earlier panel before
	/// it creates a new one.
	/// </summary>
	private CmnMissionClearAuth cmnMissonClearAuth;

	/// <summary>
	/// This parameterless override does nothing; setup happens only in the overload that takes the
	/// phase manager.
	/// </summary>
	public override void Initialize()
	{
	}

	/// <summary>
	/// Each child lookup is followed by a check that logs and returns early, so fields after a
	/// failing lookup stay unset.
	/// </summary>
	public void Initialize(SuPhaseManager _SuPhaseManager)
	{
		suPhaseManager = _SuPhaseManager;

		// ゲームオブジェクトと参照の作成
		modeOpenObj = ProjectUtil.findObj(transform, "Window_Modeopen").gameObject;
		if(modeOpenObj == null)
		{
			string error = "[Error][SuGuiWindow::Initialize]modeOpenObjがnullです。";
			Debug.LogError(error);
			return;
		}
		// Every window starts hidden; each Play method activates its own window.
		modeOpenObj.SetActive(false);
		
		itemGetObj = ProjectUtil.findObj(transform, "Window_Melmel_ItemGet").gameObject;
		if(itemGetObj == null)
		{
			string error = "[Error][SuGuiWindow::Initialize]itemGetObjがnullです。";
			Debug.LogError(error);
			return;
		}
		itemGetObj.SetActive(false);
		
		cardObj = ProjectUtil.findObj(transform, "Window_Card").gameObject;
		if(cardObj == null)
		{
			string error = "[Error][SuGuiWindow::Initialize]cardObjがnullです。";
			Debug.LogError(error);
			return;
		}
		cardObj.SetActive(false);

		pitariChanceObj = ProjectUtil.findObj(transform, "Window_pitarichance").gameObject;
		if(pitariChanceObj == null)
		{
			string error = "[Error][SuGuiWindow::Initialize]pitariChanceObjがnullです。";
			Debug.LogError(error);
			return;
		}
		pitariChanceObj.SetActive(false);

		pitariGetObj = ProjectUtil.findObj(transform, "Window_pitariGet").gameObject;
		if(pitariGetObj == null)
		{
			string error = "[Error][SuGuiWindow::Initialize]pitariGetObjがnullです。";
			Debug.LogError(error);
			return;
		}
		pitariGetObj.SetActive(false);

		// The mode-open and card components are added at runtime and initialized here, so their
		// state machines exist before any Play call.
		suGuiModeOpen = modeOpenObj.AddComponent<SuGuiWindowModeOpen>();
		suGuiModeOpen.Initialize();
		if(suGuiModeOpen == null)
		{
			string error = "[Error][SuGuiWindow::Initialize]suGuiModeOpenがnullです。";
			Debug.LogError(error);
			return;
		}

		suGuiCard = cardObj.AddComponent<SuGuiWindowCard>();
		suGuiCard.Initialize();
		if(suGuiCard == null)
		{
			string error = "[Error][SuGuiWindow::Initialize]suGuiCardがnullです。";
			Debug.LogError(error);
			return;
		}

		cmnMissonClearAuth = null;
	}

	// 開始時アニメーションの再生
	public void PlayStartAnime(
		string		_LoadCharaTexPath, 
		string		_LoadBackTexPath, 
		string		_SerifText, 
		string		_MapTitleText, 
		string		_MapTitleColorTop,
		string		_MapTitleColorBottom,
		string		_MapTitleColorEffect,
		string		_PlaySeName)
	{
		// The window is activated before Play because the component's OnEnable resets its state
		// machine to Wait; activating it afterwards could override the Load transition that Play
		// requests.
		modeOpenObj.SetActive(true);
		// The start window shows only the OK button and the map title; the Go button stays hidden.
		suGuiModeOpen.SetEnableOkButton(true);
		suGuiModeOpen.SetEnableBackButton(false);
		suGuiModeOpen.SetEnableMapTitleText(true);
		suGuiModeOpen.Play(_LoadCharaTexPath, _LoadBackTexPath, _SerifText, _MapTitleText, _MapTitleColorTop, _MapTitleColorBottom, _MapTitleColorEffect, _PlaySeName);
	}
	
	// ゴール時アニメーションの再生
	public void PlayGoalAnime(
		string		_LoadCharaTexPath, 
		string		_LoadBackTexPath, 
		string		_SerifText, 
		string		_MapTitleText, 
		string		_MapTitleColorTop,
		string		_MapTitleColorBottom,
		string		_MapTitleColorEffect,
		string		_PlaySeName)
	{
		// ミッション関連
		if(cmnMissonClearAuth != null)
		{
			// Removes the panel from an earlier goal, so only one mission-clear panel lives under
			// this window.
			Object.DestroyObject(cmnMissonClearAuth.gameObject);
			cmnMissonClearAuth = null;
		}
		List<MissionOneData> missionList = new List<MissionOneData>();
		MissionManager missionManager = new MissionManager();
		// Collects every cleared mission that CheckMelmelSearchMission accepts and queues a clear
		// request for each one. The panel lists exactly these missions, and the list is empty when
		// none match.
		foreach (MissionOneData mission in DataManager.GetMissionAllData().missionList) 
		{
			// そのミッションの達成条件を見て、メルメルサーチ系じゃない場合はここでははじく
			if (mission.isClear() && missionManager.CheckMelmelSearchMission(mission.missionId)) 
			{
				missionList.Add(mission);
				DataManager.SetMissionClearRequest(mission.missionId);
			}
		}

		// The panel comes from the Cmn_Auth_mission bundle and is parented with worldPositionStays
		// false, so it keeps its local layout under this window.
		cmnMissonClearAuth = AssetUtil.InstantiateAssetBundle("Cmn_Auth_mission").AddComponent<CmnMissionClearAuth>();
		cmnMissonClearAuth.transform.SetParent(transform, false);
		cmnMissonClearAuth.Initialize();
		cmnMissonClearAuth.SetSerifText(_SerifText);
		cmnMissonClearAuth.SetCharImage(_LoadCharaTexPath);
		cmnMissonClearAuth.SetTitleText("ゴール！");
		cmnMissonClearAuth.SetClearMissionList(missionList);
		// Only the Go button is shown; the close button is hidden.
		cmnMissonClearAuth.SetGoButtonActive(true);
		cmnMissonClearAuth.SetCloseButtonActive(false);
		cmnMissonClearAuth.SetSeName(_PlaySeName);
		cmnMissonClearAuth.Play();
		cmnMissonClearAuth.gameObject.SetActive(true);
	}

	// アイテムを手に入れたときのアニメーション
	public void PlayGetItemAnime(string _ItemName, string _ItemNum)
	{
		itemGetObj.SetActive(true);
		UILabel itemGetLabel = ProjectUtil.findObj(itemGetObj.transform, "txt_infomation").GetComponent<UILabel>();
		// NGUI colour markup wraps the item name. For example, name "Potion" and count "3" give
		// [FFEE9bFF]Potion[-]×3, followed by the acquisition message.
		itemGetLabel.text = "[FFEE9bFF]" + _ItemName + "[-]×" + _ItemNum + "を獲得しました";

		// Plays the component's default clip; IsPlayItemGetAnime polls this same component.
		itemGetObj.GetComponent<Animation>().Play();
	}

	// カードを手に入れたときのアニメーション
	public void PlayCardAnime(string _LoadCardTexPath)
	{
		cardObj.SetActive(true);
		suGuiCard.Play(_LoadCardTexPath);
	}

	// ピタリ青いメルメルチャンスかそうでないか
	public void PlayPitariChance(int _ItemId, int _ItemNum, bool open)
	{
		// The icon and count are set before the clip starts, so they show for either clip. The
		// count is shown as ×N, so 5 becomes ×5, and open picks melmel_window_open or
		// melmel_window_close.
		pitariChanceObj.SetActive(true);
		//アイコン
		ItemModel model = ItemUtil.GetItemModel(_ItemId);
		ItemIcon.setItemIcon(ProjectUtil.findObj(pitariChanceObj.transform, "Icon") , model);
		//個数
		UILabel itemNum = ProjectUtil.findObj(pitariChanceObj.transform, "num_Item").GetComponent<UILabel>();
		itemNum.text = "×" + _ItemNum.ToString();
		string anim = string.Empty;
		if(open)
		{
			anim = "melmel_window_open";
		}
		else
		{
			anim = "melmel_window_close";
		}
		//アニメーション
		pitariChanceObj.GetComponent<Animation>().Play(anim);
	}

	// ピタリとれた
	public void PlayPitariGet(int _ItemId, bool open)
	{
		// Works like PlayPitariChance, but with no count label.
		pitariGetObj.SetActive(true);
		//アイコン
		ItemModel model = ItemUtil.GetItemModel(_ItemId);
		ItemIcon.setItemIcon(ProjectUtil.findObj(pitariGetObj.transform, "Icon") , model);
		string anim = string.Empty;
		if(open)
		{
			anim = "melmel_window_open";
		}
		else
		{
			anim = "melmel_window_close";
		}
		//アニメーション
		pitariGetObj.GetComponent<Animation>().Play(anim);
	}

	// ゲットモードオープンウィンドウの取得
	public SuGuiWindowModeOpen GetSuGuiWindowModeOpen()
	{
		return suGuiModeOpen;
	}
	
	// カードウィンドウの取得
	public SuGuiWindowCard GetSuGuiWindowCard()
	{
		return suGuiCard;
	}

	// ミッションクリアオーセンの取得
	public CmnMissionClearAuth GetCmnMissionClearAuth()
	{
		return cmnMissonClearAuth;
	}

	// ゲットアイテムのアニメーションの再生中か取得
	public bool IsPlayItemGetAnime()
	{
		// True while the item-get Animation plays any clip; callers can poll this and then hide
		// the window with SetAciveItemGetObj(false).
		return itemGetObj.GetComponent<Animation>().isPlaying;
	}

	// ゲットアイテムのオブジェクトのアクティブ状態の設定
	public void SetAciveItemGetObj(bool _IsActive)
	{
		itemGetObj.SetActive(_IsActive);
	}

	// ピタリ青いメルメルチャンスのアニメーションの再生中か取得
	public bool IsPlayPitariChanceAnime()
	{
		return pitariChanceObj.GetComponent<Animation>().isPlaying;
	}

	// ピタリとれたアニメーションの再生中か取得
	public bool IsPlayPitariGetAnime()
	{
		return pitariGetObj.GetComponent<Animation>().isPlaying;
	}
}
