/*
 * Shows a weekly score window with seven day tabs and a previous-result tab.
 * Initialize(BsPhaseManager) finds the section transforms, builds five party card icons and wires
 * the tab, close and share buttons; the parameterless Initialize does nothing. Each SetActive call
 * with isActive true reads the previous result and per-week info from questProve, fills the result
 * rewards once through SetUpResult, moves the today mark over the current day's tab and calls
 * ChangeDisp. ChangeDisp records the selected day or result mode, updates the toggles and calls
 * DispWeek or DispResult, each of which shows one section or the txt_none placeholder.
 * ProjectUpdate finishes an animated close after the close animation stops.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

//---------------------------------------------------------------------------
// 攻防戦スコア表示画面
//---------------------------------------------------------------------------
public class BsGUIProveHiScore : ProjectBehaviour
{
	//=========================================================================
	// メンバ変数
	//=========================================================================
	private Animation anim			= null;
	/// <summary>
	/// Set only by an animated close; ProjectUpdate clears it and hides the window once anim stops
	/// playing.
	/// </summary>
	private bool isOutAnim			= false;

	private List<CharCardIcon> charIconList = null;

	/// <summary>
	/// missingTrf is the txt_none placeholder shown when the selected tab has no data; partyTrf
	/// holds the daily high-score party, resultTrf the total result, and authTrf is shown only when
	/// the window opens with result true.
	/// </summary>
	private Transform missingTrf	= null;
	private Transform partyTrf		= null;
	private Transform resultTrf		= null;
	private Transform authTrf		= null;

	/// <summary>
	/// Indexed by (int)DayOfWeek, so index 0 holds the Sunday tab Tabbtn07 and index 1 holds the
	/// Monday tab Tabbtn01.
	/// </summary>
	private NGUIToggle[] weekBtnList = null;
	private NGUIToggle resultBtn	= null;

	private QuestProve questProve	= null;
	public QuestProve QuestProve{set{questProve=value;}}
	private QuestProve.PrevInfo resultData	= null;
	/// <summary>
	/// Looked up through ProjectUtil.ChangeDoW2Index(nowDay), not through the raw enum value.
	/// </summary>
	private List<QuestProve.InfoByWeek> weekData	= null;

	/// <summary>
	/// True while the result tab is selected; SetActive also sets it from its result argument on an
	/// animated open.
	/// </summary>
	private bool isResult			= false;
	private DayOfWeek nowDay		= DayOfWeek.Sunday;

	/// <summary>
	/// Stops SetUpResult from adding reward icons to the grids more than once; only Initialize
	/// clears it.
	/// </summary>
	private bool isSetUp			= false;

	private BsPhaseManager phaseManager = null;

	private ShareSocial shareSocial = null;
	//=========================================================================
	// メソッド
	//=========================================================================
	private void DispWeek()
	{
		// 初期化
		resultTrf.gameObject.SetActive(false);

		bool isExistData = false;
		// The party is shown only when the list exists, the entry for the day is non-null and
		// isEnableHighScore is set; otherwise the placeholder is shown.
		if(weekData != null && weekData[ProjectUtil.ChangeDoW2Index(nowDay)] != null
							&& weekData[ProjectUtil.ChangeDoW2Index(nowDay)].isEnableHighScore)
		{
			isExistData = true;
		}

		if(isExistData)
		{
			partyTrf.gameObject.SetActive(true);
			missingTrf.gameObject.SetActive(false);

			// データ取得
			QuestProve.InfoByWeek infoByWeek = weekData[ProjectUtil.ChangeDoW2Index(nowDay)];
			QuestProveUserDeck deckData = infoByWeek.highScoreDeck;

			Transform titleTrf = ProjectUtil.findObj(partyTrf,"base_title");
			// chapterId is used as the key into phaseManager.ChapterList, so
			// Initialize(BsPhaseManager) must have run first.
			string chapterName = phaseManager.ChapterList[infoByWeek.chapterId].chapterName;
			ProjectUtil.findObj(titleTrf,"txt_quest_name").GetComponent<UILabel>().text = chapterName;
			// Month and day are not padded, so a date of March 5 gives "3月5日".
			string dayStr = infoByWeek.highScoreDate.Month.ToString() + "月" + infoByWeek.highScoreDate.Day + "日";
			ProjectUtil.findObj(titleTrf,"num_day").GetComponent<UILabel>().text = dayStr;

			ProjectUtil.findObj(partyTrf,"num_score").GetComponent<UILabel>().text = infoByWeek.highScore.ToString();
			ProjectUtil.findObj(partyTrf,"num_phase").GetComponent<UILabel>().text = infoByWeek.highScorePhase.ToString();
			string formStr = TacticalForm.GetTacticalFormParam(infoByWeek.highScoreDeck.tacticalForm).formName;
			ProjectUtil.findObj(partyTrf,"txt_position").GetComponent<UILabel>().text = formStr;
			// Fills the five icons from the high-score deck; the leader's skill texts and the x
			// position of the mark follow leaderIndex, as in the party panel.
			for(int i=0; i<5; ++i)
			{
				CharBaseData baseData = ItemUtil.GetItemModel(deckData.charaList[i].charaId) as CharBaseData;
				CharData data = new CharData( baseData , deckData.charaList[i] ,
												DataManager.mCityParam , null , true );
				charIconList[i].info = data;
				if(i == deckData.leaderIndex)
				{
					ProjectUtil.findObj(partyTrf,"txt_leaderskill").GetComponent<UILabel>().text = data.leaderSkillName;
					ProjectUtil.findObj(partyTrf,"txt_leaderskill_info").GetComponent<UILabel>().text = data.leaderSkillText;

					Transform leaderMark = ProjectUtil.findObj(partyTrf,"mark_leader");
					Vector3 pos = leaderMark.localPosition;
					pos.x = ProjectUtil.findObj(partyTrf,"icon_chara"+(i+1).ToString("D2")).localPosition.x;
					leaderMark.localPosition = pos;
				}
			}
		}
		else
		{
			partyTrf.gameObject.SetActive(false);
			missingTrf.gameObject.SetActive(true);
		}

	}
	/// <summary>
	/// Only toggles visibility; the result content itself was filled earlier by SetUpResult.
	/// </summary>
	private void DispResult()
	{
		// 初期化
		partyTrf.gameObject.SetActive(false);

		bool isExistData = false;
		if(resultData != null && resultData.isEnable)
		{
			isExistData = true;
		}

		if(isExistData)
		{
			resultTrf.gameObject.SetActive(true);
			missingTrf.gameObject.SetActive(false);
		}
		else
		{
			resultTrf.gameObject.SetActive(false);
			missingTrf.gameObject.SetActive(true);
		}

	}
	private void ChangeDisp(DayOfWeek day, bool inResult)
	{
		nowDay = day;
		isResult = inResult;

		// DayOfWeek has seven names. Only the selected day's toggle is on, and none is on while
		// the result tab is active; for example, Wednesday (3) with isResult false turns on only
		// weekBtnList[3], which is Tabbtn03.
		for(int i=0; i<Enum.GetNames(typeof(DayOfWeek)).Length; ++i)
		{
			weekBtnList[i].set(i==(int)nowDay && !isResult);
		}
		resultBtn.set(isResult);

		if(isResult)
		{
			DispResult();
		}
		else
		{
			DispWeek();
		}
	}

	/// <summary>
	/// Creates an ItemIconInfo_Big entry. A character gets a trimmed card icon under CardIcon, and
	/// any other kind goes through ItemIcon.setItemIcon. The name and count labels are then set,
	/// and the entry is parented to the grid last.
	/// </summary>
	private void SetDisp(Transform grid, ItemData data)
	{
		Transform obj = AssetUtil.InstantiateAssetBundle("ItemIconInfo_Big",null).transform;
		// 表示データ作成
		if(data.GetKind() == ItemKind.CHARA)
		{
			Transform cardPrefab = AssetUtil.InstantiateAssetBundle("Card_Icon",transform).transform;
			cardPrefab.transform.localScale = Vector3.one;
			ProjectUtil.SetLayer(cardPrefab.gameObject, LayerMask.NameToLayer("CmnWindow"));
			cardPrefab.transform.localPosition = Vector3.zero;
			ProjectUtil.findObj(cardPrefab,"Card").gameObject.AddComponent<CharCardIcon>();
			ProjectUtil.destroyObj(cardPrefab,"wakeup");
			ProjectUtil.destroyObj(cardPrefab,"txt_lv");
			ProjectUtil.destroyObj(cardPrefab,"num_lv");
			ProjectUtil.destroyObj(cardPrefab,"Auth_Limitover_color");
			ProjectUtil.destroyObj(cardPrefab,"Auth_Limitover");
			ProjectUtil.destroyObj(cardPrefab,"fnt_get");
			ProjectUtil.destroyObj(cardPrefab,"gacha_info");
			ProjectUtil.destroyObj(cardPrefab,"mark_explus");
			cardPrefab.gameObject.SetActive(true);

			cardPrefab.transform.SetParent(obj.Find("CardIcon"),false);

			CharBaseData baseData = data.model as CharBaseData;
			UserCharaData userData = DataManager.GetUserCharadata(data.itemId);
			if(userData == null)
			{
				userData = new UserCharaData();
				userData.charaId = data.itemId;
				userData.level = 1;
				userData.limitOverNum = 0;
				userData.promoteItem = new bool[6];
				userData.promoteNum = 0;
			}
			CityRateParam cityParam;
			// A cleared CityRateParam is used here, unlike the party icons, which use
			// DataManager.mCityParam.
			cityParam = new CityRateParam();
			cityParam.Clear();
			CharData charData = new CharData( baseData , userData ,
											cityParam , null , true );
			ProjectUtil.findObj(cardPrefab,"Card").GetComponent<CharCardIcon>().info = charData;
		}
		else
		{
			ItemIcon.setItemIcon(obj.Find("ItemIcon"),data.model,null);
		}
		UILabel label = obj.Find("txt_itemname").GetComponent<UILabel>();
		label.text = data.model.GetItemName();
		label = obj.Find("num_item").GetComponent<UILabel>();
		// A count of 3 is shown as "×3".
		label.text = "×"+data.num.ToString();

		obj.position = Vector3.zero;
		obj.localScale = Vector3.one;
		obj.gameObject.SetActive(true);
		obj.transform.SetParent(grid,false);

	}

	/// <summary>
	/// Fills rank, score, rank sprite and reward grids. A rank-in result uses panel 02, which has
	/// ranking rewards in Grid01 and score-rank rewards in Grid02; otherwise panel 01 shows only
	/// score-rank rewards. Because isSetUp is set even when there is no data, later calls do
	/// nothing until Initialize runs again.
	/// </summary>
	public void SetUpResult()
	{
		if(isSetUp){return;}

		bool isExistData = false;
		if(resultData != null && resultData.isEnable)
		{
			isExistData = true;
		}

		if(isExistData)
		{
			ProjectUtil.findObj(resultTrf,"mark_top100").gameObject.SetActive(resultData.isRankIn);
			ProjectUtil.findObj(resultTrf,"num_rank").gameObject.SetActive(resultData.isRankIn);
			// An order of 42 gives "42位"; the label is hidden unless isRankIn is true.
			ProjectUtil.findObj(resultTrf,"num_rank").GetComponent<UILabel>().text = resultData.order.ToString()+"位";
			ProjectUtil.findObj(resultTrf,"num_score").GetComponent<UILabel>().text = resultData.totalScore.ToString();
			UISprite sprite = ProjectUtil.findObj(resultTrf,"icon_socarank").GetComponent<UISprite>();
			// A rank value with no case here leaves the sprite name unchanged.
			switch(resultData.totalScoreRank)
			{
			case QuestProveUserData.Rank.SS:  {sprite.spriteName = "prove_rank_ss"; break;}
			case QuestProveUserData.Rank.S1:  {sprite.spriteName = "prove_rank_s1"; break;}
			case QuestProveUserData.Rank.S2:  {sprite.spriteName = "prove_rank_s2"; break;}
			case QuestProveUserData.Rank.A1:  {sprite.spriteName = "prove_rank_a1"; break;}
			case QuestProveUserData.Rank.A2:  {sprite.spriteName = "prove_rank_a2"; break;}
			case QuestProveUserData.Rank.B1:  {sprite.spriteName = "prove_rank_b1"; break;}
			case QuestProveUserData.Rank.B2:  {sprite.spriteName = "prove_rank_b2"; break;}
			case QuestProveUserData.Rank.C1:  {sprite.spriteName = "prove_rank_c1"; break;}
			case QuestProveUserData.Rank.C2:  {sprite.spriteName = "prove_rank_c2"; break;}
			case QuestProveUserData.Rank.D1:  {sprite.spriteName = "prove_rank_d1"; break;}
			case QuestProveUserData.Rank.D2:  {sprite.spriteName = "prove_rank_d2"; break;}
			}
			if(resultData.isRankIn)
			{
				Transform grid = resultTrf.Find("02").Find("Grid01");
				if(resultData.rankingReward != null)
				{
					foreach(ItemData data in resultData.rankingReward.itemList)
					{
						SetDisp(grid,data);
					}
				}
				grid = resultTrf.Find("02").Find("Grid02");
				if(resultData.scoreRankReward != null)
				{
					foreach(ItemData data in resultData.scoreRankReward.itemList)
					{
						SetDisp(grid,data);
					}
				}
				resultTrf.Find("01").gameObject.SetActive(false);
				resultTrf.Find("02").gameObject.SetActive(true);
			}
			else
			{
				Transform grid = resultTrf.Find("01").Find("Grid");
				if(resultData.scoreRankReward != null)
				{
					foreach(ItemData data in resultData.scoreRankReward.itemList)
					{
						SetDisp(grid,data);
					}
				}
				resultTrf.Find("01").gameObject.SetActive(true);
				resultTrf.Find("02").gameObject.SetActive(false);
			}
		}

		isSetUp = true;
	}

	public override void Initialize()
	{

	}
	/// <summary>
	/// Must run before SetActive or any button callback, since these use the transforms, toggles
	/// and icons it creates.
	/// </summary>
	public void Initialize(BsPhaseManager inPhaseManager)
	{
		phaseManager = inPhaseManager;
		missingTrf = ProjectUtil.findObj(transform,"txt_none");
		partyTrf = ProjectUtil.findObj(transform,"Score_Daily");
		resultTrf = ProjectUtil.findObj(transform,"Score_Total");
		authTrf = ProjectUtil.findObj(transform,"Auth_Result");
		missingTrf.gameObject.SetActive(false);
		partyTrf.gameObject.SetActive(false);
		resultTrf.gameObject.SetActive(false);
		authTrf.gameObject.SetActive(false);

		// Card作成
		Transform cardPrefab = AssetUtil.InstantiateAssetBundle("Card_Icon",transform).transform;
		cardPrefab.transform.localScale = Vector3.one;
		ProjectUtil.SetLayer(cardPrefab.gameObject, LayerMask.NameToLayer("CmnWindow"));
		ProjectUtil.findObj(cardPrefab,"Card").gameObject.AddComponent<CharCardIcon>();
		ProjectUtil.destroyObj(cardPrefab,"fnt_get");
		ProjectUtil.destroyObj(cardPrefab,"gacha_info");

		charIconList = new List<CharCardIcon>();
		for(int i=0; i<5; ++i)
		{
			Transform cardObj = UnityEngine.Object.Instantiate(cardPrefab.gameObject).transform;
			cardObj.gameObject.name = "Card_Icon";
			cardObj.SetParent(ProjectUtil.findObj(transform,"icon_chara"+(i+1).ToString("D2")),false);
			charIconList.Add(ProjectUtil.findObj(cardObj,"Card").GetComponent<CharCardIcon>());
		}
		UnityEngine.Object.Destroy(cardPrefab.gameObject);

		// ボタンセット
		ProjectUtil.findObj(transform,"Btn_close").gameObject.AddComponent<NGUIOnClick>().add(new NGUIOnClick.Callback(CloseButton));

		// Sized by the seven DayOfWeek names, so every enum value has a slot.
		weekBtnList = new NGUIToggle[Enum.GetNames(typeof(DayOfWeek)).Length];
		weekBtnList[(int)DayOfWeek.Monday]		= ProjectUtil.findObj(transform,"Tabbtn01").gameObject.AddComponent<NGUIToggle>();
		weekBtnList[(int)DayOfWeek.Tuesday]		= ProjectUtil.findObj(transform,"Tabbtn02").gameObject.AddComponent<NGUIToggle>();
		weekBtnList[(int)DayOfWeek.Wednesday]	= ProjectUtil.findObj(transform,"Tabbtn03").gameObject.AddComponent<NGUIToggle>();
		weekBtnList[(int)DayOfWeek.Thursday]	= ProjectUtil.findObj(transform,"Tabbtn04").gameObject.AddComponent<NGUIToggle>();
		weekBtnList[(int)DayOfWeek.Friday]		= ProjectUtil.findObj(transform,"Tabbtn05").gameObject.AddComponent<NGUIToggle>();
		weekBtnList[(int)DayOfWeek.Saturday]	= ProjectUtil.findObj(transform,"Tabbtn06").gameObject.AddComponent<NGUIToggle>();
		weekBtnList[(int)DayOfWeek.Sunday]		= ProjectUtil.findObj(transform,"Tabbtn07").gameObject.AddComponent<NGUIToggle>();
		for(int i=0; i<Enum.GetNames(typeof(DayOfWeek)).Length; ++i)
		{
			// Only preselects a tab; SetActive later resets nowDay and the toggles through
			// ChangeDisp.
			weekBtnList[i].set(i==(int)nowDay);
		}
		for(int i=0; i<Enum.GetNames(typeof(DayOfWeek)).Length; ++i)
		{
			weekBtnList[i].gameObject.AddComponent<NGUIOnClick>().add(new NGUIOnClick.Callback(DayButton));
			BsGUIButtonCommonParam commonParam = weekBtnList[i].gameObject.AddComponent<BsGUIButtonCommonParam>();
			// Stores the DayOfWeek value so DayButton can cast it back.
			commonParam.id = i;
		}
		resultBtn = ProjectUtil.findObj(transform,"Tabbtn_before").gameObject.AddComponent<NGUIToggle>();
		resultBtn.gameObject.AddComponent<NGUIOnClick>().add(new NGUIOnClick.Callback(ResultButton));

		ProjectUtil.findObj(transform,"Btn_sns").gameObject.SetActive(true);

		// SNSシェアセット
		shareSocial = gameObject.AddComponent<ShareSocial>();

		// Btn_snsボタンを押すとTwitterシェアする
		EventDelegate.Add(ProjectUtil.findObj(transform,"Btn_sns").GetComponent<UIButton>().onClick, ClickSNSShare);

		// アニメーション設定
		anim = GetComponent<Animation>();
		isOutAnim = false;

		isResult = false;
		nowDay = DayOfWeek.Sunday;

		isSetUp = false;
	}
	public void ProjectUpdate()
	{
		if(isOutAnim && !anim.isPlaying)
		{
			SetActive(false,false,false);
			isOutAnim = false;
		}
	}
	public void CloseButton(GameObject obj)
	{
		SetActive(false,true,false);
		// サウンド再生
		SoundManager.Play("srb_se_click",false,null,false);
	}

	/// <summary>
	/// Switches to the week view for the day stored on the clicked tab's BsGUIButtonCommonParam.
	/// </summary>
	public void DayButton(GameObject obj)
	{
		BsGUIButtonCommonParam param = obj.GetComponent<BsGUIButtonCommonParam>();

		ChangeDisp((DayOfWeek)param.id,false);

		// サウンド再生
		SoundManager.Play("srb_se_click",false,null,false);
	}
	/// <summary>
	/// Keeps nowDay, so the today mark and the stored day stay unchanged while the result is shown.
	/// </summary>
	public void ResultButton(GameObject obj)
	{
		ChangeDisp(nowDay,true);

		// サウンド再生
		SoundManager.Play("srb_se_click",false,null,false);
	}

	private void ClickSNSShare() {
		// ツイットタイプ
		shareSocial.ShareTwitter(ShareSocial.SELECT_SCENE.GACHA_RESULT, 0);
	}

	/// <summary>
	/// On an animated open, result true shows Auth_Result and plays Prove_ResultWindow without the
	/// dialog sound, and isResult takes its value so the window opens on the result tab. An
	/// animated close leaves isResult as it is.
	/// </summary>
	public void SetActive( bool isActive, bool isAnim = true, bool result = false )
	{
		if(isAnim)
		{
			if( isActive )
			{
				gameObject.SetActive(true);
				if(result)
				{
					authTrf.gameObject.SetActive(true);
					anim.Play("Prove_ResultWindow");
				}
				else
				{
					authTrf.gameObject.SetActive(false);
					anim.Play("cmn_window_open_black");
					// サウンド再生
					SoundManager.Play("srb_se_dialog_disp",false,null,false);
				}
				isResult = result;
				isOutAnim = false;
			}
			else
			{
				anim.Play("cmn_window_close_black");
				// サウンド再生
				SoundManager.Play("srb_se_dialog_close",false,null,false);
				isOutAnim = true;
			}
		}
		else
		{
			gameObject.SetActive( isActive );
		}

		if(isActive)
		{
			// questProve must be assigned through the QuestProve setter before the window is first
			// activated.
			resultData = questProve.GetPrevInfo();
			weekData = questProve.GetInfoByWeekList();

			SetUpResult();

			// Each activation reselects the current day from TimeManager.Now, even if another
			// day's tab was chosen before.
			nowDay = questProve.GetCurrentInfo(TimeManager.Now).dayOfWeek;
			Transform mark = ProjectUtil.findObj(transform,"mark_today");
			Vector3 pos = mark.localPosition;
			// Only x is copied from the day's tab, so the mark keeps its own y and z.
			pos.x = weekBtnList[(int)nowDay].transform.localPosition.x;
			mark.localPosition = pos;

			// After a non-animated open, isResult keeps whatever value it last had.
			ChangeDisp(nowDay,isResult);
		}
	}
}
